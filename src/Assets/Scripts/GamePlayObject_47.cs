using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
-	sand wich trap
**/
public class GamePlayObject_47 : GamePlayBlock {
	GamePlayObject targetBlock = null;

	public GamePlayObject_47() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
		collisionOverlapGroup = 5;
	}

	public override void onStart ()
	{
		base.onStart();
		targetBlock = null;
	}

	protected override void onUpdate ()
	{
		base.onUpdate();
	}

	protected override void collisionEnterTopBall(Collision2D collision)
	{
		base.collisionEnterTopBall(collision);

		// Cleared on every landing, so a target left over from an earlier landing is never reused.
		targetBlock = null;
		// Picks the magnet-capable object in this column with the largest y below this.y, skipping
		// nulls and this block.
		foreach(KeyValuePair<int, GamePlayObject> item in MgrGamePlay.Instance.objectActivities) {
			if(item.Value != null && item.Value != this) {
				if(item.Value.x == this.x && item.Value.y < this.y && item.Value.canMagnet()) {
					if(targetBlock == null || targetBlock.y < item.Value.y) {
						targetBlock = item.Value;
					}
				}
			}
		}
		// Moving objects are never pulled.
		if(targetBlock != null && targetBlock.isMover == false) {
			// The target shares this column, so it is pulled into the cell at y-1, right next to
			// this block.
			Vector2 pos = MgrGamePlay.Instance.getPosition(targetBlock.x, y - 1);

			Hashtable table = new Hashtable();
			table.Add("x", pos.x);
			table.Add("y", pos.y);
			table.Add("islocal", true);
			table.Add("time", MgrGamePlay.Instance.magnetPullTime);
			table.Add("easetype", iTween.EaseType.easeOutCirc);
			// iTween calls onUpdateTween on this object every tween frame and passes in the pulled
			// object.
			table.Add("onupdate", "onUpdateTween");
			table.Add("onupdatetarget", this.gameObject);
			table.Add("onupdateParams", targetBlock);

			iTween.MoveTo(targetBlock.gameObject, table);
		}
	}

	public void onUpdateTween(GamePlayObject obj) {
		if(obj != null) {
			// The pulled object's grid coordinates follow the tween, and the int cast drops any
			// fraction.
			Vector2 coor = MgrGamePlay.Instance.getCoordinate(obj.transform.localPosition);
			obj.x = (int)coor.x;
			obj.y = (int)coor.y;

			// The ball must sit within this cell's width and between this block and the pulled
			// object.
			bool isBallCollisionRight = MgrGamePlay.Instance.ballObject.transform.localPosition.x > transform.localPosition.x - MgrGamePlay.Instance.screenCellSize / 2
				&& MgrGamePlay.Instance.ballObject.transform.localPosition.x < transform.localPosition.x + MgrGamePlay.Instance.screenCellSize / 2;
			bool isBallCollisionTop = MgrGamePlay.Instance.ballObject.transform.localPosition.y < obj.transform.localPosition.y
				&& MgrGamePlay.Instance.ballObject.transform.localPosition.y > transform.localPosition.y;

			if(isBallCollisionRight && isBallCollisionTop) {
				float distance = Vector2.Distance(obj.transform.localPosition, this.transform.localPosition);
				// Example: with a factor of 1.2 and a 100-unit cell, death comes once the gap
				// closes to 120 units or less.
				if(distance <= MgrGamePlay.Instance.screenCellSize * MgrGamePlay.Instance.magnetSandwichFactor) {
					MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.DEAD);
				}
			}
		}
	}
}
