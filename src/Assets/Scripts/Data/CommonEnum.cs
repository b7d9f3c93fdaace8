// 화면(Frame) 이름: Frame 클래스 이름에서 "Frame" 을 뺀 것 (Prefabs/Frame + 이름)
public enum FRAME_NAME
{
	MainLobby,
	MainGamePlay,
	MainGameTool,
	MainPlayerMaps,
	ModalAlert,
	ModalAttend,
	ModalCrossGame,
	ModalGameAlert,
	ModalGameClear,
	ModalGameExit,
	ModalGameMultiResult,
	ModalGamePause,
	ModalInput,
	ModalMoreGames,
	ModalReward,
	ModalShop,
}

public enum FRAME_TYPE
{
	Main,
	Sub,
	Modal,
}

public enum NOTIFICATION_TYPE
{
	UPDATE_USER_INFO,
	UPDATE_ITEM_INFO,
	UPDATE_MULTI_OTHER_PLAYER_INFO,
}

public enum AlertButtonType
{
	OK,
	OK_CANCEL,
	OK_CANCEL_COIN,
	OK_REWARD,
	CANCEL_BUTTON,
	NO_BUTTON,
}

public enum TOOL_TYPE
{
	DEVELOPENT,
	PLAYER,
}

// AndroidGameService.getAchievementID 의 인덱스 (0~10 은 FrameMainGamePlay 가 숫자로 사용)
public enum ACHIEVEMENT
{
	MAKER = 11,			// 맵 1개 업로드
	CREATIVE_MAN = 12,	// 맵 50개 업로드
}

public enum RoomState
{
	None,
	Connecting,
	Watting,
	Playing,
	SetupFailed,
	Aborted,
}

// 멀티플레이 패킷의 첫 바이트
public enum MessageType : byte
{
	Position = (byte)'p',
	Country = (byte)'c',
	End = (byte)'e',
	WinLose = (byte)'w',
	FirstStartPosition = (byte)'f',
	MapInfo = (byte)'m',
	LoadingComplete = (byte)'l',
	CheckMaster = (byte)'s',
}
