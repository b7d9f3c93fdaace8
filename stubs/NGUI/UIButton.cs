// Stand-in for NGUI's UIButton: the host sets current to the tapped button before calling its handler.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current { get; set; }
}
