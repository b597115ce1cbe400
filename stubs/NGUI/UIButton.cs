// Stands in for NGUI's UIButton: an OnClick message runs onClick while the button is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField]
	private bool mIsEnabled = true;

	// As in NGUI, a button with a collider is enabled when its collider is.
	public bool isEnabled
	{
		get
		{
			Collider2D col = GetComponent<Collider2D>();
			return (col != null) ? col.enabled : mIsEnabled;
		}
		set
		{
			mIsEnabled = value;
			Collider2D col = GetComponent<Collider2D>();
			if (col != null)
			{
				col.enabled = value;
			}
		}
	}

	private void OnClick()
	{
		if (enabled && isEnabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}
