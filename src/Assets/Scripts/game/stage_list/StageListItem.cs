/*
 * Renders one stage button with stars, a lock and its number, and starts the stage when it is
 * tapped while open. setData stores the table row and state, then picks the look through
 * updateState. updateViewState only changes alpha, so centering and stage state stay independent.
 */
using UnityEngine;
using devpotLib;

public class StageListItem : MonoBehaviour
{
    private UISprite sprite_background;
    private UISprite sprite_star_0;
    private UISprite sprite_star_1;
    private UISprite sprite_star_2;
    private UILabel label_text;
    private StageTableData stageTableData;
    private int state = -1;
    static Color ON_COLOR = new Color(1, 1, 1, 1);
    static Color OFF_COLOR = new Color(1, 1, 1, 0.5f);


    void Awake()
    {
        sprite_background = transform.FindChild("sprite_background").GetComponent<UISprite>();
        sprite_star_0 = transform.FindChild("sprite_star_0").GetComponent<UISprite>();
        sprite_star_1 = transform.FindChild("sprite_star_1").GetComponent<UISprite>();
        sprite_star_2 = transform.FindChild("sprite_star_2").GetComponent<UISprite>();
        label_text = transform.FindChild("label_text").GetComponent<UILabel>();

    }


    public void setData(StageTableData _data, int _state)
    {
        stageTableData = _data;

        state = _state;

        updateState(_state);
        // uid counts from zero, so uid 0 is shown as "1".
        label_text.text = (_data.uid + 1).ToString();
    }


    public void updateState(int _state)
    {
        // A state from 0 to STAGE_MAX_START_COUNT counts earned stars: with a maximum of 3, state
        // 2 lights stars 0 and 1 and leaves star 2 off.
        if (_state >= 0 && _state <= GameDefine.STAGE_MAX_START_COUNT)
        {
            for (int i = 0; i < GameDefine.STAGE_MAX_START_COUNT; i++)
            {
                if (_state > i)
                {
                    transform.FindChild("sprite_star_" + i).GetComponent<UISprite>().spriteName = "ui_result_star_on";
                }
                else
                {
                    transform.FindChild("sprite_star_" + i).GetComponent<UISprite>().spriteName = "ui_result_start_off";
                }

                transform.FindChild("sprite_star_" + i).gameObject.SetActive(true);
            }

            transform.FindChild("sprite_lock").gameObject.SetActive(false);
            sprite_background.spriteName = "stage_clear0";
        }
        else if (state == 100 || UserData.instance.getLastClearStageIndex() + 1 >= stageTableData.uid)
        {
            // Any other stage still counts as open when the stored state is 100 or its uid is at
            // most one past the last cleared index; it then shows every star unlit. For example,
            // after clearing index 4, uid 5 is open and uid 6 is not.
            for (int i = 0; i < GameDefine.STAGE_MAX_START_COUNT; i++)
            {
                transform.FindChild("sprite_star_" + i).GetComponent<UISprite>().spriteName = "ui_result_start_off";

                transform.FindChild("sprite_star_" + i).gameObject.SetActive(true);
            }

            transform.FindChild("sprite_lock").gameObject.SetActive(false);
            sprite_background.spriteName = "stage_unlock";
        }
        else
        {   
            // Locked stages hide every star and show the lock sprite instead.
            for (int i = 0; i < GameDefine.STAGE_MAX_START_COUNT; i++)
            {
                transform.FindChild("sprite_star_" + i).gameObject.SetActive(false);
            }
            transform.FindChild("sprite_lock").gameObject.SetActive(true);
            sprite_background.spriteName = "stage_lock";
        }
    }

    public void updateViewState(bool isCenter)
    {
        // Only alpha changes: OFF_COLOR draws the background, stars and label at half opacity.
        if (isCenter)
        {
            sprite_background.color = ON_COLOR;
            sprite_star_0.color = ON_COLOR;
            sprite_star_1.color = ON_COLOR;
            sprite_star_2.color = ON_COLOR;
            label_text.color = ON_COLOR;
        }
        else
        {
            sprite_background.color = OFF_COLOR;
            sprite_star_0.color = OFF_COLOR;
            sprite_star_1.color = OFF_COLOR;
            sprite_star_2.color = OFF_COLOR;
            label_text.color = OFF_COLOR;
        }
    }

    public void OnClick()
    {
        // Uses the same open test as updateState, and GameDebug.CHEET_OPEN_STAGE opens every
        // stage; taps on locked stages do nothing. The current stage index is set before the grid
        // map data is built and the lobby switches to play.
        if (GameDebug.CHEET_OPEN_STAGE || state == 100 || UserData.instance.getLastClearStageIndex() + 1 >= stageTableData.uid)
        {
            UserData.instance.setCurrentStageIndex(stageTableData.uid);
            MgrGamePlay.Instance.currentGridMapData = MgrGamePlay.Instance.getGridMapData(stageTableData);
            var frame = RootData.instance.m_root.GetFrame(FRAME_NAME.MainLobby) as FrameMainLobby;
            frame.onEnterGamePlay();
        }
    }

}
