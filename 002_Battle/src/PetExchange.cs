/*
 * Holds the pet exchange table in parallel static arrays indexed by row, which ReadLocalData loads
 * from two sections of one text file. The lazily created singleton keeps no state of its own. Its
 * lookups find the first row for a pet number and read the same index from another array, so
 * results stay null or default until ReadLocalData has run.
 */
using UnityEngine;
using Sdk;

public class PetExchange
{
	#region 单例对象

	private static PetExchange exchanger;

	private static int[] _exchangeNums;											// 兑换编号
	private static int[] _exchangePetNums;										// 兑换宠物编号
	private static int[][] _exchangeNeeds;										// 兑换宠物所需材料
	private static int[] _exchangeOpenLevels;									// 兑换宠物所需要等级
	/// <summary>
	/// Read from the separate exchangeLevel section, so it is not row-aligned with the other
	/// arrays.
	/// </summary>
	private static int[] _allExchangeLevels;									// 所有兑换所需要等级
	private static int[] _allExchangeTags;										// 兑换宠物标记

	public static PetExchange GetInstance()
	{
		if(exchanger == null)
		{
			exchanger = new PetExchange();
		}
		return exchanger;
	}

	#endregion

	// 获取所有可兑换宠物的编号集合
	public int[] GetAllExchangePetNum()
	{
		return _exchangePetNums;
	}

	// 根据宠物编号查找对应的兑换所需要的材料
	public int[] GetExchangeNeedData(int petNum)
	{
		int[] petNeeds = null;
		int tempIndex = Tools.getIndexByInt(_exchangePetNums,petNum);
		if(tempIndex>-1 && _exchangeNeeds!=null)
		{
			// Returns the stored array itself, holding the integers split from column 4 on commas.
			petNeeds = _exchangeNeeds[tempIndex];
		}
		return petNeeds;
	}

	// 根据等级获取一组宠物编号
	public int[] GetPetNumsByLevel(int level)
	{
		int[] tempNum = null;
		if(_exchangeOpenLevels!=null)
		{
			for(int i=0;i<_exchangeOpenLevels.Length;i++)
			{
				// Exact level match; each matching row's pet number is appended, and null means
				// none matched.
				if(level == _exchangeOpenLevels[i])
				{
					tempNum = Tools.addToIntArr(tempNum,_exchangePetNums[i]);
				}
			}
		}
		
		return tempNum;
	}

	// 获取宠物兑换数据库表里面配置的所需级别
	public int GetPetExchangeLevel(int petNum)
	{
		int tempIndex = Tools.getIndexByInt(_exchangePetNums,petNum);
		if(tempIndex>-1)
		{
			return _exchangeOpenLevels[tempIndex];
		}
		// 0 when the pet has no exchange row.
		return 0;
	}

	// 获取所有兑换所需要的级别
	public int[] GetAllExchangeLevel()
	{
		return _allExchangeLevels;
	}

	// 根据宠物编号获取兑换的类型
	public int GetPetExchangeTagByNum(int petNum)
	{
		int tempIndex = Tools.getIndexByInt(_exchangePetNums,petNum);
		if(tempIndex>-1)
		{
			return _allExchangeTags[tempIndex];
		}
		return 0;
	}

	// 加载宠物兑换数据库表
	public static void ReadLocalData()
	{
		// All arrays, _allExchangeTags and _allExchangeLevels included, are reset here. A second
		// load starts from empty, so the tags stay in step with the pet indexes.
		_exchangeNums = null;
		_allExchangeTags = null;
		_allExchangeLevels = null;
		_exchangePetNums = null;
		_exchangeNeeds = null;
		_exchangeOpenLevels = null;
		Print.printString("-------->加载宠物兑换数据----------->");

		// 获取宠物兑换的配置
		string tempStr = Tools.readTextFile("/Data/petExchange.txt");
		string[][] tempArr1 = Tools.getStrLineArrEx2(tempStr,"petExchange:","end",null,"\t");
		// Both sections are cut from the same file text, each starting at its own header and
		// ending at an end marker.
		string[][] tempArr2 = Tools.getStrLineArrEx2(tempStr,"exchangeLevel:","end",null,"\t");

		if(tempArr1 != null)
		{
			for(int i=0;i<tempArr1.Length;i++)
			{
				_exchangeNums = Tools.addToIntArr(_exchangeNums,Tools.str2int(tempArr1[i][0]));	// 兑换编号

				// Column 2 holds the pet number and column 3 the level; column 1 is not read.
				_exchangePetNums = Tools.addToIntArr(_exchangePetNums,Tools.str2int(tempArr1[i][2]));      // 宠物编号

				int[] stuffsI = Tools.splitStrToIntArr(tempArr1[i][4],",",false);	// 材料编号以及所需数量内容
				_exchangeNeeds = Tools.addToIntArr2(_exchangeNeeds,stuffsI);

				_exchangeOpenLevels = Tools.addToIntArr(_exchangeOpenLevels,Tools.str2int(tempArr1[i][3]));	// 需求等级

				_allExchangeTags = Tools.addToIntArr(_allExchangeTags,Tools.str2int(tempArr1[i][5]));		// 分类标签
			}
		}

		// 所有可兑换宠物所需要等级
		if(tempArr2 != null)
		{
			for(int i=0;i<tempArr2.Length;i++)
			{
				_allExchangeLevels = Tools.addToIntArr(_allExchangeLevels,Tools.str2int(tempArr2[i][0]));
			}
		}
	}
}
