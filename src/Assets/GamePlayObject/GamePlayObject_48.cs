/*
 * When the ball lands on top, this block finds the nearest object in its own row to the right for
 * which canMagnet() is true, and tweens it to the cell just right of the block. The tween reports
 * each frame back to this block's onUpdateTween. That method keeps the pulled object's grid x and
 * y in step with where it is on screen. If the ball is in the cell between the block and the
 * object and the object has come close enough, the game is set to DEAD.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePlayObject_48 : GamePlayBlock {

    public GamePlayObject_48() { }

    protected override void onInit()
    {
        base.onInit();
        jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
        collisionOverlapGroup = 5;
    }

    protected override void collisionEnterTopBall(Collision2D collision)
    {
        base.collisionEnterTopBall(collision);

        // make target object state
        GamePlayObject nextObject = null;
        // Scans every active object. Only a non-null object other than this block, in the same
        // row, to the right, and with canMagnet() true is a candidate.
        foreach (KeyValuePair<int, GamePlayObject> keyPair in MgrGamePlay.Instance.objectActivities)
        {
            if (keyPair.Value != null && keyPair.Value != this)
            {             
                if (keyPair.Value.y == y && keyPair.Value.x > x && keyPair.Value.canMagnet())
                {
                    // Keeps the candidate with the smallest x, so the nearest one wins. Example:
                    // with this block at x=2 and candidates at x=5 and x=4, the one at x=4 is
                    // chosen.
                    if(nextObject == null || nextObject.x > keyPair.Value.x)
                    {
                        nextObject = keyPair.Value;
                    }
                }
            }
        }

        // A candidate whose isMover is true is not pulled, and nothing happens.
        if(nextObject != null && nextObject.isMover == false)
        {
            // The destination is the cell next to this block (x + 1), in the candidate's row,
            // which is also this block's row.
            Vector2 targetCoord = MgrGamePlay.Instance.getPosition(x + 1, nextObject.y);
            Hashtable hash = new Hashtable();
            hash.Add("x", targetCoord.x);
            hash.Add("y", targetCoord.y);
            hash.Add("islocal", true);
            hash.Add("time", MgrGamePlay.Instance.magnetPullTime);
            hash.Add("easetype", iTween.EaseType.easeOutCirc);
            // iTween calls onUpdateTween on this block's gameObject on every tween update, passing
            // the pulled object as the argument.
            hash.Add("onupdate", "onUpdateTween");
			hash.Add("onupdatetarget", gameObject);
			hash.Add("onupdateParams", nextObject);

            iTween.MoveTo(nextObject.gameObject, hash);
        }

    }

    /// <summary>
    /// Runs each frame of the pull with the object being pulled.
    /// </summary>
    public void onUpdateTween(GamePlayObject obj)
    {
        if (obj != null)
        {
            // Converts the object's local position back to a grid cell, truncated to int, so
            // lookups by x and y follow it while it moves.
            Vector2 coord = MgrGamePlay.Instance.getCoordinate(obj.transform.localPosition);
            obj.x = (int)coord.x;
            obj.y = (int)coord.y;

            bool matchX = false;
            bool matchY = false;
            // Holds when the ball's x lies strictly between this block's x and one cell size to
            // its right.
            matchX = MgrGamePlay.Instance.ballObject.transform.localPosition.x < transform.localPosition.x + MgrGamePlay.Instance.screenCellSize && MgrGamePlay.Instance.ballObject.transform.localPosition.x > transform.localPosition.x;
            // Holds when the ball's y lies within the block's cell less half a ball at each edge.
            // With a cell size of 48 and a ball size of 24, that is block y ± 12.
            matchY = MgrGamePlay.Instance.ballObject.transform.localPosition.y < transform.localPosition.y + MgrGamePlay.Instance.screenCellSize / 2 - MgrGamePlay.Instance.ballSize / 2 && MgrGamePlay.Instance.ballObject.transform.localPosition.y > transform.localPosition.y - MgrGamePlay.Instance.screenCellSize / 2 + MgrGamePlay.Instance.ballSize / 2;
            if (matchX && matchY)
            {
                float dis = Vector2.Distance(obj.transform.localPosition, transform.localPosition);
                // Death needs the pulled object to be within screenCellSize × magnetSandwichFactor
                // of this block, with the ball caught between them.
                if (dis <= MgrGamePlay.Instance.screenCellSize * MgrGamePlay.Instance.magnetSandwichFactor)
                {
                    MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.DEAD);
                }
            }

        }
    }
}
