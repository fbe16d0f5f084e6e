// Stand-in for the NGUI toolkit: a toggle keeps its value, one on per group, and runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> mActive = new List<UIToggle>();

	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mValue : startsActive; }
		set
		{
			if (!mStarted) { mStarted = true; mValue = startsActive; }
			if (mValue == value) return;
			mValue = value;
			// Turning one on turns the others of its group off.
			if (value && group != 0)
				foreach (UIToggle t in mActive.ToArray())
					if (t != this && t.group == group && t.value) t.value = false;
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	public void OnEnable() { if (!mActive.Contains(this)) mActive.Add(this); }

	public void OnDisable() { mActive.Remove(this); }

	public void Start()
	{
		if (!mStarted) { mStarted = true; mValue = startsActive; }
	}

	// A click turns a grouped toggle on and flips a lone one.
	public void OnClick()
	{
		value = group != 0 || !value;
	}
}
