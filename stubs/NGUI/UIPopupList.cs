// Stand-in for the NGUI toolkit: a popup list keeps its items and chosen value (the first item at
// start), and runs onChange. A click opens its items as children named after them, with their labels;
// a click on one chooses it (running onChange, as the toolkit's item click does, even for the item
// already chosen) and closes them.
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
			Choose(value);
		}
	}

	void Choose(string item)
	{
		mValue = item;
		UIPopupList prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}

	public void OnClick()
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
			if (transform.GetChild(i).GetComponent<Item>() != null) Destroy(transform.GetChild(i).gameObject);
		foreach (string item in items)
		{
			var go = new GameObject(item);
			go.transform.parent = transform;
			go.AddComponent<UILabel>().text = item;
			go.AddComponent<BoxCollider>();
			go.AddComponent<Item>().list = this;
		}
	}

	public class Item : MonoBehaviour
	{
		public UIPopupList list;

		public void OnClick()
		{
			UIPopupList chosen = list;
			for (int i = chosen.transform.childCount - 1; i >= 0; i--)
				if (chosen.transform.GetChild(i).GetComponent<Item>() != null) Destroy(chosen.transform.GetChild(i).gameObject);
			chosen.Choose(name);
		}
	}
}
