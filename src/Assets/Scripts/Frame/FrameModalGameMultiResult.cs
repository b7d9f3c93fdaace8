/*
 * Shows the end-of-match result for a multiplayer game as a modal frame. It swaps the headline
 * sprite by outcome and routes the two buttons to caller-supplied actions. The caller must call
 * setData before any button is pressed, because onClickButton invokes the stored actions directly.
 */
using UnityEngine;
using System;
public class FrameModalGameMultiResult : FrameBase{
    public bool isPlayerWin = false;
    Action callback0;
    Action callback1;

    public override void  OnInit  (RootBase root){
base.OnInit(root);
        m_Name=FRAME_NAME.ModalGameMultiResult;
        m_Type = FRAME_TYPE.Modal;
    }
    public override void OnEnter()
    {
        base.OnEnter();
    }
    /// <summary>
    /// type 0, 1 and 2 select the win, lose and draw sprite; any other value leaves the sprite as
    /// it was.
    /// </summary>
    public void setData(Action _callback0, Action _callback1,int type)
    {
        callback0 = _callback0;
        callback1 = _callback1;
		if(type == 0)
		{
		    this.transform.FindChild("panel_result/sprite_word").GetComponent<UISprite>().spriteName = "multi_txt_win";
		}
		else if(type == 1)
		{
            this.transform.FindChild("panel_result/sprite_word").GetComponent<UISprite>().spriteName = "multi_txt_lose";
		}
		else if(type == 2)
		{
            this.transform.FindChild("panel_result/sprite_word").GetComponent<UISprite>().spriteName = "multi_txt_draw";
		}
    }

    public override void Escape()
    {
        base.Escape();
		// Back-key handling reuses the menu path, so escaping runs callback0 and closes the frame
		// just as a menu press would.
		onClickButton(this.transform.FindChild("button_menu").gameObject);
    }

    public void onClickButton(GameObject obj)
    {
        // Each button runs its action before the frame is detached; button_menu maps to callback0
        // and button_retry to callback1.
        if (obj.name.Equals("button_menu"))
        {
            callback0();
            m_Root.DetachFrame(m_Name);
            MgrSound.instance.PlayFX("sn1");
        }
        else if (obj.name.Equals("button_retry"))
        {
            callback1();
            m_Root.DetachFrame(m_Name);
            MgrSound.instance.PlayFX("sn1");
        }
    }
}
