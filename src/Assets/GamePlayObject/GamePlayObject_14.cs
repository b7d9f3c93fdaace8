/*
 * A switch block: each hit from above toggles the global electric flag. It then refreshes the look
 * of the blocks in the electric-block list and the switch list, so those switches show the same
 * state. Entries in the two lists that are not of the expected class are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

//开关
public class GamePlayObject_14 : GamePlayBlock
{

    protected override void onInit ()
    {
        //不能穿透
        collisionOverlapGroup = 2;
        jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
    }

    public override void onStart ()
    {
        base.onStart ();

        sprite.spriteName = "gameplay_object_" + type + "_0";
        sprite.MakePixelPerfect ();
        updateActiveState ();
    }

    protected override void collisionEnterTopBall (Collision2D collision)
    {
        base.collisionEnterTopBall (collision);
        // Toggles rather than sets, so two hits from above restore the previous state.
        MgrGamePlay.Instance.switchElectricShockFlag = !MgrGamePlay.Instance.switchElectricShockFlag;
        List<GamePlayObject> list = MgrGamePlay.Instance.getObjectList (GAME_PLAY_OBJECT_TYPE.SwitchElectricShockBlock);
        List<GamePlayObject> list1 = MgrGamePlay.Instance.getObjectList (GAME_PLAY_OBJECT_TYPE.SwitchElectricShockRemoteBlock);
        for (int i = 0; i < list.Count; i++) {
            GamePlayObject_13 obj = list [i] as GamePlayObject_13;
            if (obj != null) {
                obj.updateActiveState ();
            }
        }
        for (int i = 0; i < list1.Count; i++) {
            GamePlayObject_14 obj = list1 [i] as GamePlayObject_14;
            if (obj != null) {
                obj.updateActiveState ();
            }
        }
    }

    /// <summary>
    /// Only swaps the sprite; unlike the electric block, it has no collider to toggle.
    /// </summary>
    public void updateActiveState ()
    {
        if (MgrGamePlay.Instance.switchElectricShockFlag) {
            sprite.spriteName = "gameplay_object_" + type + "_1";

        } else {
            sprite.spriteName = "gameplay_object_" + type + "_0";

        }
    }
}
