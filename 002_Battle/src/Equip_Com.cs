/*
 * Models one common equipment item. ReadFileData parses a tab-separated data file into static
 * parallel tables keyed by equipment number, and each instance copies its row through Load. An
 * instance is built either from a number and quality, with base attributes set to each range's
 * minimum, or from a server JSON object that also supplies strengthen level, gems, soul, recast
 * slots and additive attributes. Each attribute source becomes a list of four-int arrays (first
 * type, sub type, value kind, value), which GetListSameTypeAttriSunArr sums per type and
 * GetAllList and GetEquipAllSumValue merge. ReadFileData has to run before instances are built or
 * table lookups are called, and Clear nulls most of those tables.
 */
using System.Collections.Generic;
using TinyJSON;
using Sdk;

public class Equip_Com: Equip
{
    /// <summary>
    /// Prefix for the log line written at the start of ReadFileData.
    /// </summary>
    private static string TAG = "普通装备";

    private int _needLv;// 需求等级
    private int _group;// 分组(1-12)*/
    /// <summary>
    /// Rows are [attribute type, value]. They come from the server string at info index 4, or, for
    /// locally built items, from the minimum of each quality range. Lookups by type return the
    /// first matching row.
    /// </summary>
    private int[][] _baseAttris;// 基础属性(类型，类型值)*/

    //类型解释：0值万分比 1值实数

    public const int _first_T_index = 0;
    /// <summary>
    /// Together with _first_T_index, these name the four positions of an attribute array as built
    /// by GetBaseAttriSumArr and GetListSameTypeAttriSunArr: first type, sub type, value kind,
    /// value.
    /// </summary>
    public const int _sub_T_index = 1;
    public const int _per_index = 2;//值类型
    public const int _value_index = 3;

    /// <summary>The two indexes of GameTools._baseNameArr1 kept out of the recast attribute list (current HP and MP).</summary>
    public enum Equip_Attri { Equip_UFOZ = (int)GameTools.ROLE_BASE_ATTR.ROLE_BASE_CURHP, Equip_BanUFOZ = (int)GameTools.ROLE_BASE_ATTR.ROLE_BASE_CURMP }

    //强化
    private int _strengthenCurLv;// 强化当前等级*/
    /// <summary>
    /// AddStrengthenLv and the cost and tooltip methods check against this cap. Values set through
    /// the StrengthenCurLv setter, or read from the server, do not pass that check.
    /// </summary>
    private int int_maxStrLev = 20;  // 强化 等级上限

    //宝石孔
    private static int _holeCount_Max = 6;
    /// <summary>
    /// Copied in Load from column 2 of this equipment's hole configuration row.
    /// </summary>
    private int _holeHaveCount_Max;// 装备上能有的最大宝石孔数量*/
    /// <summary>
    /// Rebuilt by SetOpenHoleDatas with one cost entry per hole index 0..5 for this equipment's
    /// group and quality. It is null when the group has no hole row or quality is not positive.
    /// </summary>
    private int[][] _openHoleDatas;// 开洞消耗(次数，数量)*/
    /*-1无 >0宝石*/
    private Stru_EqAllHoleInfo[] _equipAllHoleInfos;

    //洗练
    public Stru_EquipRecast[] _stru_Recasts;
    /// <summary>
    /// Cache that GetRecastAttri overwrites on every call with the attribute arrays of the open
    /// recast slots.
    /// </summary>
    private int[][] _recastAttri;// 洗练属性(属性类，属性值)

    /// <summary>
    /// Created from the soul number at server info index 11, only when that number is positive. Its
    /// GetAddValue rows feed GetSoulList and SoulAttri.
    /// </summary>
    private Item _equipSoul;//装备魂
    /// <summary>
    /// One attribute array copied in Load from column 17 of the equipment row. GetSpecialList wraps
    /// it as a list with at most one entry.
    /// </summary>
    private int[] _specialAttris = null;//特技属性类型(属性类，属性值)*/

    // 附加属性
    private int[][] _additiveAttris;// 0属性类型，1属性值*/

    /// <summary>
    /// Base attribute types of this equipment row. Position i pairs with the i-th [min, max] entry
    /// of every quality tier in _qualityAttriRanges.
    /// </summary>
    private int[] _baseTypes;
    /// <summary>
    /// Six quality tiers read from columns 10..15. Each tier is a list of [min, max] pairs, one per
    /// base type, indexed [tier - 1][attribute][0 for min, 1 for max].
    /// </summary>
    private int[][][] _qualityAttriRanges;
    /// <summary>
    /// Starts at 1. Both constructors set it before calling Load, which uses it for the colour tag,
    /// the icon suffix and the hole costs.
    /// </summary>
    private int _quality = 1;

    /// <summary>
    /// Builds an item from table data alone. Passing isShow=true makes Load add a [type, minimum]
    /// base row for every base type of the chosen quality tier.
    /// </summary>
    public Equip_Com(int number, int int_eqQuaNum, int holeCount)
    {
        GoodsType = GOODS_TYPE._GOODS_TYPE_Equip_Common;
        Number = number;
        _quality = int_eqQuaNum;
        // int_eqQuaNum must lie in 1..6 here, because Load reads the quality tier at int_eqQuaNum
        // - 1 from the six-tier range table.
        Load(number, int_eqQuaNum, true);
    }

    /// <summary>
    /// Fills the item from a server object. amount and bind are always read, zone only when the
    /// object has exactly seven keys, and the rest comes from the positional info array.
    /// </summary>
    public Equip_Com(JSONObject jsonData_server)
    {
        // A null object leaves every field at its default, so quality stays 1 and no table data is
        // loaded.
        if (jsonData_server == null)
        {
            return;
        }

        int amount = jsonData_server["amount"];
        this.Count = amount;
        byte bind = jsonData_server["bind"];
        Binding = bind;
        // A zone of 1 sets _isInBag false and any other zone sets it true. Objects with a
        // different key count leave _isInBag untouched.
        if (jsonData_server.Count == 7)
        {
            int zone = jsonData_server["zone"];
            _isInBag = zone == 1 ? false : true;
        }

        JSONObject jsonData_eqInfo = jsonData_server["info"];
        if (jsonData_eqInfo == null)
        {
            return;
        }

        // Full layout: 0 id, 1 number, 2 strengthen level, 3 quality, 4 base attributes string,
        // 5..10 hole states, 11 soul number, 12..16 recast slot strings, 17 additive attributes
        // string.
        if (jsonData_eqInfo.Count >= 18)
        {
            this.GoodsType = GOODS_TYPE._GOODS_TYPE_Equip_Common;
            int equipID = jsonData_eqInfo[0];
            int equipNumber = jsonData_eqInfo[1];
            int int_streLevel = jsonData_eqInfo[2];
            int int_qualNum = jsonData_eqInfo[3];

            this.Id = equipID;
            this.Number = equipNumber;
            this._strengthenCurLv = int_streLevel;
            this._quality = int_qualNum;

            // Load runs with isShow=false so no table minimums are appended. It must follow the
            // quality assignment above, because it reads _quality for the colour, icon and hole
            // costs.
            this.Load(equipNumber, int_qualNum, false);
            //基础属性
            _baseAttris = null;
            // The server string replaces the base rows outright. A null string leaves _baseAttris
            // null, so every base and strengthen lookup then yields nothing or 0.
            string baseAttriStr = jsonData_eqInfo[4];
            if (baseAttriStr != null)
            {
                // Parsed with '|' and ',' as separators into [type, value] rows.
                _baseAttris = Tools.splitStrToIntArr2(baseAttriStr, "|", ",", false);
            }
            //宝石*/
            int[] holeAttrs = null;
            // Reads the six hole slots at indexes 5..10 and skips any slot holding -2. holeAttrs
            // keeps only the remaining slots in order, and stays null when all six are -2.
            for (int i = 5; i < (5 + 6); i++)
            {
                int gemStone = jsonData_eqInfo[i];
                if (gemStone != -2)
                {
                    holeAttrs = Tools.addToIntArr(holeAttrs, gemStone);
                }
            }
            // Null hole states leave _equipAllHoleInfos null. Otherwise the hole costs are
            // recomputed, as Load already did.
            InitEqAllHoleInfo(holeAttrs);

            //装备魂*/
            int equipSoul = jsonData_eqInfo[11];
            // Zero or negative means no soul, and _equipSoul keeps its previous value.
            if (equipSoul > 0)
            {
                Item soulItem = new Item(Goods.GOODS_TYPE._GOODS_TYPE_SOUL, equipSoul, 1);
                this._equipSoul = soulItem;
            }

            //初始化洗练保存信息
            int[][] recastInfor = null;
            // Each of the five strings at indexes 12..16 is split on ','. A slot whose first value
            // is -1 becomes a closed slot in InitEqRescatInfo, so every slot string needs at least
            // one value.
            for (int i = 12; i < 12 + 5; i++)
            {
                string recastString = jsonData_eqInfo[i];
                int[] recastInt = Tools.splitStrToIntArr(recastString, ",", false);
                recastInfor = Tools.addToIntArr2(recastInfor, recastInt);
            }
            InitEqRescatInfo(recastInfor);

            //附加属性*/
            string additiveString = jsonData_eqInfo[17];
            // A null or empty string, or "-1", leaves _additiveAttris null.
            SetAdditiveAttri(additiveString);

        }
        else if (jsonData_eqInfo.Count > 2)
        {
            int equipNumber = jsonData_eqInfo[1];
            this.GoodsType = GOODS_TYPE._GOODS_TYPE_Equip_Common;
            this.Id = equipNumber;
        }
    }

    /// <summary>
    /// 装备宝石孔位状态初始化
    /// holeState-1未开放  0已开放  >0开始宝石
    /// </summary>
    /// <param name="equipHoleStates"></param>
    private void InitEqAllHoleInfo(int[] equipHoleStates)
    {
        if (equipHoleStates == null)
        {
            _equipAllHoleInfos = null;
            return;
        }

        _equipAllHoleInfos = new Stru_EqAllHoleInfo[equipHoleStates.Length];
        for (int i = 0; i < _equipAllHoleInfos.Length; i++)
        {
            _equipAllHoleInfos[i] = new Stru_EqAllHoleInfo(equipHoleStates[i]);
        }

        // SetOpenHoleDatas depends on Group and _quality, which the constructor and Load have
        // already set.
        SetOpenHoleDatas();
    }

    /// <summary>
    /// 洗练初始化
    /// </summary>
    /// <param name="intArr2_recastInfo"></param>
    private void InitEqRescatInfo(int[][] intArr2_recastInfo)
    {
        if (intArr2_recastInfo == null)
        {
            _stru_Recasts = null;
            return;
        }
        _stru_Recasts = new Stru_EquipRecast[intArr2_recastInfo.Length];
        for (int i = 0; i < intArr2_recastInfo.Length; i++)
        {
            _stru_Recasts[i] = new Stru_EquipRecast(intArr2_recastInfo[i]);
        }
    }

    /// <summary>
    /// Finds the table row whose number equals int_number and copies its display, rule and price
    /// data into this item. An unknown number changes nothing. int_proPhase only chooses the
    /// quality tier for the base minimums when isShow is true; colour, icon and hole costs use
    /// _quality.
    /// </summary>
    public void Load(int int_number, int int_proPhase, bool isShow)
    {
        int index = Tools.getIndexByInt(intArr_number, int_number);
        if (index >= 0)
        {
            Number = intArr_number[index];
            int indColor = Tools.getIndexByInt(intArr_qualColorNum, _quality);
            string colorStr = string.Empty;
            // The colour prefix is added only when _quality has a row in the colour table.
            // Otherwise the name is shown without a tag.
            if (-1 < indColor && indColor < strArr_eqColor.Length)
            {
                colorStr = string.Format("[{0}]", strArr_eqColor[indColor]);
            }
            string strColorName = colorStr + strArr_name[index];
            GoodsName = strColorName;
            // The icon path is the table path, an underscore and the quality, e.g. path "eq01" at
            // quality 3 gives "eq01_3".
            SetIcon(string.Format("{0}_{1}", strArr_path[index], _quality));
            SetSytle(intArr_styleEquip[index]);
            SetProfessions(byteArr2_professions[index]);
            this._group = intArr_group[index];
            this._baseTypes = intArr2_baseProStyle[index];
            this._qualityAttriRanges = List_qauProRange[index];

            // Column 2 of this equipment's hole row is its hole maximum, so that row must hold at
            // least three values.
            this._holeHaveCount_Max = intArr2_holeInfor[index][2];

            // Must come after _group is set, because SetOpenHoleDatas indexes the hole tables by
            // group.
            SetOpenHoleDatas();

            this._needLv = intArr_needLevel[index];
            if (isShow)
            {
                // Appends one [type, minimum] row per base type to whatever _baseAttris already
                // holds. E.g. base types [10,11] with tier ranges [[100,150],[20,30]] add [10,100]
                // and [11,20].
                for (int i = 0; i < _baseTypes.Length; i++)
                {
                    _baseAttris = Tools.addToIntArr2(this._baseAttris, new int[] { _baseTypes[i], _qualityAttriRanges[int_proPhase - 1][i][0] });//初始就是最小值
                }
            }
            BuyPrice = intArr_buy[index];
            SellPrice = intArr_sell[index];
            Source = strArr_origin[index];
            Note = strArr_note[index];

            this._specialAttris = intArr2_spePro[index];
        }
    }

    #region 需求等级   分组

    /// <summary>
    /// Copied from column 8 of the equipment row.
    /// </summary>
    public int NeedLv
    {
        get { return _needLv; }
    }

    /// <summary>
    /// Copied from column 7. SetOpenHoleDatas and GetRecastAddMaxValue use it as a 1-based index,
    /// so those lookups need it to be at least 1.
    /// </summary>
    public int Group
    {
        get { return _group; }
    }

    #endregion

    #region 基础、强化、宝石

    /// <summary>
    /// 基础属性
    /// </summary>
    public int[][] BaseAttris
    {
        get
        {
            return _baseAttris;
        }
    }

    /// <summary>
    /// Returns the value of the first base row with the given type, skipping rows shorter than two.
    /// Returns 0 when nothing matches or there are no base attributes.
    /// </summary>
    public int GetBaseAttriSumValue(GameTools.ROLE_BASE_ATTR baseType)
    {
        if (BaseAttris != null)
        {
            for (int i = 0; i < BaseAttris.Length; i++)
            {
                if (BaseAttris[i] != null && BaseAttris[i].Length > 1)
                {
                    if (BaseAttris[i][0] == (int)baseType)
                    {
                        return BaseAttris[i][1];
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Packs the base value as an attribute array: the add-role-base-attribute first type, the
    /// given type, the true-value kind, then the value. The first three entries are cast through
    /// byte.
    /// </summary>
    public int[] GetBaseAttriSumArr(GameTools.ROLE_BASE_ATTR baseType)
    {
        return new int[]{ (byte)GameTools.First_T.First_T_Add_roleBaseAttri, 
                                         (byte)baseType, 
                                         (byte)GameTools.Second_T.Second_P_True, 
                                         GetBaseAttriSumValue(baseType)
                                       };
    }

    /// <summary>
    /// 获取装备基础属性列别集合
    /// </summary>
    /// <returns></returns>
    public List<int[]> GetBaseAttriList()
    {
        List<int[]> intArr2List_allAttri = new List<int[]>();
        if (_baseAttris != null)
        {
            for (int i = 0; i < _baseAttris.Length; i++)
            {
                // Each row is looked up again by its type, so two rows sharing a type both report
                // the first row's value.
                intArr2List_allAttri.Add(GetBaseAttriSumArr((GameTools.ROLE_BASE_ATTR)_baseAttris[i][0]));
            }
        }

        return intArr2List_allAttri;
    }

    /// <summary>
    /// 得到当前装备对应的颜色字符串
    /// </summary>
    /// <param name="int_qualNum"></param>
    /// <returns></returns>
    public static string GetColorByQualNum(int int_qualNum)
    {
        if (intArr_qualColorNum == null)
        {
            return string.Empty;
        }
        int indColor = Tools.getIndexByInt(intArr_qualColorNum, int_qualNum);
        string colorStr = string.Empty;
        if (indColor >= 0)
        {
            colorStr = string.Format("[{0}]", strArr_eqColor[indColor]);
        }

        return colorStr;
    }
    #endregion

    #region 强化显示
    /// <summary>
    /// 强化最大等阶
    /// </summary>
    public int StrengthenMaxLv
    {
        get { return int_maxStrLev; }
    }

    /// <summary>
    /// 装备强化等级
    /// </summary>
    public int StrengthenCurLv
    {
        get { return _strengthenCurLv; }
        // The setter does not compare against the cap, so a caller can store a level above
        // StrengthenMaxLv.
        set { _strengthenCurLv = value; }
    }

    public bool CheckStrengthenLvIsMax()
    {
        if (_strengthenCurLv >= int_maxStrLev)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 装备等阶+1
    /// </summary>
    public void AddStrengthenLv()
    {
        // At the cap this does nothing, so repeated calls leave the level at StrengthenMaxLv.
        if (!CheckStrengthenLvIsMax())
        {
            _strengthenCurLv++;
        }
    }

    /// <summary>
    /// 获取强化的所需条件 装备强化配置属性的值
    /// </summary>
    /// <param name="int_style"></param>
    /// <returns></returns>
    public int GetStrengthenConsume(int int_style)
    {
        if (intArr_strengthGroupNumber == null || CheckStrengthenLvIsMax())
        {
            return 0;
        }
        int index = Tools.getIndexByInt(intArr_strengthGroupNumber, Group);
        if (index != -1 && intArr3_strengthNeed != null)
        {
            int[][] intArr2_Group = intArr3_strengthNeed[index];
            if (intArr2_Group != null && _strengthenCurLv < intArr2_Group.Length)
            {
                int[] intArr_group = intArr2_Group[_strengthenCurLv];
                if (intArr_group != null && 0 <= int_style && int_style < intArr_group.Length)
                {
                    return intArr_group[int_style];
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 强化总属性 达到0级为显示总表属性原始数值，其它都是添加上强化+N的数值
    /// </summary>
    /// <returns></returns>
    public int[][] GetAddStrengthenValue()
    {
        if (_baseAttris == null)
        {
            return null;
        }
        // 0级 
        if (_strengthenCurLv == 0)
        {
            int[][] intArr2_Str_Attr = new int[_baseAttris.Length][];
            for (int i = 0; i < intArr2_Str_Attr.Length; i++)
            {
                intArr2_Str_Attr[i] = new int[_baseAttris[i].Length];
                intArr2_Str_Attr[i][0] = _baseAttris[i][0];
            }
            return intArr2_Str_Attr;
        }

        int[][] intArr2_eqStrAdd = null;//强化累加值
        for (int i = 0; i < _baseAttris.Length; i++)
        {
            int int_type = _baseAttris[i][0];
            // Types missing from the strengthen table produce no row. The result can therefore be
            // shorter than _baseAttris, or null.
            if (intArr_strenghtAddProStyle != null)
            {
                int index = Tools.getIndexByInt(intArr_strenghtAddProStyle, int_type);
                if (index >= 0)
                {
                    int addSum = 0;//累加总值
                    // Each level j below the current one adds base * percent[j] / 100 with integer
                    // division, raised to the per-type minimum. E.g. base 250, percents 4,6,8,
                    // minimum 12, level 3: 10 becomes 12, then 15 and 20, for a total of 47.
                    for (int j = 0; j < _strengthenCurLv; j++)
                    {
                        // The percentage row must hold at least _strengthenCurLv entries for this
                        // loop to stay inside it.
                        int tempValue = _baseAttris[i][1] * intArr2_strenghtAddPro[index][j] / 100;//每级增加值
                        int value = tempValue > intArr_strenghtLimiteAdd[index] ? tempValue : intArr_strenghtLimiteAdd[index];//最小保证值
                        addSum += value;//每级得到的增加值
                    }

                    intArr2_eqStrAdd = Tools.addToIntArr2(intArr2_eqStrAdd, new int[] { int_type, addSum });
                }
            }
        }
        return intArr2_eqStrAdd;
    }

    /// <summary>
    /// 得到某个强化属性 总的一数值
    /// </summary>
    /// <param name="baseType"></param>
    /// <returns></returns>
    public int GetStrengthenSumValue(GameTools.ROLE_BASE_ATTR baseType)
    {
        int[][] strenAttrs = GetAddStrengthenValue();
        if (strenAttrs != null)
        {
            for (int i = 0; i < strenAttrs.Length; i++)
            {
                if (strenAttrs[i][0] == (int)baseType)
                {
                    return strenAttrs[i][1];
                }
            }
        }
        return 0;
    }

    public int[] GetStrengthenSumArr(GameTools.ROLE_BASE_ATTR baseType)
    {
        return new int[]{ (byte)GameTools.First_T.First_T_Add_roleBaseAttri, 
                                         (byte)baseType, 
                                         (byte)GameTools.Second_T.Second_P_True, 
                                         GetStrengthenSumValue(baseType)
                                       };
    }

    /// <summary>
    /// One summed array per strengthen row. At level 0 every base type is listed with value 0.
    /// </summary>
    public List<int[]> GetStrengthenList()
    {
        List<int[]> intArr2List_allAttri = new List<int[]>();

        int[][] intArr2_strengthAttrs = GetAddStrengthenValue();
        if (intArr2_strengthAttrs != null)
        {
            for (int i = 0; i < intArr2_strengthAttrs.Length; i++)
            {
                intArr2List_allAttri.Add(GetStrengthenSumArr((GameTools.ROLE_BASE_ATTR)intArr2_strengthAttrs[i][0]));
            }
        }
        return intArr2List_allAttri;
    }

    /// <summary>
    /// 强化总属性 Tips 界面显示使用，显示N级强化后的数值，无累加效果
    /// </summary>
    /// <returns></returns>
    public int[][] GetStrengthenAddValueByStrengthenLv()
    {
        if (CheckStrengthenLvIsMax() || _baseAttris == null)
        {
            return null;
        }
        int[][] tempIntArr2 = null;//强化累加值
        for (int i = 0; i < _baseAttris.Length; i++)
        {
            int int_type = _baseAttris[i][0];
            if (intArr_strenghtAddProStyle != null)
            {
                int index = Tools.getIndexByInt(intArr_strenghtAddProStyle, int_type);
                if (index >= 0)
                {
                    int addSum = 0;//累加总值
                    // The index equals the current level because the cumulative loop used indexes
                    // 0..level-1, so this is the next step. E.g. base 250, percentage 10 at that
                    // index, minimum 12: 25.
                    int curStrLv = _strengthenCurLv;
                    int tempValue = _baseAttris[i][1] * intArr2_strenghtAddPro[index][curStrLv] / 100;//每级增加值
                    int value = tempValue > intArr_strenghtLimiteAdd[index] ? tempValue : intArr_strenghtLimiteAdd[index];//最小保证值
                    addSum += value;//每级得到的增加值

                    tempIntArr2 = Tools.addToIntArr2(tempIntArr2, new int[] { int_type, addSum });
                }
            }
        }
        return tempIntArr2;
    }
    #endregion

    #region 宝石孔
    /// <summary>
    /// Shared by all equipment: the number of hole positions the cost tables are read for.
    /// </summary>
    public static int HoleCount_Max
    {
        get { return _holeCount_Max; }
    }

    /// <summary>
    /// 得到装备上有的孔数
    /// </summary>
    /// <returns></returns>
    public int HoleHaveCount_Max
    {
        get { return _holeHaveCount_Max; }
    }

    /// <summary>
    /// The setter replaces the cost rows directly; SetOpenHoleDatas overwrites them the next time
    /// Load or InitEqAllHoleInfo runs.
    /// </summary>
    public int[][] OpenHoleDatas
    {
        get { return _openHoleDatas; }
        set { _openHoleDatas = value; }
    }

    /// <summary>
    /// For each of the six hole indexes, collects the cost entry at _list_holeNeed[hole][group -
    /// 1][quality - 1]. The group must appear in the hole-group table and quality must be positive,
    /// otherwise the result is null.
    /// </summary>
    private void SetOpenHoleDatas()
    {
        int indGroup = Tools.getIndexByInt(intArr_holeEqGroup, Group);
        int qual = _quality;//品阶

        _openHoleDatas = null;
        if (indGroup >= 0 && qual > 0)
        {
            for (int i = 0; i < _holeCount_Max; i++)
            {
                // The row is chosen by group - 1, not by the found index, so hole rows are taken
                // to be in group order starting at group 1. E.g. group 3, quality 2 reads row 2,
                // entry 1 of each hole.
                _openHoleDatas = Tools.addToIntArr2(_openHoleDatas, (_list_holeNeed[i][_group - 1][qual - 1]));
            }
        }
    }

    /// <summary>
    /// Null when the server sent no hole states, or when the item was built from a number and
    /// quality.
    /// </summary>
    public Stru_EqAllHoleInfo[] EquipAllHoleInfos
    {
        get { return _equipAllHoleInfos; }
    }

    /// <summary>
    /// 得到所镶嵌宝石属性集合
    /// </summary>
    /// <returns></returns>
    public List<int[]> GetInlayList()
    {
        List<int[]> intArr2List_allAttri = new List<int[]>();
        if (EquipAllHoleInfos != null)
        {
            for (int i = 0; i < EquipAllHoleInfos.Length; i++)
            {
                if (EquipAllHoleInfos[i]._Item_GemStone != null)
                {
                    int[][] gemAttrs = EquipAllHoleInfos[i]._Item_GemStone.GetAddValue();
                    if (gemAttrs != null)
                    {
                        for (int j = 0; j < gemAttrs.Length; j++)
                        {
                            intArr2List_allAttri.Add(gemAttrs[j]);
                        }
                    }
                }
            }
        }
        return intArr2List_allAttri;
    }

    public int[] GetInlaySumArr(GameTools.First_T first_T, int subType)
    {
        return GetListSameTypeAttriSunArr(first_T, subType, GetInlayList());
    }

    /// <summary>
    /// GetListSameTypeAttriSunArr returns four ints on every path, so index 3, the summed value, is
    /// present.
    /// </summary>
    public int GetInlaySumValue(GameTools.First_T first_T, int subType)
    {
        return GetInlaySumArr(first_T, subType)[3];
    }

    #endregion

    #region  洗练
    public Stru_EquipRecast[] Stru_Recasts
    {
        get { return _stru_Recasts; }
    }

    /// <summary>
    /// 洗练属性总值
    /// </summary>
    /// <returns></returns>
    public int[][] GetRecastAttri()
    {
        if (_stru_Recasts == null)
        {
            return null;
        }

        _recastAttri = null;
        for (int i = 0; i < _stru_Recasts.Length; i++)
        {
            if (_stru_Recasts[i]._recastAttrs != null)
            {
                _recastAttri = Tools.addToIntArr2(_recastAttri, _stru_Recasts[i]._recastAttrs);
            }
        }

        return _recastAttri;
    }

    /// <summary>
    /// 已开放的洗练条数
    /// </summary>
    /// <returns></returns>
    public int GetHaveRecastProCnt()
    {
        int cnt = 0;
        // The null check sits in the loop condition, so missing recast data counts as zero open
        // slots.
        for (int i = 0; _stru_Recasts != null && i < _stru_Recasts.Length; i++)
        {
            if (_stru_Recasts[i]._isOpen)
            {
                cnt++;
            }
        }
        return cnt;
    }

    /// <summary>
    /// Counts slots that are both open and locked and maps that count to a gem cost through the
    /// lock-count table. E.g. two locked slots read the stuff count on the row whose lock count is
    /// 2.
    /// </summary>
    public int GetRecStuffCnt()
    {
        int int_lockedCnt = 0;
        for (int i = 0; _stru_Recasts != null && i < _stru_Recasts.Length; i++)
        {
            if (_stru_Recasts[i]._isOpen && _stru_Recasts[i]._isLock)
            {
                int_lockedCnt++;
            }
        }

        return GetRecStuffCnt(int_lockedCnt);
    }

    /// <summary>
    /// Finds the recast type row matching the first and sub type in attris, then returns column 1
    /// of that row's entry for this group in table suffNum - 16. Only three tables are loaded, so
    /// suffNum must be 16, 17 or 18, and the recast type table must have been read.
    /// </summary>
    public int GetRecastAddMaxValue(int[] attris, int suffNum)
    {
        if (attris == null || attris.Length < 4)
        {
            return 0;
        }

        int ind = -1;
        for (int i = 0; i < intArr_recTypes.Length; i++)
        {
            if (attris[0] == intArr_recTypes[i][0] && attris[1] == intArr_recTypes[i][1])
            {
                ind = i;
                break;
            }
        }
        if (ind >= 0)
        {
            int[] data = list_hiRecPro[suffNum - 16][ind][this.Group - 1];
            if (data != null && data.Length > 1)
            {
                return data[1];
            }
        }

        return 0;
    }

    /// <summary>
    /// 所需宝石
    /// </summary>
    /// <param name="int_lockedCnt"></param>
    /// <returns></returns>
    private int GetRecStuffCnt(int int_lockedCnt)
    {
        if (intArr_lockCnt == null || intArr_recStuffCnt == null)
        {
            return 0;
        }
        int ind = Tools.getIndexByInt(intArr_lockCnt, int_lockedCnt);
        if (ind >= 0)
        {
            return intArr_recStuffCnt[ind];
        }
        return 0;
    }

    /// <summary>
    /// Same locked-slot count as GetRecStuffCnt, mapped through the money column instead.
    /// </summary>
    public int GetRecNoneyCnt()
    {
        int int_lockedCnt = 0;
        for (int i = 0; _stru_Recasts != null && i < _stru_Recasts.Length; i++)
        {
            if (_stru_Recasts[i]._isOpen && _stru_Recasts[i]._isLock)
            {
                int_lockedCnt++;
            }
        }

        return GetRecNoneyCnt(int_lockedCnt);
    }

    private int GetRecNoneyCnt(int int_lockedCnt)
    {
        if (intArr_lockCnt == null || intArr_recMoneyCnt == null)
        {
            return 0;
        }
        int ind = Tools.getIndexByInt(intArr_lockCnt, int_lockedCnt);
        if (ind >= 0)
        {
            return intArr_recMoneyCnt[ind];
        }
        return 0;
    }

    /// <summary>
    /// Skips recast rows whose first type is negative.
    /// </summary>
    public List<int[]> GetRecastList()
    {
        List<int[]> intArr2List_allAttri = new List<int[]>();
        int[][] recAttrs = GetRecastAttri();
        if (recAttrs != null)
        {
            for (int i = 0; i < recAttrs.Length; i++)
            {
                if (recAttrs[i][0] >= 0)
                {
                    intArr2List_allAttri.Add(recAttrs[i]);
                }
            }
        }

        return intArr2List_allAttri;
    }

    public int[] GetRecastSumArr(GameTools.First_T first_T, int subType)
    {
        return GetListSameTypeAttriSunArr(first_T, subType, GetRecastList());
    }

    public int GetRecastSumValue(GameTools.First_T first_T, int subType)
    {
        return GetRecastSumArr(first_T, subType)[3];
    }

    /// <summary>
    /// Looks up the cost row for a recast grid number, or returns null when the number is not
    /// configured. The returned array is the shared table row itself, so changes made by a caller
    /// affect later lookups.
    /// </summary>
    public static int[] GetOpenRecastGridSpendDiamond(int num)
    {
        int ind = Tools.getIndexByInt(_recastGridNum, num);
        if (ind < 0)
        {
            return null;
        }
        return _recastGridOpenSpendDiamond[ind];
    }
    #endregion

    #region 装备魂炼制

    public Item EquipSoul
    {
        get { return _equipSoul; }
        set { _equipSoul = value; }
    }

    /// <summary>
    /// Calls GetAddValue on the soul item on every access.
    /// </summary>
    public int[][] SoulAttri
    {
        get { return _equipSoul != null ? _equipSoul.GetAddValue() : null; }
    }

    public List<int[]> GetSoulList()
    {
        List<int[]> intArr2List_allAttri = new List<int[]>();
        if (_equipSoul != null)
        {
            int[][] soulAttris = _equipSoul.GetAddValue();
            if (soulAttris != null)
            {
                for (int i = 0; i < soulAttris.Length; i++)
                {
                    intArr2List_allAttri.Add(soulAttris[i]);
                }
            }
        }
        return intArr2List_allAttri;
    }

    public int[] GetSoulSumArr(GameTools.First_T first_T, int subType)
    {
        return GetListSameTypeAttriSunArr(first_T, subType, GetSoulList());
    }

    public int GetSoulSumValue(GameTools.First_T first_T, int subType)
    {
        return GetSoulSumArr(first_T, subType)[3];
    }

    #endregion

    #region 特技
    /// <summary>
    /// The setter replaces the reference that Load copied from the static table.
    /// </summary>
    public int[] SpecialAttris
    {
        get { return _specialAttris; }
        set { _specialAttris = value; }
    }

    /// <summary>
    /// Returns at most one array. GetSpecialSumArr counts it only if it holds at least four values
    /// and matches both types.
    /// </summary>
    public List<int[]> GetSpecialList()
    {
        List<int[]> intArr2List_allAttri = new List<int[]>();
        if (_specialAttris != null)
        {
            intArr2List_allAttri.Add(_specialAttris);
        }

        return intArr2List_allAttri;
    }

    public int[] GetSpecialSumArr(GameTools.First_T first_T, int subType)
    {
        return GetListSameTypeAttriSunArr(first_T, subType, GetSpecialList());
    }

    public int GetSpecialSumValue(GameTools.First_T first_T, int subType)
    {
        return GetSpecialSumArr(first_T, subType)[3];
    }
    #endregion

    #region 附加属性

    public int[][] AdditiveAttris
    {
        get
        {
            return _additiveAttris;
        }
    }

    /// <summary>
    /// Leaves any earlier value in place when the input is empty or "-1". Otherwise the '|' and ','
    /// separated rows replace it.
    /// </summary>
    private void SetAdditiveAttri(string str_additiveAttri)
    {
        if (str_additiveAttri == null || string.Empty.Equals(str_additiveAttri) || "-1".Equals(str_additiveAttri))
        {
            return;
        }
        _additiveAttris = Tools.splitStrToIntArr2(str_additiveAttri, "|", ",", false);//装备附加属性
    }

    /// <summary>
    /// Skips rows whose first value is negative.
    /// </summary>
    public List<int[]> GetAdditiveList()
    {
        List<int[]> intArr2List_allAttri = new List<int[]>();
        if (_additiveAttris != null)
        {
            for (int i = 0; i < _additiveAttris.Length; i++)
            {
                if (_additiveAttris[i][0] >= 0)
                {
                    intArr2List_allAttri.Add(_additiveAttris[i]);
                }
            }
        }
        return intArr2List_allAttri;
    }

    public int[] GetAdditiveSumArr(GameTools.First_T first_T, int subType)
    {
        return GetListSameTypeAttriSunArr(first_T, subType, GetAdditiveList());
    }

    public int GetAdditiveSumValue(GameTools.First_T first_T, int subType)
    {
        return GetAdditiveSumArr(first_T, subType)[3];
    }

    #endregion

    #region 所有信息整合
    public int Quality
    {
        get { return _quality; }
    }
    /// <summary>
    /// Returns [type, min, max] per base type: min from column 0 of the first tier and max from
    /// column 1 of the last tier. E.g. tier 1 [100,150] and tier 6 [400,520] for type 10 give
    /// [10,100,520]. _baseTypes must be at least as long as the first tier.
    /// </summary>
    public int[][] GetEquipAttriRange()
    {
        if (_qualityAttriRanges == null || _baseTypes == null)
        {
            return null;
        }
        int[][] min = _qualityAttriRanges[0];
        int[][] max = _qualityAttriRanges[_qualityAttriRanges.Length - 1];
        int[][] type_min_max = null;
        for (int i = 0; i < min.Length; ++i)
        {
            type_min_max = Tools.addToIntArr2(type_min_max, new int[] { _baseTypes[i], min[i][0], max[i][1] });
        }

        return type_min_max;
    }

    /// <summary>
    /// Returns null for an unknown number or when the name table is not loaded.
    /// </summary>
    public static string GetNameByNumber(int int_number)
    {
        int index = Tools.getIndexByInt(intArr_number, int_number);
        if (index >= 0 && strArr_name != null)
        {
            return strArr_name[index];
        }
        return null;
    }

    /// <summary>
    /// Quality 0 or below falls back to 1, so the path suffix is always positive.
    /// </summary>
    public static string GetPathByNumber(int int_number, int quality)
    {
        int index = Tools.getIndexByInt(intArr_number, int_number);
        if (index >= 0 && strArr_path != null)
        {
            if (quality <= 0)
            {
                quality = 1;
            }
            return string.Format("{0}_{1}", strArr_path[index], quality);
        }
        return null;
    }

    /// <summary>
    /// Returns the same "[colour]" format as GetColorByQualNum, or an empty string when the quality
    /// has no colour row.
    /// </summary>
    public static string GetQualityColor(int quality)
    {
        int index = Tools.getIndexByInt(intArr_qualColorNum, quality);
        if (index >= 0)
        {
            return string.Format("[{0}]", strArr_eqColor[index]);
        }
        return string.Empty;
    }

    /// <summary>
    /// Requires at least four entries so the value at index 3 can be summed.
    /// </summary>
    public bool IsFitstAndSubTypeSame(GameTools.First_T first_T, int subType, int[] attriArr)
    {
        if (attriArr != null && attriArr.Length > 3 && attriArr[0] == (int)first_T && attriArr[1] == subType)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds index 3 of the seven source sums. The base and strengthen sums ignore first_T and look
    /// up subType as a base attribute type, while the other five match both first_T and subType.
    /// The result carries value kind 1.
    /// </summary>
    public int[] GetAllSumArr(GameTools.First_T first_T, int subType)
    {
        List<int[]> intArr2List_sumArr = new List<int[]>();
        int[] sumArr = GetBaseAttriSumArr((GameTools.ROLE_BASE_ATTR)subType);
        intArr2List_sumArr.Add(sumArr);
        sumArr = GetStrengthenSumArr((GameTools.ROLE_BASE_ATTR)subType);
        intArr2List_sumArr.Add(sumArr);
        sumArr = GetInlaySumArr(first_T, subType);
        intArr2List_sumArr.Add(sumArr);
        sumArr = GetRecastSumArr(first_T, subType);
        intArr2List_sumArr.Add(sumArr);
        sumArr = GetSoulSumArr(first_T, subType);
        intArr2List_sumArr.Add(sumArr);
        sumArr = GetSpecialSumArr(first_T, subType);
        intArr2List_sumArr.Add(sumArr);
        sumArr = GetAdditiveSumArr(first_T, subType);
        intArr2List_sumArr.Add(sumArr);
        int sum = 0;
        for (int i = 0; i < intArr2List_sumArr.Count; i++)
        {
            sum += intArr2List_sumArr[i][3];
        }
        return new int[] { (int)first_T, subType, 1, sum };
    }

    public int GetAllSumValue(GameTools.First_T first_T, int subType)
    {
        return GetAllSumArr(first_T, subType)[3];
    }

    /// <summary>
    /// Sums the arrays from GetChangeAllList that match first_T and subType. A ten-thousandths
    /// value becomes a flat amount taken from the first base row of that subtype, e.g. base 800
    /// with 1500 gives 800 * 1500 / 10000 = 120. With no matching base row the raw number is added
    /// unchanged.
    /// </summary>
    public int GetEquipAllSumValue(GameTools.First_T first_T, int subType)
    {
        List<int[]> changeList = GetChangeAllList(first_T, subType);
        if (changeList == null || changeList.Count <= 0)
        {
            return 0;
        }
        int sum = 0;
        for (int i = 0; i < changeList.Count; i++)
        {
            int[] arr = changeList[i];
            if (arr != null && arr.Length > 3)
            {
                if (arr[0] == (int)first_T && arr[1] == subType)
                {
                    int value = arr[3];
                    if (arr[2] == (int)GameTools.Second_T.Second_P_TenThousand && _baseAttris != null)
                    {
                        for (int j = 0; j < _baseAttris.Length; j++)
                        {
                            if (_baseAttris[j][0] == subType)
                            {
                                value = _baseAttris[j][1] * arr[3] / 10000;
                                break;
                            }
                        }
                    }
                    sum += value;
                }
            }
        }
        return sum;
    }

    /// <summary>
    /// Changes entries only when first_T is the add-role-base-attribute type. Main-attribute
    /// entries are replaced by the base value RoleBase.GetBaseAttrFromMainAttr derives for subType.
    /// Key-attribute entries are replaced by a relabelled copy, so the arrays held in this item's
    /// own fields stay unmodified.
    /// </summary>
    private List<int[]> GetChangeAllList(GameTools.First_T first_T, int subType)
    {
        List<int[]> changeList = GetAllList();
        for (int i = 0; i < changeList.Count; i++)
        {
            int[] arr = new int[changeList[i].Length];
            for (int j = 0; j < arr.Length; j++)
            {
                arr[j] = changeList[i][j];
            }
            if (first_T == GameTools.First_T.First_T_Add_roleBaseAttri)
            {
                if (arr != null && arr.Length > 3)
                {
                    if (arr[0] == (int)GameTools.First_T.First_T_Add_roleBaseMainAttri)
                    {
                        // Builds a main-attribute vector with only this entry's slot set. arr[1]
                        // is 1-based, so main attribute 1 fills index 0.
                        int[] mainAttris = new int[GameTools._main_attrsLen];
                        mainAttris[arr[1] - 1] = arr[3];

                        // The new entry is labelled with the requested first_T and subType.
                        // GetEquipAllSumValue therefore counts a main-attribute bonus under the
                        // base type being asked for.
                        changeList[i] = new int[] {(int)first_T, 
                                                               subType, 
                                                               (int)GameTools.Second_T.Second_P_True, 
                                                               RoleBase.GetBaseAttrFromMainAttr((GameTools.ROLE_BASE_ATTR)subType, mainAttris)
                                                               };
                    }
                    else if (arr[0] == (int)GameTools.First_T.First_T_Add_RoleKeyAttri)
                    {
                        arr[0] = (int)first_T;
                        changeList[i] = arr;
                    }
                }
            }
        }

        return changeList;
    }

    /// <summary>
    /// Concatenates the seven source lists in a fixed order: base, strengthen, inlay, recast, soul,
    /// special, additive. Each call recomputes every derived list, and the list holds references to
    /// the arrays the sources return.
    /// </summary>
    public List<int[]> GetAllList()
    {
        List<int[]> tempIntArr2List_allAttri = new List<int[]>();
        List<int[]> tempIntArr2List = GetBaseAttriList();
        tempIntArr2List_allAttri.AddRange(tempIntArr2List);
        tempIntArr2List = GetStrengthenList();
        tempIntArr2List_allAttri.AddRange(tempIntArr2List);
        tempIntArr2List = GetInlayList();
        tempIntArr2List_allAttri.AddRange(tempIntArr2List);
        tempIntArr2List = GetRecastList();
        tempIntArr2List_allAttri.AddRange(tempIntArr2List);
        tempIntArr2List = GetSoulList();
        tempIntArr2List_allAttri.AddRange(tempIntArr2List);
        tempIntArr2List = GetSpecialList();
        tempIntArr2List_allAttri.AddRange(tempIntArr2List);
        tempIntArr2List = GetAdditiveList();
        tempIntArr2List_allAttri.AddRange(tempIntArr2List);
        return tempIntArr2List_allAttri;
    }


    /// <summary>
    /// Sums, through GameTools.GetAttributeValue, every array in list whose first two entries match
    /// first_T and subType. Returns [first_T, subType, 1, sum], with sum 0 for a null or empty list
    /// or when nothing matches.
    /// </summary>
    public int[] GetListSameTypeAttriSunArr(GameTools.First_T first_T, int subType, List<int[]> list)
    {
        if (list == null || list.Count <= 0)
        {
            return new int[] { (int)first_T, subType, 1, 0 };
        }
        int sum = 0;
        for (int i = 0; i < list.Count; i++)
        {
            int[] arr = list[i];
            if (IsFitstAndSubTypeSame(first_T, subType, arr))
            {
                sum += GameTools.GetAttributeValue(arr, null, this);
            }
        }
        return new int[] { (int)first_T, subType, 1, sum };
    }
    #endregion

    #region 加载基础信息

    /// <summary>
    /// A group of 0 or below, or one missing from the group cost table, costs 0.
    /// </summary>
    public static int GetCostByGroup(int group)
    {
        if (group <= 0)
        {
            return 0;
        }
        int index = Tools.getIndexByInt(intArr_groupNum, group);
        if (index >= 0)
        {
            return intArr_groupCost[index];
        }
        return 0;
    }

    /// <summary>
    /// Matches name as a substring over every equipment name and returns the matching numbers in
    /// table order, or null when none match. The name table must be loaded.
    /// </summary>
    public static int[] GetEquipNumArrByName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        int[] numArr = null;
        for (int i = 0; i < strArr_name.Length; i++)
        {
            if (strArr_name[i].Contains(name))
            {
                numArr = Tools.addToIntArr(numArr, intArr_number[i]);
            }
        }

        return numArr;
    }

    /// <summary>
    /// 装备的类型编号
    /// </summary>
    private static int[] intArr_number;
    /// <summary>
    /// 装备名称
    /// </summary>
    private static string[] strArr_name;
    /// <summary>
    /// 装备的图片的路径号
    /// </summary>
    private static string[] strArr_path;
    /// <summary>
    /// 装备的模型编号 
    /// </summary>
    private static int[] intArr_model;
    /// <summary>
    /// 装备类型的风格
    /// </summary>
    private static int[] intArr_styleEquip;
    /// <summary>
    /// 职业(0所有职业,1战士,2法师,3游侠)
    /// </summary>
    private static byte[][] byteArr2_professions;
    /// <summary>
    /// 装备添加的显示特效
    /// </summary>
    private static string[] strArr_mountPoint;
    /// <summary>
    /// 装备分组(1-12)
    /// </summary>
    private static int[] intArr_group;
    /// <summary>
    /// 装备需求等级
    /// </summary>
    private static int[] intArr_needLevel;
    /// <summary>
    /// 装备显示的基础属性（类型，类型值）
    /// </summary>
    private static int[][] intArr2_baseProStyle;
    /// <summary>
    /// 装备证品属性组
    /// </summary>
    private static System.Collections.Generic.List<int[][][]> List_qauProRange;
    /// <summary>
    /// 特技属性
    /// </summary>
    private static int[][] intArr2_spePro;
    /// <summary>
    /// 宝石预留孔配置 装备，预留孔数量，预留孔配置
    /// </summary>
    private static int[][] intArr2_holeInfor;
    /// <summary>
    /// 装备套装配置
    /// </summary>
    private static int[][] intArr2_equipSuit;
    /// <summary>
    /// 装备购买价格
    /// </summary>
    private static int[] intArr_buy;
    /// <summary>
    /// 装备出售价格
    /// </summary>
    private static int[] intArr_sell;
    /// <summary>
    /// 装备获得途径
    /// </summary>
    private static string[] strArr_origin;
    /// <summary>
    /// 装备备注
    /// </summary>
    private static string[] strArr_note;

    /// <summary>
    /// 装备色阶转换
    /// </summary>
    private static int[] intArr_qualColorNum;
    /// <summary>
    /// Parallel to intArr_qualColorNum: the colour tag for the quality at the same index.
    /// </summary>
    private static string[] strArr_eqColor;
    /// <summary>
    /// 装备强化
    /// </summary>
    private static int[] intArr_strengthGroupNumber;//装备强化配置
    private static int[][][] intArr3_strengthNeed; //装备强化需求，配置分组，配置具体组标，配置属性

    private static int[] intArr_strenghtAddProStyle; //0装备属性类型  10生命，11攻击，12防御，13精神
    private static int[] intArr_strenghtLimiteAdd; //生命、精神每级最小提升值
    /// <summary>
    /// Row i holds one percentage per strengthen level for the type at
    /// intArr_strenghtAddProStyle[i]. GetAddStrengthenValue multiplies the base value by it and
    /// divides by 100.
    /// </summary>
    private static int[][] intArr2_strenghtAddPro; //装备强化提升值
    /*************************装备孔****************************/
    private static int[] intArr_holeEqGroup;//装备可镶嵌宝石组
    //洞的需求，类型，组，级别
    private static List<int[][][]> _list_holeNeed;
    /*************************装备等阶*************************/
    private static int[] intArr_groupCost;//分组所需
    private static int[] intArr_groupNum;//分组
    /*************************装备炼制****************************/
    private static int[] intArr_lockCnt;//锁定条数
    private static int[] intArr_recStuffCnt;//需要洗练宝石
    private static int[] intArr_recMoneyCnt;//个数
    /*************************装备洗练****************************/
    private static int[] intArr_recProNum;//个数
    private static int[][] intArr_recTypes;//属性类型（第一类型，二类型）
    /// <summary>
    /// Three tables taken from columns 4..6 of each recast row. GetRecastAddMaxValue selects one by
    /// suffNum - 16 and indexes it [recast type row][group - 1].
    /// </summary>
    private static List<int[][][]> list_hiRecPro;
    /*************************装备洗练格数****************************/
    private static int[] _recastGridNum;
    private static int[][] _recastGridOpenSpendDiamond;//开格消耗钻石 1:金币数量 2:元宝数量

    /// <summary>
    /// Normalises a raw hole state. -1 and 0 are kept, while any positive value becomes
    /// _state_HaveItem plus a gem item built with that value as its number and count 1.
    /// </summary>
    public struct Stru_EqAllHoleInfo
    {
        public const int _state_NoOpen = -1;
        public const int _state_Open = 0;
        public const int _state_HaveItem = 1;

        public int _state_Stru;
        public Item _Item_GemStone;

        public Stru_EqAllHoleInfo(int _state)
        {
            _Item_GemStone = null;
            _state_Stru = _state;
            if (_state_Stru > 0)
            {
                _state_Stru = _state_HaveItem;
                _Item_GemStone = new Item(GOODS_TYPE._GOODS_TYPE_GEM_Stone, _state, 1);
            }
        }

    }


    /// <summary>
    /// A slot whose first value is -1 is closed and has no attributes. Otherwise the whole parsed
    /// array, type fields included, is kept as the slot's attribute array. Every slot is created
    /// unlocked.
    /// </summary>
    public struct Stru_EquipRecast
    {
        public bool _isOpen;
        public bool _isLock;
        public int[] _recastAttrs;
        public Stru_EquipRecast(int[] arr)
        {
            _isLock = false;
            if (arr[0] == -1)
            {
                _isOpen = false;
                _recastAttrs = null;
            }
            else
            {
                _isOpen = true;
                _recastAttrs = arr;
            }
        }
    }
    /// <summary>
    /// Clears the tables and reparses them from the equipment data file. Each section is read from
    /// its header line up to "end" and split on tabs. The per-equipment columns are appended in
    /// parallel, so one index addresses the same equipment in every array.
    /// </summary>
    public static void ReadFileData()
    {
        Sdk.Print.printString(TAG + "=============ReadFileData()=================");
        Clear();
        string equipData = Tools.readTextFile("/Data/equip.txt");
        if (equipData != null)
        {
            string[][] equipStrArr = Tools.getStrLineArrEx2(equipData, "equipinfor:", "end", null, "\t");
            if (equipStrArr != null)
            {
                List_qauProRange = new System.Collections.Generic.List<int[][][]>();
                for (int i = 0; i < equipStrArr.Length; i++)
                {
                    // Rows with fewer than 24 columns are skipped entirely, so no array gets an
                    // entry for them and the arrays stay aligned.
                    if (equipStrArr[i] != null && equipStrArr[i].Length >= 24)
                    {
                        intArr_number = Tools.addToIntArr(intArr_number, Tools.str2int(equipStrArr[i][0]));
                        strArr_name = Tools.addToStrArr(strArr_name, equipStrArr[i][1]);
                        strArr_path = Tools.addToStrArr(strArr_path, equipStrArr[i][2]);
                        intArr_model = Tools.addToIntArr(intArr_model, Tools.str2int(equipStrArr[i][3]));
                        intArr_styleEquip = Tools.addToIntArr(intArr_styleEquip, Tools.str2int(equipStrArr[i][4]));
                        string profession = equipStrArr[i][5];
                        // Profession "0" is stored as a single zero byte. Other values are split
                        // on ','.
                        if (profession.Equals("0"))
                        {
                            byteArr2_professions = Tools.addToByteArr2(byteArr2_professions, new byte[1]);
                        }
                        else
                        {
                            byteArr2_professions = Tools.addToByteArr2(byteArr2_professions, Tools.splitStrToByteArr(equipStrArr[i][5], ",", false));

                        }
                        strArr_mountPoint = Tools.addToStrArr(strArr_path, equipStrArr[i][6]);
                        intArr_group = Tools.addToIntArr(intArr_group, Tools.str2int(equipStrArr[i][7]));
                        intArr_needLevel = Tools.addToIntArr(intArr_needLevel, Tools.str2int(equipStrArr[i][8]));

                        intArr2_baseProStyle = Tools.addToIntArr2(intArr2_baseProStyle, Tools.splitStrToIntArr(equipStrArr[i][9], ",", false));
                        // Columns 10..15 hold the six quality tiers. Column 16 is not read here.
                        int[][][] intArr3_qualAttrs = new int[6][][];
                        for (int j = 10; j < 16; j++)
                        {
                            intArr3_qualAttrs[j - 10] = Tools.splitStrToIntArr2(equipStrArr[i][j], "|", ",", false);
                        }
                        List_qauProRange.Add(intArr3_qualAttrs);
                        intArr2_spePro = Tools.addToIntArr2(intArr2_spePro, Tools.splitStrToIntArr(equipStrArr[i][17], ",", false));
                        intArr2_holeInfor = Tools.addToIntArr2(intArr2_holeInfor, Tools.splitStrToIntArr(equipStrArr[i][18], ",", false));
                        intArr2_equipSuit = Tools.addToIntArr2(intArr2_equipSuit, Tools.splitStrToIntArr(equipStrArr[i][19], ",", false));

                        intArr_buy = Tools.addToIntArr(intArr_buy, Tools.str2int(equipStrArr[i][20]));
                        intArr_sell = Tools.addToIntArr(intArr_sell, Tools.str2int(equipStrArr[i][21]));
                        strArr_origin = Tools.addToStrArr(strArr_origin, equipStrArr[i][22]);
                        strArr_note = Tools.addToStrArr(strArr_note, equipStrArr[i][23]);

                    }
                }
            }
            //装备色阶
            string[][] qualColorStrArr = Tools.getStrLineArrEx2(equipData, "equipcolor:", "end", null, "\t");
            if (qualColorStrArr != null)
            {
                for (int i = 0; i < qualColorStrArr.Length; i++)
                {
                    if (qualColorStrArr[i] != null && qualColorStrArr[i].Length >= 2)
                    {
                        intArr_qualColorNum = Tools.addToIntArr(intArr_qualColorNum, Tools.str2int(qualColorStrArr[i][0]));
                        strArr_eqColor = Tools.addToStrArr(strArr_eqColor, qualColorStrArr[i][1]);
                    }
                }
            }
            //装备强化
            string[][] eqStrNeedsStrArr = Tools.getStrLineArrEx2(equipData, "eqstneed:", "end", null, "\t");
            if (eqStrNeedsStrArr != null)
            {
                // Each row holds a group number, then one requirement line per strengthen level
                // split on ','. GetStrengthenConsume picks a line by the current level and a
                // column by style.
                intArr3_strengthNeed = new int[eqStrNeedsStrArr.Length][][];
                for (int i = 0; i < eqStrNeedsStrArr.Length; i++)
                {
                    string[] group = eqStrNeedsStrArr[i];
                    if (group != null)
                    {
                        intArr_strengthGroupNumber = Tools.addToIntArr(intArr_strengthGroupNumber, Tools.str2int(eqStrNeedsStrArr[i][0]));

                        int[][] needAttrs = null;
                        for (int j = 1; j < group.Length; j++)
                        {
                            needAttrs = Tools.addToIntArr2(needAttrs, Tools.splitStrToIntArr(group[j], ",", false));
                        }
                        intArr3_strengthNeed[i] = needAttrs;
                    }

                }
            }
            string[][] eqStrAddsStrArr = Tools.getStrLineArrEx2(equipData, "eqstadd:", "end", null, "\t");
            if (eqStrAddsStrArr != null)
            {
                // Each row holds the attribute type, the minimum gain per level, then one
                // percentage per level from column 2 on.
                intArr2_strenghtAddPro = new int[eqStrAddsStrArr.Length][];
                for (int i = 0; i < eqStrAddsStrArr.Length; i++)
                {
                    string[] group = eqStrAddsStrArr[i];
                    if (group != null)
                    {
                        int[] eqStrAdds = null;
                        intArr_strenghtAddProStyle = Tools.addToIntArr(intArr_strenghtAddProStyle, Tools.str2int(eqStrAddsStrArr[i][0]));
                        intArr_strenghtLimiteAdd = Tools.addToIntArr(intArr_strenghtLimiteAdd, Tools.str2int(eqStrAddsStrArr[i][1]));
                        for (int j = 2; j < group.Length; j++)
                        {
                            eqStrAdds = Tools.addToIntArr(eqStrAdds, Tools.str2int(group[j]));
                        }
                        intArr2_strenghtAddPro[i] = eqStrAdds;
                    }
                }
            }
            /*************************装备孔****************************/
            //洞的需求，类型，组，级别
            string[][] eqHolesStrArr = Tools.getStrLineArrEx2(equipData, "eqholeneed:", "end", null, "\t");
            if (eqHolesStrArr != null)
            {
                // Each row holds a group, then six cost columns, one per hole. They are regrouped
                // per hole so that _list_holeNeed[hole][row] is that group's cost list by quality.
                int[][][] intArr_hole0 = new int[eqHolesStrArr.Length][][];
                int[][][] intArr_hole1 = new int[eqHolesStrArr.Length][][];
                int[][][] intArr_hole2 = new int[eqHolesStrArr.Length][][];
                int[][][] intArr_hole3 = new int[eqHolesStrArr.Length][][];
                int[][][] intArr_hole4 = new int[eqHolesStrArr.Length][][];
                int[][][] intArr_hole5 = new int[eqHolesStrArr.Length][][];
                _list_holeNeed = new List<int[][][]>();
                for (int i = 0; i < eqHolesStrArr.Length; i++)
                {
                    intArr_holeEqGroup = Tools.addToIntArr(intArr_holeEqGroup, Tools.str2int(eqHolesStrArr[i][0]));
                    intArr_hole0[i] = Tools.splitStrToIntArr2(eqHolesStrArr[i][1], "|", ",", false);
                    intArr_hole1[i] = Tools.splitStrToIntArr2(eqHolesStrArr[i][2], "|", ",", false);
                    intArr_hole2[i] = Tools.splitStrToIntArr2(eqHolesStrArr[i][3], "|", ",", false);
                    intArr_hole3[i] = Tools.splitStrToIntArr2(eqHolesStrArr[i][4], "|", ",", false);
                    intArr_hole4[i] = Tools.splitStrToIntArr2(eqHolesStrArr[i][5], "|", ",", false);
                    intArr_hole5[i] = Tools.splitStrToIntArr2(eqHolesStrArr[i][6], "|", ",", false);
                }
                _list_holeNeed.Add(intArr_hole0);
                _list_holeNeed.Add(intArr_hole1);
                _list_holeNeed.Add(intArr_hole2);
                _list_holeNeed.Add(intArr_hole3);
                _list_holeNeed.Add(intArr_hole4);
                _list_holeNeed.Add(intArr_hole5);
            }
           
            /*************************装备等阶*************************/
            string[][] equipGroupsStrArr = Tools.getStrLineArrEx2(equipData, "groupcost:", "end", null, "\t");
            if (equipGroupsStrArr != null)
            {
                for (int i = 0; i < equipGroupsStrArr.Length; i++)
                {
                    intArr_groupNum = Tools.addToIntArr(intArr_groupNum, Tools.str2int(equipGroupsStrArr[i][0]));
                    intArr_groupCost = Tools.addToIntArr(intArr_groupCost, Tools.str2int(equipGroupsStrArr[i][1]));
                }
            }
            /*************************装备炼制****************************/
            string[][] qualChangeStrArr = Tools.getStrLineArrEx2(equipData, "eqrecastneed:", "end", null, "\t");
            if (qualChangeStrArr != null)
            {
                for (int i = 0; i < qualChangeStrArr.Length; i++)
                {
                    intArr_lockCnt = Tools.addToIntArr(intArr_lockCnt, Tools.str2int(qualChangeStrArr[i][0]));
                    intArr_recStuffCnt = Tools.addToIntArr(intArr_recStuffCnt, Tools.str2int(qualChangeStrArr[i][1]));
                    intArr_recMoneyCnt = Tools.addToIntArr(intArr_recMoneyCnt, Tools.str2int(qualChangeStrArr[i][2]));
                }
            }
            /*************************装备洗练****************************/
            string[][] recastStrArr = Tools.getStrLineArrEx2(equipData, "eqrecStPro:", "end", null, "\t");
            if (recastStrArr != null)
            {
                list_hiRecPro = new List<int[][][]>();
                int[][][] hiRecPro0 = new int[recastStrArr.Length][][];
                int[][][] hiRecPro1 = new int[recastStrArr.Length][][];
                int[][][] hiRecPro2 = new int[recastStrArr.Length][][];

                intArr_recTypes = new int[recastStrArr.Length][];
                for (int i = 0; i < recastStrArr.Length; i++)
                {
                    // Column 0 is a count and columns 1 and 2 are the first and sub type pair that
                    // GetRecastAddMaxValue matches. Column 3 is not read, and columns 4..6 fill
                    // the three tables.
                    intArr_recProNum = Tools.addToIntArr(intArr_recProNum, Tools.str2int(recastStrArr[i][0]));
                    intArr_recTypes[i] = Tools.addToIntArr(intArr_recTypes[i], Tools.str2int(recastStrArr[i][1]));
                    intArr_recTypes[i] = Tools.addToIntArr(intArr_recTypes[i], Tools.str2int(recastStrArr[i][2]));

                    hiRecPro0[i] = Tools.splitStrToIntArr2(recastStrArr[i][4], "|", ",", false);
                    hiRecPro1[i] = Tools.splitStrToIntArr2(recastStrArr[i][5], "|", ",", false);
                    hiRecPro2[i] = Tools.splitStrToIntArr2(recastStrArr[i][6], "|", ",", false);
                }
                list_hiRecPro.Add(hiRecPro0);
                list_hiRecPro.Add(hiRecPro1);
                list_hiRecPro.Add(hiRecPro2);
            }
            string[][] recastGridsStrArr = Tools.getStrLineArrEx2(equipData, "recastgridopen:", "end", null, "\t");
            if (recastGridsStrArr != null)
            {
                for (int i = 0; i < recastGridsStrArr.Length; i++)
                {
                    _recastGridNum = Tools.addToIntArr(_recastGridNum, Tools.str2int(recastGridsStrArr[i][0]));
                    // Each grid number maps to a cost array split on ','.
                    // GetOpenRecastGridSpendDiamond returns that array.
                    _recastGridOpenSpendDiamond = Tools.addToIntArr2(_recastGridOpenSpendDiamond, Tools.splitStrToIntArr(recastGridsStrArr[i][1], ",", false));
                }
            }
        }
    }

    /// <summary>
    /// Nulls the static tables so that the append helpers in ReadFileData start from empty arrays.
    /// List_qauProRange, list_hiRecPro and intArr_recTypes are not touched here; ReadFileData
    /// replaces them with new objects when their sections are present.
    /// </summary>
    public static void Clear()
    {
        intArr_number = null;//装备编号
        strArr_name = null;//装备名称
        strArr_path = null;//装备新图风格路径
        intArr_model = null;//装备模型编号
        intArr_styleEquip = null;
        byteArr2_professions = null;//装备职业
        intArr_group = null;//装备分组
        intArr_needLevel = null;//装备需求等级
        intArr2_baseProStyle = null;//基础属性类型

        intArr2_equipSuit = null;//装备套装

        intArr_buy = null;//购买价格
        intArr_sell = null;//出售价格
        strArr_origin = null;
        strArr_note = null;
        strArr_mountPoint = null;
        intArr2_spePro = null;
        intArr2_holeInfor = null;
        intArr_qualColorNum = null;
        strArr_eqColor = null;
        intArr_strengthGroupNumber = null;
        intArr_strenghtAddProStyle = null;
        intArr_strenghtLimiteAdd = null;
        intArr_lockCnt = null;
        intArr_recStuffCnt = null;
        intArr_recMoneyCnt = null;
        intArr_recProNum = null;
        intArr3_strengthNeed = null;
        intArr2_strenghtAddPro = null;

        intArr_holeEqGroup = null;
        _list_holeNeed = null;
        intArr_groupNum = null;
        intArr_groupCost = null;
        _recastGridNum = null;
        _recastGridOpenSpendDiamond = null;
    }
    #endregion

}
