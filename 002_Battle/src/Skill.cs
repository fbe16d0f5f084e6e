using Sdk;

/// <summary>
/// A skill of the role or the one a pet's skill stone gives, at a level. The table is read from
/// /Data/skill.txt, section "skill:" to "end", one row a skill (tab-separated): number, name, icon
/// path, max level, 1 attack (active) / 0 passive, magic cost "base,add per level", the notes of
/// the levels separated by "|", the passive effect type (comma ints, empty for none), the stat
/// parameters of the levels (groups of comma ints separated by "|").
/// </summary>
public class Skill
{
    private static int[] nums;
    private static string[] names;
    private static string[] icons;
    private static int[] maxLvs;
    private static bool[] isAttacks;
    private static int[][] conMagics;
    private static string[][] notes;
    private static int[][] effectTypes;
    private static int[][][] statParams;

    private int index;
    public int SkillNum;
    public int SkillLv = 1;
    /// <summary>
    /// Whether the role has learned it.
    /// </summary>
    public bool IsLearn;

    public Skill(int num)
    {
        SkillNum = num;
        index = nums == null ? -1 : Tools.getIndexByInt(nums, num);
    }

    public static void ReadFileData()
    {
        string text = Tools.readTextFile("/Data/skill.txt");
        if (text == null)
        {
            return;
        }
        string[][] arr = Tools.getStrLineArrEx2(text, "skill:", "end", null, "\t");
        int n = arr.Length;
        nums = new int[n];
        names = new string[n];
        icons = new string[n];
        maxLvs = new int[n];
        isAttacks = new bool[n];
        conMagics = new int[n][];
        notes = new string[n][];
        effectTypes = new int[n][];
        statParams = new int[n][][];
        for (int i = 0; i < n; i++)
        {
            nums[i] = Tools.str2int(arr[i][0]);
            names[i] = arr[i][1];
            icons[i] = arr[i][2];
            maxLvs[i] = Tools.str2int(arr[i][3]);
            isAttacks[i] = Tools.str2int(arr[i][4]) == 1;
            conMagics[i] = Tools.splitStrToIntArr(arr[i][5]);
            notes[i] = Tools.splitStr(arr[i][6], "|");
            effectTypes[i] = Tools.splitStrToIntArr(arr[i][7]);
            string[] groups = Tools.splitStr(arr[i][8], "|");
            statParams[i] = new int[groups == null ? 0 : groups.Length][];
            for (int j = 0; j < statParams[i].Length; j++)
            {
                statParams[i][j] = Tools.splitStrToIntArr(groups[j]);
            }
        }
    }

    public string SkillName { get { return index >= 0 ? names[index] : string.Empty; } }

    public string SkillIcon { get { return index >= 0 ? icons[index] : string.Empty; } }

    public int SkillMaxLv { get { return index >= 0 ? maxLvs[index] : 0; } }

    /// <summary>
    /// True for an attack (active) skill, false for a passive one.
    /// </summary>
    public bool AttackOrPassive { get { return index >= 0 && isAttacks[index]; } }

    /// <summary>
    /// The passive effect: [0] the effect type, then its arguments; null for none.
    /// </summary>
    public int[] EffectType_Passivity { get { return index >= 0 ? effectTypes[index] : null; } }

    /// <summary>
    /// nextFlag 1: the note of the current level; otherwise of the next one.
    /// </summary>
    public string GetNote(byte nextFlag)
    {
        return GetSillNoteByNum(SkillNum, nextFlag == 1 ? SkillLv : SkillLv + 1);
    }

    /// <summary>
    /// The stat parameters at the current level (the last level's beyond the table), null for none.
    /// </summary>
    public int[] GetSkillStatParams()
    {
        if (index < 0 || statParams[index].Length == 0)
        {
            return null;
        }
        int[][] lvs = statParams[index];
        return lvs[System.Math.Min(System.Math.Max(SkillLv, 1), lvs.Length) - 1];
    }

    private int GetCostMagic(int lv)
    {
        int[] vals = GetConMagic(SkillNum);
        if (vals == null)
        {
            return 0;
        }
        return vals[0] + (vals.Length > 1 ? vals[1] * (lv - 1) : 0);
    }

    public int GetCurBasicCostMagic()
    {
        return GetCostMagic(SkillLv);
    }

    public int GetCurLv_TotalCostMagic()
    {
        return GetCostMagic(SkillLv);
    }

    public int GetNextLv_TotalCostMagic()
    {
        return GetCostMagic(SkillLv + 1);
    }

    public static string GetSkillIcon(int num)
    {
        return new Skill(num).SkillIcon;
    }

    /// <summary>
    /// The magic cost of skill num: [base, add per level].
    /// </summary>
    public static int[] GetConMagic(int num)
    {
        int i = nums == null ? -1 : Tools.getIndexByInt(nums, num);
        return i >= 0 ? conMagics[i] : null;
    }

    /// <summary>
    /// The note of skill num at level lv (the last note beyond the table).
    /// </summary>
    public static string GetSillNoteByNum(int num, int lv)
    {
        int i = nums == null ? -1 : Tools.getIndexByInt(nums, num);
        if (i < 0 || notes[i] == null)
        {
            return string.Empty;
        }
        return notes[i][System.Math.Min(System.Math.Max(lv, 1), notes[i].Length) - 1];
    }

    /// <summary>
    /// The learned attack skills of skills; null when there is none.
    /// </summary>
    public static Skill[] GetAckSkillByArr(Skill[] skills)
    {
        System.Collections.Generic.List<Skill> list = new System.Collections.Generic.List<Skill>();
        for (int i = 0; skills != null && i < skills.Length; i++)
        {
            if (skills[i].IsLearn && skills[i].AttackOrPassive)
            {
                list.Add(skills[i]);
            }
        }
        return list.Count > 0 ? list.ToArray() : null;
    }
}
