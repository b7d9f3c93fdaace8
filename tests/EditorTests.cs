/*
 * Drives the map editor through taps and touches on the game host and checks the results in
 * ToolData's object grid, in the grid's CSV text and on the local map server. Tests first reach a
 * lobby with its start modals closed, then open either the player editor or, on the Windows editor
 * platform, the developer editor. Painting is done by choosing a palette entry and then touching a
 * cell. Map() serialises the grid, and that text is compared before and after test plays, uploads,
 * saves, loads and resets. A separate test parses hand-built CSV into GridMapData and feeds it
 * back into the editor.
 */
using System.IO;
using System.Linq;
using Servers;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
	/// <summary>
	/// Every editor control path below starts from this top panel. The two palettes are sibling
	/// button groups, and exactly one of them is active for each kind of editor.
	/// </summary>
	const string Tool = "FrameMainGameTool/panel_top/";
	const string PlayerPalette = Tool + "LeftAnchor/objects/ToolButtonGroup_0";
	const string DeveloperPalette = Tool + "LeftAnchor/objects/ToolButtonGroup_1";

	/// <summary>
	/// A missing object counts as inactive, so the tests can assert that a button is absent without
	/// Find throwing first.
	/// </summary>
	bool Active(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }
	string Text(string path) { return Host.Find(path).GetComponent<UILabel>().text; }
	/// <summary>
	/// Counts come from the editor's own bookkeeping in ToolData, not from the grid, so these
	/// checks also cover that the count stays in step on overwrite and erase.
	/// </summary>
	static int Count(GAME_PLAY_OBJECT_TYPE type) { return ToolData.instance.getObjectCount((int)type); }
	/// <summary>
	/// This is the same CSV form that save, upload and load use, so comparing two strings compares
	/// whole maps.
	/// </summary>
	static string Map() { return MgrGamePlay.Instance.convertGridTextData(ToolData.instance.objectGrid); }

	// a finger on the editor's cell (x, y), then lifted
	void Paint(int x, int y) { Run("touch " + (40 + 48 * x) + " " + (696 - 48 * y), "release"); }

	// open the palette and pick the block of that type (0: the eraser)
	void Choose(string palette, int type) { Run("tap " + palette + " onPressItem", "tap " + palette + "/panel/button_obj_" + type + " onPressListItem"); }

	/// <summary>
	/// After StartToLobby, Escape dismisses the first modal and the attendance modal is confirmed.
	/// This leaves the lobby free for menu taps.
	/// </summary>
	void ToQuietLobby()
	{
		StartToLobby();
		Run("key Escape", "tap FrameModalAttend/button_ok onClickOk");
	}

	// a player's editor: the lobby's map button opens the player maps, whose editor button opens the editor
	void OpenPlayerEditor()
	{
		ToQuietLobby();
		// Without platform variables the game runs the player flavour, so the lobby's map button
		// leads to the player map list rather than straight into the editor.
		Run("tap FrameMainLobby/LeftAnchor/panel_menu_0/button_mapEditor onClickMenus", "tap FrameMainPlayerMaps/panel_top/RightAnchor/button_mapEditor onClickMenus");
	}

	// a floor on row 13 from x 0 to 6, the start at (1, 12) and the flag at (4, 12)
	void PaintSmallMap(string palette)
	{
		// No palette entry is chosen yet, so these seven cells use the editor's initial block. The
		// first test counts them as NormalBlocks. For example, cell (0, 13) is touched at 40, 72.
		for (int x = 0; x <= 6; x++) Paint(x, 13);
		Choose(palette, 1);
		Paint(1, 12);
		Choose(palette, 2);
		Paint(4, 12);
	}

	// the test play: the ball is steered right onto the flag
	void ClearTestPlay()
	{
		// The play button is only accepted with both a start and a flag on the map. The next
		// assert checks that the game entered tool play rather than a normal stage.
		Run("tap " + Tool + "RightAnchor/button_play onClickGamePlay");
		Assert.Equal(GAME_PLAY_TYPE.TOOL_PLAY, MgrGamePlay.Instance.getGamePlayType());
		// The floor runs from x 1 to the flag at x 4, so holding right for two seconds is enough
		// to reach the flag.
		Run("touch right", "wait 2", "release");
	}

	[Fact]
	public void PlayerPaintsErasesAndTestPlaysTheMapBackToTheEditor()
	{
		OpenPlayerEditor();
		// The player editor shows only the player palette. Save and upload stay hidden until a
		// test play has been cleared.
		Assert.True(Active(PlayerPalette));
		Assert.False(Active(DeveloperPalette));
		Assert.False(Active(Tool + "button_save"));
		Assert.False(Active(Tool + "RightAnchor/button_upload"));

		PaintSmallMap(PlayerPalette);
		Choose(PlayerPalette, 3);
		// Type 3 is painted at (6, 11), touched at 328, 168, and then erased with the eraser. This
		// leaves the seven floor blocks as the only NormalBlocks.
		Paint(6, 11);
		Choose(PlayerPalette, 0);
		Paint(6, 11);
		Assert.Equal(7, Count(GAME_PLAY_OBJECT_TYPE.NormalBlock));
		string map = Map();

		// A cleared test play returns to the editor with the upload alert. The map text must be
		// unchanged, so the test play must not alter the grid.
		ClearTestPlay();
		Assert.True(Active("FrameMainGameTool"));
		Assert.Equal(StringTable.TOOL_CAN_UPLOAD_MAP_MESSAGE, Text("FrameModalAlert/contents/label_message"));
		Assert.True(Active(Tool + "RightAnchor/button_upload"));
		Assert.False(Active(Tool + "RightAnchor/button_play"));
		Assert.Equal(map, Map());

		// 다시 그리면 업로드하기 전에 다시 테스트해야 한다
		Run("tap FrameModalAlert/contents/button_ok OnOK");
		// Painting after a successful test play clears canUploadMap and brings back the play
		// button.
		Paint(6, 11);
		Assert.False(ToolData.instance.canUploadMap);
		Assert.True(Active(Tool + "RightAnchor/button_play"));
	}

	[Fact]
	public void UploadAsksForATitleThenCountsTheMapAndShowsTheNewMaps()
	{
		OpenPlayerEditor();
		PaintSmallMap(PlayerPalette);
		ClearTestPlay();
		string map = Map();
		// The upload button only works after the cleared test play, and it asks for a title before
		// anything is sent.
		Run("tap FrameModalAlert/contents/button_ok OnOK", "tap " + Tool + "RightAnchor/button_upload onClickUpload");
		Assert.Equal(StringTable.TOOL_SAVE_MAP_INPUT_MESSAGE, Text("FrameModalInput/label_title"));

		MapServer server = Servers.Part<MapServer>();
		Run("tap FrameModalInput/button_confirm onClickConfirm");
		// Confirming with an empty title keeps the input open, and nothing reaches the server.
		Assert.True(Active("FrameModalInput"));
		Assert.Empty(server.Maps);

		// 영문과 숫자만, 30 자까지
		Run("type FrameModalInput/input_text my first map with 3 hops over the long gap", "tap FrameModalInput/button_confirm onClickConfirm");
		Assert.False(Active("FrameModalInput"));
		MapServer.Map uploaded = Assert.Single(server.Maps);
		// With the spaces removed, "myfirstmapwith3hopsoverthelonggap" is cut to its first 30
		// characters, ending at "long".
		Assert.Equal("myfirstmapwith3hopsoverthelong", uploaded.title);
		// The upload carries the device UUID and the exact grid CSV that was test played.
		Assert.Equal(UserData.instance.UUID, uploaded.user_id);
		Assert.Equal(map, uploaded.csv);
		Assert.Equal(1, UserData.instance.getMakeMapCount());
		// A first uploaded map raises the MAKER achievement to 100.
		Assert.Contains("[social] achievement ACHIEVEMENT_ID_" + (int)ACHIEVEMENT.MAKER + " 100", Engine.Records);
		Assert.Equal(StringTable.MAP_UPLOAD_COMPLETED, Text("FrameModalAlert/contents/label_message"));

		Run("tap FrameModalAlert/contents/button_ok OnOK");
		Assert.True(Active("FrameMainPlayerMaps"));
		Assert.False(Active("FrameMainGameTool"));
		// After the completion alert, the editor closes and the player map list shows the new map
		// first.
		Assert.Equal("myfirstmapwith3hopsoverthelong", Text("FrameMainPlayerMaps/LeftAnchor/scrollView/item_0_0/label_title"));
	}

	[Fact]
	public void DeveloperEditorSavesResetsAndLoadsTheMapAsCsv()
	{
		// UseWindows also writes an English localization file, so the developer build starts in
		// English.
		UseWindows("WindowsEditor");
		ToQuietLobby();
		// On the Windows editor platform, the lobby's map button opens the developer editor
		// directly.
		Run("tap FrameMainLobby/LeftAnchor/panel_menu_0/button_mapEditor onClickMenus");
		Assert.True(Active(DeveloperPalette));
		Assert.False(Active(PlayerPalette));
		Assert.False(Active(Tool + "RightAnchor/button_upload"));

		PaintSmallMap(DeveloperPalette);
		// Entry 56 of the developer palette paints the SaveBlock counted below. The player palette
		// is not shown offering it.
		Choose(DeveloperPalette, 56);
		Paint(3, 1);
		Assert.Equal(1, Count(GAME_PLAY_OBJECT_TYPE.SaveBlock));
		string map = Map();

		Run("tap " + Tool + "button_save onClickSave");
		// The developer save writes to a fixed name under the data folder's stageData directory,
		// with the same text Map() produces.
		string file = Path.Combine(DataDir, "stageData", "new_map_data.csv");
		Assert.Equal(map, File.ReadAllText(file));
		// the loaded map takes the place of what is painted: a block where the start was
		Run("tap FrameModalAlert/contents/button_ok OnOK");
		// Erasing the start and painting a block over its cell changes the map, so the following
		// load must visibly restore it.
		Choose(DeveloperPalette, 0);
		Paint(1, 12);
		Choose(DeveloperPalette, 3);
		Paint(1, 12);
		Run("tap " + Tool + "button_load onClickLoad");
		Assert.Equal(map, Map());

		Run("tap " + Tool + "button_reset onClickReset");
		// Reset empties the grid dictionary entirely rather than filling it with empty cells.
		Assert.Empty(ToolData.instance.objectGrid);
		Run("tap " + Tool + "button_load onClickLoad");
		Assert.Equal(map, Map());
		// Three file records end with this name: one save and two loads.
		Assert.Equal(3, Engine.Records.Count(r => r.StartsWith("[file]") && r.EndsWith("new_map_data.csv")));

		// Exiting asks for confirmation, and confirming also clears the editor grid on the way
		// back to the lobby.
		Run("tap " + Tool + "RightAnchor/button_exit onClickExit", "tap FrameModalAlert/contents/button_o OnOK");
		Assert.True(Active("FrameMainLobby"));
		Assert.Empty(ToolData.instance.objectGrid);
	}

	[Fact]
	public void EditorKeepsOneStartAndOneFlagAndTheTestPlayNeedsBoth()
	{
		OpenPlayerEditor();
		Choose(PlayerPalette, 1);
		// A second start point moves the first one instead of adding another.
		Paint(1, 12);
		Paint(3, 12);
		Assert.Equal(1, Count(GAME_PLAY_OBJECT_TYPE.StartPoint));
		Assert.Equal(GAME_PLAY_OBJECT_TYPE.StartPoint, (GAME_PLAY_OBJECT_TYPE)ToolData.instance.objectGrid[3][12].type);
		// The grid is keyed by column and then row. Once the start leaves column 1, that column
		// has no entry at all.
		Assert.False(ToolData.instance.objectGrid.ContainsKey(1));

		Run("tap " + Tool + "RightAnchor/button_play onClickGamePlay");
		// With a start but no flag, the play button only shows this alert and does not open the
		// game play frame.
		Assert.Equal(StringTable.TOOL_NOT_SET_FLAG_MESSAGE, Text("FrameModalAlert/contents/label_message"));
		Assert.False(Active("FrameMainGamePlay"));

		Run("tap FrameModalAlert/contents/button_ok OnOK");
		Choose(PlayerPalette, 2);
		Paint(5, 12);
		// The flag follows the same rule, and painting a second one leaves a single flag.
		Paint(6, 12);
		Choose(PlayerPalette, 3);
		Paint(7, 12);
		Paint(8, 12);
		Assert.Equal(1, Count(GAME_PLAY_OBJECT_TYPE.Flag));
		// Normal blocks have no such limit, so two painted blocks count as two.
		Assert.Equal(2, Count(GAME_PLAY_OBJECT_TYPE.NormalBlock));
	}

	[Fact]
	public void PlayerPaintsOnlyOnTheScreenBelowItsTopTwoRows()
	{
		OpenPlayerEditor();
		// Rows 0 and 1 are refused for the player: cell (3, 1) is touched at 184, 648.
		Paint(3, 1);
		Paint(3, 0);
		// Column 25 is touched at x 1240. The point x 1270 lies 30 px further right, more than
		// half a 48-px step, so it hits no cell.
		Run("touch 1270 300", "release");
		Assert.Empty(ToolData.instance.objectGrid);
		Paint(3, 2);
		// Cell (25, 14), touched at 1240, 24, is the bottom-right corner, so it is still accepted.
		Paint(25, 14);
		Assert.Equal(2, Count(GAME_PLAY_OBJECT_TYPE.NormalBlock));
	}

	[Fact]
	public void GridTextDataRoundTripsThroughGridMapData()
	{
		// Sixteen rows of 31 zeros make a grid larger than the editor's default. Each row is 61
		// characters long.
		string[] rows = Enumerable.Repeat(string.Join(",", Enumerable.Repeat("0", 31)), 16).ToArray();
		// The first 7 characters cover cells 0 to 3. The replacement puts the start (1) at x 1 and
		// "7:1", a type 7 with sub-type 1, at x 3.
		rows[12] = "0,1,0,7:1" + rows[12].Substring(7);
		// The first 60 characters keep cells 0 to 29, so cell 30 of the last row becomes type 2.
		rows[15] = rows[15].Substring(0, 60) + "2";
		string text = string.Join("\r\n", rows);

		GridMapData data = new GridMapData(text);
		Assert.False(data.isParseError);
		Assert.Equal(31, data.cellCountX);
		Assert.Equal(16, data.cellCountY);
		Assert.Equal(1, data.beginX);
		Assert.Equal(12, data.beginY);
		Assert.Equal(7, data.typeArray[3, 12]);
		Assert.Equal(1, data.subTypeArray[3, 12]);
		Assert.Equal(2, data.typeArray[30, 15]);
		// A non-numeric cell sets isParseError instead of throwing.
		Assert.True(new GridMapData("0,x\r\n0,0").isParseError);

		OpenPlayerEditor();
		// Loading the parsed data into the editor and serialising it again must give back the same
		// text, including its 31 by 16 size.
		Frame<FrameMainGameTool>().setGridTextData(data);
		Assert.Equal(text, Map());
		Frame<FrameMainGameTool>().clearObjectGrid();
		string small = Map();
		// After clearing, the editor writes its default grid: 15 rows of 26 cells.
		Assert.Equal(15, small.Split("\r\n").Length);
		Assert.Equal(26, small.Split("\r\n")[14].Split(',').Length);
	}

	[Fact]
	public void WindowsEditorReadsLanguageConfigAndShopFromStageData()
	{
		UseWindows("WindowsEditor");
		// These three files under stageData override the language, the gameplay settings and the
		// shop table when the Windows editor starts.
		File.WriteAllText(Path.Combine(DataDir, "stageData/localization.txt"), "language=ko\nlocale=KR");
		File.WriteAllText(Path.Combine(DataDir, "stageData/config.txt"), "ballSpeedX=4.5\nscreenCellCountX=20");
		File.WriteAllText(Path.Combine(DataDir, "stageData/shopProduct.txt"), "item_count_0=5\nitem_price_0=120");
		// The shop arrays are static, so they are copied before the start reads shopProduct.txt
		// and restored in finally. This keeps the override from reaching later tests, which run
		// one at a time.
		int[] itemCount = (int[])SHOP_PRODUCT.PRODUCT_AMOUNT_ITEM.Clone(), itemPrice = (int[])SHOP_PRODUCT.PRODUCT_PRICE_ITEM.Clone();
		try
		{
			Host.Start();
			Run("wait 1.5");
			// This start uses Host.Start directly rather than StartToLobby, because the provision
			// panel with two check buttons must be accepted before the lobby appears.
			Assert.True(Active("RootEntry/panel_provision"));
			Run("tap RootEntry/panel_provision/button_check_0 onClickButton", "tap RootEntry/panel_provision/button_check_1 onClickButton", "wait 3");
			Assert.Equal("menu_title_ko", Host.Find("FrameMainLobby/LeftAnchor/sprite_title/sprite_title_lang").GetComponent<UISprite>().spriteName);
			Assert.Equal("KR", UserData.instance.mLocale);
			// Both values come from config.txt, so each written key is checked separately.
			Assert.Equal(4.5f, MgrGamePlay.Instance.ballSpeedX);
			Assert.Equal(20, MgrGamePlay.Instance.screenCellCountX);

			Run("key Escape", "tap FrameModalAttend/button_ok onClickOk", "tap FrameMainLobby/LeftAnchor/panel_userCoin onClickMenus",
				"tap FrameModalShop/contents/button_item onClickTap");
			Assert.Equal("5", Text("FrameModalShop/contents/panel_item/item_0/label_amount"));
			Assert.Equal("120", Text("FrameModalShop/contents/panel_item/item_0/label_price"));
		}
		finally
		{
			SHOP_PRODUCT.PRODUCT_AMOUNT_ITEM = itemCount;
			SHOP_PRODUCT.PRODUCT_PRICE_ITEM = itemPrice;
			// The Korean localization file leaves these language defaults set, so they are put
			// back to English and US.
			GameDebug.DEFAULT_LANGUAGE = "en";
			GameDebug.DEFAULT_LOCALE = "US";
		}
	}

	[Fact]
	public void WindowsPlayerWithoutStageDataPlaysTheBuiltInStages()
	{
		// Only the platform is set here, with no UseWindows, so no stageData folder exists and the
		// game must fall back to its built-in stage table.
		Set("GAME_PLATFORM", "WindowsPlayer");
		ToQuietLobby();
		Assert.Empty(Engine.Errors);
		Assert.Equal(20, devpotLib.MgrTable.GetList<StageTableData>().Count);
		// Tile(19) is group 1, item 4, which is the last of the twenty built-in stages.
		Assert.True(Active(Tile(19)));
	}

	[Fact]
	public void WindowsPlayerPlaysTheStagesListedInStageData()
	{
		UseWindows("WindowsPlayer");
		// A one-entry stage table in JSON points at my_stage.csv in the same folder, so the lobby
		// lists only this stage.
		File.WriteAllText(Path.Combine(DataDir, "stageData/StageTableData.txt"), "[{\"uid\":0,\"fileName\":\"my_stage\",\"type\":2,\"tutorial\":0}]");
		string[] rows = Enumerable.Repeat(string.Join(",", Enumerable.Repeat("0", 26)), 15).ToArray();
		// The first 15 characters cover cells 0 to 7. The start goes to x 2 and the flag to x 7,
		// which the asserts below read as beginX 2 and object [7_12]_2.
		rows[12] = "0,0,1,0,0,0,0,2" + rows[12].Substring(15);
		rows[13] = string.Join(",", Enumerable.Repeat("3", 26));
		rows[0] = "3" + rows[0].Substring(1);
		// The trailing line break must not add a sixteenth row or a parse error.
		File.WriteAllText(Path.Combine(DataDir, "stageData/my_stage.csv"), string.Join("\r\n", rows) + "\r\n");

		ToQuietLobby();
		Assert.Single(devpotLib.MgrTable.GetList<StageTableData>());
		Run("tap FrameMainLobby/scrollView_stage/grid/StageGroupListItem(Clone)[0]/StageListItem(Clone)[0]", "wait 1");
		Assert.Equal(2, MgrGamePlay.Instance.currentGridMapData.beginX);
		Assert.Equal(15, MgrGamePlay.Instance.currentGridMapData.cellCountY);
		Assert.False(MgrGamePlay.Instance.currentGridMapData.isParseError);
		Assert.Equal(3, MgrGamePlay.Instance.getObject(0, 0).type);
		Assert.True(Active("RootGame/GamePlayGridMap/gridMap/[7_12]_2"));
		Assert.True(Active("RootGame/GamePlayGridMap/gridMap/[25_13]_3"));
	}
}
