/*
 * Shows a singleton panel that lists exchangeable pet skill stones ten per page, filtered by
 * quality, and shows the selected stone in a left panel. OpenUI either instantiates the prefab,
 * whose Awake registers _self and caches the child widgets, or reactivates the existing instance.
 * Start then builds the grid. InitSkills runs again on every page turn and filter change: it
 * reuses the same ten tiles and reselects the first one. Exchange checks the pebble balance,
 * records the stone, then sends act 1023. isSending blocks further clicks until callBack deducts
 * the cost and adds the new stone on success.
 */
using System;
using Sdk;
using System.Collections.Generic;
using UnityEngine;


public class PetSkillExchangeUI : UI, NetListener, NetListenerEx, TouchListener {

	private const string TAG = "PetSkillExchangeUI: ";

	private const int SKILLS_PER_PAGE = 10;

	private static PetSkillExchangeUI _self;

	private GameObject _btnClose;

	private GameObject _btnExchange;

	private UILabel _labSkillName;

	private UITexture _texSkillIcon;

	private UILabel _needAmount;

	private UILabel _labSkillDesc;

	private PageControl _pageControl;

	private GameObject _objParent;

	private GameObject _objClone;

	private int _curQuility;

	private bool isSending = false;

	private int _sendingNum;

	private int _sendingCost;

	private string _sendingName;

	private List<PetSkillExInfo> _listExchangeInfo = new List<PetSkillExInfo>();

	private int curIndex = 1;

	private string[] strQuility = new string[]{"全部", "绿色", "蓝色", "紫色", "红色", "金色"};

	public static string OpenUI(int id, UI preUI = null, object objEx = null) {
		if (_self == null) {
			GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-PetSkillExchangeUI", GameRoot.root_AllUI);
			if(obj) {
				obj.name = "Panel-PetSkillExchangeUI";
				Sdk.Tools.setLayerRecursively(obj, 23);
			}
			MainUI.HideMainUI();
		} else {
			_self.gameObject.SetActive(true);
		}
		// These lines need _self, which Awake sets while MakeUI creates the object, so the panel
		// must exist by this point.
		_self.Id = id;
		_self.PreUI = preUI;
		GameData.stateUI = id;
		return "";
	}

	private void Close() {
		// Only a StrengthenUI caller is reactivated. Any other PreUI is left as it is, and the
		// main UI is not shown again.
		if (_self.PreUI) {
			if (PreUI is StrengthenUI) {
				PreUI.gameObject.SetActive(true);
				GameData.stateUI = PreUI.Id;
			}
		}
		else {
			GameData.stateUI = 0;
			MainUI.ShowMainUI();
		}

		UIManager.DestroyUI(this.gameObject);
		// Clearing _self makes the next OpenUI build a fresh instance, because this one has just
		// been destroyed.
		_self = null;
	}

	public int SelectedIndex {
		get {
			return curIndex;
		}
		set {
			curIndex = value;
			// The newly chosen tile is marked here, but the old tile is not cleared. OnClickSkill
			// clears it, and InitSkills has already reset every tile.
			_listExchangeInfo[curIndex].Selected = true;
			SetLeftInfo();
		}
	}

	private void SetLeftInfo() {
		int num = _listExchangeInfo[curIndex].Num;
		_labSkillDesc.text = Pet_SkillStone.GetBookNote(num);
		_labSkillName.text = _listExchangeInfo[curIndex].Name+"  Lv."+_listExchangeInfo[curIndex].Lv;
		_needAmount.text = "" + _listExchangeInfo[curIndex].NeedAmount;
		_texSkillIcon.mainTexture = _listExchangeInfo[curIndex].Icon;
	}

	private void Awake() {
		_self = this;
		_btnClose = Tools.findObjInChild(this.gameObject, "Btn-close");
		_objClone = Tools.findObjInChild(this.gameObject, "Clone").transform.GetChild(0).gameObject;
		GameObject leftInfo = Tools.findObjInChild(this.gameObject, "Panel-LeftInfo");
		_btnExchange = Tools.findObjInChild(leftInfo, "Btn-exchange");

		GameObject leftContent = Tools.findObjInChild(leftInfo, "Content");
		_labSkillName = Tools.findObjInChild(leftContent, "Lab-name").GetComponent<UILabel>();
		_texSkillIcon = Tools.findObjInChild(leftContent, "Tex-icon").GetComponent<UITexture>();
		_needAmount = Tools.findObjInChild(leftContent, "amount").GetComponentInChildren<UILabel>();
		_labSkillDesc = Tools.findObjInChild(leftContent, "Lab-desc").GetComponent<UILabel>();

		GameObject rightInfo = Tools.findObjInChild(this.gameObject, "Panel-RightInfo");
		GameObject rightContent = Tools.findObjInChild(rightInfo, "Content");
		_objParent = Tools.findObjInChild(rightContent, "Skills");

		_pageControl = Tools.findObjInChild(rightContent, "PageControl").GetComponent<PageControl>();
		_pageControl.pageUp = PageUp;
		_pageControl.pageDown = PageDown;
	}

	private void InitSkills() {
		if (_listExchangeInfo.Count == 0) {
			for (int i = 0; i < SKILLS_PER_PAGE; i++) {
				GameObject itemObj = NGUITools.AddChild(_objParent, _objClone);
				// There are five columns and two rows. For example, i = 7 gives column 2 and row
				// 1, so x = -370 + 172 = -198 and y = 130 - 156 = -26.
				itemObj.transform.localPosition = new Vector3(-370 + (i % 5) * 86, 130 - (int)(i / 5) * 156, 0);
				PetSkillExInfo skillInfo = itemObj.GetComponent<PetSkillExInfo>();
				skillInfo.clickSkill = OnClickSkill;
				_listExchangeInfo.Add(skillInfo);			
			}			
		}

		DisableAllElement();

		List<int> allSkills = new List<int>();
		int[] fullSkills = Pet_SkillStone.GetAllExchangeSkillNums(GameData.mainRole);
		// Both 0 (no popup match) and 1 (the first popup entry) show every skill unfiltered.
		if (this._curQuility == 0 || this._curQuility == 1) {
			allSkills.AddRange(fullSkills);
		}
		else {
			for (int i = 0; i < fullSkills.Length; i++) {
				if (Pet_SkillStone.GetSkillQuility(fullSkills[i]) == _curQuility) {
					allSkills.Add(fullSkills[i]);
				}
			}
		}

		// CurrentPage is 1-based. For example, page 2 covers filtered indices 10 to 19.
		int beginIndex = (_pageControl.CurrentPage - 1) * SKILLS_PER_PAGE;
		int tmp = 0;
		for (int i = beginIndex; i < beginIndex + SKILLS_PER_PAGE; i++) {
			if (i >= allSkills.Count) break;
			_listExchangeInfo[tmp].gameObject.SetActive(true);
			_listExchangeInfo[tmp].Num = allSkills[i];
			_listExchangeInfo[tmp].Selected = false;
			_listExchangeInfo[tmp].Quility = Pet_SkillStone.GetSkillQuility(allSkills[i]);
			tmp ++;
		}

		// The first tile is selected again after every refresh when the filtered list has skills;
		// otherwise the left panel is cleared.
		if (tmp > 0) {
			SelectedIndex = 0;
		} else {
			_labSkillDesc.text = "";
			_labSkillName.text = "";
			_needAmount.text = "";
			_texSkillIcon.mainTexture = null;
		}

		// For example, 23 skills give 2.3, which rounds up to 3 pages. An empty list gives 0
		// pages.
		float d = allSkills.Count / (float) SKILLS_PER_PAGE;
		_pageControl.TotalPage = Mathf.CeilToInt(d);
	}

	private void Start() {
		InitSkills();
	}

	private void DisableAllElement() {
		for (int i = 0; i < _listExchangeInfo.Count; i++) {
			_listExchangeInfo[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 翻页向上回调
	/// </summary>
	private void PageUp(int cur) {
		InitSkills(); 
	}
	/// <summary>
	/// 翻页向下回调
	/// </summary>
	private void PageDown(int cur) {
		InitSkills(); 
	}

	public void OnValueChange() {
		int tmp = 0;
		for(int i = 0; i < strQuility.Length; i++) {
			if (strQuility[i].Equals(UIPopupList.current.value.Trim())) {
				// Entry i maps to quality i + 1. For example, the second entry sets 2, so
				// InitSkills keeps only stones whose GetSkillQuility is 2.
				tmp = i + 1;
				break;
			}
		}
		if (this._curQuility != tmp) {
			this._curQuility = tmp;
			// The filter resets to page 1, so the new, possibly shorter list does not start beyond
			// its end.
			_pageControl.CurrentPage = 1;
			InitSkills();
		}
	}

	private void OnClickSkill(PetSkillExInfo info) {
		// The tile is found by reference among the ten pooled tiles.
		int index = _listExchangeInfo.FindIndex(x => x == info);
		if (index == SelectedIndex) {
			return;
		}
		_listExchangeInfo[SelectedIndex].Selected = false;
		SelectedIndex = index;
	}

	public bool OnMyPress(GameObject sender) {
		return false;
	}

	public bool OnMyClick(GameObject sender) {
		if (GameData.httpSender.NetNeedWaitResult()) return false;
		// While an exchange is in flight, every click is swallowed, including close.
		if (isSending) return true;
		if (sender == _btnClose) {
			Close();
			return true;
		}
		else if (sender == _btnExchange) {
			ClickExchange();
			return true;
		}
		return false;
	}

	private void ClickExchange() {
		// An inactive tile means the current page has no skill at this slot.
		if (!_listExchangeInfo[SelectedIndex].gameObject.activeSelf) return;
		int rate = _listExchangeInfo[SelectedIndex].NeedAmount;
		// The balance is only checked here; it is not deducted until the server confirms in
		// SendExchangePetSkillRes.
		if (GameData.mainRole.PetSkillPebble < rate) {
			UI_Alert.ShowAlert("技能晶石不够哦~", 1);
			return;
		}
		int num = _listExchangeInfo[SelectedIndex].Num;
		// The reply carries only the new stone id, so the number, cost and name are kept for
		// SendExchangePetSkillRes.
		_sendingNum = num;
		_sendingCost = rate;
		_sendingName = _listExchangeInfo[SelectedIndex].Name;
		SendExchangePetSkill(num);
	}

	private void SendExchangePetSkill(int num) {
		// isSending is cleared in the finally block of callBack.
		isSending = true;
		short act = 1023;
		DataOutputStream sendStream = new DataOutputStream();
		// The request is written in this order: act, server time, session id (an empty string when
		// null), then the skill number.
		sendStream.writeShort(act);
		sendStream.writeLong(GameData.GetServerTime());
		sendStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
		sendStream.writeInt(num);	
		
		string info = "发送兑换宠物技能 id = " + num;
		Print.printString(TAG+info);
		GameData.httpSender.send(act, sendStream.toByteArray(), this, info, null, true, 4000L);
	}

	/// <summary>
	/// All handling happens in the five-argument overload.
	/// </summary>
	public void callBack(int act, int result, string strData) {}

	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx) {
		try {
			Print.printString("PetSkillExchangeUI: 联网监听act="+act+"("+sendDebugInfo+"),result="+result+",strData="+strData);
			// For act 1023, result 0 is success and result 1 shows strData as the alert text. Any
			// other result is ignored.
			if (result == 0) {
				if (act == 1023) {
					SendExchangePetSkillRes(strData);

					#region 兑换成功刷新之前界面上的数值
					// An open bless panel is refreshed so it shows the reduced pebble count.
					if (PetSkillBlessUI.GetInstance())
					{
						PetSkillBlessUI.GetInstance().UpdateGameAssets();
					}
					#endregion
				}
			}
			else if (result == 1) {
				UI_Alert.ShowAlert(strData, 1);
			}
		} catch(Exception e) {
			Print.printException(e);
		}
		finally
		{
			// isSending is released whether the reply succeeded, failed or threw.
			isSending = false;
		}
	}


	private void SendExchangePetSkillRes(string strData) {
		if (string.IsNullOrEmpty(strData)) return;
		// strData is parsed as the id of the newly created stone.
		int id = Tools.str2int(strData);

		// The reply uses the skill recorded when the request was sent, whatever is selected now.
		UI_Alert.ShowAlert("兑换成功！恭喜获得宠物技能|"+_sendingName, 1);
		GameData.mainRole.AddPetSkillPebble(-_sendingCost, 0, 0, null);
		Pet_SkillStone skill = new Pet_SkillStone(_sendingNum);
		skill.SetStoneId(id);
		GameData.mainRole._petSkillStones.Add(skill);
	}
}
