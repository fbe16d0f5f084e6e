/*
 * Shows the family's buildings as a selectable list and, for the selected one, its current and
 * next level, capacity limit and upgrade cost, and sends an upgrade request. Awake caches the
 * labels, builds one list row per entry of Family.dcFamilyBuildingInfo and then selects the shop.
 * Changing SelectedType swaps the row highlights and redraws the right panel. A click on the
 * upgrade button runs local checks and then sends command 1851; a successful reply charges family
 * capital, raises the level and redraws. The nested push listener applies the same kind of change
 * when a push with act 418 arrives, touching the panel only while one is open.
 */
using UnityEngine;
using System;
using Sdk;
using System.Collections.Generic;
using TinyJSON;

public class FamilyBuildingUI : FamilyState, NetListener, NetListenerEx, TouchListener
{
    const string TAG = "FamilyBuildingUI: ";
    /// <summary>
    /// Single open instance, set at the end of Awake and cleared by DestroyUI, so it is null while
    /// no panel exists. The push listener and UpgradeFamilyBuildingRes test it before touching any
    /// widget.
    /// </summary>
    private static FamilyBuildingUI self = null;

    private GameObject _objBtnClose = null;
    private GameObject _objBtnUpgrade = null;

    private UILabel _labFamilyResources = null;
    private UILabel _labCostResources = null;

    private UILabel _labValTip = null;
    private UILabel _labValLeft = null;
    private UILabel _labValRight = null;
    private UILabel _labValLimitTip = null;
    private UILabel _labValLimitLeft = null;
    private UILabel _labValLimitRight = null;
    private UILabel _labValTo = null;
    private UILabel _labValLimitTo = null;
    /// <summary>
    /// Cached widgets of one list row, kept in _dcBuildingUI so rows can be relabelled and
    /// highlighted by building type without searching the hierarchy again.
    /// </summary>
    class BuildingUI
    {
        public UILabel labName = null;
        public UILabel labDesc = null;
        public UISprite spBg = null;
    }
    private Dictionary<Family.FamilyBuildingType, BuildingUI> _dcBuildingUI = new Dictionary<Family.FamilyBuildingType, BuildingUI>();

    /// <summary>
    /// Sprite names that Selected swaps onto a row's background to mark it unselected or selected.
    /// </summary>
    private const string UNSELECTED = "menubg_pub01";
    private const string SELECTED = "menubg_pub12";
    private List<GameObject> _listBuildings = new List<GameObject>();
    private GameObject _objBuildingInfoClone = null;

    /// <summary>
    /// Backing field of SelectedType; change it only through the property so the highlight and the
    /// right panel stay in step.
    /// </summary>
    private Family.FamilyBuildingType _selectedType;

    public static FamilyBuildingUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// When no instance exists the prefab is built and its Awake sets self before UISet uses it;
    /// otherwise the existing panel is reactivated rather than rebuilt.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null , System.Object objEx = null)
    {
        if (self == null)
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-FamilyBuildingUI", GameRoot.root_AllUI);
            obj.name = "Panel-FamilyBuildingUI";
        }
        else
        {
            self.gameObject.SetActive(true);
        }
            
        UIManager.UISet(id, self, preUI);

        return self;
    }

    /// <summary>
    /// Returns the alert text from the family's check of mould 4 when that text is not null, and
    /// String.Empty otherwise.
    /// </summary>
    public static string IsAllowOpenUI(int id, System.Object objEx)
    {
        String strAlert = GameData.mainRole.Family.CheckMouldIsOpen(4);
        if ( strAlert != null)
        {
            return strAlert;
        }
        else 
        {
            return String.Empty;
        }
    }

    public override void DestroyUI()
    {
        base.DestroyUI();
        self = null;
    }

    /// <summary>
    /// Sets the background of the row for the current SelectedType; a type with no row, such as
    /// before InitBuildingList has run, is ignored.
    /// </summary>
    private void Selected(bool bSelect)
    {
        if (_dcBuildingUI.ContainsKey(SelectedType))
        {
            _dcBuildingUI[SelectedType].spBg.spriteName = bSelect ? SELECTED : UNSELECTED;
        }
    }

    /// <summary>
    /// Setting an equal value does nothing. A new value first unhighlights the old row, then stores
    /// and highlights the new one, then redraws the right panel, so the old type must still be in
    /// _selectedType when Selected(false) runs.
    /// </summary>
    public Family.FamilyBuildingType SelectedType
    {
        get { return _selectedType; }
        set {
            if (_selectedType != value)
            {// 只处理改变时候
                Selected(false);
                _selectedType = value;
                Selected(true);

                SetRightInfo();
            }	
        }
    }

    /// <summary>
    /// Fills the right panel for eType, or for SelectedType when eType is left at FBT_NONE. The
    /// left side shows the current level and its limit, the right side the next level's, and the
    /// cost is the price of reaching the next level. For example at level 3 it shows Lv.3 &gt;
    /// Lv.4, the limits for levels 3 and 4, and the cost of level 4.
    /// </summary>
    private void SetRightInfo(Family.FamilyBuildingType eType = Family.FamilyBuildingType.FBT_NONE)
    {
        if (eType == Family.FamilyBuildingType.FBT_NONE)
        {
            eType = SelectedType;
        }
        int iNumLevel = FamilyState.s_family.GetBuildingLevel(eType);
        int iCostRes = Family.GetBuildingCostRes(eType, iNumLevel + 1);
        int iLimitRes = Family.GetBuildingLimit(eType, iNumLevel);

        _labValLeft.text = "Lv." + iNumLevel;
        _labValTip.text = Family.GetBuildingName(eType);
        string strDesc = Family.GetBuildingDescWords(eType, 1);
        _labValLimitLeft.text = iLimitRes + strDesc;
        _labValLimitTip.text = Family.GetBuildingDescWords(eType, 0);

        // A result of 0 means the building can still be raised; any other value hides the
        // right-hand and left limit labels and puts a red NGUI-coloured notice and the current
        // limit into the arrow labels instead.
        if (FamilyState.s_family.CheckBuildingIsMax(eType) == 0)
        {
            _labValRight.enabled = true;
            _labValLimitRight.enabled = true;
            _labValLimitLeft.enabled = true;
            _labValTo.text = ">";
            _labValLimitTo.text = ">";

            _labValRight.text = "Lv." + (iNumLevel + 1);
            _labValLimitRight.text = Family.GetBuildingLimit(eType, iNumLevel + 1) + string.Empty + strDesc; ;
        }
        else
        {
            _labValRight.enabled = false;
            _labValLimitRight.enabled = false;
            _labValLimitLeft.enabled = false;
            _labValTo.text = "[ff0000]已达上限[-]";
            _labValLimitTo.text = Family.GetBuildingLimit(eType, iNumLevel) + string.Empty + strDesc;
        }

        // A cost of -1 is shown as 0.
        _labCostResources.text = iCostRes == -1 ? "0" : iCostRes + string.Empty;
    }

    /// <summary>
    /// Widgets are found by child name, so renaming a prefab child breaks the lookup.
    /// InitBuildingList must run before SelectedType is set, because Selected(true) needs the row
    /// to exist; self is assigned last.
    /// </summary>
    private void Awake()
    {
        _objBtnClose = Sdk.Tools.findObjInChild(this.gameObject, "Btn-close");
        
        GameObject objClone = Sdk.Tools.findObjInChild(this.gameObject, "Clone");
        _objBuildingInfoClone = Sdk.Tools.findObjInChild(objClone, "BuildingInfo");

        GameObject objFamilyResources = Sdk.Tools.findObjInChild(this.gameObject,"FamilyResources");
        _labFamilyResources = Sdk.Tools.findObjInChild(objFamilyResources, "Lab-num").GetComponent<UILabel>();

        GameObject objRightInfo= Sdk.Tools.findObjInChild(this.gameObject, "RightInfo");
        _objBtnUpgrade = Sdk.Tools.findObjInChild(objRightInfo, "Btn-lvup");

        GameObject objDesc = Sdk.Tools.findObjInChild(objRightInfo, "Description");

        GameObject objTemp = Sdk.Tools.findObjInChild(objDesc, "LevelChange");
        _labValTip = Sdk.Tools.findObjInChild(objTemp, "Lab-tip").GetComponent<UILabel>();
        _labValLeft = Sdk.Tools.findObjInChild(objTemp, "Lab-lv").GetComponent<UILabel>();
        _labValRight = Sdk.Tools.findObjInChild(objTemp, "Lab-lvto").GetComponent<UILabel>();
        _labValTo = Sdk.Tools.findObjInChild(objTemp, "Lab-to").GetComponent<UILabel>();

        objTemp = Sdk.Tools.findObjInChild(objDesc, "LimitChange");
        _labValLimitTip = Sdk.Tools.findObjInChild(objTemp, "Lab-tiplimit").GetComponent<UILabel>();
        _labValLimitLeft = Sdk.Tools.findObjInChild(objTemp, "Lab-lvlimit").GetComponent<UILabel>();
        _labValLimitRight = Sdk.Tools.findObjInChild(objTemp, "Lab-lvtolimit").GetComponent<UILabel>();
        _labValLimitTo = Sdk.Tools.findObjInChild(objTemp, "Lab-tolimit").GetComponent<UILabel>();

        GameObject objCost = Sdk.Tools.findObjInChild(objRightInfo, "Cost");
        _labCostResources = Sdk.Tools.findObjInChild(objCost, "Lab-cost").GetComponent<UILabel>();

        InitBuildingList();
        // The setter acts only if FBT_SHOP differs from the field's current value.
        SelectedType = Family.FamilyBuildingType.FBT_SHOP;
        _labFamilyResources.text = GameData.mainRole.Family.Capital + string.Empty;

        self = this;
    }

    /// <summary>
    /// Instantiates one row per building from the hidden BuildingInfo template, stacked 40 units
    /// apart from y = 93, so rows 0, 1 and 2 sit at 93, 53 and 13. Each row is named Building_ plus
    /// the numeric type, which OnMyClick parses back into a selection. Rows are keyed in
    /// _dcBuildingUI by the info dictionary's key, while level and description are looked up with
    /// the value's iType.
    /// </summary>
    private void InitBuildingList()
    {
        GameObject objBuildingList = Sdk.Tools.findObjInChild(this.gameObject, "BuildingList");
        objBuildingList = Sdk.Tools.findObjInChild(objBuildingList, "Buildings");
        if (_objBuildingInfoClone == null)
        {
            GameObject objTemp = Sdk.Tools.findObjInChild(gameObject, "Clone");
            _objBuildingInfoClone = Sdk.Tools.findObjInChild(objTemp, "BuildingInfo");
        }

        int iIndex = 0;
        foreach (var item in Family.dcFamilyBuildingInfo)
        {
            GameObject obj = NGUITools.AddChild(objBuildingList, _objBuildingInfoClone);
            obj.transform.localPosition = Sdk.Tools.GetVector3(0, 93 - 40 * iIndex, 0);
            
            Family.FamilyBuildingType eType = (Family.FamilyBuildingType)item.Value.iType;
            int iLevel = FamilyState.s_family.GetBuildingLevel(eType);

            obj.name = "Building_" + item.Value.iType;
            _listBuildings.Add(obj);

            BuildingUI buildingUI = new BuildingUI();
            buildingUI.labName = Sdk.Tools.findObjInChild(obj, "Lab-name").GetComponent<UILabel>();
            buildingUI.labDesc = Sdk.Tools.findObjInChild(obj, "Lab-disc").GetComponent<UILabel>();
            buildingUI.spBg = Sdk.Tools.findObjInChild(obj, "Spr-background").GetComponent<UISprite>();

            buildingUI.labName.text = item.Value.name + " Lv." + iLevel;
            buildingUI.labDesc.text = FamilyState.s_family.GetBuildingDesc(eType);
            buildingUI.spBg.spriteName = UNSELECTED;

            // A repeated key replaces the earlier row's widgets instead of throwing.
            if (_dcBuildingUI.ContainsKey(item.Key))
            {
                _dcBuildingUI[item.Key] = buildingUI;
            }
            else
            {
                _dcBuildingUI.Add(item.Key, buildingUI);
            }
            
            ++iIndex;
        }
    }

    /// <summary>
    /// Touch events reach this panel only while it is enabled.
    /// </summary>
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
    /// Returns true when the click was handled here. While a network request still awaits its
    /// reply, every click is swallowed, so no second request can start.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult() == true)// 等待中
        {
            return true;
        }

        Print.printString("家族界面上点击的名称=" + sender.name );
        if (sender == _objBtnClose)
        {
            DestroyUI();
            return true;
        }
        else if (sender == _objBtnUpgrade)
        {
            ClickUpgradeBuilding();
            return true;
        }
        else if (sender.name.StartsWith("Building_"))
        {
            string[] strArg = sender.name.Split('_');
            Family.FamilyBuildingType eType = (Family.FamilyBuildingType)int.Parse(strArg[1]);
            SelectedType = eType;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks run in order: a member with no family position may only look; a building that is not
    /// open, or for which CheckBuildingIsMax returns 1 or 2, gets its own alert; family capital
    /// must cover the next level's cost. Only when all pass is the request sent, and the level
    /// changes only once the reply arrives.
    /// </summary>
    void ClickUpgradeBuilding()
    {
        if (GameData.mainRole.PositionFamily == Roam.POSITION_FACTION.PF_NONE)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(215), 1.0f);// 家族内没有身份只能查看不能升级。
            return;
        }
        if (GameData.mainRole.Family.CheckBuildingIsOpen(SelectedType))
        {
            int iIsOpen = GameData.mainRole.Family.CheckBuildingIsMax(SelectedType);
            if (iIsOpen == 1)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(216), 1.0f);// 已达上限
                return;
            }
            else if (iIsOpen == 2)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(217), 1.0f);// 家族等级已满，can not upgrade it.
                return;
            }

            int iNumLevel = FamilyState.s_family.GetBuildingLevel(SelectedType);
            // 没有满级就扣建设币
            if(FamilyState.s_family.Capital < Family.GetBuildingCostRes(SelectedType, iNumLevel + 1))
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(218), 1.0f);// 家族资金不足
                return;
            }

             SendUpgradeFamilyBuilding();
        }
        else
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(219), 1.0f);// 家族等级不足
        }
    }

    /// <summary>
    /// Packet layout: command, server time, session id (empty if none), then the building type as
    /// an int. This panel is passed as the listener, so the reply reaches callBack.
    /// </summary>
    void SendUpgradeFamilyBuilding()
    {
        short netCommand = 1851;
        DataOutputStream outs = new DataOutputStream();
        outs.writeShort(netCommand);
        outs.writeLong(GameData.GetServerTime());
        outs.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        outs.writeInt((int)SelectedType);// 1商店2保险公司 3科技馆 4文化厅 5狩猎场 
        string strInfo = "升级家族建筑请求 ：" + ((int)SelectedType);
        Print.printString(TAG + strInfo);
        GameData.httpSender.send(netCommand, outs.toByteArray(), this, strInfo, null, true, 4000);
    }

    public void callBack(int act, int result, string strData)
    {
       
    }

    /// <summary>
    /// Result 0 with act 1851 applies the upgrade locally; result 1 shows strData as the alert
    /// text; other results are only logged. Exceptions are logged and not rethrown.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, System.Object objEx)
    {
        try
        {
            Print.printString("FamilyBuildingUI: " + "联网监听" + "act=" + act + "(" + sendDebugInfo + ")" + ",result=" + result + ",strData=" + strData);
            if(result == 0)
            {
                if (act == 1851)
                {
                    UnityEngine.Debug.Log("FamilyBuildingUI: " + "升级家族建筑: " + strData);
                    UpgradeFamilyBuildingRes();
                }
            }
            else if(result == 1)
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
    /// Reads the cost of the level above the current one before raising the level; calling
    /// UpgradeFamilyBuilding first would charge the price of the level after. For example, at level
    /// 2 the family is charged GetBuildingCostRes(type, 3) and the family note records level 3.
    /// </summary>
    void UpgradeFamilyBuildingRes()
    {
        Family family = GameData.mainRole.Family;

        string strName = "家族" + Family.GetBuildingName(SelectedType);
        int iNextLv = FamilyState.s_family.GetBuildingLevel(SelectedType) + 1;
        int iNextLvCost = Family.GetBuildingCostRes(SelectedType, iNextLv);

        family.AddCapital(-1 * iNextLvCost, 1851, 1, "升级" + strName);
        family.UpgradeFamilyBuilding(SelectedType);

        // Widgets are redrawn only while a panel instance is registered in self.
        if(FamilyBuildingUI.self != null)
        {
            SetFamilyBuildingUIInfo(SelectedType);
            _labFamilyResources.text = family.Capital + string.Empty;
        }

        string strRoleName = GameData.mainRole.FamilyPosName + GameData.mainRole.Name;
        FamilyNoteUI.AddFamilyNote(6, new string[] { strRoleName, strName, iNextLv + string.Empty });
    }

    /// <summary>
    /// Relabels eType's row, but SetRightInfo redraws the right panel for SelectedType, which can
    /// be a different building when this runs from a push.
    /// </summary>
    private void SetFamilyBuildingUIInfo(Family.FamilyBuildingType eType)
    {
        int iLevel = FamilyState.s_family.GetBuildingLevel(eType);
        
        _dcBuildingUI[eType].labName.text = Family.GetBuildingName(eType) + " Lv." + iLevel;
        _dcBuildingUI[eType].labDesc.text = FamilyState.s_family.GetBuildingDesc(eType);

        SetRightInfo();
    }

    /// <summary>
    /// Handles act 418 only. It returns true when the push is consumed, including when Tools.isNull
    /// holds for its data and nothing changes. Other acts, and any exception, return false.
    /// </summary>
    public class FamilyBuildingPushListener : PushListener
    {
        public override bool PushResultDo(ref PushResult pushResult)
        {
            try
            {
                if (pushResult.act == 418)
                {
                    if (Tools.isNull(pushResult.strData))
                    {
                        return true;
                    }
                    else
                    {
                        FactionBuildingUp(pushResult.strData);
                        return true;
                    }	
                }
            }catch (Exception ex)
            {
                Print.printException(ex);
            }
            return false;
        }

        /// <summary>
        /// Reads the data as a JSON array of member id, building type and level. The level from the
        /// push is used as given for the cost, and capital is lowered directly rather than through
        /// AddCapital. For example, [id, 2, 5] subtracts GetBuildingCostRes(type 2, 5) and then
        /// calls UpgradeFamilyBuilding for type 2.
        /// </summary>
        private void FactionBuildingUp(string strData)
        {
            JSONObject jsonResult = TinyJSON.JSON.Load(strData);
            Family.FamilyBuildingType eType = (Family.FamilyBuildingType)(int)jsonResult[1];
            int iLevel = (int)jsonResult[2];

            int iNextLvCost = Family.GetBuildingCostRes(eType, iLevel);

            Family family = GameData.mainRole.Family;
            family.Capital -= iNextLvCost;
            family.UpgradeFamilyBuilding(eType);

            // This nested listener has no panel of its own, so it redraws the open panel through
            // self.
            if (FamilyBuildingUI.self != null)
            {
                FamilyBuildingUI.self.SetFamilyBuildingUIInfo(eType);
                FamilyBuildingUI.self._labFamilyResources.text = family.Capital + string.Empty;
            }

            // out FAMILY_BUILDING_UPGRADE_DISTRIBUTE=418 //[协议]{418 家族建筑升级[族员id,族建筑枚举,等级] } 
            string strFamilyPosName = GameData.mainRole.Family.GetFamilyPosNameByHomeboyId((int)jsonResult[0]);
            string strRoleName = strFamilyPosName + GameData.mainRole.Family.GetNameByHomeboyId((int)jsonResult[0]);
            string strName = "家族" + Family.GetBuildingName(eType);
            FamilyNoteUI.AddFamilyNote(6, new string[] { strRoleName, strName, iLevel + string.Empty });
        }
    }
}
