using UnityEngine;
using Sdk;

/// <summary>
/// The lucky lottery screen (1402). Its draws are read from /Data/luckylottery.txt, section
/// "lottery:" to "end", one row a draw (tab-separated): number, name; the role's draws of each
/// come with the login data ("pladraw": [[number, times drawn], ...]) and are kept in
/// Role.LuckyLotteryData as rows {number, name, times drawn}.
/// </summary>
public class LuckyLotteryUI : UI
{
    private static LuckyLotteryUI self;
    private static int[] nums;
    private static string[] names;

    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (self == null)
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-LuckyLotteryUI", GameRoot.root_AllUI);
            obj.name = "Panel-LuckyLotteryUI";
        }
        else
        {
            self.ShowUI();
        }
        UIManager.UISet(id, self, preUI);
        return self;
    }

    public static void ReadFileData()
    {
        string text = Tools.readTextFile("/Data/luckylottery.txt");
        if (text == null)
        {
            return;
        }
        string[][] arr = Tools.getStrLineArrEx2(text, "lottery:", "end", null, "\t");
        nums = new int[arr.Length];
        names = new string[arr.Length];
        for (int i = 0; i < arr.Length; i++)
        {
            nums[i] = Tools.str2int(arr[i][0]);
            names[i] = arr[i][1];
        }
    }

    public static void SetDataByJson(TinyJSON.JSONObject jsonData, Role role)
    {
        object[][] data = new object[nums == null ? 0 : nums.Length][];
        for (int i = 0; i < data.Length; i++)
        {
            int times = 0;
            for (int j = 0; j < jsonData.Count; j++)
            {
                if ((int)jsonData[j][0] == nums[i])
                {
                    times = (int)jsonData[j][1];
                }
            }
            data[i] = new object[] { nums[i], names[i], times };
        }
        role.LuckyLotteryData = data;
    }

    void Awake()
    {
        self = this;
    }

    /// <summary>
    /// One row a draw: its name and the times the role has drawn it.
    /// </summary>
    void Start()
    {
        object[][] data = GameData.mainRole.LuckyLotteryData;
        for (int i = 0; data != null && i < data.Length; i++)
        {
            Transform row = transform.Find("Grid/Lottery-" + data[i][0]);
            row.Find("Lab-Name").GetComponent<UILabel>().text = (string)data[i][1];
            row.Find("Lab-Times").GetComponent<UILabel>().text = "已抽" + data[i][2] + "次";
        }
    }

    void OnDestroy()
    {
        self = null;
    }
}
