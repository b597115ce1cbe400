// Stands in for NGUI's UIWidget: keeps colour, alpha (the colour's a), depth and width.
using UnityEngine;

public class UIWidget : UIRect
{
	public Color color = Color.white;

	public int depth;

	public int width = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Nothing to size from: the stand-in has no sprite atlases or fonts.
	public void MakePixelPerfect()
	{
	}
}
