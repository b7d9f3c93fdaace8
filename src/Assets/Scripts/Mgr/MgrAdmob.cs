/*
 * Manages AdMob ads through a singleton component that persists across scene loads: one top
 * banner, a left and a right medium-sized popup banner, and one interstitial. Initialize must run
 * before any show, hide or destroy call, because it creates the banner and interstitial objects
 * those methods use, and each banner is loaded and then hidden at once. Interstitials are shown
 * either after a delay, gated by load state, an app-review check and stage-clear progress, or by a
 * random roll after multiplayer. Each path stores a completion callback and invokes it right away
 * when no ad is shown, or from the close handler when one is. Closing an interstitial makes
 * requestInterstitial build and load a fresh one.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

public class MgrAdmob : MonoBehaviour
{
	private bool bannerTopActive;
	private BannerView bannerTopView;
	private bool isCloseinterstitial;
	private InterstitialAd interstitialView;
	private bool bannerLeftActive;
	private BannerView bannerLeftView;
	private bool bannerRightActive;
	private BannerView bannerRightView;

    public bool absoluteShow = false;

	System.Action endMultiPlayShowInterstitialClose;

    private static MgrAdmob s_Instance = null;
    /// <summary>
    /// Returns a MgrAdmob already in the scene if one exists, otherwise creates a new GameObject
    /// carrying one, so callers never receive null.
    /// </summary>
    public static MgrAdmob instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(MgrAdmob)) as MgrAdmob;
            }

            //Object 가 Null 이라면 새로 생성해서 넣어준다.
            if (s_Instance == null)
            {
                var go = new GameObject("MgrAdmob");
                s_Instance = go.AddComponent(typeof(MgrAdmob)) as MgrAdmob;
            }

            return s_Instance;
        }
    }

    /// <summary>
    /// Marks the component to survive scene loads, but only once Unity has run Start on it.
    /// </summary>
    private void Start()
    {
        // Never Destroyed
        DontDestroyOnLoad(this);
    }
	
	/// <summary>
	/// Every view that the show and hide methods use is created here, so those methods need this to
	/// have run first.
	/// </summary>
	public void Initialize() {
		this.requestBanner();
		requestBannerPopup();
		this.requestInterstitial();
	}
	
	public void showBannerTop() {
		bannerTopView.Show();
		this.bannerTopActive = true;
	}
	
	public void hideBannerTop() {
		bannerTopView.Hide();
		this.bannerTopActive = false;
	}

	public void showBannerLeft() {
		bannerLeftView.Show();
		this.bannerLeftActive = true;
	}

	public void hideBannerLeft() {
		bannerLeftView.Hide();
		this.bannerLeftActive = false;
	}

	/// <summary>
	/// Destroys the left popup banner and rebuilds it exactly as requestBannerPopup does, loading a
	/// new ad and leaving it hidden.
	/// </summary>
	public void DestroyBannerLeft() {
		bannerLeftView.Destroy();
		this.bannerLeftActive = false;
		string unitId = string.Empty;
		
		unitId = ADMOB.ANDROID_MIDDLE;
		
		// Medium Size Setting
		AdSize sizeTmp = new AdSize( AdSize.MediumRectangle.Width, 320 );
		Debug.Log( "##### ADMOB : bannerPopup size: "+ sizeTmp.Width +", " + sizeTmp.Height );
		
		// On iPhone X devices the banner is placed at the custom position (40, 0) instead of the
		// top-left anchor.
		if( PlatformToolsManager.Instance.isiPhoneXDevice ) {
			bannerLeftView = new BannerView(unitId, sizeTmp, 40, 0);
		} else {
			bannerLeftView = new BannerView(unitId, sizeTmp, AdPosition.TopLeft);
		}
		
		AdRequest request = new AdRequest.Builder().Build();
		
		bannerLeftView.LoadAd( request );
		
		this.hideBannerLeft();
	}

	public void showBannerRight() {
		bannerRightView.Show();
		this.bannerRightActive = true;
	}
	
	public void hideBannerRight() {
		bannerRightView.Hide();
		this.bannerRightActive = false;
	}

	/// <summary>
	/// Mirrors DestroyBannerLeft for the right banner, using the offset -40 on iPhone X devices and
	/// the top-right anchor elsewhere.
	/// </summary>
	public void DestroyBannerRight() {
		bannerRightView.Destroy();
		this.bannerRightActive = false;
		string unitId = string.Empty;
		
		unitId = ADMOB.ANDROID_MIDDLE;
		
		// Medium Size Setting
		AdSize sizeTmp = new AdSize( AdSize.MediumRectangle.Width, 320 );
		Debug.Log( "##### ADMOB : bannerPopup size: "+ sizeTmp.Width +", " + sizeTmp.Height );
		
		if( PlatformToolsManager.Instance.isiPhoneXDevice ) {
			bannerRightView = new BannerView(unitId, sizeTmp, -40, 0);
		} else {
			bannerRightView = new BannerView(unitId, sizeTmp, AdPosition.TopRight);
		}
		
		AdRequest request = new AdRequest.Builder().Build();
		
		bannerRightView.LoadAd( request );
		
		this.hideBannerRight();
	}
	
	public bool isBannerTopActive() {
		return bannerTopActive;
	}

	public bool isBannerRightActive() {
		return bannerRightActive;
	}
	
	public bool isInterstitialActive() {
		return m_isInterstitialActive;
	}

	/// <summary>
	/// Set to true when an interstitial is shown and cleared by the close handlers.
	/// </summary>
	private bool m_isInterstitialActive = false;

    /// <summary>
    /// Counts the non-forced calls that pass the load and app-review check, and resets to 0
    /// whenever an ad is shown through that path.
    /// </summary>
    private int addGameClearCount = 0;

	System.Action endShowInterstitialClose;

	public void showInterstitial(float delay = 0.0f, bool forceView = false, System.Action onCloseAds = null ) { 
		StartCoroutine(delayShowInterstitial(delay, forceView, onCloseAds));
	}

    /// <summary>
    /// The callback is stored before the wait, so a second call made during the delay replaces the
    /// first callback. For example, with a last clear index of 12, the first two non-forced calls
    /// only invoke the callback, while the third shows the ad. From index 50 on, an ad is shown on
    /// every call. At index 9 or below, only forced calls show an ad.
    /// </summary>
    IEnumerator delayShowInterstitial(float delay, bool forceView, System.Action onCloseAds)
    {
        Debug.Log(">>>> Call Show Interstitial");
        endShowInterstitialClose = onCloseAds;

        yield return new WaitForSeconds(delay);

        if (interstitialView.IsLoaded() && UserData.instance.hasAppReview())
        {
            if (forceView == true)
            {
                // 강제로 보여줘야 하는 상황
                Debug.Log(">>>> Show Interstitial >> Force");
                interstitialView.Show();
                m_isInterstitialActive = true;
                // The stored callback runs from OnAdClosed when the ad is dismissed, not here.
                interstitialView.OnAdClosed += (sender, e) => { OnAdClosed(sender, e); };
            }
            else
            {
                addGameClearCount++;

                Debug.Log(">>>> Check Clear Count : " + addGameClearCount + " LastClearIndex : " + UserData.instance.getLastClearStageIndex());
                if (UserData.instance.getLastClearStageIndex() > 9)
                {
                    // 이전에 9번 이상 클리어 한적 있었던 경우

                    if ((addGameClearCount >= 3 && UserData.instance.getLastClearStageIndex() < 50) || UserData.instance.getLastClearStageIndex() >= 50)
                    {
                        Debug.Log(">>>> Show Interstitial // " + addGameClearCount);
                        addGameClearCount = 0;
                        interstitialView.Show();
                        absoluteShow = false;
                        m_isInterstitialActive = true;
                        interstitialView.OnAdClosed += (sender, e) => { OnAdClosed(sender, e); };
                    }
                    else
                    {
                        if (endShowInterstitialClose != null)
                        {
                            endShowInterstitialClose();
                            endShowInterstitialClose = null;
                        }
                    }
                }
                else
                {
                    if (endShowInterstitialClose != null)
                    {
                        endShowInterstitialClose();
                        endShowInterstitialClose = null;
                    }
                }
            }
        }
        else
        {
            if (endShowInterstitialClose != null)
            {
                endShowInterstitialClose();
                endShowInterstitialClose = null;
            }
        }
    }

	/// <summary>
	/// With integer arguments Random.Range excludes the upper bound, so addNum runs from 1 to 99,
	/// and an ad is shown for 30 of those 99 values when one is loaded.
	/// </summary>
	public void EndMultiPlayShowInterstitial( System.Action onCloseAds )
	{
		endMultiPlayShowInterstitialClose = onCloseAds;

		int addNum = Random.Range(1, 100);
		Debug.Log(">>>> End Multi Play Show Interstitial Range : " + addNum);

		if( addNum <= 30 && interstitialView.IsLoaded() )
		{
			interstitialView.Show();
			m_isInterstitialActive = true;
			// This close path uses a separate callback field, so it does not touch the callback
			// that showInterstitial stored.
			interstitialView.OnAdClosed += (sender, e) => { OnEndMultiPlayAdClosed(sender, e); };
		}
		else
		{
			if (endMultiPlayShowInterstitialClose != null)
			{
				endMultiPlayShowInterstitialClose();
				endMultiPlayShowInterstitialClose = null;
			}
		}
	}

	void OnEndMultiPlayAdClosed(System.Object sender, System.EventArgs e)
	{
		m_isInterstitialActive = false;


		if (endMultiPlayShowInterstitialClose != null) {
			endMultiPlayShowInterstitialClose ();
			endMultiPlayShowInterstitialClose = null;
		}

		Debug.Log (string.Format ("AdMob.OnEndMultiPlayAdClosed - OK. sender: {0}, eventArgs: {1}", sender, e));
	}
    
	void OnAdClosed(System.Object sender, System.EventArgs e)
	{
		m_isInterstitialActive = false;

        if (endShowInterstitialClose != null)
        {
            endShowInterstitialClose();
            endShowInterstitialClose = null;
        }

		Debug.Log (string.Format ("AdMob.AdClosed - OK. sender: {0}, eventArgs: {1}", sender, e));
    }

	void OnAdOpened(System.Object sender, System.EventArgs e)
	{
		m_isInterstitialActive = true;

		Debug.Log (string.Format ("AdMob.AdOpened - OK. sender: {0}, eventArgs: {1}", sender, e));
	}
	
	/// <summary>
	/// Builds the standard-size top banner, positioned at (40, 0) on iPhone X and anchored top-left
	/// elsewhere, then loads it and hides it.
	/// </summary>
	private void requestBanner() {
		string unitId = string.Empty;

		unitId = ADMOB.ANDROID_BANNER;
		
		// unitId, size, horPos, verPos
		if( PlatformToolsManager.Instance.isiPhoneXDevice ) {
			bannerTopView = new BannerView(unitId, AdSize.Banner, 40, 0);
		} else {
			bannerTopView = new BannerView(unitId, AdSize.Banner, AdPosition.TopLeft);
		}
		
        AdRequest request = new AdRequest.Builder().Build();
        
        bannerTopView.LoadAd( request );
        
        this.hideBannerTop();
	}

	/// <summary>
	/// Both popup banners share one ad unit and size, and differ only in their horizontal offset or
	/// anchor.
	/// </summary>
	private void requestBannerPopup() {
		string unitId = string.Empty;
		
		unitId = ADMOB.ANDROID_MIDDLE;
		
		// Medium Size Setting
		AdSize sizeTmp = new AdSize( AdSize.MediumRectangle.Width, 320 );
		Debug.Log( "##### ADMOB : bannerPopup size: "+ sizeTmp.Width +", " + sizeTmp.Height );
		
		// left
		if( PlatformToolsManager.Instance.isiPhoneXDevice ) {
			bannerLeftView = new BannerView(unitId, sizeTmp, 40, 0);
		} else {
			bannerLeftView = new BannerView(unitId, sizeTmp, AdPosition.TopLeft);
		}
		
		AdRequest request = new AdRequest.Builder().Build();
		
		bannerLeftView.LoadAd( request );
		
		this.hideBannerLeft();

		
		// right
		if( PlatformToolsManager.Instance.isiPhoneXDevice ) {
			bannerRightView = new BannerView(unitId, sizeTmp, -40, 0);
		} else {
			bannerRightView = new BannerView(unitId, sizeTmp, AdPosition.TopRight);
		}
		
		request = new AdRequest.Builder().Build();
		
		bannerRightView.LoadAd( request );
		
		this.hideBannerRight();
	}
	
	private void requestInterstitial() { 
		string unitId = string.Empty;
		
		unitId = ADMOB.ANDROID_FRONT;
		
		// isCloseinterstitial becomes true only after the first close, and on the first call
		// interstitialView is still null, so nothing is destroyed then.
		if (this.interstitialView != null && isCloseinterstitial) {
			this.interstitialView.Destroy();
		}
		this.interstitialView = new InterstitialAd(unitId);
		AdRequest request = new AdRequest.Builder().Build();
		
		// Every new instance gets this handler, so each close leads to another reload.
		this.interstitialView.OnAdClosed += handleAdClosed;
		
		this.interstitialView.LoadAd(request);
	}
	
	private void handleAdClosed (object sender, System.EventArgs e) {
		
		isCloseinterstitial= true;
		
		this.requestInterstitial();
	}
	
	/// <summary>
	/// The scale is dpi divided by 160, rounded. For example, at 480 dpi the scale is 3; a height
	/// of 1920 is above 1200 but not above 2160, so the method returns 150. If dpi is below 80, the
	/// scale rounds to 0 and every branch returns 0.
	/// </summary>
	private int CalculateBannerHeight() {
		if (Screen.height <= 400 * Mathf.RoundToInt(Screen.dpi / 160.0f)) {
			return 32 * Mathf.RoundToInt(Screen.dpi / 160.0f);
		} else if (Screen.height <= 720 * Mathf.RoundToInt(Screen.dpi / 160.0f)) {
			return 50 * Mathf.RoundToInt(Screen.dpi / 160.0f);
		} else {
			return 90 * Mathf.RoundToInt(Screen.dpi / 160.0f);
		}
	}
}
