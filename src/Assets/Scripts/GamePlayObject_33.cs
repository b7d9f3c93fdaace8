/*
 * Red line emitter: onStart colours its line RED_COLOR_TYPE, each onUpdate draws it toward
 * BOTTOM_DIRECTION, and a hit GamePlayLineSupport is signalled in red with TOP_DIRECTION as its
 * hit side.
 */
using UnityEngine;

public class GamePlayObject_33 : GamePlayLine {

	public GamePlayObject_33() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
	}

	public override void onStart ()
	{
		base.onStart();
		lineObject.setColorType(RED_COLOR_TYPE);
	}

	protected override void onUpdate ()
	{
		base.onUpdate();
		drawLineToDirection(BOTTOM_DIRECTION);
	}

	protected override void onHitObject(GamePlayObject obj) {
		base.onHitObject(obj);
		if(obj is GamePlayLineSupport) {
			(obj as GamePlayLineSupport).onSign(RED_COLOR_TYPE, TOP_DIRECTION);
		}
	}
}
