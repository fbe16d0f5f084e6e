/*
 * Keeps one player's progress in the endless dungeon, where each level has five stages, and also
 * holds static tables read from /Data/Endless.txt. SetJsonData fills the player data from server
 * JSON. Overall progress is a single count of cleared stages (BeingPassed). A per-level record in
 * listEndlessReset overrides that count for its level once the level has been reset or sent by the
 * server. listRank holds one rank per cleared level, so its length becomes BestLevel and its last
 * entry is BestRank, while the static IsOpen and NeedLv read the level requirement table that
 * ReadFileData builds.
 */
using UnityEngine;
using System.Collections.Generic;
using Sdk;
using System;
using TinyJSON;

public class EndlessAltar
{
	#region 禁书副本界面
	
	private int _beingPassed = 0;			// 被通关次数
	private int _bestLevel = 0;				// 最好层数
	private int _bestRank = 0;				// 最好的排名
	
	public List<int> listRank = new List<int>();				// 层数对应的排名列表
	public List<EndlessReset>  listEndlessReset = new List<EndlessReset>();		// 每层的通关情况
	
	// 被通关次数
	public int BeingPassed{
		get{
			return _beingPassed;
		}
		set{
			_beingPassed = value;
		}
	}
	
	// 根据层数获取该层通关次数
	public int GetPassByLevel(int level)
	{
		// A level with no record is worked out from the five-stages-per-level count: with
		// BeingPassed 12, level 2 (10 <= 12) gives 5 and level 3 gives 12 - 10 = 2.
		EndlessReset reset  = listEndlessReset.Find(x=>x.level==level);
		if(reset == null)
		{
			if(level*5 <= BeingPassed)
			{
				return 5;			// 已经通关的
			}
			return (BeingPassed-(level-1)*5);	// 还没通关或者即使完这层
		}
		return reset.schedule;
	}
	
	// 最好层数
	public int BestLevel{
		get{
			return _bestLevel;
		}
		set{
			_bestLevel = value;
		}
	}
	
	// 最好的排名
	public int BestRank{
		get{
			int rankCount = listRank.Count;
			if (rankCount <= 0)
			{
				return 0;
			}else{
				return listRank[rankCount - 1];
			}
		}
	}
	
	// 根据层数获取对于的排名
	public int GetRankByLevel(int level)
	{
		// level is 1-based; 0, negatives and levels past the end of listRank all give 0.
		if (level <= 0)
		{
			return 0;
		}
		if (level > listRank.Count)
		{
			return 0;
		}
		return listRank[level - 1];
	}
	
	// 执行重置的时候
	public void ResetData(int level)
	{
		EndlessReset reset  = listEndlessReset.Find(x=>x.level==level);
		if(reset == null)
		{
			reset = new EndlessReset();
			reset.level = level;
			reset.schedule = 0;
			reset.resetCount = 1;			
			listEndlessReset.Add(reset);
			
			// Only the first reset of a level touches BeingPassed: with 12 stages cleared,
			// ceil(12/5) = 3, so resetting level 3 drops the count to 10, while resetting any
			// other level leaves it as it is.
			int curLevel = Mathf.CeilToInt(BeingPassed/5.0f);
			
			if(curLevel == level)
			{
				// 表明如果当前层被重置
				BeingPassed = (level-1)*5;
			}
		}else{
			// Later resets of the same level clear its stored progress and raise its count;
			// BeingPassed stays unchanged.
			reset.schedule = 0;
			reset.resetCount ++;			
		}
	}
	
	// 根据层数获取该层通关的重置次数
	public int GetResetCountByLevel(int level)
	{
		EndlessReset reset  = listEndlessReset.Find(x=>x.level==level);
		if(reset == null)
		{
			return 0;
		}
		return reset.resetCount;
	}
	
	public class EndlessReset
	{
		public int level;
		public int schedule;
		public int resetCount;
	}
	
	// 从JSON数据建立禁书副本数据
	public void SetJsonData(JSONObject data)
	{
		// Values are appended to listRank and listEndlessReset without clearing them first.
		if (data.Count == 0)
		{
			return;
		}
		
		// 被重置次数
		BeingPassed = (int)data[0];
		
		// 排名和层数对应的数组
		for (int i = 0; i < data[1].Count; i++)
		{
			listRank.Add((int)data[1][i]);
		}
		
		// 最好层数
		if(listRank.Count > 0)
		{
			BestLevel = listRank.Count;
		}
		
		// 通关层数状态
		if(data[2].Count > 0)
		{
			EndlessReset reset;
			for (int i = 0; i < data[2].Count; i++)
			{
				reset = new EndlessReset();
				// Each entry of data[2] is an array of level, schedule and reset count, in that
				// order.
				reset.level = (int)data[2][i][0];
				reset.schedule = (int)data[2][i][1];
				reset.resetCount = (int)data[2][i][2];
				listEndlessReset.Add(reset);
			}
		}
	}
		
	#endregion
	
	#region 静态变量区域
	
	public static int EndlessResetCost = 0;
	
	public static Dictionary<int, List<EndlessPlot>> dcPlotId = new Dictionary<int, List<EndlessPlot>>();		// 副本id对应奖励
	
	public class EndlessPlot
	{
		public int id;
		public string reward;
		public string scales;
	}
	
	private static bool s_readOnce = false;
	private static int[] _needLv = null;
	
	#endregion
	
	#region 静态方法区域
	
	// 根据层数和玩家等级判断该层是否开启
	public static bool IsOpen(int level, int lv)
	{
		// With no table loaded every level counts as open, even a level below 1; once loaded, a
		// level below 1 is closed.
		if (EndlessAltar._needLv == null) 
		{
			return true;		// 默认开启
		}
		int index = level - 1;
		if(index < 0)
		{
			return false;
		}
		return (lv >= EndlessAltar._needLv[index]);
	}
	
	// 获取开起层数等级
	public static int NeedLv(int level)
	{
		int index = level - 1;
		if(index < 0 || EndlessAltar._needLv == null)
		{
			return 0;
		}
		return EndlessAltar._needLv[index];
	}
	
	public static void ReadFileData()
	{
		if (s_readOnce)
		{
			Debug.LogError("EndlessAltar : Read twice!");
			return;
		}
		
		string buf = Tools.readTextFile("/Data/Endless.txt");
		
		string[][] tempStr = Tools.getStrLineArrEx2(buf, "endless:", "end");
		if (tempStr != null)
		{			
			// Rows are grouped five at a time into one list per level, keyed from 1; rows after
			// the last full group of five are not stored.
			int index = 1;
			EndlessPlot plot = null;
			List<EndlessPlot> pList = new List<EndlessPlot>();
			for (int i = 0; i < tempStr.Length; i++)
			{
				plot = new EndlessPlot();
				plot.id = Tools.str2int(tempStr[i][1]);
				plot.reward = tempStr[i][2];
				plot.scales = tempStr[i][4];
				
				pList.Add(plot);
				
				// 5个为一层
				if((i+1)%5 == 0)
				{
					if(dcPlotId.ContainsKey(index))
					{
						dcPlotId[index] = pList;
					}else{
						dcPlotId.Add(index, pList);
					}
					
					pList = new List<EndlessPlot>();
					index ++;
				}
			}
		}
		
		tempStr = Tools.getStrLineArrEx2(buf, "reset_cost:", "end");
		if (tempStr != null)
		{
			EndlessAltar.EndlessResetCost = Tools.str2int(tempStr[0][0]);
		}
		
		tempStr = Tools.getStrLineArrEx2(buf, "need_lv:", "end");
		if (tempStr != null)
		{
			// The table starts with a 0 ahead of the per-row values from column 2, and IsOpen and
			// NeedLv read it at index level - 1.
			EndlessAltar._needLv = Tools.addToIntArr(EndlessAltar._needLv, 0);
			for (int i = 0; i < tempStr.Length; i++)
			{
				EndlessAltar._needLv = Tools.addToIntArr(EndlessAltar._needLv, Tools.str2int(tempStr[i][2]));
			}
		}
	}
	
	#endregion
}
