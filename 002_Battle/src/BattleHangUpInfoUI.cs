/*
 * Runs the auto-battle ("hang-up") window: it repeatedly asks the server for a battle, shows each
 * battle as a scrolling log entry, and tracks the goods, experience and task progress gained in
 * the session. SendHangUp posts act 1556, and a successful reply arms a timer that resends the
 * request at every interval while the session is not stopped. The static GetBattleTeam and
 * GetBattleResult fill _battleData and create the log clone _go. Update then reveals that entry in
 * two timed steps. The static _startNextBattle carries a cooldown across window instances, so
 * closing and reopening cannot start a battle early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using TinyJSON;
using System.Text;

public class BattleHangUpInfoUI : UI, NetListener, NetListenerEx, TouchListener {

	/// <summary>
	/// Set in Start and cleared in DestroyUI; the static entry points and the timer listener do
	/// nothing while it is null.
	/// </summary>
	private static BattleHangUpInfoUI _self = null;

	private UIPanel _mainPanel;
	
	//窗口元素
	private GameObject _btn_Close;

	private GameObject _iBtn_Start;
	private GameObject _iBtn_Stop;

	private UIScrollView _panel_LeftList_ScrollView;
	private GameObject _panel_LeftList_Clone;
	private UIScrollBar _scrollBar_Left;

	/// <summary>
	/// Children of the latest log entry, found by name in UpdateLeftList; Update animates the
	/// battling row and shows or hides the others.
	/// </summary>
	private GameObject _obj_battleing, _obj_enemy, _obj_over, _obj_task;

	//对应每个克隆元素的窗口元素
	private Dictionary<string, string> _battleData;
	
	//总共获得的经验
	private long _totalExp = 0;

	private UILabel _lab_RBTime;
	/// <summary>
	/// Server time when the current session started; Update shows the elapsed time from it while
	/// the session runs.
	/// </summary>
	private long _start_Time = -1;

	/// <summary>
	/// Frame counter that drives the battling-row animation; BattleArrivalTime resets it to zero.
	/// </summary>
	private int _count = 0;

	/// <summary>
	/// Local y for the next log entry; each finished battle moves it down by the height of its
	/// entry.
	/// </summary>
	private float _leftList_y = 114;

	/// <summary>
	/// Drives the two warm-up frames in Update: 0 checks the bag, 1 hides BattleHangUpUI, and 2
	/// means normal updates.
	/// </summary>
	private int _index_load = 0;

	private bool _IsBagFull = false;
	/// <summary>
	/// Every item gained this session as "name xN" text; items are only added while the bag has
	/// room.
	/// </summary>
	private string[] _gainGoodsArr = null;
	private int _gainGoods_index;

	/// <summary>
	/// Server time before which a new session may not start; Start and the start button compare it
	/// with the current server time.
	/// </summary>
	public static long _startNextBattle = 0;
	private MyTimeManager.MyTime _myTime_Battle = null;

	/** 战斗倒计时*/
	private int _infoItems = 2;//每次战斗产生的列表项个数 （_obj_enemy和_obj_over）
	private int _showMaxCount = 40;
	/// <summary>
	/// All three times are in milliseconds from the start of a battle. The entry appears after 1000
	/// and the result after 13000, both within the 15000 cycle.
	/// </summary>
	private long _battleIntervalTime = 15 * 1000;//战斗间隔时间
	private long _battleShowBattleData = 1 * 1000;
	private long _battleShowBattleOver = 13 * 1000;
	/// <summary>
	/// Armed together by a successful 1556 reply, and each is cleared once its step has been shown,
	/// so each step runs once per battle.
	/// </summary>
	private bool _isShowBattleInfo = false;
	private bool _isShowBattleOver = false;
	private bool _isStopBattle = false;
	private GameObject _go = null;

	/** 任务*/
	private Task[] _tasks = null;

	/// <summary>
	/// Up to five goods labels; _goodsNames and _goodsCounts are parallel arrays, one name and
	/// total per gained item kind.
	/// </summary>
	private UILabel[] _lab_GoodsArr = new UILabel[5];
	private GameObject _lab_Clear;
	/// <summary>
	/// Grid for the clear label placed after the last visible goods label: the column comes from
	/// count%2 and the row from count/2.
	/// </summary>
	private int[] _clearPosXArr = new int[]{-45, 73};
	private int[] _clearPosYArr = new int[]{18, -6, -30};
	private string[] _goodsNames;
	private int[] _goodsCounts;

	private GameObject _tf_RightDown;
	private GameObject[] _tf_RightDown_Infos = new GameObject[6];
	private List<Pet> _petList = new List<Pet>();
	/// <summary>
	/// Fill amount of a full experience bar; experience fill is scaled into the range 0 to 0.445.
	/// </summary>
	private float _expBarValue = 0.445f;

	/** 体力*/
	private UILabel _lab_TopVigour;
	private GameObject _btn_AddVigour;

	/** 战斗中*/
	private GameObject[] _obj_battleings = new GameObject[6];

	/// <summary>
	/// Counts consecutive failed battles; a win or an escape resets it, and reaching 3 stops the
	/// session in Update.
	/// </summary>
	private int _failTimes = 0;//挂机战斗失败次数
	
	private static string TAG = "BattleHangUpInfoUI:";
	/// <summary>
	/// Shows the existing instance, or instantiates the prefab under the UI root on layer 23. A new
	/// instance only sets _self when its Start runs.
	/// </summary>
	public static UI OpenUI(int id, UI preUI, object objEx)
	{
		if (_self != null && _self.gameObject != null)
		{
			_self.ShowUI();
		}else{
			GameObject battleHangUpInfoUI = UIManager.MakeUI("UI/Prefabs/Panel-BattleHangUpInfoUI", GameRoot.root_AllUI);
			battleHangUpInfoUI.name = "Panel-BattleHangUpInfoUI";
			Tools.setLayerRecursively(battleHangUpInfoUI, 23);
		}
		return _self;
	}

	public static BattleHangUpInfoUI GetInstance()
	{
		return _self; 
	}
	
	/// <summary>
	/// Closes the related UIs and removes the battle timer. It also sets the cooldown to now plus
	/// 15 seconds, so reopening within that time starts stopped.
	/// </summary>
	public override void DestroyUI()
	{
		if (BattleHangUpUI.GetInstance() != null)
		{
			BattleHangUpUI.GetInstance().DestroyUI();
		}
		if (LineupUI.GetInstance() != null)
		{
			LineupUI.GetInstance().DestroyUI();
		}
		if (BagUI.GetInstance() != null)
		{
			BagUI.GetInstance().DestroyUI();
		}
		if (_myTime_Battle != null) {
			MyTimeManager.GetInstance().RemoveTime(_myTime_Battle);
			_myTime_Battle = null;
		}
		_startNextBattle = GameData.GetServerTime() + _battleIntervalTime;
		base.DestroyUI();
		_self=null;
	}
	
	/// <summary>
	/// Caches child widgets by hierarchy path; the names must match the prefab, since a missing
	/// child makes Find return null and the access throw.
	/// </summary>
	void Awake()
	{
		Transform myTransform = gameObject.transform;
		//MainPanel主体窗体信息
		_mainPanel = gameObject.GetComponent<UIPanel>();

		GameObject top = myTransform.Find("TF-TopButton").gameObject;
		_btn_Close = top.transform.Find("Btn-Close").gameObject;
		
		GameObject leftTransform = myTransform.Find("TF-Left").gameObject;
		_panel_LeftList_ScrollView = leftTransform.transform.Find("Panel-LeftList").GetComponent<UIScrollView>();
		_panel_LeftList_Clone = leftTransform.transform.Find("TF-Clone").gameObject;
		_scrollBar_Left = leftTransform.transform.Find("Scroll Bar").GetComponent<UIScrollBar>();

		GameObject rightBottom = myTransform.Find("TF-RightBottom").gameObject;
		_lab_RBTime = rightBottom.transform.Find("Lab-Time").GetComponent<UILabel>();
		_iBtn_Start = rightBottom.transform.Find("IBtn-Start").gameObject;
		_iBtn_Stop = rightBottom.transform.Find("IBtn-Stop").gameObject;

		Transform topVigour = leftTransform.transform.Find("Spr-TopVigour");
		_lab_TopVigour = topVigour.Find("Lab-Vigour").GetComponent<UILabel>();
		_btn_AddVigour = topVigour.Find("Btn-AddVigour").gameObject;
		
		InitRightUp();
		InitRightDown();
	}

	/// <summary>
	/// Hides the template clone so copies of it start hidden, shows the bag-full clear label, and
	/// fills the goods and team panels. It then either resumes a cooldown or sends the first
	/// hang-up request. With mSurTime 4000 the alert shows 4 seconds and no request is sent.
	/// </summary>
	void Start()
	{
		TouchCenter.registerListener(this);
		
		_panel_LeftList_Clone.SetActive(false);

		_IsBagFull = GameData.mainRole.GetBagSurplusGrid() <= 0;
		SetLabClearIsShow(_IsBagFull);

		// The same random-area number is what SendHangUp sends as its enemy number.
		int mapNum = MyEventManager.GetRandomNumByMapNum(GameData.mainRole.MapNum);

		_lab_TopVigour.text = GameData.mainRole.CurVitality+"";

		UpDateLabelGoods();
		UpdateRightDownInfo();

		_start_Time = GameData.GetServerTime();
		_tasks = GetTaskByRanEnemyArea();

		long mSurTime = _startNextBattle - GameData.GetServerTime();
		if (mSurTime > 0 && _startNextBattle > 0)
		{
			_isStopBattle = true;
			_iBtn_Start.SetActive(true);
			_iBtn_Stop.SetActive(false);
			UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(100), mSurTime / 1000), 1.0f);//战斗尚未结束，你还需等待#秒
		}
		else
		{
			SendHangUp(mapNum);//发送挂机信息
		}

		// Registered last, so GetBattleTeam or GetBattleResult calls during setup are ignored.
		_self = this;
	}

	/// <summary>
	/// Runs two warm-up frames first, then animates the battling row, updates the elapsed time, and
	/// steps the battle display using the timer's remaining time.
	/// </summary>
	void Update() 
	{
		if (_index_load < 2)
		{
			if (_index_load == 0)
			{
				_IsBagFull = GameData.mainRole.GetBagSurplusGrid() <= 0;
				SetLabClearIsShow(_IsBagFull);

				_index_load = 1;
			}
			else if (_index_load ==1)
			{
				_index_load = 2;
				if (BattleHangUpUI.GetInstance() != null)
				{
					BattleHangUpUI.GetInstance().HideUI();
				}
			}
			return;
		}
		if (null != _obj_battleing && _obj_battleing.activeSelf)
		{
			_count++;
			for (int i = 0; i < _obj_battleings.Length; i++)
			{
				Transform tf_obj_battleing = _obj_battleings[i].transform;
				// Six labels light up in turn for ten frames each: at _count 25, 25%60 is 25, so
				// only label i=2 (range 20 to 29) is raised and green.
				if (_count%60 < (i+1)*10 && i*10 <= _count%60)
				{
					tf_obj_battleing.localPosition = new Vector3(tf_obj_battleing.localPosition.x, 1, tf_obj_battleing.localPosition.z);
					tf_obj_battleing.GetComponent<UILabel>().color = new Color(0, 1, 0);
				}else{
					tf_obj_battleing.localPosition = new Vector3(tf_obj_battleing.localPosition.x, 0, tf_obj_battleing.localPosition.z);
					tf_obj_battleing.GetComponent<UILabel>().color = new Color(1, 1, 0);
				}
			}
			
		}
		if (!_isStopBattle)
		{
			_lab_RBTime.text = "挂机时间：" + Tools.getTimeStr4(GameData.GetServerTime() - _start_Time);
		}

		if (_myTime_Battle != null)
		{
			// Elapsed milliseconds of this cycle: remaining ticks divided by 10000 are subtracted
			// from 15000. With 14000 remaining, show is 1000 and the entry appears; with 2000
			// remaining, show is 13000 and the result appears.
			long show = _battleIntervalTime - _myTime_Battle.SurplusTime.Ticks / 10000;
			if (show >= _battleShowBattleData && _isShowBattleInfo)
			{
				_isShowBattleInfo = false;
				UpdateLeftList(0);
			}
			if (show >= _battleShowBattleOver && _isShowBattleOver)
			{
				_isShowBattleOver = false;
				// Result step: stops the animation, lays out the result and task labels, reveals
				// them, and refreshes goods and team panels before the fail check.
				_self.BattleArrivalTime(false);
				_self.UpdateLeftList(1);
				_self._obj_over.SetActive(true);
				_self._obj_task.SetActive(true);
				_self.UpDateLabelGoods();
				_self.UpdateRightDownInfo();

				if (_failTimes >= 3)
				{
					_failTimes = 0;
					StopToBattleUp();
					UI_Alert.ShowAlert("连续失败三次，停止挂机！", 1.0f);
				}
				
				_lab_TopVigour.text = GameData.mainRole.CurVitality+"";
			}
		}

	}

	/// <summary>
	/// Activates the latest clone _go at _leftList_y and writes _battleData into its children.
	/// GetBattleTeam must have run first. Type 1 stacks Lab-Over under Lab-Enemy and Lab-Task under
	/// Lab-Over with 5-unit gaps. It then moves _leftList_y past the entry, counting an empty task
	/// label as zero height.
	/// </summary>
	void UpdateLeftList(int type)
	{
		_go.SetActive(true);

		Transform tf_leftList = _go.transform;
		tf_leftList.localPosition = new Vector3(tf_leftList.localPosition.x, _leftList_y, tf_leftList.localPosition.z);
		if (_battleData != null)
		{
			foreach (KeyValuePair<string, string> kvp in _battleData)
			{
				GameObject tf_Lab = tf_leftList.Find(kvp.Key).gameObject;
				if (kvp.Key.Equals("TF-Battleing"))
				{
					_obj_battleing = tf_Lab;
					for (int i = 0; i < _obj_battleings.Length; i++)
					{
						_obj_battleings[i] = _obj_battleing.transform.Find("Lab-" + (i+1)).gameObject;
					}
				}else{
					// Only the over and task labels are hidden here; Update reveals them at the
					// result step.
					tf_Lab.GetComponent<UILabel>().text = kvp.Value;

					if (kvp.Key.Equals("Lab-Enemy"))
					{
						_obj_enemy = tf_Lab;
					}else if (kvp.Key.Equals("Lab-Over"))
					{
						_obj_over = tf_Lab;
						_obj_over.SetActive(false);
					}else if (kvp.Key.Equals("Lab-Task"))
					{
						_obj_task = tf_Lab;
						_obj_task.SetActive(false);
					}
				}
			}
		}

		if (type == 1)
		{
			Transform tf_Lab_Enemy = tf_leftList.Find("Lab-Enemy");
			float height = Tools.GetUILabelWH(tf_Lab_Enemy.GetComponent<UILabel>()).y;

			Transform tf_Lab_Over = tf_leftList.Find("Lab-Over");
			tf_Lab_Over.localPosition = new Vector3(tf_Lab_Over.localPosition.x, 
			                                        tf_Lab_Enemy.localPosition.y - height - 5, 
			                                        tf_Lab_Over.localPosition.z);
			height = Tools.GetUILabelWH(tf_Lab_Over.GetComponent<UILabel>()).y;

			Transform tf_Lab_Task = tf_leftList.Find("Lab-Task");
			tf_Lab_Task.localPosition = new Vector3(tf_Lab_Task.localPosition.x, 
			                                        tf_Lab_Over.localPosition.y - height - 5, 
			                                        tf_Lab_Task.localPosition.z);
			height = Tools.GetUILabelWH(tf_Lab_Task.GetComponent<UILabel>()).y;

			if (string.IsNullOrEmpty(tf_Lab_Task.GetComponent<UILabel>().text))
			{
				height = 0;
			}
			_leftList_y += tf_Lab_Task.localPosition.y - height - 20;
		}

		int showCount = _panel_LeftList_ScrollView.transform.childCount;
		// Keeps the log short by destroying the oldest entry once more than five exist.
		if (showCount > 5)
		{
			DestroyImmediate(_panel_LeftList_ScrollView.transform.GetChild(0).gameObject);
		}

		this.StartCoroutine("DoRefresh");
	}

	/// <summary>
	/// Waits for layout before resetting the scroll view. If the pivot is TopLeft and the scroll
	/// bar's alpha reaches 1 after a further wait, it switches to BottomLeft and resets again.
	/// </summary>
	private IEnumerator DoRefresh() 
	{  
		yield return new WaitForSeconds(0.1F);
		_panel_LeftList_ScrollView.GetComponent<UIScrollView>().ResetPosition();

		if (_panel_LeftList_ScrollView.contentPivot == UIWidget.Pivot.TopLeft)
		{
			yield return new WaitForSeconds(0.15F);
			if (_scrollBar_Left.alpha >= 1.0f)
			{
				_panel_LeftList_ScrollView.contentPivot = UIWidget.Pivot.BottomLeft;//方向
				_panel_LeftList_ScrollView.GetComponent<UIScrollView>().ResetPosition();
			}
		}
	}

	/// <summary>
	/// Starts a log entry for a new battle: it resets _battleData and creates the clone _go. Each
	/// row of arr reads index 1 as a name, 2 as a count and 3 as a flag. Flag 1 gives red text and
	/// anything else green, with rows joined by commas.
	/// </summary>
	public static void GetBattleTeam(string[][] arr)
	{
		if (null == _self || arr == null)
		{
			return;
		}

		_self._battleData = new Dictionary<string, string>();
		_self._battleData.Add("Lab-S-Time", Tools.getTimeStr4(GameData.GetServerTime()));
		_self._battleData.Add("TF-Battleing", string.Empty);
		
		string content = "遇到敌人，";
		for (int i = 0; i < arr.Length; i++)
		{
			if (Tools.str2int(arr[i][3]) == 1)
			{
				content += "[ff0000]" + arr[i][1] + "[-] x" + arr[i][2];
			}else{
				content += "[00ff00]" + arr[i][1] + "[-] x" + arr[i][2];
			}

			if (i < arr.Length-1)
			{
				content += "，";
			}
		}
		_self._battleData.Add("Lab-Enemy", content);
		_self._battleData.Add("Lab-Over", string.Empty);
		_self._battleData.Add("Lab-Task", string.Empty);

		_self._go = NGUITools.AddChild(_self._panel_LeftList_ScrollView.gameObject, 
		                                  _self._panel_LeftList_Clone);
	}

	/// <summary>
	/// Builds the result text from the optional "result", "exp" and "item" keys, then writes it and
	/// the task text into the current _battleData. It therefore must follow GetBattleTeam. A result
	/// of -1 adds a failure and 1 or 0 clear the count; other values add no text.
	/// </summary>
	public static void GetBattleResult(JSONObject js)
	{
		if (null == _self || js == null)
		{
			return;
		}

		string content = string.Empty;
		//战斗结果
		JSONObject resultJO = js["result"];
		if (resultJO != null)
		{
			int result = (int)resultJO;
			if (result == -1)
			{
				content += "[00ff00]战斗失败[-]";
				_self._failTimes += 1;
			}else if (result == 1)
			{
				_self._failTimes = 0;
				content += "[ff0000]战斗胜利[-]";
			}else if (result == 0)
			{
				_self._failTimes = 0;
				content += "[ffff00]逃跑成功[-]";
			}
		}

		//经验
		JSONObject expJo = js["exp"];
		if (expJo != null && expJo.Count > 0)
		{
			content += "\n获得经验：";
			for (int i = 0; i < expJo.Count; i++)
			{
				content += "[ffff00]" + (string)expJo[i][0] + "[-] [00ff00]" + (int)expJo[i][1] + "[-]";
				// Only experience given under the main role's name is added to the session total.
				if (GameData.mainRole.Name.Equals((string)expJo[i][0]))
				{
					_self._totalExp += (int)expJo[i][1];
				}
				if (i < expJo.Count-1)
				{
					content += "，";
				}
			}
		}

		//道具
		JSONObject itemJo = js["item"];
		if (itemJo != null && itemJo.Count > 0)
		{
			content += "\n获得道具：";
			for (int i = 0; i < itemJo.Count; i++)
			{
				content += "[00ff00]" + (string)itemJo[i][0] + "[-] x" + (string)itemJo[i][1];
				if (i < itemJo.Count-1)
				{
					content += "，";
				}

				// While the bag is full, items appear in the log but not in the session goods
				// list.
				if (!_self._IsBagFull)
				{
					_self._gainGoodsArr = Tools.addToStrArr(_self._gainGoodsArr, 
					                                        (string)itemJo[i][0] + " x" + (string)itemJo[i][1]);

					bool isAdd = false;
					if (_self._goodsNames != null)
					{
						for (int j = 0; j < _self._goodsNames.Length; j++)
						{
							// A matching name adds to its existing count; otherwise a new name and
							// count are appended as a pair, which keeps the two arrays aligned.
							if (_self._goodsNames[j].Equals((string)itemJo[i][0]))
							{
								_self._goodsCounts[j] += (int)itemJo[i][1];
								isAdd = true;
							}
						}
					}
					if (!isAdd)
					{
						_self._goodsNames = Tools.addToStrArr(_self._goodsNames, (string)itemJo[i][0]);
						_self._goodsCounts = Tools.addToIntArr(_self._goodsCounts, (int)itemJo[i][1]);
					}
				}
			}
		}
		_self._battleData["Lab-Over"] = content;
		_self._battleData["Lab-Task"] = _self.GetTaskString();
	}
	
	/// <summary>
	/// Stops the session and starts the 15-second cooldown; the timer keeps running, but its
	/// listener sends nothing while _isStopBattle is set.
	/// </summary>
	private void StopToBattleUp()
	{
		_startNextBattle = GameData.GetServerTime() + _battleIntervalTime;
		_isStopBattle = true;
		_iBtn_Start.SetActive(true);
		_iBtn_Stop.SetActive(false);
	}

	/// <summary>
	/// Ignores every click while a network request awaits its result.
	/// </summary>
	public bool OnMyClick(GameObject sender)
	{
		if (GameData.httpSender.NetNeedWaitResult() || null == _self)
		{
			return false;
		}
		
		if (sender == _btn_Close)//关闭
		{
			DestroyUI();
			return true;
		}else if (sender == _iBtn_Stop){//停止挂机
			StopToBattleUp();
			
			return true;
		}else if (sender == _iBtn_Start){//开始挂机
			//如果还未出发战斗
			long mSurTime = _startNextBattle - GameData.GetServerTime();
			if (mSurTime > 0)
			{
				UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(100), mSurTime / 1000), 1.0f);//战斗尚未结束，你还需等待#秒
				return true;
			}

			_iBtn_Stop.SetActive(true);
			_iBtn_Start.SetActive(false);
			_isStopBattle = false;

			BattleArrivalTime(true);

			_goodsNames = null;
			_goodsCounts = null;


			Tools.DestroyChild(_panel_LeftList_ScrollView.transform);
			_start_Time = GameData.GetServerTime();
			
			UpDateLabelGoods();
			_leftList_y = 112;

			_scrollBar_Left.value = 0;
			_panel_LeftList_ScrollView.ResetPosition();

			int mapNum = MyEventManager.GetRandomNumByMapNum(GameData.mainRole.MapNum);
			
			_scrollBar_Left.value = 0;
			_panel_LeftList_ScrollView.contentPivot = UIWidget.Pivot.TopLeft;
			
			this.StartCoroutine("DoRefresh");
			
			_self.SendHangUp(mapNum);
			
			return true;
		}else if (sender == _lab_Clear) {
			// The clear label only works when stopped. It opens UI 201 with this window as its
			// parent and hides this window.
			if (!_isStopBattle)
			{
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(101), 1.0f);
				return true;
			}
			UIManager.OpenUI(201, this, 0, true);
			_self.gameObject.SetActive(false);
			return true;
		}else if (sender == _btn_AddVigour) {
			UIManager.OpenUI(1403, null, null, true);
			return true;
		}
		return false;
	}

	public bool OnMyPress(GameObject sender)
	{
		return false;
	}

	/// <summary>
	/// Timer callback: it restarts the 16-second timer and, unless the session is stopped, sends
	/// the next hang-up request, which keeps the cycle going.
	/// </summary>
	public class MyGameListener : GameListener
	{
		public MyGameListener(int act = 0, string strData = "", object objEx = null):base(act, strData, objEx)
		{}
		
		public override void callBack(int act, string strData, object objEx)
		{
			if (null != _self && null != _self._myTime_Battle)
			{
				_self._myTime_Battle.SetMyTime(_self._battleIntervalTime / 1000 + 1, 1);
				if (!_self._isStopBattle)
				{
					_self.SendHangUp(MyEventManager.GetRandomNumByMapNum(GameData.mainRole.MapNum));
				}
			}
		}
	}

	//mapNum：给的是随机地图地域的编号、地图编号或Npc编号
	private void SendHangUp(int enemyNum)
	{
		short act = 1556;
		
		DataOutputStream outputStream = new DataOutputStream();
		outputStream.writeShort(act);
		outputStream.writeLong(GameData.GetServerTime());
		outputStream.writeUTF((GameData.sessionId != null)? GameData.sessionId:string.Empty);
		outputStream.writeInt(enemyNum);

		string sendDebugInfo = "挂机随机遇敌：enemyNum:" + enemyNum;
		Print.printString(TAG + "SendHangUp() " + sendDebugInfo);
		GameData.httpSender.send(act, outputStream.toByteArray(), this, sendDebugInfo, null, true, 4000);
	}

	public void callBack(int act, int result, string strData)
	{}
	
	//paramObj:GameListener类型
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
	{
		try
		{
			Print.printString(TAG+"联网监听act="+act+"("+sendDebugInfo+"),result="+result+",strData="+strData);
			if (0==result)
			{
				switch (act)
				{
					case 1556://挂机
					{
						if (_myTime_Battle == null)
						{
							// Seconds are 15000/1000+1 = 16, one second beyond the 15-second
							// display cycle.
							_myTime_Battle = new MyTimeManager.MyTime(_battleIntervalTime/1000+1, 
							                                           	new MyGameListener(act, string.Empty, this), 1);
							MyTimeManager.GetInstance().AddTime(_myTime_Battle);
						}else{
							_myTime_Battle.SetMyTime(_battleIntervalTime / 1000 + 1, 1);
						}
						_self._isShowBattleInfo = true;
						_self._isShowBattleOver = true;

						break;
					}
				}//end switch
			}else if (1==result){
				UI_Alert.ShowAlert(strData, 1.0f);		
			}
		}catch(System.Exception err){
			Print.printException(err);
		}
	}

	/// <summary>
	/// Clears the battling animation and hides its row. It resets the scroll view when the scroll
	/// bar is fully shown and rechecks bag space for the clear label.
	/// </summary>
	private void BattleArrivalTime(bool isSetBattleTime)
	{
		_self._count = 0;
		if (_self._obj_battleing != null)
		{
			_self._obj_battleing.SetActive(false);
			_self._panel_LeftList_ScrollView.panel.Refresh();
		}

		if (_self._scrollBar_Left.alpha == 1)
		{
			_self._panel_LeftList_ScrollView.ResetPosition();
		}

		_IsBagFull = GameData.mainRole.GetBagSurplusGrid() <= 0;
		SetLabClearIsShow(_IsBagFull);
	}

	/** 右上角道具*/
	private void InitRightUp()
	{
		GameObject tf_RightUp = gameObject.transform.Find("TF-RightUp").gameObject;

		for (int i = 0; i < _lab_GoodsArr.Length; i++)
		{
			_lab_GoodsArr[i] = tf_RightUp.transform.Find("Lab-Goods-" + (i+1)).GetComponent<UILabel>();
		}

		_lab_Clear = tf_RightUp.transform.Find("Lab-Goods-6").gameObject;
	}

	/// <summary>
	/// Shows one label per gained item kind, up to five, and hides the rest. It then places the
	/// clear label in the next grid slot. With 3 kinds: x=_clearPosXArr[1]=73,
	/// y=_clearPosYArr[1]=-6; with none: (-45, 18).
	/// </summary>
	private void UpDateLabelGoods()
	{
		int goodsCounts = 0;
		for (int i = 0; i < _lab_GoodsArr.Length; i++)
		{
			if (_goodsNames != null && i < _goodsNames.Length)
			{
				_lab_GoodsArr[i].gameObject.SetActive(true);
				_lab_GoodsArr[i].text = _goodsNames[i] + " x" + _goodsCounts[i];
				goodsCounts = i+1;
			}else{
				_lab_GoodsArr[i].gameObject.SetActive(false);
			}
		}
		Vector3 tempLocalPos = new Vector3();
		tempLocalPos.x = _clearPosXArr[goodsCounts%2];
		tempLocalPos.y = _clearPosYArr[goodsCounts/2];
		tempLocalPos.z = _lab_Clear.transform.localPosition.z;
		_lab_Clear.transform.localPosition = tempLocalPos;
	}

	private void SetLabClearIsShow(bool isShow)
	{
		_lab_Clear.SetActive(isShow);
	}

	/** 右下角队伍成员信息界面*/
	private void InitRightDown()
	{
		_tf_RightDown = gameObject.transform.Find("TF-RightDown").gameObject;
		
		for (int i = 0; i < _tf_RightDown_Infos.Length; i++)
		{
			_tf_RightDown_Infos[i] = _tf_RightDown.transform.Find("TF-Info-" + (i+1)).gameObject;
		}

		for (int i = 0; i < GameData.mainRole.Pets.Count; i++)
		{
			int[] pos = GameData.mainRole.Pets[i].GetLineupPos();
			int teamPos = pos[0];
			if (teamPos != 0)
			{
				_petList.Add(GameData.mainRole.Pets[i]);
			}
		}
	}

	/// <summary>
	/// Slot 0 shows the main role and slot i shows pet i-1, so up to five pets appear and the rest
	/// are hidden. Experience fill is CurExp*0.445/NextExp: 50 of 100 gives 0.2225, and max level
	/// fills to 0.445.
	/// </summary>
	private void UpdateRightDownInfo()
	{
		for (int i = 0; i < _tf_RightDown_Infos.Length; i++)
		{
			if (i <= _petList.Count)
			{
				_tf_RightDown_Infos[i].SetActive(true);
				Transform tf_RightDown_Info = _tf_RightDown_Infos[i].transform;

				UILabel lab_Name = tf_RightDown_Info.Find("Lab-Name").GetComponent<UILabel>();
				UILabel lab_Lv = tf_RightDown_Info.Find("Lab-Lv").GetComponent<UILabel>();
				UISprite obj_Exp = tf_RightDown_Info.Find("Spr-Exp").GetComponent<UISprite>();
				
				
				if (i == 0)
				{
					lab_Name.text = GameData.mainRole.Name;
					lab_Lv.text = "Lv."+GameData.mainRole.Lv;
					obj_Exp.fillAmount = GameData.mainRole.CurExp * _expBarValue / GameData.mainRole.NextExp;
					if (GameData.mainRole.Lv >= RoleBase.MaxLv)
					{
						obj_Exp.fillAmount = _expBarValue;
					}
				}else{
					lab_Name.text = _petList[i-1].Name;
					lab_Lv.text = "Lv."+_petList[i-1].PetLv;
					obj_Exp.fillAmount = _petList[i-1].CurExpValue * _expBarValue / _petList[i-1].GetNextExp();
					if (_petList[i-1].PetLv >= RoleBase.MaxLv)
					{
						obj_Exp.fillAmount =_expBarValue;
					}
				}
				
			}else{
				_tf_RightDown_Infos[i].SetActive(false);
			}
		}
	}

	/** 随机敌人区域匹配任务*/
	private Task[] GetTaskByRanEnemyArea()
	{
		int ranEnemyMapNum = MyEventManager.GetRandomNumByMapNum(GameData.mainRole.MapNum);
		if (ranEnemyMapNum <= 0)
		{
			return null;
		}

		int[] enemyNums = MyEventManager.GetEnemyNum_RanEnemyArea(ranEnemyMapNum);//获得敌人数组
		if (enemyNums == null)
		{
			return null;
		}

		Task[] getTask = null;
		Task[] accpetedTask = TaskManager.GetInstance().GetTaskArrByState(GameData.mainRole.Tasks, 
		                                                                  Task.STATE_TASK.STATE_Accepted);
		if (accpetedTask != null)
		{
			for (int i = 0; i < accpetedTask.Length; i++)
			{
				int[][] finishCond = accpetedTask[i].FinishCond;
				if (finishCond != null)
				{
					for (int j = 0; j < finishCond.Length; j++)
					{
						if (finishCond[j][0] == (int)Task.TYPE_FinishCond.Type_KillEnemy)
						{
							int num = finishCond[j][3];
							if (Tools.intArrContain(enemyNums, num))
							{
								getTask = TaskManager.AddTaskToArr(getTask, accpetedTask[i]);
								break;
							}
						}else if (finishCond[j][0] == (int)Task.TYPE_FinishCond.Type_KillEnemyGetTaskItem)
						{
							int num = finishCond[j][3];
							if (Tools.intArrContain(enemyNums, num))
							{
								getTask = TaskManager.AddTaskToArr(getTask, accpetedTask[i]);
								break;
							}
						}
					}
				}
			}
		}
		return getTask;

	}

	/** 
	 * 任务信息字符串
	 */
	private string GetTaskString()
	{
		if (_tasks == null)
		{
			return string.Empty;
		}

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < _tasks.Length; i++)
		{
			if (i == 0)
			{
				sb.Append("[ffff00]").Append("任务进度[-]\n");
			}
			string progressNote = _tasks[i].GetProgressNote();
			if (!string.IsNullOrEmpty(progressNote))
			{
				if (_tasks[i].IsFinished)
				{
					sb.Append(_tasks[i].GetName()).Append(progressNote).Append("[00ff00]").Append(" (已完成)[-]");
				}else{
					sb.Append(_tasks[i].GetName()).Append(" [f0ff00]").Append(progressNote).Append("[-]");
				}
			}
			// The newline is added even when a task's note is empty, so such tasks leave blank
			// lines.
			if (i < _tasks.Length-1)
			{
				sb.Append("\n");
			}
		}
		return sb.ToString();
	}

}
