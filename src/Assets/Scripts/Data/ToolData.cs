/*
 * A lazily created singleton that holds the map editor state and the user-map list, and talks to
 * the map server. Palette entries are built once in the constructor. The grid and the placement
 * history are filled by the editor. Every server call goes through send, which starts the request
 * coroutine on ServerProcess. On success the parsed JSON reaches the caller's lambda, and list
 * replies are merged into listMapData by map id. On a network error no callback runs; instead a
 * loading overlay is hidden and an alert is shown.
 */
using UnityEngine;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;

// 맵 에디터와 유저 맵 데이터
public class ToolData
{
	/// <summary>
	/// Each endpoint is this prefix with the call name appended, such as "upload", "list", "load",
	/// "report", "recommend" or "play".
	/// </summary>
	const string MAP_SERVER_URL = "http://map.example/map/";

	private static ToolData s_Instance = null;
	public static ToolData instance
	{
		get
		{
			if( s_Instance == null )
				s_Instance = new ToolData();

			return s_Instance;
		}
	}

	public TOOL_TYPE currentToolType = TOOL_TYPE.PLAYER;

	// 에디터: 블럭 타입별 팔레트 정보
	public Dictionary<int, ToolGridObjectInfo> gridObjectInfoList = new Dictionary<int, ToolGridObjectInfo>();
	// 에디터: [x][y] 에 놓인 블럭
	public Dictionary<int, Dictionary<int, GameToolObject>> objectGrid = new Dictionary<int, Dictionary<int, GameToolObject>>();
	// 에디터: 놓은 순서
	public List<GameToolObject> objectHistory = new List<GameToolObject>();
	// 테스트 플레이에서 클리어하면 업로드할 수 있다
	public bool canUploadMap;

	// 유저 맵 목록 (id : 맵), 받은 순서대로
	public Dictionary<int, ResponseStageData> listMapData = new Dictionary<int, ResponseStageData>();
	/// <summary>
	/// The page a caller should ask for next. clearMapList resets it to 1, and sendLoadMapList
	/// moves it forward only when a page comes back non-empty.
	/// </summary>
	public int nextLoadMapPageIndex = 1;
	public bool isMyMap;
	public bool isPageScrollView = true;
	public bool isScrollviewInit;

	// 미리보기
	public int selectedMapId;
	public GridMapData selectedGridMap;
	public List<GameObject> listPreviewMapObject = new List<GameObject>();

	// 지금 목록의 정렬과 검색어: 다음 페이지도 같은 목록에서 받는다
	string m_listOrder = "new";
	/// <summary>
	/// Set by sendLoadMapList before its request is sent, so sendLoadMapListByIndex can continue
	/// the same order and search for pages 2 and up.
	/// </summary>
	string m_listTitle = string.Empty;

	ToolData()
	{
		// 팔레트의 블럭: 맵에 놓는 블럭 1~56 과 협동전 블럭 101~104. 시작 지점과 깃발은 하나씩만 놓는다
		for( int type = 1; type <= 104; type++ )
		{
			// Types 57 through 100 are skipped, so the palette has 56 + 4 = 60 entries, keyed by
			// block type.
			if( type > 56 && type < 101 )
				continue;

			// StartPoint and Flag get a max count of 1 and every other type gets 0. The sprite
			// name is built from the type, so 12 gives "gameplay_object_12".
			int maxCount = ( type == (int)GAME_PLAY_OBJECT_TYPE.StartPoint || type == (int)GAME_PLAY_OBJECT_TYPE.Flag ) ? 1 : 0;
			gridObjectInfoList.Add( type, new ToolGridObjectInfo(type, 0, maxCount, "gameplay_object_" + type) );
		}
	}

	// 실행을 시작할 때의 상태: 윈도우에서는 개발용 에디터
	public void Initialize()
	{
		canUploadMap = false;
		isMyMap = false;
		listPreviewMapObject.Clear();

		// A Windows editor or a Windows player gets the development tool type; every other
		// platform gets the player tool.
		if( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer )
		{
			currentToolType = TOOL_TYPE.DEVELOPENT;
		}
		else
		{
			currentToolType = TOOL_TYPE.PLAYER;
		}
	}

	/// <summary>
	/// Scans every cell of every column and skips empty (null) cells, so the cost grows with the
	/// number of cells in objectGrid, not with the number of matches.
	/// </summary>
	public int getObjectCount( int type )
	{
		int count = 0;
		foreach( KeyValuePair<int, Dictionary<int, GameToolObject>> column in objectGrid )
		{
			foreach( KeyValuePair<int, GameToolObject> cell in column.Value )
			{
				if( cell.Value != null && cell.Value.type == type )
					count++;
			}
		}

		return count;
	}

	/// <summary>
	/// After this, the next paged load starts again from page 1 and the scroll view is marked for
	/// setup again.
	/// </summary>
	public void clearMapList()
	{
		listMapData.Clear();
		nextLoadMapPageIndex = 1;
		isScrollviewInit = false;
	}

	//-------------------------------------------------------------------------------------------------------
	// 맵 서버

	public void sendUploadMap( string title, string userCode, string map, Action success )
	{
		WWWForm form = new WWWForm();
		form.AddField("title", title);
		form.AddField("user_id", userCode);
		form.AddField("csv", map);
		// The caller's success gets no response data. It runs only when the request succeeds.
		send("upload", form, (response) => success());
	}

	// 첫 페이지는 최신 맵, 다음 페이지는 지금 목록을 이어서 (페이지로 넘기지 않는 목록은 더 받지 않는다)
	public void sendLoadMapListByIndex( int page, Action callback )
	{
		// Page 1 or lower always restarts the newest-first list with no search title and turns
		// paging back on. Later pages repeat the last stored order and title; for example, a
		// search on page 1 continues as a search on page 2. When isPageScrollView is false, the
		// callback runs at once and nothing is sent.
		if( page <= 1 )
		{
			isPageScrollView = true;
			sendLoadMapListByNew( page, callback );
		}
		else if( isPageScrollView )
		{
			sendLoadMapList( m_listOrder, m_listTitle, page, callback );
		}
		else
		{
			callback();
		}
	}

	public void sendLoadMapListByNew( int page, Action callback )
	{
		sendLoadMapList( "new", string.Empty, page, callback );
	}

	public void sendLoadMapListByRandom( int page, Action callback )
	{
		sendLoadMapList( "random", string.Empty, page, callback );
	}

	public void sendLoadMapListByRating( int page, Action callback )
	{
		sendLoadMapList( "rating", string.Empty, page, callback );
	}

	public void sendLoadMapListBySearch( string title, int page, Action callback )
	{
		sendLoadMapList( "new", title, page, callback );
	}

	// 내 맵은 한 번에 모두
	public void sendLoadMapListByMe( string userId, Action callback )
	{
		WWWForm form = new WWWForm();
		form.AddField("user_id", userId);
		send("list", form, (response) => {
			addMapList(response["maps"]);
			callback();
		});
	}

	void sendLoadMapList( string order, string title, int page, Action callback )
	{
		// These are stored before the request, so they take effect even if the request then fails.
		m_listOrder = order;
		m_listTitle = title;

		WWWForm form = new WWWForm();
		form.AddField("order", order);
		form.AddField("title", title);
		form.AddField("page", page);
		send("list", form, (response) => {
			// An empty page leaves the index where it was, so the next load asks for the same page
			// again. A page 3 reply with 10 maps moves it to 4.
			if( addMapList(response["maps"]) > 0 )
				nextLoadMapPageIndex = page + 1;
			callback();
		});
	}

	int addMapList( JSONNode maps )
	{
		for( int i = 0; i < maps.Count; i++ )
		{
			ResponseStageData data = toStageData(maps[i]);
			// The indexer overwrites by id, so a map that appears on two pages is kept once,
			// holding the later data.
			listMapData[data.id] = data;
		}

		// The return value counts every node received, including ids that were already in the
		// list.
		return maps.Count;
	}

	// 맵 하나 (csv 포함): 목록에 있으면 그 맵에 csv 를 채운다
	public void sendLoadMapData( int id, Action<ResponseStageData> success )
	{
		WWWForm form = new WWWForm();
		form.AddField("id", id);
		send("load", form, (response) => {
			ResponseStageData data = toStageData(response);
			// When the map is already listed, only its csv is updated and the listed object is
			// returned. The play and recommend counts in this reply are dropped, and callers share
			// that one object.
			if( listMapData.ContainsKey(id) )
			{
				listMapData[id].csv = data.csv;
				data = listMapData[id];
			}
			success(data);
		});
	}

	public void sendReportMap( int id, Action success )
	{
		sendMapCount( "report", id, success );
	}

	public void sendRecommendMap( int id, Action success )
	{
		sendMapCount( "recommend", id, success );
	}

	public void sendPlayMap( int id, Action success )
	{
		sendMapCount( "play", id, success );
	}

	void sendMapCount( string call, int id, Action success )
	{
		WWWForm form = new WWWForm();
		form.AddField("id", id);
		// success may be null for these counter calls.
		send(call, form, (response) => {
			if( success != null )
				success();
		});
	}

	static ResponseStageData toStageData( JSONNode node )
	{
		ResponseStageData data = new ResponseStageData();
		data.id = node["id"].AsInt;
		data.title = node["title"];
		data.user_id = node["user_id"];
		data.play_count = node["play_count"].AsInt;
		data.recommend_count = node["recommend_count"].AsInt;
		data.csv = node["csv"];
		return data;
	}

	void send( string call, WWWForm form, Action<JSONNode> success )
	{
		// The coroutine runs on the ServerProcess object because ToolData is not a MonoBehaviour
		// and cannot start coroutines itself.
		ServerProcess.instance.StartCoroutine(request(MAP_SERVER_URL + call, form, success));
	}

	IEnumerator request( string url, WWWForm form, Action<JSONNode> success )
	{
		WWW www = new WWW(url, form);

		yield return www;

		// On error the success action never runs, so a caller waiting on its callback gets no call
		// at all; the user sees the alert instead.
		if( www.error != null )
		{
			Debug.LogError(www.url + " - " + www.error);
			RootData.instance.m_root.ShowLoading(false);
			RootData.instance.m_root.ShowAlert(StringTable.UNABLE_CONNECT_SERVER_MESSAGE, AlertButtonType.OK);
		}
		else
		{
			success(JSON.Parse(www.text));
		}
	}
}
