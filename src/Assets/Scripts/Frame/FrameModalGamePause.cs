/*
 * Runs the in-game pause modal. It shows a banner ad while open, mirrors and toggles the sound
 * setting, and hands retry, continue and back-to-menu choices back to the game. setData must
 * supply the retry and continue actions before the frame is used, because Escape and the retry and
 * continue buttons call them directly. OnLeave hides the banner that OnEnter showed.
 */
using UnityEngine;
using System;
public class FrameModalGamePause : FrameBase {
    Action callback_retry;
    Action callback_continue;

    public override void OnInit(RootBase root)
    {
        base.OnInit(root);
        m_Name = FRAME_NAME.ModalGamePause;
        m_Type = FRAME_TYPE.Modal;
    }
    public override void OnEnter()
    {
        base.OnEnter();
        MgrAdmob.instance.showBannerLeft();
        // Exactly one of the two sound buttons is active, chosen from the stored sound flag.
        this.transform.FindChild("button_sound_on").gameObject.SetActive(RootData.instance.m_onSound);
        this.transform.FindChild("button_sound_off").gameObject.SetActive(!RootData.instance.m_onSound);
    }
    public override void OnLeave()
    {
        base.OnLeave();
        MgrAdmob.instance.hideBannerLeft();
    }
    public override void Escape()
    {
        callback_continue();
        m_Root.DetachFrame(m_Name);
    }
    public void setData(Action _retry, Action _continue)
    {
        callback_retry = _retry;
        callback_continue = _continue;
    }
    public void onClickButton(GameObject obj)
    {
        if (obj.name.Equals("button_sound_on"))
        {
            // Pressing the on button turns sound off and swaps which button is visible, keeping
            // the pair consistent with RootData.
            RootData.instance.setSoundState(false);
            this.transform.FindChild("button_sound_on").gameObject.SetActive(false);
            this.transform.FindChild("button_sound_off").gameObject.SetActive(true);
            MgrSound.instance.PlayFX("sn1");
        }
        else if (obj.name.Equals("button_sound_off"))
        {
            RootData.instance.setSoundState(true);
            this.transform.FindChild("button_sound_on").gameObject.SetActive(true);
            this.transform.FindChild("button_sound_off").gameObject.SetActive(false);
            MgrSound.instance.PlayFX("sn1");
        }
        else if (obj.name.Equals("button_menu"))
        {
            // The menu choice waits on an interstitial and passes GotoMainLobby as its completion,
            // so the lobby is attached only through that callback.
            MgrSound.instance.PlayFX("sn1");
            MgrAdmob.instance.showInterstitial(0.0f, true, GotoMainLobby);
        }
        else if (obj.name.Equals("button_retry"))
        {
            // Retry restarts through the caller's action and closes the frame first, then requests
            // an interstitial with no follow-up action.
            callback_retry();
            m_Root.DetachFrame(m_Name);
            MgrSound.instance.PlayFX("sn1");

            MgrAdmob.instance.showInterstitial(0.0f, true, null);
        }
        else if (obj.name.Equals("button_continue"))
        {
            callback_continue();
            m_Root.DetachFrame(m_Name);
            MgrSound.instance.PlayFX("sn1");
        }
    }
    public void GotoMainLobby()
    {
        // The lobby is attached before this modal is detached.
        m_Root.AttachFrame(FRAME_NAME.MainLobby);
        m_Root.DetachFrame(m_Name);
    }
}
