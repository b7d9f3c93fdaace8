/*
 * A result modal after a stage clear. It shows the stars earned before this play, slides in newly
 * earned ones one by one, and counts up the coin reward as each lands. setData supplies the menu,
 * retry and next actions, which the buttons run after a short delay and ad calls. onPressButton
 * skips the animation to its final state, and ignoreButton drops presses while a choice is being
 * carried out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FrameModalGameClear : FrameBase
{
	/// <summary>
	/// Counts entries since OnInit; each OnEnter adds one.
	/// </summary>
	public int addViewCount = 0;
	System.Action callback0;
	System.Action callback1;
	System.Action callback2;

	bool ignoreButton = false;
	
	List<UITweener> tweens = new List<UITweener>();

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		m_Name = FRAME_NAME.ModalGameClear;
		m_Type = FRAME_TYPE.Modal;
		
		for(int i=0; i<GameDefine.STAGE_MAX_START_COUNT; i++)
		{
			// Per-star reward labels are filled once here from getGameClearReward.
			transform.FindChild("panel_result/label_star_gold_"+i).GetComponent<UILabel>().text = MgrGamePlay.Instance.getGameClearReward(i).ToString();
			transform.FindChild("panel_result/effect_game_clear_star_"+i).gameObject.SetActive(false);
		}
		
		addViewCount = 0;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		ignoreButton = false;
		int totalRewardCoin = 0;

		tweens.Clear();

		transform.FindChild("button_share").gameObject.SetActive(Application.platform == RuntimePlatform.Android);
		transform.FindChild("panel_result/label_reward").GetComponent<UILabel>().text = totalRewardCoin.ToString();
		
		for(int i=0; i<GameDefine.STAGE_MAX_START_COUNT; i++)
		{
			transform.FindChild("panel_result/sprite_star_"+i).gameObject.SetActive(MgrGamePlay.Instance.prevStartCount > i);
			transform.FindChild("panel_result/effect_game_clear_star_"+i).gameObject.SetActive(false);
		}
		
		// Every tween callback shares rewardIndex and totalRewardCoin: each finishing tween lights
		// effect rewardIndex, adds that star's reward and increments the index. With the 0.2 s
		// stagger, finish order matches i. E.g. with three stars, prevStartCount 1 and
		// gainStarCount 3 tween stars 1 and 2 at delays 0 and 0.2 s, adding rewards 1 then 2.
		int rewardIndex = MgrGamePlay.Instance.prevStartCount;
		for(int i=MgrGamePlay.Instance.prevStartCount; i<GameDefine.STAGE_MAX_START_COUNT; i++)
		{
			if(MgrGamePlay.Instance.gainStarCount > i)
			{
				Transform starObj = transform.FindChild("panel_result/sprite_star_"+i);
				// New stars start 600 units below, at x -350 + 165*i, and end at 165*(i-1), giving
				// slots -165, 0 and 165.
				starObj.localPosition = new Vector3(-350 + 165*i, -600, 0);
				starObj.gameObject.SetActive(true);
				UITweener tween = TweenPosition.Begin(starObj.gameObject, 0.2f, new Vector3(165*(i-1), 0, 0));
				tweens.Add(tween);
				tween.delay = (i-MgrGamePlay.Instance.prevStartCount)*0.2f;
				tween.method = UITweener.Method.EaseIn;
				tween.SetOnFinished(delegate {
					MgrSound.instance.PlayFX("sn10");
					transform.FindChild("panel_result/effect_game_clear_star_"+rewardIndex).gameObject.SetActive(true);
					transform.FindChild("panel_result/sprite_gold_icon").GetComponent<Animation>().Play();

					totalRewardCoin += MgrGamePlay.Instance.getGameClearReward(rewardIndex);
	
					transform.FindChild("panel_result/label_reward").GetComponent<UILabel>().text = totalRewardCoin.ToString();
					rewardIndex ++;
				});
			}
		}

		addViewCount ++;
	}

	/// <summary>
	/// Disables the running tweens, snaps each earned star to its slot and rewrites the total from
	/// scratch, so the label is right however far the animation got.
	/// </summary>
	void clearTweens()
	{
		foreach(UITweener tween in tweens)
		{
			tween.enabled = false;
		}
		tweens.Clear();

		for(int i=0; i<GameDefine.STAGE_MAX_START_COUNT; i++)
		{
			// A star shows if either the earlier best or this play reached it.
			transform.FindChild("panel_result/sprite_star_"+i).gameObject.SetActive(Mathf.Max(MgrGamePlay.Instance.prevStartCount, MgrGamePlay.Instance.gainStarCount) > i);
			transform.FindChild("panel_result/sprite_star_"+i).localPosition = new Vector3(165*(i-1), 0, 0);
		}

		long reward = 0;
		for(int i=MgrGamePlay.Instance.prevStartCount; i<GameDefine.STAGE_MAX_START_COUNT; i++)
		{
			if(MgrGamePlay.Instance.gainStarCount > i)
			{
				reward += MgrGamePlay.Instance.getGameClearReward(i);
			}
		}
		transform.FindChild("panel_result/label_reward").GetComponent<UILabel>().text = reward.ToString();
	}

	public void setData(System.Action _callback0, System.Action _callback1, System.Action _callback2)
	{
		callback0 = _callback0;
		callback1 = _callback1;
		callback2 = _callback2;
	}

	public void onPressButton()
	{
		clearTweens();
	}

	/// <summary>
	/// The back key runs the menu action at once, with no delay, and blocks further button presses.
	/// </summary>
	public override void Escape()
	{
		base.Escape();
		
		ignoreButton = true;

		MgrSound.instance.PlayFX("sn1");
		callback0();
		m_Root.DetachFrame(m_Name);
		
		MgrAdmob.instance.showInterstitial(0);
	}
	
	public void onClickButton(GameObject obj)
	{
		StartCoroutine(delayButton(obj));
	}

	IEnumerator delayButton(GameObject obj)
	{
		// ignoreButton is set before each 0.4 s wait so taps during it are dropped, and is cleared
		// when the coroutine ends.
		if(ignoreButton)
		{
			yield break;
		}
		else if(obj.name.Equals("button_menu"))
		{
			ignoreButton = true;
			MgrSound.instance.PlayFX("sn1");
			MgrAdmob.instance.showInterstitial(0);
			yield return new WaitForSeconds(0.4f);
			callback0();
			m_Root.DetachFrame(m_Name);
			MgrAdmob.instance.showInterstitial(0);
		}
		else if(obj.name.Equals("button_retry"))
		{
			ignoreButton = true;
			MgrSound.instance.PlayFX("sn1");
			MgrAdmob.instance.showInterstitial(0);
			yield return new WaitForSeconds(0.4f);
			callback1();
			m_Root.DetachFrame(m_Name);
			MgrAdmob.instance.showInterstitial(0);
		}
		else if(obj.name.Equals("button_next"))
		{
			ignoreButton = true;
			MgrSound.instance.PlayFX("sn1");
			MgrAdmob.instance.showInterstitial(0);
			yield return new WaitForSeconds(0.4f);
			callback2();
			m_Root.DetachFrame(m_Name);
		}
		else if(obj.name.Equals("button_share"))
		{
			// Share leaves ignoreButton unset; OnEnter shows this button only on Android.
			MgrSound.instance.PlayFX("sn1");
			MgrNative.instance.showShareVia();
		}
		
		ignoreButton = false;
	}
}
