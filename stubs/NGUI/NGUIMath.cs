// Stands in for NGUI's NGUIMath: moving a widget and projecting a world point into UI space.
using UnityEngine;

public static class NGUIMath
{
	public static void MoveRect(UIRect rect, float x, float y)
	{
		Transform t = rect.cachedTransform;
		t.localPosition += new Vector3(x, y, 0f);
	}

	public static Vector3 WorldToLocalPoint(Vector3 worldPos, Camera worldCam, Camera uiCam, Transform relativeTo)
	{
		worldPos = worldCam.WorldToViewportPoint(worldPos);
		worldPos = uiCam.ViewportToWorldPoint(worldPos);
		return relativeTo.InverseTransformPoint(worldPos);
	}
}
