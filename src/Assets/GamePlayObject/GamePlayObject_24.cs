/*
 * Makes the block a pressure switch: while the ball or any non-passable object overlaps it,
 * MgrGamePlay.switchStarFlag is on, and it turns off when such an object leaves. Only actual
 * on/off transitions refresh the sprites of all star items (GamePlayObject_23) and all star
 * switches (GamePlayObject_24). The flag is global, so every star switch in the level shows and
 * drives the same state.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayObject_24 : GamePlayBlock
{
    protected override void onUpdate()
    {
        base.onUpdate();
    }

    public override void onStart()
    {
        base.onStart();

        sprite.spriteName = "gameplay_object_" + type + "_0";
        sprite.MakePixelPerfect();
        // The collider is made a trigger so objects rest in it and produce stay/exit callbacks
        // instead of colliding.
        objCollider.isTrigger = true;
    }

    /// <summary>
    /// Left empty to suppress the base class's ball-trigger handling on this switch.
    /// </summary>
    protected override void onTriggerEnterBall(Collider2D collider) {
        
    }

    private void OnTriggerStay2D(Collider2D collider) {
        // Counts a game object that cannot be passed, or anything tagged as the ball.
        if ((collider.transform.GetComponent<GamePlayObject>() != null && !collider.transform.GetComponent<GamePlayObject>().canPass()) || collider.tag.Equals("play_ball")) {
            // The flag check limits refreshes to the off-to-on transition, even though the stay
            // callback repeats every step.
            if (MgrGamePlay.Instance.switchStarFlag == false)
            {
                MgrGamePlay.Instance.switchStarFlag = true;

                List<GamePlayObject> list = MgrGamePlay.Instance.getObjectList(GAME_PLAY_OBJECT_TYPE.SwitchStarItem);
                List<GamePlayObject> remoteList = MgrGamePlay.Instance.getObjectList(GAME_PLAY_OBJECT_TYPE.SwitchStarRemoteBlock);

                for (int i = 0; i < list.Count; i++)
                {
                    GamePlayObject_23 obj = list[i] as GamePlayObject_23;
                    if (obj != null)
                    {
                        obj.updateActiveState();
                    }
                }

                for (int i = 0; i < remoteList.Count; i++)
                {
                    GamePlayObject_24 obj = remoteList[i] as GamePlayObject_24;
                    if (obj != null)
                    {
                        obj.updateActiveState();
                    }
                }
            }
        }
    }

    /// <summary>
    /// When one of two overlapping objects leaves, the flag drops to off until the remaining
    /// object's next stay callback turns it back on.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collider) {
        if ((collider.transform.GetComponent<GamePlayObject>() != null && !collider.transform.GetComponent<GamePlayObject>().canPass()) || collider.tag.Equals("play_ball")) {
            if (MgrGamePlay.Instance.switchStarFlag == true)
            {
                MgrGamePlay.Instance.switchStarFlag = false;

                List<GamePlayObject> list = MgrGamePlay.Instance.getObjectList(GAME_PLAY_OBJECT_TYPE.SwitchStarItem);
                List<GamePlayObject> remoteList = MgrGamePlay.Instance.getObjectList(GAME_PLAY_OBJECT_TYPE.SwitchStarRemoteBlock);

                for (int i = 0; i < list.Count; i++)
                {
                    GamePlayObject_23 obj = list[i] as GamePlayObject_23;
                    if (obj != null)
                    {
                        obj.updateActiveState();
                    }
                }

                for (int i = 0; i < remoteList.Count; i++)
                {
                    GamePlayObject_24 obj = remoteList[i] as GamePlayObject_24;
                    if (obj != null)
                    {
                        obj.updateActiveState();
                    }
                }
            }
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
