/*
 * A block that carries a shield. Its sprite is shown at once, while the hasShield flag changes
 * only after an optional delay through a coroutine. It also has a checkBallBoundsSide overload
 * that classifies a collision against this block as Center, Left, Right, Top, Bottom or None. That
 * classification uses the four neighbouring objects passed in, so a side facing a solid neighbour
 * is not reported.
 */
using UnityEngine;
using System.Collections;

public class GamePlayShieldBlock : GamePlayBlock {

    public float lastHitMineShieldTime = 0;
    public bool hasShield = false;
    /// <summary>
    /// Holds the pending delayed change to hasShield, so a new call can cancel it.
    /// </summary>
    Coroutine delayShield;

    public GamePlayShieldBlock() { }

    protected override void onInit()
    {
        base.onInit();
        collisionOverlapGroup = 4;
    }

    public override void onStart()
    {
        base.onStart();
        // Every start begins with the shield hidden and hasShield false.
        setActiveSheild(false, 0);
    }
    ///////////////////////////////////////////////////

    public void setActiveSheild(bool flag, float delay = 0)
    {
        // The sprite changes at once; only hasShield waits for the delay.
        transform.FindChild("sprite_shield").gameObject.SetActive(flag);
        // Cancels a pending change, so an earlier call with a longer delay cannot overwrite the
        // newer flag.
        if (delayShield != null)
            StopCoroutine(delayShield);
        delayShield = StartCoroutine(delayActiveShield(flag, delay));
    }

    IEnumerator delayActiveShield(bool flag, float delay)
    {
        yield return new WaitForSeconds(delay);
        hasShield = flag;
    }
    /////////////////////////////////////////////////////   
    protected BoundsSide checkBallBoundsSide(Collision2D collision, Vector3 objVelocity, float objSize, float boxSize, GamePlayObject top, GamePlayObject bottom, GamePlayObject left, GamePlayObject right)
    {
        // Checks the contacts in order and returns the first side that matches. It returns None
        // when no contact matches or there are no contacts.
        for (int i = 0; i < collision.contacts.Length; i++)
        {

            Vector3 ballPos = collision.contacts[i].collider.transform.localPosition;
            Vector3 blockPos = transform.localPosition;
            // Without a GamePlayObject component on this GameObject, the parent's position is used
            // as the block centre.
            if(GetComponent<GamePlayObject>() == null)
            {
                blockPos = transform.parent.localPosition;          
            }

            // Center means the whole ball lies inside the box. Example: with a box of 48 and a
            // ball of 24, the ball's x and y must be within ±12 of the block's centre, exclusive.
            if (ballPos.x - objSize / 2 > blockPos.x - boxSize / 2 &&
                ballPos.x + objSize / 2 < blockPos.x + boxSize / 2 &&
                ballPos.y + objSize / 2 < blockPos.y + boxSize / 2 &&
                ballPos.y - objSize / 2 > blockPos.y - boxSize / 2)
            {
                return BoundsSide.Center;
            }

            bool matchLeft = false;
            bool matchRight = false;
            // Left means the ball's centre is beyond the summed half-sizes, with 1 unit of slack,
            // and within the block's height. Example: with a box of 48 and a ball of 24, ball x <
            // block x − 35.
            matchLeft = ballPos.x < blockPos.x - (boxSize / 2 + objSize / 2) + 1 && ballPos.y < blockPos.y + boxSize / 2 && ballPos.y > blockPos.y - boxSize / 2;
            matchRight = ballPos.x > blockPos.x + (boxSize / 2 + objSize / 2) - 1 && ballPos.y < blockPos.y + boxSize / 2 && ballPos.y > blockPos.y - boxSize / 2;
            // True when the ball's extent overlaps the block's horizontal span, edges included.
            bool matchXUp = (ballPos.x + objSize / 2 >= blockPos.x - boxSize / 2 && ballPos.x - objSize / 2 <= blockPos.x + boxSize / 2);
            // The ball must be still or moving right, that is toward the block, for a left-side
            // hit.
            if (matchLeft && objVelocity.x >= 0)
            {
                if (left != null)
                {
                    if (left.isPortal() || left.canPass())
                    {
						// A neighbour that is passable or a portal still blocks the Left result
						// when its jumpPower is above 0.
						if(left.jumpPower <= 0)
						{
							return BoundsSide.Left;
						}
                    }
                }
                else
                {
                    return BoundsSide.Left;
                }

            }
            // A right-side hit needs the ball to be still or moving left, toward the block.
            if (matchRight && objVelocity.x <= 0)
            {
                if (right != null)
                {
                    if (right.isPortal() || right.canPass())
                    {
						if(right.jumpPower <= 0)
						{
							return BoundsSide.Right;
						}
                    }
                }
                else
                {
                    return BoundsSide.Right;

                }

            }

            if (matchXUp && ballPos.y > blockPos.y)
            {
                // Top counts when there is no neighbour above, when this block is static and the
                // neighbour above moves, or when the neighbour is passable or a portal.
                if (top == null || (isMover == false && top.isMover == true) || (top.isPortal() || top.canPass()))
                {
                    return BoundsSide.Top;
                }
            }
            if (matchXUp && ballPos.y < blockPos.y)
            {
                // Bottom uses the same neighbour rules as Top, applied to the object below.
                if (bottom == null || (isMover == false && bottom.isMover == true) || (bottom.isPortal() || bottom.canPass()))
                {
                    return BoundsSide.Bottom;

                }
            }
        }
        return BoundsSide.None;
    }
}
