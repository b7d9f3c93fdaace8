/*
 * A launcher that fires the ball to the left. When the ball lands on top, it is snapped onto the
 * block and set to LaunchReady, and the cell at x − 1 decides the outcome. Another launcher there
 * receives the ball. A blocking enemy, or AttackEnemyOrngeBlock, sets the game to DEAD. Any other
 * blocking object drops the ball one cell below. A free cell places the ball one cell left and
 * starts horizontal flight.
 */
using UnityEngine;

public class GamePlayObject_8 : GamePlayBlock {

    public GamePlayObject_8() { }

    protected override void onInit()
    {
        base.onInit();
        isLauncher = true;
        collisionOverlapGroup = 1;
    }
    /// <summary>
    /// The base landing handler is not called here, and the ball's states are set directly instead.
    /// </summary>
    protected override void collisionEnterTopBall(Collision2D collision)
    {
        MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.Once);
        MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
        delayLaunch(collision);
    }

    void delayLaunch(Collision2D collision)
    {

        // Centers the ball on the launcher before the neighbour is checked.
        collision.transform.localPosition = transform.localPosition;
        MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.LaunchReady);

        GamePlayObject beforeObject = MgrGamePlay.Instance.getObject(x - 1, y);
        if (beforeObject != null && beforeObject.isLauncher)
        {

           // Moves the ball onto the adjacent launcher, so launchers in a row hand the ball along.
           collision.transform.localPosition = beforeObject.transform.localPosition;
        }
        else if (beforeObject != null && beforeObject.canPass() == false)
        {           
            // Blocking enemies, and AttackEnemyOrngeBlock, end the game instead of stopping the
            // ball.
            if (beforeObject.isEnemy || beforeObject.type == (int)GAME_PLAY_OBJECT_TYPE.AttackEnemyOrngeBlock)
            {
                MgrSound.instance.PlayFX("sn8");
                MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.DEAD);
            }
            else
            {
                MgrSound.instance.PlayFX("sn8");
                MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);

                // Other blocking objects cancel the launch and put the ball one cell below the
                // launcher.
                collision.transform.localPosition = transform.localPosition + Vector3.down * MgrGamePlay.Instance.screenCellSize;
            }
        }
        else
        {
            MgrSound.instance.PlayFX("sn8");
            collision.transform.localPosition = transform.localPosition + Vector3.left * MgrGamePlay.Instance.screenCellSize;
            // The flight velocity is horizontalLaunchPower pointing left, and it is stored for the
            // flight state.
            MgrGamePlay.Instance.currentLaunchPower = Vector3.left * MgrGamePlay.Instance.horizontalLaunchPower;
            MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.HorizontalLaunchFlighting);
            MgrGamePlay.Instance.setBallTouchState(GAME_PLAY_BALL_TOUCH_STATE.Once);
        }

        // The effect is turned 90° about y to face the launch direction.
        MgrGamePlay.Instance.playAttachParticle("effect_block_flight_1", transform.parent, transform.localPosition, new Vector3(0, 90, 0));

    }
}
