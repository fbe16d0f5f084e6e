/*
 * Shows a window with three rows for spending diamonds: buying money scaled by role level, buying
 * vitality as a percentage of maximum vitality, and recovering leftover vitality. Static price
 * tables are loaded once by ReadFileData from sections of a text file and shared by all instances,
 * and the lookup methods map a role level or the next purchase count into them. A click on a row's
 * button checks the daily limit and diamond balance, sends an action code and remembers the row.
 * callBack then applies the change to GameData.mainRole, bumps the counter and redraws only that
 * row, while ResetData zeroes the counters and redraws every row of an open window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sdk;
/**
 * 窗口：购买界面
 */
public class BuyUI : UI, NetListener, NetListenerEx, TouchListener {

	/// <summary>
	/// Single live instance, set in Awake and cleared in DestroyUI; a null or destroyed value makes
	/// OpenUI build the window again.
	/// </summary>
	static BuyUI _self;

	GameObject 		_btn_Close;

	GameObject		_panel_List;
	UIGrid			_panel_List_Grid;
	GameObject		_panel_List_Clone;

	GameObject		_parent;
	/// <summary>
	/// Row index 0, 1 or 2 of the last clicked button, paired with _parent so callBack can redraw
	/// just that row.
	/// </summary>
	int			_index_Item;

	/// <summary>
	/// Price tables filled by ReadFileData; each pair of arrays is parallel, so the same index
	/// gives the purchase count and its diamond cost.
	/// </summary>
	static int[]		_moTimes;
	static int[]		_buyMoConDiamonds;

	static int[]		_moLvs;
	static int[]		_moCounts;

	static int[]		_vitTimes;
	static int[]		_buyVitConDiamonds;
	static int[]		_vitPers;

	static int[]		_tlTimes;
	static int[]		_tlDiamonds;
	static int[]		_tlValue;

	/// <summary>
	/// Fixed diamond cost of recovering vitality; unlike the other two rows it has no table and no
	/// daily limit.
	/// </summary>
	int			_findVirConDiamond = 1000;

	/// <summary>
	/// Row texts by index (0 money, 1 vitality, 2 recovery); strArr3, strArr6 and info_strArr are
	/// overwritten by UpdateArr before any row is drawn.
	/// </summary>
	string[] strArr1 = new string[]{ "购买", "补充", "昨日剩余" };
	string[] strArr2 = new string[]{ "icon3209", "icon3214", "icon3214" };
	string[] strArr3 = new string[]{ "10000", "10000", "10000" };
	string[] strArr4 = new string[]{ "消耗", "消耗", "消耗" };
	string[] strArr5 = new string[]{ "icon3208", "icon3208", "icon3208" };
	string[] strArr6 = new string[]{ "100", "100", "100" };
	string[] btn_strArr = new string[]{ "购买", "购买", "找回" };
	string[] info_strArr = new string[]{ "今日剩余 1/5", "今日剩余 1/5", string.Empty };

	public BuyUI() : base() {}

	static string TAG = "购买界面:";

	/**
	 * UI窗口统一开启接口.
	 * <p>
	 * UI窗口统一开启接口.<br>
	 * 注意：如果preUI非null，用于Esc按键返回上一界面，preUI的隐藏放到OpenUI()中，即如果传进preUI非null，OpenUI(）中隐藏preUI<br>
	 * 否则，表示不需要触发Esc按键事件，也不需要额外处理preUI<br>
	 * 外部打开UI时和玩家Esc关闭时传进preUI<br>
	 * 内部UI刷新打开时，一律传null<br>   
	 * 此种设计，用于在外部集中编码处理当前打开的是什么窗口和返回的是什么窗口<br>
	 * 注意：<br>
	 * 如果需要记录和输出打开窗口和关闭窗口的序列，那么在外部处理<br>
	 * 如果不需要记录和输出打开窗口和关闭窗口的序列，那么由UIManager.UISet()处理  
	 * @see Sdk.UIManager.UISet(int id, UI ui, UI preUI)
	 */
	public static UI OpenUI(int id, UI preUI = null, object objEx=null) {

		// Comparing gameObject too catches an instance whose object Unity has already destroyed.
		if(null==_self || null==_self.gameObject) {

			GameObject go = UIManager.MakeUI("UI/Prefabs/Panel-"+"BuyUI", GameRoot.root_AllUI);
			go.name = "Panel-"+"BuyUI";

			Tools.setLayerRecursively(go, 23);
		}
		else {
			_self.ShowUI();
		}


		// Both branches reach here, so the window is registered with UIManager whether it was
		// built or only shown again.
		UIManager.UISet(id, _self, preUI);

		return _self;
	}

	/**
	 * 获取UI窗口的实例.
	 * <p>
	 * 获取UI窗口的实例.<br>
	 */
	public static BuyUI GetInstance() {
		return _self;
	}
	
	public override void DestroyUI() {
		// Clears the pet home label before the window goes away; when a BattleHangUpInfoUI
		// instance exists the object is destroyed directly instead of through the base class.
		MainUI.GetInstance().SetPetHomeLabelValue(null);
		if(BattleHangUpInfoUI.GetInstance()) {
			Destroy(gameObject);
		}
		else {
			base.DestroyUI();
		}
		_self=null;
	}

	void Awake() {

		_self = this;

		// Registers for touches so OnMyClick receives button presses.
		TouchCenter.registerListener(this);

		_btn_Close		= transform.Find("Btn-Close").gameObject;

		_panel_List		= transform.Find("Panel-List").gameObject;
		_panel_List_Grid	= _panel_List.transform.Find("Grid").GetComponent<UIGrid>();
		_panel_List_Clone	= transform.Find("Spr-Clone").gameObject;
	}
	
	// Use this for initialization
	void Start () {

		// The clone is only a template for rows, so it is hidden before Init copies it.
		_panel_List_Clone.SetActive(false);

		Init();

		_panel_List_Grid.hideInactive=false;
		_panel_List_Grid.Reposition();

		// Runs DoRefresh by name so the scroll view is reset one frame later, after the grid has
		// repositioned its rows.
		StartCoroutine("DoRefresh");
	}

	IEnumerator DoRefresh() {
		yield return new WaitForEndOfFrame();
		_panel_List.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// isFirst true copies the template into three new rows named Item-00 to Item-02; false finds
	/// those same rows by name, so Init(false) works only after a first call.
	/// </summary>
	void Init(bool isFirst=true) {

		// Refreshes the text arrays before any row reads them.
		UpdateArr();
		for(int i=0; i<3; i++) {
			GameObject go=null;

			if(isFirst) {
				go = NGUITools.AddChild(_panel_List_Grid.gameObject, _panel_List_Clone);
				go.SetActive(true);
				go.name = "Item-" + Tools.addPrefix(i, "0", 2);
			}
			else {
				go=_panel_List_Grid.transform.Find("Item-0"+i).gameObject; 
			}

			UpdateItemObj(go, i);
		}
	}

	void UpdateItemObj(GameObject go, int index) {

		Transform tf = go.transform.Find("Str-Title");

		UILabel lab_1 = tf.Find("1-Lab").GetComponent<UILabel>();
		lab_1.text = strArr1[index];

		UISprite spr = tf.Find("2-Spr").GetComponent<UISprite>();
		spr.spriteName = strArr2[index];

		// Places items left to right with 5 unit gaps; for example a label at x 10 that is 40 wide
		// puts the sprite at 55, and a sprite 30 wide then puts lab_3 at 90.
		float offX = lab_1.transform.localPosition.x + Tools.GetUILabelWH(lab_1).x + 5;
		spr.transform.localPosition = new Vector3(offX, spr.transform.localPosition.y, spr.transform.localPosition.z);
		spr.MakePixelPerfect();

		UILabel lab_3 = tf.Find("3-Lab").GetComponent<UILabel>();
		lab_3.text = strArr3[index];
		offX = offX + spr.width + 5;
		lab_3.transform.localPosition = new Vector3(offX, lab_3.transform.localPosition.y, lab_3.transform.localPosition.z);

		UILabel lab_4 = tf.Find("4-Lab").GetComponent<UILabel>();
		lab_4.text = strArr4[index];

		UISprite spr_5 = tf.Find("5-Spr").GetComponent<UISprite>();
		spr_5.spriteName = strArr5[index];

		UILabel lab_6 = tf.Find("6-Lab").GetComponent<UILabel>();
		lab_6.text = strArr6[index];

		Transform tf_iBtn1 = go.transform.Find("IBtn-Buy");

		UILabel lab_Btn = tf_iBtn1.Find("Lab-1").GetComponent<UILabel>();
		lab_Btn.text = btn_strArr[index];

		UILabel lab_info = go.transform.Find("Lab-Info").GetComponent<UILabel>();
		lab_info.text = info_strArr[index];
	}


	void UpdateArr() {
		// Next purchase is counted from one, so with BuyMoneyTimes 2 the cost shown is the table
		// entry for purchase 3.
		strArr3[0] = GetMoneyAmountByLv(GameData.mainRole.Lv)+string.Empty;
		strArr3[1] = GetVitAmountByTimes(GameData.mainRole.BuyVitalityTimes+1)+string.Empty;
		strArr3[2] = GameData.mainRole.FindVitalityValue+string.Empty;

		strArr6[0] = GetBuyMoneyConDiamondByTimes(GameData.mainRole.BuyMoneyTimes+1) + string.Empty;
		strArr6[1] = GetBuyVitConDiamondByTimes(GameData.mainRole.BuyVitalityTimes+1) + string.Empty;
		strArr6[2] = _findVirConDiamond + string.Empty;

		// Shows remaining over maximum, for example 5 allowed and 1 used gives 4/5.
		info_strArr[0] = "今日剩余 "+(GameData.mainRole.MaxBuyMoneyTimes-GameData.mainRole.BuyMoneyTimes)+"/"+GameData.mainRole.MaxBuyMoneyTimes;
		info_strArr[1] = "今日剩余 "+(GameData.mainRole.MaxBuyVitalityTimes-GameData.mainRole.BuyVitalityTimes)+"/"+GameData.mainRole.MaxBuyVitalityTimes;
		info_strArr[2] = string.Empty;
	}

	/**
	 * 统一按钮事件接口
	 * 实现UI中的所有按钮的动作.<br>
	 */
	public bool OnMyClick(GameObject sender) {

		// Clicks are ignored while a request is waiting for its result, so a second purchase
		// cannot be sent before the first returns.
		if(GameData.httpSender.NetNeedWaitResult()) {
			return false;
		}


		if(null==_self) {
			return false;
		}

		if(sender == _btn_Close) {

			DestroyUI();


			return true;
		}
		else if(sender.name.Equals("IBtn-Buy")) {

			GameObject item = sender.transform.parent.gameObject;

			// Row names look like Item-01; LastIndexOf gives 4, the text after it is 01, and
			// Tools.str2int turns it into the row index.
			int lastIndex = item.name.LastIndexOf("-");

			int lastIndex_0 = item.name.LastIndexOf("-0");
			if(lastIndex_0>=0) {
				lastIndex = lastIndex_0;
			}


			if(lastIndex>=0) {
				int newIndex = lastIndex+1;
				int index = Tools.str2int(item.name.Substring(newIndex, item.name.Length-newIndex));
				if(index==0) {
					// Each row checks its daily limit before the diamond balance, using the same
					// next count price that UpdateArr displays.
					if(GameData.mainRole.BuyMoneyTimes>=GameData.mainRole.MaxBuyMoneyTimes) {
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(111), 1.0f);
						return true;
					}
					if(GameData.mainRole.GetTotalDiamond()<GetBuyMoneyConDiamondByTimes(GameData.mainRole.BuyMoneyTimes+1)) {
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(112), 1.0f);
						return true;
					}

					SendBuyMoney();
					
				}	
				else if(index==1) {
					if(GameData.mainRole.BuyVitalityTimes>=GameData.mainRole.MaxBuyVitalityTimes) {
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(113), 1.0f);
						return true;
					}
					if(GameData.mainRole.GetTotalDiamond()<GetBuyVitConDiamondByTimes(GameData.mainRole.BuyVitalityTimes+1)) {
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(112), 1.0f);
						return true;
					}
					
					SendButVitality();
				}
				else if(index==2) {
					if(GameData.mainRole.GetTotalDiamond()<_findVirConDiamond) {
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(112), 1.0f);
						return true;
					}
					
					SendFindVitality();
				}

				// Stored after the request is sent, for callBack to redraw the clicked row.
				_parent=item;
				_index_Item = index;
			}


			return true;
		}

		return false;
	}

	public bool OnMyPress(GameObject sender) {

		return false;
	}



	/// <summary>
	/// Returns 0 whenever Tools.getIndexByInt gives a negative index, so a level outside the table
	/// buys nothing.
	/// </summary>
	public int GetMoneyAmountByLv(int roleLv) {
		int lastInd = Tools.getIndexByInt(_moLvs, roleLv);
		if(lastInd>=0) {
			return _moCounts[lastInd];
		}
		return 0;
	}

	public int GetBuyMoneyConDiamondByTimes(int buyTimes) {

		int lastInd = Tools.getIndexByInt(_moTimes, buyTimes);
		if(lastInd>=0) {
			return _buyMoConDiamonds[lastInd];
		}
		return 0;
	}


	public int GetVitAmountByTimes(int buyTimes) {
		int lastInd = Tools.getIndexByInt(_vitTimes, buyTimes);
		if(lastInd>=0) {
			// Multiplies before dividing so the integer percentage is not lost; 20 percent of a
			// maximum of 150 gives 20*150/100 = 30.
			return (_vitPers[lastInd]*GameData.mainRole.MaxVitalityMax/100);
		}
		return 0;
	}



	public int GetBuyVitConDiamondByTimes(int buyTimes) {
		int lastInd = Tools.getIndexByInt(_vitTimes, buyTimes);
		if(lastInd>=0) {
			return _buyVitConDiamonds[lastInd];
		}
		return 0;
	}

	//=====================================================================================================


	void SendBuyMoney() {
		// Each request writes the action code, the server time and the session id, with an empty
		// string in place of a null id; callBack matches on the same code.
		short act=2901;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId!=null?GameData.sessionId:string.Empty);
		string sendMsg = "发送购买金钱";

		Print.printString(TAG + "SendBuyMoney() "+sendMsg);
		GameData.httpSender.send(act, dos.toByteArray(), this, sendMsg, null, true, 4000L);
	}

	void SendButVitality() {
		short act=2902;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId!=null?GameData.sessionId:string.Empty);
		string sendMsg = "发送购买活力";
		
		Print.printString(TAG + "SendButVitality() "+sendMsg);
		GameData.httpSender.send(act, dos.toByteArray(), this, sendMsg, null, true, 4000L);
	}

	void SendFindVitality() {
		short act=2903;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(act);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId!=null?GameData.sessionId:string.Empty);
		string sendMsg = "发送找回活力";

		Print.printString(TAG + "SendFindVitality() "+sendMsg);
		GameData.httpSender.send(act, dos.toByteArray(), this, sendMsg, null, true, 4000L);
	}


	public void callBack(int act, int result, string strData) {
	
	}

	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx) {
		try{
			Print.printString(TAG+"联网监听act="+act+"("+sendDebugInfo+"),result="+result+",strData="+strData);
			if(0==result) {
				if(act == 2901) {
					int tMoney=GetMoneyAmountByLv(GameData.mainRole.Lv);
					GameData.mainRole.AddMoney(tMoney, act, 1, "购买金币");//-----购买金币，消耗钻石，增加人物金币
					// The cost is read with BuyMoneyTimes+1 before the increment below, so the
					// diamonds taken match the price that was checked and shown.
					GameData.mainRole.AddDiamond(-GetBuyMoneyConDiamondByTimes(GameData.mainRole.BuyMoneyTimes+1), act, 1, "购买金币", true);
					
					UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(114), tMoney), 1.0f);
					
					GameData.mainRole.BuyMoneyTimes++;

					// Counters changed above, so the arrays are refreshed before the stored row is
					// redrawn.
					UpdateArr();
					UpdateItemObj(_parent, _index_Item);


				}
				else if(act == 2902) {
					int tVit=GetVitAmountByTimes(GameData.mainRole.BuyVitalityTimes+1);
					GameData.mainRole.AddCurVitality(tVit, act, 1, "购买活力", true);//-----购买活力，消耗钻石，增加人物活力
					GameData.mainRole.AddDiamond(-GetBuyVitConDiamondByTimes(GameData.mainRole.BuyVitalityTimes+1), act, 1, "购买金币", true);
					
					UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(115), tVit), 1.0f);
					GameData.mainRole.BuyVitalityTimes++;

					UpdateArr();
					UpdateItemObj(_parent, _index_Item);
				
				}
				else if(act == 2903) {
					// Recovery uses up FindVitalityValue here, so the row shows zero after
					// success.
					GameData.mainRole.AddCurVitality(GameData.mainRole.FindVitalityValue, act, 1, "找回活力", true);
					GameData.mainRole.AddDiamond(-_findVirConDiamond, act, 1, "找回活力", true);
					
					// The alert reads the recovered amount before it is set to zero on the next
					// line.
					UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(116), GameData.mainRole.FindVitalityValue), 1.0f);
					GameData.mainRole.FindVitalityValue = 0;


					UpdateArr();
					UpdateItemObj(_parent, _index_Item);
				}
			}
			else if(1 == result) {
				//存在异常情况
				UI_Alert.ShowAlert(strData, 1.0f);
			}
		}
		catch(Exception ex) {
			// Exceptions are only logged, so a failure part way through can leave the role partly
			// updated.
			Print.printException(ex);
		}
	}


	/// <summary>
	/// Sets the day's counters to zero and makes the current vitality the amount that can be
	/// recovered, then redraws an open window in place.
	/// </summary>
	public static void ResetData(Role role) {
		GameData.mainRole.BuyMoneyTimes= 0;
		GameData.mainRole.BuyVitalityTimes= 0;
		GameData.mainRole.FindVitalityValue= GameData.mainRole.CurVitality;

		if(_self) {
			_self.Init(false);
		}
	}


	public static void  ReadFileData() {
		// Loads only once; Clear first empties all tables so Tools.addToIntArr builds them from
		// null.
		if(null==_moTimes) {
			Clear();
			string str = Tools.readTextFile("/Data/buy.txt");
			Print.printString(TAG + "readFileData data==============="+str);

			// Each section runs from its marker to end, and each row is read by column: purchase
			// count then diamond cost here.
			string[][] strLineArr=Tools.getStrLineArrEx2(str, "money:", "end");

			if(strLineArr!=null) {
				for(int i=0; i<strLineArr.Length; ++i) {
					_moTimes=Tools.addToIntArr(_moTimes, Tools.str2int(strLineArr[i][0]));
					_buyMoConDiamonds=Tools.addToIntArr(_buyMoConDiamonds, Tools.str2int(strLineArr[i][1]));
				}
			}

			strLineArr=Tools.getStrLineArrEx2(str, "getmoney:", "end");
			
			if(strLineArr!=null) {
				for(int i=0; i<strLineArr.Length; ++i) {
					_moLvs=Tools.addToIntArr(_moLvs, Tools.str2int(strLineArr[i][0]));
					_moCounts=Tools.addToIntArr(_moCounts, Tools.str2int(strLineArr[i][1]));
				}
			}


			// Vitality rows hold three columns: purchase count, diamond cost and percentage of
			// maximum vitality.
			strLineArr=Tools.getStrLineArrEx2(str, "vitality:", "end");
			
			if(strLineArr!=null) {
				for(int i=0; i<strLineArr.Length; ++i) {
					_vitTimes=Tools.addToIntArr(_vitTimes, Tools.str2int(strLineArr[i][0]));
					_buyVitConDiamonds=Tools.addToIntArr(_buyVitConDiamonds, Tools.str2int(strLineArr[i][1]));
					_vitPers=Tools.addToIntArr(_vitPers, Tools.str2int(strLineArr[i][2]));
				}
			}

			strLineArr=Tools.getStrLineArrEx2(str, "tl:", "end");
			
			if(strLineArr!=null) {
				for(int i=0; i<strLineArr.Length; ++i) {
					_tlTimes=Tools.addToIntArr(_tlTimes, Tools.str2int(strLineArr[i][0]));
					_tlDiamonds=Tools.addToIntArr(_tlDiamonds, Tools.str2int(strLineArr[i][1]));
					_tlValue=Tools.addToIntArr(_tlValue, Tools.str2int(strLineArr[i][2]));
				}
			}
			strLineArr=null;
			str=null;
		}
	}

	/// <summary>
	/// Nulling the tables lets the next ReadFileData call load the file again.
	/// </summary>
	public static void Clear() {
		
		_moTimes=null; 
	    _buyMoConDiamonds=null; 

	    _moLvs=null; 
	    _moCounts=null; 
		
	    _vitTimes=null; 
	    _buyVitConDiamonds=null; 
	    _vitPers=null; 
		
	    _tlTimes=null; 
	    _tlDiamonds=null; 
	    _tlValue=null; 
	}
}
