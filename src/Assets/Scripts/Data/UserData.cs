/*
 * A lazily created singleton that caches the player's progress, options and stats in fields backed
 * by PlayerPrefs. Initialize must run before the getters return saved values; until then they
 * return the field defaults. Each setter or add method updates its field, then writes its key and
 * calls PlayerPrefs.Save at once. The coin total and the attend time are stored as strings because
 * PlayerPrefs has no long type, and the report and recommend dictionaries are not stored at all.
 */
using UnityEngine;
using System.Collections.Generic;

// 유저 데이터: PlayerPrefs 에 보관 (값을 바꿀 때마다 저장)
public class UserData
{
	static UserData s_Instance = null;
	public static UserData instance
	{
		get
		{
			if(s_Instance == null)
				s_Instance = new UserData();

			return s_Instance;
		}
	}

	// MgrNative 가 기기에서 채운다.
	public string mLanguage = GameDebug.DEFAULT_LANGUAGE;
	public string mLocale = GameDebug.DEFAULT_LOCALE;
	public string UUID = string.Empty;
	public string CSUUID = string.Empty;

	// 신고 / 추천한 맵 id -> Time.time (이번 실행 동안만)
	public Dictionary<int, float> mReportMapPlayTime = new Dictionary<int, float>();
	public Dictionary<int, float> mRecommendMapPlayTime = new Dictionary<int, float>();

	long m_coin = 0;
	/// <summary>
	/// Three item slots, so the item methods take an index from 0 to 2; any other index throws
	/// IndexOutOfRangeException.
	/// </summary>
	int[] m_itemCount = new int[3];
	List<int> m_stageState = new List<int>();	// 스테이지별 별 개수, -1 은 클리어 안 함
	int m_lastClearStageIndex = -1;
	int m_currentStageIndex = 0;
	int m_attendDayIndex = -1;
	System.DateTime m_attendTime = System.DateTime.MinValue;
	bool m_soundOn = true;
	bool m_appReview = false;
	int m_winCount = 0;
	int m_loseCount = 0;
	int m_drawCount = 0;
	int m_makeMapCount = 0;
	int m_playUsermapCount = 0;

	//-------------------------------------------------------------------------------------------------------
	public void Initialize()
	{
		// long.Parse throws FormatException if the stored "coin" string is not a number.
		m_coin = long.Parse(PlayerPrefs.GetString("coin", "0"));
		for(int i = 0; i < m_itemCount.Length; i++)
			m_itemCount[i] = PlayerPrefs.GetInt("itemCount_" + i, 0);

		// The list is cleared first so that calling Initialize again does not append to the old
		// list.
		m_stageState.Clear();
		string stageState = PlayerPrefs.GetString("stageState", string.Empty);
		// Stored as a comma list: "3,-1,2" loads as [3, -1, 2]. This guard is needed because
		// splitting an empty string gives one empty item, which int.Parse would reject.
		if(stageState.Length > 0)
		{
			foreach(string star in stageState.Split(','))
				m_stageState.Add(int.Parse(star));
		}

		m_lastClearStageIndex = PlayerPrefs.GetInt("lastClearStageIndex", -1);
		m_currentStageIndex = PlayerPrefs.GetInt("currentStageIndex", 0);
		m_attendDayIndex = PlayerPrefs.GetInt("attendDayIndex", -1);
		// With no saved key, the default is DateTime.MinValue ticks (0), which loads back as
		// DateTime.MinValue.
		m_attendTime = new System.DateTime(long.Parse(PlayerPrefs.GetString("attendTime", System.DateTime.MinValue.Ticks.ToString())));
		// Sound is on by default when the key has never been saved.
		m_soundOn = PlayerPrefs.GetInt("soundOn", 1) == 1;
		m_appReview = PlayerPrefs.GetInt("appReview", 0) == 1;
		m_winCount = PlayerPrefs.GetInt("winCount", 0);
		m_loseCount = PlayerPrefs.GetInt("loseCount", 0);
		m_drawCount = PlayerPrefs.GetInt("drawCount", 0);
		m_makeMapCount = PlayerPrefs.GetInt("makeMapCount", 0);
		m_playUsermapCount = PlayerPrefs.GetInt("playUsermapCount", 0);
	}

	/// <summary>
	/// Each save writes straight to storage, so every change is kept even if the app is killed
	/// right afterwards.
	/// </summary>
	void saveInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	void saveString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	//-------------------------------------------------------------------------------------------------------
	// 코인
	public long getCoin()
	{
		return m_coin;
	}

	public void setCoin(long coin)
	{
		m_coin = coin;
		saveString("coin", coin.ToString());
	}

	// 아이템 (0: 블럭, 1: 방패, 2: 드랍)
	public int getItemCount(int index)
	{
		return m_itemCount[index];
	}

	public void setItemCount(int index, int count)
	{
		m_itemCount[index] = count;
		saveInt("itemCount_" + index, count);
	}

	//-------------------------------------------------------------------------------------------------------
	// 스테이지
	public int getStageState(int stageIndex)
	{
		// Stages past the end of the list read as -1, meaning not cleared. stageIndex must not be
		// negative, or the list indexer throws.
		if(stageIndex < m_stageState.Count)
			return m_stageState[stageIndex];

		return -1;
	}

	public void setStageState(int stageIndex, int starCount)
	{
		// Pads the gaps with -1. With 2 entries, setting stage 4 gives [a, b, -1, -1, star], and
		// the whole list is then saved again as one string.
		while(m_stageState.Count <= stageIndex)
			m_stageState.Add(-1);

		m_stageState[stageIndex] = starCount;
		saveString("stageState", string.Join(",", m_stageState));
	}

	public int getTotalStarCount()
	{
		int total = 0;
		foreach(int star in m_stageState)
		{
			// Only positive values are added, so -1 (not cleared) and 0 stars count for nothing.
			if(star > 0)
				total += star;
		}

		return total;
	}

	/// <summary>
	/// Returns the same value as getTotalStarCount.
	/// </summary>
	public int GetStageStarTotalCount()
	{
		return getTotalStarCount();
	}

	public int getLastClearStageIndex()
	{
		return m_lastClearStageIndex;
	}

	public void setLastClearStageIndex(int stageIndex)
	{
		m_lastClearStageIndex = stageIndex;
		saveInt("lastClearStageIndex", stageIndex);
	}

	public int getCurrentStageIndex()
	{
		return m_currentStageIndex;
	}

	public void setCurrentStageIndex(int stageIndex)
	{
		m_currentStageIndex = stageIndex;
		saveInt("currentStageIndex", stageIndex);
	}

	//-------------------------------------------------------------------------------------------------------
	// 출석
	public int getAttendDayIndex()
	{
		return m_attendDayIndex;
	}

	public void setAttendDayIndex(int dayIndex)
	{
		m_attendDayIndex = dayIndex;
		saveInt("attendDayIndex", dayIndex);
	}

	public System.DateTime getAttendTime()
	{
		return m_attendTime;
	}

	public void setAttendTime(System.DateTime time)
	{
		m_attendTime = time;
		// Saved as a Ticks string, which Initialize turns back into a DateTime.
		saveString("attendTime", time.Ticks.ToString());
	}

	//-------------------------------------------------------------------------------------------------------
	// 옵션
	public bool getSoundOn()
	{
		return m_soundOn;
	}

	public void setSoundOn(bool flag)
	{
		m_soundOn = flag;
		saveInt("soundOn", flag ? 1 : 0);
	}

	public bool hasAppReview()
	{
		return m_appReview;
	}

	public void doneAppReview()
	{
		m_appReview = true;
		saveInt("appReview", 1);
	}

	//-------------------------------------------------------------------------------------------------------
	// 멀티플레이 전적
	public int getWinCount()
	{
		return m_winCount;
	}

	public void addWinCount()
	{
		m_winCount++;
		saveInt("winCount", m_winCount);
	}

	public int getLoseCount()
	{
		return m_loseCount;
	}

	public void addLoseCount()
	{
		m_loseCount++;
		saveInt("loseCount", m_loseCount);
	}

	public void addDrawCount()
	{
		m_drawCount++;
		saveInt("drawCount", m_drawCount);
	}

	// 끝난 대전 수 (승 + 패 + 무)
	public int getMultiPlayCount()
	{
		// Counts wins, losses and draws together; for example, 4 + 3 + 1 gives 8 finished matches.
		return m_winCount + m_loseCount + m_drawCount;
	}

	//-------------------------------------------------------------------------------------------------------
	// 유저 맵
	public int getMakeMapCount()
	{
		return m_makeMapCount;
	}

	public void addMakeMapCount()
	{
		m_makeMapCount++;
		saveInt("makeMapCount", m_makeMapCount);
	}

	public int getPlayUsermapCount()
	{
		return m_playUsermapCount;
	}

	public void addPlayUsermapCount()
	{
		m_playUsermapCount++;
		saveInt("playUsermapCount", m_playUsermapCount);
	}
}
