using UnityEngine;
using Sdk;

/// <summary>
/// The role's skill screen (103). It also keeps which skills each series (profession) has, read
/// from /Data/roleskill.txt, section "roleskill:" to "end", one row a series (tab-separated):
/// series, its skill numbers (comma list); and builds the role's Skills from the login data.
/// </summary>
public class RoleSkillUI : UI
{
    private static RoleSkillUI self;
    private static int[] seriesArr;
    private static int[][] skillNumsArr;

    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (self == null)
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-RoleSkillUI", GameRoot.root_AllUI);
            obj.name = "Panel-RoleSkillUI";
        }
        else
        {
            self.ShowUI();
        }
        UIManager.UISet(id, self, preUI);
        return self;
    }

    public static RoleSkillUI GetInstance()
    {
        return self;
    }

    public static void ReadFileData()
    {
        string text = Tools.readTextFile("/Data/roleskill.txt");
        if (text == null)
        {
            return;
        }
        string[][] arr = Tools.getStrLineArrEx2(text, "roleskill:", "end", null, "\t");
        seriesArr = new int[arr.Length];
        skillNumsArr = new int[arr.Length][];
        for (int i = 0; i < arr.Length; i++)
        {
            seriesArr[i] = Tools.str2int(arr[i][0]);
            skillNumsArr[i] = Tools.splitStrToIntArr(arr[i][1]);
        }
    }

    /// <summary>
    /// The role's skills: every skill of its series, learned with its level when the login data
    /// ("ski": [[number, level], ...]) has it.
    /// </summary>
    public static void SetDataByJson(TinyJSON.JSONObject jsonData, Role role)
    {
        int index = seriesArr == null ? -1 : Tools.getIndexByInt(seriesArr, role.Series);
        int[] skillNums = index >= 0 ? skillNumsArr[index] : null;
        Skill[] skills = new Skill[skillNums == null ? 0 : skillNums.Length];
        for (int i = 0; i < skills.Length; i++)
        {
            skills[i] = new Skill(skillNums[i]);
            for (int j = 0; j < jsonData.Count; j++)
            {
                if ((int)jsonData[j][0] == skillNums[i])
                {
                    skills[i].IsLearn = true;
                    skills[i].SkillLv = (int)jsonData[j][1];
                }
            }
        }
        role.Skills = skills;
    }

    /// <summary>
    /// Whether the bag holds a skill book of a skill the main role has and hasn't learned.
    /// </summary>
    public static bool ExistSkillBook()
    {
        Role role = GameData.mainRole;
        for (int i = 0; role._bagGoods != null && i < role._bagGoods.Length; i++)
        {
            Goods gd = role._bagGoods[i];
            if (gd == null || gd.GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
            {
                continue;
            }
            int skillNum = ((Item)gd).GetSkillNum();
            for (int j = 0; role.Skills != null && j < role.Skills.Length; j++)
            {
                if (role.Skills[j].SkillNum == skillNum && !role.Skills[j].IsLearn)
                {
                    return true;
                }
            }
        }
        return false;
    }

    void Awake()
    {
        self = this;
    }

    /// <summary>
    /// One row a skill of the main role: its name, and its level or 未学习.
    /// </summary>
    void Start()
    {
        Skill[] skills = GameData.mainRole.Skills;
        for (int i = 0; skills != null && i < skills.Length; i++)
        {
            Transform row = transform.Find("Grid/Skill-" + skills[i].SkillNum);
            row.Find("Lab-Name").GetComponent<UILabel>().text = skills[i].SkillName;
            row.Find("Lab-Lv").GetComponent<UILabel>().text = skills[i].IsLearn ? "Lv." + skills[i].SkillLv + "/" + skills[i].SkillMaxLv : "未学习";
            row.Find("Lab-Note").GetComponent<UILabel>().text = skills[i].GetNote(1);
        }
    }

    void OnDestroy()
    {
        self = null;
    }
}
