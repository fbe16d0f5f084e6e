/*
 * Builds family tasks from rows of a tab-separated data file that is parsed once into static
 * parallel arrays, where one index refers to the same row in every data-section array. The
 * constructor loads the file if needed, finds the row whose number matches, copies its fields onto
 * the Task and sets both accept and finish points to the family map and family task NPC from
 * GameData. Static helpers answer table questions without an instance: a task name by number, the
 * daily cap for a building level, the refresh cost for a count and the award percent for a star
 * level. They read the tables as they stand, so ReadFileData must have run first.
 */
using UnityEngine;
using TinyJSON;

//[家族任务]
//[开始条件]
//条件1：角色等级满足
public class FamilyTask : Task
{
		private const string TAG = "FamilyTask ";
		//条件2：家族跑环任务开始
		//条件3：暂无
		//[完成条件]
		//条件1：暂无
		//[任务属性]
		private int starLv;//星级
		//[文件数据]
		//data
		private static int[] numArr_FamilyTask;
		private static string[] nameArr_FamilyTask;
		private static int[] needRoleLvArr_FamilyTask;
		/// <summary>
		/// Finish conditions, path points and awards are preallocated to the row count and left
		/// null for rows whose cell is "0", so they stay index-aligned with the arrays that are
		/// appended row by row.
		/// </summary>
		private static int[][][] completeCondArr_FamilyTask;
		private static int[] doTaskMapNumArr_FamilyTask;
		private static float[][] doTaskPointArr_FamilyTask;
		private static int[][][] awardArr_FamilyTask;
		private static string[] noteArr_FamilyTask;
		//taskCountAdd
		private static int[] buildingLvArr_FamilyTaskCount;
		/// <summary>
		/// Paired by index with the building levels; each entry is the number of daily tasks added
		/// to the base of 5.
		/// </summary>
		private static int[] countAddArr_FamilyTaskCount;
		//refreshNeed
		private static int[] minCountArr_FamilyTaskRefresh;
		/// <summary>
		/// Refresh rows give a count range and its cost; a max of -1 means the range has no upper
		/// bound.
		/// </summary>
		private static int[] maxCountArr_FamilyTaskRefresh;
		private static int[] needArr_FamilyTaskRefresh;
		//awardAdd
		private static int[] starLvArr_FamilyTaskAwardAdd;
		private static int[] percentArr_FamilyTaskAwardAdd;
		
		//===============================================
		//构造函数
		public FamilyTask(Role role,int num)
		{
				// Loading comes before the lookup, so the first task built triggers the parse and
				// later calls return at once.
				ReadFileData();
				// A number that is not in the table gives a negative index and leads to the
				// warning branch, where only Role is set and every other field keeps its default.
				int index = Sdk.Tools.getIndexByInt(numArr_FamilyTask,num);
				if(index >= 0)
				{
						Number = numArr_FamilyTask[index];
						Name = nameArr_FamilyTask[index];
						Type_Task = Task.TYPE_TASK.TYPE_Family;
						NeedRoleLv = needRoleLvArr_FamilyTask[index];
						FinishCond = completeCondArr_FamilyTask[index];
						DoTaskMapNum = doTaskMapNumArr_FamilyTask[index];
						DoTaskPoint = doTaskPointArr_FamilyTask[index];
						Awards = awardArr_FamilyTask[index];
						Note = noteArr_FamilyTask[index];

						if(FinishCond != null)
						{
								// One progress counter per condition row, all starting at zero; a
								// task with no conditions gets no Progress array.
								Progress = new int[FinishCond.Length];
						}

						// Every family task is accepted and handed in at the same NPC, whatever
						// row was read.
						AcceptMapNum = GameData.familyMapNum;
						AcceptNpcNum = GameData.familyTaskNpcNum;
						FinishMapNum = AcceptMapNum;
						FinishNpcNum = AcceptNpcNum;
				}else{
						Sdk.Print.printWarning(TAG + "家族任务编号不存在，num=" + num);
				}
				
				Role = role;
		}//构造函数结束

		public int StarLv
		{
				get{return starLv;}
				set{starLv = value;}
		}

		//[获取奖励加成百分比]
		public int GetAwardAddPercent()
		{
				// The star level must match exactly; any level without a row gets 100.
				int i = Sdk.ext<int>.IndexByValue(starLvArr_FamilyTaskAwardAdd,StarLv);
				if(i >= 0)
				{
						return percentArr_FamilyTaskAwardAdd[i];
				}
				return 100;
		}

		//[获取家族任务的名称]
		public static string GetName(int num)
		{
				// No load call is made here, so this depends on the data already having been read.
				int index = Sdk.Tools.getIndexByInt(numArr_FamilyTask,num);
				if(index >= 0)
				{
						return nameArr_FamilyTask[index];
				}
				return string.Empty;
		}

		//[获取每天家族任务的最大数量]
		public static int GetMaxFamilyTaskCount(int taskBuildingLv)
		{
				// Worked case: a row mapping building level 3 to 2 gives 7 for level 3, and a
				// level without an exact row gets 5.
				int count = 5;
				int index = Sdk.ext<int>.IndexByValue(buildingLvArr_FamilyTaskCount,taskBuildingLv);
				if(index >= 0)
				{
						count += countAddArr_FamilyTaskCount[index];
				}
				return count;
		}

		//[获取刷新需要的黄金数]
		public static int GetRefreshFamilyTaskNeed(int count)
		{
				// Rows are scanned in file order and the first range containing count wins. For
				// example, rows (1,3,10) and (4,-1,20) give 10 for count 2 and 20 for count 50,
				// while count 0 matches no row and returns 0.
				for(int i=0; i<minCountArr_FamilyTaskRefresh.Length; i++)
				{
						int min = minCountArr_FamilyTaskRefresh[i];
						int max = maxCountArr_FamilyTaskRefresh[i];
						if(count >= min)
						{
								if(count <= max || max == -1)
								{
										return needArr_FamilyTaskRefresh[i];
								}
						}
				}
				return 0;
		}

		//[读数据文件]
		public static void ReadFileData()
		{
				if(numArr_FamilyTask == null)
				{
						string path = "/Data/family_task.txt";
						string txtContent = Sdk.Tools.readTextFile(path);

						//data
						string[][] dataArr = Sdk.Tools.getStrLineArrEx2(txtContent,"data:","dataEnd",null,"\t");
						if(dataArr != null)
						{
								completeCondArr_FamilyTask = new int[dataArr.Length][][];
								doTaskPointArr_FamilyTask = new float[dataArr.Length][];
								awardArr_FamilyTask = new int[dataArr.Length][][];
								for(int i=0; i<dataArr.Length; i++)
								{
										numArr_FamilyTask = Sdk.Tools.addToIntArr(numArr_FamilyTask,Sdk.Tools.str2int(dataArr[i][0]));
										nameArr_FamilyTask = Sdk.Tools.addToStrArr(nameArr_FamilyTask,dataArr[i][1]);
										needRoleLvArr_FamilyTask = Sdk.Tools.addToIntArr(needRoleLvArr_FamilyTask,Sdk.Tools.str2int(dataArr[i][2]));
										if(!dataArr[i][3].Equals("0"))
										{
												// Conditions and awards split on "|" into rows and
												// on "," into ints, so "1,2|3,4" gives two rows of
												// two.
												completeCondArr_FamilyTask[i] = Sdk.Tools.splitStrToIntArr2(dataArr[i][3],"|",",",false);
										}
										doTaskMapNumArr_FamilyTask = Sdk.Tools.addToIntArr(doTaskMapNumArr_FamilyTask,Sdk.Tools.str2int(dataArr[i][4]));
										if(!dataArr[i][5].Equals("0"))
										{
												doTaskPointArr_FamilyTask[i] = Sdk.Tools.splitStrToFloatArr(dataArr[i][5],",",false);
										}
										if(!dataArr[i][6].Equals("0"))
										{
												awardArr_FamilyTask[i] = Sdk.Tools.splitStrToIntArr2(dataArr[i][6],"|",",",false);
										}
										noteArr_FamilyTask = Sdk.Tools.addToStrArr(noteArr_FamilyTask,dataArr[i][7]);
								}//for结束
						}

						//taskCountAdd
						string[][] taskCountAddArr = Sdk.Tools.getStrLineArrEx2(txtContent,"taskCountAdd:","end",null,"\t");
						if(taskCountAddArr != null)
						{
								for(int i=0; i<taskCountAddArr.Length; i++)
								{
										buildingLvArr_FamilyTaskCount = Sdk.Tools.addToIntArr(buildingLvArr_FamilyTaskCount,Sdk.Tools.str2int(taskCountAddArr[i][0]));
										countAddArr_FamilyTaskCount = Sdk.Tools.addToIntArr(countAddArr_FamilyTaskCount,Sdk.Tools.str2int(taskCountAddArr[i][1]));
								}
						}

						//refreshNeed
						string[][] refreshNeedArr = Sdk.Tools.getStrLineArrEx2(txtContent,"refreshNeed:","end",null,"\t");
						if(refreshNeedArr != null)
						{
								for(int i=0; i<refreshNeedArr.Length; i++)
								{
										minCountArr_FamilyTaskRefresh = Sdk.Tools.addToIntArr(minCountArr_FamilyTaskRefresh,Sdk.Tools.str2int(refreshNeedArr[i][0]));
										maxCountArr_FamilyTaskRefresh = Sdk.Tools.addToIntArr(maxCountArr_FamilyTaskRefresh,Sdk.Tools.str2int(refreshNeedArr[i][1]));
										needArr_FamilyTaskRefresh = Sdk.Tools.addToIntArr(needArr_FamilyTaskRefresh,Sdk.Tools.str2int(refreshNeedArr[i][2]));
								}//for结束
						}

						//awardAdd
						string[][] awardAddArr = Sdk.Tools.getStrLineArrEx2(txtContent,"awardAdd:","end",null,"\t");
						if(awardAddArr != null)
						{
								for(int i=0; i<awardAddArr.Length; i++)
								{
										starLvArr_FamilyTaskAwardAdd = Sdk.Tools.addToIntArr(starLvArr_FamilyTaskAwardAdd,Sdk.Tools.str2int(awardAddArr[i][0]));
										percentArr_FamilyTaskAwardAdd = Sdk.Tools.addToIntArr(percentArr_FamilyTaskAwardAdd,Sdk.Tools.str2int(awardAddArr[i][1]));
								}//for结束
						}
				}
		}//读数据文件结束

		//[清除读取过的数据文件]
		public static void ClearFileData()
		{
				// Nulling the number array makes the next ReadFileData call parse the data section
				// again.
				numArr_FamilyTask = null;
				nameArr_FamilyTask = null;
				needRoleLvArr_FamilyTask = null;
				completeCondArr_FamilyTask = null;
				doTaskMapNumArr_FamilyTask = null;
				doTaskPointArr_FamilyTask = null;
				awardArr_FamilyTask = null;
				noteArr_FamilyTask = null;
		}
}//单个任务结束
