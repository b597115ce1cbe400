// Stands in for NGUI's TweenPosition: tweens the localPosition from 'from' to 'to'.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;

	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from + (to - from) * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = go.GetComponent<TweenPosition>();
		if (tween == null)
		{
			tween = go.AddComponent<TweenPosition>();
		}
		tween.from = go.transform.localPosition;
		tween.to = pos;
		tween.duration = duration;
		tween.Restart();
		return tween;
	}
}
