/*
 * An exit confirmation modal. button_o releases ExtraSDKManager and quits, and button_x only
 * closes. button_moregame, when MeltatixData allows more games, toggles
 * RootData.m_isFacebookCommunity and swaps this modal for ModalMoreGames.
 */
using UnityEngine;

public class FrameModalGameExit : FrameBase
{
	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		m_Name = FRAME_NAME.ModalGameExit;
		m_Type = FRAME_TYPE.Modal;
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		transform.FindChild("label_message").GetComponent<UILabel>().text = StringTable.EXIT_MESSAGE;
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}
	
	public void onClickButton(GameObject obj)
	{
		MgrSound.instance.PlayFX("sn1");

		if(obj.name.Equals("button_o"))
		{
			ExtraSDKManager.Instance.Release();
			
			// Application.Quit is ignored in the editor, so there the detach below still takes
			// effect.
			Application.Quit();
			m_Root.DetachFrame(m_Name);
		}
		else if(obj.name.Equals("button_x"))
		{
			m_Root.DetachFrame(m_Name);
		}
		else if(obj.name.Equals("button_moregame"))
		{
			if (MeltatixData.instance.CanShowMoreGames(false))
			{
				RootData.instance.m_isFacebookCommunity = !RootData.instance.m_isFacebookCommunity;
				m_Root.AttachFrame(FRAME_NAME.ModalMoreGames);
				m_Root.DetachFrame(m_Name);
			}
		}
	}
}
