/*
 * Corner piece for line paths: onSign takes a line only on its BOTTOM or LEFT side and sends it
 * out the other of those two, via setLine and drawLineToDirection. Signals on any other side go
 * only to base.onSign.
 */
using UnityEngine;

public class GamePlayObject_37 : GamePlayLineSupport {

	public GamePlayObject_37() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
	}

	public override void onSign(int _colorType, int _hitSide)
	{
		base.onSign(_colorType, _hitSide);
		if(_hitSide == BOTTOM_DIRECTION) {
			setLine(_colorType, LEFT_DIRECTION);
			drawLineToDirection(LEFT_DIRECTION);
		}
		else if(_hitSide == LEFT_DIRECTION) {
			setLine(_colorType, BOTTOM_DIRECTION);
			drawLineToDirection(BOTTOM_DIRECTION);
		}
	}

	protected override void onHitObject(GamePlayObject obj) {
		base.onHitObject(obj);
		if(obj is GamePlayLineSupport) {
			// Mirrors onSign: for a BOTTOM hit side (drawn LEFT) the next piece gets RIGHT, and
			// for LEFT (drawn BOTTOM) it gets TOP.
			if(hitSide == BOTTOM_DIRECTION) {
				(obj as GamePlayLineSupport).onSign(colorType, RIGHT_DIRECTION);
			}
			else if(hitSide == LEFT_DIRECTION) {
				(obj as GamePlayLineSupport).onSign(colorType, TOP_DIRECTION);
			}
		}
	}
}
