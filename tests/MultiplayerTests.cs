/*
 * Tests the Play Games layer: sign-in and sign-out from the game center panel, the social records
 * left by achievements and leaderboards, and two-player races against a Peer that talks to the
 * local relay over HTTP. Messages in both directions are raw byte arrays. The first byte is the
 * MessageType, followed by fixed-width numbers or ASCII text, so the peer builds packets with
 * Packet and reads fields by offset. A race is set up by Connect, which opens a quick game and
 * joins the peer, and then StartRace, which has the peer send the setup messages until the game
 * reaches PLAY.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using UnityEngine;
using Xunit;

// Google Play Games: sign-in, achievements and leaderboards, and the race, where the test plays the other side through the relay.
public class MultiplayerTests : GameTest
{
	const string GameCenter = "FrameMainLobby/LeftAnchor/panel_menu_0/panel_gameCenter/panel_menu/contents/";
	const string OtherInfo = "FrameMainGamePlay/panel_top/RightTopAnchor/panel_other_info/";

	// the other side of the race: a second client of the relay, sending and reading raw bytes
	class Peer
	{
		/// <summary>
		/// One HttpClient is shared by every Peer, and each call blocks until the relay answers.
		/// </summary>
		static readonly HttpClient s_Http = new HttpClient();
		readonly string m_Url;
		readonly string m_Id;
		public readonly List<string> Events = new List<string>();		// "peer ID NAME", "left"
		public readonly List<byte[]> Received = new List<byte[]>();

		public Peer(string url, string name)
		{
			m_Url = url;
			// The relay's answer to join is the peer's id. Every later send, leave and poll call
			// carries it.
			m_Id = Post("join", "name", name);
		}

		public void Send(byte[] data) { Post("send", "id", m_Id, "data", Convert.ToBase64String(data)); }
		public void Leave() { Post("leave", "id", m_Id); }

		public void Poll()
		{
			string text = Ask(HttpMethod.Get, "poll?id=" + m_Id, null);
			// Poll returns one message per line. Base64 data lines become byte packets, and any
			// other line, such as a peer joining or leaving, is stored as an event.
			foreach (string line in text.Split('\n').Where(l => l.Length > 0))
			{
				if (line.StartsWith("data ")) Received.Add(Convert.FromBase64String(line.Substring(5)));
				else Events.Add(line);
			}
		}

		/// <summary>
		/// This matches on the leading type byte and gives null when no such packet has arrived
		/// since the list was last cleared.
		/// </summary>
		public byte[] Last(MessageType type) { return Received.LastOrDefault(d => d[0] == (byte)type); }

		string Post(string path, params string[] fields)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			// Fields arrive as name, value pairs. For example, ("id", m_Id, "data", ...) becomes a
			// form with two entries.
			for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
			return Ask(HttpMethod.Post, path, new FormUrlEncodedContent(form));
		}

		string Ask(HttpMethod method, string path, HttpContent content)
		{
			HttpRequestMessage request = new HttpRequestMessage(method, m_Url + "/relay/" + path) { Content = content };
			return s_Http.Send(request).Content.ReadAsStringAsync().Result;
		}
	}

	// a message as the game lays it out: the type's byte, then floats and ints (4 bytes each) or ASCII text
	static byte[] Packet(MessageType type, params object[] values)
	{
		List<byte> bytes = new List<byte> { (byte)type };
		foreach (object v in values)
			bytes.AddRange(v is float ? BitConverter.GetBytes((float)v) : v is int ? BitConverter.GetBytes((int)v) : Encoding.ASCII.GetBytes((string)v));
		return bytes.ToArray();
	}

	static BaseGameService Service { get { return MgrGPG.instance.gameService; } }
	static GAME_PLAY_STATE State { get { return MgrGamePlay.Instance.getGamePlayState(); } }

	bool Active(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }

	void ToLobby()
	{
		StartToLobby();
		CloseStartModals();
	}

	// the game asks for a quick game and the peer joins: the room connects and the game says who it is
	Peer Connect()
	{
		Run("tap FrameMainLobby/RightAnchor/panel_menu_1/button_multiplay onClickMenus");
		// The game must already be waiting for a quick game when the peer joins, or the relay has
		// no room to put them in.
		Peer peer = new Peer(Servers.Url, "Rival");
		Run("wait 0.1");
		// This first poll collects what the game sends on connecting, including its CheckMaster
		// packet.
		peer.Poll();
		return peer;
	}

	// the peer is the master and picks the first multi stage; both load, count down and play
	Peer StartRace()
	{
		Peer peer = Connect();
		peer.Send(Packet(MessageType.Country, "KR"));
		peer.Send(Packet(MessageType.WinLose, 3, 4));
		// A CheckMaster time one past the game's own makes the peer the later asker, so the peer
		// chooses the stage with MapInfo. The int 0 selects the first multi stage.
		peer.Send(Packet(MessageType.CheckMaster, MgrGamePlay.Instance.sendTime + 1, 0));
		peer.Send(Packet(MessageType.MapInfo, MgrGamePlay.Instance.sendTime + 1, 0));
		Run("wait 0.1");
		peer.Send(Packet(MessageType.LoadingComplete));
		// The other side's first start x of 0.5 is subtracted when its positions are placed on
		// this side.
		peer.Send(Packet(MessageType.FirstStartPosition, 0.5f, -0.5f));
		// After both loads are complete, the countdown runs before PLAY, and 3.2 seconds covers
		// it.
		Run("wait 3.2");
		Assert.Equal(GAME_PLAY_STATE.PLAY, State);
		return peer;
	}

	bool Shown<T>() where T : FrameBase { T f = Frame<T>(); return f != null && f.IsActive(); }
	string ResultWord() { return Host.Find("FrameModalGameMultiResult/panel_result/sprite_word").GetComponent<UISprite>().spriteName; }

	[Fact]
	public void SignInAndOutFromTheGameCenterPanel()
	{
		Set("GAME_PLAYER", "Tester");
		ToLobby();
		Assert.True(Service.Authenticated);
		Run("tap FrameMainLobby/LeftAnchor/panel_menu_0/button_gameCenter onClickMenus");
		Assert.True(Active(GameCenter + "button_signout"));
		Assert.False(Active(GameCenter + "button_signin"));

		Run("tap " + GameCenter + "button_signout onClickGameCenterMenus");
		Assert.False(Service.Authenticated);
		Assert.True(Active(GameCenter + "button_signin"));
		Assert.False(Active(GameCenter + "button_signout"));

		Run("tap " + GameCenter + "button_signin onClickGameCenterMenus", "wait 0.1");
		Assert.Contains("[social] signed in Tester", Engine.Records);
		Assert.Equal("Tester", GameDebug.nickname);
		Assert.True(Active(GameCenter + "button_signout"));
		Assert.False(Active(GameCenter + "button_signin"));
	}

	[Fact]
	public void AchievementAndLeaderboardButtonsOpenTheUIsAndAClearPostsItsScores()
	{
		ToLobby();
		Run("tap FrameMainLobby/RightAnchor/panel_menu_1/button_archievement onClickMenus",
			"tap FrameMainLobby/LeftAnchor/panel_menu_0/button_gameCenter onClickMenus",
			"tap " + GameCenter + "button_leaderboards onClickGameCenterMenus");
		Assert.Contains("[social] show achievements", Engine.Records);
		Assert.Contains("[social] show leaderboard", Engine.Records);

		Run("tap " + Tile(0), "touch right");
		Assert.True(Until(Shown<FrameModalGameClear>, 15));
		Assert.Contains("[social] achievement ACHIEVEMENT_ID_04 100", Engine.Records);
		Assert.Contains("[social] score LEADERBOARD_ID_00 " + UserData.instance.GetStageStarTotalCount(), Engine.Records);
	}

	[Fact]
	public void TwoPlayersRaceAndTheFirstAtTheFlagWins()
	{
		ToLobby();
		// alone in the waiting room, the back key leaves it: the lobby is usable again and the relay forgets the game
		Run("tap FrameMainLobby/RightAnchor/panel_menu_1/button_multiplay onClickMenus", "wait 0.1", "key Escape");
		Assert.False(Active("RootGame/2DCamera/panel_loading"));
		Assert.False(Shown<FrameModalGameExit>());
		Peer peer = StartRace();
		// The waiting room is shown twice: once for the abandoned attempt and once for this race.
		Assert.Equal(2, Engine.Records.Count(r => r == "[social] show waiting room"));
		// The peer sees only the game joining this room, so the earlier attempt left nothing on
		// the relay.
		Assert.Equal(new[] { "peer p2 " + GameDebug.nickname }, peer.Events);
		Assert.Equal("Rival", MgrGamePlay.Instance.otherPlayerName);
		// The win count from the peer's WinLose packet is shown in the opponent panel.
		Assert.Equal("W : 3", Host.Find(OtherInfo + "label_win").GetComponent<UILabel>().text);

		// each sees the other's ball move
		peer.Send(Packet(MessageType.Position, 1f, 0.25f));
		Run("wait 0.1");
		Vector3 other = Service.MultiBall.position;
		// Received positions are shifted by the difference between the two first start x values: x
		// = 1 + firstXMy - 0.5.
		Assert.Equal(1f + Service.firstXMy - 0.5f, other.x, 4);
		Assert.Equal(0.25f, other.y, 4);
		peer.Received.Clear();
		Run("touch right");
		Assert.True(Until(Shown<FrameModalGameMultiResult>, 15));
		Run("release");
		Assert.Equal("multi_txt_win", ResultWord());
		Assert.Equal(1, UserData.instance.getWinCount());
		Assert.Contains("[social] score LEADERBOARD_ID_01 1", Engine.Records);
		peer.Poll();
		// While rolling, the game keeps broadcasting its position. More than ten distinct x values
		// read at offset 1 show the stream follows the ball.
		Assert.True(peer.Received.Where(d => d[0] == (byte)MessageType.Position).Select(d => BitConverter.ToSingle(d, 1)).Distinct().Count() > 10);
		// The End packet carries the finishing time that this side recorded.
		Assert.Equal(MgrGamePlay.Instance.gamePlayTime, BitConverter.ToSingle(peer.Last(MessageType.End), 1));
		Assert.Equal("left", peer.Events.Last());
		// the match has ended: going to the background counts no loss
		Run("pause", "resume", "wait 1");
		// Pausing after the match has ended is not treated as leaving, so there is no loss and no
		// alert.
		Assert.Equal(0, UserData.instance.getLoseCount());
		Assert.False(Shown<FrameModalAlert>());

		Run("tap FrameModalGameMultiResult/button_retry onClickButton", "wait 0.5");
		Assert.True(Active("FrameMainLobby"));
		// Retry goes back to the lobby and starts a third quick game, after the first attempt and
		// the race.
		Assert.Equal(3, Engine.Records.Count(r => r == "[social] quick game"));
		new Peer(Servers.Url, "Rival2");
		Run("wait 0.1");
		Assert.Contains("[social] room connected with Rival2", Engine.Records);
	}

	[Fact]
	public void LeavingMidRaceCountsALossAndTheOtherSideWins()
	{
		ToLobby();
		Peer peer = StartRace();
		// Going to the background during PLAY counts a loss and leaves the room, which the peer
		// sees as "left".
		Run("pause", "resume", "wait 1");
		Assert.Equal(1, UserData.instance.getLoseCount());
		peer.Poll();
		Assert.Equal("left", peer.Events.Last());
		Run("tap FrameModalAlert/contents/button_ok OnOK");
		Assert.True(Active("FrameMainLobby"));

		peer = StartRace();
		// When the other side leaves mid-race, this side gets the win.
		peer.Leave();
		Run("wait 0.1");
		Assert.Equal("multi_txt_win", ResultWord());
		Assert.Equal(1, UserData.instance.getWinCount());
	}

	[Fact]
	public void EachMessageTypeKeepsItsLayoutBetweenTheTwoSides()
	{
		ToLobby();
		Peer peer = StartRace();
		peer.Poll();
		// Setup traffic is cleared first, so the checks below only find packets from these
		// broadcasts.
		peer.Received.Clear();
		Service.BroadCastPosition(1.5f, -2f);
		Service.BroadCastFirstStartPosition(0.75f, 0.5f);
		Service.BroadCastEnd(7.25f);
		Service.BroadCastMapInfo(3f, 12);
		Service.BroadCastCheckMaster(3f, 9);
		Service.BroadCastWinCount(5, 6);
		// Country sends the locale as ASCII text right after the type byte.
		Service.BroadCastCountry();
		Service.BroadCastLoadingComplete();
		peer.Poll();
		byte[][] sent = {
			Packet(MessageType.Position, 1.5f, -2f), Packet(MessageType.FirstStartPosition, 0.75f, 0.5f), Packet(MessageType.End, 7.25f),
			Packet(MessageType.MapInfo, 3f, 12), Packet(MessageType.CheckMaster, 3f, 9), Packet(MessageType.WinLose, 5, 6),
			Packet(MessageType.Country, UserData.instance.mLocale), Packet(MessageType.LoadingComplete) };
		foreach (byte[] packet in sent) Assert.Contains(peer.Received, d => d.SequenceEqual(packet));

		// what the game reads (Position: the race test; End, MapInfo, CheckMaster: the win-or-lose and master tests)
		Service.isOtherUserLoadingComplete = false;
		peer.Send(Packet(MessageType.Country, "JP"));
		peer.Send(Packet(MessageType.WinLose, 7, 8));
		peer.Send(Packet(MessageType.FirstStartPosition, 0.25f, 0.125f));
		peer.Send(Packet(MessageType.LoadingComplete));
		Run("wait 0.1");
		// The country code is shown as a lower-case flag sprite name.
		Assert.Equal("flag_jp", Host.Find(OtherInfo + "sprite_flag").GetComponent<UISprite>().spriteName);
		Assert.Equal("W : 7", Host.Find(OtherInfo + "label_win").GetComponent<UILabel>().text);
		Assert.Equal("L : 8", Host.Find(OtherInfo + "label_lose").GetComponent<UILabel>().text);
		AndroidGameService android = (AndroidGameService)Service;
		Assert.Equal(0.25f, android.firstXOther);
		Assert.Equal(0.125f, android.firstYOther);
		Assert.True(Service.isOtherUserLoadingComplete);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheLaterAskerPicksTheStageAndBothOpenIt(bool gameAskedLater)
	{
		ToLobby();
		Peer peer = Connect();
		// The game's own ask time is the float right after the type byte.
		float gameTime = BitConverter.ToSingle(peer.Last(MessageType.CheckMaster), 1);
		Assert.Equal(MgrGamePlay.Instance.sendTime, gameTime);
		// The peer claims an earlier or a later ask time than the game's. Whichever side asked
		// later picks the stage.
		peer.Send(Packet(MessageType.CheckMaster, gameAskedLater ? gameTime - 1 : gameTime + 1, 0));
		Run("wait 0.1");
		peer.Poll();
		int stage = 7;
		if (gameAskedLater)
		{
			// The game's MapInfo holds its float time at offset 1 and the stage index as an int at
			// offset 5. The index must lie within the multi stage table.
			stage = BitConverter.ToInt32(peer.Last(MessageType.MapInfo), 5);
			Assert.InRange(stage, 0, devpotLib.MgrTable.GetList<MultiStageTableData>().Count - 1);
		}
		else
		{
			// When the peer asked later, the game sends no MapInfo and stays in the lobby until
			// one arrives.
			Assert.Null(peer.Last(MessageType.MapInfo));
			Assert.True(Active("FrameMainLobby"));
			peer.Send(Packet(MessageType.MapInfo, gameTime + 1, stage));
			Run("wait 0.1");
		}
		Assert.True(Active("FrameMainGamePlay"));
		Assert.Equal(GAME_PLAY_STATE.MULTI_LOADING_WAIT, State);
		string file = devpotLib.MgrTable.GetValue<MultiStageTableData>("uid", stage.ToString()).fileName;
		// In both cases the loaded map text is exactly the table file named for that stage.
		Assert.Equal(devpotLib.MgrTable.ReadTextAsset("Tables/stage/" + file), MgrGamePlay.Instance.currentGridMapData.text);
	}

	[Theory]
	[InlineData(0f, 4f, false)]		// the other's end comes while this side still plays
	[InlineData(5f, 4f, false)]
	[InlineData(5f, 6f, true)]
	public void TheEarlierEndTimeWins(float myTime, float otherTime, bool wins)
	{
		ToLobby();
		Peer peer = StartRace();
		// Setting the time directly makes the comparison with the peer's End time deterministic.
		// In the 5 vs 6 case this side finished earlier and wins.
		MgrGamePlay.Instance.gamePlayTime = myTime;
		peer.Send(Packet(MessageType.End, otherTime));
		Run("wait 0.1");
		Assert.Equal(wins ? "multi_txt_win" : "multi_txt_lose", ResultWord());
		Assert.Equal(wins ? 1 : 0, UserData.instance.getWinCount());
		Assert.Equal(wins ? 0 : 1, UserData.instance.getLoseCount());
		Run("tap FrameModalGameMultiResult/button_menu onClickButton", "wait 0.5");
		Assert.True(Active("FrameMainLobby"));
	}
}
