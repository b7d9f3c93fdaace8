// Stand-in for NGUI's UIGrid: the game places the children itself, so repositioning only clears the request.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;

	public void Reposition()
	{
		repositionNow = false;
	}
}
