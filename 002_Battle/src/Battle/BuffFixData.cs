/*
 * Defines buff records and loads them once from a text file. BuffLib.readFixData parses each
 * record between the "data:" and "dataEnd" markers into a BuffFixData, reading columns by the
 * positions in DATA_INDEX. It returns at once when buffArr is already filled. getBuffFixDataByNum
 * then scans buffArr in file order for the first record with a matching number. The turns, limit
 * and args columns keep every "|"-separated value as an array.
 */
using UnityEngine;
using Sdk;

namespace Battle
{
	/// <summary>
	/// One buff definition, shared by every Buff that references it; the array fields keep all
	/// values from their column rather than a single chosen one.
	/// </summary>
	public class BuffFixData
	{
		public int num;
		public string name;		//名称
        public byte type;
        public byte addTag;     //相同buff替换时的优先层次
        public bool canBeClean;
        public byte maxLv;      //等级上限
		public byte[] turns;		//持续回合数
		public byte[] limit;		//参数
		public byte argType;		//[0]=ARG_INT,[1]=ARG_PER
        public short[] args;		//=全局表[argType][0]+[argType][1]*skill.param
		public string bubbleIconPath;		//气泡图标路径
		public string iconPath;		//状态图标路径
		public int attachEffect; // 附加特效
		public byte attachEffectPos; // 附加特效位置
        public int execEffect;//每单位动作播放的特效
		public float execSecond;  // 持续播放动画的秒数
	}
    public class BuffLib
    {
        public static BuffFixData[] buffArr;
        /// <summary>
        /// Column order of a buff record, so each record needs 16 columns, up to EXEC_SECOND. The
        /// order of members, not any header in the file, decides which column each field reads.
        /// </summary>
        public enum DATA_INDEX
        {
            NUM,
            NAME,
            TYPE,//buff类型
            ADDTAG,
            CAN_BE_CLEAN,//是否可以清除
            MAXLV,
            TURNS,
            LIMIT,
            ARG_TYPE,
            ARGS,
            BUBBLE_ICON_PATH,
            ICON_PATH,
            ATTACH_EFFECT_NUM,
            ATTACH_EFFECT_POS,
            EXEC_EFFECT_NUM,
            EXEC_SECOND,
    	}

        /// <summary>
        /// Byte-backed, so members cast directly to the byte fields in BuffFixData.type and in
        /// Buff's static type codes.
        /// </summary>
        public enum BUFF_TYPE : byte
        {
            NONE = 0,
            ATK = 1,
            DEF = 2,
            MAGIC_ATK = 3,
            MAGIC_DEF = 4,
            SPEED = 5,//速度
            HIT = 6,
            DODGE = 7,
            CRITICAL = 8,//暴击率
            CRITICAL_HARM = 9,//暴击伤害
            ADDHP = 10,
            ADDMP = 11,
            PHISICS_SUCK = 12,//物理吸魔
            PHISICS_HITBACK = 13,//物理反弹生命
            MAGIC_SUCK = 14,//魔法吸收
            MAGIC_HITBACK = 15,//魔法反弹
            MAGIC_SHELL = 16,//魔法护盾
            POISION = 17,//中毒
            VERTIGO = 18,//眩晕
            CONFUSE = 19,//混乱
            PETRIFY = 20,//石化
            SEAL = 21,//封印
            RANDOM_BUFF = 22,//随机buff
            HITBACK_RATE = 23,//反击概率
            HITBACK_HARM = 24,//百分比反击
            ALL_RESISTANCE = 25,//所有抗性
            TEAM_HARM = 26,//队伍累计攻击伤害加成
            DECREASE_USEMP = 27,//技能消耗mp
            PHY_HARM = 28,//物理伤害
            TEAM_CRITICAL_RATE = 29,//队友暴击加成
            MAGIC_HARM = 30,//魔法伤害加成
            PROP_CONVERT = 31,//属性转换
            HALO_ATK = 32,
            HALO_DEF = 33,
            HALO_MAGIC_ATK = 34,
            HALO_MAGIC_DEF = 35,
            HALO_RESISTANCE = 36,
        }

        public static void readFixData(string filepath)
        {
            // Loads once. A later call with any path keeps the existing table.
            if (buffArr != null) {
                return;
            }
    		string content = Tools.readTextFile(filepath);
            string[][] dataArr = Tools.getStrLineArrEx2(content, "data:", "dataEnd");
            buffArr = new BuffFixData[dataArr.Length];
            for (int i = 0; buffArr != null && i < buffArr.Length; i++) {
                buffArr[i] = new BuffFixData();
                buffArr[i].num = Tools.str2int(dataArr[i][(int)DATA_INDEX.NUM]);
                buffArr[i].name = dataArr[i][(int)DATA_INDEX.NAME];
                buffArr[i].type = Tools.str2byte(dataArr[i][(int)DATA_INDEX.TYPE]);
                buffArr[i].addTag = Tools.str2byte(dataArr[i][(int)DATA_INDEX.ADDTAG]);
                // Only the value 1 makes a buff cleanable; any other value gives false.
                buffArr[i].canBeClean = Tools.str2byte(dataArr[i][(int)DATA_INDEX.CAN_BE_CLEAN]) == 1 ? true : false;
                buffArr[i].turns = Tools.splitStrToByteArr(dataArr[i][(int)DATA_INDEX.TURNS], "|");
                buffArr[i].limit = Tools.splitStrToByteArr(dataArr[i][(int)DATA_INDEX.LIMIT], "|");
                buffArr[i].argType = Tools.str2byte(dataArr[i][(int)DATA_INDEX.ARG_TYPE]);
                buffArr[i].args = Tools.splitStrToShortArr(dataArr[i][(int)DATA_INDEX.ARGS], "|");
                // maxLv is read after args although its column comes earlier. The order of reads
                // does not matter because every field indexes its own column.
                buffArr[i].maxLv = Tools.str2byte(dataArr[i][(int)DATA_INDEX.MAXLV]);
                buffArr[i].bubbleIconPath = dataArr[i][(int)DATA_INDEX.BUBBLE_ICON_PATH];
                buffArr[i].iconPath = dataArr[i][(int)DATA_INDEX.ICON_PATH];
                buffArr[i].attachEffect = Tools.str2int(dataArr[i][(int)DATA_INDEX.ATTACH_EFFECT_NUM]);
                buffArr[i].attachEffectPos = Tools.str2byte(dataArr[i][(int)DATA_INDEX.ATTACH_EFFECT_POS]);
                buffArr[i].execEffect = Tools.str2int(dataArr[i][(int)DATA_INDEX.EXEC_EFFECT_NUM]);
                buffArr[i].execSecond = Tools.str2int(dataArr[i][(int)DATA_INDEX.EXEC_SECOND]);
            }
        }

        /// <summary>
        /// First match wins. Returns null when nothing matches or before readFixData has filled
        /// buffArr.
        /// </summary>
        public static BuffFixData getBuffFixDataByNum(int num)
        {
            for (int i = 0; buffArr != null && i < buffArr.Length; i++) {
                if (buffArr[i].num == num) {
                    return buffArr[i];
                }
            }
            return null;
        }
    }
}
