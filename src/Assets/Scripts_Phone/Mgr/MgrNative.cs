/*
 * Bridges the game to the current Android activity. Each method forwards to a Java method on the
 * activity captured in Awake, and some store the result in UserData or RootData. Purchases and
 * price lookups are asynchronous: the caller's callbacks are kept in static fields and invoked
 * when the matching On... method receives the reply.
 */
using UnityEngine;
using SimpleJSON;

public class MgrNative : MonoBehaviour 
{
    private AndroidJavaObject activity;


    private static MgrNative s_Instance = null;

    public static MgrNative instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(MgrNative)) as MgrNative;
            }

            if (s_Instance == null)
            {

                GameObject gameObject = new GameObject("MgrNative");

                s_Instance = gameObject.AddComponent(typeof(MgrNative)) as MgrNative;

            }

            return s_Instance;
        }
    }


    void Awake()
    {
        DontDestroyOnLoad(this);

        AndroidJavaClass UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        // AddComponent runs Awake at once, so the activity is already captured by the time the
        // instance getter returns.
        activity = UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

    }


    public void SetLanguage()
    {
        UserData.instance.mLanguage = activity.Call<string>("getLanguage");
    }


    public void SetLocale()
    {
        UserData.instance.mLocale = activity.Call<string>("getLocale");
    }

    public void SetUUID()
    {
        UserData.instance.UUID = activity.Call<string>("getDeviceUuid");

        // Keeps the last 12 characters; for a hyphenated 36-character UUID that is its final
        // group.
        UserData.instance.CSUUID = UserData.instance.UUID.Substring(UserData.instance.UUID.Length - 12);
    }

    public void PurchaseItemInfo(string product, System.Action<string> success)
    {
       getLocalPriceSuccess = success;

        if (GameDebug.BILLING_LOG) Debug.Log("##### NativeManager PurchaseItemInfo:" + product);

        activity.Call("purchaseItemInfo", product);
    }



	/// <summary>
	/// Only one pending callback of each kind is held: a second request before the reply replaces
	/// the first callback.
	/// </summary>
	static System.Action<string> purchaseSuccess;
	static System.Action<string> purchaseError;

	static System.Action<string> getLocalPriceSuccess;

    public void Purchase(string product, System.Action<string> success, System.Action<string> error)
    {
        purchaseSuccess = success;
        purchaseError = error;

        activity.Call("purchaseItem", product);
    }



    public void OnItemPurchaseComplete(string data)
    {
        if (GameDebug.BILLING_LOG) Debug.Log("##### NativeManager OnItemPurchaseComplete: " + data);

        // Invokes the success callback stored by the latest Purchase call.
        purchaseSuccess(data);
    }


    public void OnItemPurchaseError(string error)
    {
        if (GameDebug.BILLING_LOG) Debug.Log("##### NativeManager OnItemPurchaseError: " + error);

        purchaseError(error);
    }


    public void OnPurchaseItemInfo(string data)
    {
        if (GameDebug.BILLING_LOG) Debug.Log("##### NativeManager OnPurchaseItemInfo: " + data);

        // Invokes the callback stored by the latest PurchaseItemInfo call.
        getLocalPriceSuccess(data);
    }



	

    public bool hasIntentForPackage(MeltatixGameData data)
    {
        if (GameDebug.BILLING_LOG) Debug.Log("##### NativeManager hasIntentForPackage: " + data.mAosPackage + ", " + data.mIosID);

        // bool.Parse accepts only true or false text, ignoring case; any other reply throws to the
        // caller, where SendMeltatixMoreGames catches it.
        return bool.Parse(activity.Call<string>("hasIntentForPackage", data.mAosPackage));
    }

    public void startIntentForPackage(MeltatixGameData data)
    {
        if (GameDebug.BILLING_LOG) Debug.Log("##### NativeManager startIntentForPackage: " + data.mAosPackage + ", " + data.mIosID);

        activity.Call("startIntentForPackage", data.mAosPackage);
    }



    public void RegisterNotifications()
    {
        activity.Call("RegisterDevice", "YOUR_GCM_SENDER_ID");
    }

    public void RegisterAndroidDevice(string deviceToken)
    {
        // Receives the push token and stores it in RootData; nothing else happens here.
        RootData.instance.m_deviceToken = deviceToken;

        if (GameDebug.LOG) Debug.Log("########## Android push device token: " + deviceToken);
    }

    public void startBrowser(string url)
    {
        activity.Call("startBrowser", url);
    }



    public void showShareVia()
    {
        activity.Call("showShareVia", GameDefine.GOOGLE_PLAY_HTTP_URL);
    }

}
