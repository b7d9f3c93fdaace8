/*
 * A jump block whose jump power is jumpDoubleSpeed. When the ball lands on top, it plays a sound
 * and a jump particle placed 24 units above the block.
 */
using UnityEngine;

public class GamePlayObject_6 : GamePlayBlock {

    public GamePlayObject_6() { }

    protected override void onInit()
    {
        base.onInit();
        jumpPower = MgrGamePlay.Instance.jumpDoubleSpeed;
    }

    protected override void collisionEnterTopBall(Collision2D collision)
    {
        base.collisionEnterTopBall(collision);
        MgrSound.instance.PlayFX("sn8");
        // The particle is parented to the block's parent and placed 24 local units above the
        // block.
        MgrGamePlay.Instance.playAttachParticle("effect_block_jump", transform.parent, transform.localPosition + Vector3.up * 24);
    }
}
