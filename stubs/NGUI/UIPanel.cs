// Stand-in for NGUI's UIPanel: keeps the depth and the clip region, which moves with clipOffset as its scroll view
// is dragged; a widget is visible while its centre is inside the region.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;

	public bool IsVisible(UIWidget w)
	{
		if (baseClipRegion.z <= 0f || baseClipRegion.w <= 0f)
			return true;

		Vector3 p = transform.InverseTransformPoint(w.transform.position);
		return Mathf.Abs(p.x - baseClipRegion.x - clipOffset.x) <= baseClipRegion.z / 2f
			&& Mathf.Abs(p.y - baseClipRegion.y - clipOffset.y) <= baseClipRegion.w / 2f;
	}
}
