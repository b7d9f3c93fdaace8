// Stand-in for NGUI's UIInput: keeps the text typed into it and applies the limits the game sets: only letters and
// digits under Alphanumeric, and no more than characterLimit characters when it is above 0.
using System.Linq;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum Validation
	{
		None,
		Alphanumeric,
	}

	string m_value = "";
	public bool isSelected;
	public int characterLimit;
	public Validation validation = Validation.None;

	public string value
	{
		get { return m_value; }
		set
		{
			string text = value ?? "";
			if (validation == Validation.Alphanumeric)
				text = new string(text.Where(c => (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')).ToArray());
			if (characterLimit > 0 && text.Length > characterLimit)
				text = text.Substring(0, characterLimit);
			m_value = text;
		}
	}
}
