/*
 * Slides a lobby button 230 units in and out with tweens, enabling its collider only after it is
 * fully shown.
 */
using UnityEngine;

public class LobbyEventButton : MonoBehaviour
{
	private UIWidget widget;

	private BoxCollider2D boxCollider2D;

	private bool isShow;

	private float showRandomMachine = 230f;

	private void Awake()
	{
		widget = GetComponent<UIWidget>();
		boxCollider2D = GetComponent<BoxCollider2D>();
		boxCollider2D.enabled = false;
		isShow = false;
		// Starts hidden, shifted 230 to the right with its collider off.
		NGUIMath.MoveRect(widget, showRandomMachine, 0f);
	}

	public void Show()
	{
		if (!isShow)
		{
			isShow = true;
			// The collider stays off while sliding in. MoveFinish turns it on once the button is
			// shown.
			TweenPosition tweenPosition = TweenPosition.Begin(gameObject, 0.5f, transform.localPosition + Vector3.right * -showRandomMachine);
			tweenPosition.method = UITweener.Method.EaseOut;
		}
	}

	public void Hide()
	{
		if (isShow)
		{
			// Input is cut immediately when hiding, before the tween runs.
			boxCollider2D.enabled = false;
			isShow = false;
			TweenPosition tweenPosition = TweenPosition.Begin(gameObject, 0.5f, transform.localPosition + Vector3.right * showRandomMachine);
			tweenPosition.method = UITweener.Method.EaseOut;
		}
	}

	public void MoveFinish()
	{
		if (isShow)
		{
			boxCollider2D.enabled = true;
		}
	}
}
