/*
 * Gives a grid block its default reaction to the ball. A physical collision with a "play_ball"
 * object reads the four neighbouring cells and asks checkBallBoundsSide which face was struck. It
 * then calls a per-face handler that snaps the ball flush against that face and rewrites the
 * shared BounceBallNew.currentVeclocity. Top and Center launch the ball with jumpPower, Bottom
 * damps and reverses vertical speed, and the sides reverse or set horizontal speed. A second set
 * of Transform-based handlers, reached through triggerBounceProcess, gives the same responses
 * without a Collision2D. A ball trigger only resets ball states and records the last bounced cell.
 */
using UnityEngine;

public class GamePlayBlock : GamePlayObject {
	protected override void onInit() {
		base.onInit();
		// Set after base.onInit, so a plain block has no launch power. The top handlers only move
		// the ball when jumpPower > 0.
		this.jumpPower = 0;
	}
	
	public virtual void broken()
	{
		// Overridable, so a subclass can add effects before handing the object to
		// putGamePlayObject.
		MgrGamePlay.Instance.putGamePlayObject(this);
	}
	protected override void onCollisionEnter2D(Collision2D collision){
		
		base.onCollisionEnter2D(collision);
		if( collision.gameObject.tag == "play_ball") {
			
			// Neighbours use y-1 as top and y+1 as bottom. checkBallBoundsSide treats a null
			// neighbour as an open face.
			GamePlayObject aObjectTop = MgrGamePlay.Instance.getObject(x, y-1);
			GamePlayObject aObjectBottom = MgrGamePlay.Instance.getObject(x, y+1);
			GamePlayObject aObjectLeft = MgrGamePlay.Instance.getObject(x-1, y);
			GamePlayObject aObjectRight = MgrGamePlay.Instance.getObject(x+1, y);
			BoundsSide aBoundsSide = checkBallBoundsSide(collision, BounceBallNew.currentVeclocity, MgrGamePlay.Instance.ballSize, MgrGamePlay.Instance.screenCellSize, 
			                                             aObjectTop, aObjectBottom, aObjectLeft, aObjectRight);
			// A BoundsSide.None result matches no branch below, so the ball is not moved and only
			// the base bookkeeping runs.
			onCollisionEnterBall(collision, aBoundsSide);
			
		} else if( collision.gameObject.tag == "play_block") {
			onCollisionEnterBlock(collision);
		}
	}
	
	protected override void onTriggerEnter2D(Collider2D collider){
		
		base.onTriggerEnter2D(collider);
		
		if( collider.tag == "play_ball") {
			onTriggerEnterBall(collider);
		}
		if( collider.tag == "play_block") {
			onTriggerEnterBlock(collider);
		}
	}
	
	
	
	#region 볼 충돌 처리
	
	protected override void onTriggerEnterBall(Collider2D collider)
	{
		base.onTriggerEnterBall(collider);
		// The ball state is cleared only when no action state is held. The touch state and last
		// bounced cell are updated on every trigger.
		if(MgrGamePlay.Instance.getBallActionState() == GAME_PLAY_BALL_ACTION_STATE.None)
			MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
		MgrGamePlay.Instance.setBallTouchState( GAME_PLAY_BALL_TOUCH_STATE.None);
		
		MgrGamePlay.Instance.lastBouncedPoint.x = x;
		MgrGamePlay.Instance.lastBouncedPoint.y = y;
	}
	
	// 볼 충돌 처리
	protected override void onCollisionEnterBall(Collision2D collision, BoundsSide boundsSide)
	{
		// The base call updates the static last-collision fields. Its return does not stop the
		// face dispatch below.
		base.onCollisionEnterBall(collision, boundsSide);
		if(boundsSide == BoundsSide.Left)
		{
			MgrGamePlay.Instance.setBallTouchState( GAME_PLAY_BALL_TOUCH_STATE.None);
			collisionEnterLeftBall(collision);
			
		} else if(boundsSide == BoundsSide.Right)
		{
			MgrGamePlay.Instance.setBallTouchState( GAME_PLAY_BALL_TOUCH_STATE.None);
			collisionEnterRightBall(collision);
		} else if(boundsSide == BoundsSide.Bottom)
		{
			MgrGamePlay.Instance.setBallTouchState( GAME_PLAY_BALL_TOUCH_STATE.None);
			collisionEnterBottomBall(collision);
		}else if(boundsSide == BoundsSide.Top || boundsSide == BoundsSide.Center)
		{
			// Center is treated as a top hit, so a ball caught inside the block is lifted onto it.
			MgrGamePlay.Instance.setBallTouchState( GAME_PLAY_BALL_TOUCH_STATE.None);
			collisionEnterTopBall(collision);
		}
	}
	protected override void collisionEnterTopBall(Collision2D collision)
	{
		base.collisionEnterTopBall(collision);
		
		MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
		
		// Launches only if jumpPower is at least the current vertical speed. With jumpPower 10 and
		// the ball rising at 12, the ball is neither moved nor slowed.
		if( jumpPower > 0 && jumpPower >= BounceBallNew.currentVeclocity.y) {
			collision.transform.localPosition = new Vector3(
				collision.transform.localPosition.x, 
				transform.localPosition.y + MgrGamePlay.Instance.screenCellSize/2 + MgrGamePlay.Instance.ballSize/2, 
				0);
			
			BounceBallNew.currentVeclocity.y = jumpPower;
			
			// The bounce sound plays only for a non-disposable block whose power equals the normal
			// jump speed.
			if(!this.isDisposable && jumpPower == MgrGamePlay.Instance.jumpNormalSpeed)
			{
				MgrSound.instance.PlayFX("sn3");
			}
		}
		MgrGamePlay.Instance.lastBouncedPoint.x = x;
		MgrGamePlay.Instance.lastBouncedPoint.y = y;
	}
	protected override void collisionEnterBottomBall(Collision2D collision)
	{
		base.collisionEnterBottomBall(collision);
		
		MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
		
		// Reverses vertical speed and keeps a fifth of it. Rising at 5 becomes falling at -1.
		BounceBallNew.currentVeclocity.y = BounceBallNew.currentVeclocity.y * -0.2f;
	}
	protected override void collisionEnterLeftBall(Collision2D collision)
	{
		base.collisionEnterLeftBall(collision);
		
		// Places the ball just left of the block: block x - half cell - half ball, with no
		// overlap.
		collision.transform.localPosition = new Vector3(
			transform.localPosition.x - MgrGamePlay.Instance.screenCellSize/2 - MgrGamePlay.Instance.ballSize/2, 
			collision.transform.localPosition.y, 
			0);
		// After an action or launch flight, horizontal speed is set to -0.3 whatever it was.
		// Otherwise it is mirrored, so 2 becomes -2. The ball state becomes None either way.
		if( MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.ActionLeft ||
		   MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.ActionRight ||
		   MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.HorizontalLaunchFlighting ||
		   MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.PickLaunchFlighting) {
			MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
			BounceBallNew.currentVeclocity.x = -0.3f;
		} else {
			MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
			BounceBallNew.currentVeclocity.x = BounceBallNew.currentVeclocity.x * -1;
		}
	}
	protected override void collisionEnterRightBall(Collision2D collision)
	{
		base.collisionEnterRightBall(collision);
		
		// Mirror of the left case: the ball goes just right of the block, and after an action or
		// launch flight its speed is set to +0.3.
		collision.transform.localPosition = new Vector3(
			transform.localPosition.x + MgrGamePlay.Instance.screenCellSize/2 + MgrGamePlay.Instance.ballSize/2, 
			collision.transform.localPosition.y, 
			0);
		if( MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.ActionLeft ||
		   MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.ActionRight ||
		   MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.HorizontalLaunchFlighting ||
		   MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.PickLaunchFlighting) {
			MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
			BounceBallNew.currentVeclocity.x = 0.3f;
		} else {
			MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
			BounceBallNew.currentVeclocity.x = BounceBallNew.currentVeclocity.x * -1;
		}
	}
	
	// 통합 충돌 반응 처리
	protected void triggerBounceProcess(BoundsSide boundsSide, Transform collObjectTrans)
	{
		// Center and None match no case, so this path gives no response to them, unlike
		// onCollisionEnterBall, which treats Center as Top.
		switch(boundsSide)
		{
		case BoundsSide.Top: collisionEnterTopBall(collObjectTrans); break;
		case BoundsSide.Left: collisionEnterLeftBall(collObjectTrans); break;
		case BoundsSide.Right: collisionEnterRightBall(collObjectTrans); break;
		case BoundsSide.Bottom: collisionEnterBottomBall(collObjectTrans); break;
		}
	}
	
	// 볼이 탑에 충격 표현 처리
	protected void collisionEnterTopBall(Transform collObjectTrans)
	{
		// Same rule as the Collision2D top handler, applied to a Transform and without calling any
		// base handler.
		MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
		
		if( jumpPower > 0 && jumpPower >= BounceBallNew.currentVeclocity.y) {
			collObjectTrans.localPosition = new Vector3(
				collObjectTrans.localPosition.x, 
				transform.localPosition.y + MgrGamePlay.Instance.screenCellSize/2 + MgrGamePlay.Instance.ballSize/2, 
				0);
			
			BounceBallNew.currentVeclocity.y = jumpPower;
			
			if(!this.isDisposable && jumpPower == MgrGamePlay.Instance.jumpNormalSpeed)
			{
				MgrSound.instance.PlayFX("sn3");
			}
		}
		MgrGamePlay.Instance.lastBouncedPoint.x = x;
		MgrGamePlay.Instance.lastBouncedPoint.y = y;
	}
	// 볼이 바텀에 충격 표현 처리
	protected void collisionEnterBottomBall(Transform collObjectTrans)
	{
		// The ball's position is left as is; only vertical speed is reversed and scaled by 0.2.
		MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
		BounceBallNew.currentVeclocity.y = BounceBallNew.currentVeclocity.y * -0.2f;
	}
	// 볼이 레프트에 충격 표현 처리
	protected void collisionEnterLeftBall(Transform collObjectTrans)
	{
		// Same snap and speed rule as the Collision2D left handler.
		collObjectTrans.localPosition = new Vector3(
			transform.localPosition.x - MgrGamePlay.Instance.screenCellSize/2 - MgrGamePlay.Instance.ballSize/2, 
			collObjectTrans.localPosition.y, 
			0);
		if( MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.ActionLeft ||
		   MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.ActionRight ||
		   MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.HorizontalLaunchFlighting ||
		   MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.PickLaunchFlighting) {
			MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
			BounceBallNew.currentVeclocity.x = -0.3f;
		} else {
			MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
			BounceBallNew.currentVeclocity.x = BounceBallNew.currentVeclocity.x * -1;
		}
	}
	// 볼이 라이트에 충격 표현 처리
	protected void collisionEnterRightBall(Transform collObjectTrans)
	{
		// Same snap and speed rule as the Collision2D right handler.
		collObjectTrans.localPosition = new Vector3(
			transform.localPosition.x + MgrGamePlay.Instance.screenCellSize/2 + MgrGamePlay.Instance.ballSize/2, 
			collObjectTrans.localPosition.y, 
			0);
		if( MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.ActionLeft ||
		   MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.ActionRight ||
		   MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.HorizontalLaunchFlighting ||
		   MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.PickLaunchFlighting) {
			MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
			BounceBallNew.currentVeclocity.x = 0.3f;
		} else {
			MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
			BounceBallNew.currentVeclocity.x = BounceBallNew.currentVeclocity.x * -1;
			
		}
	}
	#endregion
	
}
