/*
 * Shows a full-screen cross-promotion modal built from MeltatixData. Textures for the background
 * and the close, more and start buttons come from its texture cache. Up to mGameCount randomly
 * ordered games fill slots named game0, game1 and so on, each dimmed with a gotit badge when its
 * hasApp flag is set. Buttons open a browser at one game's listing or at a developer page, and
 * start simply escapes the modal. Update keeps the background covering wide screens.
 */
using UnityEngine;
using System.Collections.Generic;
public class FrameModalMoreGames : FrameBase
{
    UITexture bgTexture;
    public UIAnchor topAnchor;
    public UIAnchor leftAnchor;
    public UIAnchor rightAnchor;

    private List<MeltatixGameData> mlistShowGames = new List<MeltatixGameData>();
    /// <summary>
    /// This is the upper bound on how many games are shown, and so on how many game slots are
    /// needed.
    /// </summary>
    private int mGameCount = 12;

    void Awake()
    {
        bgTexture = this.transform.FindChild("bg").GetComponent<UITexture>();

        // On devices flagged by isiPhoneXDevice, the anchored buttons are pushed 100 pixels
        // inward.
        if(PlatformToolsManager.Instance.isiPhoneXDevice)
        {
            leftAnchor.pixelOffset = new Vector2(100f, 0f);
            topAnchor.pixelOffset = new Vector2(-100f, 0f);
            rightAnchor.pixelOffset = new Vector2(-100f, 0f);
        }
    }
    public override void OnInit(RootBase root)
    {
        base.OnInit(root);
        m_Name = FRAME_NAME.ModalMoreGames;
        m_Type = FRAME_TYPE.Modal;
    }
    public override void OnEnter()
    {
        base.OnEnter();
        // Every texture is read straight from m_dicTextureCache by file key, so each key must
        // already be cached when the modal opens.
        this.transform.FindChild("bg").GetComponent<UITexture>().mainTexture = MeltatixData.instance.m_dicTextureCache[MeltatixData.instance.mBgImgFile];
        this.transform.FindChild("TopAnchor/close").GetComponent<UITexture>().mainTexture = MeltatixData.instance.m_dicTextureCache[MeltatixData.instance.mXImgFile];
        this.transform.FindChild("LeftAnchor/more").GetComponent<UITexture>().mainTexture = MeltatixData.instance.m_dicTextureCache[MeltatixData.instance.mMoreImgFile];
        this.transform.FindChild("RightAnchor/start").GetComponent<UITexture>().mainTexture = MeltatixData.instance.m_dicTextureCache[MeltatixData.instance.mStartImgFile];

        mlistShowGames.Clear();
        // The shared list is shuffled in place, so its order changes on each open and the first
        // mGameCount entries form a random pick.
        devpotLib.UtilArray.Shuffle<MeltatixGameData>(ref MeltatixData.instance.mlistMoreGames);

	    int tCount = 0;
	    foreach (MeltatixGameData game in MeltatixData.instance.mlistMoreGames) {
		    mlistShowGames.Add(game);
		    tCount ++;
		    if(tCount == mGameCount)
			    break;
        }

	    // Slot i shows mlistShowGames[i]. With 20 games listed, slots game0 to game11 are filled;
	    // with 5, only game0 to game4 are touched.
	    for (int i = 0; i < mlistShowGames.Count; i++) {
            this.transform.FindChild("game" + i).GetComponent<UITexture>().mainTexture = MeltatixData.instance.m_dicTextureCache[MeltatixData.instance.mIconbackImgFile];
            this.transform.FindChild("game" + i + "/icon").GetComponent<UITexture>().mainTexture = MeltatixData.instance.m_dicTextureCache[mlistShowGames[i].mImgFile];
            if(mlistShowGames[i].hasApp)
            {
                this.transform.FindChild("game" + i + "/icon").GetComponent<UITexture>().alpha = 0.7f;
                this.transform.FindChild("game" + i + "/gotit").GetComponent<UITexture>().mainTexture = MeltatixData.instance.m_dicTextureCache[MeltatixData.instance.mGotitImgFile];
                // The badge size and position are set in code each time a slot shows an owned
                // game.
                this.transform.FindChild("game" + i + "/gotit").GetComponent<UITexture>().SetDimensions(168, 44);
                this.transform.FindChild("game" + i + "/gotit").transform.localPosition = new Vector3(0f, -59f, 0f);
                this.transform.FindChild("game" + i + "/gotit").gameObject.SetActive(true);
            }
            else
            {
                this.transform.FindChild("game" + i + "/icon").GetComponent<UITexture>().alpha = 1f;
                this.transform.FindChild("game" + i + "/gotit").gameObject.SetActive(false);
            }
        }
    }
    public override void OnLeave()
    {
        base.OnLeave();
    }

    void Start()
    {

    }
    void Update()
    {
        // When the screen is wider than 16:9, the background scales by width. For a 2400 by 1080
        // screen (ratio 2.22) the scale is 2400 / 1280 = 1.875; otherwise it stays at 1.
        if (1280f / 720f < RootData.instance.m_realScreenSize.x / RootData.instance.m_realScreenSize.y)
        {
            bgTexture.transform.localScale = Vector3.one * RootData.instance.m_realScreenSize.x / 1280f;
        }
        else
        {
            bgTexture.transform.localScale = Vector3.one;
        }
    }
    public void BtnMore()
    {
		// Without connectivity an alert is shown and no browser is opened.
		if(Application.internetReachability == NetworkReachability.NotReachable)
        {
			m_Root.ShowAlert(StringTable.UNABLE_CONNECT_SERVER_MESSAGE, AlertButtonType.OK, null, null, 0);
			return;
		}
        MgrNative.instance.startBrowser("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    public void BtnStart()
    {
        Escape();
    }

    public void BtnGame()
    {
        // The slot index is taken from the clicked button's name after the four-character prefix,
        // so game7 yields 7. That index refers to the games shown in the last OnEnter.
        int idx = int.Parse(UIButton.current.gameObject.name.Substring(4));

        MgrNative.instance.startBrowser("market://details?id=" + mlistShowGames[idx].mAosPackage);
    }
}
