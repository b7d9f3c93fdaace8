// Stand-in for NGUI's UIAnchor: keeps the offset and camera the game gives it.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Vector2 pixelOffset;

	public Camera uiCamera { get; set; }
}
