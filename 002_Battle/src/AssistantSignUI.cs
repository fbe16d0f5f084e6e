/*
 * Drives the monthly sign-in panel. Awake finds the date grid, sign count, milestone award and
 * today's award children by name and fixes curDay from the server date. Start then fills those
 * four areas from GameData.mainRole.AssistantInstance. Clicks on the sign-in or milestone buttons
 * are checked against signList locally and, if they pass, sent as requests whose replies reach the
 * five-argument callBack. On a successful reply callBack first updates the local sign or claim
 * lists and then reruns the Update methods, so the views redraw from that shared state;
 * currentAwardType carries the chosen milestone slot from request to reply.
 */
using UnityEngine;
using System.Collections.Generic;
using Sdk;
using System;


public class AssistantSignUI : MonoBehaviour, NetListener, NetListenerEx, TouchListener {

	GameObject dateListContainer;										//日期容器
	GameObject dateListObj;  											//日期列表，包含日期list

	GameObject signCountContainer;										//左侧签到统计容器

	GameObject labelTodayObj;											//右侧顶上 今日日期展示

	GameObject labelSignCountObj;										//右侧顶上 本月签到次数

	GameObject specialAwardContainer; 									//右侧特殊奖励容器

	GameObject[] specialAwardObjs; 										//右侧特殊奖励按钮  签到日期<=#day

	GameObject todayAwardObj;											//右侧当日奖励推荐obj



	public GameObject prefabAward;										//奖励展示图标预制

	/// <summary>
	/// Set once in Awake, so sign-in checks, today's award and SignInDay keep using this day even
	/// if the server date moves on while the panel is open.
	/// </summary>
	int curDay;															//本日 必然存在

	/// <summary>
	/// Holds the 1-based slot number last sent by SendGetSpecialAward; callBack subtracts 1 to
	/// index _specialAwardsNums, so only the most recent request is remembered.
	/// </summary>
	int currentAwardType;												//领取签到奖励类型

	/// <summary>
	/// Becomes true after the first pass of UpdateTodaySignAward so later refreshes do not create
	/// the award icons again.
	/// </summary>
	bool todayAwardIconsAdded;

	/// <summary>
	/// Becomes true only after a pass that had milestone data, so icons are added to the three
	/// slots a single time.
	/// </summary>
	bool specialAwardIconsAdded;

	void Awake () {
		// Only direct children are searched, and for each name the first match is kept because
		// later matches are skipped by the null checks.
		foreach (Transform child in gameObject.transform) {
			if(child.name.Equals("Child-Date-List")){
				if(dateListContainer == null){
					dateListContainer = child.gameObject;
				}
			}else if(child.name.Equals("Child-Sign-Count")){
				if(signCountContainer == null){
					signCountContainer = child.gameObject;
				}
			}else if(child.name.Equals("Child-SpecialAward")){
				if(specialAwardContainer == null){
					specialAwardContainer = child.gameObject;
				}
			}else if(child.name.Equals("Child-Today-Award")){
				if(todayAwardObj == null){
					todayAwardObj = child.gameObject;
				}
			}
		}
		// dateListContainer must have been found in the loop above; the week grid is looked up one
		// level below it.
		foreach (Transform child in dateListContainer.transform) {
			if(child.name.Equals("Child-Week-List") && dateListObj == null){
				dateListObj = child.gameObject;
			}
		}
		curDay = GameData.GetServerDateTime().Day;
	}

	void Start () {
		UpdateDateList();
		UpdateSignCount();
		UpdateSpecialAwards();
		UpdateTodaySignAward();
	}

	//刷新今日奖励展示界面
	void UpdateTodaySignAward(){
		if(todayAwardObj != null){
			GameObject btnObj = null; 
			// Today's award config is turned into display rows, and one prefab icon is created per
			// row.
			object[][] data = GameTools.GetAwardsNote(Assistant.GetSignAwardByDay(curDay), null);
			Log("data " + (data == null ? " = null " : " != null "));
			if(data != null){
				// Today's reward icons are laid out left to right, starting at x = 36 and 110
				// units apart. They are added only the first time this method runs.
				int width = 36;
				for (int i = 0; !todayAwardIconsAdded && i < data.Length; i++) {
					btnObj = NGUITools.AddChild(todayAwardObj,prefabAward);
					btnObj.transform.localPosition = new Vector3(width, btnObj.transform.localPosition.y, btnObj.transform.localPosition.z);
					AssistantUI.UpdateAwardCell(btnObj, data[i]);
					width += 110;
				}
				todayAwardIconsAdded = true;

				// The sign button and the signed marker are toggled on every call, so a new
				// sign-in shows here even though the icons are not rebuilt.
				if(GameData.mainRole.AssistantInstance.isSigned(curDay)){
					//已签到
					btnObj = Tools.findObjInChild(todayAwardObj, "Button-Sign-In");
					btnObj.SetActive(false);
					btnObj = Tools.findObjInChild(todayAwardObj, "Sprite-Signed");
					btnObj.SetActive(true);
				}else{
					//未签到
					btnObj = Tools.findObjInChild(todayAwardObj, "Button-Sign-In");
					btnObj.SetActive(true);
					btnObj = Tools.findObjInChild(todayAwardObj, "Sprite-Signed");
					btnObj.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Fills a six-row, seven-column grid from GetCurrentMonthDateList: the cell for week w and
	/// column i reads index (w-1)*7+i, so with the 1st on a Wednesday row 1 columns 0 to 2 hold -1
	/// and are hidden, and column 3 shows 1.
	/// </summary>
	void UpdateDateList(){
		if(dateListObj != null){
			GameObject weekObj = null; 
			GameObject dayObj = null;
			GameObject labelObj = null;
			GameObject spriteObj = null;
			DateTime dateTime = GameData.GetServerDateTime();
			List<int> dateList = GetCurrentMonthDateList(dateTime);
			for (int week = 1; week <= 6; week++) {
				weekObj = Tools.findObjInChild(dateListObj,"Child-Week-" + week);
				//根据日期数量与周数量判断是否显示
				if(week <= Tools.GetWeekCountByDays(dateTime)){
					weekObj.SetActive(true);
				}else{
					weekObj.SetActive(false);
				}

				for (int i = 0; i < 7; i++) {
					dayObj = Tools.findObjInChild(weekObj,"Child-" + i);
					labelObj = Tools.findObjInChild(dayObj,"Label");
					spriteObj = Tools.findObjInChild(dayObj,"Sprite");
					// Cells past the end of the list are left as they are, neither shown nor
					// hidden here.
					if((week - 1) * 7 + i < dateList.Count){
						if(dateList[(week - 1) * 7 + i] < 0){
							dayObj.SetActive(false);
						}else{
							dayObj.SetActive(true);
							// Today's number passes 18 as the last setLabelText argument instead
							// of 14, setting it apart from the other days.
							if(dateList[(week - 1) * 7 + i] == dateTime.Day){
								Tools.setLabelText(labelObj,"" + dateList[(week - 1) * 7 + i],18);
							}else{
								Tools.setLabelText(labelObj,"" + dateList[(week - 1) * 7 + i],14);
							}

							if(GameData.mainRole.AssistantInstance.isSigned(dateList[(week - 1) * 7 + i])){
								//已签到
								Tools.setSpriteContent(spriteObj, "menubg_slot12", false);
							}else{
								//未签到
								Tools.setSpriteContent(spriteObj, "menubg_pub06", false);
							}
						}
					}
				}
			}
		}
	}

	//更新左侧本月签到统计
	void UpdateSignCount(){
		if(signCountContainer != null){
			GameObject labelObj = Tools.findObjInChild(signCountContainer, "Label-Count");
			// The count is the number of entries in signList, or 0 when the list is null; the
			// format string below writes year, month and day with Chinese unit characters.
			Tools.setLabelText(labelObj, "" + (GameData.mainRole.AssistantInstance.signList == null ? 0 : GameData.mainRole.AssistantInstance.signList.Count), false);
			labelObj = Tools.findObjInChild(signCountContainer, "Label-Today");
			Tools.setLabelText(labelObj, GameData.GetServerDateTime().ToString("yyyy年MM月dd日"), false);
		}
	}

	//更新右侧特殊奖励状态
	void UpdateSpecialAwards(){
		if(specialAwardContainer != null){
			GameObject btnObj = null;
			GameObject childObj = null;
			UIImageButton sprBtn;
			UISprite sprSpr;
			UILabel labelSpr;
			object[][] data = null;

			Log("Assistant._specialDays  " + (Assistant._specialAwardsNums == null ? " = null " : " != null"));
			// Runs over three slots, Child-Special-0 to 2, and is skipped entirely while
			// _specialAwardsNums is null, which also leaves specialAwardIconsAdded false so icons
			// can still be added by a later call.
			for (int i = 0; Assistant._specialAwardsNums != null && i < 3; i++) {
				btnObj = specialAwardContainer.transform.FindChild("Child-Special-" + i).gameObject;

				data = GameTools.GetAwardsNote(Assistant.GetSpecialAwardByDays(Assistant._specialAwardsNums[i]), null);
				Log("特殊奖励 - > data " + (data == null ? " = null " : " != null"));

				// These children are added only on the first call that has milestone data and are
				// never removed.
				int width = -99;
				int height = 4;

				sprBtn = btnObj.transform.FindChild("Button-Special").GetComponent<UIImageButton>();
				int needDays = Assistant.GetSpecialAwardNeedDays(Assistant._specialAwardsNums[i]);
				// A need of 0 stands for the whole month and is replaced by the days in the
				// current server month, for example 31 in March.
				needDays = needDays == 0 ? DateTime.DaysInMonth(GameData.GetServerDateTime().Year,GameData.GetServerDateTime().Month) : needDays;
				//设置不同颜色
				sprSpr = sprBtn.gameObject.transform.FindChild("Background").GetComponent<UISprite>();
				labelSpr = sprBtn.gameObject.transform.FindChild("Label").GetComponent<UILabel>();
				// Reached slots get the enabled sprites and a shadowed label, others the greyed
				// set; this sets colour only, and OnMyClick repeats the check before sending.
				if(GameData.mainRole.AssistantInstance.signList.Count < needDays){
					//当前签到次数不满足
					sprBtn.hoverSprite = "menubg_btnun01";
					sprBtn.pressedSprite = "menubg_btnun02";
					sprBtn.normalSprite = "menubg_btnun01";
					sprSpr.spriteName = "menubg_btnun01";
					labelSpr.effectStyle = UILabel.Effect.None;
				}else{
					//满足
					sprBtn.hoverSprite = "menubg_btnbg01";
					sprBtn.pressedSprite = "menubg_btnbg01p";
					sprBtn.normalSprite = "menubg_btnbg01";
					sprBtn.disabledSprite = "menubg_btnbg01";
					sprSpr.spriteName = "menubg_btnbg01";
					labelSpr.effectStyle = UILabel.Effect.Shadow;
					// The components are divided by 255 to fit Unity's 0 to 1 colour range.
					labelSpr.effectColor = new Color(95, 237, 50,255) / 255;
				}

				// Null rows are skipped without moving the next icon, so icons stack at x = -99
				// from y = 4 down in steps of 26: 4, -22, -48.
				for (int j = 0; !specialAwardIconsAdded && data != null && j < data.Length; j++) {
					if(data[j] != null){
						childObj = NGUITools.AddChild(btnObj,prefabAward);
						childObj.transform.localPosition = new Vector3(width, height, 0);
						AssistantUI.UpdateAwardCell(childObj, data[j]);
						height -= 26;
					}
				}


				// The claimed state is taken from whether signAwardList holds this milestone's award.
				if(GameData.mainRole.AssistantInstance.signAwardList.Contains(Assistant._specialAwardsNums[i])){
					//已领取，隐藏领取按钮
					childObj = btnObj.transform.FindChild("Button-Special").gameObject;
					childObj.SetActive(false);
					childObj = btnObj.transform.FindChild("Sprite-Accept").gameObject;
					childObj.SetActive(true);
				}else{
					//未领取，显示领取按钮
					childObj = btnObj.transform.FindChild("Button-Special").gameObject;
					childObj.SetActive(true);
					childObj = btnObj.transform.FindChild("Sprite-Accept").gameObject;
					childObj.SetActive(false);
				}
			}
			if(Assistant._specialAwardsNums != null){
				specialAwardIconsAdded = true;
			}
		}
	}

	public bool OnMyPress(GameObject obj) {
		return false;
	}
	
	public bool OnMyClick(GameObject obj) {

		// Clicks are ignored, and reported as not handled, while the sender says a previous
		// request still awaits its result.
		if (GameData.httpSender.NetNeedWaitResult ()) {
			return false; 
		}

		Log("签到触摸 ： obj.name = " + obj.name);
		if(obj.name.Equals("Button-Special")){
			// The slot index comes from the parent's name, so Child-Special-1 gives 1 and the
			// request then carries 2.
			int i = Tools.str2int(obj.transform.parent.name.Replace("Child-Special-",string.Empty));
			// Slots 0 and 1 use their configured day need, or an exact full-month count when that
			// need is 0; slot 2 requires at least the number of days in the month.
			if(i != 2){
				if(GameData.mainRole.AssistantInstance != null && GameData.mainRole.AssistantInstance.signList != null){
					int needDays = Assistant.GetSpecialAwardNeedDays(Assistant._specialAwardsNums[i]);
					if(needDays > 0){
						//奖励天数非0
						if(GameData.mainRole.AssistantInstance.signList.Count >= needDays){
							//满足签到天数，发送领取奖励
							SendGetSpecialAward(i+1);
						}else{
							//不满足签到次数
							UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(14), 1f);
						}
					}else{
						//奖励天数为0，特殊对待
						if(GameData.mainRole.AssistantInstance.signList.Count == DateTime.DaysInMonth(GameData.GetServerDateTime().Year,GameData.GetServerDateTime().Month)){
							//满足全勤，发送领取奖励
							SendGetSpecialAward(i+1);
						}else{
							//不满足签到次数
							UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(14), 1f);
						}
					}
				}
			}else if(i==2){
				//全勤
				if(GameData.mainRole.AssistantInstance != null && GameData.mainRole.AssistantInstance.signList != null){
					if(GameData.mainRole.AssistantInstance.signList.Count >= DateTime.DaysInMonth(GameData.GetServerDateTime().Year,GameData.GetServerDateTime().Month)){
						//满足全勤，发送领取奖励
						SendGetSpecialAward(i+1);
					}else{
						//不满足签到次数
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(14), 1f);
					}
				}
			}
			// True is returned for either button even when nothing was sent, marking the click as
			// handled.
			return true;
		}else if(obj.name.Equals("Button-Sign-In")){
			//领取签到奖励 
			if(GameData.mainRole.AssistantInstance != null && GameData.mainRole.AssistantInstance.signList != null){
				//已经签到
				if(GameData.mainRole.AssistantInstance.signList.Contains(curDay)){
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(15),1f);
				}else{
					SendSign();
				}
			}
			return true;
		}

		return false;
	}


	/// <summary>
	/// 获得当前月份日历中显示的信息  当前月前有空补全  个数不够一周个数的补足
	/// </summary>
	private List<int> GetCurrentMonthDateList(DateTime dateTime){
		List<int> daysList = new List<int>();
		int year = dateTime.Year;
		int month = dateTime.Month;
		int currentCountDays = DateTime.DaysInMonth(year, month);
		//当前月份的日期总数

		DateTime dateCur = new DateTime(year,month,1);
		DayOfWeek dayCur = dateCur.DayOfWeek;

		//当前月份1号是周几 0 == for 周日
		for (int i = 1; i <= (int)dayCur; i++) {
			daysList.Add(-1);
		}

		//添加本月日期
		for (int i = 1; i <= currentCountDays; i++) {
			daysList.Add(i);
		}

		int count = daysList.Count;
		if(count % 7 != 0){
			// counttemp equals count % 7, the number of cells already used in the last row.
			int counttemp = count - (count / 7) * 7;
			for (int i = 0; i < (7 - counttemp); i++) {
				daysList.Add(-1);
			}
		}
		return daysList;
	}

	//发送签到
	private void SendSign(){
		// The request code is the act value callBack later matches; the body is the code, the
		// server time and the session id, sent as an empty string when there is none.
		short sign = 1101;
		DataOutputStream outdata = new DataOutputStream();
		outdata.writeShort(sign);
		outdata.writeLong(GameData.GetServerTime());
		outdata.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		
		string debugInfo = "["+curDay+"]";
		string outdatainfo = "发送签到:本地参数" + debugInfo;
		
		Print.printString("小助手请求：" + outdatainfo);
		GameData.httpSender.send(sign,outdata.toByteArray(),this,outdatainfo,debugInfo,true,4000);
	}

	private void SendGetSpecialAward(int awardNum){
		short sign = 1102;
		DataOutputStream outdata = new DataOutputStream();
		outdata.writeShort(sign);
		outdata.writeLong(GameData.GetServerTime());
		outdata.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		// awardNum is the 1-based milestone slot, 1 to 3.
		outdata.writeInt(awardNum);

		// Stored before sending so the reply handler can find which milestone was claimed.
		currentAwardType = awardNum;
		
		string debugInfo = "["+awardNum+"]";
		string outdatainfo = "发送领取签到:本地参数" + debugInfo;
		
		Print.printString("小助手请求：" + outdatainfo);
		GameData.httpSender.send(sign,outdata.toByteArray(),this,outdatainfo,debugInfo,true,4000);
	}

	public void callBack(int act, int result, string strData) {

	}

	/// <summary>
	/// Only result 0 is acted on; any exception raised while handling is caught and only its stack
	/// trace is logged, so the panel keeps whatever updates ran before it.
	/// </summary>
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx) {
		try {
			Print.printString("小助手签到 -> act  = "+act+" result = " + result + " strData = " + strData + " sendDebugInfo = " + sendDebugInfo + " objEx  = " + objEx);
			if (result == 0) {
				if(act == 1102){
					//领取签到奖励
						GameData.mainRole.AssistantInstance.signAwardList.Add(Assistant._specialAwardsNums[currentAwardType - 1]);
						int[][] goods = Assistant.GetSpecialAwardByDays(Assistant._specialAwardsNums[currentAwardType - 1]);
						// The milestone's configured goods are granted locally, and the server's
						// goods list is then applied from the first JSON element.
						GameTools.GetAwards(goods, act,1,"活跃度签到每月奖励奖励",GameData.mainRole);
						if(goods != null){
							for (int i = 0; i < goods.Length; i++) {
								if(goods != null){
									// Entries whose first value is 2 to 6 are only logged here;
									// nothing else is done with them.
									if(goods[i][0] == 2 || goods[i][0] == 3 
									   || goods[i][0] == 4 || goods[i][0] == 5 
									   || goods[i][0] == 6){
										Log("签到奖励 -- >增加虚拟物品" + goods[i][0]);
									}
								}
							}
						}
						// strData is parsed only when not empty, the JSON must have at least two
						// elements, and the second element is only logged.
						if(!Sdk.Tools.isNull(strData)){
							//解析并更新item
							TinyJSON.JSONObject jsonObject = TinyJSON.JSON.Load(strData);
							if(jsonObject != null && jsonObject.Count >= 2){
								//更新物品和角色
								if(jsonObject[0] != null && jsonObject[0].Count > 0){
									Goods.UpdateGoodsByJson(act, 1, jsonObject[0], GameData.mainRole);
								}
								if(jsonObject[1] != null && jsonObject[1].Count > 0){
									//签到领取不会返回角色或队伍
									Print.printString("领奖第二个元素为空");
								}
							}
						}

						UpdateSpecialAwards();
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(16), 1f);

					//刷新小助手的图标显示
					AssistantUI.ChangeBuddleByFlag(0);
					FunctionModule.RefreshHaveOp(1001);
				
				}else if(act == 1101){
					//签到
					if(GameData.mainRole.AssistantInstance != null){
						// The day is added to the local sign state before the refreshes below, so
						// the grid, today's buttons and the count show it as signed.
						GameData.mainRole.AssistantInstance.SignInDay(curDay);
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(17), 1f);

						UpdateDateList();
						UpdateTodaySignAward();
						//刷新本月累计签到次数
						UpdateSignCount();
						int needDays = 0;
						//刷新特殊奖励状态

						//特殊按钮变色
						UIImageButton sprBtn; UILabel labelSpr; UISprite sprSpr; GameObject btnObj;
						// This repeats only the colour part of UpdateSpecialAwards.
						for (int i = 0; Assistant._specialAwardsNums != null && i < 3; i++) {
							btnObj = specialAwardContainer.transform.FindChild("Child-Special-" + i).gameObject;
							sprBtn = btnObj.transform.FindChild("Button-Special").GetComponent<UIImageButton>();
							needDays = Assistant.GetSpecialAwardNeedDays(Assistant._specialAwardsNums[i]);
							needDays = needDays == 0 ? DateTime.DaysInMonth(GameData.GetServerDateTime().Year,GameData.GetServerDateTime().Month) : needDays;
							//设置不同颜色
							sprSpr = sprBtn.gameObject.transform.FindChild("Background").GetComponent<UISprite>();
							labelSpr = sprBtn.gameObject.transform.FindChild("Label").GetComponent<UILabel>();
							if(GameData.mainRole.AssistantInstance.signList.Count < needDays){
								//当前签到次数不满足
								sprBtn.hoverSprite = "menubg_btnun01";
								sprBtn.pressedSprite = "menubg_btnun02";
								sprBtn.normalSprite = "menubg_btnun01";
								sprSpr.spriteName = "menubg_btnun01";
								labelSpr.effectStyle = UILabel.Effect.None;
							}else{
								//满足
								sprBtn.hoverSprite = "menubg_btnbg01";
								sprBtn.pressedSprite = "menubg_btnbg01p";
								sprBtn.normalSprite = "menubg_btnbg01";
								sprBtn.disabledSprite = "menubg_btnbg01";
								sprSpr.spriteName = "menubg_btnbg01";
								labelSpr.effectStyle = UILabel.Effect.Shadow;
								labelSpr.effectColor = new Color(95, 237, 50,255) / 255;
							}
						}

						// Today's configured award is granted locally, then the server's goods
						// list from the first JSON element is applied below.
						GameTools.GetAwards(Assistant.GetSignAwardByDay(curDay), act,1,"活跃度每日签到奖励",GameData.mainRole);

						//计数器自增
						Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, 8, 1);

						//解析并更新item
						TinyJSON.JSONObject jsonObject = TinyJSON.JSON.Load(strData);
						if(jsonObject != null && jsonObject.Count >= 2){
							//更新物品和角色
							if(jsonObject[0] != null && jsonObject[0].Count > 0){
								Goods.UpdateGoodsByJson(act, 1, jsonObject[0], GameData.mainRole);
							}
							//签到无法产生角色改变
							if(jsonObject[1] != null && jsonObject[1].Count > 0){
								Print.printString("领奖第二个元素为空");

							}
						}

					}

					// The assistant's own view is told that today is signed, and its icon state is
					// refreshed like in the award branch.
					AssistantUI.SignToday(true);

					//刷新小助手的图标显示
					AssistantUI.ChangeBuddleByFlag(0);
					FunctionModule.RefreshHaveOp(1001);

				}


			}
		}catch(Exception ex){
			Print.printString("培养联网" + ex.StackTrace);
		}finally{

		}

	}

	/// <summary>
	/// Prefixes every message from this panel so its log lines can be told apart.
	/// </summary>
	private void Log(string logStr){
		Sdk.Print.printString("签到 --> " + logStr);
	}
	
}
