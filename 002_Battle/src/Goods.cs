/*
 * Models one inventory entry, item or equipment, and holds the static helpers that build, store,
 * count, sort and update a role's goods. All of a role's goods live in the single array
 * r._bagGoods, where _isInBag separates bag entries from storage entries, and the helpers replace
 * that array with new ones rather than resizing it. GetGoodsByJson turns server JSON into an
 * Equip_Com, Equip_Gem, Equip_Fashion or Item. InitBagGoods loads a full list, and
 * UpdateGoodsByJson applies changes, drops emptied entries and returns a summary of what was
 * gained. Every add goes through AddGoodsToBag, which prepends the entry and re-sorts by
 * getSortValue.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Games;
using Games.GlobeDefine;
using Property;
using static Protocol;
using UnityEngine;

/// <summary>
/// Subclasses supply icon and profession storage through the four abstract accessors; the sort key,
/// colored name and all the array helpers are computed here from the shared fields.
/// </summary>
abstract public class Goods : Sdk.Sortable
{
    //物品、装备颜色等级
    public enum RareDegree_Type
    {
        /// <summary>
        /// These values match the rareDegree int stored on each entry; GetColorByRareDegree maps
        /// each one to a color tag.
        /// </summary>
        ColorTYPE_white = 1, //白
        ColorTYPE_green = 2, //绿
        ColorTYPE_blue = 3, //蓝
        ColorTYPE_purple = 4, //紫
        ColorTYPE_red = 5, //红
        ColorTYPE_gold = 6, //金
    }

    /// <summary>Slot indexes in Role.Equips (as Equip's style names: 4 宝玉, 5 时装).</summary>
    public enum CONTAINER_TYPE { CT_GEM = 4, CT_FASHION = 5 }

    /// <summary>
    /// Prefix for the exception log lines that GetGoodsByJson writes.
    /// </summary>
    static string TAG = "Goods ";

    #region 属性
    /// <summary>
    /// RemoveOneFromArr, GetGoodsById and the server update path all compare this value;
    /// GetGoodsById never finds an id of 0 or below.
    /// </summary>
    private int id; //此道具的唯一编号

    public int Id    //此道具的唯一编号
    {
        get { return id; }
        set { this.id = value; }
    }

    /// <summary>
    /// Together with goodsType this picks the catalogue entry; AddGoodsByTypeOrNumber merges
    /// summary lines on this pair.
    /// </summary>
    private int number; //类型编号

    public int Number    //类型编号
    {
        get { return number; }
        set { this.number = value; }
    }

    /// <summary>
    /// Drives every dispatch in this class: IsEquipType and IsItem classify it, and getSortValue
    /// weights it by 100000.
    /// </summary>
    private GOODS_TYPE goodsType; //物品类型
    public GOODS_TYPE GoodsType
    {
        get { return goodsType; }
        set { goodsType = value; }
    }

    private string name; //物品名称

    public string GoodsName   //物品名称
    {
        get
        {
            // A null or empty name is returned unchanged, so no color tag is wrapped around
            // nothing.
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            else
            {
                // The '|' marks are stripped, the rarity color tag opens and '[-]' closes:
                // rareDegree 2 with name "A|B" gives "[33cc33]AB[-]". A rareDegree outside 1–6
                // gives an empty prefix but still appends "[-]".
                string nameStr = GetColorByRareDegree((RareDegree_Type)rareDegree) + name.Replace("|", string.Empty) +
                                 "[-]";
                return nameStr;
            }
        }
        set { name = value; }
    }

    /// <summary>
    /// 无颜色描述
    /// </summary>
    public string GoodsName_noColor
    {
        // Same stripping as GoodsName without the color wrapping; name is used directly here, so
        // it must be non-null when this is read.
        get { return name.Replace("|", string.Empty); }
    }

    private int rareDegree; //物品稀有度

    public int RareDegree   //物品稀有度
    {
        get { return rareDegree; }
        set { rareDegree = value; }
    }

    private string source; //物品获取方式

    public string Source   //物品获取方式
    {
        get { return source; }
        set { source = value; }
    }

    private int buyPrice; //物品购买价格

    public int BuyPrice   //物品购买价格
    {
        get { return buyPrice; }
        set { buyPrice = value; }
    }

    private int sellPrice; //物品出售价格

    public int SellPrice   //物品出售价格
    {
        get { return sellPrice; }
        set { sellPrice = value; }
    }

    private int rawPrice;

    public int RawPrice
    {
        get { return rawPrice; }
        set { rawPrice = value; }
    }

    /// <summary>
    /// New entries start with binding 1. GetGoodsByJson and the update path overwrite it from the
    /// "bind" field, and GetGoodsCountByNumber filters on it.
    /// </summary>
    private byte binding = 1;

    public byte Binding
    {
        get { return binding; }
        set { binding = value; }
    }

    private string note; //道具说明

    public string Note   //道具说明
    {
        get { return note; }
        set { note = value; }
    }

    /// <summary>
    /// For stackable items this is the stack size; UpdateGoodsByJson treats 0 or less as the signal
    /// to drop the entry from r._bagGoods.
    /// </summary>
    private int count = 1; //物品数量 不要随便改这个参数 否则会引起服务上数据不对

    public int Count   //物品数量
    {
        get { return count; }
        set { count = value; }
    }
    #endregion

    /// <summary>
    /// Every AddGoodsToArr call sets this true, and it is worth 1000000 in getSortValue, so freshly
    /// added goods outrank all others in the descending sort that AddGoodsToBag uses.
    /// </summary>
    public bool isNew = false;

    private long countDown = 0; //物品的倒计时

    public long CountDown
    {
        get { return countDown; }
        set { countDown = value; }
    }

    private bool haveDetailInfo = false; //是否接收到了详细数据

    public bool HaveDetailInfo
    {
        get { return haveDetailInfo; }
        set { haveDetailInfo = value; }
    }


    /// <summary>
    /// Bag and storage goods share r._bagGoods, and every zone-based query here filters on this
    /// flag: zone 0 wants true, zone 1 wants false, and zone 2 ignores it.
    /// </summary>
    public bool _isInBag = true;    //物品是否在背包 true为背包物品 false为仓库物品

    public abstract string GetIcon();

    public abstract void SetIcon(string iconPath);

    public abstract byte[] GetProfessions();

    public abstract void SetProfessions(byte[] Professions);

	/// <summary>
	/// 根据jsonData初始化Goods
	/// </summary>
    public void InitGoodsByJson(TinyJSON.JSONObject jsonData)
    {
        // Only identity, type, count and binding are read; name, rarity, prices and the other
        // descriptive fields keep their current values.
        int goodsId = (int)jsonData["id"];
        // The type arrives as a byte and is cast to GOODS_TYPE without a check, so a value outside
        // the enum is stored as it is.
        byte goodsType = (byte)jsonData["type"];
        int goodsNumber = (int)jsonData["num"];
        int goodsCount = (int)jsonData["amount"];
        byte goodsBind = (byte)jsonData["bind"];

        Id = goodsId;
        Number = goodsNumber;
        Count = goodsCount;
        GoodsType = (Goods.GOODS_TYPE)goodsType;
        Binding = goodsBind;
    }

    public string GetNameByLine()
    {
        // Each '|' becomes a newline and a tab instead of being removed, so the colored name wraps
        // over several lines: name "A|B" at rarity 1 gives "[ffffff]A\n\tB[-]".
        return GetColorByRareDegree((RareDegree_Type)rareDegree) + name.Replace("|", "\n\t") + "[-]";
    }

    public string GetSource(byte type = 1)
    {
        // With type 1 the source string is read as rows split by '|' and fields split by ',', each
        // row holding a code and a value; any other type returns the raw string.
        string c_str = string.Empty;
        if (type == 1)
        {
            string[][] strArr2 = Sdk.Tools.splitStrToStrArr2(source, "|", ",", false);
            for (int i = 0; strArr2 != null && i < strArr2.Length; i++)
            {
                if (strArr2[i] != null)
                {
                    // A '、' separator goes before every row after the first, and it is added
                    // before the code is checked, so a row with an unknown code still leaves a
                    // separator.
                    if (i > 0 && i != strArr2.Length)
                    {
                        c_str += "、";
                    }
                    // Codes 1, 2 and 3 all treat the value as a function id and show
                    // FunctionModule's name for it: source "1,5|4,Shop" gives the name of function
                    // 5, then '、', then "Shop".
                    if (Sdk.Tools.str2int(strArr2[i][0]) == 1)
                    {
                        c_str += FunctionModule.GetFunctionName(Sdk.Tools.str2int(strArr2[i][1]));
                    }
                    else if (Sdk.Tools.str2int(strArr2[i][0]) == 2)
                    {
                        c_str += FunctionModule.GetFunctionName(Sdk.Tools.str2int(strArr2[i][1]));
                    }
                    else if (Sdk.Tools.str2int(strArr2[i][0]) == 3)
                    {
                        c_str += FunctionModule.GetFunctionName(Sdk.Tools.str2int(strArr2[i][1]));
                    }
                    else if (Sdk.Tools.str2int(strArr2[i][0]) == 4)
                    {
                        // Code 4 shows the value text itself.
                        c_str += strArr2[i][1];
                    }
                }
            }
        }
        else
        {
            c_str = source;
        }
        return c_str;
    }

    public static bool IsEquipType(GOODS_TYPE type)
    {
        // Only types 8, 9 and 10 count as equipment; _GOODS_TYPE_PET_EQUIP (13) is not among them,
        // so IsItem treats it as an item.
        if (type == GOODS_TYPE._GOODS_TYPE_Equip_Common || type == GOODS_TYPE._GOODS_TYPE_Equip_Gem || type == GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
        {
            return true;
        }
        return false;
    }

    public static string GetGoodsNameByNumber(GOODS_TYPE goodsType, int num)
    {
        // For items, a throwaway Item is built from type and number just to reuse its colored
        // GoodsName. Equipment types use each class's static lookup, and types that are neither (0
        // or below) return null.
        if (IsItem(goodsType))
        {
            Item item = new Item(goodsType, num);
            return item.GoodsName;
        }
        else if (goodsType == GOODS_TYPE._GOODS_TYPE_Equip_Common)
        {
            return Equip_Com.GetNameByNumber(num);
        }
        else if (goodsType == GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
        {
            return Equip_Fashion.GetNameByNumber(num);
        }
        else if (goodsType == GOODS_TYPE._GOODS_TYPE_Equip_Gem)
        {
            return Equip_Gem.GetNameByNumber(num);
        }
        return null;
    }

    /// <summary>
    /// 获取物品数量
    /// </summary>
    /// <param name="goodsType">物品类型</param>
    /// <param name="num">物品编号</param>
    public static int GetGoodsCountByNumber(GOODS_TYPE goodsType, int num, Role role, int bindType = -1)
    {
        // Items are stackable, so the Count fields of every stack that Item.GetItemArr returns are
        // summed: stacks of 20 and 5 give 25. Other goods are counted one per array entry, so
        // three matching equips give 3.
        int count = 0;
        if (IsItem(goodsType))
        {
            Item[] itemArr = Item.GetItemArr(goodsType, num, role);
            for (int i = 0; itemArr != null && i < itemArr.Length; i++)
            {
                // A bindType of -1 accepts any binding; any other value must equal Binding
                // exactly.
                if (bindType == -1)
                {
                    count += itemArr[i].Count;
                }
                else
                {
                    if (itemArr[i].Binding == bindType)
                    {
                        count += itemArr[i].Count;
                    }
                }
            }
        }
        else
        {
            // Only bag-zone entries are counted in this branch; the _isInBag check skips storage
            // entries.
            for (int j = 0; role._bagGoods != null && j < role._bagGoods.Length; j++)
            {
                if (role._bagGoods[j] != null && role._bagGoods[j]._isInBag && role._bagGoods[j].GoodsType == goodsType && role._bagGoods[j].Number == num)
                {
                    if (bindType == -1)
                    {
                        count++;
                    }
                    else
                    {
                        if (role._bagGoods[j].Binding == bindType)
                        {
                            count++;
                        }
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// 是物品吗
    /// </summary>
    public static bool IsItem(GOODS_TYPE type)
    {
        // Any positive type that is not equipment counts as an item, including 11–15 and numbers
        // outside the enum.
        if ((int)type <= 0)
        {
            return false;
        }
        if (IsEquipType(type))
        {
            return false;
        }
        return true;
    }

    public static string GetColorByRareDegree(RareDegree_Type type)
    {
        // Values outside 1–6 fall through every branch and return the empty string.
        string colorCode = string.Empty;
        if (type == RareDegree_Type.ColorTYPE_white)
        {
            colorCode = "[ffffff]";
        }
        else if (type == RareDegree_Type.ColorTYPE_green)
        {
            colorCode = "[33cc33]";
        }
        else if (type == RareDegree_Type.ColorTYPE_blue)
        {
            colorCode = "[2396e7]";
        }
        else if (type == RareDegree_Type.ColorTYPE_purple)
        {
            colorCode = "[ff5bd1]";
        }
        else if (type == RareDegree_Type.ColorTYPE_red)
        {
            colorCode = "[ff3333]";
        }
        else if (type == RareDegree_Type.ColorTYPE_gold)
        {
            colorCode = "[ffff00]";
        }
        return colorCode;
    }
    #region 物品数组操作

    /// <summary>
    /// 从数组中去掉某一个物品
    /// </summary>
    public static Goods[] RemoveOneFromArr(Goods[] arr, Goods goods)
    {
        // Entries are matched on Id, not on reference. A one-element array becomes null when it
        // matches and comes back unchanged when it does not, so callers must accept null for an
        // empty list.
        if (arr == null)
        {
            return null;
        }
        if (arr.Length == 1)
        {
            if (arr[0].Id == goods.Id)
            {
                return null;
            }
            else
            {
                return arr;
            }
        }
        // Only the first entry with the id is removed; if none matches, the same array comes back.
        int removeIndex = -1;
        for (int i = 0; i < arr.Length; i++)
        {
            if (goods.Id == arr[i].Id)
            {
                removeIndex = i;
                break;
            }
        }
        if (removeIndex >= 0)
        {
            // Later entries are shifted left inside arr itself before the first Length-1 slots are
            // copied out: removing B from [A,B,C] leaves [A,C,C] in place, and the new array is
            // [A,C].
            for (int i = removeIndex; i < arr.Length - 1; i++)
            {
                arr[i] = arr[i + 1];
            }
            Goods[] temp = new Goods[arr.Length - 1];
            Array.Copy(arr, 0, temp, 0, arr.Length - 1);
            arr = temp;
        }
        return arr;
    }

    /// <summary>
    /// 往数组中添加一个物品 新物品添加到数组的第一位
    /// </summary>
    public static Goods[] AddGoodsToArr(Goods[] arr, Goods add)
    {
        return AddGoodsToArr(arr, add, 0);
    }

    /// <summary>
    /// 往数组中添加一个物品
    /// </summary>
    /// <param name="flag">0插在前面 1插在后面</param>
    public static Goods[] AddGoodsToArr(Goods[] arr, Goods add, int flag)
    {
        // Every call marks the added entry as new, which raises its sort value by 1000000.
        add.isNew = true;
        Goods[] newArr = null;
        // A null array starts a new one-element array. Otherwise a fresh array one slot longer is
        // built, so callers must keep the returned reference.
        if (arr == null)
        {
            newArr = new Goods[1];
            newArr[0] = add;
        }
        else
        {
            // flag 0 puts the entry at index 0 and moves the old entries up by one; any other flag
            // value appends it at the end.
            if (flag == 0)
            {
                newArr = new Goods[arr.Length + 1];
                newArr[0] = add;
                Array.Copy(arr, 0, newArr, 1, arr.Length);
            }
            else
            {
                newArr = new Goods[arr.Length + 1];
                Array.Copy(arr, 0, newArr, 0, arr.Length);
                newArr[newArr.Length - 1] = add;
            }
        }
        return newArr;
    }

    /// <summary>
    /// 去除某一位置的物品
    /// </summary>
    public static Goods[] RemoveOneFromArr(Goods[] arr, int removeIndex)
    {
        // A single-element array returns null whatever the index. Otherwise this does the same
        // in-place shift and shortened copy as the id-based overload: removing index 0 from [A,B]
        // gives [B].
        if (arr == null || arr.Length == 1)
        {
            return null;
        }

        for (int i = removeIndex; i < arr.Length - 1; i++)
        {
            arr[i] = arr[i + 1];
        }
        Goods[] temp = new Goods[arr.Length - 1];
        Array.Copy(arr, 0, temp, 0, arr.Length - 1);
        return temp;
    }

    /// <summary>
    /// 往背包中添加一个装备、卡片、道具等
    /// </summary>
    public static void AddGoodsToBag(Goods goods, Role r)
    {
        // Reassigns r._bagGoods to the new array, then sorts with orderType 1, so larger sort
        // values, and with them new goods, come first.
        r._bagGoods = AddGoodsToArr(r._bagGoods, goods);
        sortGoods(r._bagGoods, 1);
    }

    /// <summary>
    /// 获取背包中物品（排除掉任务物品）
    /// </summary>
    public static int GetBagGoodsNum(Role r)
    {
        // Counts bag-zone entries except both task types; every entry is dereferenced, so the
        // array must hold no null slots when this runs.
        if (r._bagGoods == null || r._bagGoods.Length <= 0)
        {
            return 0;
        }
        int num = 0;
        for (int i = 0; i < r._bagGoods.Length; i++)
        {
            if (r._bagGoods[i]._isInBag)
            {
                if (r._bagGoods[i].GoodsType != GOODS_TYPE._GOODS_TYPE_TASK && r._bagGoods[i].GoodsType != GOODS_TYPE._GOODS_TYPE_SpecialTask)
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// 获取仓库中物品（排除掉任务物品）
    /// </summary>
    public static int GetStoreGoodsNum(Role r)
    {
        // Storage counterpart of GetBagGoodsNum: it counts entries with _isInBag false and applies
        // the same task exclusions.
        if (r._bagGoods == null || r._bagGoods.Length <= 0)
        {
            return 0;
        }
        int num = 0;
        for (int i = 0; i < r._bagGoods.Length; i++)
        {
            if (!r._bagGoods[i]._isInBag)
            {
                if (r._bagGoods[i].GoodsType != GOODS_TYPE._GOODS_TYPE_TASK &&
                    r._bagGoods[i].GoodsType != GOODS_TYPE._GOODS_TYPE_SpecialTask)
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// 根据物品id获取物品
    /// </summary>
    /// <param name="id">物品id</param>
    /// <param name="zone">区域（0：背包区域；1：仓库区域；2：未知）</param>
    public static Goods GetGoodsById(int id, Role r, int zone = 0)
    {
        // An id of 0 or below, or a zone other than 0, 1 or 2, returns null without searching.
        Goods g = null;
        if (id > 0)
        {
            // Each zone returns the first entry with the id. Zone 2 searches bag and storage
            // alike, which is how UpdateGoodsByJson finds goods wherever they sit.
            if (zone == 0)
            {
                #region 在背包区域
                for (int i = 0; r._bagGoods != null && i < r._bagGoods.Length; i++)
                {
                    if (r._bagGoods[i] != null && r._bagGoods[i]._isInBag && r._bagGoods[i].Id == id)
                    {
                        g = r._bagGoods[i];
                        break;
                    }
                }
                #endregion
            }
            else if (zone == 1)
            {
                #region 在仓库区域
                for (int i = 0; r._bagGoods != null && i < r._bagGoods.Length; i++)
                {
                    if (r._bagGoods[i] != null && !r._bagGoods[i]._isInBag && r._bagGoods[i].Id == id)
                    {
                        g = r._bagGoods[i];
                        break;
                    }
                }
                #endregion
            }
            else if (zone == 2)
            {
                #region 未知，全部查询一遍
                for (int i = 0; r._bagGoods != null && i < r._bagGoods.Length; i++)
                {
                    if (r._bagGoods[i] != null && r._bagGoods[i].Id == id)
                    {
                        g = r._bagGoods[i];
                        break;
                    }
                }
                #endregion
            }
        }
        return g;
    }

    /// <summary>
    /// 获取所有装备
    /// </summary>
    /// <param name="zone">0：背包区域；1：仓库区域；2未知</param>
    public static Equip[] GetAllEquip(Role role, int zone = 0)
    {
        // Equipment entries of the chosen zone are collected into a list and then copied to an
        // array. When nothing matches, or when zone is not 0–2, the result is null rather than an
        // empty array.
        List<Equip> goodsList = new List<Equip>();
        Equip[] goods_Arr = null;
        if (zone == 0)
        {
            for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
            {
                if (role._bagGoods[i] != null && role._bagGoods[i]._isInBag)
                {
                    if (IsEquipType(role._bagGoods[i].GoodsType))
                    {
                        // The cast relies on every entry of types 8–10 being an Equip subclass,
                        // which is how GetGoodsByJson creates them.
                        goodsList.Add((Equip)(role._bagGoods[i]));
                    }
                }
            }
        }
        else if (zone == 1)
        {
            for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
            {
                if (role._bagGoods[i] != null && !role._bagGoods[i]._isInBag)
                {
                    if (IsEquipType(role._bagGoods[i].GoodsType))
                    {
                        goodsList.Add((Equip)(role._bagGoods[i]));
                    }
                }
            }
        }
        else if (zone == 2)
        {
            for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
            {
                if (role._bagGoods[i] != null)
                {
                    if (IsEquipType(role._bagGoods[i].GoodsType))
                    {
                        goodsList.Add((Equip)(role._bagGoods[i]));
                    }
                }
            }
        }
        if (goodsList.Count > 0)
        {
            goods_Arr = new Equip[goodsList.Count];
            goodsList.CopyTo(goods_Arr);
        }
        goodsList = null;
        return goods_Arr;
    }

    /// <summary>
    /// 获取所有Item
    /// </summary>
    /// <param name="zone">0：背包区域；1：仓库区域；2未知</param>
    public static Item[] GetAllItems(Role role, int zone = 0)
    {
        // Same scheme as GetAllEquip but for item types, so callers must also handle null; the
        // cast expects every entry that passes IsItem to be an Item.
        List<Item> goodsList = new List<Item>();
        Item[] goods_Arr = null;
        if (zone == 0)
        {
            for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
            {
                if (role._bagGoods[i] != null && role._bagGoods[i]._isInBag)
                {
                    if (IsItem(role._bagGoods[i].GoodsType))
                    {
                        goodsList.Add((Item)(role._bagGoods[i]));
                    }
                }
            }
        }
        else if (zone == 1)
        {
            for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
            {
                if (role._bagGoods[i] != null && !role._bagGoods[i]._isInBag)
                {
                    if (IsItem(role._bagGoods[i].GoodsType))
                    {
                        goodsList.Add((Item)(role._bagGoods[i]));
                    }
                }
            }
        }
        else if (zone == 2)
        {
            for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
            {
                if (role._bagGoods[i] != null)
                {
                    if (IsItem(role._bagGoods[i].GoodsType))
                    {
                        goodsList.Add((Item)(role._bagGoods[i]));
                    }
                }
            }
        }
        if (goodsList.Count > 0)
        {
            goods_Arr = new Item[goodsList.Count];
            goodsList.CopyTo(goods_Arr);
        }
        goodsList = null;
        return goods_Arr;
    }

    /// <summary>
    /// 根据类型获取Goods数组
    /// </summary>
    /// <param name="zone">0：背包区域；1：仓库区域；2未知</param>
    public static Goods[] GetGoodsArr_forType(byte goodsType, Role role, int zone = 0)
    {
        // The entry's numeric type must equal the byte argument exactly, with no grouping of
        // related types; the result is null when nothing matches.
        List<Goods> goodsList = new List<Goods>();
        Goods[] goods_Arr = null;
        if (zone == 0)
        {
            for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
            {
                if (role._bagGoods[i] != null && role._bagGoods[i]._isInBag)
                {
                    if ((int)(role._bagGoods[i].GoodsType) == goodsType)
                    {
                        goodsList.Add(role._bagGoods[i]);
                    }
                }
            }
        }
        else if (zone == 1)
        {
            for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
            {
                if (role._bagGoods[i] != null && !role._bagGoods[i]._isInBag)
                {
                    if ((int)(role._bagGoods[i].GoodsType) == goodsType)
                    {
                        goodsList.Add(role._bagGoods[i]);
                    }
                }
            }
        }
        else if (zone == 2)
        {
            for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
            {
                if (role._bagGoods[i] != null)
                {
                    if ((int)(role._bagGoods[i].GoodsType) == goodsType)
                    {
                        goodsList.Add(role._bagGoods[i]);
                    }
                }
            }
        }
        if (goodsList.Count > 0)
        {
            goods_Arr = new Goods[goodsList.Count];
            goodsList.CopyTo(goods_Arr);
        }
        goodsList = null;
        return goods_Arr;
    }

    /// <summary>
    /// 获取背包所有物品数量
    /// </summary>
    /// <param name="goodsType">物品类型</param>
    /// <param name="zone">0：背包区域；1：仓库区域；2未知</param>
    public static int GetGoodsCount(Goods.GOODS_TYPE goodsType, Role role, int zone = 0)
    {
        // Counts entries, not stack amounts, in zone 0 (bag) or zone 1 (storage); any other zone
        // returns 0. Item types are counted by group, so asking for any type in a group counts
        // every member of that group.
        int count = 0;
        if (zone == 0)
        {
            #region 在背包区域
            if (IsItem(goodsType))
            {
                for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
                {
                    // Asking for TASK also counts SpecialTask entries.
                    if (goodsType == GOODS_TYPE._GOODS_TYPE_TASK)
                    {
                        if (role._bagGoods[i] != null && role._bagGoods[i]._isInBag)
                        {
                            if (role._bagGoods[i].GoodsType == goodsType || role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_SpecialTask)
                            {
                                count++;
                            }
                        }
                    }
                    else if (goodsType == GOODS_TYPE._GOODS_TYPE_consumeItem || goodsType == GOODS_TYPE._GOODS_TYPE_GIFT ||
                        goodsType == GOODS_TYPE._GOODS_TYPE_mapIdentify_Card || goodsType == GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
                    {
                        // Consumables, gifts, map identify cards and skill books form one group:
                        // asking for GIFT with 2 consumables and 1 gift in the bag gives 3.
                        if (role._bagGoods[i] != null && role._bagGoods[i]._isInBag)
                        {
                            if (role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_consumeItem ||
                                role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_GIFT ||
                                role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_mapIdentify_Card ||
                                  role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
                            {
                                count++;
                            }
                        }
                    }
                    else if (goodsType == GOODS_TYPE._GOODS_TYPE_STUFF || goodsType == GOODS_TYPE._GOODS_TYPE_CARD ||
                        goodsType == GOODS_TYPE._GOODS_TYPE_GEM_Stone || goodsType == GOODS_TYPE._GOODS_TYPE_SOUL ||
                        goodsType == GOODS_TYPE._GOODS_TYPE_TakeAward)
                    {
                        // Stuff, cards, gem stones, souls and take-award goods form a second
                        // group. An item type that belongs to none of the three groups adds
                        // nothing in this branch.
                        if (role._bagGoods[i] != null && role._bagGoods[i]._isInBag)
                        {
                            if (role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_STUFF ||
                                role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_CARD ||
                                role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_GEM_Stone ||
                                role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_SOUL ||
                                role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_TakeAward)
                            {
                                count++;
                            }
                        }
                    }
                }
            }
            else if (IsEquipType(goodsType))
            {
                // Asking for any equipment type counts all three equipment kinds together.
                for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
                {
                    if (role._bagGoods[i] != null && role._bagGoods[i]._isInBag)
                    {
                        if (IsEquipType(role._bagGoods[i].GoodsType))
                        {
                            count++;
                        }
                    }
                }
            }
            else
            {
                // Types that are neither items nor equipment (0 or below) need an exact type
                // match.
                for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
                {
                    if (role._bagGoods[i] != null && role._bagGoods[i]._isInBag)
                    {
                        if (role._bagGoods[i].GoodsType == goodsType)
                        {
                            count++;
                        }
                    }
                }
            }
            #endregion
        }
        else if (zone == 1)
        {
            #region 在仓库区域
            // Storage counterpart of the bag branch above, with the same groups but requiring
            // _isInBag to be false.
            if (IsItem(goodsType))
            {
                for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
                {
                    if (goodsType == GOODS_TYPE._GOODS_TYPE_TASK)
                    {
                        if (role._bagGoods[i] != null && !role._bagGoods[i]._isInBag)
                        {
                            if (role._bagGoods[i].GoodsType == goodsType || role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_SpecialTask)
                            {
                                count++;
                            }
                        }
                    }
                    else if (goodsType == GOODS_TYPE._GOODS_TYPE_consumeItem || goodsType == GOODS_TYPE._GOODS_TYPE_GIFT ||
                        goodsType == GOODS_TYPE._GOODS_TYPE_mapIdentify_Card || goodsType == GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
                    {
                        if (role._bagGoods[i] != null && !role._bagGoods[i]._isInBag)
                        {
                            if (role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_consumeItem ||
                                role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_GIFT ||
                                role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_mapIdentify_Card ||
                                   role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
                            {
                                count++;
                            }
                        }
                    }
                    else if (goodsType == GOODS_TYPE._GOODS_TYPE_STUFF || goodsType == GOODS_TYPE._GOODS_TYPE_CARD ||
                        goodsType == GOODS_TYPE._GOODS_TYPE_GEM_Stone || goodsType == GOODS_TYPE._GOODS_TYPE_SOUL ||
                        goodsType == GOODS_TYPE._GOODS_TYPE_TakeAward)
                    {
                        if (role._bagGoods[i] != null && !role._bagGoods[i]._isInBag)
                        {
                            if (role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_STUFF ||
                                role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_CARD ||
                                role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_GEM_Stone ||
                                role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_SOUL ||
                                role._bagGoods[i].GoodsType == GOODS_TYPE._GOODS_TYPE_TakeAward)
                            {
                                count++;
                            }
                        }
                    }
                }
            }
            else if (IsEquipType(goodsType))
            {
                for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
                {
                    if (role._bagGoods[i] != null && !role._bagGoods[i]._isInBag)
                    {
                        if (IsEquipType(role._bagGoods[i].GoodsType))
                        {
                            count++;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
                {
                    if (role._bagGoods[i] != null && !role._bagGoods[i]._isInBag)
                    {
                        if (role._bagGoods[i].GoodsType == goodsType)
                        {
                            count++;
                        }
                    }
                }
            }
            #endregion
        }
        return count;
    }
    #endregion

    /// <summary>
    /// 根据json数据创建Goods对象
    /// </summary>
    public static Goods GetGoodsByJson(TinyJSON.JSONObject jsonData)
    {
        // A null payload yields null. The "type" field picks the concrete class: 8 gives common
        // equipment, 9 gem equipment, 10 fashion, and anything else an Item.
        if (jsonData == null)
        {
            return null;
        }
        Sdk.Print.printString("jsonData ==>" + jsonData.ToJson());
        int goodsType = (int)jsonData["type"];
        Goods goods = null;
        if (goodsType == 8)
        {
            try
            {
                // If the equipment constructor fails, the exception and the payload are logged and
                // goods stays null.
                Equip_Com equip_com = new Equip_Com(jsonData);
                goods = equip_com;
            }
            catch (Exception ex)
            {
                Sdk.Print.printString(TAG + " GetGoodsByJson---ex=>" + ex + "  jsonData=>" + (string)jsonData);
            }
        }
        else if (goodsType == 9)
        {
            try
            {
                Equip_Gem equip_gem = new Equip_Gem(jsonData);
                goods = equip_gem;
            }
            catch (Exception ex)
            {
                Sdk.Print.printString(TAG + " GetGoodsByJson---ex=>" + ex + "  jsonData=>" + (string)jsonData);
            }
        }
        else if (goodsType == 10)
        {
            try
            {
                Equip_Fashion equip_fashion = new Equip_Fashion(jsonData);
                goods = equip_fashion;
            }
            catch (Exception ex)
            {
                Sdk.Print.printString(TAG + " GetGoodsByJson---ex=>" + ex + "  jsonData=>" + (string)jsonData);
            }
        }
        else
        {
            Item item = new Item(jsonData);
            goods = item;
        }
        // Binding is read from "bind" after construction and replaces the default of 1.
        goods.Binding = (byte)jsonData["bind"];
        return goods;
    }

    /// <summary>
    ///  根据协议数据初始化包裹物品
    /// </summary>
    public static void InitBagGoods(TinyJSON.JSONObject jsonData, int addWhere, Role r)
    {
        // Each element of the array payload becomes one entry; addWhere 0 puts it in the bag, and
        // any other value puts it in storage.
        if (jsonData == null)
        {
            return;
        }
        for (int i = 0; i < jsonData.Count; i++)
        {
            Sdk.Print.printString(i + "<=jsonData[i] ==>" + jsonData[i].ToJson());
            Goods g = GetGoodsByJson(jsonData[i]);
            g._isInBag = (addWhere == 0);
            // AddGoodsToBag marks each loaded entry as new and re-sorts the whole array after
            // every insertion.
            AddGoodsToBag(g, r);
        }
    }

    /// <summary>
    /// 获取物品的排序值，值越小排在越前面
    /// </summary>
    /// <param name="isNeedCount">是否考虑物品数量（堆叠类物品一定要考虑，而装备一定不需要考虑）</param>
    public int getSortValue(bool isNeedCount)
    {
        // Builds a positional key: 1000000 for new goods, 100000 per type value, 100 per catalogue
        // number, plus the count when isNeedCount is set. A new type-3 item with Number 12 and
        // Count 5 gives 1000000 + 300000 + 1200 + 5 = 1301205.
        int value = ((isNew) ? 1 : 0) * 1000000;
        value += (byte)goodsType * 100000;
        
        // The parts only stay in separate digit ranges while Count is under 100 and
        // Number*100+Count is under 100000.
        if (isNeedCount)
        {
            value += Number * 100 + Count;
        }
        else
        {
            value += Number*100;
        }
        return value;
    }

    /// <summary>
    /// The parameterless form includes the count; sortGoods calls it through Equip and Item
    /// references.
    /// </summary>
    public int getSortValue()
    {
        return getSortValue(true);
    }

    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="orderType">0：从大到小；1：从小到大</param>
    public static void sortGoods(Goods[] goods_Arr, int orderType)
    {
        // Sorts in place as a shell sort with gaps N/2, N/4, down to 1; each pass is an insertion
        // sort over elements that are gap apart.
        if (goods_Arr == null)
        {
            return;
        }
        int N = goods_Arr.Length;

        Goods tmp = null;
        int tmpSortValue = 0;
        int sortValue = 0;
        int k;

        for (int gap = N / 2; gap != 0; gap /= 2)
        {
            for (int i = gap; i < N; i++)
            {
                tmp = null;
                tmpSortValue = 0;
                sortValue = 0;
                // Null slots get int.MaxValue, so they sink to the end with orderType 0 and rise
                // to the front with orderType 1.
                if (goods_Arr[i] == null)
                {
                    sortValue = int.MaxValue;
                }
                else
                {
                    tmp = goods_Arr[i];
                    // Keys come from Equip's or Item's getSortValue; an entry that is neither
                    // keeps 0.
                    if (IsEquipType(tmp.GoodsType))
                    {
                        Equip e = (Equip)tmp;
                        sortValue = e.getSortValue();
                        e = null;
                    }
                    else if (IsItem(tmp.GoodsType))
                    {
                        Item item = (Item)tmp;
                        sortValue = item.getSortValue();
                        item = null;
                    }
                }
                
                k = i - gap;
                if (goods_Arr[k] == null)
                {
                    tmpSortValue = int.MaxValue;
                }
                else if (IsEquipType(goods_Arr[k].GoodsType))
                {
                    Equip e = (Equip)goods_Arr[k];
                    tmpSortValue = e.getSortValue();
                    e = null;
                }
                else if (IsItem(goods_Arr[k].GoodsType))
                {
                    Item item = (Item)goods_Arr[k];
                    tmpSortValue = item.getSortValue();
                    item = null;
                }
                // orderType 0 moves an entry left while its key is smaller than the one before it,
                // giving ascending keys. Any other value moves it left while its key is larger,
                // giving descending keys: [5,9,1] becomes [1,5,9] with 0 and [9,5,1] with 1.
                if (orderType == 0)
                {
                    while (sortValue < tmpSortValue && k >= 0 && k < N)
                    {
                        // The entry at k moves up by one gap, k steps back by a gap and the next
                        // comparison key is reloaded; the break stops before k goes negative.
                        goods_Arr[k + gap] = goods_Arr[k];
                        k -= gap;
                        if (k < 0 || k >= N)
                        {
                            break;
                        }
                        if (goods_Arr[k] == null)
                        {
                            tmpSortValue = int.MaxValue;
                        }
                        else if (IsEquipType(goods_Arr[k].GoodsType))
                        {
                            Equip e = (Equip)goods_Arr[k];
                            tmpSortValue = e.getSortValue();
                            e = null;
                        }
                        else if (IsItem(goods_Arr[k].GoodsType))
                        {
                            Item item = (Item)goods_Arr[k];
                            tmpSortValue = item.getSortValue();
                            item = null;
                        }
                    }
                }
                else
                {
                    while (sortValue > tmpSortValue && k >= 0 && k < N)
                    {
                        goods_Arr[k + gap] = goods_Arr[k];
                        k -= gap;
                        if (k < 0 || k >= N)
                        {
                            break;
                        }
                        if (goods_Arr[k] == null)
                        {
                            tmpSortValue = int.MaxValue;
                        }
                        else if (IsEquipType(goods_Arr[k].GoodsType))
                        {
                            Equip e = (Equip)goods_Arr[k];
                            tmpSortValue = e.getSortValue();
                            e = null;
                        }
                        else if (IsItem(goods_Arr[k].GoodsType))
                        {
                            Item item = (Item)goods_Arr[k];
                            tmpSortValue = item.getSortValue();
                            item = null;
                        }
                    }
                }
                // The held entry drops into the hole left by the shifting; when nothing moved,
                // k+gap is i itself.
                goods_Arr[k + gap] = tmp;
            }
        }
    }

    /// <summary>
    /// IsEquipType treats values 8–10 as equipment, and IsItem treats every other positive value as
    /// an item; getSortValue casts the value to byte.
    /// </summary>
    public enum GOODS_TYPE
    {
        _GOODS_TYPE_consumeItem = 1, //道具
        _GOODS_TYPE_CARD = 2,   //卡片
        _GOODS_TYPE_STUFF = 3,  //材料
        _GOODS_TYPE_TakeAward = 4,  //领取物
        _GOODS_TYPE_GEM_Stone = 5,  //宝石
        _GOODS_TYPE_GIFT = 6, //礼品
        _GOODS_TYPE_SOUL = 7,  //魂珠
        _GOODS_TYPE_Equip_Common = 8, //普通装备
        _GOODS_TYPE_Equip_Gem = 9, //宝石装备
        _GOODS_TYPE_Equip_Fashion = 10, //时装
		_GOODS_TYPE_mapIdentify_Card=11, //地图标识物品
		_GOODS_TYPE_TASK = 12, //任务物品
        _GOODS_TYPE_PET_EQUIP = 13, //宠物装备
        _GOODS_TYPE_RoleSkillBook = 14, //角色技能书
        _GOODS_TYPE_SpecialTask = 15, //特殊任务物品
    }

    /// <summary>
    /// Merges goods into a summary array at the first entry with the same type and number. A
    /// matching equip with the same id gets Count+1, and a matching item adds the new count, so 5
    /// plus 3 becomes 8. Otherwise the goods are prepended as a new entry.
    /// </summary>
    private static void AddGoodsByTypeOrNumber(ref Goods[] goodsArr, Goods goods)
    {
        if (goodsArr == null)
        {
            goodsArr = new Goods[1];
            goodsArr[0] = goods;
        }
        else
        {
            bool isFind = false;
            for (int i = 0; i < goodsArr.Length; i++)
            {
                if (goodsArr[i].goodsType == goods.goodsType && goodsArr[i].number == goods.number)
                {
                    if (IsEquipType(goodsArr[i].goodsType) && goodsArr[i].id == goods.id)
                    {
                        isFind = true;
                        goodsArr[i].Count = goodsArr[i].count + 1;
                    }
                    else if (IsItem(goods.goodsType))
                    {
                        isFind = true;
                        goodsArr[i].Count = goodsArr[i].count + goods.count;
                    }
                    // The loop stops at the first type-and-number match even when neither branch
                    // merged, so equipment with a different id is added as its own entry.
                    break;
                }
            }
            if (!isFind)
            {
                // The array is passed by ref because AddGoodsToArr returns a new array.
                goodsArr = AddGoodsToArr(goodsArr, goods);
            }
        }
    }

    public static List<object> UpdateGoodsByJsonObject(int act, int actType, TinyJSON.JSONObject jsonObject, Role r)
    {
        // Wraps a single change object in a one-element proxy array so that it can go through
        // UpdateGoodsByJson's loop.
        TinyJSON.JSONObject jsonArray = TinyJSON.JSON.MakeProxyArray();
        jsonArray.Add(jsonObject);
        return UpdateGoodsByJson(act, actType, jsonArray, r);
    }

    /// <summary>
    /// 在自己添加物品
    /// </summary>
    public static List<object> UpdateGoodsByJson(int act, int actType, TinyJSON.JSONObject jsonData, Role r)
    {
        try
        {
            // Applies a batch of server changes to r._bagGoods and returns what the player gained
            // as a list of [name, count, icon, binding] lists. The result is null when the payload
            // is null or empty, when an entry cannot be read, or when anything throws.
            if (jsonData != null && jsonData.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                // infoStr records the remaining bag grids before the changes and later after them,
                // and sb collects one text line per change.
                string infoStr = "背包剩余格子：" + r.GetBagSurplusGrid();
                bool isHaveCount0 = false;
                Goods[] getGoodsArr = null;

                List<object> lol = TinyJSON.JSON.MakeArray();
                for (int i = 0; i < jsonData.Count; i++)
                {
                    TinyJSON.JSONObject temp = null;
                    int jsonCount = 0;
                    try
                    {
                        temp = jsonData[i];
                        jsonCount = temp.Count;
                    }
                    catch (Exception)
                    {
                        // An unreadable entry aborts the whole batch and returns null, although
                        // the entries before it have already been applied.
                        return null;
                    }

                    if (temp != null && jsonCount > 0)
                    {
                        if (temp == null || temp.Count <= 0)
                        {
                            continue;
                        }
                        // Each entry carries id, type, num, amount, zone and bind. amount is the
                        // new total, not a delta, and zone 1 means storage.
                        int goodsId = (int)temp["id"];
                        byte goodsType = (byte)temp["type"];
                        int goodsNumber = (int)temp["num"];
                        int goodsCount = (int)temp["amount"];
                        int zone = (int)temp["zone"];
                        byte bind = (byte)temp["bind"];
                        if (IsItem((GOODS_TYPE)goodsType))
                        {
                            // An id of 0 means nothing was stored. With add 2 (the full-bag forced
                            // sale), bound diamonds worth sellPrice times Count are credited: a
                            // sell price of 10 and an amount of 3 give 30.
                            if (goodsId == 0)
                            {
                                int add = (int)temp["add"];
                                if (add == 2)
                                {
                                    #region 背包的空间不足，被迫卖出赚绑钻
                                    Item tempItem = new Item(temp);
                                    int diamond = tempItem.sellPrice * tempItem.Count;
                                    r.AddDiamondOfBind(diamond, act, actType, "获得道具");
                                    sb.Append("获得物品" + tempItem.GoodsName + "，背包空间不足，被迫卖出得绑钻" + diamond + "\r\n");
                                    #endregion
                                }
                            }
                            else
                            {
                                //从包裹中取
                                Item item = (Item)GetGoodsById(goodsId, r, 2);
                                // count becomes the gain: an existing stack of 5 with amount 8
                                // gives 3, while amount 2 gives -3, which records no gain.
                                int count = 0;
                                if (item != null)
                                {
                                    count = goodsCount - item.Count;
                                    sb.Append("物品" + item.GoodsName + "数量：" + item.Count + "->" + goodsCount + "\r\n");
                                    item.Count = goodsCount;
                                    // A total of 0 or less only sets a flag; removal waits until
                                    // every entry is processed, so the array stays unchanged while
                                    // the loop runs.
                                    if (goodsCount <= 0)
                                    {
                                        isHaveCount0 = true;
                                    }
                                    else
                                    {
                                        // zone 1 moves the entry to storage and any other zone
                                        // moves it to the bag; zone and binding are refreshed only
                                        // when the entry stays.
                                        item._isInBag = (zone == 1) ? false : true;
                                        item.Binding = bind;
                                    }
                                }
                                else if (goodsCount > 0)
                                {
                                    // An unknown id with a positive amount becomes a new entry;
                                    // its zone and binding are applied after AddGoodsToBag has
                                    // already sorted it.
                                    count = goodsCount;
                                    item = new Item(temp);
                                    AddGoodsToBag(item, r);
                                    sb.Append("获得新物品" + item.GoodsName + "数量：" + item.Count + "\r\n");
                                    item._isInBag = (zone == 1) ? false : true;
                                    item.Binding = bind;
                                }

                                if (count > 0)
                                {
                                    // The summary holds a separate Item that carries only the gain
                                    // and is merged per type and number, so two stacks of the same
                                    // goods gaining 3 and 2 show as one line of 5.
                                    Item addItem = new Item(goodsType, goodsNumber, count);
                                    addItem.Binding = bind;
                                    item._isInBag = (zone == 1) ? false : true;
                                    AddGoodsByTypeOrNumber(ref getGoodsArr, addItem);
                                    // Act 901 also advances buy-item task goals by the gained
                                    // amount.
                                    if (act == 901)
                                    {
                                        TaskManager.GetInstance().UpdateTaskArr_Progress(r, Task.TYPE_FinishCond.Type_BuyItem, addItem);
                                    }
                                    // EasyToWearEquipUI receives whatever
                                    // GameTools.GetFitConditionItem returns for the gained amount.
                                    EasyToWearEquipUI.AddGoodsList(GameTools.GetFitConditionItem(goodsType, goodsNumber, goodsId, count));
                                }
                            }
                            // Runs after every item entry, forced sales included, and then calls
                            // IsStopAutoMove_KillEnemy on the game instance.
                            TaskManager.GetInstance().UpdateAcceptedTask(r);
                            Games.Game.GetInstance().IsStopAutoMove_KillEnemy();
                        }
                        else if (IsEquipType((GOODS_TYPE)goodsType))
                        {
                            if (goodsId == 0)
                            {
                                int add = (int)temp["add"];
                                if (add == 2)
                                {
                                    #region 背包的空间不足，被迫卖出赚绑钻
                                    // A forced sale of equipment builds a temporary object of the
                                    // matching class only to price and name it; that object never
                                    // enters the bag.
                                    Equip tempEquip = null;
                                    if (goodsType == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                                    {
                                        tempEquip = new Equip_Com(temp);
                                    }
                                    else if (goodsType == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
                                    {
                                        tempEquip = new Equip_Fashion(temp);
                                    }
                                    else if (goodsType == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
                                    {
                                        tempEquip = new Equip_Gem(temp);
                                    }
                                    int diamond = tempEquip.SellPrice * tempEquip.Count;
                                    r.AddDiamondOfBind(diamond, act, actType, "获得装备");
                                    sb.Append("获得装备" + tempEquip.GoodsName + "，背包空间不足，被迫卖出得绑钻" + diamond + "\r\n");
                                    #endregion
                                }
                            }
                            else
                            {
                                // addEquip is a fresh equip built from the catalogue number for
                                // the summary, so the summary never holds the same object as the
                                // bag.
                                Equip addEquip = null;

                                Equip equip = (Equip)GetGoodsById(goodsId, r, 2);
                                if (equip != null)
                                {
                                    // Existing equipment only has its Count, zone and binding
                                    // updated; it adds no summary entry and no task progress.
                                    sb.Append("装备" + equip.GoodsName + "数量：" + equip.Count + "->" + goodsCount + "\r\n");
                                    equip.Count = goodsCount;
                                    if (goodsCount <= 0)
                                    {
                                        isHaveCount0 = true;
                                    }
                                    else
                                    {
                                        equip._isInBag = (zone == 1) ? false : true;
                                        equip.Binding = bind;
                                    }
                                }
                                else
                                {
                                    if (goodsType == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                                    {
                                        equip = new Equip_Com(temp);
                                        // Common equipment is built with the extra arguments 1, 1,
                                        // while fashion and gem equipment take only the number.
                                        addEquip = new Equip_Com(goodsNumber, 1, 1);
                                    }
                                    else if (goodsType == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
                                    {
                                        equip = new Equip_Fashion(temp);
                                        addEquip = new Equip_Fashion(goodsNumber);
                                    }
                                    else if (goodsType == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
                                    {
                                        equip = new Equip_Gem(temp);
                                        addEquip = new Equip_Gem(goodsNumber);
                                    }
                                    AddGoodsToBag(equip, r);
                                    // Every new equip advances get-equip task goals, and with act
                                    // 901 it also advances buy-item goals.
                                    TaskManager.GetInstance().UpdateTaskArr_Progress(r, Task.TYPE_FinishCond.Type_GetEquip, equip);
                                    sb.Append("获得新装备" + equip.GoodsName + "数量：" + equip.Count + "\r\n");
                                    equip._isInBag = (zone == 1) ? false : true;
                                    equip.Binding = bind;
                                    if (addEquip != null)
                                    {
                                        AddGoodsByTypeOrNumber(ref getGoodsArr, addEquip);
                                        if (act == 901)
                                        {
                                            TaskManager.GetInstance().UpdateTaskArr_Progress(r, Task.TYPE_FinishCond.Type_BuyItem, addEquip);
                                        }
                                    }
                                    EasyToWearEquipUI.AddGoodsList(GameTools.GetFitConditionEquip(equip));
                                }
                            }
                        }
                    }
                }

                Sdk.Print.printString("isHaveCount0=" + isHaveCount0);
                if (isHaveCount0)
                {
                    // The walk goes backward so that removing index i does not shift entries not
                    // yet visited. RemoveOneFromArr returns null when the last entry goes, which
                    // leaves r._bagGoods null.
                    for (int i = r._bagGoods.Length - 1; i >= 0; i--)
                    {
                        if (r._bagGoods[i].Count <= 0)
                        {
                            r._bagGoods = RemoveOneFromArr(r._bagGoods, i);
                        }
                    }
                }
                infoStr += "->" + r.GetBagSurplusGrid();

                // Summary names have '|' removed but carry no color tag, and Binding is cast to
                // int for the JSON list.
                for (int i = 0; getGoodsArr != null && i < getGoodsArr.Length; i++)
                {
                    lol.Add(new List<object>
                    {
                        getGoodsArr[i].name.Replace("|", string.Empty),
                        getGoodsArr[i].Count,
                        getGoodsArr[i].GetIcon(),
                        (int)getGoodsArr[i].Binding
                    });
                }
                getGoodsArr = null;
                // Acts 502 and 2652 open EasyToWearEquipUI after it has been given the new goods
                // during the loop.
                if (act == 502 || act == 2652)
                {
                    EasyToWearEquipUI.OpenUI();
                }
                sb.Append(string.Empty + infoStr);
                return lol;
            }
        }
        catch (Exception ex)
        {
            // Any exception is printed, and the method falls through to return null.
            Sdk.Print.printException(ex);
        }
        return null;
    }
}
