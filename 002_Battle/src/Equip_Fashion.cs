/*
 * Holds the fashion (时装) item table and builds fashion items from it. ReadFileData parses the
 * "fashion:" block of /Data/fashion.txt into parallel static arrays, one entry per accepted row.
 * Load and the static lookups find a number's row index and read the other columns at that index.
 * Items come from a table number or from server JSON; JSON whose info has three elements also
 * carries an expiry time. While that time is in the future, the constructor registers a
 * MyTimeManager countdown. When it fires, MyGameListener removes the countdown, posts an expiry
 * message and refreshes attribute panels if the item is worn. Load does nothing until ReadFileData
 * has filled intArr_number.
 */
using TinyJSON;
using UnityEngine;

/// <summary>
/// 时装
/// </summary>
public class Equip_Fashion : Equip
{
    private static string TAG = "Equip_Fashion";
    /// <summary>
    /// Static arrays are table columns kept in step by row index: the same index in intArr_number
    /// and in each other static array describes one row. The matching instance fields hold one
    /// item's copy.
    /// </summary>
    private static int[] intArr_number;
    private int int_number;

    private static string[] strArr_name;
    private string str_name;

    private static string[] strArr_path;

    private static int[] intArr_suitGender;
    private int int_suitGender;

    private static byte[][] byteArr2_professions;
    private byte[] byteArr_professions;

    private int int_model;
    private static string[] intArr_model;

    /// <summary>
    /// Per row, a list of attribute pairs; GetAddValueByType reads each pair as [type, value].
    /// </summary>
    private static int[][][] intArr3_addInfor;
    private int[][] intArr2_addInfor;

    /// <summary>
    /// 品质
    /// </summary>
    private static int[] intArr_rarity;

    private static int[] intArr_sell;

    private static string[] strArr_origin;

    private static string[] strArr_infor;

    /// <summary>
    /// Expiry time converted by Sdk.Tools.JavaTimeToUnityTime and compared with
    /// GameData.GetServerTime(); GetTimeOutStr treats the difference as milliseconds. It stays 0
    /// unless the server info has three elements.
    /// </summary>
    private long long_validity;

    /// <summary>
    /// Countdown registered with MyTimeManager while the item is unexpired; it is set back to null
    /// once removed.
    /// </summary>
    private MyTimeManager.MyTime _myTime_remain;
    public MyTimeManager.MyTime MyTime_remain;

    /// <summary>
    ///  策划表格
    /// </summary>
    /// <param name="int_num"></param>
    public Equip_Fashion(int int_num)
    {
        // Number is set even when Load returns early because the table is not loaded yet.
        Number = int_num;
        Load(int_num);
    }

    /// <summary>
    /// 后端数据 Mapping
    /// </summary>
    /// <param name="jsonData_server"></param>
    public Equip_Fashion(JSONObject jsonData_server)
    {
        // A null input leaves every field at its default and registers no countdown.
        if (jsonData_server == null)
        {
            return;
        }

        // amount
        int int_count = (int)jsonData_server["amount"];
        Count = int_count;

        // bind
        var binding = (byte)jsonData_server["bind"];
        Binding = binding;

        // zone is read only when the server object has exactly seven entries; zone 1 marks the
        // item as not in the bag, and any other value marks it as in the bag.
        if (jsonData_server.Count == 7)
        {
            // zone
            int zone = (int)jsonData_server["zone"];
            _isInBag = zone != 1;
        }

        // info
        var jsonData_info = jsonData_server["info"];
        if (jsonData_info == null)
        {
            return;
        }
        // Three-element info is [id, number, expiry] and loads the table row. Five-element info
        // only stores its second element as Id, skips Load and leaves the expiry at 0.
        if (jsonData_info.Count == 3)
        {
            // id
            int int_id = (int)jsonData_info[0];

            // number
            int int_number = (int)jsonData_info[1];

            // Validity
            long_validity = Sdk.Tools.JavaTimeToUnityTime((long)jsonData_info[2]);

            Id = int_id;
            Number = int_number;
            Load(int_number);
        }
        else if (jsonData_info.Count == 5)
        {
            // number
            int int_number = (int)jsonData_info[1];

            GoodsType = GOODS_TYPE._GOODS_TYPE_Equip_Fashion;
            Id = int_number;
        }

        // 后端测试
        if (IsTimeOut())
        {
            if (_myTime_remain != null)
            {
                MyTimeManager.GetInstance().RemoveTime(_myTime_remain);
                _myTime_remain = null;
            }
        }
        else
        {
            // 计时器
            var timeremain = Long_validity - GameData.GetServerTime();
            // The countdown is in whole seconds, rounded up so it does not fire early: 90,500 ms
            // remaining gives 90 + 1 = 91 s. The listener receives this item as objEx.
            _myTime_remain = new MyTimeManager.MyTime((long)(timeremain / 1000) + 1, new MyGameListener(Id, string.Empty, this), 0);
            MyTimeManager.GetInstance().AddTime(_myTime_remain);
        }
    }

    /// <summary>
    /// 服务端到期时间
    /// </summary>
    public long Long_validity
    {
        get { return long_validity; }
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

        GoodsType = GOODS_TYPE._GOODS_TYPE_Equip_Fashion;

        // The style is set to 5 even when the number is missing from the table; a missing number
        // changes only GoodsType and the style.
        SetSytle(5);
        int int_index = Sdk.Tools.getIndexByInt(intArr_number, int_num);
        if (-1 < int_index && int_index < intArr_number.Length)
        {
            SetIcon(strArr_path[int_index]);

            GoodsName = strArr_name[int_index];

            Note = strArr_infor[int_index];

            SellPrice = intArr_sell[int_index];

            Source = strArr_origin[int_index];

            RareDegree = intArr_rarity[int_index];

            SetAddInfor(intArr3_addInfor[int_index]);

            SetGender(intArr_suitGender[int_index]);

            SetProfessions(byteArr2_professions[int_index]);
        }
    }

    /// <summary>
    /// 策划表格
    /// </summary>
    public static void ReadFileData()
    {
        Sdk.Print.printString(TAG+"=============ReadFileData()=================");
        // Clear runs first because the addTo helpers append to the arrays they are given.
        Clear();
        var str_file = Sdk.Tools.readTextFile("/Data/fashion.txt");
        if (str_file != null)
        {
            var strArr2 = Sdk.Tools.getStrLineArrEx2(str_file, "fashion:", "end", null, "\t");
            if (strArr2 != null)
            {
                // The array is sized for every parsed line. Entries are written at
                // intArr_number.Length - 1, so each slot lines up with the accepted row's index.
                // Rows skipped for being short leave null slots at the end.
                intArr3_addInfor = new int[strArr2.Length][][];
                for (int i = 0; i < strArr2.Length; i++)
                {
                    // Rows with fewer than 11 columns are skipped. Columns are: number, name,
                    // icon, gender, professions (comma separated), model, attributes, rarity, sell
                    // price, source, info.
                    if (strArr2[i] != null && strArr2[i].Length >= 11)
                    {
                        intArr_number = Sdk.Tools.addToIntArr(intArr_number, Sdk.Tools.str2int(strArr2[i][0]));
                        strArr_name = Sdk.Tools.addToStrArr(strArr_name, strArr2[i][1]);
                        strArr_path = Sdk.Tools.addToStrArr(strArr_path, strArr2[i][2]);
                        intArr_suitGender = Sdk.Tools.addToIntArr(intArr_suitGender, Sdk.Tools.str2int(strArr2[i][3]));
                        byteArr2_professions = Sdk.Tools.addToByteArr2(byteArr2_professions,
                            Sdk.Tools.splitStrToByteArr(strArr2[i][4], ","));
                        intArr_model = Sdk.Tools.addToStrArr(intArr_model, strArr2[i][5]);
                        intArr3_addInfor[intArr_number.Length - 1] = Sdk.Tools.splitStrToIntArr2(strArr2[i][6], "|", ",");
                        intArr_rarity = Sdk.Tools.addToIntArr(intArr_rarity, Sdk.Tools.str2int(strArr2[i][7]));
                        intArr_sell = Sdk.Tools.addToIntArr(intArr_sell, Sdk.Tools.str2int(strArr2[i][8]));
                        strArr_origin = Sdk.Tools.addToStrArr(strArr_origin, strArr2[i][9]);
                        strArr_infor = Sdk.Tools.addToStrArr(strArr_infor, strArr2[i][10]);
                    }
                }
                Sdk.Print.printArray(intArr3_addInfor,"intArr3_addInfor =============================================>");
            }
        }
    }

    /// <summary>
    /// 通过假装的编号返回专属的性别限制
    /// </summary>
    /// <param name="int_num"></param>
    /// <returns></returns>
    public static int GetGenderByNum(int int_num)
    {
        // Both an unloaded table and an unknown number return 0, so callers cannot tell them apart
        // from a row whose gender is 0.
        if (intArr_number == null)
        {
            Sdk.Print.printString(TAG+"-->GetGenderByNum()==>null==intArr_number");
            return 0;
        }

        var int_index = Sdk.Tools.getIndexByInt(intArr_number, int_num);
        if (-1 < int_index && int_index < intArr_number.Length)
        {
            return intArr_suitGender[int_index];
        }
        Sdk.Print.printString(TAG+"-->GetGenderByNum()==>mismatch condition");
        return 0;
    }

    /// <summary>
    /// 通过时装编号获取对应的模型资源路径
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string GetModelPathByNumber(int num)
    {
        // Only a negative index counts as not found; the result is the row's model column.
        var index = Sdk.Tools.getIndexByInt(intArr_number, num);
        if (index >= 0)
        {
            return intArr_model[index];
        }
        return null;
    }

    public static string GetNameByNumber(int int_number)
    {
        // Same lookup as GetModelPathByNumber, returning the name column or null.
        var int_index = Sdk.Tools.getIndexByInt(intArr_number, int_number);
        if (int_index >= 0)
        {
            return strArr_name[int_index];
        }
        return null;
    }

    public static string GetPathByNumber(int int_number)
    {
        // Same lookup, returning the icon path column or null.
        var int_index = Sdk.Tools.getIndexByInt(intArr_number, int_number);
        if (int_index >= 0)
        {
            return strArr_path[int_index];
        }
        return null;
    }

    /// <summary>
    /// 通过时装的编号返回时装的职业限制信息
    /// </summary>
    /// <param name="int_num"></param>
    /// <returns></returns>
    public static byte[] GetProfessByNum(int int_num)
    {
        if (intArr_number == null)
        {
            return null;
        }

        int int_index = Sdk.Tools.getIndexByInt(intArr_number, int_num);
        if (-1 < int_index && int_index < intArr_number.Length)
        {
            // Returns the array stored in the table itself, so changing it changes the table
            // entry.
            return byteArr2_professions[int_index];
        }
        return null;
    }

    private void SetGender(int int_gender)
    {
        int_suitGender = int_gender;
    }

    public int GetEqSuitGender()
    {
        return int_suitGender;
    }

    private void SetAddInfor(int[][] intArr2_addInfor)
    {
        this.intArr2_addInfor = intArr2_addInfor;
    }

    public int[][] GetAddInfor()
    {
        return intArr2_addInfor;
    }

    // 选择对应对象的生命值、魔法值、攻击力、防御力等属性值
    public int GetAddValueByType(int int_type)
    {
        if (intArr2_addInfor == null)
        {
            return 0;
        }
        else
        {
            for (int i = 0; i < intArr2_addInfor.Length; ++i)
            {
                if (int_type == intArr2_addInfor[i][0])
                {
                    return intArr2_addInfor[i][1];
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 剩余时间
    /// </summary>
    /// <returns></returns>
    public string GetTimeOutStr()
    {
        // Remaining time in milliseconds; it is negative once expired.
        var long_remaintime = Long_validity - GameData.GetServerTime(); // 毫秒

        // Each unit is derived by integer division: 90,000,000 ms gives day 1; 5,400,000 ms gives
        // day 0, hour 1, min 30.
        var day = (int)((long_remaintime / 1000 / 60 / 60) / 24);
        var hour = (int)((long_remaintime / 1000 / 60 / 60) % 24);
        var min = (int)((long_remaintime / 1000 / 60) % 60);
        var sec = (int)((long_remaintime / 1000) % 60);

        var strTime = string.Empty;
        // Only the largest non-zero unit is shown, so 90,000,000 ms becomes "1天" and 5,400,000 ms
        // becomes "1小时30分".
        if (day > 0)
        {
            strTime = day + "天";
        }
        else if (hour > 0)
        {
            strTime = hour + "小时" + min + "分";
        }
        else if (min > 0)
        {
            strTime = min + "分";
        }
        else if (sec > 0)
        {
            strTime = "即将过期";
        }
        else
        {
            strTime = "已过期";
        }

        return strTime;
    }

    /// <summary>
    /// 判断当前装备(时装)是否超时
    /// </summary>
    /// <returns></returns>
    public bool IsTimeOut()
    {
        // Expiry equal to the server time already counts as expired.
        return Long_validity <= GameData.GetServerTime();
    }

    /// <summary>
    /// 清理
    /// </summary>
    public static void Clear()
    {
        // ReadFileData calls this before appending rows.
        intArr_number = null;
        strArr_name = null;
        strArr_path = null;
        intArr3_addInfor = null;
        intArr_rarity = null;
        intArr_sell = null;
        strArr_origin = null;
        strArr_infor = null;
        intArr_suitGender = null;
    }

    /// <summary>
    /// Timer callback for one fashion item; the constructor passes the item as objEx.
    /// </summary>
    public class MyGameListener : GameListener
    {
        public MyGameListener(int act = 0, string strData = "", object objEx = null)
            : base(act, strData, objEx)
        {
        }

        public override void callBack(int act, string strData, object objEx)
        {
            // objEx is always the Equip_Fashion passed by the constructor.
            Equip_Fashion eqtmp = (Equip_Fashion)objEx;

            // 计时器 在循环中删除，会报错
            if (eqtmp._myTime_remain != null)
            {
                MyTimeManager.GetInstance().RemoveTime(eqtmp._myTime_remain);
                eqtmp._myTime_remain = null;

                // A worn item also changes stats, so the HP/MP panel and the attribute panels are
                // refreshed before the message.
                if (eqtmp.IsInRole) //在人物身上
                {
                    //刷新战斗力
                    MainUI.GetInstance().UpdateHpMpExpLv(null);
                    PropUI.SetUIAttrite();
                    ProEquipUI.SetUIAttrite();
                    LineupUI.SetUIAttrite();
                    MyMessageManager.GetInstance().AddMessage("时装过期", "穿在身上的" + eqtmp.GoodsName + "已过期", 1);
                }
                else
                {
                    MyMessageManager.GetInstance().AddMessage("时装过期", "背包中" + eqtmp.GoodsName + "已过期", 1);
                }
            }
        }
    }
}
