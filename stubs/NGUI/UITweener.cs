// Stands in for NGUI's UITweener: while enabled, plays once over duration in unscaled time, then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseOut,
		EaseInOut,
	}

	public Method method = Method.Linear;

	public float duration = 1f;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float mFactor;

	protected abstract void OnUpdate(float factor);

	protected void Restart()
	{
		mFactor = 0f;
		enabled = true;
	}

	protected void Update()
	{
		// Always unscaled time here; NGUI's UITweener takes scaled time when ignoreTimeScale is
		// off.
		mFactor = (duration > 0f) ? Mathf.Clamp01(mFactor + RealTime.deltaTime / duration) : 1f;
		if (mFactor < 1f)
		{
			OnUpdate(Ease(mFactor));
			return;
		}
		OnUpdate(1f);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	private float Ease(float f)
	{
		switch (method)
		{
		case Method.EaseOut:
			return Mathf.Sin(0.5f * Mathf.PI * f);
		case Method.EaseInOut:
			return f - Mathf.Sin(2f * Mathf.PI * f) / (2f * Mathf.PI);
		}
		return f;
	}
}
