/*
 * Corner piece for line paths: onSign takes a line only on its LEFT or TOP side and sends it out
 * the other of those two, via setLine and drawLineToDirection. Signals on any other side go only
 * to base.onSign.
 */
using UnityEngine;

public class GamePlayObject_38 : GamePlayLineSupport {

	public GamePlayObject_38() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
	}

	public override void onSign(int _colorType, int _hitSide)
	{
		base.onSign(_colorType, _hitSide);
		if(_hitSide == LEFT_DIRECTION) {
			setLine(_colorType, TOP_DIRECTION);
			drawLineToDirection(TOP_DIRECTION);
		}
		else if(_hitSide == TOP_DIRECTION) {
			setLine(_colorType, LEFT_DIRECTION);
			drawLineToDirection(LEFT_DIRECTION);
		}
	}

	protected override void onHitObject(GamePlayObject obj) {
		base.onHitObject(obj);
		if(obj is GamePlayLineSupport) {
			// Mirrors onSign: for a LEFT hit side (drawn TOP) the next piece gets BOTTOM, and for
			// TOP (drawn LEFT) it gets RIGHT.
			if(hitSide == LEFT_DIRECTION) {
				(obj as GamePlayLineSupport).onSign(colorType, BOTTOM_DIRECTION);
			}
			else if(hitSide == TOP_DIRECTION) {
				(obj as GamePlayLineSupport).onSign(colorType, RIGHT_DIRECTION);
			}
		}
	}
}
