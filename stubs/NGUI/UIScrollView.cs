// Stands in for NGUI's UIScrollView: keeps the momentum; ResetPosition puts the view back where it started.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public Vector3 currentMomentum = Vector3.zero;

	private Vector3 mStartPosition;

	private void Awake()
	{
		mStartPosition = transform.localPosition;
	}

	public void ResetPosition()
	{
		currentMomentum = Vector3.zero;
		transform.localPosition = mStartPosition;
	}
}
