// Stand-in for NGUI's UIToggle: starts unchecked and flips when its object is clicked.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	/// <summary>
	/// This is a plain field with no checkmark, group or change callbacks, unlike NGUI's value
	/// property.
	/// </summary>
	public bool value;

	void OnClick()
	{
		value = !value;
	}
}
