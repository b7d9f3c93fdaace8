/*
 * A trigger block: when the ball enters it, its cell is recorded as lastBouncedPoint, the ball
 * states are reset to None, the ball's vertical velocity is set to a fixed 1.4, and a sound plays.
 */
using UnityEngine;

public class GamePlayObject_52 : GamePlayBlock {

    public GamePlayObject_52() { }

    protected override void onInit()
    {
        base.onInit();
        jumpPower = 1.4f;
    }
    ///////////////////////////////////////////////////////
    public override void onStart()
    {
        base.onStart();
        // Makes the collider a trigger, so the ball passes into it and onTriggerEnterBall handles
        // the bounce.
        objCollider.isTrigger = true;
    }
 
    protected override void onTriggerEnterBall(Collider2D collider)
    {
        MgrGamePlay.Instance.lastBouncedPoint.x = x;
        MgrGamePlay.Instance.lastBouncedPoint.y = y;
        MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
        MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.None);
        // Overwrites only the vertical velocity and keeps the horizontal one as it is.
        BounceBallNew.currentVeclocity.y = jumpPower;
        MgrSound.instance.PlayFX("sn8");
    }

}
