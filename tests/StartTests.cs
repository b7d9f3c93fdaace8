/*
 * Runs a first launch from the Entry scene: both terms boxes are ticked and the consent prompt is
 * agreed to. It then checks that the Game scene opens on the lobby and that both consent flags are
 * saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartsThroughTermsAndConsentToTheLobby()
	{
		Set("GAME_LANGUAGE", "ko");
		Set("GAME_COUNTRY", "de");
		Host.Start();
		Run("wait 1.5");
		Assert.True(Host.Find("RootEntry/panel_provision").activeInHierarchy);

		Run("tap RootEntry/panel_provision/button_check_0 onClickButton");
		// One ticked box alone keeps the Entry scene.
		Assert.Equal("Entry", Engine.SceneName);
		Run("tap RootEntry/panel_provision/button_check_1 onClickButton");
		Assert.True(Host.Find("RootEntry/gdprController/settingGDPRCheckObject").activeInHierarchy);

		Run("tap RootEntry/gdprController/settingGDPRCheckObject/button_agree OnClickAgree", "wait 1.5");
		Assert.Equal("Game", Engine.SceneName);
		string screen = Show();
		Assert.Contains("== FrameMainLobby", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("is_GDPR_EU_Country"));
		Assert.Equal(1, PlayerPrefs.GetInt("isAgreeGDPR"));
	}
}
