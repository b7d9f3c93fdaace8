// Stand-in for NGUI's UIScrollView: the host never drags, so it stays still at its start.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public Movement movement = Movement.Horizontal;

	public bool isDragging
	{
		get { return false; }
	}

	public Vector3 currentMomentum
	{
		get { return Vector3.zero; }
	}

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
	}

	public void ResetPosition()
	{
	}
}
