/*
 * Runs the family skill-house panel, where members view family skills and the family head spends
 * family capital to raise one skill's level. Awake builds one two-column grid cell per entry in
 * Family.dcFamilySkillInfo and selects a default skill. Touch clicks then change the selection,
 * which redraws the right-hand info, or start an upgrade. An upgrade is checked locally and sent
 * as request 1852. The success callback deducts capital, raises the level, refreshes the cell and
 * info, and writes a family note. A nested push listener applies the same change when act 423
 * reports another member's upgrade, reaching the panel through the static instance.
 */
using UnityEngine;
using Sdk;
using System;
using System.Collections.Generic;

public class FamilySkillUI : FamilyState, NetListener, NetListenerEx, TouchListener
{
    #region 成员变量
    private const string TAG = "FamilySkillUI: ";

    private GameObject _objBtnClose;

    private GameObject _objBtnUpgrade;

    private int _skillRoomLevel = 0;
    public UILabel _skillRoomLv;

    private UILabel _labFamilyResources;
    private UILabel _labCostResources;
    private UILabel _labSkillName;
    private UILabel _labLevelInfo;
    private UILabel _labSkillDesc;

    private UIPanel _skillPanel;

    /// <summary>
    /// Holds the widgets of one grid cell. Assigning Lv redraws the cell: level 0 gives a gray icon
    /// shader, any other level the colored shader. For example, Lv = 3 shows "Lv.3".
    /// </summary>
    private class SkillUI
    {
        public UILabel name;
        public UILabel lv;
        private int _lv;
        public UISprite ani;
        public UITexture icon;
        public int Lv
        {
            set
            {
                _lv = value;
                // Unity's Object-to-bool conversion, so a missing or destroyed icon or label is
                // skipped rather than throwing.
                if (icon == true)
                {
                    if (_lv == 0)
                        icon.shader = Shader.Find("Unlit/Transparent Gray");
                    else
                        icon.shader = Shader.Find("Unlit/Transparent Colored");
                }
                if (lv == true)
                    lv.text = "Lv." + _lv;
            }
        }
    }
    /// <summary>
    /// Keyed by the same keys as Family.dcFamilySkillInfo. Selected and SetFamilySkillUIInfo look
    /// up cells here by skill type, and SetFamilySkillUIInfo's indexer throws for a type that was
    /// never added.
    /// </summary>
    private Dictionary<Family.FamilySkillType, SkillUI> _dcSkillUI = new Dictionary<Family.FamilySkillType, SkillUI>();
    private List<GameObject> _listSkills = new List<GameObject>();

    private Family.FamilySkillType _selectedType;

    #endregion


    #region 接口

    /// <summary>
    /// Assigned at the end of Awake and cleared in DestroyUI. OpenUI, the upgrade result and the
    /// push listener use it to tell whether the panel currently exists.
    /// </summary>
    private static FamilySkillUI self = null;
    public static FamilySkillUI GetInstance()
    {
        return self;
    }

    public int SkillRoomLevel
    {
        get
        {
            return _skillRoomLevel;
        }
        set
        {
            _skillRoomLevel = value;
            _skillRoomLv.text = "技能屋 Lv." + value;
        }
    }
    /// <summary>
    /// Builds the panel on first use or reactivates the existing one. It then refreshes the
    /// skill-house level from the family building and registers the panel with UIManager.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, System.Object objEx = null)
    {
        GameObject goUI = null;
        if (self == null)
        {
            goUI = UIManager.MakeUI("UI/Prefabs/Panel-FamilySkillUI", GameRoot.root_AllUI);
            goUI.name = "Panel-FamilySkillUI";
        }
        else
        {
            self.gameObject.SetActive(true);
        }

        // ui is read from self, so this depends on the newly made panel's Awake having assigned
        // self before this line runs.
        FamilySkillUI ui = self;
        ui.SkillRoomLevel = GameData.mainRole.Family.GetBuildingLevel(Family.FamilyBuildingType.FBT_SKILL);
        UIManager.UISet(id, ui, preUI);

        return ui;
    }

    /// <summary>
    /// An empty string means the panel may open. Any non-null text from CheckMouldIsOpen is passed
    /// back unchanged.
    /// </summary>
    public static string IsAllowOpenUI(int id, object objEx)
    {
        //先检测是否开启该功能
        string sFunOpen = GameData.mainRole.Family.CheckMouldIsOpen((int)FamilyState.FunctionEnum.FE_SKILL);
        if (sFunOpen != null)
            return sFunOpen;

        return string.Empty;
    }

    public override void DestroyUI()
    {
        base.DestroyUI();
        // Clearing self makes the next OpenUI build a fresh panel and makes pending upgrade
        // results skip the UI refresh.
        self = null;
    }

    #endregion

    #region 生命周期函数
    /// <summary>
    /// Finds the widgets by child name, builds the grid and selects the default skill. It also
    /// shows the family capital, and only then publishes self.
    /// </summary>
    void Awake()
    {
        // 初始化
        _objBtnClose = Tools.findObjInChild(this.gameObject, "Btn-close");

        GameObject objTemp;
        GameObject objTemp1;
        objTemp = Tools.findObjInChild(this.gameObject, "FamilyResources");
        objTemp1 =  Tools.findObjInChild(objTemp, "Lab-num");
        _labFamilyResources = objTemp1.GetComponent<UILabel>();

        objTemp = Tools.findObjInChild(this.gameObject, "RightInfo");
        // 左下提升按钮
        _objBtnUpgrade = Tools.findObjInChild(objTemp, "Btn-lvup");
        // 想要提升的价格
        objTemp1 = Tools.findObjInChild(objTemp, "Cost");
        objTemp1 = Tools.findObjInChild(objTemp1, "Lab-cost");
        _labCostResources = objTemp1.GetComponent<UILabel>();
        // 左边技能信息
        objTemp1 = Tools.findObjInChild(objTemp, "Skill");
        // 等级
        GameObject objTemp2 = Tools.findObjInChild(objTemp1, "Lab-lvinfo");
        _labLevelInfo = objTemp2.GetComponent<UILabel>();
        // 技能名称
        objTemp2 = Tools.findObjInChild(objTemp1, "Lab-skillname");
        _labSkillName = objTemp2.GetComponent<UILabel>();
        // 技能描述
        objTemp2 = Tools.findObjInChild(objTemp1, "Lab-skilldisc");
        _labSkillDesc = objTemp2.GetComponent<UILabel>();

        InitSkillList();

        SelectedType = Family.FamilySkillType.FST_MAMMOM;

        _labFamilyResources.text = GameData.mainRole.Family.Capital + "";

        self = this;
    }

    /// <summary>
    /// Clones the FamilySkill template once per configured skill into the SkillGrid. s_family must
    /// already be assigned, because each cell's level is read from it here.
    /// </summary>
    private void InitSkillList()
    {
        // 取得技能列表容器
        GameObject objSkillContainer = Tools.findObjInChild(gameObject, "Panel-Skill");
        // 各技能的table
        GameObject objSkillTable = Tools.findObjInChildAll(objSkillContainer, "SkillGrid");
        // 页面获取panel
        _skillPanel = objSkillTable.transform.parent.GetComponent<UIPanel>();
        // 各技能的面板
        GameObject objSkillModel = Tools.findObjInChild(objSkillContainer, "Clone");
        objSkillModel = Tools.findObjInChild(objSkillModel, "FamilySkill");

        int index = 0;
        foreach (var pairSkill in Family.dcFamilySkillInfo)
        {
            GameObject objSkillItem = NGUITools.AddChild(objSkillTable, objSkillModel);
            // Two columns laid out by index. For example, index 3 gives x = 43 and y = 102 - 92 *
            // 1 = 10, and index 4 gives x = -41 and y = -82.
            float posX = (index % 2 == 0) ? -41 : 43;
            objSkillItem.transform.localPosition = Tools.GetVector3(posX, 102 - 92 * (index / 2), 0);
            // The "Skill_<type>" name is the only link back to the skill: OnMyClick splits it on
            // '_' and parses the second part as the skill type.
            objSkillItem.name = "Skill_" + pairSkill.Value.iType;

            _listSkills.Add(objSkillItem);

            SkillUI skillUI = new SkillUI();
            GameObject objTemp;
            objTemp = Tools.findObjInChild(objSkillItem, "Lab-name");
            skillUI.name = objTemp.GetComponent<UILabel>();
            objTemp = Tools.findObjInChild(objSkillItem, "Lab-lv");
            skillUI.lv = objTemp.GetComponent<UILabel>();
            objTemp = Tools.findObjInChild(objSkillItem, "Spr-selectAni");
            skillUI.ani = objTemp.GetComponent<UISprite>();
            objTemp = Tools.findObjInChild(objSkillItem, "Tex-icon");
            skillUI.icon = objTemp.GetComponent<UITexture>();

            skillUI.name.text = pairSkill.Value.name;

            string strName = pairSkill.Value.iType + "";
            // Every cell starts with its selection animation off. The SelectedType setter then
            // turns it on for the chosen skill.
            skillUI.ani.enabled = false;
            skillUI.icon.mainTexture = Tools.Load(pairSkill.Value.iconPath, typeof(Texture)) as Texture;

            skillUI.Lv = s_family.GetSkillLevel((Family.FamilySkillType)pairSkill.Value.iType);

            if (_dcSkillUI.ContainsKey(pairSkill.Key))
                _dcSkillUI[pairSkill.Key] = skillUI;
            else
                _dcSkillUI.Add(pairSkill.Key, skillUI);

            index++;
        }
    }

    // 当前选中的技能类型
    public Family.FamilySkillType SelectedType
    {
        get
        {
            return _selectedType;
        }
        set
        {
            if (_selectedType == value)
                return;

            Selected(false);
            _selectedType = value;
            Selected(true);

            SetRightInfo();
        }
    }

    // SkillType为NONE时，表示刷新为已经选择的技能右边的信息
    private void SetRightInfo(Family.FamilySkillType eType = Family.FamilySkillType.FST_NONE)
    {
        if (eType == Family.FamilySkillType.FST_NONE)
            eType = SelectedType;

        int level = s_family.GetSkillLevel(eType);
        int nextLv = level + 1;
        int skillCostRes = Family.GetSkillCostRes(eType, nextLv);

        string showLv = "[ff0000]已达上限[-]";
        if (s_family.CheckSkillIsMax(eType) == 0)
            showLv = ">    Lv." + nextLv;
        string showDesc = s_family.GetSkillDesc(eType);

        _labSkillName.text = Family.GetSkillName(eType);
        _labLevelInfo.text = "Lv." + level + "    " + showLv;
        _labSkillDesc.text = showDesc;
        _labCostResources.text = (skillCostRes == -1) ? "0" : skillCostRes + "";
    }

    /// <summary>
    /// Turns the animation sprite of the currently selected cell on or off. A type with no cell is
    /// ignored.
    /// </summary>
    private void Selected(bool bSelect)
    {
        if (_dcSkillUI.ContainsKey(SelectedType))
            _dcSkillUI[SelectedType].ani.enabled = bSelect;
    }

    void OnEnable()
    {
        TouchCenter.registerListener(this);
    }

    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }

    /// <summary>
    /// Returns false without acting while a request is still awaiting its result, so the click is
    /// not consumed. Otherwise it checks the close button, then the upgrade button, then skill
    /// cells by name.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
            return false;

        Print.printString("家族界面上点击的名称=" + sender.name);

        // 关闭
        if (sender == _objBtnClose)
        {
            DestroyUI();

            Debug.Log("Close FamilySkillUI!");
            return true;
        }
            // 左下提升按钮
        else if (sender == _objBtnUpgrade)
        {
            OnClickUpgrade();
            return true;
        }
            // 右边技能
        else if (sender.name.StartsWith("Skill_"))
        {
            string[] ss = sender.name.Split('_');
            int iSkillType = int.Parse(ss[1]);
            Family.FamilySkillType eSkillType = (Family.FamilySkillType)iSkillType;
            SelectedType = eSkillType;

            return true;
        }
        return false;
    }

    /// <summary>
    /// Client-side checks before sending, each with its own alert. Position 2 is required, the
    /// value FamilyTeamInfo marks as family head. Then the skill must be open, and CheckSkillIsMax
    /// must not return 1 (level cap) or 2 (skill house too low). Finally, capital must cover the
    /// next level's price.
    /// </summary>
    private void OnClickUpgrade()
    {
        if (GameData.mainRole.PositionFamily != 2)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(231), 1);
            return;
        }

        if (s_family.CheckSkillIsOpen(SelectedType))
        {
            int nCode = s_family.CheckSkillIsMax(SelectedType);
            // 已达等级上限
            if (nCode == 1)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(232), 1);
                return;
            }
            // 家族技能屋未提升
            if (nCode == 2)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(233), 1);
                return;
            }

            int need_res = Family.GetSkillCostRes(SelectedType, s_family.GetSkillLevel(SelectedType) + 1);
            if (s_family.Capital < need_res)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(234), 1);
                return;
            }

            SendUpgradeFamilySkill();
        }
        else
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(235), 1);
    }

    // 升级技能
    private void SendUpgradeFamilySkill()
    {
        // Request layout: act short, server time as long, session id (empty string when null), and
        // the skill type as int. The reply returns to callBack on this object.
        short act = 1852;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF((GameData.sessionId == null) ? string.Empty : GameData.sessionId);
        dos.writeInt((int)SelectedType);

        string strExcept = "升级家族技能请求: " + SelectedType;

        Print.printString(TAG + strExcept);
        GameData.httpSender.send(act, dos.toByteArray(), this, strExcept);
    }

    public void callBack(int act, int result, string strData)
    {
    }

    // 监听和家族技能相关的返回函数
    public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
    {
        try
        {
            Print.printString("FamilySkillUI: 联网监听act="+act+"("+sendDebugInfo+"),result="+result+",strData="+strData);
            if (result == 0)
            {
                if (act == 1852)
                {
                    Debug.Log("FamilySkillUI: 升级家族技能: " + strData);

                    UpgradeFamilySkillRes();
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1);
            }
        }
        catch (Exception e)
        {
            Sdk.Print.printException(e);
        }
    }

    /// <summary>
    /// The level is read before UpgradeFamilySkill runs, so nLv is the level being reached and
    /// nNeedRes its price. Swapping the order would charge for and log the level after it.
    /// </summary>
    private void UpgradeFamilySkillRes()
    {
        Family myFamily = GameData.mainRole.Family;
        // 扣除家族资金
        string strSkillName = Family.GetSkillName(SelectedType);
        int nLv = s_family.GetSkillLevel(SelectedType) + 1;
        int nNeedRes = Family.GetSkillCostRes(SelectedType, nLv);
        myFamily.AddCapital(-1 * nNeedRes, 1851, 1, "升级" + strSkillName + "技能");

        // 处理资源消耗和等级提升
        myFamily.UpgradeFamilySkill(SelectedType);

        // The callback can arrive after the panel was destroyed. In that case only the family data
        // and the note are updated.
        if (FamilySkillUI.self != null)
        {
            SetFamilySkillUIInfo(SelectedType);
            _labFamilyResources.text = myFamily.Capital + "";
        }

        // 添加家族记录
        string strName = GameData.mainRole.FamilyPosName + GameData.mainRole.Name;
        // Note type 6 takes the member's position name plus name, the skill name and the new
        // level.
        FamilyNoteUI.AddFamilyNote(6, new string[] { strName, strSkillName, nLv + "" });
    }

    // 修改右边的刷新和左侧对应技能等级数字
    private void SetFamilySkillUIInfo(Family.FamilySkillType eType)
    {
        _dcSkillUI[eType].Lv = s_family.GetSkillLevel(eType);
        // 刷新页面，主要是解决底部尾巴的问题
        if (_skillPanel)
        {
            _skillPanel.Refresh();
        }
        SetRightInfo(eType);
    }


    #endregion

    #region 家族消息推送监听

    /// <summary>
    /// Applies act 423 pushes and reports them as handled, including pushes with empty data. Other
    /// acts, or an exception while applying, return false.
    /// </summary>
    public class FamilySkillPushListener : Sdk.PushListener
    {
        public override bool PushResultDo(ref PushResult pushResult)
        {
            try
            {
                if (pushResult.act == 423)
                {
                    // 其他工会成员把技能升级了
                    if (Tools.isNull(pushResult.strData))
                        return true;
                    FactionSkillUp(pushResult.strData);
                    return true;
                }
            }
            catch (Exception e)
            {
                Print.printException(e);
            }
            return false;
        }

        /// <summary>
        /// strData is a JSON array of [skill type, new level]. The capital is reduced by that
        /// level's price before the local level is raised, and the note (type 7) is credited to the
        /// family master.
        /// </summary>
        private void FactionSkillUp(string strData)
        {
            var joData = TinyJSON.JSON.Load(strData);
            Family.FamilySkillType eType = (Family.FamilySkillType)(int)joData[0];
            int nLv = (int)joData[1];

            Family myFamily = GameData.mainRole.Family;
            myFamily.Capital -= Family.GetSkillCostRes(eType, nLv);
            // 处理资源消耗和等级提升
            myFamily.UpgradeFamilySkill(eType);

            if (FamilySkillUI.self != null)
            {
                FamilySkillUI.self.SetFamilySkillUIInfo(eType);
                FamilySkillUI.self._labFamilyResources.text = myFamily.Capital + "";
            }

            // 添加家族记录
            string strName = "族长" + myFamily.GetMasterName();
            string strSkillName = Family.GetSkillName(eType);
            FamilyNoteUI.AddFamilyNote(7, new string[] { strName, strSkillName, nLv + "" });
        }
    }


    #endregion
}
