/*
 * Handles ball hits on a shielded block. While the shield is up, a hit breaks it and bounces the
 * ball off the struck face. After that, a top hit or a hit on the part named "sprite_mine" calls
 * dead, and other faces bounce the ball as a plain block would. dead either ends play or, in the
 * PowerFul action state, only uses up that state. The break time in lastHitMineShieldTime opens a
 * 0.5 s window in which neither kill path can fire.
 */
using System;
using UnityEngine;

public class GamePlayObject_10 : GamePlayShieldBlock
{
	protected override void onCollisionEnterBall(Collision2D collision, BoundsSide boundsSide)
	{
		if(this.hasShield)
		{
			brokenShield(collision, boundsSide);
			// Example: the shield breaks at t=10.0 and a top hit comes at t=10.3. The test
			// 10.0+0.5 < 10.3 fails, and no later branch handles Top, so that hit does nothing.
			this.lastHitMineShieldTime = Time.time;
		} else if(boundsSide == BoundsSide.Top && lastHitMineShieldTime + 0.5f < Time.time)
		{
			dead(boundsSide);	
		} else if(boundsSide == BoundsSide.Bottom)
		{
			base.collisionEnterBottomBall(collision);
		} else {
			
			// 수평날라가는 발사자의 타입 적용
			if( MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.HorizontalLaunchFlighting || 
				MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.PickLaunchFlighting) {
				// During horizontal or pick launch flight, the side comes from the ball's x
				// relative to this block, not from boundsSide. The return skips the mine check, so
				// a launched ball only bounces sideways here.
				if( collision.collider.transform.localPosition.x < this.transform.localPosition.x)	{
					base.collisionEnterLeftBall(collision);
				} else {
					base.collisionEnterRightBall(collision);	
				}
				return;
			}
			// contacts[0].otherCollider is matched by its exact name; any other contact falls
			// through to the plain side bounces.
			if(collision.contacts[0].otherCollider.name.Equals("sprite_mine") && this.lastHitMineShieldTime + 0.5f < Time.time)
			{
				dead(boundsSide);
			} else if(boundsSide == BoundsSide.Left)
			{
				base.collisionEnterLeftBall(collision);
			} else if(boundsSide == BoundsSide.Right)
			{
				base.collisionEnterRightBall(collision);
			}
		}
	}
	
	private void brokenShield(Collision2D collision, BoundsSide boundsSide)
	{
		MgrSound.instance.PlayFX("sn4");
		if(boundsSide == BoundsSide.Left)
		{
			base.collisionEnterLeftBall(collision);
		}
		else
		{
			if(boundsSide == BoundsSide.Right)
			{
				base.collisionEnterRightBall(collision);
			}
			else
			{
				if(boundsSide == BoundsSide.Bottom)
				{
					base.collisionEnterBottomBall(collision);
				}
				else
				{
					// For Top or Center, the ball is placed flush on top: block y + half cell +
					// half ball. With a 100 cell and a 40 ball that is 70 above the block centre.
					// Its vertical speed is then set to the normal jump speed.
					collision.transform.localPosition = new Vector3(collision.transform.localPosition.x, this.transform.localPosition.y + MgrGamePlay.Instance.screenCellSize / 2f + MgrGamePlay.Instance.ballSize / 2f, 0f);
					BounceBallNew.currentVeclocity.y = MgrGamePlay.Instance.jumpNormalSpeed;
				}
			}
		}
		MgrGamePlay.Instance.playAttachParticle("effect_block_destruction", this.transform.parent, this.transform.localPosition, Vector3.zero, new Color(0.62f, 0.9f, 1f, 0.5f));
		// Grid key is x + y*cellCountX. For example, x=3, y=2, cellCountX=10 gives 23.
		MgrGamePlay.Instance.objectActiveItem.Remove(this.x + this.y * MgrGamePlay.Instance.currentGridMapData.cellCountX);
		setActiveSheild(false, 0.1f);
	}
	
	private void dead(BoundsSide boundsSide)
	{
		// The PowerFul state absorbs the kill. A Top or Center hit also bounces the ball up, and
		// both ball states drop to None, so only one kill is absorbed.
		if(MgrGamePlay.Instance.getBallActionState() == GAME_PLAY_BALL_ACTION_STATE.PowerFul)
		{
			if(boundsSide == BoundsSide.Top || boundsSide == BoundsSide.Center)
			{
				BounceBallNew.currentVeclocity.y = MgrGamePlay.Instance.jumpNormalSpeed;
			}
			MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
			MgrGamePlay.Instance.setBallActionState(GAME_PLAY_BALL_ACTION_STATE.None);
		}
		else
		{
			MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.DEAD);
		}
	}
}
