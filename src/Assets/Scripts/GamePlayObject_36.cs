/*
 * Corner piece for line paths: onSign takes a line only on its RIGHT or BOTTOM side and sends it
 * out the other of those two, via setLine and drawLineToDirection. Signals on any other side go
 * only to base.onSign.
 */
using UnityEngine;

public class GamePlayObject_36 : GamePlayLineSupport {

	public GamePlayObject_36() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
	}

	public override void onSign(int _colorType, int _hitSide)
	{
		base.onSign(_colorType, _hitSide);
		if(_hitSide == RIGHT_DIRECTION) {
			setLine(_colorType, BOTTOM_DIRECTION);
			drawLineToDirection(BOTTOM_DIRECTION);
		}
		else if(_hitSide == BOTTOM_DIRECTION) {
			setLine(_colorType, RIGHT_DIRECTION);
			drawLineToDirection(RIGHT_DIRECTION);
		}
	}

	protected override void onHitObject(GamePlayObject obj) {
		base.onHitObject(obj);
		if(obj is GamePlayLineSupport) {
			// Mirrors onSign: for a RIGHT hit side (drawn BOTTOM) the next piece gets TOP, and for
			// BOTTOM (drawn RIGHT) it gets LEFT.
			if(hitSide == RIGHT_DIRECTION) {
				(obj as GamePlayLineSupport).onSign(colorType, TOP_DIRECTION);
			}
			else if(hitSide == BOTTOM_DIRECTION) {
				(obj as GamePlayLineSupport).onSign(colorType, LEFT_DIRECTION);
			}
		}
	}
}
