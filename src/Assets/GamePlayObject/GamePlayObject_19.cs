/*
 * Makes the block a sticky wall: a ball hitting its side is parked flush against it with zero
 * velocity in the Sticky state. stickyDirection records which side was hit. Every contact also
 * records this cell as the last bounce point.
 */
using UnityEngine;

public class GamePlayObject_19 : GamePlayBlock
{
    protected override void onInit()
    {
        base.onInit();

        jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
    }

    // 착지된 측면 충돌 처리 방식 정의
    protected override void onCollisionEnterBall(Collision2D collision, BoundsSide boundsSide)
    {
        base.onCollisionEnterBall(collision, boundsSide);

        // A centre hit is resolved to a side by comparing the ball's x with the block's.
        if (boundsSide == BoundsSide.Center) {
            if (collision.transform.localPosition.x < transform.localPosition.x) {
                collisionEnterLeftBall(collision);
            } else {
                collisionEnterRightBall(collision);
            }
        } 

        MgrGamePlay.Instance.lastBouncedPoint.x = x;
        MgrGamePlay.Instance.lastBouncedPoint.y = y;
    }

    protected override void collisionEnterLeftBall(Collision2D collision) {
        // The ball is placed touching the block's left face; e.g. block x 100, cell 60, ball 40
        // gives 100 - 30 - 20 = 50.
        collision.transform.localPosition = new Vector3(transform.localPosition.x - (MgrGamePlay.Instance.screenCellSize / 2) - (MgrGamePlay.Instance.ballSize / 2), collision.transform.localPosition.y, 0);
        BounceBallNew.currentVeclocity = Vector2.zero;

        // -1 for the left face and +1 for the right, with one touch allowed in the Sticky state.
        MgrGamePlay.Instance.stickyDirection = -1;
        MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.Once);
        MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.Sticky);
    }

    protected override void collisionEnterRightBall(Collision2D collision) {
        collision.transform.localPosition = new Vector3(transform.localPosition.x + (MgrGamePlay.Instance.screenCellSize / 2) + (MgrGamePlay.Instance.ballSize / 2), collision.transform.localPosition.y, 0);
        BounceBallNew.currentVeclocity = Vector2.zero;

        MgrGamePlay.Instance.stickyDirection = +1;
        MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.Once);
        MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.Sticky);
    }
}
