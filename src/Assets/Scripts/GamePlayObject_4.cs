/*
 * Disposable block that breaks when the ball reaches its top, by collision or by trigger; broken
 * plays a destruction particle at its local position and a sound before the base break.
 */
using UnityEngine;

public class GamePlayObject_4 : GamePlayBlock {

	public GamePlayObject_4() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
		isDisposable = true;
	}

	protected override void collisionEnterTopBall(Collision2D collision)
	{
		base.collisionEnterTopBall(collision);
		broken();
	}

	protected override void onTriggerEnterBall(Collider2D collider)
	{
		// The side is judged from the ball's transform and current velocity; the bounce runs for
		// every side, after the break on a top hit.
		BoundsSide coll = checkBallBoundsSide(collider.gameObject.transform, BounceBallNew.currentVeclocity, MgrGamePlay.Instance.ballSize, MgrGamePlay.Instance.screenCellSize);
		if(coll == BoundsSide.Top) {
			broken();
		}
		triggerBounceProcess(coll, collider.transform);
	}

	public override void broken ()
	{
		MgrGamePlay.Instance.playAttachParticle("effect_block_destruction", this.transform.parent, this.transform.localPosition);
		MgrSound.instance.PlayFX("sn4");
		base.broken();
	}
}
