// Stand-in for NGUI's UICenterOnChild: remembers which child is centred; when enabled with none, the first child.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	GameObject m_centeredObject;

	public GameObject centeredObject
	{
		get { return m_centeredObject; }
	}

	void OnEnable()
	{
		if (m_centeredObject == null && transform.childCount > 0)
			CenterOn(transform.GetChild(0));
	}

	/// <summary>
	/// Only records the target; nothing scrolls, unlike NGUI.
	/// </summary>
	public void CenterOn(Transform target)
	{
		m_centeredObject = target.gameObject;
	}
}
