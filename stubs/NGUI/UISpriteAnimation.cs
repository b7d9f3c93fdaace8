// Stand-in for NGUI's UISpriteAnimation: keeps the frame rate the game sets.
using UnityEngine;

/// <summary>
/// This plays no frames, where NGUI's steps the sprite name each frame.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond;
}
