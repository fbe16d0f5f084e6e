/*
 * Keeps a role's task array in step with task state changes: accepting, progress updates,
 * finishing, giving up, and rebuilding from server JSON. A single lazily created instance loads
 * the data files of three task classes on first access. Most mutating calls end by re-sorting
 * role.Tasks and calling CallBack, which fires the one registered listener only for the main role.
 * Progress updates flow through UpdateTaskArr_Progress into UpdateAcceptedTask, which recomputes
 * IsFinished and refreshes the main UI task frame. The NPC queries scan role.Tasks by state and by
 * map and NPC numbers to decide which tasks an NPC lists and which one it shows as a hint.
 */
using System;
using Sdk;
using UnityEngine;
using TinyJSON;

/// <summary>
/// 任务管理器：这是任务的管理器，
/// 有任务接口，我想把所有任务的操作接口都放到这里（放到这里的话，我只需要为这个对象创建一个脚本）
/// 
/// 暂定有五种任务：0主线任务、1支线任务、2好感度任务、3家族任务、4跑环任务
/// 
/// </summary>
public class TaskManager	
{
	
	private const string TAG = "TaskManager ";

	/// <summary>
	/// Shared instance; null until GetInstance runs, and null again after Clear.
	/// </summary>
	private static TaskManager self;
	
	/// <summary>
	/// Single listener slot, so setting it replaces any earlier listener. CallBack invokes it with
	/// the act, string and extra data stored on the listener itself.
	/// </summary>
	private GameListener listener_UpdateTaskList;
	
	public TaskManager () {}
	
	public GameListener Listener_UpdateTaskList{
		set{
			this.listener_UpdateTaskList = value;
		}
	}

	/// <summary>
	/// The task data files are read only when the instance is created, so the first call after
	/// Clear reads them again.
	/// </summary>
	public static TaskManager GetInstance()
	{
		if(self == null)
		{
			self = new TaskManager();

			CommonTask.ReadFileData ();
			FamilyTask.ReadFileData ();
			RunRingsTask.ReadFileData();

		}
		return self;
	}
	
	/// <summary>
	/// 遍历person所有任务，判断是否在允许接受的情况下，接受任务
	///  1.接受任务列表变化了（添加、减少、属性）；
	/// </summary>
	public void UpdateAcceptedTask(Role role)
	{
		if(role != null && role.Tasks != null)
		{
			// Only accepted tasks are rechecked. A task whose CheckFinish result matches its
			// stored IsFinished is not a change, so sorting and the listener are skipped when no
			// flag flipped.
			bool isChanged = false;
			for(int i = 0; i < role.Tasks.Length; ++i)
			{
				if(role.Tasks[i].State_Task == Task.STATE_TASK.STATE_Accepted)
				{
					bool newIsFinished = role.Tasks[i].CheckFinish();
					if(role.Tasks[i].IsFinished != newIsFinished)
					{
						role.Tasks[i].IsFinished = newIsFinished;
						isChanged = true;
					}
				}
			}
			if(isChanged)
			{
				//对person.Tasks进行排序
				Sdk.Tools.sort(role.Tasks, 1);

				CallBack (role);
			}
			// The task frame is refreshed on every call with a non-null task array, even when no
			// flag changed.
			MainUI.GetInstance().Update_TaskFrame();
		}
	}

	/// <summary>
	/// 任务的管理器 接受任务
	/// </summary>
	/// <param name="task">接受的任务</param>
	public void AccpetTask(Task task)
	{
		// Only the family branch adds the task to the array. Tasks of other types must already be
		// in task.Role.Tasks to be sorted and shown.
		if(task.Type_Task == Task.TYPE_TASK.TYPE_Main)
		{
			Print.printString( TAG + "接受主线任务：" + task.GetName());
		}
		else if(task.Type_Task == Task.TYPE_TASK.TYPE_SideQuest)
		{
			Print.printString( TAG + "接受支线任务：" + task.GetName());
		}
		else if(task.Type_Task == Task.TYPE_TASK.TYPE_Liking)
		{
			Print.printString( TAG + "接受好感度任务：" + task.GetName());
		}
		else if(task.Type_Task == Task.TYPE_TASK.TYPE_Family)
		{
			Print.printString( TAG + "接受家族任务：" + task.GetName());

			task.Role.Tasks = Sdk.ext<Task>.AddOrMake(task.Role.Tasks, task);
		}
		else if(task.Type_Task == Task.TYPE_TASK.TYPE_RunRings)
		{
			Print.printString( TAG + "接受跑环任务");
		}

		// The state is set before CheckFinish, so a task whose conditions are already met on
		// acceptance is marked finished at once.
		task.State_Task = Task.STATE_TASK.STATE_Accepted;
		if(task.CheckFinish())
		{
			task.IsFinished = true;
		}

		Sdk.Tools.sort(task.Role.Tasks, 1);
		CallBack(task.Role);
	}

	/// <summary>
	/// 任务的管理器 完成任务
	/// </summary>
	/// <param name="role">玩家角色</param>
	/// <param name="task">完成的任务</param>
	public void FinishTask(Role role, Task task)
	{
		// Default arguments for GameTools.GetAwards. Family and run-ring tasks override awardNum,
		// and level stays 1 for every type.
		int awardNum = 502;
		int level = 1;
		string awardName = task.Number + "号任务奖励";

		if(task.Type_Task == Task.TYPE_TASK.TYPE_Main)
		{
			Print.printString( TAG + "完成主线任务：" + task.GetName());
			awardName = task.Number + "号主线任务奖励";
		}
		else if(task.Type_Task == Task.TYPE_TASK.TYPE_SideQuest)
		{
			Print.printString( TAG + "完成支线任务：" + task.GetName());
			awardName = task.Number + "号支线任务奖励";
		}
		else if(task.Type_Task == Task.TYPE_TASK.TYPE_Liking)
		{
			Print.printString( TAG + "完成好感度任务：" + task.GetName());
			awardName = task.Number + "号好感度任务奖励";
		}
		else if(task.Type_Task == Task.TYPE_TASK.TYPE_Family)
		{
			Print.printString( TAG + "完成家族任务：" + task.GetName());
			awardName = task.Number + "号家族任务奖励";
			
			awardNum = 2452;
		}
		else if(task.Type_Task == Task.TYPE_TASK.TYPE_RunRings)
		{
			Print.printString( TAG + "完成跑环任务");
			awardName = "跑环任务奖励";
			
			awardNum = 2652;
		}
		
		//有可能是 世界等级开启之类的 任务
		if(task.Type_Task == Task.TYPE_TASK.TYPE_Main || task.Type_Task == Task.TYPE_TASK.TYPE_SideQuest
		   || task.Type_Task == Task.TYPE_TASK.TYPE_Liking)
		{
			// Main, side and liking tasks are cast to CommonTask here, so a task of those types
			// that is not a CommonTask throws InvalidCastException.
			CommonTask ct = (CommonTask)task;
			// A positive phase on the finished task overwrites the role's run-ring phase; zero or
			// a negative value leaves it unchanged.
			if(ct.Phase_RunRingsTask > 0)
			{
				role.Phase_RunRingsTask = ct.Phase_RunRingsTask;
			}

			//存储已完成的编号
			role.EndTaskNums = Sdk.Tools.addToIntArr (role.EndTaskNums, task.Number);
			//重新刷新一下还未接的任务
			CommonTask.RefreshAllowAcceptTask(role);
			//看看完成此任务，可以解锁什么称谓
			Nickname.CheckNickNameIsFinish(Nickname.STATE_CT._STATE_task, task.Number, 0, role);
			//检测，并发送开启的功能，开启预告
			FunctionModule.CheckSendOpenFunction ();
			//隐藏那边任务追踪版
			Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Experience, 2, 0);

		}
		//家族任务
		else if(task.Type_Task == Task.TYPE_TASK.TYPE_Family)
		{
			// Family completions only raise the role's counter and add 1 to the main role's
			// schedule entry 6. Their numbers are not added to EndTaskNums.
			role.EndFamilyTaskCount ++;
			GameData.mainRole.AddCurScheduleByID(6, 1);
		}
		//跑环任务（主线日常）
		else if(task.Type_Task == Task.TYPE_TASK.TYPE_RunRings)
		{
			//隐藏那边任务追踪版
			Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, 2, 1);
		}

		// Every type is removed here, so a finished task leaves role.Tasks before its awards are
		// granted and before the listener is notified.
		role.Tasks = RemoveTaskFromArr (role.Tasks, task);
		GameTools.GetAwards (task.Awards, awardNum, level, awardName, role);
		CallBack(role);
	}

	//任务的管理器 放弃任务 三部分：状态变化、属性变化、任务界面相对坐标变化
	public void GiveUpTask(Role role, Task task)
	{
		// Family and run-ring tasks are dropped entirely. Every other type stays in the array and
		// is reset so it can be accepted again.
		if(task.Type_Task == Task.TYPE_TASK.TYPE_Family || task.Type_Task == Task.TYPE_TASK.TYPE_RunRings)
		{
			role.Tasks = RemoveTaskFromArr (role.Tasks, task);
		}
		else
		{
			task.State_Task = Task.STATE_TASK.STATE_AllowAccept;
			task.IsFinished = false;
			// A fresh array of zeros, one slot per finish condition, discards the saved progress.
			// With no conditions, the old progress stays on the task.
			if(task.FinishCond != null) task.Progress = new int[ task.FinishCond.Length ];
			Sdk.Tools.sort(role.Tasks, 1);
		}
		CallBack(role);
	}

	//根据编号，从数组中拿到任务
	public static Task GetTaskByNum(Task[] TaskArr, int num, string className)
	{
		// Returns the first entry whose number matches and whose runtime type matches className.
		// Only "CommonTask" and "FamilyTask" are recognised, so any other name yields null. A
		// matching number of the wrong class is skipped and the scan goes on.
		Task task = null;
		if(TaskArr != null){
			for(int i = 0; i < TaskArr.Length; ++i)
			{
				if(TaskArr[i].Number == num)
				{
					if("CommonTask".Equals(className))
					{
						if(TaskArr[i] is CommonTask)
						{
							task = TaskArr[i];
							break;
						}
					}
					else if("FamilyTask".Equals(className))
					{
						if(TaskArr[i] is FamilyTask)
						{
							task = TaskArr[i];
							break;
						}
					}
				}
			}
		}
		return task;
	}
	
	//传来任务组，生成此状态的任务组
	public Task[] GetTaskArrByState(Task[] TaskArr, Task.STATE_TASK state)
	{
		// Starts from null, so a null input or no match gives null rather than an empty array. The
		// result keeps the input order.
		Task[] taskArr = null;
		if(TaskArr != null)
		{
			for(int i = 0; i < TaskArr.Length; ++i)
			{
				if(TaskArr[i].State_Task == state)
				{
					taskArr = AddTaskToArr(taskArr, TaskArr[i]);
				}
			}
		}
		return taskArr;
	}

	//为数组 添加任务
	public static Task[] AddTaskToArr(Task[] arr, Task obj)
	{
		return Sdk.ext<Task>.AddOrMake (arr, obj);
	}

	// 为数组 删除任务
	public static Task[] RemoveTaskFromArr(Task[] arr, Task obj)
	{
		return Sdk.ext<Task>.RemoveFromArr (arr, obj);
	}
	private static Task[] RemoveTaskFromArr(Task[] arr, int removeIndex)
	{
		return Sdk.ext<Task>.RemoveFromArrByIndex (arr, removeIndex);
	}

	// 从数组 获取任务下标
	public static int GetIndexByArr(Task[] arr, Task task)
	{
		return Sdk.ext<Task>.IndexByValue (arr, task);
	}
	
	// 更新 person的任务数组 的 进度
	public void UpdateTaskArr_Progress(Role role, Task.TYPE_FinishCond condType, object obj)
	{
		if(role != null && role.Tasks != null)
		{
			// Only accepted, unfinished tasks get the update. When any UpdateProgress call reports
			// a change, UpdateAcceptedTask recomputes the finish flags, sorts and notifies once
			// for the whole batch.
			bool isChanged = false;
			for(int i = 0; i < role.Tasks.Length; ++i)
			{
				if(role.Tasks[i].State_Task == Task.STATE_TASK.STATE_Accepted && !role.Tasks[i].IsFinished )
				{
					if( role.Tasks[i].UpdateProgress(condType, obj))
					{
						isChanged = true;
					}
				}
			}
			if(isChanged)
			{
				UpdateAcceptedTask(role);
			}
		}
	}

	//NPC任务链中检测当前任务是否有购买 
	//返回null：无购买 否则有购买
	public string[] CheckHaveBuyItemTask(Role role)
	{
		// Only accepted main tasks are examined, in array order. The first one whose buy-item
		// check returns 0 or 1 decides the result.
		Task[] aTasks = TaskManager.GetInstance().GetTaskArrByState (role.Tasks, Task.STATE_TASK.STATE_Accepted);
		if(aTasks != null)
		{
			for(int i = 0; i < aTasks.Length; i ++)
			{
				Task task = aTasks[i];
				if(task.Type_Task == Task.TYPE_TASK.TYPE_Main)
				{
					int[] ret = task.CheckOneCondFinish (Task.TYPE_FinishCond.Type_BuyItem);
					// When ret[0] is 0, ret[1] indexes the buy-item row in FinishCond and the
					// method returns {"1", goods type as an integer, colour, goods number}. When
					// ret[0] is 1 it returns {"0", message}. Any other value moves on to the next
					// task.
					if(ret[0] == 0)
					{
						int condArrIndex = ret [1];
						//跳转参数
						int goodsNum = task.FinishCond[condArrIndex][3];
						Goods.GOODS_TYPE goodsType = (Goods.GOODS_TYPE)task.FinishCond[condArrIndex][4];
						int goodsColor = task.FinishCond[condArrIndex][6];
						// A ten-column row picks the colour by the main role's Series at index 9 -
						// (4 - Series). For example, Series 1 reads column 6 and Series 4 reads
						// column 9.
						if(task.FinishCond[condArrIndex].Length == 10)
						{
							goodsColor = task.FinishCond[condArrIndex][9 - (4 - GameData.mainRole.Series)];
						}
						//跳转
						return new string[]{"1", ((int)goodsType) + "", goodsColor + "", goodsNum + ""};
					}
					else if(ret[0] == 1)
					{
						return new string[]{"0", "请把当前任务交完后再来购买吧"};
					}
				}
			}
		}
		return null;
	}

	//拿到此类型的任务组
	public Task[] GetTaskByType(Task[] TaskArr, Task.TYPE_TASK type)
	{
		// Same null-start pattern as GetTaskArrByState: a null input or no match returns null.
		Task[] taskArr = null;
		if(TaskArr != null)
		{
			for(int i = 0; i < TaskArr.Length; ++i)
			{
				if(TaskArr[i].Type_Task == type)
				{
					taskArr = AddTaskToArr(taskArr, TaskArr[i]);
				}
			}
		}
		return taskArr;
	}
	/*我需要的： 通过类型 和 状态，生成任务组*/
	public Task[] GetTaskByTypeAndState(Task[] TaskArr, Task.TYPE_TASK type, Task.STATE_TASK state)
	{
		// Both type and state must match. A null input or no match returns null.
		Task[] taskArr = null;
		if(TaskArr != null)
		{
			for(int i = 0; i < TaskArr.Length; ++i)
			{
				if(TaskArr[i].Type_Task == type && TaskArr[i].State_Task == state)
				{
					taskArr = AddTaskToArr(taskArr, TaskArr[i]);
				}
			}
		}
		return taskArr;
	}
	
	//用最简单方法，返回 给NPC中的 任务组（我需要遍历四个状态都过来，还需要把允许接受的NPC过滤出来）
	public Task[] GetTaskArrByNpcNum(Role role, int mapNum, int npcNum)
	{
		
		// Allow-accept tasks match on their accept map and NPC, and accepted tasks on their finish
		// map and NPC. An accepted task handed in elsewhere still matches when an NPC-dialog or
		// event-battle-win condition names this map and NPC. A task that meets both condition
		// checks is appended twice.
		Task[] taskArr = null;
		if(role != null && role.Tasks != null)
		{
			Task tTemp;
			for(int i = 0; i < role.Tasks.Length; ++i)
			{
				tTemp = role.Tasks[i];
				Task.STATE_TASK state = tTemp.State_Task;
				if(state == Task.STATE_TASK.STATE_AllowAccept)
				{
					if(tTemp.AcceptMapNum == mapNum && tTemp.AcceptNpcNum == npcNum)
					{
						taskArr = AddTaskToArr(taskArr, tTemp);
					}
				}
				else if(state == Task.STATE_TASK.STATE_Accepted)
				{
					if(tTemp.FinishMapNum == mapNum && tTemp.FinishNpcNum == npcNum)
					{
						taskArr = AddTaskToArr(taskArr, tTemp);
					}
					else
					{
						//条件有 NPC对话的，也可以出现 与NPC对话。
						//2016年12月10日记：解决找NPC对话
						int[] ret = tTemp.CheckOneCondFinish(Task.TYPE_FinishCond.Type_NpcDialog);
						if(ret[0] == 0)
						{
							int condArrIndex = ret [1];
							if(mapNum == tTemp.FinishCond[condArrIndex][1] && npcNum == tTemp.FinishCond[condArrIndex][2])
							{
								taskArr = AddTaskToArr(taskArr, tTemp);
							}
						}
						//2016年12月12日记：解决打完事件任务给奖励NPC和主角还在一起 npc打赏问题
						ret = tTemp.CheckOneCondFinish (Task.TYPE_FinishCond.Type_EventBattleWin);
						if(ret[0] == 0)
						{
							int condArrIndex = ret [1];
							// Event-battle-win rows keep map and NPC in columns 2 and 3, one
							// column later than NPC-dialog rows.
							if(mapNum == tTemp.FinishCond[condArrIndex][2] && npcNum == tTemp.FinishCond[condArrIndex][3])
							{
								taskArr = AddTaskToArr(taskArr, tTemp);
							}
						}
					}
				}
			}
		}
		return taskArr;
	}
	
	/// <summary>返回 给NPC中的 任务（我需要遍历四个状态都过来，还需要把允许接受的NPC过滤出来）</summary>
	/// <returns>The tip task by NPC number.</returns>
	/// <param name="role">Person.</param>
	/// <param name="mapNum">Map number.</param>
	/// <param name="npcNum">Npc number.</param>
	public Task GetTipTaskByNpcNum(Role role, int mapNum, int npcNum)
	{
		// The hint is picked by level: 4 is accepted and finished at its hand-in NPC, 3 is an
		// NPC-dialog or event-battle-win condition at this NPC, 2 can be accepted here, and 1 is
		// accepted but unfinished at its hand-in NPC. For example, tasks at levels 1, 3, 3 return
		// the first level-3 task, because only a strictly higher level replaces the current pick.
		Task taskTip = null;
		byte curLevel = 0;

		//用最简单方法，返回 要提示的任务
		if(role != null && role.Tasks != null)
		{
			for(int i = 0; i < role.Tasks.Length; ++i)
			{
				byte newLevel = 0;
				Task tTemp = role.Tasks[i];
				Task.STATE_TASK state = tTemp.State_Task;
				if(state == Task.STATE_TASK.STATE_AllowAccept)
				{
					if(tTemp.AcceptMapNum == mapNum && tTemp.AcceptNpcNum == npcNum)
					{
						newLevel = 2;
					}
				}
				else if(state == Task.STATE_TASK.STATE_Accepted)
				{
					if(tTemp.FinishMapNum == mapNum && tTemp.FinishNpcNum == npcNum)
					{
						if (tTemp.IsFinished) {
							newLevel = 4;
						} else {
							newLevel = 1;
						}

					}
					else
					{
						//条件有 NPC对话的，也可以出现 与NPC对话。
						//2016年12月10日记：解决找NPC对话
						int[] ret = tTemp.CheckOneCondFinish(Task.TYPE_FinishCond.Type_NpcDialog);
						if(ret[0] == 0)
						{
							int condArrIndex = ret [1];
							if(mapNum == tTemp.FinishCond[condArrIndex][1] && npcNum == tTemp.FinishCond[condArrIndex][2])
							{
								newLevel = 3;
							}
						}

						// 打完事件赢了的情况
						ret = tTemp.CheckOneCondFinish (Task.TYPE_FinishCond.Type_EventBattleWin);
						if(ret[0] == 0)
						{
							int condArrIndex = ret [1];
							if(mapNum == tTemp.FinishCond[condArrIndex][2] && npcNum == tTemp.FinishCond[condArrIndex][3])
							{
								newLevel = 3;
							}
						}
					}
				}
				if(newLevel > curLevel)
				{
					taskTip = tTemp;
					curLevel = newLevel;

					// Level 4 is the highest, so the scan stops at the first one found.
					if(curLevel == 4) break;
				}
			}
		}
		return taskTip;
	}

	public void CallBack(Role role)
	{
		// Notifications go out only for the main role and only when a listener is set; changes to
		// other roles raise no callback.
		if(this.listener_UpdateTaskList != null && GameData.mainRole == role)
		{
			this.listener_UpdateTaskList.callBack(this.listener_UpdateTaskList.Act, this.listener_UpdateTaskList.StrData, this.listener_UpdateTaskList.ObjEx);
		}
	}
	
	/* 我需要的： 把网络获取的json数组（任务数组、已完成任务集合、未接任务集合）分别再细分并赋值*/
	//根据载入数组重新生成person的任务数组
	public static void InitTaskByJson(Role role, JSONObject json)
	{
		// Expected layout: [0] holds accepted tasks as [number, progress array], [1] the numbers
		// of ended tasks, and [2] the numbers of tasks that may be accepted. New tasks are
		// appended to whatever role.Tasks already holds.
		if(json != null && json.Count > 0)
		{
			/*我的任务数组内容*/
			JSONObject temp = json[0];
			if(temp != null)
			{
				for(int i = 0; i < temp.Count; ++i)
				{
					JSONObject j = temp[i];
					Task task = new CommonTask(role, (int)j[0]);
					role.Tasks = AddTaskToArr(role.Tasks, task);
					JSONObject jp = j[1];
					if(jp != null && task.Progress != null)
					{
						for(int k = 0; k < jp.Count; ++k)
						{
							// Progress is copied by position, so the saved list must not be longer
							// than the task's Progress array or the assignment throws.
							task.Progress[k] = (int)jp[k];
						}
					}
					task.State_Task = Task.STATE_TASK.STATE_Accepted;
					if(task.CheckFinish())
					{
						task.IsFinished = true;
					}
				}
			}
			//已接任务完成的编号数组
			temp = json[1];
			if(temp != null)
			{
				// EndTaskNums is replaced, not merged, whenever this entry is present.
				role.EndTaskNums = new int[temp.Count];
				for(int i = 0; i < temp.Count; ++i)
				{
					role.EndTaskNums[i] = (int)temp[i];
				}
			}
			//允许接的任务编号数组
			temp = json[2];
			if(temp != null)
			{
				for(int i = 0; i < temp.Count; ++i)
				{
					Task task = new CommonTask(role, (int)temp[i]);
					role.Tasks = AddTaskToArr(role.Tasks, task);
					task.State_Task = Task.STATE_TASK.STATE_AllowAccept;	
				}
			}
		}
		if(role.Tasks != null)
		{
			Print.printString( TAG + "网络上获取的主线、支线、好感度任务数=" + role.Tasks.Length);
		}
		else
		{
			Print.printString( TAG + "网络上获取的主线、支线、好感度任务=null");
		}
		// The refresh and the sort run even when the JSON is null or empty.
		CommonTask.RefreshAllowAcceptTask(role);
		Sdk.Tools.sort(role.Tasks, 1);
	}
	
	/** 我需要的：把json数组放到person身上去*/
	//根据载入数组重新生成person的任务数组
	public static void InitFamilyTaskByJson(Role role, JSONObject json)
	{
		if(json != null && json.Count > 0)
		{
			/*我的任务数组内容*/
			JSONObject temp = json[0];
			if(temp != null)
			{
				for(int i = 0; i < temp.Count; ++i)
				{
					JSONObject j = temp[i];
					Task task = new FamilyTask(role, (int)j[0]);
					role.Tasks = AddTaskToArr(role.Tasks, task);
					JSONObject jp = j[1];
					if(jp != null && task.Progress != null)
					{
						for(int k = 0; k < jp.Count; ++k)
						{
							task.Progress[k] = (int)jp[k];
						}
					}
					task.State_Task = Task.STATE_TASK.STATE_Accepted;

					if(task.CheckFinish())
					{
						task.IsFinished = true;
					}
				}
			}
			
			//已完成家族任务数
			role.EndFamilyTaskCount = (int)json[1];

			Sdk.Tools.sort(role.Tasks, 1);
		}
	}

	/** （2016年11月21日 下午）我需要的：解决因为添加进服务端，进入游戏的SetPhase()导致的任务与对话事件异常沟通的问题 */
	public void AddFinishedNpcDialogEvent(Role role)
	{
		// Nothing is collected without an event manager, and the final print is skipped too.
		if (MyEventManager.GetInstance () == null) {
			return;
		}
		//为了兼容 对话事件模块里的 已结束NPC事件组，这里做个更新操作。以下操作和CommonTask Finished() 里释放后，赋值一样
		if( GameData.mainRole != null && role == GameData.mainRole)
		{
			//当前已接受的任务里的NPC对话事件编号
			if(role.Tasks != null)
			{
				for(int i = 0; i < role.Tasks.Length; i ++)
				{
					//如果是常规任务
					if(role.Tasks[i] is CommonTask)
					{
						//拿到来做组
						CommonTask ct = (CommonTask)role.Tasks[i];
						if(ct.State_Task == Task.STATE_TASK.STATE_Accepted && ct.IsFinished)
						{
							// For accepted tasks that are already finished, only the accept and
							// accepted event numbers are collected. For ended tasks below, the
							// finish and finished numbers are added as well.
							int[] arr = new int[]{ct.AcceptEventNum};
							arr = Sdk.Tools.addToIntArr(arr, ct.AcceptedEventNum);
							for(byte j =  0; j < arr.Length; j ++)
							{
								int num = arr[j];
								//非0，且未包含在数组中，就加上
								if(num > 0 && !Sdk.Tools.intArrContain(MyEventManager.GetInstance().FinishedNpcDialogEvents, num))
								{
									MyEventManager.GetInstance().FinishedNpcDialogEvents = Sdk.Tools.addToIntArr(MyEventManager.GetInstance().FinishedNpcDialogEvents, num);
								}
							}
						}
					}
				}
			}
			//完成的常规任务里的NPC对话事件
			if(role.EndTaskNums != null)
			{
				for(int i = 0; i < role.EndTaskNums.Length; i ++)
				{
					// This CommonTask has no role and is built only to read its event and
					// condition data by task number.
					CommonTask ct = new CommonTask(null, role.EndTaskNums[i]);
					//拿到来做组
					int[] arr = new int[]{ct.AcceptEventNum};
					arr = Sdk.Tools.addToIntArr(arr, ct.AcceptedEventNum);
					arr = Sdk.Tools.addToIntArr(arr, ct.FinishEventNum);
					arr = Sdk.Tools.addToIntArr(arr, ct.FinishedEventNum);
					//如果完成条件里有NPC对话
					if(ct.FinishCond != null)
					{
						for(int j = 0; j < ct.FinishCond.Length; j ++)
						{
							// Rows whose column 0 is 8 add the event number stored in column 5.
							if(ct.FinishCond[j][0] == 8)
							{
								arr = Sdk.Tools.addToIntArr(arr, ct.FinishCond[j][5]);
							}
						}
					}
					for(byte j =  0; j < arr.Length; j ++)
					{
						int num = arr[j];
						//非0，且未包含在数组中，就加上
						if(num > 0 && !Sdk.Tools.intArrContain(MyEventManager.GetInstance().FinishedNpcDialogEvents, num))
						{
							MyEventManager.GetInstance().FinishedNpcDialogEvents = Sdk.Tools.addToIntArr(MyEventManager.GetInstance().FinishedNpcDialogEvents, num);
						}
					}
				}
			}
		}

		Print.printArray (MyEventManager.GetInstance().FinishedNpcDialogEvents, "TaskManager 已完成的NPC对话事件编号");
	}

	/*我需要和具体的任务编号可以交互的：因为客户端已完成任务，玩家数据只操作了endTaskNums，重新设值，服务端不操作，所以要检测除以外，还可以拿到编号，让服务器设值*/
	//检测任务是否被接
	public bool CheckTaskAccepted(Role role, int num)
	{
		Print.printString( TAG + "CheckTaskAccepted() 检测是否接了任务" + num);

		//判断endTaskNums是否有
		bool ret = Sdk.Tools.intArrContain(role.EndTaskNums, num);
		if(ret)
		{
			Print.printString( TAG + "CheckTaskAccepted() 1接了任务" + num);
			return true;
		}
		
		//未接
		return CheckTaskAccepted2(role, num);
	}


	
	//检测任务是否被接
	public bool CheckTaskAccepted2(Role role, int num)
	{
		Print.printString( TAG + "CheckTaskAccepted  2() 检测是否接了任务" + num);
		
		//判断person.Tasks是否有
		Task task = GetTaskByNum(role.Tasks, num, "CommonTask");
		if(task != null && task.State_Task == Task.STATE_TASK.STATE_Accepted)
		{
			Print.printString( TAG + "CheckTaskAccepted  2() 2接了任务" + num);
			return true;
		}
		
		//未接
		Print.printString( TAG + "CheckTaskAccepted  2() 3未接任务" + num);
		return false;
	}
	

	
	//检测任务是否被完成件
	public bool CheckTaskCompleted(Role role, int num)
	{
		Print.printString( TAG + "CheckTaskCompleted() 检测是否完成了任务" + num);
		
		//判断endTaskNums是否有
		bool ret = Sdk.Tools.intArrContain (role.EndTaskNums, num);
		if(ret)
		{
			Print.printString( TAG + "CheckTaskCompleted() 1完成了任务" + num);
			return true;
		}
		
		//再判断person.Tasnum是否有
		return CheckTaskCompleted2(role, num);
	}
	
	//检测任务是否被完成
	public bool CheckTaskCompleted2(Role role, int num)
	{
		Print.printString( TAG + "CheckTaskCompleted  2() 检测是否完成了任务" + num);
		
		//判断person.Tasks是否有
		Task task = GetTaskByNum(role.Tasks, num, "CommonTask");
		if(task != null && task.State_Task == Task.STATE_TASK.STATE_Accepted && task.IsFinished)
		{
			Print.printString( TAG + "CheckTaskCompleted  2() 2完成了任务" + num);
			return true;
		}
		
		//未接
		Print.printString( TAG + "CheckTaskCompleted  2() 3未完成任务" + num);
		return false;
	}
	
	//检测任务是否被完成
	public bool CheckTaskFinished(Role role, int num)
	{
		Print.printString( TAG + "CheckTaskFinished() 检测是否结束了任务" + num);
		
		//判断person.finishTask是否有
		bool ret = Sdk.Tools.intArrContain(role.EndTaskNums, num);
		if(ret)
		{
			Print.printString( TAG + "CheckTaskFinished() 结束了任务" + num);
			return true;
		}
		
		return false;
	}
	
	//检测是否有任务已经完成
	public bool CheckHaveTaskCompleted(Role role)
	{
		// Tasks of any type count here, so a finished family or run-ring task also makes this
		// true.
		Task[] Tasks = role.Tasks;
		if(Tasks != null)
		{
			for(int i = 0; i < Tasks.Length; i ++)
			{
				if(Tasks[i].State_Task == Task.STATE_TASK.STATE_Accepted && Tasks[i].IsFinished)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	public static void Clear()
	{
		// Needs GetInstance to have run since the last Clear, because self is used without a null
		// check.
		self.listener_UpdateTaskList = null;
		self = null;
		
		CommonTask.ClearFileData ();
		FamilyTask.ClearFileData ();
	}
}
