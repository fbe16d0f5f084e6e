/*
 * Gathers battle constants: element codes, battle types, command type codes that mirror
 * Command.TYPE, request keys taken from JSONWrap.KEY, the alert duration, the standard 800x480 UI
 * resolution and tutorial story battle numbers. Apart from REQUEST_PARAM these are public static
 * fields, not const or readonly, so code can reassign them at run time.
 */
using UnityEngine;
using Battle;
using Sdk;

public class Const
{
	//战斗相关数据这里计算要严格使用byte
    public static byte ELEMENT_WATER = 1;
    public static byte ELEMENT_FIRE = 2;
    public static byte ELEMENT_WIND = 3;
    public static byte ELEMENT_LIGHT = 4;
    public static byte ELEMENT_DARK = 5;
    /// <summary>
    /// Has no initializer, so it holds 0.
    /// </summary>
    public static byte ELEMENT_EARTH;
    public static byte ELEMENT_ORIGNAL = 6;
    public static byte ELEMENT_BLANK = 7;
    public static byte BATTLE_TYPE_RANDOM = 1;
    public static byte BATTLE_TYPE_STORY = 2;
    public static byte BATTLE_TYPE_PVP = 3;
    public static byte BATTLE_TYPE_AUTO = 4;
    //战斗指令类型(Command.TYPE)
    public static byte COMMAND_TYPE_NORMAL = 1;
    public static byte COMMAND_TYPE_SKILL = 2;
    public static byte COMMAND_TYPE_DEFEND = 3;
    public static byte COMMAND_TYPE_PROP = 4;
    //发送指令的key(JSONWrap.KEY)
    public enum REQUEST_PARAM : byte
    {
        /// <summary>
        /// Each request key reuses the value of the matching JSONWrap.KEY member.
        /// </summary>
        ROLE_ID = JSONWrap.KEY.ID,
        COMMAND_TYPE = JSONWrap.KEY.CMD,
        TARGET_ID = JSONWrap.KEY.TARGET_ID,
        SKILL_NUM = JSONWrap.KEY.SKILL_NUM,
        SKILL_TARGET_IDS = JSONWrap.KEY.SKILL_TARGETID,
        ITEM_TYPE = JSONWrap.KEY.ITEM_TYPE,
        ITEM_NUM = JSONWrap.KEY.ITEM_NUM,
    }
    public static float ALERT_SHOW_SECOND = 1f;
    //UI的标准分辨率
    public static int STANDARD_GAME_SCREEN_WIDTH = 800;
    public static int STANDARD_GAME_SCREEN_HEIGHT = 480;
    //新手教学剧情战斗编号
    public static int STORY_TEACH_1 = 1;
    public static int STORY_TEACH_4 = 4;
}
