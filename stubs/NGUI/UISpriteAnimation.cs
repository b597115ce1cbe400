// Stands in for NGUI's UISpriteAnimation: records that the frame animation was started.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public bool isPlaying { get; private set; }

	public void Play()
	{
		isPlaying = true;
	}
}
