// Stands in for NGUI's UIRect: base of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public Transform cachedTransform
	{
		get { return transform; }
	}
}
