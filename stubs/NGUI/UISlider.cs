// Stand-in for NGUI's UISlider: keeps the value the game sets.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public float value;
}
