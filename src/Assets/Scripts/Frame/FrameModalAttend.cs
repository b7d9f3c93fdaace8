/*
 * A modal showing attendance progress: on entry it activates check sprites 0 through dayIndex mod
 * ATTEND_DATA.ALL_DAY, so with ALL_DAY 7 and dayIndex 9, checks 0–2 show; onClickOk closes it.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class FrameModalAttend : FrameBase
{

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		m_Name = FRAME_NAME.ModalAttend;
		m_Type = FRAME_TYPE.Modal;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		gameObject.SetActive(true);

		int dayIndex = UserData.instance.getAttendDayIndex();
		for(int i=0; i<ATTEND_DATA.ALL_DAY; i++)
		{
			transform.FindChild("contents/sprite_check_"+i).gameObject.SetActive(i <= (dayIndex % ATTEND_DATA.ALL_DAY));
		}
	}

	public override void OnLeave()
	{
		base.OnLeave();
		gameObject.SetActive(false);
	}

	public void onClickOk()
	{
		MgrSound.instance.PlayFX("sn1");
		m_Root.DetachFrame(m_Name);
	}
}
