/*
 * A launcher that catches the ball, turns through four directions and fires it on a tap. Entering
 * the trigger puts the ball in LaunchReady, pins it to the launcher and resets the direction.
 * While the ball is held, the direction advances every pickLaunchDelayTime seconds. A tap while a
 * direction is shown checks the neighbouring cell that way. Another launcher takes the ball; a
 * solid object kills, breaks or just recaptures it; and an open cell releases the ball into
 * PickLaunchFlighting with that direction's power.
 */
using UnityEngine;

public class GamePlayObject_15 : GamePlayBlock
{

    /// <summary>
    /// Up, right, down, left; the index also picks the sprite suffix.
    /// </summary>
    static Vector3[] launcherVectors = new Vector3[] {
        new Vector3 (0, 1, 0),
        new Vector3 (1, 0, 0),
        new Vector3 (0, -1, 0),
        new Vector3 (-1, 0, 0)
    };

    protected override void onInit ()
    {
        base.onInit ();

        isLauncher = true;
        isSideBounds = false;
        jumpPower = 0;
        collisionOverlapGroup = 1;
    }

    public override void onStart ()
    {
        base.onStart ();
        sprite.spriteName = "gameplay_object_" + type;

        // -1 means no direction is shown yet, so taps are ignored until the first turn.
        currentVectorIndex = -1;
        currentCollider = null;
    }

    float lastCheckTime = 0;
    Collider2D currentCollider;
    int currentVectorIndex = -1;

    protected override void onTriggerEnterBall (Collider2D collider)
    {
        base.onTriggerEnterBall (collider);

        MgrGamePlay.Instance.setBallState (GAME_PLAY_BALL_STATE.LaunchReady);
        MgrGamePlay.Instance.setBallTouchState (GAME_PLAY_BALL_TOUCH_STATE.Ignore);
        this.currentVectorIndex = -1;
        this.currentCollider = collider;
        currentCollider.transform.localPosition = transform.localPosition;
    }

    protected override void onUpdate ()
    {

        base.onUpdate ();

        if (currentCollider != null && MgrGamePlay.Instance.getGamePlayState () == GAME_PLAY_STATE.PLAY) {

            if (currentVectorIndex >= 0 && Input.GetMouseButtonDown (0) && MgrGamePlay.Instance.canTouchArea ()) {
                Vector3 v = launcherVectors [this.currentVectorIndex];
                sprite.spriteName = "gameplay_object_" + type;
                // Grid rows grow downward, so the vector's y is negated: up (0, 1) checks y - 1.
                GamePlayObject obj = MgrGamePlay.Instance.getObject (x + (int)v.x, y + -(int)v.y);

				//播放动画
				if(currentVectorIndex == 0){
					// The particle sits 15 units behind the launcher, opposite the shot, and is
					// turned to match it.
					MgrGamePlay.Instance.playAttachParticle ("effect_block_flight_2", transform.parent, transform.localPosition + new Vector3(0, -15, 0), new Vector3 (90, 0, 0));
				}else if(currentVectorIndex == 1){
					MgrGamePlay.Instance.playAttachParticle ("effect_block_flight_2", transform.parent, transform.localPosition + new Vector3(-15, 0, 0), new Vector3 (0, -90, 0));
				}else if(currentVectorIndex == 2){
					MgrGamePlay.Instance.playAttachParticle ("effect_block_flight_2", transform.parent, transform.localPosition + new Vector3(0, 15, 0), new Vector3 (-90, 0, 0));
				}else if(currentVectorIndex == 3){
					MgrGamePlay.Instance.playAttachParticle ("effect_block_flight_2", transform.parent, transform.localPosition + new Vector3(15, 0, 0), new Vector3 (0, 90, 0));
				}

                if (obj != null && obj.isLauncher) {
                    // Move the ball onto the next launcher and stop holding it here.
                    currentCollider.transform.localPosition = obj.transform.localPosition;
                    currentCollider = null;
                } else if (obj != null && !obj.canPass ()) {
                    MgrSound.instance.PlayFX ("sn8");

                    //碰撞障碍物
                    if (obj.isEnemy || obj.type == (int)GAME_PLAY_OBJECT_TYPE.AttackEnemyOrngeBlock) {
                        MgrGamePlay.Instance.setGamePlayState (GAME_PLAY_STATE.DEAD);
                    } else if (obj.type == (int)GAME_PLAY_OBJECT_TYPE.TerrainBlock201) {
                        ((GamePlayBlock)obj).broken ();
                        // Recapture by running the trigger handler again: the direction resets to
                        // -1 and the ball stays held.
                        onTriggerEnterBall (currentCollider);
                    } else if (obj.isDisposable && currentVectorIndex == 2) {
                        //只有下方的可以破坏
                        ((GamePlayBlock)obj).broken ();
                        onTriggerEnterBall (currentCollider);
                    } else {
                        onTriggerEnterBall (currentCollider);
                    }
                } else {
                    MgrSound.instance.PlayFX ("sn8");
                    //碰撞空气
                    currentCollider.transform.localPosition = transform.localPosition + v * MgrGamePlay.Instance.screenCellSize;
                    MgrGamePlay.Instance.currentLaunchPower = v * MgrGamePlay.Instance.pickLuanchPower;
                    MgrGamePlay.Instance.setBallState (GAME_PLAY_BALL_STATE.PickLaunchFlighting);
                    MgrGamePlay.Instance.setBallTouchState (GAME_PLAY_BALL_TOUCH_STATE.Ignore);
                    currentCollider = null;
                }
            }

            // Still runs after a release in this frame; the null check below stops it pinning a
            // ball that is no longer held.
            if (Time.time - lastCheckTime > MgrGamePlay.Instance.pickLaunchDelayTime) {
                nextDirection ();
                lastCheckTime = Time.time;
            }

            if (currentCollider != null) {
                currentCollider.transform.localPosition = transform.localPosition;
            }
        }
    }

    void nextDirection ()
    {
        MgrSound.instance.PlayFX ("sn9");
        // Wraps with modulo, so -1 goes to 0 and 3 goes back to 0.
        this.currentVectorIndex = ++this.currentVectorIndex % launcherVectors.Length;
        sprite.spriteName = "gameplay_object_" + type + "_" + currentVectorIndex;
    }
}
