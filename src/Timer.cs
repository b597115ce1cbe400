/*
 * Measures time elapsed since Start against a length, using scaled or unscaled game time. Until
 * Start is called, time counts from zero.
 */
using UnityEngine;

/// <summary>
/// 타이머.
/// </summary>
public class Timer {
	float _time = 0;

	public float length
	{
		get;
		private set;
	}

	public float time
	{
		get
		{
			// Elapsed time is clamped to the range 0 to length, so a length of 2 with 5 seconds
			// elapsed gives 2.
			return Mathf.Clamp(systemTime - _time, 0, length);
		}
	}

	public bool timeup
	{
		get
		{
			bool b = length <= time;
			// An expired read restarts the timer, so timeup reports true once per period.
			if(b) Start();
			return b;
		}
	}

	public bool isRealTime
	{
		get;
		set;
	}

	float systemTime
	{
		get
		{
			return (!isRealTime) ? Time.time : Time.unscaledTime;
		}
	}

	public Timer(bool _isRealTime = false)
	{
		length = 0;
		isRealTime = _isRealTime;
		_time = 0;
	}

	public Timer(float _length, bool _isRealTime = false)
	{
		length = _length;
		isRealTime = _isRealTime;
		_time = 0;
	}

	public void SetTimer(float _length)
	{
		length = _length;
	}

	public void SetTimeUp()
	{
		// Backdates the start so the next timeup read reports true.
		_time = systemTime - length;
	}

	public void Start()
	{
		_time = systemTime;
	}
}
