/*
 * Makes the block an armour block that breaks on any ball collision, playing a tinted destruction
 * effect and dropping its entry from objectActiveItem. The launcher also breaks it directly via
 * broken.
 */
using UnityEngine;

public class GamePlayObject_201 : GamePlayBlock
{
	protected override void onInit()
	{
		base.onInit();

		jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
		collisionOverlapGroup = 4;
	}

	public override void onEnter()
	{
		// Entering re-runs start setup and halts any iTween animation on this object.
		base.onStart();

		iTween.Stop(this.gameObject);
	}

	protected override void onCollisionEnterBall(Collision2D collision, BoundsSide boundsSide)
	{
		base.onCollisionEnterBall(collision, boundsSide);
        
		broken();
	}

	public override void broken()
	{
		MgrSound.instance.PlayFX("sn4");
		MgrGamePlay.Instance.playAttachParticle("effect_block_destruction", transform.parent, transform.localPosition, new Vector3(), new Color(0.9f, 0.7f, 0, 0.5f));
		// The entry key is the row-major cell index; e.g. x 3, y 2 with 10 cells per row gives 23.
		MgrGamePlay.Instance.objectActiveItem.Remove(x + y * MgrGamePlay.Instance.currentGridMapData.cellCountX);

		base.broken();
	}
}
