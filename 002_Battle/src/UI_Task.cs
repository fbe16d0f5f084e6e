/*
 * Shows the role's tasks in one of two layouts, chosen once in Awake from GameData.stateUI: the
 * ordinary list with accepted and acceptable tabs, or the family task list with refresh and
 * accept/submit buttons. OpenUI builds the prefab when no instance exists, and Awake stores it in
 * the static self and wires the child nodes for the chosen layout. Start then fills the list,
 * first asking the server for family tasks when none are cached. Clicks go through OnMyClick,
 * which selects rows through ChooseTaskItem or sends requests; replies land in callBack, which
 * updates role data and redraws the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Games;
using TinyJSON;
using Sdk;

/***
 * 任务界面
 */
public class UI_Task : UI, NetListener, NetListenerEx, TouchListener {
		/// <summary>
		/// Used both as the last part of the prefab resource path and as the name given to the
		/// created instance.
		/// </summary>
		private static string pfbName = "UI_Task";
		private const string TAG = "UI_Task ";

		/// <summary>
		/// Layout ids compared against GameData.stateUI throughout; every branch that touches
		/// layout-specific fields checks one of them first.
		/// </summary>
		private const int UI_ID_TASK = 902;
		private const int UI_ID_FAMILY_TASK = 1507;
		
		/// <summary>
		/// GameData.stateUI is set before the prefab is made because Awake reads it to pick the
		/// layout. An existing instance is only shown again and keeps the layout it was built with.
		/// The returned self is assigned only in Awake.
		/// </summary>
		public static UI OpenUI (int id, UI preUI, object objEx)
		{
				if (null == self) {
						GameData.stateUI = id;
						GameObject tempObj = UIManager.MakeUI ("UI/Prefabs/" + pfbName, GameRoot.root_AllUI);
						tempObj.name = pfbName;
				} else {
						self.ShowUI ();
				}
	
				UIManager.UISet (id, self, preUI);
	
				return self;
		}
		
		/// <summary>
		/// An empty string allows opening. For the family layout, a non-empty message from the
		/// family's CheckMouldIsOpen check is returned instead, which blocks it.
		/// </summary>
		public static string IsAllowOpenUI (int id, object objEx)
		{
				if (id == UI_ID_FAMILY_TASK) {
						string result = GameData.mainRole.Family.CheckMouldIsOpen (9);
						if (!string.IsNullOrEmpty (result)) {
								return result;
						}
				}
				
				return string.Empty;
		}
	
		/// <summary>
		/// Tab values; they are also passed to UIManager.TopBotton with btns_Top, whose element 0
		/// is the accepted tab and element 1 the acceptable tab.
		/// </summary>
		private const byte STATE_AcceptedTask = 0;
		private const byte STATE_AllowAcceptTask = 1;
		
		private static UI_Task self;
		/// <summary>
		/// Static, so it is shared with the single live instance; Awake sets it again in the
		/// ordinary layout.
		/// </summary>
		private static byte state = STATE_AcceptedTask;
	
		private UIButton btn_Close;
		private GameObject[] btns_Top;
		
		private GameObject obj_UseCloneTaskItem;
		private Transform root_Task;
		private Transform obj_TaskList;
		private UIScrollView sv_TaskList;
		private UIGrid grid_Task;
	
		private Transform root_Right;
		private UILabel lab_NoTask;
		private UILabel lab_RightTaskName;
		private UILabel lab_RightTaskNote;
		private UILabel lab_RightTaskTarget;
		private UILabel lab_RightTaskAward1;
		private ColorfulText colorfulText;		
		private GameObject obj_RightTaskAwardGoods1;
		private GameObject obj_RightTaskAwardGoods2;
		
		private UIImageButton btn_GiveUp;
	
		/// <summary>
		/// Snapshots taken from the role's tasks in Awake; afterwards only GiveUpTaskSuccess
		/// changes them, so the list shows these arrays rather than re-reading the role each time.
		/// </summary>
		private Task[] tasks_AcceptedTask;
		private Task[] tasks_AllowAcceptTask;
	
		/// <summary>
		/// The list row currently selected; its UILink carries the Task that the give-up and accept
		/// buttons act on.
		/// </summary>
		private GameObject obj_CurChoosedTask;
		
		private GameObject obj_UseCloneFamilyTaskItem;
		private Transform root_FamilyTask;
		private Transform obj_FamilyTaskList;
		private UIScrollView sv_FamilyTaskList;
		private UIGrid grid_FamilyTask;
		private GameObject obj_Title;
		private UILabel lab_FamilyTaskCount;
		private UIButton btn_RefreshFamilyTask;
		private UILabel lab_NeedDiamond_RefreshFamilyTask;
		private UIImageButton btn_AcceptedFamilyTask;
	
		// Use this for initialization  
		void Awake ()
		{
				// Set here rather than in OpenUI, so any code that reads self after the prefab is
				// made depends on Awake having run.
				self = this;
	
				TouchCenter.registerListener (this);
				
			  // The Clone node holds the row templates; it is deactivated so the templates never
			  // show, while copies of them are added under the grids.
			  Transform trans = transform.Find("Clone");
				obj_UseCloneTaskItem = trans.Find ("TaskItem").gameObject;
				obj_UseCloneFamilyTaskItem = trans.Find ("FamilyTaskItem").gameObject;
				trans.gameObject.SetActive(false);

				root_Task = transform.Find ("Root_Task");
				root_FamilyTask = transform.Find ("Root_FamilyTask");
				root_Right = transform.Find ("Root_Right");
				lab_NoTask = transform.Find ("Lab_NoTask").GetComponent<UILabel>();

				
				trans = transform.Find ("Top");
			  btn_Close = trans.Find("Btn-Close").GetComponent<UIButton>();

				// Only this branch fills btns_Top and the ordinary list fields, and only the
				// family branch fills the refresh, count and accept fields. Fields of the other
				// layout stay null, which is why later code tests stateUI before using them.
				if (GameData.stateUI == UI_ID_TASK) 
				{//正常任务界面
						btns_Top = new GameObject[2];
						btns_Top[0] = trans.Find("Btn-Accepted").gameObject;
						btns_Top[1] = trans.Find("Btn-AllowAccept").gameObject;
						for (byte i=0; i<btns_Top.Length; i++)
						{
							btns_Top[i].SetActive(true);
						}
						
						root_FamilyTask.gameObject.SetActive(false);
						obj_TaskList = root_Task.Find("List_Task");
						sv_FamilyTaskList = obj_TaskList.GetComponent<UIScrollView>();
						grid_Task = obj_TaskList.Find("Grid").GetComponent<UIGrid>();
				} 
				else if (GameData.stateUI == UI_ID_FAMILY_TASK) 
				{ //家族任务界面
						obj_Title = trans.Find ("Title").gameObject;
						obj_Title.SetActive (true);
						root_Task.gameObject.SetActive (false);
						root_FamilyTask.gameObject.SetActive (true);
						obj_FamilyTaskList = root_FamilyTask.Find ("List_FamilyTask");
						sv_FamilyTaskList = obj_FamilyTaskList.GetComponent<UIScrollView> ();
						grid_FamilyTask = obj_FamilyTaskList.Find ("Grid").GetComponent<UIGrid> ();
						
						Transform target = root_FamilyTask.Find ("Root_FamilyTaskCount");
						btn_RefreshFamilyTask = target.Find("Btn_Refresh").GetComponent<UIButton>();
						lab_NeedDiamond_RefreshFamilyTask = target.Find("Lab_NeedDiamond").GetComponent<UILabel>();
						
						target = target.Find ("Spr_CountBg");
						lab_FamilyTaskCount = target.Find ("Lab_FamilyTaskCount").GetComponent<UILabel> ();
						
						btn_AcceptedFamilyTask = root_FamilyTask.Find ("Btn_Accepted").GetComponent<UIImageButton> ();
						
						// The family layout never uses the "no task" label, so it is hidden once
						// here.
						lab_NoTask.gameObject.SetActive(false);
				}
	
				lab_RightTaskName = root_Right.Find ("Lab_TaskName").GetComponent<UILabel> ();
				lab_RightTaskNote = root_Right.Find ("Lab_TaskNote").GetComponent<UILabel> ();
				lab_RightTaskTarget = root_Right.Find ("Lab_TaskTarget").GetComponent<UILabel> ();
				lab_RightTaskAward1 = root_Right.Find ("Lab_Award1").GetComponent<UILabel> ();
				obj_RightTaskAwardGoods1 = root_Right.Find ("Goods1").gameObject;
				obj_RightTaskAwardGoods2 = root_Right.Find ("Goods2").gameObject;
				btn_GiveUp = root_Right.Find ("Btn_GiveUp").GetComponent<UIImageButton> ();
				
				// Picks the opening tab. Accepted tasks win whenever there are any; otherwise the
				// acceptable tab opens if it has entries. For example, with 0 accepted and 2
				// acceptable tasks, state becomes the acceptable tab and its button is
				// highlighted. With nothing in either array, the accepted tab shows its empty
				// message.
				if (GameData.stateUI == UI_ID_TASK) 
				{
					tasks_AcceptedTask = TaskManager.GetInstance().GetTaskArrByState(GameData.mainRole.Tasks, Task.STATE_TASK.STATE_Accepted);
					tasks_AllowAcceptTask = TaskManager.GetInstance().GetTaskArrByState(GameData.mainRole.Tasks, Task.STATE_TASK.STATE_AllowAccept);
					
					if (tasks_AcceptedTask == null || tasks_AcceptedTask.Length <= 0) 
					{ //无已接任务
						if (tasks_AllowAcceptTask == null || tasks_AllowAcceptTask.Length <= 0) 
						{ //无可接任务
							state = STATE_AcceptedTask;
						} 
						else 
						{
							state = STATE_AllowAcceptTask;
						}
						UIManager.TopBotton(btns_Top, state);
					} 
					else 
					{
						state = STATE_AcceptedTask;
					}
				} 
		}

		// Use this for initialization
		void Start ()
		{
				// The ordinary layout draws from the arrays taken in Awake. The family layout
				// needs Family.FamilyTaskData, where null means the data has not been loaded yet,
				// so a list request is sent and the reply triggers the draw. A role without a
				// family gets an empty list.
				if (GameData.stateUI == UI_ID_TASK) 
				{
						UpDateTaskList ();
				} 
				else if (GameData.stateUI == UI_ID_FAMILY_TASK) 
				{
						if(GameData.mainRole.Family != null)
						{	//有家族
								if (GameData.mainRole.Family.FamilyTaskData == null)
										SendGetFamilyTaskList ();
								else
										UpDateFamilyTaskList ();
						}
				}
		}

		/// <summary>
		/// Clearing self makes the next OpenUI build a fresh instance, which lets Awake choose the
		/// layout again.
		/// </summary>
		public override void DestroyUI ()
		{
				base.DestroyUI ();
				self = null;
		}

		public override void DestroyImmediateUI ()
		{
				base.DestroyImmediateUI ();
				self = null;
		}

		/***
		 * 点击事件
		 */
		public bool OnMyClick (GameObject obj)
		{
				// While the HTTP sender is waiting for a reply, every click is ignored and
				// reported as not handled.
				if (GameData.httpSender.NetNeedWaitResult ())
						return false;

				if (obj == btn_Close.gameObject) {//关闭主界面
						DestroyUI ();
						return true;
				} else if (obj.name.StartsWith ("TaskItem")) {//任务列表项
						ChooseTaskItem (obj);
						return true;
				} else if (obj == btn_GiveUp.gameObject) {//放弃任务
						// The give-up request code is chosen by the task's concrete type. A
						// selected task that is none of the three types sends nothing, but the
						// click still counts as handled.
						if (obj_CurChoosedTask != null) {
								Task task = obj_CurChoosedTask.GetComponent<UILink> ().Task;
								if (task != null) {
									if (task is CommonTask)
									{
										Send_TaskAct(503, task);
									}
									else if (task is FamilyTask)
									{
										Send_TaskAct(2453, task);
									}
									else if(task is RunRingsTask)
									{
										Send_TaskAct(2653, task);
									}
								}
						}
						
						return true;
				} else if (obj.name.StartsWith ("Btn-FindPath")) {//寻径
						GameObject tempObj = obj.transform.parent.gameObject;
						if (tempObj != null && tempObj.name.StartsWith ("TaskItem")) {
								Task task = tempObj.GetComponent<UILink> ().Task;
								if (task != null) {
										DestroyImmediateUI ();
										Games.Game.GetInstance ().GpsByTask (task);
										MainUI.GetInstance().HideMainUiWidget_OnStartMove ();
								}
						}
						
						return true;
				}
				
				if (GameData.stateUI == UI_ID_TASK) 
				{
						// Switching tabs redraws only when the tab actually changes, so clicking
						// the active tab keeps the current selection.
						if (obj == btns_Top [0]) {//已接任务
								if (state != STATE_AcceptedTask) {
										state = STATE_AcceptedTask;
										UpDateTaskList ();
										UIManager.TopBotton (btns_Top, state);
								}
								return true;
						} else if (obj == btns_Top [1]) {//可接任务
								if (state != STATE_AllowAcceptTask) {
										state = STATE_AllowAcceptTask;
										UpDateTaskList ();
										UIManager.TopBotton (btns_Top, state);
								}
								return true;
						}

				} 
				else if (GameData.stateUI == UI_ID_FAMILY_TASK) 
				{
						if (obj == btn_AcceptedFamilyTask.gameObject) {//接受或完成家族任务
								if (obj_CurChoosedTask != null) {
										Task task = obj_CurChoosedTask.GetComponent<UILink> ().Task;
										if (task != null) {
												// An acceptable task is accepted only when the role
												// has no accepted family task, which keeps at most
												// one family task accepted at a time. Any other
												// state is sent as a submit. ChooseTaskItem hides
												// this button for unfinished and already submitted
												// tasks, so in practice this means a finished one.
												if (task.State_Task == Task.STATE_TASK.STATE_AllowAccept) 
												{
														if (TaskManager.GetInstance ().GetTaskByTypeAndState (GameData.mainRole.Tasks, Task.TYPE_TASK.TYPE_Family, Task.STATE_TASK.STATE_Accepted) == null) 
														{
																Send_TaskAct (2451, task);
														} 
														else 
														{
																UI_Alert.ShowAlert ("抱歉，家族任务同时只能接一个", 1f);
														}
												} 
												else 
												{ //已完成，提交任务
														Send_TaskAct (2452, task);
												}
										}
								}
								return true;
						}
						
						if (obj == btn_RefreshFamilyTask.gameObject) {//刷新家族任务
								// Refreshing the offer is refused while a family task is accepted;
								// the player must give it up first.
								if (TaskManager.GetInstance ().GetTaskByTypeAndState (GameData.mainRole.Tasks, Task.TYPE_TASK.TYPE_Family, Task.STATE_TASK.STATE_Accepted) == null) {
										SendRefreshFamilyTask ();						
								} 
								else 
								{
										UI_Alert.ShowAlert ("抱歉，您已接取家族任务，请先放弃", 1f);
								}
								return true;
						}
				}
				
				return false;
		}

		/// <summary>
		/// Presses are never consumed, so other listeners still receive them.
		/// </summary>
		public bool OnMyPress (GameObject obj)
		{
				return false;
		}

		/***
		 * 刷新列表
		 */
		private void UpDateTaskList ()
		{
				// Starts as null and stays null when the chosen tab is empty; in that case only
				// the empty message is shown and the list and detail panels are hidden.
				Task[] tasks = null;

				if (state == STATE_AcceptedTask) {//已接任务
						if (tasks_AcceptedTask == null || tasks_AcceptedTask.Length <= 0) {
								root_Task.gameObject.SetActive (false);
								root_Right.gameObject.SetActive (false);
								lab_NoTask.text = "无已接任务";
								lab_NoTask.gameObject.SetActive (true);
						} else {
								tasks = tasks_AcceptedTask;
								// The give-up button is set from the first task because that row
								// is the one selected when the list is rebuilt. Finished tasks and
								// main-story tasks cannot be given up.
								if (tasks [0].IsFinished) {
										btn_GiveUp.gameObject.SetActive (false);
								} else {
										if(tasks[0].Type_Task == Task.TYPE_TASK.TYPE_Main)
										{	//主角任务不能放弃
												btn_GiveUp.gameObject.SetActive (false);
										}
										else
										{
												btn_GiveUp.gameObject.SetActive (true);
										}
								}
								lab_NoTask.gameObject.SetActive (false);
						}
				} else if (state == STATE_AllowAcceptTask) {//可接任务
						if (tasks_AllowAcceptTask == null || tasks_AllowAcceptTask.Length <= 0) {
								root_Task.gameObject.SetActive (false);
								root_Right.gameObject.SetActive (false);
								lab_NoTask.text = "无可接任务";
								lab_NoTask.gameObject.SetActive (true);
						} else {
								tasks = tasks_AllowAcceptTask;
								btn_GiveUp.gameObject.SetActive (false);
								lab_NoTask.gameObject.SetActive (false);
						}
				}

				if (tasks != null) {
						bool isReLoad = false;
						Sdk.Print.printString (TAG + "UpDateTaskList() tasks.Length=" + tasks.Length + ",childCount=" + grid_Task.transform.childCount);
						// Existing rows are reused when the count matches and every task already
						// has a row, so the current selection survives the redraw. For example, 3
						// tasks against 3 rows holding the same tasks gives no reload, while 3
						// tasks against 2 rows rebuilds everything.
						if (tasks.Length != grid_Task.transform.childCount) 
						{//数量不同则需重新加载
								isReLoad = true;
				Sdk.Print.printString (TAG + "UpDateTaskList() 1111111111111isReLoad=" + isReLoad);
						} 
						else 
						{
								Task[] usedTasks = null;
								// Collects the tasks stored on the current rows so the membership
								// test below can use TaskManager.GetIndexByArr.
								foreach (Transform target in grid_Task.transform) {
										usedTasks = TaskManager.AddTaskToArr(usedTasks, target.gameObject.GetComponent<UILink>().Task);
								}

								if (usedTasks != null) {
										for (int i=0; i<tasks.Length; i++) {
												if (TaskManager.GetIndexByArr(usedTasks, tasks[i]) < 0) {
														isReLoad = true;
				Sdk.Print.printString (TAG + "UpDateTaskList() 22222222222i=" + i);
														break;
												}
										}
								}
						}
		Sdk.Print.printString (TAG + "UpDateTaskList() isReLoad=" + isReLoad);
						if (isReLoad) { //加载可接任务列表
								// A rebuild destroys every old row first, so the selection is then
								// taken by the first new row.
								Tools.DestroyChild (grid_Task.transform);

								int len = tasks.Length;
								for (int i=0; i<len; i++) { //加载新的任务列表
										Task task = tasks [i];
										GameObject obj = NGUITools.AddChild (grid_Task.gameObject, obj_UseCloneTaskItem);

										StringBuilder strBuilder = new StringBuilder ();
										// Builds NGUI colour markup: the name in black, then a
										// coloured suffix. An acceptable task shows its required
										// level when the role's level check fails, or the
										// acceptable mark otherwise; an accepted task shows
										// finished or unfinished.
										strBuilder.Append ("[000000]");
										strBuilder.Append (task.GetName ());

										if (task.State_Task == Task.STATE_TASK.STATE_AllowAccept) {
												if (!task.CheckRoleLv ()) {
														strBuilder.Append ("[ff0000](需要" + task.NeedRoleLv + "级)");
												} else {
														strBuilder.Append ("[4f9aff](可接)");
												}
										} else if (task.State_Task == Task.STATE_TASK.STATE_Accepted) {
												if (task.IsFinished) {
														strBuilder.Append ("[00ff00](已完成)");
												} else {
														strBuilder.Append ("[f0ff00](未完成)");
												}
										}
		
										// Keeps the "TaskItem" prefix that OnMyClick matches and
										// appends the task's grid sort value.
										obj.name = "TaskItem" + task.GetGridSortValue();
										Tools.findObjInChild (obj, "Lab-TaskName").GetComponent<UILabel> ().text = strBuilder.ToString ();

										// The UILink is how clicks, the detail panel and the reuse
										// check above find the task behind a row.
										obj.AddComponent<UILink> ().Task = task;

										// Selecting the first new row fills the right-hand detail
										// panel right away.
										if (i == 0) { //第一个任务选中(加载右边任务介绍面板)
												ChooseTaskItem (obj);
										}
								}
						
								// With hideInactive false, the grid also lays out inactive
								// children when it repositions.
								grid_Task.hideInactive = false;
								grid_Task.Reposition ();

								// Started by name, so renaming DoRefreshSV would break the call
								// without a compile error.
								StartCoroutine ("DoRefreshSV");
						}

						root_Task.gameObject.SetActive (true);
						root_Right.gameObject.SetActive (true);
				}
		}
		
		/// <summary>
		/// Waits until the end of the frame so the grid has been laid out before the scroll views
		/// are reset to their start. Each view is reset only if its field was assigned.
		/// </summary>
		private System.Collections.IEnumerator DoRefreshSV()
		{
			yield return new WaitForEndOfFrame();
			
			if (null != sv_TaskList)
			{
				sv_TaskList.ResetPosition();
			}
			
			if (null != sv_FamilyTaskList)
			{
				sv_FamilyTaskList.ResetPosition();
			}
		}

		/**
		 * 选中某项任务
		 */
		private void ChooseTaskItem (GameObject go)
		{
				// Runs only when the selection changes, so clicking the selected row again does
				// nothing. The background loop walks the grid of the current layout and highlights
				// only the chosen row.
				if (go != obj_CurChoosedTask) {
						obj_CurChoosedTask = go;

						Transform trans = null;
						if (GameData.stateUI == UI_ID_TASK) {
								trans = grid_Task.transform;
						} else if (GameData.stateUI == UI_ID_FAMILY_TASK) {
								trans = grid_FamilyTask.transform;
						}
		
						for (int i=0; i<trans.childCount; i++) {//设置背景是否为选中
								Transform target = trans.GetChild (i);
								UISprite spr = target.Find ("Sprite").GetComponent<UISprite> ();
								if (obj_CurChoosedTask == target.gameObject) {
										spr.spriteName = "menubg_pub10";
								} else {
										spr.spriteName = "menubg_pub17";
								}
						}
		
						Task task = obj_CurChoosedTask.GetComponent<UILink> ().Task;
						if (task != null) { //加载任务介绍
								lab_RightTaskName.text = task.GetName ();
								// The note is shown only for accepted tasks; other states get an
								// empty note.
								if (task.State_Task == Task.STATE_TASK.STATE_Accepted) {
										lab_RightTaskNote.text = task.Note;
								} else {
										lab_RightTaskNote.text = string.Empty;
								}
								lab_RightTaskTarget.text = task.GetFinishCondNote ();
								
								// Both reward slots are hidden first, so a task with fewer goods
								// never leaves an earlier task's goods visible.
								obj_RightTaskAwardGoods1.SetActive (false);
								obj_RightTaskAwardGoods2.SetActive (false);
								// Button states. A finished accepted task hides give-up, and in
								// the family layout the accept button becomes the submit button.
								// An unfinished accepted task can be given up unless it is a
								// main-story task in the ordinary layout. In the family layout, an
								// unaccepted task shows the accept button, and a submitted one
								// hides it.
								if (task.State_Task == Task.STATE_TASK.STATE_Accepted) { //任务已接受
										if (task.IsFinished == true) {//任务可提交
												btn_GiveUp.gameObject.SetActive (false);		
												
												if(GameData.stateUI == UI_ID_FAMILY_TASK)
												{
													Transform trans1 = btn_AcceptedFamilyTask.transform.Find ("Label");
													trans1.GetComponent<UILabel> ().text = "交任务";
												}
										} 
										else 
										{ //任务未完成，可放弃
												if(GameData.stateUI == UI_ID_TASK)
												{
													if(task.Type_Task == Task.TYPE_TASK.TYPE_Main)
													{ //为主任务时不能放弃
														btn_GiveUp.gameObject.SetActive (false);
													}
													else
													{
														btn_GiveUp.gameObject.SetActive (true);
													}
												}
												else if(GameData.stateUI == UI_ID_FAMILY_TASK)
												{
													btn_GiveUp.gameObject.SetActive (true);
													btn_AcceptedFamilyTask.gameObject.SetActive (false);
												}
										}
								} 
								else 
								{ //任务未接受
										btn_GiveUp.gameObject.SetActive (false);
										if(GameData.stateUI == UI_ID_FAMILY_TASK)
										{
											if (task.State_Task == Task.STATE_TASK.STATE_AllowAccept) 
											{
												Transform trans1 = btn_AcceptedFamilyTask.transform.Find ("Label");
												trans1.GetComponent<UILabel> ().text = "接受";
												btn_AcceptedFamilyTask.gameObject.SetActive (true);
											} 
											else if(task.State_Task == Task.STATE_TASK.STATE_End) //已交任务按钮隐藏
											{
												btn_AcceptedFamilyTask.gameObject.SetActive (false);
											}
										}
								}

								//奖励
								Goods[] goods = null;
								StringBuilder strAwardNote = new StringBuilder ();
								// Each reward row starts with a type code. Per the code's own
								// comments, 1 is a role attribute shown as "label:value" from
								// elements 2 and 1, 2 is an item and 3 is equipment, both added as
								// goods rather than text, 4 is a pet shown by name, and 7 is other
								// text. A newline follows every entry except the last, counted
								// against task.Awards.
								object[][] awardsNote = GameTools.GetAwardsNote (task.Awards, null);
								if (awardsNote != null) {
										for (int i=0; i<awardsNote.Length; i++) {
												int type = (int)awardsNote [i][0];
												if (type == 1) {//人物属性
														strAwardNote.Append (awardsNote [i][2] + ":" + awardsNote [i][1]);
												} else if (type == 2) {//道具物品
														goods = Goods.AddGoodsToArr (goods, (Item)awardsNote [i][1]);
												} else if (type == 3) {//装备
														goods = Goods.AddGoodsToArr (goods, (Equip)awardsNote [i][1]);
												} else if (type == 4) {//宠物
														Pet pet = (Pet)awardsNote [i][1];
														strAwardNote.Append ("宠物:" + pet.Name);
												} else if (type == 7) {//其他
														strAwardNote.Append (awardsNote[i][1]);
												}
							  
												if (i < task.Awards.Length - 1) {
														strAwardNote.Append ("\n");
												}
										}
								}

								// Common tasks also have profession-dependent rewards in the same
								// row format. They are appended to the same text and goods, but
								// without the type 7 case.
								if (task is CommonTask) 
								{
									awardsNote = ((CommonTask)task).GetAwardsNote_Profession();
									if (awardsNote != null) {
										for (int i=0; i<awardsNote.Length; i++) {
												int type = (int)awardsNote [i][0];
												if (type == 1) {//人物属性
														strAwardNote.Append (awardsNote [i][2] + ":" + awardsNote [i][1]);
												} else if (type == 2) {//道具物品
														goods = Goods.AddGoodsToArr (goods, (Item)awardsNote [i][1]);
												} else if (type == 3) {//装备
														goods = Goods.AddGoodsToArr (goods, (Equip)awardsNote [i][1]);
												} else if (type == 4) {//宠物
														Pet pet = (Pet)awardsNote [i][1];
														strAwardNote.Append ("宠物:" + pet.Name);
												}
							  
												if (i < task.Awards.Length - 1) {
														strAwardNote.Append ("\n");
												}
										}
									}
								}

								lab_RightTaskAward1.text = strAwardNote.ToString ();

								// Only two slots exist. A third good finds no slot and ends the
								// loop, so with 3 goods only the first two are shown.
								if (goods != null) { //物品奖励
										for (byte i=0; i<goods.Length; i++) {
												GameObject goodsObj = null;
												Goods goodData = goods [i];
												if (i == 0) {
														goodsObj = obj_RightTaskAwardGoods1;
												} else if (i == 1) {
														goodsObj = obj_RightTaskAwardGoods2;
												}

												if (goodsObj == null) {
														break;
												}

												string goodsName = goodData.GoodsName;
												UILabel goodsLabName = Tools.findObjInChild (goodsObj, "Lab-Name").GetComponent<UILabel> ();
												bool isEquip = false;
												// Common equipment gets a quality colour prefix and
												// shows no count. Other goods show their count both
												// in the count label and as a suffix, so 5 of an
												// item named Potion reads "Potionx5".
												if (Goods.IsEquipType (goodData.GoodsType)) {
													isEquip = true;
													if(isEquip && goodData.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
													{
														Equip_Com equipCom = (Equip_Com)goodData;
			                            				string color = Equip_Com.GetColorByQualNum(equipCom.Quality);
														goodsName = color + goodData.GoodsName;
													}
												}

												UITexture texGoodsIcon = Tools.findObjInChild (goodsObj, "Tex-Icon").GetComponent<UITexture> ();
												string iconName = goodData.GetIcon();
												Tools.SetUITexture (texGoodsIcon, iconName, false);

												UILabel labCount = Tools.findObjInChild (goodsObj, "Lab-Count").GetComponent<UILabel> ();
												if (isEquip) {
														labCount.gameObject.SetActive (false);
												} else {
														labCount.gameObject.SetActive (true);
														labCount.text = string.Empty + goodData.Count;
														goodsName = goodsName + "x" + goodData.Count;
												}
												
												goodsLabName.text = goodsName;
												
												goodsObj.SetActive (true);
										}
								}
						}
				}
		}

		/***
		 * 刷新家族任务列表
		 */
		private void UpDateFamilyTaskList ()
		{
				// Does nothing until family task data has been loaded by a list or refresh reply.
				if (GameData.mainRole.Family == null || GameData.mainRole.Family.FamilyTaskData == null) {
						return;
				}
		
				List<Task> familyTasks = new List<Task> ();
				// Each FamilyTaskData row is [task number, star level]. A task the role already
				// holds is reused so its real state shows. Otherwise a new FamilyTask is made with
				// that star level and marked acceptable.
				for (int i=0; i<GameData.mainRole.Family.FamilyTaskData.Length; i++) {
						int taskNum = GameData.mainRole.Family.FamilyTaskData [i] [0];
						Task task = TaskManager.GetTaskByNum (GameData.mainRole.Tasks, taskNum, "FamilyTask");
						if (task == null) {
								task = new FamilyTask (GameData.mainRole, taskNum);
								((FamilyTask)task).StarLv = GameData.mainRole.Family.FamilyTaskData [i] [1];
								task.State_Task = Task.STATE_TASK.STATE_AllowAccept;
						}
			
						familyTasks.Add (task);
				}
		
				// Unlike UpDateTaskList, the family list is always rebuilt, so after every server
				// reply the selection returns to the first row.
				Tools.DestroyChild (grid_FamilyTask.transform);
				for (int i=0; i<familyTasks.Count; i++) {
						Task task = familyTasks [i];
						FamilyTask familyTask = (FamilyTask)task;
						GameObject obj = NGUITools.AddChild (grid_FamilyTask.gameObject, obj_UseCloneFamilyTaskItem);
						obj.name = "TaskItem" + task.GetGridSortValue();
						obj.SetActive (true);
						StringBuilder strBuilder = new StringBuilder ();
						strBuilder.Append ("[000000]");
						strBuilder.Append (task.GetName ());
						GameObject objBtnFindPath = obj.transform.Find ("Btn-FindPath").gameObject;
						// The find-path button stays visible only for accepted tasks that are not
						// yet finished; submitted, finished and unaccepted tasks hide it.
						if (familyTask.State_Task == Task.STATE_TASK.STATE_End) {//已交
								strBuilder.Append ("(已交)");
								objBtnFindPath.SetActive (false);
						} else if (familyTask.State_Task == Task.STATE_TASK.STATE_Accepted) {//已接
								if (familyTask.IsFinished) {
										strBuilder.Append ("(已完成)");
										objBtnFindPath.SetActive (false);
								}
						} else if (familyTask.State_Task == Task.STATE_TASK.STATE_AllowAccept) {//未接
								objBtnFindPath.SetActive (false);
						}
						obj.transform.Find ("Lab-TaskName").GetComponent<UILabel> ().text = strBuilder.ToString ();
						Transform trans = obj.transform.Find ("Star");
						// The Star node holds children named Sprite1, Sprite2 and so on; those
						// numbered above the star level are hidden. With 5 sprites and StarLv 2,
						// sprites 3 to 5 are hidden.
						for (int starCount=0; starCount<trans.childCount; starCount++) {
								Transform target = trans.Find ("Sprite" + (starCount + 1));
								if (starCount + 1 > familyTask.StarLv) {
										target.gameObject.SetActive (false);	
								}
						}
						obj.AddComponent<UILink> ().Task = task;
			
						if (i == 0) { //第一个任务选中(加载右边任务介绍面板)
								ChooseTaskItem (obj);
						}
				}
				grid_FamilyTask.hideInactive = false;
				grid_FamilyTask.Reposition ();
				StartCoroutine ("DoRefreshSV");
		
				// The limit comes from the level of the family's task building. The count turns
				// red once it reaches the limit, so 3 / 5 shows green and 5 / 5 shows red.
				int maxCount = FamilyTask.GetMaxFamilyTaskCount (GameData.mainRole.Family.GetBuildingLevel (Family.FamilyBuildingType.FBT_TASK));
				if (GameData.mainRole.EndFamilyTaskCount < maxCount) {
						lab_FamilyTaskCount.text = "[00ff00]" + GameData.mainRole.EndFamilyTaskCount + " [ffffff]/ " + maxCount;
				} else {
						lab_FamilyTaskCount.text = "[ff0000]" + GameData.mainRole.EndFamilyTaskCount + " [ffffff]/ " + maxCount;
				}
				
				// Shows the price of the next refresh: with RefreshFamilyTaskCount 2, the price
				// for refresh number 3 is shown.
				int refreshtaskTimes = GameData.mainRole.Family.RefreshFamilyTaskCount + 1;
				int needDiamond = FamilyTask.GetRefreshFamilyTaskNeed( refreshtaskTimes); //刷新家族任务需要的钻石
				lab_NeedDiamond_RefreshFamilyTask.text = "[ff0000]" + needDiamond;
		}

		/***
		 * 发送任务请求
		 */
		private void Send_TaskAct (int act, Task task)
		{
				// Every request starts with the action code, the server time and the session id,
				// written as empty when null. Most actions then write the task number. The
				// run-rings give-up writes nothing more.
				DataOutputStream dos = new DataOutputStream ();
				dos.writeShort (act);
				dos.writeLong (GameData.GetServerTime ());
				dos.writeUTF (GameData.sessionId != null ? GameData.sessionId : string.Empty);

				string sendDebugInfo = string.Empty;
				if (act == 503) {//发送放弃任务
						dos.writeInt (task.Number);
						sendDebugInfo = "发送放弃任务" + task.Number;
				} 
				else if (act == 2453) 
				{//发送放弃家族任务
						dos.writeInt (task.Number);
						sendDebugInfo = "发送放弃家族任务" + task.Number;
				}
				else if (act == 2653)
				{//发送放弃跑环任务
						sendDebugInfo = "发送放弃跑环任务";
				}
				else if (act == 2451) 
				{//发送接受家族任务
						dos.writeInt (task.Number);
						sendDebugInfo = "发送接受家族任务" + task.Number;
				} 
				else if (act == 2452) 
				{//发送交家族任务
						dos.writeInt (task.Number);
						sendDebugInfo = "发送交家族任务" + task.Number;
				}

				Print.printString (TAG + sendDebugInfo);
				// The task is passed as the extra object, and it comes back as objEx in callBack
				// so the reply handler knows which task the request was about.
				GameData.httpSender.send (act, dos.toByteArray (), this, sendDebugInfo, task, true, 4000L);
		}
		
		/**
	   * 发送刷新家族任务
	   */
		private void SendRefreshFamilyTask ()
		{
			// Same header as Send_TaskAct with no payload; there is no task to pass back, so the
			// reply is handled using the role's data alone.
			short act = 2455;
			
				DataOutputStream dos = new DataOutputStream ();
				dos.writeShort (act);
				dos.writeLong (GameData.GetServerTime ());
				dos.writeUTF (GameData.sessionId != null ? GameData.sessionId : string.Empty);

				string sendDebugInfo = "发送刷新家族任务";
				Print.printString (TAG + sendDebugInfo);
				GameData.httpSender.send (act, dos.toByteArray (), this, sendDebugInfo, null, true, 4000L);
		}
		
		/// <summary>
		/// Requests the current family task offer along with the refresh count; the reply replaces
		/// FamilyTaskData entirely.
		/// </summary>
		private void SendGetFamilyTaskList ()
		{
			short act = 2454;
			
				DataOutputStream dos = new DataOutputStream ();
				dos.writeShort (act);
				dos.writeLong (GameData.GetServerTime ());
				dos.writeUTF (GameData.sessionId != null ? GameData.sessionId : string.Empty);

				string sendDebugInfo = "发送获取家族任务列表";
				Print.printString (TAG + sendDebugInfo);
				GameData.httpSender.send (act, dos.toByteArray (), this, sendDebugInfo, null, true, 4000L);
		}

		public void callBack (int act, int result, string strData)
		{
		}

		/// <summary>
		/// Result 0 means success and is dispatched by action code; result 1 shows strData as the
		/// server's message; other results are only logged. Any exception thrown while handling is
		/// caught and printed, so a bad reply cannot escape this listener.
		/// </summary>
		public void callBack (int act, int result, string strData, string sendDebugInfo, object objEx)
		{
				try {
						Print.printString (TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
						if (result == 0) {
								if (act == 503 || act == 2453 || act == 2653) { //放弃任务
										GiveUpTaskSuccess ((Task)objEx, act, strData);
								} else if (act == 2451) { //接家族任务
										// Accept reply: goods in the reply are applied, the task
										// is accepted locally, and the buttons swap to give-up
										// without a list redraw.
										JSONObject jb = JSON.Load (strData);
										if (jb != null && jb.Count > 0) {
												Goods.UpdateGoodsByJson (act, 1, jb,  GameData.mainRole);
										}
					
										TaskManager.GetInstance ().AccpetTask ((Task)objEx);
					
										btn_GiveUp.gameObject.SetActive (true);
										btn_AcceptedFamilyTask.gameObject.SetActive (false);
					
								} else if (act == 2452) { //提交家族任务
										// Submit reply layout: element 0 holds goods, element 1
										// holds other rewards, and an optional element 2 is a
										// [number, star level] pair for a newly offered task. The
										// new pair is appended before the submitted entry is
										// removed, so it survives the removal.
										JSONObject jbTotal = JSON.Load (strData);
										if (jbTotal != null) {
												if (jbTotal.Count > 0)
														Goods.UpdateGoodsByJson (502, 1, jbTotal[0],  GameData.mainRole);
												
												if (jbTotal.Count > 1) {
														GameData.UpdateGoodsPetEtcByJson (502, 1, jbTotal[1]);
												}
												
												if (jbTotal.Count > 2) {//接新的家族任务
														JSONObject jb = jbTotal [2];
														int taskNum = (int)jb [0];
														int taskStarLv = (int)jb [1];
														GameData.mainRole.Family.FamilyTaskData = Sdk.ext<int>.AddOrMake(GameData.mainRole.Family.FamilyTaskData,  new int[]{taskNum, taskStarLv}, 1);
												}
										}
										
										FamilyTask familyTask = (FamilyTask)objEx;
										TaskManager.GetInstance ().FinishTask (GameData.mainRole, familyTask);
										
										// Removes only the first offer row whose number and star
										// level both match the submitted task, so a duplicate
										// offer with another star level is kept.
										for (int i=0; i<GameData.mainRole.Family.FamilyTaskData.Length; i++) {
												int num = GameData.mainRole.Family.FamilyTaskData [i] [0];
												int starLv = GameData.mainRole.Family.FamilyTaskData [i] [1];
												if (num == familyTask.Number && starLv == familyTask.StarLv) {
														GameData.mainRole.Family.FamilyTaskData = Sdk.ext<int>.RemoveFromArrByIndex (GameData.mainRole.Family.FamilyTaskData,  i);
														break;
												}
										}
										
										UpDateFamilyTaskList ();
								} else if (act == 2455) { //刷新家族任务
										// Refresh reply: every family task is first removed from
										// the role's tasks, then FamilyTaskData is replaced with
										// the pairs from the reply.
										Task[] oldTask = TaskManager.GetInstance().GetTaskByType(GameData.mainRole.Tasks, Task.TYPE_TASK.TYPE_Family);
										if(oldTask != null)
										{//先将老的家族任务移除
											for(int o=0; o<oldTask.Length; o++)
											{
												GameData.mainRole.Tasks = Sdk.ext<Task>.RemoveFromArr(GameData.mainRole.Tasks, oldTask[o]);
											}
										}
										
										JSONObject jbTotal = JSON.Load (strData);
										if (jbTotal != null) {
												GameData.mainRole.Family.FamilyTaskData = null;
												for (int i=0; i<jbTotal.Count; i++) {
														JSONObject jb = jbTotal [i];
														int taskNum = (int)jb [0];
														int taskStarLv = (int)jb [1];
														GameData.mainRole.Family.FamilyTaskData = Sdk.ext<int>.AddOrMake(GameData.mainRole.Family.FamilyTaskData,  new int[]{taskNum, taskStarLv}, 1);
												}
										}
					
										//更新钻石和刷新消耗
										int refreshtaskTimes = GameData.mainRole.Family.RefreshFamilyTaskCount + 1;
										// The price is computed from the count before it is
										// incremented: with a count of 0, the first-refresh price
										// is deducted and the count becomes 1, so the redraw then
										// shows the second-refresh price.
										int needDiamond = FamilyTask.GetRefreshFamilyTaskNeed (refreshtaskTimes); //刷新家族任务需要的钻石
										GameData.mainRole.AddDiamond (- needDiamond, act, 1, "刷新家族任务消耗", true);
										GameData.mainRole.Family.RefreshFamilyTaskCount ++;
										GameData.mainRole.AddCurScheduleByID(11, 1);
										
										UpDateFamilyTaskList ();
								} else if (act == 2454) { //查询家族任务列表
										// List reply: element 0 is the refresh count and element 1
										// is the array of [number, star level] pairs. Tasks the
										// role already holds get their star level updated so the
										// star display matches the offer.
										JSONObject jbTotal = JSON.Load (strData);
										if (jbTotal != null) {
												GameData.mainRole.Family.FamilyTaskData = null;
												GameData.mainRole.Family.RefreshFamilyTaskCount = (int)jbTotal [0];
												JSONObject jbTaskArr = jbTotal [1];
												for (int i=0; i<jbTaskArr.Count; i++) {
														JSONObject jb = jbTaskArr [i];
														int taskNum = (int)jb [0];
														int taskStarLv = (int)jb [1];
														Task task = TaskManager.GetTaskByNum(GameData.mainRole.Tasks, taskNum, "FamilyTask");
														if(task != null)
														{
															((FamilyTask)task).StarLv = taskStarLv;
														}
														
														GameData.mainRole.Family.FamilyTaskData = Sdk.ext<int>.AddOrMake(GameData.mainRole.Family.FamilyTaskData,  new int[]{taskNum, taskStarLv}, 1);
												}
										}
					
										UpDateFamilyTaskList ();
								}
						} else if (result == 1) {
								UI_Alert.ShowAlert (strData, 1f);
						}
				} catch (Exception e) {
						Print.printException (e);
				}
		}

		/***
		 * 放弃任务成功
		 */
		private void GiveUpTaskSuccess (Task task, int act, string data)
		{
				// In the ordinary layout, the local arrays change by task type. A common task
				// returns to the acceptable array after its recorded events with numbers above 0
				// are removed. A family task only leaves the accepted array. A run-rings task
				// applies goods from reply element 0, and when element 1 exists it builds the next
				// task and re-reads the acceptable array from the role's tasks.
				TaskManager.GetInstance ().GiveUpTask (GameData.mainRole, task);

				if (GameData.stateUI == UI_ID_TASK) {
						if(task is CommonTask)
						{
								CommonTask commonTask = (CommonTask)task;
								if(commonTask.RecoverEventNum != null)
								{	//移除任务保存的事件
									for(int i=0; i<commonTask.RecoverEventNum.Length; i++)
									{
										if(commonTask.RecoverEventNum[i] > 0)
										{
											MyEventManager.RemoveFinishedEvent(GameData.mainRole, commonTask.RecoverEventNum[i]);
										}
									}
								}
						
								tasks_AcceptedTask = TaskManager.RemoveTaskFromArr (tasks_AcceptedTask, task);
								tasks_AllowAcceptTask = TaskManager.AddTaskToArr (tasks_AllowAcceptTask, task);
						}
						else if(task is FamilyTask)
						{
							tasks_AcceptedTask = TaskManager.RemoveTaskFromArr (tasks_AcceptedTask, task);
						}
						else if(task is RunRingsTask)
						{
								tasks_AcceptedTask = TaskManager.RemoveTaskFromArr (tasks_AcceptedTask, task);
								
								JSONObject jb = JSON.Load(data);
								if(jb.Count > 0)
								{
									Goods.UpdateGoodsByJson(act, 1, jb[0], GameData.mainRole);
								}
								if(jb.Count > 1)
								{
									new RunRingsTask(GameData.mainRole, jb[1]);
									tasks_AllowAcceptTask = TaskManager.GetInstance().GetTaskArrByState(GameData.mainRole.Tasks, Task.STATE_TASK.STATE_AllowAccept);
									MainUI.GetInstance().Update_TaskFrame();
								}
						}

						// After any give-up, the ordinary layout returns to the accepted tab and
						// redraws it.
						state = STATE_AcceptedTask;
						UpDateTaskList ();
				} 
				else if (GameData.stateUI == UI_ID_FAMILY_TASK) 
				{
						// The family layout does not redraw its list; only the task is set back to
						// acceptable and the buttons swap so it can be accepted again.
						task.State_Task = Task.STATE_TASK.STATE_AllowAccept;
	  				btn_GiveUp.gameObject.SetActive (false);
	  				btn_AcceptedFamilyTask.gameObject.SetActive (true);
				}
		}
}
