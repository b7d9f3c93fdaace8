using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Servers;
using UnityEngine;
using Xunit;

public class PlayerMapsTests : GameTest
{
	const string Maps = "FrameMainPlayerMaps/";
	const string List = Maps + "LeftAnchor/scrollView/";

	public PlayerMapsTests()
	{
		// 신고와 추천은 한 번 실행하는 동안만 기억한다: 같은 프로세스에서 앞선 실행의 것을 지운다
		UserData.instance.mReportMapPlayTime.Clear();
		UserData.instance.mRecommendMapPlayTime.Clear();
	}

	MapServer Server { get { return Servers.Part<MapServer>(); } }

	bool Active(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }
	string Text(string path) { return Host.Find(path).GetComponent<UILabel>().text; }

	// a floor on row 13 from x 0 to 6, the start at (1, 12) and the flag at (4, 12)
	static string SmallMap()
	{
		string[] rows = Enumerable.Repeat(string.Join(",", Enumerable.Repeat("0", 26)), 15).ToArray();
		rows[12] = "0,1,0,0,2" + rows[12].Substring(9);
		rows[13] = "3,3,3,3,3,3,3" + rows[13].Substring(13);
		return string.Join("\r\n", rows);
	}

	void ToQuietLobby()
	{
		StartToLobby();
		Run("key Escape", "tap FrameModalAttend/button_ok onClickOk");
	}

	void OpenPlayerMaps() { Run("tap FrameMainLobby/LeftAnchor/panel_menu_0/button_mapEditor onClickMenus"); }

	// the titles the list shows, in its order
	string[] Titles()
	{
		return Host.Find(Maps + "LeftAnchor/scrollView").transform.Cast<Transform>()
			.Select(t => t.GetComponents<PlayMapListItem>().FirstOrDefault()).Where(i => i != null && i.gameObject.activeSelf)
			.OrderBy(i => i.m_dataIndex).Select(i => i.transform.FindChild("label_title").GetComponent<UILabel>().text).ToArray();
	}

	[Fact]
	public void TabsListTheNewestTheRatedMineAndTheSearchedMaps()
	{
		ToQuietLobby();
		Server.Upload("Alpha", "someone-1234567", SmallMap()).recommend_count = 2;
		Server.Upload("beta", UserData.instance.UUID, SmallMap());
		Server.Upload("Gamma", "someone-7654321", SmallMap()).recommend_count = 1;

		OpenPlayerMaps();
		Assert.Equal(new[] { "Gamma", "beta", "Alpha" }, Titles());
		Assert.Equal("7654321", Text(List + "item_0_0/label_by"));
		Assert.False(Active(Maps + "panel_top/LeftAnchor/button_new"));

		Run("tap " + Maps + "panel_top/LeftAnchor/button_rating onClickMenus");
		Assert.Equal(new[] { "Alpha", "Gamma", "beta" }, Titles());
		Assert.False(Active(Maps + "panel_top/LeftAnchor/button_rating"));
		Run("tap " + Maps + "panel_top/LeftAnchor/button_random onClickMenus");
		Assert.Equal(new[] { "Alpha", "Gamma", "beta" }.OrderBy(t => t), Titles().OrderBy(t => t));
		Run("tap " + Maps + "panel_top/LeftAnchor/button_myMap onClickMenus");
		Assert.Equal(new[] { "beta" }, Titles());

		Run("tap " + Maps + "panel_top/RightAnchor/button_search onClickMenus");
		Assert.Equal(StringTable.SEARCH_MAP_INPUT_MESSAGE, Text("FrameModalInput/label_title"));
		Run("type FrameModalInput/input_text GAM", "tap FrameModalInput/button_confirm onClickConfirm");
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
		Assert.False(Active(Maps + "GridBottomAnchor/button_play"));

		Run("tap " + List + "item_0_0", "wait 0.5");
		Assert.Equal(SmallMap(), ToolData.instance.selectedGridMap.text);
		string[] preview = Host.Find(Maps + "gridMap").transform.Cast<Transform>()
			.Where(t => t.gameObject.activeSelf && t.GetComponents<GameToolObject>().Length > 0).Select(t => t.GetComponent<UISprite>().spriteName).ToArray();
		Assert.Equal(9, preview.Length);
		Assert.Contains("gameplay_object_2", preview);
		Assert.True(Active(Maps + "GridTopAnchor/button_report"));

		Run("tap " + Maps + "GridBottomAnchor/button_play onClickMenus");
		Assert.Equal(GAME_PLAY_TYPE.PLAYER_MAP_PLAY, MgrGamePlay.Instance.getGamePlayType());
		Run("touch right", "wait 2", "release");
		Assert.Equal(StringTable.RECOMMEND_MESSAGE, Text("FrameModalAlert/contents/label_message"));
		Assert.Equal(1, map.play_count);
		Run("tap FrameModalAlert/contents/button_o OnOK");
		Assert.Equal(1, map.recommend_count);
		Assert.True(Active("FrameMainPlayerMaps"));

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
		Run("tap " + List + "item_1_1", "wait 0.5", "tap " + Maps + "GridTopAnchor/button_report onClickMenus");
		Assert.Equal(StringTable.REPORT_MAP_MESSAGE, Text("FrameModalAlert/contents/label_message"));
		Run("tap FrameModalAlert/contents/button_x OnCancel");
		Assert.Equal(0, first.report_count);
		Assert.True(Active(Maps + "GridTopAnchor/button_report"));

		Run("tap " + Maps + "GridTopAnchor/button_report onClickMenus", "tap FrameModalAlert/contents/button_o OnOK");
		Assert.Equal(1, first.report_count);
		Assert.False(Active(Maps + "GridTopAnchor/button_report"));

		Run("tap " + List + "item_0_0", "wait 0.5");
		Assert.True(Active(Maps + "GridTopAnchor/button_report"));
		Run("tap " + List + "item_1_1", "wait 0.5");
		Assert.False(Active(Maps + "GridTopAnchor/button_report"));
	}

	[Fact]
	public void AnItemNearTheListEndScrollingInLoadsTheNextPage()
	{
		ToQuietLobby();
		for (int i = 1; i <= 25; i++) Server.Upload("map " + i, "someone-1234567", SmallMap());
		OpenPlayerMaps();
		Assert.Equal(MapServer.PageSize, Titles().Length);
		Assert.Equal("map 25", Titles()[0]);

		Run("drag " + Maps + "LeftAnchor/scrollView 0 200");
		Assert.Equal(10, ToolData.instance.listMapData.Count);
		Run("drag " + Maps + "LeftAnchor/scrollView 0 400");
		Assert.Equal(20, ToolData.instance.listMapData.Count);
		Assert.Equal("map 6", (Host.Find(Maps + "LeftAnchor/scrollView").GetComponent<PlayerMapScrollView>().m_dataList[19] as ResponseStageData).title);
		Assert.False(Active("RootGame/2DCamera/panel_loading"));
	}

	[Fact]
	public void ListPagesContinueTheirOrderUntilTheEnd()
	{
		for (int i = 1; i <= 25; i++) Server.Upload("map " + i, "someone-1234567", "1").recommend_count = i % 4;
		ToQuietLobby();
		ToolData tool = ToolData.instance;
		Action none = () => { };

		tool.isPageScrollView = true;
		tool.clearMapList();
		tool.sendLoadMapListByRating(1, none);
		for (int page = 2; page <= 4; page++) tool.sendLoadMapListByIndex(page, none);
		Run("wait 0.1");
		IEnumerable<int> rated = Server.Maps.OrderByDescending(m => m.recommend_count).ThenByDescending(m => m.id).Select(m => m.id);
		Assert.Equal(rated, tool.listMapData.Keys);
		Assert.Equal(4, tool.nextLoadMapPageIndex);

		// 검색 결과는 페이지를 넘기지 않는다
		tool.isPageScrollView = false;
		tool.clearMapList();
		tool.sendLoadMapListBySearch("map 1", 1, none);
		tool.sendLoadMapListByIndex(2, none);
		Run("wait 0.1");
		Assert.Equal(new[] { 19, 18, 17, 16, 15, 14, 13, 12, 11, 10 }, tool.listMapData.Keys);

		// 처음 들어올 때는 최신 맵부터
		tool.clearMapList();
		tool.sendLoadMapListByIndex(1, none);
		tool.sendLoadMapListByIndex(2, none);
		Run("wait 0.1");
		Assert.Equal(Enumerable.Range(6, 20).Reverse(), tool.listMapData.Keys);
	}

	[Fact]
	public void MapServerAnswersASearchAndAPage()
	{
		for (int i = 1; i <= 12; i++) Server.Upload("map " + i, "someone-1234567", "1");
		Assert.Equal(new[] { "map 12", "map 11", "map 10", "map 1" }, Titles(Ask("list", "title", "MAP 1", "page", "1")));
		Assert.Equal(new[] { "map 2", "map 1" }, Titles(Ask("list", "order", "new", "page", "2")));
		Assert.Empty(Titles(Ask("list", "order", "new", "page", "3")));
	}

	JsonElement Ask(string call, params string[] fields)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
		using (HttpClient client = new HttpClient())
			return JsonDocument.Parse(client.PostAsync(Servers.Url + "/map/" + call, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result).RootElement;
	}

	static string[] Titles(JsonElement list) { return list.GetProperty("maps").EnumerateArray().Select(m => m.GetProperty("title").GetString()).ToArray(); }
}
