/*
 * A trigger block that clears the ball's states and sets its vertical velocity to a fixed −1.45
 * when the ball enters it, sending it downward, then plays a sound.
 */
using UnityEngine;

public class GamePlayObject_54 : GamePlayBlock {

    public GamePlayObject_54() { }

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
        MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
        MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.None);
        // Only the vertical component is replaced; the horizontal velocity is kept.
        BounceBallNew.currentVeclocity.y = -1.45f;
        MgrSound.instance.PlayFX("sn8");
    }

}
