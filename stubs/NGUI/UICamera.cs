// Stands in for NGUI's UICamera: the UI event camera; Press, Drag and Click deliver the host's touches while one is enabled.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static Vector3 lastWorldPosition;

	public float touchDragThreshold = 40f;

	public static UICamera eventHandler
	{
		get
		{
			UICamera[] cams = Object.FindObjectsOfType<UICamera>();
			for (int i = 0; i < cams.Length; i++)
			{
				if (cams[i].enabled)
				{
					return cams[i];
				}
			}
			return null;
		}
	}

	public static Camera mainCamera
	{
		get
		{
			UICamera cam = eventHandler;
			return (cam != null) ? cam.GetComponent<Camera>() : null;
		}
	}

	// A touch reaches nothing while input is locked (no UICamera enabled) or where the collider is off.
	private static bool CanTouch(GameObject target)
	{
		Collider2D col = target.GetComponent<Collider2D>();
		return eventHandler != null && (col == null || col.enabled);
	}

	public static void Press(GameObject target, bool pressed, Vector3 worldPosition)
	{
		if (CanTouch(target))
		{
			lastWorldPosition = worldPosition;
			target.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
		}
	}

	// The delta is in screen pixels, as NGUI reports it.
	public static void Drag(GameObject target, Vector3 worldPosition)
	{
		if (CanTouch(target))
		{
			Camera cam = mainCamera;
			Vector2 delta = (cam != null) ? cam.WorldToScreenPoint(worldPosition) - cam.WorldToScreenPoint(lastWorldPosition) : worldPosition - lastWorldPosition;
			lastWorldPosition = worldPosition;
			target.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void Click(GameObject target)
	{
		if (CanTouch(target))
		{
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
