/*
 * Makes the block a portal entrance: on ball entry it moves the ball to the PortalOutBlock with
 * the same subType. If several match, the last in the list wins, and with none the ball stays put.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayObject_25 : GamePlayBlock
{
    protected override void onTriggerEnterBall(Collider2D collider) {
        List<GamePlayObject> list = MgrGamePlay.Instance.getObjectList(GAME_PLAY_OBJECT_TYPE.PortalOutBlock);
        foreach (GamePlayObject obj in list) {
            if (obj.subType == this.subType) {
                collider.transform.localPosition = obj.transform.localPosition;
            }
        }
    }
}
