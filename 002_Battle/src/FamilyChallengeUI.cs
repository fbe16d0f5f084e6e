/*
 * Shows the family elite-monster challenge. The left side lists the money, merit and item rewards
 * for the player's current MonsterQuality; the right side shows its model, star rank, name, level
 * and type, with refresh and challenge buttons. Awake caches the widgets and fills both sides from
 * Family.dcMonsterRefreshInfo. Refresh sends command 1803, and its reply charges diamonds, counts
 * the refresh and, on success, raises MonsterQuality and redraws. Challenge sends 1804; the battle
 * outcome arrives through the static FamilyChallengeResult, which updates schedules and role
 * counters and closes the panel if it is open.
 */
using System;
using System.Collections.Generic;
using Sdk;
using TinyJSON;
using UnityEngine;


public class FamilyChallengeUI : FamilyState, NetListener, NetListenerEx, TouchListener
{
    const string TAG = "FamilyChallengeUI: ";
    /// <summary>
    /// Single open instance, set at the end of Awake and cleared in DestroyUI;
    /// FamilyChallengeResult uses it to tell whether the panel is open.
    /// </summary>
    private static FamilyChallengeUI self;

    GameObject _btnClose;

    UILabel _lbMoneyAward;
    int _moneyAward;

    UILabel _lbMeritAward;
    int _meritAward;

    /// <summary>
    /// Reward slots; when none are assigned, Awake collects them from the children of Items.
    /// </summary>
    [SerializeField]
    public ItemAward[] itemAward;

    GameObject _btnRefresh;
    GameObject _btnChallenge;

    UILabel _freeRefresh;
    GameObject costDiamond;
    UILabel _costDiamond;

    GameObject _objStarClone;
    /// <summary>
    /// Parent of the star icons; SetMonsterStars reuses its children and adds clones of
    /// _objStarClone when more are needed.
    /// </summary>
    public GameObject starParent;

    UILabel _lbMonsterName;
    UILabel _lbMonsterLv;
    UILabel _lbMonsterRace;

    UIRole uIRole;

    public static UI OpenUI(int id, UI preUI = null, System.Object objEx = null)
    {
        if (self == null)
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-FamilyChallengeUI", GameRoot.root_AllUI);
            obj.name = "Panel-FamilyChallengeUI";
        }
        else
        {
            self.gameObject.SetActive(true);
        }

        UIManager.UISet(id, self, preUI);
        return self;
    }

    public override void DestroyUI()
    {
        base.DestroyUI();
        self = null;

    }

    /// <summary>
    /// Blocks opening with the mould 11 check's text when that text is not null, then with a fixed
    /// message whenever ChallengeTimes is above zero; otherwise it returns String.Empty.
    /// </summary>
    public static string IsAllowOpenUI(int id, System.Object objEx)
    {
        String strAlert = GameData.mainRole.Family.CheckMouldIsOpen(11);
        if (strAlert != null)
        {
            return strAlert;
        }

        if(GameData.mainRole.ChallengeTimes > 0)
        {
            return "今日挑战次数已达上限！";
        }

        return String.Empty;
    }

    /// <summary>
    /// Both award setters store the value and write it to their label once Awake has found that
    /// label.
    /// </summary>
    public int MoneyAward
    {
        get { return _moneyAward; }
        set 
        { _moneyAward = value;
        if (_lbMoneyAward)
            _lbMoneyAward.text = _moneyAward + "";
        }
    }

    public int MeritAward
    {
        get { return _meritAward; }
        set { _meritAward = value;
        if (_lbMeritAward)
            _lbMeritAward.text = _meritAward + "";
        }
    }

    /// <summary>
    /// Widgets are found by child name. ChangeRefreshTip and InitRightPanelInfo need the
    /// right-panel widgets, so they run after those lookups; self is set last.
    /// </summary>
    void Awake()
    {
        _btnClose = Sdk.Tools.findObjInChild(gameObject, "Btn-close");

        GameObject temp = Sdk.Tools.findObjInChild(gameObject, "Clone");
        _objStarClone = Sdk.Tools.findObjInChild(temp, "StarElement");

        // 初始化左边面板
        temp = Sdk.Tools.findObjInChild(gameObject, "Panel-LeftInfo");
        temp = Sdk.Tools.findObjInChild(temp, "Content");

        _lbMoneyAward = Sdk.Tools.findObjInChild(temp, "Money").GetComponentInChildren<UILabel>();
        _lbMeritAward = Sdk.Tools.findObjInChild(temp, "Merit").GetComponentInChildren<UILabel>();

        // 初始化物品奖励************
        if (itemAward == null)
        { 
            itemAward = new ItemAward[4];
            temp = Sdk.Tools.findObjInChild(temp, "Items");

            int i = 0;
            // i counts every child of Items, so a slot index is the child's position, not the
            // digit in its name. With children Item0 to Item3 in that order, they fill slots 0 to
            // 3.
            foreach (Transform ch in temp.transform)
            { 
                if (ch.name.Equals("Item0"))
                {
                    itemAward[i] = ch.gameObject.GetComponent<ItemAward>();
                }
                else if (ch.name.Equals("Item1"))
                {
                    itemAward[i] = ch.gameObject.GetComponent<ItemAward>();
                }
                else if (ch.name.Equals("Item2"))
                {
                    itemAward[i] = ch.gameObject.GetComponent<ItemAward>();
                }
                else if (ch.name.Equals("Item3"))
                {
                    itemAward[i] = ch.gameObject.GetComponent<ItemAward>();
                }

                 i++;
            }
        }

        InitLeftPanelInfo();

        // 右边面板的初始化
        temp = Sdk.Tools.findObjInChild(gameObject, "Panel-RightInfo");
        uIRole = temp.transform.Find("UI-Role").gameObject.GetComponent<UIRole>();
        temp = Sdk.Tools.findObjInChild(temp, "Content");
        _btnChallenge = Sdk.Tools.findObjInChild(temp, "Btn-challenge");
        _btnRefresh = Sdk.Tools.findObjInChild(temp, "Btn-refresh");

        _freeRefresh = Sdk.Tools.findObjInChild(temp, "Lab-freerefresh").GetComponent<UILabel>();
        costDiamond = Sdk.Tools.findObjInChild(temp, "CostDiamond");
        _costDiamond = costDiamond.GetComponentInChildren<UILabel>();

        temp = Sdk.Tools.findObjInChild(temp, "MonsterInfo");
        _lbMonsterName = Sdk.Tools.findObjInChild(temp, "Lab-name").GetComponent<UILabel>();
        _lbMonsterLv = Sdk.Tools.findObjInChild(temp, "Lab-lv").GetComponent<UILabel>();
        _lbMonsterRace = Sdk.Tools.findObjInChild(temp, "Lab-type").GetComponent<UILabel>();

        ChangeRefreshTip();
        InitRightPanelInfo();
        self = this;

    }

    void Start()
    {
       
    }
    // 初始化左边面板
    void InitLeftPanelInfo()
    {
        // Merit is scaled by the hunting skill's rate and truncated to an int: merit 33 at rate
        // 0.15 gives 37.95, shown as 37. Money is not scaled.
        float curRate = FamilyState.s_family.GetSkillEffectRate(Family.FamilySkillType.FST_HUNTING);
        int curQuality = GameData.mainRole.MonsterQuality;
        Family.MonsterRefreshInfo info = Family.dcMonsterRefreshInfo[curQuality];
        MoneyAward = info.money;
        MeritAward = (int)(info.merit * (1 + curRate));

        // Every slot is hidden first, so a quality with fewer items leaves none from an earlier
        // quality showing; then the first info.item.Count slots are filled and shown in list
        // order.
        HideAllItemAward();
        for (int i = 0; i < info.item.Count; i++)
        {
            itemAward[i].ItemType = (Goods.GOODS_TYPE)info.item[i].type;
            itemAward[i].ItemIcon = info.item[i].id;
            itemAward[i].ItemCount = info.item[i].count;
            itemAward[i].gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Does nothing when the slot array is missing.
    /// </summary>
    void HideAllItemAward()
    {
        if (itemAward == null)
        {
            return;
        }

        for (int i = 0; i < itemAward.Length; i++)
        {
            itemAward[i].gameObject.SetActive(false);
        }
    }

    // 初始化右边面板
    void InitRightPanelInfo()
    {
        // 怪物模型调整=============================
        int curQuality = GameData.mainRole.MonsterQuality;
        // Reads the same quality entry as the left panel. Of the boss info strings, indexes 0, 2
        // and 3 are shown as name, level and type.
        Family.MonsterRefreshInfo info = Family.dcMonsterRefreshInfo[curQuality];
        InitMonster(info.model, info.scale);
        SetMonsterStars(info.rank);
        string[] infos = MyEventManager.GetFamilyBossInfo(info.plotid);
        _lbMonsterName.text = infos[0];
        _lbMonsterLv.text = "Lv." + infos[2];
        _lbMonsterRace.text = infos[3];
    }

    /// <summary>
    /// Shows the price of the next refresh, number MonsterRefreshTimes + 1. A price of 0 shows the
    /// free-refresh text and hides the diamond cost; any other price shows the cost instead. It
    /// runs again after each refresh reply, so the label follows the count.
    /// </summary>
    void ChangeRefreshTip()
    {
        int price = Family.GetMonstRefreshPrice(GameData.mainRole.MonsterRefreshTimes + 1);
        if (price == 0)
        {
            if (costDiamond.activeSelf)
            {
                costDiamond.SetActive(false);
            }
            _freeRefresh.enabled = true;
            _freeRefresh.text = "免费刷新一次";
        }
        else
        {
            if (!costDiamond.activeSelf)
            {
                costDiamond.SetActive(true);
            }
            _freeRefresh.enabled = false;
            _costDiamond.text = "消耗" + price;

        }
    }

    /// <summary>
    /// Shows exactly rank stars, spaced 20 units apart from x = 0. With more children than rank,
    /// the extras are hidden; otherwise the existing children are repositioned and shown and the
    /// missing ones are cloned. For example, 3 children and rank 5 reuse stars 0 to 2 and add stars
    /// at x = 60 and 80, while 6 children and rank 2 hide stars 2 to 5.
    /// </summary>
    private void SetMonsterStars(int rank)
    { 
        int childsCount = starParent.transform.childCount;

        List<Transform> starslist = Tools.getChildList(starParent.transform);
        if (childsCount > rank)
        {
            for (int i = 0; i < starslist.Count; i++)
            {
                if (i >= rank)
                {
                    starslist[i].gameObject.SetActive(false);
                }
                else
                {
                    starslist[i].localPosition = Tools.GetVector3(i * 20, 0, 0);
                    starslist[i].gameObject.SetActive(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < rank; i++)
            {
                if (i >= childsCount)
                {
                    GameObject starChild = NGUITools.AddChild(starParent, _objStarClone);
                    starslist.Add(starChild.transform);
                    starChild.transform.localPosition = Tools.GetVector3(i * 20, 0, 0);
                }
                else
                {
                    starslist[i].localPosition = Tools.GetVector3(i * 20, 0, 0);
                    starslist[i].gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Loads the monster model from path through the role widget at a fixed offset and scale, then
    /// sets its touch area.
    /// </summary>
    void InitMonster(string path, float scl = 100)
    {
        GameObject RoleObj = uIRole.SetUIRole(path, Tools.GetVector3(100f, -75f, 0f), true, scl, 150);
        uIRole.SetTouchZone(100, 25, 350, 260);
    }

    void OnEnable()
    {
        TouchCenter.registerListener(this);
    }
    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }
    public bool OnMyPress(GameObject sender)
    {
        return false;
    }
    /// <summary>
    /// Returns true when the click was handled. While a request awaits its reply, every click is
    /// swallowed, so a second refresh or challenge request cannot start.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult() == true)// 等待中
        {
            return true;
        }
            
        Debug.Log("FamilyChallengeUI: " + "点击按钮" + sender.name);
        if (sender == _btnClose)
        {
            DestroyUI();
            return true;
        }
        else if (sender == _btnRefresh)
        {
            ClickBtnRefresh();
            return true;
        }
        else if (sender == _btnChallenge)
        {
            ClickBtnChallenge();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Refresh is refused when the current quality is already the highest allowed at the hunting
    /// skill's level, or when the diamonds fall short of the next refresh price.
    /// </summary>
    void ClickBtnRefresh()
    {
        int curQuality = GameData.mainRole.MonsterQuality;
        int skillLv = FamilyState.s_family.GetSkillLevel(Family.FamilySkillType.FST_HUNTING);

        if (Family.CheckMonsterIsMaxQuality(curQuality, skillLv))
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(220), 1.0f);// 已达上限
            return;
        }

        // The price of this refresh, as ChangeRefreshTip shows it. Bound and unbound diamonds are
        // counted together.
        int diamondCost = Family.GetMonstRefreshPrice(GameData.mainRole.MonsterRefreshTimes + 1);
        if ((GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind) < diamondCost)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(221), 1.0f);// 魔晶不足
            return;
        }

        SendRefreshMonster();
    }

    void ClickBtnChallenge()
    {
        SendChallengeMonster();
    }

    /// <summary>
    /// Both this and SendChallengeMonster send only command, server time and session id; the reply
    /// reaches callBack.
    /// </summary>
    void SendRefreshMonster()
    {
        short netCommand = 1803;
        DataOutputStream outs = new DataOutputStream();
        outs.writeShort(netCommand);
        outs.writeLong(GameData.GetServerTime());
        outs.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string strInfo = "发送刷新怪物编号";
        Print.printString(TAG + strInfo);
        GameData.httpSender.send(netCommand, outs.toByteArray(), this, strInfo, null, true, 4000);
    }

    void SendChallengeMonster()
    {
        short netCommand = 1804;
        DataOutputStream outs = new DataOutputStream();
        outs.writeShort(netCommand);
        outs.writeLong(GameData.GetServerTime());
        outs.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string strInfo = "发送挑战精英怪物";
        Print.printString(TAG + strInfo);
        GameData.httpSender.send(netCommand, outs.toByteArray(), this, strInfo, null, true, 4000);
    }

    public void callBack(int act, int result, string strData)
    {

    }
    /// <summary>
    /// Result 0 handles acts 1803 and 1804; result 1 shows strData as an alert; other results are
    /// only logged. Exceptions are logged and not rethrown.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
    {
        try
        {
            Print.printString("FamilyChallengeUI: " + "联网监听" + "act=" + act + "(" + sendDebugInfo + ")" + ",result=" + result + ",strData=" + strData);

            if (result == 0)
            {
                if (act == 1803)
                {
                    // bean[0] is 1 on success, and bean[1] then holds a monster number. The price
                    // is read before MonsterRefreshTimes is incremented, so the charge matches the
                    // price that was shown. Diamonds are charged and the count is raised even when
                    // the refresh fails.
                    JSONObject bean = TinyJSON.JSON.Load(strData);
                    bool bIsRefreshSuccess = (((int)bean[0]) == 1) ? true : false;
                    int price = Family.GetMonstRefreshPrice(GameData.mainRole.MonsterRefreshTimes + 1);
                    GameData.mainRole.AddDiamond(-1 * price, 1803, 1, "家族精英-刷新", true);
                    GameData.mainRole.MonsterRefreshTimes += 1;
                    ChangeRefreshTip();// 改变刷新提示

                    if (!bIsRefreshSuccess)
                    {
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(222), 1.0f);
                    }
                    else
                    {
                        int iMonNum = (int)bean[1];
                        SendRefreshMonsterRes(iMonNum);
                    }
                }
                else if (act == 1804)
                {
                    
                    SendChallengeMonsterRes();
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1.0f);
            }
        }
        catch (Exception ex)
        {
            Print.printException(ex);
        }
    }

    /// <summary>
    /// Success raises MonsterQuality by one and redraws both sides from that quality's entry.
    /// </summary>
    void SendRefreshMonsterRes(int monNum)
    {
        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(223), 1.0f);

        GameData.mainRole.MonsterQuality++;
        InitLeftPanelInfo();
        InitRightPanelInfo();
    }

    void SendChallengeMonsterRes()
    {
        
    }

    /// <summary>
    /// Only a result of 1 counts as success; any other value shows the failure alert and returns
    /// without changing a counter. On success with the panel closed, schedule 8 advances by one.
    /// With the panel open, schedule 7 advances, MonsterQuality resets to 1, ChallengeTimes rises,
    /// which makes IsAllowOpenUI refuse to reopen the panel, and the panel is closed.
    /// </summary>
    public static void FamilyChallengeResult(JSONObject result)
    {
        // CHALLENGE_SUCCESS =1 = 、CHALLENGE_FAIL =0 = CHALLENGE_PART_SUCCESS =2 = 
        bool bIsSuccess = (((int)result["result"]) == 1) ? true : false;
        if (bIsSuccess == true)
        {   // 成功
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(224), 1.0f);
        }
        else
        {   // 失败
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(225), 1.0f);
            return;
        }

        if (self == null)
        {// 猎魔令
            GameData.mainRole.AddCurScheduleByID(8, 1);
        }
        else
        {
            GameData.mainRole.AddCurScheduleByID(7, 1);
            GameData.mainRole.MonsterQuality = 1;
            GameData.mainRole.ChallengeTimes++;

            self.DestroyUI();
        }

    }
}
