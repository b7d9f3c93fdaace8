/*
 * Checks the promotion, ad and analytics features around the lobby: promotion images fetched and
 * cached, the more-games and cross-game modals, banner and interstitial ad calls, analytics
 * sessions, and the more-games list data. Most checks read Engine.Records lines by their prefix,
 * such as "[ads]", "[url]" or "[analytics]"; others read MeltatixData and MgrAdmob state. Settings
 * made through Set and PromotionServer.Rate before StartToLobby choose what the start shows.
 */
using System.Linq;
using devpotLib;
using Servers;
using UnityEngine;
using Xunit;

public class PromotionTests : GameTest
{
	const string Menu = "FrameMainLobby/LeftAnchor/panel_menu_0/";

	bool Active(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }

	/// <summary>
	/// Records keep their order, so Last() on this list is the most recent ad call.
	/// </summary>
	string[] Ads() { return Engine.Records.Where(r => r.StartsWith("[ads]")).ToArray(); }

	// the lobby with the start's promotion and the attendance closed
	void ToQuietLobby()
	{
		StartToLobby();
		Run("key Escape", "tap FrameModalAttend/button_ok onClickOk");
	}

	[Fact]
	public void PromotionImagesAreFetchedOnceCachedAndLoaded()
	{
		StartToLobby();
		PromotionServer server = Servers.Part<PromotionServer>();
		// The first start fetches 10 images and caches each one as a file.
		Assert.Equal(10, server.Images.Count);
		Assert.All(server.Images, f => Assert.True(UtilCommon.hasCacheFile(f)));

		StartToLobby();
		// After a second start the fetch list still has no repeats, so cached images are not
		// fetched again.
		Assert.Equal(server.Images.Distinct().Count(), server.Images.Count);
		MeltatixData data = MeltatixData.instance;
		Assert.All(data.mlistMoreGames, g => Assert.True(data.m_dicTextureCache.ContainsKey(g.mImgFile)));
		Assert.True(data.CanShowMoreGames(false));
		Assert.True(data.CanShowCrossGame());
	}

	[Fact]
	public void MoreGamesMarksInstalledGamesAndOpensFromStartLobbyAndExit()
	{
		// Marking the second game installed should mark exactly one of the three game slots with
		// "gotit"; rate 100 opens more-games at the start.
		Set("GAME_INSTALLED", PromotionServer.Games[1]);
		Servers.Part<PromotionServer>().Rate = 100;
		StartToLobby();
		string[] installed = Enumerable.Range(0, 3).Select(i => "FrameModalMoreGames/game" + i).Where(g => Active(g + "/gotit")).ToArray();
		Assert.Single(installed);
		// The installed game's button opens its store page, and the more button opens the
		// developer page.
		Run("tap " + installed[0] + " BtnGame", "tap FrameModalMoreGames/LeftAnchor/more BtnMore");
		Assert.Contains("[url] market://details?id=" + PromotionServer.Games[1], Engine.Records);
		Assert.Contains("[url] https://play.google.com/store/apps/dev?id=0000000000000000000", Engine.Records);
		// Start closes the modal and lets the attendance modal come up, which is then closed.
		Run("tap FrameModalMoreGames/RightAnchor/start BtnStart", "tap FrameModalAttend/button_ok onClickOk");
		Assert.False(Active("FrameModalMoreGames"));

		Run("tap " + Menu + "button_moreGames onClickMenus");
		Assert.True(Active("FrameModalMoreGames"));
		// Escape closes the more-games modal; the exit modal's more-games button then reopens it
		// and closes the exit modal.
		Run("key Escape", "tap FrameMainLobby/RightAnchor/button_exit onClickExit", "tap FrameModalGameExit/button_moregame onClickButton");
		Assert.True(Active("FrameModalMoreGames"));
		Assert.False(Active("FrameModalGameExit"));
	}

	[Fact]
	public void CrossGameOpensAtStartAndFreeDownOpensItsStorePage()
	{
		// Rate -1 opens the cross-game modal at the start instead of more-games.
		Servers.Part<PromotionServer>().Rate = -1;
		StartToLobby();
		Assert.True(Active("FrameModalCrossGame"));
		Assert.False(Active("FrameModalMoreGames"));
		Run("tap FrameModalCrossGame/bg FreeDown");
		Assert.Contains(PromotionServer.Games, g => Engine.Records.Contains("[url] market://details?id=" + g));
		Assert.False(Active("FrameModalCrossGame"));
	}

	[Fact]
	public void BannersFollowTheLobbyPanelModalsAndThePauseMenu()
	{
		ToQuietLobby();
		string shown = "[ads] banner " + ADMOB.ANDROID_MIDDLE + " show";
		// Opening the game center panel shows the middle banner; the exit modal hides it, and
		// closing that modal shows it again after a short wait.
		Run("tap " + Menu + "button_gameCenter onClickMenus");
		Assert.True(MgrAdmob.instance.isBannerRightActive());
		Assert.Equal(shown, Ads().Last());
		Run("tap FrameMainLobby/RightAnchor/button_exit onClickExit");
		Assert.False(MgrAdmob.instance.isBannerRightActive());
		Run("tap FrameModalGameExit/button_x onClickButton", "wait 0.1");
		Assert.True(MgrAdmob.instance.isBannerRightActive());
		Run("tap " + Menu + "button_gameCenter onClickMenus");
		Assert.False(MgrAdmob.instance.isBannerRightActive());

		// the pause menu as the play screen opens it: the left banner while it is up
		FrameModalGamePause pause = (FrameModalGamePause)RootData.instance.m_root.AttachFrame(FRAME_NAME.ModalGamePause);
		pause.setData(null, () => { });
		Assert.Equal(shown, Ads().Last());
		Run("tap FrameModalGamePause/button_continue onClickButton");
		Assert.Equal("[ads] banner " + ADMOB.ANDROID_MIDDLE + " hide", Ads().Last());
	}

	[Fact]
	public void InterstitialCallbacksRunAfterTheAdCloses()
	{
		ToQuietLobby();
		// Interstitials are shown only after the app review is done (see the frequency theory
		// below).
		UserData.instance.doneAppReview();
		FrameModalGamePause pause = (FrameModalGamePause)RootData.instance.m_root.AttachFrame(FRAME_NAME.ModalGamePause);
		pause.setData(null, null);
		Run("tap FrameModalGamePause/button_menu onClickButton");
		Assert.Equal("[ads] interstitial " + ADMOB.ANDROID_FRONT + " show", Ads().Last());
		// The pause frame stays up while the ad shows and closes only once the ad closes on the
		// wait.
		Assert.True(Active("FrameModalGamePause"));
		Run("wait 0.1");
		Assert.False(Active("FrameModalGamePause"));
		Assert.False(MgrAdmob.instance.isInterstitialActive());

		// a race's end shows the ad about one time in three
		bool back = false;
		// Calls are repeated until one shows an ad, up to 100 tries; back is reset before each
		// call, so it reflects the last call.
		for (int i = 0; i < 100 && !MgrAdmob.instance.isInterstitialActive(); i++)
		{
			back = false;
			MgrAdmob.instance.EndMultiPlayShowInterstitial(() => back = true);
		}
		// The callback has not run while the ad is up and runs once it closes.
		Assert.False(back);
		Run("wait 0.1");
		Assert.True(back);
	}

	[Fact]
	public void AnalyticsSessionFollowsLaunchPauseAndExitAndPlatformInfoIsRead()
	{
		Set("GAME_COUNTRY", "kr");
		ToQuietLobby();
		Run("pause", "resume", "tap FrameMainLobby/RightAnchor/button_exit onClickExit", "tap FrameModalGameExit/button_o onClickButton");
		// Split takes the event name after the "[analytics]" prefix.
		string[] analytics = Engine.Records.Where(r => r.StartsWith("[analytics]")).Select(r => r.Split(' ')[1]).ToArray();
		// Launch starts the app and a session; pause ends the session and resume starts a new one;
		// confirming exit ends it and quits.
		Assert.Equal(new[] { "startApplication", "startSession", "endSession", "startSession", "endSession" }, analytics);
		Assert.Equal("[quit] application quit", Engine.Records.Last());

		Assert.Equal("kr", PlatformToolsManager.Instance.gdprCountryCode);
		Assert.Equal("VER." + Application.version + " 1", Host.Find(Menu + "panel_option/panel_menu/contents/VersionLabel").GetComponent<UILabel>().text);
	}

	[Fact]
	public void MoreGamesListKeepsItsDenyListRateAndGames()
	{
		StartToLobby();
		MeltatixData data = MeltatixData.instance;
		// The deny list arrives as one '|'-separated string.
		Assert.Equal(PromotionServer.DeniedGames.Split('|'), data.mlistDenyAppID);
		Assert.Equal(Servers.Part<PromotionServer>().Rate, data.mRate);
		// Packages are sorted before comparing, so only the set of games is checked.
		Assert.Equal(PromotionServer.Games, data.mlistMoreGames.Select(g => g.mAosPackage).OrderBy(p => p));
		Assert.Contains(data.mlistMoreGames, g => g.mImgFile == "icon_rocketcat.png");

		data.mRate = 100;
		// With true the rate decides: 100 allows the modal and -1 blocks it; with false the rate
		// is not applied.
		Assert.True(data.CanShowMoreGames(true));
		data.mRate = -1;
		Assert.False(data.CanShowMoreGames(true));
		Assert.True(data.CanShowMoreGames(false));
	}

	[Fact]
	public void MoreGamesStaysClosedWhileAnImageIsMissing()
	{
		ToQuietLobby();
		MeltatixData data = MeltatixData.instance;
		// Removing one image's cached texture is enough to block more-games even from the menu,
		// while the cross-game modal is still allowed.
		data.m_dicTextureCache.Remove(data.mlistMoreGames[0].mImgFile);
		Assert.False(data.CanShowMoreGames(false));
		Assert.True(data.CanShowCrossGame());
		Run("tap " + Menu + "button_moreGames onClickMenus");
		Assert.False(Active("FrameModalMoreGames"));
	}

	// a clear's ad: none before the app review or up to the 10th stage, every third clear up to the 50th, then every clear
	[Theory]
	[InlineData(false, 60, "------")]
	[InlineData(true, 9, "------")]
	[InlineData(true, 10, "--X--X")]
	[InlineData(true, 50, "XXXXXX")]
	public void ClearInterstitialFrequency(bool reviewed, int lastClear, string expected)
	{
		ToQuietLobby();
		if (reviewed) UserData.instance.doneAppReview();
		UserData.instance.setLastClearStageIndex(lastClear);
		int back = 0;
		string shown = "";
		for (int i = 0; i < expected.Length; i++)
		{
			// An ad counts as shown when the number of interstitial records grows across the call
			// and wait; with lastClear 10 only the third and sixth calls show one.
			int ads = Ads().Count(r => r.Contains("interstitial"));
			MgrAdmob.instance.showInterstitial(0, false, () => back++);
			Run("wait 0.1");
			shown += Ads().Count(r => r.Contains("interstitial")) > ads ? "X" : "-";
		}
		Assert.Equal(expected, shown);
		// The callback runs on every call, whether or not an ad shows.
		Assert.Equal(expected.Length, back);
	}
}
