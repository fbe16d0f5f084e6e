/******************************************************************
** 文件名:	RoleBase.cs
** 日  期:	2015-01-31
** 版  本:	1.0
** 描  述:	人物基类（所有关于人物的数据包含人物基础和战斗数据）
** 应  用:  	
	// 属性计算顺序
		// 人物属性初始化数值 + 装备属性  称号属性 被动技能属性  --- 基础属性
		// 基础属性 百分比转换  --- 基础属性
		//  战斗属性的 计算 百分比 + 其他战斗属性 ---- 战斗属性
		// 基础属性转换到战斗属性
		// 战斗属性的 百分比影响 
		// 结算：战斗 或者 人物属性显示

		// 人物属性 计算顺序
			// 玩家人物 初始化 + 装备 + 称号 + 被动技能 --- 基础属性
			// 临时属性（buff) 加成 外加技能冷却缩减 ---- 基础属性
			// 基础属性 百分比转换为 战斗属性 ----- 战斗属性
			// 临时属性（buff） 加成 战斗属性 百分比
			// 结算： 战斗 ， 属性显示
******************************************************************/

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a character's identity, level, equipment, titles and pet-card bonuses, and computes its
/// attributes from static tables that ReadFileData parses once from /Data/role.txt into parallel
/// arrays indexed by table row. Static lookups map a role number, series or phase to names, model
/// paths, head images, sex and starting points. Init copies one role row and its series' starting
/// points into an instance, so it must run after the tables are loaded. GetAttributeValue is the
/// main path for attribute values: it sums the stored starting value, equipment, the worn title,
/// main-to-base conversion and pet cards, and it raises current HP or MP when the maximum grows.
/// Current HP and MP are read through GetCurHp and GetCurMp, which cap the summed value at the
/// maximum.
/// </summary>
public class RoleBase : RoleSprite
{
	/// <summary>
	/// Prefix for the log line that ReadFileData prints.
	/// </summary>
	private const string _TAG = "RoleBase:";
	/// <summary>
	/// 性别：男
	/// </summary>
	public const byte _sex_man = 1;
	/// <summary>
	/// 性别：女
	/// </summary>
	public const byte _sex_woman = 2;

	/// <summary>
	/// Marks every instance as a role sprite for the base class; the data fields stay empty until
	/// Init fills them from the loaded tables.
	/// </summary>
	public RoleBase()
	{
		SpriteType = MySprite.SPRITE_TYPE.TYPE_Role;
	}

	#region role变量
	/// <summary>
	/// Default cap; ReadFileData replaces it with one more than the last level in the exp table, so
	/// a table ending at level 119 gives 120.
	/// </summary>
	private static int _maxLv = 120;
	public static int MaxLv { get { return _maxLv; } }

	private int _lv;
	/// <summary>
	/// 等级
	/// </summary>
	public int Lv { get { return _lv; } set { _lv = value; } }
	// Number -- 父类
	// Name -- 父类

	private byte _sex;
	/// <summary>
	/// 性别
	/// </summary>
	public byte Sex { get { return _sex; } set { _sex = value; } }

	private int _headNum;
	/// <summary>
	/// 角色头像编号
	/// </summary>
	public int HeadNum { get { return _headNum; } set { _headNum = value; } }

	private int _series;
	/// <summary>
	/// 流派
	/// </summary>
	public int Series { get { return _series; } set { _series = value; } }

	private int _phase;
	/// <summary>
	/// 阶级（进阶用到)
	/// </summary>
	public int Phase { get { return _phase; } set { _phase = value; } }

	private int _bigPhase;
	/// <summary>
	/// 大段阶
	/// </summary>
	public int BigPhase { get { return _bigPhase; } set { _bigPhase = value; } }

	private int _nextPhaseNum;
	/// <summary>
	/// 下个职业的id(没有的话 -1)
	/// </summary>
	public int NextPhaseNum { get { return _nextPhaseNum; } set { _nextPhaseNum = value; } }

	private int _littlePhase;
	/// <summary>
	/// 小段阶
	/// </summary>
	public int _LittlePhase { get { return _littlePhase; } set { _littlePhase = value;  } }

	protected long _curExp; // 当前经验值
	/// <summary>
	/// 当前拥有的经验值
	/// </summary>
	public long CurExp { get { return _curExp; } set { _curExp = value; } }

	protected long _nextExp; // 升级所需的总经验值
	/// <summary>
	/// 升级所需的总经验值
	/// </summary>
	public long NextExp {
		get {
			// Recomputed from the exp table on every read rather than cached, so a change to Lv
			// takes effect at once; a level missing from the table gives 0.
			_nextExp = getLvUpNeedExp(Lv);
			return _nextExp; // 去表里边获取
		}
	}

	protected int _curTl; // 当前体力值
	// curTl
	public int CurTl
	{
		get
		{
			// Clamps on read and writes the clamped value back, so the value reported never
			// exceeds _maxTl; the field is protected and has no public setter.
			if(_curTl > _maxTl)
			{
				_curTl = _maxTl;
			}
			return _curTl;
		}
	}
	
	protected int _maxTl = 200; // 体力上线
	// maxTl
	public int MaxTl{ get{ return _maxTl; } }

	protected int _curStoreHp; // 当前储蓄生命
	// curStoreHp
	public int CurStoreHp
	{
		get
		{
			// The same clamp-and-store-back rule as CurTl; the setter accepts any value and the
			// cap applies on the next read.
			if(_curStoreHp > _maxStoreHp)
			{
				_curStoreHp = _maxStoreHp;
			}
			return _curStoreHp;
		}
		set{ _curStoreHp = value; }
	}

	protected int _maxStoreHp = 5000000; // 储蓄最大生命
	// maxStoreHp
	public int MaxStoreHp{ get{ return _maxStoreHp; } }

	protected int _curStoreMp; // 当前储蓄魔法值
	// curStoreMp
	public int CurStoreMp
	{
		get{
			// The same clamp-and-store-back rule as CurStoreHp, with the stored MP cap.
			if(_curStoreMp > _maxStoreMp)
			{
				_curStoreMp = _maxStoreMp;
			}
			return _curStoreMp;
		}
		set{ _curStoreMp = value; }
	}

	protected int _maxStoreMp = 5000000; // 储蓄最大魔法值
	// maxStoreMp
	public int MaxStoreMp{ get{ return _maxStoreMp; } }

	protected int _curHp;
	/// <summary>
	/// Write-only: the stored value is only the starting point that GetAttributeValue adds
	/// equipment, title and pet-card bonuses to, so read it through GetCurHp.
	/// </summary>
	public int CurHp
	{
		set{
			_curHp = value;
		}
	}
	public int GetCurHp()
	{
		// Sums the current-HP slot like any other attribute, then caps it at GetMaxHp. The sum is
		// taken before GetMaxHp runs, so if that call raises _curHp because the maximum grew, this
		// result still uses the old value and the raise shows on the next call.
		int hp = GetAttributeValue(GameTools.First_T.First_T_Add_roleBaseAttri, (int)GameTools.ROLE_BASE_ATTR.ROLE_BASE_CURHP);
		int tempHp = GetMaxHp();
		return hp > tempHp ? tempHp : hp;
	}
	protected int _curMp;
	public int CurMp
	{
		set{
			_curMp = value;
		}
	}
	/// <summary>
	/// Mirrors GetCurHp for MP, with the same read-before-max order.
	/// </summary>
	public int GetCurMp()
	{
		int mp = GetAttributeValue(GameTools.First_T.First_T_Add_roleBaseAttri, (int)GameTools.ROLE_BASE_ATTR.ROLE_BASE_CURMP);
		int tempMp = GetMaxMp();
		return mp > tempMp ? tempMp : mp;
	}
	/// <summary>
	/// 获取最大生命值
	/// </summary>
	/// <returns>get max hp.</returns>
	public int GetMaxHp()
	{
		// Each call also feeds the max-HP tracking at the end of GetAttributeValue, so this call
		// is what raises current HP after the maximum grows.
		return GetAttributeValue(GameTools.First_T.First_T_Add_roleBaseAttri, (int)GameTools.ROLE_BASE_ATTR.ROLE_BASE_MaxHP);
	}
	/// <summary>
	/// 获取最大魔法值
	/// </summary>
	/// <returns>get max mp.</returns>
	public int GetMaxMp()
	{
		return GetAttributeValue(GameTools.First_T.First_T_Add_roleBaseAttri, (int)GameTools.ROLE_BASE_ATTR.ROLE_BASE_MaxMP);
	}

	private string _professionName;
	/// <summary>
	/// 职位名称
	/// </summary>
	public string ProfessionName { get { return _professionName; } }
	public static string GetRoleProfessionByNum(int num) // 获取人物名称
	{
		// A number of 0 or below returns the fixed all-professions label used by filters. An
		// unknown number returns null, where the sibling lookups return an empty string; C#
		// concatenation in GetProfessionAndPhaseNameByRoleNum treats that null as empty.
		if(num <= 0) // 所有职业 -- 筛选才有
		{
			return "所有职业";
		}
		int tempIndex = Sdk.Tools.getIndexByInt(_role_Numbers, num);
		if(tempIndex < 0)
		{
			return null;
		}
		return _role_ProfessionNames[tempIndex];
	}

	private string _seriesName;
	/// <summary>
	/// 系别职业名称
	/// </summary>
	public string SeriesName { get { return _seriesName; } }
	/// <summary>
	/// A negative value gives an empty string, 0 gives the all-professions label, and any other
	/// value gives the name from the baseattr row with that series number.
	/// </summary>
	public static string GetSeriesNameBySeries(int seriesNum)
	{
		if(seriesNum < 0)
		{
			return string.Empty;
		}
		if(seriesNum == 0) // 所有职业
		{
			return "所有职业";
		}
		int tempIndex = Sdk.Tools.getIndexByInt(_role_baseSeriesNums, seriesNum);
		if(tempIndex < 0)
		{
			return string.Empty;
		}
		return _role_baseSeriesNames[tempIndex];
	}
	/// <summary>
	/// Goes from role number to series through the role table, then from series to name through the
	/// baseattr table; a miss at either step yields an empty string.
	/// </summary>
	public static string GetSeriesNameByRoleNum(int roleNum)
	{
		if(roleNum <= 0)
		{
			return string.Empty;
		}
		int tempSeries = GetSeriesByNum(roleNum);
		if(tempSeries < 0)
		{
			return string.Empty;
		}
		return GetSeriesNameBySeries(tempSeries);
	}

	private string _phaseName;
	/// <summary>
	/// 阶名称
	/// </summary>
	public string PhaseName { get { return _phaseName; } set { _phaseName = value;} }
	public static string GetPhaseNameByPhase(int phaseNum)
	{
		if(phaseNum <= 0) // 所有阶 -- 筛选才有
		{
			return string.Empty;
		}
		// Looks the phase up by number in the phasename table; a phase of 0 or below, used as "all
		// phases" in filters, gives an empty string.
		int tempIndex = Sdk.Tools.getIndexByInt(_phaseNum, phaseNum);
		if(tempIndex < 0)
		{
			return string.Empty;
		}
		return _phaseNameArr[tempIndex];
	}
	public static string GetPhaseNameByRoleNum(int roleNum)
	{
		if(roleNum <= 0)
		{
			return string.Empty;
		}
		int tempIndex = Sdk.Tools.getIndexByInt(_role_Numbers, roleNum);
		if(tempIndex < 0)
		{
			return string.Empty;
		}
		// Uses the role row's phase, the same value Init stores as _bigPhase, and resolves its
		// name by table lookup. Init instead indexes the name array by position.
		return GetPhaseNameByPhase(_role_Phases[tempIndex]);
	}

	/// <summary>
	/// 阶名称+职位名称
	/// </summary>
	public string ProfessionAndPhaseName { get { return _phaseName + _professionName; } }
	public static string GetProfessionAndPhaseNameByRoleNum(int roleNum)
	{
		// Phase name first, then profession name, joined with no separator.
		return GetPhaseNameByRoleNum(roleNum) + GetRoleProfessionByNum(roleNum);
	}

	/// <summary>
	/// 阶名称+系别职业名称
	/// </summary>
	public string PhaseAndPhaseSeries { get { return _phaseName + _seriesName; } }
	public static string GetPhaseAndSeriesNameByRoleNum(int roleNum)
	{
		return GetPhaseNameByRoleNum(roleNum) + GetSeriesNameByRoleNum(roleNum);
	}

	public static string GetBodyPath(int series, int sex)
	{
		// Three filters over the role table: first the rows of the given series, then those with
		// phase 1, then the first of those whose sex matches. That row's model path is returned.
		// Example: series rows at indexes 3, 4 and 9, where 3 and 9 are phase 1 and only 9 has the
		// given sex, give _role_Models[9]. No match at any stage yields an empty string.
		int[] arrIndexs = null;
		for(int i = 0; i < _role_Seriess.Length; i++) // 先去查找对应系别下的所有的角色         Seriess 职业编号
		{
			if(_role_Seriess[i] == series)
			{
				arrIndexs = Sdk.Tools.addToIntArr(arrIndexs, i);
			}
		}
		int[] indexs2 = null;
		for(int i = 0; arrIndexs != null && i < arrIndexs.Length; i++) // 在对应系别下的所有的角色中查找阶级最低的角色
		{
			if(_role_Phases[arrIndexs[i]] == 1) // 阶 最低阶
			{
				indexs2 = Sdk.Tools.addToIntArr(indexs2, arrIndexs[i]);
			}
		}
		int index = -1;
		for(int i = 0; indexs2 != null && i < indexs2.Length; i++) // 在对应系别最低阶级的角色中查询性别满足的角色
		{
			if(_role_Sexs[indexs2[i]] == sex) // 性别
			{	
				index = indexs2[i];
				break;
			}
		}
		if(index < 0)
		{
			return string.Empty;
		}
		return _role_Models[index];
	}
	public static int GetSexByNum(int num)
	{
		// Returns -1 for a non-positive or unknown role number, otherwise the sex byte from the
		// role table.
		if(num <= 0)
		{
			return -1;
		}
		int tempIndex = Sdk.Tools.getIndexByInt(_role_Numbers, num);
		if(tempIndex < 0)
		{
			return -1;
		}
		return _role_Sexs[tempIndex];
	}
	public static int GetHeadNum(int num)
	{
		// Follows the same -1 rule as GetSexByNum; GetRoleHeadTextureByRoleNum passes that -1 on
		// to the head-image lookup.
		if(num <= 0)
		{
			return -1;
		}
		int tempIndex = Sdk.Tools.getIndexByInt(_role_Numbers, num);
		if(tempIndex < 0)
		{
			return -1;
		}
		return _role_headNums[tempIndex];
	}
	public static string GetRoleModelPath(int num)
	{
		// Has no guard on non-positive numbers; any number absent from the role table yields an
		// empty string.
		int tempIndex = Sdk.Tools.getIndexByInt(_role_Numbers, num);
		if(tempIndex >= 0)
		{
			return _role_Models[tempIndex];
		}
		return string.Empty;
	}
	public static int GetSeriesByNum(int num)
	{
		// Gives the series used by the name, starting-point and body lookups, or -1 for a
		// non-positive or unknown number.
		if(num <= 0)
		{
			return -1;
		}
		int tempIndex = Sdk.Tools.getIndexByInt(_role_Numbers, num); // 获取职业
		if(tempIndex < 0)
		{
			return -1;
		}
		return _role_Seriess[tempIndex];
	}
	/// <summary>
	/// 取得初始主属性点
	/// </summary>
	/// <returns>The init main attri point arr.</returns>
	/// <param name="num">Num.</param>
	public static int[][] GetInitMainAttriPointArrByNum(int num)
	{
		// Builds five [id, points] pairs from the role's series row in baseattr, with ids 1 to 5
		// in the order force, body, strong, agility, magic. These ids match the 1-based subType
		// that GetAttributeValue uses for main attributes. Returns null when the role or its
		// series is unknown, or when the series is 0 or below.
		int series = GetSeriesByNum(num); // 获取大职业
		if(series <= 0)
		{
			return null;
		}
		int tempIndex = Sdk.Tools.getIndexByInt(_role_baseSeriesNums, series);
		if(tempIndex < 0)
		{
			return null;
		}
		int[][] value = null;
		value = Sdk.Tools.addToIntArr2(value, new int[]{1, _role_baseForces[tempIndex]});
		value = Sdk.Tools.addToIntArr2(value, new int[]{2, _role_baseBodys[tempIndex]});
		value = Sdk.Tools.addToIntArr2(value, new int[]{3, _role_baseStrongs[tempIndex]});
		value = Sdk.Tools.addToIntArr2(value, new int[]{4, _role_baseAgilitys[tempIndex]});
		value = Sdk.Tools.addToIntArr2(value, new int[]{5, _role_baseMagics[tempIndex]});
		return value;
	}
	/// <summary>
	/// 获取职业系别编号和系别名称对
	/// </summary>
	/// <returns>职业系别编号和系别名称对.</returns>
	public static string[][] GetSeriesNumAndNameArr()
	{
		// Returns null before the tables are loaded. Otherwise it returns one [series number as
		// text, series name] pair per baseattr row, in file order.
		if(_role_baseSeriesNums == null)
		{
			return null;
		}
		string[][] value = null;
		for(int i = 0; i < _role_baseSeriesNums.Length; i++)
		{
			value = Sdk.Tools.addToStrArr2(value, new string[]{_role_baseSeriesNums[i] + string.Empty, _role_baseSeriesNames[i]}, 1);
		}
		return value;
	}
	/// <summary>
	/// 获取升到下一级的最大经验值
	/// </summary>
	/// <returns>升级所需的总经验值.</returns>
	/// <param name="lv">指定等级.</param>
	public static long getLvUpNeedExp(int lv)
	{
		// Loads the tables on first use, so NextExp works even if nothing loaded them earlier. The
		// lookup is by exact level, and a level not in the exp table gives 0.
		ReadFileData();
		int tempIndex = Sdk.Tools.getIndexByInt(_lvUps, lv);
		if(tempIndex >= 0)
		{
			return _lvUpNeedExps[tempIndex];
		}
		return 0; // 未查询到结果返回默认值
	}
	
	private static int[] _recommendSeriess = null;
	private static int[][] _recommendPoints = null;
	/// <summary>
	/// 获取推荐加点数组
	/// </summary>
	/// <returns>推荐加点数组.</returns>
	/// <param name="series">Series.</param>
	public static int[] getRecommendAddPointArr(int series)
	{
		// Matches the series number exactly in the recommend table. Each entry is that row's
		// comma-separated list parsed to ints; an unknown series gives null.
		int tempIndex = Sdk.Tools.getIndexByInt(_recommendSeriess, series);
		if(tempIndex >= 0)
		{
			return _recommendPoints[tempIndex];
		}
		return null;
	}
	#endregion

	#region role装备
	/// <summary>
	/// 检查当前人物是否穿戴类型为type的装备
	/// </summary>
	/// <returns><c>true</c>, if role is have eqby type was checked, <c>false</c> otherwise.</returns>
	/// <param name="type">Type.</param>
	/// <param name="role">装备拥有者.</param>
	public static bool CheckRoleIsHaveEqByType(Goods.GOODS_TYPE type, Role role)
	{
		// Expects role and its Equips array to be non-null. Empty slots are skipped, and the first
		// piece of equipment of the requested type returns true.
		for(int i=0 ; i<role.Equips.Length ; i++ )
		{
			if(role.Equips[i] != null && role.Equips[i].GoodsType == type)
			{
				return true;
			}
		}

		return false;
	}
	
	// 装备组
	protected Equip[] _equips; // 装备 Equip
	/// <summary>
	/// A fixed slot array whose slots may be null; GetRoleElement reads slot index 4 as the gem
	/// slot.
	/// </summary>
	public Equip[] Equips{ get{ return _equips; } set{ _equips = value; } }

	#endregion

	#region role称号
	// 人物称号
	private Nickname _nickname;
	public Nickname Nickname{ get{ return _nickname; } set{ _nickname = value; } }

	private Nickname[] _nicknames;
	public Nickname[] Nicknames{ get{ return _nicknames; } set{ _nicknames = value; } }
	
	private bool _isRoleNicknameAllFinish;
	public bool IsRoleNicknameAllFinish{ get{ return _isRoleNicknameAllFinish; } set{ _isRoleNicknameAllFinish = value; } }

	/// <summary>
	/// 获取指定编号的称号数据
	/// </summary>
	/// <returns>指定编号的称号数据.</returns>
	/// <param name="num">指定编号.</param>
	public Nickname GetNicknameByNum(int num)
	{
		// Non-positive numbers return null. Otherwise a linear scan returns the first entry with
		// that Number, or null if there is none or Nicknames is unset.
		if(num <= 0)
		{
			return null;
		}
		for(int i = 0; Nicknames != null && i < Nicknames.Length; i++)
		{
			if(Nicknames[i].Number == num)
			{
				return Nicknames[i];
			}
		}
		return null;
	}
	#endregion

	#region role头像
	private static int[] _headImgNums;
	/// <summary>
	/// Parallel to _headImgNums: _headImgs holds one path column per RoleHeadTex_Type value, and
	/// each column is indexed like _headImgNums.
	/// </summary>
	private static string[][] _headImgs;
	/// <summary>
	/// The numeric value of each member selects a column in _headImgs, so this order must match the
	/// column order of the headimg rows (0 to 3).
	/// </summary>
	public enum RoleHeadTex_Type{ RoleHeadTex_Event, RoleHeadTex_Lineup, RoleHeadTex_Team, RoleHeadTex_LeftUp, }
	/// <summary>
	/// 获取头像
	/// </summary>
	/// <returns>The role head path.</returns>
	/// <param name="num">headnum.</param>
	/// <param name="type">Type.</param>
	public static string GetRoleHeadPath(int num, RoleHeadTex_Type type) // 静态获取 headnum 由上级调用 
	{
		// Finds the row for the head number, then reads the column chosen by type; an unknown head
		// number gives an empty string.
		int tempIndex = Sdk.Tools.getIndexByInt(_headImgNums, num);
		if(tempIndex < 0)
		{
			return string.Empty;
		}
		return _headImgs[(int)type][tempIndex];
	}
	public static Texture GetRoleHeadTexture(int num, RoleHeadTex_Type type)
	{
		// An empty path returns null at once instead of asking the loader for an empty path.
		string tempPath = GetRoleHeadPath(num, type);
		if(string.IsNullOrEmpty(tempPath))
		{
			return null;
		}
		return Sdk.Tools.Load(tempPath, typeof(Texture)) as Texture;
	}
	public static Texture GetRoleHeadTextureByRoleNum(int roleNum, RoleHeadTex_Type type) // 静态获取 roleNum 也等同静态获取
	{
		string tempPath = GetRoleHeadPath(GetHeadNum(roleNum), type);
		if(string.IsNullOrEmpty(tempPath))
		{
			return null;
		}
		return Sdk.Tools.Load(tempPath, typeof(Texture)) as Texture;
	}
	public string GetRoleHeadPath(RoleHeadTex_Type type) // 非静态获取 类内部调用
	{
		// The path is computed once for the log line and again for the result.
		Sdk.Print.printString(HeadNum + "<HeadNum" + "GetRoleHeadPath(HeadNum, type) ==>" + GetRoleHeadPath(HeadNum, type));
		return GetRoleHeadPath(HeadNum, type); // 省去调用参数 headnum
	}
	public Texture GetRoleHeadTexture(RoleHeadTex_Type type) // 非静态获取 类内部调用
	{
		return GetRoleHeadTexture(HeadNum, type);
	}
	#endregion

	#region role读档
	public enum ROLE_Series
	{
		/// <summary>
		/// 0 matches the value that GetSeriesNameBySeries treats as all series.
		/// </summary>
		SER_ALL = 0, // 所有
		SER_Warrior, // 战士
		SER_Master, // 剑魔
		SER_WildAnimTrainer, // 兽人
		SER_Sagittary // 魔射
	}

	/// <summary>
	/// Parallel role-table arrays, filled row by row from the role section, so the same index in
	/// each describes one role. Lookups find the index in _role_Numbers and read the other arrays
	/// at that index.
	/// </summary>
	protected static int[] _role_Numbers; // 人物编号
	private static string[] _role_ProfessionNames; // 职位名称
	private static byte[] _role_Sexs; // 性别
	private static int[] _role_headNums; // 头像编号
	protected static string[] _role_Models; // 模型
	private static byte[] _role_Seriess; // 流派
	private static byte[] _role_Phases; // 阶
	private static int[] _role_PhaseNums; // 下个职业的id
	private static float[] _role_ShadowSizes; // 影子大小
	/// <summary>
	/// _lvUps and _lvUpNeedExps are parallel: the exp needed at a level sits at the index where
	/// that level appears.
	/// </summary>
	private static int[] _lvUps; // 等级
	private static long[] _lvUpNeedExps; // 升级所需的总经验值
	private static int[] _phaseNum; // 阶编号
	protected static string[] _phaseNameArr; // 阶名称

	public void Init(int number)
	{
		// Does nothing when the number is not in the role table, so the static tables must already
		// be loaded; a miss leaves every field as it was.
		int index = Sdk.Tools.getIndexByInt(_role_Numbers, number); // 本地查找
		if(index >= 0)
		{
			// Every initialised role starts at level 1 with zero experience.
			_lv = 1;
			Number = _role_Numbers[index];
			Name = _role_ProfessionNames[index];
			_professionName = _role_ProfessionNames[index];
			_sex = _role_Sexs[index];
			_headNum = _role_headNums[index];
			Body = _role_Models[index];
			_series = _role_Seriess[index];
			_bigPhase = _role_Phases[index];
			_nextPhaseNum = _role_PhaseNums[index];
			ShadowSize = _role_ShadowSizes[index];
			// Indexes the phase-name array by position, not through _phaseNum, so phasename rows
			// must be ordered by phase starting at 1; phase 1 reads element 0.
			_phaseName = _phaseNameArr[_bigPhase - 1]; // _bigPhase 从1开始
			
			// Allocates fresh arrays on each call, so re-running Init discards earlier starting
			// points and base values; _base_attrs starts all zero and nothing here fills it.
			_main_attr_baseAdds = new int[GameTools._main_attrsLen]; // 主属性初始化
			_base_attrs = new int[GameTools._base_attrsLen]; // 基础战斗属性数组
			int tempIndex2 = Sdk.Tools.getIndexByInt(_role_baseSeriesNums, _series);
			if(tempIndex2 >= 0)
			{
				// Slots 0 to 4 hold force, body, strong, agility and magic, matching ids 1 to 5 in
				// GetInitMainAttriPointArrByNum. A series absent from baseattr leaves all five at
				// zero.
				_main_attr_baseAdds[0] = _role_baseForces[tempIndex2];
				_main_attr_baseAdds[1] = _role_baseBodys[tempIndex2];
				_main_attr_baseAdds[3] = _role_baseAgilitys[tempIndex2];
				_main_attr_baseAdds[2] = _role_baseStrongs[tempIndex2];
				_main_attr_baseAdds[4] = _role_baseMagics[tempIndex2];
			}

			_curExp = 0;
			// Reading NextExp also loads the tables if needed and stores the requirement for level
			// 1. Because _lv was just set to 1, the else branch runs only when _maxLv is 1 or
			// less.
			if(_lv < _maxLv)
			{
				_nextExp = NextExp; // 获取的是最大经验值
			}
			else // 已满级
			{
				_curExp = _nextExp;
			}
		}
	}

	// 体力值恢复
	private static int[] vitalityMinDays; // 阶段开始天数
	/// <summary>
	/// Three parallel columns of the vitality table: each row holds an inclusive day range and its
	/// value.
	/// </summary>
	private static int[] vitalityMaxDays; // 阶段结束天数
	private static int[] vitalityValues; // 体力值数值
	/// <summary>
	/// 获取体力值 根据开服天数
	/// </summary>
	/// <returns>The vitality value by day.</returns>
	public static int GetvitalityValueByDay()
	{
		// 获取开服天数
		int day = GameData.GetOpenServerDay();
		// Day 0 or below gives 0; otherwise the first row whose inclusive range contains the day
		// wins. Example: rows [1,7,100] and [8,30,150] give 150 for day 10 and 0 for day 31. The
		// table must be loaded, because the loop reads its length directly.
		if(day <= 0)
		{
			return 0;
		}
		for(int i=0 ; i<vitalityMinDays.Length ; i++)
		{
			if(vitalityMinDays[i] <= day && day <= vitalityMaxDays[i])
			{
				return vitalityValues[i];
			}
		}
		return 0;
	}

	public static void ReadFileData()
	{
		// Loads only while the role table is empty, and Clear runs first so every other table is
		// rebuilt rather than appended to. If the role section yields no rows, _role_Numbers stays
		// null and the next call reads the file again.
		if(_role_Numbers == null)
		{
			Clear();
			string value = Sdk.Tools.readTextFile("/Data/role.txt");
			Sdk.Print.printString(_TAG + "readFileData data===============" + value);
			// Each section runs from its label to the next end marker and comes back as rows of
			// columns. Every row is appended column by column to parallel arrays, so row i is
			// index i in all of them.
			string[][] arr = Sdk.Tools.getStrLineArrEx2(value, "role:", "end", null);
			if(arr != null)
			{
				for (int i = 0; i < arr.Length; i++)
				{
					_role_Numbers = Sdk.Tools.addToIntArr(_role_Numbers, Sdk.Tools.str2int(arr[i][0]));
					_role_ProfessionNames = Sdk.Tools.addToStrArr(_role_ProfessionNames, arr[i][1]);
					_role_Sexs = Sdk.Tools.addToByteArr(_role_Sexs, Sdk.Tools.str2byte(arr[i][2]));
					_role_headNums = Sdk.Tools.addToIntArr(_role_headNums, Sdk.Tools.str2int(arr[i][3]));
					_role_Models = Sdk.Tools.addToStrArr(_role_Models, arr[i][4]);
					_role_Seriess = Sdk.Tools.addToByteArr(_role_Seriess, Sdk.Tools.str2byte(arr[i][5]));
					_role_Phases = Sdk.Tools.addToByteArr(_role_Phases, Sdk.Tools.str2byte(arr[i][6]));
					_role_PhaseNums = Sdk.Tools.addToIntArr(_role_PhaseNums, Sdk.Tools.str2int(arr[i][7]));
					_role_ShadowSizes = Sdk.Tools.addToFloatArr(_role_ShadowSizes, Sdk.Tools.str2float(arr[i][8]));
				}
			}
			
			// One row per series: the series number, the five starting main-attribute points, then
			// the series name.
			arr = Sdk.Tools.getStrLineArrEx2(value, "baseattr:", "end", null);
			if(arr != null)
			{
				for (int i = 0; i < arr.Length; i++)
				{
					_role_baseSeriesNums = Sdk.Tools.addToIntArr(_role_baseSeriesNums, Sdk.Tools.str2int(arr[i][0]));
					_role_baseForces = Sdk.Tools.addToIntArr(_role_baseForces, Sdk.Tools.str2int(arr[i][1]));
					_role_baseBodys = Sdk.Tools.addToIntArr(_role_baseBodys, Sdk.Tools.str2int(arr[i][2]));
					_role_baseStrongs = Sdk.Tools.addToIntArr(_role_baseStrongs, Sdk.Tools.str2int(arr[i][3]));
					_role_baseAgilitys = Sdk.Tools.addToIntArr(_role_baseAgilitys, Sdk.Tools.str2int(arr[i][4]));
					_role_baseMagics = Sdk.Tools.addToIntArr(_role_baseMagics, Sdk.Tools.str2int(arr[i][5]));
					_role_baseSeriesNames = Sdk.Tools.addToStrArr(_role_baseSeriesNames, arr[i][6]);
				}
			}
			
			arr = Sdk.Tools.getStrLineArrEx2(value, "addattr:", "end", null);
			if(arr != null)
			{
				// Each addattr row is one main attribute and each column one base attribute,
				// holding how much one point of that main attribute adds.
				for(int i = 0; i < arr.Length; i++)
				{
					_role_baseNums = Sdk.Tools.addToByteArr(_role_baseNums, Sdk.Tools.str2byte(arr[i][0]));
					_role_baseChangeHps = Sdk.Tools.addToFloatArr(_role_baseChangeHps, Sdk.Tools.str2float(arr[i][1]));
					_role_baseChangeMPs = Sdk.Tools.addToFloatArr(_role_baseChangeMPs, Sdk.Tools.str2float(arr[i][2]));
					_role_baseChangeComAtks = Sdk.Tools.addToFloatArr(_role_baseChangeComAtks, Sdk.Tools.str2float(arr[i][3]));
					_role_baseChangeComDefs = Sdk.Tools.addToFloatArr(_role_baseChangeComDefs, Sdk.Tools.str2float(arr[i][4]));
					_role_baseChangeMagicAtks = Sdk.Tools.addToFloatArr(_role_baseChangeMagicAtks, Sdk.Tools.str2float(arr[i][5]));
					_role_baseChangeMagicDefs = Sdk.Tools.addToFloatArr(_role_baseChangeMagicDefs, Sdk.Tools.str2float(arr[i][6]));
					_role_baseChangeSpeeds = Sdk.Tools.addToFloatArr(_role_baseChangeSpeeds, Sdk.Tools.str2float(arr[i][7]));
					_role_baseChangeHits = Sdk.Tools.addToFloatArr(_role_baseChangeHits, Sdk.Tools.str2float(arr[i][8]));
					_role_baseChangeDodges = Sdk.Tools.addToFloatArr(_role_baseChangeDodges, Sdk.Tools.str2float(arr[i][9]));
					_role_baseChangeCrits = Sdk.Tools.addToFloatArr(_role_baseChangeCrits, Sdk.Tools.str2float(arr[i][10]));
				}
				// The list order (HP, MP, physical attack and defence, magic attack and defence,
				// speed, hit, dodge, crit) lets GetAddBaseAttrByType pick an array by the integer
				// value of the base-attribute type, so it must follow that enum's numbering.
				_role_All_base_Attris = new List<float[]>();
				_role_All_base_Attris.Add(_role_baseChangeHps);
				_role_All_base_Attris.Add(_role_baseChangeMPs);
				_role_All_base_Attris.Add(_role_baseChangeComAtks);
				_role_All_base_Attris.Add(_role_baseChangeComDefs);
				_role_All_base_Attris.Add(_role_baseChangeMagicAtks);
				_role_All_base_Attris.Add(_role_baseChangeMagicDefs);
				_role_All_base_Attris.Add(_role_baseChangeSpeeds);
				_role_All_base_Attris.Add(_role_baseChangeHits);
				_role_All_base_Attris.Add(_role_baseChangeDodges);
				_role_All_base_Attris.Add(_role_baseChangeCrits);
			}
			
			arr = Sdk.Tools.getStrLineArrEx2(value, "phasename:", "end", null);
			if(arr != null)
			{
				for(int i = 0; i < arr.Length; i++)
				{
					_phaseNum = Sdk.Tools.addToIntArr(_phaseNum, Sdk.Tools.str2int(arr[i][0]));
					_phaseNameArr = Sdk.Tools.addToStrArr(_phaseNameArr, arr[i][1]);
				}
			}
			
			arr = Sdk.Tools.getStrLineArrEx2(value, "exp:", "end", null);
			if(arr != null)
			{
				for(int i = 0; i < arr.Length; i++)
				{
					_lvUps = Sdk.Tools.addToIntArr(_lvUps, Sdk.Tools.str2int(arr[i][0]));
					_lvUpNeedExps = Sdk.Tools.addToLongArr(_lvUpNeedExps, Sdk.Tools.str2Long(arr[i][1]));
				}
				if(_lvUps != null) // 读档完成才进行赋值 -- 屏蔽读表的时候
				{
					// The cap becomes one above the last listed level, so this relies on the exp
					// rows being in ascending level order.
					_maxLv = _lvUps[_lvUps.Length - 1]+1;
				}
			}

			arr = Sdk.Tools.getStrLineArrEx2(value, "headimg:", "end", null);
			if(arr != null)
			{
				// Reads exactly four image columns after the head number in each row, one per
				// RoleHeadTex_Type value.
				_headImgs = new string[4][];
				for(int i = 0; i < arr.Length; i++)
				{
					_headImgNums = Sdk.Tools.addToIntArr(_headImgNums, Sdk.Tools.str2int(arr[i][0]));
					for(int j = 0; j < _headImgs.Length; j++)
					{
						_headImgs[j] = Sdk.Tools.addToStrArr(_headImgs[j], arr[i][j + 1]);
					}
				}
				Sdk.Print.printArray(_headImgs, "_headImgs  ================>");
			}

			// 体力值恢复
			arr = Sdk.Tools.getStrLineArrEx2(value, "vitality:", "end", null);
			if(arr != null)
			{
				for(int i=0 ; i<arr.Length; i++)
				{
					vitalityMinDays = Sdk.Tools.addToIntArr(vitalityMinDays, Sdk.Tools.str2int(arr[i][0]));
					vitalityMaxDays = Sdk.Tools.addToIntArr(vitalityMaxDays, Sdk.Tools.str2int(arr[i][1]));
					vitalityValues = Sdk.Tools.addToIntArr(vitalityValues, Sdk.Tools.str2int(arr[i][2]));
				}
			}
			
			// 加点推荐
			arr = Sdk.Tools.getStrLineArrEx2(value, "recommend:", "end", null);
			if(arr != null)
			{
				for(int i=0 ; i<arr.Length; i++)
				{
					_recommendSeriess = Sdk.Tools.addToIntArr(_recommendSeriess, Sdk.Tools.str2int(arr[i][0]));
					// The second column is a comma-separated point list, split into an int array
					// and stored at the same index as its series.
					_recommendPoints = Sdk.Tools.addToIntArr2(_recommendPoints, Sdk.Tools.splitStrToIntArr(arr[i][1], ",", false));
				}
			}

			arr = null;
		}
	}
	public static void Clear()
	{
		// Nulls every table the loader fills, so the next ReadFileData rereads the file.
		// _role_All_base_Attris and _maxLv are not reset here; they are replaced only when a
		// reload finds their sections.
		_role_Numbers = null;
        _role_ProfessionNames = null;
        _role_Sexs = null;
        _role_headNums = null;
        _role_Models = null;
        _role_Seriess = null;
        _role_Phases = null;
        _role_PhaseNums = null;
        _role_ShadowSizes = null;
        _role_baseSeriesNums = null;
        _role_baseForces = null;
        _role_baseBodys = null;
        _role_baseAgilitys = null;
        _role_baseStrongs = null;
        _role_baseMagics = null;
        _role_baseSeriesNames = null;
        _role_baseNums = null;
        _role_baseChangeHps = null;
        _role_baseChangeMPs = null;
        _role_baseChangeComAtks = null;
        _role_baseChangeComDefs = null;
        _role_baseChangeMagicAtks = null;
        _role_baseChangeMagicDefs = null;
        _role_baseChangeSpeeds = null;
        _role_baseChangeHits = null;
        _role_baseChangeDodges = null;
        _role_baseChangeCrits = null;
        _phaseNum = null;
        _phaseNameArr = null;
		_lvUps = null;
		_lvUpNeedExps = null;
		
		_headImgNums = null;
		_headImgs = null;
		
		vitalityMinDays = null;
		vitalityMaxDays = null;
		vitalityValues = null;
		
		_recommendSeriess = null;
		_recommendPoints = null;
	}
	#endregion

	/// <summary>
	/// Within this class only GetMainOrBaseOrSum reads _main_attrs_UP, and it must be set before
	/// that method uses it.
	/// </summary>
	protected int[] _main_attrs_UP;
	protected int[] _main_attr_baseAdds; // 主属性初始点数
	/// <summary>
	/// Init does not create this array. It must be non-null before any main attribute is read
	/// through GetAttributeValue, which also happens inside every role-base lookup.
	/// </summary>
	protected int[] _main_attr_PointAdds; // 主属性分配点数
	protected int[] _base_attrs; // 基础战斗属性数组
	protected int[] _ele_attrs; // 元素属性

	public int[] Main_attr_baseAdds { get { return _main_attr_baseAdds; } }
	public int[] Main_attr_PointAdds { get { return _main_attr_PointAdds; } }

	/// <summary>
	/// 获取当前所有主属性数值
	/// </summary>
	/// <returns>主属性数组.</returns>
	public int[] GetMainAttrArrs()
	{
		// Gives the full value for main ids 1 to 5, each including allocated points, equipment,
		// title and pet cards; the result is in 0-based slot order.
		int[] value = new int[5];
		for(int i = 0; i < value.Length; i++)
		{
			value[i] = GetAttributeValue(GameTools.First_T.First_T_Add_mainAttri, i + 1);
		}
		return value;
	}
	/// <summary>
	/// 获取主属性增加后基础属性的改变量
	/// </summary>
	/// <returns>基础属性的改变量.</returns>
	/// <param name="type">基础属性类型.</param>
	/// <param name="addMainValues">主属性增加值.</param>
	public int GetMainAttrNewBase(int type, int[] addMainValues)
	{
		if(addMainValues == null)
		{
			return 0;
		}
		// Converts twice, with and without the proposed extra points, and returns the difference.
		// Example: HP coefficients {2, 5} over current main values {10, 20} give 120; adding {0,
		// 4} gives {10, 24} and 140, so the change is 20. Each conversion truncates on its own, so
		// the difference can differ by one from the exact product. A null input returns 0.
		int[] newMainValues = new int[addMainValues.Length];
		for(int i = 0; i < addMainValues.Length; i++)
		{
			newMainValues[i] = addMainValues[i] + GetAttributeValue(GameTools.First_T.First_T_Add_mainAttri, i + 1);
		}
		return GetBaseAttrFromMainAttr((GameTools.ROLE_BASE_ATTR)type, newMainValues) - GetBaseAttrFromMainAttr((GameTools.ROLE_BASE_ATTR)type, GetMainAttrArrs());
	}

	/// <summary>
	/// 当前人物的属性是否加满
	/// </summary>
	/// <returns><c>true</c> 加满, <c>false</c> 未加满.</returns>
	public bool IsAddPointFull(int value)
	{
		// 2015-08-18 属性加点 -- 取消属性合成运算
		// 当前已加点的所有属性总和    前提：（属性点分出来时候是分开无联系的） -- 之后分出来的属性点是可转换为战力但不是联系到其他属性
		// 主属性点数总和 + (人物等级 - 1) * 6 (每升一级获得两点 --- 一个属性为 2 所以属性点为 6) => 当前可加属性总和
		int temp = GetHaveAddPointTotal();
		// True once the given count reaches the total from GetHaveAddPointTotal.
		return value >= temp;
	}
	
	/// <summary>
	/// 获取最后总点数
	/// </summary>
	/// <returns>后总点数.</returns>
	public int GetHaveAddPointTotal()
	{
		// Sums the series' starting points, adds six per level above 1, then halves with integer
		// division. Example: starting points totalling 50 at level 11 give (50 + 60) / 2 = 55; a
		// total of 51 at level 1 gives 25. Requires Init to have created _main_attr_baseAdds.
		int value = 0;
		for(int i = 0; i < _main_attr_baseAdds.Length; i++) // 主属性总点数
		{
			value += _main_attr_baseAdds[i];
		}
		value += (Lv - 1) * 6; // (人物等级 - 1) * 6 (每升一级获得两点 --- 一个属性为 2 所以属性点为 6)
		return value/2;
	}

	#region role属性
	private static int[] _role_baseSeriesNums, // 系数属性流派编号数组
						_role_baseForces, // 力量
						_role_baseBodys, // 体力(身体）-- HP
						_role_baseStrongs, // 强壮
						_role_baseAgilitys, // 敏捷
						_role_baseMagics; // 魔力
	private static string[] _role_baseSeriesNames; // 系数属性流派名称数组
	private static byte[] _role_baseNums; // 序号数组
	/// <summary>
	// 单相基础属性：
	// 基础属性包含 0   生命Max   1   魔法Max   2   物理攻击    3  物理防御 
	// 4  魔法攻击  5  魔法防御
	// 6  速度      7  命中      8 闪避
	// 9  暴击
	// 基础属性 = （所选性别对应相应数据）我的主属性数据（力量 敏捷等造成的） * 系数表对应的基础属性 + 升级对应基础属性 + 穿戴装备对应的基础属性
	/// </summary>
	private static float[] _role_baseChangeHps, // 最大生命
						_role_baseChangeMPs, // 最大魔法值
						_role_baseChangeComAtks, // 物理攻击
						_role_baseChangeComDefs, // 物理防御
						_role_baseChangeMagicAtks, // 魔法攻击
						_role_baseChangeMagicDefs, // 魔法防御
						_role_baseChangeSpeeds, // 速度值
						_role_baseChangeHits, // 命中值
						_role_baseChangeDodges, // 闪避值
						_role_baseChangeCrits; // 暴击值
	private static List<float[]> _role_All_base_Attris; // 保存基础属性转换数据

	/// <summary>
	/// The last maximum GetAttributeValue has seen; 0 means none is recorded yet. The value only
	/// grows, so a drop in the maximum is not recorded.
	/// </summary>
	private int _lastMaxHp = 0; // 作为记录上次的被动技能与养成心法导致角色属性改变了的改变量
	private int _lastMaxMp = 0; // 作为记录上次的被动技能导致角色属性改变了的改变量

	/// <summary>
	/// 主属性转换为基础属性
	/// </summary>
	/// <returns>基础属性数值.</returns>
	/// <param name="type">基础属性类型.</param>
	/// <param name="mainValues">主属性数组.</param>
	public static int GetBaseAttrFromMainAttr(GameTools.ROLE_BASE_ATTR type, int[] mainValues)
	{
		// Weights each main value by the type's coefficient column and truncates the sum toward
		// zero at the end. Example: main values {10, 20, 0, 0, 0} with coefficients {2, 5.5, 1, 0,
		// 0} give 20 + 110 = 130. Returns 0 when the addattr table or the type's column is
		// missing. The column needs at least as many rows as mainValues has entries.
		float[] addArr = GetAddBaseAttrByType(type);
		if(addArr == null || mainValues == null)
		{
			return 0;
		}
		float value = 0F;
		for(int i = 0; i < mainValues.Length; i++)
		{
			value += mainValues[i] * addArr[i];
		}
		return (int)value;
	}
	/// <summary>
	/// 根据基础属性编号获取获取相应的基础属性
	/// </summary>
	/// <returns>数组：加成基础属性.</returns>
	/// <param name="type">Type.</param>
	public static float[] GetAddBaseAttrByType(GameTools.ROLE_BASE_ATTR type)
	{
		if(_role_All_base_Attris == null)
		{
			return null;
		}
		// Returns the list entry whose position equals the type's integer value, or null when that
		// value is negative or past the end of the list.
		for(int i = 0; i < _role_All_base_Attris.Count; i++)
		{
			if((int)type == i)
			{
				return _role_All_base_Attris[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取人物元素属性（第5个装备栏的宝石）
	/// </summary>
	/// <returns>元素属性.</returns>
	public int[][] GetRoleElement()
	{
		// Treats slot index 4 as the gem slot and casts it to Equip_Gem; returns null when the
		// array is shorter or the slot is empty.
		if(Equips != null && 4 < Equips.Length && Equips[4] != null)
		{
			return ((Equip_Gem)Equips[4]).GetAddInfor();
		}
		return null;
	}
	/// <summary>
	/// 获取元素图标名称
	/// </summary>
	/// <returns>元素图标名称.</returns>
	/// <param name="type">元素类型（从1开始）.</param>
	public static string GetElementIconName(int type)
	{
		// Types are 1-based, so type 1 reads the first icon name; any type below 1 gives an empty
		// string.
		if(type < 1)
		{
			return string.Empty;
		}
		return GameTools._elementIconNames[type - 1];
	}

	private List<PetAppreciate> _petAppreciateUses;
	public List<PetAppreciate> PetAppreciateUses
	{
		get{ return _petAppreciateUses; }
		set{
			_petAppreciateUses = value;
			// A null assignment is replaced by an empty list, so the getter returns non-null after
			// any set, though it can return null before the first set.
			if(_petAppreciateUses == null)
			{
				_petAppreciateUses = new List<PetAppreciate>();
			}
		}
	}
	private List<PetAppreciate> _petAppreciateMeets;
	public List<PetAppreciate> PetAppreciateMeets
	{
		get{ return _petAppreciateMeets; }
		set{
			// Follows the same null-to-empty rule as PetAppreciateUses.
			_petAppreciateMeets = value;
			if(_petAppreciateMeets == null)
			{
				_petAppreciateMeets = new List<PetAppreciate>();
			}
		}
	}

	/// <summary>
	/// 获取人物属性
	/// </summary>
	/// <returns>The attribute value.</returns>
	/// <param name="first_T">First_T.</param>
	/// <param name="subType">Sub type.</param>
	/// <param name="isPrint">If set to <c>true</c> is print.</param>
	// 0   生命Max   1   魔法Max   2   物理攻击    3  物理防御 
	// 4  魔法攻击  5  魔法防御
	// 6  速度      7  命中      8 闪避
	// 9  暴击
	public int GetAttributeValue(GameTools.First_T first_T, int subType, bool isPrint = false)
	{
		// Builds the total in stages, adding each to value and to a text note: the stored starting
		// value, equipment, the worn title, main-to-base conversion (base attributes only) and pet
		// cards. Base attributes use a 0-based subType, main attributes use 1-based ids 1 to 5,
		// and element attributes start from zero so only bonuses count.
		int value = 0;  // 总属性数值
		int tempValue = 0; // 属性临时值
		string tempStr = string.Empty;

		// 人物属性初始化数值 + 装备属性 称号属性 被动技能属性 --- 基础属性
		if (first_T == GameTools.First_T.First_T_Add_roleBaseAttri )
		{
			// 战斗属性数据初始化值
			if( subType == (int)GameTools.ROLE_BASE_ATTR.ROLE_BASE_CURHP )
			{
				// Current HP and MP come from their own fields instead of _base_attrs, and the
				// same bonuses are then added on top of them.
				tempValue = _curHp;
			}
			else if( subType == (int)GameTools.ROLE_BASE_ATTR.ROLE_BASE_CURMP )
			{
				tempValue = _curMp;
			}
			else
			{
				tempValue = _base_attrs[subType];
			}
			tempStr = GameTools._baseNameArr2[subType];
		} 
		else if( first_T == GameTools.First_T.First_T_Add_mainAttri )
		{
			// 主属性数据初始化值
			tempValue = _main_attr_baseAdds[subType-1] + _main_attr_PointAdds[subType-1]; // 分配属性点时候的数据计算
			tempStr = GameTools._mainNameArr[subType-1];
		}
		else if(first_T == GameTools.First_T.First_T_Add_elementAttri)
		{
			tempStr = GameTools._elementNames[subType];
		}
		value += tempValue;
		tempStr += " 人物属性:" + value;

		// 计算装备属性
		tempValue = 0;
		// 我的装备属性
		for (int i = 0; _equips != null && i < _equips.Length; i++)
		{
			if(_equips[i] == null) // 装备栏 -- 此刻只有饰品 故没有使用list -- 多出来的层级和增加耗时
			{
				continue;
			}
			// Common equipment and gems add to every attribute kind; fashion items count only for
			// base attributes and only while not timed out.
			if(_equips[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
			{
				tempValue += ((Equip_Com)_equips[i]).GetEquipAllSumValue(first_T, subType);
			}
			else if(_equips[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
			{
				tempValue += ((Equip_Gem)_equips[i]).GetAddValueByType(first_T, subType);
			}
			else if(_equips[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion 
			        && first_T == GameTools.First_T.First_T_Add_roleBaseAttri
			        && !((Equip_Fashion)_equips[i]).IsTimeOut())
			{
				tempValue += ((Equip_Fashion)_equips[i]).GetAddValueByType(subType);
			}
		}
		value += tempValue;
		tempStr += " 装备属性:" + tempValue;

		// 计算称号属性
		tempValue = 0;
		if (_nickname != null) // 若玩家穿戴的称号上有这类型的属性
		{
			tempValue = _nickname.GetAttributeValue(first_T, subType);
		}
		value += tempValue;
		tempStr += " 称号属性:" + tempValue;

		// 计算被动技能属性
		tempValue = 0;
		tempStr += " 被动技能属性:" + tempValue;
		
		value += tempValue;
		tempStr += " 基础属性百分比转换:" + tempValue;

		tempStr += " 战斗属性百分比转换:" + tempValue;

		// 基础表现属性转换为战斗属性
		// 公式：战斗属性数值 = 基础属性数值 * 战斗属性转换系数
		// mainvalues由属性id获取,元素属性不进行基础主属性转换
		// 2015-07-25 战斗属性计算 
		// 1. 主属性 计算 基础属性
		// 2. 基础属性 计算 战斗属性
		tempValue = 0;	
		// Only base attributes are converted. GetMainAttrArrs runs five main-attribute lookups, so
		// one base lookup runs the equipment, title and pet-card loops six times. Main lookups
		// never convert, so the calls cannot loop back.
		if(first_T == GameTools.First_T.First_T_Add_roleBaseAttri)
		{
			tempValue += GetBaseAttrFromMainAttr((GameTools.ROLE_BASE_ATTR)subType, GetMainAttrArrs());
		}
		value += tempValue;
		tempStr += " 基础属性转换:" + tempValue;
		
        // 战斗属性数据计算 百分比影响
        tempValue = 0;
        tempStr += " 战斗属性百分比影响:" + tempValue;
		
		tempValue = 0;
        tempStr += " 结算:" + tempValue;
		
		// 2015-07-25 计算
		tempValue = 0;
		if(_petAppreciateUses != null)
		{
			for(int i = 0; i < _petAppreciateUses.Count; i++)
			{
				if(_petAppreciateUses[i] != null)
				{
					int[][] tempAddValues = _petAppreciateUses[i].AddValues;
					if(tempAddValues != null)
					{
						for(int j = 0; j < tempAddValues.Length; j++)
						{
							// Rows need more than three columns. Column 0 must equal the attribute
							// kind and column 1 the subType, and column 3 is added. Only the first
							// matching row of each card counts, but every card in the list
							// contributes.
							if(tempAddValues[j].Length > 3 && tempAddValues[j][0] == (int)first_T && tempAddValues[j][1] == subType)
							{
								tempValue += tempAddValues[j][3];
								break;
							}
						}
					}
				}
			}
		}
		value += tempValue;
		tempStr += " 宠物图鉴卡:" + tempValue;
		
		tempStr += " 总:" + value;
		// The note is collected only on request, into the static buffer that PrintAttributeNote
		// clears and reads.
		if(isPrint)
		{
			AttributeNoteArr = Sdk.Tools.addToStrArr(AttributeNoteArr, tempStr);
		}

		// Only the max-HP and max-MP lookups touch the tracking fields; this step never changes
		// the value returned.
		if(first_T == GameTools.First_T.First_T_Add_roleBaseAttri)
		{
			if(subType == (int)GameTools.ROLE_BASE_ATTR.ROLE_BASE_MaxHP)
			{
				// The first call, or any growth in the max value, stores the new max. When the max
				// grows after the first call, current HP is raised to the new max.
				if(_lastMaxHp <= 0 || _lastMaxHp < value)
				{
					if(_lastMaxHp > 0 && _lastMaxHp < value)
					{
						CurHp = value; // 当前值这里作处理
					}
					_lastMaxHp = value;
				}
			}
			else if(subType == (int)GameTools.ROLE_BASE_ATTR.ROLE_BASE_MaxMP)
			{
				// This mirrors the max-HP branch. When the max grows after the first call, CurMp
				// is set to the new max.
				if(_lastMaxMp <= 0 || _lastMaxMp < value)
				{
					if(_lastMaxMp > 0 && _lastMaxMp < value)
					{
						CurMp = value; // 当前值这里作处理
					}
					_lastMaxMp = value;
				}
			}
		}

		return value;
	}
	/// <summary>
	/// Static, so notes from any role build up in one buffer until PrintAttributeNote resets it.
	/// </summary>
	private static string[] AttributeNoteArr;
	public static void PrintAttributeNote(Role role, Pet pet)
	{
		// Resets the buffer, reruns every main, base and element lookup on role with printing on,
		// and writes one log entry; the main role is shown with id 0. The base lookups include max
		// HP and max MP, so printing can also raise current HP or MP.
		AttributeNoteArr = null;
		System.Text.StringBuilder sc = new System.Text.StringBuilder();
		string temp = "-------------------------------------" + role.Name + "(" + (role.Id == GameData.mainRole.Id ? 0 : role.Id) + ")-------------------------------------";
		sc.Append(temp + "\r\n");
		
		for (int i = 0; i < GameTools._mainNameArr.Length; i++)
		{
			role.GetAttributeValue(GameTools.First_T.First_T_Add_mainAttri, i+1, true);
		}
		for (int i = 0; i < GameTools._baseNameArr2.Length; i++)
		{
			role.GetAttributeValue(GameTools.First_T.First_T_Add_roleBaseAttri, i , true);
		}
		// Element index 0 is skipped, so lookups start at 1.
		for (int i = 1 ; i < GameTools._elementNames.Length; i++)
		{
			role.GetAttributeValue(GameTools.First_T.First_T_Add_elementAttri, i, true);
		}
		if(AttributeNoteArr != null)
		{
			for (int i = 0; i < AttributeNoteArr.Length; i++)
			{
				sc.Append(AttributeNoteArr[i] + "\r\n");
			}
		}
		SysLog.AddSysLog("打印属性1", 1, 1, sc.ToString(), true);
	}
	public int GetMainOrBaseOrSum(int subType, int type) // 0 = sum 1 = baseAttrs 2 = mainAttrs
	{
		// Type 0 adds _base_attrs to the conversion of _main_attrs_UP; type 1 returns _base_attrs
		// alone. Type 2 returns _main_attrs_UP at a bounds-checked 0-based index, unlike the
		// 1-based ids in GetAttributeValue. Any other type, or an out-of-range index for type 2,
		// gives 0. None of these include equipment, titles or pet cards.
		if(type == 0)
		{
			return _base_attrs[subType] + GetBaseAttrFromMainAttr((GameTools.ROLE_BASE_ATTR)subType, _main_attrs_UP);
		}
		else if(type == 1)
		{
			return _base_attrs[subType];
		}
		else if(type == 2)
		{
			if(subType < _main_attrs_UP.Length)
			{
				return _main_attrs_UP[subType];
			}
		}
		return 0;
	}
	#endregion
}
