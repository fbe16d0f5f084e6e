/*
 * Base class shared by the family panels. It holds the feature ids used for open checks, the
 * family UI state ids, NGUI text color codes with matching Color values, and the static Family
 * that subclasses read. Because these fields are static, every family panel sees the same state
 * and the same s_family.
 */
using UnityEngine;
using Sdk;

public class FamilyState : UI
{
    #region 变量
    /// <summary>
    /// Numeric ids passed to Family.CheckMouldIsOpen. For example, FamilySkillUI checks FE_SKILL,
    /// which is 6.
    /// </summary>
    public enum FunctionEnum
    {
        FE_WELFARE = 1,     // 祈福堂
        FE_ADVENTURE = 2,   // 冒险岛
        FE_LIVENESS = 3,    // 家族活动
        FE_BUILDING = 4,    // 贡献大厅（捐献）
        FE_SHOP = 5,        // 贡献大厅（商城）
        FE_SKILL = 6,       // 技能大厅
        FE_Q_A = 7,         // 家族知识问答

		FE_ACTIVITY= 8,    // 活动大厅(冒险岛)（老的，没有用）
        FE_TASK = 9,        // 任务大厅
        FE_BLESS = 10,       // 全家祝福
        FE_CHALLENGE = 11,   // 挑战场地
        FE_TRIALS = 12,      // 家族试炼
        FE_MATCH = 13,       // 家族联赛
    }

    public enum STATE_FamilyUI
    {
        _STATE_none = 0,
        _STATE_family = 1, // 家族
        _STATE_notepad = 2, // 记事
        _STATE_apply = 3, // 申请
        _STATE_list = 4, // 列表
        _STATE_shop = 5, // 商店
        _STATE_familylist = 9, // 家族列表
        _STATE_knowledgeRace = 13, // 知识问答
    }

    protected static STATE_FamilyUI _familyState = STATE_FamilyUI._STATE_none;
    /// <summary>
    /// NGUI inline color tags. Text after the tag takes the color until a "[-]" closes it.
    /// </summary>
    protected static string syellow = "[f6e022]";//本字符串用来表示在文字中的颜色
    protected static string sred = "[e30c0c]";//本字符串用来表示在文字中的颜色

    public static Color white = Color.white;
    public static Color gray = Color.gray;
    /// <summary>
    /// Same color as the syellow tag: 0.964, 0.878 and 0.133 times 255 round to f6, e0 and 22.
    /// </summary>
    public static Color yellow = new Color(0.964f, 0.878f, 0.133f);
    /// <summary>
    /// Same color as the sred tag: 0.89 and 0.047 times 255 round to e3 and 0c.
    /// </summary>
    public static Color red = new Color(0.89f, 0.047f, 0.047f);
    public static Color blue = new Color(0.07f, 0.557f, 0.863f);
    /// <summary>
    /// Shared by every subclass and null until assigned. FamilySkillUI reads it in Awake, so it
    /// must be set before that panel is built.
    /// </summary>
    public static Family s_family = null;
    #endregion
}
