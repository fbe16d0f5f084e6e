/*
 * Holds the pet training tables in static parallel int arrays and answers lookups on them:
 * building rows are keyed by building level and science rows by science level. Lookups that call
 * ReadFileData load the tables on first use, from text passed in or from /Data/pet_home_train.txt.
 * Those that don't call it need an earlier load. A level lookup finds the row index of that level
 * and reads the same index in another array. A grid lookup scans the training counts from the last
 * row down.
 */
using UnityEngine;
using Sdk;

/// <summary>
/// 宠物培养
/// </summary>
public class PetTrain
{
	private const string TAG = "PetTrain ";

	//建筑：等级、开启玩家等级需求、同时培养数量、升级需求材料
	public static int[] lvArr_Building;
	/// <summary>
	/// Each of these arrays is parallel to lvArr_Building: index i holds the value from the same
	/// file row.
	/// </summary>
	public static int[] openNeedRoleLvArr_Building;
	public static int[] sameTimeTrainPetCountArr_Building;
	public static int[] lvUpNeedStuffArr_Building;


	//科技文件
	private static int[] lvArr_Science;
	/// <summary>
	/// These are parallel to lvArr_Science; efficiencyArr_Science acts as a percentage on the base
	/// experience.
	/// </summary>
	private static int[] openNeedBuildingLvArr_Science;
	private static int[] getExpArr_Science;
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

		// A negative index means the level is not in the table, so the method returns 0.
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

		// Returns the last row whose count is at most grid. With counts 1,2,3,5 and grid 4, it
		// stops at count 3. A grid below every count gives 0.
		for (int i = sameTimeTrainPetCountArr_Building.Length - 1; i >= 0; i--)
		{
			int gridCount = sameTimeTrainPetCountArr_Building[i];
			if (grid >= gridCount)
			{
				return openNeedRoleLvArr_Building[i];
			}
		}
		return 0;
	}
	/// <summary>
	/// 根据 格子数 取 建筑等级需求
	/// </summary>
	public static int GetNeedBuildingLvByGrid(int grid)
	{
		ReadFileData();

		// This is the same backward scan as GetNeedRoleLvByGrid, but it returns that row's
		// building level.
		for (int i = sameTimeTrainPetCountArr_Building.Length - 1; i >= 0; i--)
		{
			int gridCount = sameTimeTrainPetCountArr_Building[i];
			if (grid >= gridCount)
			{
				return lvArr_Building[i];
			}
		}
		return 0;
	}
	/// <summary>
	/// 根据 建筑等级 取 同时培养总数
	/// </summary>
	public static int GetPetCount_SameTime(int buildingLv)
	{
		ReadFileData();

		int index = Tools.getIndexByInt(lvArr_Building, buildingLv);
		if (index >= 0)
		{
			return sameTimeTrainPetCountArr_Building[index];
		}
		return 0;
	}

	//科技============================
	public static int[] LvArr_Building { get { return lvArr_Building; } }

	public static int GetMaxScienceLv()
	{
		int retValue = 0;
		// It takes the last row's level as the maximum, so it depends on file order. It does not
		// call ReadFileData and gives 0 while the science table is unloaded.
		if (lvArr_Science != null)
		{
			retValue = lvArr_Science[lvArr_Science.Length - 1];
		}
		return retValue;
	}
	/// <summary>
	/// 取 完成宠物培养花费时间
	/// </summary>
	public static int GetTimeByTrain(int scienceLv)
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
	/// 取 当前科技升级需求宝石数量
	/// </summary>
	public static int GetSciencLvNeedStonesByLv(int scienceLv)
	{
		int retValue = 0;
		// This does not load the tables itself, so it relies on an earlier ReadFileData call.
		int index = Tools.getIndexByInt(lvArr_Science, scienceLv);
		if (index > -1 && lvUpNeedStuffArr_Science != null)
		{
			return lvUpNeedStuffArr_Science[index];
		}
		return retValue;
	}
	/// <summary>
	/// 取 宠物培养后的获得经验
	/// </summary>
	public static int GetExpByTrain(int scienceLv, Pet pet)
	{
		int retExp = 0;
		ReadFileData();

		int index = Tools.getIndexByInt(lvArr_Science, scienceLv);
		if (index >= 0)
		{
			// The efficiency is applied as an integer percentage: base 50 with efficiency 120
			// gives 50 * 120 / 100 = 60.
			retExp = getExpArr_Science[index] * efficiencyArr_Science[index] / 100;

			//增加宠物经验（用战斗不参加数据）
			int[] ss = pet.GetTalentNoBattleData((int)Pet.TalentNoBattleType.培养获得经验加成);
			// Element 1 of the talent data is a percentage bonus: with 10, the 60 becomes 66. Data
			// shorter than two entries adds nothing.
			if (ss != null && ss.Length > 1)
			{
				retExp += retExp * ss[1] / 100;
			}
		}
		return retExp;
	}

	public static int GetEfficiencyByScienceLv(int lv)
	{
		int retValue = 0;
		int index = Tools.getIndexByInt(lvArr_Science, lv);
		if (-1 < index && efficiencyArr_Science != null)
		{
			retValue = efficiencyArr_Science[index];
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
	public static void ReadFileData(string strData = null)
	{
		// The load runs only while lvArr_Building is null. After that, later calls change nothing,
		// even with new strData.
		if (lvArr_Building == null)
		{
			if (string.IsNullOrEmpty(strData))
			{
				strData = Tools.readTextFile("/Data/pet_home_train.txt");
			}
			// Both sections come from the same text, each running from its header to an end
			// marker, with columns split by tabs.
			string[][] strArr_Building = Tools.getStrLineArrEx2(strData, "train_buliding:", "end", null, "\t");
			string[][] strArr_Science = Tools.getStrLineArrEx2(strData, "train_science:", "end", null, "\t");
			strData = null;
			ClearFileData();

			//建筑
			if (strArr_Building != null)
			{
				for (int i = 0; i < strArr_Building.Length; i++)
				{
					// Each row appends one value to every array, keeping them index-aligned. The
					// columns are level, role level, simultaneous count and upgrade material.
					lvArr_Building = Tools.addToIntArr(lvArr_Building, Tools.str2int(strArr_Building[i][0]));
					openNeedRoleLvArr_Building = Tools.addToIntArr(openNeedRoleLvArr_Building, Tools.str2int(strArr_Building[i][1]));
					sameTimeTrainPetCountArr_Building = Tools.addToIntArr(sameTimeTrainPetCountArr_Building, Tools.str2int(strArr_Building[i][2]));
					lvUpNeedStuffArr_Building = Tools.addToIntArr(lvUpNeedStuffArr_Building, Tools.str2int(strArr_Building[i][3]));
				}
			}
			//科技
			if (strArr_Science != null)
			{
				for (int i = 0; i < strArr_Science.Length; i++)
				{
					// The columns are level, required building level, base experience, efficiency
					// percent, time and upgrade cost.
					lvArr_Science = Tools.addToIntArr(lvArr_Science, Tools.str2int(strArr_Science[i][0]));
					openNeedBuildingLvArr_Science = Tools.addToIntArr(openNeedBuildingLvArr_Science, Tools.str2int(strArr_Science[i][1]));
					getExpArr_Science = Tools.addToIntArr(getExpArr_Science, Tools.str2int(strArr_Science[i][2]));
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
