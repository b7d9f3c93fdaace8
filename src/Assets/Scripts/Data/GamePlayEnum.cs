// 게임 상태
public enum GAME_PLAY_STATE
{
	/// <summary>
	/// Each value gets its own handling in FrameMainGamePlay.checkGamePlayState.
	/// </summary>
	NONE,
	READY,
	PLAY,
	PAUSE,
	RESUME,
	DEAD,
	CLEAR,
	SELECTED_ITEM,		// 아이템 선택 중
	ATTACHED_ITEM,		// 아이템 배치 중
	MULTI_LOADING_WAIT,
	MULTI_WIN,
	MULTI_LOSE,
	MULTI_DRAW,
}

// 게임 방식
public enum GAME_PLAY_TYPE
{
	NORMAL_PLAY,
	TUTORIAL_PLAY,
	TOOL_PLAY,			// 맵 에디터 테스트 플레이
	PLAYER_MAP_PLAY,	// 유저 맵 플레이
	MULTI_PLAY,
}

// 볼 상태
public enum GAME_PLAY_BALL_STATE
{
	None,
	LaunchReady,
	HorizontalLaunchFlighting,
	PickLaunchFlighting,
	ActionLeft,
	ActionRight,
	Sticky,
	DropItem,
	Clear,
	Dead,
}

// 볼 터치 상태
public enum GAME_PLAY_BALL_TOUCH_STATE
{
	None,
	Once,
	Ignore,
}

// 볼 액션 상태 (아이템으로 얻는 능력)
public enum GAME_PLAY_BALL_ACTION_STATE
{
	/// <summary>
	/// PowerFul is used up when the ball breaks a type 20 block from the side or bottom.
	/// </summary>
	None,
	DoubleJump_0,
	DoubleJump_1,
	Teleport,
	PowerFul,
}

// 블럭의 어느 면에 볼이 닿았는지
public enum BoundsSide
{
	/// <summary>
	/// Type 20 treats Center the same as Top, as a stomp.
	/// </summary>
	None,
	Top,
	Bottom,
	Left,
	Right,
	Center,
}

// 스테이지 맵 위치
public enum STAGE_TABLE_DATA_TYPE
{
	DEFAULT = 0,	// Resources/Tables/stage
	OFFICIAL = 1,
	USER = 2,		// stageData 폴더의 csv
}

// 맵 데이터의 블럭 타입 번호 (GamePlayObject_N 의 N)
public enum GAME_PLAY_OBJECT_TYPE
{
	/// <summary>
	/// The values are compared with the integers parsed from map cells (GridMapData), so
	/// renumbering them changes how existing maps load.
	/// </summary>
	StartPoint = 1,
	Flag = 2,
	NormalBlock = 3,
	AttackEnemyOrngeBlock = 10,				// 위에서 밟으면 죽는 블럭
	SwitchElectricShockBlock = 13,			// 스위치가 켜고 끄는 전기 블럭
	SwitchElectricShockRemoteBlock = 14,	// 전기 스위치 (GamePlayObject_14 가 같은 타입의 스위치 모양을 맞춘다)
	SwitchNormalBlock = 17,					// 스위치가 켜고 끄는 블럭
	SwitchNormalRemoteBlock = 18,			// 일반 스위치
	SwitchStarItem = 23,					// 스위치가 눌려 있을 때만 먹을 수 있는 별
	SwitchStarRemoteBlock = 24,				// 별 스위치
	PortalOutBlock = 26,					// 포탈(25) 의 출구
	Trampoline = 52,						// 볼을 위로 튕기는 트리거
	PressWall = 54,							// 볼을 아래로 누르는 트리거
	SaveBlock = 56,							// 세이브 포인트
	TerrainBlock201 = 201,					// 아이템으로 놓는 블럭
}
