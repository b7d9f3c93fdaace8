/*
 * Block that, after the ball first lands on it, tries to step to x+1 every autoMoveBlockSpeed
 * seconds, checked in onUpdate, snapping localPosition to getPosition(x, y); a blocked cell just
 * waits out another interval.
 */
using UnityEngine;

/**
-	moving landing2 block
**/
public class GamePlayObject_44 : GamePlayBlock {
	/// <summary>
	/// Cleared only in onStart, so movement continues for the rest of the run.
	/// </summary>
	bool isPlaying = false;
	float lastTime = 0f;

	public GamePlayObject_44() {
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
		if(isPlaying) {
			if(Time.time > lastTime + MgrGamePlay.Instance.autoMoveBlockSpeed) {
				lastTime = Time.time;
				nextStep();
			}
		}
	}

	protected override void collisionEnterTopBall(Collision2D collision)
	{
		base.collisionEnterTopBall(collision);

		// Later landings keep the running clock.
		if(isPlaying == false) {
			lastTime = Time.time;
		}
		isPlaying = true;
	}
	
	void nextStep() {
		GamePlayBlock block = MgrGamePlay.Instance.getObject(x+1, y) as GamePlayBlock;
		if(block == null || block.canPass()) {
			x = x + 1;
			this.transform.localPosition = MgrGamePlay.Instance.getPosition(x, y);
		}
	}
}
