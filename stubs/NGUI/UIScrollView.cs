// Stand-in for NGUI's UIScrollView: the host drags it; the content moves with the view and the panel's clip region
// the other way, and the drag is its momentum for that frame.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public Movement movement = Movement.Horizontal;

	Vector3 m_momentum;

	public bool isDragging
	{
		get { return false; }
	}

	public Vector3 currentMomentum
	{
		get { return m_momentum; }
	}

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public void Drag(Vector3 delta)
	{
		transform.localPosition += delta;
		panel.clipOffset -= new Vector2(delta.x, delta.y);
		m_momentum = delta;
	}

	void LateUpdate()
	{
		m_momentum = Vector3.zero;
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
	}

	// 처음 위치로 되돌린다.
	public void ResetPosition()
	{
		transform.localPosition += new Vector3(panel.clipOffset.x, panel.clipOffset.y, 0f);
		panel.clipOffset = Vector2.zero;
	}
}
