/*
 * Game scene root. Awake registers itself and the 2D camera with RootData and hooks up the loading
 * panel and cancel button. Start hides child frames, makes sure data is set up, then opens the
 * main lobby plus at most one ad modal. Update tracks whether any modal is open and sends the
 * Escape key to the top one, and Notify passes user, item and multiplayer updates to the lobby or
 * gameplay frame when that frame is cached.
 */
using UnityEngine;

public class RootGame : RootBase 
{	
	//-------------------------------------------------------------------------------------------------------
	void Awake()
	{
		RootData.instance.m_root = this;
		RootData.instance.m_camera = GameObject.Find("2DCamera").GetComponent<Camera>();
		RootData.instance.m_camera.orthographicSize = RootData.instance.m_orthographicSize;
		RootData.instance.m_gridMapView = transform.FindChild("GamePlayGridMap");

		// gridmap host.
		RootData.instance.m_gridMapView.FindChild("gridMap").gameObject.SetActive(false);

		// SetLoading and SetMultiPlayCancelButton also hide what they register, so both start off.
		SetLoading(transform.FindChild("2DCamera/panel_loading").gameObject);
		SetMultiPlayCancelButton(transform.FindChild("2DCamera/MultiPlayCancelPanelIOS").gameObject);
	}
	
	//-------------------------------------------------------------------------------------------------------
	void Start()
	{
		// Direct children that carry a FrameBase are hidden before any frame is attached.
		for(int i = 0; i < transform.childCount; i++) {
			FrameBase frame = transform.GetChild(i).GetComponent<FrameBase>();
			if(frame != null) {
				frame.gameObject.SetActive(false);
			}
		}
		
		// initData works only once, so this does nothing after the entry scene has run it, and it
		// covers the case where the Game scene is started directly.
		RootData.instance.initData();
		
		MgrGamePlay.Instance.generateGamePlayPool ();
		
		// init
		AttachFrame ( FRAME_NAME.MainLobby );


		// 대량 광고
		if(MeltatixData.instance.CanShowMoreGames(true)) {
			// The multi-game ad takes priority; the single cross-game ad is tried only when the
			// first is not shown.
			AttachFrame(FRAME_NAME.ModalMoreGames);

		// 단일 광고.
		} else if(MeltatixData.instance.CanShowCrossGame()) {
			AttachFrame(FRAME_NAME.ModalCrossGame);
		}
	}

	//-------------------------------------------------------------------------------------------------------
	void Update()
	{
		// update modal status
		m_activatedModal = (GetMostTopModal() != null);

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape goes only to the highest active modal; with no modal open it is ignored.
			FrameBase frame = GetMostTopModal();
			if(frame != null) {
				frame.Escape();
			}
		}
	}
	
	//-------------------------------------------------------------------------------------------------------
	void OnGUI()
	{
		if(GameDebug.CHEET_OPEN_STAGE)
		{
			// Debug overlay, shown only when the cheat flag is on, with version, time scale,
			// locale and the RootData log string.
			string strVer = "[ver." + GameDebug.VERSION + (ToolData.instance.currentToolType == TOOL_TYPE.DEVELOPENT ? "_dev":string.Empty) + "]";
			string strSpeed = "[time scale x " + Time.timeScale.ToString() + "]";
			string strLang = "[locale:" + UserData.instance.mLocale + " lan:" + UserData.instance.mLanguage + "]";
			GUI.Label(new Rect(0,0,Screen.width,100), strVer + " " + strSpeed + " " + strLang + " // " + RootData.instance.logStr);
		}
	}
	
	public override void Notify(NOTIFICATION_TYPE type, object value1 = null, object value2 = null) {
		base.Notify(type, value1, value2);
		if(type == NOTIFICATION_TYPE.UPDATE_USER_INFO) {
			// The "as" cast gives null when that frame has never been attached, so the update is
			// dropped for frames not loaded yet.
			FrameMainLobby mainLobby = GetFrame(FRAME_NAME.MainLobby) as FrameMainLobby;
			if(mainLobby != null) {
				mainLobby.updateUserInfo();
			}
		} else if(type == NOTIFICATION_TYPE.UPDATE_ITEM_INFO) {
			FrameMainGamePlay gamePlay = GetFrame(FRAME_NAME.MainGamePlay) as FrameMainGamePlay;
			if(gamePlay != null) {
				gamePlay.updateItemState();
			}
		} else if(type == NOTIFICATION_TYPE.UPDATE_MULTI_OTHER_PLAYER_INFO) {
			FrameMainGamePlay gamePlay = GetFrame(FRAME_NAME.MainGamePlay) as FrameMainGamePlay;
			if(gamePlay != null) {
				gamePlay.updateMultiOtherPlayerInfo();
			}
		}
	}
}
