using UnityEngine;
using Sdk;
using System.Collections.Generic;

/// <summary>
/// 宠物合成器。
/// </summary>
public class PetFuseTools
{
	#region 单一实例
	public static PetFuseTools tools;
	#endregion

	public static int[] fuseNumbers;									// 合成配置编号集合
	private static string[] fusePetNames;								// 宠物名称集合
	public static int[] fuseMainPetNumbers;								// 主要合成宠物编号集合
	public static int[] fuseMixPetNumbers;								// 次要合成宠物编号集合
	public static int[] fusePetNumbers;									// 合成得到的宠物编号集合

	private static int[] fuseSuccessRates;								// 合成成功率集合
	private static int[] fuseDstPetStarLvs; 							// 合成得到的宠物星级集合
	private static int[][] fuseStuffs;									// 合成需要的材料集合
	private static int[] generalFuseSpends;								// 普通合成需要消耗的金钱
	private static int[] specialFuseSpends;								// 特殊合成需要消耗的金钱
	private static int[] fuseNeedLvs;									// 合成需要宠物的等级;

	public static PetFuseTools GetInstance()
	{
		if(tools==null)
		{
			tools = new PetFuseTools();
		}
		return tools;
	}

	/// <summary>
	/// 获取宠物合成需要消耗的金钱。
	/// </summary>
	/// <returns>The fuse dst spend.</returns>
	/// <param name="fuseType">Fuse type.</param>
	/// <param name="dstPetStarLv">Dst pet star lv.</param>
	public int GetFuseDstSpend(int fuseType,int dstPetStarLv)
	{
		int tempSpend = 0;
		int[] tempSpendArr = null;

		// -1 means no data, an unknown star level, or a missing spend column. Any fuseType other
		// than 1 uses the special spend.
		if(fuseDstPetStarLvs == null)
		{
			tempSpend = -1;
		}
		else
		{
			int i= Tools.getIndexByInt(fuseDstPetStarLvs,dstPetStarLv);
			if(i>-1)
			{
				if(fuseType == 1)
				{
					tempSpendArr = generalFuseSpends;
				}
				else
				{
					tempSpendArr = specialFuseSpends;
				}
				
				if(tempSpendArr == null)
				{
					tempSpend = -1;
				}
				else
				{
					tempSpend = tempSpendArr[i];
				} 
			}
			else
			{
				tempSpend = -1;
			}
		}

		return tempSpend;
	}

	/// <summary>
	/// 获取宠物合成需要消耗的宠物等级需求。
	/// </summary>
	/// <returns>The fuse dst need lv.</returns>
	/// <param name="dstPetStarLv">Dst pet star lv.</param>
	public int GetFuseDstNeedLv(int dstPetStarLv)
	{
		int tempNeedLv = 0;
		
		if(fuseNeedLvs == null)
		{
			tempNeedLv = -1;
		}
		else
		{
			// If fuseDstPetStarLvs is null while fuseNeedLvs is not, the lookup is assumed to give
			// -1.
			int i= Tools.getIndexByInt(fuseDstPetStarLvs,dstPetStarLv);
			if(i>-1)
			{
				if(fuseNeedLvs!=null)
				{
					tempNeedLv = fuseNeedLvs[i];
				}
				else
				{
					tempNeedLv = -1;
				}
			}
			else
			{
				tempNeedLv = -1;
			}
		}
		
		return tempNeedLv;
	}

	/// <summary>
	/// 根据选中的宠物获取合成成功率。
	/// </summary>
	/// <returns>The success rate.</returns>
	/// <param name="mainPet">Main pet.</param>
	/// <param name="vicePet">Vice pet.</param>
	public int GetSuccessRate(Pet mainPet,Pet vicePet)
	{
		int tempRate = 0;
		if(mainPet!=null && vicePet!=null)
		{
			int tempIndex = GetFuseRowIndex(mainPet.Number,vicePet.Number);
			int tempIndex2 = tempIndex;
			// The main pet and the vice pet must both match the same row. The first such row is
			// used, and a pair with no such row gives 0. The same rule applies in
			// GetFuseDstPetNum.
			if(tempIndex>-1 && tempIndex2 == tempIndex && fuseSuccessRates!=null)
			{
				tempRate = fuseSuccessRates[tempIndex];
			}
		}
		return tempRate;
	}

	/// <summary>
	/// 获取合成后目标宠物需要的材料信息。
	/// </summary>
	/// <returns>The fuse dst stuff info.</returns>
	public int[] GetFuseDstStuffInfo(int dstStarLv)
	{
		int tempIndex = -1;
		int[] tempStuffs = null;
		tempIndex = Tools.getIndexByInt(fuseDstPetStarLvs,dstStarLv);
		if(tempIndex>-1 && fuseStuffs != null)
		{
			tempStuffs = fuseStuffs[tempIndex];
		}
		return tempStuffs;
	}

	/// <summary>
	/// 获取合成后得到的宠物编号
	/// </summary>
	/// <returns>The fuse dst pet number.</returns>
	/// <param name="mainPetNum">Main pet number.</param>
	/// <param name="vicePetNum">Vice pet number.</param>
	public int GetFuseDstPetNum(int mainPetNum,int vicePetNum)
	{
		int tempIndex1 = -1;
		int tempIndex2 = -1;

		tempIndex1 = GetFuseRowIndex(mainPetNum,vicePetNum);
		tempIndex2 = tempIndex1;
		if(tempIndex1>-1 && tempIndex2>-1 && tempIndex1== tempIndex2 && fusePetNumbers!=null)
		{
			return fusePetNumbers[tempIndex1];
		}
		return -1;
	}

	/// <summary>
	/// 根据主宠物编号获取副宠物的编号。
	/// </summary>
	/// <returns>The vice pet number.</returns>
	public int[] GetVicePetNum(int mainPetNum)
	{
		int[] tempVices = null;

		if(fuseMixPetNumbers!=null)
		{
			for(int i=0;fuseMainPetNumbers!=null && i<fuseMainPetNumbers.Length;i++)
			{
				if(fuseMainPetNumbers[i] == mainPetNum)
				{
					// A main pet can have several rows, so this collects every vice number in
					// table order, duplicates included.
					tempVices = Tools.addToIntArr(tempVices,fuseMixPetNumbers[i]);
				}
			}
		}

		return tempVices;
	}

	/// <summary>
	/// 根据宠物编号获取宠物的星级。
	/// </summary>
	/// <returns>The fuse dst pet star lv.</returns>
	/// <param name="dstPetNum">Dst pet number.</param>
	public int GetFuseDstPetStarLv(int dstPetNum)
	{
		return Pet.GetPetStarLevel(dstPetNum);
	}

	/// <summary>
	/// 获取能用于合成的宠物。
	/// </summary>
	/// <returns>The pets for fuse.</returns>
	public List<Pet> GetMainPetsForFuse(List<Pet> pets)
	{
		List<Pet> tempPs = null;
		Print.printString(pets==null?"null ":pets.Count+"");
		if(pets != null)
		{
			tempPs = new List<Pet>();
			if(fuseMainPetNumbers!=null)
			{
				for(int i=0;i<pets.Count;i++)
				{
					// 只能合成主将宠物
					if(pets[i]!=null && Tools.getIndexByInt(fuseMainPetNumbers,pets[i].Number)>-1 && pets[i].Position_Pet == Position_Pet.Position_InBag
					   && !pets[i].isInLineUp())
					{
						tempPs.Add(pets[i]);
					}
				}
			}
		}
		return tempPs;
	}

	/// <summary>
	/// 获取能用于合成的宠物。
	/// </summary>
	/// <returns>The pets for fuse.</returns>
	public List<Pet> GetMainPetsForFuse(List<Pet> pets,Pet chose)
	{
		List<Pet> tempPs = GetMainPetsForFuse(pets);

		if(tempPs!=null)
		{
			Print.printString(tempPs.Count+"");
		}

		// 将主宠物集合中有选中宠物删除
		if(chose!=null)
		{
			int tempIndex = -1;
			for(int i=0;tempPs!=null && i<tempPs.Count;i++)
			{
				// Pets are matched by Id, not by reference. Only the first match is removed.
				if(tempPs[i].Id == chose.Id)
				{
					tempIndex = i;
					break;
				}
			}
			
			if(tempIndex>-1)
			{
				tempPs.RemoveAt(tempIndex);
			}
		}

		return tempPs;
	}

	/// <summary>
	/// 获取能用于在合成宠物中做次级材料的宠物。
	/// </summary>
	/// <returns>The fuse vice pets.</returns>
	/// <param name="mainPet">Main pet.</param>
	public List<Pet> GetVicePetsForFuse(Pet mainPet,List<Pet> pets)
	{
		List<Pet> tempPs = null;
		int[] tempVices;

		if(mainPet!=null)
		{
			tempVices = GetVicePetNum(mainPet.Number);
			if(tempVices != null && pets!=null)
			{
				tempPs = new List<Pet>();
				for(int i=0;i<tempVices.Length;i++)
				{
					for(int j=0;j<pets.Count;j++)
					{
						// The loop runs over vice numbers first, so one pet is added more than
						// once when its number repeats in the vice list.
						if(pets[j]!=null && pets[j].Number == tempVices[i] && pets[j].Position_Pet == Position_Pet.Position_InBag && !pets[j].isInLineUp())
						{
							tempPs.Add(pets[j]);
						}
					}
				}
			}
		}
		
		return tempPs;
	}

	/// <summary>
	/// 获取能用于合成用的次要宠物,并且将选中的宠物删除。
	/// </summary>
	/// <returns>The vice pets for fuse.</returns>
	/// <param name="mainPet">Main pet.</param>
	/// <param name="choseVice">Chose vice.</param>
	/// <param name="pets">Pets.</param>
	public List<Pet> GetVicePetsForFuse(Pet mainPet, Pet choseVice, List<Pet> pets)
	{
		List<Pet> tempPs = GetVicePetsForFuse(mainPet,pets);

		// 次要宠物集合中删除选中的宠物
		if(tempPs!=null && choseVice!=null)
		{
			int index = -1;
			for (int i = 0; i < tempPs.Count; i++)
			{
				if(tempPs[i]!=null && tempPs[i].Id == choseVice.Id)
				{
					index = i;
					break;
				}
			}
			
			if(index>-1)
			{
				tempPs.RemoveAt(index);
			}
		}
		
		return tempPs;
	}

	/// <summary>
	/// 加载本地的宠物配置文件。
	/// </summary>
	public static void ReadLocalData()
	{
		// Clear nulls only fuseNumbers and fuseDstPetStarLvs. The other arrays keep their old rows
		// and get new ones appended, so a reload puts them out of step with the star levels.
		Clear ();
		
		if(fuseNumbers == null)
		{
			// 将本地宠物编号检出
			string tempStr = Tools.readTextFile("/Data/petfuse.txt");
			// The "petfusemain:" columns are: number, name, main, vice, result, rate. The
			// "petfusestuff:" columns are: star level, stuffs, general spend, special spend, need
			// level.
			string[][] tempArr1 = Tools.getStrLineArrEx2(tempStr,"petfusemain:","end",null,"\t");
			string[][] tempArr2 = Tools.getStrLineArrEx2(tempStr,"petfusestuff:","end",null,"\t");
			
			if(tempArr1 != null)
			{
				for(int i=0;i<tempArr1.Length;i++)
				{
					fuseNumbers = Tools.addToIntArr(fuseNumbers,Tools.str2int(tempArr1[i][0]));					// 编号
					fusePetNames = Tools.addToStrArr(fusePetNames,tempArr1[i][1]);									// 名称
					fuseMainPetNumbers = Tools.addToIntArr(fuseMainPetNumbers,Tools.str2int(tempArr1[i][2]));		// 主宠物编号
					fuseMixPetNumbers = Tools.addToIntArr(fuseMixPetNumbers,Tools.str2int(tempArr1[i][3]));		// 副宠物编号
					fusePetNumbers = Tools.addToIntArr(fusePetNumbers,Tools.str2int(tempArr1[i][4]));				// 合成后得到的宠物的编号
					fuseSuccessRates = Tools.addToIntArr(fuseSuccessRates,Tools.str2int(tempArr1[i][5]));			// 合成的成功率
				}
			}
			
			if(tempArr2 != null)
			{
				for(int i=0;i<tempArr2.Length;i++)
				{
					fuseDstPetStarLvs = Tools.addToIntArr(fuseDstPetStarLvs,Tools.str2int(tempArr2[i][0]));				// 合成的目标宠物星级
					fuseStuffs = Tools.addToIntArr2(fuseStuffs,Tools.splitStrToIntArr(tempArr2[i][1],",",false));		// 合成的材料编号以及合成所需要的材料数量
					generalFuseSpends = Tools.addToIntArr(generalFuseSpends,Tools.str2int(tempArr2[i][2]));				// 普通合成消耗的金钱
					specialFuseSpends = Tools.addToIntArr(specialFuseSpends,Tools.str2int(tempArr2[i][3]));				// 特殊合成消耗的金钱
					fuseNeedLvs = Tools.addToIntArr(fuseNeedLvs,Tools.str2int(tempArr2[i][4]));							// 合成需要的宠物等级
				}
			}
		}
	}

	private static int GetFuseRowIndex(int mainPetNum,int vicePetNum)
	{
		for(int i=0;fuseMainPetNumbers!=null && fuseMixPetNumbers!=null && i<fuseMainPetNumbers.Length && i<fuseMixPetNumbers.Length;i++)
		{
			if(fuseMainPetNumbers[i] == mainPetNum && fuseMixPetNumbers[i] == vicePetNum)
			{
				return i;
			}
		}
		return -1;
	}

	private static void Clear()
	{
		// 将合成配置编号数组清空，以使配置表发生改变的时候可以及时更新
		fuseNumbers = null;
		fuseDstPetStarLvs = null;
	}
}
