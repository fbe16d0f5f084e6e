/*
 * Shows a VIP-progress panel and a privilege panel, and also holds the static tables parsed from
 * the buy-VIP data file that the other pay screens read. OpenUI builds the prefab only when no
 * instance exists, then passes self to UIManager.UISet, so it depends on the new panel's Awake
 * having already assigned self. ReadFileData must run before PayUI or FirstPayUI read numArr,
 * buyPrice, payWayName, IconNumArr or the Vip01/Vip03 arrays. The VIP buy button closes this panel
 * and hands over to PayUI, and DestroyUI clears self so the next OpenUI builds a fresh panel.
 */
using UnityEngine;
using Sdk;

/// <summary>
/// 提升界面
/// </summary>
public class BuyPayUI : UI, TouchListener {
    private const string TAG = "BuyPayUI ";
    /// <summary>
    /// The single live instance, set in Awake and cleared in DestroyUI; the static OpenUI and
    /// GetInstance read it.
    /// </summary>
    private static BuyPayUI self;

    /// <summary>当前VIP</summary>
    private UILabel lab_curVip;
    /// <summary>还需充值</summary>
    private UILabel lab_nextLvNeedMoney;
    /// <summary>提升下一级</summary>
    private UILabel lab_nextVip;
    /// <summary>当前特权层级</summary>
    private UILabel lab_curPrivilege;
    /// <summary>体验特权</summary>
    private UILabel lab_privilegeTime;
    /// <summary>Vip经验值</summary>
    private UILabel lab_VipValue;
    /// <summary>经验条</summary>
    private UISprite spr_VipBar;
    /// <summary>Vip界面</summary>
    private GameObject obj_Vip;
    /// <summary>Privilege界面</summary>
    private GameObject obj_Privilege;
    /// <summary>提升VIP</summary>
    private GameObject obj_BuyVip;
    /// <summary>购买特权</summary>
    private GameObject obj_BuyPrivilege;
    /// <summary>最大VIP等级</summary>
    private byte maxVip;

    /// <summary>顶部充值显示文字</summary>
    public static int[] numArr = null;
    /// <summary>支付类别</summary>
    public static string[] payWayName = null;
    /// <summary>顶部充值显示钻石文字</summary>
    public static int[][] buyDiamondCount = null;
    /// <summary>顶部充值显示钻石图标</summary>
    public static string[][] diamondIcon = null;
    /// <summary>充值金额数</summary>
    public static int[][] buyPrice = null;


    public static int[][] PrivilegeNum = null;  //特权购买花费
    public static int[][] PrivilegePrice = null;//特权购买价格

    public static int[] IconNumArr = null;//图标Num数组
    public static string[] IconPathArr = null;//图标Path数组

    /// <summary>
    /// Filled from the "vip01:" block in the same row order as Vip01_awardIcon; FirstPayUI uses
    /// only the length of this array to decide how many reward slots to show.
    /// </summary>
    public static byte[] Vip01_num = null;
    public static string[] Vip01_awardIcon = null;

    /// <summary>
    /// Filled from the "vip03:" block, row for row with Vip03_awardIcon, and read by FirstPayUI the
    /// same way as Vip01_num.
    /// </summary>
    public static byte[] Vip03_num = null;
    public static string[] Vip03_awardIcon = null;

    /// <summary>
    /// When a panel is already alive it is only shown again. id and preUI are forwarded to
    /// UIManager.UISet, and objEx is not used.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (self == null)
        {
            GameObject tmpObj = UIManager.MakeUI("UI/Prefabs/Pay/Panel-PayUI", GameRoot.root_AllUI);
            tmpObj.name = "Panel-PayUI";
        }
        else
        {
            self.ShowUI();
        }
        UIManager.UISet(id, self, preUI);
        return self;
    }

    public static BuyPayUI GetInstance()
    {
        return self;
    }

    void Awake()
    {
        // Assigned first so that OpenUI, which returns self right after MakeUI, receives this
        // instance.
        self = this;
        TouchCenter.registerListener(this);

        obj_Privilege = transform.Find("Panel-Privilege").gameObject;
        lab_curPrivilege = obj_Privilege.transform.Find("Lab_NextVipNeed1").GetComponent<UILabel>();
        lab_privilegeTime = obj_Privilege.transform.Find("Lab_NextVipNeed2").GetComponent<UILabel>();
        lab_curPrivilege.gameObject.SetActive(false);
        lab_privilegeTime.text = "您还未体验强大特权功能哦！";
        obj_BuyPrivilege = obj_Privilege.transform.Find("Lab-go").gameObject;

        obj_Vip = transform.Find("Panel-VIP").gameObject;
        lab_VipValue = obj_Vip.transform.Find("Lab_VipValue").GetComponent<UILabel>();
        spr_VipBar = obj_Vip.transform.Find("Spr_VipBar").GetComponent<UISprite>();
        obj_BuyVip = obj_Vip.transform.Find("Lab-go").gameObject;

        lab_curVip = obj_Vip.transform.Find("Lab_VipValue").GetComponent<UILabel>();
        lab_curVip.text = GameData.mainRole.VipLv + "";
        lab_nextLvNeedMoney = obj_Vip.transform.Find("Lab_NextVipNeed1").GetComponent<UILabel>();
        lab_nextVip = obj_Vip.transform.Find("Lab_NextVipNeed2").GetComponent<UILabel>();
        // maxVip must be read before UpdateVipExpBar, which compares the current level against it.
        maxVip = Vip.GetMaxVipLv();
        UpdateVipExpBar();
    }

    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }
    public bool OnMyClick(GameObject sender)
    {
        // While a network request is pending, every click is refused with false, so the panel
        // cannot close or switch screens in the middle of a request.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        Print.printString("支付界面上点击的名称=" + sender.name);
        if (sender == obj_BuyPrivilege)
        {
            DestroyUI();
            Debug.LogError("打开特权界面");
            return true;
        }
        else if (sender == obj_BuyVip)
        {
            // The panel is destroyed before PayUI opens with id 401, so only one of the two pay
            // screens is live at a time.
            DestroyUI();
            PayUI.OpenUI(401, null, null);
        }
        else if (sender == obj_Vip || sender == obj_Privilege)
        {
            // Clicks on either panel body are reported as handled and keep the panel open.
            return true;
        }
        else
        {
            // Any other clicked object closes this panel.
            DestroyUI();
        }
        return false;
    }

    /// <summary>
    /// 更新VIP经验条
    /// </summary>
    private void UpdateVipExpBar()
    {
        // At or above the level cap the bar is shown full. Otherwise the labels ask for
        // Vip.GetRechargeDiamond of the next level; for example, at level 2 they show the amount
        // for level 3.
        if (GameData.mainRole.VipLv >= maxVip)
        {
            lab_VipValue.text = "已达最大";
            spr_VipBar.fillAmount = 1;
        }
        else
        {
            spr_VipBar.fillAmount = 0.4f;
            lab_VipValue.text = 400 + "/" + Vip.GetRechargeDiamond(GameData.mainRole.VipLv + 1);
            lab_nextLvNeedMoney.text = "再充值" + Vip.GetRechargeDiamond(GameData.mainRole.VipLv + 1);
            lab_nextVip.text = "即可获得VIP" + (GameData.mainRole.VipLv + 1) + "！！";
        }
        lab_curVip.text = GameData.mainRole.VipLv + "";
    }

    public override void DestroyUI()
    {
        // self is cleared after the base teardown, so a later OpenUI or GetInstance sees no
        // instance and a new panel is built.
        base.DestroyUI();
        self = null;
    }

    /// <summary>
    /// 获取图标路径
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string GetMoneyIconPath(int num)
    {
        // Finds num in IconNumArr and returns the path at the same index in IconPathArr. For
        // example, num 3 with IconNumArr {1,2,3} gives IconPathArr[2]. Any negative index is
        // treated as not found and returns null.
        int index = Tools.getIndexByInt(IconNumArr, num);
        if (index >= 0)
        {
            return IconPathArr[index];
        }
        return null;
    }

    public static void ReadFileData()
    {
        string TestUrl = Tools.readTextFile("/Data/buyvip.txt");
        string[][] arr;

        // Parsing happens only once: numArr stays null until the first successful read, so later
        // calls do nothing. If the file text is null, every table also stays null.
        if (TestUrl != null && numArr == null)
        {
            // Each row of the "buy:" block is split on tabs into seven columns: a number, the
            // payment-method name, then comma lists for diamond counts, diamond icons, prices and
            // the two privilege lists.
            arr = Tools.getStrLineArrEx2(TestUrl, "buy:", "end", null, "\t");
            buyDiamondCount = new int[arr.Length][];
            diamondIcon = new string[arr.Length][];
            buyPrice = new int[arr.Length][];

            PrivilegeNum = new int[arr.Length][];
            PrivilegePrice = new int[arr.Length][];
            for (int i = 0; i < arr.Length; i++)
            {
                // numArr and payWayName grow by one element per row through the add helpers, while
                // the jagged arrays are pre-sized to the row count. Index i therefore describes
                // the same row in all of them.
                numArr = Tools.addToIntArr(numArr, Tools.str2int(arr[i][0]));
                payWayName = Tools.addToStrArr(payWayName, arr[i][1]);
                buyDiamondCount[i] = Tools.splitStrToIntArr(arr[i][2], ",");
                diamondIcon[i] = Tools.splitStr(arr[i][3], ",");
                buyPrice[i] = Tools.splitStrToIntArr(arr[i][4], ",");
                PrivilegeNum[i] = Tools.splitStrToIntArr(arr[i][5], ",");
                PrivilegePrice[i] = Tools.splitStrToIntArr(arr[i][6], ",");
            }

            // The "icon:", "vip01:" and "vip03:" blocks are read from the same text, each row
            // having two tab-separated columns: a number and a resource path.
            arr = Tools.getStrLineArrEx2(TestUrl, "icon:", "end", null, "\t");
            for (int i = 0; i < arr.Length; i++)
            {
                IconNumArr = Tools.addToIntArr(IconNumArr, Tools.str2int(arr[i][0]));
                IconPathArr = Tools.addToStrArr(IconPathArr, arr[i][1]);
            }

            arr = Tools.getStrLineArrEx2(TestUrl, "vip01:", "end", null, "\t");
            for (int i = 0; i < arr.Length; i++)
            {
                Vip01_num = Tools.addToByteArr(Vip01_num, Tools.str2int(arr[i][0]));
                Vip01_awardIcon = Tools.addToStrArr(Vip01_awardIcon, arr[i][1]);
            }

            arr = Tools.getStrLineArrEx2(TestUrl, "vip03:", "end", null, "\t");
            for (int i = 0; i < arr.Length; i++)
            {
                Vip03_num = Tools.addToByteArr(Vip03_num, Tools.str2int(arr[i][0]));
                Vip03_awardIcon = Tools.addToStrArr(Vip03_awardIcon, arr[i][1]);
            }
        }

        arr = null;

    }
}
