/*
 * Checks three shared game rules: the string table falls back to a supported language, tables are
 * looked up and replaced by field value, and user data saved before Engine.Reset is read back by a
 * fresh UserData.
 */
using devpotLib;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
	[Fact]
	public void StringTableFallsBackToTheDefaultLanguage()
	{
		Set("GAME_LANGUAGE", "ja");
		StartToLobby();
		// "ja" has no strings of its own, so the language falls back to English.
		Assert.Equal("en", UserData.instance.mLanguage);
		Assert.Equal("Do you want to quit the game?", StringTable.EXIT_MESSAGE);

		string language = "KO";
		// The language is passed by ref and comes back lower-cased.
		StringTable.Initialize("var", ref language, "KR", MgrTable.ReadTextAsset("Tables/StringTable"));
		Assert.Equal("ko", language);
		Assert.Equal("게임을 종료하시겠습니까?", StringTable.EXIT_MESSAGE);
	}

	[Fact]
	public void TablesAreLookedUpByFieldValue()
	{
		StartToLobby();
		Assert.Equal(20, MgrTable.GetList<StageTableData>().Count);
		// File names run one above uid, so uid 3 gives stage_004; uid 20 is past the 20 stages and
		// gives null.
		Assert.Equal("stage_004", MgrTable.GetValue<StageTableData>("uid", "3").fileName);
		Assert.Equal(1, MgrTable.GetValue<StageTableData>("uid", "0").tutorial);
		Assert.Null(MgrTable.GetValue<StageTableData>("uid", "20"));

		MgrTable.AddTable<StageTableData>("[{\"uid\":0,\"fileName\":\"mine\",\"type\":\"USER\"}]");
		// AddTable replaces the stage list rather than appending to it.
		Assert.Single(MgrTable.GetList<StageTableData>());
		Assert.Equal(STAGE_TABLE_DATA_TYPE.USER, MgrTable.GetValue<StageTableData>("fileName", "mine").type);
	}

	[Fact]
	public void UserDataIsKeptAcrossARestart()
	{
		StartToLobby();
		UserData.instance.setCoin(1234);
		UserData.instance.setItemCount(2, 5);
		UserData.instance.setStageState(3, 2);
		UserData.instance.setLastClearStageIndex(3);
		UserData.instance.addWinCount();

		Engine.Reset();
		UserData kept = new UserData();
		kept.Initialize();
		Assert.Equal(1234, kept.getCoin());
		Assert.Equal(5, kept.getItemCount(2));
		Assert.Equal(2, kept.getStageState(3));
		// A stage never set reads -1, and the star total of 2 comes from stage 3 alone.
		Assert.Equal(-1, kept.getStageState(2));
		Assert.Equal(2, kept.getTotalStarCount());
		Assert.Equal(3, kept.getLastClearStageIndex());
		Assert.Equal(1, kept.getWinCount());
	}
}
