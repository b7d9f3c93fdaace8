/*
 * Moves the ball without the physics engine: each physics step sets horizontal speed from held
 * left/right input, sets vertical speed from gravity or a special state, moves the Rigidbody2D
 * with MovePosition, ends play when the ball leaves the map bounds, and pans the camera after it.
 * Update reads press and release edges once per frame. These edges let the ball leave a sticky
 * wall, cancel a one-touch state, or fire a double-tap action (dash, high jump, teleport) that
 * MgrGamePlay has armed. Speed is kept in the static currentVeclocity, which is written here and
 * by updateBallState. updateBallActionState tints the sprite and can start a looping tutorial
 * whose flag halts FixedUpdate.
 */
using UnityEngine;
using System.Collections;

public class BounceBallNew : MonoBehaviour
{
	/// <summary>
	/// Parent transform, taken as the grid map; the death particle is attached under it.
	/// </summary>
	private Transform m_gridMap;
	/// <summary>
	/// Static, so every instance and outside code share one value, in world units per second; x
	/// comes from steering, dashes and teleports, y from updatePositionY.
	/// </summary>
	public static Vector3 currentVeclocity = new Vector2();
	private Rigidbody2D m_rigidbody2D;
	/// <summary>
	/// Time.time of the last left press seen while an action was armed; a second press within
	/// doubleTapTime of it fires the action.
	/// </summary>
	private float doubleLeftTapTime; 
	private float doubleRightTapTime;
	private float lastDecreaseTime;
	/// <summary>
	/// Grows by deltaTime every frame that input is read; a press cannot cancel a one-touch state
	/// until it reaches 0.3 s.
	/// </summary>
	public static float limitTouchCurrentTime = 0;
	/// <summary>
	/// Update reads input only while this is true.
	/// </summary>
	public static bool isEnableBallControll = false;
	/// <summary>
	/// Last state passed to updateBallState; updatePositionY reads it for the PickLaunchFlighting
	/// case.
	/// </summary>
	private GAME_PLAY_BALL_STATE m_state;

	//item use
	public static bool stageItemUseTuto = false;

	private void Awake()
	{
		// Static fields keep their values between scene loads, so the flag is cleared here;
		// otherwise a stale true would halt movement on stage 40.
		stageItemUseTuto = false;
		m_gridMap = this.transform.parent;
		m_rigidbody2D = gameObject.GetComponent<Rigidbody2D>();
	}
	
	/// <summary>
	/// Fixed order each step: steer x, move and bounds-check y, then camera, then broadcast the
	/// result in multiplayer.
	/// </summary>
	private void FixedUpdate()
	{
		// While the stage-40 tutorial flag is set the ball does not move at all; a dash in
		// updateInput clears the flag.
		if( stageItemUseTuto == true && UserData.instance.getCurrentStageIndex() == 40 )
			return;
		// In multiplayer, steering works only in the PLAY state, but vertical motion and the
		// camera still update.
		if( MgrGamePlay.Instance.getGamePlayType() != GAME_PLAY_TYPE.MULTI_PLAY || ( MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.MULTI_PLAY && MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY ) ) {
			updatePositionX();
		}

		updatePositionY();

		// With animation true the camera eases vertically, and on narrow maps its x is not forced
		// back to 0.
		updateMoveMap(true);

		if( MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.MULTI_PLAY ) {
			MgrGPG.instance.gameService.BroadCastPosition( transform.position.x, transform.position.y );
		}
	}

	private void Update()
	{
		// A zero timeScale means the game is paused, so presses are not read.
		if( Time.timeScale > 0 && isEnableBallControll == true) {
			updateInput();
		}
	}
	
	/// <summary>
	/// Holding a direction adds ballSpeedX*deltaTime, clamped to ±ballMaxVelocityX; releasing damps
	/// x by 0.8 each step. Steering is blocked while a touch state is active, and in the direction
	/// of a running ActionLeft/ActionRight.
	/// </summary>
	private void updatePositionX()
	{
		bool moveLeft = false;
		bool moveRight = false;
		
		// On phones a held touch steers by screen half; a touch exactly on the middle column
		// steers neither way.
		if (MgrGamePlay.Instance.canTouchArea() && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
		{
			moveLeft = (Input.GetMouseButton(0) && (Screen.width / 2 > Input.mousePosition.x));
			moveRight = (Input.GetMouseButton(0) && (Screen.width / 2 < Input.mousePosition.x));
		}
		else
		{
			moveLeft = Input.GetKey(KeyCode.LeftArrow);
			moveRight = Input.GetKey(KeyCode.RightArrow);
		}

		GAME_PLAY_BALL_TOUCH_STATE tmpBallTouchState = MgrGamePlay.Instance.getBallTouchState();

		GAME_PLAY_BALL_STATE tmpBallState = MgrGamePlay.Instance.getBallState();

		// While in ActionLeft, holding left falls through every branch, so a dash velocity stays
		// as it is, undamped and unclamped.
		if (moveLeft && tmpBallTouchState == GAME_PLAY_BALL_TOUCH_STATE.None && moveLeft && tmpBallState != GAME_PLAY_BALL_STATE.ActionLeft)
		{ 
				currentVeclocity.x -= MgrGamePlay.Instance.ballSpeedX * Time.deltaTime;
				
				if (currentVeclocity.x < -MgrGamePlay.Instance.ballMaxVelocityX)
				{
					currentVeclocity.x = -MgrGamePlay.Instance.ballMaxVelocityX;
				}
		}
		else if (moveRight && tmpBallTouchState == GAME_PLAY_BALL_TOUCH_STATE.None && moveRight && tmpBallState != GAME_PLAY_BALL_STATE.ActionRight)
		{
				currentVeclocity.x += MgrGamePlay.Instance.ballSpeedX * Time.deltaTime;
				
				if (currentVeclocity.x > MgrGamePlay.Instance.ballMaxVelocityX)
				{
					currentVeclocity.x = MgrGamePlay.Instance.ballMaxVelocityX;
				}
		}
		else if (	tmpBallState != GAME_PLAY_BALL_STATE.ActionLeft && tmpBallState != GAME_PLAY_BALL_STATE.ActionRight ) {
				// Example: with no input, x = 5 becomes 4, 3.2, 2.56 over three steps and
				// approaches 0 without reaching it.
				currentVeclocity.x *= 0.8f;
		}
	}

	/// <summary>
	/// Runs in three stages each frame: handle a one-touch (Once) state, stop if the ball still
	/// ignores input, then check double taps. A press opposite a running dash also returns the ball
	/// to None.
	/// </summary>
	private void updateInput()
	{
		limitTouchCurrentTime += Time.deltaTime;
		
		GAME_PLAY_BALL_TOUCH_STATE tmpBallTouchState = MgrGamePlay.Instance.getBallTouchState();
		GAME_PLAY_BALL_STATE tmpBallState = MgrGamePlay.Instance.getBallState();
		GAME_PLAY_BALL_ACTION_STATE tmpBallActionState = MgrGamePlay.Instance.getBallActionState();
		
		bool leftPressed = false;
		bool rightPressed = false;
		
		bool leftReleased = false;
		bool rightReleased = false;
		
		// Press and release flags are edges for this frame only, split by screen half on phones
		// and by arrow key elsewhere.
		if (MgrGamePlay.Instance.canTouchArea() && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
		{
			leftPressed = (Input.GetMouseButtonDown(0) && (Screen.width / 2 > Input.mousePosition.x));
			rightPressed = (Input.GetMouseButtonDown(0) && (Screen.width / 2 < Input.mousePosition.x));
			
			leftReleased = (Input.GetMouseButtonUp(0) && (Screen.width / 2 > Input.mousePosition.x));
			rightReleased = (Input.GetMouseButtonUp(0) && (Screen.width / 2 < Input.mousePosition.x));
		}
		else
		{
			leftPressed = Input.GetKeyDown(KeyCode.LeftArrow);
			rightPressed = Input.GetKeyDown(KeyCode.RightArrow);
			
			leftReleased = Input.GetKeyUp(KeyCode.LeftArrow);
			rightReleased = Input.GetKeyUp(KeyCode.RightArrow);
		}
		
		// The Once state means the ball waits for a single press or release before normal control
		// resumes.
		if (tmpBallTouchState == GAME_PLAY_BALL_TOUCH_STATE.Once) 
		{
			if (tmpBallState == GAME_PLAY_BALL_STATE.Sticky)
			{
				if (leftPressed || rightPressed)
				{
					// updatePositionY looks for the sticky block in the column opposite
					// stickyDirection, so this jump leaves the wall along stickyDirection.
					// Example: stickyDirection -1 gives x = -0.7 plus an upward
					// stickyBlockJumpSpeed.
					currentVeclocity = new Vector2(0.7f * MgrGamePlay.Instance.stickyDirection
						                               , MgrGamePlay.Instance.stickyBlockJumpSpeed);
					
					MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
					MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.None);
					
					// Local copies are updated too, so the same press carries on into the
					// double-tap check below in this frame.
					tmpBallState = GAME_PLAY_BALL_STATE.None;
					tmpBallTouchState = GAME_PLAY_BALL_TOUCH_STATE.None;
					
					MgrSound.instance.PlayFX("sn3");
				}
			}
			else 
			{
				// A press is ignored until 0.3 s have gathered in the timer, or when the pointer
				// is in the top 20% of the screen. The pointer check reads the mouse position even
				// on the keyboard path.
				if (limitTouchCurrentTime < 0.3f || (Input.mousePosition.y > Screen.height * 0.8f) )
				{
					return;
				}
				
				// While an item is selected or attached, the Once state is kept.
				if( ( MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.SELECTED_ITEM || MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.ATTACHED_ITEM ) )
					return;

				if (leftPressed || leftReleased)
				{
					// A press or a release on either side ends the Once state and cuts horizontal
					// speed to 52%; x = 4 becomes 2.08.
					currentVeclocity.x *= 0.52f;
					
					MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
					MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.None);
					
					tmpBallState = GAME_PLAY_BALL_STATE.None;
					tmpBallTouchState = GAME_PLAY_BALL_TOUCH_STATE.None;
				}
				
				if (rightPressed || rightReleased)
				{
					currentVeclocity.x *= 0.52f;
					
					MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
					MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.None);
					
					tmpBallState = GAME_PLAY_BALL_STATE.None;
					tmpBallTouchState = GAME_PLAY_BALL_TOUCH_STATE.None;
				}
			}
		}

		// Reached with None once a cancel above has run; an Ignore state, or a Once state that
		// nothing ended, stops input here.
		if (tmpBallTouchState == GAME_PLAY_BALL_TOUCH_STATE.Ignore || tmpBallTouchState == GAME_PLAY_BALL_TOUCH_STATE.Once )
		{
			return;
		}
		
		float dir = 0.0f;

		// Double taps count only while an action is armed; a right press is checked first, so left
		// is skipped when both arrive in one frame.
		if (tmpBallActionState != GAME_PLAY_BALL_ACTION_STATE.None  ) {

			if( rightPressed ) {
				// Example: doubleTapTime 0.3, a right press at 10.0 stores 10.0; a second press at
				// 10.2 is under 10.3, so dir becomes 1. The time is stored on every press either
				// way.
				if( Time.time < doubleRightTapTime + MgrGamePlay.Instance.doubleTapTime ) {
					dir = 1.0f;
				}
				
				doubleRightTapTime = Time.time;
			} else if( leftPressed ) {
				if( Time.time < doubleLeftTapTime + MgrGamePlay.Instance.doubleTapTime ) {
					dir = -1.0f;
				}
				
				doubleLeftTapTime = Time.time;
			}

			if( dir != 0.0f ) {
				// A dash: full doubleJumpPower sideways with a small lift of 0.2 of it. The Action
				// state stops steering and damping from changing it.
				if (tmpBallActionState == GAME_PLAY_BALL_ACTION_STATE.DoubleJump_0) {

					//item use
					if( stageItemUseTuto == true && UserData.instance.getCurrentStageIndex() == 40 ) {
						stageItemUseTuto = false;
						FrameMainGamePlay tmpFrame = RootData.instance.m_root.GetFrame(FRAME_NAME.MainGamePlay) as FrameMainGamePlay;
						tmpFrame.itemUseFocusObject.SetActive(false);
					}
					
					if (dir < 0) {
						MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.ActionLeft);
					} else {
						MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.ActionRight);
					}

					currentVeclocity.x = MgrGamePlay.Instance.doubleJumpPower * 1.0f * dir;
					currentVeclocity.y = MgrGamePlay.Instance.doubleJumpPower * 0.2f;
					
					MgrSound.instance.PlayFX("sn8");
					
					// The armed action is spent, so each pickup gives one use.
					MgrGamePlay.Instance.setBallActionState(GAME_PLAY_BALL_ACTION_STATE.None);

				} else if (tmpBallActionState == GAME_PLAY_BALL_ACTION_STATE.DoubleJump_1)
				{
					// A high jump: dir only decides that it fires; y is replaced and x is kept.
					currentVeclocity.y = MgrGamePlay.Instance.doubleJumpPower;
					
					MgrSound.instance.PlayFX("sn8");
					
					MgrGamePlay.Instance.setBallActionState(GAME_PLAY_BALL_ACTION_STATE.None);
				}
				else if (tmpBallActionState == GAME_PLAY_BALL_ACTION_STATE.Teleport)
				{
					MgrSound.instance.PlayFX("sn8");
					
					if (dir < 0.0f)
					{
						Vector2 nextPosition = new Vector2(this.transform.localPosition.x - MgrGamePlay.Instance.screenCellSize * 2, this.transform.localPosition.y);
						GamePlayObject nextCollision = MgrGamePlay.Instance.getCollisionObject(nextPosition.x, nextPosition.y);
						if (nextCollision != null && nextCollision.canPass() == false)
						{
							GamePlayObject nextNextCollision = MgrGamePlay.Instance.getCollisionObject(nextCollision.transform.localPosition.x - MgrGamePlay.Instance.screenCellSize, nextCollision.transform.localPosition.y);
							
							// If the target lies past the solid object's far half and the cell
							// beyond it is free, the ball lands in that free cell. Otherwise it is
							// placed against the object's near side, or against the near side of
							// the object after it if that one is also solid.
							if (nextPosition.x < nextCollision.transform.localPosition.x - MgrGamePlay.Instance.screenCellSize / 2)
							{
								if (nextNextCollision == null || nextNextCollision.canPass() == true)
								{
									nextPosition.x = nextCollision.transform.localPosition.x - MgrGamePlay.Instance.screenCellSize;
								}
								else
								{
									GamePlayObject tmpCollision = MgrGamePlay.Instance.getCollisionObject(nextCollision.transform.localPosition.x + MgrGamePlay.Instance.screenCellSize, nextCollision.transform.localPosition.y);
									
									if (tmpCollision != null && tmpCollision.canPass() == false)
									{
										nextPosition.x = tmpCollision.transform.localPosition.x + MgrGamePlay.Instance.screenCellSize / 2 + MgrGamePlay.Instance.ballSize / 2;
									}
									else
									{
										// Example: cell 1, ball 0.8, start x 5, target 3 with a
										// solid object centred at 3. The target is not under 2.5
										// and the cell at 4 is free, so x becomes 3 + 0.5 + 0.4 =
										// 3.9, a jump of 1.1 in place of 2.
										nextPosition.x = nextCollision.transform.localPosition.x + MgrGamePlay.Instance.screenCellSize / 2 + MgrGamePlay.Instance.ballSize / 2;
									}
								}
							}
							else
							{
								GamePlayObject tmpCollision = MgrGamePlay.Instance.getCollisionObject(nextCollision.transform.localPosition.x + MgrGamePlay.Instance.screenCellSize, nextCollision.transform.localPosition.y);
								
								if (tmpCollision != null && tmpCollision.canPass() == false)
								{
									nextPosition.x = tmpCollision.transform.localPosition.x + MgrGamePlay.Instance.screenCellSize / 2 + MgrGamePlay.Instance.ballSize / 2;
								}
								else
								{
									nextPosition.x = nextCollision.transform.localPosition.x + MgrGamePlay.Instance.screenCellSize / 2 + MgrGamePlay.Instance.ballSize / 2;
								}
							}
						}
						
						// After the jump the ball moves at full steering speed in the jump
						// direction.
						currentVeclocity.x = -MgrGamePlay.Instance.ballMaxVelocityX;
						this.transform.localPosition = nextPosition;
					}
					else
					{
						// Mirror of the left case, with every offset and comparison reversed.
						Vector2 nextPosition = new Vector2(this.transform.localPosition.x + MgrGamePlay.Instance.screenCellSize * 2, this.transform.localPosition.y);
						GamePlayObject nextCollision = MgrGamePlay.Instance.getCollisionObject(nextPosition.x, nextPosition.y);
						if (nextCollision != null && nextCollision.canPass() == false)
						{
							GamePlayObject nextNextCollision = MgrGamePlay.Instance.getCollisionObject(nextCollision.transform.localPosition.x + MgrGamePlay.Instance.screenCellSize, nextCollision.transform.localPosition.y);
							
							if (nextPosition.x > nextCollision.transform.localPosition.x + MgrGamePlay.Instance.screenCellSize / 2)
							{
								if (nextNextCollision == null || nextNextCollision.canPass() == true)
								{
									nextPosition.x = nextCollision.transform.localPosition.x + MgrGamePlay.Instance.screenCellSize;
								}
								else
								{
									GamePlayObject tmpCollision = MgrGamePlay.Instance.getCollisionObject(nextCollision.transform.localPosition.x - MgrGamePlay.Instance.screenCellSize, nextCollision.transform.localPosition.y);
									
									if (tmpCollision != null && tmpCollision.canPass() == false)
									{
										nextPosition.x = tmpCollision.transform.localPosition.x - MgrGamePlay.Instance.screenCellSize / 2 - MgrGamePlay.Instance.ballSize / 2;
									}
									else
									{
										nextPosition.x = nextCollision.transform.localPosition.x - MgrGamePlay.Instance.screenCellSize / 2 - MgrGamePlay.Instance.ballSize / 2;
									}
								}
							}
							else
							{
								GamePlayObject tmpCollision = MgrGamePlay.Instance.getCollisionObject(nextCollision.transform.localPosition.x - MgrGamePlay.Instance.screenCellSize, nextCollision.transform.localPosition.y);
								
								if (tmpCollision != null && tmpCollision.canPass() == false)
								{
									nextPosition.x = tmpCollision.transform.localPosition.x - MgrGamePlay.Instance.screenCellSize / 2 - MgrGamePlay.Instance.ballSize / 2;
								}
								else
								{
									nextPosition.x = nextCollision.transform.localPosition.x - MgrGamePlay.Instance.screenCellSize / 2 - MgrGamePlay.Instance.ballSize / 2;
								}
							}
						}
						
						currentVeclocity.x = MgrGamePlay.Instance.ballMaxVelocityX;
						this.transform.localPosition = nextPosition;
					}
					
					MgrGamePlay.Instance.setBallActionState(GAME_PLAY_BALL_ACTION_STATE.None);
				}
			}
		}

		// Pressing opposite a running dash ends it, so steering and damping apply again.
		if (leftPressed) {
			if( tmpBallState == GAME_PLAY_BALL_STATE.ActionRight ) {
				Debug.Log( "ballState ActionRight -> None" );
				MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
			}
		} 
		
		if (rightPressed) {
			if( tmpBallState == GAME_PLAY_BALL_STATE.ActionLeft ) {				
				Debug.Log( "ballState ActionLeft -> None" );
				MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
			}
		} 
	}
	
	/// <summary>
	/// Launch flights take their velocity from currentLaunchPower, and LaunchReady holds the ball
	/// still. Sticky slides the transform at stickyBlockDropSpeed, DropItem falls at the parachute
	/// rates, and any other state falls under gravity. After the move, the bounds are checked while
	/// in PLAY.
	/// </summary>
	private void updatePositionY()
	{
		if (MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.HorizontalLaunchFlighting || m_state == GAME_PLAY_BALL_STATE.PickLaunchFlighting)
		{
			currentVeclocity = MgrGamePlay.Instance.currentLaunchPower;
			m_rigidbody2D.MovePosition((Vector2)(this.transform.position + currentVeclocity * Time.deltaTime));
		}
		else
		{
			if (MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.LaunchReady)
			{
			}
			else if (MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.Sticky)
			{
				// The ball slides by moving the transform directly, not the Rigidbody2D.
				this.transform.localPosition += new Vector3(0, Time.deltaTime * MgrGamePlay.Instance.stickyBlockDropSpeed, 0);
				
				Vector2 tmp_1 = MgrGamePlay.Instance.getCoordinate(this.transform.localPosition);
				// Checks two cells in the column behind the ball, at its centre and one ball size
				// lower; sticky ends only when neither holds a GamePlayObject_19.
				Vector2 tmp_2 = MgrGamePlay.Instance.getCoordinate(this.transform.localPosition + new Vector3(0, -MgrGamePlay.Instance.ballSize, 0));
				
				GamePlayObject_19 tmpObj_1 = MgrGamePlay.Instance.getObject((int)(tmp_1.x + MgrGamePlay.Instance.stickyDirection * -1.0f)
				                                                            , (int)(tmp_1.y)) as GamePlayObject_19;
				GamePlayObject_19 tmpObj_2 = MgrGamePlay.Instance.getObject((int)(tmp_2.x + MgrGamePlay.Instance.stickyDirection * -1.0f)
				                                                            , (int)(tmp_2.y)) as GamePlayObject_19;
				
				
				if (tmpObj_1 == null && tmpObj_2 == null)
				{
					MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
				}
			}
			else if( MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.DropItem ) {
				// y is set from parachuteDropSpeed*deltaTime, and the whole vector is then scaled
				// by parachuteMoveRate*deltaTime when moved.
				currentVeclocity.y = MgrGamePlay.Instance.parachuteDropSpeed * Time.deltaTime;
				m_rigidbody2D.MovePosition( (Vector2) (this.transform.position + currentVeclocity * MgrGamePlay.Instance.parachuteMoveRate * Time.deltaTime));
			}
			else
			{
				// ballDropMaxSpeed is a negative floor because of Mathf.Max. Example: y -9.8,
				// gravity 30, deltaTime 0.02 gives -10.4, which a floor of -10 clamps to -10.
				currentVeclocity.y = Mathf.Max( MgrGamePlay.Instance.ballDropMaxSpeed, currentVeclocity.y - MgrGamePlay.Instance.ballGravity * Time.deltaTime);
				m_rigidbody2D.MovePosition((Vector2)(this.transform.position + currentVeclocity * Time.deltaTime));
			}
		}
		
		
		if (MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY)
		{
			// Example with cell 1, screenCellCountY 10 and cellCountY 30: the ball dies above y 6
			// or below -30 + 5 - 1 = -26.
			float maxYPosition = (MgrGamePlay.Instance.screenCellCountY / 2 + 1) * MgrGamePlay.Instance.screenCellSize;
			
			float minYPosition = MgrGamePlay.Instance.currentGridMapData.cellCountY * -MgrGamePlay.Instance.screenCellSize + (MgrGamePlay.Instance.screenCellCountY * MgrGamePlay.Instance.screenCellSize / 2) - MgrGamePlay.Instance.screenCellSize;
			
			
			
			// With screenCellCountX 6 and cellCountX 20, the allowed x range is -4 to 21 - 3 = 18.
			float minXPosition = (MgrGamePlay.Instance.screenCellCountX / 2 + 1) * -MgrGamePlay.Instance.screenCellSize;
			float maxXPosition = ( MgrGamePlay.Instance.currentGridMapData.cellCountX + 1 ) * MgrGamePlay.Instance.screenCellSize - ( MgrGamePlay.Instance.screenCellCountX * MgrGamePlay.Instance.screenCellSize / 2);
			
			if (this.transform.localPosition.y > maxYPosition || this.transform.localPosition.y < minYPosition ||
			  	 this.transform.localPosition.x < minXPosition || this.transform.localPosition.x > maxXPosition)
			{ 
				if( GameDebug.LOG ) Debug.Log("DEAD LINE");
				MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.DEAD);
			}
		}
	}
	
	/// <summary>
	/// The camera x equals the ball x clamped to [0, map width − screen width]. Example: 20 cells,
	/// 6 on screen, cell 1 gives a range of 0 to 14; a ball at 9 puts the camera at 9. If the map
	/// is no wider than the screen, x is reset to 0 only when animation is false.
	/// </summary>
	public void updateMoveMap(bool animation = false)
	{
		Camera tmpCamera = RootData.instance.m_camera;
		
		float mapWidth = MgrGamePlay.Instance.currentGridMapData.cellCountX * MgrGamePlay.Instance.screenCellSize;
		float maxX = mapWidth - MgrGamePlay.Instance.screenCellCountX * MgrGamePlay.Instance.screenCellSize;
		
		if (maxX > 0.0f)
		{
			
			float tmpLocalPositionX = Mathf.Max(0.0f, this.transform.localPosition.x);
			float percent = Mathf.Min(1.0f, tmpLocalPositionX / maxX);
			
			
			RootData.instance.m_camera.transform.localPosition = new Vector3(maxX * percent, RootData.instance.m_camera.transform.localPosition.y, 0.0f);
		}
		else if (!animation)
		{
			RootData.instance.m_camera.transform.localPosition = new Vector3(0, RootData.instance.m_camera.transform.localPosition.y, 0.0f);
		}
		
		Vector2 tmpBallPosition = MgrGamePlay.Instance.getPosition((int)MgrGamePlay.Instance.lastBouncedPoint.x
		                                                           , (int)MgrGamePlay.Instance.lastBouncedPoint.y);

		float tmpBouncePointYGap = Mathf.Abs(tmpBallPosition.y - this.transform.localPosition.y);
		
		// Small bounces keep the camera on the last bounce point so it stays still. Once the ball
		// is more than a third of the screen height from that point, the camera follows the ball.
		if (tmpBouncePointYGap > RootData.instance.m_realScreenSize.y / 3)
		{
			float tmpHeight = MgrGamePlay.Instance.currentGridMapData.cellCountY * MgrGamePlay.Instance.screenCellSize;
			
			float maxY = tmpHeight - MgrGamePlay.Instance.screenCellCountY * MgrGamePlay.Instance.screenCellSize;
			if (maxY > 0.0f)
			{
				// The camera y is minus the clamp of −y to [0, maxY], so it only moves downward
				// into the map.
				float tmpPositionY = Mathf.Max(0.0f, -this.transform.localPosition.y);
				float percent = Mathf.Min(1.0f, tmpPositionY / maxY);
				
				float tmpY = -maxY * percent; // 올림
				
				if (animation)
				{
					// Closes deltaTime*10 of the gap per call; at a 0.02 s step that is 20%, so a
					// gap of 5 shrinks by 1.
					tmpCamera.transform.localPosition = new Vector3(tmpCamera.transform.localPosition.x
					                                                , tmpCamera.transform.localPosition.y + ((tmpY - tmpCamera.transform.localPosition.y) * Time.deltaTime * 10.0f)
					                                                , 0.0f);
				}
				else
				{
					tmpCamera.transform.localPosition = new Vector3(tmpCamera.transform.localPosition.x, tmpY, 0.0f);
				}
			}
			else if (!animation)
			{
				tmpCamera.transform.localPosition = new Vector3(tmpCamera.transform.localPosition.x, 0.0f, 0.0f);
			}
		}
		else
		{
			float tmpHeight = MgrGamePlay.Instance.currentGridMapData.cellCountY * MgrGamePlay.Instance.screenCellSize;
			
			float maxY = tmpHeight - MgrGamePlay.Instance.screenCellCountY * MgrGamePlay.Instance.screenCellSize;

			if (maxY > 0.0f)
			{
				float tmpPositionY = Mathf.Max(0.0f, -tmpBallPosition.y);
				float percent = Mathf.Min(1.0f, tmpPositionY / maxY);
				
				float tmpY = -maxY * percent; // 올림
				
				if (animation)
				{
					tmpCamera.transform.localPosition = new Vector3(tmpCamera.transform.localPosition.x
					                                                , tmpCamera.transform.localPosition.y + ((tmpY - tmpCamera.transform.localPosition.y) * Time.deltaTime * 10.0f)
					                                                , 0.0f);
				}
				else
				{
					tmpCamera.transform.localPosition = new Vector3(tmpCamera.transform.localPosition.x, tmpY, 0.0f);
				}
			}
			else if (!animation)
			{
				tmpCamera.transform.localPosition = new Vector3(tmpCamera.transform.localPosition.x, 0.0f, 0.0f);
			}
		}
	}
	
	/// <summary>
	/// Tints the sprite by armed action, with grey for none. The dash action also starts the
	/// tutorial loop on stage 40.
	/// </summary>
	public void updateBallActionState(GAME_PLAY_BALL_ACTION_STATE _state)
	{
		if (_state == GAME_PLAY_BALL_ACTION_STATE.DoubleJump_0) 
		{ 
			this.GetComponent<UISprite>().color = new Color(1.0f, 0.49f, 0.0f);
			if(UserData.instance.getCurrentStageIndex() == 40 )
				StartCoroutine(StartItemUseTutorial());
		}
		else if (_state == GAME_PLAY_BALL_ACTION_STATE.DoubleJump_1)
		{
			this.GetComponent<UISprite>().color = new Color(0.265f, 0.937f, 1.0f);
		}
		else if (_state == GAME_PLAY_BALL_ACTION_STATE.Teleport)
		{
			this.GetComponent<UISprite>().color = new Color(0.827f, 0.305f, 1.0f);
		}
		else if (_state == GAME_PLAY_BALL_ACTION_STATE.PowerFul)
		{
			this.GetComponent<UISprite>().color = new Color(0.75f, 1.0f, 0.65f);
		}
		else
		{
			this.GetComponent<UISprite>().color = new Color(0.86f, 0.86f, 0.86f);
		}
	}
	
	/// <summary>
	/// Launch, dash and parachute states start from zero velocity; Clear hides the ball; Dead hides
	/// it and plays the death effect at its spot. Every other state shows the ball and hands
	/// physics velocity back to manual motion. The new state is stored last in every case.
	/// </summary>
	public void updateBallState(GAME_PLAY_BALL_STATE _state)
	{
		if (_state == GAME_PLAY_BALL_STATE.LaunchReady)
		{
			currentVeclocity.y = 0.0f;
			currentVeclocity.x = 0.0f;
		}
		else if (_state == GAME_PLAY_BALL_STATE.HorizontalLaunchFlighting)
		{
			currentVeclocity.y = 0.0f;
			currentVeclocity.x = 0.0f;
		}
		else if (_state == GAME_PLAY_BALL_STATE.PickLaunchFlighting)
		{
			currentVeclocity.y = 0.0f;
			currentVeclocity.x = 0.0f;
		}
		else if ( _state == GAME_PLAY_BALL_STATE.ActionLeft || _state == GAME_PLAY_BALL_STATE.ActionRight ) {
			currentVeclocity.y = 0.0f;
			currentVeclocity.x = 0.0f;
		} 
		else if (_state == GAME_PLAY_BALL_STATE.Clear)
		{
			this.gameObject.SetActive(false);
		}
		else if (_state == GAME_PLAY_BALL_STATE.Dead)
		{
			this.gameObject.SetActive(false);
			MgrGamePlay.Instance.playAttachParticle("effect_ball_dead", m_gridMap, this.transform.localPosition);
			MgrSound.instance.PlayFX("sn5"); 
		}
		else if (_state == GAME_PLAY_BALL_STATE.DropItem)
		{
			currentVeclocity.y = 0.0f;
			currentVeclocity.x = 0.0f;
		}
		else
		{
			this.gameObject.SetActive(true);
			
			// Velocity held by the Rigidbody2D is added into currentVeclocity and then zeroed, so
			// the body carries on at that speed only through MovePosition.
			currentVeclocity.x += m_rigidbody2D.velocity.x;
			currentVeclocity.y += m_rigidbody2D.velocity.y;
			
			m_rigidbody2D.velocity = Vector3.zero;
			m_rigidbody2D.angularVelocity = 0.0f;
			
			// The collider is made solid again on return to normal states.
			m_rigidbody2D.GetComponent<CircleCollider2D>().isTrigger = false;
		}
		
		m_state = _state;
	}

	/// <summary>
	/// Loops a hand and double-tap animation over the item-use overlay, one pass about 2.6 s long,
	/// while stageItemUseTuto stays true. The flag is checked only at the top of each pass, so a
	/// pass already running finishes before the overlay is hidden.
	/// </summary>
	private IEnumerator StartItemUseTutorial()
	{
		stageItemUseTuto = true;
		FrameMainGamePlay tmpFrame = RootData.instance.m_root.GetFrame(FRAME_NAME.MainGamePlay) as FrameMainGamePlay;

	
		while( stageItemUseTuto == true ) {	

			tmpFrame.itemUseFocusObject.SetActive(true);
						
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_hand").gameObject.SetActive(false);
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_hand2").gameObject.SetActive(false);
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_animation").gameObject.SetActive(false);
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_double").gameObject.SetActive(false);
			
			// The tweens are reset each pass so the hands replay from their start point.
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_hand").GetComponent<TweenPosition>().ResetToBeginning();
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_hand2").GetComponent<TweenPosition>().ResetToBeginning();
			
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_hand").gameObject.SetActive(true);
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_hand").GetComponent<TweenPosition>().PlayForward();
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_double").gameObject.SetActive(true);
			
			yield return new WaitForSeconds(0.2f);
			
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_animation").GetComponent<UISpriteAnimation>().framesPerSecond = 12;
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_animation").gameObject.SetActive(true);

			yield return new WaitForSeconds(0.1f);
		
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_animation").gameObject.SetActive(false);
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_animation").GetComponent<UISpriteAnimation>().framesPerSecond = 0;
			
			
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_hand").gameObject.SetActive(false);
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_hand2").gameObject.SetActive(true);
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_hand2").GetComponent<TweenPosition>().PlayForward();
			
			yield return new WaitForSeconds(0.2f);
			
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_animation").GetComponent<UISpriteAnimation>().framesPerSecond = 12;
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_animation").gameObject.SetActive(true);

			yield return new WaitForSeconds(0.1f);

			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_animation").GetComponent<UISpriteAnimation>().framesPerSecond = 0;
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_animation").gameObject.SetActive(false);
			
			yield return new WaitForSeconds(1.0f);
			
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_hand2").gameObject.SetActive(false);
			tmpFrame.itemUseFocusObject.transform.FindChild("sprite_double").gameObject.SetActive(false);

			yield return new WaitForSeconds(1.0f);

		}
		tmpFrame.itemUseFocusObject.SetActive(false);
	}
}
