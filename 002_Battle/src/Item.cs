/*
 * Holds item tables parsed from /Data/item.txt and builds Item objects from them. Every
 * constructor calls load, which finds the row whose first column equals the item number in the
 * table for its goods type, then copies that row's columns into fields; the column layout differs
 * per type. The str2_ tables are shared statics. ReadFileData fills them lazily the first time
 * load or SpecificProperty_forType needs a table that is still null, while GetItemNumByName and
 * GetAppreciatePro read them without loading. Static helpers collect, count or check room for
 * items in a Role's bag array, and copy-based helpers grow or shrink Item arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using Sdk;

public class Item : Goods
{
    #region CONST

    /// <summary>
    /// Members without an explicit value continue from the one before, so _TYPE_HP_MP is 2,
    /// _TYPE_Store_HP is 3 and _TYPE_FlowerNum is 27. Inserting a member in the middle shifts every
    /// later value, so any number compared against these members would then map to a different
    /// member.
    /// </summary>
    public enum FUNCTION_TYPE
    {
        _TYPE_HP = 0,                //加血            回复道具
        _TYPE_MP = 1,                //加蓝            回复道具
        _TYPE_HP_MP,                 //加血加蓝        回复道具


        _TYPE_Store_HP,              //加体力储备      回复道具
        _TYPE_Store_MP,              //加精力储备      回复道具
        _TYPE_FightEnergy,           //加战斗值        回复道具

        _TYPE_AddVit,                //加活力          回复道具

        _TYPE_FightEscape,           //加逃跑概率      增加概率

        _TYPE_ExpPCR,                //增加战斗经验倍数
        _TYPE_VaryEnermy,            //能转换一个出现的敌人  转换敌人


        _TYPE_RestRoleAttr,            // 重置人物属性
        _TYPE_RestSkillTree,        //皈依卡   重置角色技能
        _TYPE_TransferSymbol,        //传送符（移动一步相当于5步)
        _TYPE_VIP,    //VIP卡   
        _TYPE_Privilege,  //城主令牌 

        _TYPE_RemoveBind,            //解绑符     
        _TYPE_GoodsMakeBook,          //道具制作书 

        _TYPE_PromotePetAptitude,     //提升宠物资质类道具(资质丹)
        _TYPE_LowerFatigue,          //降低疲劳度消耗道具(蜜蜂卡)

        _TYPE_StrengthenStone,        //道具类型为强化宝石时：强化率
        _TYPE_StrengthenRange,        //道具类型为强化时：百分比强化范围

        _TYPE_Shapeshifting,              //变身

        _TYPE_RestPetAttr,            //重置宠物属性
        _TYPE_AddPetExp,            //加宠物经验
        _TYPE_UseWlsd,            //是否能使用五鹿伤刀

        _TYPE_MoneyNum,     //增加货币
        _TYPE_BangzuanNum,  //增加绑钻
        _TYPE_FlowerNum,    //增加鲜花
    }

    /// <summary>
    /// Values are explicit and not contiguous: 13 is skipped, so a value of 13 maps to no named
    /// member.
    /// </summary>
    public enum UseType
    {
        _TYPE_StrengthenStone = 1,        				// 强化石
        _TYPE_StrengthenRange = 2,						// 增大强化成功率道具
        _TYPE_Reamer = 3,        						// 钻石
        _TYPE_RecastStone = 4, 							// 洗炼石 
        _TYPE_Stuff = 5,               					// 材料
        _TYPE_PetAptitude_Medicine = 6,					// 宠物资质丹
        _TYPE_TransferSymbol_TASK = 7,				   	// 传送符（移动一步相当于5步)
        _TYPE_Character_Medicine = 8,				   	// 性格丹
        _TYPE_RemoveBind_Stuff = 9,       // 解绑符
        _TYPE_RemoveGem = 10,               				// 选定宝石摘除
        _TYPE_AddSoul = 11,								// 附魂宝珠附魂
        _TYPE_Strengthen_Protect = 12,					// 保底符强化减半 
        _TYPE_GrowUp_Value = 14,						//宠物成长力
        _TYPE_TreasureQuality=15,           //宝物资质道具
    }

    /// <summary>The actType of a change made on a request's answer (SysLog: 1 a request).</summary>
    public enum ItemUseFunction_Type { _IUFT_CONSUME = 1 }

    /// <summary>
    /// Use logic of a consumable: the first number of its function array (GetConsumeItem_function).
    /// </summary>
    public enum MY_LOGIC
    {
        _LOGIC_0_0 = 0,
        _LOGIC_0_1 = 1,
        _LOGIC_0_2 = 2,
        _LOGIC_0_3 = 3,
        _LOGIC_0_4 = 4,
        _LOGIC_0_5 = 5,
        _LOGIC_0_6 = 6,
        _LOGIC_0_7 = 7,
        _LOGIC_0_8 = 8,
        _LOGIC_0_9 = 9,
        _LOGIC_0_10 = 10,
        _LOGIC_0_11 = 11,
        _LOGIC_0_12 = 12,
        _LOGIC_0_13 = 13,
        _LOGIC_0_14 = 14,
        _LOGIC_0_15 = 15,
        _LOGIC_0_16 = 16,
        _LOGIC_0_17 = 17,
        _LOGIC_0_18 = 18,
        _LOGIC_0_19 = 19,
        _LOGIC_0_20 = 20,
        _LOGIC_0_21 = 21,
        _LOGIC_0_22 = 22,
        _LOGIC_0_23 = 23,
        /// <summary>
        /// No member has the value 24; the list goes from 23 straight to 25, so a function number
        /// of 24 has no named logic.
        /// </summary>
        _LOGIC_0_25 = 25,
        _LOGIC_0_26 = 26,
        _LOGIC_0_27 = 27,
    }
    #endregion

    /// <summary>
    /// Set through SetIcon, which load calls with the type's icon column (column 2 for most types,
    /// column 4 for gems), and read by GetIcon and GetTexture.
    /// </summary>
    private string _iconPath;
    private string smallIcon;        // 装备小图标
    private int needLevel;
    private int goodFeel;            // 物品好感度
    /// <summary>
    /// Filled from a comma-separated byte list: CARD column 6 or RoleSkillBook column 4. It stays
    /// null for the other types.
    /// </summary>
    private byte[] professions;
    private string gainGoods;        // 获得的道具
    /// <summary>
    /// Filled only for TakeAward rows, from column 9.
    /// </summary>
    private int[] lotteryType;
    /// <summary>
    /// Only set through SetNeedStuff; load never fills it, so it stays null unless a caller sets
    /// it.
    /// </summary>
    private int[][] needStuff;       // 需要的道具
    private long AniTime;        // 道具动画时间
    private string AniPath;       // 道具动画路径
    /// <summary>
    /// Filled from the comma list in STUFF column 6.
    /// </summary>
    private int[] useEffect;         //道具使用效果
    /// <summary>
    /// Filled from STUFF column 5 (skipped when that column is "0") and from GEM column 8; it stays
    /// null otherwise.
    /// </summary>
    private int[] compoundNeed;      //合成需要的材料
    /// <summary>
    /// Filled from CARD column 7, split first by "|" and then by ",", so "1,2|3,4" becomes two rows
    /// of two ints each.
    /// </summary>
    private int[][] starSuccessAffect;    //星级成功几率
    private byte[] suitEquipType;        //适合装备类型  
    private byte attrType;        //属性类型
    private int addAttrValue;    //加成数值
    private byte useRange;        //使用范围(0:战斗外使用  1:战斗中使用)
    private int skillNum;        //技能书(读取技能的编号)
    private byte starLevel;        //星级
    private byte gemType;        //宝石类型
    private byte gemLv;        //宝石评级
    private int inlayOrRemove_Gem_price;    //移除宝石价格
    private int RemoveGem_needStuff;    //移除宝石需要道具
    public int gemState;    //宝石状态
    /// <summary>
    /// Filled from GEM column 10, SOUL column 6 or mapIdentify_Card column 7, using the same "|"
    /// then "," split as starSuccessAffect.
    /// </summary>
    private int[][] addValue_forType;    //增加属性 类型
    /// <summary>
    /// Filled from the comma list in consumeItem column 4.
    /// </summary>
    private int[] consumeItem_function;        //道具功能
    private int addSoulPrice;    //附魂价格   
    private byte group;  //组 避免不能和任务相关的道具
    private int mapIdentify_Num;        //鉴定卡标记编号
    /// <summary>
    /// Defaults to 1. An item whose row is not found, or whose type layout has no stack column
    /// (TakeAward and GIFT), therefore keeps a stack size of 1. Constructors also use this value in
    /// place of a negative count.
    /// </summary>
    private int maxStackCount = 1;        //允许叠加个数

    public Item()
    {
    }

    /// <summary>
    /// Reads id, type, num, amount and bind from the JSON object. load must run before the amount
    /// check so that MaxStackCount already holds the table value when a negative amount is
    /// replaced.
    /// </summary>
    public Item(TinyJSON.JSONObject json)
    {
    	int id=(int)json["id"];
    	byte type=(byte)json["type"];
    	int num=(int)json["num"];
    	int amount=(int)json["amount"];
    	byte bind=(byte)json["bind"];
    	Id=id;
    	GoodsType = (GOODS_TYPE)type;
        Number=num;
    	load((GOODS_TYPE)type,num);
        // A negative amount is turned into a full stack. For example, an amount of -1 with a stack
        // column of 99 gives Count 99; for TakeAward or GIFT it gives 1.
        if(amount<0){
         amount=MaxStackCount;   
        }
        Count=amount;
    	Binding=bind;
    }
    
    /// <summary>
    /// Same steps as the JSON constructor, except that Id and Binding are not set here and keep
    /// whatever Goods gives them by default.
    /// </summary>
    public Item(GOODS_TYPE goodsType, int number, int count = 1)
    {
        this.GoodsType = goodsType;
        this.Number= number;
        load(goodsType, number);
        // Same rule as in the JSON constructor: a negative count becomes MaxStackCount, which load
        // has just filled from the table.
        if (count < 0)
        {
            count = MaxStackCount;
        }
        this.Count = count;
    }

    /// <summary>
    /// Byte overload: casts the raw type to GOODS_TYPE and then follows the same load-then-count
    /// order as the enum overload.
    /// </summary>
    public Item(byte goodsType, int num, int count=1)
    {
    	GoodsType = (GOODS_TYPE) goodsType;
        this.Number = num;
    	load((GOODS_TYPE) goodsType, num);
        if (count < 0)
        {
            count = MaxStackCount;
        }
        this.Count = count;
    }

    static string TAG = "Item";

    public int MaxStackCount
    {
        get
        {
            return maxStackCount;
        }

        set
        {
            maxStackCount = value;
        }
    }
    public string SmallIcon
    {
        get
        {
            return smallIcon;
        }

        set
        {
            smallIcon = value;
        }
    }
    public int NeedLevel
    {
        get
        {
            return needLevel;
        }

        set
        {
            needLevel = value;
        }
    }
    public int GoodFeel
    {
        get
        {
            return goodFeel;
        }

        set
        {
            goodFeel = value;
        }
    }
    public string GainGoods
    {
        get
        {
            return gainGoods;
        }

        set
        {
            gainGoods = value;
        }
    }
    public int[] LutteryType
    {
        get
        {
            return lotteryType;
        }

        set
        {
            lotteryType = value;
        }
    }

    /// <summary>
    /// Returns string.Empty rather than the stored value whenever Tools.isNull reports the path as
    /// unset, so callers get no null from here.
    /// </summary>
    public override string GetIcon()
    {
        if (!Tools.isNull(_iconPath))
        {
            return _iconPath;
        }
        return string.Empty;
    }
    /// <summary>
    /// Returns null when there is no icon path. Otherwise it returns the result of Tools.Load cast
    /// with "as", which is also null if the loaded object is not a Texture.
    /// </summary>
    public Texture GetTexture()
    {
        Texture texture = null;
        if (!Tools.isNull(_iconPath))
        {
            texture = Tools.Load(GetIcon(), typeof(Texture)) as Texture;
        }
        return texture;
    }
    public override void SetIcon(string iconPath)
    {
        _iconPath = iconPath;
    }

    public long GetAniTime()
    {
        return AniTime;
    }
    public void SetAniTime(long time)
    {
        AniTime = time;
    }

    public string GetAniPath()
    {
        return AniPath;
    }
    public void SetAniPath(string aniPath)
    {
        AniPath = aniPath;
    }
    /// <summary>
    /// Overrides the Goods accessor and returns the stored array itself, not a copy.
    /// </summary>
    public override byte[] GetProfessions()
    {
        return professions;
    }

    public override void SetProfessions(byte[] professions)
    {
        this.professions = professions;
    }

    public void SetStarSuccessAffect(int[][] starSuccessAffect)
    {
        this.starSuccessAffect = starSuccessAffect;
    }
    public int[][] GetStarSuccessAffect()
    {
        return starSuccessAffect;
    }
    public void SetAddAttrValue(int addAttrValue)
    {
        this.addAttrValue = addAttrValue;
    }
    public int GetAddAttrValue()
    {
        return addAttrValue;
    }
    public void SetAttrType(byte attrType)
    {
        this.attrType = attrType;
    }
    public byte GetAttrType()
    {
        return attrType;
    }

    public void SetAddSoulPrice(int addSoulPrice)
    {
        this.addSoulPrice = addSoulPrice;
    }

    public void SetGroup(byte group)
    {
        this.group = group;
    }

    public byte GetGroup()
    {
        return group;
    }

    public int GetAddSoulPrice()
    {
        return addSoulPrice;
    }

    public int[][] GetNeedStuff()
    {
        return needStuff;
    }

    public void SetNeedStuff(int[][] needStuff)
    {
        this.needStuff = needStuff;
    }

    public void SetSuitEquipType(byte[] suitEquipType)
    {
        this.suitEquipType = suitEquipType;
    }

    /// <summary>
    /// When nothing has been set, a new one-element array holding 0 is returned on every call.
    /// Writes into that array are therefore never kept.
    /// </summary>
    public byte[] GetSuitEquipType()
    {
        if (suitEquipType == null)
        {
            return new byte[1];
        }
        else
        {
            return suitEquipType;
        }
    }

    public void SetAddValue(int[][] arr_addValue)
    {
        this.addValue_forType = arr_addValue;
    }
    public int[][] GetAddValue()
    {
        return addValue_forType;
    }

    public void SetConsumeItem_function(int[] function)
    {
        this.consumeItem_function = function;
    }
    public int[] GetConsumeItem_function()
    {
        return consumeItem_function;
    }
    public int[] GetEffect()
    {
        return this.useEffect;
    }
    public void SetEffect(int[] effect)
    {
        this.useEffect = effect;
    }

    public int[] GetCompound_need()
    {
        return compoundNeed;
    }

    /// <summary>
    /// Despite the name, this stores the whole material array that GetCompound_need returns.
    /// </summary>
    public void SetCompound_needCount(int[] compoundNeed)
    {
        this.compoundNeed = compoundNeed;
    }

    public void Set_mapIdentify_Num(int mapIdentify_Num)
    {
        this.mapIdentify_Num = mapIdentify_Num;
    }
    public int Get_mapIdentify_Num()
    {
        return mapIdentify_Num;
    }
    public byte GetStarLevel()
    {
        return starLevel;
    }
    public void SetStarLevel(byte starLevel)
    {
        this.starLevel = starLevel;
    }

    public void SetGemType(byte gemType)
    {
        this.gemType = gemType;
    }
    public byte GetGemType()
    {
        return gemType;
    }

    public void SetGemLv(byte gemLv)
    {
        this.gemLv = gemLv;
    }
    public byte GetGemLv()
    {
        return gemLv;
    }

    /// <summary>
    /// Holds inlayOrRemove_Gem_price, which is separate from the BuyPrice and SellPrice that load
    /// fills. load never sets it, so it is 0 unless a caller sets it.
    /// </summary>
    public void SetPrice(int price)
    {
        this.inlayOrRemove_Gem_price = price;
    }
    public int GetPrice()
    {
        return inlayOrRemove_Gem_price;
    }

    public void SetRemoveGem_needStuff(int stuffNum)
    {
        this.RemoveGem_needStuff = stuffNum;
    }
    public int GetRemoveGem_needStuff()
    {
        return RemoveGem_needStuff;
    }

    /// <summary>
    /// Widens the stored byte to int. The matching setter is SetFightUse, and load fills the value
    /// only for consumeItem rows, from column 5.
    /// </summary>
    public int GetUseRange()
    {
        return useRange;
    }
    public void SetFightUse(byte useRange)
    {
        this.useRange = useRange;
    }

    public int GetSkillNum()
    {
        return skillNum;
    }
    public void SetSkillNum(int skillNum)
    {
        this.skillNum = skillNum;
    }

    /// <summary>
    /// Static tables shared by all Item instances. Each is an array of rows, and each row holds the
    /// tab-split columns of one line in that type's section of item.txt, with column 0 holding the
    /// item number used for lookups.
    /// </summary>
    static string[][] str2_consumeItem;
    static string[][] str2_CARD;
    static string[][] str2_STUFF;
    static string[][] str2_TakeAward;
    static string[][] str2_GEM;
    static string[][] str2_GIFT;
    static string[][] str2_SOUL;
    static string[][] str2_mapIdentify_Card;
    static string[][] str2_TASK;
    static string[][] str2_RoleSkillBook;
    static string[][] str2_SpecialTask;
    /**
	 * 
	 * @param goodsType 类型 如GOODS_TYPE._GOODS_TYPE_consumeItem
	 * @param number ID编号
	 * @param flag 取值选择(1~5),按类型返回数据行中对应的列
	 * @return
	 */
    public static string SpecificProperty_forType(GOODS_TYPE goodsType, int number, byte flag)
    {
        // Picks the table for the goods type, loading the file if that table is still null, then
        // finds the first row whose column 0 parses to number and returns the column chosen by
        // flag. It returns string.Empty for a type outside the switch, a number with no row, or a
        // flag and type pair no branch handles.
        string[][] str_data = null;
        switch (goodsType)
        {
            case GOODS_TYPE._GOODS_TYPE_consumeItem:
                if (str2_consumeItem == null)
                {
                    ReadFileData();
                }
                str_data = str2_consumeItem;
                break;
            case GOODS_TYPE._GOODS_TYPE_CARD:
                if (str2_CARD == null)
                {
                    ReadFileData();
                }
                str_data = str2_CARD;
                break;
            case GOODS_TYPE._GOODS_TYPE_STUFF:
                if (str2_STUFF == null)
                {
                    ReadFileData();
                }
                str_data = str2_STUFF;
                break;
            case GOODS_TYPE._GOODS_TYPE_TakeAward:
                if (str2_TakeAward == null)
                {
                    ReadFileData();
                }
                str_data = str2_TakeAward;
                break;
            case GOODS_TYPE._GOODS_TYPE_GEM_Stone:
                if (str2_GEM == null)
                {
                    ReadFileData();
                }
                str_data = str2_GEM;
                break;

            case GOODS_TYPE._GOODS_TYPE_GIFT:
                if (str2_GIFT == null)
                {
                    ReadFileData();
                }
                str_data = str2_GIFT;
                break;

            case GOODS_TYPE._GOODS_TYPE_SOUL:
                if (str2_SOUL == null)
                {
                    ReadFileData();
                }
                str_data = str2_SOUL;
                break;
            case GOODS_TYPE._GOODS_TYPE_mapIdentify_Card:
                if (str2_mapIdentify_Card == null)
                {
                    ReadFileData();
                }
                str_data = str2_mapIdentify_Card;
                break;
            case GOODS_TYPE._GOODS_TYPE_TASK:
                if (str2_TASK == null)
                {
                    ReadFileData();
                }
                str_data = str2_TASK;
                break;
            case GOODS_TYPE._GOODS_TYPE_RoleSkillBook:
                if (str2_RoleSkillBook == null)
                {
                    ReadFileData();
                }
                str_data = str2_RoleSkillBook;
                break;
            case GOODS_TYPE._GOODS_TYPE_SpecialTask:
                if (str2_SpecialTask == null)
                {
                    ReadFileData();
                }
                str_data = str2_SpecialTask;
                break;
        }

        if (str_data != null)
        {
            string[] thisLineArr = null;
            // Linear scan that stops at the first matching row, so if a number appears twice only
            // the earlier row is ever used.
            for (int i = 0; i < str_data.Length; i++)
            {
                if (number == Sdk.Tools.str2int(str_data[i][0]))
                {
                    thisLineArr = str_data[i];
                    break;
                }
            }
            if (thisLineArr != null)
            {
                // Flag 2 returns column 1, the name column load reads, with every "|" removed, so
                // "Red|Potion" becomes "RedPotion". A value Tools.isNull rejects is returned
                // unchanged.
                if (flag == 2)
                {
                    if (!Tools.isNull(thisLineArr[1]))
                    {
                        return thisLineArr[1].Replace("|", string.Empty);
                    }
                    else
                    {
                        return thisLineArr[1];
                    }
                }
                else if (flag == 1)
                {
                    // Flag 1 returns column 2, which load treats as the icon for these types. Gem
                    // and soul rows use column 3 instead, which in load's layout is the gem type
                    // for gems and the small icon for souls.
                    string goodsType_str = string.Empty;
                    switch (goodsType)
                    {
                        case GOODS_TYPE._GOODS_TYPE_consumeItem:
                        case GOODS_TYPE._GOODS_TYPE_CARD:
                        case GOODS_TYPE._GOODS_TYPE_STUFF:
                        case GOODS_TYPE._GOODS_TYPE_TakeAward:
                        case GOODS_TYPE._GOODS_TYPE_GIFT:
                        case GOODS_TYPE._GOODS_TYPE_mapIdentify_Card:
                        case GOODS_TYPE._GOODS_TYPE_TASK:
                        case GOODS_TYPE._GOODS_TYPE_RoleSkillBook:
                        case GOODS_TYPE._GOODS_TYPE_SpecialTask:
                            goodsType_str = thisLineArr[2];
                            break;
                        case GOODS_TYPE._GOODS_TYPE_GEM_Stone:
                        case GOODS_TYPE._GOODS_TYPE_SOUL:
                            goodsType_str = thisLineArr[3];
                            break;
                    }
                    return goodsType_str;
                }
                else if (flag == 3)
                {
                    // Flag 3 returns, for each type, the column that load stores as Note (for
                    // example column 16 for gems and column 7 for gifts and tasks), whatever the
                    // local variable's name suggests.
                    string actionPath = string.Empty;
                    switch (goodsType)
                    {
                        case GOODS_TYPE._GOODS_TYPE_consumeItem:
                        case GOODS_TYPE._GOODS_TYPE_CARD:
                            actionPath = thisLineArr[14];
                            break;
                        case GOODS_TYPE._GOODS_TYPE_STUFF:
                            actionPath = thisLineArr[13];
                            break;
                        case GOODS_TYPE._GOODS_TYPE_SOUL:
                            actionPath = thisLineArr[12];
                            break;
                        case GOODS_TYPE._GOODS_TYPE_TakeAward:
                            actionPath = thisLineArr[8];
                            break;
                        case GOODS_TYPE._GOODS_TYPE_GEM_Stone:
                            actionPath = thisLineArr[16];
                            break;
                        case GOODS_TYPE._GOODS_TYPE_GIFT:
                        case GOODS_TYPE._GOODS_TYPE_TASK:
                        case GOODS_TYPE._GOODS_TYPE_SpecialTask:
                            actionPath = thisLineArr[7];
                            break;
                        case GOODS_TYPE._GOODS_TYPE_mapIdentify_Card:
                            actionPath = thisLineArr[11];
                            break;
                        case GOODS_TYPE._GOODS_TYPE_RoleSkillBook:
                            actionPath = thisLineArr[12];
                            break;
                    }
                    return actionPath;
                }
                else if (flag == 4)
                {
                    // Flag 4 returns the column that load stores as BuyPrice, but only for these
                    // five cases (consumeItem, card, stuff, soul, mapIdentify_Card,
                    // roleSkillBook). Every other type gets string.Empty.
                    string effectArea = string.Empty;
                    switch (goodsType)
                    {
                        case GOODS_TYPE._GOODS_TYPE_consumeItem:
                        case GOODS_TYPE._GOODS_TYPE_CARD:
                            effectArea = thisLineArr[11];
                            break;
                        case GOODS_TYPE._GOODS_TYPE_STUFF:
                            effectArea = thisLineArr[10];
                            break;
                        case GOODS_TYPE._GOODS_TYPE_SOUL:
                            effectArea = thisLineArr[9];
                            break;
                        case GOODS_TYPE._GOODS_TYPE_mapIdentify_Card:
                            effectArea = thisLineArr[8];
                            break;
                        case GOODS_TYPE._GOODS_TYPE_RoleSkillBook:
                            effectArea = thisLineArr[9];
                            break;
                    }
                    return effectArea;
                }
                else if (flag == 5)
                {
                    // Flag 5 returns a column one past Note: 14 for STUFF and 13 for
                    // RoleSkillBook. load reads neither of them; other types fall through to the
                    // empty-string return.
                    if (goodsType == GOODS_TYPE._GOODS_TYPE_STUFF)
                    {
                        return thisLineArr[14];
                    }
                    else if (goodsType == GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
                    {
                        return thisLineArr[13];
                    }
                }
            }
        }
        return string.Empty;
    }
    /**
	 * @param 读取数据路径
	 */
    private void load(GOODS_TYPE goodsType, int number)
    {
        // Uses the same table selection and first-match lookup as SpecificProperty_forType. When
        // no row matches, no field is written, so name, icon, prices and stack size keep their
        // defaults.
        string[][] str_data = null;
        switch (goodsType)
        {
            case GOODS_TYPE._GOODS_TYPE_consumeItem:
                if (str2_consumeItem == null)
                {
                    ReadFileData();
                }
                str_data = str2_consumeItem;
                break;
            case GOODS_TYPE._GOODS_TYPE_CARD:
                if (str2_CARD == null)
                {
                    ReadFileData();
                }
                str_data = str2_CARD;
                break;
            case GOODS_TYPE._GOODS_TYPE_STUFF:
                if (str2_STUFF == null)
                {
                    ReadFileData();
                }
                str_data = str2_STUFF;
                break;
            case GOODS_TYPE._GOODS_TYPE_TakeAward:
                if (str2_TakeAward == null)
                {
                    ReadFileData();
                }
                str_data = str2_TakeAward;
                break;
            case GOODS_TYPE._GOODS_TYPE_GEM_Stone:
                if (str2_GEM == null)
                {
                    ReadFileData();
                }
                str_data = str2_GEM;
                break;

            case GOODS_TYPE._GOODS_TYPE_GIFT:
                if (str2_GIFT == null)
                {
                    ReadFileData();
                }
                str_data = str2_GIFT;
                break;

            case GOODS_TYPE._GOODS_TYPE_SOUL:
                if (str2_SOUL == null)
                {
                    ReadFileData();
                }
                str_data = str2_SOUL;
                break;
            case GOODS_TYPE._GOODS_TYPE_mapIdentify_Card:
                if (str2_mapIdentify_Card == null)
                {
                    ReadFileData();
                }
                str_data = str2_mapIdentify_Card;
                break;
            case GOODS_TYPE._GOODS_TYPE_TASK:
                if (str2_TASK == null)
                {
                    ReadFileData();
                }
                str_data = str2_TASK;
                break;
            case GOODS_TYPE._GOODS_TYPE_RoleSkillBook:
                if (str2_RoleSkillBook == null)
                {
                    ReadFileData();
                }
                str_data = str2_RoleSkillBook;
                break;
            case GOODS_TYPE._GOODS_TYPE_SpecialTask:
                if (str2_SpecialTask == null)
                {
                    ReadFileData();
                }
                str_data = str2_SpecialTask;
                break;
        }
        if (str_data != null)
        {
            string[] thisLineArr = null;
            for (int i = 0; i < str_data.Length; i++)
            {
                if (number == Sdk.Tools.str2int(str_data[i][0]))
                {
                    thisLineArr = str_data[i];
                    break;
                }
            }
            if (thisLineArr != null)
            {
                // Column 1 is the name for every type; all later columns follow a layout that
                // depends on the type.
                GoodsName = thisLineArr[1];
                switch (goodsType)
                {
                    // consumeItem rows use columns 2 to 14 in order: icon, level, function list,
                    // use range, animation path and time, stack size, good feel, rarity, buy and
                    // sell price, source and note.
                    case GOODS_TYPE._GOODS_TYPE_consumeItem://消耗品　//工具
                        SetIcon(thisLineArr[2]);
                        NeedLevel = Sdk.Tools.str2int(thisLineArr[3]);
                        SetConsumeItem_function(Tools.splitStrToIntArr(thisLineArr[4], ","));
                        SetFightUse(Tools.str2byte(thisLineArr[5]));
                        SetAniPath(thisLineArr[6]);
                        SetAniTime(Tools.str2Long(thisLineArr[7]));
                        MaxStackCount = Tools.str2int(thisLineArr[8]);
                        GoodFeel = Tools.str2int(thisLineArr[9]);
                        RareDegree = Tools.str2int(thisLineArr[10]);
                        BuyPrice = Tools.str2int(thisLineArr[11]);
                        SellPrice = Tools.str2int(thisLineArr[12]);
                        Source = thisLineArr[13];
                        Note = thisLineArr[14];
                        break;
                    case GOODS_TYPE._GOODS_TYPE_CARD:
                        SetIcon(thisLineArr[2]);
                        SetAniTime(Tools.str2Long(thisLineArr[3]));
                        SetAniPath(thisLineArr[4]);
                        SetStarLevel(Tools.str2byte(thisLineArr[5]));
                        SetProfessions(Tools.splitStrToByteArr(thisLineArr[6], ","));
                        SetStarSuccessAffect(Tools.splitStrToIntArr2(thisLineArr[7], "|", ","));
                        MaxStackCount = Tools.str2int(thisLineArr[8]);
                        GoodFeel = Tools.str2int(thisLineArr[9]);
                        RareDegree = Tools.str2int(thisLineArr[10]);
                        BuyPrice = Tools.str2int(thisLineArr[11]);
                        SellPrice = Tools.str2int(thisLineArr[12]);
                        Source = thisLineArr[13];
                        Note = thisLineArr[14];
                        break;
                    case GOODS_TYPE._GOODS_TYPE_STUFF:
                        // STUFF rows skip column 7, and prices start at column 10, one earlier
                        // than in consumeItem rows.
                        SetIcon(thisLineArr[2]);
                        SetGroup(Tools.str2byte(thisLineArr[3]));
                        MaxStackCount = Tools.str2int(thisLineArr[4]);
                        // A literal "0" means no compound materials, which leaves compoundNeed
                        // null. Any other text is split on commas.
                        if (!thisLineArr[5].Equals("0"))
                        {
                            SetCompound_needCount(Tools.splitStrToIntArr(thisLineArr[5], ","));
                        }
                        SetEffect(Tools.splitStrToIntArr(thisLineArr[6], ","));
                        GoodFeel = Tools.str2int(thisLineArr[8]);
                        RareDegree = Tools.str2int(thisLineArr[9]);
                        BuyPrice = Tools.str2int(thisLineArr[10]);
                        SellPrice = Tools.str2int(thisLineArr[11]);
                        Source = thisLineArr[12];
                        Note = thisLineArr[13];
                        break;
                    // TakeAward rows skip column 4 and set neither BuyPrice nor MaxStackCount, so
                    // their stack size stays at the default of 1.
                    case GOODS_TYPE._GOODS_TYPE_TakeAward:
                        SetIcon(thisLineArr[2]);
                        GainGoods = thisLineArr[3];
                        RareDegree = Tools.str2int(thisLineArr[5]);
                        SellPrice = Tools.str2int(thisLineArr[6]);
                        Source = thisLineArr[7];
                        Note = thisLineArr[8];
                        LutteryType = Tools.splitStrToIntArr(thisLineArr[9], ",", true);
                        break;
                    // Gem rows put level and type before the icon, so the icon comes from column 4
                    // and the small icon from column 5.
                    case GOODS_TYPE._GOODS_TYPE_GEM_Stone:
                        SetGemLv(Tools.str2byte(thisLineArr[2]));
                        SetGemType(Tools.str2byte(thisLineArr[3]));
                        SetIcon(thisLineArr[4]);
                        SmallIcon = thisLineArr[5];
                        SetGroup(Tools.str2byte(thisLineArr[6]));
                        MaxStackCount = Tools.str2int(thisLineArr[7]);
                        SetCompound_needCount(Tools.splitStrToIntArr(thisLineArr[8], ",", true));
                        SetSuitEquipType(Tools.splitStrToByteArr(thisLineArr[9], ","));
                        SetAddValue(Tools.splitStrToIntArr2(thisLineArr[10], "|", ","));
                        GoodFeel = Tools.str2int(thisLineArr[11]);
                        RareDegree = Tools.str2int(thisLineArr[12]);
                        BuyPrice = Tools.str2int(thisLineArr[13]);
                        SellPrice = Tools.str2int(thisLineArr[14]);
                        Source = thisLineArr[15];
                        Note = thisLineArr[16];
                        break;
                    // GIFT rows set no stack size and no prices; only icon, level, gained goods,
                    // rarity, source and note are read.
                    case GOODS_TYPE._GOODS_TYPE_GIFT:
                        SetIcon(thisLineArr[2]);
                        NeedLevel = Tools.str2int(thisLineArr[3]);
                        GainGoods = thisLineArr[4];
                        RareDegree = Tools.str2int(thisLineArr[5]);
                        Source = thisLineArr[6];
                        Note = thisLineArr[7];
                        break;
                    case GOODS_TYPE._GOODS_TYPE_SOUL:
                        SetIcon(thisLineArr[2]);
                        SmallIcon = thisLineArr[3];
                        MaxStackCount = Tools.str2int(thisLineArr[4]);
                        SetSuitEquipType(Tools.splitStrToByteArr(thisLineArr[5], ","));
                        SetAddValue(Tools.splitStrToIntArr2(thisLineArr[6], "|", ","));
                        GoodFeel = Tools.str2int(thisLineArr[7]);
                        RareDegree = Tools.str2int(thisLineArr[8]);
                        BuyPrice = Tools.str2int(thisLineArr[9]);
                        SellPrice = Tools.str2int(thisLineArr[10]);
                        Source = thisLineArr[11];
                        Note = thisLineArr[12];
                        break;
                    case GOODS_TYPE._GOODS_TYPE_mapIdentify_Card:
                        SetIcon(thisLineArr[2]);
                        MaxStackCount = Tools.str2int(thisLineArr[3]);
                        Set_mapIdentify_Num(Tools.str2int(thisLineArr[4]));
                        GoodFeel = Tools.str2int(thisLineArr[5]);
                        RareDegree = Tools.str2int(thisLineArr[6]);
                        SetAddValue(Tools.splitStrToIntArr2(thisLineArr[7], "|", ","));
                        BuyPrice = Tools.str2int(thisLineArr[8]);
                        SellPrice = Tools.str2int(thisLineArr[9]);
                        Source = thisLineArr[10];
                        Note = thisLineArr[11];
                        break;
                    // TASK and SpecialTask share one layout: column 4 is skipped and no prices are
                    // read.
                    case GOODS_TYPE._GOODS_TYPE_TASK:
                    case GOODS_TYPE._GOODS_TYPE_SpecialTask:
                        SetIcon(thisLineArr[2]);
                        MaxStackCount = Tools.str2int(thisLineArr[3]);
                        RareDegree = Tools.str2int(thisLineArr[5]);
                        // A source column of "-1" leaves Source at its previous value instead of
                        // storing "-1".
                        if (!thisLineArr[6].Equals("-1"))
                        {
                            Source = thisLineArr[6];
                        }
                        Note = thisLineArr[7];
                        break;
                    case GOODS_TYPE._GOODS_TYPE_RoleSkillBook:
                        SetIcon(thisLineArr[2]);
                        NeedLevel = Tools.str2int(thisLineArr[3]);
                        SetProfessions(Tools.splitStrToByteArr(thisLineArr[4], ","));
                        SetSkillNum(Tools.str2int(thisLineArr[5]));
                        MaxStackCount = Tools.str2int(thisLineArr[6]);
                        GoodFeel = Tools.str2int(thisLineArr[7]);
                        RareDegree = Tools.str2int(thisLineArr[8]);
                        BuyPrice = Tools.str2int(thisLineArr[9]);
                        SellPrice = Tools.str2int(thisLineArr[10]);
                        Source = thisLineArr[11];
                        Note = thisLineArr[12];
                        break;
                }
            }
        }
    }

    /**
      *从数据文件里读取
      */
    public static void ReadFileData()
    {
        // Reads and prints the whole file on every call, even when most tables are already set;
        // callers only call it after finding their own table null.
        string str_data = Tools.readTextFile("/Data/item.txt");
        Sdk.Print.printString("道具数据：" + str_data);
        if (str_data != null)
        {
            // Each section runs from its header label to the next "end" and is split into columns
            // on tabs. Only tables that are still null are filled, so existing tables are never
            // replaced.
            if (str2_consumeItem == null)
            {
                str2_consumeItem = Tools.getStrLineArrEx2(str_data, "consumeItem:", "end", null, "\t");
                Sdk.Print.printArray(str2_consumeItem, "消费材料");
            }
            if (str2_STUFF == null)
            {
                str2_STUFF = Tools.getStrLineArrEx2(str_data, "stuff:", "end", null, "\t");
                Sdk.Print.printArray(str2_STUFF, "材料");
            }
            if (str2_CARD == null)
            {
                str2_CARD = Tools.getStrLineArrEx2(str_data, "card:", "end", null, "\t");
                Sdk.Print.printArray(str2_CARD, "卡片");
            }

            if (str2_TakeAward == null)
            {
                str2_TakeAward = Tools.getStrLineArrEx2(str_data, "takeAward:", "end", null, "\t");
                Sdk.Print.printArray(str2_TakeAward, "抽奖");
            }
            if (str2_GEM == null)
            {
                str2_GEM = Tools.getStrLineArrEx2(str_data, "gem:", "end", null, "\t");
                Sdk.Print.printArray(str2_GEM, "宝石");
            }

            // The remaining sections are parsed the same way but without printing the result.
            if (str2_GIFT == null)
            {
                str2_GIFT = Tools.getStrLineArrEx2(str_data, "gift:", "end", null, "\t");
            }
            if (str2_SOUL == null)
            {
                str2_SOUL = Tools.getStrLineArrEx2(str_data, "soul:", "end", null, "\t");
            }
            if (str2_TASK == null)
            {
                str2_TASK = Tools.getStrLineArrEx2(str_data, "task:", "end", null, "\t");
            }
            if (str2_mapIdentify_Card == null)
            {
                str2_mapIdentify_Card = Tools.getStrLineArrEx2(str_data, "mapIdentifyCard:", "end", null, "\t");
            }
            if (str2_RoleSkillBook == null)
            {
                str2_RoleSkillBook = Tools.getStrLineArrEx2(str_data, "roleSkillBook:", "end", null, "\t");
            }
            if (str2_SpecialTask == null)
            {
                str2_SpecialTask = Tools.getStrLineArrEx2(str_data, "specialtask:", "end", null, "\t");
            }
        }
    }

    /// <summary>
    /// Always returns a new array one slot longer, with add in the last slot. A null arr gives a
    /// one-element array, and the input array itself is not changed.
    /// </summary>
    public static Item[] AddToArr(Item[] arr, Item add)
    {
        Item[] tmp = null;
        if (arr == null)
        {
            tmp = new Item[1];
            tmp[0] = add;
        }
        else
        {
            tmp = new Item[arr.Length + 1];
            System.Array.Copy(arr, 0, tmp, 0, arr.Length);
            tmp[tmp.Length - 1] = add;
        }
        return tmp;
    }
    /*
	 * 删除数组的某个对象
	 */
    public static Item[] RemoveOneItemToArr(Item[] arr, Item add)
    {
        // Matches by Id, not by reference, so any item with the same Id counts as the one to
        // remove.
        if (arr == null)
        {
            return null;
        }
        // With a single element, it returns null if that element matches and otherwise returns the
        // same array object.
        if (arr.Length == 1)
        {
            if (arr[0].Id == add.Id)
            {
                return null;
            }
            else
            {
                return arr;
            }
        }
        // The loop does not stop early, so the last element with a matching Id is the one removed,
        // and only that one even if the Id appears more than once.
        int index = -1;
        for (int i = 0; i < arr.Length; i++)
        {
            if (add.Id == arr[i].Id)
            {
                index = i;
            }
        }
        if (index >= 0)
        {
            // Shifts elements inside the caller's array before copying. Removing B from [A,B,C]
            // leaves the caller's array as [A,C,C] and returns a new array [A,C].
            for (int j = index; j < arr.Length - 1; j++)
            {
                arr[j] = arr[j + 1];
            }
            Item[] tmp = new Item[arr.Length - 1];
            System.Array.Copy(arr, 0, tmp, 0, arr.Length - 1);
            arr = tmp;
        }
        return arr;
    }

    /// <summary>
    /// 从包裹里读取某类物品
    /// </summary>
    /// <param name="goodsType"></param>
    /// <param name="num"></param>
    /// <param name="r"></param>
    /// <returns></returns>
    public static Item[] GetItemArr(GOODS_TYPE goodsType, int num, Role r)
    {
        // Collects bag entries that are non-null, flagged _isInBag, and have both the same goods
        // type and number. It returns null rather than an empty array when none match.
        List<Item> the_item = new List<Item>();
        Item[] use_item = null;
        for (int i = 0; r._bagGoods != null && i < r._bagGoods.Length; i++)
        {
            if (r._bagGoods[i] != null && r._bagGoods[i]._isInBag && r._bagGoods[i].GoodsType == goodsType && r._bagGoods[i].Number == num)
            {
                // The cast assumes every matching bag entry is an Item instance.
                the_item.Add((Item)(r._bagGoods[i]));
            }
        }
        if (the_item.Count > 0)
        {
            use_item = new Item[the_item.Count];
            the_item.CopyTo(use_item);
        }
        the_item = null;
        return use_item;
    }

    /// <summary>
    /// 统计能送给NPC的物品
    /// </summary>
    /// <param name="r"></param>
    /// <returns></returns>
    public static Item[] GetItemPresentMayNPC(Role r)
    {
        // Keeps bag entries whose type Goods.IsItem accepts (checked before the cast) and whose
        // GoodFeel is above 0. It returns null when none qualify.
        List<Item> the_item = new List<Item>();
        Item[] use_item = null;
        for (int i = 0; r._bagGoods != null && i < r._bagGoods.Length; i++)
        {
            if (r._bagGoods[i] != null && r._bagGoods[i]._isInBag && Goods.IsItem(r._bagGoods[i].GoodsType))
            {
                Item getItem = (Item)(r._bagGoods[i]);
                if (getItem.GoodFeel > 0)
                {
                    the_item.Add(getItem);
                }
            }
        }
        if (the_item.Count > 0)
        {
            use_item = new Item[the_item.Count];
            the_item.CopyTo(use_item);
        }
        the_item = null;
        return use_item;
    }

    /// <summary>
    /// 取某一类道具的总数量
    /// </summary>
    /// <param name="goodsType"></param>
    /// <param name="num"></param>
    /// <param name="r"></param>
    /// <param name="bindType"></param>
    /// <returns></returns>
    public static int GetItemCount(GOODS_TYPE goodsType, int num, Role r, int bindType = -1)
    {
        // Adds up Count over every matching stack. With bindType -1 every stack counts; otherwise
        // only stacks whose Binding equals it. For stacks of 5 with Binding 1 and 3 with Binding
        // 0, -1 gives 8 and 1 gives 5.
        int count = 0;
        Item[] use_item = GetItemArr(goodsType, num, r);
        for (int i = 0; use_item != null && i < use_item.Length; i++)
        {
            if (bindType == -1)
            {
                count = count + use_item[i].Count;
            }
            else if (use_item[i].Binding == bindType)
            {
                count = count + use_item[i].Count;
            }
        }
        return count;
    }
    /*
	 * 通过物品类型判断是否能加入背包
	 */
    public static bool IsAllowAddToBag(Item item, int amount, Role r)
    {
        // A null item gives false. An amount of 0 or less skips every check and gives true.
        bool flag = true;
        if (item == null)
        {
            flag = false;
            return flag;
        }
        if (amount > 0)
        {
            // For a stack size below 1, a single free grid is enough regardless of amount.
            if (item.MaxStackCount < 1)
            {
                if (r.GetBagSurplusGrid() > 0)
                {

                }
                else
                {
                    flag = false;
                }
            }
            else
            {
                // Capacity is free grids times stack size, plus the free room of the first
                // existing stack that is not full; the break stops at that first stack. For
                // example, 3 grids times 20 is 60, plus 5 from a stack of 15 gives 65, so 70 is
                // refused.
                int totalCouldAdd = r.GetBagSurplusGrid() * item.MaxStackCount;
                Item[] use_item = GetItemArr(item.GoodsType, item.Number, r);
                for (int i = 0; use_item != null && i < use_item.Length; i++)
                {
                    if (use_item[i].Count < use_item[i].MaxStackCount)
                    {
                        totalCouldAdd = totalCouldAdd + use_item[i].MaxStackCount - use_item[i].Count;
                        break;
                    }
                }

                if (totalCouldAdd < amount)
                {
                    flag = false;
                }
            }
        }
        return flag;
    }

    /*
	 * 通过物品编号查找物品名称
	 */
    public static string GetItemName(GOODS_TYPE goodsType, int num)
    {
        // Builds a temporary Item only to run load; this also loads the tables if needed. If the
        // number has no row, the name is whatever Goods leaves by default.
        Item item = new Item(goodsType, num, 1);
        return item.GoodsName;
    }
    /*
	 * 通过物品类型和和所需物品名称返回物品编号 "灌铜符"
	 */
    public static int[] GetItemNumByName(byte goodsType, string itemName)
    {
        // Does not load the tables, so it returns null when the table is still null or the type is
        // not one of the six handled here.
        if (string.IsNullOrEmpty(itemName)) return null;
        string[][] str_data = null;
        switch ((GOODS_TYPE)goodsType)
        {
            case GOODS_TYPE._GOODS_TYPE_consumeItem:
                str_data = str2_consumeItem;
                break;
            case GOODS_TYPE._GOODS_TYPE_CARD:
                str_data = str2_CARD;
                break;
            case GOODS_TYPE._GOODS_TYPE_RoleSkillBook:
                str_data = str2_RoleSkillBook;
                break;
            case GOODS_TYPE._GOODS_TYPE_mapIdentify_Card:
                str_data = str2_mapIdentify_Card;
                break;
            case GOODS_TYPE._GOODS_TYPE_STUFF:
                str_data = str2_STUFF;
                break;
            case GOODS_TYPE._GOODS_TYPE_SOUL:
                str_data = str2_SOUL;
                break;
        }
        int[] numbers = null;
        for (int j = 0; str_data != null && j < str_data.Length; j++)
        {
            // Substring match on the name column, so every row whose name contains itemName is
            // returned in table order. For example, "Stone" matches both "Red Stone" and "Stone
            // Shard".
            if (str_data[j][1].Contains(itemName))
            {
                numbers = Sdk.Tools.addToIntArr(numbers, Tools.str2int(str_data[j][0]));
            }
        }
        return numbers;
    }

    /*
	 * 通过鉴定卡标记编号取鉴定属性
	 */
    public static int[][] GetAppreciatePro(int num)
    {
        // Matches column 4, the same column load stores through Set_mapIdentify_Num, and returns
        // column 7 split by "|" then ",". It never loads the table, and returns null when the
        // table is unset or no row matches.
        int[][] appreciatePro = null;
        for (int i = 0; str2_mapIdentify_Card != null && i < str2_mapIdentify_Card.Length; i++)
        {
            if (num == Tools.str2int(str2_mapIdentify_Card[i][4]))
            {
                appreciatePro = Tools.splitStrToIntArr2(str2_mapIdentify_Card[i][7], "|", ",");
                break;
            }
        }
        return appreciatePro;
    }
}
