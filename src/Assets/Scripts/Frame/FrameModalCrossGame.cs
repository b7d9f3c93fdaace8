/*
 * A modal promoting another game. On entry it shows the cached texture keyed by
 * mCrossGame.mImgFile. FreeDown opens a market details URL for mCrossGame.mID through MgrNative
 * and then calls Escape. Update rescales the frame every frame to screen width over 1280, so 1920
 * gives 1.5.
 */
using UnityEngine;

public class FrameModalCrossGame : FrameBase
{
	UITexture bgTexture;

	void Awake()
	{
		bgTexture = transform.FindChild("bg").GetComponent<UITexture>();
	}

	public override void OnInit(RootBase root)
	{
		base.OnInit(root);
		m_Name = FRAME_NAME.ModalCrossGame;
		m_Type = FRAME_TYPE.Modal;
	}		
	public override void OnEnter()
	{
		base.OnEnter();
		bgTexture.mainTexture = MeltatixData.instance.m_dicTextureCache[MeltatixData.instance.mCrossGame.mImgFile];
	}
	public override void OnLeave()
	{
		base.OnLeave();
	}
	public void FreeDown()
	{
		MgrNative.instance.startBrowser("market://details?id=" + MeltatixData.instance.mCrossGame.mID);
		if(GameDebug.VELROVO_LOG)
		{
			Debug.Log("Cross FreeDown:  " + MeltatixData.instance.mCrossGame.mID);
		}
		Escape();
	}
	void Start()
	{
	
	}
	
	void Update()
	{
		transform.localScale = Vector3.one * RootData.instance.m_realScreenSize.x / 1280f;
	}
}
