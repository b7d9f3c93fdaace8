/*
 * A modal game alert whose SetData takes the message string as data1 and a confirm action as
 * data2; button_o runs that action, if set, before detaching, while button_x only detaches.
 */
using UnityEngine;

public class FrameModalGameAlert : FrameBase
{
	System.Action confirm;

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		m_Name = FRAME_NAME.ModalGameAlert;
		m_Type = FRAME_TYPE.Modal;
	}

	public override void OnEnter()
	{
		base.OnEnter();
	}

	public override void SetData(object data1, object data2)
	{
		base.SetData (data1, data2);
		transform.FindChild("label_message").GetComponent<UILabel>().text = (string)data1;

		confirm = (System.Action)data2;
	}
	
	public void onClickButton(GameObject obj)
	{
		if(obj.name.Equals("button_o"))
		{
			if(confirm != null)
			{
				confirm();
			}
			m_Root.DetachFrame(m_Name);
		}
		else if(obj.name.Equals("button_x"))
		{
			m_Root.DetachFrame(m_Name);
		}
	}
}
