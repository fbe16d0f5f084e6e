/*
 * Drives the recharge screen: a grid of fixed payment amounts, the payment methods that accept the
 * chosen amount, a VIP progress block and a paged VIP description. Awake caches the prefab's
 * widgets and then fills the progress block, the first description page and the amount grid.
 * Building the grid selects the first amount, which fills the method list from BuyPayUI's tables.
 * Clicking an amount rebuilds the method list, while clicking a method only updates its label.
 * curPayMoney carries recharge left over after level-ups, and AddPayMoney turns it into VIP levels
 * through Vip.GetRechargeDiamond.
 */
using System;
using UnityEngine;
using Sdk;
using System.Collections.Generic;

/// <summary>
/// 支付界面
/// </summary>
public class PayUI : UI, NetListener, NetListenerEx, TouchListener {
    private const string TAG = "PayUI ";
    /// <summary>
    /// The single live instance, set in Awake and cleared in DestroyUI.
    /// </summary>
    private static PayUI self;

    /// <summary>最大VIP等级</summary>
    private byte maxVip;
    /// <summary>当前已经充值的金额</summary>
    private int curPayMoney;

    /// <summary>支付金额选项</summary>
    public static int[] payMoney = new int[] { 10, 30, 50, 100, 200, 300, 500, 1000, 2000, 5000 };
    /// <summary>关闭界面</summary>
    private GameObject obj_close;
    /// <summary>支付VIP金额进度条</summary>
    private UISprite spr_VipBar;
    /// <summary>VIP的钻石数值</summary>
    private UILabel lab_VipValue;
    /// <summary>距VIP还需金额</summary>
    private UILabel lab_nextLvNeedMoney;
    /// <summary>离下一个VIP等级</summary>
    private UILabel lab_nextVipLv;
    /// <summary>当前VIP等级</summary>
    private UILabel lab_curVipLv;
    /// <summary>当前选择到的%</summary>
    private UILabel lab_curChooseMoney;
    /// <summary>当前选择的支付方式</summary>
    private UILabel lab_curPayWay;

    /// <summary>VIP详细介绍</summary>
    private UILabel lab_VipNote;
    /// <summary>VIP等级</summary>
    private UILabel lab_Vip;
    /// <summary>当前页数／总页数</summary>
    private UILabel lab_pageNum;

    private GameObject obj_cloneMoney;//支付金额按钮预设
    private GameObject obj_ClonePayWay;//支付类别按钮预设

    private GameObject obj_StepParent;//支付金额父

    private GameObject obj_Step2Parent;//支付方式父

    private GameObject obj_Ani;//支付选择框

    /// <summary>
    /// Filled once in InitPayMoney in the same order as payMoney, so a clicked button's list index
    /// is also its amount index.
    /// </summary>
    private List<GameObject> allPayMoney = new List<GameObject>();//支付金额父  
    /// <summary>
    /// Rebuilt on every amount selection: the old entries are destroyed and the list is replaced.
    /// </summary>
    private List<GameObject> allPayWay = new List<GameObject>();//支付类别父

    /// <summary>当前VIP说明页数</summary>
    private byte curPage = 1;
    /// <summary>上一页</summary>
    private GameObject obj_leftArrow;
    /// <summary>下一页</summary>
    private GameObject obj_rightArrow;

    /// <summary>
    /// The amount button last selected. UpdateInfo does nothing while it is null and moves the
    /// selection frame onto it.
    /// </summary>
    private GameObject curObj;

    /// <summary>活动 PLayout</summary>
    private ScrollInfoText scrollInfoText;

    private GameObject btn_pay;//支付按钮

    private const byte ACT_TakePhoto_Sure = 1;//点拍照上传照片的确认按钮
    private const byte ACT_Album_Sure = 2;//点从相册上传照片的确认按钮
    private const byte ACT_Delete_Sure = 3;//点删除照片的确认按钮

    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (self == null)
        {
            GameObject tmpObj = UIManager.MakeUI("UI/Prefabs/Pay/UI_Pay", GameRoot.root_AllUI);
            tmpObj.name = "UI_Pay";
        }
        else
        {
            self.ShowUI();
        }
        // As in the other pay panels, this returns the instance that the new panel's Awake stored.
        UIManager.UISet(id, self, preUI);
        return self;
    }

    public static PayUI GetInstance()
    {
        return self;
    }

    void Awake()
    {
        self = this;
        TouchCenter.registerListener(this);
        scrollInfoText = transform.Find("SysMsg").GetComponent<ScrollInfoText>();


        Transform top = base.transform.Find("Top");
        obj_close = top.Find("Btn_Close").gameObject;
        btn_pay = transform.Find("Btn_Pay").gameObject;

        Transform clone = transform.Find("Clone");
        obj_cloneMoney = clone.Find("Spr_Money").gameObject;
        obj_ClonePayWay = clone.Find("Toggle_PayWay").gameObject;


        Transform tf_VipStep = transform.Find("Root_Vip");
        obj_StepParent = tf_VipStep.Find("Spr_Step1Bg").gameObject;
        lab_curChooseMoney = obj_StepParent.transform.Find("Lab_CurChoose").GetComponent<UILabel>();
        obj_Ani = obj_StepParent.transform.Find("Spr-selectAni").gameObject;

        obj_Step2Parent = tf_VipStep.Find("Spr_Step2Bg").gameObject;
        lab_curPayWay = obj_Step2Parent.transform.Find("Lab_CurChoose").GetComponent<UILabel>();

        Transform VipNote = tf_VipStep.Find("Spr_VipNoteBg");
        lab_VipNote = VipNote.Find("Lab_Content").GetComponent<UILabel>();
        lab_Vip = VipNote.Find("Lab_VipCount").GetComponent<UILabel>();

        Transform page = VipNote.Find("Page");
        obj_leftArrow = page.Find("Btn-LeftArrow").gameObject;
        obj_rightArrow = page.Find("Btn-RightArrow").gameObject;
        lab_pageNum = page.Find("Lab-PageCount").GetComponent<UILabel>();

        Transform tf_vipInfo = tf_VipStep.Find("Spr-VipInfo");
        lab_VipValue = tf_vipInfo.Find("Lab_ DiamondValue").GetComponent<UILabel>();
        spr_VipBar = tf_vipInfo.Find("Spr_VipBar").GetComponent<UISprite>();
        lab_nextLvNeedMoney = tf_vipInfo.Find("Lab_NextVipNeed1").GetComponent<UILabel>();
        lab_nextVipLv = tf_vipInfo.Find("Lab_NextVipNeed2").GetComponent<UILabel>();
        lab_curVipLv = tf_vipInfo.Find("Lab_VipValue").GetComponent<UILabel>();

        // maxVip is read before UpdateVipExpBar and UpdateVipNote, which both use it. InitPayMoney
        // runs last because it needs obj_StepParent, the clone templates and the labels found
        // above.
        maxVip = Vip.GetMaxVipLv();
        UpdateVipExpBar();
        UpdateVipNote();
        InitPayMoney();

    }

    /// <summary>
    /// 更新VIP经验条
    /// </summary>
    private void UpdateVipExpBar()
    {
        if (GameData.mainRole.VipLv >= maxVip)
        {
            lab_VipValue.text = "已达最大";
            spr_VipBar.fillAmount = 1;
        }
        else
        {
            spr_VipBar.fillAmount = 0.4f;
            lab_VipValue.text = 400 + "/" + 1000;
            // The remaining amount subtracts curPayMoney, the recharge carried toward the next
            // level. For example, if the next level needs 1000 and 300 is carried, the label shows
            // 700.
            lab_nextLvNeedMoney.text = "再充值" + (Vip.GetRechargeDiamond(GameData.mainRole.VipLv + 1) - curPayMoney);
            lab_nextVipLv.text = "即可获得VIP" + (GameData.mainRole.VipLv + 1) + "！！";
        }
        lab_curVipLv.text = GameData.mainRole.VipLv + "";
    }

    void Start()
    {
        scrollInfoText.AddText("孙悟空出手不凡买了特权卡，战胜了如来");
    }
    /// <summary>
    /// 增加充值的金额
    /// </summary>
    /// <param name="addMoney"></param>
    private void AddPayMoney(int addMoney)
    {
        Debug.LogError("=======充值金额======" + addMoney);
        curPayMoney += addMoney;
        // Raises levels while the carried money covers the next level's requirement, so one large
        // payment can add several levels. For example, with 0 carried, adding 1500 against
        // requirements of 1000 then 2000 gives one level and leaves 500. A requirement of 0 or
        // less is treated as no further level: the carry is cleared and the loop stops.
        while (true)
        {
            int needExp = Vip.GetRechargeDiamond(GameData.mainRole.VipLv + 1);
            Print.printString(TAG + "upgrade 升级需要的经验" + needExp);
            if (needExp > 0)
            {
                if (curPayMoney >= needExp)
                {
                    curPayMoney -= needExp;
                    GameData.mainRole.VipLv += 1;
                }
                else
                {
                    break;
                }
            }
            else
            {
                curPayMoney = 0;
                break;
            }
        }
        UpdateVipExpBar();
    }

    /// <summary>
    /// 初始化充值金额
    /// </summary>
    private void InitPayMoney()
    {
        // Amount buttons form rows of five, 88 apart in x and 104 apart in y. Index 7 lands in
        // column 2, row 1, giving x = -178 + 176 = -2 and y = -58 - 104 = -162.
        int startX = -178;//起始的x方向
        int startY = -58;//没行的y方向
        for (int i = 0; i < payMoney.Length; i++)
        {
            GameObject cloneObj = NGUITools.AddChild(obj_StepParent, obj_cloneMoney);
            cloneObj.name = "obj-Money";
            cloneObj.transform.localPosition = Tools.GetVector3(startX + i % 5 * 88, startY - i / 5 * 104, 0);
            cloneObj.transform.Find("Lab_Count").GetComponent<UILabel>().text = payMoney[i] + "";
            cloneObj.transform.Find("Lab_Name").GetComponent<UILabel>().text = payMoney[i]+"元"; 
            UITexture iconSprite = cloneObj.transform.Find("Tex_Icon").GetComponent<UITexture>();
            // The Unity object check skips the icon when Tex_Icon carries no UITexture.
            if (iconSprite)
            {
                // Icons are looked up by position (i + 1) in BuyPayUI's icon table, not by the
                // amount.
                Texture iconTexture = Tools.Load(BuyPayUI.GetMoneyIconPath(i + 1), typeof(Texture)) as Texture;
                iconSprite.mainTexture = iconTexture;
            }

            // UpdateInfo reads only curObj and the index, not allPayMoney, so selecting before the
            // Add still works.
            if (i == 0)
            {
                curObj = cloneObj;
                UpdateInfo(i);
            }

            allPayMoney.Add(cloneObj);

        }
    }

    private void UpdateInfo(int index)
    {
        if (curObj)
        {
            // Old method toggles are destroyed and the list is replaced, so each selection shows
            // only the methods for the new amount.
            for (int i = 0; allPayWay != null && i < allPayWay.Count; i++)
            {
                Destroy(allPayWay[i]);//缓冲不是必要的
            }

            allPayWay = new List<GameObject>();//初始化，把对象清楚

            // The selection frame and the amount buttons are both children of obj_StepParent, so
            // copying the button's local position places the frame on it.
            obj_Ani.transform.localPosition = Tools.GetVector3(curObj.transform.localPosition.x, curObj.transform.localPosition.y, 0);
            lab_curChooseMoney.text = payMoney[index] + "元";

            // A payment method is offered when its buyPrice list contains the chosen amount. For
            // example, with payMoney[index] = 50, a method whose prices are 10,50,100 gets a
            // toggle. BuyPayUI.ReadFileData must have run first, since numArr is null until then.
            for (int i = 0; i < BuyPayUI.numArr.Length; i++)//设置支付方式
            {
                if (Tools.intArrContain(BuyPayUI.buyPrice[i], payMoney[index]))
                {
                    GameObject cloneObj = NGUITools.AddChild(obj_Step2Parent, obj_ClonePayWay);
                    cloneObj.name = "obj-payWay";
                    cloneObj.transform.Find("Label").GetComponent<UILabel>().text = BuyPayUI.payWayName[i];
                    allPayWay.Add(cloneObj);
                }

            }

            int startX = -204;//起始的x方向
            int startY = -41;//没行的y方向
            for (int i = 0; i < allPayWay.Count; i++)
            {
                // Method toggles form rows of three, 100 apart in x and 35 apart in y. The fourth
                // (i = 3) sits at x = -204, y = -76.
                allPayWay[i].transform.localPosition = Tools.GetVector3(startX + i % 3 * 100, startY - i / 3 * 35, 0); 
                if (i == 0)
                {
                    // Only the first method is switched on and shown in lab_curPayWay. If no
                    // method matches, the label keeps its previous text.
                    allPayWay[i].GetComponent<UIToggle>().value = true;//一开始选中第一个
                    lab_curPayWay.text = allPayWay[i].transform.Find("Label").GetComponent<UILabel>().text;
                }


            }
        }
    }

    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }
    public bool OnMyClick(GameObject sender)
    {
        // Clicks are refused while a network request is waiting for its result.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        Print.printString("支付界面上点击的名称=" + sender.name);

        if (sender == obj_close)
        {
            DestroyUI();
            return true;
        }
        else if (sender == btn_pay)
        {
            AddPayMoney(UnityEngine.Random.Range(500, 1000));
            return true;
        }
        else if (sender == obj_leftArrow)
        {
            // Pages wrap around: left from page 1 goes to maxVip, and right from maxVip goes back
            // to 1.
            if (curPage <= 1)
            {
                curPage = maxVip;
            }
            else
            {
                curPage--;
            }
            UpdateVipNote();
            return true;
        }
        else if (sender == obj_rightArrow)
        {
            if (curPage >= maxVip)
            {
                curPage = 1;
            }
            else
            {
                curPage++;
            }
            UpdateVipNote();
            return true;
        }
        else if (sender.name.StartsWith("obj-Money"))
        {
            // Amount buttons are recognised by the name set in InitPayMoney, then matched by
            // identity to find their index, which UpdateInfo uses to read payMoney.
            for (int i = 0; allPayMoney != null && i < allPayMoney.Count; i++)
            {
                if (sender == allPayMoney[i])
                {
                    curObj = allPayMoney[i];
                    UpdateInfo(i);
                    break;
                }
            }
            return true;
        }
        else if (sender.name.StartsWith("obj-payWay"))
        {
            // Clicking a method only copies its label text into lab_curPayWay.
            for (int i = 0; allPayWay != null && i < allPayWay.Count; i++)
            {
                if (sender == allPayWay[i])
                {
                    lab_curPayWay.text = allPayWay[i].transform.Find("Label").GetComponent<UILabel>().text;
                    break;
                }
            }
            return true;
        }
        // Unrecognised objects return false and, unlike in the other pay panels, do not close this
        // screen.
        return false;
    }

    /// <summary>
    /// 更新VIP说明
    /// </summary>
    private void UpdateVipNote()
    {
        // Shows page curPage of maxVip together with that level's text from Vip.GetVipDescribe.
        // curPage starts at 1, and the arrow handling keeps it within 1..maxVip.
        lab_pageNum.text = curPage + " / " + maxVip;
        lab_VipNote.text = Vip.GetVipDescribe(curPage);
        lab_Vip.text = "VIP" + curPage;
    }

    public override void DestroyUI()
    {
        // Clearing self makes the next OpenUI build a new screen.
        base.DestroyUI();
        self = null;
    }

    /// <summary>
    /// 发送更新照片请求
    /// </summary>
    private void SendUpdatePhoto()
    {
        short act = 854;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");

        string sendDebugInfo = "发送更新照片请求";
        Print.printString(TAG + "SendUpdatePhoto()=" + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    public void callBack(int act, int result, String strData)
    {
        //不使用从基类继承来的方法
    }
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        // Exceptions are caught and only their stack trace is logged, so a failing reply does not
        // escape the listener.
        try
        {
            Print.printString(TAG + "联网监听" + "act=" + act + "(" + sendDebugInfo + ")" + ",result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                if (act == 852)//支付结果返回
                {

                }
            }
            else if (result == 1)
            {
                // result 1 shows strData to the player as an alert.
                UI_Alert.ShowAlert(strData);
            }
        }
        catch (Exception ex)
        {
            Print.printString("异常=" + ex.StackTrace);
        }
    }

    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx) : base(act, strData, objEx)
        {
        }

        public override void callBack(int act, string strData, object objEx)
        {
            Print.printString(TAG + "子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
        }
    }
}
