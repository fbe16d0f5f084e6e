/*
 * Shows the first-recharge reward panel for a VIP level passed through OpenUI, laying out reward
 * icons from the tables that BuyPayUI.ReadFileData fills. OpenUI stores the level in the static
 * curVip before building the prefab, because Awake reads it while setting up the labels and icons.
 * The pay button closes this panel and opens PayUI, a click on the award area keeps the panel
 * open, and any other click closes it.
 */
using UnityEngine;
using Sdk;

/// <summary>
/// 提升界面
/// </summary>
public class FirstPayUI : UI, TouchListener {
    private const string TAG = "FirstPayUI ";
    private static FirstPayUI self;

    /// <summary> 顶部充值VIP按钮 </summary>
    private GameObject obj_BuyVip;


    /// <summary> 礼品父 </summary>
    private GameObject obj_award;
    /// <summary> 礼品父 </summary>
    private GameObject[] objArr;
    private UILabel lab_note1;
    private UILabel lab_note2;
    private UILabel lab_alert;
    private UILabel lab_vipValue;
    private static int curVip;

    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (self == null)
        {
            // objEx must be a boxed int here, or the cast throws. It is read only when a new panel
            // is built, so reopening a live panel keeps the old level.
            curVip = (int)objEx;
            GameObject tmpObj = UIManager.MakeUI("UI/Prefabs/Pay/Panel-FirstPayUI", GameRoot.root_AllUI);
            tmpObj.name = "Panel-FirstPayUI";
        }
        else
        {
            self.ShowUI();
        }
        UIManager.UISet(id, self, preUI);
        return self;
    }

    public static FirstPayUI GetInstance()
    {
        return self;
    }

    void Awake()
    {
        self = this;
        TouchCenter.registerListener(this);

        obj_award = transform.Find("Panel-award").gameObject;
        obj_BuyVip = transform.Find("ImgBtn-Pay").gameObject;
        Transform tf = base.transform.Find("Panel-award");
        // There are five fixed slots, and Awake indexes objArr by reward count, so at most five
        // rewards can be laid out.
        objArr = Tools.addToObjArr(objArr, (tf.Find("Item01").gameObject));
        objArr = Tools.addToObjArr(objArr, (tf.Find("Item02").gameObject));
        objArr = Tools.addToObjArr(objArr, (tf.Find("Item03").gameObject));
        objArr = Tools.addToObjArr(objArr, (tf.Find("Item04").gameObject));
        objArr = Tools.addToObjArr(objArr, (tf.Find("Item05").gameObject));
        lab_alert = base.transform.Find("Lab-VipValue").GetComponent<UILabel>();
        lab_alert.text = "现在充值VIP" + curVip + "，即可获得：";
        lab_note1 = base.transform.Find("Spr_01").Find("Label").GetComponent<UILabel>();
        lab_note2 = base.transform.Find("Spr_02").Find("Label").GetComponent<UILabel>();
        lab_vipValue = base.transform.Find("Spr-Title").Find("Lab_VipValue").GetComponent<UILabel>();
        lab_vipValue.text = curVip + "";
        int num = 0;
        int space = 70;
        // Level 1 uses the vip01 tables and level 3 uses the vip03 tables. Any other level leaves
        // num at 0 and shows no rewards.
        string[] awardIcon = BuyPayUI.Vip01_awardIcon;
        if (curVip == 1)
        {
            num = BuyPayUI.Vip01_num.Length;
        }
        else if (curVip == 3)
        {
            num = BuyPayUI.Vip03_num.Length;
            awardIcon = BuyPayUI.Vip03_awardIcon;
        }
        for (int i = 0; i < num; i++)
        {
            // Slots are centred on x = 0 and spaced 70 apart. With num 3, i = 0, 1, 2 gives -70,
            // 0, 70. With num 4, (i-2)*70 + 35 gives -105, -35, 35, 105.
            int m = (i - num/2)*space;
            if (num % 2 == 0)
            {
                m += space / 2;
            }
            objArr[i].transform.localPosition = Tools.GetVector3(m, 0, 0);
            // Only slots that hold a reward are activated here; unused slots keep the active state
            // the prefab gave them.
            objArr[i].SetActive(true);
            Texture iconTexture = Tools.Load(awardIcon[i], typeof(Texture)) as Texture;
            UITexture iconSprite = objArr[i].transform.Find("Spr-Icon").GetComponent<UITexture>();
            iconSprite.mainTexture = iconTexture;
        }
        
    }

    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }
    public bool OnMyClick(GameObject sender)
    {
        // Clicks are refused while a network request is still waiting for its result.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        if (sender == obj_BuyVip)
        {
            DestroyUI();
            PayUI.OpenUI(401, null, null);
        }
        else if (sender == obj_award)
        {
            return true;
        }
        else
        {
            DestroyUI();
        }
        return false;
    }

   

    public override void DestroyUI()
    {
        base.DestroyUI();
        // Clearing self makes the next OpenUI build a new panel and read a new curVip.
        self = null;
    }
   
}
