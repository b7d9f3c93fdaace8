/*
 * Makes the item a star that can only be collected while the shared switchStarFlag is on. Overlap
 * with the ball then records the cell, increments the star count, plays an effect and removes the
 * item. GamePlayObject_24 calls updateActiveState to swap the sprite between lit and unlit.
 */
using UnityEngine;

public class GamePlayObject_23 : GamePlayItem
{
    public override void onStart()
    {
        base.onStart();

        sprite.spriteName = "gameplay_object_" + type + "_0";
        sprite.MakePixelPerfect();
    }

    private void OnTriggerStay2D(Collider2D collider) {
        // The check runs every physics step of overlap, so a ball already resting here is
        // collected as soon as the flag turns on.
        if (collider.gameObject.tag.Equals("play_ball") && MgrGamePlay.Instance.switchStarFlag) {
            MgrSound.instance.PlayFX("sn7");

            // Row-major cell index used as the collected-star key, e.g. x 2, y 4 with 8 cells per
            // row gives 34.
            int key = x + y * MgrGamePlay.Instance.currentGridMapData.cellCountX;

            MgrGamePlay.Instance.gainStarPoint.Add(key);
            MgrGamePlay.Instance.gainStarCount++;
            MgrGamePlay.Instance.playAttachParticle("effect_star_destruction", transform.parent, transform.localPosition);
            MgrGamePlay.Instance.putGamePlayObject (this);
        }
    }

    public void updateActiveState()
    {
        if (MgrGamePlay.Instance.switchStarFlag)
        {
            sprite.spriteName = "gameplay_object_" + type + "_1";
        }
        else
        {
            sprite.spriteName = "gameplay_object_" + type + "_0";
        }
    }
}
