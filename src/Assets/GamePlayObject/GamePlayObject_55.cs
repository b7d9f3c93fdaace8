/*
 * A trigger block that throws the ball left when the ball enters it. It sets the ball to
 * ActionLeft and its velocity to −0.7 and 0.2 times doubleJumpPower on x and y, then plays a
 * sound.
 */
using UnityEngine;

public class GamePlayObject_55 : GamePlayBlock {

    public GamePlayObject_55() { }

    protected override void onInit()
    {
        base.onInit();
    }

    public override void onStart()
    {
        base.onStart();
        objCollider.isTrigger = true;
    }

    protected override void onTriggerEnterBall(Collider2D collider)
    {      
        // The ball state is first cleared to None, then set to ActionLeft.
        MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
        MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.None);
        MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.ActionLeft);

        // The factor is negative, so the ball moves left. Example: with doubleJumpPower 2, the
        // velocity becomes (−1.4, 0.4).
        BounceBallNew.currentVeclocity.x = MgrGamePlay.Instance.doubleJumpPower * -0.7f;
        BounceBallNew.currentVeclocity.y = MgrGamePlay.Instance.doubleJumpPower * 0.2f;
        MgrSound.instance.PlayFX("sn8");

		return;
    }
}
