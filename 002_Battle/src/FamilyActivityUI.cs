/*
 * Shows a panel of family activities, one cloned row for each entry in Family.listActTxtData, laid
 * out in two columns. When no instance exists, OpenUI builds the panel from a prefab. It then
 * relies on Awake, which runs as the prefab is created, to find the child objects, build the rows
 * and set the static self. Each row's state lives in a SingleActivity whose setters push values
 * onto its labels and find-path button. While enabled, the panel receives clicks. A click either
 * closes the panel or sends a find-path press to the activity id stored in the row's name.
 */
using UnityEngine;
using System.Collections.Generic;

public class FamilyActivityUI : FamilyState, Sdk.TouchListener {

	/// <summary>
	/// Holds one row's widgets. Each setter skips a widget whose reference is null, so a value can
	/// be set before the widgets are wired.
	/// </summary>
	public class SingleActivity {
		public UILabel	actName;
		public UILabel	tip;
		public UILabel  isOpen;
		public UILabel  completed;
		public GameObject findPath;

		bool _showFindPath;
		public bool	ShowFindPath {
			get {
				return _showFindPath;
			}
			
			set {
				_showFindPath = value;
				if(findPath)
					findPath.SetActive(_showFindPath);
			}
		}

		string	_name = string.Empty;
		public string Name
		{
			get{
				return _name;
			}
			
			set{
				_name = value;
				if(actName)
					actName.text = _name;
			}
		}

		string	_tip = string.Empty;
		public string Tip
		{
			get{
				return _tip;
			}
			
			set{
				_tip = value;
				if(tip)
					tip.text = _tip;
			}
		}

		bool _completed;
		public bool Completed {
			get {
				return _completed;
			}
			
			set {
				_completed = value;
				if(completed)
					completed.enabled = _completed;
			}
		}

		bool _isOpen;
		public bool IsOpen {
			get {
				return _isOpen;
			}
			
			// An open activity hides the "closed" label. Closing one also clears the completed
			// mark and hides find-path, so a closed row never shows either.
			set {
				_isOpen = value;
				if(isOpen)
					isOpen.enabled = ! _isOpen;
				if(! _isOpen)
				{
					Completed = false;
					ShowFindPath = false;
				}
			}
		}
	};

	GameObject  _objActivityClone;
	GameObject  _objActivitiesParent;
	GameObject  _objBtnClose;
	GameObject[] _objTopButtons;
	static FamilyActivityUI self;
	List<SingleActivity> _listActivities = new List<SingleActivity>();

	public static UI OpenUI(int id, UI preUI = null, object objEx = null)
	{
		if(!self)
		{
			GameObject t_ui = UIManager.MakeUI("UI/Prefabs/Panel-FamilyActivityUI", GameRoot.root_AllUI );
			t_ui.name = "Panel-FamilyActivityUI";
		}
		else
			self.gameObject.SetActive(true);
		
		// Whether the panel was just built or reactivated, self is registered with UIManager under
		// id.
		UIManager.UISet(id, self, preUI);
		return self;
	}

	public static string IsAllowOpenUI(int id, object objEx)
	{
		// A null result allows opening; any error string is returned and blocks it.
		string t_err = GameData.mainRole.Family.CheckMouldIsOpen(8);
		if (t_err != null) return t_err;

		return string.Empty;     // AllowOpen
	}
	public override void DestroyUI()
	{
		base.DestroyUI();
		// With self cleared, the next OpenUI builds a fresh panel.
		self = null;
	}
	
	public static FamilyActivityUI GetInstance()
	{
		return self;
	}

	private void Awake ()
	{
		_objActivitiesParent = Sdk.Tools.findObjInChild(this.gameObject, "Activities");
		_objActivityClone = Sdk.Tools.findObjInChild(this.gameObject, "Clone");
		_objActivityClone = Sdk.Tools.findObjInChild(_objActivityClone, "ActElement");
	
		GameObject objTop = Sdk.Tools.findObjInChild(this.gameObject, "Top");
		_objBtnClose = Sdk.Tools.findObjInChild(objTop, "Btn-Close");
		_objTopButtons = Sdk.Tools.addToObjArr(_objTopButtons, Sdk.Tools.findObjInChild(objTop, "Btn-Task"));
		_objTopButtons = Sdk.Tools.addToObjArr(_objTopButtons, Sdk.Tools.findObjInChild(objTop, "Btn-Activity"));

		InitActivityList();
		// self is set only after every row has been built.
		self = this;
	}

	private void InitActivityList()
	{
		GameObject t_obj;
		SingleActivity t_act;
		Family.ActivityTextData t_data;
		int t_ii = 0;
		for(; t_ii < Family.listActTxtData.Count; ++ t_ii)
		{
			t_data = Family.listActTxtData[t_ii];
			t_obj = NGUITools.AddChild(_objActivitiesParent, _objActivityClone);
			// Rows alternate between x -185 and 185, and each pair sits 70 lower. For example,
			// index 3 lands at (185, 87).
			t_obj.transform.localPosition = Sdk.Tools.GetVector3((t_ii % 2 == 0) ? -185 : 185, 157 - (t_ii / 2) * 70, 0);
			// The id is padded to two digits, so 7 becomes "07". OnMyClick parses it back from the
			// find-path button's parent.
			t_obj.name = t_data.actId.ToString().PadLeft(2, '0');
			t_act = new SingleActivity();
			t_act.isOpen = Sdk.Tools.findObjInChild(t_obj, "Lab-closed").GetComponent<UILabel>();
			t_act.completed = Sdk.Tools.findObjInChild(t_obj, "Lab-completed").GetComponent<UILabel>();
			t_act.actName = Sdk.Tools.findObjInChild(t_obj, "Lab-name").GetComponent<UILabel>();
			t_act.tip = Sdk.Tools.findObjInChild(t_obj, "Lab-tip").GetComponent<UILabel>();
			t_act.findPath = Sdk.Tools.findObjInChild(t_obj, "Btn-findpath");
			// A null result means the activity's mould is open.
			t_act.IsOpen = (null == s_family.CheckMouldIsOpen(t_data.mouldId));
			
			int t_schedule = GameData.mainRole.GetActivityScheduleById(t_data.actId);
			
			t_act.actName.color = white;
			t_act.tip.color = red;
			t_act.tip.effectColor = red;
			t_act.tip.text = t_data.openTime;

			if(t_act.IsOpen)
			{
				// A max of -1 means the activity has no progress count: the name is shown
				// unchanged and find-path always shows.
				if(t_data.max == -1)
				{
					t_act.actName.text = t_data.name;
					t_act.Completed = false;
					t_act.ShowFindPath = true;
				} else {
					// The "(1)" in the name becomes progress such as "2/3". At "3/3" the row is
					// completed, find-path is hidden and the count is wrapped in syellow and
					// NGUI's closing "[-]" tag.
					string t_value = t_schedule.ToString() + "/" + t_data.max;
					t_act.Completed = (t_data.max == t_schedule);
					t_act.ShowFindPath = ! t_act.Completed;
					if(t_act.Completed)
						t_value = syellow + t_value + "[-]";

					t_act.actName.text = t_data.name.Replace("(1)", t_value);
				}
			} else {
				// Closed rows still show their progress, grayed out.
				t_act.actName.text = t_data.name.Replace("(1)", t_schedule.ToString() + "/" + t_data.max);
				t_act.actName.color = gray;
				t_act.tip.color = gray;
				t_act.tip.effectColor = gray;
			}
		}
	}

	private void OnEnable()
	{
		// Registration follows the active state, so a hidden panel gets no clicks.
		Sdk.TouchCenter.registerListener(this);
	}
	
	private void OnDisable()
	{
		Sdk.TouchCenter.unRegisterListener(this);
	}

	#region TouchListener implementation
	public bool OnMyPress(GameObject sender)
	{
		return false;
	}

	public bool OnMyClick(GameObject sender)
	{
		// Clicks are ignored while a network request is awaited.
		if(GameData.httpSender.NetNeedWaitResult()) return false;
		
		UnityEngine.Debug.Log("sender.name = " + sender.name);
		if(sender == _objBtnClose)
		{
			this.DestroyUI();
			return true;
		}
		// Both top buttons consume the click with no further action.
		if(sender == _objTopButtons[0])
		{
			return true;
		}
		if(sender == _objTopButtons[1])
		{
			return true;
		}

		if(sender.name.Equals("Btn-findpath"))
		{
			// The parent is the row, so the name "07" parses to 7.
			int t_id = int.Parse(sender.transform.parent.name);
			FindNPCById(t_id);
			return true;
		}

		return false;
	}
	#endregion
	
	void FindNPCById(int id)
	{
	}
}
