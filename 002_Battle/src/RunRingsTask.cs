/*
 * Builds the daily ring task from a JSON array for a role, filling in NPCs, travel point,
 * description text and awards from static tables that are parsed once from a tab-separated data
 * file. The constructor records phase and ring on the role and resolves the NPC ids. It then reads
 * the first finish-condition row to choose a travel table and a note template, fills the
 * template's numbered placeholders, picks this ring's award string, restores progress, adds itself
 * to the role's task list and sorts it. GetAllRunRingsTaskAwards reads the phase and ring stored
 * on the main role to pay out every remaining ring at once, charge bound diamonds and remove the
 * ring task. Each table section is held as parallel arrays that share one index per row.
 */
using UnityEngine;
using TinyJSON;

//跑环任务
//[任务属性]
public class RunRingsTask : Task
{
		private const string TAG = "RunRingsTask ";
		private int phase;//第几阶任务
		private int ring;//第几环
		//[文件数据]
		//data
		private static int[] phaseArr_RunRingsTask;
		private static int[] totalRingsArr_RunRingsTask;
		//awards
		private static string[][] awardStrArr_RunRingsTask;
		//note
		private static int[] typeArr_RunRingsTask_Note;
		/// <summary>
		/// Keyed by finish-condition type; accept notes contain placeholders "(1)", "(2)" and so
		/// on, which the constructor fills.
		/// </summary>
		private static string[] acceptNoteArr_RunRingsTask_Note;
		private static string[] finishNoteArr_RunRingsTask_Note;
		//npcArr
		private static int[] numArr_RunRingsTask_Npc;
		private static int[] mapNumArr_RunRingsTask_Npc;
		private static int[] npcNumArr_RunRingsTask_Npc;
		//killEnemyArr
		private static int[] enemyNumArr_RunRingsTask_KillEnemy;
		private static int[] mapNumArr_RunRingsTask_KillEnemy;
		private static float[][] findPathPointArr_RunRingsTask_KillEnemy;
		//killEnemyItemArr
		private static int[] enemyNumArr_RunRingsTask_KillEnemyItem;
		private static int[] mapNumArr_RunRingsTask_KillEnemyItem;
		private static float[][] findPathPointArr_RunRingsTask_KillEnemyItem;
		//gatherItemArr
		private static int[] areaNumArr_RunRingsTask_GatherItem;
		private static float[][] findPathPointArr_RunRingsTask_GatherItem;

		//===========================================
		//构造函数
		public RunRingsTask(Role role,JSONObject json)
		{
				// A missing or empty JSON returns before Role or any field is set, and the task is
				// never added to the role's list.
				if(json == null || json.Count == 0 || json.ToJson().Length == 0)
				{
						return;
				}

				Role = role;

				//读数据文件
				ReadFileData();

				Type_Task = Task.TYPE_TASK.TYPE_RunRings; 

				//阶段
				Phase = (int)json[0];
				// JSON slot 0 is the phase and slot 1 the ring. Both are copied onto the role
				// before the ring check, so the role keeps them even when the task is dropped.
				role.Phase_RunRingsTask = Phase;

				//环
				Ring = (int)json[1];
				role.CurRing_RunRingsTask = Ring;

				// For a ring above 10 the constructor stops here, with no name, conditions or
				// awards, and the task is not added to role.Tasks.
				if(role.CurRing_RunRingsTask > 10)
				{
						return;
				}

				//编号
				Number = 999999;

				//名称
				Name = "每日跑环[00ff00](第" + Ring + "环)";

				//状态
				State_Task = (Task.STATE_TASK)(int)json[2];

				// The remaining JSON slots are 2 state, 3 accept NPC id, 4 finish NPC id, 5
				// finish-condition string and 6 progress.
				int num;
				int index;

				//接任务Npc
				num = (int)json[3];
				// An NPC id with no row leaves the accept map and NPC at their defaults; the
				// finish lookup below works the same way.
				index = Sdk.Tools.getIndexByInt(numArr_RunRingsTask_Npc,num);
				if(index >= 0)
				{
						AcceptMapNum = mapNumArr_RunRingsTask_Npc[index];
						AcceptNpcNum = npcNumArr_RunRingsTask_Npc[index];
				}

				//交任务Npc
				num = (int)json[4];
				index = Sdk.Tools.getIndexByInt(numArr_RunRingsTask_Npc,num);
				if(index >= 0)
				{
						FinishMapNum = mapNumArr_RunRingsTask_Npc[index];
						FinishNpcNum = npcNumArr_RunRingsTask_Npc[index];
				}

				//完成条件
				FinishCond = Sdk.Tools.splitStrToIntArr2((string)json[5],"|",",",false);
				// Conditions split on "|" into rows and on "," into ints.
				Sdk.Print.printArray(FinishCond,TAG + "跑环任务完成条件");

				if(FinishCond != null)
				{
						// Only the first condition row chooses the branch. Its column 0 is the
						// condition type, and the meaning of the other columns depends on that
						// type, as each branch shows.
						Task.TYPE_FinishCond type = (Task.TYPE_FinishCond)FinishCond[0][0];
						if(type == Task.TYPE_FinishCond.Type_KillEnemy)
						{
								Sdk.Print.printArray(enemyNumArr_RunRingsTask_KillEnemy,TAG + "enemyNumArr_RunRingsTask_KillEnemy");
								// Column 3 is the enemy number that keys the kill-enemy table for
								// map and path point; columns 3 and 2 also feed the random enemy
								// name.
								index = Sdk.Tools.getIndexByInt(enemyNumArr_RunRingsTask_KillEnemy,FinishCond[0][3]);
								Sdk.Print.printString(TAG + "index=" + index);
								if(index >= 0)
								{
										DoTaskMapNum = mapNumArr_RunRingsTask_KillEnemy[index];
										DoTaskPoint = findPathPointArr_RunRingsTask_KillEnemy[index];
								}

								// The note template is looked up by condition type, and the finish
								// note is taken from the same row.
								index = Sdk.Tools.getIndexByInt(typeArr_RunRingsTask_Note,(int)type);
								if(index >= 0)
								{
										AcceptNote = acceptNoteArr_RunRingsTask_Note[index];

										//替换字符
										string enemyName = MyEventManager.GetRanEnemyName(FinishCond[0][3],FinishCond[0][2]);
										
										// Placeholders are filled in this order: map name from
										// column 1, enemy name, column 4, and the enemy name
										// again.
										string[] strArr = null;
										strArr = Sdk.Tools.addToStrArr(strArr,MapData.GetName(FinishCond[0][1]));
										strArr = Sdk.Tools.addToStrArr(strArr,enemyName);
										strArr = Sdk.Tools.addToStrArr(strArr,""+FinishCond[0][4]);
										strArr = Sdk.Tools.addToStrArr(strArr,enemyName);
										for(int i=0; i<strArr.Length; i++)
										{
												// Each "(n)" is replaced by strArr[n-1], and Replace
												// changes every occurrence. With
												// {"map","wolf","5","wolf"}, a template containing
												// "(3)" shows "5" there.
												AcceptNote = AcceptNote.Replace("("+(i+1)+")",strArr[i]);
										}

										FinishNote = finishNoteArr_RunRingsTask_Note[index];
								}
						}else if(type == Task.TYPE_FinishCond.Type_TaskGatherGetItem)
						{
								// Column 1 is a gather area; the map comes from GatherAreaData for
								// that area and the point from the gather table.
								index = Sdk.Tools.getIndexByInt(areaNumArr_RunRingsTask_GatherItem,FinishCond[0][1]);
								if(index >= 0)
								{
										DoTaskMapNum = GatherAreaData.GetTaskGatherAreaMapNum(areaNumArr_RunRingsTask_GatherItem[index]);
										DoTaskPoint = findPathPointArr_RunRingsTask_GatherItem[index];
								}

								index = Sdk.Tools.getIndexByInt(typeArr_RunRingsTask_Note,(int)type);
								if(index >= 0)
								{
										AcceptNote = acceptNoteArr_RunRingsTask_Note[index];

										//替换字符
										Goods.GOODS_TYPE goodsType = (Goods.GOODS_TYPE)FinishCond[0][2];
										int itemNum = FinishCond[0][3];
										int count = FinishCond[0][4];
										string[] strArr = null;
										strArr = Sdk.Tools.addToStrArr(strArr,""+count);
										strArr = Sdk.Tools.addToStrArr(strArr,Item.GetItemName(goodsType,itemNum));
										strArr = Sdk.Tools.addToStrArr(strArr,MapData.GetName(DoTaskMapNum));
										for(int i=0; i<strArr.Length; i++)
										{
												AcceptNote = AcceptNote.Replace("("+(i+1)+")",strArr[i]);
										}

										FinishNote = finishNoteArr_RunRingsTask_Note[index];
								}
						}else if(type == Task.TYPE_FinishCond.Type_NpcDialog)
						{
								// This branch sets no travel point. Its placeholders are the map
								// name (column 1), the map NPC name (column 2), column 4, and the
								// special task item name (column 3).
								index = Sdk.Tools.getIndexByInt(typeArr_RunRingsTask_Note,(int)type);
								if(index >= 0)
								{
										AcceptNote = acceptNoteArr_RunRingsTask_Note[index];

										//替换字符
										string[] strArr = null;
										strArr = Sdk.Tools.addToStrArr(strArr,MapData.GetName(FinishCond[0][1]));
										strArr = Sdk.Tools.addToStrArr(strArr,Npc.GetName(Npc.TYPE_NPC.TYPE_MapNpc,FinishCond[0][2]));
										strArr = Sdk.Tools.addToStrArr(strArr,""+FinishCond[0][4]);
										strArr = Sdk.Tools.addToStrArr(strArr,Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask,FinishCond[0][3]));
										for(int i=0; i<strArr.Length; i++)
										{
												AcceptNote = AcceptNote.Replace("("+(i+1)+")",strArr[i]);
										}

										FinishNote = finishNoteArr_RunRingsTask_Note[index];
								}
						}else if(type == Task.TYPE_FinishCond.Type_KillEnemyGetTaskItem)
						{
								// Keyed by column 3 in the kill-enemy-item table. The text uses
								// the map from column 1, the enemy name, column 5 and the special
								// item from column 4.
								index = Sdk.Tools.getIndexByInt(enemyNumArr_RunRingsTask_KillEnemyItem,FinishCond[0][3]);
								if(index >= 0)
								{
										DoTaskMapNum = mapNumArr_RunRingsTask_KillEnemyItem[index];
										DoTaskPoint = findPathPointArr_RunRingsTask_KillEnemyItem[index];
								}

								index = Sdk.Tools.getIndexByInt(typeArr_RunRingsTask_Note,(int)type);
								if(index >= 0)
								{
										AcceptNote = acceptNoteArr_RunRingsTask_Note[index];

										//替换字符
										string enemyName = MyEventManager.GetRanEnemyName(FinishCond[0][3],FinishCond[0][2]);
										
										string[] strArr = null;
										strArr = Sdk.Tools.addToStrArr(strArr,MapData.GetName(FinishCond[0][1]));
										strArr = Sdk.Tools.addToStrArr(strArr,enemyName);
										strArr = Sdk.Tools.addToStrArr(strArr,""+FinishCond[0][5]);
										strArr = Sdk.Tools.addToStrArr(strArr,Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask,FinishCond[0][4]));
										for(int i=0; i<strArr.Length; i++)
										{
												AcceptNote = AcceptNote.Replace("("+(i+1)+")",strArr[i]);
										}

										FinishNote = finishNoteArr_RunRingsTask_Note[index];
								}
						}else if(type == Task.TYPE_FinishCond.Type_GiveItem)
						{
								// The last two placeholders use FinishMapNum and FinishNpcNum, so
								// they depend on the slot 4 NPC lookup made earlier.
								index = Sdk.Tools.getIndexByInt(typeArr_RunRingsTask_Note,(int)type);
								if(index >= 0)
								{
										AcceptNote = acceptNoteArr_RunRingsTask_Note[index];

										//替换字符
										string[] strArr = null;
										strArr = Sdk.Tools.addToStrArr(strArr,""+FinishCond[0][3]);
										strArr = Sdk.Tools.addToStrArr(strArr,Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask,FinishCond[0][2]));
										strArr = Sdk.Tools.addToStrArr(strArr,MapData.GetName(FinishMapNum));
										strArr = Sdk.Tools.addToStrArr(strArr,Npc.GetName(Npc.TYPE_NPC.TYPE_MapNpc,FinishNpcNum));
										for(int i=0; i<strArr.Length; i++)
										{
												AcceptNote = AcceptNote.Replace("("+(i+1)+")",strArr[i]);
										}

										FinishNote = finishNoteArr_RunRingsTask_Note[index];
								}
						}
				}//完成条件

				//奖励资源
				index = Sdk.Tools.getIndexByInt(phaseArr_RunRingsTask,Phase);
				if(index >= 0)
				{
						string[] stArr = awardStrArr_RunRingsTask[index];
						if(stArr != null)
						{
								// Each phase row holds one award string per ring, and the role's
								// ring picks stArr[ring-1], with 0 treated as ring 1: ring 3 reads
								// stArr[2] and ring 0 reads stArr[0].
								int awardAddLv = 1;
								if(role.CurRing_RunRingsTask > 0)
								{
										awardAddLv = role.CurRing_RunRingsTask;
								}
								Awards = Sdk.Tools.splitStrToIntArr2(stArr[awardAddLv-1],"|",",",false);
						}
				}

				//已经完成的条件
				if(FinishCond != null)
				{
						// Saved progress comes from JSON slot 6, or a zeroed array sized to the
						// condition rows when it is absent. An accepted task is checked at once,
						// so one already complete on load is marked finished.
						Progress = Sdk.Tools.GetIntArrFromJsonArr(json,6);
						if(Progress == null)
						{
								Progress = new int[FinishCond.Length];
						}
						if(State_Task == Task.STATE_TASK.STATE_Accepted)
						{
								if(CheckFinish())
								{
										IsFinished = true;
								}
						}
				}//已经完成的条件

				//把任务添加到TasksArr
				role.Tasks = TaskManager.AddTaskToArr(role.Tasks,this);

				//排序任务数组
				Sdk.Tools.sort(role.Tasks,1);

		}//构造函数结束

		/// <summary>
		/// Phase and Ring only hold the values the constructor also wrote to the role; setting them
		/// later does not update the role.
		/// </summary>
		public int Phase
		{
				get{return phase;}
				set{phase = value;}
		}
		public int Ring
		{
				get{return ring;}
				set{ring = value;}
		}
		
		//[获取所有跑环任务的奖励并完成跑环任务]
		public static void GetAllRunRingsTaskAwards()
		{
				// Nothing happens if the main role's phase has no row or the row has no award
				// strings.
				int index = Sdk.Tools.getIndexByInt(phaseArr_RunRingsTask,GameData.mainRole.Phase_RunRingsTask);
				if(index >= 0)
				{
						string[] stArr = awardStrArr_RunRingsTask[index];
						if(stArr != null)
						{
								// These module values are passed unchanged to every award call and
								// to the diamond deduction.
								int moduleNum = 2655;
								int moduleCount = 1;
								int totalRings = totalRingsArr_RunRingsTask[index];
								// Rings from the current one through totalRings inclusive are
								// paid. At ring 8 of 10 that is stArr[7], stArr[8] and stArr[9],
								// with three assistant progress steps, and the 100 bound diamonds
								// are then deducted once for the whole run.
								for(int i=GameData.mainRole.CurRing_RunRingsTask; i<=totalRings; i++)
								{
										int[][] awards = Sdk.Tools.splitStrToIntArr2(stArr[i-1],"|",",",false);
										//奖励
										string note = "一键完成第" + i + "环任务奖励";
										GameTools.GetAwards(awards,moduleNum,moduleCount,note,GameData.mainRole);
										//完成悬赏任务
										Assistant.AddAssistantTaskProgress(GameData.mainRole,Assistant.TypeModule_Assistant.TypeModule_Active,2,1);
								}//for结束
								//扣除绑钻
								GameData.mainRole.AddDiamondOfBind(-100,moduleNum,moduleCount,"一键完成跑环扣绑钻");

								//完成任务
								Task[] taskArr = TaskManager.GetInstance().GetTaskByType(GameData.mainRole.Tasks,Task.TYPE_TASK.TYPE_RunRings);
								// Only the first ring task found is removed, and the task manager
								// callback then runs for the main role.
								if(taskArr != null)
								{
										//删除跑环任务
										GameData.mainRole.Tasks = TaskManager.RemoveTaskFromArr(GameData.mainRole.Tasks,taskArr[0]);
										//刷新界面
										TaskManager.GetInstance().CallBack(GameData.mainRole);
								}
						}
				}
		}//获取所有跑环任务的奖励并完成跑环任务结束

		//[读数据文件]
		public static void ReadFileData()
		{
				// All sections are cut from the text before any parsing. Each is tab separated;
				// data ends at "dataEnd" and the others at "end".
				if(phaseArr_RunRingsTask == null)
				{
						string path = "/Data/task_run_rings.txt";
						string txtContent = Sdk.Tools.readTextFile(path);

						//data
						string[][] dataArr = Sdk.Tools.getStrLineArrEx2(txtContent,"data:","dataEnd",null,"\t");
						//note
						string[][] noteArr = Sdk.Tools.getStrLineArrEx2(txtContent,"note:","end",null,"\t");
						//npc
						string[][] npcArr = Sdk.Tools.getStrLineArrEx2(txtContent,"npc:","end",null,"\t");
						//killEnemy
						string[][] killEnemyArr = Sdk.Tools.getStrLineArrEx2(txtContent,"killEnemy:","end",null,"\t");
						//killEnemyItem
						string[][] killEnemyItemArr = Sdk.Tools.getStrLineArrEx2(txtContent,"killEnemyItem:","end",null,"\t");
						//gatherItem
						string[][] gatherItemArr = Sdk.Tools.getStrLineArrEx2(txtContent,"gatherItem:","end",null,"\t");

						//data
						if(dataArr != null)
						{
								for(int i=0; i<dataArr.Length; i++)
								{
										// Column 0 is the phase and column 1 the total rings.
										// Column 13 holds per-ring award strings joined by "#",
										// stored as one row of awardStrArr.
										phaseArr_RunRingsTask = Sdk.Tools.addToIntArr(phaseArr_RunRingsTask,Sdk.Tools.str2int(dataArr[i][0]));
										totalRingsArr_RunRingsTask = Sdk.Tools.addToIntArr(totalRingsArr_RunRingsTask,Sdk.Tools.str2int(dataArr[i][1]));
										awardStrArr_RunRingsTask = Sdk.Tools.addToStrArr2(awardStrArr_RunRingsTask,Sdk.Tools.splitStr(dataArr[i][13],"#",true),1);
								}//for结束
						}//data

						//note
						if(noteArr != null)
						{
								for(int i=0; i<noteArr.Length; i++)
								{
										// Column 1 is the condition type, column 2 the accept
										// template and column 3 the finish note.
										typeArr_RunRingsTask_Note = Sdk.Tools.addToIntArr(typeArr_RunRingsTask_Note,Sdk.Tools.str2int(noteArr[i][1]));
										acceptNoteArr_RunRingsTask_Note = Sdk.Tools.addToStrArr(acceptNoteArr_RunRingsTask_Note,noteArr[i][2]);
										finishNoteArr_RunRingsTask_Note = Sdk.Tools.addToStrArr(finishNoteArr_RunRingsTask_Note,noteArr[i][3]);
								}//for结束
						}//note

						//npc
						if(npcArr != null)
						{
								for(int i=0; i<npcArr.Length; i++)
								{
										// Columns are NPC id, map number and NPC number.
										numArr_RunRingsTask_Npc = Sdk.Tools.addToIntArr(numArr_RunRingsTask_Npc,Sdk.Tools.str2int(npcArr[i][0]));
										mapNumArr_RunRingsTask_Npc = Sdk.Tools.addToIntArr(mapNumArr_RunRingsTask_Npc,Sdk.Tools.str2int(npcArr[i][1]));
										npcNumArr_RunRingsTask_Npc = Sdk.Tools.addToIntArr(npcNumArr_RunRingsTask_Npc,Sdk.Tools.str2int(npcArr[i][2]));
								}//for结束
						}//npc

						//killEnemy
						if(killEnemyArr != null)
						{
								for(int i=0; i<killEnemyArr.Length; i++)
								{
										// Column 1 is the enemy number, column 3 the map and
										// column 4 the path point as comma-separated floats.
										enemyNumArr_RunRingsTask_KillEnemy = Sdk.Tools.addToIntArr(enemyNumArr_RunRingsTask_KillEnemy,Sdk.Tools.str2int(killEnemyArr[i][1]));
										mapNumArr_RunRingsTask_KillEnemy = Sdk.Tools.addToIntArr(mapNumArr_RunRingsTask_KillEnemy,Sdk.Tools.str2int(killEnemyArr[i][3]));
										findPathPointArr_RunRingsTask_KillEnemy = Sdk.Tools.addToFloatArr2(findPathPointArr_RunRingsTask_KillEnemy,Sdk.Tools.splitStrToFloatArr(killEnemyArr[i][4],",",false));
								}//for结束
						}//killEnemy

						//killEnemyItem
						if(killEnemyItemArr != null)
						{
								for(int i=0; i<killEnemyItemArr.Length; i++)
								{
										// Same layout as the kill-enemy table, except that the
										// path point is in column 6.
										enemyNumArr_RunRingsTask_KillEnemyItem = Sdk.Tools.addToIntArr(enemyNumArr_RunRingsTask_KillEnemyItem,Sdk.Tools.str2int(killEnemyItemArr[i][1]));
										mapNumArr_RunRingsTask_KillEnemyItem = Sdk.Tools.addToIntArr(mapNumArr_RunRingsTask_KillEnemyItem,Sdk.Tools.str2int(killEnemyItemArr[i][3]));
										findPathPointArr_RunRingsTask_KillEnemyItem = Sdk.Tools.addToFloatArr2(findPathPointArr_RunRingsTask_KillEnemyItem,Sdk.Tools.splitStrToFloatArr(killEnemyItemArr[i][6],",",false));
								}//for结束
						}//killEnemyItem

						//gatherItem
						if(gatherItemArr != null)
						{
								for(int i=0; i<gatherItemArr.Length; i++)
								{
										// Column 2 is the gather area and column 3 its path point.
										areaNumArr_RunRingsTask_GatherItem = Sdk.Tools.addToIntArr(areaNumArr_RunRingsTask_GatherItem,Sdk.Tools.str2int(gatherItemArr[i][2]));
										findPathPointArr_RunRingsTask_GatherItem = Sdk.Tools.addToFloatArr2(findPathPointArr_RunRingsTask_GatherItem,Sdk.Tools.splitStrToFloatArr(gatherItemArr[i][3],",",false));
								}//for结束
						}//gatherItem
				}
		}

		//[清除读取过的数据文件]
		public static void ClearFileData()
		{

		}

}//跑环任务类结束
