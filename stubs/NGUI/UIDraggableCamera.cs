// Stands in for NGUI's UIDraggableCamera: a camera scrolled over a list, kept inside the area its items span.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	public Transform rootForBounds;

	public float scrollWheelFactor;

	public Vector2 currentMomentum = Vector2.zero;

	public void Press(bool isPressed)
	{
		if (isPressed)
		{
			currentMomentum = Vector2.zero;
		}
	}

	public void Scroll(float delta)
	{
		transform.localPosition += Vector3.right * delta * scrollWheelFactor;
		ConstrainToBounds(true);
	}

	// Clamps the camera's x and y into the span of the active objects under rootForBounds.
	public bool ConstrainToBounds(bool immediate)
	{
		if (rootForBounds == null)
		{
			return false;
		}
		Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
		Vector2 max = new Vector2(float.MinValue, float.MinValue);
		Span(rootForBounds, ref min, ref max);
		if (min.x > max.x)
		{
			return false;
		}
		Vector3 pos = transform.position;
		Vector3 clamped = new Vector3(Mathf.Clamp(pos.x, min.x, max.x), Mathf.Clamp(pos.y, min.y, max.y), pos.z);
		transform.position = clamped;
		return clamped != pos;
	}

	private static void Span(Transform root, ref Vector2 min, ref Vector2 max)
	{
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				Vector3 p = child.position;
				min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
				max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
				Span(child, ref min, ref max);
			}
		}
	}
}
