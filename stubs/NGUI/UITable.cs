// Stand-in for the NGUI toolkit: a table stacks its children downwards, each by its widget's height.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public bool hideInactive = true;
	public bool repositionNow;

	public void Start() { Reposition(); }

	public void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	public void Reposition()
	{
		List<Transform> list = NGUITools.Children(transform, hideInactive);
		float y = 0f;
		foreach (Transform t in list)
		{
			t.localPosition = new Vector3(0f, y, t.localPosition.z);
			UIWidget[] w = t.GetComponents<UIWidget>();
			y -= w.Length > 0 ? w[0].height : 0;
		}
	}
}
