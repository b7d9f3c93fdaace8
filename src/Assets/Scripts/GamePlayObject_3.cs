/*
 * Plain block; it only sets jumpPower to MgrGamePlay's normal jump speed.
 */
using UnityEngine;

public class GamePlayObject_3 : GamePlayBlock {

	public GamePlayObject_3() {
	}

	protected override void onInit ()
	{
		base.onInit();
		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
	}
}
