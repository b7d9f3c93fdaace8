/*
 * The vertical counterpart of the linked moving blocks: a column of blocks of this class travels
 * up and down as one piece. Grid rows grow downward here, so moving down (moveSpeed < 0) looks at
 * y + 1, and the top link is the cell at y - 1. The end block facing the direction of travel moves
 * itself, drags the rest of the column, refreshes each moved block's grid x and y, and flips the
 * speed of the whole column when it passes its target. After that the opposite end leads. Once the
 * move is done, the ball is checked for being crushed between the column and a fixed wall.
 */
using UnityEngine;

public class GamePlayObject_12 : GamePlayBlock
{
	
    /// <summary>
    /// Links to blocks of this class one row up and one row down; null marks an end.
    /// </summary>
    public GamePlayObject_12 top;
    public GamePlayObject_12 bottom;

    public float moveSpeed;

    /// <summary>
    /// Column saved in onStart; the moving end is kept on it.
    /// </summary>
    float originX;
    Vector3 target = Vector3.zero;
    Vector3 position = Vector3.zero;

    protected override void onUpdate ()
    {
        base.onUpdate ();

        // Negative speed lowers localPosition.y, that is, it moves the column down.
        if (moveSpeed < 0) {
            //向下运动
            if (bottom == null) {
                GamePlayObject obj = MgrGamePlay.Instance.getObject (x, y + 1);
                // A fixed solid block below stops the column at its current cell. Otherwise the
                // target is the next cell down, and it moves on as y changes while the block
                // travels.
                if (isHitBlock (obj)) {
                    target = MgrGamePlay.Instance.getPosition (x, y);
                } else {
                    target = MgrGamePlay.Instance.getPosition (x, y + 1);
                }
                position.x = originX;
                position.y = transform.localPosition.y + moveSpeed * Time.deltaTime;
                transform.localPosition = position;

                // Only blocks moved here get new grid coordinates, unlike the horizontal version,
                // which refreshes every block.
                Vector2 coord = MgrGamePlay.Instance.getCoordinate (this.transform.localPosition);
                this.x = (int)coord.x;
                this.y = (int)coord.y;

                // Move every block above by the same step, e.g. -100 units per second at 0.02 s
                // per frame lowers each one by 2 units.
                GamePlayObject_12 linkedBlock = top;
                while (linkedBlock != null) {
                    linkedBlock.transform.localPosition = new Vector3 (linkedBlock.transform.localPosition.x, linkedBlock.transform.localPosition.y + moveSpeed * Time.deltaTime, 0);
                    coord = MgrGamePlay.Instance.getCoordinate (linkedBlock.transform.localPosition);
                    linkedBlock.x = (int)coord.x;
                    linkedBlock.y = (int)coord.y;

                    linkedBlock = linkedBlock.top;
                }

                // Reached or passed the target, so reverse the whole column. The bottom block is
                // not the top end, so from the next frame the top block leads.
                if (target.y >= position.y) {
                    moveSpeed *= -1;
                    linkedBlock = top;
                    while (linkedBlock != null) {
                        linkedBlock.setMoveSpeed (moveSpeed);
                        linkedBlock = linkedBlock.top;
                    }
                }

            }
        } else {
            //向上运动
            if (top == null) {
                // Moving up: mirror of the downward branch, using the cell at y - 1 and the bottom
                // links.
                GamePlayObject obj = MgrGamePlay.Instance.getObject (x, y - 1);
                if (isHitBlock (obj)) {
                    target = MgrGamePlay.Instance.getPosition (x, y);
                } else {
                    target = MgrGamePlay.Instance.getPosition (x, y - 1);
                }
                position.x = originX;
                position.y = transform.localPosition.y + moveSpeed * Time.deltaTime;
                transform.localPosition = position;

                Vector2 coord = MgrGamePlay.Instance.getCoordinate (this.transform.localPosition);
                this.x = (int)coord.x;
                this.y = (int)coord.y;

                GamePlayObject_12 linkedBlock = bottom;
                while (linkedBlock != null) {
                    linkedBlock.transform.localPosition = new Vector3 (linkedBlock.transform.localPosition.x, linkedBlock.transform.localPosition.y + moveSpeed * Time.deltaTime, 0);
                    coord = MgrGamePlay.Instance.getCoordinate (linkedBlock.transform.localPosition);
                    linkedBlock.x = (int)coord.x;
                    linkedBlock.y = (int)coord.y;

                    linkedBlock = linkedBlock.bottom;
                }

                if (target.y <= position.y) {
                    moveSpeed *= -1;
                    linkedBlock = bottom;
                    while (linkedBlock != null) {
                        linkedBlock.setMoveSpeed (moveSpeed);
                        linkedBlock = linkedBlock.bottom;
                    }
                }
            }
        }

        // Runs after the move, so it uses the new direction if a turn happened this frame.
        if (MgrGamePlay.Instance.getGamePlayState () == GAME_PLAY_STATE.PLAY) {

            float ballX = MgrGamePlay.Instance.ballObject.transform.localPosition.x;
            float ballY = MgrGamePlay.Instance.ballObject.transform.localPosition.y;

            if (moveSpeed > 0) {
                // Moving up: the ball overlaps this column horizontally and lies wholly within one
                // cell height above the centre. A solid non-mover in the row above, within 1.5
                // cells, kills it.
                if (ballX + MgrGamePlay.Instance.ballSize / 2f >= transform.localPosition.x - MgrGamePlay.Instance.screenCellSize / 2f && ballX - MgrGamePlay.Instance.ballSize / 2f <= transform.localPosition.x + MgrGamePlay.Instance.screenCellSize / 2f && 
                    ballY + MgrGamePlay.Instance.ballSize / 2f <= transform.localPosition.y + MgrGamePlay.Instance.screenCellSize && ballY - MgrGamePlay.Instance.ballSize / 2f >= transform.localPosition.y) {
                    GamePlayObject obj = MgrGamePlay.Instance.getObject (x, y - 1);
                    if (obj != null && !obj.canPass () && !obj.isMover) {
                        if (Vector2.Distance (obj.transform.localPosition, transform.localPosition) <= MgrGamePlay.Instance.screenCellSize * 1.5f) {
                            MgrGamePlay.Instance.setGamePlayState (GAME_PLAY_STATE.DEAD);
                        }
                    }
                }
            } else {
                // Moving down: the same test mirrored below the centre, against the object at y +
                // 1.
                if (ballX + MgrGamePlay.Instance.ballSize / 2f >= transform.localPosition.x - MgrGamePlay.Instance.screenCellSize / 2f && ballX - MgrGamePlay.Instance.ballSize / 2f <= transform.localPosition.x + MgrGamePlay.Instance.screenCellSize / 2f && 
                    ballY - MgrGamePlay.Instance.ballSize / 2f >= transform.localPosition.y - MgrGamePlay.Instance.screenCellSize && ballY + MgrGamePlay.Instance.ballSize / 2f <= transform.localPosition.y) {
                    GamePlayObject obj = MgrGamePlay.Instance.getObject (x, y + 1);
                    if (obj != null && !obj.canPass () && !obj.isMover) {
                        if (Vector2.Distance (obj.transform.localPosition, transform.localPosition) <= MgrGamePlay.Instance.screenCellSize * 1.5f) {
                            MgrGamePlay.Instance.setGamePlayState (GAME_PLAY_STATE.DEAD);
                        }
                    }
                }
            }

        }
    }

    public void setMoveSpeed (float _moveSpeed)
    {
        moveSpeed = _moveSpeed;
    }

    public override	void onStart ()
    {
        base.onStart ();

        // Every column starts moving down, so the bottom block leads first.
        moveSpeed = -MgrGamePlay.Instance.moveBlockSpeed;
        originX = transform.localPosition.x;
        GamePlayObject obj = MgrGamePlay.Instance.getObject (x, y - 1);
        GamePlayObject obj2 = MgrGamePlay.Instance.getObject (x, y + 1);

        top = obj as GamePlayObject_12;
        bottom = obj2 as GamePlayObject_12;
    }

    protected override void onInit ()
    {
        base.onInit ();
        jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
        isMover = true;
    }

    bool isHitBlock (GamePlayObject obj)
    {
        // Blocks only a non-passable non-mover of a different type in the same column.
        return obj != null && obj.type != type && x == obj.x && !obj.canPass () && !obj.isMover;
    }
}
