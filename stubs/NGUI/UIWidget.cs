// Stand-in for NGUI's UIWidget: keeps the size, colour and pivot the game writes so the host can print them.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		Center,
		Left,
		Right,
		Top,
		Bottom,
	}

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width;
	public int height;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	// 아틀라스가 없으므로 크기를 바꾸지 않는다.
	public void MakePixelPerfect()
	{
	}
}
