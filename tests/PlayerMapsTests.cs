/*
 * Drives the player-made maps screen through its UI and checks several things: which maps each tab
 * lists and in what order, previewing and playing a chosen map, reporting, and loading further
 * pages as the list scrolls. Each test first uploads maps to the MapServer part. It then reaches
 * the screen with tap commands passed to Run and reads labels and objects that Host finds by path.
 * Items and Titles read the list's rows in use and sort them by m_dataIndex, because pooled rows
 * keep no useful child order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Servers;
using UnityEngine;
using Xunit;

public class PlayerMapsTests : GameTest
{
	const string Maps = "FrameMainPlayerMaps/";
	const string List = Maps + "LeftAnchor/scrollView/";

	/// <summary>
	/// xUnit builds a new instance for each test, so this clearing runs before every test;
	/// otherwise a map reported or recommended earlier would hide the report button or skip the
	/// recommend prompt.
	/// </summary>
	public PlayerMapsTests()
	{
		// 신고와 추천은 한 번 실행하는 동안만 기억한다: 같은 프로세스에서 앞선 실행의 것을 지운다
		UserData.instance.mReportMapPlayTime.Clear();
		UserData.instance.mRecommendMapPlayTime.Clear();
	}

	/// <summary>
	/// Fetched again on each access; the returned MapServer.Map objects are the server's own
	/// records, so tests read play, recommend and report counts from them after UI actions.
	/// </summary>
	MapServer Server { get { return Servers.Part<MapServer>(); } }

	/// <summary>
	/// Returns false both for a path that finds nothing and for an object that is itself or through
	/// a parent inactive, so asserts can check frames that may already be destroyed.
	/// </summary>
	bool Active(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }
	/// <summary>
	/// Throws when the path finds nothing or has no UILabel, so a missing label fails the test at
	/// once.
	/// </summary>
	string Text(string path) { return Host.Find(path).GetComponent<UILabel>().text; }

	// a floor on row 13 from x 0 to 6, the start at (1, 12) and the flag at (4, 12)
	static string SmallMap()
	{
		string[] rows = Enumerable.Repeat(string.Join(",", Enumerable.Repeat("0", 26)), 15).ToArray();
		// Substring(9) drops the first five cells (five digits plus four commas), so the row keeps
		// 26 cells with cell 1 set to 1 and cell 4 set to 2.
		rows[12] = "0,1,0,0,2" + rows[12].Substring(9);
		// The 13 characters are seven cells of 3, replacing the first seven cells of that row.
		rows[13] = "3,3,3,3,3,3,3" + rows[13].Substring(13);
		return string.Join("\r\n", rows);
	}

	/// <summary>
	/// Escape and the attendance OK close the modals the start opens over the lobby, so later taps
	/// reach the lobby's own buttons.
	/// </summary>
	void ToQuietLobby()
	{
		StartToLobby();
		Run("key Escape", "tap FrameModalAttend/button_ok onClickOk");
	}

	void OpenPlayerMaps() { Run("tap FrameMainLobby/LeftAnchor/panel_menu_0/button_mapEditor onClickMenus"); }

	// the list's items in use
	IEnumerable<PlayMapListItem> Items()
	{
		// Takes direct children of the scroll view; children without a PlayMapListItem give null
		// and inactive ones are pooled rows not in use, so both are dropped.
		return Host.Find(Maps + "LeftAnchor/scrollView").transform.Cast<Transform>()
			.Select(t => t.GetComponents<PlayMapListItem>().FirstOrDefault()).Where(i => i != null && i.gameObject.activeSelf);
	}

	static string Title(PlayMapListItem item) { return item.transform.FindChild("label_title").GetComponent<UILabel>().text; }

	// the titles the list shows, in its order
	string[] Titles() { return Items().OrderBy(i => i.m_dataIndex).Select(Title).ToArray(); }

	[Fact]
	public void TabsListTheNewestTheRatedMineAndTheSearchedMaps()
	{
		ToQuietLobby();
		Server.Upload("Alpha", "someone-1234567", SmallMap()).recommend_count = 2;
		Server.Upload("beta", UserData.instance.UUID, SmallMap());
		Server.Upload("Gamma", "someone-7654321", SmallMap()).recommend_count = 1;

		OpenPlayerMaps();
		// Newest first is the reverse of upload order; label_by on the first row shows the
		// uploader id as the part after the hyphen.
		Assert.Equal(new[] { "Gamma", "beta", "Alpha" }, Titles());
		Assert.Equal("7654321", Text(List + "item_0_0/label_by"));
		// The button of the tab being shown is hidden.
		Assert.False(Active(Maps + "panel_top/LeftAnchor/button_new"));

		Run("tap " + Maps + "panel_top/LeftAnchor/button_rating onClickMenus");
		Assert.Equal(new[] { "Alpha", "Gamma", "beta" }, Titles());
		Assert.False(Active(Maps + "panel_top/LeftAnchor/button_rating"));
		Run("tap " + Maps + "panel_top/LeftAnchor/button_random onClickMenus");
		// The random tab's order can change, so both sides are sorted and compared as sets.
		Assert.Equal(new[] { "Alpha", "Gamma", "beta" }.OrderBy(t => t), Titles().OrderBy(t => t));
		Run("tap " + Maps + "panel_top/LeftAnchor/button_myMap onClickMenus");
		// Only beta was uploaded with this device's UUID.
		Assert.Equal(new[] { "beta" }, Titles());

		Run("tap " + Maps + "panel_top/RightAnchor/button_search onClickMenus");
		Assert.Equal(StringTable.SEARCH_MAP_INPUT_MESSAGE, Text("FrameModalInput/label_title"));
		Run("type FrameModalInput/input_text GAM", "tap FrameModalInput/button_confirm onClickConfirm");
		// The search matches without regard to case, since "GAM" finds Gamma.
		Assert.Equal(new[] { "Gamma" }, Titles());

		Run("tap " + Maps + "panel_top/RightAnchor/button_exit onClickMenus");
		Assert.True(Active("FrameMainLobby"));
		Assert.False(Active("FrameMainPlayerMaps"));
	}

	[Fact]
	public void ChosenMapPreviewsPlaysAndAsksForARecommendOnce()
	{
		ToQuietLobby();
		MapServer.Map map = Server.Upload("hop", "someone-1234567", SmallMap());
		OpenPlayerMaps();
		// The play button stays hidden until a map is chosen.
		Assert.False(Active(Maps + "GridBottomAnchor/button_play"));

		// The wait lets the preview load before the grid is read.
		Run("tap " + List + "item_0_0", "wait 0.5");
		Assert.Equal(SmallMap(), ToolData.instance.selectedGridMap.text);
		string[] preview = Host.Find(Maps + "gridMap").transform.Cast<Transform>()
			.Where(t => t.gameObject.activeSelf && t.GetComponents<GameToolObject>().Length > 0).Select(t => t.GetComponent<UISprite>().spriteName).ToArray();
		// One object per non-zero cell: seven floor cells, the start and the flag make 9.
		Assert.Equal(9, preview.Length);
		Assert.Contains("gameplay_object_2", preview);
		Assert.True(Active(Maps + "GridTopAnchor/button_report"));

		Run("tap " + Maps + "GridBottomAnchor/button_play onClickMenus");
		Assert.Equal(GAME_PLAY_TYPE.PLAYER_MAP_PLAY, MgrGamePlay.Instance.getGamePlayType());
		// Holding right for two seconds carries the ball from x 1 to the flag at x 4, ending the
		// play.
		Run("touch right", "wait 2", "release");
		Assert.Equal(StringTable.RECOMMEND_MESSAGE, Text("FrameModalAlert/contents/label_message"));
		Assert.Equal(1, map.play_count);
		Run("tap FrameModalAlert/contents/button_o OnOK");
		Assert.Equal(1, map.recommend_count);
		Assert.True(Active("FrameMainPlayerMaps"));

		// A second clear of the same map gives no recommend prompt this run, but it still counts
		// as a play.
		Run("tap " + Maps + "GridBottomAnchor/button_play onClickMenus", "touch right", "wait 2", "release");
		Assert.True(Active("FrameMainPlayerMaps"));
		Assert.False(Active("FrameModalAlert"));
		Assert.Equal(2, map.play_count);
		Assert.Equal(1, map.recommend_count);
		Assert.Equal(2, UserData.instance.getPlayUsermapCount());
	}

	[Fact]
	public void AMapIsReportedOnceAndItsReportButtonHides()
	{
		ToQuietLobby();
		MapServer.Map first = Server.Upload("first", "someone-1234567", SmallMap());
		Server.Upload("second", "someone-1234567", SmallMap());
		OpenPlayerMaps();
		// The first upload is older, so it is the second row of the newest list.
		Run("tap " + List + "item_1_1", "wait 0.5", "tap " + Maps + "GridTopAnchor/button_report onClickMenus");
		Assert.Equal(StringTable.REPORT_MAP_MESSAGE, Text("FrameModalAlert/contents/label_message"));
		Run("tap FrameModalAlert/contents/button_x OnCancel");
		Assert.Equal(0, first.report_count);
		Assert.True(Active(Maps + "GridTopAnchor/button_report"));

		Run("tap " + Maps + "GridTopAnchor/button_report onClickMenus", "tap FrameModalAlert/contents/button_o OnOK");
		Assert.Equal(1, first.report_count);
		Assert.False(Active(Maps + "GridTopAnchor/button_report"));

		// Choosing another map shows the button again, and coming back to the reported map hides
		// it, so reports are remembered per map.
		Run("tap " + List + "item_0_0", "wait 0.5");
		Assert.True(Active(Maps + "GridTopAnchor/button_report"));
		Run("tap " + List + "item_1_1", "wait 0.5");
		Assert.False(Active(Maps + "GridTopAnchor/button_report"));
	}

	// the titles the list shows in its clip region, each once, as it is dragged up to its end 100 pixels at a time
	string[] ScrolledTitles()
	{
		List<string> seen = new List<string>();
		UIPanel panel = Host.Find(Maps + "LeftAnchor/scrollView").GetComponent<UIPanel>();
		// The increment part drags only after each pass, so the first pass reads the list before
		// any drag; once the list end is reached, later passes add nothing new.
		for (int drag = 0; drag < 60; drag++, Run("drag " + Maps + "LeftAnchor/scrollView 0 100"))
			seen.AddRange(Items().Where(i => panel.IsVisible(i.m_background)).OrderByDescending(i => i.transform.localPosition.y)
				.Select(Title).Where(t => !seen.Contains(t)).ToList());
		return seen.ToArray();
	}

	[Fact]
	public void AnItemNearTheListEndScrollingInLoadsTheNextPage()
	{
		ToQuietLobby();
		// Odd numbers get "map" and even numbers get "hop", which gives 23 maps that match the
		// search below.
		for (int i = 1; i <= 45; i++) Server.Upload((i % 2 == 1 ? "map " : "hop ") + i, "someone-1234567", SmallMap());
		OpenPlayerMaps();
		// All 45 in newest order show that scrolling near the end loaded every later page.
		Assert.Equal(Server.Maps.OrderByDescending(m => m.id).Select(m => m.title), ScrolledTitles());
		Assert.False(Active("RootGame/2DCamera/panel_loading"));
		Run("tap " + Maps + "panel_top/LeftAnchor/button_random onClickMenus");
		Assert.Equal(Server.Maps.Select(m => m.title).OrderBy(t => t), ScrolledTitles().OrderBy(t => t));

		// 한 페이지가 넘는 검색 결과는 첫 페이지만 보인다
		Run("tap " + Maps + "panel_top/RightAnchor/button_search onClickMenus", "type FrameModalInput/input_text map", "tap FrameModalInput/button_confirm onClickConfirm");
		// Only 20 of the 23 matches show: i from 0 to 19 gives map 45 down to map 7.
		Assert.Equal(Enumerable.Range(0, 20).Select(i => "map " + (45 - 2 * i)), ScrolledTitles());
		Assert.False(Active("RootGame/2DCamera/panel_loading"));

		// 최신 목록의 마지막 페이지의 맵을 미리 보고 플레이한다
		Run("tap " + Maps + "panel_top/LeftAnchor/button_new onClickMenus");
		Assert.Equal(Server.Maps.OrderByDescending(m => m.id).Select(m => m.title), ScrolledTitles());
		// Rows are found by their object name, so the path reaches the row titled "map 1", the
		// first upload, which sits on the last page.
		Run("tap " + List + Items().First(i => Title(i) == "map 1").name, "wait 0.5", "tap " + Maps + "GridBottomAnchor/button_play onClickMenus");
		Assert.Equal(1, ToolData.instance.selectedMapId);
		Assert.Equal(GAME_PLAY_TYPE.PLAYER_MAP_PLAY, MgrGamePlay.Instance.getGamePlayType());
	}

	[Fact]
	public void ListPagesContinueTheirOrderUntilTheEnd()
	{
		// Each map's content is just "1", since only the list data is read; recommend counts cycle
		// through 1, 2, 3, 0.
		for (int i = 1; i <= 30; i++) Server.Upload("map " + i, "someone-1234567", "1").recommend_count = i % 4;
		ToQuietLobby();
		ToolData tool = ToolData.instance;
		Action none = () => { };

		// The list is cleared and then filled by direct tool calls; page 1 by rating followed by
		// pages 2 and 3 by index must continue the rating order.
		tool.isPageScrollView = true;
		tool.clearMapList();
		tool.sendLoadMapListByRating(1, none);
		for (int page = 2; page <= 3; page++) tool.sendLoadMapListByIndex(page, none);
		// The wait lets the three requests answer before the keys are read.
		Run("wait 0.1");
		// Ties in recommend count fall back to newest first, so the 3s come first as ids 27, 23
		// and so on down to 3.
		IEnumerable<int> rated = Server.Maps.OrderByDescending(m => m.recommend_count).ThenByDescending(m => m.id).Select(m => m.id);
		Assert.Equal(rated, tool.listMapData.Keys);
		Assert.Equal(3, tool.nextLoadMapPageIndex);

		// 처음 들어올 때는 최신 맵부터
		tool.clearMapList();
		tool.sendLoadMapListByIndex(1, none);
		tool.sendLoadMapListByIndex(2, none);
		Run("wait 0.1");
		// Two index pages hold all 30 maps, newest first.
		Assert.Equal(Enumerable.Range(1, 30).Reverse(), tool.listMapData.Keys);
	}
}
