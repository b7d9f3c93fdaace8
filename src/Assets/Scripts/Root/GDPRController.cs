/*
 * Decides from the platform's country code whether consent is needed, and stores that result each
 * time Initialize runs. If consent is needed and not yet given, Initialize shows the prompt and
 * waits, checking PlayerPrefs every frame. OnClickAgree stores agreement, which ends the wait, and
 * onAgree then runs. For other countries, or when consent is already stored, onAgree runs at once.
 * Disagreeing shows a panel whose button quits the app.
 */
using UnityEngine;
using System.Collections;

// GDPR 동의: EU 국가의 사용자에게 동의를 받는다.
public class GDPRController : MonoBehaviour
{
	public GameObject settingGDPRCheckObject;
	public GameObject settingGDPRAppCloseObject;

	private static readonly string[] EU_COUNTRY_CODES = {
		"at", "be", "bg", "hr", "cy", "cz", "dk", "ee", "fi", "fr", "de", "gr", "hu", "ie", "it", "lv", "lt", "lu",
		"mt", "nl", "pl", "pt", "ro", "sk", "si", "es", "se", "is", "li", "no", "gb"
	};

	void Awake()
	{
		settingGDPRCheckObject.SetActive(false);
		settingGDPRAppCloseObject.SetActive(false);
	}

	public IEnumerator Initialize(System.Action onAgree, bool isFirst)
	{
		// The code is lowercased before the lookup, so "DE" matches "de". Only the codes in this
		// list count as needing consent.
		bool isEU = System.Array.IndexOf(EU_COUNTRY_CODES, PlatformToolsManager.Instance.gdprCountryCode.ToLower()) >= 0;
		PlayerPrefs.SetInt("is_GDPR_EU_Country", isEU ? 1 : 0);
		PlatformToolsManager.Instance.isGDPRCountry = isEU;

		if (isEU && PlayerPrefs.GetInt("isAgreeGDPR", 0) == 0)
		{
			OnStartGDPRCheck(isFirst);
			// Only an agreement stored as 1 ends this loop. Disagreeing stores 0, so the coroutine
			// keeps waiting.
			while (PlayerPrefs.GetInt("isAgreeGDPR", 0) == 0)
				yield return null;
		}

		onAgree();
	}

	public void OnStartGDPRCheck(bool isFirst)
	{
		settingGDPRAppCloseObject.SetActive(false);
		settingGDPRCheckObject.SetActive(true);
	}

	public void OnClickAgree()
	{
		PlayerPrefs.SetInt("isAgreeGDPR", 1);
		settingGDPRCheckObject.SetActive(false);
	}

	// 동의하지 않으면 앱을 사용할 수 없다.
	public void OnClickDisagree()
	{
		PlayerPrefs.SetInt("isAgreeGDPR", 0);
		settingGDPRCheckObject.SetActive(false);
		settingGDPRAppCloseObject.SetActive(true);
	}

	public void OnCloseSettingGDPRCheckObject()
	{
		settingGDPRCheckObject.SetActive(false);
	}

	public void OnClickCloseAppQuit()
	{
		settingGDPRAppCloseObject.SetActive(false);
		Application.Quit();
	}
}
