/*
 * A modal alert that shows a message with a button layout chosen by AlertButtonType. The caller
 * sets text and layout with SetData and the callbacks with SetMethod. OnOK and OnCancel detach the
 * frame, play a sound and then run the matching callback if one was set. OnCancel is also reached
 * through the Escape key.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class FrameModalAlert : FrameBase
{
	System.Action m_confirm;
	System.Action m_cancel;

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		m_Name = FRAME_NAME.ModalAlert;
		m_Type = FRAME_TYPE.Modal;
	}

	void Update()
	{
		// The Escape key takes the cancel path here; the Escape override below does nothing.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnCancel();	
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();
		gameObject.SetActive(true);
	}
	
	public override void OnLeave()
	{
		base.OnLeave();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// coin fills the coin panel for OK_CANCEL_COIN and the reward label for OK_REWARD; other types
	/// ignore it.
	/// </summary>
	public void SetData(string message, AlertButtonType buttonType, long coin = 0)
	{
		UILabel label = transform.FindChild("contents/label_message").GetComponent<UILabel>();
		Transform button_ok = transform.FindChild("contents/button_ok");
		Transform button_o = transform.FindChild("contents/button_o");
		Transform button_x = transform.FindChild("contents/button_x");
		Transform panel_coin = transform.FindChild("contents/button_o/panel_coin");
		Transform panel_reward = transform.FindChild("contents/panel_reward");

		label.text = message;

		// OK_CANCEL uses its own if, so the else-if chain that starts at OK_CANCEL_COIN is still
		// evaluated after it but matches nothing.
		if(buttonType == AlertButtonType.OK_CANCEL)
		{
			button_ok.gameObject.SetActive(false);
			button_o.gameObject.SetActive(true);
			button_x.gameObject.SetActive(true);
			panel_coin.gameObject.SetActive(false);
			panel_reward.gameObject.SetActive(false);
			
			// Two-button layouts put confirm at x 155 and cancel at x -155, both at y -255.
			label.transform.localPosition = new Vector3(0, 0, 0);
			button_o.localPosition = new Vector3(155, -255, button_o.localPosition.z);
			button_x.localPosition = new Vector3(-155, -255, button_x.localPosition.z);
		}
		if(buttonType == AlertButtonType.OK_CANCEL_COIN)
		{
			button_ok.gameObject.SetActive(false);
			button_o.gameObject.SetActive(true);
			button_x.gameObject.SetActive(true);
			panel_coin.gameObject.SetActive(true);
			panel_reward.gameObject.SetActive(false);
			
			label.transform.localPosition = new Vector3(0, 0, 0);
			button_o.localPosition = new Vector3(155, -255, button_o.localPosition.z);
			button_x.localPosition = new Vector3(-155, -255, button_x.localPosition.z);
			
			panel_coin.FindChild("label").GetComponent<UILabel>().text = coin.ToString();
		}
		else if(buttonType == AlertButtonType.OK)
		{
			button_ok.gameObject.SetActive(true);
			button_o.gameObject.SetActive(false);
			button_x.gameObject.SetActive(false);
			panel_reward.gameObject.SetActive(false);
			label.transform.localPosition = new Vector3(0, 0, 0);
		}
		else if(buttonType == AlertButtonType.CANCEL_BUTTON)
		{
			button_ok.gameObject.SetActive(false);
			button_o.gameObject.SetActive(false);
			button_x.gameObject.SetActive(true);
			panel_coin.gameObject.SetActive(false);
			panel_reward.gameObject.SetActive(false);
			
			label.transform.localPosition = new Vector3(0, 0, 0);
			// A lone cancel button is centered horizontally.
			button_x.localPosition = new Vector3(0, button_x.localPosition.y, button_x.localPosition.z);
		}
		else if(buttonType == AlertButtonType.NO_BUTTON)
		{
			button_ok.gameObject.SetActive(false);
			button_o.gameObject.SetActive(false);
			button_x.gameObject.SetActive(false);
			panel_coin.gameObject.SetActive(false);
			panel_reward.gameObject.SetActive(false);
			
			label.transform.localPosition = new Vector3(0, 0, 0);
		}
		else if(buttonType == AlertButtonType.OK_REWARD)
		{
			button_ok.gameObject.SetActive(true);
			button_o.gameObject.SetActive(false);
			button_x.gameObject.SetActive(false);
			panel_reward.gameObject.SetActive(true);
			
			// The message moves up 40 units to make room for the reward panel.
			label.transform.localPosition = new Vector3(0, 40, 0);
			panel_reward.FindChild("label").GetComponent<UILabel>().text = coin.ToString();
		}
	}

	/// <summary>
	/// Both default to null, so a call with no arguments clears callbacks left from an earlier
	/// alert.
	/// </summary>
	public void SetMethod(System.Action confirm = null, System.Action cancel = null)
	{
		m_confirm = confirm;
		m_cancel = cancel;
	}

	public override void Escape()
	{

	}

	public void OnOK()
	{
		// Detaches before running the callback, so a callback that opens another frame does so
		// after this alert is gone.
		m_Root.DetachFrame(m_Name);
		MgrSound.instance.PlayFX("sn1");
		if(m_confirm != null)
		{
			m_confirm();
		}
	}

	public void OnCancel()
	{
		m_Root.DetachFrame(m_Name);
		MgrSound.instance.PlayFX("sn2");
		if(m_cancel != null)
		{
			m_cancel();
		}
	}
}
