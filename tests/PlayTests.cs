/*
 * Plays single-player stages end to end through the host: the tutorial, clears with rewards and
 * progress, death with a paid continue or a trip to the shop, the pause menu, the in-play items
 * and stage skip, and one stage built from a CSV in the data folder. Each test opens a stage from
 * the lobby tile after closing the start modals. Most then hold a direction and use Until to step
 * frames until a frame or ball state appears. Results are read from MgrGamePlay, UserData and the
 * labels on screen.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	const string Items = "FrameMainGamePlay/panel_top/RightAnchor/";
	MgrGamePlay Play { get { return MgrGamePlay.Instance; } }

	bool Shown<T>() where T : FrameBase { T f = Frame<T>(); return f != null && f.IsActive(); }
	string Text(string path) { return Host.Find(path).GetComponent<UILabel>().text; }
	/// <summary>
	/// The ball's local position is turned into a grid cell, so it can be compared with beginX and
	/// beginY or a save point.
	/// </summary>
	Vector2 BallCell() { return Play.getCoordinate(Play.ballObject.transform.localPosition); }
	// the screen point over a cell of a map as wide as the screen
	static string Cell(int x, int y) { return (x * 48 + 40) + " " + (696 - 48 * y); }

	void StartStage(int stage)
	{
		StartToLobby();
		CloseStartModals();
		// Marking the stage before it as cleared unlocks the tile, so a test can start at any
		// stage.
		UserData.instance.setLastClearStageIndex(stage - 1);
		Run("tap " + Tile(stage));
	}

	[Fact]
	public void TutorialStagePlaysFromItsTileToTheFlag()
	{
		StartStage(0);
		Assert.Equal(GAME_PLAY_STATE.PLAY, Play.getGamePlayState());
		Assert.Equal(GAME_PLAY_TYPE.TUTORIAL_PLAY, Play.getGamePlayType());
		Assert.Single(Host.Find("FrameMainGamePlay/panel_tutorial").GetComponents<TutorialStage1>());
		// Stage 0 is played as a tutorial, with the first tutorial script attached to the tutorial
		// panel.
		Assert.True(Play.isPlayingTutorial);

		Run("touch right");
		Assert.True(Until(Shown<FrameModalGameClear>, 15));
		Assert.False(Play.isPlayingTutorial);
		// Once cleared, the tutorial flag is off, and this run earns all three stars.
		Assert.Equal(3, Play.gainStarCount);
	}

	[Fact]
	public void ClearPaysNewStarsSavesProgressAndOffersRetryNextAndMenu()
	{
		StartStage(1);
		long coins = UserData.instance.getCoin();
		Run("touch right");
		Assert.True(Until(Shown<FrameModalGameClear>, 15));
		Run("release", "wait 1");
		// A first clear pays 10 coins, shows them on the clear screen, and records stage 1 as the
		// last cleared.
		Assert.Equal("10", Text("FrameModalGameClear/panel_result/label_reward"));
		Assert.Equal(coins + 10, UserData.instance.getCoin());
		Assert.Equal(3, UserData.instance.getStageState(1));
		Assert.Equal(1, UserData.instance.getLastClearStageIndex());

		// the back key goes to the menu; the next clear screen takes its first tap
		Run("key Escape", "wait 0.5");
		Assert.True(Shown<FrameMainLobby>());
		Assert.Equal("stage_clear0", Host.Find(Tile(1) + "/sprite_background").GetComponent<UISprite>().spriteName);
		// After clearing stage 1, its tile shows as cleared, stage 2 opens, and stage 3 stays
		// locked.
		Assert.Equal("stage_unlock", Host.Find(Tile(2) + "/sprite_background").GetComponent<UISprite>().spriteName);
		Assert.Equal("stage_lock", Host.Find(Tile(3) + "/sprite_background").GetComponent<UISprite>().spriteName);
		Run("tap " + Tile(1), "touch right");
		Assert.True(Until(Shown<FrameModalGameClear>, 15));

		Run("release", "wait 1", "tap FrameModalGameClear/button_retry onClickButton", "wait 0.5");
		Assert.Equal(GAME_PLAY_STATE.PLAY, Play.getGamePlayState());
		// Retry puts the ball back on the map's start cell.
		Assert.Equal(new Vector2(Play.currentGridMapData.beginX, Play.currentGridMapData.beginY), BallCell());
		Run("touch right");
		Assert.True(Until(Shown<FrameModalGameClear>, 15));
		// Clearing stage 1 again pays nothing, because no new stars are earned.
		Assert.Equal(coins + 10, UserData.instance.getCoin());

		Run("release", "wait 1", "tap FrameModalGameClear/button_next onClickButton", "wait 0.5");
		// Next opens the following stage, index 2, in PLAY.
		Assert.Equal(2, UserData.instance.getCurrentStageIndex());
		Assert.Equal(GAME_PLAY_STATE.PLAY, Play.getGamePlayState());
	}

	[Fact]
	public void DeathContinuesFromTheSavePointForCoinsOrSendsToTheShop()
	{
		StartStage(2);
		UserData.instance.setCoin(150);
		Run("touch right");
		// onSavePoint stays negative until a save point is touched, so this waits for the first
		// one.
		Assert.True(Until(() => Play.onSavePoint.x >= 0, 15));
		Vector2 save = Play.onSavePoint;

		Run("release", "touch left");
		Assert.True(Until(Shown<FrameModalAlert>, 20));
		Assert.Equal(StringTable.GAME_CONTINUE_MESSAGE, Text("FrameModalAlert/contents/label_message"));
		Run("release", "tap FrameModalAlert/contents/button_o OnOK");
		// With 150 coins, the continue costs 100 and resumes at the save point's column.
		Assert.Equal(50, UserData.instance.getCoin());
		Assert.Equal(GAME_PLAY_STATE.PLAY, Play.getGamePlayState());
		Assert.Equal(save.x, BallCell().x);

		Run("touch left");
		Assert.True(Until(Shown<FrameModalAlert>, 20));
		Run("release", "tap FrameModalAlert/contents/button_o OnOK");
		// With only 50 coins left, confirming the continue opens the shop instead.
		Assert.True(Shown<FrameModalShop>());
		Run("tap FrameModalShop onClickClose");
		Assert.True(Shown<FrameModalAlert>());
		Run("tap FrameModalAlert/contents/button_x OnCancel", "wait 0.2");
		// Closing the shop brings the alert back. Cancelling restarts from the start cell without
		// spending coins.
		Assert.Equal(50, UserData.instance.getCoin());
		Assert.Equal(Play.currentGridMapData.beginX, BallCell().x);
	}

	[Fact]
	public void PauseMenuContinuesRetriesSwitchesSoundAndLeaves()
	{
		StartStage(0);
		Run("touch right", "wait 1", "release", "key Escape");
		Assert.True(Shown<FrameModalGamePause>());
		Vector3 paused = Play.ballObject.transform.localPosition;
		Run("wait 1");
		// While paused, the ball does not move during a second of frames.
		Assert.Equal(paused, Play.ballObject.transform.localPosition);

		Run("tap FrameModalGamePause/button_continue onClickButton");
		Assert.Equal(GAME_PLAY_STATE.PLAY, Play.getGamePlayState());
		Run("key Escape", "tap FrameModalGamePause/button_sound_on onClickButton");
		Assert.False(RootData.instance.m_onSound);
		Run("tap FrameModalGamePause/button_retry onClickButton");
		Assert.Equal(GAME_PLAY_STATE.PLAY, Play.getGamePlayState());
		// Retry from the pause menu also returns the ball to the start column.
		Assert.Equal(Play.currentGridMapData.beginX, BallCell().x);

		Run("key Escape", "tap FrameModalGamePause/button_menu onClickButton", "wait 0.5");
		Assert.True(Shown<FrameMainLobby>());
	}

	[Fact]
	public void ItemsPlaceABlockShieldAMineAndDropTheShopRefillsThemAndCoinsSkipTheStage()
	{
		StartStage(7);
		for (int i = 0; i < 3; i++) UserData.instance.setItemCount(i, 1);
		UserData.instance.setCoin(1500);

		// The block item waits in ATTACHED_ITEM at the touched cell, (5, 10) at 280, 216, until
		// the selection is confirmed.
		Run("tap " + Items + "button_item_0 onClickItem", "touch " + Cell(5, 10), "release");
		Assert.Equal(GAME_PLAY_STATE.ATTACHED_ITEM, Play.getGamePlayState());
		Run("tap FrameMainGamePlay/panel_selection/RightAnchor/button_selection_ok onClickItem");
		// The confirmed block is stored as object type 201, and one item is used up.
		Assert.Equal(201, Play.getObject(5, 10).type);
		Assert.Equal(0, UserData.instance.getItemCount(0));

		Run("tap " + Items + "button_item_1 onClickItem", "touch " + Cell(9, 12), "release",
			"tap FrameMainGamePlay/panel_selection/RightAnchor/button_selection_ok onClickItem");
		// The shield item is placed the same way on the block at (9, 12), whose object is a shield
		// block.
		Assert.True(((GamePlayShieldBlock)Play.getObject(9, 12)).hasShield);
		Assert.Equal(0, UserData.instance.getItemCount(1));

		Run("tap " + Items + "button_item_2 onClickItem");
		// The drop item needs no target. It changes the ball state at once and uses the last one.
		Assert.Equal(GAME_PLAY_BALL_STATE.DropItem, Play.getBallState());
		Assert.Equal("0", Text(Items + "button_item_2/label"));

		Run("tap " + Items + "button_item_0 onClickItem");
		// Using an item with a count of 0 opens the shop instead.
		Assert.True(Shown<FrameModalShop>());
		Run("tap FrameModalShop/contents/panel_item/item_0 onClickItemProduct");
		Assert.Equal(SHOP_PRODUCT.PRODUCT_AMOUNT_ITEM[0].ToString(), Text(Items + "button_item_0/label"));
		Run("tap FrameModalShop onClickClose", "tap " + Items + "panel_stageskip/button_skip onClickItem", "tap FrameModalAlert/contents/button_o OnOK");
		// Buying product 0 and then the stage skip leaves 1500 minus the product price minus 1000,
		// and moves on to stage 8.
		Assert.Equal(1500 - SHOP_PRODUCT.PRODUCT_PRICE_ITEM[0] - 1000, UserData.instance.getCoin());
		Assert.Equal(8, UserData.instance.getCurrentStageIndex());
	}

	[Fact]
	public void ALaunchedBallHittingABlueLineTurnsBackSlowly()
	{
		// a developer's stage: the launcher at (4, 13) shoots the ball right into the blue line rising from (8, 14) to the block at (8, 10)
		UseWindows("WindowsPlayer");
		File.WriteAllText(Path.Combine(DataDir, "stageData/StageTableData.txt"), "[{\"uid\":0,\"fileName\":\"line\",\"type\":2,\"tutorial\":0}]");
		string[][] cells = Enumerable.Range(0, 15).Select(y => Enumerable.Repeat("0", 26).ToArray()).ToArray();
		// Rows 13 and 14 get a five-block ledge. Cell (4, 13) is then replaced by the launcher.
		for (int x = 0; x < 5; x++) cells[13][x] = cells[14][x] = "3";
		cells[12][2] = "1";
		cells[13][4] = "9";
		cells[14][8] = "27";
		cells[10][8] = "3";
		cells[12][20] = "2";
		// No trailing line break is written here. The 15 by 26 cells are still read as a full map.
		File.WriteAllText(Path.Combine(DataDir, "stageData/line.csv"), string.Join("\r\n", cells.Select(r => string.Join(",", r))));

		StartToLobby();
		CloseStartModals();
		// The ball starts at (2, 12), and holding RightArrow rolls it onto the launcher.
		Run("tap " + Tile(0), "wait 1", "keydown RightArrow");
		Assert.True(Until(() => Play.getBallState() == GAME_PLAY_BALL_STATE.HorizontalLaunchFlighting, 5));
		// Wait for the launch flight to start and then to end, which happens on reaching the line.
		Assert.True(Until(() => Play.getBallState() != GAME_PLAY_BALL_STATE.HorizontalLaunchFlighting, 5));
		// After the blue line, the horizontal velocity is -0.3, pointing back left and slower than
		// the launch.
		Assert.Equal(-0.3f, BounceBallNew.currentVeclocity.x);
	}
}
