/*
 * Loads skill definitions once from a text file into a static array and answers lookups against
 * it. readFixData parses each record between the "skill:" and "end" markers and reads its fields
 * by the column positions in DATA_INDEX. It returns at once if the array is already filled, so a
 * call with another path keeps the first data. getSkillDataByNum and cloneSkillByNum scan that
 * array in file order, so they return null until readFixData has run. getSkillsByType works on a
 * list of BattleSkill objects the caller has already built and filters it by the definition's
 * type.
 */
using System;
using System.Collections;
using Sdk;

namespace Battle
{
    public class BattleSkillLib
    {
        /// <summary>
        /// battleSkill.txt中的职业技能定义
        /// </summary>
        public static BattleSkillFixData[] battleSkillFixDataArr;

        /// <summary>
        /// Column positions within one parsed record. readFixData casts each member to int to index
        /// the record, so reordering members changes which column feeds which field.
        /// </summary>
        public enum DATA_INDEX
        {
            NUM,//编号
            NAME,//名称
            ICON_PATH,//图标资源的路径,为了性能最好原图就是单色256的灰色透明png文件.且大概最大为50*50
            MAXLV,//最大等级
            TYPE,//1=物理,2=魔法   3=辅助恢复  4=辅助提升   5=辅助复活  6=辅助传送  7=守护类型      8=骑乘  9=特殊光环 10=连击技能  11=buff类技能
            ISACTIVE,//是否为主动技能
            TARGET_TYPE,//技能目标类型0=无    1=己方   2=敌方
            RANGE,//技能作用范围 1=单体  2=前排单体  3=全体   4=自己
            POSITION,//攻击位置 1单体攻击方向  2总体攻击方向
            DISTANCE,//攻击距离  1=近距离  2=远距离
            BINDSKILL,//技能作用时绑定技能--(USING stun;md含义为先停止随机行动,然后释放stun绑定技能)--
            TIMES_LIMIT,//技能限制每场战斗可使用的次数
            BUFF_EFFECT,//技能作用附带的BUFF效果
            BUFF_RATE,//技能作用buff成功率
            BENEFIT_ARGS,//技能的效果参数 str+4*skilllv
            ELEMENT_PROP,//技能附带的属性
            CHANGE_SPEED,//技能命中改变速度
            HIT_RATE,//技能命中率
            USE_MAGIC,//技能消耗决定有效数值
            USE_MAGIC_PERCENT,//技能消耗百分比决定有效数值
            RESULT_ARGS,//技能结果参数 = benefitArgs 运算得来
            ACTNUM,//攻击动作编号
            EFFECT,//技能出现效果
            HIT_EFFECT,//命中效果
            LIFE_TIME,//技能释放后技能对象的生命周期
            HIT_TIME_ARRAY,//技能命中的时间节点数组
            HIT_SOUND,//命中声音
        }

        /// <summary>
        /// These values are compared with BattleSkillFixData.type, which comes from the TYPE
        /// column. getSkillsByType takes the wanted type as a plain int.
        /// </summary>
        public enum TYPE
        {
            PHYSICAL = 1,//物理
            MAGIC = 2,//魔法
            RECOVER = 3,//辅助回复
            INCREASE = 4,//辅助提升
            RELIVE = 5,//辅助复活
            ATTACH = 6,//辅助传送
            GUARD = 7,//守护类型
            RIDE = 8,//骑乘类型
            RING = 9,//特殊光环
            COMBO = 10,//连击技能
            BUFF = 11,//buff技能
            PHY_SUCK_HP = 12,//物理吸血
            MAGIC_SUCK_HP = 13,//魔法
            PHY_SUB_MP = 14,//物理减MP
            MAGIC_SUB_MP = 15,//魔法减MP
            DIE = 16,//死亡
            BROKE_SHELL = 17,//破壳
        }

        public enum TARGET
        {
            FRIEND = 1,
            ENEMY = 2,
        }

        public enum RANGE
        {
            SINGLE = 1,
            FRONT_SINGLE = 2,
            ALL = 3,
            SELF = 4,
            SINGLE_NOTSELF = 5,
            SINGLE_PET = 6,//单体宠物
            ALL_PET = 7,//全体宠物
            LINE = 8,//2排
        }

        public enum POSITION
        {
            SINGLE_CENTER = 1,
            TOTAL_CENTER = 2,
        }

        public enum DISTANCE
        {
            NEAR = 1,
            FAR = 2,
        }

        public static void readFixData(string filepath)
        {
            // The load runs at most once while the array is set; any later call, even with a
            // different path, keeps the first data.
            if (battleSkillFixDataArr != null) {
                return;
            }
            string content = Tools.readTextFile(filepath);

            // Records come from the text between the "skill:" and "end" markers, and the number of
            // records sets the array size.
            string[][] strLineArr = Tools.getStrLineArrEx2(content, "skill:", "end");
            battleSkillFixDataArr = new BattleSkillFixData[strLineArr.Length];
            for (int i = 0; battleSkillFixDataArr != null && i < battleSkillFixDataArr.Length; i++) {
                battleSkillFixDataArr[i] = new BattleSkillFixData();
                // Every record must have at least 27 columns (NUM through HIT_SOUND). A shorter
                // record throws IndexOutOfRangeException at the first missing index.
                battleSkillFixDataArr[i].num = Tools.str2int(strLineArr[i][(int)DATA_INDEX.NUM]);
                battleSkillFixDataArr[i].name = strLineArr[i][(int)DATA_INDEX.NAME];
                battleSkillFixDataArr[i].iconpath = strLineArr[i][(int)DATA_INDEX.ICON_PATH];
                battleSkillFixDataArr[i].maxLv = Tools.str2byte(strLineArr[i][(int)DATA_INDEX.MAXLV]);
                battleSkillFixDataArr[i].type = Tools.str2byte(strLineArr[i][(int)DATA_INDEX.TYPE]);
                battleSkillFixDataArr[i].isActive = Tools.str2byte(strLineArr[i][(int)DATA_INDEX.ISACTIVE]);
                battleSkillFixDataArr[i].targetType = Tools.str2byte(strLineArr[i][(int)DATA_INDEX.TARGET_TYPE]);
                battleSkillFixDataArr[i].range = Tools.str2byte(strLineArr[i][(int)DATA_INDEX.RANGE]);
                battleSkillFixDataArr[i].position = Tools.str2byte(strLineArr[i][(int)DATA_INDEX.POSITION]);
                battleSkillFixDataArr[i].distance = Tools.str2byte(strLineArr[i][(int)DATA_INDEX.DISTANCE]);
                battleSkillFixDataArr[i].bindSkill = Tools.str2ShortArr(strLineArr[i][(int)DATA_INDEX.BINDSKILL], true);
                battleSkillFixDataArr[i].timesLimit = Tools.str2short(strLineArr[i][(int)DATA_INDEX.TIMES_LIMIT]);
                battleSkillFixDataArr[i].buffEffect = Tools.str2short(strLineArr[i][(int)DATA_INDEX.BUFF_EFFECT]);
                battleSkillFixDataArr[i].buffRate = Tools.str2ShortArr(strLineArr[i][(int)DATA_INDEX.BUFF_RATE], "|", true);
                // BENEFIT_ARGS and RESULT_ARGS use both the "|" and "," separators, so each holds
                // a nested list rather than a flat array.
                battleSkillFixDataArr[i].benefitArgs = Tools.splitStrToShortArr2(strLineArr[i][(int)DATA_INDEX.BENEFIT_ARGS], "|", ",", true);
                battleSkillFixDataArr[i].elementProp = Tools.str2byte(strLineArr[i][(int)DATA_INDEX.ELEMENT_PROP]);
                battleSkillFixDataArr[i].changeSpeed = Tools.str2ShortArr(strLineArr[i][(int)DATA_INDEX.CHANGE_SPEED], "|", true);
                battleSkillFixDataArr[i].hitRate = Tools.str2ShortArr(strLineArr[i][(int)DATA_INDEX.HIT_RATE], "|", true);
                battleSkillFixDataArr[i].useMagic = Tools.str2ShortArr(strLineArr[i][(int)DATA_INDEX.USE_MAGIC], "|", true);
                battleSkillFixDataArr[i].useMagicPercent = Tools.str2ShortArr(strLineArr[i][(int)DATA_INDEX.USE_MAGIC_PERCENT], "|", true);
                battleSkillFixDataArr[i].resultArgs = Tools.splitStrToShortArr2(strLineArr[i][(int)DATA_INDEX.RESULT_ARGS], "|", ",", true);
                battleSkillFixDataArr[i].actNum = Tools.str2short(strLineArr[i][(int)DATA_INDEX.ACTNUM]);
                battleSkillFixDataArr[i].effect = Tools.str2short(strLineArr[i][(int)DATA_INDEX.EFFECT]);
                battleSkillFixDataArr[i].hitEffect = Tools.str2short(strLineArr[i][(int)DATA_INDEX.HIT_EFFECT]);
                battleSkillFixDataArr[i].lifeTime = Tools.str2float(strLineArr[i][(int)DATA_INDEX.LIFE_TIME]);
                battleSkillFixDataArr[i].hitTimeArr = Tools.str2floatArr(strLineArr[i][(int)DATA_INDEX.HIT_TIME_ARRAY], true);
                battleSkillFixDataArr[i].skillSound = Tools.str2short(strLineArr[i][(int)DATA_INDEX.HIT_SOUND]);
            }
        }

        /// <summary>
        /// Linear scan that returns the first entry whose num matches, so a duplicate number later
        /// in the file can never be reached. Returns null before readFixData has run or when
        /// nothing matches.
        /// </summary>
        public static BattleSkillFixData getSkillDataByNum(int num)
        {
            for (int i = 0; battleSkillFixDataArr != null && i < battleSkillFixDataArr.Length; i++) {
                if (battleSkillFixDataArr[i].num == num) {
                    return battleSkillFixDataArr[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Only the BattleSkill object is new. Its battleSkillFixData refers to the same array
        /// entry, so any change to that definition shows in every skill made from it.
        /// </summary>
        public static BattleSkill cloneSkillByNum(int num)
        {
            for (int i = 0; battleSkillFixDataArr != null && i < battleSkillFixDataArr.Length; i++) {
                if (battleSkillFixDataArr[i].num == num) {
                    BattleSkill battleSkill = new BattleSkill();
                    battleSkill.battleSkillFixData = battleSkillFixDataArr[i];
                    return battleSkill;//clone
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null both when skills is null and when nothing matches, never an empty array, so
        /// callers must check for null. Example: skills of types 1, 2, 1 with skillType 1 give a
        /// two-element array in list order. Every element must be a BattleSkill with
        /// battleSkillFixData set, or the cast or the type read throws.
        /// </summary>
        public static BattleSkill[] getSkillsByType(System.Collections.ArrayList skills, int skillType)
        {
            if (skills == null) {
                return null;
            }
            System.Collections.ArrayList skillList = new System.Collections.ArrayList();
            for (int i = 0; skills != null && i < skills.Count; i++) {
                BattleSkill skill = (BattleSkill)skills[i];
                if (skill.battleSkillFixData.type == skillType) {
                    skillList.Add(skill);
                }
            }
            if (skillList.Count > 0) {
                BattleSkill[] skillArr = new BattleSkill[skillList.Count];
                skillList.CopyTo(skillArr);
                return skillArr;
            }
            return null;
        }
    }
}
