/*
 * Holds the pet work tables in static parallel int arrays, keyed by building level and by science
 * level. Lookups that call ReadFileData load the tables on first use, from text passed in or from
 * /Data/pet_home_work.txt; the other lookups need an earlier load. A level lookup reads the same
 * row index across the arrays and returns 0 for an unknown level. GetMoneyByWork scales the
 * science base money by the pet's star level, its level and the science efficiency, then adds a
 * talent percentage.
 */
using UnityEngine;
using Sdk;

/// <summary>
/// 宠物工作
/// </summary>
public class PetWork
{
	private const string TAG = "PetWork ";

	//建筑：等级、开启玩家等级需求、同时工作数量、升级需求材料
	public static int[] lvArr_Building;
	/// <summary>
	/// Each of these is parallel to lvArr_Building, so index i belongs to the same file row.
	/// </summary>
	public static int[] openNeedRoleLvArr_Building;
	public static int[] sameTimeWorkPetCountArr_Building;
	public static int[] lvUpNeedStuffArr_Building;

	//科技文件
	private static int[] lvArr_Science;
	private static int[] openNeedBuildingLvArr_Science;
	/// <summary>
	/// These are parallel to lvArr_Science; the base money and the efficiency feed the
	/// GetMoneyByWork formula.
	/// </summary>
	private static int[] getMoneyArr_Science;
	private static int[] efficiencyArr_Science;
	private static int[] timeArr_Science;
	private static int[] lvUpNeedStuffArr_Science;

	//============================

	/// <summary>
	/// 根据 建筑级别 取 玩家等级需求
	/// </summary>
	public static int GetNeedRoleLv(int buildingLv)
	{
		ReadFileData();

		int index = Tools.getIndexByInt(lvArr_Building, buildingLv);
		if (index >= 0)
		{
			return openNeedRoleLvArr_Building[index];
		}
		return 0;
	}
	/// <summary>
	/// 根据 格子数 取 玩家等级需求
	/// </summary>
	public static int GetNeedRoleLvByGrid(int grid)
	{
		ReadFileData();

		// Returns the last row whose work count is at most grid. With counts 1,2,4 and grid 3, it
		// stops at count 2. A grid below every count returns 0.
		for (int i = sameTimeWorkPetCountArr_Building.Length - 1; i >= 0; i--)
		{
			int gridCount = sameTimeWorkPetCountArr_Building[i];
			if (grid >= gridCount)
			{
				return openNeedRoleLvArr_Building[i];
			}
		}
		return 0;
	}

	public static int GetNeedBuildingLvByGrid(int grid)
	{
		ReadFileData();

		// This is the same backward scan, but it returns the building level of the matched row.
		for (int i = sameTimeWorkPetCountArr_Building.Length - 1; i >= 0; i--)
		{
			int gridCount = sameTimeWorkPetCountArr_Building[i];
			if (grid >= gridCount)
			{
				return lvArr_Building[i];
			}
		}
		return 0;
	}
	/// <summary>
	/// 根据 建筑等级 取 同时工作总数
	/// </summary>
	public static int GetPetCount_SameTime(int buildingLv)
	{
		ReadFileData();

		int index = Tools.getIndexByInt(lvArr_Building, buildingLv);
		if (index >= 0)
		{
			return sameTimeWorkPetCountArr_Building[index];
		}
		return 0;
	}
	//科技============================
	/// <summary>
	/// 取 完成宠物工作花费时间
	/// </summary>
	public static int GetTimeByWork(int scienceLv)
	{
		ReadFileData();

		int index = Tools.getIndexByInt(lvArr_Science, scienceLv);
		if (index >= 0)
		{
			return timeArr_Science[index];
		}
		return 0;
	}
	/// <summary>
	/// 取 宠物工作后的获得金钱
	/// </summary>
	public static int GetMoneyByWork(int scienceLv, Pet pet)
	{
		int retLuck = 0;
		ReadFileData();

		int index = Tools.getIndexByInt(lvArr_Science, scienceLv);
		if (index >= 0)
		{
			// Star level adds 10% per star and efficiency times pet level adds percent. With base
			// 100, star 2, efficiency 5 and level 10: 100 * 120 * 150 / 10000 = 180.
			retLuck = getMoneyArr_Science[index] * (pet.StarLevel * 10 + 100) * (efficiencyArr_Science[index] * pet.PetLv + 100) / 10000;

			//增加宠物工作所得（用战斗不参加数据）
			int[] ss = pet.GetTalentNoBattleData((int)Pet.TalentNoBattleType.工作获得经验加成);
			// Element 1 of the talent data is a percentage bonus, so 10 turns 180 into 198.
			if (ss != null && ss.Length > 1)
			{
				retLuck += retLuck * ss[1] / 100;
			}
		}
		return retLuck;
	}

	public static int GetBasicMoneyByScienceLv(int lv)
	{
		int retValue = 0;
		// This does not call ReadFileData and relies on an earlier load.
		int index = Tools.getIndexByInt(lvArr_Science, lv);
		if (-1 < index && getMoneyArr_Science != null)
		{
			retValue = getMoneyArr_Science[index];
		}
		return retValue;

	}

	public static int GetSciencLvNeedStonesByLv(int scienceLv)
	{
		int retValue = 0;
		int index = Tools.getIndexByInt(lvArr_Science, scienceLv);
		if (index > -1 && lvUpNeedStuffArr_Science != null)
		{
			return lvUpNeedStuffArr_Science[index];
		}
		return retValue;
	}

	public static int GetMaxScienceLv()
	{
		int retValue = 0;
		// It treats the last row's level as the maximum, so the file must list levels in ascending
		// order.
		if (lvArr_Science != null)
		{
			retValue = lvArr_Science[lvArr_Science.Length - 1];
		}
		return retValue;
	}

	public static int GetScienceOpenNeedBuildingLv(int scienceLv)
	{
		int retValue = 0;
		int index = Tools.getIndexByInt(lvArr_Science, scienceLv);
		if (-1 < index && openNeedBuildingLvArr_Science != null)
		{
			retValue = openNeedBuildingLvArr_Science[index];
		}
		return retValue;

	}

	//============================
	public static int[] LvArr_Building { get { return lvArr_Building; } }

	public static void ReadFileData(string strData = null)
	{
		// The guard checks only lvArr_Building, so the tables load once and later strData is
		// ignored.
		if (lvArr_Building == null)
		{
			// Text passed in is parsed instead of the file; null or empty falls back to reading
			// it.
			if (string.IsNullOrEmpty(strData))
			{
				strData = Tools.readTextFile("/Data/pet_home_work.txt");
			}
			string[][] strArr_Building = Tools.getStrLineArrEx2(strData, "work_buliding:", "end", null, "\t");
			string[][] strArr_Science = Tools.getStrLineArrEx2(strData, "work_science:", "end", null, "\t");
			strData = null;
			ClearFileData();

			//建筑
			if (strArr_Building != null)
			{
				for (int i = 0; i < strArr_Building.Length; i++)
				{
					// Each row appends to every array, keeping them index-aligned. The building
					// columns are level, role level, simultaneous count and upgrade material.
					lvArr_Building = Tools.addToIntArr(lvArr_Building, Tools.str2int(strArr_Building[i][0]));
					openNeedRoleLvArr_Building = Tools.addToIntArr(openNeedRoleLvArr_Building, Tools.str2int(strArr_Building[i][1]));
					sameTimeWorkPetCountArr_Building = Tools.addToIntArr(sameTimeWorkPetCountArr_Building, Tools.str2int(strArr_Building[i][2]));
					lvUpNeedStuffArr_Building = Tools.addToIntArr(lvUpNeedStuffArr_Building, Tools.str2int(strArr_Building[i][3]));
				}
			}
			//科技
			if (strArr_Science != null)
			{
				for (int i = 0; i < strArr_Science.Length; i++)
				{
					// The columns are level, required building level, base money, efficiency, time
					// and upgrade cost.
					lvArr_Science = Tools.addToIntArr(lvArr_Science, Tools.str2int(strArr_Science[i][0]));
					openNeedBuildingLvArr_Science = Tools.addToIntArr(openNeedBuildingLvArr_Science, Tools.str2int(strArr_Science[i][1]));
					getMoneyArr_Science = Tools.addToIntArr(getMoneyArr_Science, Tools.str2int(strArr_Science[i][2]));
					efficiencyArr_Science = Tools.addToIntArr(efficiencyArr_Science, Tools.str2int(strArr_Science[i][3]));
					timeArr_Science = Tools.addToIntArr(timeArr_Science, Tools.str2int(strArr_Science[i][4]));
					lvUpNeedStuffArr_Science = Tools.addToIntArr(lvUpNeedStuffArr_Science, Tools.str2int(strArr_Science[i][5]));
				}
			}
		}
	}

	private static void ClearFileData()
	{
	}
}
