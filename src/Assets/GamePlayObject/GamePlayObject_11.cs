/*
 * Moves a horizontal row of linked blocks back and forth as one piece, and kills the ball when it
 * is squeezed against a wall. onStart links each block to neighbours of this same class. In each
 * onUpdate, only the end block facing the direction of travel moves: it steps itself, drags its
 * linked blocks by the same amount and, once past its target, flips the sign of moveSpeed for the
 * whole chain, which hands control to the opposite end. Grid x and y are refreshed from the
 * position in each onUpdate for every block.
 */
using UnityEngine;

public class GamePlayObject_11 : GamePlayBlock
{
    /// <summary>
    /// Neighbour of this class one cell to the left or right, set in onStart; null marks the end of
    /// the chain on that side.
    /// </summary>
    public GamePlayObject_11 left;
    public GamePlayObject_11 right;
    /// <summary>
    /// Units per second; its sign picks the direction and which end of the chain moves the rest.
    /// </summary>
    public float moveSpeed;

    /// <summary>
    /// Row height saved in onStart; the moving end block is always put back on it.
    /// </summary>
    float originY;
    Vector3 target = Vector3.zero;
    Vector3 position = Vector3.zero;

    protected override void onInit ()
    {
        base.onInit ();

        jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
        // isMover keeps this block out of the blocker tests of movers, including its own
        // isHitBlock and crush checks.
        isMover = true;
    }

    protected override void onUpdate ()
    {
        base.onUpdate ();

        if (MgrGamePlay.Instance.getGamePlayState () == GAME_PLAY_STATE.PLAY) {

            float ballX = MgrGamePlay.Instance.ballObject.transform.localPosition.x;
            float ballY = MgrGamePlay.Instance.ballObject.transform.localPosition.y;
            
            if (moveSpeed > 0) {
                // Moving right: the ball is between 0.5 and 1.5 cells right of this block's centre
                // and within half a cell vertically, so with a 100-unit cell it is between x+50
                // and x+150.
                if (ballX < transform.localPosition.x + MgrGamePlay.Instance.screenCellSize * 1.5f && ballX > transform.localPosition.x + MgrGamePlay.Instance.screenCellSize * 0.5f &&
                    ballY < transform.localPosition.y + MgrGamePlay.Instance.screenCellSize * 0.5f && ballY > transform.localPosition.y - MgrGamePlay.Instance.screenCellSize * 0.5f) {
                    GamePlayObject obj = MgrGamePlay.Instance.getObject (x + 1, y);
                    if (obj != null && !obj.canPass () && !obj.isMover) {
                        // Dead only when the blocker's centre is under 1.5 cells away, which
                        // leaves less than half a cell between the two blocks.
                        if (Vector2.Distance (obj.transform.localPosition, transform.localPosition) < MgrGamePlay.Instance.screenCellSize * 1.5f) {
                            MgrGamePlay.Instance.setGamePlayState (GAME_PLAY_STATE.DEAD);
                        }
                    }
                }
                
            } else {
                // Mirror of the right-moving case, checking the cell to the left and the object at
                // x - 1.
                if (ballX > transform.localPosition.x - MgrGamePlay.Instance.screenCellSize * 1.5f && ballX < transform.localPosition.x - MgrGamePlay.Instance.screenCellSize * 0.5f && 
                    ballY < transform.localPosition.y + MgrGamePlay.Instance.screenCellSize * 0.5f && ballY > transform.localPosition.y - MgrGamePlay.Instance.screenCellSize * 0.5f) {
                    GamePlayObject obj = MgrGamePlay.Instance.getObject (x - 1, y);
                    if (obj != null && !obj.canPass () && !obj.isMover) {
                        if (Vector2.Distance (obj.transform.localPosition, transform.localPosition) < MgrGamePlay.Instance.screenCellSize * 1.5f) {
                            MgrGamePlay.Instance.setGamePlayState (GAME_PLAY_STATE.DEAD);
                        }
                    }
                }
            }

            
        }

        // Refreshed on every block, so the target below follows the driving block from cell to
        // cell.
        Vector2 coordinate = MgrGamePlay.Instance.getCoordinate (this.transform.localPosition);
        this.x = (int)coordinate.x;
        this.y = (int)coordinate.y;

        if (moveSpeed < 0) {
            //左侧运动块
            // 向左运动
            if (left == null) {
                // Only the leftmost block drives a left-moving chain; the others are moved by it.
                GamePlayObject obj = MgrGamePlay.Instance.getObject (x - 1, y);
                // A fixed solid block of another type next door makes the current cell the stop
                // point. Otherwise the target is the next cell left, and since x changes as the
                // block moves, the chain keeps going until such a block appears.
                if (isHitBlock (obj)) {
                    target = MgrGamePlay.Instance.getPosition (x, y);
                } else {
                    target = MgrGamePlay.Instance.getPosition (x - 1, y);
                }
                position.x = transform.localPosition.x + moveSpeed * Time.deltaTime;
                position.y = originY;
                transform.localPosition = position;

                // Shift every block to the right by the same step, e.g. moveSpeed -100 at 0.02 s
                // per frame moves each one 2 units left.
                GamePlayObject_11 linkedBlock = right;
                while (linkedBlock != null) {
                    linkedBlock.transform.localPosition = new Vector3 (linkedBlock.transform.localPosition.x + moveSpeed * Time.deltaTime, linkedBlock.transform.localPosition.y, 0);
                    linkedBlock = linkedBlock.right;
                }

                // Past the target, so reverse. The driver now has moveSpeed > 0 but is not the
                // right end, so from the next frame the rightmost block, given the new speed here,
                // drives instead.
                if (target.x >= position.x) {
                    moveSpeed *= -1;
                    linkedBlock = right;
                    while (linkedBlock != null) {
                        linkedBlock.setMoveSpeed (moveSpeed);
                        linkedBlock = linkedBlock.right;
                    }
                }

            }
        } else {
            //右侧运动块
            if (right == null) {
                // Mirror of the left branch: the rightmost block drives, looking at the cell at x
                // + 1 and moving the blocks linked to its left.
                GamePlayObject obj = MgrGamePlay.Instance.getObject (x + 1, y);
                if (isHitBlock (obj)) {
                    target = MgrGamePlay.Instance.getPosition (x, y);
                } else {
                    target = MgrGamePlay.Instance.getPosition (x + 1, y);
                }
                position.x = transform.localPosition.x + moveSpeed * Time.deltaTime;
                position.y = originY;
                transform.localPosition = position;

                GamePlayObject_11 linkedBlock = left;
                while (linkedBlock != null) {
                    linkedBlock.transform.localPosition = new Vector3 (linkedBlock.transform.localPosition.x + moveSpeed * Time.deltaTime, linkedBlock.transform.localPosition.y, 0);
                    linkedBlock = linkedBlock.left;
                }
                
                if (target.x <= position.x) {
                    moveSpeed *= -1;
                    linkedBlock = left;
                    while (linkedBlock != null) {
                        linkedBlock.setMoveSpeed (moveSpeed);
                        linkedBlock = linkedBlock.left;
                    }
                }
            }
        }
    }

    public void setMoveSpeed (float _moveSpeed)
    {
        moveSpeed = _moveSpeed;
    }

    /// <summary>
    /// Stops the chain only for a non-passable, non-moving object of a different type on the same
    /// row, so other blocks of this class never stop it.
    /// </summary>
    bool isHitBlock (GamePlayObject obj)
    {
        return obj != null && obj.type != type && y == obj.y && !obj.canPass () && !obj.isMover;
    }

    public override void onStart ()
    {
        base.onStart ();

        // Every block starts with the same positive speed, so at first the right end of each chain
        // leads.
        moveSpeed = MgrGamePlay.Instance.moveBlockSpeed;
        originY = transform.localPosition.y;
        GamePlayObject obj = MgrGamePlay.Instance.getObject (x - 1, y);
        GamePlayObject obj2 = MgrGamePlay.Instance.getObject (x + 1, y);

        // The as cast leaves the link null when the neighbour is missing or of another class.
        left = obj as GamePlayObject_11;
        right = obj2 as GamePlayObject_11;
    }

}
