using UnityEngine;
using Sdk;

/// <summary>
/// Life skill definitions loaded from lifeskill.txt; instances copy a row's name, type and level.
/// </summary>
public class LifeSkill
{ 
    private const string _TAG="生活技能：";
	
	public enum LIFESKILL_TYPE
	{
		SKILL_prod_weapon = 1,
		SKILL_prod_armor,
		SKILL_prod_jewelry,
		SKILL_prod_metallurgy,
		SKILL_prod_mining,
		SKILL_prod_cutting,
		SKILL_prod_gather,
	}
	
	//属性
	private int _number;
	private string _name;
	private int _type;
	private int _lv;
	/// <summary>
	/// Never assigned in the shown code, so GetCondTaskNum returns 0.
	/// </summary>
	private int _condTaskNum;//学习条件（需完成指定任务），编号可变
	/// <summary>
	/// Taken from the last row's level, so it relies on rows being ordered with the highest level
	/// last.
	/// </summary>
	public static int _maxLv;
	
	//数据的存储容器
	private static int[] _numbers;
	private static string[] _names;
	private static int[] _types;
	private static int[] _lvs;
	
	
	/// <summary>
	/// Initializes a new instance of the <see cref="LifeSkill"/> class.
	/// </summary>
	/// <param name='number'>
	/// 生活技能编号
	/// </param>
	public LifeSkill(int number)
	{
		int index = Tools.getIndexByInt(_numbers, number);
		
		if(index >= 0)
		{
			// Stores the requested number directly, which equals the table entry once found;
			// unknown numbers leave all fields default.
			this._number 				= 	number;
			this._name 					= 	_names[index];
			this._type 					= 	_types[index];
				this._lv 						= 	_lvs[index];
		}
	}
	
	/// <summary>
	/// 获取所有的生活技能
	/// </summary>
	/// <returns>
	/// 拥有的生活技能
	/// </returns>
	public static LifeSkill[] GetLifeSkillArr()
	{
		// Keeps only the first row of each type, so one skill per type comes back in file order;
		// null if the table is empty.
		LifeSkill[] lifeSkillArr 	= 	null;
		for(int i = 0; i < _numbers.Length; i++)
		{
			bool isIn = false;
			for(int j = 0; lifeSkillArr != null && j < lifeSkillArr.Length; j++)
			{
				if(lifeSkillArr[j].GetType() == _types[i])
				{
					isIn = true;
					break;
				}
			}
			
			if(!isIn)
			{
				lifeSkillArr = AddToArr(lifeSkillArr, new LifeSkill(_numbers[i]));
			}
		}
		
		return lifeSkillArr;
	}
	
	/// <summary>
	/// 获取生活技能的编号
	/// </summary>
	/// <returns>
	/// The number.
	/// </returns>
	public int GetNumber()
	{
		return this._number;
	}
	
	/// <summary>
	/// 获取生活技能的名称
	/// </summary>
	/// <returns>
	/// 技能名称.
	/// </returns>
	public string GetName()
	{
		return this._name;
	}
	
	/// <summary>
	/// Gets the name by number.
	/// </summary>
	/// <returns>
	/// The name by number.
	/// </returns>
	/// <param name='number'>
	/// Number.
	/// </param>
	public static string GetNameByNum(int number)
	{
		int index = Tools.getIndexByInt(_numbers, number);
		
		if(index < 0)
		{
			Print.printString("无此生活技能编号");
			return string.Empty;
		}
		
		return _names[index];
	}
	
	/// <summary>
	/// Gets the name by type.
	/// </summary>
	/// <returns>
	/// The name by type.
	/// </returns>
	/// <param name='type'>
	/// Type.
	/// </param>
	public static string GetNameByType(int type)
	{
		// Returns the first row with this type when several rows share it.
		int index = Tools.getIndexByInt(_types, type);
		
		if(index < 0)
		{
			Print.printString("无此生活技能类型");
			return string.Empty;
		}
		
		return _names[index];
	}
	
	/// <summary>
	/// 获取生活技能的种类
	/// </summary>
	/// <returns>
	/// 技能种类.
	/// </returns>
	public int GetType()
	{
		return this._type;
	}
	
	/// <summary>
	/// 设置生活技能的Lv
	/// </summary>
	/// <returns>
	/// void.
	/// </returns>
	/// <param name='lv'>
	/// 技能Lv.
	/// </param>
	public void SetLv(int lv)
	{
		this._lv = lv;
	}
	
	/// <summary>
	/// 获取生活技能的Lv
	/// </summary>
	/// <returns>
	/// 技能Lv.
	/// </returns>
	public int GetLv()
	{
		return this._lv;
	}
	
	public int GetCondTaskNum()
	{
		return 	this._condTaskNum;
	}
	
	/// <summary>
	/// 追加生活技能
	/// </summary>
	/// <returns>
	/// The to arr.
	/// </returns>
	/// <param name='arr'>
	/// Arr.
	/// </param>
	/// <param name='add'>
	/// Add.
	/// </param>
	public static LifeSkill[] AddToArr(LifeSkill[] arr, LifeSkill add)
	{
		LifeSkill[] tmp = null;
		if(arr == null)
		{
			tmp = new LifeSkill[1];
			tmp[0] = add;
		}
		else
		{
			tmp = new LifeSkill[arr.Length + 1];
			System.Array.Copy(arr, 0, tmp, 0, arr.Length);
			tmp[tmp.Length - 1] = add;
		}
		
		return tmp;
	}

	#region 读取配置文件及配套方法
	
	public static void ReadFileData()
	{
		if(_numbers == null)
		{
			Clear();
			
			string fileData = Tools.readTextFile("/Data/lifeskill.txt");
			Print.printString("readFileData data===============" + fileData);
			
			string[][] strLineArr = Tools.getStrLineArrEx2(fileData, "lifeskill:", "end", null, "\t");
			
			if(strLineArr != null)
			{
				for(int i = 0; i < strLineArr.Length; i++)
				{
					_numbers 			= 	Tools.addToIntArr(_numbers, 			Tools.str2int(strLineArr[i][0]));
					_names 				= 	Tools.addToStrArr(_names, 				strLineArr[i][1]);
					_types 				= 	Tools.addToIntArr(_types, 				Tools.str2int(strLineArr[i][2]));
					_lvs 					= 	Tools.addToIntArr(_lvs, 					Tools.str2int(strLineArr[i][3]));
				}
				if(_lvs != null)
				{
					_maxLv = _lvs[_lvs.Length - 1];
				}
			}
			strLineArr = null;
		}
	}
	
	public static void Clear()
	{
		_numbers = null;
		_names = null;
		_types = null;
		_lvs = null;
	}
	
	#endregion
}

// 生活技能默认属性
/*
number name         type lv_
1     武器制造      1    0
2     防具制造      2    0
3     首饰制造      3    0
4     冶炼          4    0
5     采矿          5    0
6     切割          6    0
7     采集          7    0
*/
