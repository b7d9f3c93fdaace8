/*
 * Handles the ball hitting one drawn line segment. setColorType stores the color code and swaps
 * the sprite to the matching image. On a collision with an object tagged play_ball, color 0
 * bounces or pushes the ball through the play manager's state setters and the shared ball
 * velocity, and every other color sets the game state to DEAD. The line's orientation is read from
 * the collider size that the parent line last set.
 */
using UnityEngine;

/// <summary> 파란색,빨간색의 선을 감지하는 객체를 충돌시키는 스크립트
/// </summary>
public class GamePlayLineObject : MonoBehaviour
{
    private UISprite sprite;
    private BoxCollider2D objCollider;
    /// <summary>
    /// Stays 0 until setColorType runs, and the collision test treats 0 as the bouncing color.
    /// </summary>
    private int colorType;

    /// <summary> 유니티 라이프 사이클
    /// 
    /// </summary>
    void Awake()
    {
        sprite = GetComponent<UISprite>();
        objCollider = GetComponent<BoxCollider2D>();
    }

    /// <summary> 색을 지정할수있는 함수
    /// </summary>
    /// <param name="_colorType">Color type.</param>
    public void setColorType(int _colorType)
    {
        colorType = _colorType;
        // The sprite name is a fixed prefix plus the code, e.g. 1 gives gameplay_object_line_1.
        sprite.spriteName = "gameplay_object_line_" + _colorType;
    }

    /// <summary> 충돌체의 충돌처리를 각각의 형상과 방향에 따른 벡터값지정
    /// </summary>
    /// <param name="collision">Collision.</param>
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Collisions with anything not tagged play_ball are ignored.
        if (collision.gameObject.tag.Equals("play_ball"))
        {
            if (colorType == 0)
            {
                // Wider than tall means a horizontal line; equal sizes, including a zero-size
                // collider, take the vertical branch.
                if (objCollider.size.x > objCollider.size.y)
                {
                    // A ball at or above the line in world y lands on it.
                    if (collision.transform.position.y >= transform.position.y)
                    {
                        // The ball state is reset only when no action is running; the touch state
                        // is cleared either way.
                        if (MgrGamePlay.Instance.getBallActionState() == GAME_PLAY_BALL_ACTION_STATE.None)
                            MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
                        MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.None);
                        // Landing sets the upward jump speed and records the ball's grid cell as
                        // the last bounce point before the sound plays.
                        BounceBallNew.currentVeclocity.y = MgrGamePlay.Instance.jumpNormalSpeed;
                        Vector2 coordinate = MgrGamePlay.Instance.getCoordinate(collision.transform.localPosition);
                        MgrGamePlay.Instance.lastBouncedPoint.x = coordinate.x;
                        MgrGamePlay.Instance.lastBouncedPoint.y = coordinate.y;

                        MgrSound.instance.PlayFX("sn3");
                    }
                    else
                    {
                        MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
                        MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.None);
                        // Hitting from below reverses the vertical speed and damps it to a fifth,
                        // e.g. 5 becomes -1.
                        BounceBallNew.currentVeclocity.y = -BounceBallNew.currentVeclocity.y * 0.2f;
                    }
                }
                else
                {
                    // Side hit: a ball at or to the left of the line is pushed left.
                    if (collision.transform.position.x <= transform.position.x)
                    {
                        MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.None);
                        // The state is read before setBallState clears it: launch flights and left
                        // or right actions get the weaker 0.3 push, and any other state gets 0.6.
                        if (MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.HorizontalLaunchFlighting
                            || MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.PickLaunchFlighting
                           || MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.ActionLeft
                           || MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.ActionRight)
                        {
                            BounceBallNew.currentVeclocity.x = -0.3f;
                        }
                        else
                        {
                            BounceBallNew.currentVeclocity.x = -0.6f;
                        }
                        MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
                        // Moves the ball clear of the line: parent x minus 4 minus half the ball
                        // size, e.g. parent x 200 with ball size 40 gives 176.
                        collision.transform.localPosition = new Vector3(transform.parent.localPosition.x - 4f - MgrGamePlay.Instance.ballSize / 2, collision.transform.localPosition.y, 0);
                    }
                    else
                    {
                        MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.None);
                        if (MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.HorizontalLaunchFlighting
                            || MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.PickLaunchFlighting
                            || MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.ActionLeft
                            || MgrGamePlay.Instance.getBallState() == GAME_PLAY_BALL_STATE.ActionRight)
                        {
                            BounceBallNew.currentVeclocity.x = 0.3f;
                        }
                        else
                        {
                            BounceBallNew.currentVeclocity.x = 0.6f;
                        }
                        MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
                        // Right-side counterpart: parent x plus 4 plus half the ball size, e.g.
                        // 224 for the same numbers.
                        collision.transform.localPosition = new Vector3(transform.parent.localPosition.x + 4f + MgrGamePlay.Instance.ballSize / 2, collision.transform.localPosition.y, 0);

                    }
                }
            }
            else
            {
                // Any nonzero color ends the game on contact, whichever side is hit.
                MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.DEAD);
            }
        }
    }
}
