// Stand-in for the NGUI toolkit: a grid places its children in cells, maxPerLine to a row.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	public void Start() { Reposition(); }

	public void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	// Rows run left to right, then downwards; sorted grids order their children by name.
	public void Reposition()
	{
		List<Transform> list = NGUITools.Children(transform, hideInactive);
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < list.Count; i++)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
			list[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, list[i].localPosition.z);
		}
	}
}
