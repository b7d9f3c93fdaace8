/*
 * Keeps gameplay tuning values and the live game, ball and touch state in one MonoBehaviour that
 * other code reaches through Instance, and owns a per-type pool of block objects.
 * generateGamePlayPool maps block type ids to prefabs and per-type flags, and it must run before
 * pullGamePlayObject. pullGamePlayObject takes or lazily creates an object and records it in
 * objectActivities under the key x + y * cellCountX; putGamePlayObject deactivates an object and
 * returns it to its type's list. Coordinate helpers convert between centred screen positions,
 * top-left grid positions and cell indexes, and the lookup and collision methods scan
 * objectActivities. The remaining methods load stage text, write the editor grid as CSV, save
 * clear progress and stars, apply Windows-only overrides from text files, and track particle
 * effects so they can be destroyed together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using devpotLib;

public class MgrGamePlay : MonoBehaviour
{
	/// <summary>
	/// Besides the ball itself, this widens every cell's hit box in getCollisionObject by half its
	/// value on each side; with the defaults, a 48 unit cell and a 22 unit ball give a 70 by 70
	/// test square.
	/// </summary>
	public float	ballSize = 22.0f; // 공의 사이즈
	public float	ballMaxVelocityX = 0.5f; // 공의 최대 X 가속
	public float	ballGravity = 3.0f; // 공의 중력
	public float	jumpNormalSpeed = 1.09f; // 일반적인 점프율
	public float	jumpDoubleSpeed = 1.69f; // 더블점프율
	public float	jumpDestroySpeed = 1.9f; // 충돌 파괴시 점프율
	public float	stageSkipShowTime = 180.0f; // 스테이지 스킵 나타나는 시간
	public bool		stageSkipShowFlag = false; // 스테이지 스킵 표시 여부
	public float	stageSkipTimeCheckStartTime = 0.0f; // 스테이지 스킵 이벤트 시작 시간 (타이머체크용 플래그)
	public float	stageSkipTimeDuration = 60.0f; // 스테이지 스킵 이벤트 상황 유지 시간
	public float	horizontalLaunchPower = 1.3f; // 수평방향 점프률
	public float	pickLuanchPower = 1.2f; // 픽 위에서 점프율
	public float	pickLaunchDelayTime = 0.3f; // 픽에서 점프 발생 시간딜레이
	public float	stickyBlockDropSpeed = -30.0f; // 스티키블럭에서 드랍 속도
	public float	stickyBlockJumpSpeed = 1.13f; // 스티키블럭에서 점프 속도
	public float	doubleTapTime = 0.5f;	// 더블탭을 인식하는 시간 secound 단위
	public float	magnetPullTime = 0.5f;	// 마그넷이 공을 끌어당기는 지속시간 secound 단위
	public float	magnetSandwichFactor = 2.0f;	// 두개의 마그넷이 샌드위치로 서로 밀어낼수 있을때 기존 얻는 힘의 배수
	public float	stickyDirection = 0.0f; // 끈끈이 방향
	public float	distrubBlockSpeed = 150.0f;	// 분배벽에서 분배되는 속도 
	public float	gameStartTime = 0.0f; // 게임시작되는 시간
	public float	gamePlayTime = 0.0f; // 게임이 플레이되는 시간

	public int		stageSkipCoin = 5; // 스킵 코인 횟수
	public int		stageSkipCoinDirect = 1000; // 스킵 즉시 배치하는 코인
	/// <summary>
	/// stageClearCoin0 to stageClearCoin2 are the values getGameClearReward returns for indexes 0,
	/// 1 and 2.
	/// </summary>
	public int		stageClearCoin0 = 2; // 스테이지 클리어 코인
	public int		stageClearCoin1 = 3; // 스테이지 클리어 코인
	public int		stageClearCoin2 = 5; // 스테이지 클리어 코인

	// 더블점프 관련 변수
	public float	doubleJumpPower = 1.4f;
	public float	doubleJumpForce = 30.0f;
	public float	doubleJumpAngleSize = 0.3f;

	// 화살표 관련 변수
	public float	arrowBlockForce = 30.0f;
	public float	arrowBlockAngleSize = 0.3f;

	public Transform gridMapView;
	/// <summary>
	/// Parent of every pooled, inactive object; createGamePlayObject and putGamePlayObject move
	/// objects under it.
	/// </summary>
	public Transform gridMapObjectPool;

	// 인게임 고유 블록id : prefab
	private Dictionary<int, GameObject> objectPrefabs;
	// 블록 타입별 pooling list	ex) 분배 : 3,4
	private Dictionary<int, List<GamePlayObject> > objectPool;
	// 화면에 배치된 블록
	public Dictionary<int, GamePlayObject> objectActivities;
	// 블록 타입별 패스 정보   < 1, 0 >
	public Dictionary<int, int> objectPassActiveState;
	// 블록 타입별 통과시 패스 제한량   ex) 분배1 통과후 재진입권한 회수 :: bool
	public Dictionary<int, bool> objectDeppPassFlag;

	// 현재 블록인벤토리 선택된 블록	(스테이지 클리어시 이 블록의 보유량이 1감소함, 0이될경우 소멸)
	public int		selectedItemType;
	// 스테이지 선택화면에서 선택된 스테이지
	public StageTableData		nextPlayStageData;

	// 현재 선택된 스테이지에서 이전에 획득한 별의 개수
	public int	prevStartCount = 0;											// 이전에 별 몇개인지 확인용

	// 현재 게임에서 획득한 별의 개수
	public int	gainStarCount = 0;
	// 획득한 별의 실시간 체크용 배열 index 는 필요한 벽의 개수
	public List<int> gainStarPoint = new List<int>();
	
	// 현재 플레이하는 게임방식 (일반/ 협동 )
	public GAME_PLAY_TYPE		currentGamePlayType = GAME_PLAY_TYPE.NORMAL_PLAY;
	// 현재 게임상태 (대기/비대기)
	public GAME_PLAY_STATE		currentGamePlayState = GAME_PLAY_STATE.NONE;
	// 볼의 현재 상태
	public GAME_PLAY_BALL_STATE	currentBallState = GAME_PLAY_BALL_STATE.None;
	// 볼의 현재 터치 상태 (터치/언터치)
	public GAME_PLAY_BALL_TOUCH_STATE currentBallTouchState = GAME_PLAY_BALL_TOUCH_STATE.None;

	// 현재 볼의 상태 (텔레포트/자유낙하)
	public		GAME_PLAY_BALL_ACTION_STATE		currentBallActionState = GAME_PLAY_BALL_ACTION_STATE.Teleport;
	
	// 현재 상황 맥스 X (방향에따른 / only NORMAL)
	public bool switchElectricShockFlag = true;
	// 현재 상황 전기충격인지 별인지
	public bool switchStarFlag = true;
	// 현재 상황 XY 어느 방향인지 NORMAL switchMaxX 사용
	public Dictionary< int, bool > switchNormalFlag = new Dictionary<int, bool>();
	
	// 현재 볼 오브젝트
	public BounceBallNew		ballObject;
	
	// 화면 셀 정보
	public int screenCellCountX = 26;
	/// <summary>
	/// With screenCellSize these define the visible grid used by the coordinate helpers: 26 by 15
	/// cells of 48 units make a 1248 by 720 area centred on the origin. convertGridTextData also
	/// writes at least this many columns and rows.
	/// </summary>
	public int screenCellCountY = 15;
	public float screenCellSize = 48.0f;
	
	// 오프셋
	public Vector2	beginBallOffset = new Vector2(0,0);

	// 현재 발사 힘
	public Vector3	currentLaunchPower = Vector3.zero;

	// 환경변수
	public bool isPlayingTutorial = false;

	// 블럭 무브 스피드
	public float moveBlockSpeed = 100.0f;

	// 추락 볼 최대스피드
	public float ballDropMaxSpeed = -3.0f;

	// 파라슈트 추락 스피드
	public float parachuteDropSpeed = -10;

	// 파라슈트 무브
	public float parachuteMoveRate = 0.5f;

	// 자동 이동 벽 속도
	public float ballSpeedX = 2.9f;			// 게임 볼 이동속도
	public float autoMoveBlockSpeed = 0.2f;			// 자동이동 블럭 속도

	// 멀티플레이어 추가 변수
	public string otherPlayerName = "";
	public string otherPlayerCountry = "";
	public int otherPlayerWin = 0;								// 상대방 승리수 표시 확인
	public int otherPlayerLose = 0;								// 상대방 패배수 표시 확인
	public float sendTime = 0;									// 보내기 시간 카운트
	public int sendRandomStage = 0;									// 보내기 랜덤 스테이지 인덱스 
	public float multiLimitTime = 60.0f;						// 멀티플레이 제한 시간

		// 현재 로딩된 맵 정보	
	public GridMapData	currentGridMapData;
		// 현재 게임에 세팅된 기본 블록 정보
	public Dictionary<int, int> objectActiveItem = new Dictionary<int, int>{};
		// 선택된 블록 정보
	public Dictionary<int, int> objectSelectionItem = new Dictionary<int, int>();
		// 재생중인 이펙트
	public List<UnityEngine.GameObject> objectEffect = new List<GameObject>{};

	/// <summary>
	/// Holds a grid point with an isBuy flag; the point starts at (-1,-1), the same no-point value
	/// that the save point fields use.
	/// </summary>
	public class BeforeSavePoint {
		public Vector2 Point = new Vector2( -1, -1 );
		public bool isBuy;
	}
	public List<BeforeSavePoint> onBeforeSavePoint = new List<BeforeSavePoint>();
	public Vector2	onSavePoint			= new Vector2(-1,-1);
	/// <summary>
	/// onSavePoint and onMySavePoint both start at (-1,-1), and hasSavePoint checks only
	/// onMySavePoint.
	/// </summary>
	public Vector2	onMySavePoint		= new Vector2(-1,-1);

	// 마지막으로 반응한 블럭 위치
	public Vector2	lastBouncedPoint	= new Vector2();

	/// <summary>
	/// Holds the value Update last wrote to Time.timeScale. Update takes Time.timeScale itself as
	/// its base, so a change made elsewhere carries into the next key press.
	/// </summary>
	public float timeScale = 1.0f;

    private string guiType = "0";
    private string guiValue = "0";
	
	/// <summary>
	/// DontDestroyOnLoad keeps this component's GameObject alive across scene loads, so the pool,
	/// maps and state it holds last for the whole session.
	/// </summary>
	void Awake()
	{
		// Singleton
		DontDestroyOnLoad(this);
	}
	
	void Update()
	{
		// The time scale keys work only in the development tool type. Each press moves
		// Time.timeScale by 0.1, clamped to 0..100. Repeated minus presses can stop time at 0, and
		// a plus press after that resumes at 0.1.
		if( ToolData.instance.currentToolType == TOOL_TYPE.DEVELOPENT )
		{
			if(Input.GetKeyDown(KeyCode.KeypadPlus) || Input.GetKeyDown(KeyCode.Plus))
			{
				timeScale = Mathf.Min(100f, Time.timeScale + 0.1f);
				Time.timeScale = timeScale;
			}
			else if(Input.GetKeyDown(KeyCode.KeypadMinus) || Input.GetKeyDown(KeyCode.Minus)) 
			{
				timeScale = Mathf.Max(0f, Time.timeScale - 0.1f);
				Time.timeScale = timeScale;
			}
		}
	}

	//Singleton
	private static MgrGamePlay s_Instance = null;
	/// <summary>
	/// Resolves lazily in this order: the cached instance, then any MgrGamePlay in the loaded
	/// scenes, then a new GameObject named MgrGamePlay with this component added. Adding the
	/// component runs its Awake at once, which makes it persistent.
	/// </summary>
	public static MgrGamePlay Instance
	{
		get {

			if( s_Instance == null )
			{
				
				s_Instance = FindObjectOfType( typeof(MgrGamePlay) ) as MgrGamePlay;
			}

			if( s_Instance == null )
			{
				GameObject singleton = new GameObject( "MgrGamePlay" );
				s_Instance = singleton.AddComponent( typeof( MgrGamePlay ) ) as MgrGamePlay;
			}


			return s_Instance;
		}
	}
	
	public GAME_PLAY_STATE getGamePlayState()
	{
		return currentGamePlayState;
	}
	// 볼 이동 상태 변경
	public void setGamePlayState( GAME_PLAY_STATE state )
	{
		// 상태 변화는 언제든 할 수 있다.
			
			// 상태 가 변화 한 경우
		if( currentGamePlayState != state )
		{
			// 게임 상태가 플레이상태로 변한경우
			if( state == GAME_PLAY_STATE.PLAY )
			{
				// Entering PLAY re-enables ball input and restarts the touch limit timer; any
				// other state disables input. These steps run only when the state actually
				// changes.
				BounceBallNew.isEnableBallControll = true;
				BounceBallNew.limitTouchCurrentTime = 0;
			}
			else
			{
				BounceBallNew.isEnableBallControll = false;
			}
			
			// The new state is stored before the frame is notified, so anything read during
			// checkGamePlayState already sees it. SendMessage calls that method by name on the
			// frame GameObject's components, and it is sent only on a real change.
			currentGamePlayState = state;
				
			// 여기서 메시지 전달
			FrameMainGamePlay gamePlayFrame = RootData.instance.m_root.GetFrame(FRAME_NAME.MainGamePlay) as FrameMainGamePlay;
			gamePlayFrame.SendMessage("checkGamePlayState");
			}
			
			// 튜토리얼 블럭 삭제
			if( state == GAME_PLAY_STATE.PAUSE || (currentGamePlayState == GAME_PLAY_STATE.PLAY && state == GAME_PLAY_STATE.PLAY))
			{
			// At this point currentGamePlayState already equals state, so the condition above
			// amounts to state being PAUSE or PLAY. In that case stageItemUseTuto is cleared
			// unless the current stage index is 40; for any other state it is always cleared. This
			// block runs even when the state did not change.
			if( UserData.instance.getCurrentStageIndex() != 40 )
			{
				BounceBallNew.stageItemUseTuto = false;
			}
		}
		else
		{	
			BounceBallNew.stageItemUseTuto = false;
		}
	}
	
	// 현재 게임 플레이 방식 조회
	public GAME_PLAY_TYPE getGamePlayType()
	{
		return currentGamePlayType;
	}
	// 협동 방식의 게임 변경
	public void setGamePlayType( GAME_PLAY_TYPE type )
	{
		if( type != currentGamePlayType )
		{
			currentGamePlayType = type;
		}
	}
	
	// 현재 볼 상태 조회
	public GAME_PLAY_BALL_STATE getBallState()
	{
		return currentBallState;
	}
	// 볼 상태 변경
	public void setBallState( GAME_PLAY_BALL_STATE state )
	{
		// ballObject is told first and the field is updated afterwards, so during updateBallState
		// currentBallState still holds the previous state. ballObject must be assigned before any
		// real change, and a repeated state is ignored without calling the ball.
		if( state != currentBallState )
		{
			// 전기 블럭인지 체크
			ballObject.updateBallState( state );

			currentBallState = state;
		}
	}
	
	// 현재 볼 터치 상태 조회
	public GAME_PLAY_BALL_TOUCH_STATE getBallTouchState()
	{
		return currentBallTouchState;
	}
	
	// 볼 터치 상태 변경
	public void setBallTouchState( GAME_PLAY_BALL_TOUCH_STATE state )
	{
		// Unlike the other setters, this one assigns unconditionally and notifies nothing.
		currentBallTouchState = state;	
	}
	
	// 현재 볼 액션 상태 조회
	public GAME_PLAY_BALL_ACTION_STATE getBallActionState()
	{
		return currentBallActionState;
	}
	
	// 볼 액션 상태 변경
	public void setBallActionState( GAME_PLAY_BALL_ACTION_STATE state )
	{
		// Uses the same order as setBallState: updateBallActionState runs while
		// currentBallActionState still holds the old value, and repeated states are skipped.
		if( state != currentBallActionState )
		{
			ballObject.updateBallActionState( state );
			
			currentBallActionState = state;
		}
	}

	// 개체풀 형성
	public void generateGamePlayPool()
	{

		// objectActivities here and objectPool below are replaced by new empty dictionaries on
		// every call. objectPassActiveState and objectDeppPassFlag persist across calls and are
		// only updated by createGamePlayObject.
		objectActivities = new Dictionary<int, GamePlayObject>();

		// prefab load
		objectPrefabs = new Dictionary<int, GameObject>();
		// Keys are the in-game block type ids, and each loads Prefabs/gamePlay/GamePlayObject_<id>
		// from Resources. createGamePlayObject indexes this table by the same id, so a type
		// missing here throws KeyNotFoundException when an instance is made.
		objectPrefabs.Add(1,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_1"));		// STAGE START
		objectPrefabs.Add(2,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_2"));		// STAGE END
		objectPrefabs.Add(3,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_3"));		// HORIZONTAL DISTRUB
		objectPrefabs.Add(4,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_4"));		// VERTICAL DISTRUB
		objectPrefabs.Add(5,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_5"));		// WARP
		objectPrefabs.Add(6,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_6"));		// OBSTACLE
		objectPrefabs.Add(7,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_7"));		// BLOCK
		objectPrefabs.Add(8,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_8"));		// PICK
		objectPrefabs.Add(9,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_9"));		// DOUBLE_JUMP
		objectPrefabs.Add(10,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_10"));		// DEEP_PASS																	
		objectPrefabs.Add(11,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_11"));		// TRIANGLE
		objectPrefabs.Add(12,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_12"));		// PARACHUTE
		objectPrefabs.Add(13,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_13"));		// GATE
		objectPrefabs.Add(14,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_14"));		// STICKY_BLOCK
		objectPrefabs.Add(15,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_15"));		// ANGLE_BLOCK		// 사각벽 대각
		objectPrefabs.Add(16,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_16"));		// ARROW_BLOCK
		objectPrefabs.Add(17,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_17"));		// THREE_WAY_BLOCK
		objectPrefabs.Add(18,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_18"));		// ONE_WAY_DISTRUB
		objectPrefabs.Add(19,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_19"));		// ONE_WAY_DISTRUB_REVERSE
		objectPrefabs.Add(20,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_20"));		// USE_BALL_SPEED_VERTICAL
		objectPrefabs.Add(21,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_21"));		// USE_BALL_SPEED_HORIZONTAL
		objectPrefabs.Add(22,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_22"));		// WARP_WORMHOLE																    
		objectPrefabs.Add(23,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_23"));		// PATTERN_LOOSE_BLOCK
		objectPrefabs.Add(24,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_24"));		// CUSTOM_PATTERN_LOOSE_BLOCK	//패턴블럭1	<-	사용하지 않을 Index
		objectPrefabs.Add(25,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_25"));		// CUSTOM_PATTERN_LOOSE_BLOCK2	//패턴블럭2	<-	사용하지 않을 Index
		objectPrefabs.Add(26,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_26"));		// CUSTOM_PATTERN_LOOSE_BLOCK3	//패턴블럭3	<-	사용하지 않을 Index
		objectPrefabs.Add(27,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_27"));		// CUSTOM_PATTERN_LOOSE_BLOCK4	//패턴블럭4	<-	사용하지 않을 Index
		objectPrefabs.Add(28,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_28"));		// DURABLE_PASS_1-4
		objectPrefabs.Add(29,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_29"));		// DURABLE_PASS_2-3	<-	사용하지 않을 Index
		objectPrefabs.Add(30,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_30"));		// DURABLE_OBSTACLE
		objectPrefabs.Add(31,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_31"));		// MARU
		objectPrefabs.Add(32,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_32"));		// ELECTRIC_SHOCK
		objectPrefabs.Add(33,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_33"));		// ONE_BUTTON_PATTERN_BLOCK
		objectPrefabs.Add(34,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_34"));		// TWO_BUTTON_PATTERN_BLOCK
		objectPrefabs.Add(35,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_35"));		// ONE_BUTTON_PATTERN_BLOCK2
		objectPrefabs.Add(36,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_36"));		// TWO_BUTTON_PATTERN_BLOCK2
		objectPrefabs.Add(37,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_37"));		// DURABLE_PASS_NORMAL
		objectPrefabs.Add(38,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_38"));		// DURABLE_PASS_ONE_NORMAL
		objectPrefabs.Add(39,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_39"));		// THREE_WAY_DISTRUB
		objectPrefabs.Add(40,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_40"));		// GHOST_BLOCK
		objectPrefabs.Add(41,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_41"));		// AUTO_MOVE_BLOCK
		objectPrefabs.Add(42,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_42"));		// AUTO_MOVE_BLOCK_STOP
		objectPrefabs.Add(43,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_43"));		// MAGNET
		objectPrefabs.Add(44,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_44"));		// GATE
		objectPrefabs.Add(45,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_45"));		// DOORBELL
		objectPrefabs.Add(46,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_46"));		// HORIZONTAL_DISTRUB_SWITCH
		objectPrefabs.Add(47,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_47"));		// VERTICAL_DISTRUB_SWITCH
		objectPrefabs.Add(48,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_48"));		// TWO_BUTTON_UPDOWN
		objectPrefabs.Add(49,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_49"));		// TWO_BUTTON_RIGHTLEFT
		objectPrefabs.Add(50,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_50"));		// OBSTACLE_SWITCH
		objectPrefabs.Add(51,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_51"));		// DOORBELL_BLOCK
		objectPrefabs.Add(52,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_52"));		// STAR
		objectPrefabs.Add(53,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_53"));		// STAR_GROUP
		objectPrefabs.Add(54,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_54"));		// STAR_MATCH
		objectPrefabs.Add(55,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_55"));		// STAR
		objectPrefabs.Add(56,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_56"));		// GATE_WALL
		objectPrefabs.Add(101,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_101"));		// COOP_GROUND_NORMAL		// 협동전
		objectPrefabs.Add(102,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_102"));		// COOP_GROUND_DURABLE																		
		objectPrefabs.Add(103,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_103"));		// COOP_GROUND_BABY
		objectPrefabs.Add(104,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_104"));		// COOP_GROUND_DONGSOO																    
		objectPrefabs.Add(201,	(GameObject)Resources.Load("Prefabs/gamePlay/GamePlayObject_201"));		// TUTO_ARROW

		// pool 생성
		objectPool = new Dictionary<int, List<GamePlayObject>>();
		// Arguments are type, pass-active value, deep-pass flag and a count of 0. These calls
		// therefore only register each type's flags and an empty list; instances are created
		// later, one at a time, by pullGamePlayObject.
		createGamePlayObject(1,	0,true,	0	);
		createGamePlayObject(2,	0,true,	0	);
		createGamePlayObject(3,	1,false,	0	);
		createGamePlayObject(4,	1,false,	0	);
		createGamePlayObject(5,	0,true,	0	);
		createGamePlayObject(6,	1,false,	0	);
		createGamePlayObject(7,	1,false,	0	);
		createGamePlayObject(8,	1,false,	0	);
		createGamePlayObject(9,	1,false,	0	);
		createGamePlayObject(10,1,false,	0	);
		createGamePlayObject(11,1,false,	0	);
		createGamePlayObject(12,1,false,	0	);
		createGamePlayObject(13,0,true,	0	);
		createGamePlayObject(14,1,false,	0	);
		createGamePlayObject(15,1,false,	0	);
		createGamePlayObject(16,1,false,	0	);
		createGamePlayObject(17,0,false,	0	);
		createGamePlayObject(18,1,false,	0	);
		createGamePlayObject(19,1,false,	0	);
		createGamePlayObject(20,1,false,	0	);
		createGamePlayObject(21,1,false,	0	);
		createGamePlayObject(22,1,false,	0	);
		createGamePlayObject(23,0,true,	0	);
		createGamePlayObject(24,0,true,	0	);
		createGamePlayObject(25,1,false,	0	);
		createGamePlayObject(26,1,false,	0	);
		createGamePlayObject(27,1,false,	0	);
		createGamePlayObject(28,1,false,	0	);
		createGamePlayObject(29,1,false,	0	);
		createGamePlayObject(30,1,false,	0	);
		createGamePlayObject(31,1,false,	0	);
		createGamePlayObject(32,1,false,	0	);
		createGamePlayObject(33,1,false,	0	);
		createGamePlayObject(34,1,false,	0	);
		createGamePlayObject(35,1,false,	0	);
		createGamePlayObject(36,1,false,	0	);
		createGamePlayObject(37,1,false,	0	);
		createGamePlayObject(38,1,false,	0	);
		createGamePlayObject(39,1,false,	0	);
		createGamePlayObject(40,1,false,	0	);
		createGamePlayObject(41,1,false,	0	);
		createGamePlayObject(42,1,false,	0	);
		createGamePlayObject(43,1,false,	0	);
		createGamePlayObject(44,1,false,	0	);
		createGamePlayObject(45,1,false,	0	);
		createGamePlayObject(46,1,false,	0	);
		createGamePlayObject(47,1,false,	0	);
		createGamePlayObject(48,1,false,	0	);
		createGamePlayObject(49,1,false,	0	);
		createGamePlayObject(50,1,false,	0	);
		createGamePlayObject(51,1,false,	0	);
		createGamePlayObject(52,0,true,	0	);
		createGamePlayObject(53,0,true,	0	);
		createGamePlayObject(54,0,true,	0	);
		createGamePlayObject(55,0,true,	0	);
		createGamePlayObject(56,1,false,	0	);
		createGamePlayObject(101,0,true,	0	);
		createGamePlayObject(102,0,true,	0	);
		createGamePlayObject(103,0,true,	0	);
		createGamePlayObject(104,0,true,	0	);
		createGamePlayObject(201,1,false,	0	);
	
	}

	// objectType별 pooling 생성
	private void createGamePlayObject( int _type,int _passActive, bool _deepPass, int _count = 1 )
	{
		if( objectPassActiveState == null )
		{
			objectPassActiveState = new Dictionary<int, int>{};
		}
		
		// The pass-active value is overwritten on every call, so the latest call for a type
		// decides what later lazily created instances receive.
		if( !objectPassActiveState.ContainsKey( _type ) )
		{
			objectPassActiveState.Add( _type, _passActive );
		}
		else
		{
			objectPassActiveState[ _type ] = _passActive;
		}

		if( objectDeppPassFlag == null )
		{
			objectDeppPassFlag = new Dictionary<int, bool>{};
		}
		
		// The deep-pass flag is stored only the first time a type is seen. A later call with a
		// different _deepPass keeps the old dictionary value, though the instances made by that
		// call still receive the new value through setData.
		if( !objectDeppPassFlag.ContainsKey( _type ) )
		{
			objectDeppPassFlag.Add( _type, _deepPass );
		}

		// The list for the type is created even when _count is 0, which is what lets
		// pullGamePlayObject check its Count later.
		if( !objectPool.ContainsKey(_type) )
		{
			objectPool.Add(_type, new List<GamePlayObject>() );
		}

		for( int i = 0; i < _count; i++ )
		{
			// Setting transform.parent keeps world scale, so localScale is reset to one
			// afterwards. putGamePlayObject then deactivates the new object and adds it to the
			// type's list; that call reads currentGridMapData, so map data must be set whenever
			// _count is above 0.
			GameObject go = (GameObject)UnityEngine.Object.Instantiate( objectPrefabs[ _type ] );
			GamePlayObject gpo = go.GetComponent<GamePlayObject>();
			gpo.setData( _type, _passActive, _deepPass );
			go.transform.parent = gridMapObjectPool;
			go.transform.localScale = Vector3.one;
			putGamePlayObject (go.GetComponent<GamePlayObject>());
		}
	}

	// 단순 오브젝트 제거
	public void clearGamePlayObjectArray()
	{
		// Values are first copied to a separate list because putGamePlayObject removes entries
		// from objectActivities, and changing a Dictionary while enumerating it throws. The final
		// Clear drops any entry that putGamePlayObject left in place because its key no longer
		// matched the object's start cell.
		List<GamePlayObject> temp = new List<GamePlayObject>();
		foreach (KeyValuePair<int, GamePlayObject> th in objectActivities) {
			temp.Add(th.Value);
		}
		foreach (GamePlayObject go in temp) {
			putGamePlayObject(go);
		}
		objectActivities.Clear();
	}

	// object pool에서 selected type인 object 를 pooling에서 꺼낸다.
	public GamePlayObject pullGamePlayObject( int x, int y, int _type )
	{
		GamePlayObject go = null;

		// An empty list gets one new instance built with the flags stored for the type. An unknown
		// type throws KeyNotFoundException here, so generateGamePlayPool must have run first.
		if( objectPool[_type].Count <= 0 )
		{
			createGamePlayObject( _type, objectPassActiveState[ _type ], objectDeppPassFlag[ _type ] );
		}

		// The object is taken from the front of the list. It comes back still inactive and
		// parented under gridMapObjectPool, because this method only sets its cells.
		go = objectPool[_type][0];

		objectPool[_type].RemoveAt(0);

		// The key is the row-major cell index: with cellCountX 26, cell (3,2) gives 3 + 2 * 26 =
		// 55. Both the start cell and the current cell are set, because putGamePlayObject finds
		// the entry by start cell and getObject finds it by current cell.
		int key = x + y * Instance.currentGridMapData.cellCountX;

		go.startX = x;
		go.startY = y;
		go.x = x;
		go.y = y;

		// List에 추가
		if (objectActivities.ContainsKey(key)) {
			// When the key is taken, the previous occupant is re-registered under the key of its
			// current x and y, and whatever was stored at that key is dropped. The new object then
			// takes the original key. If the occupant never moved, both keys are equal and the
			// final assignment replaces it.
			GamePlayObject gpo = objectActivities[key];
			int new_key = gpo.x + gpo.y * Instance.currentGridMapData.cellCountX;

			objectActivities.Remove(new_key);
			objectActivities.Add(new_key, gpo);

			objectActivities[key] = go;
		}
		else {
			objectActivities.Add(key, go);
		}
		
		return go;
	}
	
	// object pool에서 selected type인 object 를 pooling으로 돌려보낸다.
	public void putGamePlayObject(GamePlayObject _obj)
	{
		// The object is renamed, moved under the pool parent and deactivated whatever its state
		// was, before it is taken out of the active map.
		_obj.name = "noname";
		_obj.transform.parent = gridMapObjectPool;
		_obj.gameObject.SetActive(false);
		
		// Array 에서 빼고
		int delete_key = _obj.startX + _obj.startY * Instance.currentGridMapData.cellCountX;
		// Only the entry at the object's start cell is removed, and only if that entry still
		// points to this object. Returning an object that another one displaced therefore leaves
		// the other object's entry alone.
		if( objectActivities.ContainsKey( delete_key ) && objectActivities[ delete_key ] == _obj )
			objectActivities.Remove( delete_key );
		
		// 붙이기
		objectPool[ _obj.getGamePlayObjectType() ].Add( _obj );
	}

	// UI와 그러지않는 터치 영역을 구분
	public bool canTouchArea()
	{
		Vector2 mouse = getMousePosition();
		Vector2 grid = getCoordinate(mouse);
		// A Raycast with a zero direction only finds a collider overlapping the touched world
		// point. The touch is refused only when that collider is tagged UI; it is accepted when
		// nothing is hit or the tag is anything else.
		RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		if (hit.collider == null)
			return true;
		
		if (hit.collider.tag.Equals("UI")) {
			return false;
		}
		else {
			return true;
		}
	}
	
	// 마우스 현재 포지션 => scrollview에서 커버 된 위치		중앙이 기준점
	public Vector2 getMousePosition()
	{
		// Viewport coordinates run from 0 to 1, so scaling by m_realScreenSize and subtracting
		// half of it puts the origin at the screen centre. With a 1280 by 720 size, viewport
		// (0.75, 0.5) becomes (320, 0).
		Vector2 position = Camera.main.ScreenToViewportPoint(Input.mousePosition);
		
		position.x = RootData.instance.m_realScreenSize.x * position.x  - RootData.instance.m_realScreenSize.x / 2;
		position.y = RootData.instance.m_realScreenSize.y * position.y  - RootData.instance.m_realScreenSize.y / 2;
		
		return position;
	}

	// 블록 단위의 실제 위치 (0~X, 0~Y)
	public Vector2 getGridPosition(Vector2 _position)
	{
		// Shifts a centred position so (0,0) is the grid's top-left corner and y grows downward.
		// With the defaults, (0,0) becomes (624, 360) and (-624, 360) becomes (0, 0).
		_position.x += (screenCellCountX*screenCellSize) / 2;
		_position.y = ( (_position.y - (screenCellCountY*screenCellSize) / 2 ) * -1 );

		return _position;
	}

	// 블록 단위의 실제 위치에 따른 좌표 (1,3) (2,15) ...
	public Vector2 getCoordinate(Vector2 _position)
	{
		Vector2 grid = getGridPosition( _position );

		// The int cast truncates toward zero, so (624, 360) gives cell (13, 7), and a point less
		// than one cell left of or above the grid, such as grid x -10, still gives 0 rather than
		// -1. Results are not clamped, so points far outside the grid give indexes outside 0..25
		// and 0..14.
		grid.x = (int)( grid.x / screenCellSize );
		grid.y = (int)( grid.y / screenCellSize );

		return grid;
	}
	
	// 블록 단위의 실제 위치에 따른 좌표 (1,3) (2,15) ...
	public Vector2 getPosition(Int32 x, Int32 y)
	{
		// Returns the centre of a cell and reverses getCoordinate. Cell (13,7) gives 13*48 - (624
		// - 24) = 24 and -(7*48 - (360 - 24)) = 0, so (24, 0); cell (0,0) gives (-600, 336).
		Vector2 position = new Vector2( 
			   (x * screenCellSize) - ((screenCellSize*screenCellCountX)/2 - (screenCellSize/2) ),
			 ((y * screenCellSize) - ((screenCellSize*screenCellCountY)/2 - (screenCellSize/2) ) ) * -1
		);

		return position;
	}

	// 볼 위치정보 주변 블록의 좌표 리스트 반환
	public List<Vector2> getCoordinateList(Vector2 _position)
	{
		// Probes four points 0.4 of a cell away (19.2 units with the default size), to the left,
		// right, above and below, in that order, and converts each to a cell. Probes landing in
		// the same cell give repeated entries; a ball near a cell centre returns that cell four
		// times.
		List<Vector2> list = new List<Vector2>();

		Vector2 temp;
		temp = new Vector2();
		temp.x = _position.x - Instance.screenCellSize * 0.4f;
		temp.y = _position.y;
		list.Add( getCoordinate(temp) );
		
		temp.x = _position.x + Instance.screenCellSize * 0.4f;
		temp.y = _position.y;
		list.Add( getCoordinate( temp ) );
		
		temp.x = _position.x;
		temp.y = _position.y + Instance.screenCellSize * 0.4f;
		list.Add( getCoordinate( temp ) );
		
		temp.x = _position.x;
		temp.y = _position.y - Instance.screenCellSize * 0.4f;
		list.Add( getCoordinate( temp ) );
		
		return list;
	}
	
	// 위치한 블록을 기준으로 블록 조회
	public GamePlayObject getObject(int x, int y)
	{
		// Searches by current x and y rather than computing a key, because keys are fixed when an
		// object is pulled and do not follow later changes to x and y. Returns null when no active
		// object is on the cell.
		foreach (KeyValuePair<int, GamePlayObject> go in objectActivities) {
			if (go.Value.x == x && go.Value.y == y)
				return go.Value;
		}
		
		return null;
	}

	// 위치한 블록을 기준으로 block array 반환
	public List<GamePlayObject> getObjectList( GAME_PLAY_OBJECT_TYPE type )
	{
		// Compares each object's type field with the enum value cast to int. Returns an empty
		// list, never null, when nothing matches.
		List<GamePlayObject> _list = new List<GamePlayObject>();

		foreach( KeyValuePair< int, GamePlayObject > go in objectActivities )
		{
			if( go.Value.type == (int)type )
			{
				_list.Add( go.Value );
			}
		}

		return _list;
	}
	
	// 위치한 블록을 기준으로 충돌 체크
	public GamePlayObject getCollisionObject( float x, float y )
	{
		// Returns the first object reached in the dictionary's enumeration whose cell square,
		// widened by half the ball size, contains the point. Bounds are inclusive, and the point
		// is compared in the same local space as the objects' transforms. Returns null when
		// nothing overlaps.
		foreach( KeyValuePair<int, GamePlayObject> go in objectActivities )
		{
			// wall의 범위에 x가 포함된 경우
			if( go.Value.transform.localPosition.x - Instance.ballSize / 2 - Instance.screenCellSize / 2 <= x )
			if( go.Value.transform.localPosition.x + Instance.ballSize / 2 + Instance.screenCellSize / 2 >= x )
			// wall의 범위에 y가 포함된 경우
			if( go.Value.transform.localPosition.y - Instance.ballSize / 2 - Instance.screenCellSize / 2 <= y )
			if( go.Value.transform.localPosition.y + Instance.ballSize / 2 + Instance.screenCellSize / 2 >= y )
			{
				return go.Value;
			}
		}
		
		return null;
	}
	public List<GamePlayObject> getCollisionObjectList( float x, float y )
	{
		// Uses the bare cell square without the ball margin and collects every match. Because
		// bounds are inclusive, a point exactly on a shared edge, such as x = 24 between cells
		// centred at 0 and 48, is added for both cells.
		List<GamePlayObject> _list = new List<GamePlayObject>();
		
		foreach( KeyValuePair<int, GamePlayObject> go in objectActivities )
		{
			// wall의 범위에 x가 포함된 경우
			if( go.Value.transform.localPosition.x - Instance.screenCellSize / 2 <= x )
			{
				if( go.Value.transform.localPosition.x + Instance.screenCellSize / 2 >= x )
				{
					// wall의 범위에 y가 포함된 경우
					if( go.Value.transform.localPosition.y - Instance.screenCellSize / 2 <= y )
					{
						if( go.Value.transform.localPosition.y + Instance.screenCellSize / 2 >= y )
						{
							_list.Add( go.Value );
						}
					}
				}
			}
		}
		
		return _list;
	}

	// 그리드맵 데이터 조회 (로컬/서버)
	public GridMapData getGridMapData( StageTableData stageTableData )
	{		
		// The text source depends on the table type. DEFAULT reads a text asset under
		// Tables/stage. USER reads <fileName>.csv from a stageData folder next to the
		// application's data path, and throws if that file cannot be read. OFFICIAL and any other
		// type read nothing and leave mapText as initialised; a new GridMapData is built from the
		// text in every case.
		string mapText = string.Empty;

		// default stage
		if( stageTableData.type == STAGE_TABLE_DATA_TYPE.DEFAULT )
		{
			mapText = MgrTable.ReadTextAsset("Tables/stage/" + stageTableData.fileName);
		}
		// official
		else if( stageTableData.type == STAGE_TABLE_DATA_TYPE.OFFICIAL )
		{
		}
		// user
		else if( stageTableData.type == STAGE_TABLE_DATA_TYPE.USER )
		{
			mapText = System.IO.File.ReadAllText( Application.dataPath + "/../stageData/" + stageTableData.fileName + ".csv" );
		}

		return new GridMapData( mapText );
	}

	// 에디터 그리드맵 저장시																	csv 포맷
	public string convertGridTextData( Dictionary<int, Dictionary<int, GameToolObject>> objectGrid )
	{
		// 기본 맵크기
		int map_xSize = screenCellCountX - 1;
		// objectGrid is keyed by column, then by row. The output is never smaller than the screen
		// grid (indexes 0..25 and 0..14) and grows to the largest column and row keys present.
		int map_ySize = screenCellCountY - 1;
		
		// 편집된 맵 크기에 따라 변경
		foreach( KeyValuePair<int,Dictionary<int, GameToolObject>> temp in objectGrid )
		{
			if( map_xSize < temp.Key )
			{
				map_xSize = temp.Key;
			}
			
			foreach( KeyValuePair<int, GameToolObject> temp2 in temp.Value )
			{
				if( map_ySize < temp2.Key )
					map_ySize = temp2.Key;
			}
		}
		
		string text = string.Empty;
		for( int y = 0; y <= map_ySize; y++ )
		{
			for( int x = 0; x <= map_xSize; x++ )
			{
				// Missing cells write 0. A cell whose subType is 0 or less writes just its type;
				// otherwise it writes type:subType, for example 7 or 7:2.
				int type = 0;
				int subType = 0;
				
				if( objectGrid.ContainsKey( x ) && objectGrid[ x ] != null && objectGrid[ x ].ContainsKey( y ) && objectGrid[ x ][ y ] != null )
				{
					type = objectGrid[ x ][ y ].type;
					subType = objectGrid[ x ][ y ].subType;
				}

				// x 리스트의 끝인 경우
				if( x == map_xSize )
				{
					// y 가 리스트의 끝인 경우 다음 라인으로 넘기지 않는다.
					if( y == map_ySize )	
					{
						// Cells within a row are separated by commas and rows by CRLF. The last
						// cell of the last row gets no terminator, so the text has no trailing
						// newline.
						text += ( subType > 0 ) ? type + ":" + subType : type.ToString() + "";
					}
					else
					{
						text += ( subType > 0 ) ? type + ":" + subType + "\r\n" : type + "\r\n";
					}
				}
				else
				{
					text += ( subType > 0 ) ? type + ":" + subType + "," : type + ",";
				}
			}
		}
		
		return text;
	}

	// 다음 스테이지 조회
	public StageTableData getNextStageData()
	{
		// The next stage is the table entry right after the current stage index. When that index
		// is at or past the end of the list, the method returns null.
		List<StageTableData> _list =  MgrTable.GetList<StageTableData>();
		int next = UserData.instance.getCurrentStageIndex() + 1;
		
		if( next < _list.Count )
		{
			return _list[ next ];
		}
		else
		{
			return null;
		}
	}

	// 스테이지 클리어 인덱스 체크 ( 이어키우기 )
	public void setStageClearIndex()
	{
		// 기존 클리어 인덱스
		int clearIndex = UserData.instance.getLastClearStageIndex();

		// 기존 획득했던 별의 개수
		int starCount = UserData.instance.getStageState( UserData.instance.getCurrentStageIndex() );
		// 이전에 별 몇개인지 확인용
		prevStartCount = Mathf.Max(starCount, 0);

		// 클리어 인덱스 체크
		if( UserData.instance.getCurrentStageIndex() > clearIndex )
		{
			// prevStartCount, set just above from the stored star state with negative values
			// clamped to 0, is kept for later comparison. The last clear index only moves forward,
			// so replaying an earlier stage leaves it unchanged.
			UserData.instance.setLastClearStageIndex( UserData.instance.getCurrentStageIndex() );
		}
		
		// 이전에 획득한 별의 개수보다, 현재 획득한 별의 개수가 많은 경우 저장한다.
			// 스테이지 별 획득 개수 체크
		if( Instance.gainStarCount > prevStartCount )
		{			
			// Stars are saved only when this run beats the stored count, capped at
			// STAGE_MAX_START_COUNT. For example, with 1 stored and gainStarCount 3, the method
			// stores 3 if the cap allows it; a run with fewer stars changes nothing.
			UserData.instance.setStageState( UserData.instance.getCurrentStageIndex(), Mathf.Min( GameDefine.STAGE_MAX_START_COUNT, Instance.gainStarCount ) );
		}
	}

	public void applyLocalization()
	{
		// Appends <0> to RootData's logStr on every call, and [0:value] whenever a language line
		// is applied.
		RootData.instance.logStr += "<0>";
		
		// Only Windows editor and Windows player builds read the override file; on other platforms
		// the method only adds the log marker.
		if( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer )
		{
			string path = Application.dataPath + "/../stageData/localization.txt";
			
			if( System.IO.File.Exists( path ) )
			{
				string text = System.IO.File.ReadAllText( path );
				// Each line is read as key=value. Only the text before the first tab is used, the
				// value is the part between the first and second =, and lines without = are
				// skipped. There is no try/catch here, so a read failure propagates to the caller.
				string[] lines = text.Replace("\r\n","\n").Split("\n".ToCharArray());
				
				foreach(string temp in lines)
				{
					string[] values = temp.Split("\t".ToCharArray());
					
					string[] title_value = values[0].Split("=".ToCharArray());
					if( title_value.Length < 2 )
						continue;
					string title = title_value[0];
					string value = title_value[1];
					
					// language and locale set both the UserData value and the GameDebug default;
					// nickname sets only GameDebug.nickname. Other keys are ignored.
					if( title.Equals("language") )
					{	
						UserData.instance.mLanguage = value;
						GameDebug.DEFAULT_LANGUAGE =value;
					
						RootData.instance.logStr += "[0:"+value+"]";
					}
					else if( title.Equals("locale") )
					{	
						UserData.instance.mLocale = value;
						GameDebug.DEFAULT_LOCALE =value;
					}
					else if( title.Equals("nickname") )
					{	
						GameDebug.nickname = value;
					}
				}
			}
		}
	}

	// shop 상품 설정 변경
	public void applyShopProductData()
	{
		// Runs in the Windows editor only, whereas applyLocalization also covers the Windows
		// player.
		if( Application.platform == RuntimePlatform.WindowsEditor )
		{
			string path = Application.dataPath + "/../stageData/shopProduct.txt";

			try
			{
				if( System.IO.File.Exists( path ) )
				{
					string text = System.IO.File.ReadAllText( path );
					// Uses the same key=value line format as applyLocalization. The try wraps the
					// whole loop, so a bad number on a count or item price line makes int.Parse
					// throw and stops all remaining lines, while lines already applied stay
					// changed.
					string[] lines = text.Replace("\r\n","\n").Split("\n".ToCharArray());

					foreach(string temp in lines)
					{
						string[] values = temp.Split("\t".ToCharArray());
						string[] title_value = values[0].Split("=".ToCharArray());

						if( title_value.Length < 2 )
							continue;
						string title = title_value[0];
						string value = title_value[1];

						// Keys map to fixed array slots: gold_count, gold_content and gold_price
						// use 0..5, and item_count and item_price use 0..1. Counts and item prices
						// are parsed as int; gold content and gold price stay as text.
						if( title.Equals("gold_count_0" ) )
						{
							SHOP_PRODUCT.PRODUCT_AMOUNT_GOLD[0] = int.Parse( value );
						}
						else if( title.Equals("gold_count_1" ) )
						{
							SHOP_PRODUCT.PRODUCT_AMOUNT_GOLD[1] = int.Parse( value );
						}
						else if( title.Equals("gold_count_2" ) )
						{
							SHOP_PRODUCT.PRODUCT_AMOUNT_GOLD[2] = int.Parse( value );
						}
						else if( title.Equals("gold_count_3" ) )
						{
							SHOP_PRODUCT.PRODUCT_AMOUNT_GOLD[3] = int.Parse( value );
						}
						else if( title.Equals("gold_count_4" ) )
						{
							SHOP_PRODUCT.PRODUCT_AMOUNT_GOLD[4] = int.Parse( value );
						}
						else if( title.Equals("gold_count_5" ) )
						{
							SHOP_PRODUCT.PRODUCT_AMOUNT_GOLD[5] = int.Parse( value );
						}
						else if( title.Equals("gold_content_0" ) )
						{
							SHOP_PRODUCT.PRODUCT_CONTENT_GOLD[0] = value;
						}
						else if( title.Equals("gold_content_1" ) )
						{
							SHOP_PRODUCT.PRODUCT_CONTENT_GOLD[1] = value;
						}
						else if( title.Equals("gold_content_2" ) )
						{
							SHOP_PRODUCT.PRODUCT_CONTENT_GOLD[2] = value;
						}
						else if( title.Equals("gold_content_3" ) )
						{
							SHOP_PRODUCT.PRODUCT_CONTENT_GOLD[3] = value;
						}
						else if( title.Equals("gold_content_4" ) )
						{
							SHOP_PRODUCT.PRODUCT_CONTENT_GOLD[4] = value;
						}
						else if( title.Equals("gold_content_5" ) )
						{
							SHOP_PRODUCT.PRODUCT_CONTENT_GOLD[5] = value;
						}
						else if( title.Equals("gold_price_0" ) )
						{
							SHOP_PRODUCT.PRODUCT_PRICE_GOLD[0] = value;
						}
						else if( title.Equals("gold_price_1" ) )
						{
							SHOP_PRODUCT.PRODUCT_PRICE_GOLD[1] = value;
						}
						else if( title.Equals("gold_price_2" ) )
						{
							SHOP_PRODUCT.PRODUCT_PRICE_GOLD[2] = value;
						}
						else if( title.Equals("gold_price_3" ) )
						{
							SHOP_PRODUCT.PRODUCT_PRICE_GOLD[3] = value;
						}
						else if( title.Equals("gold_price_4" ) )
						{
							SHOP_PRODUCT.PRODUCT_PRICE_GOLD[4] = value;
						}
						else if( title.Equals("gold_price_5" ) )
						{
							SHOP_PRODUCT.PRODUCT_PRICE_GOLD[5] = value;
						}
						else if( title.Equals("item_count_0" ) )
						{
							SHOP_PRODUCT.PRODUCT_AMOUNT_ITEM[0] = int.Parse( value );
						}
						else if( title.Equals("item_count_1" ) )
						{
							SHOP_PRODUCT.PRODUCT_AMOUNT_ITEM[1] = int.Parse( value );
						}
						else if( title.Equals("item_price_0" ) )
						{
							SHOP_PRODUCT.PRODUCT_PRICE_ITEM[0] = int.Parse( value );
						}
						else if( title.Equals("item_price_1" ) )
						{
							SHOP_PRODUCT.PRODUCT_PRICE_ITEM[1] = int.Parse( value );
						}

						// Every line that has a key and a value is logged, including keys that
						// matched nothing.
						if( GameDebug.LOG )
						{
							Debug.Log("##### apply shop product data: " + title + "=" + value );
						}
					}

				}
			}
			catch( Exception ex )
			{
				if( GameDebug.LOG )
				{
					Debug.Log( ex.ToString() );
				}
			}
		}
	}

	// 설정 config 변경
	public void applyConfigData()
	{
		// Windows editor only. Each key names a public field of this class, found by reflection
		// with a case-sensitive match; unknown names are skipped.
		if( Application.platform == RuntimePlatform.WindowsEditor )
		{
			string path = Application.dataPath + "/../stageData/config.txt";

			try
			{
				if( System.IO.File.Exists( path ) )
				{
					string text = System.IO.File.ReadAllText( path );
					string[] lines = text.Replace("\r\n","\n").Split("\n".ToCharArray());
					
					foreach( string temp in lines )
					{
						string[] values = temp.Split("\t".ToCharArray());
						string[] title_value = values[0].Split("=".ToCharArray());
						
						if( title_value.Length < 2 )
							continue;
						string title = title_value[0];
						string value = title_value[1];
						
						FieldInfo fieldInfo = GetType().GetField( title );
						if( fieldInfo == null )
							continue;
						// Only string, int and float fields are set. bool fields such as
						// stageSkipShowFlag, and vector or dictionary fields, are left unchanged
						// but are still logged. float.Parse follows the current culture, so the
						// file's decimal separator must match it.
						string typeName = fieldInfo.FieldType.Name;
							
						if( typeName == "String" )
						{
							fieldInfo.SetValue( this, value );
						}
						else if( typeName == "Int32" )
						{
							// A parse failure throws into the catch below and ends the loop, so
							// later lines in the file are not applied.
							fieldInfo.SetValue( this, int.Parse( value ) );
						}
						else if( typeName == "Single" )
						{
							fieldInfo.SetValue( this, float.Parse( value ) );
						}
						
						if( GameDebug.LOG )
						{
							Debug.Log("##### apply config data: " + title + "=" + value );
						}
					}
					
				}
			}
			catch( Exception ex )
			{
				if( GameDebug.LOG )
				{
					Debug.Log( ex.ToString() );
				}
			}
		}
	}

	// 게임 클리어 보상 culcualte
	public int getGameClearReward( int index )
	{
		// Indexes 0, 1 and 2 return the three stageClearCoin fields; any other index, including
		// negative ones, returns 0.
		if( index == 0 )
		{
			return stageClearCoin0;
		}
		else if( index == 1 )
		{
			return stageClearCoin1;
		}
		else if( index == 2 )
		{
			return stageClearCoin2;
		}
		
		return 0;
	}

	// 세이브포인트 체크
	public bool hasSavePoint()
	{
		// A save point counts as set only when both coordinates are zero or more, so the initial
		// (-1,-1) means none.
		return ( onMySavePoint.x >= 0 && onMySavePoint.y >= 0 );
	}

	/// <summary>
	/// Loads the prefab from Resources under Prefabs/effect on every call and places it at a local
	/// position under parent with unit scale. It is recorded in objectEffect so
	/// destroyAllPlayEffect or destroyPlayEffect can remove it later. The prefab's root must carry
	/// a ParticleSystem, or the Play call throws.
	/// </summary>
	public GameObject playAttachParticle( string particleName, Transform parent, Vector3 position )
	{
		GameObject go  = (GameObject)Instantiate( Resources.Load("Prefabs/effect/" + particleName) );
		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = position;
		objectEffect.Add (go);
		go.GetComponent<ParticleSystem>().Play();
		return go;
	}
	
	public void destroyAllPlayEffect()
	{
		// Destroys every tracked effect and empties the list. Unity defers Destroy to the end of
		// the current frame, so the objects still exist until then even though the list is already
		// empty.
		foreach (GameObject go in objectEffect) {
			Destroy(go);
		}
		objectEffect.Clear();
	}

	public void destroyPlayEffect(GameObject go)
	{
		// The effect is removed from tracking before it is destroyed, so destroyAllPlayEffect will
		// not reach it again.
		objectEffect.Remove(go);
		Destroy (go);
	}
	
	public void playAttachParticle( string particleName, Transform parent, Vector3 position, Vector3 roatation )
	{
		// The rotation is given as Euler angles in degrees and applied as a local rotation after
		// the base overload has already started playback.
		playAttachParticle (particleName, parent, position).transform.localRotation = Quaternion.Euler(roatation);
	}

	public void playAttachParticle( string particleName, Transform parent, Vector3 position, Vector3 roatation, Color color )
	{
		GameObject go = playAttachParticle(particleName, parent, position);
		go.transform.localRotation = Quaternion.Euler(roatation);
		// The start colour is set after the base overload has called Play; only the ParticleSystem
		// on the effect's root is changed.
		go.GetComponent<ParticleSystem>().startColor = color;
	}
}
