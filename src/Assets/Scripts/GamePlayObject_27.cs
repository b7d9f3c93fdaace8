/*
 * Blue line emitter: onStart colours its line BLUE_COLOR_TYPE, each onUpdate draws it toward
 * TOP_DIRECTION after the base update, and a hit GamePlayLineSupport is signalled in blue with
 * BOTTOM_DIRECTION as its hit side.
 */
using UnityEngine;

public class GamePlayObject_27 : GamePlayLine {

	public GamePlayObject_27() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
	}

	public override void onStart ()
	{
		base.onStart();
		lineObject.setColorType(BLUE_COLOR_TYPE);
	}

	protected override void onUpdate ()
	{
		base.onUpdate();
		drawLineToDirection(TOP_DIRECTION);
	}

	/// <summary>
	/// Runs the whole onUpdate, base update included, not only the line draw.
	/// </summary>
	public void ForceLineUpdate() {
		onUpdate();
	}

	protected override void onHitObject(GamePlayObject obj) {
		base.onHitObject(obj);
		if(obj is GamePlayLineSupport) {
			(obj as GamePlayLineSupport).onSign(BLUE_COLOR_TYPE, BOTTOM_DIRECTION);
		}
	}
}
