/// <summary>
/// Enum whose numeric values, starting at NONE = 0, serve as JSON keys. Net reads the command timer
/// fields by turning CMD_TOTAL_SECOND and CMD_LEFT_SECOND into their integer strings. Each member's
/// value is its position, so inserting or reordering members changes every later key. The
/// underlying type is byte, so no value can exceed 255.
/// </summary>
public class JSONWrap {
    public enum KEY : byte {
        NONE=0,
        ID,
        CMD,
        TARGET_ID,
        CRITICAL,
        SOURCE_HP_CHANGE,
        SOURCE_MP_CHANGE,
        TARGET_HP_CHANGE,
        TARGET_MP_CHANGE,
        CATCH_PET,
        USEMP,
        SKILL_NUM,
        SKILL_TARGETID,
        ITEM_TYPE,
        ITEM_NUM,
        PLAYER_ID,
        ITEMS,//物品信息
        ROLES_CMD,
        ROLES_LEFT_HP,
        ROLES_LEFT_MP,
        FLYOUT,
        ROLES,
        TEAMA,//战斗队伍A
        TEAMB,//战斗队伍B
        BATTLEID,
        BATTLEFIELD,
        ADD_BUFF,
        BATTLE_TYPE,
        BATTLE_RESULT,
        STORY_NUM,
        ENEMY_NUM,
        BATTLE_RESULT_DATA,//加入这里是为了解决中断重入的问题
        CMD_TOTAL_SECOND,//命令总秒数
        CMD_LEFT_SECOND,//命令剩余秒
        TURN,//当前回合数
        AUTOBATTLE,
        REMOVE_BUFF,
        HITBACK,
        SUCK,
        MPSHELL,
        STONE,
        DODGE,
        WIN_IDS,
        ALERT,
        GUARD_ID,
        INDEFENCE,
        COMBOCOUNT,
        COMMAND_SWITCH,
        CALLROLES,
        DATA,
        TURN_RESULT,//回合结果
        FIGHT_ORDER,
        TURN_EXECBUFF,//回合开始前减掉的buff
        TURN_REDUCEBUFF,//回合结束时减掉的buff
        TURN_ADDBUFF,
        TURN_CHAT,
        PET_COMMAND_SWITCH,
        CATCH_TEACH,
        LOSE_TIPS,
    }

}
