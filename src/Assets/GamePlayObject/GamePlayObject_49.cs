/*
 * When the ball lands on top, this block finds the nearest object in its own column with a greater
 * y for which canMagnet() is true, and tweens it to the cell at y + 1. The tween calls this
 * block's onUpdateTween each frame with the pulled object. That method refreshes lines for types
 * 31 and 27 and writes the object's grid coordinate back from its position. This variant has no
 * check that kills the ball.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePlayObject_49 : GamePlayBlock {

    public GamePlayObject_49() { }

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
        foreach (KeyValuePair<int, GamePlayObject> keyPair in MgrGamePlay.Instance.objectActivities)
        {
            if (keyPair.Value != null && keyPair.Value != this)
            {             
                // Candidates share this block's x, have a larger y, are not null or this block,
                // and have canMagnet() true.
                if (keyPair.Value.x == x && keyPair.Value.y > y && keyPair.Value.canMagnet())
                {
                    // Keeps the smallest y above this block, so the nearest candidate is pulled.
                    // Example: with this block at y=1 and candidates at y=6 and y=3, the one at
                    // y=3 is chosen.
                    if(nextObject == null || nextObject.y > keyPair.Value.y)
                    {
                        nextObject = keyPair.Value;

                    }
                }
            }
        }

        // Objects with isMover set are left in place.
        if(nextObject != null && nextObject.isMover == false)
        {
            // The target keeps the candidate's column and stops one cell past this block.
            Vector2 targetCoord = MgrGamePlay.Instance.getPosition(nextObject.x, y + 1);
            Hashtable hash = new Hashtable();
            hash.Add("x", targetCoord.x);
            hash.Add("y", targetCoord.y);
            hash.Add("islocal", true);
            hash.Add("time", MgrGamePlay.Instance.magnetPullTime);
            hash.Add("easetype", iTween.EaseType.easeOutCirc);
            hash.Add("onupdate", "onUpdateTween");
			hash.Add("onupdatetarget", gameObject);
			hash.Add("onupdateParams", nextObject);

            iTween.MoveTo(nextObject.gameObject, hash);
        }

    }

    public void onUpdateTween(GamePlayObject obj)
    {
        if (obj != null)
        {    
            // Only types 31 and 27 get ForceLineUpdate each frame. The casts rely on the type
            // number matching these classes.
            if(obj.type == 31)
            {
                ((GamePlayObject_31)obj).ForceLineUpdate();
            }
            else if(obj.type == 27)
            {
                ((GamePlayObject_27)obj).ForceLineUpdate();
            }

            // Truncates the tweened position to a grid cell so the object's x and y follow the
            // motion.
            Vector2 coord = MgrGamePlay.Instance.getCoordinate(obj.transform.localPosition);
            obj.x = (int)coord.x;
            obj.y = (int)coord.y;
           
        }
    }
}
