/*
 * Drives the NPC conversation window. OpenUI reuses or builds the single instance, fills in the
 * NPC's name, portrait, text and affinity stars, and builds two lists of clickable rows: plain and
 * warp options from NPC config and the map portal tables, and task options from the tasks tied to
 * that NPC. OnMyClick handles a click by option type: it runs a scripted event, opens another UI,
 * starts a battle, warps, or shows the accept/turn-in page built by EventEndNextDialog. Server
 * requests go out through httpSender with this object as listener; callBack starts coroutines that
 * play a shared effect and update task and goods data, then OnTimeOut starts a follow-up event or
 * closes through DestroyUI. curOpt and type_ExecuteNpcDialogEvent must be set before any event or
 * request starts, because the later steps read them to decide what happens next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Games;
using Sdk;
using UnityEngine;

/// <summary>
/// Acts as a UI window, as the network listener for every request it sends, and as a touch listener
/// that Awake registers with TouchCenter.
/// </summary>
public class NpcDialogUI : UI, NetListener, NetListenerEx, TouchListener
{
	private const string TAG = "NpcDialogUI ";
	/// <summary>
	/// Caps how many task rows SetOpt_Task builds from the NPC's task list. The run-rings shortcut
	/// row is appended after that loop, so the task list can reach four entries.
	/// </summary>
	private const byte maxOptionCount = 3;//最大选项数量
	private static string pfbName = "UI_NpcDialog";
	public const string color_NotEnough = "ff0000";
	public const string color_Complete = "00ff00";
	public const string color_CanAccept = "4f9aff";
	public const string color_Accepted = "f0ff00";
	/// <summary>
	/// The single live window. Awake sets it, OpenUI and callBack read it, and DestroyUI clears it
	/// only when the window really closes, so the next OpenUI call loads the prefab again.
	/// </summary>
	static NpcDialogUI self;

	UIImageButton iBtn_Close;
	UITexture tex_NpcHead;
	UILabel lab_NpcName;
	UILabel lab_DialogText;
	UIImageButton iBtn_Accept;

	Transform tm_CommonOpt_Clone;
	Transform tm_TaskOpt_Clone;

	Transform root_NpcDialogAward;
	UISprite spr_AwardBg;
	UISprite spr_TaskNameBg;
	UILabel lab_NpcDialogAwardTaskName;
	UILabel lab_Clone_NpcDialogAward;
	GameObject obj_Clone_TaskAwardGoods;

	UILabel lab_NpcGoodFeeling;
	Transform tm_StarRoot;
	UISprite[] sprs_Star;

	Npc npc;

	Transform root_AllOpt;

	/// <summary>
	/// Holds plain and warp rows. Each Option owns a cloned row object, which must be destroyed
	/// before the list is cleared or dropped.
	/// </summary>
	List<Option> opts_Common;
	/// <summary>
	/// Holds task rows plus the optional run-rings shortcut row.
	/// </summary>
	List<Option> opts_Task;
	/// <summary>
	/// The last clicked option. It is a struct, so this is a copy. The Accept button,
	/// EventEndNextDialog, the network handlers and OnTimeOut all read its task long after the
	/// click.
	/// </summary>
	Option curOpt;

	/// <summary>
	/// Tells EventEndNextDialog what to do once a scripted event returns. OpenUI resets it to
	/// Type_None, and a press on the window only closes it while the value is Type_None.
	/// </summary>
	Type_ExecuteNpcDialogEvent type_ExecuteNpcDialogEvent;
	/// <summary>
	/// The task to path-find to once the window truly closes. DestroyUI keeps it while newly opened
	/// functions are still pending.
	/// </summary>
	Task task_Accepted;
	/// <summary>
	/// A task that was just turned in. It makes DestroyUI check whether the main quest points back
	/// at this NPC and, if so, reopen the dialog instead of closing.
	/// </summary>
	Task task_Finished;
	/// <summary>
	/// True when the talk-condition option started a scripted event. It decides whether the server
	/// reply or EventEndNextDialog closes the window, so only one of them does.
	/// </summary>
	bool isHaveEvent_CompleteTaskCond_NpcDialog;

	/// <summary>
	/// Chooses which effect PlayAni shows and which branch OnTimeOut takes. Value 3 is set inside
	/// OnTimeOut to chain a level-up effect after a turn-in.
	/// </summary>
	int aniType = 0;//1=接任务动画，2=交任务动画
	/// <summary>
	/// The effect objects are static, so they outlive each window; PlayAni creates each one on
	/// first use and reactivates it afterwards.
	/// </summary>
	static GameObject obj_Ani_Accepted;
	static GameObject obj_Ani_Finished;
	/// <summary>
	/// 升级动画
	/// </summary>
	static GameObject obj_Ani_LvUp;
	/// <summary>
	/// 任务是否导致玩家升级
	/// </summary>
	public static bool isTaskLvUp = false;

	/// <summary>
	/// While set, OnMyClick refuses every common option except the one at indexOpt_DrawFingerClick;
	/// obj_FingerAni is the hint effect drawn over that row.
	/// </summary>
	bool isDrawFinger;//是否画手指
	int indexOpt_DrawFingerClick;
	GameObject obj_FingerAni;

	/// <summary>
	/// 跳过播放对话响声
	/// </summary>
	public static bool isNoPlayNpcSound;


	/// <summary>
	/// Returns null whenever no dialog is open, because DestroyUI clears self.
	/// </summary>
	public static NpcDialogUI GetInstance()
	{
		return self;
	}

	/// <summary>
	/// Looks up child widgets by hierarchy name, so renaming a node in the prefab breaks these Find
	/// calls. It also hides the templates and the award pieces that later code clones.
	/// </summary>
	void Awake()
	{
		self = this;

		// Registering here is what routes touches to OnMyClick and OnMyPress.
		TouchCenter.registerListener(this);//注册触碰监听

		iBtn_Close = transform.Find("Btn_Close").GetComponent<UIImageButton>();
		iBtn_Close.gameObject.SetActive(false);
		tex_NpcHead = transform.Find("Tex_NpcHead").GetComponent<UITexture>();
		lab_NpcName = transform.Find("Lab_NpcName").GetComponent<UILabel>();
		lab_DialogText = transform.Find("Lab_DialogText").GetComponent<UILabel>();
		iBtn_Accept = transform.Find("Btn_Accept").GetComponent<UIImageButton>();
		iBtn_Accept.transform.gameObject.SetActive(false);

		// The Clone container stays inactive; its Opt_Common and Opt_Task children serve only as
		// templates for the option rows.
		Transform tm_Clone = transform.Find("Clone");
		tm_Clone.gameObject.SetActive(false);
		tm_CommonOpt_Clone = tm_Clone.Find("Opt_Common");
		tm_TaskOpt_Clone = tm_Clone.Find("Opt_Task");

		root_AllOpt = transform.Find("Root_AllOpt");

		root_NpcDialogAward = transform.Find("Root_NpcDialogAward");
		spr_AwardBg = root_NpcDialogAward.Find("Spr_AwardBg").GetComponent<UISprite>();
		spr_TaskNameBg = root_NpcDialogAward.Find("Spr_TaskNameBg").GetComponent<UISprite>();
		lab_NpcDialogAwardTaskName = spr_TaskNameBg.transform.Find("Lab_TaskName").GetComponent<UILabel>();
		lab_Clone_NpcDialogAward = root_NpcDialogAward.Find("Lab_Award").GetComponent<UILabel>();
		lab_Clone_NpcDialogAward.gameObject.SetActive(false);
		obj_Clone_TaskAwardGoods = root_NpcDialogAward.Find("Goods").gameObject;
		obj_Clone_TaskAwardGoods.SetActive(false);

		task_Accepted = null;
		task_Finished = null;

		lab_NpcGoodFeeling = transform.Find("Lab_GoodFeeling").GetComponent<UILabel>();
		tm_StarRoot = transform.Find("Star"); 
		// The three star sprites are found by the names Spr1 to Spr3 under Star;
		// SetGoodFeelingStarSpr sets how full each one is.
		sprs_Star = new UISprite[3];
		for(byte i = 0; i < sprs_Star.Length; i++)
		{
			sprs_Star[i] = tm_StarRoot.Find("Spr"+(i+1)).GetComponent<UISprite>();
		}
	}

	/// <summary>
	/// 挤压对NPC对话窗口
	/// </summary>
	/// <param name="isDown">是否按下.</param>
	void OnPress(bool isDown)
	{
		// While no event flow is pending, a press more than 120 scaled pixels above the bottom of
		// the screen closes the window. Unity measures mousePosition.y from the bottom, so presses
		// in the bottom strip are ignored.
		if(isDown)
		{
			if(type_ExecuteNpcDialogEvent == Type_ExecuteNpcDialogEvent.Type_None)
			{
				if(Input.mousePosition.y > 120 * Tools._GameScreenHeightScale)
				{
					DestroyUI();
				}
			}
		}
	}

	/// <summary>
	/// Returns true when the click was handled here, and false to let other listeners see it.
	/// </summary>
	public bool OnMyClick(GameObject obj)
	{
		// While a request still waits for its reply, clicks pass through, so a second accept or
		// turn-in cannot be sent.
		if(GameData.httpSender.NetNeedWaitResult())
		{
			return false;//返回false表示，没处理，向下传递事件
		}

		if(obj == iBtn_Close.gameObject)
		{
			DestroyUI();
			return true;
		}

		// Rows are named Opt_Common_ or Opt_Task_ when built, so this prefix matches both lists.
		// The clicked row is then found by object identity, checking the common list first.
		if(obj.name.StartsWith("Opt_"))
		{
			int index = -1;
			//普通选项
			if(opts_Common != null)
			{
				for(int i=0;i< opts_Common.Count;i++)
				{
					if(opts_Common[i].obj_opt == obj)
					{
						index = i;
						break;
					}
				}
				if(index >= 0)
				{
					// During the finger guide, any other common row only raises an alert. Task
					// rows skip this check.
					if(isDrawFinger && index != indexOpt_DrawFingerClick)
					{
						UI_Alert.ShowAlert("请点击手指的选项",1);
						return true;
					}

					// Clicking the guided row ends the guide and removes the hint effect.
					isDrawFinger = false;
					indexOpt_DrawFingerClick = -1;
					Destroy(obj_FingerAni);

					curOpt = opts_Common[index];
				}
			}
			//任务选项
			if(index < 0 && opts_Task != null)
			{
				for(int i=0;i< opts_Task.Count;i++)
				{
					if(opts_Task[i].obj_opt == obj)
					{
						index = i;
						break;
					}
				}
				if(index >= 0)
				{
					curOpt = opts_Task[index];
				}
			}

			// If the object is in neither list, the click is still consumed and curOpt keeps its
			// previous value.
			if(index < 0)
			{
				return true;
			}

			//等级不足
			if(curOpt.optType == NpcDialogUI.Type_Option.Type_LvNotEnough)
			{
				
			}
			//已接未完成
			else if(curOpt.optType == NpcDialogUI.Type_Option.Type_Accepted)
			{
				// Accepted but not yet done: the window closes first, then the game path-finds
				// toward the task's target.
				DestroyUI();
				Games.Game.GetInstance().GpsByTask(curOpt.task);
			}
			//可完成
			else if(curOpt.optType == NpcDialogUI.Type_Option.Type_Complete)
			{
				// Setting Type_Finish before the event starts lets EventEndNextDialog show the
				// turn-in page, whether it runs right away or after the event. The window is
				// hidden while the event plays and shown again there.
				type_ExecuteNpcDialogEvent = NpcDialogUI.Type_ExecuteNpcDialogEvent.Type_Finish;
				if(curOpt.myEvent != null)
				{
					MyEventManager.GetInstance().StartEvent(curOpt.myEvent,Globals.mainCamera);
					gameObject.SetActive(false);
				}//if not
				else
				{
					EventEndNextDialog();
				}
			}
			//可接
			else if(curOpt.optType == Type_Option.Type_AllowAccept)
			{
				// Same flow as turn-in, but Type_Accept makes EventEndNextDialog build the accept
				// page with the task's AcceptNote.
				type_ExecuteNpcDialogEvent = NpcDialogUI.Type_ExecuteNpcDialogEvent.Type_Accept;
				
				if(Print.isPrint)
				{
					Print.printString("NpcDialogUI 接任务前事件="+curOpt.myEvent);
				}
				
				if(curOpt.myEvent != null)
				{
					MyEventManager.GetInstance().StartEvent(curOpt.myEvent,Globals.mainCamera);
					gameObject.SetActive(false);
				}//if not
				else
				{
					EventEndNextDialog();
				}
			}
			//已接未完成，对话条件完成
			else if(curOpt.optType == Type_Option.Type_Accepted_NpcDialogComplete)
			{
				// The request goes out first. If no event exists, the 505/2654 reply closes the
				// window, because the Type_CompleteTaskCond_NpcDialog branch of EventEndNextDialog
				// does nothing while the flag is false. If an event exists, the reply leaves the
				// window open and EventEndNextDialog closes it after the event.
				SendCompleteTaskCond_NpcDialog(curOpt.task,npc);

				type_ExecuteNpcDialogEvent = Type_ExecuteNpcDialogEvent.Type_CompleteTaskCond_NpcDialog;
				isHaveEvent_CompleteTaskCond_NpcDialog = false;

				if(curOpt.myEvent != null)
				{
					isHaveEvent_CompleteTaskCond_NpcDialog = true;
					MyEventManager.GetInstance().StartEvent(curOpt.myEvent,Globals.mainCamera);
					gameObject.SetActive(false);
				}
				else
				{
					EventEndNextDialog();
				}
			}
			//已接：战斗未完成
			else if(curOpt.optType == Type_Option.Type_Accepted_EventBattleWinComplete)
			{
				// SetOpt_Task stored only the battle number in actId. The option's event is handed
				// to the Game object for use after the win, and the window closes right away.
				int battleNum = curOpt.actId[0];
				Games.Game.GetInstance().SendBattle(1553,battleNum);

				Games.Game.GetInstance().myEvent_EventBattleWin = curOpt.myEvent;

				//这个用事件告诉NpcDialogUI
				DestroyUI();
			}
			//通用的一般执行act
			else if(curOpt.optType == NpcDialogUI.Type_Option.Type_Common)
			{
				// A common option with its own event only starts that event; none of the actId
				// handling below runs.
				if(curOpt.myEvent != null)
				{
					MyEventManager.GetInstance().StartEvent(curOpt.myEvent,Globals.mainCamera);
					DestroyUI();
				}
				else
				{
					// actId holds the function number in element 0 and an optional target in
					// element 1. A positive value opens a UI, 0 just closes, -1 starts a battle,
					// and -2 is the run-rings shortcut. A null actId counts as 0.
					int functionNum = 0;
					int functionTargetNum = 0;
					if(curOpt.actId != null)
					{
						functionNum = curOpt.actId[0];
						if(curOpt.actId.Length >= 2)
						{
							functionTargetNum = curOpt.actId[1];
						}
					}

					if(functionNum > 0)//功能
					{
						object functionData = null;

						// The data handed to the opened UI depends on the function: the NPC itself
						// for the gift function, true for the two noted functions, and the target
						// number otherwise.
						if(functionNum == 906)//NPC赠送
						{
							functionData = npc;
						}
						else if(functionNum == 309 || functionNum == 312)//魔塔和仓库
						{
							functionData = true;
						}
						else
						{
							functionData = functionTargetNum;
						}

						// An empty result means the UI may open. The text "0" means it is refused
						// without a message; any other text is shown as an alert, and the dialog
						// stays open in both refusal cases.
						string res = UIManager.IsAllowOpenUI(functionNum,functionData);
						if(!string.IsNullOrEmpty(res))
						{
							if(!"0".Equals(res))
							{
								UI_Alert.ShowAlert(res,1);
							}
						}
						else 
						{
							// The dialog closes before the new UI opens. The camera is moved only
							// if the UI really opened and this option has a camera pose.
							DestroyUI();
							bool isOpen = UIManager.OpenUI(functionNum,null,functionData,true);
							if(isOpen && curOpt.cameraPos_OpenUI != null)
							{
								OpenMainCameraLookNpc(curOpt.cameraPos_OpenUI);
							}
						}
					}
					else if(functionNum == 0)//无
					{
						DestroyUI();
					}
					else if(functionNum == -1)//战斗
					{
						// The battle request depends on the NPC type; NPC types not listed here
						// send nothing and just close.
						if(npc.Type_Npc == Npc.TYPE_NPC.TYPE_CopyMapNpc)
						{
							Games.Game.GetInstance().SendBattle(2868,0);
						}//if 副本NPC
						else if(npc.Type_Npc == Npc.TYPE_NPC.TYPE_FamilyBlessNpc)
						{
							// When the role's bless award mark equals the family's call time, the
							// current trial is already cleared, so no battle is sent.
							if(GameData.mainRole.BlessBossAwardMark == GameData.mainRole.Family.CallTime)
							{
								UI_Alert.ShowAlert("您已通过本次神兽的试炼，请等待下次！",1);
							}
							else
							{
								Games.Game.GetInstance().SendBattle(1806, npc.BattleNumber[0]);
							}
						}//if 家族祝福NPC
						else if(npc.Type_Npc == Npc.TYPE_NPC.TYPE_DailyBossNpc)
						{
							// Each DailyBossData row is matched on element 0 against the NPC's
							// battle number; only when element 2 is 0 or 2 is the battle sent. The
							// window closes below either way, even after an alert.
							for(int i = 0; DailyBossUI.DailyBossData != null && i < DailyBossUI.DailyBossData.Length; i++)
							{
								if(npc.BattleNumber[0] == int.Parse(DailyBossUI.DailyBossData[i][0]))
								{
									if(int.Parse(DailyBossUI.DailyBossData[i][2]) == 2 || int.Parse(DailyBossUI.DailyBossData[i][2]) == 0)
										Games.Game.GetInstance().SendBattle(2351, npc.BattleNumber[0]);
									else
										UI_Alert.ShowAlert("该boss已被打过", 1);
									break;
								}
							}
						}//if 日常BossNPC
						
						DestroyUI();
					}
					else if(functionNum == -2)//一键完成所有跑环
					{
						// Two checks in order: the role's VIP level must reach the level this
						// feature opens at, then the total diamonds must be at least 100. The
						// window stays open so the reply coroutine can play its effect.
						int vipTimes = Vip.GetVipFunctionOpenVipLv(Vip.VipFuncType.VipFType_oneKeyCompleteRun);
						if(GameData.mainRole.VipLv >= vipTimes)
						{
							if(GameData.mainRole.GetTotalDiamond() >= 100)
							{
								SendFinishAllRunRingsTask();
							}
							else
							{
								UI_Alert.ShowAlert("绑钻不足",1);
							}
						}
						else
						{
							UI_Alert.ShowAlert("VIP"+vipTimes+"开启",1);
						}
					}
				}//if not
			}
			//NPC传送
			else if(curOpt.optType == NpcDialogUI.Type_Option.Type_NpcWarpPortal)
			{
				// SetOpt_Common builds actId as {portal number, target map, target entrance};
				// elements 0 and 2 are what get passed here.
				int mapNum = curOpt.actId[0];
				int inNum = curOpt.actId[2];
				Games.Game.GetInstance().SendChangeMapByNpc(mapNum,inNum);
				DestroyUI();
			}

			return true;
		}

		// The Accept button only shows on the accept/turn-in page. A finished task sends the
		// turn-in request, any other task sends accept, and an option without a task just closes.
		if(obj == iBtn_Accept.gameObject)
		{
			if(curOpt.task != null)
			{
				if(curOpt.task.IsFinished)
				{
					SendFinishTask(curOpt.task);
				}
				else
				{
					SendAcceptTask(curOpt.task);
				}
			}
			else//NPC对话，特效播完后会关闭
			{
				DestroyUI();
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Never consumes a press, so presses always reach other listeners.
	/// </summary>
	public bool OnMyPress(GameObject obj)
	{
		return false;
	}

	/// <summary>
	/// 打开NpcUI
	/// </summary>
	public static UI OpenUI (int id, UI preUI, object objEx)
	{
		// objEx must be the Npc to talk to; with null nothing opens and null is returned.
		if (objEx == null) {
			return null;
		}
		Npc npc = (Npc)objEx;
		// On first open, MakeUI loads the prefab, whose Awake sets self. Later opens reuse the
		// existing instance.
		if (null == self) {
			GameObject obj = UIManager.MakeUI ("UI/Prefabs/" + pfbName, GameRoot.root_AllUI);
			obj.name = pfbName;
		}else{
			self.ShowUI();
		}

		if(self != null)
		{
			// Resets x and y because PlayAni moves the window to 5000,5000 while an effect plays.
			self.transform.localPosition = new Vector3 (0, 0, self.transform.localPosition.z);
			self.iBtn_Accept.transform.gameObject.SetActive (false);

			if(self.root_NpcDialogAward != null)
			{
				self.root_NpcDialogAward.gameObject.SetActive(false);
			}

			self.iBtn_Close.gameObject.SetActive(false);

			self.npc = npc;
			self.lab_NpcName.text = npc.Name;

			// An empty face or "0" means the NPC has no portrait, so the texture is cleared.
			if(!string.IsNullOrEmpty(npc.Face) && !npc.Face.Equals("0"))
			{
				Tools.SetUITexture(self.tex_NpcHead,npc.Face,true);
			}else{
				self.tex_NpcHead.mainTexture = null;
			}

			// The [000000] prefix is an NGUI colour tag that makes the dialog text black.
			Tools.setLabelText(self.lab_DialogText, string.Format("[000000]{0}", npc.GetDialog()));

			//npc亲密度
			if(npc.MaxGoodFeeling > 0)
			{
				// Element 1 is the affinity value, clamped to the NPC's maximum, and element 2 is
				// its level. For example, 120 with a maximum of 100 shows 100. A value of 0 hides
				// the stars.
				int goodFeeling = 0;
				int feelingLv = 0;
				int[] goodFeelingArr = Npc.GetGoodFeeling(GameData.mainRole,self.npc.Number);
				if(goodFeelingArr != null)
				{
					goodFeeling = goodFeelingArr[1];
					if(goodFeeling > npc.MaxGoodFeeling)
					{
						goodFeeling = npc.MaxGoodFeeling;
					}

					feelingLv = goodFeelingArr[2];
				}
				self.lab_NpcGoodFeeling.text = string.Empty + goodFeeling;

				if(goodFeeling == 0)
				{
					self.tm_StarRoot.gameObject.SetActive(false);
				}
				else
				{
					SetGoodFeelingStarSpr(self.npc.Number,self.sprs_Star);
				}
			}//if 亲密度配置了
			else
			{
				self.lab_NpcGoodFeeling.text = "------";
				self.tm_StarRoot.gameObject.SetActive(false);
			}

			// Both option lists are rebuilt on every open. SetOpt_Common runs first because it
			// reactivates root_AllOpt; SetOpt_Task then lays out rows and may hide the dialog
			// text.
			self.SetOpt_Common();
			self.SetOpt_Task();

			// Reset after the options are built, so the next press or click starts from a clean
			// flow.
			self.type_ExecuteNpcDialogEvent = Type_ExecuteNpcDialogEvent.Type_None;

			// isNoPlayNpcSound is a one-shot flag: it skips the talk sound once and is always
			// cleared here.
			if(!isNoPlayNpcSound)
			{
				GameMusic.PlayNpcTalkSound(self.npc.SountNum);
			}
			isNoPlayNpcSound = false;
		}
		
		// Must come after self exists, since it records this window with its id and the previous
		// window.
		UIManager.UISet (id, self, preUI);//记录本窗口编号和上一个窗口编号,一定要放在self初始化以后才行
		return self;
	}

	/// <summary>
	/// Sets the good feeling star spr.
	/// </summary>
	/// <param name="npcNum">Npc number.</param>
	/// <param name="sprs_Star">Sprs star.</param>
	public static void SetGoodFeelingStarSpr(int npcNum,UISprite[] sprs_Star)
	{
		// Fills stars up to the affinity level completely. The first star past that level shows
		// progress between the previous threshold and its own threshold, never below a quarter,
		// and the loop stops there. Example: thresholds 100 and 300, level 1, value 200 gives star
		// 1 full and star 2 at (200-100)/(300-100) = 0.5.
		if(sprs_Star == null)
			return;

		int goodFeeling = 0;

		int[] goodFeelingArr = Npc.GetGoodFeeling(GameData.mainRole,npcNum);
		// Without affinity data the sprites keep whatever fill they already had.
		if(goodFeelingArr == null)
		{
			return;
		}

		goodFeeling = goodFeelingArr[1];
		int maxGoodFeeling = Npc.GetMaxGoodFeeling(npcNum);
		if(goodFeeling > maxGoodFeeling)
		{
			goodFeeling = maxGoodFeeling;
		}
		int feelingLv = goodFeelingArr[2];

		// A value of 0 empties every star.
		if(goodFeeling == 0)
		{
			for(int i=0;i<sprs_Star.Length;i++)
			{
				sprs_Star[i].fillAmount = 0;
			}
		}
		else
		{
			// Each row of configArr holds in element 0 the total affinity needed to fill that
			// star; star 0 counts from 0.
			int[][] configArr = Npc.GetGoodFeelingLvNeedValues(npcNum);
			for(int j=0;j<sprs_Star.Length;j++)
			{
				
				if(j+1 <= feelingLv)
				{
					sprs_Star[j].fillAmount = 1;
				}//if ==
				else
				{
					int a = configArr[j][0];
					int b = 0;
					if(j-1 >= 0)
					{
						b = configArr[j-1][0];
					}

					if(Print.isPrint)
					{
						Print.printString("NpcDialogUI i="+j+",a="+a+",b="+b+",c="+goodFeeling);
					}
					int t = goodFeeling - b;
					sprs_Star[j].fillAmount = ((float)t)/(a- b);
					if(sprs_Star[j].fillAmount < 0.25)
					{
						sprs_Star[j].fillAmount = 0.25f;
					}
					
					break;
				}//if not

			}
		}
	}

	//处理普通选项
	void SetOpt_Common()
	{
		// Deletes the old rows before rebuilding, since the list is reused across opens; the list
		// itself is created only once.
		root_AllOpt.gameObject.SetActive(true);

		if(opts_Common != null)
		{
			for(int i=0;i<opts_Common.Count;i++)
			{
				Destroy(opts_Common[i].obj_opt);
			}
			opts_Common.Clear();
		}
		else
		{
			opts_Common = new List<Option>();
		}


		//对话选项
		string[] strOpts = null;
		int[][] numActs = null;
		int[] numEvent = null;

		//NPC传送
		string[] strOpts2 = null;
		int[][] numActs2 = null;


		if(Print.isPrint)
		{
			Print.printString("NpcDialogUI SetOpt_Common() npc.NpcType="+npc.Type_Npc);
		}

		// A map NPC shows all of its configured options when the index array is null; otherwise it
		// shows only the listed indices, taken from the parallel text, act and event arrays. For
		// example, indexArr {0,2} keeps options 0 and 2 in that order.
		if(npc.Type_Npc == Npc.TYPE_NPC.TYPE_MapNpc)
		{
			int[] indexArr = npc.GetIndexArr_AllowAppearOpt();
			if(Print.isPrint)
			{
				Print.printArray(indexArr,"NpcDialogUI 普通选项中允许出现的选项的序号数组");
			}
			if(indexArr == null)
			{
				strOpts = npc.DialogOption;
				numActs = npc.DialogOptionAct;
				numEvent = npc.DialogOptionEvent;
			}
			else
			{
				for(int i=0;i<indexArr.Length;i++)
				{
					int ind = indexArr[i];
					strOpts = Tools.addToStrArr(strOpts,npc.DialogOption[ind]);
					numActs = Tools.addToIntArr2(numActs,npc.DialogOptionAct[ind]);
					if(npc.DialogOptionEvent != null)
					{
						numEvent = Tools.addToIntArr(numEvent,npc.DialogOptionEvent[ind]);
					}
				}
			}

			if(Print.isPrint)
			{
				Print.printArray(strOpts,"NpcDialogUI 普通选项");
			}
			if(Print.isPrint)
			{
				Print.printArray(numActs,"NpcDialogUI 普通选项act");
			}


			// The warp tables are parallel arrays indexed by portal. For a portal owned by this
			// NPC on this map, each target entrance j becomes an option when it has no condition
			// or its condition check returns null. The entrance's map is looked up in inNumArr_In,
			// and entrances that are not found are skipped.
			for(int i=0;MapData.numArr_NpcWarpPortal != null && i<MapData.numArr_NpcWarpPortal.Length;i++)
			{
				if(MapData.mapNumArr_NpcWarpPortal[i] == npc.MapNum && MapData.npcNumArr_NpcWarpPortal[i] == npc.Number)
				{
					for(int j=0;j<MapData.gotoInNumArr_NpcWarpPortal[i].Length;j++)
					{
						int[] condArr = null;
						if(MapData.condArr_NpcWarpPortal != null && MapData.condArr_NpcWarpPortal[i] != null)
							condArr = MapData.condArr_NpcWarpPortal[i][j];

						if(condArr == null || MapData.CheckChangeMapCondition(condArr) == null)
						{
							int gotoInNum = MapData.gotoInNumArr_NpcWarpPortal[i][j];
							int gotoInIndex = Tools.getIndexByInt(MapData.inNumArr_In,gotoInNum);
							if(gotoInIndex >= 0)
							{
								int gotoMapNum = MapData.mapNumArr_In[gotoInIndex];
								strOpts2 = Tools.addToStrArr(strOpts2,MapData.GetName(gotoMapNum));
								numActs2 = Tools.addToIntArr2(numActs2,new int[]{MapData.numArr_NpcWarpPortal[i],gotoMapNum,gotoInNum});
							}
						}//if cond == null\CheckChangeMapCondition
					}
				}//if NpcMapNum == mapNum
			}

			if(Print.isPrint)
			{
				Print.printArray(strOpts2,"NpcDialogUI NPC传送项");
			}
			if(Print.isPrint)
			{
				Print.printArray(numActs2,"NpcDialogUI NPC传送项Data");
			}
		}//if Npc.TYPE_NPC.TYPE_MapNpc
		else if(npc.Type_Npc == Npc.TYPE_NPC.TYPE_CopyMapNpc)
		{
			strOpts = npc.DialogOption;
			numActs = new int[][]{new int[]{-1,npc.BattleNumber[0]}};

		}//end Npc.TYPE_NPC.TYPE_CopyMapNpc
		else if(npc.Type_Npc == Npc.TYPE_NPC.TYPE_FamilyBlessNpc || npc.Type_Npc == Npc.TYPE_NPC.TYPE_DailyBossNpc)
		{
			strOpts = new string[]{"点击战斗"};
			numActs = new int[][]{new int[]{-1,npc.BattleNumber[0]}};
		}

		//普通选项
		if(strOpts != null && numActs != null)
		{
			// Common options take the index i into the text, act, camera and event arrays, so
			// those arrays are expected to line up.
			for(int i=0;i<strOpts.Length;i++)
			{
				Option o;
				o.actId = numActs[i];//这个要在前面设置
				o.optStr = strOpts[i];
				o.cameraPos_OpenUI = null;
				if(npc.cameraPos_OptOpenUI != null)
				{
					o.cameraPos_OpenUI = npc.cameraPos_OptOpenUI[i];
				}
				o.optType = Type_Option.Type_Common;
				o.myEvent = null;
				// Event numbers of 0 or less mean no event; an unknown number also leaves myEvent
				// null.
				if(numEvent != null && numEvent[i] > 0)
				{
					MyEvent tempEvent = MyEventManager.GetInstance().GetNpcDialogEvent(numEvent[i]);
					if(tempEvent != null)
					{
						o.myEvent = tempEvent;
					}
				}
				o.task = null;
				o.obj_opt = Tools.Instantiate(tm_CommonOpt_Clone.gameObject,root_AllOpt,tm_CommonOpt_Clone.localPosition,tm_CommonOpt_Clone.localScale);
				o.obj_opt.SetActive(true);
				o.obj_opt.name = "Opt_Common_"+strOpts[i];


				UILabel lab = o.obj_opt.transform.Find("Lab_OptCon").GetComponent<UILabel>();
				// A null result means the function is open. A closed function still gets a
				// clickable row, only labelled as not yet open.
				if(FunctionModule.CheckFunctionOpen(GameData.mainRole,o.actId[0]) == null)
				{
					// The gift option is dropped when affinity is already at the maximum.
					// Otherwise it shows remaining gifts (VIP maximum minus gifts used, e.g. 5 - 2
					// = 3) or the level this NPC needs.
					if(o.actId[0] == 906)
					{
						int[] goodFeelingArr = Npc.GetGoodFeeling(GameData.mainRole,npc.Number);
						if(goodFeelingArr == null || goodFeelingArr[1] < npc.MaxGoodFeeling)
						{
							if(GameData.mainRole.Lv >= npc.giveNeedLv)
							{
								int timesByVip = Vip.GetFunctionMaxTimesByCurVip(Vip.VipType.VipType_npcGiveTimes,GameData.mainRole.VipLv);
								lab.text = strOpts[i]+ "[ff0000](剩余"+(timesByVip-GameData.mainRole.curGiveCount)+"次)";
							}
							else
							{
								lab.text = strOpts[i]+ "[ff0000](本NPC需"+npc.giveNeedLv+"级)";
							}
						}//if 好感度没满
						else
						{
							// Destroys the row and skips it, so it is never added to the list.
							Destroy(o.obj_opt);
							continue;
						}
					}//if NPC赠送
					else
					{
						
						lab.text = strOpts[i];
					}
				}//if function Open
				else
				{
					lab.text = strOpts[i]+ "[ff0000](暂未开放)";
				}


				opts_Common.Add(o);
			}//for 普通选项
		}

		//NPC传送选项
		if(strOpts2 != null && numActs2 != null)
		{
			// Warp rows reuse the common template, so clicks on them go through the common-list
			// search and the finger-guide check.
			for(int i=0;i<strOpts2.Length;i++)
			{
				Option o;
				o.actId = numActs2[i];//这个要在前面设置
				o.optStr = strOpts2[i];
				o.cameraPos_OpenUI = null;
				o.optType = Type_Option.Type_NpcWarpPortal;
				o.myEvent = null;
				o.task = null;
				o.obj_opt = Tools.Instantiate(tm_CommonOpt_Clone.gameObject,root_AllOpt,tm_CommonOpt_Clone.localPosition,tm_CommonOpt_Clone.localScale);
				o.obj_opt.SetActive(true);
				o.obj_opt.name = "Opt_Common_"+strOpts2[i];
				
				
				UILabel lab = o.obj_opt.transform.Find("Lab_OptCon").GetComponent<UILabel>();
				lab.text = strOpts2[i]+"(传送)";
				
				
				opts_Common.Add(o);
			}//for NPC传送选项
		}

		//控制位置
		if(opts_Common != null)
		{
			// A buy-item task flagged by "1" in element 0 gives a target id in element 3. The
			// common row whose actId is {602, that id} gets the finger hint and becomes the only
			// clickable common row.
			int num_chatId = 0;
			bool isChatting = false;
			string[] chats = TaskManager.GetInstance().CheckHaveBuyItemTask(GameData.mainRole);
			if(chats != null && int.Parse(chats[0]) == 1)
			{
				isChatting = true;
				num_chatId = int.Parse(chats[3]);
			}
			
			// Rows sit at x 305 and stack upward from y -95 in steps of 45, with the first row on
			// top. With three rows, y is -5, -50 and -95.
			float tempX = -95;
			int spaceY = 45;
			for(int i=0;i< opts_Common.Count;i++)
			{
				Vector3 pos = opts_Common[i].obj_opt.transform.localPosition;
				pos.x = 305;
				pos.y = tempX + (opts_Common.Count-1-i)*spaceY;
				opts_Common[i].obj_opt.transform.localPosition = pos;

				if(isChatting)
				{
					if(opts_Common[i].actId != null)
					{
						if(opts_Common[i].actId[0] == 602)//家族留邪恶和向善神像
						{
							if(opts_Common[i].actId[1] == num_chatId)//向善或留着当做判断
							{
								isDrawFinger = true;
								indexOpt_DrawFingerClick = i;
								obj_FingerAni = Tools.makeInstance("P1/UIAni/tut01_sts39_P/tut01_sts39_P",transform,pos,Quaternion.identity,Vector3.one*50);
								obj_FingerAni.name = "Ani_Finger";
								Tools.setLayerRecursively(obj_FingerAni,24);
							}
						}
					}
				}
			}
		}
	}
	
	//处理任务选项
	void SetOpt_Task()
	{
		// Same clear-and-reuse pattern as the common list.
		if(opts_Task != null)
		{
			for(int i=0;i<opts_Task.Count;i++)
			{
				Destroy(opts_Task[i].obj_opt);
			}
			opts_Task.Clear();
		}
		else
		{
			opts_Task  = new List<Option>();
		}

		
		
		if(Print.isPrint)
		{
			Print.printString("NpcDialogUI SetOption_Task() npc.NpcType="+npc.Type_Npc);
		}
		//普通NPC
		if(npc.Type_Npc == Npc.TYPE_NPC.TYPE_MapNpc)
		{
			// Only the first maxOptionCount tasks this NPC offers on its map become rows.
			Task[] arr_Task = TaskManager.GetInstance().GetTaskArrByNpcNum(GameData.mainRole,npc.MapNum,npc.Number);
			if(Print.isPrint)
			{
				if(arr_Task != null)
				{
					if(Print.isPrint)
					{
						Print.printString("NpcDialogUI 当前城市="+npc.MapNum+" NPC="+npc.Number+"的任务个数="+arr_Task.Length);
					}
				}
				else
				{
					if(Print.isPrint)
					{
						Print.printString("NpcDialogUI 当前城市"+npc.MapNum+"NPC"+npc.Number+"的任务个数=0");
					}
				}
			}
			
			if(arr_Task != null)
			{
				for(int i=0;i< arr_Task.Length && i < maxOptionCount;i++)
				{
					Option opt;
					opt.optType = NpcDialogUI.Type_Option.Type_Common;
					opt.myEvent = null;
					opt.actId = null;
					opt.cameraPos_OpenUI = null;
					Task task = arr_Task[i];
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					
					// Picks the row type in this order: level too low, finished, accepted, can
					// accept. Other task states keep Type_Common with a null actId, so clicking
					// them just closes the window.
					if(task.CheckRoleLv() == false)
					{
						sb.Append("[f2d724]"+task.GetName()).Append("[ff0000]   (需要"+task.NeedRoleLv+"级)");
						
						opt.optType = NpcDialogUI.Type_Option.Type_LvNotEnough;
					}
					else
					{
						sb.Append("[f2d724]"+task.GetName());

						//任务：已完成
						if(task.IsFinished)
						{
							sb.Append("[00ff00]   (已完成)");

							opt.optType = Type_Option.Type_Complete;
							if(task is CommonTask && (task as CommonTask).FinishEventNum > 0)
							{
								MyEvent tempEvent = MyEventManager.GetInstance().GetNpcDialogEvent((task as CommonTask).FinishEventNum);
								if(tempEvent != null)
								{
									opt.myEvent = tempEvent;
								}
							}
						}//if 已完成
						else if(task.State_Task == Task.STATE_TASK.STATE_Accepted)//已接
						{
							bool isNoError = true;

							// When res[0] is 0, res[1] indexes the matching FinishCond row. For a
							// talk condition, that row holds the NPC in element 2 and the event in
							// element 5.
							int[] res = null;
							//完成跟NPC对话
							res = task.CheckOneCondFinish(Task.TYPE_FinishCond.Type_NpcDialog);
							if(res[0] == 0)
							{
								int index = res[1];
								if(npc.Number == task.FinishCond[index][2])
								{
									sb.Append("[f0ff00]   (对话完成)");

									opt.optType = Type_Option.Type_Accepted_NpcDialogComplete;
									int eventNum = task.FinishCond[index][5];
									if(eventNum > 0)
									{
										MyEvent tempEvent = MyEventManager.GetInstance().GetNpcDialogEvent(eventNum);
										if(tempEvent != null)
										{
											opt.myEvent = tempEvent;
										}
									}

									isNoError = false;
								}
							}
							//战斗胜利
							res = task.CheckOneCondFinish(Task.TYPE_FinishCond.Type_EventBattleWin);
							if(res[0] == 0)
							{
								int index = res[1];
									if(npc.Number == task.FinishCond[index][3])
								{
									sb.Append("[f0ff00]   (点击战斗)");

									opt.optType = Type_Option.Type_Accepted_EventBattleWinComplete;
									int battleNum = task.FinishCond[index][1];
									opt.actId = new int[]{battleNum};
									int eventNum = task.FinishCond[index][4];
									if(Print.isPrint)
									{
										Print.printString("NpcDialogUI 战斗胜利事件编号="+eventNum);
									}
									if(eventNum > 0)
									{
										MyEvent tempEvent = MyEventManager.GetInstance().GetTouchedEvent(eventNum);
										if(tempEvent != null)
										{
											opt.myEvent = tempEvent;
										}
									}
									isNoError = false;
								}
							}

							// If neither condition belongs to this NPC, the row only leads to
							// path-finding toward the task.
							if(isNoError)
							{
								sb.Append("[f0ff00]   (未完成)");

								opt.optType = Type_Option.Type_Accepted;
							}
						}//if 任务状态=已接
						else if(task.State_Task == Task.STATE_TASK.STATE_AllowAccept)
						{
							sb.Append("[4f9aff]   (可接)");

							opt.optType = Type_Option.Type_AllowAccept;
							if(task is CommonTask)
							{
								if(Print.isPrint)
								{
									Print.printString("NpcDialogUI 接任务前事件编号="+ (task as CommonTask).AcceptEventNum);
								}
								if((task as CommonTask).AcceptEventNum > 0)
								{
									MyEvent tempEvent = MyEventManager.GetInstance().GetNpcDialogEvent((task as CommonTask).AcceptEventNum);
									if(tempEvent != null)
									{
										opt.myEvent = tempEvent;
									}
								}
							}
						}//if STATE_Accepted not
					}//if CheckRoleLv true
					
					// The row name carries the Opt_Task_ prefix, which OnMyClick checks for.
					opt.optStr = sb.ToString();
					opt.task = task;
					opt.obj_opt = Tools.Instantiate(tm_TaskOpt_Clone.gameObject,root_AllOpt,tm_TaskOpt_Clone.localPosition,tm_TaskOpt_Clone.localScale);
					opt.obj_opt.SetActive(true);
					opt.obj_opt.name = "Opt_Task_"+sb.ToString();
					
					UILabel lab = opt.obj_opt.transform.Find("Lab_OptCon").GetComponent<UILabel>();
					lab.text = sb.ToString();
					
					opts_Task.Add(opt);
				}//for
			}//if任务数组 != null
		}//if Type_NormalNpc 

		//一键完成跑环
		string strEx = FunctionModule.CheckFunctionOpen(GameData.mainRole,9904);
		if(string.IsNullOrEmpty(strEx))
		{
				Task[] tasks_RunRings = TaskManager.GetInstance().GetTaskByType(GameData.mainRole.Tasks,Task.TYPE_TASK.TYPE_RunRings);
				if(tasks_RunRings != null)
				{
					int tempAcceptNpcNum = tasks_RunRings[0].AcceptNpcNum;
					if(npc.Number == tempAcceptNpcNum)
					{
						Option opt;
						opt.actId = new int[]{-2};
						opt.optStr = "完成所有跑环";
						opt.cameraPos_OpenUI = null;
						opt.optType = Type_Option.Type_Common;
						opt.myEvent = null;
						opt.task = null;
						opt.obj_opt = Tools.Instantiate(tm_TaskOpt_Clone.gameObject,root_AllOpt,tm_TaskOpt_Clone.localPosition,tm_TaskOpt_Clone.localScale);
						opt.obj_opt.SetActive(true);
						opt.obj_opt.name = "Opt_Task_一键完成跑环";
						
						UILabel lab = opt.obj_opt.transform.Find("Lab_OptCon").GetComponent<UILabel>();


						// The label repeats the checks OnMyClick makes: the cost when the VIP
						// level is enough, otherwise the VIP level needed.
						int vipTimes = Vip.GetVipFunctionOpenVipLv(Vip.VipFuncType.VipFType_oneKeyCompleteRun);
						if(GameData.mainRole.VipLv >= vipTimes)
						{
							lab.text = opt.optStr + "[ff0000]   (需100绑钻)";
						}
						else
						{
							lab.text = opt.optStr + "[ff0000]   (VIP"+vipTimes+"开启)";
						}

						opts_Task.Add(opt);
					}
				}
		}


		//控制位置
		if(opts_Task != null && opts_Task.Count > 0)
		{
			// Task rows start 15 units right of the NPC name's scaled width. With one row, the
			// dialog text sits at y -143 and the row goes below it by text height + 30 (height 40
			// gives -213). Two rows start at -165, 40 apart; three or more start at -150, 35
			// apart, and the dialog text is hidden.
			float tempX = lab_NpcName.transform.localPosition.x + lab_NpcName.width*lab_NpcName.transform.localScale.x + 15;
			float tempY = -150;
			int spaceY = 35;
			if(opts_Task.Count == 1)
			{
				tempY = -143;
				lab_DialogText.transform.localPosition = Tools.GetVector3(tempX,tempY,0);
				tempY -= lab_DialogText.height * lab_DialogText.transform.localScale.y + 30;
			}
			else if(opts_Task.Count == 2)
			{
				tempY = -165;
				spaceY = 40;
				lab_DialogText.gameObject.SetActive(false);
			}
			else
			{
				tempY = -150;
				lab_DialogText.gameObject.SetActive(false);
			}

			for(int i=0;i< opts_Task.Count;i++)
			{
				Vector3 pos = opts_Task[i].obj_opt.transform.localPosition;
				pos.x = tempX;
				pos.y = tempY - (i)*spaceY;
				opts_Task[i].obj_opt.transform.localPosition = pos;
			}
		}
	}//end Task

	/// <summary>
	/// 销毁UI
	/// </summary>
	public override void DestroyUI ()
	{
		// Only the common rows are destroyed here; the list is nulled and SetOpt_Common creates a
		// new one on the next open.
		if(opts_Common != null)
		{
			for(int i=0;i<opts_Common.Count;i++)
			{
				Destroy(opts_Common[i].obj_opt);
			}
			opts_Common = null;
		}

		bool isNoMoreUI = true;

		// After a turn-in, if no new functions are pending and the main task's path target (flag 1
		// in element 0) is this NPC on the current map, UI 905 is opened with this NPC instead of
		// closing. Clearing task_Finished makes this happen once, and isNoPlayNpcSound mutes the
		// talk sound for that reopen.
		if(task_Finished != null)
		{
			//检查是否有新开功能
			if(FunctionModule.list_NewOpenFunctionModule == null || FunctionModule.list_NewOpenFunctionModule.Count <= 0)
			{
				Task[] arr_Task = TaskManager.GetInstance().GetTaskByType(GameData.mainRole.Tasks,Task.TYPE_TASK.TYPE_Main);
				if(arr_Task != null && arr_Task[0] != null)
				{
					float[] paths = arr_Task[0].GetPathTarget();
					//最后一个任务目标
					if(paths != null && paths[0] == 1)
					{
						int targetMapNum = (int)paths[1];
						int targetNpcNum = (int)paths[2];
						if(targetMapNum == Games.Game.GetInstance().curMapData.Number && npc.Number == targetNpcNum)
						{
							isNoPlayNpcSound = true;
							UIManager.OpenUI(905,null,npc,true);
							isNoMoreUI = false;
							task_Finished = null;
						}
					}//if MAIN
				}//if 主线任务存在
			}
			else
			{
				if(Print.isPrint)
				{
					Print.printString("NpcDialogUI 还有新开功能，不能继续打开对话框");
				}
				for(int i=0;i < FunctionModule.list_NewOpenFunctionModule.Count;i++)
				{
					if(Print.isPrint)
					{
						Print.printString("NpcDialogUI 新开功能有"+FunctionModule.list_NewOpenFunctionModule[i].Number);
					}
				}
			}
		}

		// A real close: the window is torn down, the main camera is re-enabled and NPC auto-walk
		// is restored. Then the game path-finds to task_Accepted, unless new functions are
		// pending, in which case that task is kept for a later close.
		if(isNoMoreUI)
		{
			base.DestroyUI();
			Globals.mainCamera.enabled = true;
			Npc.RestoreNpcAutoWalk();

			if(task_Accepted != null)
			{
				if(FunctionModule.list_NewOpenFunctionModule == null || FunctionModule.list_NewOpenFunctionModule.Count <= 0)
				{
					Games.Game.GetInstance().GpsByTask(task_Accepted);
					task_Accepted = null;
				}
				else
				{
					if(Print.isPrint)
					{
						Print.printString("NpcDialogUI 还有新开功能，不能继续寻路");
					}
					for(int i=0;i < FunctionModule.list_NewOpenFunctionModule.Count;i++)
					{
						if(Print.isPrint)
						{
							Print.printString("NpcDialogUI 新开功能有"+FunctionModule.list_NewOpenFunctionModule[i].Number);
						}
					}
				}
			}

			self = null;
		}
	}

	/// <summary>
	/// Opens the main camera look npc.
	/// </summary>
	/// <param name="pos">Position.</param>
	void OpenMainCameraLookNpc(float[] pos)
	{
		// pos holds six values: position x, y, z and Euler rotation x, y, z. A null or one-element
		// array means the option has no camera pose.
		if(Print.isPrint)
		{
			Print.printArray(pos,"NpcDialogUI OpenMainCameraLookNpc() pos");
		}
		if(pos == null || pos.Length == 1)
		{
			return;
		}
		
		// Camera following stops, and team members, name plates and NPC head icons are hidden;
		// CloseMainCameraLookNpc reverses each of these steps.
		MainCameraLogic.CloseFollow();
		Globals.mainCamera.transform.localPosition = new Vector3(pos[0],pos[1],pos[2]);
		Globals.mainCamera.transform.localRotation = Quaternion.Euler(new Vector3(pos[3],pos[4],pos[5]));
		
		GameData.mainRole.HideTeamMember(true);
		Globals.mgrNames.gameObject.SetActive(false);
		Npc.SetAllNpcHeadIconActive(false);
	}
	
	/// <summary>
	/// Closes the main camera look npc.
	/// </summary>
	public static void CloseMainCameraLookNpc()
	{
		MainCameraLogic.OpenFollow();
		GameData.mainRole.ShowTeamMember();
		Globals.mgrNames.gameObject.SetActive(true);
		Npc.SetAllNpcHeadIconActive(true);
	}

	public void EventEndNextDialog()
	{
		// Called after a scripted event, or directly when there is none, and acts on the current
		// flow state.
		string strResult = string.Empty;
		//接任务入口
		if(type_ExecuteNpcDialogEvent == Type_ExecuteNpcDialogEvent.Type_Accept || type_ExecuteNpcDialogEvent == Type_ExecuteNpcDialogEvent.Type_Finish)
		{
			// The accept/turn-in page: the option rows are hidden, the text goes to a fixed spot,
			// the window comes back (it was hidden during the event), and the Accept button is
			// relabelled.
			root_AllOpt.gameObject.SetActive(false);
			lab_DialogText.gameObject.SetActive(true);
			lab_DialogText.transform.localPosition = Tools.GetVector3(-155,-230+62,0);//写死在NpcDialogUI的Lab_DialogText和Root_NpcDialogAward中间位置
			gameObject.SetActive(true);
			iBtn_Accept.transform.gameObject.SetActive(true);
			UILabel lab = iBtn_Accept.transform.Find("Label").GetComponent<UILabel>();

			if(type_ExecuteNpcDialogEvent == Type_ExecuteNpcDialogEvent.Type_Accept)
			{

				strResult = string.Format("[000000]{0}",Games.Game.GetInstance().ReplaceStrAboutMainRole(curOpt.task.AcceptNote));
				Tools.setLabelText(lab_DialogText, strResult);
				lab.text = "接 受";
				iBtn_Close.gameObject.SetActive(true);
			}//if 接任务
			else if(type_ExecuteNpcDialogEvent == Type_ExecuteNpcDialogEvent.Type_Finish)
			{

				strResult = string.Format("[000000]{0}",Games.Game.GetInstance().ReplaceStrAboutMainRole(curOpt.task.FinishNote));
				Tools.setLabelText(lab_DialogText, strResult);
				lab.text = "交任务";
				iBtn_Close.gameObject.SetActive(true);
			}//if 交任务

			//展示任务信息，奖励等
			root_NpcDialogAward.gameObject.SetActive(true);

			lab_NpcDialogAwardTaskName.text = curOpt.task.GetName();

			//销毁clone的物品（物品，文字），保留背景任务名称clone上的物品（文字）
			List<GameObject> list_DestoryGameObject = new List<GameObject>();
			for(int i= 0;i < root_NpcDialogAward.childCount;i++)
			{
				Transform trans_Temp = root_NpcDialogAward.GetChild(i);
				if(trans_Temp.gameObject == spr_AwardBg.gameObject
				   || trans_Temp.gameObject == spr_TaskNameBg.gameObject
				   || trans_Temp.gameObject == lab_Clone_NpcDialogAward.gameObject
				   || trans_Temp.gameObject == obj_Clone_TaskAwardGoods.gameObject)
				{//如果是背景框，背景任务clone,背景文字clone和物品clone的话

				}
				else
				{
					trans_Temp.gameObject.SetActive(false);
					list_DestoryGameObject.Add(trans_Temp.gameObject);
				}
			}
			if(list_DestoryGameObject.Count > 0)
			{
				for(int i=0;i < list_DestoryGameObject.Count;i++)
				{
					DestroyImmediate(list_DestoryGameObject[i]);
				}
			}





			Task temp_Task = curOpt.task;
			Goods[] arr_Goods = null;
			string[] arr_Text = null;

			// Each award row's element 0 gives its kind: 1 is text from elements 2 and 1, 2 is an
			// item, 3 is equipment, 4 is a pet name, and 7 is plain text. Other kinds are ignored.
			// Profession awards below use the same kinds except 7.
			object[][] arr_AwardsNote = GameTools.GetAwardsNote(temp_Task.Awards,null);
			if(arr_AwardsNote != null)
			{
				for(int i=0;i < arr_AwardsNote.Length;i++)
				{
					int type_AwardNote = (int)arr_AwardsNote[i][0];
					if(type_AwardNote == 1)//角色，宠物
					{
						arr_Text = Tools.addToStrArr(arr_Text,arr_AwardsNote[i][2]+":"+arr_AwardsNote[i][1]);
					}
					else if(type_AwardNote == 2)//物品
					{
						arr_Goods = Goods.AddGoodsToArr(arr_Goods,(Goods)(Item)arr_AwardsNote[i][1]);
					}
					else if(type_AwardNote == 3)//装备
					{
						arr_Goods = Goods.AddGoodsToArr(arr_Goods,(Goods)(Equip)arr_AwardsNote[i][1]);
					}
					else if(type_AwardNote == 4)//宠物
					{
						Pet pet = (Pet)arr_AwardsNote[i][1];
						arr_Text = Tools.addToStrArr(arr_Text,"宠物:"+pet.Name);
					}
					else if(type_AwardNote == 7)//一般奖励
					{
						arr_Text = Tools.addToStrArr(arr_Text,(string)arr_AwardsNote[i][1]);
					}
				}//for 奖励
			}//if 奖励不是null

			if(temp_Task is CommonTask)//其实也可以只有AcceptAwards
			{
				arr_AwardsNote = (temp_Task as CommonTask).GetAwardsNote_Profession();
				if(arr_AwardsNote != null)
				{
					for(int i=0;i < arr_AwardsNote.Length;i++)
					{
						int type_AwardNote = (int)arr_AwardsNote[i][0];
						if(type_AwardNote == 1)//角色，宠物
						{
							arr_Text = Tools.addToStrArr(arr_Text,arr_AwardsNote[i][2]+":"+arr_AwardsNote[i][1]);
						}
						else if(type_AwardNote == 2)//物品
						{
							arr_Goods = Goods.AddGoodsToArr(arr_Goods,(Goods)(Item)arr_AwardsNote[i][1]);
						}
						else if(type_AwardNote == 3)//装备
						{
							arr_Goods = Goods.AddGoodsToArr(arr_Goods,(Goods)(Equip)arr_AwardsNote[i][1]);
						}
						else if(type_AwardNote == 4)//宠物
						{
							Pet pet = (Pet)arr_AwardsNote[i][1];
							arr_Text = Tools.addToStrArr(arr_Text,"宠物:"+pet.Name);
						}
					}//for 奖励
				}//if 奖励不是null
			}//if CommonTask



			// Awards are laid out two per line, so text and goods each take ceil(n/2) lines. Three
			// texts give 20 + 20 = 40, and three goods give 90 + 90 = 180, both added to the name
			// bar height + 5 + 8 + 20.
			float mgBorderUpDown = 5f;//文字距离上下边框距离
			float mgText = 8;//任务奖励文字和生成的宠物、角色文字之间的距离
			float textSpaceY = 20;//一行奖励文字的上下距离
			float goodsSpaceY = 90;//一行奖励数量的物品的上下距离
			float bgHeight = spr_TaskNameBg.height + mgBorderUpDown + mgText + textSpaceY;//第一个背景容器高度
			//计算奖励有多少文字
			float textPosY = 0;
			if(arr_Text != null)
			{
				textPosY += (arr_Text.Length/2)*textSpaceY;
				if(arr_Text.Length%2 != 0)
				{
					textPosY += textSpaceY;
				}
				bgHeight += textPosY;
			}

			//计算奖励有多少物品
			float goodsPosY = 0;
			if(arr_Goods != null)
			{
				goodsPosY += (arr_Goods.Length/2)*goodsSpaceY;
				if(arr_Goods.Length % 2 != 0)
				{
					goodsPosY += goodsSpaceY;
				}
				bgHeight += goodsPosY;
			}
			spr_AwardBg.height = (int)bgHeight;

			//调整对话下面那个区域的位置
			root_NpcDialogAward.localPosition = new Vector3(root_NpcDialogAward.localPosition.x,-120 + bgHeight/2,0);

			//以任务背景框上边为
			float tempSpr_NPCDialogAwardTaskNameX = spr_TaskNameBg.transform.localPosition.x;
			float tempSpr_NPCDialogAwardTaskNameY = bgHeight/2;
			spr_TaskNameBg.transform.localPosition = new Vector3(tempSpr_NPCDialogAwardTaskNameX,tempSpr_NPCDialogAwardTaskNameY,0);
			
			// The "task reward" header is cloned from the label template just below the name bar.
			float tempY = spr_TaskNameBg.transform.localPosition.y - (spr_TaskNameBg.height + mgBorderUpDown);
			//任务奖励：
			GameObject obj_NPCDialogAward = NGUITools.AddChild(root_NpcDialogAward.gameObject,lab_Clone_NpcDialogAward.gameObject);
			UILabel lab_NpcDialogAward = obj_NPCDialogAward.GetComponent<UILabel>();
			lab_NpcDialogAward.color = Color.green;
			lab_NpcDialogAward.pivot = UIWidget.Pivot.Center;
			lab_NpcDialogAward.pivot = UIWidget.Pivot.Top;
			obj_NPCDialogAward.transform.localPosition = new Vector3(0,tempY,0);
			obj_NPCDialogAward.transform.localScale = new Vector3(0.8f,0.8f,0);
			lab_NpcDialogAward.text = "任务奖励";
			obj_NPCDialogAward.SetActive(true);

			float tempX = 0;
			float tempTextY = tempY - textSpaceY;
			//创建任务奖励角色，宠物文字
			if(arr_Text != null)
			{
				// Text awards alternate left (x -100) and right (x 0), one line of 20 per pair,
				// starting one line below the header.
				for(int i = 0;i < arr_Text.Length;i++)
				{
					tempX = -100;//写死在左边
					tempY = tempTextY - ((i/2)*textSpaceY);//每两个一行
					if(i % 2 == 1)
					{
						tempX = 0f;//写死在右边那个位置
					}
					
					//一般奖励文本
					obj_NPCDialogAward=NGUITools.AddChild(root_NpcDialogAward.gameObject,lab_Clone_NpcDialogAward.gameObject);
					obj_NPCDialogAward.transform.localPosition = new Vector3(tempX,tempY,0);
					obj_NPCDialogAward.transform.localScale = new Vector3(0.8f,0.8f,0);
					lab_NpcDialogAward = obj_NPCDialogAward.GetComponent<UILabel>();
					lab_NpcDialogAward.text = arr_Text[i];
					obj_NPCDialogAward.SetActive(true);
				}//for 创建任务奖励角色，宠物文字
			}		//if(arr_Text != null)			

			float tempGoodsY = tempTextY;
			if(arr_Text != null)
			{
				tempGoodsY -= textPosY;
			}

			//创建任务物品
			if(arr_Goods != null)
			{
				string goodsName;
				for(int i=0;i<arr_Goods.Length;i++)
				{
					tempX = -50;//写死在左边
					tempY = tempGoodsY -32-((i/2)*goodsSpaceY);
					if(i % 2 == 1)
					{//右边
						tempX = 40;
					}
					if(i % 2 == 0 && i == (arr_Goods.Length - 1))//最后单独一个时居中显示
					{
						tempX = 0;
					}
					
					//使用预设Goods，需要改变类型，标签，图标
					obj_NPCDialogAward=NGUITools.AddChild(root_NpcDialogAward.gameObject,obj_Clone_TaskAwardGoods);
					obj_NPCDialogAward.transform.localPosition = new Vector3(tempX,tempY,0);
					Goods goods = arr_Goods[i];
					goodsName = goods.GoodsName;
					//文字标签
					UILabel lab_Label = obj_NPCDialogAward.transform.Find("Lab-Name").GetComponent<UILabel>();
					bool isEquip = false;
					// Equipment shows no count. Common equipment gets its quality colour tag in
					// front of the name; other goods show the count badge and an "xN" suffix.
					if(Goods.IsEquipType(goods.GoodsType))
					{
						isEquip = true;
						if(isEquip == true)
						{
							if(goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)//普通装备的话
							{
								Equip_Com equip = (Equip_Com)goods;
								string tempColor = Equip_Com.GetColorByQualNum(equip.Quality);
								goodsName = tempColor + goods.GoodsName;
							}
						}
					}
					//图标
					UITexture tex_GoodsIcon = obj_NPCDialogAward.transform.Find("Tex-Icon").GetComponent<UITexture>();
					string iconName = goods.GetIcon();
					Tools.SetUITexture(tex_GoodsIcon,iconName,false);
					//数量
					UILabel lab_GoodsCount = obj_NPCDialogAward.transform.Find("Lab-Count").GetComponent<UILabel>();
					if(isEquip)//如果是装备，没有数量
					{
						lab_GoodsCount.gameObject.SetActive(false);
					}
					else
					{
						lab_GoodsCount.gameObject.SetActive(true);
						lab_GoodsCount.text = "" + goods.Count;
						goodsName = goodsName + "x" + goods.Count;
					}
					lab_Label.text = goodsName;
					obj_NPCDialogAward.SetActive(true);
				}
			}
		}//if 接任务或交任务
		//接任务、交任务后执行完事件，销毁界面
		else if(type_ExecuteNpcDialogEvent == Type_ExecuteNpcDialogEvent.Type_Accepted || type_ExecuteNpcDialogEvent == Type_ExecuteNpcDialogEvent.Type_Finished)
		{
			DestroyUI();
		}
		//已接未完成，对话条件完成的任务，事件执行完后销毁界面
		else if(type_ExecuteNpcDialogEvent == Type_ExecuteNpcDialogEvent.Type_CompleteTaskCond_NpcDialog)
		{

			// Only closes when this option had an event; without one, the server reply closes the
			// window.
			if(isHaveEvent_CompleteTaskCond_NpcDialog)
			{
				task_Accepted = curOpt.task;
				DestroyUI();
			}
		}
	}
	

	//发送接任务
	void SendAcceptTask(Task task)
	{
		// Every request has the same header: the act as a short, the server time as a long, and
		// the session id as UTF (empty when null). CommonTask adds its number; run-rings tasks use
		// their own act and add nothing. The act values must match the ones checked in callBack.
		string debugInfo = string.Empty;
		short act = 501;
		if(task is RunRingsTask)
		{
			act = 2651;
		}
		
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong (GameData.GetServerTime());
		data.writeUTF(GameData.sessionId == null ? string.Empty:GameData.sessionId);
		if(task is CommonTask)
		{
			data.writeInt(task.Number);
			debugInfo = "发送接任务" + task.Number;
		}
		else if(task is RunRingsTask)
		{
			debugInfo = "发送接跑环任务";
		}
		
		if(Print.isPrint)
		{
			Print.printString("NpcDialogUI SendAcceptTask="+debugInfo);
		}
		GameData.httpSender.send(act,data.toByteArray(),this,debugInfo,null,true,4000L);
	}
	
	//发送交任务
	void SendFinishTask(Task task)
	{
		// Same layout as the accept request, with the turn-in act codes.
		string debugInfo = string.Empty;
		short act = 502;
		if(task is RunRingsTask)
		{
			act = 2652;
		}
		
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong (GameData.GetServerTime());
		data.writeUTF(GameData.sessionId == null ? string.Empty:GameData.sessionId);
		if(task is CommonTask)
		{
			data.writeInt(task.Number);
			debugInfo = "发送交任务" + task.Number;
		}
		else if(task is RunRingsTask)
		{
			debugInfo = "发送交跑环任务";
		}
		
		if(Print.isPrint)
		{
			Print.printString("NpcDialogUI SendFinishTask="+debugInfo);
		}
		GameData.httpSender.send(act,data.toByteArray(),this,debugInfo,null,true,4000L);
	}

	//发送做任务(完成跟npc对话的条件）
	void SendCompleteTaskCond_NpcDialog(Task task,Npc npc)
	{
		string debugInfo = string.Empty;
		// Adds a kind byte after the task number: 1 for CommonTask, 2 for FamilyTask. The task and
		// NPC travel in objEx, so callBack updates the exact task that was sent even if curOpt
		// changes.
		short act = 505;
		if(task is RunRingsTask)
		{
			act = 2654;
		}
		
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong (GameData.GetServerTime());
		data.writeUTF(GameData.sessionId == null ? string.Empty:GameData.sessionId);
		if(task is CommonTask)
		{
			data.writeInt(task.Number);
			data.writeByte(1);
			debugInfo = "发送做任务CommonTask（完成跟npc对话的条件）" + task.Number;
		}
		else if(task is FamilyTask)
		{
			data.writeInt(task.Number);
			data.writeByte(2);
			debugInfo = "发送做任务FamilyTask（完成跟npc对话的条件）" + task.Number;
		}
		else if(task is RunRingsTask)
		{
			debugInfo = "发送做跑环任务（完成跟npc对话的条件）";
		}
		
		if(Print.isPrint)
		{
			Print.printString("NpcDialogUI SendCompleteTaskCond_NpcDialog="+debugInfo);
		}

		object[] objEx = new object[]{task,npc};

		GameData.httpSender.send(act,data.toByteArray(),this,debugInfo,objEx,true,4000L);
	}

	//发送一键完成所有跑环任务
	void SendFinishAllRunRingsTask()
	{
		string debugInfo = string.Empty;
		// Sends only the common header; this request has no body.
		short act = 2655;
		
		DataOutputStream data = new DataOutputStream();
		data.writeShort(act);
		data.writeLong (GameData.GetServerTime());
		data.writeUTF(GameData.sessionId == null ? string.Empty:GameData.sessionId);
		debugInfo = "发送完成所有跑环任务";
		if(Print.isPrint)
		{
			Print.printString("NpcDialogUI SendFinishAllRunRingsTask="+debugInfo);
		}
		GameData.httpSender.send(act,data.toByteArray(),this,debugInfo,null,true,4000L);
	}
	
	/// <summary>
	/// Results for this window arrive through the five-argument overload; this one does nothing.
	/// </summary>
	public void callBack(int act, int result, string strData)
	{
		
	}
	
	//0	成功
	//1	其他情况
	public void callBack(int act, int result,string strData,string sendDebugInfo,object objEx)
	{
		// Any exception while handling a reply is caught; it is printed only when printing is on.
		try
		{
			if(Print.isPrint)
			{
				Print.printString("NpcDialogUI 联网监听act="+act+"("+sendDebugInfo+"),result="+result+",strData="+strData);
			}
			
			if(result == 0)
			{
				if(act == 501 || act == 2651)
				{
					StartCoroutine(AcceptTaskSuccess(act,strData));
				}
				else if(act == 502 || act == 2652)
				{
					StartCoroutine(FinishTaskSuccess(act,strData));
				}
				else if(act == 505 || act == 2654)//完成跟npc对话的条件
				{
					// Progress is updated using the NPC's map and number from the objEx sent with
					// the request. The window then closes here only when no event was started.
					TinyJSON.JSONObject jsonData = TinyJSON.JSON.Load(strData);

					object[] arrEx = (object[])objEx;
					Task temp_Task = (Task)arrEx[0];
					Npc temp_Npc = (Npc)arrEx[1];

					//任务完成对话条件跟NPC对话
					temp_Task.UpdateProgress(Task.TYPE_FinishCond.Type_NpcDialog,new int[]{temp_Npc.MapNum,temp_Npc.Number});
					TaskManager.GetInstance().UpdateAcceptedTask(GameData.mainRole);
					
					//不一定会很快的就有联网返回就删除了obj_Opt，所以在这里改变
					Goods.UpdateGoodsByJson(501, 1, jsonData, GameData.mainRole);

					if(!self.isHaveEvent_CompleteTaskCond_NpcDialog)
					{
						self.task_Accepted = self.curOpt.task;
						self.DestroyUI();
					}
				}
				else if(act == 2655)//一键完成所有跑环任务
				{
					StartCoroutine(FinishAllRunRingsTask(act,strData));
				}
			}//if 完成
			else if(result == 1)
			{
				// For any act other than the two accept codes, a result of 1 shows strData as the
				// alert text.
				if(act == 501 || act == 2651)
				{
					AcceptTaskSuccess(act,strData);
				}
				else
				{
					UI_Alert.ShowAlert(strData,1);
				}
			}
		}
		catch(Exception e)
		{
			if(Print.isPrint)
			{
				Print.printException(e);
			}
		}
	}
	
	IEnumerator AcceptTaskSuccess(int act,string data)
	{
		// The effect starts first, which moves the window off-screen, and the data work waits one
		// frame. task_Accepted is set so the close after the effect path-finds to the new task.
		aniType = 1;
		PlayAni();
		
		yield return 0;
		
		TinyJSON.JSONObject jsonData = TinyJSON.JSON.Load(data);
		if(jsonData != null && jsonData.Count > 0)
		{
			Goods.UpdateGoodsByJson(act,1,jsonData,GameData.mainRole);
		}
		task_Accepted = curOpt.task;

		TaskManager.GetInstance().AccpetTask(curOpt.task);
		FunctionModule.CheckSendOpenFunction();
	}

	IEnumerator FinishTaskSuccess(int act,string data)
	{
		aniType = 2;
		PlayAni();
		
		yield return 0;
		
		// isTaskLvUp is cleared before FinishTask, so OnTimeOut only sees a level-up raised during
		// this turn-in.
		isTaskLvUp = false;
		TaskManager.GetInstance().FinishTask(GameData.mainRole,curOpt.task);
		if(Print.isPrint)
		{
			Print.printString("NpcDialogUI FinishTaskSuccess() isTaskLvUp="+isTaskLvUp);
		}

		// The reply is a JSON array: element 0 updates goods, element 1 updates goods, pets and
		// the like, and element 2, if present, builds the next run-rings task and refreshes the
		// task frame.
		TinyJSON.JSONObject jsonData = TinyJSON.JSON.Load(data);
		if(jsonData != null)
		{
			if(jsonData.Count > 0)
			{
				Goods.UpdateGoodsByJson(act,1,jsonData[0],GameData.mainRole);
			}

			if(jsonData.Count > 1)
			{
				GameData.UpdateGoodsPetEtcByJson(act,1,jsonData[1]);
			}

			if(jsonData.Count > 2)
			{
				//解析跑环任务
				new RunRingsTask(GameData.mainRole,jsonData[2]);

				MainUI.GetInstance().Update_TaskFrame();
			}
		}
		// task_Finished lets DestroyUI decide whether to reopen the dialog for the main quest.
		task_Accepted = null;
		task_Finished = curOpt.task;
	}

	IEnumerator FinishAllRunRingsTask(int act,string data)
	{
		// Plays the turn-in effect type, then clears both task fields, so closing neither
		// path-finds nor reopens the dialog.
		aniType = 2;
		PlayAni();
		yield return 0;
		
		isTaskLvUp = false;
		RunRingsTask.GetAllRunRingsTaskAwards();
		if(Print.isPrint)
		{
			Print.printString("NpcDialogUI FinishAllRunRingsTask() isTaskLvUp="+isTaskLvUp);
		}
		
		TinyJSON.JSONObject jsonData = TinyJSON.JSON.Load(data);
		if(jsonData != null)
		{
			if(jsonData.Count > 0)
			{
				Goods.UpdateGoodsByJson(act,1,jsonData[0],GameData.mainRole);
			}
			
			if(jsonData.Count > 1)
			{
				GameData.UpdateGoodsPetEtcByJson(act,1,jsonData[1]);
			}
		}
		task_Accepted = null;
		task_Finished = null;
	}
	
	void PlayAni()
	{
		if(Print.isPrint)
		{
			Print.printString("NpcDialogUI PlayAni() aniType="+aniType);
		}
		// Each effect is created once and then reactivated. The level-up effect is moved to the
		// main role's position on every play.
		float sec = 2;
		GameObject obj = null;
		
		if(aniType == 1)//接任务
		{
			if(obj_Ani_Accepted == null)
			{
				obj_Ani_Accepted = Tools.makeInstance("P1/pokerCity/FX/skill_48_a");
				Tools.setLayerRecursively(obj_Ani_Accepted,23);
			}
			else
			{
				obj_Ani_Accepted.SetActive(true);
			}
			
			sec = 2;
			obj = obj_Ani_Accepted;
		}
		else if(aniType == 2)//交任务
		{
			if(obj_Ani_Finished == null)
			{
				obj_Ani_Finished = Tools.makeInstance("P1/pokerCity/FX/skill_48");
				Tools.setLayerRecursively(obj_Ani_Finished,23);
			}
			else
			{
				obj_Ani_Finished.SetActive(true);
			}
			
			sec = 2;
			obj = obj_Ani_Finished;
		}
		else if(aniType == 3)//完成给玩家升级效果
		{
			if(obj_Ani_LvUp == null)
			{
				obj_Ani_LvUp = Tools.makeInstance("P1/effect/UP/UP");
				obj_Ani_LvUp.transform.localPosition = Globals.mainRole.transform.localPosition;
			}
			else
			{
				obj_Ani_LvUp.transform.localPosition = Globals.mainRole.transform.localPosition;
				obj_Ani_LvUp.SetActive(true);
			}
			
			sec = 3.4f;
			obj = obj_Ani_LvUp;
			GameMusic.PlayNpcTalkSound(1000);
		}
		
		if(null != obj)
		{
			
			// The window is pushed off-screen, not deactivated, while the effect plays; OpenUI
			// puts it back at x 0, y 0.
			transform.localPosition = new Vector3(5000,5000,transform.localPosition.z);
			// The effect objects are static and reused; the onTimeOut handler is added once per
			// play and removed again when it fires.
			USTimeListener ustl = USTimeListener.Get(obj,sec);
			// Removing before adding leaves at most one handler on the shared effect object, even
			// across repeated plays.
			ustl.onTimeOut -= OnTimeOut;
			ustl.onTimeOut += OnTimeOut;
		}
	}
	
	void OnTimeOut(USTimeListener sender)
	{
		// The handler removes itself and hides the effect, so the next PlayAni starts clean.
		sender.onTimeOut -= OnTimeOut;
		sender.gameObject.SetActive(false);
		
		// After an accept, a CommonTask with an accepted-event runs that event with state
		// Type_Accepted, so EventEndNextDialog closes the window when it ends. Otherwise the
		// window closes now.
		if(aniType == 1)//接任务
		{
			//有执行事件
			if(curOpt.task is CommonTask && (curOpt.task as CommonTask).AcceptedEventNum > 0)
			{
				if(MyEventManager.GetInstance() != null)
				{
					MyEvent tempEvent = MyEventManager.GetInstance().GetNpcDialogEvent((curOpt.task as CommonTask).AcceptedEventNum);
					if(tempEvent != null)
					{
						type_ExecuteNpcDialogEvent = Type_ExecuteNpcDialogEvent.Type_Accepted;
						MyEventManager.GetInstance().StartEvent(tempEvent,Globals.mainCamera);
						gameObject.SetActive(false);
					}
					else
					{
						DestroyUI();
					}
				}
			}//if事件
			else
			{
				DestroyUI();
			}
		}
		else if(aniType == 2 || aniType == 3)//交任务、完成特效
		{
			// A turn-in that raised the level first chains the level-up effect. Clearing the flag
			// makes the second timeout, with aniType 3, go on to the finished-event step.
			if(isTaskLvUp && aniType == 2)
			{
				aniType = 3;
				PlayAni();
				isTaskLvUp = false;
				return;
			}
			//有执行事件
			if(curOpt.task is CommonTask && (curOpt.task as CommonTask).FinishedEventNum > 0)
			{
				if(MyEventManager.GetInstance() != null)
				{
					MyEvent tempEvent = MyEventManager.GetInstance().GetNpcDialogEvent((curOpt.task as CommonTask).FinishedEventNum);
					if(tempEvent != null)
					{
						type_ExecuteNpcDialogEvent = Type_ExecuteNpcDialogEvent.Type_Finished;
						MyEventManager.GetInstance().StartEvent(tempEvent,Globals.mainCamera);
						gameObject.SetActive(false);
					}
					else
					{
						DestroyUI();
					}
				}
			}//if事件
			else
			{
				DestroyUI();
			}
		}
	}
	
	/// <summary>
	/// A local Option must have every field assigned before it can be added to a list, which is why
	/// each builder sets all seven fields.
	/// </summary>
	struct Option
	{
		public int[] actId;//执行act
		public string optStr;//选项文字
		public Task task;
		public GameObject obj_opt;//选项容器
		public Type_Option optType;
		public MyEvent myEvent;//触发的事件

		/// <summary>
		/// The camera pose used when an opened UI should look at the NPC, in the six-value layout
		/// OpenMainCameraLookNpc expects; null for every row except configured common options.
		/// </summary>
		public float[] cameraPos_OpenUI;
	}
	
	/**NpcDialogUI执行事件点击确认的类型*/
	enum Type_ExecuteNpcDialogEvent : byte
	{
		/**啥也不执行*/
		Type_None = 0,
		/**接任务*/
		Type_Accept = 1,
		/**已接任务*/
		Type_Accepted = 2,
		/**交任务*/
		Type_Finish = 3,
		/**已完成任务*/
		Type_Finished = 4,
		/**完成任务条件为跟npc对话*/
		Type_CompleteTaskCond_NpcDialog = 5,
	}

	/// <summary>
	/// Set by SetOpt_Common and SetOpt_Task, and dispatched in OnMyClick; each value selects one
	/// click branch there.
	/// </summary>
	enum Type_Option : byte
	{
		Type_Common = 0,
		Type_LvNotEnough = 1,
		Type_Complete = 2,
		Type_Accepted = 3,
		Type_Accepted_NpcDialogComplete = 4,
		Type_AllowAccept = 5,
		Type_Accepted_EventBattleWinComplete = 6,
		Type_NpcWarpPortal = 7,
	}
}
