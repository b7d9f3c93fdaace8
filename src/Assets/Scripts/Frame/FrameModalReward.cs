/*
 * A modal that offers a server-side reward. OK shows a loading overlay and asks ServerProcess for
 * the reward, and receivedReward turns the reply into a coin grant offered through an alert.
 */
using UnityEngine;
using System.Globalization;//for convert string inti
using System;
public class FrameModalReward : FrameBase {

    public override void OnInit(RootBase root)
    {
        base.OnInit(root);
        m_Name = FRAME_NAME.ModalReward;
        m_Type = FRAME_TYPE.Modal;
    }
    public override void OnEnter()
    {
        base.OnEnter();
        gameObject.SetActive(true);
        transform.FindChild("contents/label_title").GetComponent<UILabel>().text = StringTable.REWARD_CONTACT_TITLE;
        transform.FindChild("contents/label_message").GetComponent<UILabel>().text = StringTable.REWARD_CONTACT_MESSAGE;
    }
    public override void OnLeave()
    {
        base.OnLeave();
        gameObject.SetActive(false);
    }
    public void onClickButton(GameObject go)
    {
        MgrSound.instance.PlayFX("sn1");

        if (go.name.Equals("button_ok"))
        {
			// The loading overlay stays up until receivedReward hides it.
			m_Root.ShowLoading(true, false);
			ServerProcess.instance.sendVelrovoReward(receivedReward);
        }
        else if (go.name.Equals("button_close"))
        {
            m_Root.DetachFrame(m_Name);
        }
    }
	private void receivedReward(string result)
    {
		m_Root.ShowLoading(false, false);
		// A reply that does not parse as an int is logged when SYSTEM_LOG is on and leaves reward
		// at 0, so it is treated as no reward.
		int reward = 0;
		try
		{
			reward = int.Parse(result);
		}
		catch (Exception e)
		{
            if (GameDebug.SYSTEM_LOG)
                Debug.Log("##### reward receive error: " + e.ToString());
		}

		// Coins are not added here. The action is handed to the alert, and the grant and
		// UPDATE_USER_INFO notification happen only if the alert runs it.
		Action act = () => {
            UserData.instance.setCoin(UserData.instance.getCoin() + reward);
			m_Root.Notify(NOTIFICATION_TYPE.UPDATE_USER_INFO,null,null);
		};

        // Only a positive amount gets the reward alert with the action; zero or negative shows the
        // plain message.
        if (reward > 0)
			m_Root.ShowAlert(StringTable.REWARD_MESSAGE_0, AlertButtonType.OK_REWARD, act, null, reward);
        else
			m_Root.ShowAlert(StringTable.REWARD_MESSAGE_1, AlertButtonType.OK, null, null, 0);
    }
}
