/*
 * Holds one role's daily assistant state: sign-in days, activeness tasks with their reward tiers,
 * and experience tasks, together with the static configuration tables they are built from.
 * ReadLocalData must run first, because it parses the assistant text data into parallel static
 * arrays keyed by row position. The constructor and the nested ActiveTask, AssistantExperience and
 * AssistantTips classes then find their row by number in those arrays. Next the constructor builds
 * fresh per-role lists, derives experience progress from the role, and replays saved server data
 * onto them in a fixed order. Gameplay code reports progress through AddAssistantTaskProgress,
 * Reset clears the daily task and tier flags, and GetAssistantBuddlesAmount counts claimable
 * rewards for the red-dot display.
 */
using UnityEngine;
using System.Collections.Generic;
using TinyJSON;
using System;

public class Assistant
{
	/// <summary>
	/// One experience task. Its config row is copied in by number at construction, and curProgress
	/// accumulates through AddCurProgress. The task counts as achieved once curProgress reaches
	/// conditionContent.
	/// </summary>
	public class AssistantExperience
	{
		int expNum;
		string expName;
		int conditionType;
		int conditionContent;
		int[][] expAwards;
		/// <summary>
		/// Starts at 0 and is changed only through AddCurProgress.
		/// </summary>
		int curProgress;
		bool isGotAward;
		int preExperienceNum;
		Role role;

		public AssistantExperience(Role role,int num){
			this.role = role;
			expNum = num;
			InitExperience ();
		}

		public int ExperienceNum{
			get{ return expNum;}
		}

		public string ExperienceName{
			get{ return expName;}
		}

		public int ConditionType{
			get{ return conditionType;}
		}
		public int ConditionContent{
			get{ return conditionContent;}
		}

		public int[][] ExperienceAwards{
			get{ return expAwards;}
		}

		/// <summary>
		/// Progress is added without a cap, so it can exceed conditionContent; isHaveAchieved only
		/// compares with &gt;=.
		/// </summary>
		public void AddCurProgress(int progress){
			curProgress += progress;
		}

		public int PreExperienceNum{
			get{ return preExperienceNum;}
		}

		/// <summary>
		/// Finds expNum's row position in the static experience arrays and copies that row. If
		/// experienceNums is null or the number is absent, every field keeps its default, so
		/// conditionContent stays 0 and isHaveAchieved returns true from the start.
		/// </summary>
		void InitExperience(){
			if (experienceNums != null) {
				int indexTemp = Sdk.Tools.getIndexByInt (experienceNums, expNum);
				if (indexTemp > -1) {
					expName = experienceNames [indexTemp];
					conditionType = experienceConditionTypeDatas [indexTemp];
					conditionContent = experienceConditonContentDatas [indexTemp];
					expAwards = experienceAwards [indexTemp];
					preExperienceNum = preExperienceNums [indexTemp];
				}
			}
		}

		public bool isHaveGotAward(){
			return isGotAward;
		}

		/// <summary>
		/// 在读档时获得任务奖励调用的方法
		/// </summary>
		/// <param name="isGot">If set to <c>true</c> is got.</param>
		public void SetGotAwards(bool isGot){
			// Sets the flag directly with no achievement check, unlike GetAwards, so a restored
			// claim stays claimed even before progress is recomputed.
			this.isGotAward = isGot;
		}

		/// <summary>
		/// 领取奖励 用于显示奖品弹框的界面和道具获得
		/// </summary>
		/// <returns>The awards.</returns>
		public int GetAwards(){
			// The checks run in this order, so a task that is both unachieved and already claimed
			// reports -1, not -2. Example: with conditionContent 10 and curProgress 7 the result
			// is -1; with curProgress 10 it is 0 the first time and -2 afterwards.
			if (!isHaveAchieved()) {
				return -1;
			}
			if (isHaveGotAward ()) {
				return -2;
			}
			isGotAward = true;
			return 0;
		}


		public bool isHaveAchieved(){
			// Uses >=, so a target of 0 is met immediately.
			return (curProgress >= conditionContent);
		}
	}

	/// <summary>
	/// Selects which subsystem AddAssistantTaskProgress routes to; only Active and Experience have
	/// a branch there.
	/// </summary>
	public enum TypeModule_Assistant{
		TypeModule_SignIn,//日常签到
		TypeModule_Active,//活跃度
		TypeModule_Experience,//历练任务
	}
		
	/// <summary>
	/// Values are compared against the integer condition type from the experience config, so
	/// declaration order fixes the numbers: All is 0, Upgrade 1, AchieveTask 2, UseCard 3,
	/// BeatCopyMap 4, FriendsAmount 5, NPCImpression_Level 6. Inserting or reordering members would
	/// shift them.
	/// </summary>
	public enum Type_Experience{
		Type_Experience_All,//全部

		Type_Experience_Upgrade,//玩家升级
		Type_Experience_AchieveTask,//完成指定编号任务
		Type_Experience_UseCard,//使用卡牌
		Type_Experience_BeatCopyMap,//通关副本地图
		Type_Experience_FriendsAmount,//拥有N个好友
		Type_Experience_NPCImpression_Level,//NPC好感等级达到N
	}

	/// <summary>
	/// These explicit values are matched against the first element of each active task's condition
	/// array, as returned by ActiveTask.GetConditionType, not against the task number.
	/// </summary>
	public enum Type_ActiveTask{
		PassedMonsterScene = 1,//成功通关一次野怪副本
		AchieveRunCycleTask = 2,//每完成一个跑环任务
		PlantedInHomeland = 3,//成功在家园中种植X个物品
		IntensifyEquip = 4,//使用强化、炼金等系统让自己的装备更强
		CultivatePet = 5,//成功培养一次宠物
		DailyCompeteTimes = 6,//每日健身
		BePresentedByNPC = 7,//每日成功被NPC赠送X次礼物
		SignIn = 8,//每日签到
		SendFlower = 9,//每日送花
		FatigueProgress = 10,//每日刷新疲劳度
		PhysicalPowerSpend = 11,//每天总计消耗体力数值
		AltarBattle = 12,//每天玩法：祭坛战斗
		PetHomeHelpFriend = 13,//派遣宠物去好友宠物家帮忙
		PetHomeWork = 14,//派遣宠物到宠物家工作
		PetHomeTrain = 15,//派遣宠物到宠物家训练
		PetHomeExplore = 16,//派遣宠物到宠物家探险
		FamilyWeal = 17,//捐赠一次公会Weal建设值
		LotteryTimes = 18,//参与抽奖游戏
		ObtainCards = 19,//卡包夜宵获得卡牌
		BlessPetSkillTimes=20,//发送给好友的任务累积
	}

	//已签到的日子
	public List<int> signList;
	//已领取的特殊签到奖励的天数
	public List<int> signAwardList;
	//已领取的活跃度奖励的编号列表
	public List<ActiveAward> activeAwardList;
	//已经完成的的活动列表
	public List<ActiveTask> activeTaskList;
	//当前的活跃度数积分
	public int currentActiveness;

	/// <summary>
	/// Built at the end of ReadLocalData with one entry per tips row, and shared by every Assistant
	/// instance.
	/// </summary>
	public static List<AssistantTips> tipsList;

	/// <summary>
	/// Holds one entry per experienceNums row, in config order. GetExpListByType hands out this
	/// list itself when asked for all types.
	/// </summary>
	public List<AssistantExperience> experienceList;
	//===============================================================================
	Role owner;
	//配置数据
	//日常签到数据
	static int[] _signDays;
	/// <summary>
	/// Indexed by row position, parallel to _signDays: _signDailyAwards[i] is the award table for
	/// the day _signDays[i].
	/// </summary>
	static int[][][] _signDailyAwards;

	//特殊签到数据
	public static int[] _specialAwardsNums;
	/// <summary>
	/// _specialAwardsNums, _specialDays and _specialAwards share row order. A needed-day value of 0
	/// is treated by GetAssistantBuddlesAmount as requiring every day of the current month.
	/// </summary>
	static int[] _specialDays;
	static int[][][] _specialAwards;

	//历练数据
	//1.编号
	public static int[] experienceNums;
	//2.名称
	public static string[] experienceNames;
	//3.对应编号的任务完成有成就
	public static int[] experienceConditionTypeDatas;
	//4.对应编号的任务完成的条件
	public static int[] experienceConditonContentDatas;
	//5.任务完成的奖励
	public static int[][][] experienceAwards;
	//6.前提活动编号
	public static int[] preExperienceNums;

	//活跃度任务配置
	//1.任务编号
	public static int[] activeTaskNums;
	//2.活跃度任务名称
	static string[] activeTaskNames;
	//3.活动对应功能模块编号
	static int[] macthFunctionNums;
	//4.可以获得的承认值
	static int[] activeValuesAchieved;
	//5.活跃度任务相关数据
	static int[][] ativeConditions;
	//活跃度奖励配置
	//1、编号
	public static int[] activeAwardNums;
	//2、编号对应的需要积分
	public static int[] activeAwardNeeds;
	/// <summary>
	/// Parallel to activeAwardNums and activeAwardNeeds. InitActiveAwardList reads index i of all
	/// three together, so this table and activeAwardNeeds must be at least as long as
	/// activeAwardNums.
	/// </summary>
	static int[][][] activeAwards;//0-非职业+男性  1-战士  2-牧师  3-法师  4-弓箭手
	//小助手提示配置
	//1.提示编号
	public static int[] tipsNums;
	//2.提示名称
	public static string[] tipsNames;
	//3.提示显示的必备条件
	public static int[][] tipsConditions;
	//4.提示的具体内容
	public static string[] tipsContents;


	//---------------------------

	//趣味系统收藏的场景编号列表
	public static int[] favorSceneNums;
	//和收藏对应的场景主任务编号列表
	public static int[] favorSceneMainTaskNums;
	//===============================================================================
	public Assistant (Role role, JSONObject jsonData)
	{
		// owner must be set before the Init calls below, because they pass it to every ActiveTask
		// and AssistantExperience they create.
		owner = role;
		signAwardList = new List<int> ();
		signList = new List<int> ();
		// Order matters here. The per-role lists are created from the static tables before saved
		// data is applied, because the replay steps below look entries up in these lists.
		InitActiveTaskList ();
		InitActiveAwardList ();
		InitExperienceList ();

		// Experience progress is recomputed from the role's current level, finished tasks, passed
		// maps and card uses rather than restored from save data.
		HandleExperienceTaskProgress (role);

		if (activeAwardList != null && Sdk.Print.isPrint) {
			Sdk.Print.printString ("初始化 activeAwardList长度 = "+activeAwardList.Count);
		}

		// Saved data is a JSON array read by position: 0 signed days, 1 claimed special sign award
		// numbers, 2 current activeness, 3 [conditionType, progress] pairs, 4 claimed activeness
		// tier numbers, 5 claimed experience numbers. Extra positions are ignored, and missing
		// ones leave the defaults.
		if (jsonData != null && jsonData.Count > 0) {
			for (int i = 0; i < jsonData.Count; i++) {
				if (i == 0) {
					// InitSignList replaces the list created above instead of adding to it.
					InitSignList (jsonData [i]);
				} else if (i == 1) {
					for (int n = 0; jsonData [i] != null && n < jsonData [i].Count; n++) {
						signAwardList.Add ((int)jsonData [i] [n]);
					}
				} else if (i == 2) {
					currentActiveness = (int)jsonData [i];
				} else if (i == 3) {
					for (int n = 0; jsonData [i] != null && n < jsonData [i].Count; n++) {
						// Each pair is matched by condition type, not task number, and goes
						// through AddProgress, so a saved progress at or over the target marks the
						// task achieved. Example: pair [8, 1] on a task whose condition is [8, 1]
						// ends with progress 1 and isAchieved true.
						if (!AddActiveTaskProgress ((int)jsonData [i] [n] [0], (int)jsonData [i] [n] [1]) && Sdk.Print.isPrint) {
							Sdk.Print.printError ("初始化 活跃度任务进度 -- > 完成任务 "+(int)jsonData [i] [n] [0]+" 进度失败");
						}
					}
				} else if (i == 4) {
					int awardNumTemp;
					for (int m = 0; jsonData [i] != null && m < jsonData [i].Count; m++) {
						awardNumTemp = (int)jsonData [i] [m];
						// Marks the matching tier as claimed; a number with no tier only logs.
						if (!GetActiveAward (awardNumTemp) && Sdk.Print.isPrint) {
							Sdk.Print.printString ("初始化 活跃度奖励 -- > 领取 "+awardNumTemp+" 奖励失败");
						}
					}
				} else if(i == 5){
					int tempValue = 0;
					for (int k = 0; jsonData[i] != null && k < jsonData[i].Count; k++) {
						tempValue = ((int)jsonData [i] [k]);
						// Marks the experience as claimed whether or not its recomputed progress
						// has reached the target.
						GetExperienceAwards (tempValue);
					}
				}
			}
		}
	}

	//重置每日数据
	public void Reset(){
		// Clears progress and achievement on every active task and the claimed flag on every award
		// tier. Sign-in lists, currentActiveness and experience tasks are left as they are.
		for (int i = 0; activeTaskList != null && i < activeTaskList.Count; i++) {
			if (activeTaskList [i] != null) {
				activeTaskList [i].Reset ();
			}
		}
		for (int i = 0; activeAwardList != null && i < activeAwardList.Count; i++) {
			if (activeAwardList [i] != null) {
				activeAwardList [i].Reset ();
			}
		}
	}

	public Role Owner{
		get{ return owner;}
	}

	/// <summary>
	/// 获取小助手奖励领取红点数目
	/// </summary>
	/// <returns>The assistant buddles amount.</returns>
	/// <param name="flag">0 全部 1 签到奖励 2 活跃度奖励 3 历练奖励.</param>
	public int GetAssistantBuddlesAmount(int flag = 0) {
		// With flag 0 all three sections add to one total; with 1, 2 or 3 only that section runs,
		// so the result counts claimable rewards there alone.
		int buddlesAmount = 0;
		FunctionModule functionModuleTemp;
		//每日签到奖励领取检测
		if (flag == 0 || flag == 1) {
			functionModuleTemp = FunctionModule.GetFunctionModuleByNum(1001);
			// A section runs when its module is open, and also when GetFunctionModuleByNum returns
			// null for it.
			if (functionModuleTemp == null || functionModuleTemp.IsOpen) {
				// Adds one when today's server day of month is not in signList yet.
				if (!signList.Contains (GameData.GetServerDateTime ().Day)) {
					buddlesAmount++;
				}
				int days = 0;
				for (int i = 0; i < _specialAwardsNums.Length; i++) {
					// Every number here comes from _specialAwardsNums itself, so the lookup finds
					// a row. Example: a needed-day value of 7 with 8 signed days and the award
					// unclaimed adds one.
					days = GetSpecialAwardNeedDays (_specialAwardsNums [i]);
					if (days != 0) {
						if (signList.Count >= days && !signAwardList.Contains (_specialAwardsNums [i])) {
							buddlesAmount++;
						}
					} else {
						// A needed-day value of 0 means a full month. Example: in a 31-day server
						// month, signList must hold 31 entries before this award counts.
						if (signList.Count == DateTime.DaysInMonth (GameData.GetServerDateTime ().Year, GameData.GetServerDateTime ().Month) && !signAwardList.Contains (_specialAwardsNums [i])) {
							buddlesAmount++;
						}
					}
				}
			}
		}
		//活跃度奖励领取检测
		if (flag == 0 || flag == 2) {
			functionModuleTemp = FunctionModule.GetFunctionModuleByNum (1004);
			if (functionModuleTemp == null || functionModuleTemp.IsOpen) {
				if (flag == 2) {
					buddlesAmount = 0;
				}
				// Activeness is recomputed as the sum of activeValue over achieved tasks rather
				// than read from currentActiveness. Example: achieved tasks worth 10 and 20 give
				// 30, so an unclaimed tier needing 25 counts while one needing 40 does not.
				int progress = 0;
				ActiveTask tempTask = null;
				for (int i = 0; i < activeTaskList.Count; i++) {
					tempTask = activeTaskList [i];
					if (tempTask.GetIsAchieved ()) {
						progress += tempTask.activeValue;
					}
				}

				ActiveAward tempAward = null;
				for (int i = 0; activeAwardList.Count > i; i++) {
					tempAward = activeAwardList [i];
					if (progress >= tempAward.awardNeed && !tempAward.GetIsGot ()) {
						buddlesAmount++;
					}
				}
			}
		}
		//历练奖领取检测
		if (flag == 0 || flag == 3) {
			functionModuleTemp = FunctionModule.GetFunctionModuleByNum (1003);
			if (functionModuleTemp == null || functionModuleTemp.IsOpen) {
				if (flag == 3) {
					buddlesAmount = 0;
				}
				AssistantExperience experience = null;
				for (int i = 0; i < experienceList.Count; i++) {
					experience = experienceList [i];
					// Counts experiences that are achieved but not yet claimed.
					if (experience.isHaveAchieved () && !experience.isHaveGotAward ()) {
						buddlesAmount++;
					}
				}
			}
		}
		return buddlesAmount;
	}


	/// <summary>
	/// 从服务器数据中初始化签到列表
	/// </summary>
	/// <param name="data">Data.</param>
	public void InitSignList(JSONObject data){
		// Replaces the list rather than merging into it; null data yields an empty list.
		signList = new List<int> ();
		for (int i = 0; data != null && i < data.Count; i++) {
			signList.Add ((int)data[i]);
		}
	}

	/// <summary>
	/// 初始化活跃度任务列表
	/// </summary>
	public void InitActiveTaskList(){
		// Creates one ActiveTask per configured task number, in config order. The list stays empty
		// if the config has not been loaded.
		activeTaskList = new List<ActiveTask> ();
		if (activeTaskNums != null) {
			ActiveTask temp;
			for (int i = 0; i < activeTaskNums.Length; i++) {
				temp = new ActiveTask (owner, activeTaskNums [i]);
				activeTaskList.Add (temp);
			}
		}
	}

	/// <summary>
	/// With a specific type, only experiences of that condition type are checked. Already achieved
	/// ones are skipped so their progress is not added again.
	/// </summary>
	public void HandleExperienceTaskProgress (Role role,Type_Experience type = Type_Experience.Type_Experience_All) {
		AssistantExperience temp;
		for (int i = 0; i < experienceList.Count; i++) {
			temp = experienceList[i];
			if (type != Type_Experience.Type_Experience_All && type != (Type_Experience)temp.ConditionType) {
				continue;
			}
			if (temp.isHaveAchieved ()) {
				continue;
			}
			// When a condition is met, progress rises by exactly conditionContent, which lifts a
			// task starting at 0 straight to its target. Example: an Upgrade experience with
			// content 10 and role.Lv 12 gets curProgress 10 and is achieved, while at Lv 9 it is
			// left unchanged. FriendsAmount and NPCImpression_Level have no branch here and do not
			// advance.
			if ((Type_Experience)temp.ConditionType == Type_Experience.Type_Experience_AchieveTask) {
				// For AchieveTask, conditionContent is a task number that must appear in the
				// role's EndTaskNums.
				for (int j = 0; role.EndTaskNums != null && j < role.EndTaskNums.Length; j++) {
					if (role.EndTaskNums [j] == temp.ConditionContent) {
						temp.AddCurProgress (temp.ConditionContent);
						break;
					}
				}
			} else if ((Type_Experience)temp.ConditionType == Type_Experience.Type_Experience_BeatCopyMap) {
				if (temp.ConditionContent <= role.TotalOfPassedCopuMap) {
					temp.AddCurProgress (temp.ConditionContent);
				}
			} else if ((Type_Experience)temp.ConditionType == Type_Experience.Type_Experience_UseCard) {
				// For UseCard, the target is compared with the number of entries in
				// role.PetAppreciateUses.
				if (role.PetAppreciateUses.Count >= temp.ConditionContent) {
					temp.AddCurProgress (temp.ConditionContent);
				}
			} else if ((Type_Experience)temp.ConditionType == Type_Experience.Type_Experience_Upgrade) {
				if (role.Lv >= temp.ConditionContent) {
					temp.AddCurProgress (temp.ConditionContent);
				}
			}
		}
	}
	/// <summary>
	///初始化历练列表
	/// </summary>
	public void InitExperienceList(){
		// Rebuilds the list from the static experience numbers, which drops the progress and
		// claims held by the previous list.
		experienceList = new List<AssistantExperience> ();

		AssistantExperience temp;
		for (int i = 0; experienceNums != null && i < experienceNums.Length; i++) {
			temp =  new AssistantExperience (owner, experienceNums [i]);
			experienceList.Add (temp);
		}
	}


	//以下为小助手中须要直接调用的方法

	/// <summary>
	/// 根据类别获取历练任务
	/// </summary>
	/// <returns>The exp list by type.</returns>
	public static List<AssistantExperience> GetExpListByType(Type_Experience type,Role role,object objEx){
		// Returns null when there is no role or the role has no Assistant.
		if (role == null) {
			return null;
		}
		if (role.AssistantInstance == null) {
			return null;
		}
		if (type == Type_Experience.Type_Experience_All) {
			// Returns the live list, not a copy, so a caller that modifies it changes the role's
			// own experience list.
			return role.AssistantInstance.experienceList;
		}
		List<AssistantExperience> expListTemp = new List<AssistantExperience>();

		AssistantExperience temp = null;
		for (int i = 0; i < role.AssistantInstance.experienceList.Count; i++) {
			temp = role.AssistantInstance.experienceList[i];
			// For other types, builds a new list of the experiences whose config condition type
			// equals the enum value.
			if (temp != null && temp.ConditionType == (int)type) {
				expListTemp.Add (temp);
			}
		}
		return expListTemp;
	}

	/// <summary>
	/// 初始化活跃度任务的奖励列表
	/// </summary>
	public void InitActiveAwardList(){
		// Each tier takes its number, needed activeness and award table from the same row index;
		// InitAward also clears isGot.
		activeAwardList = new List<ActiveAward> ();
		ActiveAward aTemp;
		for (int i = 0; i < activeAwardNums.Length; i++) {
			aTemp = new ActiveAward ();
			aTemp.InitAward (activeAwardNums[i],activeAwardNeeds[i],activeAwards[i]);
			activeAwardList.Add (aTemp);
		}
	}
	/// <summary>
	/// 领取某一档的活跃度奖励
	/// 修改 由之前的组队转变为服务器控制的值+客户端进行领取行为
	/// </summary>
	/// <param name="awardNum">Award number.</param>
	public bool GetActiveAward(int awardNum){
		// Only the first tier whose number matches is marked claimed, and the result is true. The
		// result is false and nothing changes when no tier matches or the list is null.
		bool result = false;
		if (activeAwardList != null) {
			foreach (ActiveAward temp in activeAwardList) {
				if (temp != null && temp.awardNum == awardNum) {
					result = !result;
					temp.SetIsGot (result);
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// 领取某一个历练编号的对应奖励 前提是已经完成
	/// 修改 由之前的组队转变为服务器控制的值+客户端进行领取行为
	/// </summary>
	/// <param name="expNum">Experience number.</param>
	public bool GetExperienceAwards(int expNum){
		bool result = false;
		if (experienceList != null) {
			AssistantExperience temp = null;
			for (int i = 0; i < experienceList.Count; i++) {
				temp = experienceList[i];
				// Only the first unclaimed experience with this number is marked claimed; an
				// already claimed one is passed over.
				if (temp != null && !temp.isHaveGotAward() && temp.ExperienceNum == expNum) {
					temp.SetGotAwards (true);
					break;
				}
			}
		}
		return result;
	}


	/// <summary>
	/// 根据活跃度奖励编号获取奖励是否已经领取
	/// </summary>
	/// <returns><c>true</c>, if got active award was ised, <c>false</c> otherwise.</returns>
	/// <param name="awardNum">Award number.</param>
	public bool IsGotActiveAward(int awardNum){
		bool result = false;
		// Scans every tier without stopping, so with duplicate numbers the last match decides; an
		// unknown number gives false.
		foreach (ActiveAward temp in activeAwardList) {
			if (temp != null && temp.awardNum == awardNum) {
				result = temp.GetIsGot ();
			}
		}
		return result;
	}

	/// <summary>
	/// 增加活跃度任务进度
	/// </summary>
	/// <param name="taskType">Task type.</param>
	/// <param name="progress">Progress.</param>
	public bool AddActiveTaskProgress(int taskType,int progress){
		// Matches on the task's condition type (taskCondition[0]) and updates only the first
		// matching task. The result is true whenever a task was found, even if it was already
		// achieved and AddProgress changed nothing.
		bool result = false;
		if (activeTaskList != null) {
			ActiveTask tempTask = null;
			for (int i = 0; i < activeTaskList.Count; i++) {
				tempTask = activeTaskList[i];
				if (tempTask != null && tempTask.GetConditionType () == taskType) {
					result = !result;
					tempTask.AddProgress (progress);
					break;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// 增加活跃度任务进度
	/// </summary>
	/// <param name="taskType">Task type.</param>
	/// <param name="progress">Progress.</param>
	public bool AddActiveTaskProgress(Type_ActiveTask type,int progress){
		// Works like the integer overload, but takes the condition type as a Type_ActiveTask
		// value.
		bool result = false;
		if (activeTaskList != null) {
			for (int i = 0; i < activeTaskList.Count; i++) {
				if (activeTaskList [i] != null && activeTaskList [i].GetConditionType () == (int)type) {
					activeTaskList [i].AddProgress (progress);
					result = true;
					break;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// 判断是否已经签到
	/// </summary>
	/// <param name="day">Day.</param>
	public void SignInDay(int day){
		// Keeps signList free of duplicates, so its Count equals the number of distinct signed
		// days that the special-award checks rely on.
		if (signList != null && !signList.Contains (day)) {
			signList.Add (day);
		}
	}

	/// <summary>
	/// 是否已签到
	/// </summary>
	/// <returns><c>true</c>, if signed was ised, <c>false</c> otherwise.</returns>
	/// <param name="day">Day.</param>
	public bool isSigned(int day){
		bool result = false;
		if (signList != null && signList.Contains (day)) {
			result = true;
		}
		return result;
	}

	/// <summary>
	/// 获取某一档的特殊奖励
	/// </summary>
	/// <returns>The special award by days.</returns>
	/// <param name="num">Number.</param>
	public static int[][] GetSpecialAwardByDays(int num){
		// Looks up by special award number, not by day count, and returns that row's award table
		// or null.
		int[][] result = null;
		int index = Sdk.Tools.getIndexByInt (_specialAwardsNums, num);
		if (index > -1) {
			result = _specialAwards [index];
		}
		return result;
	}

	/// <summary>
	/// 获取特殊奖励需要的天数
	/// </summary>
	/// <returns>The special award need days.</returns>
	/// <param name="num">Number.</param>
	public static int GetSpecialAwardNeedDays(int num){
		// Returns -1 for an unknown number. A configured 0 is a separate case, which
		// GetAssistantBuddlesAmount reads as the full month.
		int result = -1;
		int index = Sdk.Tools.getIndexByInt (_specialAwardsNums, num);;
		if (index > -1) {
			result = _specialDays [index];
		}
		return result;
	}

	/// <summary>
	/// 根据签到天数获取对应的奖励 不包括特殊奖励
	/// </summary>
	/// <returns>The sign award by day.</returns>
	/// <param name="day">Day.</param>
	public static int[][] GetSignAwardByDay(int day){
		int[][] result = null;
		// Finds the row whose configured day equals day; a day without a row gives null.
		int index = Sdk.Tools.getIndexByInt (_signDays, day);
		if (Sdk.Print.isPrint) {
			Sdk.Print.printString("签到天数 对应奖励 -index = "+index+" day = "+day+(_signDays == null?" _signDays = null":"_signDays = _signDays"));
		}
		if (index > -1) {
			result = _signDailyAwards [index];
		}
		return result;
	}

	/// <summary>
	/// 替换字符串中某一个子串的方法
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="content">Content.</param>
	/// <param name="replaceChar">Replace char.</param>
	/// <param name="toRelaceChar">To releace char.</param>
	public static string ReplaceString(string content,string replaceChar,string toRelaceChar ){
		// Null or empty content is returned unchanged.
		if (content != null && !content.Equals (string.Empty)) {
			content = content.Replace (replaceChar, toRelaceChar);
		}
		return content;
	}

	/// <summary>
	/// 清除加载数据中的数据
	/// </summary>
	public static void ClearLocalData(){
		// ReadLocalData calls this first so that each addToIntArr or addToStrArr chain starts from
		// null rather than from the arrays of the previous load. tipsList is not cleared here.
		_signDays = null;
		_signDailyAwards = null;
		_specialAwardsNums = null;
		_specialDays = null;
		_specialAwards = null;
		experienceNums = null;
		experienceNames = null;
		experienceConditionTypeDatas = null;
		experienceConditonContentDatas = null;
		experienceAwards = null;
		preExperienceNums = null;
		activeTaskNums = null;
		activeTaskNames = null;
		macthFunctionNums = null;
		activeValuesAchieved = null;
		ativeConditions = null;
		activeAwardNums = null;
		activeAwardNeeds = null;
		activeAwards = null;
		tipsNums = null;
		tipsNames = null;
		tipsConditions = null;
		tipsContents = null;
		favorSceneNums = null;
		favorSceneMainTaskNums = null;
	}

	/// <summary>
	/// 加载小助手数据
	/// </summary>
	public static void ReadLocalData() {
		if (Sdk.Print.isPrint) {
			Sdk.Print.printString ("加载小助手数据------>");
		}
		ClearLocalData ();
		// Each section lies between its header and an end marker and comes back as rows of string
		// columns. The null checks below leave a section's tables null when its result is null.
		string localData = Sdk.Tools.readTextFile ("/Data/assistant.txt");
		string[][] tempData = Sdk.Tools.getStrLineArrEx2 (localData, "dailySignAward:", "end", null);
		string[][] tempData2 = Sdk.Tools.getStrLineArrEx2 (localData, "specialSignAward:", "end", null);
		string[][] tempData3 = Sdk.Tools.getStrLineArrEx2 (localData, "experience:", "end", null);
		string[][] tempData4 = Sdk.Tools.getStrLineArrEx2 (localData, "activeness:", "end", null);
		string[][] tempData5 = Sdk.Tools.getStrLineArrEx2 (localData, "activeAwards:", "end", null);
		string[][] tempData6 = Sdk.Tools.getStrLineArrEx2 (localData, "tips:", "end", null);
		string[][] tempData7 = Sdk.Tools.getStrLineArrEx2 (localData, "favor:", "end", null);
		if (Sdk.Print.isPrint) {
			Sdk.Print.printString ("加载小助手数据------>localData = " + localData);
		}

		if (tempData != null) {
			_signDailyAwards = new int[tempData.Length][][];
			for (int i = 0; i < tempData.Length; i++) {
				// Daily sign rows: column 0 is the day and column 1 the award table parsed by
				// splitStrToIntArr2.
				_signDays = Sdk.Tools.addToIntArr (_signDays, Sdk.Tools.str2int (tempData [i] [0]));
				_signDailyAwards [i] = Sdk.Tools.splitStrToIntArr2 (tempData [i] [1]);
			}
		}
		if (tempData2 != null) {
			_specialAwards = new int[tempData2.Length][][];
			for (int i = 0; i < tempData2.Length; i++) {
				// Special rows: column 0 is the award number, 1 the needed days and 2 the award
				// table. The table is stored at index i so it lines up with the values taken from
				// the same row.
				_specialAwardsNums = Sdk.Tools.addToIntArr (_specialAwardsNums, Sdk.Tools.str2int (tempData2 [i] [0]));
				_specialDays = Sdk.Tools.addToIntArr (_specialDays, Sdk.Tools.str2int (tempData2 [i] [1]));
				_specialAwards [i] = Sdk.Tools.splitStrToIntArr2 (tempData2 [i] [2]);
			}
		}
		if (tempData3 != null) {
			experienceAwards = new int[tempData3.Length][][];
			for (int i = 0; i < tempData3.Length; i++) {
				// Experience rows have six columns: number, name, condition type, condition
				// content, award table and prerequisite experience number.
				experienceNums = Sdk.Tools.addToIntArr (experienceNums, Sdk.Tools.str2int (tempData3 [i] [0]));
				experienceNames = Sdk.Tools.addToStrArr (experienceNames, tempData3 [i] [1]);
				experienceConditionTypeDatas = Sdk.Tools.addToIntArr (experienceConditionTypeDatas, Sdk.Tools.str2int (tempData3 [i] [2]));
				experienceConditonContentDatas = Sdk.Tools.addToIntArr (experienceConditonContentDatas, Sdk.Tools.str2int (tempData3 [i] [3]));
				experienceAwards [i] = Sdk.Tools.splitStrToIntArr2 (tempData3 [i] [4]);
				preExperienceNums = Sdk.Tools.addToIntArr (preExperienceNums, Sdk.Tools.str2int (tempData3 [i] [5]));
			}
		}
		if (tempData4 != null) {
			for (int i = 0; i < tempData4.Length; i++) {
				// Activeness rows: number, name, matching function module number, activeness value
				// granted, and a condition array whose first element is the condition type and
				// second the target count.
				activeTaskNums = Sdk.Tools.addToIntArr (activeTaskNums, Sdk.Tools.str2int (tempData4 [i] [0]));
				activeTaskNames = Sdk.Tools.addToStrArr (activeTaskNames, tempData4 [i] [1]);
				macthFunctionNums = Sdk.Tools.addToIntArr (macthFunctionNums, Sdk.Tools.str2int (tempData4 [i] [2]));
				activeValuesAchieved = Sdk.Tools.addToIntArr (activeValuesAchieved, Sdk.Tools.str2int (tempData4 [i] [3]));
				ativeConditions = Sdk.Tools.addToIntArr2 (ativeConditions, Sdk.Tools.splitStrToIntArr (tempData4 [i] [4]));
			}
		}
		if (tempData5 != null) {
			activeAwards = new int[tempData5.Length][][];
			for (int i = 0; i < tempData5.Length; i++) {
				// Award tier rows: number, activeness needed and award table.
				activeAwardNums = Sdk.Tools.addToIntArr (activeAwardNums, Sdk.Tools.str2int (tempData5 [i] [0]));
				activeAwardNeeds = Sdk.Tools.addToIntArr (activeAwardNeeds, Sdk.Tools.str2int (tempData5 [i] [1]));
				activeAwards [i] = Sdk.Tools.splitStrToIntArr2 (tempData5 [i] [2]);
			}
		}
		if (tempData6 != null) {
			for (int i = 0; i < tempData6.Length; i++) {
				if (Sdk.Print.isPrint) {
					Sdk.Print.printString (" tipsData.Length = " + tempData6.Length + " tipsData[i].Length = " + tempData6 [i] + " i = " + i);
				}
				// Tip rows: number, name, condition array, and content in which each '|' becomes a
				// line break.
				tipsNums = Sdk.Tools.addToIntArr (tipsNums, Sdk.Tools.str2int (tempData6 [i] [0]));
				tipsNames = Sdk.Tools.addToStrArr (tipsNames, tempData6 [i] [1]);
				tipsConditions = Sdk.Tools.addToIntArr2 (tipsConditions, Sdk.Tools.splitStrToIntArr (tempData6 [i] [2]));
				tipsContents = Sdk.Tools.addToStrArr (tipsContents, ReplaceString (tempData6 [i] [3], "|", "\n"));
			}
		}
		if (tempData7 != null) {
			for (int i = 0; i < tempData7.Length; i++) {
				// Favor rows pair a scene number with its main task number at the same index.
				favorSceneNums = Sdk.Tools.addToIntArr (favorSceneNums, Sdk.Tools.str2int (tempData7 [i] [0]));
				favorSceneMainTaskNums = Sdk.Tools.addToIntArr (favorSceneMainTaskNums, Sdk.Tools.str2int (tempData7 [i] [1]));
			}
		}
		// Built last because the AssistantTips constructor reads tipsNames, tipsConditions and
		// tipsContents by index.
		tipsList = new List<AssistantTips> ();
		for (int i = 0; tipsNums != null && i < tipsNums.Length; i++) {
			AssistantTips temp = new AssistantTips (tipsNums [i]);
			tipsList.Add (temp);
		}
	}

	/// <summary>
	/// 根据活跃度任务编号获取任务名称
	/// </summary>
	/// <returns>The active task name by number.</returns>
	/// <param name="taskNum">Task number.</param>
	public static string GetActiveTaskNameByNum(int taskNum){
		// This lookup and the three after it share one pattern. Each finds the task number's index
		// in activeTaskNums and reads the parallel array, returning a default (empty string, null
		// or 0) when the table is not loaded or the number is absent.
		string result = string.Empty;
		if (activeTaskNames != null) {
			int index = Sdk.Tools.getIndexByInt (activeTaskNums, taskNum);
			if (index > -1) {
				result = activeTaskNames [index];
			}
		} else {
			if (Sdk.Print.isPrint) {
				Sdk.Print.printString ("小助手 ：activeTaskNames 为空");
			}
		}
		return result;
	}

	/// <summary>
	/// 根据活跃度任务获取任务的条件
	/// </summary>
	/// <returns>The active task condition.</returns>
	/// <param name="taskNum">Task number.</param>
	public static int[] GetActiveTaskCondition(int taskNum){
		int[] result = null;
		if (ativeConditions != null) {
			int index = Sdk.Tools.getIndexByInt (activeTaskNums, taskNum);
			if (index > -1) {
				result = ativeConditions [index];
			}
		} else {
			if (Sdk.Print.isPrint) {
				Sdk.Print.printString ("小助手 ：ativeConditions 为空");
			}
		}
		return result;
	}

	/// <summary>
	/// 根据活跃度任务编号获取匹配的功能模块
	/// </summary>
	/// <returns>The match function num.</returns>
	/// <param name="taskNum">Task number.</param>
	public static int GetMatchFunctionNum(int taskNum){
		int result = 0;
		if (macthFunctionNums != null) {
			int index = Sdk.Tools.getIndexByInt (activeTaskNums, taskNum);
			if (index > -1) {
				result = macthFunctionNums [index];
			}
		} else {
			if (Sdk.Print.isPrint) {
				Sdk.Print.printString ("小助手 ：macthFunctionNums 为空");
			}
		}
		return result;
	}

	/// <summary>
	/// 根据活跃度任务获取奖励
	/// </summary>
	/// <returns>The active value achieved.</returns>
	/// <param name="taskNum">Task number.</param>
	public static int GetActiveValueAchieved(int taskNum){
		int result = 0;
		if (activeValuesAchieved != null) {
			int index = Sdk.Tools.getIndexByInt (activeTaskNums, taskNum);
			if (index > -1) {
				result = activeValuesAchieved [index];
			}
		} else {
			if (Sdk.Print.isPrint) {
				Sdk.Print.printString ("小助手 ：activeValuesAchieved 为空");
			}
		}
		return result;
	}




	/// <summary>
	/// 增加活跃度任务/管理任务进度
	/// </summary>
	/// <returns><c>true</c>, if assistant task progress was added, <c>false</c> otherwise.</returns>
	/// <param name="role">Role.</param>
	/// <param name="moduleType">Module type.</param>
	/// <param name="taskType">Task type.</param>
	/// <param name="progress">Progress.</param>
	public static bool AddAssistantTaskProgress(Role role,TypeModule_Assistant moduleType,int taskType,int progress = 0){
		// Active and Experience return before the icon refresh, so only other module types refresh
		// the quick UI icon, and they report false.
		if (moduleType == TypeModule_Assistant.TypeModule_Active) {
			return AddActiveTaskProgress (role, (Type_ActiveTask)taskType, progress);
		} else if (moduleType == TypeModule_Assistant.TypeModule_Experience) {
			// progress is passed on as the object parameter. Experience progress is then
			// recomputed from the role's state for that type.
			return AddExperienceTaskProgress (role, (Type_Experience)taskType, progress);
		}
		MainUI.RefreshQuickUiIcon ();
		return false;
	}

	static bool AddActiveTaskProgress(Role role,Type_ActiveTask taskType,int progress){
		bool result = false;
		// Uses the same matching as the instance overload: the first task whose condition type
		// equals taskType gets the progress.
		if (role != null && role.AssistantInstance != null && role.AssistantInstance.activeTaskList != null) {
			List<ActiveTask> activeTaskList = role.AssistantInstance.activeTaskList;

			if (activeTaskList != null) {
				foreach (ActiveTask temp in activeTaskList) {
					if (temp != null && temp.GetConditionType () == (int)taskType) {
						temp.AddProgress (progress);
						result = true;
						break;
					}
				}
			}
		}
		return result;
	}
		
	static bool AddExperienceTaskProgress(Role role,Type_Experience experienceType,object objEx = null){
		bool result = false;
		if (role != null) {
			// The result is true whenever role is not null, whether or not any experience
			// advanced.
			role.AssistantInstance.HandleExperienceTaskProgress (role, experienceType);
			result = true;
		}
		return result;
	}
	/// <summary>
	/// 活跃度任务的活跃度奖励
	/// </summary>
	public class ActiveAward{

		public int awardNum;
		/// <summary>
		/// Total activeness a player needs before this tier can be claimed.
		/// </summary>
		public int awardNeed;
		public int[][] awardDatas;
		/// <summary>
		/// Claimed flag. GetActiveAward sets it, while InitAward and Reset clear it.
		/// </summary>
		bool isGot;

		public ActiveAward(){

		}

		public void SetIsGot(bool got){
			isGot = got;
		}

		public bool GetIsGot(){
			return isGot;
		}

		public int[][] GetAwardData(){
			return awardDatas;
		}

		/// <summary>
		/// 初始化奖励
		/// </summary>
		/// <param name="num">Number.</param>
		/// <param name="need">Need.</param>
		/// <param name="awards">Awards.</param>
		public void InitAward(int num,int need,int[][] awards){
			awardNum = num;
			awardNeed = need;
			awardDatas = awards;
			isGot = false;
		}

		public void Reset(){
			isGot = false;
		}
	}
	/// <summary>
	/// 提示和活跃度的类
	/// </summary>
	public class AssistantTips{
		
		public int tipsNum;
		public string tipsName;
		/// <summary>
		/// conditionOfTips[0] is copied to conditionType and [1] to condition only when the array
		/// has at least two elements; otherwise both stay 0.
		/// </summary>
		public int[] conditionOfTips;
		public string conditionName;
		public string tipsContent;
		int conditionType;
		int condition;
		int curCondition;
		/// <summary>
		/// Display flag, changed only through SetShow.
		/// </summary>
		bool isShow;

		public AssistantTips(int num){
			this.tipsNum = num;
			InitTips (num);
		}

		/// <summary>
		/// Copies the row for num from the static tips arrays; an unknown number leaves name,
		/// conditions and content null.
		/// </summary>
		void InitTips(int num){
			int index = -1;
			if (tipsNums != null) {
				index = Sdk.Tools.getIndexByInt (tipsNums, num);
				if (index > -1) {
					tipsName = tipsNames [index];
					conditionOfTips = tipsConditions [index];
					if (conditionOfTips != null && conditionOfTips.Length >= 2) {
						conditionType = conditionOfTips [0];
						condition = conditionOfTips [1];
						curCondition = 0;
					}
					tipsContent = tipsContents [index];
				}
			}
		}

		public bool GetIsShow(){
			return isShow;
		}

		public void SetShow(bool isShow){
			this.isShow = isShow;
		}

		/// <summary>
		/// Gets the type of the condition.
		/// </summary>
		/// <returns>The condition type.</returns>
		public int GetConditionType(){
			return conditionType;
		}
	}

	/// <summary>
	/// One activeness task. taskCondition[0] is its condition type and taskCondition[1] its target
	/// count. curProgress climbs to the target through AddProgress, and isAchieved then stays true
	/// until Reset.
	/// </summary>
	public class ActiveTask{
		//任务编号
		public int taskNum;
		//任务名称
		public string taskName;
		//任务匹配的界面
		public int matchFunctionNum;
		//完成任务能得到的积分
		public int activeValue;
		//任务当前进度
		int curProgress;
		//任务完成需要的条件
		public int[] taskCondition;

		Role role;

		bool isAchieved;

		/// <summary>
		/// 活跃度任务的实现
		/// </summary>
		/// <param name="role">Owner.</param>
		/// <param name="num">Number.</param>
		public ActiveTask(Role role,int num){
			this.role = role;
			taskNum = num;
			curProgress = 0;
			// InitTask runs after taskNum is set because it looks the task up by that number.
			InitTask ();
			isAchieved = false;
		}

		/// <summary>
		/// 根据初始化的任务编号初始化任务数据
		/// </summary>
		void InitTask(){
			// An unknown task number leaves taskCondition null, so GetConditionType returns -1 and
			// no progress report matches this task.
			if (activeTaskNums != null) {
				int indexTemp = Sdk.Tools.getIndexByInt (activeTaskNums, taskNum);
				if (indexTemp > -1) {
					taskName = activeTaskNames [indexTemp];
					matchFunctionNum = macthFunctionNums [indexTemp];
					activeValue = activeValuesAchieved [indexTemp];
					taskCondition = ativeConditions [indexTemp];
				}
			}
		}

		/// <summary>
		/// 重置/每日重启任务列表
		/// </summary>
		public void Reset(){
			isAchieved = false;
			curProgress = 0;
		}

		public string GetTaskName(){
			return taskName;
		}

		public int GetCurrentProgress(){
			return curProgress;
		}

		public int GetProgress(){
			// Returns the target count, not the current progress; GetCurrentProgress gives the
			// latter.
			return taskCondition[1];
		}

		/// <summary>
		/// 增加任务进度
		/// </summary>
		/// <param name="progress">Progress.</param>
		public void AddProgress(int progress){
			if (Sdk.Print.isPrint) {
				Sdk.Print.printString ("活跃度任务 -- > 增加进度 -- >任务名称 -- >" + taskName + "--- > 当前进度 -- > " + curProgress + " ---> 完成条件 ---> " + taskCondition [1]);
			}
			// Once a task is achieved, further calls change nothing until Reset, and progress is
			// clamped to the target. Example: with target 3, curProgress 2 and progress 5,
			// curProgress becomes 3 and isAchieved true. A call on a task already sitting at its
			// target just marks it achieved.
			if (taskCondition != null && !isAchieved) {
				if (curProgress >= taskCondition [1]) {//达到目标状态
					// Inside the !isAchieved branch the negation always sets the flag to true.
					isAchieved = !isAchieved;
				} else {
							if (curProgress + progress >= taskCondition [1]) {
								curProgress = taskCondition [1];
								isAchieved = !isAchieved;
							} else {
								curProgress += progress;
							}
				}
			}
			if (Sdk.Print.isPrint) {
				Sdk.Print.printString ("活跃度任务 -- > 增加活跃度任务 -- > " + taskName + " --- > 是否完成 --- > isAchieved = "+ isAchieved + "--- > 当前进度 -- > " + curProgress + " ---> 完成条件 ---> " + taskCondition [1]);
			}
		}

		/// <summary>
		/// 获取当前任务类型
		/// </summary>
		/// <returns>The type of the condition.</returns>
		public int GetConditionType(){
			//conditionType = 类型
			//condiitnos = 类型对应数据量
			//cur = 当前玩家对本类型活跃任务积累
			//当cur积累到指定条件conditoins时完成任务，获取奖励
			if (taskCondition != null) {
				return taskCondition [0];
			}
			return -1;
		}

		/// <summary>
		/// 根据客户端本地数据初始化数据
		/// </summary>
		/// <param name="num">Number.</param>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		/// <param name="condition">Condition.</param>
		public void InitByLoaclData(int num,string name,int value,int[] condition){
			// Overwrites the configured fields directly; matchFunctionNum, curProgress and
			// isAchieved are left as they were.
			taskNum = num;
			taskName = name;
			activeValue = value;
			taskCondition = condition;
		}

		/// <summary>
		/// 获取当前对应的任务条件是否已完成
		/// </summary>
		/// <returns><c>true</c>, if is archieved was archieved, <c>false</c> otherwise.</returns>
		public bool GetIsAchieved(){
			return isAchieved;
		}
	}
}
