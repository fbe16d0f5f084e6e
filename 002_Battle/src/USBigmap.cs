using System.Collections.Generic;
using UnityEngine;
using Sdk;

/// <summary>
/// The big map panel (1201), opened from a click on the small map: the current map's name, a label
/// for each object the small map holds (both draw kinds; a click on one walks the role to it), and the map's edge texts. Its Side tells
/// at which edge of the map a text (the map's enemy info) stands; the map data gives it as a
/// number: 0 left, 1 top, 2 right, 3 bottom.
/// </summary>
public class USBigmap : UI, TouchListener
{
	public enum Side : byte
	{
		kSLeft,
		kSTop,
		kSRight,
		kSBottom,
	}

	private static USBigmap _self;
	private GameObject _btn_Close;

	public static UI OpenUI(int id, UI preUI, object objEx)
	{
		if (_self == null)
		{
			GameObject go = UIManager.MakeUI("UI/Prefabs/Bigmap", GameRoot.root_AllUI);
			go.name = "Panel-Bigmap";
		}
		else
		{
			_self.ShowUI();
		}
		UIManager.UISet(id, _self, preUI);
		return _self;
	}

	public static USBigmap GetInstance()
	{
		return _self;
	}

	void Awake()
	{
		_self = this;
		_btn_Close = transform.Find("Btn-Close").gameObject;
	}

	void Start()
	{
		Games.Game game = Games.Game.GetInstance();
		transform.Find("Lab-MapName").GetComponent<UILabel>().text = game.curMapData.Name;
		if (game.minimap == null)
		{
			return;
		}
		GameObject list = transform.Find("List").gameObject;
		List<string> names = game.minimap.ObjectNames;
		List<GameObject> targets = game.minimap.ObjectTargets;
		for (int i = 0; i < names.Count; i++)
		{
			UILabel lab = NGUITools.AddChild<UILabel>(list);
			lab.name = "Lab-Object";
			lab.text = names[i];
			lab.gameObject.AddComponent<UILink>().LinkObject = targets[i];
		}
		foreach (var info in game.minimap.Infos)
		{
			UILabel lab = NGUITools.AddChild<UILabel>(gameObject);
			lab.name = "Lab-Info-" + info.Key;
			lab.text = info.Value;
		}
	}

	void OnEnable()
	{
		TouchCenter.registerListener(this);
	}

	void OnDisable()
	{
		TouchCenter.unRegisterListener(this);
	}

	void OnDestroy()
	{
		_self = null;
	}

	public bool OnMyPress(GameObject sender)
	{
		return false;
	}

	public bool OnMyClick(GameObject sender)
	{
		if (sender == _btn_Close)
		{
			DestroyUI();
			return true;
		}
		// A click on an object's label walks the role to it (MainUI.OnBigMapClick).
		UILink link = sender.GetComponent<UILink>();
		if (link != null && link.LinkObject is GameObject)
		{
			DestroyUI();
			MainUI.OnBigMapClick((GameObject)link.LinkObject);
			return true;
		}
		return false;
	}
}
