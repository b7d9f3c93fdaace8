using UnityEngine;
using System;
using System.Collections.Generic;

// 맵 에디터와 유저 맵 데이터
public class ToolData
{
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

	// 유저 맵 목록 (id : 맵)
	public Dictionary<int, ResponseStageData> listMapData = new Dictionary<int, ResponseStageData>();
	public int nextLoadMapPageIndex = 1;
	public bool isMyMap;
	public bool isPageScrollView;
	public bool isScrollviewInit;

	// 미리보기
	public int selectedMapId;
	public GridMapData selectedGridMap;
	public List<GameObject> listPreviewMapObject = new List<GameObject>();

	public void Initialize()
	{
		// 윈도우에서는 개발용 에디터
		if( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer )
		{
			currentToolType = TOOL_TYPE.DEVELOPENT;
		}
		else
		{
			currentToolType = TOOL_TYPE.PLAYER;
		}
	}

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

	public void clearMapList()
	{
		listMapData.Clear();
		nextLoadMapPageIndex = 1;
		isScrollviewInit = false;
	}

	// 서버 요청: 아직 보내지 않는다
	public void sendUploadMap( string title, string userCode, string map, Action success )
	{
	}

	public void sendLoadMapListByIndex( int page, Action callback )
	{
	}

	public void sendLoadMapListByNew( int page, Action callback )
	{
	}

	public void sendLoadMapListByRandom( int page, Action callback )
	{
	}

	public void sendLoadMapListByRating( int page, Action callback )
	{
	}

	public void sendLoadMapListByMe( string userId, Action callback )
	{
	}

	public void sendLoadMapListBySearch( string title, int page, Action callback )
	{
	}

	public void sendLoadMapData( int id, Action<ResponseStageData> success )
	{
	}

	public void sendReportMap( int id, Action success )
	{
	}

	public void sendRecommendMap( int id, Action success )
	{
	}

	public void sendPlayMap( int id, Action success )
	{
	}
}
