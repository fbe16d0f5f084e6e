/*
 * Holds one quest's settings and live state, and turns its completion conditions into UI text,
 * path-finding targets, progress updates and a sort key. Each row of finishCond is one condition:
 * element 0 is a TYPE_FinishCond code, and the layout of the remaining elements depends on that
 * code. Progress is read with the same index as finishCond, so it must be allocated to that length
 * before any kill, flag or buy condition is read or updated. UpdateProgress writes Progress,
 * CheckFinishByData reads it together with live inventory counts, and CheckFinish,
 * CheckOneCondFinish and GetPathTarget are built on that check.
 */
using System;
using System.Collections.Generic;
using Sdk;
using System.Text;

public class Task : Sortable
{
	private const string TAG = "Task ";
	private Task.STATE_TASK state_Task; // 可接取，已接取，已结束
	private Role role;
	private int number;
	private string name;
	private Task.TYPE_TASK type_Task;
	private int acceptMapNum;
	private int acceptNpcNum;
	private int finishMapNum;
	private int finishNpcNum;
	private int doTaskMapNum;
	/// <summary>
	/// Coordinates copied, in order, into the path target after doTaskMapNum; GetPathTarget reads
	/// its Length without a null check whenever doTaskMapNum is nonzero.
	/// </summary>
	private float[] doTaskPoint;
	private string acceptNote;
	private string finishNote;
	private string note;
	/// <summary>
	/// Once true, GetFinishCondNote and GetPathTarget skip the conditions and point at the finish
	/// NPC instead.
	/// </summary>
	private bool isFinished;
	private int[][] awards;
	/// <summary>
	/// Jagged rows, one per condition; for example kind 1 is [1, map, goodsType, goodsNum,
	/// needCount] and kind 2 is [2, map, levelType, enemyNum, needCount].
	/// </summary>
	private int[][] finishCond;
	/// <summary>
	/// Per-condition counters matched to finishCond by index: kill and buy kinds count upward, and
	/// the flag kinds (3, 4, 6, 8, 9) hold 1 when met.
	/// </summary>
	private int[] progress;
	private int needRoleLv; // 接受的人物等级限制

	public Task()
	{
	}

	public Task.STATE_TASK State_Task
	{
		get
		{
			return this.state_Task;
		}
		set
		{
			this.state_Task = value;
		}
	}

	public Role Role
	{
		get
		{
			return this.role;
		}
		set
		{
			this.role = value;
		}
	}

	public int Number
	{
		get
		{
			return this.number;
		}
		set
		{
			this.number = value;
		}
	}

	/// <summary>
	/// Write-only; the name is read back only through GetName, which adds the type tag.
	/// </summary>
	public string Name
	{
		set
		{
			this.name = value;
		}
	}

	public Task.TYPE_TASK Type_Task
	{
		get
		{
			return this.type_Task;
		}
		set
		{
			this.type_Task = value;
		}
	}

	public int AcceptMapNum
	{
		get
		{
			return this.acceptMapNum;
		}
		set
		{
			this.acceptMapNum = value;
		}
	}

	public int AcceptNpcNum
	{
		get
		{
			return this.acceptNpcNum;
		}
		set
		{
			this.acceptNpcNum = value;
		}
	}

	public int FinishMapNum
	{
		get
		{
			return this.finishMapNum;
		}
		set
		{
			this.finishMapNum = value;
		}
	}

	public int FinishNpcNum
	{
		get
		{
			return this.finishNpcNum;
		}
		set
		{
			this.finishNpcNum = value;
		}
	}

	public int[][] FinishCond
	{
		get
		{
			return this.finishCond;
		}
		set
		{
			this.finishCond = value;
		}
	}

	public int DoTaskMapNum
	{
		get
		{
			return this.doTaskMapNum;
		}
		set
		{
			this.doTaskMapNum = value;
		}
	}

	public float[] DoTaskPoint
	{
		set
		{
			this.doTaskPoint = value;
		}
	}

	public int[][] Awards
	{
		get
		{
			return this.awards;
		}
		set
		{
			this.awards = value;
		}
	}

	public string AcceptNote
	{
		get
		{
			return this.acceptNote;
		}
		set
		{
			this.acceptNote = value;
		}
	}

	public string FinishNote
	{
		get
		{
			return this.finishNote;
		}
		set
		{
			this.finishNote = value;
		}
	}

	public string Note
	{
		get
		{
			return this.note;
		}
		set
		{
			this.note = value;
		}
	}

	public bool IsFinished
	{
		get
		{
			return this.isFinished;
		}
		set
		{
			this.isFinished = value;
		}
	}

	public int[] Progress
	{
		get
		{
			return this.progress;
		}
		set
		{
			this.progress = value;
		}
	}

	public int NeedRoleLv
	{
		get
		{
			return this.needRoleLv;
		}
		set
		{
			this.needRoleLv = value;
		}
	}

	public string GetName()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Only four types get a bracketed tag; RunRings and TEMPORARY fall through and show the
		// bare name, so a main task named X reads "[主] X".
		if (this.type_Task == Task.TYPE_TASK.TYPE_Main)
		{
			stringBuilder.Append("[主] ");
		}
		else if (this.type_Task == Task.TYPE_TASK.TYPE_SideQuest)
		{
			stringBuilder.Append("[支] ");
		}
		else if (this.type_Task == Task.TYPE_TASK.TYPE_Liking)
		{
			stringBuilder.Append("[感] ");
		}
		else if (this.type_Task == Task.TYPE_TASK.TYPE_Family)
		{
			stringBuilder.Append("[族] ");
		}
		stringBuilder.Append(this.name);
		return stringBuilder.ToString();
	}

	public bool CheckRoleLv()
	{
		// Reads Role.Lv, so Role must be assigned before this is called, including indirectly
		// through getSortValue.
		return this.needRoleLv <= this.Role.Lv;
	}

	// 获取任务条件的描述
	public string GetFinishCondNote()
	{
		// Mode 1 describes the accept NPC and mode 2 the conditions; family tasks always use mode
		// 2, and any other task in STATE_End keeps the default 1.
		int noteType = 1;
		if (this.Type_Task == TYPE_TASK.TYPE_Family)
		{
			noteType = 2;
		}
		else
		{
			if (this.state_Task == Task.STATE_TASK.STATE_AllowAccept)
			{
				noteType = 1;
			}
			else if (this.state_Task == Task.STATE_TASK.STATE_Accepted)
			{
				noteType = 2;
			}
		}
		StringBuilder stringBuilder = new StringBuilder();
		if (noteType == 1)
		{
			string mapName = MapData.GetName(this.acceptMapNum);
			string npcName = Npc.GetName(Npc.TYPE_NPC.TYPE_MapNpc, this.acceptNpcNum);
			// The bracketed tags wrap the map and NPC names as inline markup for the text
			// renderer.
			stringBuilder.Append("去[ff0000]" + mapName + "[-]找[ff0000]" + npcName + "[-]对话");
		}
		else if (noteType == 2)
		{
			// With no conditions, or once finished, mode 2 falls to the else branch and shows the
			// finish NPC instead.
			if (!this.IsFinished && this.finishCond != null)
			{
				for (int i = 0; i < this.finishCond.Length; i++)
				{
					if (this.finishCond[i][0] == 1)
					{
						int mapNum = this.finishCond[i][1];
						Goods.GOODS_TYPE goodsType = (Goods.GOODS_TYPE)this.finishCond[i][2];
						int goodsNum = this.finishCond[i][3];
						int needCount = this.finishCond[i][4];
						// Shown counts are clamped to needCount, so holding 7 of a required 5
						// displays "(5/5)".
						int goodsCountByNumber = Goods.GetGoodsCountByNumber(goodsType, goodsNum, this.role, -1);
						if (goodsCountByNumber > needCount)
						{
							goodsCountByNumber = needCount;
						}
						string mapName2 = MapData.GetName(mapNum);
						string itemName = Item.GetItemName(goodsType, goodsNum);
						stringBuilder.Append(string.Concat(new object[]
						{
							"去",
							mapName2,
							"寻找",
							itemName,
							"(",
							goodsCountByNumber,
							"/",
							needCount,
							")"
						}));
					}
					else if (this.finishCond[i][0] == 2)
					{
						int mapNum = this.finishCond[i][1];
						int enemyLv = this.finishCond[i][2];
						int enemyNum = this.finishCond[i][3];
						int needCount = this.finishCond[i][4];
						// Kill count comes from Progress rather than inventory, so it only moves
						// when UpdateProgress records kills.
						int killCount = this.Progress[i];
						if (killCount > needCount)
						{
							killCount = needCount;
						}
						string mapName3 = MapData.GetName(mapNum);
						string ranEnemyName = MyEventManager.GetRanEnemyName(enemyNum, enemyLv);
						stringBuilder.Append(string.Concat(new object[]
						{
							"去",
							mapName3,
							"击杀",
							ranEnemyName,
							"(",
							killCount,
							"/",
							needCount,
							")"
						}));
					}
					else if (this.finishCond[i][0] == 3)
					{
						int petNum = this.finishCond[i][1];
						int petLv = this.finishCond[i][2];
						string petNameByNumber = Pet.GetPetNameByNumber(petNum);
						stringBuilder.Append(string.Concat(new object[]
						{
							"获得一只",
							petLv,
							"级",
							petNameByNumber,
							"宠物"
						}));
					}
					else if (this.finishCond[i][0] == 4)
					{
						// Kind 4 row is [4, equipType, equipNum, quality]; the quality byte picks
						// the colour prefix put before the equipment name.
						byte type = (byte)this.finishCond[i][1];
						int equipNum = this.finishCond[i][2];
						byte qual = (byte)this.finishCond[i][3];
						string nameByNumer = Equip.GetNameByNumer(equipNum, (Goods.GOODS_TYPE)type);
						string colorByQualNum = Equip_Com.GetColorByQualNum(qual);
						stringBuilder.Append("获得一件" + colorByQualNum + nameByNumer + "装备");
					}
					else if (this.finishCond[i][0] == 5)
					{
						string eventName = MyEventManager.GetEventName(this.finishCond[i][1]);
						stringBuilder.Append("完成剧情事件[" + eventName + "]");
					}
					else if (this.finishCond[i][0] == 6)
					{
						stringBuilder.Append("穿上 ");
						Goods.GOODS_TYPE goodsType = (Goods.GOODS_TYPE)this.finishCond[i][1];
						// Indices from 2 onward are alternative equipment numbers, joined with
						// "、", and any one of them satisfies the condition.
						for (int j = 2; j < this.finishCond[i].Length; j++)
						{
							string nameByNumer2 = Equip.GetNameByNumer(this.finishCond[i][j], goodsType);
							stringBuilder.Append(nameByNumer2);
							if (j != this.finishCond[i].Length - 1)
							{
								stringBuilder.Append("、");
							}
						}
						stringBuilder.Append(" 其中一件装备后");
					}
					else if (this.finishCond[i][0] == 7)
					{
						Goods.GOODS_TYPE goodsType = (Goods.GOODS_TYPE)this.finishCond[i][2];
						int goodsNum = this.finishCond[i][3];
						int needCount2 = this.finishCond[i][4];
						int goodsCountByNumber2 = Goods.GetGoodsCountByNumber(goodsType, goodsNum, this.role, -1);
						if (goodsCountByNumber2 > needCount2)
						{
							goodsCountByNumber2 = needCount2;
						}
						string itemName2 = Item.GetItemName(goodsType, goodsNum);
						stringBuilder.Append(string.Concat(new object[]
						{
							"采集",
							itemName2,
							"(",
							goodsCountByNumber2,
							"/",
							needCount2,
							")"
						}));
					}
					else if (this.finishCond[i][0] == 8)
					{
						int mapNum5 = this.finishCond[i][1];
						int npcNum = this.finishCond[i][2];
						// The item's goods type is not stored in the row; it is picked from the
						// task type, with family and ring tasks using the special-task category.
						Goods.GOODS_TYPE goodsType = Goods.GOODS_TYPE._GOODS_TYPE_TASK;
						if (this.Type_Task == Task.TYPE_TASK.TYPE_Family || this.Type_Task == Task.TYPE_TASK.TYPE_RunRings)
						{
							goodsType = Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask;
						}
						int goodsNum = this.finishCond[i][3];
						int needCount3 = this.finishCond[i][4];
						int goodsCountByNumber3 = Goods.GetGoodsCountByNumber(goodsType, goodsNum, this.role, -1);
						if (goodsCountByNumber3 > needCount3)
						{
							goodsCountByNumber3 = needCount3;
						}
						string mapName4 = MapData.GetName(mapNum5);
						string strName = Npc.GetName(Npc.TYPE_NPC.TYPE_MapNpc, npcNum);
						stringBuilder.Append("去" + mapName4 + "找" + strName + "拿");
						string itemName3 = Item.GetItemName(goodsType, goodsNum);
						stringBuilder.Append(string.Concat(new object[]
						{
							itemName3,
							"(",
							goodsCountByNumber3,
							"/",
							needCount3,
							")"
						}));
					}
					else if (this.finishCond[i][0] == 9)
					{
						// Kind 9 row is read as [9, battleNum, map].
						int battleNum = this.finishCond[i][1];
						int mapNum6 = this.finishCond[i][2];
						string mapName5 = MapData.GetName(mapNum6);
						string eventBattleNote = MyEventManager.GetEventBattleNote(battleNum);
						stringBuilder.Append("去" + mapName5 + "击败" + eventBattleNote);
					}
					else if (this.finishCond[i][0] == 10)
					{
						Goods.GOODS_TYPE goodsType = Goods.GOODS_TYPE._GOODS_TYPE_TASK;
						if (this.Type_Task == Task.TYPE_TASK.TYPE_Family || this.Type_Task == Task.TYPE_TASK.TYPE_RunRings)
						{
							goodsType = Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask;
						}
						int mapNum = this.finishCond[i][1];
						int enemyLv = this.finishCond[i][2];
						int enemyNum = this.finishCond[i][3];
						int goodsNum = this.finishCond[i][4];
						// Kind 10 rows carry six values; the goods number and count sit one slot
						// later than in kinds 1 and 7.
						int needCount4 = this.finishCond[i][5];
						int goodsCountByNumber4 = Goods.GetGoodsCountByNumber(goodsType, goodsNum, this.role, -1);
						if (goodsCountByNumber4 > needCount4)
						{
							goodsCountByNumber4 = needCount4;
						}
						string mapName6 = MapData.GetName(mapNum);
						string ranEnemyName2 = MyEventManager.GetRanEnemyName(enemyNum, enemyLv);
						string itemName4 = Item.GetItemName(goodsType, goodsNum);
						stringBuilder.Append(string.Concat(new object[]
						{
							"去",
							mapName6,
							"击杀",
							ranEnemyName2,
							"获取",
							itemName4,
							"(",
							goodsCountByNumber4,
							"/",
							needCount4,
							")"
						}));
					}
					else if (this.finishCond[i][0] == 12)
					{
						int mapNum = this.finishCond[i][1];
						int npcNum = this.finishCond[i][2];
						Goods.GOODS_TYPE goodsType = (Goods.GOODS_TYPE)this.finishCond[i][4];
						int needCount = this.finishCond[i][5];
						int goodsNum = this.finishCond[i][6];
						// A ten-element row holds per-series goods numbers; the index 9 - (4 -
						// Series) gives 6 for Series 1 and 9 for Series 4.
						if (this.finishCond[i].Length == 10)
						{
							goodsNum = this.finishCond[i][9 - (4 - GameData.mainRole.Series)];
						}
						int buyCount = this.Progress[i];
						if (buyCount > needCount)
						{
							buyCount = needCount;
						}
						string mapName7 = MapData.GetName(mapNum);
						string strName2 = Npc.GetName(Npc.TYPE_NPC.TYPE_MapNpc, npcNum);
						string goodsNameByNumber = Goods.GetGoodsNameByNumber(goodsType, goodsNum);
						stringBuilder.Append(string.Concat(new object[]
						{
							"去",
							mapName7,
							"的",
							strName2,
							"处买",
							goodsNameByNumber,
							"(",
							buyCount,
							"/",
							needCount,
							")"
						}));
					}
					// Rows are separated by CRLF with no trailing break; a kind with no branch
					// here, such as 11, still adds a separator.
					if (i < this.finishCond.Length - 1)
					{
						stringBuilder.Append("\r\n");
					}
				}
			}
			else
			{
				string mapName8 = MapData.GetName(this.finishMapNum);
				string npcName2 = Npc.GetName(Npc.TYPE_NPC.TYPE_MapNpc, this.finishNpcNum);
				stringBuilder.Append("去[ff0000]" + mapName8 + "[-]找[ff0000]" + npcName2 + "[-]对话");
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns only the first countable condition's "(have/need)" text, from kinds 1, 2, 7, 10 or
	/// 12; for example, a kind 2 row needing 10 with Progress 3 gives "(3/10)".
	/// </summary>
	public string GetProgressNote()
	{
		if (this.finishCond != null)
		{
			for (int i = 0; i < this.finishCond.Length; i++)
			{
				if (this.finishCond[i][0] == 1)
				{
					Goods.GOODS_TYPE goodsType = (Goods.GOODS_TYPE)this.finishCond[i][2];
					int goodsNum = this.finishCond[i][3];
					int needCount = this.finishCond[i][4];
					int goodsCountByNumber = Goods.GetGoodsCountByNumber(goodsType, goodsNum, this.role, -1);
					if (goodsCountByNumber > needCount)
					{
						goodsCountByNumber = needCount;
					}
					return "(" + goodsCountByNumber + "/" + needCount + ")";
				}
				if (this.finishCond[i][0] == 2)
				{
					int needCount = this.finishCond[i][4];
					int killCount = this.Progress[i];
					if (killCount > needCount)
					{
						killCount = needCount;
					}
					return "(" + killCount + "/" + needCount + ")";
				}
				// Flag-style kinds 3 to 6, 8 and 9 fall through without returning, so a later
				// countable row can still supply the text.
				if (this.finishCond[i][0] == 3)
				{
				}
				else if (this.finishCond[i][0] == 4)
				{
				}
				else if (this.finishCond[i][0] == 5)
				{
				}
				else if (this.finishCond[i][0] == 6)
				{
				}
				else if (this.finishCond[i][0] == 7)
				{
					Goods.GOODS_TYPE goodsType = (Goods.GOODS_TYPE)this.finishCond[i][2];
					int goodsNum = this.finishCond[i][3];
					int needCount2 = this.finishCond[i][4];
					int goodsCountByNumber2 = Goods.GetGoodsCountByNumber(goodsType, goodsNum, this.role, -1);
					if (goodsCountByNumber2 > needCount2)
					{
						goodsCountByNumber2 = needCount2;
					}
					return "(" + goodsCountByNumber2 + "/" + needCount2 + ")";
				}
				else if (this.finishCond[i][0] == 8)
				{
				}
				else if (this.finishCond[i][0] != 9)
				{
					if (this.finishCond[i][0] == 10)
					{
						Goods.GOODS_TYPE goodsType = Goods.GOODS_TYPE._GOODS_TYPE_TASK;
						if (this.Type_Task == Task.TYPE_TASK.TYPE_Family || this.Type_Task == Task.TYPE_TASK.TYPE_RunRings)
						{
							goodsType = Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask;
						}
						int goodsNum = this.finishCond[i][4];
						int needCount3 = this.finishCond[i][5];
						int goodsCountByNumber3 = Goods.GetGoodsCountByNumber(goodsType, goodsNum, this.role, -1);
						if (goodsCountByNumber3 > needCount3)
						{
							goodsCountByNumber3 = needCount3;
						}
						return "(" + goodsCountByNumber3 + "/" + needCount3 + ")";
					}
					if (this.finishCond[i][0] == 12)
					{
						Goods.GOODS_TYPE goodsType = (Goods.GOODS_TYPE)this.finishCond[i][4];
						int needCount = this.finishCond[i][5];
						int goodsNum = this.finishCond[i][6];
						if (this.finishCond[i].Length == 10)
						{
							goodsNum = this.finishCond[i][9 - (4 - GameData.mainRole.Series)];
						}
						int buyCount = this.Progress[i];
						if (buyCount > needCount)
						{
							buyCount = needCount;
						}
						return "(" + buyCount + "/" + needCount + ")";
					}
				}
			}
		}
		// Reached when finishCond is null or has no countable kind.
		return string.Empty;
	}

	// 获取寻路目标：[1, 地图编号, NPC编号] 为找NPC，[2, 地图编号, 坐标..., 目标类型] 为去任务点
	public float[] GetPathTarget()
	{
		float[] result = null;
		if (this.state_Task == Task.STATE_TASK.STATE_AllowAccept)
		{
			result = new float[]
			{
				1f,
				(float)this.acceptMapNum,
				(float)this.acceptNpcNum
			};
		}
		else if (this.state_Task == Task.STATE_TASK.STATE_Accepted)
		{
			// Accepted tasks target the work point while unfinished and the finish NPC once
			// finished; in STATE_End the result stays null.
			if (!this.isFinished)
			{
				// A nonzero work map builds [2, map, point..., marker]; only the first condition's
				// kind picks the marker, 1 for kill kinds 2 and 10 and 2 for gathering kind 7, and
				// any other kind adds no marker.
				if (this.doTaskMapNum != 0)
				{
					result = Tools.addToFloatArr(result, 2f);
					result = Tools.addToFloatArr(result, (float)this.doTaskMapNum);
					for (int i = 0; i < this.doTaskPoint.Length; i++)
					{
						result = Tools.addToFloatArr(result, this.doTaskPoint[i]);
					}
					if (this.finishCond != null)
					{
						if (this.finishCond[0][0] == 2)
						{
							result = Tools.addToFloatArr(result, 1f);
						}
						else if (this.finishCond[0][0] == 7)
						{
							result = Tools.addToFloatArr(result, 2f);
						}
						else if (this.finishCond[0][0] == 10)
						{
							result = Tools.addToFloatArr(result, 1f);
						}
					}
				}
				else
				{
					// These three checks run in sequence and each overwrites result, so an
					// unfinished buy beats a battle, which beats a dialog; if none is pending,
					// null is returned.
					int[] condResult = this.CheckOneCondFinish(Task.TYPE_FinishCond.Type_NpcDialog);
					if (condResult[0] == 0)
					{
						int npcIndex = condResult[1];
						result = new float[]
						{
							1f,
							(float)this.finishCond[npcIndex][1],
							(float)this.finishCond[npcIndex][2]
						};
					}
					condResult = this.CheckOneCondFinish(Task.TYPE_FinishCond.Type_EventBattleWin);
					if (condResult[0] == 0)
					{
						int battleIndex = condResult[1];
						result = new float[]
						{
							1f,
							(float)this.finishCond[battleIndex][2],
							(float)this.finishCond[battleIndex][3]
						};
					}
					condResult = this.CheckOneCondFinish(Task.TYPE_FinishCond.Type_BuyItem);
					if (condResult[0] == 0)
					{
						int buyIndex = condResult[1];
						result = new float[]
						{
							1f,
							(float)this.finishCond[buyIndex][1],
							(float)this.finishCond[buyIndex][2]
						};
					}
				}
			}
			else
			{
				result = new float[]
				{
					1f,
					(float)this.finishMapNum,
					(float)this.finishNpcNum
				};
			}
		}
		return result;
	}

	// @condType:触发数据的类型 @obj:触发的数据 @return:是否要刷新界面
	public bool UpdateProgress(Task.TYPE_FinishCond condType, object obj)
	{
		// 已接取未完成的任务
		if (this.State_Task == Task.STATE_TASK.STATE_Accepted && !this.IsFinished)
		{
			if (this.finishCond != null)
			{
				for (int i = 0; i < this.finishCond.Length; i++)
				{
					// The raw code is cast to the enum, so the TYPE_FinishCond numbering must
					// match the codes stored in the rows.
					Task.TYPE_FinishCond finishType = (Task.TYPE_FinishCond)this.finishCond[i][0];
					if (condType == finishType)
					{
						// 类型相同
						if (finishType == Task.TYPE_FinishCond.Type_PutOnEquip)
						{
							// 传进来的装备所属于的任务条件
							Goods goods = (Goods)obj;
							// Only equipment of the row's goods type is matched against the listed
							// numbers, and any listed number sets the flag.
							if ((int)goods.GoodsType == this.finishCond[i][1])
							{
								List<int> equipNums = new List<int>();
								for (int j = 2; j < this.finishCond[i].Length; j++)
								{
									equipNums.Add(this.finishCond[i][j]);
								}
								if (equipNums.Contains(goods.Number))
								{
									this.Progress[i] = 1;
									return true;
								}
							}
						}
						else
						{
							if (finishType == Task.TYPE_FinishCond.Type_KillEnemy)
							{
								bool changed = false;
								// obj 为成对的 { 编号, 级别 }
								int[] killData = (int[])obj;
								// One call may carry several kills; each pair can bump the count,
								// but the check against needCount stops it from passing the
								// target.
								for (int k = 0; k < killData.Length; k += 2)
								{
									int enemyNum = killData[k];
									int enemyLv = killData[k + 1];
									if (this.finishCond[i][3] == enemyNum && this.Progress[i] < this.finishCond[i][4])
									{
										// Level type 0 accepts any enemy, 1 only kills reported
										// with level 0, and 2 only those reported with level 1.
										int lvType = this.finishCond[i][2];
										if (lvType == 0)
										{
											this.Progress[i]++;
											changed = true;
										}
										else if (lvType == 1)
										{
											if (enemyLv == 0)
											{
												this.Progress[i]++;
												changed = true;
											}
										}
										else if (lvType == 2 && enemyLv == 1)
										{
											this.Progress[i]++;
											changed = true;
										}
									}
								}
								// If no kill matched this row, the loop moves on to later rows
								// rather than returning.
								if (changed)
								{
									return true;
								}
							}
							else
							{
								if (finishType == Task.TYPE_FinishCond.Type_BuyItem)
								{
									Goods.GOODS_TYPE goodsType = (Goods.GOODS_TYPE)this.finishCond[i][4];
									Goods goods2 = (Goods)obj;
									if (goods2.GoodsType == goodsType)
									{
										int goodsNum = this.finishCond[i][6];
										if (this.finishCond[i].Length == 10)
										{
											goodsNum = this.finishCond[i][9 - (4 - GameData.mainRole.Series)];
										}
										if (goodsNum == goods2.Number)
										{
											// Purchases add the bought stack's Count without
											// clamping; CheckFinishByData compares with >= and the
											// note text clamps when shown.
											this.Progress[i] += goods2.Count;
											return true;
										}
									}
								}
								else if (finishType == Task.TYPE_FinishCond.Type_GetEquip)
								{
									Equip equip = (Equip)obj;
									byte equipType = (byte)this.finishCond[i][1];
									int equipNum = this.finishCond[i][2];
									byte qual = (byte)this.finishCond[i][3];
									if (equipType == (int)equip.GoodsType && equipNum == equip.Number)
									{
										// For equipment type 8 the quality byte must also match;
										// for other types the number alone is enough.
										if (equipType == 8)
										{
											if (qual == ((Equip_Com)((object)equip)).Quality)
											{
												this.Progress[i] = 1;
												return true;
											}
										}
										else
										{
											this.Progress[i] = 1;
											return true;
										}
									}
								}
								else if (finishType == Task.TYPE_FinishCond.Type_NpcDialog)
								{
									int[] dialogData = (int[])obj;
									if (dialogData[0] == this.finishCond[i][1] && dialogData[1] == this.finishCond[i][2])
									{
										this.Progress[i] = 1;
										return true;
									}
								}
								else
								{
									if (finishType == Task.TYPE_FinishCond.Type_EventBattleWin)
									{
										// For the battle kind the object is an unboxed int battle
										// number.
										int battleNum = (int)obj;
										if (battleNum == this.finishCond[i][1])
										{
											this.Progress[i] = 1;
											return true;
										}
									}
									else if (this.finishCond[i][0] == 3)
									{
										Pet pet = (Pet)obj;
										if (pet.Number == this.finishCond[i][1] && pet.PetLv == this.finishCond[i][2])
										{
											this.Progress[i] = 1;
											return true;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Item kinds (1, 7, 10) count live inventory, so selling items can undo them; flag kinds read
	/// Progress; kind 5 asks the event manager; any unlisted kind, such as 11, counts as met.
	/// </summary>
	private bool CheckFinishByData(int index)
	{
		int[] cond = this.finishCond[index];
		if (cond[0] == 1)
		{
			Goods.GOODS_TYPE goodsType = (Goods.GOODS_TYPE)cond[2];
			int goodsNum = cond[3];
			int goodsCountByNumber = Goods.GetGoodsCountByNumber(goodsType, goodsNum, this.role, -1);
			int needCount = cond[4];
			return goodsCountByNumber >= needCount;
		}
		if (cond[0] == 2)
		{
			return this.Progress[index] >= cond[4];
		}
		if (cond[0] == 3)
		{
			return this.Progress[index] == 1;
		}
		if (cond[0] == 4)
		{
			return this.Progress[index] == 1;
		}
		if (cond[0] == 5)
		{
			return MyEventManager.CheckEventIsFinished(this.role, cond[1]);
		}
		if (cond[0] == 6)
		{
			return this.Progress[index] == 1;
		}
		if (cond[0] == 7)
		{
			Goods.GOODS_TYPE goodsType2 = (Goods.GOODS_TYPE)cond[2];
			int goodsNum2 = cond[3];
			int goodsCountByNumber2 = Goods.GetGoodsCountByNumber(goodsType2, goodsNum2, this.role, -1);
			int needCount2 = cond[4];
			return goodsCountByNumber2 >= needCount2;
		}
		if (cond[0] == 8)
		{
			return this.Progress[index] == 1;
		}
		if (cond[0] == 9)
		{
			return this.Progress[index] == 1;
		}
		if (cond[0] == 10)
		{
			Goods.GOODS_TYPE goodsType3 = Goods.GOODS_TYPE._GOODS_TYPE_TASK;
			if (this.Type_Task == Task.TYPE_TASK.TYPE_Family || this.Type_Task == Task.TYPE_TASK.TYPE_RunRings)
			{
				goodsType3 = Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask;
			}
			int goodsNum3 = cond[4];
			int goodsCountByNumber3 = Goods.GetGoodsCountByNumber(goodsType3, goodsNum3, this.role, -1);
			int needCount3 = cond[5];
			return goodsCountByNumber3 >= needCount3;
		}
		if (cond[0] == 12)
		{
			return this.Progress[index] >= cond[5];
		}
		return true;
	}

	// 是否完成
	public bool CheckFinish()
	{
		// No conditions means finished; otherwise the loop stops at the first unmet row.
		bool result = true;
		if (this.finishCond != null)
		{
			for (int i = 0; i < this.finishCond.Length; i++)
			{
				if (!this.CheckFinishByData(i))
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}

	// 根据条件类型检查完成情况，第0个：-1表示没有该条件，1表示已完成，0表示未完成；第1个为未完成条件在数组里的下标
	public int[] CheckOneCondFinish(Task.TYPE_FinishCond checkType)
	{
		// 已接取的任务才判断
		if (this.state_Task == Task.STATE_TASK.STATE_Accepted)
		{
			// Only the first row of the requested kind is examined; later rows of the same kind
			// are ignored.
			int index = -1;
			if (this.finishCond != null)
			{
				for (int i = 0; i < this.finishCond.Length; i++)
				{
					Task.TYPE_FinishCond finishType = (Task.TYPE_FinishCond)this.finishCond[i][0];
					if (checkType == finishType)
					{
						index = i;
						break;
					}
				}
			}
			if (index >= 0)
			{
				// A finished task reports every present kind as done, with index 0 as a
				// placeholder.
				if (this.IsFinished || this.CheckFinishByData(index))
				{
					return new int[]
					{
						1,
						0
					};
				}
				return new int[]
				{
					0,
					index
				};
			}
		}
		// A one-element array also covers tasks that are not in the accepted state.
		return new int[]
		{
			-1
		};
	}

	// 获取排序用的值，补齐5位后加上任务编号
	public string GetGridSortValue()
	{
		// Subtracting from 100000 makes higher priorities give smaller numbers, so an ascending
		// string sort puts them first; an accepted, finished main task scores 90009 and yields
		// 09991 followed by _ and its number.
		int sortValue = 100000 - this.getSortValue();
		return Tools.addPrefix(sortValue, "0", 5) + "_" + this.Number;
	}

	public int getSortValue()
	{
		// Main gives 9, side quest 8, down to TEMPORARY at 4, so earlier enum values weigh more.
		int typeValue = 10 - (int)this.Type_Task;
		if (this.State_Task == Task.STATE_TASK.STATE_Accepted)
		{
			if (this.IsFinished)
			{
				// Bands by state: finished at ×10000, accepted at ×1000, acceptable at ×100,
				// under-level at ×10, and the added typeValue orders types within a band; for a
				// side quest in progress, 8 × 1000 + 8 = 8008.
				return typeValue * 10000 + typeValue;
			}
			return typeValue * 1000 + typeValue;
		}
		else
		{
			if (this.State_Task != Task.STATE_TASK.STATE_AllowAccept)
			{
				// Ended tasks score 0 and therefore sort last.
				return 0;
			}
			if (this.CheckRoleLv())
			{
				return typeValue * 100 + typeValue;
			}
			return typeValue * 10 + typeValue;
		}
	}

	public enum STATE_TASK
	{
		/// <summary>
		/// Numbering starts at 1, so a default zero state matches none of these values, and
		/// getSortValue gives it 0.
		/// </summary>
		STATE_AllowAccept = 1,
		STATE_Accepted,
		STATE_End
	}

	public enum TYPE_AcceptCond
	{
		Type_FinishTask = 1,
		Type_TeamMemberCount,
		Type_Profession,
		Type_SkillLv,
		Type_Nickname
	}

	public enum TYPE_FinishCond
	{
		/// <summary>
		/// Values 1 to 12 are the codes stored in element 0 of each finishCond row.
		/// </summary>
		Type_GetItem = 1,
		Type_KillEnemy,
		Type_GetPet,
		Type_GetEquip,
		Type_FinishEvent,
		Type_PutOnEquip,
		Type_TaskGatherGetItem,
		Type_NpcDialog,
		Type_EventBattleWin,
		Type_KillEnemyGetTaskItem,
		Type_GiveItem,
		Type_BuyItem
	}

	public enum TYPE_TASK
	{
		/// <summary>
		/// The numeric values feed getSortValue through 10 - value, so reordering them changes list
		/// order.
		/// </summary>
		TYPE_Main = 1,
		TYPE_SideQuest,
		TYPE_Liking,
		TYPE_Family,
		TYPE_RunRings,
		TEMPORARY		// 临时任务：满足接取条件时才列出（CommonTask.RefreshAllowAcceptTask）
	}
}
