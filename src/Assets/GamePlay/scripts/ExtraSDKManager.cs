/*
 * Wraps an Android analytics plugin behind a lazily created singleton component. Initialize starts
 * the plugin, the application and a session once, and registers a deferred-link callback that only
 * writes to the log. The event methods forward first-time, retention and purchase events, joining
 * category, action and label into one event name. Unity pause and resume then end and restart the
 * session, but only after Initialize has run.
 */
using UnityEngine;
using IgaworksUnityAOS;

public class ExtraSDKManager: MonoBehaviour {
	/// <summary>
	/// Set only at the end of Initialize; it blocks repeated initialization and keeps
	/// OnApplicationPause inert until the plugin has been started.
	/// </summary>
	private bool init = false;

	private static ExtraSDKManager _instance = null;
	public static ExtraSDKManager Instance {
		get {
			// Resolves lazily: reuses any instance already in the scene, otherwise builds a new
			// GameObject with this component; only a created one is marked DontDestroyOnLoad, so a
			// scene-placed instance keeps its scene's lifetime.
			if (null == _instance) {
				_instance = FindObjectOfType<ExtraSDKManager> ();
				if (!_instance) {
					GameObject container = new GameObject ();
					container.name = "ExtraSDKManager";
					_instance = container.AddComponent (typeof(ExtraSDKManager)) as ExtraSDKManager ;
					DontDestroyOnLoad (container);
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		SetListeners(true);
	}

	// Initialize & First Open Event
	public void Initialize(){
		if (this.init) {
			return;
		}

		IgaworksUnityPluginAOS.InitPlugin ();
		IgaworksUnityPluginAOS.Common.startApplication();
		IgaworksUnityPluginAOS.Common.startSession();
		IgaworksUnityPluginAOS.Common.setDeferredLinkListener();
		// The callback is assigned after the listener is registered on the plugin; it only logs
		// the received link.
		IgaworksUnityPluginAOS.OnReceiveDeferredLink = mOnReceiveDeferredLink;
		this.init = true;
	}

	public void SetUserId(string userId){
		IgaworksUnityPluginAOS.Common.setUserId(userId);
	}

	// FirstTime, Retention Event
	public void FirstTime(string category, string action){
		Debug.Log ("ExtraSdk : FirstTime : " + category + " : " + action);
		// Category and action are joined with no separator, e.g. "stage" and "clear" become the
		// single event name "stageclear".
		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience (category + action);
	}

	public void Retention(string category, string action){
		Debug.Log ("ExtraSdk : Retention : " + category + " : " + action);
		IgaworksUnityPluginAOS.Adbrix.retention (category + action);
	}

	public void Retention(string category, string action, long value){
		Debug.Log ("ExtraSdk : Retention : " + category + " : " + action + " : " + value.ToString());
		// The numeric value reaches the plugin as its decimal string, e.g. 42 becomes "42".
		IgaworksUnityPluginAOS.Adbrix.retention (category + action, value.ToString());
	}

	public void Retention(string category, string action, string label){
		Debug.Log ("ExtraSdk : Retention : " + category + " : " + action + " : " + label);
		IgaworksUnityPluginAOS.Adbrix.retention (category + action + label);
	}

	public void Retention(string category, string action, string label, long value){
		Debug.Log ("ExtraSdk : Retention : " + category + " : " + action + " : " + label + " : " + value.ToString());
		IgaworksUnityPluginAOS.Adbrix.retention (category + action + label, value.ToString());
	}

	public void Purchase (string transID, string name, string sku, double price, string currencyCode){
		IgaworksUnityPluginAOS.Adbrix.buy (sku);
	}

	public void Release(){
		IgaworksUnityPluginAOS.Common.endSession();
	}

	private void SetListeners(bool flag) {
	}

	private void OnEnable() {
		SetListeners(true);
	}

	private void OnDisable() {
		SetListeners(false);
	}

	void OnApplicationPause(bool pauseStatus) {
		if(init == false) {
			return;
		}
		
		// Pausing ends the plugin session and returning to the foreground starts a new one.
		if(pauseStatus)
		{
			// Session End
			IgaworksUnityPluginAOS.Common.endSession();
		}
		else
		{
			// Session Check
			IgaworksUnityPluginAOS.Common.startSession();
		}
	}

	private void OnDestroy()
    {
		// Ends the session whenever this component is destroyed, whether or not Initialize ran.
		IgaworksUnityPluginAOS.Common.endSession();
	}

	// deeplink callback method
	private void mOnReceiveDeferredLink(string deeplink)
	{
		Debug.Log(string.Format("########################## mOnReceiveDeferredLink deeplink: {0}", deeplink));
	}

	public void HandleDidReceiveDeeplink(string deepLink)
	{
		Debug.Log("########################## IgaworksSample : HandleDidReceiveDeeplink " + deepLink);
	}
}
