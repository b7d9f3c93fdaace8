/*
 * Startup scene root. Awake initializes the SDKs and keeps the screen awake, and Start loads
 * config and shop data and runs RootData.initData. After a one-second wait, NextScene shows the
 * terms panel on a first Korean-language run and waits until both checkboxes are on. Then the GDPR
 * check runs, and agreeing loads the Game scene through AsyncLoadScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RootEntry : RootBase
{
	private UILabel m_textState;

	private bool showProvision = false;

	public GDPRController gdprController;
	
	void Awake()
	{
		ExtraSDKManager.Instance.Initialize();
		PlatformToolsManager.Instance.Initialize();

		PlatformToolsManager.Instance.GetGDPRCountryCode();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	//-------------------------------------------------------------------------------------------------------
	void Start()
	{
		// game procedure setting
		RootData.instance.m_root = this;

		// Localization
		MgrGamePlay.Instance.applyLocalization();

		// ProductUIData
		MgrGamePlay.Instance.applyConfigData();

		// ShopProductData
		MgrGamePlay.Instance.applyShopProductData();

		// 플랫폼에 따른 데이터.
		RootData.instance.initData();

		transform.FindChild("panel_provision").gameObject.SetActive(false);

		MeltatixData.instance.Initialize();
		// NextScene starts before showProvision is set below, but it reads the flag only after its
		// one-second wait, when Start has already finished.
		StartCoroutine("NextScene", 1.0f);
		// The provision key becomes 1 once both terms are accepted, so the panel appears only on a
		// Korean-language run that has not accepted them yet.
		bool isFirst = (PlayerPrefs.GetInt("provision", 0) == 1 ? false : true);
		bool isKorean = UserData.instance.mLanguage.ToLower().Equals("ko");
		showProvision = (isKorean && isFirst);

		if(showProvision) {
			transform.FindChild("panel_provision/scrollview_0").GetComponent<UIScrollView>().ResetPosition();
			transform.FindChild("panel_provision/scrollview_1").GetComponent<UIScrollView>().ResetPosition();
		}
	}
	
	//-------------------------------------------------------------------------------------------------------
	IEnumerator NextScene(float fTime)
	{
		StartCoroutine(MeltatixData.instance.SendMeltatixCross());
		StartCoroutine(MeltatixData.instance.SendMeltatixMoreGames());
		
		yield return new WaitForSeconds(fTime);

		transform.FindChild("panel_provision").gameObject.SetActive(showProvision);

		nextScene();
	}

	private void nextScene() {
		if(showProvision) {
			// Both toggles must be on. Each toggle click calls this again, so the flow continues
			// on the click that completes the pair.
			if(transform.FindChild("panel_provision/button_check_0").GetComponent<UIToggle>().value == false) {
				return;
			}
			if(transform.FindChild("panel_provision/button_check_1").GetComponent<UIToggle>().value == false) {
				return;
			}

			PlayerPrefs.SetInt ("provision", 1);
			OnCheckGDPR();

		} else {
			OnCheckGDPR();
		}
	}

	public void onClickButton(GameObject obj) {
		if(obj.name.Equals("button_check_0")) {
			if(showProvision) {
				nextScene();
			}

		} else if(obj.name.Equals("button_check_1")) {
			if(showProvision) {
				nextScene();
			}
		}
	}

	public void OnCheckGDPR()
	{
		// The key defaults to 1, so with no stored value the GDPR consent screen is shown.
		// Otherwise the country is marked as non-GDPR and the game loads directly.
		if (PlayerPrefs.GetInt("is_GDPR_EU_Country", 1) == 1) {
			StartCoroutine (gdprController.Initialize (OnAgreeGDPR, true));
		}
		else {
			PlatformToolsManager.Instance.isGDPRCountry = false;
			OnAgreeGDPR ();
		}
	}

	public void OnAgreeGDPR()
	{
		AsyncLoadScene ("Game");
	}


}
