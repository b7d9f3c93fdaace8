/*
 * Scene root that owns the UI frames and a few shared screen services. AttachFrame finds a frame
 * already placed under the 2DCamera object, or instantiates its prefab from Resources, then caches
 * it by FRAME_NAME and enters it. A new Main frame replaces the previous one, and Modal frames are
 * stacked by UIPanel depth. DetachFrame and the DetachAll methods call OnLeave on frames, and
 * GetMostTopModal finds the active modal with the highest panel depth. The class also handles the
 * background texture, a loading overlay and cancel button that subclasses register, iTween camera
 * fades, and an asynchronous scene load that pauses at 90%, fades, then activates the new scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RootBase : MonoBehaviour 
{
	private string m_TextureName = string.Empty;
	/// <summary>
	/// The single Main frame currently shown; attaching another Main frame calls OnLeave on this
	/// one first.
	/// </summary>
	private FrameBase m_ActiveMainFrame;
	private UITexture m_BackgroundTexture;

	/// <summary>
	/// Cache of every frame attached so far. An entry stays after OnLeave, so a later AttachFrame
	/// reuses the same instance and skips OnInit; only DetachAllFrame empties it.
	/// </summary>
	private Dictionary<FRAME_NAME, FrameBase> m_listFrame = new Dictionary<FRAME_NAME, FrameBase>();
	private GameObject m_Loading;
	private GameObject m_MultiPlayCancelButton;

	public bool m_activatedModal;
	
	private AsyncOperation mAsyncOperation;
	private GameObject mCameraFade;
	private GameObject FadeInOutScreenObject;
	private string FadeInOutScreenMethod = string.Empty;

	/// <summary>
	/// Searches the scene on every access instead of caching the result. When no RootBase exists it
	/// logs an error and returns null.
	/// </summary>
	public static RootBase GetRoot
	{
		get
		{
			RootBase found = FindObjectOfType(typeof(RootBase)) as RootBase;
			if(found == null)
			{
				Debug.LogError("하나 이상의 RootBase  객체가 있어야 합니다. ");
			}

			return found;
		}
	}
	
	//-------------------------------------------------------------------------------------------------------
	public FrameBase AttachFrame(FRAME_NAME frameName)
	{
		FrameBase frame = null;
		m_listFrame.TryGetValue(frameName, out frame);
		if(frame == null)
		{
			GameObject newFrame = null;
			// A frame placed in the scene ahead of time, as a child named "Frame" plus the enum
			// name, is reused. Only when that child is missing is the prefab at
			// Prefabs/Frame<name> instantiated.
			Transform frameDummyObj = GameObject.Find("2DCamera").transform.FindChild("Frame" + frameName.ToString());
			if(frameDummyObj == null) {
				// 미리 생성 전부 안되어 있을 경우.
				newFrame = Instantiate(Resources.Load("Prefabs/Frame" + frameName.ToString())) as GameObject;
				if(!newFrame)
				{
					Debug.LogError("AttachFrame: No Prefabs !!!!" + frameName.ToString());
					return null;
				}
				
				// The new instance has no parent yet, so its world position equals the prefab's
				// position. Reapplying it as local position after reparenting keeps the prefab's
				// offset relative to the camera, at unit scale.
				Vector3 backVec = newFrame.transform.position;
				newFrame.transform.parent = GameObject.Find("2DCamera").transform;
				newFrame.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				newFrame.transform.localPosition = backVec;
				
				UIAnchor uiAnchor = newFrame.GetComponent<UIAnchor>(); 
				if(uiAnchor != null) {
					// Points the anchor at the UI camera so the new frame positions itself
					// relative to that camera.
					uiAnchor.uiCamera = GameObject.Find("2DCamera").GetComponent<Camera>();
				}
			} else {
				// 유무 체크후 이미 생성되어 있을경우
				newFrame = frameDummyObj.gameObject;
			}
			
			frame = newFrame.GetComponent<FrameBase>();
			if(frame == null)
			{
				Debug.LogError("AttachFrame: No Component !!!!" + frameName.ToString());
				return null;
			}
			
			// OnInit runs once per cached instance, before the instance is stored, so frames taken
			// from the cache are not initialized again.
			frame.OnInit(this);
			m_listFrame.Add(frameName, frame);
		}
		
		// This type handling runs on every attach, including for cached frames. A Main frame
		// replaces the current one, a Sub frame needs nothing extra, and a Modal frame gets a
		// panel depth above the top active modal.
		if(frame.GetFrameType() == FRAME_TYPE.Main)
		{
			if(m_ActiveMainFrame != null) m_ActiveMainFrame.OnLeave();
			
			m_ActiveMainFrame = frame;
		}
		else if(frame.GetFrameType() == FRAME_TYPE.Sub)
		{	

		}
		else if(frame.GetFrameType() == FRAME_TYPE.Modal)
		{
			UIPanel newPanel = frame.transform.gameObject.GetComponent<UIPanel>();
			// For example, with active modals at depths 10 and 11 the new modal gets 12; with no
			// active modal it gets 10. This runs before OnEnter, so a modal attached again while
			// still active can find itself here and move one level higher.
			FrameBase backframe = GetMostTopModal();
			if(backframe != null) {
				newPanel.depth = backframe.transform.gameObject.GetComponent<UIPanel>().depth + 1;
			} else {
				newPanel.depth = 10;
			}
		}
		else
		{
			Debug.LogError("AttachFrame: InvaildType !!!!" + frameName.ToString());
			return null;
		}
		
		// An already active frame is not entered a second time, but the Main and Modal steps above
		// have still run.
		if(!frame.IsActive())
		{
			frame.OnEnter();
		}
		
		return frame;
	}

	//-------------------------------------------------------------------------------------------------------
	public FrameBase DetachFrame(FRAME_NAME frameName)
	{

		// Returns the frame only when it is cached, active and not of Main type. Unknown or
		// inactive frames return null without logging anything.
		FrameBase frame = null;
		m_listFrame.TryGetValue(frameName, out frame);
		if(frame !=null && frame.IsActive())
		{
			if(frame.GetFrameType() == FRAME_TYPE.Main)
			{
				Debug.LogError("DetachFrame: MainType Frame Cannot Detach, Must Use AttachFrame !!!!" + frameName.ToString());
				return null;
			}
			
			frame.OnLeave();
			
			return frame;
		}
		
		return null;
	}

	//-------------------------------------------------------------------------------------------------------
	public void DetachAllFrame()
	{
		// Calls OnLeave on every active non-Main frame, then forgets all cached frames, including
		// the Main one; m_ActiveMainFrame still holds its reference. Later AttachFrame calls look
		// each frame up again and call OnInit again.
		foreach(KeyValuePair<FRAME_NAME, FrameBase> pair in m_listFrame) {
			if(pair.Value.IsActive()) {
				if(pair.Value.GetFrameType() != FRAME_TYPE.Main) {
					if (GameDebug.SYSTEM_LOG) { Debug.Log("DetachAllFrame: " + pair.Value.GetFrameName()); }
					pair.Value.OnLeave();
				}
			}
		}

		m_listFrame.Clear();
	}
	
	//-------------------------------------------------------------------------------------------------------
	public void DetachAllModalFrame()
	{
		// DetachFrame only calls OnLeave and never removes the entry, so the dictionary does not
		// change while this loop runs.
		foreach(KeyValuePair<FRAME_NAME, FrameBase> pair in m_listFrame) {
			if(pair.Value.IsActive()) {
				if(pair.Value.GetFrameType() == FRAME_TYPE.Modal) {
					DetachFrame(pair.Value.GetFrameName());
					if (GameDebug.SYSTEM_LOG) { Debug.Log("DetachAllModalFrame: " + pair.Value.GetFrameName()); }
				}
			}
		}
	}
	
	//-------------------------------------------------------------------------------------------------------
	public FrameBase GetActiveMainFrame()
	{
		return m_ActiveMainFrame;
	}
	
	//-------------------------------------------------------------------------------------------------------
	public FrameBase GetFrame(FRAME_NAME frameName)
	{
		FrameBase frame = null;
		m_listFrame.TryGetValue(frameName, out frame);
		
		return frame;
	}
	
	//-------------------------------------------------------------------------------------------------------
	private int GetMostTopDepth() {
		// Returns one more than the highest Modal panel depth, counting inactive modals too, with
		// a floor of 2. Modals at depths 10 and 12 give 13 in either order; with no modals the
		// result is 2.
		int depth = 2;  // 기본 공용 쓰는 것(RootGamePlay.mainFrameWidget, mainPlayMenuWidget)이 1이라서.
		foreach(KeyValuePair<FRAME_NAME, FrameBase> pair in m_listFrame) {
			if(pair.Value.GetFrameType() == FRAME_TYPE.Modal) {
				UIPanel panel = pair.Value.transform.gameObject.GetComponent<UIPanel>();
				if(panel.depth >= depth) {
					depth = panel.depth + 1;
				}
			}
		}

		return depth;
	}

	//-------------------------------------------------------------------------------------------------------
	private int GetModalActiveCount() {
		// Counts only the cached modals that are currently active.
		int count = 0;
		foreach(KeyValuePair<FRAME_NAME, FrameBase> pair in m_listFrame) {
			if(pair.Value.GetFrameType() == FRAME_TYPE.Modal) {
				if(pair.Value.IsActive()) {
					count++;
				}
			}
		}

		return count;
	}

	//-------------------------------------------------------------------------------------------------------
	public FrameBase GetMostTopModal() {
		// Linear scan for the active Modal with the greatest UIPanel depth. On equal depths the
		// first one met in dictionary order is kept; null means no modal is active.
		FrameBase mostTopFrame = null;
		foreach(KeyValuePair<FRAME_NAME, FrameBase> pair in m_listFrame) {
			if(pair.Value.GetFrameType() == FRAME_TYPE.Modal && pair.Value.IsActive()) {
				if(mostTopFrame == null) {
					mostTopFrame = pair.Value;
				} else { 
					UIPanel panel1 = pair.Value.transform.gameObject.GetComponent<UIPanel>();
					UIPanel panel2 = mostTopFrame.transform.gameObject.GetComponent<UIPanel>();
					if(panel1.depth > panel2.depth) {
						mostTopFrame = pair.Value;
					}
				}
			}
		}
		return mostTopFrame;
	}

	//-------------------------------------------------------------------------------------------------------
	public void SetBackground(string textureName)
	{
		// Does nothing until a background texture is assigned. An empty name hides the background.
		// Resources.Load runs only when the name differs from the last one, so repeating a name
		// just shows the background again.
		if(m_BackgroundTexture == null) return;
	
		if(textureName.Length == 0) 
		{
			m_BackgroundTexture.gameObject.SetActive(false);
			return;
		}
		
		m_BackgroundTexture.gameObject.SetActive(true);
		
		if(m_TextureName != textureName)
		{
			m_TextureName = textureName;
			m_BackgroundTexture.mainTexture = Resources.Load(textureName) as Texture;
		}
	}
	
	//-------------------------------------------------------------------------------------------------------
	public virtual void Notify(NOTIFICATION_TYPE type, object value1 = null, object value2 = null)
	{
		// run in child
	}
	
	/// <summary>
	/// show Custom Alert
	/// </summary>
	/// <param name="message"></param>
	/// <param name="confirm"></param>
	/// <param name="cancel"></param>
	public void ShowAlert(string message, AlertButtonType buttonType, System.Action confirm = null, System.Action cancel = null, long coin = 0)
	{
		// Goes through AttachFrame, so the alert is placed above any open modal before its text,
		// buttons and callbacks are set.
		FrameModalAlert frame = (FrameModalAlert)AttachFrame(FRAME_NAME.ModalAlert);
		frame.SetData(message, buttonType, coin);
		frame.SetMethod(confirm, cancel);
	}
	
	//--------------------------------------------------------------------------
	public void SetLoading( GameObject loading )
	{
		m_Loading = loading;
		
		// Registering the overlay hides it at once, so a scene starts without the loading screen.
		ShowLoading(false);
	}
	
	//--------------------------------------------------------------------------
	public void ShowLoading( bool flag, bool transparency = false)
	{
		if ( m_Loading != null )
		{
			m_Loading.SetActive(flag);

			// 활성화 될때만 체크.
			if(flag) {
				// With transparency set, the UIPanel is disabled: the overlay object is active but
				// draws nothing. While hidden, the panel keeps whatever enabled state was set
				// last.
				m_Loading.GetComponent<UIPanel>().enabled = !transparency;
			}
		}
	}
	
	public bool IsLoadingActive() {
		return m_Loading.activeSelf;
	}

	public void SetMultiPlayCancelButton( GameObject gameObject )
	{
		m_MultiPlayCancelButton = gameObject;
		
		ShowMultiPlayCancelButton(false);
	}
	
	public void ShowMultiPlayCancelButton( bool flag )
	{
		if ( m_MultiPlayCancelButton != null )
		{
			// Skips SetActive when the state already matches. The check uses activeInHierarchy, so
			// a button hidden by an inactive parent counts as off.
			if(m_MultiPlayCancelButton.activeInHierarchy == flag)
				return;
			
			m_MultiPlayCancelButton.SetActive(flag);
		}
	}

	public void FadeScreen(bool isFadeIn, GameObject target = null, string callback = "")
	{
		// The fade object is created once and reused. Amount 1 fades the screen to covered and 0
		// fades it back, each over 0.5 seconds.
		if (mCameraFade == null) mCameraFade = iTween.CameraFadeAdd();

		float fadeTime = 0.5f;
		if (isFadeIn == false)
		{
			// A completion callback is attached only when both a target and a non-empty method
			// name are given; iTween calls the method by name on the target.
			if (target != null && callback != string.Empty)
			{
				iTween.CameraFadeTo(iTween.Hash("amount", 0, "time", fadeTime, "easeType", iTween.EaseType.easeOutCirc, "onComplete", callback, "onCompleteTarget", target));
			}
			else
			{
				iTween.CameraFadeTo(iTween.Hash("amount", 0, "time", fadeTime, "easeType", iTween.EaseType.easeOutCirc));
			}
		}
		else
		{
			if (target != null && callback != string.Empty)
			{
				iTween.CameraFadeTo(iTween.Hash("amount", 1, "time", fadeTime, "easeType", iTween.EaseType.easeInCirc, "onComplete", callback, "onCompleteTarget", target));
			}
			else
			{
				iTween.CameraFadeTo(iTween.Hash("amount", 1, "time", fadeTime, "easeType", iTween.EaseType.easeInCirc));
			}
		}
	}
	
	/// <summary>
	/// Chains two fades. The first covers the screen and calls CallbackFadeOut on this object,
	/// which uncovers it and then calls the caller's method. Target and method are kept in fields
	/// because the first callback takes no arguments, so a second call before the first finishes
	/// overwrites them.
	/// </summary>
	public void FadeInOutScreen(GameObject target = null, string callback = "")
	{
		FadeInOutScreenObject = target;
		FadeInOutScreenMethod = callback;
		FadeScreen(true, gameObject, "CallbackFadeOut");
	}

	public void CallbackFadeOut() {
		FadeScreen(false, FadeInOutScreenObject, FadeInOutScreenMethod);
	}

	public void AsyncLoadScene(string scene)
	{
		ShowLoading(true);
		// With activation held back, load progress stops at 0.9 until allowSceneActivation is set.
		// DelayAsyncLoadScene polls for that point.
		mAsyncOperation = Application.LoadLevelAsync(scene);
		mAsyncOperation.allowSceneActivation = false;
		StartCoroutine("DelayAsyncLoadScene");
	}
	
	public void AsyncLoadSceneComplete()
	{
		// Called by iTween when the fade started in DelayAsyncLoadScene finishes, so the scene
		// switch happens behind a covered screen.
		mAsyncOperation.allowSceneActivation = true;
		mAsyncOperation = null;
		ShowLoading(false);
	}
	
	IEnumerator DelayAsyncLoadScene()
	{
		// Checks once per frame. isDone stays false while activation is held, so reaching 0.9
		// progress is what ends the loop; the fade's callback then activates the scene.
		while (mAsyncOperation.isDone == false)
		{
			if (mAsyncOperation.progress >= 0.9f)
			{
				FadeScreen(true, gameObject, "AsyncLoadSceneComplete");
				break;
			}
			
			yield return null;
		}
	}
}
