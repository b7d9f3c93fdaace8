/*
 * Block that, after the ball first lands on it, tries to step to (x, y-1) every autoMoveBlockSpeed
 * seconds, timed in FixedUpdate, moving its rigidbody up one 48-unit cell. FixedUpdate also sets
 * DEAD in PLAY when the ball's centre lies within ballSize/2 of this block's centre and a solid
 * non-mover at (x, y-1) is within 1.5 cells.
 */
using UnityEngine;

/**
-	moving landing2 block
**/
public class GamePlayObject_43 : GamePlayBlock {
	/// <summary>
	/// Set by the first top contact and cleared only by onStart, so the block keeps stepping once
	/// started.
	/// </summary>
	bool isPlaying = false;
	float lastTime = 0f;

	public GamePlayObject_43() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
		collisionOverlapGroup = 5;
	}

	public override void onStart ()
	{
		base.onStart();
		isPlaying = false;
		lastTime = 0f;
	}

	protected override void onUpdate ()
	{
		base.onUpdate();
	}

	void FixedUpdate() {
		if(isPlaying) {
			// Example: autoMoveBlockSpeed 0.5 and first contact at t=2.0 give a step on the first
			// fixed tick after 2.5, then 0.5 s after each step; a blocked cell still uses up the
			// interval.
			if(Time.time > lastTime + MgrGamePlay.Instance.autoMoveBlockSpeed) {
				lastTime = Time.time;
				nextStep();
			}
		}
		if(MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY) {
			float ballX = MgrGamePlay.Instance.ballObject.transform.localPosition.x;
			float ballY = MgrGamePlay.Instance.ballObject.transform.localPosition.y;
			float mallRadius = MgrGamePlay.Instance.ballSize / 2;

			// This ball check runs whether or not the block is moving.
			if(ballX > this.transform.localPosition.x - mallRadius) {
				if(ballY < this.transform.localPosition.y + mallRadius) {
					if(ballX < this.transform.localPosition.x + mallRadius) {
						if(ballY > this.transform.localPosition.y - mallRadius) {
							GamePlayObject gobj = MgrGamePlay.Instance.getObject(x, y-1);
							if(gobj != null && gobj.canPass() == false && gobj.isMover == false) {
								float distance = Vector2.Distance(gobj.transform.localPosition, this.transform.localPosition);
								if(distance <= MgrGamePlay.Instance.screenCellSize * 1.5f) {
									MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.DEAD);
								}
							}
						}
					}
				}
			}
		}
	}

	protected override void collisionEnterTopBall(Collision2D collision)
	{
		base.collisionEnterTopBall(collision);

		// Only the first contact starts the clock, so repeated landings don't delay the next step.
		if(isPlaying == false) {
			lastTime = Time.time;
		}
		isPlaying = true;
	}
	
	void nextStep() {
		GamePlayBlock block = MgrGamePlay.Instance.getObject(x, y - 1) as GamePlayBlock;
		if(block == null || block.canPass()) {
			y = y - 1;
			objRigidbody.MovePosition(transform.position + new Vector3(0, 48f * transform.root.localScale.x, 0));
		}
	}
}
