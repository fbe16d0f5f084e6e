using UnityEngine;

/// <summary>
/// The race screen (number 1401) the races start from and come back to: a button for each race
/// type (Junior: 0, Senior: 1) opens that race, Close goes back to the screen it came from.
/// </summary>
public class USRacePanel : UI
{
	private static USRacePanel self;

	public static UI OpenUI(int id, UI preUI = null, object objEx = null)
	{
		if (null == self)
		{
			GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-Race", GameRoot.root_AllUI);
			obj.name = "Panel-Race";
			self = obj.GetComponent<USRacePanel>();
		}
		self.ShowUI();
		UIManager.UISet(id, self, preUI);
		return self;
	}

	void Awake()
	{
		self = this;
		USEventListener race = USEventListener.Get(transform.Find("Junior").gameObject);
		race.parameter = 0;
		race.onClick += OnRace;
		race = USEventListener.Get(transform.Find("Senior").gameObject);
		race.parameter = 1;
		race.onClick += OnRace;
		USEventListener.Get(transform.Find("Close").gameObject).onClick += OnClose;
	}

	void OnDestroy()
	{
		if (self == this)
		{
			self = null;
		}
	}

	void OnRace(USEventListener sender)
	{
		Race.Open((int)sender.parameter, PreUI);
	}

	void OnClose(USEventListener sender)
	{
		DestroyUI();
	}
}
