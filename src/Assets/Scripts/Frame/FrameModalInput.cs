/*
 * A modal text-entry dialog that shows a title and hands the typed string to a caller-supplied
 * action on confirm. setData sets the title, callback, length limit and validation. OnEnter clears
 * and focuses the field, and the frame's GameObject is activated on enter and deactivated on
 * leave.
 */
using UnityEngine;
using System;
using devpotLib;
public class FrameModalInput : FrameBase {
    UILabel label_title;
    UIInput input_text;

    Action<string> callback;

    void Awake()
    {
        // Child widgets are looked up once in Awake, so setData relies on Awake having run.
        label_title = transform.FindChild("label_title").GetComponent<UILabel>();
        input_text = transform.FindChild("input_text").GetComponent<UIInput>();
    }
    public override void OnInit(RootBase root)
    {
        base.OnInit(root);
        m_Name = FRAME_NAME.ModalInput;
        m_Type = FRAME_TYPE.Modal;
    }
    public override void OnEnter()
    {
        base.OnEnter();
        gameObject.SetActive(true);
        input_text.value = string.Empty;
        input_text.isSelected = true;
    }
    public override void OnLeave()
    {
        base.OnLeave();
        gameObject.SetActive(false);
    }
    /// <summary>
    /// characterLimit defaults to 0 and is passed straight to UIInput; validation defaults to None.
    /// </summary>
    public void setData(string title, Action<string> _callback, int characterLimit = 0, UIInput.Validation validation = UIInput.Validation.None)
    {
        callback = _callback;
        label_title.text = title;
        input_text.characterLimit = characterLimit;
        input_text.validation = validation;
    }
    public void onClickClose()
    {
        m_Root.DetachFrame(m_Name);
        MgrSound.instance.PlayFX("sn2");
    }
    public void onClickConfirm()
    {
        // An empty entry keeps the dialog open and does not call back, but the click sound still
        // plays.
        if (!string.IsNullOrEmpty(input_text.value))
        {
            callback(input_text.value);
            m_Root.DetachFrame(m_Name);
        }
        MgrSound.instance.PlayFX("sn1");
    }
}
