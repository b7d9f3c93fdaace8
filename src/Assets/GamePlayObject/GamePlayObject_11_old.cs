/*
 * An older horizontal mover in which each block moves itself at its own moveSpeed, and turns come
 * from physics contacts rather than targets. A block touching a fixed solid block in its direction
 * of travel sets a new speed on itself and on every block linked behind it. onStart also turns a
 * chain whose right end already touches such a block. Each update also reads the grid cell from
 * the leading edge and checks whether the ball is being crushed against a wall ahead.
 */
using UnityEngine;

public class GamePlayObject_11_old : GamePlayBlock
{
    GamePlayObject_11_old left;
    GamePlayObject_11_old right;
    public float moveSpeed;

    float originY;

    protected override void onUpdate ()
    {

        base.onUpdate ();

        if (moveSpeed > 0) {
            // Sample a point just inside the leading edge (49 units ahead for a 100-unit cell), so
            // x and y follow the edge in the direction of travel rather than the centre.
            Vector2 coordinate = MgrGamePlay.Instance.getCoordinate (this.transform.localPosition + new Vector3 (MgrGamePlay.Instance.screenCellSize / 2f - 1, 0, 0));
            this.x = (int)coordinate.x;
            this.y = (int)coordinate.y;
        } else {
            Vector2 coordinate = MgrGamePlay.Instance.getCoordinate (this.transform.localPosition + new Vector3 (-MgrGamePlay.Instance.screenCellSize / 2f + 1, 0, 0));
            this.x = (int)coordinate.x;
            this.y = (int)coordinate.y;
        }
        // Every block steps itself; y is pinned to the row saved in onStart.
        transform.localPosition = new Vector3 (transform.localPosition.x + moveSpeed * Time.deltaTime, originY, 0);
        if (MgrGamePlay.Instance.getGamePlayState () == GAME_PLAY_STATE.PLAY) {

            float ballX = MgrGamePlay.Instance.ballObject.transform.localPosition.x;
            float ballY = MgrGamePlay.Instance.ballObject.transform.localPosition.y;

            if (moveSpeed > 0) {
                // Moving right: the whole ball lies between this block's centre and one cell to
                // its right, and it overlaps the block's half-cell band vertically.
                if (ballX + MgrGamePlay.Instance.ballSize / 2f <= transform.localPosition.x + MgrGamePlay.Instance.screenCellSize && ballX - MgrGamePlay.Instance.ballSize / 2f >= transform.localPosition.x &&
                    ballY - MgrGamePlay.Instance.ballSize / 2f <= transform.localPosition.y + MgrGamePlay.Instance.screenCellSize / 2f && ballY + MgrGamePlay.Instance.ballSize / 2f >= transform.localPosition.y - MgrGamePlay.Instance.screenCellSize / 2f) {
                    GamePlayObject obj = MgrGamePlay.Instance.getObject (x + 1, y);
                    if (obj != null && !obj.canPass () && !obj.isMover) {
                        // Centres at most 1.5 cells apart leave at most half a cell between the
                        // two blocks.
                        if (Vector2.Distance (obj.transform.localPosition, transform.localPosition) <= MgrGamePlay.Instance.screenCellSize * 1.5f) {
                            MgrGamePlay.Instance.setGamePlayState (GAME_PLAY_STATE.DEAD);
                        }
                    }
                }
            } else {
                // Moving left: the ball overlaps this block's own column, and its bottom lies
                // between one cell below the centre and the centre.
                if (ballX + MgrGamePlay.Instance.ballSize / 2f >= transform.localPosition.x - MgrGamePlay.Instance.screenCellSize / 2f && ballX - MgrGamePlay.Instance.ballSize / 2f <= transform.localPosition.x + MgrGamePlay.Instance.screenCellSize / 2f && 
                    ballY - MgrGamePlay.Instance.ballSize / 2f >= transform.localPosition.y - MgrGamePlay.Instance.screenCellSize && ballY - MgrGamePlay.Instance.ballSize / 2f <= transform.localPosition.y) {
                    GamePlayObject obj = MgrGamePlay.Instance.getObject (x - 1, y);
                    if (obj != null && !obj.canPass () && !obj.isMover) {
                        if (Vector2.Distance (obj.transform.localPosition, transform.localPosition) <= MgrGamePlay.Instance.screenCellSize * 1.5f) {
                            MgrGamePlay.Instance.setGamePlayState (GAME_PLAY_STATE.DEAD);
                        }
                    }
                }
            }

        }
    }

    public override void onStart ()
    {
        base.onStart ();

        // All blocks start moving right at moveBlockSpeed.
        moveSpeed = MgrGamePlay.Instance.moveBlockSpeed;
        originY = transform.localPosition.y;
        GamePlayObject obj = MgrGamePlay.Instance.getObject (x - 1, y);
        GamePlayObject obj2 = MgrGamePlay.Instance.getObject (x + 1, y);

        left = obj as GamePlayObject_11_old;
        right = obj2 as GamePlayObject_11_old;

        // Only a right end whose right neighbour is a fixed solid block of another kind turns
        // here; it and every block to its left start moving left.
        if (obj2 != null) {
            //在第一个块进行了检测
            if (right == null && isHitBlock (obj2)) {
                updateSpeedLeftObjects (-MgrGamePlay.Instance.moveBlockSpeed);
            }
        }
    }

    protected override void onInit ()
    {
        base.onInit ();

        jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
        // isMover keeps this block out of other movers' blocker checks.
        isMover = true;
    }

    protected override void onCollisionEnterBlock (Collision2D collision)
    {
        base.onCollisionEnterBlock (collision);

        GamePlayObject obj = collision.gameObject.GetComponent<GamePlayObject> ();

        // A blocker on the left while moving left sends this block and every block to its right
        // rightward; a blocker on the right while moving right does the mirror along the left
        // links.
        if (isHitBlock (obj)) {
            if (obj.x < x && moveSpeed < 0) {
                updateSpeedRightObjects (MgrGamePlay.Instance.moveBlockSpeed);
            }
            if (obj.x > x && moveSpeed > 0) {
                updateSpeedLeftObjects (-MgrGamePlay.Instance.moveBlockSpeed);
            }
        }
    }

    //和自己相同的块不用考虑
    bool isHitBlock (GamePlayObject obj)
    {
        // Blocks only when it is a non-passable non-mover of a different type on the same row.
        return obj != null && obj.type != type && y == obj.y && !obj.canPass () && !obj.isMover;
    }

    /// <summary>
    /// Walks the left links and writes the speed straight into each field; updateSpeedRightObjects
    /// does the same along the right links.
    /// </summary>
    void updateSpeedLeftObjects (float _moveSpeed)
    {
        moveSpeed = _moveSpeed;
        GamePlayObject_11_old obj = left;
        while (obj != null) {
            obj.moveSpeed = _moveSpeed;
            obj = obj.left;
        }
    }

    void updateSpeedRightObjects (float _moveSpeed)
    {
        moveSpeed = _moveSpeed;
        GamePlayObject_11_old obj = right;
        while (obj != null) {
            obj.moveSpeed = _moveSpeed;
            obj = obj.right;
        }
    }
}
