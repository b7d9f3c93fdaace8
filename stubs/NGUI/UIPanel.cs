// Stand-in for NGUI's UIPanel: keeps the depth and clip region; nothing is clipped here.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth;
	public Vector4 baseClipRegion;

	public bool IsVisible(UIWidget w)
	{
		return true;
	}
}
