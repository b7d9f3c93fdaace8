/*
 * A single-use block that bounces the ball with jumpDestroySpeed and then breaks. It breaks when
 * the ball lands on top, or when the ball enters its trigger from the top side.
 */
using UnityEngine;

public class GamePlayObject_7 : GamePlayBlock {

    public GamePlayObject_7() { }

    protected override void onInit()
    {
        base.onInit();
        jumpPower = MgrGamePlay.Instance.jumpDestroySpeed;
        // The flag isDisposable is set to true.
        isDisposable = true;
    }

    protected override void collisionEnterTopBall(Collision2D collision)
    {
        base.collisionEnterTopBall(collision);
        broken();
    }

    protected override void onTriggerEnterBall(Collider2D collider)
    {
        // The ball's side is worked out from its transform, its current velocity, the ball size
        // and the cell size.
        BoundsSide ballBounds = checkBallBoundsSide(collider.gameObject.transform, BounceBallNew.currentVeclocity, MgrGamePlay.Instance.ballSize, MgrGamePlay.Instance.screenCellSize);

        // An entry from any other side leaves the block intact.
        if (ballBounds == BoundsSide.Top)
        {
            broken();
        }

    }

    public override void broken()
    {
        // The particle and sound are played before base.broken() runs.
        MgrGamePlay.Instance.playAttachParticle("effect_block_jump_destruction", transform.parent, transform.localPosition);
        MgrSound.instance.PlayFX("sn4");
        base.broken();
    }
}
