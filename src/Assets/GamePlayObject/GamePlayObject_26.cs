/*
 * Overrides ball-trigger entry with an empty body, so the ball passes without reaction.
 */
using UnityEngine;

public class GamePlayObject_26 : GamePlayBlock
{
	protected override void onTriggerEnterBall(Collider2D collider)
	{
	}
}
