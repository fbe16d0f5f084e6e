/*
 * Holds the gem (宝石) item table and builds gem items from it, using the same pattern as the
 * fashion table. ReadFileData reads the "gem:" block of /Data/gem.txt into parallel static arrays
 * only once. Load copies a row's icon, prices, texts, attribute pairs, durability and group into
 * the item. The server JSON constructor loads the row when info has three elements, then replaces
 * the current durability with the server value. GetAddValueByType answers only for the
 * element-attribute category.
 */
using TinyJSON;
using UnityEngine;

/// <summary>
/// 宝石
/// </summary>
public class Equip_Gem : Equip
{
    private static string TAG = "Gem";

    /// <summary>
    /// Static arrays are table columns kept in step by row index, and each index is one row of
    /// gem.txt.
    /// </summary>
    private static int[] intArr_number;

    private static string[] strArr_name;

    private static string[] strArr_path;

    private static int[][][] intArr3_addInfor;
    private int[][] intArr2_addInfor;

    private static int[] intArr_durability;

    /// <summary>
    /// 品质
    /// </summary>
    private static int[] intArr_rarity;

    private static int[] intArr_bindingStyle;

    private static int[] intArr_buy;

    private static int[] intArr_sell;

    private static string[] strArr_origin;

    private static string[] strArr_infor;

    private static int[] intArr_group;

    /// <summary>
    /// Load sets both current and maximum durability from the same table column; only the server
    /// constructor makes them differ.
    /// </summary>
    private int _durabilityMax;

    private int _durabilityCur;

    private int _group;

    /// <summary>
    /// 策划表格
    /// </summary>
    /// <param name="int_num"></param>
    public Equip_Gem(int int_num)
    {
        Number = int_num;
        Load(int_num);
    }

    /// <summary>
    /// 后端Mapping
    /// </summary>
    /// <param name="jsonData_server"></param>
    public Equip_Gem(JSONObject jsonData_server)
    {
        // A null input leaves all fields at their defaults.
        if (jsonData_server == null)
        {
            return;
        }

        // amount
        int int_count = (int)jsonData_server["amount"];
        Count = int_count;

        // bind
        byte binding = (byte)jsonData_server["bind"];
        Binding = binding;

        // zone is read only for seven-entry objects; zone 1 means not in the bag.
        if (jsonData_server.Count == 7)
        {
            // zone
            int zone = (int)jsonData_server["zone"];
            _isInBag = zone != 1;
        }

        // info
        JSONObject jsonData_info = jsonData_server["info"];
        if (jsonData_info == null)
        {
            return;
        }
        // Three-element info is [id, number, current durability]. Load must run first, because it
        // resets _durabilityCur to the table value.
        if (jsonData_info.Count == 3)
        {
            // id
            int int_id = (int)jsonData_info[0];

            // number
            int int_number = (int)jsonData_info[1];

            Id = int_id;
            Number = int_number;
            Load(int_number);

            _durabilityCur = (int)jsonData_info[2];
        }
        else if (jsonData_info.Count == 5)
        {
            // number
            int int_number = (int)jsonData_info[1];

            GoodsType = GOODS_TYPE._GOODS_TYPE_Equip_Gem;
            Id = int_number;
        }
    }

    /// <summary>
    /// 宝石的最大耐久度
    /// </summary>
    public int DurabilityMax
    {
        get { return _durabilityMax; }
        set { _durabilityMax = value; }
    }


    /// <summary>
    /// 宝石的当前耐久度
    /// </summary>
    public int DurabilityCur
    {
        get { return _durabilityCur; }
        set { _durabilityCur = value; }
    }

    public int Group
    {
        get { return _group; }
        set { _group = value; }
    }

    /// <summary>
    /// 通过宝石编号返回宝石名称
    /// </summary>
    /// <param name="int_number"></param>
    /// <returns></returns>
    public static string GetNameByNumber(int int_number)
    {
        int int_index = Sdk.Tools.getIndexByInt(intArr_number, int_number);
        // Bounds are checked against strArr_name, so an unloaded table or unknown number returns
        // null.
        if (strArr_name != null && 0 <= int_index && int_index < strArr_name.Length)
        {
            return strArr_name[int_index];
        }
        return null;
    }

    /// <summary>
    /// 通过宝石编号返回宝石图片路径
    /// </summary>
    /// <param name="int_number"></param>
    /// <returns></returns>
    public static string GetPathByNumber(int int_number)
    {
        int int_index = Sdk.Tools.getIndexByInt(intArr_number, int_number);
        // Only a negative index counts as not found.
        if (int_index >= 0)
        {
            return strArr_path[int_index];
        }
        return null;
    }

    /// <summary>
    /// 策划表格
    /// </summary>
    /// <param name="int_num"></param>
    public void Load(int int_num)
    {
        if (intArr_number == null)
        {
            return;
        }

        GoodsType = GOODS_TYPE._GOODS_TYPE_Equip_Gem;

        // The style is set to 4 even when the number is not in the table.
        SetSytle(4);
        int int_index = Sdk.Tools.getIndexByInt(intArr_number, int_num);
        if (int_index >= 0)
        {
            SetIcon(strArr_path[int_index]);

            BuyPrice = intArr_buy[int_index];

            GoodsName = strArr_name[int_index];

            Note = strArr_infor[int_index];

            SellPrice = intArr_sell[int_index];

            Source = strArr_origin[int_index];

            SetAddInfor(intArr3_addInfor[int_index]);

            // A fresh gem starts at full durability: the current value equals the maximum.
            _durabilityCur = intArr_durability[int_index];
            _durabilityMax = intArr_durability[int_index];
            _group = intArr_group[int_index];
        }
    }

    /// <summary>
    /// 策划表格
    /// </summary>
    public static void ReadFileData()
    {
        // Loads only once; Clear must be called before a second read takes effect.
        if (intArr_number != null)
        {
            return;
        }

        Clear();
        var strConfig = Sdk.Tools.readTextFile("/Data/gem.txt");
        if (strConfig != null)
        {
            Sdk.Print.printString(TAG+"=============ReadFileData()=================");
            string[][] strArr2 = Sdk.Tools.getStrLineArrEx2(strConfig, "gem:", "end", null, "\t");
            if (strArr2 != null)
            {
                // Slots are written at intArr_number.Length - 1, keeping attributes aligned with
                // the accepted rows.
                intArr3_addInfor = new int[strArr2.Length][][];
                for (int i = 0; i < strArr2.Length; i++)
                {
                    // Rows with fewer than 11 columns are skipped, so they take no index in any
                    // column.
                    if (strArr2[i] != null && strArr2[i].Length >= 11)
                    {
                        intArr_number = Sdk.Tools.addToIntArr(intArr_number, Sdk.Tools.str2int(strArr2[i][0])); // number
                        strArr_name = Sdk.Tools.addToStrArr(strArr_name, strArr2[i][1]); // name
                        strArr_path = Sdk.Tools.addToStrArr(strArr_path, strArr2[i][2]); // icon

                        intArr_group = Sdk.Tools.addToIntArr(intArr_group, Sdk.Tools.str2int(strArr2[i][3])); // group

                        intArr3_addInfor[intArr_number.Length - 1] = Sdk.Tools.splitStrToIntArr2(strArr2[i][4], "|", ","); // addinfo

                        intArr_durability = Sdk.Tools.addToIntArr(intArr_durability, Sdk.Tools.str2int(strArr2[i][5])); // durability

                        intArr_rarity = Sdk.Tools.addToIntArr(intArr_rarity, Sdk.Tools.str2int(strArr2[i][6])); // rarity = quality

                        intArr_buy = Sdk.Tools.addToIntArr(intArr_buy, Sdk.Tools.str2int(strArr2[i][7])); // buyprice

                        intArr_sell = Sdk.Tools.addToIntArr(intArr_sell, Sdk.Tools.str2int(strArr2[i][8])); // sellprice

                        strArr_origin = Sdk.Tools.addToStrArr(strArr_origin, strArr2[i][9]); // source

                        strArr_infor = Sdk.Tools.addToStrArr(strArr_infor, strArr2[i][10]); // info
                    }
                }
            }
        }
    }

    private void SetAddInfor(int[][] intArr2_addInfor)
    {
        this.intArr2_addInfor = intArr2_addInfor;
    }

    public int[][] GetAddInfor()
    {
        return intArr2_addInfor;
    }

    /// <summary>
    /// For any category other than First_T_Add_elementAttri, the result is 0. Pairs shorter than
    /// two are skipped, and the first matching type wins: {{2,15},{5,8}} with type 5 gives 8.
    /// </summary>
    public int GetAddValueByType(GameTools.First_T t, int int_type)
    {
        if (t == GameTools.First_T.First_T_Add_elementAttri)
        {
            for (int i = 0; intArr2_addInfor != null && i < intArr2_addInfor.Length; ++i)
            {
                if (intArr2_addInfor[i] != null && intArr2_addInfor[i].Length >= 2 &&
                    int_type == intArr2_addInfor[i][0])
                {
                    return intArr2_addInfor[i][1];
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// 清理
    /// </summary>
    public static void Clear()
    {
        // Nulls every column, so the next ReadFileData call reads the file again.
        intArr_number = null;
        strArr_name = null;
        strArr_path = null;
        intArr3_addInfor = null;
        intArr_durability = null;
        intArr_rarity = null;
        intArr_bindingStyle = null;
        intArr_buy = null;
        intArr_sell = null;
        strArr_origin = null;
        strArr_infor = null;
        intArr_group = null;
    }
}
