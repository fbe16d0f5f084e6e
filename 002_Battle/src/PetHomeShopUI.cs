/*
 * Runs a pet-home shop panel that lists exchangeable items eight per page, shows the selected
 * item's details on the left and sends an exchange request for it. OpenUI either builds the
 * prefab, whose Awake stores the static instance and finds the widgets, or reactivates the
 * existing one. Start and the page callbacks fill the visible slots through InitItems. The
 * exchange button checks the home score, records the price and name, and posts action 1207. The
 * response deducts the score, updates goods and refreshes the labels, and closing restores the pet
 * home building state and clears the instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

using Pro = GameData.ReqPlayerPropert;

public class PetHomeShopUI : UI, NetListener, NetListenerEx, TouchListener
{
	const string TAG = "PetHomeExchangeUI: ";
	const int ITEMS_PER_PAGE = 8;
	/// <summary>
	/// Set in Awake and cleared in DestroyUI; OpenUI uses it to choose between creating the panel
	/// and reactivating it.
	/// </summary>
	static PetHomeShopUI self;
	GameObject _btnClose;
	GameObject _btnExchange;
	UILabel _labItemName;
	UITexture _texItemIcon;
	UILabel _needAmount;
	UILabel _labItemDesc;

	UILabel _selfAmount;

	PageControl _pageControl;

	GameObject _objParent;
	GameObject _objClone;
	UILabel _selfBagSpace;
	/// <summary>
	/// Slots are created once and reused on every page, so an index here is a slot position within
	/// the page, not a catalogue position.
	/// </summary>
	List<PH_ItemExInfo> _listExchangeInfo = new List<PH_ItemExInfo>();
	int curIndex = 1;
	public int SelectedIndex {
		get {
			return curIndex;
		}
		// The setter marks the new slot selected but never clears the old one; InitItems and
		// OnClickItem clear it before assigning. An index at or beyond the slot count throws.
		set {
			curIndex = value;
			_listExchangeInfo[curIndex].Selected = true;
			SetLeftInfo();	
		}
	}
	public static UI OpenUI(int id, UI preUI = null, object objEx = null)
	{
		if(self == null) {
			GameObject ob = UIManager.MakeUI("UI/Prefabs/PetHome/Panel-PetHomeShopUI", GameRoot.root_AllUI);
			if(ob) {
				ob.name = "Panel-PetHomeShopUI";
				Tools.setLayerRecursively (ob, 23);
			}
			MainUI.HideMainUI();
		}else {
			self.gameObject.SetActive (true);
		}

		UIManager.UISet (id, self, preUI);
		return self;
	}
	public override void DestroyUI()
	{
		PetHome.RecoverBuildLastState ();
		base.DestroyUI ();
		self = null;
	}
	void UpdatePetHomePoint()
	{
		if(_selfAmount) {
			_selfAmount.text = string.Empty + GameData.mainRole.PetHomeScore;
		}
	}
	void UpdateBagSpace()
	{
		if(_selfBagSpace) {
			// Shows used over open grids, e.g. 40 open with 12 free gives "28/40".
			_selfBagSpace.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid ()) 
				+ "/" + GameData.mainRole._bagGrid_Open;
		}
	}
	void SetLeftInfo()
	{
		int itemId = _listExchangeInfo [curIndex].ID;
		_labItemDesc.text = Item.SpecificProperty_forType (Goods.GOODS_TYPE._GOODS_TYPE_STUFF, itemId, (int)Pro.Description);
		_labItemName.text = _listExchangeInfo [curIndex].Name;
		_needAmount.text = string.Empty + _listExchangeInfo[curIndex].NeedAmount;
		_texItemIcon.mainTexture = _listExchangeInfo[curIndex].Icon;
	}

	void Awake()
	{
		self = this;
		_btnClose = Tools.findObjInChild(this.gameObject, "Btn-close");
		_objClone = Tools.findObjInChild (this.gameObject, "Clone").transform.GetChild (0).gameObject;
		GameObject obj = Tools.findObjInChild (this.gameObject, "Panel-LeftInfo");
		_btnExchange = Tools.findObjInChild (obj, "Btn-exchange");
		GameObject content = Tools.findObjInChild (obj, "Content");

		_labItemName = Tools.findObjInChild(content, "Lab-name").GetComponent<UILabel>();
		_texItemIcon = Tools.findObjInChild (content, "Tex-icon").GetComponent<UITexture>();
		_needAmount = Tools.findObjInChild (content, "amount").GetComponentInChildren<UILabel> ();
		_labItemDesc = Tools.findObjInChild (content, "Lab-desc").GetComponent<UILabel> ();

		obj = Tools.findObjInChild (this.gameObject, "Panel-RightInfo");

		content = Tools.findObjInChild (obj, "Content");
		_selfAmount = Tools.findObjInChild (content, "Amount").GetComponentInChildren<UILabel> ();
		UpdatePetHomePoint ();

		_selfBagSpace = Tools.findObjInChild (content, "BagSpace").GetComponentInChildren<UILabel> ();
		UpdateBagSpace ();
		_objParent = Tools.findObjInChild (content, "Items");
		_pageControl = Tools.findObjInChild (content, "PageControl").GetComponent<PageControl>();
		_pageControl.pageUp = PageUp;
		_pageControl.pageDown = PageDown;
	}
	 
	void InitItems()
	{
		if (_listExchangeInfo.Count == 0) {
			for (int i = 0; i < ITEMS_PER_PAGE; i++) {
				GameObject gameObj = NGUITools.AddChild (_objParent, _objClone);
				// Lays slots in four columns and two rows: slot 5 is column 1, row 1, giving (-43,
				// -20).
				gameObj.transform.localPosition = new Vector3 (-129 + 86 * (i % 4), 110 - 130 * (i / 4), 0);
				PH_ItemExInfo info = gameObj.GetComponent<PH_ItemExInfo> ();
				info.clickSkill = OnClickItem;
				_listExchangeInfo.Add (info);
			}
		}

		DisableAllElement ();
		// Pages are 1-based, so page 2 starts at catalogue position 8.
		int beginIndex = (_pageControl.CurrentPage - 1) * ITEMS_PER_PAGE;
		int elementIndex = 0;
		// Keys follow the dictionary's enumeration order; each key is stored as Num and is the
		// value sent to the server.
		List<int> keysList = new List<int> (PetHome.PH_ShopItemInfo.Keys);
		// A short last page leaves its remaining slots hidden by DisableAllElement.
		for(int i = beginIndex; i < beginIndex + ITEMS_PER_PAGE; i++) {
			if(i >= keysList.Count) {
				break;
			}
			_listExchangeInfo [elementIndex].gameObject.SetActive (true);
			_listExchangeInfo [elementIndex].ID = PetHome.PH_ShopItemInfo [keysList [i]].id;
			_listExchangeInfo [elementIndex].Num = keysList [i];
			_listExchangeInfo [elementIndex].Name = PetHome.PH_ShopItemInfo [keysList [i]].name;
			_listExchangeInfo [elementIndex].NeedAmount = PetHome.PH_ShopItemInfo [keysList [i]].needAmount;
			_listExchangeInfo [elementIndex].Selected = false;
			elementIndex++;
		}
		// Every refill selects the first slot, so the left panel always follows a page change.
		SelectedIndex = 0;
		// Rounds up, e.g. 17 items gives 2.125 and 3 pages.
		float pageNumber = keysList.Count / (float)ITEMS_PER_PAGE; 
		_pageControl.TotalPage = Mathf.CeilToInt (pageNumber);
	}
	void Start()
	{
		InitItems ();
	}

	void DisableAllElement()
	{
		for (int i = 0; i < _listExchangeInfo.Count; i++) {
			_listExchangeInfo [i].gameObject.SetActive (false);
		}
	}
	void PageUp(int cur)
	{
		InitItems ();
	}
	void PageDown(int cur)
	{
		InitItems ();
	}
	void OnClickItem(PH_ItemExInfo info)
	{
		// Clicking the slot that is already selected does nothing.
		int index = _listExchangeInfo.FindIndex (x => x == info);
		if(index == SelectedIndex) {
			return;
		}
		_listExchangeInfo [SelectedIndex].Selected = false;
		SelectedIndex = index;
	}

	#region 点击响应

	void OnEnable ()
	{
		TouchCenter.registerListener (this);
	}
	
	void OnDisable(){
		TouchCenter.unRegisterListener (this);
	}
	
	public bool OnMyPress (GameObject sender)
	{
		return false;
	}
	public bool OnMyClick (GameObject sender)
	{
		// While a request is pending, clicks are not handled, which also stops a second exchange
		// being sent before the first returns.
		if (GameData.httpSender.NetNeedWaitResult ()) {	
			return false;
		}
		if (sender == _btnClose) {
			DestroyUI ();
			return true;
		}
		if(sender == _btnExchange) {
			ClickExchange ();
			return true;
		}
		return false;
	}
	void ClickExchange()
	{
		int needAmount = _listExchangeInfo [SelectedIndex].NeedAmount;
		// The score is only checked here; the deduction waits for the server's reply.
		if(GameData.mainRole.PetHomeScore < needAmount) {
			UI_Alert.ShowAlert ("家园积分不够哦~", 1f);
			return;
		}
		int id = _listExchangeInfo [SelectedIndex].Num;
		// Price and name are kept because the reply arrives later and the selection may have
		// changed by then.
		_sendingAmount = needAmount;
		_sendingName = _listExchangeInfo [SelectedIndex].Name;
		SendExchangePetItem (id);
	}
		#endregion
	#region http
	int _sendingAmount;
	string _sendingName;
	void SendExchangePetItem (int num)
	{
		// Writes the action code, server time, session id (empty when null) and the item's
		// catalogue key, in that order.
		short act = 1207;
		DataOutputStream stream = new DataOutputStream ();
		stream.writeShort (act);
		stream.writeLong(GameData.GetServerTime ());
		stream.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		stream.writeInt (num);

		string debugInfo = "发送家园兑换物品 id = " + num;
		Print.printString(TAG + debugInfo);
		GameData.httpSender.send(act, stream.toByteArray(), this, debugInfo,null, true, 4000L);
	}
	public void callBack (int act, int result, string strData)
	{
	}
	
	public void callBack (int act, int result, string strData, string sendDebugInfo, object objEx)
	{
		try {
			Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
			// Result 0 dispatches by action code, result 1 shows the server's text as an alert,
			// and any other result is only logged; exceptions are caught and printed.
			if (result == 0) {
				//收到返回数据
				if(1207 == act) {
					SendExchangePetItemRes(strData);
				}
			} else {
				if (result == 1) {//请求失败
					UI_Alert.ShowAlert(strData, 1f);
				}
			}
		} catch (Exception e) {
			Print.printException(e);
		}
	}
	void SendExchangePetItemRes(string strData)
	{
		// An empty reply leaves the score and goods unchanged.
		if(string.IsNullOrEmpty(strData)) {
			return;
		}
		// The price and name are those recorded when the request was sent, whatever is selected now.
		int needAmount = _sendingAmount;
		// Passing the negated price deducts it from the home score and logs it as a shop spend.
		GameData.mainRole.AddPetHomeScore (0 - needAmount, PetHome.HomeLogAct.LogAct_ShopSpend, GameData.GetServerTime(), _sendingName, needAmount);
		
		UI_Alert.ShowAlert("恭喜获得物品 " + _sendingName, 1f);
		UI_Alert.ShowAlert(string.Format("恭喜获得 {0} ，家园积分 [e30c0c]-{1}[-]", _sendingName, needAmount), 1f);

		UpdatePetHomePoint ();
		JSONObject info = JSON.Load (strData);
		// Goods are updated from the reply's JSON before the bag label is refreshed, so the new
		// item counts toward used space.
		Goods.UpdateGoodsByJson (1207, 1, info, GameData.mainRole);
		UpdateBagSpace ();
	}
	#endregion
}
