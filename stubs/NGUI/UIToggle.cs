// Stands in for NGUI's UIToggle: a check box, or a radio button when group is not 0; a click toggles it.
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	public int group;

	public bool optionCanBeNone;

	[SerializeField]
	private bool mValue;

	// A radio toggle is not turned off through value unless optionCanBeNone; Set always applies.
	public bool value
	{
		get
		{
			return mValue;
		}
		set
		{
			if (group == 0 || value || optionCanBeNone)
			{
				Set(value);
			}
		}
	}

	public void Set(bool state)
	{
		mValue = state;
		if (state && group != 0)
		{
			UIToggle[] toggles = Object.FindObjectsOfType<UIToggle>();
			for (int i = 0; i < toggles.Length; i++)
			{
				if (toggles[i] != this && toggles[i].group == group)
				{
					toggles[i].mValue = false;
				}
			}
		}
	}

	private void OnClick()
	{
		if (enabled)
		{
			value = !mValue;
		}
	}
}
