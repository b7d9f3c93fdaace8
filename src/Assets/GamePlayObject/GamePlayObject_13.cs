/*
 * A shielded block that becomes an electric hazard while the global switch flag is on. While the
 * flag is on, it shows its _1 sprite and enables its collider, and a ball touching it dies unless
 * the shield is still up. A ball hitting the shield removes it. GamePlayObject_14 calls
 * updateActiveState on such blocks when the flag flips.
 */
using UnityEngine;

public class GamePlayObject_13 : GamePlayShieldBlock
{
    public override void onStart ()
    {
        base.onStart ();

        sprite.spriteName = "gameplay_object_" + type + "_0";
        sprite.MakePixelPerfect ();

        updateActiveState ();
    }

    protected override void onCollisionEnterBall (Collision2D collision, BoundsSide boundsSide)
    {
        base.onCollisionEnterBall (collision, boundsSide);

        // Only hits on the collider named sprite_shield count; other contacts get just the base
        // handling.
        if (collision.contacts [0].otherCollider.name.Equals ("sprite_shield")) {
            MgrSound.instance.PlayFX ("sn4");
            if (boundsSide == BoundsSide.Left) {
                collisionEnterLeftBall (collision);
            } else if (boundsSide == BoundsSide.Right) {
                collisionEnterRightBall (collision);
            } else if (boundsSide == BoundsSide.Bottom) {
                collisionEnterBottomBall (collision);
            } else if (boundsSide == BoundsSide.Top) {
                // Top hit: set the ball on the block's upper surface, e.g. centre + 50 + 20 for a
                // 100-unit cell and a 40-unit ball, and bounce it up at the normal jump speed.
                collision.transform.localPosition = new Vector3 (collision.transform.localPosition.x, transform.localPosition.y + MgrGamePlay.Instance.screenCellSize / 2 + MgrGamePlay.Instance.ballSize / 2, 0);
                BounceBallNew.currentVeclocity.y = MgrGamePlay.Instance.jumpNormalSpeed;
            }

            setActiveSheild (false, 0f);
            MgrGamePlay.Instance.playAttachParticle ("effect_block_destruction", transform.parent, transform.localPosition, Vector3.zero, new Color(0.62f, 0.9f, 1f, 0.5f));
            // Entries are keyed by row-major cell index, e.g. x 3, y 2 with 10 columns gives 23.
            MgrGamePlay.Instance.objectActiveItem.Remove (x + y * MgrGamePlay.Instance.currentGridMapData.cellCountX);
        }
    }

    protected override void onTriggerEnterBall (Collider2D collider)
    {
        base.onTriggerEnterBall (collider);
        //电击
        if (MgrGamePlay.Instance.switchElectricShockFlag && !this.hasShield) {
            // Kills the ball only while the flag is on and the shield has already been broken.
            MgrGamePlay.Instance.setGamePlayState (GAME_PLAY_STATE.DEAD);
        }
    }

    public void updateActiveState ()
    {
        if (MgrGamePlay.Instance.switchElectricShockFlag) {
            sprite.spriteName = "gameplay_object_" + type + "_1";
            objCollider.enabled = true;
        } else {
            sprite.spriteName = "gameplay_object_" + type + "_0";
            objCollider.enabled = false;
        }

        // passActiveState mirrors the flag as 1 or 0.
        passActiveState = MgrGamePlay.Instance.switchElectricShockFlag ? 1 : 0;
    }

    /// <summary>
    /// Always reports the active sprite, whatever the flag.
    /// </summary>
    public override string getSpriteName ()
    {
        return "gameplay_object_" + type + "_1";
    }
}
