/*
 * Shows the daily boss panel: a scrollable list of bosses on the left and, for the selected boss,
 * its model, element attributes, stars and rewards on the right. Per-boss settings come from
 * static parallel arrays filled once by ReadFileData and looked up by boss number through the Get
 * helpers. Live boss state is held in the static DailyBossData rows, which SetBaseData fills from
 * server JSON and the push listener and timer callback change or remove. The panel reads those
 * rows when it builds its list, and each list item carries its boss number and next time in its
 * GameObject name, which the once-a-second countdown and the push handlers parse back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using TinyJSON;
using UnityEngine;

/// <summary>
/// The singleton reference self is assigned in Awake and cleared in DestroyUI. Static code outside
/// the instance tests it for null before touching the panel's widgets.
/// </summary>
public class DailyBossUI : UI, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener {
	private const string TAG = "DailyBossUI：";
	private const byte ACT_Finish = 1;

	/** 单例引用  */
	private static DailyBossUI self;

	private GameObject _obj_btn_Close;
	private GameObject _obj_Clone_Item;
	/// <summary>
	/// Holds the eight reward slots Goods1 to Goods8 in that order. UpdateInfo addresses indices 0
	/// to 7, so the slot count and that loop bound must stay equal.
	/// </summary>
	private GameObject[] obj_award;
	private GameObject obj_LeftBase;
	private UIGrid grid;
	private UIScrollView _scv;
	private UIRole uIRole;
	/// <summary>
	/// This is only a starting value. UpdateInfo overwrites it with the selected boss's model path
	/// before every LoadModel call.
	/// </summary>
	private string _rolePath = "P1/Roles/role001/PfbRole";
	/// <summary>
	/// Holds the list item that is currently selected and highlighted. OnMyClick and UpdateInfo
	/// switch its background sprite between the unselected and selected names.
	/// </summary>
	private GameObject curObj;

	private UILabel lab_attr01;
	private UILabel lab_attr02;
	private UILabel lab_bossName;
	private UILabel lab_dept;
	private UILabel lab_lv;
	private UISprite sprite_attr01;
	private UISprite sprite_attr02;
	private UISprite[] sprStar = new UISprite[5];

	/// <summary>
	/// Each item is named "BossItem-&lt;bossNum&gt;-&lt;time&gt;". Index 1 of the dash-split name
	/// is read back as the boss number and index 2 as the time that RefreshBossTime counts down to.
	/// </summary>
	private List<GameObject> list_AllBoss = new List<GameObject>();

	/// <summary>
	/// Each row holds eight strings: 0 boss number, 1 a value set by push 601, 2 state, 3 next
	/// appearance time, 4 type, 5 and 6 the JSON times from fields 5 and 6, and 7 a flag. The state
	/// values are 1 = fighting, 0 or 2 = shown, and 3 = waiting.
	/// </summary>
	public static string[][] DailyBossData;

	//--- 以下是读取配置工具的 --------------------------

	public static int[] numArr;
	/// <summary>
	/// These are parallel arrays: index i in each one belongs to the boss whose number is
	/// numArr[i]. The Get helpers find i with numArr.getIndexByInt and fall back to 0 or null when
	/// the number is absent.
	/// </summary>
	public static int[] LvArr;
	public static byte[] BossType;
	public static int[] MapNumArr;
	public static int[][][] CoordsPointArr;
	public static int[] DramaFightNum;
	public static int[] RefreshTime;
	public static int[][] AwardArr;
	public static int[] petNum_Arr;
	public static byte[] starArr;
	public static int[][] ScaleArr;
	//--- 工具数据读取完毕--------------------------------

	//--- 定义方法内容 ---

	public static UI OpenUI(int id, UI preUI = null, object objEx = null) {
		// When the prefab is instantiated, its Awake sets self. UISet and the return value
		// therefore depend on Awake having run during MakeUI.
		var objNameUI = UIManager.MakeUI("UI/Prefabs/Panel-DailyBossUI", GameRoot.root_AllUI);
		if (objNameUI) {
			objNameUI.name = "Panel-DailyBossUI";
		}
		UIManager.UISet(id, self, preUI);
		return self;
	}

	public static DailyBossUI GetInstance() {
		return self;
	}

	/// <summary>
	/// Finds every widget by its fixed child path, so renaming a child in the prefab breaks this
	/// method. Widgets must be cached before InitAllBoss runs, because InitAllBoss fills the list
	/// and selects the first item.
	/// </summary>
	void Awake() {
		self = this;

		TouchCenter.registerListener(this);

		Transform tfTop = this.gameObject.transform.Find("Top");
		_obj_btn_Close = tfTop.Find("Btn-Close").gameObject;

		_obj_Clone_Item = this.gameObject.transform.Find("Clone").Find("BossItem").gameObject;
		obj_LeftBase = this.gameObject.transform.Find("Left").gameObject;
		_scv = obj_LeftBase.GetComponent<UIScrollView>();
		grid = obj_LeftBase.transform.Find("Grid").GetComponent<UIGrid>();

		Transform tfright = this.gameObject.transform.Find("Right");
		sprite_attr01 = tfright.Find("Sprite01").GetComponent<UISprite>();
		sprite_attr02 = tfright.Find("Sprite02").GetComponent<UISprite>();
		lab_attr01 = tfright.Find("Lab-value1").GetComponent<UILabel>();
		lab_attr02 = tfright.Find("Lab-value2").GetComponent<UILabel>();
		sprStar[0] = tfright.Find("Spr-star01").GetComponent<UISprite>();
		sprStar[1] = tfright.Find("Spr-star02").GetComponent<UISprite>();
		sprStar[2] = tfright.Find("Spr-star03").GetComponent<UISprite>();
		sprStar[3] = tfright.Find("Spr-star04").GetComponent<UISprite>();
		sprStar[4] = tfright.Find("Spr-star05").GetComponent<UISprite>();

		// addToObjArr returns a new array each time, so the result must be assigned back to
		// obj_award.
		obj_award = obj_award.addToObjArr(tfright.Find("Goods1").gameObject);
		obj_award = obj_award.addToObjArr(tfright.Find("Goods2").gameObject);
		obj_award = obj_award.addToObjArr(tfright.Find("Goods3").gameObject);
		obj_award = obj_award.addToObjArr(tfright.Find("Goods4").gameObject);
		obj_award = obj_award.addToObjArr(tfright.Find("Goods5").gameObject);
		obj_award = obj_award.addToObjArr(tfright.Find("Goods6").gameObject);
		obj_award = obj_award.addToObjArr(tfright.Find("Goods7").gameObject);
		obj_award = obj_award.addToObjArr(tfright.Find("Goods8").gameObject);
		lab_bossName = tfright.Find("Lab-BossName").GetComponent<UILabel>();
		lab_dept = tfright.Find("Lab-Series").GetComponent<UILabel>();
		lab_lv = tfright.Find("Lab-NeedLv").GetComponent<UILabel>();
		uIRole = tfright.Find("UI-Role").GetComponent<UIRole>();

		InitAllBoss();

		// Cancelling any earlier invoke keeps the countdown from running twice. It then updates
		// every second, starting at once.
		if (IsInvoking("RefreshBossTime")) {
			CancelInvoke("RefreshBossTime");
		}
		InvokeRepeating("RefreshBossTime", 0f, 1f);
	}

	void Start() {
		StartCoroutine("DoRefresh");
	}

	/// <summary>
	/// Waits until the end of the frame, after the grid has been repositioned during Awake, before
	/// snapping the scroll view back to its start.
	/// </summary>
	IEnumerator DoRefresh() {
		yield return new WaitForEndOfFrame();
		_scv.ResetPosition();
	}

	/// <summary>
	/// Clearing self stops the push listener from writing to labels of a panel that is being
	/// destroyed.
	/// </summary>
	override public void DestroyUI() {
		uIRole.Clear();
		base.DestroyUI();
		self = null;
	}

	public bool OnMyPress(GameObject gameObject) {
		return false;
	}

	/// <summary>
	/// Clicks are ignored while a network request is still waiting for its result. A click on a
	/// BossItem returns true even if the item is already selected or is not in list_AllBoss.
	/// </summary>
	public bool OnMyClick(GameObject sender) {
		if (GameData.httpSender.NetNeedWaitResult()) {
			return false;
		}
		Print.printString("日常BOSS界面上点击的名称=" + sender.name);
		
		//---  主UI需要处理的点击 ---
		if (sender == _obj_btn_Close.gameObject) {
			DestroyUI();
			return true;
		}
		if (sender.name.StartsWith("BossItem")) {
			if (sender != curObj) {
				for (int i = 0; i < list_AllBoss.Count; i++) {
					if (sender == list_AllBoss[i]) {
						// Resets the old selection's background to the unselected sprite before
						// UpdateInfo highlights the new one.
						if (curObj) {
							curObj.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menubg_pub17";
						}
						curObj = sender;
						UpdateInfo();
						break;
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Applies localScale equally on all three axes. For example, a value of 2 doubles the model's
	/// size.
	/// </summary>
	private void LoadModel(int localScale){
		GameObject gobj_Role = uIRole.SetUIRole(_rolePath, Tools.GetVector3(240, 0, 0), true);
		gobj_Role.transform.localScale = Tools.GetVector3(localScale, localScale, localScale);
		uIRole.SetTouchZone(240, 100f, 200f, 240f);
	}

	/// <summary>
	/// For each item, it reads the time from its name and updates the state label only while that
	/// time is still ahead of server time. Once the time has passed, the label is left as it was.
	/// Example: a time 90,000 ms ahead shows a countdown, while one 800 ms ahead shows the "shown"
	/// text.
	/// </summary>
	void RefreshBossTime() {
		for (int k = 0; list_AllBoss != null && k < list_AllBoss.Count; k++) {
			long time = (long)Tools.str2Long(Tools.splitStr(list_AllBoss[k].name, "-")[2]);
			if (time > GameData.GetServerTime()) {
				if (time - GameData.GetServerTime() < 1000) {
					list_AllBoss[k].transform.Find("Lab-CurState").GetComponent<UILabel>().text = "已现身";
				} else {
					list_AllBoss[k].transform.Find("Lab-CurState").GetComponent<UILabel>().text = Tools.getTimeStr4(time - GameData.GetServerTime());
				}
			}
		}
	}

	#region 对数据init时
	/// <summary>
	/// Destroys any earlier items and rebuilds the list. Bosses are walked in config order, and
	/// each boss uses at most one DailyBossData row: the first row whose number matches and whose
	/// required level the player meets.
	/// </summary>
	private void InitAllBoss() {
		if (list_AllBoss != null) {
			for (int i = 0; list_AllBoss != null && i < list_AllBoss.Count; i++) {
				Destroy(list_AllBoss[i]);
			}
			list_AllBoss = null;
		}
		list_AllBoss = new List<GameObject>();
		
		for (int i = 0; numArr != null && i < numArr.Length; i++) {
			for (int j = 0; DailyBossData != null && j < DailyBossData.Length; j++) {
				// A boss number that is not in the config gives a required level of 0, which the
				// level check always passes.
				if (Tools.str2int(DailyBossData[j][0]) == numArr[i] && GameData.mainRole.Lv >= GetNeedLv(numArr[i])) {
					// Type-2 rows with flag 0 and a nonzero state are skipped. The break ends the
					// search for that boss, so later rows with the same number are never tried.
					if (Tools.str2int(DailyBossData[j][4]) == 2 && Tools.str2int(DailyBossData[j][7]) == 0 && Tools.str2int(DailyBossData[j][2]) != 0) {
						break;
					}
					// A type-2 row whose next time is 24 hours (86,400,000 ms) or more away is
					// skipped in the same way.
					if (Tools.str2int(DailyBossData[j][4]) == 2 && Tools.str2Long(DailyBossData[j][3]) - GameData.GetServerTime() >= 24 * 3600 * 1000) {
						break;
					}
					//可显示
					GameObject gobj = NGUITools.AddChild(grid.gameObject, _obj_Clone_Item);
					if (gobj != null) {
						//赋值 
						string[] petInfo = MyEventManager.GetDailyBossInfo(GetPetNum(numArr[i]));
						// The row is shown only when the info has at least six fields. UpdateInfo
						// reads index 5 without checking, so the info used there must have six
						// fields.
						if (petInfo != null && petInfo.Length >= 6) {
							gobj.transform.Find("Lab-BossName").GetComponent<UILabel>().text = MyEventManager.GetEventBattleNote(GetDramaFightNum(numArr[i]));
							gobj.transform.Find("Lab-Place").GetComponent<UILabel>().text = MapData.GetName(GetMapNum(numArr[i])) + "";
							// Shows the configured level plus 5. Example: a required level of 30
							// is shown as "建议Lv.35".
							gobj.transform.Find("Lab-NeedLv").GetComponent<UILabel>().text = ("建议Lv." + (GetNeedLv(numArr[i]) + 5));
							//加载icon
							UITexture tex = gobj.transform.Find("Tex-icon").GetComponent<UITexture>();
							if (tex) {
								Texture tempTex = Tools.Load(petInfo[3], typeof(Texture)) as Texture;
								tex.mainTexture = tempTex;
							}
							// State 1 shows the fighting text, states 2 and 0 show the "shown"
							// text, and state 3 shows a countdown to field 3. Any other state
							// leaves the prefab's label text unchanged.
							if (Tools.str2int(DailyBossData[j][2]) == 1) {
								gobj.transform.Find("Lab-CurState").GetComponent<UILabel>().text = "激战中";
							} else if (Tools.str2int(DailyBossData[j][2]) == 2 || Tools.str2int(DailyBossData[j][2]) == 0) {
								gobj.transform.Find("Lab-CurState").GetComponent<UILabel>().text = "已现身";
							} else if (Tools.str2int(DailyBossData[j][2]) == 3) {
								gobj.transform.Find("Lab-CurState").GetComponent<UILabel>().text = Tools.getTimeStr4(Tools.str2Long(DailyBossData[j][3]) - GameData.GetServerTime());
							}
							// Encodes the boss number and field 3 into the name. RefreshBossTime
							// and the push handlers depend on this three-part, dash-separated
							// format.
							gobj.name = "BossItem-" + numArr[i] + "-" + DailyBossData[j][3];
							list_AllBoss.Add(gobj);

							break;
						}
					}
				}
			}
		}
		grid.hideInactive = false;
		grid.Reposition();
		// Selects the first built item so the right side is never left blank when at least one
		// boss is listed.
		if (list_AllBoss != null && list_AllBoss.Count > 0) {
			curObj = list_AllBoss[0];
			UpdateInfo();
		}
		// Hides the template so it does not show up among the real items.
		_obj_Clone_Item.SetActive(false);
	}

	/// <summary>
	/// Reads the boss number back from the selected item's name. It fills the right side from the
	/// boss info: index 0 is the name, 2 the series, 5 the level, 1 the model path and 4 the
	/// attribute pairs. Config lookups give the scale, stars and reward.
	/// </summary>
	void UpdateInfo() {
		if (curObj) {
			int sum = Tools.str2int(Tools.splitStr(curObj.name, "-")[1]);
			string[] petInfo = MyEventManager.GetDailyBossInfo(GetPetNum(sum));
			lab_bossName.text = petInfo[0];
			lab_dept.text = petInfo[2];
			lab_lv.text = "Lv." + petInfo[5];
			_rolePath = petInfo[1];
			LoadModel(GetScale(sum)[0]);
			// The attribute string is split first on "|" into pairs and then on "," into an
			// attribute id and a value.
			AttrIcon(Tools.splitStrToStrArr2(petInfo[4], "|", ","));
			curObj.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "menubg_pub10";
			byte xing = GetStar(sum);
			// Above 5 stars, all five sprites stay visible and the first (stars − 4) use the
			// higher sprite. Example: 7 stars gives indices 0 to 2 the sts03 sprite and 3 to 4 the
			// sts06 sprite.
			if (xing > 5) {
				for (int k = 0; k < sprStar.Length; k++) {
					if (k <= xing - 5) {
						sprStar[k].spriteName = "menubg_sts03";
						sprStar[k].gameObject.SetActive(true);
					} else {
						sprStar[k].spriteName = "menubg_sts06";
						sprStar[k].gameObject.SetActive(true);
					}
				}
			} else {
				// At 5 stars or fewer, the first `xing` sprites are shown and the rest are hidden.
				// Example: 3 stars shows indices 0 to 2.
				for (int k = 0; k < sprStar.Length; k++) {
					if (k < xing) {
						sprStar[k].spriteName = "menubg_sts06";
						sprStar[k].gameObject.SetActive(true);
					} else {
						sprStar[k].gameObject.SetActive(false);
					}
				}
			}
			// Element 0 of the reward row is not read here. Elements 1, 2 and 3 are the goods type
			// and the two further Item arguments.
			int[] wuPin = GetAwardArr(sum);
			Item item = new Item((Goods.GOODS_TYPE)wuPin[1], wuPin[2], wuPin[3]);
			object[][] gainInfoArr = GameTools.GetAwardsNote(item.GainGoods);
			if (gainInfoArr != null) {
				// Each row from GetAwardsNote gives a kind at index 0 and a payload at index 1.
				// For the note kind, index 3 also holds a sprite name. Slots past the row count
				// are hidden, and if the result is null, all slots keep their earlier content.
				for (int i = 0; i < 8; i++) {
					if (i < gainInfoArr.Length) {
						obj_award[i].SetActive(true);
						if ((int)gainInfoArr[i][0] == (int)Equip.EXIST_TYPE.EXIST_TYPE_DATABASE ||
							(int)gainInfoArr[i][0] == (int)Equip.EXIST_TYPE.EXIST_TYPE_CONFIG) {
							Goods goods = (Goods)gainInfoArr[i][1];
							Transform tran = obj_award[i].transform.Find("Tex-Icon");
							tran.GetComponent<UITexture>().mainTexture = Tools.Load(goods.GetIcon(), typeof(Texture)) as Texture;
							tran.gameObject.SetActive(true);
							obj_award[i].transform.Find("Sprite").gameObject.SetActive(true);
							// Lab-Count is turned on only when the count is above 1 and is
							// turned off otherwise.
							if (goods.Count > 1) {
								obj_award[i].transform.Find("Lab-Count").GetComponent<UILabel>().text = goods.Count + "";
								obj_award[i].transform.Find("Lab-Count").gameObject.SetActive(true);
							} else {
								obj_award[i].transform.Find("Lab-Count").gameObject.SetActive(false);
							}
							obj_award[i].transform.Find("Lab-total").gameObject.SetActive(false);
							obj_award[i].transform.Find("Spr-icon").gameObject.SetActive(false);
						} else if ((int)gainInfoArr[i][0] == (int)Equip.EXIST_TYPE.EXIST_TYPE_PET) {//宠物
							Pet pet = (Pet)gainInfoArr[i][1];
							obj_award[i].transform.Find("Tex-Icon").GetComponent<UITexture>().mainTexture = Tools.Load(pet.IconPath, typeof(Texture)) as Texture;
							obj_award[i].transform.Find("Tex-Icon").gameObject.SetActive(true);
							obj_award[i].transform.Find("Sprite").gameObject.SetActive(true);
							obj_award[i].transform.Find("Lab-Count").gameObject.SetActive(false);
							obj_award[i].transform.Find("Lab-total").gameObject.SetActive(false);
							obj_award[i].transform.Find("Spr-icon").gameObject.SetActive(false);
						} else if ((int)gainInfoArr[i][0] == (int)Equip.EXIST_TYPE.EXIST_TYPE_NOTE) {
							obj_award[i].transform.Find("Tex-Icon").gameObject.SetActive(false);
							obj_award[i].transform.Find("Sprite").gameObject.SetActive(false);
							obj_award[i].transform.Find("Lab-Count").gameObject.SetActive(false);
							obj_award[i].transform.Find("Lab-total").GetComponent<UILabel>().text = (String)gainInfoArr[i][1];
							obj_award[i].transform.Find("Lab-total").gameObject.SetActive(true);
							obj_award[i].transform.Find("Spr-icon").GetComponent<UISprite>().spriteName = (String)gainInfoArr[i][3];
							obj_award[i].transform.Find("Spr-icon").gameObject.SetActive(true);
						}
					} else {
						obj_award[i].SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Needs at least two pairs. Each non-null pair sets one icon and shows its value as a parsed
	/// integer.
	/// </summary>
	void AttrIcon(string[][] attrInfo) {
		if (attrInfo != null && attrInfo.Length >= 2) {
			if (attrInfo[0] != null) {
				spriteName(sprite_attr01, Tools.str2int(attrInfo[0][0]));
				lab_attr01.text = Tools.str2int(attrInfo[0][1]) + "";
			}
			if (attrInfo[1] != null) {
				spriteName(sprite_attr02, Tools.str2int(attrInfo[1][0]));
				lab_attr02.text = Tools.str2int(attrInfo[1][1]) + "";
			}
		}
	}

	/// <summary>
	/// Maps element ids 1 to 6 to their icons. Any other id leaves the sprite it had before.
	/// </summary>
	void spriteName(UISprite sprite, int attr) {
		switch (attr) {
			case 1:
				sprite.spriteName = "menubg_elm01";
				break;
			case 2:
				sprite.spriteName = "menubg_elm02";
				break;
			case 3:
				sprite.spriteName = "menubg_elm03";
				break;
			case 4:
				sprite.spriteName = "menubg_elm04";
				break;
			case 5:
				sprite.spriteName = "menubg_elm05";
				break;
			case 6:
				sprite.spriteName = "menubg_elm06";
				break;
		}
	}
	#endregion

	#region 服务器返回

	/// <summary>
	/// Turns each JSON array into an eight-string row. Times at indices 3, 5 and 6 go through
	/// JavaTimeToUnityTime, and the others are kept as they come. Only type-2 rows with flag 1 are
	/// filtered by time windows. All other rows are added unconditionally.
	/// </summary>
	public static void SetBaseData(JSONObject jsonData) {
		/**
		 * 缓存 日常BOSS 数据
		 */
		if (jsonData == null) {
			return;
		}
		for (int i = 0; i < jsonData.Count; i++) {
			JSONObject jsonData1 = jsonData[i];
			long nextTime = Tools.JavaTimeToUnityTime((long)jsonData1[5]);
			long lastTime = Tools.JavaTimeToUnityTime((long)jsonData1[6]);
			long myRefreshTime = Tools.JavaTimeToUnityTime((long)jsonData1[3]);
			// A type-2, flag-1 row is kept while the server time is before the start time (index
			// 5). Inside the window from index 5 to index 6, it is checked against today's daily
			// slot.
			if ((Byte)jsonData1[4] == 2 && (Byte)jsonData1[7] == (Byte)(1)) {
			
				if (GameData.GetServerTime() < nextTime) {
					DailyBossUI.DailyBossData = DailyBossUI.DailyBossData.addToStrArr2(new string[] { jsonData1[0], jsonData1[1], jsonData1[2], myRefreshTime + "", jsonData1[4], nextTime + "", lastTime + "", jsonData1[7] }, 1);
				} else if (nextTime <= GameData.GetServerTime() && GameData.GetServerTime() < lastTime) {
					// Takes the time of day of the start time from its epoch milliseconds.
					// Example: an h:m:s of 20:30:00 makes nextBossrefreshTime equal todayZero +
					// 73,800,000.
					int s = (int)(nextTime / 1000 % 60);
					int f = (int)((nextTime / 1000) / 60) % 60;
					int h = (int)((nextTime / 1000) / 60 / 60) % 24;
					long todayZero = Tools.GetTime_TodaySomeTime(GameData.GetServerDateTime(), 0, 0, 0);
					long nextBossrefreshTime = todayZero + s * 1000 + f * 60 * 1000 + h * 60 * 60 * 1000;
					s = (int)(lastTime / 1000 % 60);
					f = (int)((lastTime / 1000) / 60) % 60;
					h = (int)((lastTime / 1000) / 60 / 60) % 24;
					long lastBossrefreshTime = todayZero + s * 1000 + f * 60 * 1000 + h * 60 * 60 * 1000;

					// If today's start slot has not come yet, the row is kept unchanged.
					if (GameData.GetServerTime() < nextBossrefreshTime) {
						DailyBossUI.DailyBossData = DailyBossUI.DailyBossData.addToStrArr2(new string[] { jsonData1[0], jsonData1[1], jsonData1[2], myRefreshTime + "", jsonData1[4], nextTime + "", lastTime + "", jsonData1[7] }, 1);
					} else if (nextBossrefreshTime < GameData.GetServerTime() && GameData.GetServerTime() < lastBossrefreshTime) {
						// If today's slot is under way, the row is kept when field 3 falls before
						// today's end slot. Otherwise the appearance moves to tomorrow's start
						// slot, and the row is dropped if that is past index 6.
						if (myRefreshTime < lastBossrefreshTime) {
							DailyBossUI.DailyBossData = DailyBossUI.DailyBossData.addToStrArr2(new string[] { jsonData1[0], jsonData1[1], jsonData1[2], myRefreshTime + "", jsonData1[4], nextTime + "", lastTime + "", jsonData1[7] }, 1);
						} else {
							nextBossrefreshTime += 24 * 3600 * 1000;
							if (nextBossrefreshTime < lastTime) {
								DailyBossUI.DailyBossData = DailyBossUI.DailyBossData.addToStrArr2(new string[] { jsonData1[0], jsonData1[1], jsonData1[2], nextBossrefreshTime + "", jsonData1[4], nextTime + "", lastTime + "", jsonData1[7] }, 1);
							}
						}
					}
				}

				// The timer fires at index 6 in seconds and removes this boss through
				// MyGameListener, even if the row was not added above.
				MyTimeManager.MyTime myTime = new MyTimeManager.MyTime(lastTime / 1000, new MyGameListener(1, "空降BOSS", (int)jsonData1[0]), 0);
				MyTimeManager.GetInstance().AddTime(myTime);
			} else {
				// Rows that are not type 2 with flag 1 are stored exactly as the JSON gives them.
				DailyBossUI.DailyBossData = DailyBossUI.DailyBossData.addToStrArr2(new string[] { jsonData1[0], jsonData1[1], jsonData1[2], myRefreshTime + "", jsonData1[4], nextTime + "", lastTime + "", jsonData1[7] }, 1);
			}

		}
	}

	/// <summary>
	/// Runs when the timer from SetBaseData ends a boss's window. It hides that boss's NPC and
	/// deletes the first row with the matching number.
	/// </summary>
	class MyGameListener : GameListener {
		public MyGameListener(int act, string strData, object objEx) : base(act, strData, objEx) { }

		public override void callBack(int act, String strData, object objEx) {
			Print.printString("DailyBossUI：子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
			if (act == 1) {//开始
				for (int j = 0; DailyBossUI.DailyBossData != null && j < DailyBossUI.DailyBossData.Length; j++) {
					if (Tools.str2int(DailyBossUI.DailyBossData[j][0]) == (int)objEx) {
						//先掉特效，再隐藏
						Npc.RefreshDailyBossNpc(DailyBossUI.DailyBossData[j], false);
						DailyBossUI.DailyBossData = Tools.removeOneFromStrArr2(DailyBossUI.DailyBossData, j);
						break;
					}
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Builds command 2302: the command, the server time, the session id or an empty string, and
	/// the skill number. This panel is the listener for the reply.
	/// </summary>
	private void SendSkillAcce(Skill skill) {
		short cmd = 2302;

		Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
		dos.writeShort(cmd);

		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");

		dos.writeInt(skill.SkillNum);

		string sendDebugInfo = "发送升级技能 num = " + skill.SkillNum;

		GameData.httpSender.send(cmd, dos.toByteArray(), this, sendDebugInfo, skill, true, 4000);
	}

	/// <summary>
	/// The three-argument callback does nothing. Replies come in through the five-argument overload
	/// below.
	/// </summary>
	public void callBack(int act, int result, string strData) { }

	/**
	 * 联网返回数据
	 * @param sendDebugInfo 发送时的描述
	 * @param objEx		发送时携带的额外信息
	 */
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx) {
		try {
			Print.printString("DailyBossUI：联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);

			// A result of 1 shows strData to the player through UI_Alert. Every other result is
			// only logged.
			if (result == 1) {
				//打开 提示框
				UI_Alert.ShowAlert(strData, 1f);
			}
		} catch (Exception e) {
			Print.printException(e);
		}
	}
	#region static 存储方法
	/*	 * 拿去需求的等级=====	 */
	public static int GetNeedLv(int bossNum){
		// GetNeedLv and the lookups that follow it all index their own array with the position of
		// bossNum in numArr.
		int i = numArr.getIndexByInt(bossNum);
		if (i >= 0) {
			return LvArr[i];
		}
		return 0;
	}

	public static int GetMapNum(int bossNum) {
		int i = numArr.getIndexByInt(bossNum);
		if (i >= 0) {
			return MapNumArr[i];
		}
		return 0;
	}

	public static int GetPetNum(int bossNum) {
		int i = numArr.getIndexByInt(bossNum);
		if (i >= 0) {
			return petNum_Arr[i];
		}
		return 0;
	}

	public static byte GetStar(int bossNum) {
		int i = numArr.getIndexByInt(bossNum);
		if (i >= 0) {
			return starArr[i];
		}
		return 0;
	}

	public static int[] GetScale(int bossNum) {
		int i = numArr.getIndexByInt(bossNum);
		if (i >= 0) {
			return ScaleArr[i];
		}
		return null;
	}

	public static int[] GetAwardArr(int bossNum) {
		int i = numArr.getIndexByInt(bossNum);
		if (i >= 0) {
			return AwardArr[i];
		}
		return null;
	}

	public static byte GetType(int bossNum) {
		int i = numArr.getIndexByInt(bossNum);
		if (i >= 0) {
			return BossType[i];
		}
		return 0;
	}

	public static int GetRefreshTime(int bossNum) {
		int i = numArr.getIndexByInt(bossNum);
		if (i >= 0) {
			return RefreshTime[i];
		}
		return 0;
	}

	public static int GetDramaFightNum(int bossNum) {
		int i = numArr.getIndexByInt(bossNum);
		if (i >= 0) {
			return DramaFightNum[i];
		}
		return 0;
	}

	/// <summary>
	/// Loads the config only once, while numArr is still null. Each line between "dailyboss:" and
	/// "end" holds 11 columns, and they are stored at the same index across all arrays.
	/// </summary>
	public static void ReadFileData() {
		if (numArr == null) {
			string[][] files = null;
			string temString = Tools.readTextFile("/Data/dailyboss.txt");
			if (temString != null) {
				files = Tools.getStrLineArrEx2(temString, "dailyboss:", "end", null);
				CoordsPointArr = new int[files.Length][][];
				ScaleArr = new int[files.Length][];
				AwardArr = new int[files.Length][];
				for (Byte j = 0; j < files.Length; j++) {
					numArr = Tools.addToIntArr(numArr, Tools.str2int(files[j][0]));
					LvArr = Tools.addToIntArr(LvArr, Tools.str2int(files[j][1]));
					BossType = Tools.addToByteArr(BossType, Tools.str2byte(files[j][2]));
					MapNumArr = Tools.addToIntArr(MapNumArr, Tools.str2int(files[j][3]));
					CoordsPointArr[j] = Tools.splitStrToIntArr2(files[j][4], "|", ",");
					DramaFightNum = Tools.addToIntArr(DramaFightNum, Tools.str2int(files[j][5]));
					// Column 6 is used elsewhere as minutes. Push 603 multiplies it by 60 × 1000
					// to get milliseconds.
					RefreshTime = Tools.addToIntArr(RefreshTime, Tools.str2int(files[j][6]));
					AwardArr[j] = Tools.splitStrToIntArr(files[j][7], ",");
					petNum_Arr = Tools.addToIntArr(petNum_Arr, Tools.str2int(files[j][8]));
					starArr = Tools.addToByteArr(starArr, Tools.str2byte(files[j][9]));
					ScaleArr[j] = Tools.splitStrToIntArr(files[j][10], ",");
				}
			}
		}
	}

	/**
     * Push监听，在这里定义 push推送后的消息处理,会监听所有push数据
     * 这个class名字已经固定 请勿修改
     */
	public class DailyBossUIPushListener : PushListener {
		/// <summary>
		/// Returns true when it handles acts 601 to 605, even when strData is empty. Other acts,
		/// and any exception, return false.
		/// </summary>
		public override bool PushResultDo(ref PushResult pushResult) {
			try {

				// strData is a JSON array of the boss number and a value for field 1. The row
				// becomes state 2 and its NPC is shown.
				if (pushResult.act == 601) {//空降BOSS开始战斗 空降BOSS编号 战斗开始时间 state==2
					if (Tools.isNull(pushResult.strData)) {
						return true;
					}
					JSONObject pushInfo = JSON.Load(pushResult.strData);
					for (int j = 0; DailyBossUI.DailyBossData != null && j < DailyBossUI.DailyBossData.Length; j++) {
						if (Tools.str2int(DailyBossUI.DailyBossData[j][0]) == (int)pushInfo[0]) {
							DailyBossUI.DailyBossData[j][1] = pushInfo[1];
							DailyBossUI.DailyBossData[j][2] = "2";
							Npc.RefreshDailyBossNpc(DailyBossUI.DailyBossData[j], true);
							break;
						}
					}
					// List labels are updated only while the panel exists and GameData.stateUI
					// equals 1405.
					if (DailyBossUI.self != null && GameData.stateUI == 1405) {
						for (int k = 0; DailyBossUI.self.list_AllBoss != null && k < DailyBossUI.self.list_AllBoss.Count; k++) {
							int bossNum = Tools.str2int(Tools.splitStr(DailyBossUI.self.list_AllBoss[k].name, "-")[1]);
							if (bossNum == (int)pushInfo[0]) {
								DailyBossUI.self.list_AllBoss[k].transform.Find("Lab-CurState").GetComponent<UILabel>().text = "已现身";
								break;
							}
						}
					}
					return true;
				} else if (pushResult.act == 602) {//空降BOSS消息战斗 空降BOSS编号
					// For acts 602 to 604, strData is the boss number itself. Act 602 hides the
					// NPC and sets the row to state 1, which is fighting.
					if (Tools.isNull(pushResult.strData)) {
						return true;
					}
					for (int j = 0; DailyBossUI.DailyBossData != null && j < DailyBossUI.DailyBossData.Length; j++) {
						if (Tools.str2int(DailyBossUI.DailyBossData[j][0]) == Tools.str2int(pushResult.strData)) {
							//先掉特效，再隐藏
							Npc.RefreshDailyBossNpc(DailyBossUI.DailyBossData[j], false);
							DailyBossUI.DailyBossData[j][2] = "1";
							break;
						}
					}
					if (DailyBossUI.self != null && GameData.stateUI == 1405) {
						for (int k = 0; DailyBossUI.self.list_AllBoss != null && k < DailyBossUI.self.list_AllBoss.Count; k++) {
							int bossNum = Tools.str2int(Tools.splitStr(DailyBossUI.self.list_AllBoss[k].name, "-")[1]);
							if (bossNum == Tools.str2int(pushResult.strData)) {
								DailyBossUI.self.list_AllBoss[k].transform.Find("Lab-CurState").GetComponent<UILabel>().text = "激战中";
								break;
							}
						}
					}
					return true;
				} else if (pushResult.act == 603) {//空降BOSS被击杀 空降BOSS编号
					// Set when the killed boss's row is deleted, so the list item is not renamed
					// with a new countdown.
					bool remove = false;
					for (int j = 0; DailyBossUI.DailyBossData != null && j < DailyBossUI.DailyBossData.Length; j++) {
						if (Tools.str2int(DailyBossUI.DailyBossData[j][0]) == Tools.str2int(pushResult.strData)) {
							DailyBossUI.DailyBossData[j][2] = "3";
							// The next time is now plus the configured refresh minutes. Example:
							// 30 minutes sets field 3 to now + 1,800,000 ms.
							DailyBossUI.DailyBossData[j][3] = (GameData.GetServerTime() + DailyBossUI.GetRefreshTime(Tools.str2int(DailyBossUI.DailyBossData[j][0])) * 60 * 1000) + "";
							Npc.RefreshDailyBossNpc(DailyBossUI.DailyBossData[j], false);
							// A type-2 row with flag 0 is removed outright. One with flag 1 is
							// compared against today's slots built from fields 6 and 5.
							if (Tools.str2int(DailyBossUI.DailyBossData[j][4]) == 2 && Tools.str2int(DailyBossUI.DailyBossData[j][7]) == 0) {
								DailyBossUI.DailyBossData = DailyBossUI.DailyBossData.removeOneFromStrArr2(j);
								remove = true;
							} else if (Tools.str2int(DailyBossUI.DailyBossData[j][4]) == 2 && Tools.str2int(DailyBossUI.DailyBossData[j][7]) == 1) {
								long nextTime = Tools.str2Long(DailyBossUI.DailyBossData[j][6]);
								long todayZero = Tools.GetTime_TodaySomeTime(GameData.GetServerDateTime(), 0, 0, 0);
								int s = (int)(nextTime / 1000 % 60);
								int f = (int)((nextTime / 1000) / 60) % 60;
								int h = (int)((nextTime / 1000) / 60 / 60) % 24;
								long nextBossrefreshTime = todayZero + s * 1000 + f * 60 * 1000 + h * 60 * 60 * 1000;
								// If the new time is later than today's slot taken from field 6,
								// it moves to tomorrow's slot taken from field 5. It keeps that
								// time only if the result comes before field 6, and otherwise the
								// row is removed.
								if (Tools.str2Long(DailyBossUI.DailyBossData[j][3]) > nextBossrefreshTime) {
									long lastTime = Tools.str2Long(DailyBossUI.DailyBossData[j][5]);
									s = (int)(lastTime / 1000 % 60);
									f = (int)((lastTime / 1000) / 60) % 60;
									h = (int)((lastTime / 1000) / 60 / 60) % 24;
									long lastrefreshTime = todayZero + s * 1000 + f * 60 * 1000 + h * 60 * 60 * 1000;
									lastrefreshTime += 24 * 3600 * 1000;
									if (lastrefreshTime < nextTime) {
										DailyBossUI.DailyBossData[j][3] = lastrefreshTime + "";
									} else {
										DailyBossUI.DailyBossData = DailyBossUI.DailyBossData.removeOneFromStrArr2(j);
										remove = true;
									}
								}
							}
							break;
						}
					}
					if (DailyBossUI.self != null && GameData.stateUI == 1405) {
						if (!remove) {
							for (int k = 0; DailyBossUI.self.list_AllBoss != null && k < DailyBossUI.self.list_AllBoss.Count; k++) {
								string[] str1 = Tools.splitStr(DailyBossUI.self.list_AllBoss[k].name, "-");
								if (Tools.str2int(str1[1]) == Tools.str2int(pushResult.strData)) {
									// Rewrites the item name with the same now + refresh-minutes
									// time, so RefreshBossTime starts counting down to it.
									DailyBossUI.self.list_AllBoss[k].name=(str1[0] + "-" + str1[1] + "-" + (GameData.GetServerTime() + DailyBossUI.GetRefreshTime(Tools.str2int(str1[1])) * 60 * 1000));
									break;
								}
							}
						}
					}
					return true;
				} else if (pushResult.act == 604) {//空降BOSS过了战斗时间 空降BOSS编号
					// Act 604 hides the NPC and deletes the boss's row. It does not touch the
					// list.
					for (int j = 0; DailyBossUI.DailyBossData != null && j < DailyBossUI.DailyBossData.Length; j++) {
						if (Tools.str2int(DailyBossUI.DailyBossData[j][0]) == Tools.str2int(pushResult.strData)) {
							//先掉特效，再隐藏
							Npc.RefreshDailyBossNpc(DailyBossUI.DailyBossData[j], false);
							DailyBossUI.DailyBossData = DailyBossUI.DailyBossData.removeOneFromStrArr2(j);
							break;
						}
					}
					return true;
				} else if (pushResult.act == 605) {//1.上线次日BOSS，2.空降的BOSS的下一次出现时间
					if (Tools.isNull(pushResult.strData)) {
						return true;
					}
					JSONObject pushInfo = JSON.Load(pushResult.strData);
					// Needs at least eight fields. Indices 3, 5 and 6 are converted times, as in
					// SetBaseData.
					if (pushInfo != null && pushInfo.Count >= 8) {
						// After the row is added, the NPC for row 0 is shown.
						DailyBossUI.DailyBossData = DailyBossUI.DailyBossData.addToStrArr2(new string[] { pushInfo[0], pushInfo[1], pushInfo[2], Tools.JavaTimeToUnityTime((long)pushInfo[3]) + "", pushInfo[4], Tools.JavaTimeToUnityTime((long)pushInfo[5]) + "", Tools.JavaTimeToUnityTime((long)pushInfo[6]) + "", pushInfo[7] }, 2);
						Npc.RefreshDailyBossNpc(DailyBossUI.DailyBossData[0], true);
					}
					return true;
				}
			} catch (Exception e) {
				Print.printException(e);
			}
			return false;
		}
	}
	#endregion
}
