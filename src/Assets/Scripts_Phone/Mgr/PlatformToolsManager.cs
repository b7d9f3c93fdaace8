using UnityEngine;

public class PlatformToolsManager : MonoBehaviour {

	private static PlatformToolsManager _instance;

	public static PlatformToolsManager Instance
	{
		get
		{
			if( _instance == null )
			{
				GameObject obj = new GameObject("PlatformToolsManager");
				_instance = obj.AddComponent<PlatformToolsManager>();
				DontDestroyOnLoad( obj );
			}

			return _instance;
		}
	}

	public string clientVersion = string.Empty;			


	public string clientVersionCode = string.Empty;		
	public bool isiPhoneXDevice = false;				
	public bool isGDPRCountry = false;						
	public string gdprCountryCode = "none";											


	public void Initialize()
	{
#if UNITY_ANDROID
		clientVersion = GetAppBundleVersion();
		clientVersionCode = GetAppBuildCode();
#endif
		isiPhoneXDevice = false;
		
	}
	
	public void GetGDPRCountryCode()
	{
#if UNITY_ANDROID
		gdprCountryCode = GetGDPRCoumtryCode();
#endif
	}

#if UNITY_ANDROID


	public string GetAppBundleVersion()
	{
		return Application.version;
	}

 	public string GetAppBuildCode()
	{
		string appBuildCode = string.Empty;
		
		using ( AndroidJavaClass jclassPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
		{
			using( AndroidJavaObject jContext = jclassPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getApplicationContext"))
			{
				using( AndroidJavaObject jPackageManager = jContext.Call<AndroidJavaObject>("getPackageManager"))
				{
					using( AndroidJavaObject jPackageInfo = jPackageManager.Call<AndroidJavaObject>( "getPackageInfo", 
					                                                                               jContext.Call<string>("getPackageName"), 
					                                                                               jPackageManager.GetStatic<int>("GET_ACTIVITIES")))
					{
						appBuildCode = jPackageInfo.Get<int>("versionCode").ToString();
					}
				}
			}
		}	

		return appBuildCode;
	}

	
	public string GetAppBundleIdentifier()
	{
		string bundleIdentifier = string.Empty;
		
		using ( AndroidJavaClass jclassPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
		{
			using( AndroidJavaObject jContext = jclassPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getApplicationContext"))
			{
				using( AndroidJavaObject jPackageManager = jContext.Call<AndroidJavaObject>("getPackageManager"))
				{
					using( AndroidJavaObject jPackageInfo = jPackageManager.Call<AndroidJavaObject>( "getPackageInfo", 
					                                                                                 jContext.Call<string>("getPackageName"), 
					                                                                                 jPackageManager.GetStatic<int>("GET_ACTIVITIES")))
					{
						bundleIdentifier = jContext.Call<string>("getPackageName");
					}
				}
			}
		}	
		
		return bundleIdentifier;
	}
	
	public bool IsAppInstalled( string bundleID )
	{			
		AndroidJavaObject appIntent = null;

		using ( AndroidJavaClass jclassPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
		{
			using( AndroidJavaObject jCurrentActivity = jclassPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using( AndroidJavaObject jContext = jCurrentActivity.Call<AndroidJavaObject>("getApplicationContext"))
				{
					using( AndroidJavaObject jPackageManager = jContext.Call<AndroidJavaObject>("getPackageManager"))
					{
						try
						{
							appIntent = jPackageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
						}
						catch (System.Exception e)
						{
							Debug.Log("exception"+ e.Message);
						}
		
						if( appIntent == null)
							return false;						
						
						return true;
					}
				}
			}
		}
	}

	
	public string GetDeviceUUID()
	{
		string deviceUuid = string.Empty;		

		deviceUuid = System.Guid.NewGuid().ToString().ToUpper();
		
		return deviceUuid;
	}

    public static string GetCurrentLanguage()
    {
        string langKey = string.Empty;

        using (AndroidJavaClass localeClass = new AndroidJavaClass("java.util.Locale"))
        {
            using (AndroidJavaObject localeObj = localeClass.CallStatic<AndroidJavaObject>("getDefault"))
            {
                langKey = localeObj.Call<string>("toString");
            }
        }

        return langKey;
    }

    
	public static string GetDeviceModelName()
	{
		string modelName = string.Empty;	
		return modelName;
	}
	
	public string GetGDPRCoumtryCode()
	{			
		string isoCode = "none";
		
		AndroidJavaObject jTelephonyManager = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ).GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>( "getSystemService", "phone" );
		isoCode = jTelephonyManager.Call<string>("getNetworkCountryIso");
		
		return isoCode;
	}
	
#endif
}
