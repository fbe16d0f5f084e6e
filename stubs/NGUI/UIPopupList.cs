// Stand-in for the NGUI toolkit: a popup list keeps its items and chosen value (the first item at
// start), and runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue;

	// With no item chosen, the popup picks its first item at start (which runs onChange).
	public void Start()
	{
		if (string.IsNullOrEmpty(mValue) && items.Count > 0) value = items[0];
	}

	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			UIPopupList prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}
