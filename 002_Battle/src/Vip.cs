using Sdk;

/// <summary>
/// The VIP table, read from /Data/vip.txt, section "vip:" to "end", one row a VIP level
/// (tab-separated): level, recharge diamonds needed to reach it, description, then the maximum
/// times of each VipType (in the enum's order), then one 0/1 column a VipFuncType (in the enum's
/// order, 1 = the level has the function).
/// </summary>
public class Vip
{
    /// <summary>
    /// Counts that grow with the VIP level.
    /// </summary>
    public enum VipType
    {
        VipType_buyMoneyTimes,
        VipType_buyVitalityTimes,
        VipType_copyMapResetTimes,
        VipType_npcGiveTimes,
        VipType_auctionGoodsCount,
        VipType_bagPetCount,
        VipType_GemShopRefreshTimes,
    }

    /// <summary>
    /// Functions that open at some VIP level.
    /// </summary>
    public enum VipFuncType
    {
        VipFType_vipStrengthenAndRecast,
        VipFType_oneKeyCompleteRun,
        VipFType_simpleBattle,
        VipFType_mallGive,
        VipFType_gemShopRefreshTimesArr,
        VipFType_homeAccelerateFarmland,
    }

    private const int firstTimesColumn = 3;
    private static int[] lvs;
    private static int[] rechargeDiamonds;
    private static string[] describes;
    private static int[][] values;

    public static void ReadFileData()
    {
        string text = Tools.readTextFile("/Data/vip.txt");
        if (text == null)
        {
            return;
        }
        string[][] arr = Tools.getStrLineArrEx2(text, "vip:", "end", null, "\t");
        lvs = new int[arr.Length];
        rechargeDiamonds = new int[arr.Length];
        describes = new string[arr.Length];
        values = new int[arr.Length][];
        for (int i = 0; i < arr.Length; i++)
        {
            lvs[i] = Tools.str2int(arr[i][0]);
            rechargeDiamonds[i] = Tools.str2int(arr[i][1]);
            describes[i] = arr[i][2];
            values[i] = new int[arr[i].Length - firstTimesColumn];
            for (int j = 0; j < values[i].Length; j++)
            {
                values[i][j] = Tools.str2int(arr[i][firstTimesColumn + j]);
            }
        }
    }

    private static int GetIndexByLv(int vipLv)
    {
        return lvs == null ? -1 : Tools.getIndexByInt(lvs, vipLv);
    }

    public static byte GetMaxVipLv()
    {
        byte max = 0;
        for (int i = 0; lvs != null && i < lvs.Length; i++)
        {
            if (lvs[i] > max)
                max = (byte)lvs[i];
        }
        return max;
    }

    /// <summary>
    /// Recharge diamonds needed to reach vipLv; 0 for a level that isn't in the table.
    /// </summary>
    public static int GetRechargeDiamond(int vipLv)
    {
        int index = GetIndexByLv(vipLv);
        return index >= 0 ? rechargeDiamonds[index] : 0;
    }

    public static string GetVipDescribe(int vipLv)
    {
        int index = GetIndexByLv(vipLv);
        return index >= 0 ? describes[index] : string.Empty;
    }

    public static int GetFunctionMaxTimesByCurVip(VipType type, int vipLv)
    {
        int index = GetIndexByLv(vipLv);
        return index >= 0 ? values[index][(int)type] : 0;
    }

    /// <summary>
    /// The lowest VIP level that has the function; one above the highest level when none has it.
    /// </summary>
    public static int GetVipFunctionOpenVipLv(VipFuncType type)
    {
        int column = System.Enum.GetValues(typeof(VipType)).Length + (int)type;
        int openLv = GetMaxVipLv() + 1;
        for (int i = 0; lvs != null && i < lvs.Length; i++)
        {
            if (values[i][column] == 1 && lvs[i] < openLv)
                openLv = lvs[i];
        }
        return openLv;
    }
}
