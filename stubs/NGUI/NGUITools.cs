// Stands in for NGUI's NGUITools: activation, layers, screen size and 2D UI sounds on one shared AudioSource.
using UnityEngine;

public static class NGUITools
{
	// As in NGUI, the volume is kept in PlayerPrefs ("Sound"), so it lasts between runs.
	public static float soundVolume
	{
		get { return PlayerPrefs.GetFloat("Sound", 1f); }
		set { PlayerPrefs.SetFloat("Sound", value); }
	}

	private static AudioSource mSource;

	public static Vector2 screenSize
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}

	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			SetLayer(t.GetChild(i).gameObject, layer);
		}
	}

	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null || soundVolume <= 0.01f)
		{
			return null;
		}
		if (mSource == null)
		{
			GameObject go = new GameObject("NGUITools Sound");
			Object.DontDestroyOnLoad(go);
			mSource = go.AddComponent<AudioSource>();
		}
		mSource.PlayOneShot(clip, soundVolume);
		return mSource;
	}
}
