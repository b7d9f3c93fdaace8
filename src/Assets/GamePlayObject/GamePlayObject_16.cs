/*
 * Turns the block into a rotating launcher that holds the ball in place, steps through eight aim
 * directions on a timer, and fires the ball in the current direction on a mouse click.
 * onTriggerEnterBall captures the ball and onUpdate keeps it pinned while nextDirection advances
 * the aim. A click resolves the neighbouring grid cell in the aim direction. The ball is then
 * handed to a neighbouring launcher, stopped by a solid block, or launched with MgrGamePlay's
 * pick-launch power. currentCollider is the shared state: non-null while a ball is held, and
 * cleared whenever the ball leaves.
 */
using UnityEngine;

public class GamePlayObject_16 : GamePlayBlock
{
	/// <summary>
	/// Time.time of the last aim step, compared against pickLaunchDelayTime to pace the rotation.
	/// </summary>
	private float lastCheckTime = 0;

	private Collider2D currentCollider;

	/// <summary>
	/// Stays at -1 until the first aim step after a capture, so a click cannot launch before a
	/// direction is shown; nextDirection turns -1 into 0.
	/// </summary>
	private int currentVectorIndex = -1;

	/// <summary>
	/// Aim directions clockwise from straight up (index 0) through right (2), down (4) and left
	/// (6); diagonals are not normalised, so each of their components is a full unit.
	/// </summary>
	private static Vector3[] launcherVectors = new Vector3[8] { 
		new Vector3(0, 1f),
		new Vector3(1f, 1f),
		new Vector3(1f, 0),
		new Vector3(1f, -1f),
		new Vector3(0, -1f),
		new Vector3(-1f, -1f),
		new Vector3(-1f, 0),
		new Vector3(-1f, 1f)
	};

	protected override void onInit()
	{
		base.onInit();

		// Marks this block as a launcher, which is how another launcher's click code recognises it
		// as a hand-off target.
		isLauncher = true;
		isSideBounds = false;
		jumpPower = 0;
		collisionOverlapGroup = 1;
	}

	public override void onStart()
	{
		base.onStart();

		sprite.spriteName = "gameplay_object_" + type;
		currentVectorIndex = -1;
		currentCollider = null;
	}

	protected override void onTriggerEnterBall(Collider2D collider)
	{
		base.onTriggerEnterBall(collider);
        
		// Resetting the index restarts the aim from up each time a ball is (re)captured, including
		// the re-seat calls made after a blocked shot.
		currentVectorIndex = -1;
		currentCollider = collider;
		currentCollider.transform.localPosition = transform.localPosition;
		MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.LaunchReady);
		MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.Ignore);
	}

	protected override void onUpdate()
	{
		base.onUpdate();

		// 모서리 반사 발사대 체크
		if (currentCollider != null && MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY) {
			// All three must hold: a fresh click, a touchable area, and an aim already chosen.
			if (Input.GetMouseButtonDown(0) && MgrGamePlay.Instance.canTouchArea() && currentVectorIndex >= 0) {
				Vector3 direction = launcherVectors[currentVectorIndex];
				sprite.spriteName = "gameplay_object_" + type;

				// Grid y grows in the opposite sense to the vector's y, hence the negation; e.g.
				// index 1 (1,1) at cell (4,6) checks cell (5,5).
				GamePlayObject obj = MgrGamePlay.Instance.getObject(x + (int)direction.x, y + (int)(-direction.y));
				// Each case spawns the flight effect on the side opposite the aim, with offsets of
				// 15 on an axis or 7 on both for diagonals, rotated to match.
				if (currentVectorIndex == 0) {
					MgrGamePlay.Instance.playAttachParticle ("effect_block_flight_2", transform.parent, transform.localPosition + new Vector3(0, -15, 0), new Vector3(90, 0, 0));
				} else if (currentVectorIndex == 1) {
					MgrGamePlay.Instance.playAttachParticle ("effect_block_flight_2", transform.parent, transform.localPosition + new Vector3(-7, -7, 0), new Vector3(45, -90, 0));
				}
				else if (currentVectorIndex == 2) {
					MgrGamePlay.Instance.playAttachParticle ("effect_block_flight_2", transform.parent, transform.localPosition + new Vector3(-15, 0, 0), new Vector3(0, -90, 0));
				}
				else if (currentVectorIndex == 3) {
					MgrGamePlay.Instance.playAttachParticle ("effect_block_flight_2", transform.parent, transform.localPosition + new Vector3(-7, 7, 0), new Vector3(-45, -90, 0));
				}
				else if (currentVectorIndex == 4) {
					MgrGamePlay.Instance.playAttachParticle ("effect_block_flight_2", transform.parent, transform.localPosition + new Vector3(0, 15, 0), new Vector3(-90, 0, 0));
				}
				else if (currentVectorIndex == 5) {
					MgrGamePlay.Instance.playAttachParticle ("effect_block_flight_2", transform.parent, transform.localPosition + new Vector3(7, 7, 0), new Vector3(-45, 90, 0));
				}
				else if (currentVectorIndex == 6) {
					MgrGamePlay.Instance.playAttachParticle ("effect_block_flight_2", transform.parent, transform.localPosition + new Vector3(15, 0, 0), new Vector3(0, 90, 0));
				}
				else if (currentVectorIndex == 7) {
					MgrGamePlay.Instance.playAttachParticle ("effect_block_flight_2", transform.parent, transform.localPosition + new Vector3(7, -7, 0), new Vector3(45, 90, 0));
				}

				// Another launcher in the target cell receives the ball at its own position, and
				// this launcher lets go.
				if (obj != null && obj.isLauncher) {
					currentCollider.transform.localPosition = obj.transform.localPosition;
					currentCollider = null;
				} else if (obj != null && !obj.canPass()) {
					MgrSound.instance.PlayFX ("sn8");

					// Hitting an enemy or the orange attack block ends the run.
					if (obj.isEnemy || obj.type == (int)GAME_PLAY_OBJECT_TYPE.AttackEnemyOrngeBlock) {
						MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.DEAD);
					}
						//방어구 블럭 처리
					else if (obj.type == (int)GAME_PLAY_OBJECT_TYPE.TerrainBlock201) {
						((GamePlayBlock)obj).broken ();
						// After the armour block breaks, the ball is recaptured here and the aim
						// restarts from up.
						onTriggerEnterBall (currentCollider);
					}
					else {
						// Disposable blocks break only when the aim points downward-diagonal or
						// down (indices 3, 4, 5); in every other case the ball just stays
						// captured.
						if (obj.isDisposable && (currentVectorIndex == 3 || currentVectorIndex == 4 || currentVectorIndex == 5)) {
							((GamePlayBlock)obj).broken();
							onTriggerEnterBall(currentCollider);
						}
						else {
							onTriggerEnterBall(currentCollider);
						}
					}
				} else {
					MgrSound.instance.PlayFX ("sn8");

					// The ball is placed one cell along the aim, e.g. index 3 puts it one cell
					// right and one cell down of the launcher.
					currentCollider.transform.localPosition = transform.localPosition + (direction * MgrGamePlay.Instance.screenCellSize);

					if (currentVectorIndex % 2 == 1) {
						// Launch velocity is the aim vector times pickLuanchPower, so a diagonal
						// shot gets the full power on both axes.
						MgrGamePlay.Instance.currentLaunchPower = direction * MgrGamePlay.Instance.pickLuanchPower;
					} else {
						MgrGamePlay.Instance.currentLaunchPower = direction * MgrGamePlay.Instance.pickLuanchPower;
					}

					MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.PickLaunchFlighting);
					MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.Ignore);
					currentCollider = null;
				}
			} else {
				// Advances the aim once per pickLaunchDelayTime; with a 0.5 s delay a full turn of
				// eight steps takes 4 s.
				if (Time.time - lastCheckTime > MgrGamePlay.Instance.pickLaunchDelayTime) {
					nextDirection();
					lastCheckTime = Time.time;
				}
                
				if (currentCollider != null) {
					// Re-pins the ball every frame while waiting so physics cannot drift it off
					// the launcher.
					currentCollider.transform.localPosition = transform.localPosition;
				}
			}	
		}
	}

	private void nextDirection()
	{
		MgrSound.instance.PlayFX ("sn9");

		// Wraps 7 back to 0; the sprite suffix shows the current aim until a launch restores the
		// plain sprite.
		currentVectorIndex = ++currentVectorIndex % launcherVectors.Length;
		sprite.spriteName = "gameplay_object_" + type + "_" + currentVectorIndex;
	}
}
