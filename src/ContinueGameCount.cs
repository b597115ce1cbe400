/*
 * Shows a countdown overlay. Show activates a backdrop and a label and starts Process, which waits
 * one second, counts down, then fades the backdrop out. isStart becomes true once the count has
 * finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ContinueGameCount : MonoBehaviour
{
	public UISprite spBack;
	public UILabelGroupControl lbCount;

	public bool isStart { get; private set; }
	private float time;

	void Awake()
	{
		isStart = false;
	}

	IEnumerator Process(float countTime)
	{
		time = 0;
		while(1f > time)
		{
			time += RealTime.deltaTime;
			yield return 0;
		}

		time = 0;
		// The label shows the remaining seconds truncated to an int, so with countTime 3 it reads
		// 3, then 2, then 1, and reads 0 during the last second.
		while(countTime > time)
		{
			lbCount.text = ((int)(countTime - time)).ToString();

			time += RealTime.deltaTime;
			yield return 0;
		}

		NGUITools.SetActive(lbCount.gameObject, false);
		spBack.GetComponent<BoxCollider2D>().enabled = false;

		// isStart flips before the fade begins, so a caller polling it can resume while the
		// backdrop is still fading out.
		isStart = true;
		time = 0;
		float currentAlpha = spBack.alpha;
		while(time < 1f)
		{
			time += RealTime.deltaTime;
			spBack.alpha = Mathf.Lerp(currentAlpha, 0, time);
			yield return 0;
		}
		NGUITools.SetActive(spBack.gameObject, false);
		// Hidden now, so the backdrop gets its starting alpha back for the next Show.
		spBack.alpha = currentAlpha;
	}

	public void Hide()
	{
		NGUITools.SetActive(spBack.gameObject, false);
		NGUITools.SetActive(lbCount.gameObject, false);
	}

	public void Show(float countTime)
	{
		isStart = false;
		spBack.GetComponent<BoxCollider2D>().enabled = true;
		NGUITools.SetActive(spBack.gameObject, true);
		NGUITools.SetActive(lbCount.gameObject, true);
		StartCoroutine(Process(countTime));
	}
}
