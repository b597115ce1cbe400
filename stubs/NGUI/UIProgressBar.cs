// Stands in for NGUI's UIProgressBar: keeps a value between 0 and 1 and its two widgets.
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public UIWidget foregroundWidget;

	public UIWidget backgroundWidget;

	[SerializeField]
	private float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
