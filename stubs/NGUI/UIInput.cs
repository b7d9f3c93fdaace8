// Stand-in for NGUI's UIInput: keeps the text typed into it and the limits the game sets.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum Validation
	{
		None,
		Alphanumeric,
	}

	public string value = "";
	public bool isSelected;
	public int characterLimit;
	public Validation validation = Validation.None;
}
