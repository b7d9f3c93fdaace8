/*
 * Persistent data holder reached through a lazily created singleton that survives scene loads.
 * initData runs once: it sets up native device info, localized strings, user and tool data, ads,
 * the reference screen size, the grid cell cap and sound effects, and requests localized store
 * prices. It also keeps a server clock anchored to Time.time, the sound and push flags, and a log
 * string that RootGame draws in its debug overlay.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using SimpleJSON;

public class RootData : MonoBehaviour 
{
	public float m_orthographicSize = 1.0f;	
	public RootBase m_root;
	public Camera m_camera;
	public Transform m_gridMapView;
	public Vector3 m_manualSize = new Vector3();
	public Vector3 m_realScreenSize = new Vector3();
	public string m_deviceToken;
	
	private bool m_isInitData;
	public bool m_isFacebookCommunity;

	public string logStr = string.Empty;

	// 사운드 여부 초기값.
	// option.SetActive() 에 의해 초기화 됨.
	public bool m_onSound;
	public bool m_onPush;

	public System.DateTime serverTime;
	public float time;

	/// <summary>
	/// The getter searches the scene first and creates a new RootData GameObject only when none
	/// exists.
	/// </summary>
	static RootData s_Instance = null;
	public static RootData instance
	{
		get
		{
			if(s_Instance == null)
				s_Instance = FindObjectOfType(typeof(RootData)) as RootData;
			if(s_Instance == null)
			{
				GameObject obj = new GameObject("RootData");
				s_Instance = obj.AddComponent(typeof(RootData)) as RootData;
			}
			
			return s_Instance;
		}		// getter
	}
	
	void Start()
	{
		// Keeps this object across scene loads, so the entry and game scenes share one instance.
		DontDestroyOnLoad( this );
	}

	public void goMarket()
	{
		MgrNative.instance.startBrowser(GameDefine.GOOGLE_PLAY_MARKET_URL);
	}

	List<string> productSkuList = new List<string>();

	//-------------------------------------------------------------------------------------------------------
	public void initData()
	{
		instance.logStr += "<1>";
		// Both the entry scene and the game scene call this. The flag makes the setup, including
		// the sound effect registration, happen once.
		if(!m_isInitData)
		{
			MgrNative.instance.SetUUID();

			// 윈도우(개발용)는 기기 대신 stageData/localization.txt 의 언어와 지역을 쓴다.
			if(Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor) {
				MgrNative.instance.SetLanguage();
				MgrNative.instance.SetLocale();
			}

			setProductCurrency();

			// Kept only for the log line below, because StringTable.Initialize takes the language
			// by ref and may change it.
			string backLang = UserData.instance.mLanguage;

			if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
				string dbPath = Application.dataPath + "/../stageData/StringTable.txt";

				string strTable = devpotLib.MgrTable.ReadTextAsset("Tables/StringTable");
				// On Windows, a StringTable.txt in the stageData folder next to the data folder
				// replaces the bundled table when it exists.
				if(File.Exists(dbPath)) {
					strTable = File.ReadAllText(dbPath);
				}

				instance.logStr += "[1:" + UserData.instance.mLanguage + "]";
				StringTable.Initialize("var", ref UserData.instance.mLanguage, UserData.instance.mLocale, strTable);
				instance.logStr += "[2:" + UserData.instance.mLanguage + "]";

			} else {
				string strTable = devpotLib.MgrTable.ReadTextAsset("Tables/StringTable");
				StringTable.Initialize("var", ref UserData.instance.mLanguage, UserData.instance.mLocale, strTable);
			}

			if (GameDebug.SYSTEM_LOG) { Debug.Log("##### " + backLang + "->" + UserData.instance.mLanguage + "_" + UserData.instance.mLocale); }

			UserData.instance.Initialize();
			ToolData.instance.Initialize();

			MgrAdmob.instance.Initialize();

			// 다른 곳에서 해상도 참조
			//adjust size
			m_manualSize.x = 1280f;
			m_manualSize.y = 720f;
			
			//stretch for long screen ratio
			m_manualSize.x = m_realScreenSize.x = m_manualSize.y * Screen.width / Screen.height;
			m_realScreenSize.y = m_manualSize.y;
			
			// width 가 넓은 것 처리.
			int maxCellCountX = (int)(instance.m_realScreenSize.x / MgrGamePlay.Instance.screenCellSize);
			if(MgrGamePlay.Instance.screenCellCountX > maxCellCountX) {
				MgrGamePlay.Instance.screenCellCountX = maxCellCountX;
			}

			m_isInitData = true;

			instance.m_onSound = UserData.instance.getSoundOn();

			MgrSound.instance.AddFX("sn1", 1, 1f);
			MgrSound.instance.AddFX("sn2", 1, 1f);
			MgrSound.instance.AddFX("sn3", 1, 1f);
			MgrSound.instance.AddFX("sn4", 1, 1f);
			MgrSound.instance.AddFX("sn5", 1, 1f);
			MgrSound.instance.AddFX("sn6", 1, 1f);
			MgrSound.instance.AddFX("sn7", 3, 1f);
			MgrSound.instance.AddFX("sn8", 1, 1f);
			MgrSound.instance.AddFX("sn9", 1, 1f);
			MgrSound.instance.AddFX("sn10", 3, 1f);
		}
	}

	public bool canAttend() {
		System.DateTime attendTime = UserData.instance.getAttendTime();
		System.DateTime currTime = System.DateTime.Now;

		if (GameDebug.SYSTEM_LOG) { Debug.Log("canAttend: " + 
		                      attendTime.Year + " < + " + currTime.Year + " || " + 
		                      attendTime.Month + " < " + currTime.Month + " || " + 
		                      attendTime.Day + " < " + currTime.Day); }

		// Year, month and day are compared one field at a time, not as a whole date, and the
		// result is true as soon as any single field is lower than now.
		return attendTime.Year < currTime.Year || attendTime.Month < currTime.Month || attendTime.Day < currTime.Day;
	}

	public void setServerTime(double t) {
		time = Time.time;
		// The server value is read as seconds since the Unix epoch, and Time.time is stored
		// alongside it as the local anchor.
		serverTime = new System.DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(t); 
		if (GameDebug.SYSTEM_LOG) { Debug.Log("##### setServerTime: " + serverTime.ToString() + " ///// " + t); }
	}

	public double getCurrentTime() {
		// Server ticks plus the seconds elapsed since setServerTime, converted to ticks; 2.5 s
		// later this adds 25,000,000 ticks.
		return serverTime.Ticks + (Time.time - time) * System.TimeSpan.TicksPerSecond;
	}

	public double getCurrentDayOfTime() {
		// Seconds into the server's day plus elapsed seconds. The sum is not wrapped, so it can go
		// past 86,400.
		return serverTime.TimeOfDay.TotalSeconds + Time.time - time;
	}
	
	//-------------------------------------------------------------------------------------------------------
	public void setSoundState( bool flag )
	{
		m_onSound = flag;

		// Sound state is saved to UserData, while setPushstate keeps push state only in the field.
		UserData.instance.setSoundOn(flag);
	}

	//-------------------------------------------------------------------------------------------------------
	public void setPushstate( bool flag )
	{
		m_onPush = flag;
	}

	private void setProductCurrency()
	{
		// The reply is parsed as a JSON array, and entry i is written to PRODUCT_PRICE_GOLD[i],
		// pairing it by index with the SKU array sent below. A null or empty reply leaves the
		// prices unchanged.
		System.Action<string> mCallback = (currency) =>
		{
			if (!string.IsNullOrEmpty(currency))
			{
				JSONNode priceList = JSONNode.Parse (currency);
				for (int i=0; i < priceList.Count; i++) {
					SHOP_PRODUCT.PRODUCT_PRICE_GOLD [i] = (string)priceList [i];
					Debug.Log ("##### " + i + ": " + (string)priceList [i]);
				}
			}
		};
		
		string result = Unity.Helpers.JsonHelper.ToJson (SHOP_PRODUCT.PRODUCT_SKU_GOLD);
		MgrNative.instance.PurchaseItemInfo(result, mCallback);
	}
	
	private void excuteNextLocalePrice()
	{
		// Takes one SKU off the front of productSkuList. Its reply updates every matching price
		// and then calls this method again, so requests run one after another until the list is
		// empty.
		if(productSkuList.Count > 0) {
			string sku = productSkuList[0];
			productSkuList.RemoveAt(0);
			
			System.Action<string> mCallback = (currency) =>
			{
				if (!string.IsNullOrEmpty(currency))
				{
					for (int i=0; i<SHOP_PRODUCT.PRODUCT_SKU_GOLD.Length; i++)
					{
						if (SHOP_PRODUCT.PRODUCT_SKU_GOLD[i].Equals(sku))
						{
							Debug.Log("$$$$$ excuteNextLocalePrice start: " + sku + ", " + currency);
							SHOP_PRODUCT.PRODUCT_PRICE_GOLD[i] = currency;
						}
					}
				}
				
				excuteNextLocalePrice();
			};
			
			Debug.Log("$$$$$ excuteNextLocalePrice start: " + sku);
			MgrNative.instance.PurchaseItemInfo(sku, mCallback);
		} else {
			Debug.Log("$$$$$ excuteNextLocalePrice completed");
		}
	}
}
