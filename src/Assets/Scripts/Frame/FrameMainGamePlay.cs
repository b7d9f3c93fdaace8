/*
 * Runs the in-game screen of a grid puzzle with a bouncing ball. It builds the grid and the ball
 * from MgrGamePlay's current map data, and each frame it drives the time scale, the ad banner, the
 * multiplayer timer and item-placement input. It also reacts to play states such as clear, death,
 * ready and the multiplayer results. OnEnter calls initialize and then gameStart, which runs
 * setGrid, setBall and updateItemState; retry, continue, next stage and stage skip all loop back
 * through that same pair. Nearly all game state lives in the MgrGamePlay, UserData, MgrGPG and
 * MgrAdmob singletons, not in this class. Using an item takes three steps: a button moves the
 * state to SELECTED_ITEM, a grid tap records a pending cell and moves to ATTACHED_ITEM, and the OK
 * button applies it and charges the item count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Registers itself in OnInit as the Main frame MainGamePlay; m_Root, used throughout, is the frame
/// root passed to OnInit.
/// </summary>
public class FrameMainGamePlay : FrameBase
{

    /// <summary>
    /// Public, but Awake overwrites it with the panel_tutorial/ItemUsefocus child, so any value set
    /// in the Inspector is replaced at startup.
    /// </summary>
    public GameObject itemUseFocusObject;

    /// <summary>
    /// The stage-skip panel, its countdown slider and the multiplayer time label are found by child
    /// path in Awake. The paths must match the prefab, because FindChild returns null for a missing
    /// child and the chained call would then throw.
    /// </summary>
    GameObject panel_stageSkip;
    UISlider slider_stageSkip;
    UILabel label_multi_time;

    /// <summary>
    /// These anchors are assigned in the Inspector rather than looked up by path; Awake shifts them
    /// horizontally on devices flagged by isiPhoneXDevice.
    /// </summary>
    public UIAnchor panel_top_leftAnchor;
    public UIAnchor panel_top_rightAnchor;
    public UIAnchor panel_top_topAnchor;
    public UIAnchor panel_selection_leftAnchor;
    public UIAnchor panel_selection_rightAnchor;

    public UIAnchor panel_tutorial_rightAnchor;
    GameObject selectedItem = null;
    /// <summary>
    /// Holds the current alpha tween on the selection flicker. checkItemSelection replaces it each
    /// time its value reaches 0 or 1, which makes the flicker fade in and out repeatedly.
    /// </summary>
    TweenAlpha tweenFlicker;
    /// <summary>
    /// Raised while an interstitial-then-continue flow is running (gotoRetryAfterAdmob,
    /// gotoLobbyAfterAdmob) and lowered again by their callbacks and by the next-stage action after
    /// a clear.
    /// </summary>
    bool ignoreButtonOnGameClear = false;

    void Awake()
    {
        // Cached once here because Update and checkSkipStage use these objects every frame.
        panel_stageSkip = transform.FindChild("panel_top/RightAnchor/panel_stageskip").gameObject;
        slider_stageSkip = panel_stageSkip.transform.FindChild("slider_duration").GetComponent<UISlider>();
        label_multi_time = transform.FindChild("panel_top/label_multi_time").GetComponent<UILabel>();

        itemUseFocusObject = transform.FindChild("panel_tutorial/ItemUsefocus").gameObject;
        // When isiPhoneXDevice is set, the top, selection and tutorial anchors get 100-pixel
        // horizontal offsets. Left anchors move by +100; right anchors and the top anchor move by
        // -100.
        if (PlatformToolsManager.Instance.isiPhoneXDevice == true)
        {
            panel_top_leftAnchor.pixelOffset = new Vector2(100.0f, 0.0f);
            panel_top_rightAnchor.pixelOffset = new Vector2(-100.0f, 0.0f);
            panel_top_topAnchor.pixelOffset = new Vector2(-100.0f, 0.0f);

            panel_selection_leftAnchor.pixelOffset = new Vector2(100.0f, 0.0f);
            panel_selection_rightAnchor.pixelOffset = new Vector2(-100.0f, 0.0f);

            panel_tutorial_rightAnchor.pixelOffset = new Vector2(-100.0f, 0.0f);
        }
    }

    void Start()
    {
    }

    void FixedUpdate()
    {
    }

    void Update()
    {
        bool activeModal = m_Root.m_activatedModal;
        // The time scale is chosen in priority order. An active interstitial freezes play.
        // Otherwise play freezes when a modal other than the game-clear modal is on top, or when
        // an item is selected or attached. Otherwise MgrGamePlay.timeScale is restored. Because &&
        // binds tighter than ||, the two item states freeze play even with no modal open. Each
        // branch writes Time.timeScale only when the value differs.
        if (MgrAdmob.instance.isInterstitialActive())
        {
            if (Time.timeScale != 0.0f) Time.timeScale = 0.0f;
        }
        else if (activeModal && m_Root.GetMostTopModal() != null && m_Root.GetMostTopModal().GetFrameName() != FRAME_NAME.ModalGameClear ||
                 MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.SELECTED_ITEM ||
                 MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.ATTACHED_ITEM)
        {
            if (Time.timeScale != 0.0f) Time.timeScale = 0.0f;
        }
        else
        {
            if (Time.timeScale != MgrGamePlay.Instance.timeScale) Time.timeScale = MgrGamePlay.Instance.timeScale;
        }

        // Update is not affected by Time.timeScale, so item placement still gets its taps here
        // while the item states above hold play frozen.
        this.checkItemSelection();

        if( MgrGamePlay.Instance.getGamePlayType() != GAME_PLAY_TYPE.MULTI_PLAY) //멀티플레이인경우 배너위치 우측으로 이동되므로 어댑이 숨겨지므로 예외처리
        {
            // Outside multiplayer, the top banner follows modal state. An open modal hides a
            // visible banner after clearing all play effects, and a hidden banner is shown again
            // once no modal is open. Each call happens only on frames where the banner and modal
            // states disagree.
            if ( MgrAdmob.instance.isBannerTopActive() )
            {
                if (activeModal )
                {
                    MgrGamePlay.Instance.destroyAllPlayEffect();
                    MgrAdmob.instance.hideBannerTop();
                }
            }
            else
            {
                if (!activeModal)
                {
                    MgrAdmob.instance.showBannerTop();
                }
            }
        }

        if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.MULTI_PLAY)
        {
            // Remaining time is the limit minus the time since gameStartTime. Example: limit 60,
            // start at 100.0, now 130.7 gives 29.3, shown as "29" because the int cast truncates.
            // At or below zero, the local player loses. During READY the full limit is shown,
            // since gameStartTime is only reset when the countdown finishes.
            float remainTime = MgrGamePlay.Instance.multiLimitTime - (Time.time - MgrGamePlay.Instance.gameStartTime);

            if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.READY)
            {
                label_multi_time.text = MgrGamePlay.Instance.multiLimitTime.ToString();
            }
            else if( MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY )
            {
                label_multi_time.text = ((int)remainTime).ToString();
                if (remainTime <= 0.0f)
                    MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.MULTI_LOSE);
            }
            else
            {
                label_multi_time.text = "0";
            }
        }

        // Escape opens the same exit flow as the exit button, but only while no modal is open, so
        // it cannot stack a second dialog on the pause or alert modals.
        if (Input.GetKeyDown(KeyCode.Escape) && !RootData.instance.m_root.m_activatedModal)
        {
            onExit();
        }

        if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.MULTI_PLAY)
        {
            // In multiplayer this forces Time.timeScale back to 1 every frame after the checks
            // above, so the freezes set earlier in Update do not last in this mode.
            Time.timeScale = 1.0f;
            // While waiting for the opponent to load, the loading overlay is shown every frame.
            // When the peer reports completion, gameStart(READY) leaves this state and both balls
            // appear. The overlay is still shown on that frame, then hidden on the next one by the
            // else branch.
            if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.MULTI_LOADING_WAIT)
            {
                if (MgrGPG.instance.gameService.isOtherUserLoadingComplete)
                {
                    this.gameStart(GAME_PLAY_STATE.READY);
                    MgrGamePlay.Instance.ballObject.gameObject.SetActive(true);
                    MgrGPG.instance.gameService.mMultiBall.gameObject.SetActive(true);
                }
                m_Root.ShowLoading(true, false);
            }
            else
            {
                m_Root.ShowLoading(false, false);
            }
        }

    }

    /// <summary>
    /// Runs the base setup first. Then it names the frame, binds the grid-map object pool and the
    /// ball from the shared grid-map view into MgrGamePlay so the other methods can reach them, and
    /// hides all multiplayer-only UI and the ball flag so the frame starts in single-player layout.
    /// </summary>
    public override void OnInit(RootBase root)
    {
        base.OnInit(root);

        m_Name = FRAME_NAME.MainGamePlay;
        m_Type = FRAME_TYPE.Main;

        MgrGamePlay.Instance.gridMapObjectPool = RootData.instance.m_gridMapView.FindChild("gridMapPool");
        MgrGamePlay.Instance.ballObject = RootData.instance.m_gridMapView.FindChild("gridMap/ball").GetComponent<BounceBallNew>();

        transform.FindChild("panel_top/LeftTopAnchor/panel_my_info").gameObject.SetActive(false);
        transform.FindChild("panel_top/RightTopAnchor/panel_other_info").gameObject.SetActive(false);
        transform.FindChild("panel_startcount").gameObject.SetActive(false);
        transform.FindChild("panel_tutorial").gameObject.SetActive(false);
        transform.FindChild("panel_top/label_multi_time").gameObject.SetActive(false);
        MgrGamePlay.Instance.ballObject.transform.FindChild("flag").gameObject.SetActive(false);

    }

    public override void OnEnter()
    {
        base.OnEnter();

        // The grid map is shown on entry and hidden again in OnLeave.
        RootData.instance.m_gridMapView.FindChild("gridMap").gameObject.SetActive(true);

        // Multiplayer entry replaces the item buttons, stage-skip panel and background with both
        // player panels, the timer and the ball flags, and hides the top banner. The order at the
        // end matters: the state becomes MULTI_LOADING_WAIT before the loading-complete broadcast,
        // and the ball stays hidden until Update sees the peer finish loading.
        if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.MULTI_PLAY)
        {
            transform.FindChild("panel_top/RightAnchor/button_item_0").gameObject.SetActive(false);
            transform.FindChild("panel_top/RightAnchor/button_item_1").gameObject.SetActive(false);

            transform.FindChild("panel_top/LeftTopAnchor/panel_my_info").gameObject.SetActive(true);
            transform.FindChild("panel_top/RightTopAnchor/panel_other_info").gameObject.SetActive(true);
            label_multi_time.gameObject.SetActive(true);

            // Flag sprite names are "flag_" plus the lowercased locale; for example, locale "US"
            // gives "flag_us".
            transform.FindChild("panel_top/LeftTopAnchor/panel_my_info/sprite_flag").GetComponent<UISprite>().spriteName = "flag_" + UserData.instance.mLocale.ToLower();
            transform.FindChild("panel_top/LeftTopAnchor/panel_my_info/label_name").GetComponent<UILabel>().text = GameDebug.nickname;
            transform.FindChild("panel_top/LeftTopAnchor/panel_my_info/label_win").GetComponent<UILabel>().text = "W : " + UserData.instance.getWinCount().ToString();
            transform.FindChild("panel_top/LeftTopAnchor/panel_my_info/label_lose").GetComponent<UILabel>().text = "L : " + UserData.instance.getLoseCount().ToString();

            MgrGamePlay.Instance.ballObject.transform.FindChild("flag/sprite_flag").GetComponent<UISprite>().spriteName = "flag_" + UserData.instance.mLocale.ToLower();

            RootData.instance.m_gridMapView.FindChild("gridMap/multiball/flag").gameObject.SetActive(true);
            MgrGamePlay.Instance.ballObject.transform.FindChild("flag").gameObject.SetActive(true);
            transform.FindChild("panel_top/label_multi_time").gameObject.SetActive(true);
            transform.FindChild("panel_top/sprite_background").gameObject.SetActive(false);
            panel_stageSkip.gameObject.SetActive(false);

            MgrAdmob.instance.hideBannerTop();

            // This subscription is removed in OnLeave and again inside OnPeerDisconnected.
            // Removing a delegate that is not attached changes nothing, so both removals can run.
            MgrGPG.instance.gameService.CallBackDisconnectedPeer += OnPeerDisconnected;

            this.initialize();
            MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.MULTI_LOADING_WAIT);
            MgrGPG.instance.gameService.BroadCastLoadingComplete();

            MgrGamePlay.Instance.ballObject.gameObject.SetActive(false);

        }
        else
        {
            transform.FindChild("panel_top/label_multi_time").gameObject.SetActive(false);
            MgrGamePlay.Instance.ballObject.transform.FindChild("flag").gameObject.SetActive(false);
            // Item buttons 0 and 1 are shown only in NORMAL_PLAY; any other play type hides them
            // on entry.
            transform.FindChild("panel_top/RightAnchor/button_item_0").gameObject.SetActive(MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.NORMAL_PLAY);
            transform.FindChild("panel_top/RightAnchor/button_item_1").gameObject.SetActive(MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.NORMAL_PLAY);

            transform.FindChild("panel_top/LeftTopAnchor/panel_my_info").gameObject.SetActive(false);
            transform.FindChild("panel_top/RightTopAnchor/panel_other_info").gameObject.SetActive(false);

            panel_stageSkip.gameObject.SetActive(true);
            slider_stageSkip.gameObject.SetActive(false);
            transform.FindChild("panel_top/sprite_background").gameObject.SetActive(true);

            // Single-player has no peer to wait for, so play starts straight away in READY.
            this.initialize();
            this.gameStart(GAME_PLAY_STATE.READY);
        }
    }

    /// <summary>
    /// Releases the pooled grid objects and hides the grid before the base leave runs. It also
    /// detaches the peer-disconnect handler, so a disconnect after leaving no longer calls into
    /// this frame.
    /// </summary>
    public override void OnLeave()
    {
        MgrGamePlay.Instance.clearGamePlayObjectArray();
        RootData.instance.m_gridMapView.FindChild("gridMap").gameObject.SetActive(false);

        MgrAdmob.instance.hideBannerTop();
        MgrGPG.instance.gameService.CallBackDisconnectedPeer -= OnPeerDisconnected;

        base.OnLeave();
    }

    /// <summary>
    /// Resets per-attempt data that gameStart leaves alone. The value (-1,-1) marks "no save point"
    /// in both save-point vectors. Clearing objectActiveItem means setGrid will not rebuild earlier
    /// placed items, and the play and stage-skip clocks restart from now. The next stage is looked
    /// up once here; stageSkipShowFlag is true when there is none, which keeps the skip countdown
    /// in checkSkipStage switched off.
    /// </summary>
    void initialize()
    {
        MgrGamePlay.Instance.onBeforeSavePoint.Clear();
        MgrGamePlay.Instance.onSavePoint = new Vector2(-1, -1);
        MgrGamePlay.Instance.onMySavePoint = new Vector2(-1, -1);
        MgrGamePlay.Instance.objectActiveItem.Clear();
        MgrGamePlay.Instance.gameStartTime = Time.time;
        MgrGamePlay.Instance.gamePlayTime = 0.0f;
        //스테이지 건너뛰기
        MgrGamePlay.Instance.stageSkipTimeCheckStartTime = Time.time;
        MgrGamePlay.Instance.nextPlayStageData = MgrGamePlay.Instance.getNextStageData();
        MgrGamePlay.Instance.stageSkipShowFlag = MgrGamePlay.Instance.nextPlayStageData == null;

    }

    /// <summary>
    /// The skip countdown runs only in normal play, only while playing, and only while a next stage
    /// exists.
    /// </summary>
    void checkSkipStage()
    {
        if( MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.NORMAL_PLAY && 
            MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY && 
            !MgrGamePlay.Instance.stageSkipShowFlag)
        {
            //열려있을 시간 체크
            float currentDuratuinTime = MgrGamePlay.Instance.stageSkipTimeCheckStartTime + MgrGamePlay.Instance.stageSkipShowTime + MgrGamePlay.Instance.stageSkipTimeDuration;
            // Progress falls from 1 to 0 over the last stageSkipTimeDuration seconds of the
            // window. Example: start 10, show time 30, duration 5 gives an end of 45. At time 42
            // progress is 0.6. Before time 40 it is above 1 and nothing changes. After 45 it is
            // negative.
            float progress = (currentDuratuinTime - Time.time) / MgrGamePlay.Instance.stageSkipTimeDuration;

            // If the window ends while the panel is showing, the panel is hidden and the start
            // time is reset to now, so the wait and countdown then repeat.
            if( progress <= 0.0f )
            {
                if (panel_stageSkip.activeInHierarchy)
                {
                    panel_stageSkip.SetActive(false);
                    MgrGamePlay.Instance.stageSkipTimeCheckStartTime = Time.time;
                }
            }
            else if( progress <= 1.0f )
            {
                panel_stageSkip.SetActive(true);
                slider_stageSkip.value = progress;
            }
        }
    }

    /// <summary>
    /// Handles taps only while an item is selected or attached; in every other state it does
    /// nothing.
    /// </summary>
    void checkItemSelection()
    {
        if(MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.SELECTED_ITEM ||
            MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.ATTACHED_ITEM)
        {
            GameObject flicker = transform.FindChild("panel_selection/flicker").gameObject;
            // Makes the flicker pulse. A 0.5-second fade to 1 starts when there is no tween or the
            // value sits at 0, and a fade to 0 starts once it reaches 1. Values in between leave
            // the running tween alone.
            if (tweenFlicker == null || tweenFlicker.value == 0.0f)
            {
                tweenFlicker = TweenAlpha.Begin(flicker, 0.5f, 1.0f);
            }
            else if( tweenFlicker.value == 1.0f )
            {
                tweenFlicker = TweenAlpha.Begin(flicker, 0.5f, 0.0f);
            }

            if (Input.GetMouseButtonDown(0) && MgrGamePlay.Instance.canTouchArea())
            {
                Vector2 mousePosition = MgrGamePlay.Instance.getMousePosition();

                // The screen position plus the camera's local offset gives a point in grid-map
                // space, which getCoordinate turns into a cell. The key packs a cell as x + y *
                // cellCountX: with cellCountX 20, cell (3,2) gives 43. setGrid and the OK handler
                // unpack it with % and /.
                float xx = mousePosition.x + RootData.instance.m_camera.transform.localPosition.x;
                float yy = mousePosition.y + RootData.instance.m_camera.transform.localPosition.y;

                Vector2 touchPoint = new Vector2(xx,yy);
                Vector2 pt = MgrGamePlay.Instance.getCoordinate(touchPoint);
                int key = (int)pt.x + (int)pt.y * MgrGamePlay.Instance.currentGridMapData.cellCountX;

                GamePlayObject obj = MgrGamePlay.Instance.getObject((int)pt.x, (int)pt.y);

                // Item 0 places a terrain block on an empty cell. In tutorial play, only one fixed
                // cell accepts the tap.
                if (MgrGamePlay.Instance.selectedItemType == 0)
                {
                    //잡고 놓기
                    if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY &&
                        (pt.x != 11 || pt.y != 9))
                        return;

                    // Occupied cells are rejected. The test uses Unity's object-to-bool
                    // conversion, which is false for both null and destroyed objects.
                    if (MgrGamePlay.Instance.getObject((int)pt.x, (int)pt.y))
                        return;

                    Vector3 position = RootData.instance.m_gridMapView.FindChild("gridMap").transform.TransformPoint( MgrGamePlay.Instance.getPosition((int)pt.x, (int)pt.y) );

                    if (obj == null)
                    {
                        // Each accepted tap first removes every marker and the pending selection,
                        // so at most one placement is pending at a time. It then refills items2
                        // with one marker for each shield block that has no shield yet.
                        foreach (Transform subObj in transform.FindChild("panel_selection/items2"))
                            GameObject.Destroy(subObj.gameObject);
                        foreach (Transform subObj in transform.FindChild("panel_selection/items"))
                            GameObject.Destroy(subObj.gameObject);
                        

                        MgrGamePlay.Instance.objectSelectionItem.Clear();

                        foreach(KeyValuePair<int, GamePlayObject> kv in MgrGamePlay.Instance.objectActivities)
                        {
                            GamePlayShieldBlock block = kv.Value as GamePlayShieldBlock;

                            if(block != null && !block.hasShield)
                            {
                                GameObject go = Instantiate(Resources.Load("Prefabs/gamePlay/GamePlaySelectionItem")) as GameObject;
                                go.transform.parent = transform.FindChild("panel_selection/items2");
                                go.transform.position = block.transform.position;
                                go.transform.localScale = Vector3.one;
                                go.GetComponent<UISprite>().spriteName = block.getSpriteName();
                            }
                        }

                        // Outside tutorial play, the player must own more of the item than are
                        // pending. The selection was just cleared, so this means owning at least
                        // one. Tutorial play ignores the count.
                        int itemCount = UserData.instance.getItemCount(0);
                        if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY || itemCount > MgrGamePlay.Instance.objectSelectionItem.Count)
                        {
                            // 터치한 곳에 스프라이트 생성
                            if ( !MgrGamePlay.Instance.objectSelectionItem.ContainsKey(key))
                            {
                                // Recording the cell and moving to ATTACHED_ITEM enables the OK
                                // button. The item count is charged only when OK is pressed, not
                                // here.
                                MgrGamePlay.Instance.objectSelectionItem.Add(key, MgrGamePlay.Instance.selectedItemType);
                                GameObject go = Instantiate(Resources.Load("Prefabs/gamePlay/GamePlaySelectionItem")) as GameObject;
                                go.transform.parent = transform.FindChild("panel_selection/items");
                                go.transform.position = position; ;
                                go.transform.localScale = Vector3.one;
                                go.GetComponent<UISprite>().spriteName = "gameplay_object_201";

                                updateItemState();

                                MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.ATTACHED_ITEM);
                            }
                        }
                    }
                    else
                    {
                        transform.FindChild("panel_selection/flicker").position = position;
                    }
                }
                else if (MgrGamePlay.Instance.selectedItemType == 1)
                {
                    //방패설치
                    if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY &&
                        (pt.x != 12 || pt.y != 10))
                        return;

                    // Item 1 puts a shield on an existing shield block that has none yet. Taps on
                    // any other cell only move the flicker there.
                    Vector3 position = RootData.instance.m_gridMapView.FindChild("gridMap").transform.TransformPoint(MgrGamePlay.Instance.getPosition((int)pt.x, (int)pt.y));
                    if (obj != null && obj is GamePlayShieldBlock)
                    {
                        GamePlayShieldBlock block = obj as GamePlayShieldBlock;
                        if (!block.hasShield)
                        {
                            foreach (Transform subObj in transform.FindChild("panel_selection/items2"))
                                GameObject.Destroy(subObj.gameObject);
                            foreach (Transform subObj in transform.FindChild("panel_selection/items"))
                                GameObject.Destroy(subObj.gameObject);


                            MgrGamePlay.Instance.objectSelectionItem.Clear();

                            foreach (KeyValuePair<int, GamePlayObject> kv in MgrGamePlay.Instance.objectActivities)
                            {
                                GamePlayShieldBlock nowBlock = kv.Value as GamePlayShieldBlock;

                                if (nowBlock != null && !nowBlock.hasShield)
                                {
                                    GameObject go = Instantiate(Resources.Load("Prefabs/gamePlay/GamePlaySelectionItem")) as GameObject;
                                    go.transform.parent = transform.FindChild("panel_selection/items2");
                                    go.transform.position = nowBlock.transform.position;
                                    go.transform.localScale = Vector3.one;
                                    go.GetComponent<UISprite>().spriteName = nowBlock.getSpriteName();
                                }
                            }

                            // Same ownership rule as item 0, checked against the shield item
                            // count.
                            int itemCount = UserData.instance.getItemCount(1);
                            if ( MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY || itemCount > MgrGamePlay.Instance.objectSelectionItem.Count)
                            {
                                // 터치한 곳에 스프라이트 생성
                                if (!MgrGamePlay.Instance.objectSelectionItem.ContainsKey(key))
                                {
                                    MgrGamePlay.Instance.objectSelectionItem.Add(key, MgrGamePlay.Instance.selectedItemType);
                                    GameObject go = Instantiate(Resources.Load("Prefabs/gamePlay/GamePlaySelectionItem")) as GameObject;
                                    go.transform.parent = transform.FindChild("panel_selection/items");
                                    go.transform.position = position; ;
                                    go.transform.localScale = Vector3.one;
                                    go.GetComponent<UISprite>().spriteName = "gameplay_object_enemy_shield";

                                    updateItemState();

                                    MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.ATTACHED_ITEM);
                                }
                            }
                        }
                    }
                    else
                    {
                        transform.FindChild("panel_selection/flicker").position = position;
                    }
                }

            }
        }
    }

    /// <summary>
    /// Restarts play in the given state: READY for a first start or retry, PLAY for a continue
    /// after death. All iTween animations stop and the ball's state, action and touch states are
    /// reset. The grid, the ball and the item labels are then rebuilt, and the tutorial component
    /// for the current stage, if there is one, is attached.
    /// </summary>
    void gameStart(GAME_PLAY_STATE gamePlayState = GAME_PLAY_STATE.PLAY)
    {
        iTween.Stop();
        m_Root.ShowLoading(false, false);
        MgrGamePlay.Instance.destroyAllPlayEffect();
        MgrGamePlay.Instance.setGamePlayState(gamePlayState);
        MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
        MgrGamePlay.Instance.setBallActionState(GAME_PLAY_BALL_ACTION_STATE.None);
        MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.None);
        MgrGamePlay.Instance.switchElectricShockFlag = true;
        MgrGamePlay.Instance.switchNormalFlag.Clear();
        MgrGamePlay.Instance.switchStarFlag = false;

        // With a save point, the collected stars stay counted and their cells stay in
        // gainStarPoint, so setGrid does not recreate them. Without one, both are cleared and
        // every star returns.
        if (!MgrGamePlay.Instance.hasSavePoint())
        {
            MgrGamePlay.Instance.gainStarCount = 0;
            MgrGamePlay.Instance.gainStarPoint.Clear();
        }
        MgrGamePlay.Instance.prevStartCount = 0;

        // READY also releases the pooled objects here; setGrid releases them again before
        // rebuilding in either case.
        if (gamePlayState == GAME_PLAY_STATE.READY)
            MgrGamePlay.Instance.clearGamePlayObjectArray();

        this.setGrid();
        this.setBall();
        updateItemState();

        if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.NORMAL_PLAY || MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY)
        {
            panel_stageSkip.gameObject.SetActive(true);
            slider_stageSkip.gameObject.SetActive(false);
        }
        else
        {
            panel_stageSkip.gameObject.SetActive(false);
        }

        // The tutorial panel is hidden and any tutorial component is removed. Unity's Destroy
        // takes effect at the end of the frame, so adding a new component just below is not
        // blocked by the old one.
        Transform panel_tutorial = transform.FindChild("panel_tutorial");
        panel_tutorial.gameObject.SetActive(false);
        MgrGamePlay.Instance.isPlayingTutorial = false;

        TutorialBase[] tutorials = panel_tutorial.GetComponentsInChildren<TutorialBase>();
        foreach (TutorialBase tutorial in tutorials)
            Destroy(tutorial);

        if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.NORMAL_PLAY || MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY)
        {
            // Tutorial stages are flagged in the stage table. The component's type name is
            // "TutorialStage" plus the 1-based stage number, so index 2 gives TutorialStage3,
            // resolved through Type.GetType. The play type then stays TUTORIAL_PLAY until
            // onNextPlay sets it back to NORMAL_PLAY.
            StageTableData stageData = devpotLib.MgrTable.GetValue<StageTableData>("uid", UserData.instance.getCurrentStageIndex().ToString());
            if (stageData != null && stageData.tutorial == 1)
            {
                string tutorialName = "TutorialStage" + (UserData.instance.getCurrentStageIndex() + 1);
                panel_tutorial.gameObject.AddComponent(Type.GetType(tutorialName));
                panel_tutorial.gameObject.SetActive(true);
                MgrGamePlay.Instance.isPlayingTutorial = true;
                MgrGamePlay.Instance.setGamePlayType(GAME_PLAY_TYPE.TUTORIAL_PLAY);
            }
        }
    }

    /// <summary>
    /// Rebuilds the grid from currentGridMapData in this order: map cells row by row, then placed
    /// blocks, then a reset and start for every active object, and finally placed shields.
    /// </summary>
    void setGrid()
    {
        MgrGamePlay.Instance.clearGamePlayObjectArray();

        for (int y = 0; y < MgrGamePlay.Instance.currentGridMapData.cellCountY; ++y)
        {
            for (int x = 0; x < MgrGamePlay.Instance.currentGridMapData.cellCountX; ++x)
            {
                int objType = MgrGamePlay.Instance.currentGridMapData.typeArray[x, y];
                int objSubType = MgrGamePlay.Instance.currentGridMapData.subTypeArray[x, y];
                int key = x + y * MgrGamePlay.Instance.currentGridMapData.cellCountX;

                // An object still registered at this key is moved to its cell, reactivated and
                // given that cell as both its start and current position, instead of a new one
                // being pulled. Cells of type 0 and cells listed in gainStarPoint are left empty.
                if (MgrGamePlay.Instance.objectActivities.ContainsKey(key))
                {
                    GamePlayObject obj = MgrGamePlay.Instance.objectActivities[key];
                    obj.transform.localPosition = MgrGamePlay.Instance.getPosition(x, y);
                    obj.gameObject.SetActive(true);
                    obj.onEnter();
                    obj.startX = x;
                    obj.startY = y;
                    obj.x = x;
                    obj.y = y;
                }
                else if (objType > 0 && !MgrGamePlay.Instance.gainStarPoint.Contains(key))
                {
                    this.createGridObject(x, y, objType, objSubType);
                }
            }
        }

        // Placed blocks (value 0) are restored from objectActiveItem by unpacking the key; with
        // cellCountX 20, key 43 gives cell (3,2).
        foreach (KeyValuePair<int, int> kv in MgrGamePlay.Instance.objectActiveItem)
        {
            if (kv.Value == 0)
            {
                int x = kv.Key % MgrGamePlay.Instance.currentGridMapData.cellCountX;
                int y = kv.Key / MgrGamePlay.Instance.currentGridMapData.cellCountX;

                if (MgrGamePlay.Instance.objectActivities.ContainsKey(kv.Key))
                {
                    GamePlayObject obj = MgrGamePlay.Instance.objectActivities[kv.Key];
                    obj.transform.localPosition = MgrGamePlay.Instance.getPosition(x, y);
                    obj.gameObject.SetActive(true);
                    obj.onEnter();
                    obj.startX = x;
                    obj.startY = y;
                    obj.x = x;
                    obj.y = y;
                }
                else
                {
                    this.createGridObject(x, y, (int)GAME_PLAY_OBJECT_TYPE.TerrainBlock201, 0);
                }
            }
        }

        // onResetData and then onStart run on every active object, including the blocks restored
        // just above.
        foreach (KeyValuePair<int, GamePlayObject> kv in MgrGamePlay.Instance.objectActivities)
        {
            kv.Value.onResetData();
            kv.Value.onStart();
        }

        // Shields are reapplied after the reset loop, so they are the last state this method
        // writes to those blocks. A key whose cell no longer holds a shield block is skipped.
        foreach (KeyValuePair<int, int> kv in MgrGamePlay.Instance.objectActiveItem)
        {
            if (kv.Value == 1)
            {
                int x = kv.Key % MgrGamePlay.Instance.currentGridMapData.cellCountX;
                int y = kv.Key / MgrGamePlay.Instance.currentGridMapData.cellCountX;

                GamePlayShieldBlock block = MgrGamePlay.Instance.getObject(x, y) as GamePlayShieldBlock;
                if (block != null)
                    block.setActiveSheild(true);
            }
        }

        // The grid map is returned to its origin after every rebuild.
        RootData.instance.m_gridMapView.FindChild("gridMap").transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Pulls an object for the cell from MgrGamePlay's pool, parents it under gridMap at the cell's
    /// position and enters it. The name records the cell and type: cell (3,5), type 12, subtype 2
    /// gives "[3_5]_12:2", and subtype 0 gives "[3_5]_12".
    /// </summary>
    void createGridObject(int x, int y, int objType, int objSubType)
    {
        GamePlayObject obj = MgrGamePlay.Instance.pullGamePlayObject(x, y, objType);
        obj.setSubType(objSubType);
        obj.name = "[" + x + "_" + y + "]_" + (objSubType > 0 ? objType + ":" + objSubType : objType.ToString());
        obj.transform.parent = RootData.instance.m_gridMapView.FindChild("gridMap");
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = MgrGamePlay.Instance.getPosition(x, y);
        obj.gameObject.SetActive(true);
        obj.onEnter();
    }

    /// <summary>
    /// Applies fixed physics values to the ball's Rigidbody2D and sizes it from ballSize. It places
    /// the ball at the save point or the map start, and in multiplayer also sizes the opponent's
    /// ball and tells the peer the start position.
    /// </summary>
    void setBall()
    {
        Rigidbody2D body = RootData.instance.m_gridMapView.FindChild("gridMap/ball").GetComponent<Rigidbody2D>();
        body.mass = 0.45f;
        body.drag = 1.4f;
        body.gravityScale = 0.3f;

        // With ballSize 40, the collider radius is 20 and the sprite is 40 by 40; the int cast
        // drops any fraction of ballSize for the sprite only.
        RootData.instance.m_gridMapView.FindChild("gridMap/ball").GetComponent<CircleCollider2D>().radius = MgrGamePlay.Instance.ballSize / 2.0f;
        RootData.instance.m_gridMapView.FindChild("gridMap/ball").GetComponent<UISprite>().SetDimensions((int)MgrGamePlay.Instance.ballSize, (int)MgrGamePlay.Instance.ballSize);

        if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.MULTI_PLAY)
        {
            RootData.instance.m_gridMapView.FindChild("gridMap/multiball").GetComponent<UISprite>().SetDimensions((int)MgrGamePlay.Instance.ballSize, (int)MgrGamePlay.Instance.ballSize);
            MgrGPG.instance.gameService.MultiBall = RootData.instance.m_gridMapView.FindChild("gridMap/multiball");
            MgrGPG.instance.gameService.MultiBall.gameObject.SetActive(true);
        }
        else
        {
            RootData.instance.m_gridMapView.FindChild("gridMap/multiball").gameObject.SetActive(false);
        }

        // Resetting the shared static velocity stops motion from the previous attempt carrying
        // into this one.
        BounceBallNew.currentVeclocity = Vector3.zero;

        // From a save point, the ball starts at the save cell with y reduced by one, plus
        // beginBallOffset. The save point is then set back to (-1,-1), so a later death without a
        // new save point restarts from the map start. lastBouncedPoint is taken from the map start
        // in both branches.
        if (MgrGamePlay.Instance.hasSavePoint())
        {
            MgrGamePlay.Instance.lastBouncedPoint.x = MgrGamePlay.Instance.currentGridMapData.beginX;
            MgrGamePlay.Instance.lastBouncedPoint.y = MgrGamePlay.Instance.currentGridMapData.beginY + 1;
            MgrGamePlay.Instance.ballObject.transform.localPosition = MgrGamePlay.Instance.getPosition((int)MgrGamePlay.Instance.onSavePoint.x, (int)MgrGamePlay.Instance.onSavePoint.y - 1) + MgrGamePlay.Instance.beginBallOffset;
            MgrGamePlay.Instance.onSavePoint = new Vector2(-1, -1);
        }
        else
        {
            MgrGamePlay.Instance.lastBouncedPoint.x = MgrGamePlay.Instance.currentGridMapData.beginX;
            MgrGamePlay.Instance.lastBouncedPoint.y = MgrGamePlay.Instance.currentGridMapData.beginY + 1;
            MgrGamePlay.Instance.ballObject.transform.localPosition = MgrGamePlay.Instance.getPosition(MgrGamePlay.Instance.currentGridMapData.beginX, MgrGamePlay.Instance.currentGridMapData.beginY) + MgrGamePlay.Instance.beginBallOffset;
        }

        // The ball's world position is broadcast to the peer, and its x is kept in firstXMy.
        if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.MULTI_PLAY)
        {
            MgrGPG.instance.gameService.BroadCastFirstStartPosition(MgrGamePlay.Instance.ballObject.transform.position.x, MgrGamePlay.Instance.ballObject.transform.position.y);
            MgrGPG.instance.gameService.firstXMy = MgrGamePlay.Instance.ballObject.transform.position.x;
        }

        MgrGamePlay.Instance.ballObject.updateMoveMap(false);
    }

    /// <summary>
    /// Replaces the labels under gridMap/gridPoints with cell indices. Column labels sit on row 2,
    /// 15 units up; row labels sit on column 0, 15 units left.
    /// </summary>
    void setGridLabel()
    {
        foreach (Transform subObj in RootData.instance.m_gridMapView.FindChild("gridMap/gridPoints"))
            GameObject.Destroy(subObj.gameObject);

        GameObject gridPointPrefab = Resources.Load("Prefabs/gameTool/GridPoint") as GameObject;

        for (int x = 0; x < MgrGamePlay.Instance.currentGridMapData.cellCountX; ++x)
        {
            GameObject go = Instantiate(gridPointPrefab) as GameObject;
            go.name = "x_" + x;
            go.transform.parent = RootData.instance.m_gridMapView.FindChild("gridMap/gridPoints");
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = MgrGamePlay.Instance.getPosition(x, 2) + new Vector2(0.0f, 15.0f);
            go.GetComponent<UILabel>().text = x.ToString();
        }

        for (int y = 0; y < MgrGamePlay.Instance.currentGridMapData.cellCountY; ++y)
        {
            GameObject go = Instantiate(gridPointPrefab) as GameObject;
            go.name = "y_" + y;
            go.transform.parent = RootData.instance.m_gridMapView.FindChild("gridMap/gridPoints");
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = MgrGamePlay.Instance.getPosition(0, y) + new Vector2(-15.0f, 0.0f);
            go.GetComponent<UILabel>().text = y.ToString();
        }
    }

    /// <summary>
    /// A coroutine that acts once on the current play state: it shows results and rewards on clear,
    /// offers a continue on death, runs the multiplayer countdown on ready, and sets up the
    /// selection panel for the item states.
    /// </summary>
    IEnumerator checkGamePlayState()
    {
        // The state becomes NONE immediately, so a later run finds NONE instead of CLEAR and does
        // not hand out results twice.
        if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.CLEAR)
        {
            MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.Clear);
            MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.NONE);

            // A cleared tool map returns to the tool and is marked as uploadable.
            if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TOOL_PLAY)
            {
                ToolData.instance.canUploadMap = true;
                m_Root.AttachFrame(FRAME_NAME.MainGameTool);
            }
            else if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.PLAYER_MAP_PLAY)
            {
                // Each player-map clear reports a play. The recommend prompt appears only for maps
                // with no entry in mRecommendMapPlayTime, after an interstitial request.
                // Confirming records the time and sends the recommendation; both answers return to
                // the map list.
                System.Action onConfirm = () =>
                {
                    if (UserData.instance.mRecommendMapPlayTime.ContainsKey(ToolData.instance.selectedMapId))
                        UserData.instance.mRecommendMapPlayTime[ToolData.instance.selectedMapId] = Time.time;
                    else
                        UserData.instance.mRecommendMapPlayTime.Add(ToolData.instance.selectedMapId, Time.time);

                    ToolData.instance.sendRecommendMap(ToolData.instance.selectedMapId, null);
                    m_Root.AttachFrame(FRAME_NAME.MainPlayerMaps);
                };

                System.Action onCancel = () =>
                {
                    m_Root.AttachFrame(FRAME_NAME.MainPlayerMaps);
                };

                ToolData.instance.sendPlayMap(ToolData.instance.selectedMapId, null);

                if (UserData.instance.mRecommendMapPlayTime.ContainsKey(ToolData.instance.selectedMapId))
                {
                    m_Root.AttachFrame(FRAME_NAME.MainPlayerMaps);
                }
                else
                {
                    MgrAdmob.instance.showInterstitial(0.0f, false, null);
                    m_Root.ShowAlert(StringTable.RECOMMEND_MESSAGE, AlertButtonType.OK_CANCEL, onConfirm, onCancel);
                }

                UserData.instance.addPlayUsermapCount();
                MgrGPG.instance.gameService.PostToLeaderboard(2, UserData.instance.getPlayUsermapCount());
            }
            else if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.NORMAL_PLAY || MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY)
            {
                // Lobby, retry and next-stage actions for the clear modal. Next stage moves the
                // stage index on, loads the next map and restarts in READY; when initialize found
                // no next stage, it goes to the lobby instead.
                System.Action onLobby = () =>
                {
                    m_Root.AttachFrame(FRAME_NAME.MainLobby);
                };

                System.Action onRetry = () =>
                {
                    this.initialize();
                    this.gameStart(GAME_PLAY_STATE.READY);
                };

                System.Action onNextPlay = () =>
                {
                    if (MgrGamePlay.Instance.nextPlayStageData != null)
                    {
                        UserData.instance.setCurrentStageIndex(UserData.instance.getCurrentStageIndex() + 1);
                        MgrGamePlay.Instance.currentGridMapData = MgrGamePlay.Instance.getGridMapData(MgrGamePlay.Instance.nextPlayStageData);
                        if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY)
                            MgrGamePlay.Instance.setGamePlayType(GAME_PLAY_TYPE.NORMAL_PLAY);
                        this.initialize();
                        this.gameStart(GAME_PLAY_STATE.READY);
                        ignoreButtonOnGameClear = false;
                    }
                    else
                    {
                        m_Root.AttachFrame(FRAME_NAME.MainLobby);
                    }
                };

                // Pays only the star tiers, from prevStartCount up to STAGE_MAX_START_COUNT, that
                // this run reached. Example: prevStartCount 1, gainStarCount 3 and a maximum of 3
                // pay tiers 1 and 2 but not tier 0.
                long totalRewardCoin = 0;
                for (int i = MgrGamePlay.Instance.prevStartCount; i < GameDefine.STAGE_MAX_START_COUNT; ++i)
                {
                    if (MgrGamePlay.Instance.gainStarCount > i)
                        totalRewardCoin += MgrGamePlay.Instance.getGameClearReward(i);
                }

                if (totalRewardCoin > 0)
                    UserData.instance.setCoin(UserData.instance.getCoin() + totalRewardCoin);

                FrameModalGameClear clear = m_Root.AttachFrame(FRAME_NAME.ModalGameClear) as FrameModalGameClear;
                clear.setData(onLobby, onRetry, onNextPlay);

                // Stage achievements post only on exact stage numbers 1, 100, 200 and 300.
                int stageNumber = UserData.instance.getCurrentStageIndex() + 1;
                if (stageNumber == 1)
                    MgrGPG.instance.gameService.PostToAchievement(4, 100.0);
                else if (stageNumber == 100)
                    MgrGPG.instance.gameService.PostToAchievement(5, 100.0);
                else if (stageNumber == 200)
                    MgrGPG.instance.gameService.PostToAchievement(6, 100.0);
                else if (stageNumber == 300)
                    MgrGPG.instance.gameService.PostToAchievement(7, 100.0);

                // The else-if chain posts only the highest star threshold reached; for example,
                // 650 stars posts only the 600-star achievement.
                int myStarCount = UserData.instance.getTotalStarCount();
                if (myStarCount >= 900)
                    MgrGPG.instance.gameService.PostToAchievement(3, 100.0);
                else if (myStarCount >= 600)
                    MgrGPG.instance.gameService.PostToAchievement(2, 100.0);
                else if (myStarCount >= 300)
                    MgrGPG.instance.gameService.PostToAchievement(1, 100.0);
                else if (myStarCount >= 100)
                    MgrGPG.instance.gameService.PostToAchievement(0, 100.0);

                MgrGPG.instance.gameService.PostToLeaderboard(0, UserData.instance.GetStageStarTotalCount());

                // The review prompt appears on the 5th and 10th cleared stage in normal play until
                // a review is recorded. Declining at 5 leaves the prompt for 10; declining at 10
                // marks it done, the same as accepting.
                if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.NORMAL_PLAY && !UserData.instance.hasAppReview())
                {
                    if (UserData.instance.getLastClearStageIndex() + 1 == 5 || UserData.instance.getLastClearStageIndex() + 1 == 10)
                    {
                        System.Action onConfirm = () =>
                        {
                            UserData.instance.doneAppReview();
                            RootData.instance.goMarket();
                        };

                        System.Action onCancel = () =>
                        {
                            if (UserData.instance.getLastClearStageIndex() + 1 == 10)
                                UserData.instance.doneAppReview();
                        };

                        MgrAdmob.instance.absoluteShow = true;
                        m_Root.ShowAlert(StringTable.REVIEW_MESSAGE, AlertButtonType.OK_CANCEL, onConfirm, onCancel);
                    }
                }
            }
            else if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.MULTI_PLAY)
            {
                // A multiplayer clear goes to the lobby after an interstitial.
                StartCoroutine(this.gotoLobbyAfterAdmob());
            }

            // For every play type, a clear also hides the tutorial panel and posts only the
            // highest multi-play count achievement reached.
            Transform panel_tutorial = transform.FindChild("panel_tutorial");
            panel_tutorial.gameObject.SetActive(false);

            int multiPlayCount = UserData.instance.getMultiPlayCount();
            if (multiPlayCount >= 100)
                MgrGPG.instance.gameService.PostToAchievement(10, 100.0);
            else if (multiPlayCount >= 50)
                MgrGPG.instance.gameService.PostToAchievement(9, 100.0);
            else if (multiPlayCount >= 1)
                MgrGPG.instance.gameService.PostToAchievement(8, 100.0);
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.MULTI_WIN)
        {
            // Ends early if a result modal is already active, so a result is not shown or counted
            // twice. Both buttons show the loading overlay and wait for the end-of-match
            // interstitial. The last setData argument is 0 for a win, 1 for a loss and 2 for a
            // draw.
            if (null != FindObjectOfType<FrameModalGameMultiResult>() && FindObjectOfType<FrameModalGameMultiResult>().gameObject.activeSelf)
                yield break;

            System.Action onLobby = () =>
            {
                m_Root.ShowLoading(true, false);
                MgrAdmob.instance.EndMultiPlayShowInterstitial(gotoMultiLobbyAfterAdmob);
            };

            System.Action onRetry = () =>
            {
                m_Root.ShowLoading(true, false);
                MgrAdmob.instance.EndMultiPlayShowInterstitial(gotoMultiRetryAfterAdmob);
            };

            FrameModalGameMultiResult result = m_Root.AttachFrame(FRAME_NAME.ModalGameMultiResult) as FrameModalGameMultiResult;
            result.setData(onLobby, onRetry, 0);
            // Only a win updates a leaderboard; win, loss and draw all leave the room.
            UserData.instance.addWinCount();
            MgrGPG.instance.gameService.PostToLeaderboard(1, UserData.instance.getWinCount());
            MgrGPG.instance.gameService.LeaveRoom();
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.MULTI_LOSE)
        {
            if (null != FindObjectOfType<FrameModalGameMultiResult>() && FindObjectOfType<FrameModalGameMultiResult>().gameObject.activeSelf)
                yield break;

            System.Action onLobby = () =>
            {
                m_Root.ShowLoading(true, false);
                MgrAdmob.instance.EndMultiPlayShowInterstitial(gotoMultiLobbyAfterAdmob);
            };

            System.Action onRetry = () =>
            {
                m_Root.ShowLoading(true, false);
                MgrAdmob.instance.EndMultiPlayShowInterstitial(gotoMultiRetryAfterAdmob);
            };

            FrameModalGameMultiResult result = m_Root.AttachFrame(FRAME_NAME.ModalGameMultiResult) as FrameModalGameMultiResult;
            result.setData(onLobby, onRetry, 1);
            UserData.instance.addLoseCount();
            MgrGPG.instance.gameService.LeaveRoom();
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.MULTI_DRAW)
        {
            if (null != FindObjectOfType<FrameModalGameMultiResult>() && FindObjectOfType<FrameModalGameMultiResult>().gameObject.activeSelf)
                yield break;

            System.Action onLobby = () =>
            {
                m_Root.ShowLoading(true, false);
                MgrAdmob.instance.EndMultiPlayShowInterstitial(gotoMultiLobbyAfterAdmob);
            };

            System.Action onRetry = () =>
            {
                m_Root.ShowLoading(true, false);
                MgrAdmob.instance.EndMultiPlayShowInterstitial(gotoMultiRetryAfterAdmob);
            };

            FrameModalGameMultiResult result = m_Root.AttachFrame(FRAME_NAME.ModalGameMultiResult) as FrameModalGameMultiResult;
            result.setData(onLobby, onRetry, 2);
            UserData.instance.addDrawCount();
            MgrGPG.instance.gameService.LeaveRoom();
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.DEAD)
        {
            MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.Dead);

            // Tool play and multiplayer restart immediately in PLAY, with no continue offer.
            if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TOOL_PLAY)
            {
                this.gameStart(GAME_PLAY_STATE.PLAY);
            }
            else if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.NORMAL_PLAY ||
                     MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.PLAYER_MAP_PLAY ||
                     MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY)
            {
                // Both actions are declared as null first so that onCloseShop captures the
                // variables themselves. Lambdas capture variables, not values, so it sees the
                // handlers assigned below.
                System.Action onConfirm = null;
                System.Action onCancel = null;

                System.Action onCloseShop = () =>
                {
                    m_Root.ShowAlert(StringTable.GAME_CONTINUE_MESSAGE, AlertButtonType.OK_CANCEL_COIN, onConfirm, onCancel, GameDefine.GAME_SAVE_PLAY_COST);
                };

                // Continuing with too few coins opens the shop on tab 0, and closing the shop
                // shows the continue alert again. With enough coins, the cost is deducted, the
                // save point is copied to onMySavePoint and play restarts in PLAY, where setBall
                // places the ball at the save point.
                onConfirm = () =>
                {
                    long coin = UserData.instance.getCoin();
                    if (coin < GameDefine.GAME_SAVE_PLAY_COST)
                    {
                        FrameModalShop modal = RootData.instance.m_root.AttachFrame(FRAME_NAME.ModalShop) as FrameModalShop;
                        modal.setMethod(onCloseShop);
                        modal.onTap(0);
                        return;
                    }

                    UserData.instance.setCoin(coin - GameDefine.GAME_SAVE_PLAY_COST);
                    MgrGamePlay.Instance.onMySavePoint.x = MgrGamePlay.Instance.onSavePoint.x;
                    MgrGamePlay.Instance.onMySavePoint.y = MgrGamePlay.Instance.onSavePoint.y;
                    this.gameStart(GAME_PLAY_STATE.PLAY);
                };

                // Declining clears the save point, so the restart begins at the map start and
                // gameStart also resets the collected stars.
                onCancel = () =>
                {
                    MgrGamePlay.Instance.onSavePoint = new Vector2(-1, -1);
                    MgrGamePlay.Instance.onMySavePoint.x = MgrGamePlay.Instance.onSavePoint.x;
                    MgrGamePlay.Instance.onMySavePoint.y = MgrGamePlay.Instance.onSavePoint.y;
                    this.gameStart(GAME_PLAY_STATE.PLAY);
                };

                // Waits one second before offering a continue; if the state has left DEAD by then,
                // nothing is shown. A save point counts as present when either coordinate is
                // non-negative.
                yield return new WaitForSeconds(1.0f);

                if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.DEAD)
                {
                    if (MgrGamePlay.Instance.onSavePoint.x >= 0 || MgrGamePlay.Instance.onSavePoint.y >= 0)
                    {
                        m_Root.ShowAlert(StringTable.GAME_CONTINUE_MESSAGE, AlertButtonType.OK_CANCEL_COIN, onConfirm, onCancel, GameDefine.GAME_SAVE_PLAY_COST);
                    }
                    else
                    {
                        this.gameStart(GAME_PLAY_STATE.PLAY);
                    }
                }
            }
            else if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.MULTI_PLAY)
            {
                this.gameStart(GAME_PLAY_STATE.PLAY);
            }
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.READY)
        {
            m_Root.ShowLoading(false, false);

            // The multiplayer countdown shows three sprites, one second each. It depends on the
            // multiplayer time scale being forced to 1, because WaitForSeconds uses scaled time.
            if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.MULTI_PLAY)
            {
                updateMultiOtherPlayerInfo();
                transform.FindChild("panel_startcount").gameObject.SetActive(true);

                UISprite sprite = transform.FindChild("panel_startcount/sprite_count").GetComponent<UISprite>();
                sprite.spriteName = "multi_img_start_1";
                sprite.MakePixelPerfect();
                sprite.GetComponent<Animation>().Play();
                yield return new WaitForSeconds(1.0f);

                sprite.spriteName = "multi_img_stat_0";
                sprite.MakePixelPerfect();
                sprite.GetComponent<Animation>().Play();
                yield return new WaitForSeconds(1.0f);

                sprite.spriteName = "multi_img_start_2";
                sprite.MakePixelPerfect();
                sprite.GetComponent<Animation>().Play();
                yield return new WaitForSeconds(1.0f);
            }

            // Both clocks restart when play actually begins, so the multiplayer limit and the skip
            // window do not include the countdown.
            MgrGamePlay.Instance.gameStartTime = Time.time;
            MgrGamePlay.Instance.stageSkipTimeCheckStartTime = Time.time;
            MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.PLAY);
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY)
        {
            // Entering play hides the countdown and the item selection panel.
            transform.FindChild("panel_startcount").gameObject.SetActive(false);
            transform.FindChild("panel_selection").gameObject.SetActive(false);
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PAUSE)
        {
            // PAUSE and RESUME need no changes here; the pause modal restores the earlier state
            // itself.
            yield break;
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.RESUME)
        {
            yield break;
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.SELECTED_ITEM)
        {
            // Opens the selection panel with only the cancel button. The flicker starts at a fixed
            // position with the chosen item's sprite, and the shadow appears only for shields.
            // Markers are rebuilt for unshielded blocks and the pending selection is cleared.
            transform.FindChild("panel_selection").gameObject.SetActive(true);
            transform.FindChild("panel_selection/LeftAnchor/button_selection_cancel").gameObject.SetActive(true);
            transform.FindChild("panel_selection/RightAnchor/button_selection_ok").gameObject.SetActive(false);
            transform.FindChild("panel_selection/flicker").gameObject.SetActive(true);

            if (MgrGamePlay.Instance.selectedItemType == 0)
            {
                transform.FindChild("panel_selection/sprite_shadow").gameObject.SetActive(false);
                transform.FindChild("panel_selection/flicker").localPosition = new Vector3(193.0f, 235.0f, 0.0f);
                transform.FindChild("panel_selection/flicker/sprite_flicker").GetComponent<UISprite>().spriteName = "gameplay_object_201";
            }
            else if (MgrGamePlay.Instance.selectedItemType == 1)
            {
                transform.FindChild("panel_selection/sprite_shadow").gameObject.SetActive(true);
                transform.FindChild("panel_selection/flicker").localPosition = new Vector3(337.0f, 235.0f, 0.0f);
                transform.FindChild("panel_selection/flicker/sprite_flicker").GetComponent<UISprite>().spriteName = "gameplay_object_enemy_shield";
            }

            foreach (Transform child in transform.FindChild("panel_selection/items2"))
                GameObject.Destroy(child.gameObject);
            foreach (Transform child in transform.FindChild("panel_selection/items"))
                GameObject.Destroy(child.gameObject);

            MgrGamePlay.Instance.objectSelectionItem.Clear();

            foreach (KeyValuePair<int, GamePlayObject> kv in MgrGamePlay.Instance.objectActivities)
            {
                GamePlayShieldBlock block = kv.Value as GamePlayShieldBlock;

                if (block != null && !block.hasShield)
                {
                    GameObject go = Instantiate(Resources.Load("Prefabs/gamePlay/GamePlaySelectionItem")) as GameObject;
                    go.transform.parent = transform.FindChild("panel_selection/items2");
                    go.transform.position = block.transform.position;
                    go.transform.localScale = Vector3.one;
                    go.GetComponent<UISprite>().spriteName = block.getSpriteName();
                }
            }
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.ATTACHED_ITEM)
        {
            // Once a cell is pending, OK becomes available and the flicker is hidden.
            transform.FindChild("panel_selection/LeftAnchor/button_selection_cancel").gameObject.SetActive(true);
            transform.FindChild("panel_selection/RightAnchor/button_selection_ok").gameObject.SetActive(true);
            transform.FindChild("panel_selection/sprite_shadow").gameObject.SetActive(MgrGamePlay.Instance.selectedItemType == 1);
            transform.FindChild("panel_selection/flicker").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// initialize runs before the ad; gameStart runs in the ad callback. The 0.4-second wait leads
    /// to nothing afterward.
    /// </summary>
    IEnumerator gotoRetryAfterAdmob()
    {
        ignoreButtonOnGameClear = true;
        this.initialize();
        MgrAdmob.instance.showInterstitial(0.0f, false, OnRetryAfterAdmob);
        yield return new WaitForSeconds(0.4f);
    }

    /// <summary>
    /// Restarts in READY once the interstitial is done and lowers the flag raised by
    /// gotoRetryAfterAdmob.
    /// </summary>
    public void OnRetryAfterAdmob()
    {
        gameStart(GAME_PLAY_STATE.READY);
        ignoreButtonOnGameClear = false;
    }

    /// <summary>
    /// Starts the interstitial and goes to the lobby in its callback, OnLobbyAfterAdmob.
    /// </summary>
    IEnumerator gotoLobbyAfterAdmob()
    {
        ignoreButtonOnGameClear = true;
        MgrAdmob.instance.showInterstitial(0.0f, false, OnLobbyAfterAdmob);
        yield return new WaitForSeconds(0.4f);
    }

    public void OnLobbyAfterAdmob()
    {
        m_Root.AttachFrame(FRAME_NAME.MainLobby);
       ignoreButtonOnGameClear = false;
    }

    /// <summary>
    /// Hides the loading overlay shown by the result buttons and returns to the lobby.
    /// </summary>
    public void gotoMultiLobbyAfterAdmob()
    {
        m_Root.ShowLoading(false, false);
        m_Root.AttachFrame(FRAME_NAME.MainLobby);
    }

    /// <summary>
    /// Same as the lobby path, then starts a quick game from the lobby.
    /// </summary>
    public void gotoMultiRetryAfterAdmob()
    {
        m_Root.ShowLoading(false, false);
        m_Root.AttachFrame(FRAME_NAME.MainLobby);
        MgrGPG.instance.gameService.QuickGame();
    }

    /// <summary>
    /// Fills the opponent panel and the opponent ball's flag from the player data stored in
    /// MgrGamePlay; for example, country "US" gives sprite "flag_us".
    /// </summary>
    public void updateMultiOtherPlayerInfo()
    {
        Transform panel_other_info = transform.FindChild("panel_top/RightTopAnchor/panel_other_info");
        panel_other_info.FindChild("sprite_flag").GetComponent<UISprite>().spriteName = "flag_" + MgrGamePlay.Instance.otherPlayerCountry.ToLower();
        panel_other_info.FindChild("label_name").GetComponent<UILabel>().text = MgrGamePlay.Instance.otherPlayerName;
        panel_other_info.FindChild("label_win").GetComponent<UILabel>().text = "W : " + MgrGamePlay.Instance.otherPlayerWin;
        panel_other_info.FindChild("label_lose").GetComponent<UILabel>().text = "L : " + MgrGamePlay.Instance.otherPlayerLose;

        RootData.instance.m_gridMapView.FindChild("gridMap/multiball/flag/sprite_flag").GetComponent<UISprite>().spriteName = "flag_" + MgrGamePlay.Instance.otherPlayerCountry.ToLower();
    }


    /// <summary>
    /// Refreshes the count labels on item buttons 0 to 2. All three buttons must exist under the
    /// paths used, even when they are hidden.
    /// </summary>
    public void updateItemState()
    {
        for (int i = 0; i < 3; ++i)
        {
            Transform panel_item_button = transform.FindChild("panel_top/RightAnchor/button_item_" + i);
            int itemCount = UserData.instance.getItemCount(i);
            panel_item_button.FindChild("label").GetComponent<UILabel>().text = itemCount.ToString();
        }
    }

    /// <summary>
    /// Routes a button press by the button's name and the play state. Only one branch of the first
    /// chain runs, and the OK check after it is separate.
    /// </summary>
    public void onClickItem(GameObject obj)
    {
        MgrSound.instance.PlayFX("sn1");

        // Item buttons 0 and 1 work only during PLAY. Tutorial play selects for free; otherwise
        // the shop opens on tab 1 when none are owned. Selecting does not charge the item.
        if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY && obj.name.Equals("button_item_0"))
        {
            if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY)
            {
                MgrGamePlay.Instance.selectedItemType = 0;
                MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.SELECTED_ITEM);
            }
            else
            {
                int itemCoount = UserData.instance.getItemCount(0);
                if (itemCoount <= 0)
                {
                    FrameModalShop modal = m_Root.AttachFrame(FRAME_NAME.ModalShop) as FrameModalShop;
                    modal.onTap(1);
                }
                else
                {
                    MgrGamePlay.Instance.selectedItemType = 0;
                    MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.SELECTED_ITEM);
                    updateItemState();
                }
            }
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY && obj.name.Equals("button_item_1"))
        {
            if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY)
            {
                MgrGamePlay.Instance.selectedItemType = 1;
                MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.SELECTED_ITEM);
            }
            else
            {
                int itemCoount = UserData.instance.getItemCount(1);
                if (itemCoount <= 0)
                {
                    FrameModalShop modal = m_Root.AttachFrame(FRAME_NAME.ModalShop) as FrameModalShop;
                    modal.onTap(1);
                }
                else
                {
                    MgrGamePlay.Instance.selectedItemType = 1;
                    MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.SELECTED_ITEM);
                    updateItemState();
                }
            }
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY && obj.name.Equals("button_item_2"))
        {
            // The drop item is charged at once, unlike items 0 and 1. It is ignored while the ball
            // is already in DropItem.
            if (MgrGamePlay.Instance.getBallState() != GAME_PLAY_BALL_STATE.DropItem)
            {
                int itemCoount = UserData.instance.getItemCount(2);
                if (itemCoount <= 0)
                {
                    FrameModalShop modal = m_Root.AttachFrame(FRAME_NAME.ModalShop) as FrameModalShop;
                    modal.onTap(1);
                }
                else
                {
                    MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.DropItem);
                    UserData.instance.setItemCount(2, itemCoount - 1);
                    updateItemState();
                }
            }
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY && obj.name.Equals("button_skip"))
        {
            // Skipping is offered only when a next stage exists. The price is read when the button
            // is pressed, and the alert asks before anything is spent.
            if (MgrGamePlay.Instance.nextPlayStageData != null)
            {
                long price = MgrGamePlay.Instance.stageSkipCoinDirect;
                System.Action onSkip = () =>
                {
                    long coin = UserData.instance.getCoin();

                    if (coin < price)
                    {
                        FrameModalShop modal = RootData.instance.m_root.AttachFrame(FRAME_NAME.ModalShop) as FrameModalShop;
                        modal.onTap(0);
                    }
                    else
                    {
                        UserData.instance.setCoin(coin - price);
                        RootData.instance.m_root.Notify(NOTIFICATION_TYPE.UPDATE_USER_INFO, null);
                        // After paying, stars are reset, the stage is marked cleared, the index
                        // moves on, the next map is loaded and play restarts in READY.
                        MgrGamePlay.Instance.gainStarCount = 0;
                        MgrGamePlay.Instance.prevStartCount = 0;
                        MgrGamePlay.Instance.setStageClearIndex();
                        UserData.instance.setCurrentStageIndex(UserData.instance.getCurrentStageIndex() + 1);
                        MgrGamePlay.Instance.currentGridMapData = MgrGamePlay.Instance.getGridMapData(MgrGamePlay.Instance.nextPlayStageData);
                        this.initialize();
                        this.gameStart(GAME_PLAY_STATE.READY);
                    }

                };
                RootData.instance.m_root.ShowAlert(StringTable.GAME_STAGE_SKIP_MESSAGE, AlertButtonType.OK_CANCEL_COIN, onSkip, null, price);
            }
        }
        else if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.ATTACHED_ITEM || 
                 MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.SELECTED_ITEM)        
        {
            // Cancel returns to PLAY and keeps the pending cell unapplied. The early return keeps
            // the OK check below from running.
            if (obj.name.Equals("button_selection_cancel"))
            {
                MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.PLAY);
                updateItemState();
                return;
            }
        }

        // OK sets PLAY first, then applies each pending cell. Blocks are created and recorded in
        // objectActiveItem so setGrid rebuilds them after a death. Shields apply only if the cell
        // still holds a shield block. Each applied item lowers its count: owning 3 blocks and
        // placing 1 stores 2. In tutorial play the counts are not written back.
        if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.ATTACHED_ITEM &&
            obj.name.Equals("button_selection_ok"))
        {
            MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.PLAY);

            int itemCount = UserData.instance.getItemCount(0);
            int shiledItemCount = UserData.instance.getItemCount(1);

            foreach(KeyValuePair<int, int> kv in MgrGamePlay.Instance.objectSelectionItem)
            {
                if(kv.Value == 0)
                {
                    this.createGridObject(kv.Key % MgrGamePlay.Instance.currentGridMapData.cellCountX,
                                          kv.Key / MgrGamePlay.Instance.currentGridMapData.cellCountX,
                                          (int)GAME_PLAY_OBJECT_TYPE.TerrainBlock201, 
                                          0);

                    MgrGamePlay.Instance.objectActiveItem[kv.Key] = kv.Value;
                    --itemCount;
                }

                if(kv.Value == 1)
                {
                    int x = kv.Key % MgrGamePlay.Instance.currentGridMapData.cellCountX;
                    int y = kv.Key / MgrGamePlay.Instance.currentGridMapData.cellCountX;
                    
                    GamePlayShieldBlock block = MgrGamePlay.Instance.getObject(x, y) as GamePlayShieldBlock;
                    if(block != null)
                    {
                        block.setActiveSheild(true);
                        MgrGamePlay.Instance.objectActiveItem[kv.Key] = kv.Value;
                        --shiledItemCount;
                    }
                }
            }

            if(MgrGamePlay.Instance.getGamePlayType() != GAME_PLAY_TYPE.TUTORIAL_PLAY)
            {
                UserData.instance.setItemCount(0, itemCount);
                UserData.instance.setItemCount(1, shiledItemCount);
                updateItemState();
            }
        }
    }

    public void onClickExit()
    {
        onExit();
    }

    /// <summary>
    /// Acts only in PLAY, DEAD, SELECTED_ITEM and ATTACHED_ITEM; any other state ignores the
    /// request.
    /// </summary>
    private void onExit()
    {
        MgrSound.instance.PlayFX("sn2");

        if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY ||
            MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.DEAD ||
            MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.SELECTED_ITEM ||
            MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.ATTACHED_ITEM)
        {

            // Both listed tool types return to the tool with the state set to PLAY; other tool
            // types do nothing.
            if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TOOL_PLAY)
            {
                if (ToolData.instance.currentToolType == TOOL_TYPE.PLAYER)
                {
                    MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.PLAY);
                    m_Root.AttachFrame(FRAME_NAME.MainGameTool);
                }
                else if(ToolData.instance.currentToolType == TOOL_TYPE.DEVELOPENT)
                {
                    MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.PLAY);
                    m_Root.AttachFrame(FRAME_NAME.MainGameTool);
                }
            }
            else if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.PLAYER_MAP_PLAY)
            {
                // The confirm action is invoked directly, so leaving a player map happens at once,
                // without a dialog.
                System.Action onConfirm = () =>
                {
                    MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.PLAY);
                    m_Root.AttachFrame(FRAME_NAME.MainPlayerMaps);
                };

                System.Action onCancel = () =>
                {
                    MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.PLAY);
                };

                onConfirm.Invoke();
            }
            else if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.NORMAL_PLAY || MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY)
            {

                // The current state is remembered so resuming from the pause modal restores it.
                // Retry re-initializes and restarts in READY.
                GAME_PLAY_STATE prevState = MgrGamePlay.Instance.getGamePlayState();
                System.Action onRetry = () =>
                {
                    this.initialize();
                    this.gameStart(GAME_PLAY_STATE.READY);
                };

                System.Action onCancel = () =>
                {
                    MgrGamePlay.Instance.setGamePlayState(prevState);
                };

                MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.PAUSE);
                FrameModalGamePause modal = m_Root.AttachFrame(FRAME_NAME.ModalGamePause) as FrameModalGamePause;
                modal.setData(onRetry, onCancel);


            }
            else if (MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.MULTI_PLAY)
            {

                // In multiplayer, only confirming the alert leaves: it returns to the lobby and
                // leaves the room.
                System.Action onConfirm = () =>
                {
                    m_Root.AttachFrame(FRAME_NAME.MainLobby);
                    MgrGPG.instance.gameService.LeaveRoom();
                };

                m_Root.ShowAlert(StringTable.BACK_LOBBY_MESSAGE, AlertButtonType.OK_CANCEL, onConfirm, null);
            }
        }
    }

    /// <summary>
    /// Losing focus during a match that has no result yet counts as a loss. The loading overlay is
    /// shown, the loss is recorded, the room is left, and after half a second an alert offers the
    /// way back to the lobby.
    /// </summary>
    private void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
            return;

        if (MgrGamePlay.Instance.getGamePlayType() != GAME_PLAY_TYPE.MULTI_PLAY)
            return;

        if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.MULTI_WIN || MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.MULTI_LOSE || MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.MULTI_DRAW)
            return;

        System.Action onConfirm = () =>
            {
                m_Root.AttachFrame(FRAME_NAME.MainLobby);
            };

        m_Root.ShowLoading(true, false);
        StartCoroutine(this.UnNetworkAlert(onConfirm));
        UserData.instance.addLoseCount();
        MgrGPG.instance.gameService.LeaveRoom();
    }


    /// <summary>
    /// Waits half a second of scaled time, then swaps the loading overlay for the network alert.
    /// </summary>
    IEnumerator UnNetworkAlert(System.Action onConfirm)
    {
        yield return new WaitForSeconds(0.5f);
        m_Root.ShowLoading(false, false);
        m_Root.ShowAlert(StringTable.UNSTABLE_NETWORK_CONTINUE_MESSAGE, AlertButtonType.OK, onConfirm, null);
    }

    /// <summary>
    /// Unsubscribes first, so a single subscription is handled at most once. Only a disconnect
    /// during PLAY awards the win; in any other state it is ignored.
    /// </summary>
    public void OnPeerDisconnected()
    {
        MgrGPG.instance.gameService.CallBackDisconnectedPeer -= OnPeerDisconnected;
        Debug.Log(">>>>>>> OnPeerDisconnected : " + MgrGamePlay.Instance.getGamePlayState());
        if (MgrGamePlay.Instance.getGamePlayState() != GAME_PLAY_STATE.PLAY)
            return;

        MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.MULTI_WIN);
    }
}
