/*
 * Block that moves to x-1 in the same collision call when the ball lands on its top, provided that
 * cell is empty, holds no GamePlayBlock, or is passable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
-	stepped on trap
**/
public class GamePlayObject_42 : GamePlayBlock {

	public GamePlayObject_42() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
		collisionOverlapGroup = 5;
	}

	protected override void onCollisionEnterBall(Collision2D collision, BoundsSide boundsSide) {
		base.onCollisionEnterBall(collision, boundsSide);
	}

	protected override void collisionEnterTopBall(Collision2D collision)
	{
		base.collisionEnterTopBall(collision);

		GamePlayBlock block = MgrGamePlay.Instance.getObject(x - 1, y) as GamePlayBlock;
		if(block == null || block.canPass()) {
			// No delay here, unlike the blocks that wait in a coroutine; x changes first because
			// the new position is computed from it.
			x = x - 1;
			this.transform.localPosition = MgrGamePlay.Instance.getPosition(x, y);
		}
	}

	IEnumerator delayNextStep() {
		yield return new WaitForSeconds(0.1f);
		x = x - 1;
		this.transform.localPosition = MgrGamePlay.Instance.getPosition(x, y);
	}
}
