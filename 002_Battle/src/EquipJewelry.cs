/*
 * Holds the gem tables read once from /Data/equip_jewelry.txt and the per-role gem source stands.
 * Each table is a set of parallel arrays: a key array such as jewelSrcNums is searched with
 * Tools.getIndexByInt, and the index found selects the row in the matching name, price, condition
 * or icon arrays. InitJewelStandInfo gives a role JewelStandMax stands numbered from 1, each
 * taking its open condition from the loaded table, and then fills them from server JSON. Lookups
 * fall back to string.Empty, null or 0 when a number is not found, and ReadFileData needs to run
 * first so that SetStandNum can find each stand's condition.
 */
using UnityEngine;
using Sdk;
using TinyJSON;
using System.Collections.Generic;

// 宝石类 （装备宝石孔内镶嵌），放在文件中统一管理。
public class EquipJewelry
{
	#region 数据区
	
    /// <summary>
    /// InitJewelStandInfo applies server data only when it has exactly this many entries.
    /// </summary>
    public const int JewelStandMax = 6;
    
    // 宝石来源相关数据
    static int[] jewelSrcNums;
    static string[] jewelSrcNames;
    static int[][] jewelSrcPrices;
    static int[][] jewelLimits;

    // 刷新价格影射表
    static int[] refreshLowers;
    static int[] refreshUppers;
    static int[] refreshSpends;

    // 装备宝石来源位置开启数据
    static int[] jewelStandNums;
    static int[][] standOpenCons;

    // 可洗练到的宝石相关数据
    static int[] refineJewelSrcNums;			// 可洗练的宝石编号
    /// <summary>
    /// refineDstJewelTypes[i] and refineDstNeeds[i] are themselves parallel: the need at position k
    /// belongs to the type at position k.
    /// </summary>
    static int[][] refineDstJewelTypes;			// 可洗练到宝石类型
    static int[][] refineDstNeeds;
	
    /// <summary>
    /// Key array for refineDstIcons, refineDstNames and refineDstNotes.
    /// </summary>
    static int[] refineInfoDstTypes;

    // 显示文本信息！
    static string[] refineDstIcons;
    static string[] refineDstNames;
    static string[] refineDstNotes;
	
	#endregion
	
	#region 静态类
	
	// 宝石来源方位结构
    public class JewelStand
    {
        public int standNum;                // 宝石来源位置编号
        /// <summary>
        /// Stays null when the stand number is not in the openCondition section.
        /// </summary>
        public int[] openCondition;         // 开启此来源位置所需的元素属性最小值

        public int jewelSrcNum;             // 已经开启的宝石来源，不符合条件时，自动为空；
        public int jewelSrcAmount;          // 宝石数量

        public bool isGot;                  // 是否已经领取宝石
        public bool isLock;					// 是否被锁定	

        public void SetStandNum(int num)
        {
            standNum = num;
            
			// The stand number, not its position, is looked up, so the condition row comes from
			// whichever table row carries that number.
			int index = Tools.getIndexByInt(jewelStandNums, num);
			Print.printString(" index = " + index + " standOpenCons = " + standOpenCons + " num = " + num);
			
            if (index > -1)
            {
                if (standOpenCons != null) { openCondition = standOpenCons[index]; }
            }
        }

        /// <summary>
        /// data holds source number, amount and a got flag, where only 1 counts as got; a null
        /// entry locks the stand and leaves its other fields as they were.
        /// </summary>
        public void SetJson(JSONObject data)
        {
            if (data != null) {				
                isLock = false;
                jewelSrcNum = (int)data[0];
                jewelSrcAmount = (int)data[1];
                isGot = ((int)data[2] == 1)?true:false;
			}else
			{
				// 该位置关闭
                isLock = true;
			}
        }
    }
	
	#endregion

	#region 静态方法区域 

    /// <summary>
    /// 初始化玩家的宝石来源状态
    /// </summary>
    /// <param name="role"></param>
    /// <param name="data"></param>
    public static void InitJewelStandInfo(Role role, JSONObject data)
    {
        if (role != null)
        {
            // Stands are created only on the first call for a role, numbered 1 to JewelStandMax;
            // later calls just refresh their state.
            if (role.JewelStands == null)
            {
                role.JewelStands = new List<JewelStand>();

                JewelStand stand;
                for (int i = 0; i < JewelStandMax; i++)
                {
                    stand = new JewelStand();
                    stand.SetStandNum(i + 1);

                    role.JewelStands.Add(stand);
                }
            }

            // The JSON is matched to stands by position, and a list of any other length is
            // ignored, keeping the previous state.
            if (data != null && (data.Count == role.JewelStands.Count))
            {
                for (int i = 0; i < data.Count; i ++)
                {
                    role.JewelStands[i].SetJson(data[i]);
                }
            }

        }
    }
	
    /// <summary>
    /// 根据宝石编号查找宝石来源名称
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string GetJewelSrcNameByNumber(int num)
    {
        int index = Tools.getIndexByInt(jewelSrcNums, num);
        if (index > -1 && jewelSrcNames != null)
        {
            return jewelSrcNames[index];
        }
        return string.Empty;
    }

    /// <summary>
    /// 根据宝石编号获取当前宝石花费的金币和元宝
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static int[] GetJewelSrcPriceByNumber(int num)
	{
		int i = Tools.getIndexByInt(jewelSrcNums,num);
		if(i >-1){
			// Returns the table's own row array, so changing it changes the stored price.
			return jewelSrcPrices[i];
		}
		return null;
	}

    /// <summary>
    /// 根据当前刷新的次数，计算下一次刷新需要的元宝数量
    /// </summary>
    /// <param name="curTimes"></param>
    /// <returns></returns>
    public static int GetRefreshSpendByTimes(int curTimes)
    {
        // 当前刷新次数加1，对应下一次刷新所需元宝数；
        curTimes++;
        // With tiers (1, 5, 10) and (6, -1, 20), curTimes 4 becomes 5 and costs 10. curTimes 7
        // becomes 8, skips the first tier because 5 < 8, and costs 20 from the open-ended tier.
        // The first matching tier in file order wins, and no match costs 0.
        if (refreshLowers != null)
        {
            for (int i = 0; i < refreshLowers.Length; i++)
            {
                if (curTimes >= refreshLowers[i])
                {
                    if (refreshUppers[i] >= curTimes)
                    {
                        return refreshSpends[i];
                    }
                    else if (refreshUppers[i] == -1)
                    {
                        return refreshSpends[i];
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 根据源头类型，获取可以精炼的类型列表（可用来判断源头是否可用于某个类型宝石洗换）
    /// </summary>
    /// <param name="srcNum"></param>
    /// <returns></returns>
    public static int[] GetDstJewelTypesBySrcNum(int srcNum)
    {
        int index = Tools.getIndexByInt(refineJewelSrcNums, srcNum);
        if (index > -1 && refineDstJewelTypes != null)
        {
            return refineDstJewelTypes[index];
        }
        return null;
    }

    /// <summary>
    /// 根据源头类型，获取可以精炼的需要精魄数（对应的类型）列表！
    /// </summary>
    /// <param name="srcNum"></param>
    /// <returns></returns>
    public static int[] GetDstJewelNeedByNum(int srcNum)
    {
        int index = Tools.getIndexByInt(refineJewelSrcNums, srcNum);
        if (index > -1 && refineDstNeeds != null)
        {
            return refineDstNeeds[index];
        }
        return null;
    }

    /// <summary>
    /// 根据宝石源头类型，和目标宝石类型，获取所需要的精魄数量
    /// </summary>
    /// <param name="srcNum"></param>
    /// <param name="dstJewelType"></param>
    /// <returns></returns>
    public static int GetRefineJewelNeed(int srcNum, int dstJewelType)
    {
        // Both lists come from the same refine row, so the position of dstJewelType in the first
        // picks its need in the second: types [2, 5] with needs [10, 30] give 30 for type 5.
        int[] dstTemp = GetDstJewelTypesBySrcNum(srcNum);
        int[] needTemp = GetDstJewelNeedByNum(srcNum);

        if (dstTemp != null)
        {
            int index = Tools.getIndexByInt(dstTemp, dstJewelType);
            if (index > -1 && needTemp != null)
            {
				Print.printString(" index = " + index + "  dstJewelType = " + dstJewelType + " types[index] = " + dstTemp[index] + " srcNum = " + srcNum);
                return needTemp[index];
            }

        }
        return 0;
    }

    /// <summary>
    /// 根据宝石类型增长，获取对应的图标路径字符串
    /// </summary>
    /// <param name="dstType"></param>
    /// <returns></returns>
    public static string GetDstJewelIconStrByType(int dstType)
    {
        string path = string.Empty;
        int index = Tools.getIndexByInt(refineInfoDstTypes, dstType);
        if (index > -1 && refineDstIcons != null)
        {
            path = refineDstIcons[index];
        }
        return path;
    }

    /// <summary>
    /// 根据宝石类型增长，获取对应的名称
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string GetDstJewelNameByType(int type)
    {
        int index = Tools.getIndexByInt(refineInfoDstTypes, type);
        if (index > -1 && refineDstNames != null)
        {
            return refineDstNames[index];
        }
        return string.Empty;
    }

    /// <summary>
    /// 根据宝石类型增长，获取对应的描述信息
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string GetDstJewelNoteByType(int type)
    {
        int index = Tools.getIndexByInt(refineInfoDstTypes, type);
        if (index > -1 && refineDstNames != null)
        {
            return refineDstNotes[index];
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取宝石来源Id列表
    /// </summary>
    /// <returns></returns>
    public static int[] GetAllJewelSrcNums()
    {
        // Returns the stored array itself, which is null before ReadFileData fills it.
        return jewelSrcNums;
    }

    /// <summary>
    /// 读表数据
    /// </summary>
    public static void ReadFileData()
    {
        Print.printString("——————> 读取装备宝石数据 ");
        // Only jewelSrcNums is checked, so the guard takes effect once the jewelry section has
        // yielded rows.
        if (jewelSrcNums != null)
        {
            return;
        }

        string buf = Tools.readTextFile("/Data/equip_jewelry.txt");
        // Each section is picked out by its label and the "end" marker; a null result leaves that
        // section's tables unchanged.
        string[][] jewelTemp = Tools.getStrLineArrEx2(buf, "jewelry:", "end");
        string[][] refreshTemp = Tools.getStrLineArrEx2(buf, "refresh:", "end");
        string[][] standTemp = Tools.getStrLineArrEx2(buf, "openCondition:", "end");
        string[][] refineTemp = Tools.getStrLineArrEx2(buf, "refine:", "end");
        string[][] iconTemp = Tools.getStrLineArrEx2(buf, "refineIcon:", "end");

        if (jewelTemp != null)
        {
            for (int i = 0; i < jewelTemp.Length; i++)
            {
                // Columns: number, name, comma-separated prices, comma-separated limits; the four
                // arrays grow together, one row per line.
                jewelSrcNums = Tools.addToIntArr(jewelSrcNums, Tools.str2int(jewelTemp[i][0]));
                jewelSrcNames = Tools.addToStrArr(jewelSrcNames, jewelTemp[i][1]);
                jewelSrcPrices = Tools.addToIntArr2(jewelSrcPrices, Tools.splitStrToIntArr(jewelTemp[i][2],","));
                jewelLimits = Tools.addToIntArr2(jewelLimits, Tools.splitStrToIntArr(jewelTemp[i][3], ","));
            }
        }
		
        if (refreshTemp != null)
        {
            for (int i = 0; i < refreshTemp.Length; i++)
            {
                // Columns: lower bound, upper bound (-1 for none), spend.
                refreshLowers = Tools.addToIntArr(refreshLowers, Tools.str2int(refreshTemp[i][0]));
                refreshUppers = Tools.addToIntArr(refreshUppers, Tools.str2int(refreshTemp[i][1]));
                refreshSpends = Tools.addToIntArr(refreshSpends, Tools.str2int(refreshTemp[i][2]));
            }
        }
		
        if (standTemp != null)
        {
            for (int i = 0; i < standTemp.Length; i++)
            {
                // Columns: stand number and its comma-separated open condition.
                jewelStandNums = Tools.addToIntArr(jewelStandNums, Tools.str2int(standTemp[i][0]));
                standOpenCons = Tools.addToIntArr2(standOpenCons, Tools.splitStrToIntArr(standTemp[i][1],","));
            }
        }
		
        if (refineTemp != null)
        {
            for (int i = 0; i < refineTemp.Length; i++)
            {
                // Columns: source number, comma-separated target types, comma-separated needs in
                // the same order.
                refineJewelSrcNums = Tools.addToIntArr(refineJewelSrcNums, Tools.str2int(refineTemp[i][0]));
                refineDstJewelTypes = Tools.addToIntArr2(refineDstJewelTypes, Tools.splitStrToIntArr(refineTemp[i][1], ","));
                refineDstNeeds = Tools.addToIntArr2(refineDstNeeds, Tools.splitStrToIntArr(refineTemp[i][2], ","));
            }
        }
		
        if (iconTemp != null)
        {
            for (int i = 0; i < iconTemp.Length; i++)
            {
                // Columns: target type, icon path, name, note.
                refineInfoDstTypes = Tools.addToIntArr(refineInfoDstTypes, Tools.str2int(iconTemp[i][0]));
                refineDstIcons = Tools.addToStrArr(refineDstIcons, iconTemp[i][1]);
                refineDstNames = Tools.addToStrArr(refineDstNames, iconTemp[i][2]);
                refineDstNotes = Tools.addToStrArr(refineDstNotes, iconTemp[i][3]);
            }
        }
    }
	
	#endregion
}
