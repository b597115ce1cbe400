// Stands in for NGUI's UITable: lays its active children out in name order, row by row in cells of a fixed size.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UITable : UIWidgetContainer
{
	// 0 puts every child in one row.
	public int columns = 1;

	public Vector2 cellSize = new Vector2(184f, 100f);

	public bool repositionNow;

	private void Start()
	{
		Reposition();
	}

	private void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}
		children = children.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
		for (int i = 0; i < children.Count; i++)
		{
			int column = (columns > 0) ? i % columns : i;
			int row = (columns > 0) ? i / columns : 0;
			children[i].localPosition = new Vector3(column * cellSize.x, -row * cellSize.y, 0f);
		}
	}
}
