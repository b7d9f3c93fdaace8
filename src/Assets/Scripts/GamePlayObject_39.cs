/*
 * Block that steps to grid cell (x, y-1) 0.15 s after the ball lands on it during PLAY, moving its
 * rigidbody up one 48-unit cell scaled by the root's x scale. Each onUpdate in PLAY also sets DEAD
 * when the ball sits over it and a solid non-mover at (x, y-1) is within 1.5 cells.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
-	stepped on trap
**/
public class GamePlayObject_39 : GamePlayBlock {

	public GamePlayObject_39() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
		collisionOverlapGroup = 5;
	}

	protected override void collisionEnterTopBall(Collision2D collision)
	{
		// Contacts outside PLAY are ignored, base handling included.
		if(MgrGamePlay.Instance.getGamePlayState() != GAME_PLAY_STATE.PLAY) {
			return;
		}
		base.collisionEnterTopBall(collision);

		// The as-cast makes a non-block object at (x, y-1) count as free, like an empty cell; the
		// check is made now, not when the step runs.
		GamePlayBlock block = MgrGamePlay.Instance.getObject(x, y - 1) as GamePlayBlock;
		if(block == null || block.canPass()) {
			// Started by name, so renaming delayNextStep is not caught by the compiler.
			StartCoroutine("delayNextStep");
		}
	}

	IEnumerator delayNextStep() {
		yield return new WaitForSeconds(0.15f);
		y = y - 1;
		objRigidbody.MovePosition(transform.position + new Vector3(0, 48f * transform.root.localScale.x, 0));
	}

	protected override void onUpdate ()
	{
		base.onUpdate();

		if(MgrGamePlay.Instance.getGamePlayState() == GAME_PLAY_STATE.PLAY) {
			float ballX = MgrGamePlay.Instance.ballObject.transform.localPosition.x;
			float ballY = MgrGamePlay.Instance.ballObject.transform.localPosition.y;
			float mallRadius = MgrGamePlay.Instance.ballSize / 2;

			bool isBallCollisionRight = (ballX + MgrGamePlay.Instance.ballSize / 2) >= transform.localPosition.x - MgrGamePlay.Instance.screenCellSize / 2;
			bool isBallCollisionLeft = (ballX - MgrGamePlay.Instance.ballSize / 2) <= transform.localPosition.x + MgrGamePlay.Instance.screenCellSize / 2;
			bool isBallCollisionTop = (ballY + MgrGamePlay.Instance.ballSize / 2) <= transform.localPosition.y + MgrGamePlay.Instance.screenCellSize;
			bool isBallCollisionBottom = (ballY - MgrGamePlay.Instance.ballSize / 2) >= transform.localPosition.y;

			// Example with cell 48, ballSize 24, block at (0,0): ball at (30,20) passes, as 42 ≥
			// -24, 18 ≤ 24, 32 ≤ 48 and 8 ≥ 0.
			if(isBallCollisionRight && isBallCollisionLeft && isBallCollisionTop && isBallCollisionBottom) {
				GamePlayObject gobj = MgrGamePlay.Instance.getObject(x, y-1);
				if(gobj != null && gobj.canPass() == false && gobj.isMover == false) {
					float distance = Vector2.Distance(gobj.transform.localPosition, this.transform.localPosition);
					// With a cell size of 48 the object must be within 72 units.
					if(distance <= MgrGamePlay.Instance.screenCellSize * 1.5f) {
						MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.DEAD);
					}
				}
			}
		}
	}
}
