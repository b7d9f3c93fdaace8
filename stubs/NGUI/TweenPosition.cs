// Stand-in for NGUI's TweenPosition: moves the object's local position from `from` to `to`.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = go.GetComponent<TweenPosition>();
		if (comp == null)
			comp = go.AddComponent<TweenPosition>();
		comp.from = go.transform.localPosition;
		comp.to = pos;
		comp.restart(duration);
		return comp;
	}

	protected override void sample(float factor)
	{
		transform.localPosition = factor < 1f ? Vector3.Lerp(from, to, factor) : to;
	}
}
