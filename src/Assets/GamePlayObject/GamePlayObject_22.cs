/*
 * Makes the block a vertical patrol enemy that moves up and down a fixed column, the column twin
 * of GamePlayObject_21. It reverses when its trigger meets a solid, non-moving block in the same
 * column. Movement is gated by isStarted between onStart and onResetData. Ball contact either
 * removes it (PowerFul ball) or kills the player.
 */
using UnityEngine;

public class GamePlayObject_22 : GamePlayBlock
{
    private bool isStarted = false;
	private float moveSpeed;

    /// <summary>
    /// Column x captured at start; each step rewrites x to it so the enemy cannot drift sideways.
    /// </summary>
    private float originX;

    protected override void onAwake()
    {
        sprite = transform.FindChild("sprite").GetComponent<UISprite>();
        objCollider = GetComponent<Collider2D>();
        objRigidbody = GetComponent<Rigidbody2D>();
    }

    protected override void onUpdate()
    {
        base.onUpdate();
    }

    void FixedUpdate()
    {
        if (!isStarted) return;

        // 타겟의 좌표로 이동
        Vector2 pos = MgrGamePlay.Instance.getCoordinate(transform.localPosition);
        this.x = (int)pos.x;
        this.y = (int)pos.y;

        // Positive speed increases local y, and each step moves by speed times the fixed timestep.
        transform.localPosition = new Vector3(originX, transform.localPosition.y + moveSpeed * Time.fixedDeltaTime, 0);
    }

    public override void onResetData()
    {
        isStarted = false;
    }

    protected override void onInit()
    {
        base.onInit();

        isMover = true;
		isEnemy = true;
    }

    public override void onStart()
    {
        base.onStart();

        moveSpeed = MgrGamePlay.Instance.distrubBlockSpeed;
        originX = transform.localPosition.x;
        isStarted = true;
    }

    protected override void onTriggerEnterBlock(Collider2D collider)
    {
        base.onTriggerEnterBlock(collider);

        GamePlayObject obj = collider.gameObject.GetComponent<GamePlayObject>();
        if (isHitBlock(obj)) {
            // An obstacle at a grid row index less than or equal to its own while speed is
            // positive flips to negative, and the opposite case flips back to positive.
            if (obj.y <= y && moveSpeed > 0) {
                moveSpeed = -MgrGamePlay.Instance.distrubBlockSpeed;
            }

            if (obj.y >= y && moveSpeed < 0) {
                moveSpeed = MgrGamePlay.Instance.distrubBlockSpeed;
            }
        }
    }

    protected override void onTriggerEnterBall(Collider2D collider) {
		if (MgrGamePlay.Instance.getBallActionState() == GAME_PLAY_BALL_ACTION_STATE.PowerFul) {
			// Removal goes through putGamePlayObject, so no break effect is played.
			MgrGamePlay.Instance.putGamePlayObject(this);
			MgrGamePlay.Instance.setBallState(GAME_PLAY_BALL_STATE.None);
			MgrGamePlay.Instance.setBallActionState(GAME_PLAY_BALL_ACTION_STATE.None);
		} else {
        	MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.DEAD);
        }
    }

    private bool isHitBlock(GamePlayObject obj)
    {
		// Reacts only to solid, non-moving objects in its own column, excluding types 20, 21 and
		// 22.
		return obj != null && obj.type != 20 && obj.type != 21 && obj.type != 22 && obj.x == x && !obj.canPass() && !obj.isMover;
    }
}
