/*
 * Implements a toggle switch that owns one entry of MgrGamePlay.switchNormalFlag and flips it when
 * the ball lands on top. The shared key is subType / 2, and the parity of subType gives the
 * initial state. After each write, dispatchActiveSstate refreshes every GamePlayObject_17 whose
 * subType equals that key and every GamePlayObject_18 sharing it. Because onStart overwrites the
 * flag, the last switch started for a key decides its starting value.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayObject_18 : GamePlayBlock
{
    /// <summary>
    /// Key into switchNormalFlag shared with matching walls; e.g. subType 5 gives key 2 and an
    /// initial value of true, and subType 4 gives key 2 and false.
    /// </summary>
    private int sequenceNumber;

    protected override void onInit()
    {
        collisionOverlapGroup = 3;
        jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
        sprite.spriteName = "gameplay_object_" + type + "_" + subType;
        sprite.MakePixelPerfect();
    }

    public override void onStart()
    {
        base.onStart();

        sequenceNumber = subType / 2;
        if (subType % 2 == 0)
        {
            if (MgrGamePlay.Instance.switchNormalFlag.ContainsKey(sequenceNumber))
            {
                MgrGamePlay.Instance.switchNormalFlag[sequenceNumber] = false;
            }
            else
            {
                MgrGamePlay.Instance.switchNormalFlag.Add(sequenceNumber, false);
            }
        }
        else
        {
            if (MgrGamePlay.Instance.switchNormalFlag.ContainsKey(sequenceNumber))
            {
                MgrGamePlay.Instance.switchNormalFlag[sequenceNumber] = true;
            }
            else
            {
                MgrGamePlay.Instance.switchNormalFlag.Add(sequenceNumber, true);
            }
        }

        dispatchActiveSstate();
    }

    protected override void collisionEnterTopBall(Collision2D collision) {
        base.collisionEnterTopBall(collision);

        // Toggling assumes onStart already added the key; it flips the state seen by every wall
        // and switch sharing it.
        MgrGamePlay.Instance.switchNormalFlag[sequenceNumber] = !MgrGamePlay.Instance.switchNormalFlag[sequenceNumber];

        dispatchActiveSstate();
    }

    private void dispatchActiveSstate()
    {
        List<GamePlayObject> list = MgrGamePlay.Instance.getObjectList(GAME_PLAY_OBJECT_TYPE.SwitchNormalBlock);
        List<GamePlayObject> remoteList = MgrGamePlay.Instance.getObjectList(GAME_PLAY_OBJECT_TYPE.SwitchNormalRemoteBlock);

        for (int i = 0; i < list.Count; i++)
        {
            GamePlayObject_17 obj = list[i] as GamePlayObject_17;
            // Walls match on their raw subType, so a wall with subType 2 follows switches with
            // subType 4 or 5.
            if (obj != null && obj.subType == sequenceNumber)
            {
                obj.updateActiveState();
            }
        }

        for (int i = 0; i < remoteList.Count; i++)
        {
            GamePlayObject_18 obj = remoteList[i] as GamePlayObject_18;
            if (obj != null && obj.sequenceNumber == sequenceNumber)
            {
                obj.updateActiveState();
            }
        }
    }

    public void updateActiveState()
    {
        // Only the sprite changes here; switches stay solid in both states.
        if (MgrGamePlay.Instance.switchNormalFlag.ContainsKey(sequenceNumber) && MgrGamePlay.Instance.switchNormalFlag[sequenceNumber])
        {
            sprite.spriteName = "gameplay_object_" + type + "_" + sequenceNumber + "_1";
        }
        else
        {
            sprite.spriteName = "gameplay_object_" + type + "_" + sequenceNumber + "_0";
        }
    }

}
