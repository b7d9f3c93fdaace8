/*
 * Block that slides to x+1 when the ball lands on it: if that cell is empty, holds no
 * GamePlayBlock, or is passable, delayNextStep snaps it there 0.1 s later via getPosition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
-	landing2 block
**/
public class GamePlayObject_40 : GamePlayBlock {

	public GamePlayObject_40() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
		collisionOverlapGroup = 5;
	}

	protected override void collisionEnterTopBall(Collision2D collision)
	{
		base.collisionEnterTopBall(collision);

		GamePlayBlock block = MgrGamePlay.Instance.getObject(x+1, y) as GamePlayBlock;
		if(block == null || block.canPass()) {
			// Started by name; the target cell is not checked again when it runs.
			StartCoroutine("delayNextStep");
		}
	}

	IEnumerator delayNextStep() {
		yield return new WaitForSeconds(0.1f);
		x = x + 1;
		this.transform.localPosition = MgrGamePlay.Instance.getPosition(x, y);
	}
}
