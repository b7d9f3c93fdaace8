/*
 * Makes the block a walking enemy that patrols along the ground, falls into gaps below it, and
 * turns at ledges and obstacles. onFixedUpdate runs only while the rigidbody has no vertical
 * velocity. It re-derives its grid cell, picks a target cell position from the neighbouring cells
 * in its walking direction, and steps toward it. A ball landing on top breaks it and bounces the
 * ball. A PowerFul ball breaks it sideways, while any other contact kills the player. Touching a
 * different enemy type also breaks it.
 */
using UnityEngine;

public class GamePlayObject_20 : GamePlayBlock
{
    /// <summary>
    /// Sign is the walking direction, and it is reset to distrubBlockSpeed on each start; flipping
    /// it reverses the patrol.
    /// </summary>
    private float moveSpeed;

    /// <summary>
    /// Only y is ever changed, accumulating fall speed; it is zeroed on start.
    /// </summary>
    private Vector3 velocity = new Vector3();

    protected override void onInit()
    {
        base.onInit();

        isMover = true;
        isEnemy = true;
    }

    public override void onStart()
    {
        base.onStart();

        velocity = Vector3.zero;
        moveSpeed = MgrGamePlay.Instance.distrubBlockSpeed;
    }

    protected override void onFixedUpdate()
    {
        base.onFixedUpdate();

        if (objRigidbody.velocity.y == 0) {
            // Grid x/y are refreshed from the current position so other objects see the enemy in
            // the cell it occupies.
            Vector2 pos = MgrGamePlay.Instance.getCoordinate(transform.localPosition);
            this.x = (int)pos.x;
            this.y = (int)pos.y;

            if (moveSpeed < 0) {
                // 왼쪽에 있는 물체가 블럭인지 체크
                GamePlayObject objLeft1 = MgrGamePlay.Instance.getObject((int)pos.x - 1, (int)pos.y);

                // 내 블럭과 다른 물체인지 체크
                GamePlayObject objBottomLeft = MgrGamePlay.Instance.getObject((int)pos.x - 1, (int)pos.y + 1);
                // 바닥에 있는 물체가 블럭인지 체크
                GamePlayObject objBottom = MgrGamePlay.Instance.getObject((int)pos.x, (int)pos.y + 1);
                // The default target is the current cell, which makes the enemy turn around there
                // rather than walk off a ledge.
                Vector2 nextPosition = MgrGamePlay.Instance.getPosition((int)pos.x, (int)pos.y);

                // 바닥이 비어 있다면 바닥 크기로 체크 범위 조절
                if (objBottom == null || objBottom.type == this.type || objBottom.canPass() || objBottom.isEnemy) {
                    nextPosition = MgrGamePlay.Instance.getPosition((int)pos.x, (int)pos.y + 1);
                } 

                // Walking on is allowed only when there is solid, non-enemy ground beyond and the
                // cell ahead is free or passable; e.g. at (3,5) with (2,6) solid and (2,5) empty,
                // the target becomes (2,5).
                if (objBottomLeft != null && !objBottomLeft.isEnemy && objBottomLeft.type != (int)GAME_PLAY_OBJECT_TYPE.AttackEnemyOrngeBlock) {
                    if (objLeft1 == null || objLeft1.type == this.type || objLeft1.canPass() || objLeft1.isEnemy) {
                        nextPosition = MgrGamePlay.Instance.getPosition((int)pos.x - 1, (int)pos.y);
                    }
                } 

                // Falls only when the target lies more than one gravity step below, adding gravity
                // to the fall speed and moving in world space.
                if ((nextPosition.y) <= transform.localPosition.y - MgrGamePlay.Instance.ballGravity * Time.deltaTime) {
                    velocity.y -= MgrGamePlay.Instance.ballGravity * Time.deltaTime;
                    transform.position += velocity * Time.deltaTime;
                }

                // Moving left, once the next step would pass the target x the speed is flipped;
                // otherwise x advances and y snaps to the target row.
                if ((nextPosition.x) >= transform.localPosition.x + (moveSpeed * Time.deltaTime)) {
                    Vector3 vector = transform.localPosition;
                    vector.Set(nextPosition.x + MgrGamePlay.Instance.screenCellSize / 2, transform.localPosition.y, 0);
                    moveSpeed *= -1;
                } else {
                    transform.localPosition = new Vector3(transform.localPosition.x + (moveSpeed * Time.deltaTime), nextPosition.y, 0);
                }
            } else {
                // 오른쪽에 있는 물체가 블럭인지 체크
                GamePlayObject objRight1 = MgrGamePlay.Instance.getObject((int)pos.x + 1, (int)pos.y);

                // 내 블럭과 다른 물체인지 체크
                GamePlayObject objBottomRight = MgrGamePlay.Instance.getObject((int)pos.x + 1, (int)pos.y + 1);
                // 바닥에 있는 물체가 블럭인지 체크
                GamePlayObject objBottom = MgrGamePlay.Instance.getObject((int)pos.x, (int)pos.y + 1);
                // Mirror of the leftward branch, looking at the cells to the right (x + 1).
                Vector2 nextPosition = MgrGamePlay.Instance.getPosition((int)pos.x, (int)pos.y);

                // 바닥이 비어 있다면 바닥 크기로 체크 범위 조절
                if (objBottom == null || objBottom.type == this.type || objBottom.canPass() || objBottom.isEnemy) {
                    nextPosition = MgrGamePlay.Instance.getPosition((int)pos.x, (int)pos.y + 1);
                } 

                if (objBottomRight != null && !objBottomRight.isEnemy && objBottomRight.type != (int)GAME_PLAY_OBJECT_TYPE.AttackEnemyOrngeBlock) {
                // 오른쪽에 있는 물체가 블럭인지 체크
                    if (objRight1 == null || objRight1.type == this.type || objRight1.canPass() || objRight1.isEnemy) {
                        nextPosition = MgrGamePlay.Instance.getPosition((int)pos.x + 1, (int)pos.y);
                    }
                }

                if (nextPosition.y <= transform.localPosition.y - MgrGamePlay.Instance.ballGravity * Time.deltaTime) {
                    velocity.y -= MgrGamePlay.Instance.ballGravity * Time.deltaTime;
                    transform.position += velocity * Time.deltaTime;
                }

                // Moving right, reaching or passing the target x flips the direction.
                if (nextPosition.x <= transform.localPosition.x + (moveSpeed * Time.deltaTime)) {
                    Vector3 vector = transform.localPosition;
                    vector.Set(nextPosition.x - MgrGamePlay.Instance.screenCellSize / 2, transform.localPosition.y, 0);
                    moveSpeed *= -1;
                } else {
                    transform.localPosition = new Vector3(transform.localPosition.x + (moveSpeed * Time.deltaTime), nextPosition.y, 0);
                }
            }
        }
	}

    private bool isHitBlock(GamePlayObject obj)
    {   
        return obj != null && obj.type != this.type && !canPass();
    }

    protected override void onCollisionEnterBlock(Collision2D collision)
    {
        base.onCollisionEnterBlock(collision);

        int type = collision.transform.GetComponent<GamePlayObject>().type;
        bool isEnemy = collision.transform.GetComponent<GamePlayObject>().isEnemy;
        // Running into an enemy of another type destroys this one.
        if (type != this.type && isEnemy) {
            broken();
        }
    }

    protected override void onCollisionEnterBall(Collision2D collision, BoundsSide boundsSide)
    {
        base.onCollisionEnterBall(collision, boundsSide);

        // A stomp from above or the centre breaks the enemy and relaunches the ball upward with
        // the normal jump speed.
        if (boundsSide == BoundsSide.Top || boundsSide == BoundsSide.Center) {
            collisionEnterTopBall(collision);
            broken();
            BounceBallNew.currentVeclocity.y = MgrGamePlay.Instance.jumpNormalSpeed;
            Vector3 vector = collision.transform.position;
            vector.Set(collision.transform.position.x, transform.position.y + MgrGamePlay.Instance.screenCellSize / 2, 0);
        } else if (MgrGamePlay.Instance.getBallActionState() == GAME_PLAY_BALL_ACTION_STATE.PowerFul) {
            broken ();
            MgrGamePlay.Instance.setBallState (GAME_PLAY_BALL_STATE.None);
            MgrGamePlay.Instance.setBallActionState (GAME_PLAY_BALL_ACTION_STATE.None);
        } else {
            MgrGamePlay.Instance.setGamePlayState (GAME_PLAY_STATE.DEAD);
        }
    }

    public override void broken() {
        // Sound and particle are played before base.broken so they use the block's position while
        // it still exists.
        MgrSound.instance.PlayFX ("sn4");
        MgrGamePlay.Instance.playAttachParticle("effect_block_disturb_destruction", transform.parent, transform.localPosition);

        base.broken();
    }
}
