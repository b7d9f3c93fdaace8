// Stand-in for NGUI's TweenAlpha: fades the alpha of the object's widget from `from` to `to`.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget m_widget;

	// 현재 알파.
	public float value
	{
		get { return widget.alpha; }
		set { widget.alpha = value; }
	}

	UIWidget widget
	{
		get
		{
			if (m_widget == null)
			{
				m_widget = GetComponent<UIWidget>();
				if (m_widget == null)
					m_widget = gameObject.AddComponent<UIWidget>();
			}
			return m_widget;
		}
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = go.GetComponent<TweenAlpha>();
		if (comp == null)
			comp = go.AddComponent<TweenAlpha>();
		comp.from = comp.value;
		comp.to = alpha;
		comp.restart(duration);
		return comp;
	}

	protected override void sample(float factor)
	{
		value = factor < 1f ? Mathf.Lerp(from, to, factor) : to;
	}
}
