/*
 * Holds production recipes loaded from a tab-separated table. ReadFileData fills parallel static
 * arrays with one entry per row, and the constructor copies the row whose number matches into
 * instance fields. The static lookups by number return -1 when the number is absent.
 * GetCanProduceListBySkLv combines those lookups with the main role's life-skill state to list the
 * recipes a given skill can make. GetProdGoods and GetNeedGoodss turn the stored int arrays into
 * Goods objects for the produced item and for its materials. ReadFileData has to run before any
 * lookup, because the static arrays start out null.
 */
using UnityEngine;
using System.Collections.Generic;
using Sdk;
using Games;
using Games.GlobeDefine;

public class LifeSkProduce
{ 
    private const string _TAG="制造：";
	
	private int _number;
	private string _name;
	/// <summary>
	/// The produced item: [0] is the goods type ID, [1] the item number, and [2] a count, which
	/// only non-equipment types read.
	/// </summary>
	private int[] _goodsDatas;
	private int _placeNum;
	private int _needSkillLv;
	private int _needItemNum;
	/// <summary>
	/// Each inner array is one material, with [0] the item number and [1] the quantity.
	/// GetNeedGoodss turns each one into a STUFF item.
	/// </summary>
	private int[][] _needGoodsDatas;
	private int _consumeTl;
	
	/// <summary>
	/// Parallel static arrays: index i of each array holds a column of table row i, so they must
	/// keep the same length and order for the constructor and lookups to match.
	/// </summary>
	private static int[] _numbers;
	private static string[] _names;
	private static int[][] _goodsDatass;
	private static int[] _placeNums;
	private static int[] _needSkillLvs;
	private static int[] _needItemNums;
	private static int[][][] _needGoodsDatass;
	private static int[] _consumeTls;
	
	public LifeSkProduce(int number)
	{
		// When the number isn't in the table, every field keeps its default (0 or null), so
		// GetProdGoods and GetNeedGoodss then return null.
		int index = Tools.getIndexByInt(_numbers, number);
		
		if(index >= 0)
		{
			this._number 				= 	_numbers[index];
			this._name 					= 	_names[index];
			this._goodsDatas 					= 	_goodsDatass[index];
			this._placeNum 				= 	_placeNums[index];
			this._needSkillLv 				= 	_needSkillLvs[index];
			this._needItemNum 				= 	_needItemNums[index];
			this._needGoodsDatas 					= 	_needGoodsDatass[index];
			this._consumeTl 										= 	_consumeTls[index];
		}
	}
	
	public int GetNumber()
	{
		return this._number;
	}
	
	public string GetName()
	{
		return this._name;
	}
	
	public int[] GetGoodsData()
	{
		return this._goodsDatas;
	}
	
	public int GetPlace()
	{
		return this._placeNum;
	}
	
	public int[] GetNeedSkillLv()
	{
		return _needSkillLvs;
	}
	
	public int[][] GetNeedGoodsData()
	{
		return this._needGoodsDatas;
	}
	
	public int GetConsumeTl()
	{
		return this._consumeTl;
	}
	
	/// <summary>
	/// 获取制造物品（目前只可以制造装备，其余：道具，金钱在此未加）
	/// </summary>
	/// <returns>
	/// 制造的物品Goods
	/// </returns>
	public Goods GetProdGoods()
	{
		if(this._goodsDatas == null)
		{
			return null;
		}
		
		Goods goods = null;
		
		// The three equipment types are built from the item number alone, with common equipment
		// getting two extra 1 arguments. Every other type becomes an Item that also uses the count
		// in index 2, so such rows need three values.
		if(this._goodsDatas[0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common) //装备
		{
			goods = new Equip_Com(this._goodsDatas[1], 1, 1);
		}
		else if(this._goodsDatas[0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem) //宝石
		{
			goods = new Equip_Gem(this._goodsDatas[1]);
		}
		else if(this._goodsDatas[0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion) //时装
		{
			goods = new Equip_Fashion(this._goodsDatas[1]);
		}
		else
		{
			goods = new Item((Goods.GOODS_TYPE)this._goodsDatas[0], this._goodsDatas[1], this._goodsDatas[2]);
		}
		
		return goods;
	}
	
	/// <summary>
	/// 获取需要的物品数组
	/// </summary>
	/// <returns>
	/// 需要的Goods数组
	/// </returns>
	public Goods[] GetNeedGoodss()
	{
		if(this._needGoodsDatas == null)
		{
			return null;
		}
		
		Goods[] goodss = null;
		
		// The growing array is passed back in on each round. For example, materials
		// [[101,2],[102,5]] give two STUFF items: 101 with 2 and 102 with 5. An empty material
		// list leaves goodss null.
		for(int i = 0; i < this._needGoodsDatas.Length; i++)
		{
			Item goods = new Item(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, this._needGoodsDatas[i][0], this._needGoodsDatas[i][1]);
			goodss = Goods.AddGoodsToArr(goodss, goods);
		}
		return goodss;
	}
	
	public int GetNeedItemNum()
	{
		return this._needItemNum;
	}
	
	/// <summary>
	/// This lookup and the two below return -1 for an unknown number, so callers can tell a missing
	/// row from a real 0.
	/// </summary>
	public static int GetProduceNeedLvByNum(int number)
	{
		int index = Tools.getIndexByInt(_numbers, number);
		
		if(index >= 0)
		{
			return _needSkillLvs[index];
		}
		return -1;
	}
	
	public static int GetProduceNeedItemByNum(int number)
	{
		int index = Tools.getIndexByInt(_numbers, number);
		
		if(index >= 0)
		{
			return _needItemNums[index];
		}
		return -1;
	}
	
	public static int GetProducePlaceByNum(int number)
	{
		int index = Tools.getIndexByInt(_numbers, number);
		
		if(index >= 0)
		{
			return _placeNums[index];
		}
		return -1;
	}
	
	/// <summary>
	/// 检查是否使用过此物品
	/// </summary>
	/// <param name="needItemNum">
	/// 需要物品编号
	/// </param>
	/// <returns>
	/// 是否使用过此物品
	/// </returns>
	public static bool CheckIsAtUseItem(int needItemNum)
	{
		// A negative item number, or a role with no recorded used items, counts as not used.
		if(GameData.mainRole.LifeSk_useItemNums == null || needItemNum < 0)
		{
			return false;
		}
		for(int i = 0; i < GameData.mainRole.LifeSk_useItemNums.Length; i++)
		{
			if(GameData.mainRole.LifeSk_useItemNums[i] == needItemNum)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// 获取本技能等级可以制作的物品
	/// </summary>
	/// <param name="sk">
	/// 技能
	/// </param>
	/// <returns>
	/// 可以制作的物品
	/// </returns>
	public static List<LifeSkProduce> GetCanProduceListBySkLv(LifeSkill sk)
	{
		List<LifeSkProduce> lskProduceList = new List<LifeSkProduce>();
		
		// The null check on _numbers means an unloaded table yields an empty list.
		for(int i = 0; _numbers != null && i < _numbers.Length; i++)
		{
			// Example: a skill of type 1 at level 5 passes rows with placeNum 1 and needSkillLv
			// from 0 to 5. Each such row is kept if its needItemNum is 0 or appears in the role's
			// used-item list.
			if(GetProduceNeedLvByNum(_numbers[i]) <= sk.GetLv() /* 需求技能等级 <= 人物现有技能等级 */
				&& GetProducePlaceByNum(_numbers[i]) == sk.GetType()) /* 所需的与拥有的技能是同种类技能 */
			{
				if(GetProduceNeedItemByNum(_numbers[i]) == 0 /* 无需额外道具 */
					|| CheckIsAtUseItem(GetProduceNeedItemByNum(_numbers[i]))) /* 有所需的额外道具 */
				{
					lskProduceList.Add(new LifeSkProduce(_numbers[i]));
				}
			}
		}
		
		return lskProduceList;
	}
	
	/// <summary>
	/// 获取使用物品的状态
	/// </summary>
	/// <param name="itemNum">
	/// 物品编号
	/// </param>
	/// <returns>
	/// 使用物品的状态
	/// </returns>
	public static string[] GetLifeSkellItemUseState(int itemNum)
	{
		// The result is a pair {status code, message}: "1" already used, "0" usable, "-1" the
		// matching skill's level is too low, "-2" nothing matched. An item already in the used
		// list returns "1" before any recipe is checked.
		if(GameData.mainRole.LifeSk_useItemNums != null)
		{
			for(int i = 0; i < GameData.mainRole.LifeSk_useItemNums.Length; i++)
			{
				if(GameData.mainRole.LifeSk_useItemNums[i] == itemNum)
				{
					return new string[]{"1", "已经使用过此道具了！"} ;
				}
			}
		}
		
		for(int i = 0; i < _needItemNums.Length; i++)
		{
			if(_needItemNums[i] > 0)
			{
				// The lookup finds the first recipe whose needItemNum equals itemNum, independent
				// of i, so that recipe's skill type and level decide the answer.
				int indexOnNeedItem = Tools.getIndexByInt(_needItemNums, itemNum);
				
				//获取使用此物品条件状态：技能类型, 等级
				if(indexOnNeedItem >= 0)
				{
					int lifeSkillType = _placeNums[indexOnNeedItem];
					
					int needLifeSkillLv = _needSkillLvs[indexOnNeedItem];
					
					// Only the first role skill of the recipe's type is checked. The "-1" message
					// is built from that skill's name and current level.
					for(int j = 0; j < GameData.mainRole.LifeSkills.Length; j++)
					{
						if(GameData.mainRole.LifeSkills[j].GetType() == lifeSkillType)
						{
							if(GameData.mainRole.LifeSkills[j].GetLv() >= needLifeSkillLv)
							{
								return new string[]{"0", "可以使用此道具！"} ;
							}
							else
							{
								return new string[]{"-1", "需要" + GameData.mainRole.LifeSkills[j].GetName() + GameData.mainRole.LifeSkills[j].GetLv() + "级！"} ;
							}
						}
					}
				}
			}
		}
		return new string[]{"-2", "此物品功能不是用来制作或在制作列表中无此道具编号！"} ;
	}
	
	#region 读取配置文件及配套方法
	
	public static void ReadFileData()
	{
		// Loads only once: a non-null _numbers means the table is already read, so call Clear
		// first to force a reload.
		if(_numbers == null)
		{
			Clear();
			
			string fileData = Tools.readTextFile("/Data/lifeskproduce.txt");
			Print.printString("readFileData data===============" + fileData);
			
			// Rows are taken between the "produce:" and "end" markers and split on tabs. Each row
			// needs eight columns, in the order given in the format note below the class.
			string[][] strLineArr = Tools.getStrLineArrEx2(fileData, "produce:", "end", null, "\t");
			
			if(strLineArr != null)
			{
				_goodsDatass = new int[strLineArr.Length][];
				_needGoodsDatass = new int[strLineArr.Length][][];
				
				for(int i = 0; i < strLineArr.Length; i++)
				{
					_numbers 			= 	Tools.addToIntArr(_numbers, 			Tools.str2int(strLineArr[i][0]));
					_names 				= 	Tools.addToStrArr(_names, 				strLineArr[i][1]);
					_goodsDatass[i] 	= 	Tools.splitStrToIntArr(strLineArr[i][2],	",",	false); 
					_placeNums 			= 	Tools.addToIntArr(_placeNums, 			Tools.str2int(strLineArr[i][3]));
					_needSkillLvs 			= 	Tools.addToIntArr(_needSkillLvs, 				Tools.str2int(strLineArr[i][4]));
					_needItemNums 			= 	Tools.addToIntArr(_needItemNums, 				Tools.str2int(strLineArr[i][5]));
					// needGoodsData is split with "|" and then ","; GetNeedGoodss reads [0] and
					// [1] of each resulting group as item number and quantity.
					_needGoodsDatass[i] 		= 	Tools.splitStrToIntArr2(strLineArr[i][6],	"|",",",	false); 
					_consumeTls 								= 	Tools.addToIntArr(_consumeTls, 					Tools.str2int(strLineArr[i][7]));
				}
			}
			strLineArr = null;
		}
	}
	
	public static void Clear()
	{
		_numbers = null;
		_names = null;
		_goodsDatass = null;
		_placeNums = null;
		_needSkillLvs = null;
		_needItemNums = null;
		_needGoodsDatass = null;
		_consumeTls = null;
	}
	
	#endregion
}

/*
制作默认属性(配置格式)
	number	name	goodsData	placeNum	needSkillLv	needItemNum	needGoodsData	consumeTl
	
	//0为无此格
	number_必填		name_必填		goodsData_必填				placeNum_不填默认0				needSkillLv_不填默认0		needItemNum_不填默认0		needGoodsData_不填默认0		consumeTl_不填默认0
	1―X				X				类型ID,物品编号、数量		|1―X                             >=0                         >=0                         ID,数量						>=0
*/
