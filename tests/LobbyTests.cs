/*
 * Exercises the lobby as a player meets it: the daily attendance reward and its calendar-day rule,
 * the option menu's sound switch and external links, the back-key order, and each alert button
 * layout with the callbacks it runs. Every test starts the game to the lobby first. Several tests
 * read the records the engine keeps of URL, share and quit calls instead of real platform effects.
 * A second StartToLobby in the same test restarts the game on the same data folder, which is how
 * persistence across restarts is checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
	const string Option = "FrameMainLobby/LeftAnchor/panel_menu_0/panel_option/panel_menu/contents/Grid/";

	bool Active(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }

	[Fact]
	public void AttendanceRewardsTheFirstStartOfADayOnce()
	{
		StartToLobby();
		// A fresh data folder has no attendance yet, so the first start pays day 0's reward and
		// checks only the first stamp.
		Assert.Equal(ATTEND_DATA.ATTEND_REWARD[0], UserData.instance.getCoin());
		Assert.True(Active("FrameModalAttend/contents/sprite_check_0"));
		Assert.False(Active("FrameModalAttend/contents/sprite_check_1"));
		Run("tap FrameModalAttend/button_ok onClickOk");
		Assert.False(Active("FrameModalAttend"));

		// Restarting on the same day neither pays again nor creates the attendance frame.
		StartToLobby();
		Assert.Equal(ATTEND_DATA.ATTEND_REWARD[0], UserData.instance.getCoin());
		Assert.Null(Frame<FrameModalAttend>());
	}

	[Fact]
	public void AttendanceDayRuleComparesCalendarDays()
	{
		StartToLobby();
		UserData.instance.setAttendTime(System.DateTime.Now);
		// An attend time of now means today is already taken.
		Assert.False(RootData.instance.canAttend());
		UserData.instance.setAttendTime(System.DateTime.Now.AddDays(-1));
		Assert.True(RootData.instance.canAttend());
		UserData.instance.setAttendTime(System.DateTime.Now.AddYears(-1).AddDays(3));
		// One year ago plus three days is still a different calendar day, so attendance is allowed
		// even though the month and day come after today's.
		Assert.True(RootData.instance.canAttend());
	}

	[Fact]
	public void OptionMenuKeepsSoundOffAcrossRestartsAndOpensLinks()
	{
		StartToLobby();
		Run("tap FrameModalAttend/button_ok onClickOk", "tap FrameMainLobby/LeftAnchor/panel_menu_0/button_option onClickMenus");
		Assert.True(Active("FrameMainLobby/LeftAnchor/panel_menu_0/panel_option"));
		Run("tap " + Option + "button_sound_on onClickOptionMenus");
		Assert.False(RootData.instance.m_onSound);
		MgrSound.instance.PlayFX("sn5");
		// With sound off, PlayFX leaves no playing source named after the effect.
		Assert.DoesNotContain(MgrSound.instance.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.name == "sn5");

		Run("tap " + Option + "button_review onClickOptionMenus", "tap " + Option + "button_share onClickOptionMenus",
			"tap " + Option + "button_help onClickOptionMenus");
		// Review opens the market URL, share goes through the share call with the web store URL,
		// and help opens the global help page.
		Assert.Contains("[url] " + GameDefine.GOOGLE_PLAY_MARKET_URL, Engine.Records);
		Assert.Contains("[share] " + GameDefine.GOOGLE_PLAY_HTTP_URL, Engine.Records);
		Assert.Contains("[url] " + GameDefine.HELP_GLOBAL_URL, Engine.Records);

		StartToLobby();
		Assert.False(RootData.instance.m_onSound);
		// After a restart the option panel shows the off state, so the setting was stored and read
		// back at start.
		Assert.True(Host.Find(Option + "button_sound_off").activeSelf);
		Assert.False(Host.Find(Option + "button_sound_on").activeSelf);
		Run("tap FrameMainLobby/LeftAnchor/panel_menu_0/button_option onClickMenus", "tap " + Option + "button_sound_off onClickOptionMenus");
		MgrSound.instance.PlayFX("sn5");
		// Tapping the off button switches sound back on, and the same effect now plays.
		Assert.Contains(MgrSound.instance.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.name == "sn5");
	}

	[Fact]
	public void EscapeClosesSidePanelsThenAsksToQuit()
	{
		StartToLobby();
		// The first Escape closes the opening modal before attendance is confirmed. After that,
		// Escape is free for the side panel.
		Run("key Escape", "tap FrameModalAttend/button_ok onClickOk", "tap FrameMainLobby/LeftAnchor/panel_menu_0/button_gameCenter onClickMenus");
		Assert.True(Active("FrameMainLobby/LeftAnchor/panel_menu_0/panel_gameCenter"));
		Run("key Escape");
		// While a side panel is open, Escape only closes the panel.
		Assert.False(Active("FrameMainLobby/LeftAnchor/panel_menu_0/panel_gameCenter"));

		Run("key Escape");
		// With nothing left open, Escape asks to quit. button_x cancels and button_o confirms.
		Assert.True(Active("FrameModalGameExit"));
		Run("tap FrameModalGameExit/button_x onClickButton");
		Assert.False(Active("FrameModalGameExit"));
		Run("key Escape", "tap FrameModalGameExit/button_o onClickButton");
		Assert.Contains("[quit] application quit", Engine.Records);
	}

	[Theory]
	[InlineData(AlertButtonType.OK, "button_ok", true)]
	[InlineData(AlertButtonType.OK_CANCEL, "button_o", true)]
	[InlineData(AlertButtonType.OK_CANCEL, "button_x", false)]
	[InlineData(AlertButtonType.OK_CANCEL_COIN, "button_o", true)]
	[InlineData(AlertButtonType.OK_REWARD, "button_ok", true)]
	[InlineData(AlertButtonType.CANCEL_BUTTON, "button_x", false)]
	public void AlertShowsTheButtonsOfItsTypeAndRunsTheCallback(AlertButtonType type, string button, bool confirms)
	{
		StartToLobby();
		string result = null;
		// The confirm and cancel callbacks write different strings, so the test can tell which one
		// a button ran. The final argument is passed through unchanged.
		RootData.instance.m_root.ShowAlert("message", type, () => result = "confirm", () => result = "cancel", 50);
		string[] buttons = { "button_ok", "button_o", "button_x" };
		string[] shown = buttons.Where(b => Active("FrameModalAlert/contents/" + b)).ToArray();
		Assert.Contains(button, shown);
		// The two OK_CANCEL types show button_o and button_x. Every other type shows a single
		// button: button_ok, or button_x for CANCEL_BUTTON.
		Assert.Equal(type == AlertButtonType.OK_CANCEL || type == AlertButtonType.OK_CANCEL_COIN ? 2 : 1, shown.Length);
		Assert.Equal("message", Host.Find("FrameModalAlert/contents/label_message").GetComponent<UILabel>().text);
		// The coin panel inside button_o appears only for OK_CANCEL_COIN.
		Assert.Equal(type == AlertButtonType.OK_CANCEL_COIN, Active("FrameModalAlert/contents/button_o/panel_coin"));

		// button_x answers through OnCancel and the others through OnOK. In the data, only the
		// button_x rows expect the cancel callback.
		Run("tap FrameModalAlert/contents/" + button + (button == "button_x" ? " OnCancel" : " OnOK"));
		Assert.Equal(confirms ? "confirm" : "cancel", result);
		Assert.False(Active("FrameModalAlert"));
	}
}
