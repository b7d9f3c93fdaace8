/*
 * Corner piece for line paths: onSign takes a line only on its TOP or RIGHT side and sends it out
 * the other of those two, via setLine and drawLineToDirection. Signals on any other side go only
 * to base.onSign.
 */
using UnityEngine;

public class GamePlayObject_35 : GamePlayLineSupport {

	public GamePlayObject_35() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
	}

	public override void onSign(int _colorType, int _hitSide)
	{
		base.onSign(_colorType, _hitSide);
		if(_hitSide == TOP_DIRECTION) {
			setLine(_colorType, RIGHT_DIRECTION);
			drawLineToDirection(RIGHT_DIRECTION);
		}
		else if(_hitSide == RIGHT_DIRECTION) {
			setLine(_colorType, TOP_DIRECTION);
			drawLineToDirection(TOP_DIRECTION);
		}
	}

	protected override void onHitObject(GamePlayObject obj) {
		base.onHitObject(obj);
		if(obj is GamePlayLineSupport) {
			// Mirrors onSign: for a TOP hit side (drawn RIGHT) the next piece gets LEFT, and for
			// RIGHT (drawn TOP) it gets BOTTOM.
			if(hitSide == TOP_DIRECTION) {
				(obj as GamePlayLineSupport).onSign(colorType, LEFT_DIRECTION);
			}
			else if(hitSide == RIGHT_DIRECTION) {
				(obj as GamePlayLineSupport).onSign(colorType, BOTTOM_DIRECTION);
			}
		}
	}
}
