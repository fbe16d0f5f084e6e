/*
 * Drives an equipment panel where the player picks one common equipment piece, from worn slots or
 * the bag, and then strengthens it, recasts its attribute rows, opens holes and inlays gems, or
 * attaches a soul item. Awake sets a single static instance, which the static entry points and the
 * confirm-dialog listener use. Start reads GameData.stateUI to choose which of the three tab
 * panels is visible, then runs each section's Init method; InitSelectEquip goes first because the
 * later ones read the _equip it picks. Clicks arrive through OnMyClick, which tries each section's
 * Click_ handler in turn. Handlers write binary requests to GameData.httpSender, and callBack
 * routes each reply to the matching Result method, which updates local money, goods and equipment
 * and redraws. Automatic strengthening and recasting repeat by arming a timer from the result
 * handler, so each new request waits for the previous reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using TinyJSON;
using UnityEngine;

/// <summary>
/// Awake registers the panel with TouchCenter, so touches reach OnMyClick and OnMyPress. Every
/// httpSender.send passes the panel as the listener, so replies come back through callBack.
/// </summary>
public class EquipUI : UI, NetListener, NetListenerEx, TouchListener
{
    /// <summary>
    /// Awake sets this and DestroyUI clears it. OpenUI uses it to choose between building a new
    /// panel and showing the existing one, and MyGameListener reaches the live panel through it.
    /// </summary>
    private static EquipUI _self;

    private GameObject _btn_Close; //关闭按钮
    private UILabel _lab_EquipIU_Title; //显示"装备强化"文本对象;

    /// <summary>
    /// The equipment every section works on. InitSelectEquip sets it and each selection click in
    /// Click_SelectEquip replaces it, so the redraws and requests always refer to the most recently
    /// clicked piece.
    /// </summary>
    private Equip_Com _equip = null;
    /// <summary>
    /// The top slot showing _equip. Result handlers pass it to UpdateEquipObj so only that card is
    /// redrawn after a change.
    /// </summary>
    private GameObject _equipObject = null;

    private GameObject _btn_Strengthen;
    private GameObject _btn_Cast;
    private GameObject _btn_Inlay;
    /// <summary>
    /// Bottom strip holding the three currency labels; it is hidden on the inlay tab and shown on
    /// the other two.
    /// </summary>
    private GameObject _tf_EBottom;
    private UILabel _lab_Diamond;
    private UILabel _lab_DiamondBind;
    private UILabel _lab_Money;

    /// <summary>
    /// _titles is indexed 0 for strengthening, 1 for casting and 2 for inlay, matching the order of
    /// the tab branches in Start and OnMyClick. TAG prefixes the debug prints.
    /// </summary>
    private const string TAG = "装备类:"; private string[] _titles = { "装备强化", "装备铸造", "装备镶嵌" };

    //检测是否允许打开某个功能
    //返回：空字符串表示允许，否则为提示文本

    public static string IsAllowOpenUI(int id, object objEx)
    {
        // hasEquip turns true at the first common equipment found. Worn slots are searched first,
        // and the bag only when nothing worn qualifies. The objEx argument is not read.
        bool hasEquip = false;

        //先检测 装备栏 有没有普通装备;
        for (int i = 0; i < GameData.mainRole.Equips.Length; i++)
        {
            // Empty slots and any goods type other than common equipment are skipped, so gear of
            // other kinds does not make a function available.
            if (null == GameData.mainRole.Equips[i] || GameData.mainRole.Equips[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
            {
                continue;
            }

            hasEquip = true; break;
        }

        //背包中检测 有没有普通装备;
        if (!hasEquip && null != GameData.mainRole._bagGoods)
        {
            for (int i = 0; i < GameData.mainRole._bagGoods.Length; i++)
            {
                // Bag entries count only when flagged _isInBag, the same filter InitSelectEquip
                // uses when it builds the selectable list.
                Goods gd = GameData.mainRole._bagGoods[i];
                if (!gd._isInBag || gd.GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                {
                    continue;
                }

                hasEquip = true; break;
            }
        }

        // Only ids 701, 711 and 702 get a refusal text. Any other id returns the empty string and
        // is allowed even when no common equipment exists.
        if (!hasEquip)
        {
            if (701 == id)
            {
                return "你没有可强化的装备！";
            }
            else if (711 == id)
            {
                return "你没有可铸造的装备！";
            }
            else if (702 == id)
            {
                return "你没有可镶嵌的装备！";
            }
        }

        // An empty string tells the caller the panel may open; a non-empty one is the text to show
        // instead.
        return string.Empty;
    }

    //打开这个界面

    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        // _self is null after DestroyUI, and the gameObject test also catches an instance whose
        // Unity object has already been destroyed. Either case builds a fresh panel.
        if (null == _self || null == _self.gameObject)
        {
            // The code after this branch returns _self, so it relies on the new panel's Awake
            // having stored it by the time MakeUI returns. Layer 23 is set on the whole hierarchy.
            GameObject go = UIManager.MakeUI("UI/Prefabs/panel-EquipUI", GameRoot.root_AllUI);
            go.name = "panel-EquipUI";
            Sdk.Tools.setLayerRecursively(go, 23);
        }
        else
        {
            // An existing panel is only shown again. Start does not run a second time, so the
            // visible tab and the selected equipment stay as they were.
            _self.ShowUI();
        }

        // Registers the panel with UIManager under the requested id, together with preUI.
        UIManager.UISet(id, _self, preUI);
        return _self;
    }

    //获得这个类的静态实例

    public static EquipUI GetInstance()
    {
        // Returns null whenever no panel is open, so callers must check the result.
        return _self;
    }

    //摧毁界面

    public override void DestroyUI()
    {
        base.DestroyUI();
        // Clearing _self makes the next OpenUI build a new panel. It also makes OnMyClick and the
        // confirm listener ignore input that arrives late.
        _self = null;
    }

    /// <summary>
    /// Only caches child references by fixed path names and reads no game data. The order of the
    /// InitObj_ calls matters in one place: InitObj_InlayHoleInfoSecondUI reads
    /// _panel_SelectInlayGemUI, which InitObj_InlaySelectGemUI sets just before it.
    /// </summary>
    void Awake()
    {
        // Set first so that any code reaching the panel through the static instance during setup
        // finds it.
        _self = this;
        // Touch registration happens here, once per panel instance.
        TouchCenter.registerListener(this);
        // Top bar holding the close button and the title label.
        GameObject obj1 = gameObject.transform.Find("TF-TopButton").gameObject;
        _btn_Close = obj1.transform.Find("Btn-Close").gameObject;
        _lab_EquipIU_Title = obj1.transform.Find("Lab-Title").GetComponent<UILabel>();//显示标题文本

        _tf_EBottom = gameObject.transform.Find("TF-Bottom").gameObject;
        _lab_Diamond = _tf_EBottom.transform.Find("Lab-Diamond").GetComponent<UILabel>();
        _lab_DiamondBind = _tf_EBottom.transform.Find("Lab-DiamondBind").GetComponent<UILabel>();
        _lab_Money = _tf_EBottom.transform.Find("Lab-Money").GetComponent<UILabel>();

        // Left column with the three tab buttons. OnMyClick compares senders against these
        // objects.
        GameObject obj2 = gameObject.transform.Find("TF-LeftButton").gameObject;
        _btn_Strengthen = obj2.transform.Find("Btn-Strengthen").gameObject;
        _btn_Cast = obj2.transform.Find("Btn-Cast").gameObject;
        _btn_Inlay = obj2.transform.Find("Btn-Inlay").gameObject;

        InitObj_SelectEquip();
        InitObj_Strengthen();
        InitObj_Cast();
        InitObj_Inlay();
        InitObj_Soul();

        InitObj_SelectSoulItemUI();

        InitObj_InlaySelectGemUI();
        InitObj_InlayHoleInfoSecondUI();
    }

    /// <summary>
    /// Runs once after Awake. It hides all three tab panels and then shows the one matching
    /// GameData.stateUI; a stateUI that matches none leaves every tab hidden.
    /// </summary>
    void Start()
    {
        _tf_Strengthen.SetActive(false);
        _tf_Cast.SetActive(false);
        _tf_Inlay.SetActive(false);
        // stateUI holds a function id. OnMyClick writes it on each tab switch, so a rebuilt panel
        // reopens on the same tab.
        if (GameData.stateUI == (int)FunctionModule.FunctionOpen.FOID_EquipIntensify)
        {
            _tf_Strengthen.SetActive(true);
            _lab_EquipIU_Title.text = _titles[0];
        }
        else if (GameData.stateUI == (int)FunctionModule.FunctionOpen.FOID_EquipCasting)
        {
            _tf_Cast.SetActive(true);
            _lab_EquipIU_Title.text = _titles[1];
        }
        else if (GameData.stateUI == (int)FunctionModule.FunctionOpen.FOID_EquipEmbed)
        {
            _tf_Inlay.SetActive(true);
            // The inlay tab hides the currency strip. OnMyClick does the same when switching to it
            // and shows the strip again for the other two tabs.
            _tf_EBottom.SetActive(false);
            _lab_EquipIU_Title.text = _titles[2];
        }
        // Must run before the other Init calls: it fills _equip_ComList and _equip, and every
        // later Init reads _equip.
        InitSelectEquip();
        InitStrengthen();
        InitCast();
        InitInlay();
        InitSoul();
        // Fills the gem picker list once at start. Click_Inlay fills it again each time the picker
        // is opened.
        InitInlaySelectGemUI();

        // UpdateLeftBtn reads which tab panel is active, so it must follow the SetActive calls
        // above.
        UpdateLeftBtn();
        UpdateMoneyAndDiamond();
    }

    void UpdateLeftBtn()
    {
        // The active tab's button gets one normal sprite and the other two get the other one. The
        // choice is read from panel visibility, not from stateUI.
        _btn_Strengthen.GetComponent<UIButton>().normalSprite = _tf_Strengthen.activeSelf ? "menubg_pub14" : "menubg_pub15";
        _btn_Cast.GetComponent<UIButton>().normalSprite = _tf_Cast.activeSelf ? "menubg_pub14" : "menubg_pub15";
        _btn_Inlay.GetComponent<UIButton>().normalSprite = _tf_Inlay.activeSelf ? "menubg_pub14" : "menubg_pub15";

        // Redraws the attribute area of whichever tab is now visible for the current _equip.
        UpdateEquipInfo();
    }

    void UpdateMoneyAndDiamond()
    {
        // Shows diamonds, bound diamonds and money straight from the role. Result handlers call
        // this after every local deduction.
        _lab_Diamond.text = "" + GameData.mainRole.Diamond;
        _lab_DiamondBind.text = "" + GameData.mainRole.DiamondOfBind;
        _lab_Money.text = "" + GameData.mainRole.Money;
    }

    //点击
    public bool OnMyClick(GameObject sender)
    {
        // While httpSender waits for a reply, every click returns false, so no second request
        // leaves before the first result is applied. Clicks after _self is cleared are refused the
        // same way.
        if (GameData.httpSender.NetNeedWaitResult() || null == _self) return false;

        //自动强化、铸造进行中，只能点击停止按钮
        if (_tf_Strengthen.activeSelf && _iBtn_StopStrengthen.activeSelf && sender != _iBtn_StopStrengthen)
        {
            // While the stop button of an automatic run is showing on the visible tab, any other
            // sender gets the fixed alert and the click is swallowed by returning true. This keeps
            // tabs, equipment and settings from changing under a running loop.
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(172), 1.0f);
            return true;
        }
        if (_tf_Cast.activeSelf && _iBtn_StopCast.activeSelf && sender != _iBtn_StopCast)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(172), 1.0f);
            return true;
        }

        // Destroys the panel and clears _self; nothing is sent to the server.
        if (sender == _btn_Close)
        {
            DestroyUI();
            return true;
        }
        if (sender == _btn_Strengthen)
        {
            // Clicking the tab that is already open does nothing but still counts as handled.
            if (_tf_Strengthen.activeSelf)
            {
                return true;
            }

            // CheckFunctionOpen returns alert text when the function is not available to the role;
            // an empty result lets the tab switch go ahead. The same pattern guards the cast and
            // inlay tabs below.
            string alertText = FunctionModule.CheckFunctionOpen(GameData.mainRole, (int)FunctionModule.FunctionOpen.FOID_EquipIntensify);
            if (!string.IsNullOrEmpty(alertText))
            {
                UI_Alert.ShowAlert(alertText, 1.0f);
                return true;
            }
            // Written so a panel built later by Start opens on this tab.
            GameData.stateUI = (int)FunctionModule.FunctionOpen.FOID_EquipIntensify;
            _tf_Strengthen.SetActive(true);
            _tf_Cast.SetActive(false);
            _tf_Inlay.SetActive(false);
            UpdateLeftBtn();
            _lab_EquipIU_Title.text = _titles[0];
            // Brings the currency strip back in case the inlay tab had hidden it.
            _tf_EBottom.SetActive(true);
            return true;
        }
        if (sender == _btn_Cast)
        {
            if (_tf_Cast.activeSelf)
            {
                return true;
            }

            string alertText = FunctionModule.CheckFunctionOpen(GameData.mainRole, (int)FunctionModule.FunctionOpen.FOID_EquipCasting);
            if (!string.IsNullOrEmpty(alertText))
            {
                UI_Alert.ShowAlert(alertText, 1.0f);
                return true;
            }
            // Clearing isHaveFirst makes OnSelectCastPop leave the auto toggle alone while the
            // flag stays false.
            isHaveFirst = false;
            GameData.stateUI = (int)FunctionModule.FunctionOpen.FOID_EquipCasting;
            _tf_Cast.SetActive(true);
            _tf_Strengthen.SetActive(false);
            _tf_Inlay.SetActive(false);
            UpdateLeftBtn();
            _lab_EquipIU_Title.text = _titles[1];
            _tf_EBottom.SetActive(true);
            // Starts the coroutine that resets the soul list's scroll view at the end of the
            // frame.
            StartCoroutine("DoRefresh_Soul");
            return true;
        }
        if (sender == _btn_Inlay)
        {
            if (_tf_Inlay.activeSelf)
            {
                return true;
            }

            string alertText = FunctionModule.CheckFunctionOpen(GameData.mainRole, (int)FunctionModule.FunctionOpen.FOID_EquipEmbed);
            if (!string.IsNullOrEmpty(alertText))
            {
                UI_Alert.ShowAlert(alertText, 1.0f);
                return true;
            }
            GameData.stateUI = (int)FunctionModule.FunctionOpen.FOID_EquipEmbed;
            _tf_Inlay.SetActive(true);
            _tf_Strengthen.SetActive(false);
            _tf_Cast.SetActive(false);
            UpdateLeftBtn();
            _lab_EquipIU_Title.text = _titles[2];
            // Inlay shows no currency strip, matching the branch in Start.
            _tf_EBottom.SetActive(false);
            return true;
        }

        // Section handlers are tried in this order and the first one to return true ends the
        // search. Most return false at once when their own panel is hidden, and the inlay and
        // picker handlers need their panel visible. A final false tells the caller the click was
        // not handled here.
        if (Click_SelectEquip(sender)) { return true; }
        if (Click_Strengthen(sender)) { return true; }
        if (Click_Cast(sender)) { return true; }
        if (Click_Soul(sender)) { return true; }
        if (Click_SelectSoulItemUI(sender)) { return true; }

        if (Click_Inlay(sender)) { return true; }
        if (Click_SelectInlayItemUI(sender)) { return true; }
        if (Click_InlayHoleInfoSecondUI(sender)) { return true; }

        return false;
    }

    //按住
    public bool OnMyPress(GameObject sender)
    {
        // Presses are never handled; every press falls through to other listeners.
        return false;
    }

    //-----------------------------------------------------------------------------
    #region 选择装备

    //变量部分
    //部件节点
    private GameObject _btn_B1; //机器人类型左键
    /// <summary>
    /// Paging buttons over the selectable equipment. B1 moves back a page and B2 forward, with
    /// wrap-around.
    /// </summary>
    private GameObject _btn_B2; //机器人类型右键

    /// <summary>
    /// Four slot cards per page. The page size of 4 is also hard-coded in every index calculation
    /// below.
    /// </summary>
    private GameObject[] _top_equipObjArr = new GameObject[4];//装备显示按钮

    //私有变量部分
    //选择装备的分页功能变量
    private int _curPage = 1;//默认1
    /// <summary>
    /// Set in InitSelectEquip from the list length; the paging wrap in Click_SelectEquip depends on
    /// it.
    /// </summary>
    private int _maxPage = 1;
    /// <summary>
    /// Highlight ring that Click_SelectEquip moves onto the chosen slot and UpdateEquipObject shows
    /// only when the chosen piece is on the visible page.
    /// </summary>
    private GameObject _spr_topSelectAni; //选中装备光圈动画对象

    /// <summary>
    /// Worn common equipment first, then bag items; a slot maps back to this list by page offset.
    /// </summary>
    private List<Equip_Com> _equip_ComList;//所有装备通过服务器获得到

    /// <summary>
    /// Sprite names for an unopened hole and an opened empty hole, used on slot cards and on the
    /// soul card.
    /// </summary>
    private string str_holeNoOpenTex = "menubg_sts08h";
    private string str_holeOpenTex = "menubg_sts08";

    //选择装备界面，初始化

    void InitObj_SelectEquip()
    {
        // Slot cards are named Spr-Equip-1 to Spr-Equip-4 under TF-Equips; array index 0 holds
        // card 1.
        GameObject mainObj = gameObject.transform.Find("Spr-Top").gameObject;
        //父子关系对象
        GameObject obj1 = mainObj.transform.Find("TF-Equips").gameObject;
        _btn_B1 = obj1.transform.Find("Btn-B-1").gameObject;
        _btn_B2 = obj1.transform.Find("Btn-B-2").gameObject;
        for (int i = 0; i < _top_equipObjArr.Length; i++)
        {
            _top_equipObjArr[i] = obj1.transform.Find("Spr-Equip-" + (i + 1)).gameObject;
        }
        _spr_topSelectAni = obj1.transform.Find("Spr-SelectAni").gameObject;
    }

    //初始化工作

    void InitSelectEquip()
    {
        // Rebuilds the list from scratch: worn common equipment in slot order, then common
        // equipment flagged _isInBag in bag order. Both kinds are cast to Equip_Com, so the
        // GoodsType test is what keeps other goods out of the cast.
        _equip_ComList = new List<Equip_Com>();
        if (null != GameData.mainRole.Equips)
        {
            for (int i = 0; i < GameData.mainRole.Equips.Length; i++)
            {
                if (null == GameData.mainRole.Equips[i] || GameData.mainRole.Equips[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                {
                    continue;
                }

                _equip_ComList.Add((Equip_Com)GameData.mainRole.Equips[i]);
            }
        }
        if (null != GameData.mainRole._bagGoods)
        {
            for (int i = 0; i < GameData.mainRole._bagGoods.Length; i++)
            {
                if (GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common && GameData.mainRole._bagGoods[i]._isInBag)
                {
                    _equip_ComList.Add((Equip_Com)GameData.mainRole._bagGoods[i]);
                }
            }
        }
        // Ceiling of Count / 4. Nine items give 9 % 4 = 1, so 9 / 4 + 1 = 3 pages; eight items
        // give exactly 2.
        _maxPage = _equip_ComList.Count % 4 == 0 ? (_equip_ComList.Count / 4) : (_equip_ComList.Count / 4 + 1);
        // The first entry becomes the selection; it is the first worn piece whenever one is worn.
        // Every later Init reads _equip from here.
        _equip = _equip_ComList[0];    //默认选中第一个

        // _curPage still holds its starting value of 1 here, so slot 0 shows list entry 0. That is
        // why _equipObject is set to slot 0 to match _equip.
        UpdateEquipObject();
        _equipObject = _top_equipObjArr[0];
    }

    //添加更新装备新方法，目的：点击翻页时用
    void UpdateEquipObject()
    {
        // Hides all four slots, then fills only those with an entry on the current page. For page
        // 3 with 9 items, i starts at 8 and stays below both 9 and 12, so only slot 0 (8 − 8) is
        // filled and slots 1 to 3 stay hidden.
        bool alreadySelected = false;
        for (int i = 0; i < _top_equipObjArr.Length; i++)
        {
            _top_equipObjArr[i].SetActive(false);
        }
        for (int i = (_curPage - 1) * 4; i < _equip_ComList.Count && i < _curPage * 4; i++)
        {
            int curpos = i - (_curPage - 1) * 4;
            UpdateEquipObj(_top_equipObjArr[curpos], _equip_ComList[i]);

            //检查选中的装备是否在当前页
            if (null != _equip && _equip.Id == _equip_ComList[i].Id)
            {
                alreadySelected = true;
            }
        }
        if (alreadySelected)
        {
            _spr_topSelectAni.SetActive(true);
        }
        else
        {
            _spr_topSelectAni.SetActive(false);
        }
    }

    //一般接口：更新Equip对象，obj为界面对象，eq为装备，类型

    void UpdateEquipObj(GameObject obj, Equip_Com eq, int type = 0)
    {
        // type 1 updates only the +level label, which is all that changes after a strengthen
        // attempt. Any other type redraws icon, name, level, the worn and bound marks, and the
        // hole sprites.
        if (1 == type)
        {
            obj.transform.Find("Lab-Info").GetComponent<UILabel>().text = "+" + eq.StrengthenCurLv;
            return;
        }
        obj.SetActive(true);
        obj.transform.Find("Tex-Icon").GetComponent<UITexture>().mainTexture = eq.GetTexOfEq();
        obj.transform.Find("Lab-Name").GetComponent<UILabel>().text = eq.GoodsName;
        obj.transform.Find("Lab-Info").GetComponent<UILabel>().text = "+" + eq.StrengthenCurLv;
        // Spr-InRole marks a worn piece; Spr-Bind shows when Binding is 1.
        obj.transform.Find("Spr-InRole").gameObject.SetActive(eq.IsInRole);
        obj.transform.Find("Spr-Bind").gameObject.SetActive(eq.Binding == 1);

        Transform holesTrans = obj.transform.Find("TF-InlayHole");
        // Draws up to HoleCount_Max hole sprites and hides those past the equipment's own
        // EquipAllHoleInfos. A hole in state 1 whose gem is null keeps whatever sprite it had.
        for (int i = 0; i < Equip_Com.HoleCount_Max; i++)
        {
            GameObject holeObj = holesTrans.Find("Spr-" + (i + 1)).gameObject;
            if (null != eq.EquipAllHoleInfos && i < eq.EquipAllHoleInfos.Length)
            {
                holeObj.SetActive(true);
                UISprite tempSprite = holeObj.GetComponent<UISprite>();
                if (eq.EquipAllHoleInfos[i]._state_Stru == -1) //未开的孔
                {
                    tempSprite.spriteName = str_holeNoOpenTex;
                }
                else if (eq.EquipAllHoleInfos[i]._state_Stru == 0)//开的孔
                {
                    tempSprite.spriteName = str_holeOpenTex;
                }
                else if (eq.EquipAllHoleInfos[i]._state_Stru == 1 && eq.EquipAllHoleInfos[i]._Item_GemStone != null)//有宝石
                {
                    // An inlaid hole shows the gem's small icon in place of the hole sprite.
                    tempSprite.spriteName = eq.EquipAllHoleInfos[i]._Item_GemStone.SmallIcon;
                }
            }
            else
            {
                holeObj.SetActive(false);
            }
        }
    }

    //点击时

    bool Click_SelectEquip(GameObject sender)
    {
        //翻页
        if (sender == _btn_B1 || sender == _btn_B2)
        {
            // Paging wraps in both directions: Previous on page 1 goes to _maxPage, and Next on
            // the last page goes back to 1. With 3 pages, Next from page 3 gives page 1.
            if (sender == _btn_B1)//上一页
            {
                _curPage--;
                if (_curPage < 1)
                {
                    _curPage = _maxPage;
                }
            }
            else//下一页
            {
                _curPage++;
                if (_curPage > _maxPage)
                {
                    _curPage = 1;
                }
            }
            // Only the slots and the ring are redrawn; paging does not change _equip.
            UpdateEquipObject();
            return true;
        }
        //点击装备
        for (int i = 0; i < _top_equipObjArr.Length; i++)
        {
            // Slot i on page p maps to list index i + (p − 1) × 4, so slot 1 on page 3 is entry 9.
            if (sender == _top_equipObjArr[i])
            {
                // The ring takes the slot's x and y but keeps its own z, so its depth does not
                // change.
                _spr_topSelectAni.transform.localPosition = new Vector3(_top_equipObjArr[i].transform.localPosition.x, _top_equipObjArr[i].transform.localPosition.y, _spr_topSelectAni.transform.localPosition.z);
                _equip = _equip_ComList[i + (_curPage - 1) * 4];
                _equipObject = sender;
                _spr_topSelectAni.SetActive(true);

                // A new selection redraws every section that depends on _equip: the tab
                // attributes, the soul card, the soul item and the inlay holes.
                UpdateEquipInfo();
                UpdateSoulEquip();
                UpdateSoulItem();
                UpdateInlayEquip();

                // GetStrengthenConsume is read by selector: 0 gives the stone item number and 1
                // the stone count. Elsewhere 2 gives the money cost and 3 the success percentage.
                // The shortfall is needed minus owned; with 5 needed and 2 owned, 3 stones are
                // priced at the shop price each.
                int stoneNumber = _equip.GetStrengthenConsume(0);
                int stoneCount = _equip.GetStrengthenConsume(1);
                int currNum = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stoneNumber, GameData.mainRole);
                int needNum = stoneCount - currNum;
                if (needNum > 0)
                {
                    int needDiam = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stoneNumber) * needNum;
                    _lab_Tog_SAutoBuy.text = "材料不足，使用          " + needDiam + " 购买";
                }
                else
                {
                    // With no shortfall the label shows a price of 0 instead of being hidden.
                    _lab_Tog_SAutoBuy.text = "材料不足，使用          0";
                }
                // The recast diamond price depends on the equipment, so it is refreshed here too.
                _Lab_CDiamond.GetComponent<UILabel>().text = _equip.GetRecNoneyCnt() + "";

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the visible tab's attribute area is redrawn; the inlay tab reuses the casting rows'
    /// UpdateCAttri. When every tab is hidden, nothing is drawn.
    /// </summary>
    void UpdateEquipInfo()
    {
        if (_tf_Strengthen.activeSelf)
        {
            UpdateSAttri();
        }
        else if (_tf_Cast.activeSelf)
        {
            UpdateCAttri();
        }
        else if (_tf_Inlay.activeSelf)
        {
            UpdateCAttri();
        }
    }

    #endregion 选择装备

    //-----------------------------------------------------------------------------

    #region 强化状态

    //变量部分
    private GameObject _tf_Strengthen;               //强化界面
    /// <summary>
    /// Holds the Lab-L (current) and Lab-R (next) level labels that UpdateSAttri fills.
    /// </summary>
    private GameObject _tf_SLv;                      //当前等级，强化后等级，可以强化到的最高等级，文本显示
    /// <summary>
    /// Up to three attribute rows. Rows past the length of the equipment's strengthen bonus array
    /// are hidden.
    /// </summary>
    private GameObject[] _tf_SAttris = new GameObject[3];//属性，原属性，强化后属性，文本显示
    /// <summary>
    /// Card for the strengthening stone, with owned count, name, needed count, success rate and
    /// icon.
    /// </summary>
    private GameObject _spr_SStuff;                  //石头，前提石头显示，强化成功率的显示
    private UIToggle _tog_SAutoBuy;                  //自动购买选项
    private UILabel _lab_Tog_SAutoBuy;               //自动购买选项
    private UIInput _sInput;                         //强化到多少级
    /// <summary>
    /// When ticked, a start click begins an automatic run toward the level typed in _sInput, and
    /// the request carries a VIP flag of 1.
    /// </summary>
    private UIToggle _tog_SVip;                      //自动强化，vip控制，属于字体选项
    /// <summary>
    /// A click-catching object. Click_Strengthen answers clicks on it with an alert. It is turned
    /// on for a running auto loop, or at start when the VIP level is too low.
    /// </summary>
    private GameObject _tf_SEmptyIsInput;            //强化到某个级别填写不正确时点击
    private GameObject _tf_SEmptyIsTogSVip;          //强化设置中没有完成时点击

    private GameObject _tf_SBottom;
    private UILabel _Lab_SMoney;                     //花费黄金显示，强化需要的金钱显示
    /// <summary>
    /// Start button. During an automatic run SetAutoStrengthen hides it and shows the stop button
    /// in its place.
    /// </summary>
    private GameObject _iBtn_Strengthen;                 //开始强化，点击时事件
    /// <summary>
    /// Its visibility marks an automatic run in progress. OnMyClick, Click_Strengthen and
    /// ResultStrengthen all test activeSelf on it.
    /// </summary>
    private GameObject _iBtn_StopStrengthen;             //停止强化，点击时事件
    private GameObject _tf_SEmptyAutoBuy;            //勾选元宝自动购买（自动购买材料）但元宝不足时点击
    /// <summary>
    /// Notice shown in place of the bottom cost row once the equipment is at maximum level.
    /// </summary>
    private GameObject _lab_FullAlert;

    /// <summary>
    /// Minimum VIP level for automatic strengthening, read from the Vip table in InitStrengthen.
    /// </summary>
    private int _togSVip = 0;//会员强化权限等级最小值

    //私有变量部分
    private float _cmTime_s = 1;
    private bool _isAtAuto = false;            //自动强化判断
    /// <summary>
    /// Holder object for the automatic-strengthen timer. It is created once and parented under the
    /// panel, so it is destroyed with the panel.
    /// </summary>
    private GameObject _cmTime_push_s = null;
    /// <summary>
    /// True from a start click with auto ticked until stop. Every send checks it, so a timer call
    /// firing after stop sends nothing.
    /// </summary>
    private bool _isAtAutoState_S = false;

    //强化界面，初始化

    void InitObj_Strengthen()
    {
        // Nodes are found by fixed names under TF-Strengthen, then TF-Right, then Spr-VIP or
        // TF-Bottom. Renaming a node in the prefab breaks the matching Find.
        _tf_Strengthen = gameObject.transform.Find("TF-Strengthen").gameObject;
        _tf_SLv = _tf_Strengthen.transform.Find("TF-Lv").gameObject;
        _tf_SAttris[0] = _tf_Strengthen.transform.Find("TF-Attri-1").gameObject;
        _tf_SAttris[1] = _tf_Strengthen.transform.Find("TF-Attri-2").gameObject;
        _tf_SAttris[2] = _tf_Strengthen.transform.Find("TF-Attri-3").gameObject;
        GameObject tfSRight = _tf_Strengthen.transform.Find("TF-Right").gameObject;
        _spr_SStuff = tfSRight.transform.Find("Spr-Stuff").gameObject;
        _tog_SAutoBuy = tfSRight.transform.Find("Tog-AutoBuy").GetComponent<UIToggle>();
        _lab_Tog_SAutoBuy = _tog_SAutoBuy.transform.Find("Label").GetComponent<UILabel>();
        GameObject tfSVip = tfSRight.transform.Find("Spr-VIP").gameObject;
        _sInput = tfSVip.transform.Find("Input").GetComponent<UIInput>();
        _tog_SVip = tfSVip.transform.Find("Tog-Vip").GetComponent<UIToggle>();
        _tf_SEmptyIsInput = tfSVip.transform.Find("TF-EmptyIsInput").gameObject;
        _tf_SEmptyIsTogSVip = tfSVip.transform.Find("TF-SEmptyIsTogSVip").gameObject;

        _tf_SBottom = tfSRight.transform.Find("TF-Bottom").gameObject;
        _Lab_SMoney = _tf_SBottom.transform.Find("Lab-Money").GetComponent<UILabel>();
        _iBtn_Strengthen = _tf_SBottom.transform.Find("IBtn-Strengthen").gameObject;
        _iBtn_StopStrengthen = _tf_SBottom.transform.Find("IBtn-StopStrengthen").gameObject;
        _lab_FullAlert = tfSRight.transform.Find("Lab-FullAlert").gameObject;
        _tf_SEmptyAutoBuy = tfSRight.transform.Find("TF-EmptyAutoBuy").gameObject;
    }

    //初始化工作

    void InitStrengthen()
    {
        // Automatic mode starts off: stop button hidden, target level 20, toggle cleared. When the
        // role's VIP level is below _togSVip, the two click-catching objects are turned on, and
        // Click_Strengthen answers clicks on them with an alert.
        _togSVip = Vip.GetVipFunctionOpenVipLv(Vip.VipFuncType.VipFType_vipStrengthenAndRecast);
        _iBtn_StopStrengthen.SetActive(false);

        _sInput.value = "20"; //默认自动强化到20级
        _tog_SVip.value = false;
        _tf_SEmptyIsInput.SetActive(GameData.mainRole.VipLv < _togSVip);
        _tf_SEmptyIsTogSVip.SetActive(GameData.mainRole.VipLv < _togSVip);
        // The auto-buy blocker is only needed while a run is going, so it starts hidden.
        _tf_SEmptyAutoBuy.SetActive(false);
        if (!_tog_SVip.value) { _isAtAuto = false; }
        // Draws the level, attribute and stone parts for the starting selection.
        UpdateSAttri(true);

        // Same shortfall calculation as in Click_SelectEquip, so the auto-buy label shows the
        // diamond price on first display.
        int stoneNumber = _equip.GetStrengthenConsume(0);
        int stoneCount = _equip.GetStrengthenConsume(1);
        int currNum = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stoneNumber, GameData.mainRole);
        int needNum = stoneCount - currNum;
        if (needNum > 0)
        {
            int needDiam = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stoneNumber) * needNum;
            _lab_Tog_SAutoBuy.text = "材料不足，使用          " + needDiam + " 购买";
        }
        else
        {
            _lab_Tog_SAutoBuy.text = "材料不足，使用          0";
        }
    }

    /// <summary>
    /// Called with false after a failed attempt: the level and attribute rows have not changed, so
    /// only the stone, cost and money parts are redrawn.
    /// </summary>
    void UpdateSAttri(bool isUpdateAttri = true)
    {
        if (isUpdateAttri)
        {
            UILabel lab_lv_curr = _tf_SLv.transform.Find("Lab-L").GetComponent<UILabel>();
            UILabel lab_lv_next = _tf_SLv.transform.Find("Lab-R").GetComponent<UILabel>();
            // The next-level label shows the maximum-level text when the equipment is capped, and
            // current level + 1 otherwise.
            lab_lv_curr.text = "" + _equip.StrengthenCurLv;
            if (_equip.CheckStrengthenLvIsMax())
            {
                lab_lv_next.text = "最高级";
            }
            else
            {
                lab_lv_next.text = "" + (_equip.StrengthenCurLv + 1);
            }

            // Each row holds [attribute index, value]. Current = base value + strengthen bonus;
            // next = that plus the per-level increment. For base 100, bonus 30 and increment 12,
            // current shows 130 and next shows 142.
            int[][] arrStren = _equip.BaseAttris;
            int[][] arrStrenBase = _equip.GetAddStrengthenValue();
            int[][] arrStrenValue = _equip.GetStrengthenAddValueByStrengthenLv();
            for (int i = 0; i < _tf_SAttris.Length; i++)
            {
                if (null != arrStrenBase && i < arrStrenBase.Length)
                {
                    _tf_SAttris[i].SetActive(true);
                    UILabel lab_attri = _tf_SAttris[i].transform.Find("Lab-Attri").GetComponent<UILabel>();
                    UILabel lab_attri_curr = _tf_SAttris[i].transform.Find("Lab-L").GetComponent<UILabel>();
                    UILabel lab_attri_next = _tf_SAttris[i].transform.Find("Lab-R").GetComponent<UILabel>();
                    // The first field of the bonus row indexes the attribute name table, so the
                    // row's name comes from the bonus array, not the base array.
                    lab_attri.text = GameTools._baseNameArr1[arrStrenBase[i][0]];
                    lab_attri_curr.text = "" + (arrStren[i][1] + arrStrenBase[i][1]);
                    if (_equip.CheckStrengthenLvIsMax())
                    {
                        lab_attri_next.text = "最高级";
                    }
                    else
                    {
                        lab_attri_next.text = "" + (arrStren[i][1] + arrStrenBase[i][1] + arrStrenValue[i][1]);
                    }
                }
                else
                {
                    _tf_SAttris[i].SetActive(false);
                }
            }
        }
        UILabel lab_stuff_cnt = _spr_SStuff.transform.Find("Lab-Count").GetComponent<UILabel>();
        UILabel lab_stuff_name = _spr_SStuff.transform.Find("Lab-Name").GetComponent<UILabel>();
        UILabel lab_stuff_cost = _spr_SStuff.transform.Find("Lab-Need").GetComponent<UILabel>();
        UILabel lab_stuff_pro = _spr_SStuff.transform.Find("Lab-Success").GetComponent<UILabel>();
        UITexture icon = _spr_SStuff.transform.Find("Tex-Icon").GetComponent<UITexture>();
        // At maximum level the stone is looked up for the level one below: StrengthenCurLv is
        // lowered, GetStrengthenConsume is read, and the level is raised back. The card still
        // shows the stone and how many are owned, while cost and rate show dashes and the full
        // notice replaces the button row.
        if (_equip.CheckStrengthenLvIsMax())
        {
            _equip.StrengthenCurLv--;
            int stoneNumber = _equip.GetStrengthenConsume(0);
            Item stuff_item = new Item(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stoneNumber, 1);
            lab_stuff_cnt.text = "" + Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stoneNumber, GameData.mainRole);
            lab_stuff_name.text = stuff_item.GoodsName;
            lab_stuff_cost.text = "--";
            lab_stuff_pro.text = "--%";
            icon.mainTexture = stuff_item.GetTexture();
            _equip.StrengthenCurLv++;

            _lab_FullAlert.SetActive(true);
            _tf_SBottom.SetActive(false);
        }
        else
        {
            int stoneNumber = _equip.GetStrengthenConsume(0);
            Item stuff_item = new Item(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stoneNumber, 1);
            lab_stuff_cnt.text = "" + Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stoneNumber, GameData.mainRole);
            lab_stuff_name.text = stuff_item.GoodsName;
            lab_stuff_cost.text = "" + _equip.GetStrengthenConsume(1);
            lab_stuff_pro.text = _equip.GetStrengthenConsume(3) + "%";
            icon.mainTexture = stuff_item.GetTexture();

            _tf_SBottom.SetActive(true);
            _lab_FullAlert.SetActive(false);
        }
        // The money label is set in both branches, from the money cost at the current level.
        _Lab_SMoney.text = "" + _equip.GetStrengthenConsume(2);
    }

    public void OnSelectTogSVip()
    {
        // Unticking auto clears the _isAtAuto flag.
        if (!_tog_SVip.value)
        {
            _isAtAuto = false;
        }
    }

    /// <summary>
    /// Clamps the target level typed into _sInput. Above StrengthenMaxLv it becomes the maximum
    /// (max 20, typed 25 gives 20); below the current level it becomes current + 1 (current 8,
    /// typed 5 gives 9). Either way the auto toggle is then ticked, so editing the target turns
    /// automatic mode on.
    /// </summary>
    public void OnSelectsInput()
    {
        int num = Sdk.Tools.str2int(_sInput.value);
        if (num > _equip.StrengthenMaxLv)
        {
            UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(190), _equip.StrengthenMaxLv), 1.0f);
            _sInput.value = "" + _equip.StrengthenMaxLv;
        }
        if (_equip.StrengthenCurLv > num)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(191), 1.0f);
            _sInput.value = "" + (_equip.StrengthenCurLv + 1);
        }

        _tog_SVip.value = true;
    }

    /// <summary>
    /// Does nothing while auto is unticked. Otherwise it swaps the start and stop buttons and turns
    /// the three click-catching objects on for a run and off when it ends.
    /// </summary>
    void SetAutoStrengthen(bool isStartAuto)
    {
        if (!_tog_SVip.value) { return; }

        _iBtn_Strengthen.SetActive(!isStartAuto);
        _iBtn_StopStrengthen.SetActive(isStartAuto);
        _tf_SEmptyIsInput.SetActive(isStartAuto);
        _tf_SEmptyIsTogSVip.SetActive(isStartAuto);
        _tf_SEmptyAutoBuy.SetActive(isStartAuto);
    }

    //点击时
    bool Click_Strengthen(GameObject sender)
    {
        // Strengthen clicks are handled only while that tab is visible.
        if (!_tf_Strengthen.activeSelf) { return false; }
        //开始强化
        if (sender == _iBtn_Strengthen)
        {
            // An equipment piece at maximum level is refused before any other check.
            if (_equip.StrengthenCurLv >= _equip.StrengthenMaxLv)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(192), 1.0f);
                return true;
            }
            // In automatic mode the target must be above the current level; a target equal to it
            // would stop the run at once.
            if (_tog_SVip.value && Sdk.Tools.str2int(_sInput.value) <= _equip.StrengthenCurLv)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(191), 1.0f);
                return true;
            }

            // Marks the run as wanted before the first send. After this only the stop button or a
            // failed check in SendStrengthenIsAuto clears it.
            if (_tog_SVip.value) { _isAtAutoState_S = true; }
            SendStrengthenIsAuto();
            return true;
        }
        //停止强化
        if (sender == _iBtn_StopStrengthen)
        {
            // Stop clears the run flag and hides the stop button. A pending timer call then ends
            // at the state check in SendStrengthenIsAuto, and the next reply does not rearm the
            // timer because the stop button is no longer visible.
            _isAtAutoState_S = false;
            SetAutoStrengthen(false);
            return true;
        }
        //自动强化参数不正确
        if (sender == _tf_SEmptyIsInput)
        {
            // While a run is going, this object is on because of the run, and the click gets the
            // run alert. When it is on only because the VIP level is too low, the click is
            // swallowed silently.
            if (_iBtn_StopStrengthen.activeSelf)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(193), 1.0f);
            }
            return true;
        }
        //自动强化设置未完成
        if (sender == _tf_SEmptyIsTogSVip)
        {
            // The toggle blocker gives the run alert during a run and a different alert otherwise,
            // such as when the VIP level is too low.
            if (_iBtn_StopStrengthen.activeSelf)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(193), 1.0f);
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(173), 1.0f);
            }
            return true;
        }

        return false;
    }

    //三合一操作条件：发送强化协议
    void SendStrengthenIsAuto(bool isAuto = false)
    {
        //先确认是否需要中止自动发送协议
        int stoneNumber = _equip.GetStrengthenConsume(0);
        // Runs every check before each request, whether from a manual click or the timer. The
        // first failure ends the automatic run through SetAutoStrengthen(false): target reached,
        // money short, stones short with auto-buy off, or diamonds short to buy the missing
        // stones.
        int currNum = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stoneNumber, GameData.mainRole);
        // Target reached: with target 20 and level 20 the run ends without sending.
        if (_tog_SVip.value && _equip.StrengthenCurLv >= Tools.str2int(_sInput.value))
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(194), 1.0f);
            SetAutoStrengthen(false);
            return;
        }
        if (GameData.mainRole.Money < _equip.GetStrengthenConsume(2))
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(177), 1.0f);
            SetAutoStrengthen(false);
            return;
        }
        // With auto-buy on, only the missing stones are priced. Three missing at 10 diamonds each
        // need 30 from GetTotalDiamond, which is compared against the total diamond count.
        if (_tog_SAutoBuy.value)//开始判断 是不是 中止自动发送协议
        {
            int currStoneCount = _equip.GetStrengthenConsume(1);
            if (currNum < currStoneCount)
            {
                int diamond = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stoneNumber);
                int needNum = (currStoneCount - currNum) * diamond;
                if (GameData.mainRole.GetTotalDiamond() < needNum)
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(178), 1.0f);
                    SetAutoStrengthen(false);
                    return;
                }
            }
        }
        else if (!_tog_SAutoBuy.value && currNum < _equip.GetStrengthenConsume(1))
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(179), 1.0f);
            SetAutoStrengthen(false);
            return;
        }

        // Only a manual click switches the buttons into run mode; timer calls (isAuto true) are
        // already in it.
        if (_tog_SVip.value && !isAuto) { SetAutoStrengthen(true); }//手动点击强化才执行;

        // With auto ticked but the run flag cleared, no request is sent. This is where a timer
        // call arriving after stop ends.
        if (_tog_SVip.value && !_isAtAutoState_S)//中止的协议，不管自动不自动;
        {
            SetAutoStrengthen(false);
            return;
        }

        //发送强化请求
        SendStrengthen(_equip.Id);
    }

    //具体功能（1）发送强化协议
    void SendStrengthen(int equipId)
    {
        // Field order is what the server reads: action, server time, session id (empty when none),
        // equipment id, then a byte that is 1 for automatic mode.
        int useVip = _tog_SVip.value ? 1 : 0;
        short act = (short)Cmd.Act._setEquipUpgradeByServer;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(null != GameData.sessionId ? GameData.sessionId : string.Empty);
        dos.writeInt(equipId);
        dos.writeByte((byte)useVip);
        string sendInfo = " 发送装备强化请求==>装备的id:" + equipId + "类型：" + useVip;
        Print.printString(EquipUI.TAG + "-->SendStrEq()==>sendInfo=" + sendInfo);
        // The reply comes back through callBack; sendInfo is only debug text.
        GameData.httpSender.send(act, dos.toByteArray(), this, sendInfo);
    }

    //具体功能（2）处理强化回调协议
    bool ResultStrengthen(int act, string strData)
    {
        // Handles only the strengthen action and returns false for any other, so callBack can try
        // the next handler.
        if (act == (int)Cmd.Act._setEquipUpgradeByServer)
        {
            JSONObject jsonAll = JSON.Load(strData);
            if (null != jsonAll)
            {
                // The diamond price of auto-bought stones is worked out from bag counts before
                // UpdateGoodsByJson applies the server's goods change. After that change the count
                // would already show the stones as consumed. The price is then deducted locally.
                if (_tog_SAutoBuy.value)
                {
                    int autoStoneNumber = _equip.GetStrengthenConsume(0);
                    int autoStoneCount = _equip.GetStrengthenConsume(1);
                    int autoCurrNum = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, autoStoneNumber, GameData.mainRole);
                    int autoNeedNum = autoStoneCount - autoCurrNum;
                    if (autoNeedNum > 0)
                    {
                        int num = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, autoStoneNumber) * autoNeedNum;
                        GameData.mainRole.AddDiamond(-num, act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, "强化", false);
                    }
                }

                // jsonAll[0] carries the goods change and jsonAll[1] the outcome, where 1 means
                // success.
                JSONObject itemsDataByGmae = jsonAll[0];

                Goods.UpdateGoodsByJson(act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, itemsDataByGmae, GameData.mainRole);
                // Money is deducted at the cost of the level before the attempt, because the level
                // is raised only afterward.
                GameData.mainRole.AddMoney(-_equip.GetStrengthenConsume(2), act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, "装备强化");

                if ((int)jsonAll[1] == 1)//强化成功
                {
                    // Only a success raises the local level; on failure the cost is still paid and
                    // the level stays.
                    _equip.StrengthenCurLv++;

                    UpdateSAttri(true);
                    UI_Alert.ShowAlert(string.Format(SysMsg.GetAlertContentByNum(195), _equip.StrengthenCurLv), 1.0f);
                }
                else//强化失败
                {
                    UpdateSAttri(false);
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(196), 1.0f);
                }
                UpdateMoneyAndDiamond();
                // Refreshes only the level label on the selected slot card and the level shown on
                // the soul card.
                UpdateEquipObj(_equipObject, _equip, 1);

                _lab_spr_Equip_Info_so.text = "+" + _equip.StrengthenCurLv;
                // Rearms the timer only while the run continues, meaning the stop button is still
                // showing.
                if (_tog_SVip.value && _iBtn_StopStrengthen.activeSelf)//没有中止时检测自动发送强化
                {
                    SetCMTime_push_S();
                }
                // Counts one equipment strengthen toward the role's active assistant task on every
                // attempt, success or not.
                Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, (int)Assistant.Type_ActiveTask.IntensifyEquip, 1);

                // Recomputes the auto-buy price for the new level, since the stone and count can
                // change with the level.
                int stoneNumber = _equip.GetStrengthenConsume(0);
                int currStoneCount = _equip.GetStrengthenConsume(1);
                int currNum = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stoneNumber, GameData.mainRole);
                int needNum = currStoneCount - currNum;
                if (needNum > 0)
                {
                    int needDiam = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, stoneNumber) * needNum;
                    _lab_Tog_SAutoBuy.text = "材料不足，使用          " + needDiam + " 购买";
                }
                else
                {
                    _lab_Tog_SAutoBuy.text = "材料不足，使用          0";
                }
            }
            // Returns true for any strengthen reply, even when the JSON did not load, so no other
            // handler sees it.
            return true;
        }
        return false;
    }

    /// <summary>
    /// Creates the timer holder on first use and parents it under the panel. It then gets a
    /// USTimeListener on the holder with the delay _cmTime_s and adds OnTimeOut_cm_push_s to its
    /// onTimeOut.
    /// </summary>
    void SetCMTime_push_S()
    {
        if (null == _cmTime_push_s)
        {
            _cmTime_push_s = new GameObject("EquipUI_push_S");
            _cmTime_push_s.transform.parent = gameObject.transform;
        }

        USTimeListener.Get(_cmTime_push_s, _cmTime_s).onTimeOut += OnTimeOut_cm_push_s;
    }

    void OnTimeOut_cm_push_s(USTimeListener sender)
    {
        // Sends the next request as an automatic one, so the manual-only button switch in
        // SendStrengthenIsAuto is skipped.
        SendStrengthenIsAuto(true);
    }

    #endregion 强化状态

    //-----------------------------------------------------------------------------

    #region 铸造状态

    //变量部分
    private GameObject _tf_Cast;
    /// <summary>
    /// Card group for the three recast stones plus the selection ring.
    /// </summary>
    private GameObject _tf_CStuff;//原石，前提石头，成功率的显示
    private UIToggle _tog_CAutoBuy;   //自动购买
    private UILabel _lab_Tog_CAutoBuy;
    /// <summary>
    /// When ticked, casting repeats until an unlocked open row shows the attribute chosen in
    /// _pop_AttriNames.
    /// </summary>
    private UIToggle _tog_CVip;   //自动铸造，vip控制
    /// <summary>
    /// Attribute names that automatic recasting aims for; OnSelectCastPop maps the chosen name back
    /// to _selectCAttrite.
    /// </summary>
    private UIPopupList _pop_AttriNames;
    private UILabel _lab_AttriNames;

    private GameObject _tf_CBottom;
    /// <summary>
    /// Recast diamond price label. It is refreshed whenever the equipment or its locks change,
    /// because the price depends on them.
    /// </summary>
    private UILabel _Lab_CDiamond;
    private GameObject _iBtn_Cast;                   //开始铸造，点击时事件
    private GameObject _iBtn_StopCast;               //停止铸造，点击时事件
    private GameObject _spr_SelectAni;

    private GameObject _tf_CEmptyIsInput;            //自动铸造参数不正确时点击
    private GameObject _tf_CEmptyIsTogSVip;          //自动铸造设置中没有完成时点击
    private GameObject _tf_CEmptyAutoBuy;            //勾选元宝自动购买（自动购买材料）但元宝不足时点击
    /// <summary>
    /// Five attribute rows, index 0 to 4, matched by index with _equip.Stru_Recasts.
    /// </summary>
    private GameObject[] _tf_CAttris = new GameObject[5];//属性，原属性，强化后属性，文本显示(0,1,2,3,4）
    /// <summary>
    /// Lock sprites of the five rows. Click_Cast reads the current sprite name to decide whether a
    /// click locks or unlocks a row.
    /// </summary>
    private UISprite[] _tf_CAttris_lock = new UISprite[5];//五个父节点中的Spr-Lock节点(默认是没锁)(0,1,2,3,4)

    /// <summary>
    /// Three recast stone cards, indexed the same way as _recastStoneNums.
    /// </summary>
    private GameObject[] _spr_CItems = new GameObject[3];   //三种重铸石(0,1,2)

    //私有变量部分
    private string str_lockedTex = "menubg_slot09";
    /// <summary>
    /// Sprite name for an unlocked row. It must differ from str_lockedTex because the lock state is
    /// read back from the sprite name.
    /// </summary>
    private string str_noLockedTex = "menubg_slot10";

    /// <summary>
    /// Item numbers of the three recast stones, in the same order as _spr_CItems.
    /// </summary>
    private int[] _recastStoneNums = new int[] { 16, 17, 18 };
    /// <summary>
    /// Index 0 to 2 of the chosen stone. It starts at 0, the first card, where InitCast places the
    /// ring.
    /// </summary>
    private int _selectCItem;
    /// <summary>
    /// Index into _baseNameArr1 of the attribute that automatic recasting waits for; it starts at
    /// 0.
    /// </summary>
    private int _selectCAttrite = 0;
    /// <summary>
    /// JSON array of the locked rows, built by the manual start click and reused by every
    /// timer-driven repeat.
    /// </summary>
    private string _recast_str_lock;

    private float _cmTime_c = 1;      //间隔时间
    /// <summary>
    /// Minimum VIP level for automatic casting, read in InitCast from the same Vip function type as
    /// strengthening.
    /// </summary>
    private int _togCVip = 0;//会员重铸权限等级最小值
    private bool _isAtAuto_C = false;              //自动铸造判断
    private GameObject _cmTime_push_c = null;
    /// <summary>
    /// Stays false until DoRefresh has waited out the first frame; while false, OnSelectCastPop
    /// does not tick the auto toggle.
    /// </summary>
    private bool isHaveFirst;
    /// <summary>
    /// True from a start click with auto ticked until stop; SendEqRecast ends without sending once
    /// it is false.
    /// </summary>
    private bool _isAtAutoState_C = false;

    //铸造界面，初始化

    void InitObj_Cast()
    {
        // Rows are named Spr-1 to Spr-5. Each row must have a Spr-Lock child with a UISprite.
        _tf_Cast = gameObject.transform.Find("TF-Cast").gameObject;

        for (int i = 0; i < _tf_CAttris.Length; i++)
        {
            _tf_CAttris[i] = _tf_Cast.transform.Find("Spr-" + (i + 1)).gameObject;
            _tf_CAttris_lock[i] = _tf_CAttris[i].transform.Find("Spr-Lock").GetComponent<UISprite>();
        }
        GameObject tfCRight = _tf_Cast.transform.Find("TF-Right").gameObject;
        _tf_CStuff = tfCRight.transform.Find("TF-Stuff").gameObject;
        _tog_CAutoBuy = tfCRight.transform.Find("Tog-AutoBuy").GetComponent<UIToggle>();
        _lab_Tog_CAutoBuy = _tog_CAutoBuy.transform.Find("Label").GetComponent<UILabel>();
        for (int i = 0; i < _spr_CItems.Length; i++)
        {
            _spr_CItems[i] = _tf_CStuff.transform.Find("Spr-Item-" + (i + 1)).gameObject;
        }

        Transform tfvipAttri = tfCRight.transform.Find("Spr-VIP");
        Transform tfPop = tfvipAttri.Find("TF-Pop");
        _pop_AttriNames = tfPop.Find("Pop-AttriNames").GetComponent<UIPopupList>();
        _lab_AttriNames = tfPop.Find("Lab-AttriNames").GetComponent<UILabel>();
        _tog_CVip = tfvipAttri.Find("Tog-Vip").GetComponent<UIToggle>();
        _tf_CBottom = tfCRight.transform.Find("TF-Bottom").gameObject;
        _Lab_CDiamond = _tf_CBottom.transform.Find("Lab-Diamond").GetComponent<UILabel>();
        _iBtn_Cast = _tf_CBottom.transform.Find("IBtn-Cast").gameObject;
        _iBtn_StopCast = _tf_CBottom.transform.Find("IBtn-StopCast").gameObject;

        _spr_SelectAni = _tf_CStuff.transform.Find("Spr-SelectAni").gameObject;

        // The three click blockers sit under different parents: the popup group, the VIP group and
        // the right column.
        _tf_CEmptyIsInput = tfPop.transform.Find("TF-CEmptyIsInput").gameObject;
        _tf_CEmptyIsTogSVip = tfvipAttri.transform.Find("TF-CEmptyIsTogSVip").gameObject;
        _tf_CEmptyAutoBuy = tfCRight.transform.Find("TF-CEmptyAutoBuy").gameObject;
    }

    //初始化工作

    void InitCast()
    {
        // Automatic casting starts off, and as with strengthening, roles below the VIP level get
        // the two blockers turned on.
        _togCVip = Vip.GetVipFunctionOpenVipLv(Vip.VipFuncType.VipFType_vipStrengthenAndRecast);
        _iBtn_StopCast.SetActive(false);

        _tog_CVip.value = false;
        _tf_CEmptyIsInput.SetActive(GameData.mainRole.VipLv < _togCVip);
        _tf_CEmptyIsTogSVip.SetActive(GameData.mainRole.VipLv < _togCVip);
        _tf_CEmptyAutoBuy.SetActive(false);
        if (!_tog_CVip.value) { _isAtAuto_C = false; }
        UpdateCAttri();

        //选中光圈定位到第一个石头
        Vector3 v3 = new Vector3(_spr_CItems[0].transform.localPosition.x, _spr_CItems[0].transform.localPosition.y, _spr_SelectAni.transform.localPosition.z);
        _spr_SelectAni.transform.localPosition = v3;

        UpdateCItems();

        // The popup lists every attribute name except the two excluded kinds. OnSelectCastPop maps
        // the chosen name back to its index in the full array, so _selectCAttrite indexes
        // _baseNameArr1, not positions in the popup.
        _pop_AttriNames.items = new List<string>();
        for (int i = 0; i < GameTools._baseNameArr1.Length; i++)
        {
            if (i != (int)Equip_Com.Equip_Attri.Equip_UFOZ && i != (int)Equip_Com.Equip_Attri.Equip_BanUFOZ)
            {
                _pop_AttriNames.items.Add(GameTools._baseNameArr1[i]);
            }
        }
        _pop_AttriNames.value = GameTools._baseNameArr1[_selectCAttrite];
        _lab_AttriNames.text = _pop_AttriNames.value;
        // Recast diamond price for the starting equipment and its locks.
        _Lab_CDiamond.GetComponent<UILabel>().text = _equip.GetRecNoneyCnt() + "";

        // Each recast uses one stone, so the auto-buy label shows the shop price of a single stone
        // of the chosen kind.
        int currStoneCount = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, _recastStoneNums[_selectCItem]);
        _lab_Tog_CAutoBuy.text = "材料不足，使用          " + currStoneCount + " 购买";

        // Started by name, so the string must match the coroutine method's name.
        StartCoroutine("DoRefresh");
    }

    /// <summary>
    /// Waits until the end of the frame before letting OnSelectCastPop tick the auto toggle, so
    /// popup value changes made during setup do not switch automatic casting on.
    /// </summary>
    IEnumerator DoRefresh()
    {
        yield return new WaitForEndOfFrame();
        isHaveFirst = true;
    }

    void UpdateCItems(bool isUpdateOne = false)
    {
        // After a recast only the chosen stone's count can change, so only that label is updated.
        if (isUpdateOne)
        {
            _spr_CItems[_selectCItem].transform.Find("Lab-Count").GetComponent<UILabel>().text = "" + Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, _recastStoneNums[_selectCItem], GameData.mainRole);
        }
        else
        {
            //只更新内容部分
            for (int i = 0; i < _spr_CItems.Length; i++)
            {
                UILabel lab_stone_cnt = _spr_CItems[i].transform.Find("Lab-Count").GetComponent<UILabel>();
                UILabel lab_stone_name = _spr_CItems[i].transform.Find("Lab-Name").GetComponent<UILabel>();
                UITexture tex_icon = _spr_CItems[i].transform.Find("Tex-Icon").GetComponent<UITexture>();
                // Builds a temporary Item with the owned count, just to read its texture, name and
                // Count.
                Item item = new Item(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, _recastStoneNums[i], Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, _recastStoneNums[i], GameData.mainRole));
                tex_icon.mainTexture = item.GetTexture();
                lab_stone_name.text = item.GoodsName;
                // A zero count shows in red through an NGUI colour tag.
                if (item.Count <= 0)
                {
                    lab_stone_cnt.text = "[ff0000]0";
                }
                else
                {
                    lab_stone_cnt.text = "" + item.Count;
                }
            }
        }
    }

    /// <summary>
    /// Redraws all five rows from _equip.Stru_Recasts. The lock sprite follows _isLock. An open row
    /// shows its attribute and the maximum the chosen stone can add. An unopened row shows its
    /// unlock price only when it is row 0 or the row before it is open, so rows open in order;
    /// later rows show the not-opened text.
    /// </summary>
    void UpdateCAttri()
    {
        for (int i = 0; i < _tf_CAttris.Length; i++)
        {
            UISprite spr_lock = _tf_CAttris[i].transform.Find("Spr-Lock").GetComponent<UISprite>();
            UILabel lab_attri = _tf_CAttris[i].transform.Find("Lab-Attri").GetComponent<UILabel>();
            UILabel lab_attrimax = _tf_CAttris[i].transform.Find("Lab-AttriMax").GetComponent<UILabel>();
            GameObject imOpen = _tf_CAttris[i].transform.Find("TF-OpenImmediately").gameObject;
            UILabel lab_Diamond = imOpen.transform.Find("Lab-Diamond").GetComponent<UILabel>();
            UISprite spr_open = imOpen.transform.Find("Sprite").GetComponent<UISprite>();
            // The unlock block starts hidden on every row and is shown again only for the next row
            // that can be unlocked.
            imOpen.SetActive(false);
            if (_equip.Stru_Recasts[i]._isLock)
            {
                spr_lock.spriteName = str_lockedTex;
            }
            else
            {
                spr_lock.spriteName = str_noLockedTex;
            }

            if (_equip.Stru_Recasts[i]._isOpen)
            {
                lab_attri.gameObject.SetActive(true);
                lab_attrimax.gameObject.SetActive(true);
                imOpen.SetActive(false);

                // GetAttriStr gives the name, and the value when present; two parts are joined
                // with " + ".
                string[] strArr = GameTools.GetAttriStr(_equip.Stru_Recasts[i]._recastAttrs);
                if (null != strArr)
                {
                    if (strArr.Length > 1)
                    {
                        lab_attri.text = strArr[0] + " + " + strArr[1];
                    }
                    else
                    {
                        lab_attri.text = strArr[0];
                    }
                }

                if (_selectCItem >= 0)//大等于0显示; 
                {
                    lab_attrimax.gameObject.SetActive(true);
                    lab_attrimax.text = "[ffff00]最高 +" + _equip.GetRecastAddMaxValue(_equip.Stru_Recasts[i]._recastAttrs, _recastStoneNums[_selectCItem]);
                }
                else
                {
                    lab_attrimax.gameObject.SetActive(false);
                }
            }
            else
            {
                lab_attrimax.gameObject.SetActive(false);
                if (i == 0 || (i > 0 && _equip.Stru_Recasts[i - 1]._isOpen))
                {
                    imOpen.SetActive(true);
                    lab_attri.gameObject.SetActive(false);
                    // Price is looked up by 1-based row number. arr[0] of 1 shows the gold sprite
                    // and any other value the diamond sprite; arr[1] is the amount shown.
                    int[] arr = Equip_Com.GetOpenRecastGridSpendDiamond(i + 1);
                    if (null != arr)
                    {
                        //金币
                        if (arr[0] == 1)
                        {
                            spr_open.spriteName = "icon3209";//金币
                        }
                        else
                        {
                            spr_open.spriteName = "icon3208";//钻石
                        }
                        lab_Diamond.text = arr[1].ToString();
                    }
                }
                else
                {
                    lab_attri.text = "未开启";
                    lab_attri.gameObject.SetActive(true);
                    imOpen.SetActive(false);
                }
            }
        }
    }

    public void OnSelectTogCVip()
    {
        if (!_tog_CVip.value)
        {
            _isAtAuto_C = false;
        }
    }

    public void OnSelectCastPop()
    {
        // Copies the chosen name to the visible label, then looks up its index by text equality; a
        // name missing from the array leaves _selectCAttrite unchanged.
        _lab_AttriNames.text = _pop_AttriNames.value;
        for (int i = 0; i < GameTools._baseNameArr1.Length; i++)
        {
            if (_pop_AttriNames.value.Equals(GameTools._baseNameArr1[i]))
            {
                _selectCAttrite = i; break;
            }
        }

        // Choosing a target attribute after setup also ticks the auto toggle, so picking a target
        // turns automatic casting on.
        if (isHaveFirst) { _tog_CVip.value = true; }
    }

    /// <summary>
    /// Same pattern as SetAutoStrengthen: does nothing with auto unticked, and otherwise swaps
    /// start and stop and toggles the three blockers.
    /// </summary>
    void SetAutoCast(bool isStartAuto)
    {
        if (!_tog_CVip.value) { return; }

        _iBtn_Cast.SetActive(!isStartAuto);
        _iBtn_StopCast.SetActive(isStartAuto);
        _tf_CEmptyIsInput.SetActive(isStartAuto);
        _tf_CEmptyIsTogSVip.SetActive(isStartAuto);
        _tf_CEmptyAutoBuy.SetActive(isStartAuto);
    }

    /// <summary>
    /// Reports whether any open, unlocked row already holds the wanted attribute by comparing
    /// arr[1] of the row's attribute array with _selectCAttrite. Locked rows are skipped, so a
    /// match sitting only in a locked row does not end a run. Each row checked is also printed for
    /// debugging.
    /// </summary>
    private bool IsHaveSelectAttrite()
    {
        for (int i = 0; i < _equip.Stru_Recasts.Length; i++)
        {
            if (!_equip.Stru_Recasts[i]._isLock && _equip.Stru_Recasts[i]._isOpen)
            {
                int[] arr = _equip.Stru_Recasts[i]._recastAttrs;
                Print.printArray(arr, "arr ==");
                if (_selectCAttrite == arr[1])//未锁定的属性中出现了期望属性
                {
                    return true;
                }
            }
        }
        return false;
    }

    //点击时
    bool Click_Cast(GameObject sender)
    {
        // Cast clicks are handled only while that tab is visible.
        if (!_tf_Cast.activeSelf) { return false; }
        //开始铸造
        if (sender == _iBtn_Cast)
        {
            // Locked rows go to the server as 1-based numbers in a JSON array: rows 0 and 2 locked
            // give [1,3], and no locks give an empty array. The string is saved in
            // _recast_str_lock for timer-driven repeats.
            System.Collections.Generic.List<object> jsonList = JSON.MakeArray();
            for (int i = 0; i < _equip.Stru_Recasts.Length; i++)
            {
                if (_equip.Stru_Recasts[i]._isLock)
                {
                    jsonList.Add(i + 1); //记录锁定的属性序号
                }
            }
            _recast_str_lock = JSON.ToJson(jsonList, false);

            // Marks the run as wanted before the first send; a manual click with auto unticked
            // leaves the flag as it is.
            if (_tog_CVip.value) { _isAtAutoState_C = true; }

            SendEqRecast(_equip.Id, _recastStoneNums[_selectCItem], _recast_str_lock);
            return true;
        }
        //开启重铸栏
        if (sender.name.Equals("Lab-ClickOpenRecast"))
        {
            SendEqRecastUntieGrid(_equip.Id);
            return true;
        }
        //停止铸造
        if (sender == _iBtn_StopCast)
        {
            _isAtAutoState_C = false;
            SetAutoCast(false);
            return true;
        }
        //自动铸造参数不正确
        if (sender == _tf_CEmptyIsInput)
        {
            if (_iBtn_StopCast.activeSelf)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(172), 1.0f);
            }
            return true;
        }
        //自动铸造设置未完成
        if (sender == _tf_CEmptyIsTogSVip)
        {
            if (_iBtn_StopCast.activeSelf)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(172), 1.0f);
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(173), 1.0f);
            }
            return true;
        }

        //点击锁
        for (int i = 0; i < _tf_CAttris_lock.Length; i++)
        {
            if (sender == _tf_CAttris_lock[i].gameObject)
            {
                // A row that is not open can be neither locked nor unlocked.
                if (!_equip.Stru_Recasts[i]._isOpen) { UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(174), 1.0f); return true; }

                // Lock state is read from the row's current sprite name, which UpdateCAttri keeps
                // in step with _isLock.
                if (_tf_CAttris_lock[i].spriteName.Equals(str_lockedTex))
                {
                    _tf_CAttris_lock[i].spriteName = str_noLockedTex;
                    _equip.Stru_Recasts[i]._isLock = false;
                }
                else
                {
                    // Counts open rows that are still unlocked, and refuses to lock when one or
                    // fewer remain, so this path never locks the last unlocked open row. With
                    // three open rows and one locked the count is 2, and the lock goes ahead.
                    int lockingCnt = 0;
                    for (int j = 0; j < _equip.Stru_Recasts.Length; j++)
                    {
                        if (!_equip.Stru_Recasts[j]._isLock && _equip.Stru_Recasts[j]._isOpen) { lockingCnt++; }
                    }
                    if (lockingCnt <= 1) { UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(175), 1.0f); return true; }

                    _tf_CAttris_lock[i].spriteName = str_lockedTex;
                    _equip.Stru_Recasts[i]._isLock = true;
                }

                // Locks change the recast price, so the diamond label is refreshed after every
                // lock change.
                _Lab_CDiamond.GetComponent<UILabel>().text = _equip.GetRecNoneyCnt() + "";

                return true;
            }
        }
        //点击其中一个铸造石头
        for (int i = 0; i < _spr_CItems.Length; i++)
        {
            if (sender == _spr_CItems[i])
            {
                // Moves the ring onto the chosen stone, keeping the ring's own z.
                Vector3 v3 = new Vector3(_spr_CItems[i].transform.localPosition.x, _spr_CItems[i].transform.localPosition.y, _spr_SelectAni.transform.localPosition.z);
                _spr_SelectAni.transform.localPosition = v3;

                _selectCItem = i;
                //更新属性最大值
                for (int j = 0; j < _tf_CAttris.Length; j++)
                {
                    UILabel lab_attrimax = _tf_CAttris[j].transform.Find("Lab-AttriMax").GetComponent<UILabel>();
                    lab_attrimax.text = "[ffff00]最高 +" + _equip.GetRecastAddMaxValue(_equip.Stru_Recasts[j]._recastAttrs, _recastStoneNums[_selectCItem]);
                }

                // Updates the auto-buy label to the single-stone price of the newly chosen kind.
                int currStoneCount = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, _recastStoneNums[_selectCItem]);
                _lab_Tog_CAutoBuy.text = "材料不足，使用          " + currStoneCount + " 购买";

                return true;
            }
        }

        return false;
    }

    //三合一操作条件：发送协议
    void SendEqRecast(int equipId, int stoneNum, string lockNum, bool isAuto = false)
    {
        //先确认是否需要中止自动发送协议
        int currNum = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, _recastStoneNums[_selectCItem], GameData.mainRole);
        // For timer-driven calls only, the run ends as soon as an unlocked row already has the
        // wanted attribute; a manual click still sends.
        if (_tog_CVip.value && IsHaveSelectAttrite() && isAuto)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(176), 1.0f);
            SetAutoCast(false);
            return;
        }
        // Diamonds must cover the recast price before stones are considered; a shortfall ends any
        // run.
        if (GameData.mainRole.GetTotalDiamond() < _equip.GetRecNoneyCnt())
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(178), 1.0f);
            SetAutoCast(false);
            return;
        }
        // One stone per recast, so the shortfall is at most one stone.
        int currStoneCount = 1;
        if (_tog_CAutoBuy.value)//开始判断 是不是 中止自动发送协议
        {
            if (currNum < currStoneCount)
            {
                int diamond = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, _recastStoneNums[_selectCItem]);
                int needNum = (currStoneCount - currNum) * diamond;
                if (GameData.mainRole.GetTotalDiamond() < needNum)
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(178), 1.0f);
                    SetAutoCast(false);
                    return;
                }
            }
        }
        else if (!_tog_CAutoBuy.value && currNum < currStoneCount)
        {
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(179), 1.0f);
            SetAutoCast(false);
            return;
        }

        // Unlike strengthening, run mode is entered on timer calls as well as manual ones;
        // SetAutoCast does nothing while auto is unticked.
        if (_tog_CVip.value) { SetAutoCast(true); }

        // With auto ticked but the run flag cleared, no request is sent; this is where a timer
        // call after stop ends.
        if (_tog_CVip.value && !_isAtAutoState_C)//中止的协议，不管自动不自动;
        {
            SetAutoCast(false);
            return;
        }

        // Field order the server reads: action, server time, session id, equipment id, stone item
        // number, lock JSON, then a byte that is 1 for automatic mode.
        int useVip = _tog_CVip.value ? 1 : 0;
        short act = (short)Cmd.Act._recastEquipByServer;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(null != GameData.sessionId ? GameData.sessionId : string.Empty);
        dos.writeInt(equipId);
        dos.writeInt(stoneNum);
        dos.writeUTF(lockNum);
        dos.writeByte((byte)useVip);
        string sendInfo = " 发送装备重铸请求==>装备的id：" + equipId + "==>重铸石的编号:" + stoneNum + "==>锁的编号：" + lockNum + ",类型：" + useVip;
        Print.printString(EquipUI.TAG + "-->SendEqRecast()==>sendInfo=" + sendInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendInfo);
    }

    //发送解锁重铸栏请求
    void SendEqRecastUntieGrid(int equipId)
    {
        // Carries only the equipment id. The reply handler opens the first closed row locally.
        short act = (short)Cmd.Act._unlockRecastEquipByServer;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(null != GameData.sessionId ? GameData.sessionId : string.Empty);
        dos.writeInt(equipId);
        string sendInfo = " 发送装备重铸请求==>装备的id：" + equipId;
        Print.printString(EquipUI.TAG + "-->SendEqRecast()==>sendInfo=" + sendInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendInfo);
    }

    //具体功能（2）处理回调协议
    bool ResultRecast(int act, string strData)
    {
        // The recast price in diamonds is deducted locally on every recast reply.
        if (act == (int)Cmd.Act._recastEquipByServer)
        {
            GameData.mainRole.AddDiamond(-_equip.GetRecNoneyCnt(), act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, "装备重铸", true);
            // Stones are counted before the goods change is applied. When auto-buy is on and none
            // was owned, one stone's shop price is also deducted.
            int currNum = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, _recastStoneNums[_selectCItem], GameData.mainRole);
            if (_tog_CAutoBuy.value && currNum <= 0)
            {
                int currStoneCount = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, _recastStoneNums[_selectCItem]);
                GameData.mainRole.AddDiamond(-currStoneCount, act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, "重铸购买材料", false);
            }
            JSONObject jsonAll = JSON.Load(strData);
            // Every element except the last is a list of [row number (1-based), "a,b"] pairs
            // giving new attributes; the last element is the goods change. Pairs whose row number
            // falls outside 1 to the row count are skipped, and a pair that parses marks its row
            // open.
            for (int i = 0; i < jsonAll.Count; i++)
            {
                if (i == jsonAll.Count - 1)
                {
                    JSONObject itemsData = jsonAll[i];
                    Goods.UpdateGoodsByJson(act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, itemsData, GameData.mainRole);
                }
                else
                {
                    JSONObject _data = jsonAll[i];
                    for (int j = 0; j < _data.Count; j++)
                    {
                        JSONObject dataStr = _data[j];
                        if (null != dataStr && dataStr.Count >= 2)
                        {
                            int idx = (int)dataStr[0] - 1;
                            if (-1 < idx && idx < _equip.Stru_Recasts.Length)
                            {
                                int[] arr = Sdk.Tools.splitStrToIntArr((string)dataStr[1], ",", false);
                                if (null != arr)
                                {
                                    _equip.Stru_Recasts[idx]._isOpen = true;
                                    _equip.Stru_Recasts[idx]._recastAttrs = arr;
                                }
                            }
                        }
                    }
                }
            }

            UpdateCItems(true);

            string txt = "重铸成功！";
            // Exactly two elements with an empty first list means the server sent no new
            // attributes, so a different alert is shown.
            if (null != jsonAll && 2 == jsonAll.Count && 0 == jsonAll[0].Count)
            {
                txt = "没有出现新的属性";
            }
            UI_Alert.ShowAlert(txt, 1.0f);

            UpdateCAttri();

            UpdateMoneyAndDiamond();
            // Rearms the timer only while the stop button still shows, meaning the run was not
            // stopped.
            if (_tog_CVip.value && _iBtn_StopCast.activeSelf)//没有中止时检测自动发送铸造
            {
                SetCMTime_push_C();
            }
            return true;
        }
        else if (act == (int)Cmd.Act._unlockRecastEquipByServer)
        {
            // Unlock reply: jsonAll[0][1] holds the new row's attribute string. The first closed
            // row is opened with it, and its gold or diamond price, looked up by 1-based row
            // number, is deducted; only one row opens per reply.
            JSONObject jsonAll = JSON.Load(strData);
            JSONObject itemsData = jsonAll[0];
            for (int i = 0; i < _tf_CAttris.Length; i++)
            {
                if (!_equip.Stru_Recasts[i]._isOpen)
                {
                    _equip.Stru_Recasts[i]._isOpen = true;
                    int[] arr = Sdk.Tools.splitStrToIntArr((string)itemsData[1], ",", false);
                    _equip.Stru_Recasts[i]._recastAttrs = arr;
                    int[] opNetArr = Equip_Com.GetOpenRecastGridSpendDiamond(i + 1);
                    if (null != opNetArr)
                    {
                        //打开一个属性
                        if (opNetArr[0] == 1)
                        {
                            GameData.mainRole.AddMoney(-opNetArr[1], act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, "解开装备重铸格子");
                        }
                        else
                        {
                            GameData.mainRole.AddDiamond(-opNetArr[1], act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, "解开装备重铸格子", true);
                        }
                    }
                    break;
                }
            }
            UpdateCAttri();

            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(180), 1.0f);
            UpdateMoneyAndDiamond();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same timer pattern as SetCMTime_push_S, with its own holder object and the _cmTime_c delay.
    /// </summary>
    void SetCMTime_push_C()
    {
        if (null == _cmTime_push_c)
        {
            _cmTime_push_c = new GameObject("EquipUI_push_C");
            _cmTime_push_c.transform.parent = gameObject.transform;
        }

        USTimeListener.Get(_cmTime_push_c, _cmTime_c).onTimeOut += OnTimeOut_cm_push_c;
    }
    void OnTimeOut_cm_push_c(USTimeListener sender)
    {
        // Repeats with the saved lock string and whichever stone is chosen at the time the timer
        // fires.
        SendEqRecast(_equip.Id, _recastStoneNums[_selectCItem], _recast_str_lock, true);
    }

    #endregion 铸造状态

    //-----------------------------------------------------------------------------

    #region 宝石镶嵌状态

    //变量部分
    private GameObject _tf_Inlay;
    /// <summary>
    /// Six hole cards. Cards past the equipment's hole count are hidden.
    /// </summary>
    private GameObject[] _tf_Inlays = new GameObject[6];

    /// <summary>
    /// Zero-based index of the hole being acted on, set by Click_Inlay; requests send index + 1.
    /// The Result handlers also read it, so it must still name the same hole when the reply
    /// arrives.
    /// </summary>
    private int _operateHoleIndex = -1;
    /// <summary>
    /// Label shown in place of the cards when the equipment has no holes.
    /// </summary>
    private GameObject _lab_NoInlayHole;             //没有孔

    //镶嵌界面，初始化

    void InitObj_Inlay()
    {
        _tf_Inlay = gameObject.transform.Find("TF-Inlay").gameObject;
        for (int i = 0; i < _tf_Inlays.Length; i++)
        {
            // Cards are named Spr-Inlay-1 to Spr-Inlay-6; array index 0 holds card 1.
            _tf_Inlays[i] = _tf_Inlay.transform.Find("Spr-Inlay-" + (i + 1)).gameObject;
        }
        _lab_NoInlayHole = _tf_Inlay.transform.Find("Lab-NoInlayHole").gameObject;
    }

    //初始化工作

    void InitInlay()
    {
        UpdateInlayEquip();
    }

    /// <summary>
    /// Cards past the equipment's hole count are hidden. The no-hole label shows when
    /// EquipAllHoleInfos is null or empty.
    /// </summary>
    void UpdateInlayEquip()
    {
        for (int i = 0; i < _tf_Inlays.Length; i++)
        {
            if (_equip.EquipAllHoleInfos != null && i < _equip.EquipAllHoleInfos.Length)//根据有孔来展现
            {
                UpdateInlayEquipOne(i);
            }
            else
            {
                _tf_Inlays[i].SetActive(false);
            }
        }
        if (_equip.EquipAllHoleInfos == null || _equip.EquipAllHoleInfos.Length <= 0)
        {
            _lab_NoInlayHole.SetActive(true);
        }
        else
        {
            _lab_NoInlayHole.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the card to its default sprite, name and visibility, then shows one of the three
    /// action buttons by hole state: −1 shows the open-hole button, 1 the remove button with gem
    /// details, and 0 the inlay button.
    /// </summary>
    void UpdateInlayEquipOne(int index)
    {
        _tf_Inlays[index].SetActive(true);
        Transform trans = _tf_Inlays[index].transform.Find("Spr-Item");
        trans.GetComponent<UISprite>().spriteName = "menubg_slot02";    //精灵初始化
        UILabel lab_name = trans.Find("Lab-Name").GetComponent<UILabel>();
        lab_name.text = "[ff0000]宝石孔" + (index + 1);
        UILabel lab_info = trans.Find("Lab-Info").GetComponent<UILabel>();
        lab_info.gameObject.SetActive(true);
        UITexture tex_icon = trans.Find("Tex-Icon").GetComponent<UITexture>();
        tex_icon.gameObject.SetActive(true);
        GameObject im = _tf_Inlays[index].transform.Find("IBtn-InlayM").gameObject;
        im.SetActive(false);
        GameObject hm = _tf_Inlays[index].transform.Find("IBtn-HoleM").gameObject;
        hm.SetActive(false);
        GameObject rm = _tf_Inlays[index].transform.Find("IBtn-RemoveM").gameObject;
        rm.SetActive(false);
        if (_equip.EquipAllHoleInfos[index]._state_Stru == -1)
        {
            hm.SetActive(true);

            trans.GetComponent<UISprite>().spriteName = "menubg_slot03";
            tex_icon.gameObject.SetActive(false);
            lab_info.text = "未打孔";
        }
        else if (_equip.EquipAllHoleInfos[index]._state_Stru == 1) //有宝石，宝石需要Texture
        {
            rm.SetActive(true);

            tex_icon.mainTexture = _equip.EquipAllHoleInfos[index]._Item_GemStone.GetTexture();
            lab_name.text = _equip.EquipAllHoleInfos[index]._Item_GemStone.GoodsName;
            int[][] gemValuesUse = _equip.EquipAllHoleInfos[index]._Item_GemStone.GetAddValue();
            // Only the gem's first add-value entry is described on the card.
            string[] strArr = GameTools.GetAttriStr(_equip.EquipAllHoleInfos[index]._Item_GemStone.GetAddValue()[0]);
            if (null != strArr)
            {
                if (strArr.Length > 1)
                {
                    lab_info.text = strArr[0] + "  +" + strArr[1];
                }
                else
                {
                    lab_info.text = strArr[0];
                }
            }

        }
        else if (_equip.EquipAllHoleInfos[index]._state_Stru == 0) //0:开的孔
        {
            im.SetActive(true);

            tex_icon.gameObject.SetActive(false);
            lab_name.text = "宝石孔" + (index + 1);
            lab_info.text = "未镶嵌";
        }
    }

    //点击
    bool Click_Inlay(GameObject sender)
    {
        if (!_tf_Inlay.activeSelf) { return false; }

        // The three buttons share names across all six cards, so the card is found through the
        // sender's parent. If the parent is not one of the cards, _operateHoleIndex keeps its
        // previous value.
        if (sender.name.Equals("IBtn-InlayM") || sender.name.Equals("IBtn-HoleM") || sender.name.Equals("IBtn-RemoveM"))
        {
            GameObject tempObj = sender.transform.parent.gameObject;
            for (int i = 0; i < _tf_Inlays.Length; i++)
            {
                if (tempObj == _tf_Inlays[i])
                {
                    _operateHoleIndex = i; break;
                }
            }

            // The picker list is rebuilt before it is shown, so it reflects the current bag and
            // equipment.
            if (sender.name.Equals("IBtn-InlayM"))
            {
                UpdateInlaySelectGemUI();
                _panel_SelectInlayGemUI.SetActive(true);
            }
            else if (sender.name.Equals("IBtn-HoleM"))
            {
                // Holes open in order: hole 3 (index 2) is refused while hole 2 is still closed.
                // Hole 1 has nothing before it.
                if (_operateHoleIndex > 0 && _equip.EquipAllHoleInfos[_operateHoleIndex - 1]._state_Stru == -1) //先打上一个孔
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(181), 1.0f);
                    return true;
                }

                // Fills the open-hole dialog from OpenHoleDatas for this hole before showing it.
                UpdateInlayHoleInfoSecondUI();
                _panel_InlayHoleInfoSecondUI.SetActive(true);
            }
            else if (sender.name.Equals("IBtn-RemoveM"))//摘除宝石;
            {
                // Removal is sent at once with the 1-based hole number, with no confirmation step.
                SendRemGemStone(_equip.Id, (_operateHoleIndex + 1));
            }
            return true;
        }

        return false;
    }

    //发送镶嵌宝石请求
    void SendInlayGemStone(int eqId, int getNum, int holeNum, byte isBind)
    {
        // Sends the gem's item number, not its item id, together with the 1-based hole and the
        // gem's binding byte.
        short act = (short)Cmd.Act._addGemStoneByServer;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(null != GameData.sessionId ? GameData.sessionId : string.Empty);
        dos.writeInt(eqId);
        dos.writeInt(getNum);
        dos.writeInt(holeNum);
        dos.writeByte(isBind);
        string tempTxt = isBind == 0 ? "不绑定" : "绑定";
        string sendInfo = " 发送宝石镶嵌请求==>装备的id:" + eqId + "==>宝石的编号:" + getNum + "==>孔的编号：" + holeNum + "是否绑定：" + isBind;
        Print.printString(EquipUI.TAG + "-->SendOpenHole==>sendInfo=" + sendInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendInfo);
    }

    void SendOpenHole(int eqId, int holePos)
    {
        // Sends only the equipment id and the 1-based hole number. The stuff and gold checks were
        // made in the dialog before this is called.
        short act = (short)Cmd.Act._openEquipHoleByServer;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(null != GameData.sessionId ? GameData.sessionId : string.Empty);
        dos.writeInt(eqId);
        dos.writeInt(holePos);
        string sendInfo = " 发送装备打孔请求==>装备的id:" + eqId + "==>孔的编号:" + holePos;
        Print.printString(EquipUI.TAG + "-->SendOpenHole==>sendInfo=" + sendInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendInfo);
    }

    void SendRemGemStone(int eqId, int holePos)
    {
        // Same layout as SendOpenHole, with the removal action.
        short act = (short)Cmd.Act._removeEquipHoleStoneByServer;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(null != GameData.sessionId ? GameData.sessionId : string.Empty);
        dos.writeInt(eqId);
        dos.writeInt(holePos);
        string sendInfo = " 发送宝石摘除请求==>装备的id:" + eqId + "==>孔的位置:" + holePos;
        Print.printString(EquipUI.TAG + "-->SendOpenHole==>sendInfo=" + sendInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendInfo);
    }

    bool ResultInlay(int act, string strData)
    {
        // The inlay reply holds only the goods change. The hole, the gem and the gold price come
        // from _operateHoleIndex and _select_Initem_Gem as they stand when the reply arrives.
        if (act == (int)Cmd.Act._addGemStoneByServer)//镶嵌成功
        {
            JSONObject itemsData = JSON.Load(strData);
            Goods.UpdateGoodsByJson(act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, itemsData, GameData.mainRole);

            int iPrice = _select_Initem_Gem.GetPrice();
            GameData.mainRole.AddMoney(-iPrice, act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, "镶嵌");

            // The hole becomes state 1 and keeps a reference to the chosen gem, which the card and
            // the duplicate-gem check read.
            _equip.EquipAllHoleInfos[_operateHoleIndex]._state_Stru = 1;
            _equip.EquipAllHoleInfos[_operateHoleIndex]._Item_GemStone = _select_Initem_Gem;

            string[] strArr = GameTools.GetAttriStr(_select_Initem_Gem.GetAddValue()[0]);
            _panel_SelectInlayGemUI.SetActive(false);
            // Clears the selection after use; the picker is rebuilt on its next opening.
            _select_Initem_Gem = null;


            UpdateMoneyAndDiamond();
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(182), 1.0f);

            UpdateInlayEquipOne(_operateHoleIndex);
            // Redraws the whole slot card, since its hole sprites change.
            UpdateEquipObj(_equipObject, _equip);
            UpdateSoulEquip();
            return true;
        }
        else if (act == (int)Cmd.Act._removeEquipHoleStoneByServer)
        {
            JSONObject itemsData = JSON.Load(strData);
            Goods.UpdateGoodsByJson(act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, itemsData, GameData.mainRole);

            // The hole goes back to state 0, open and empty, and its gem reference is dropped.
            _equip.EquipAllHoleInfos[_operateHoleIndex]._state_Stru = 0;
            _equip.EquipAllHoleInfos[_operateHoleIndex]._Item_GemStone = null;

            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(183), 1.0f);
            UpdateInlayEquipOne(_operateHoleIndex);
            UpdateEquipObj(_equipObject, _equip);
            UpdateSoulEquip();
            return true;
        }
        else if (act == (int)Cmd.Act._openEquipHoleByServer)
        {
            // jsonAll[0] of 1 means the hole opened; jsonAll[1] is the goods change.
            JSONObject jsonAll = JSON.Load(strData);
            //1 成功
            if (1 == (int)jsonAll[0])
            {
                _equip.EquipAllHoleInfos[_operateHoleIndex]._state_Stru = 0;
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(184), 1.0f);
                UpdateInlayEquipOne(_operateHoleIndex);
                UpdateEquipObj(_equipObject, _equip);
            }
            else
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(185), 1.0f);
            }

            // Stuff and gold are applied whether or not the attempt succeeded; the gold comes from
            // entry 2 of the hole's OpenHoleDatas row.
            JSONObject itemsData = jsonAll[1];
            Goods.UpdateGoodsByJson(act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, itemsData, GameData.mainRole);

            int iPrice = _equip.OpenHoleDatas[_operateHoleIndex][2];//第三个值为消耗的金币
            GameData.mainRole.AddMoney(-iPrice, act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, "打孔");
            _panel_InlayHoleInfoSecondUI.SetActive(false);


            UpdateMoneyAndDiamond();
            UpdateSoulEquip();
            return true;
        }
        return false;
    }

    #endregion 宝石镶嵌状态

    //-----------------------------------------------------------------------------

    #region 装备附魂状态

    //变量部分
    private GameObject _tf_Soul;
    /// <summary>
    /// Soul card showing the selected equipment's icon, name, level, bound mark and holes, kept in
    /// step with _equip by UpdateSoulEquip.
    /// </summary>
    private GameObject _spr_Equip_so;
    private UILabel _lab_spr_Equip_Info_so;
    private UILabel _lab_spr_Equip_Name_so;
    private UITexture _tex_spr_Equip_Icon_so;
    private GameObject _spr_Equip_Bind_so;

    private GameObject _spr_InlayHole;

    /// <summary>
    /// Clicking this opens the soul selection panel.
    /// </summary>
    private GameObject _btn_spr_Item_so;
    /// <summary>
    /// Prompt shown when the equipment has no soul; the soul icon takes its place otherwise.
    /// </summary>
    private GameObject _lab_spr_Item_Alert_so;//提示

    private UITexture _tex_spr_Item_Icon_so;

    //附魂界面，初始化

    void InitObj_Soul()
    {
        // The soul card sits under Spr-Top beside the slot cards, outside the three tab panels, so
        // it is drawn whichever tab is open.
        GameObject mainObj = gameObject.transform.Find("Spr-Top").gameObject;
        GameObject obj1 = mainObj.transform.Find("Spr-TopLeftSoul").gameObject;
        _spr_Equip_so = obj1.transform.Find("Spr-Equip").gameObject;
        _lab_spr_Equip_Info_so = _spr_Equip_so.transform.Find("Lab-Info").GetComponent<UILabel>();
        _lab_spr_Equip_Name_so = _spr_Equip_so.transform.Find("Lab-Name").GetComponent<UILabel>();
        _tex_spr_Equip_Icon_so = _spr_Equip_so.transform.Find("Tex-Icon").GetComponent<UITexture>();
        _spr_Equip_Bind_so = _spr_Equip_so.transform.Find("Spr-Bind").gameObject;

        _spr_InlayHole = obj1.transform.Find("TF-InlayHole").gameObject;

        _btn_spr_Item_so = obj1.transform.Find("Spr-Item").gameObject;
        _lab_spr_Item_Alert_so = _btn_spr_Item_so.transform.Find("Lab-Alert").gameObject;
        _tex_spr_Item_Icon_so = _btn_spr_Item_so.transform.Find("Tex-Icon").GetComponent<UITexture>();
    }

    //初始化工作

    void InitSoul()
    {
        UpdateSoulEquip();
        UpdateSoulItem();
    }

    /// <summary>
    /// Draws the same card contents as UpdateEquipObj, but on the soul card and always for _equip.
    /// </summary>
    void UpdateSoulEquip()
    {
        _tex_spr_Equip_Icon_so.mainTexture = _equip.GetTexOfEq();
        _lab_spr_Equip_Name_so.text = _equip.GoodsName;
        _lab_spr_Equip_Info_so.text = "+" + _equip.StrengthenCurLv;
        _spr_Equip_Bind_so.SetActive(_equip.Binding == 1);

        Transform holesTrans = _spr_InlayHole.transform;
        // Same hole drawing rules as on the slot cards.
        for (int i = 0; i < Equip_Com.HoleCount_Max; i++)
        {
            GameObject holeObj = holesTrans.Find("Spr-" + (i + 1)).gameObject;
            if (null != _equip.EquipAllHoleInfos && i < _equip.EquipAllHoleInfos.Length)
            {
                holeObj.SetActive(true);
                UISprite tempSprite = holeObj.GetComponent<UISprite>();
                if (_equip.EquipAllHoleInfos[i]._state_Stru == -1) //未开的孔
                {
                    tempSprite.spriteName = str_holeNoOpenTex;
                }
                else if (_equip.EquipAllHoleInfos[i]._state_Stru == 0)//开的孔
                {
                    tempSprite.spriteName = str_holeOpenTex;
                }
                else if (_equip.EquipAllHoleInfos[i]._state_Stru == 1 && _equip.EquipAllHoleInfos[i]._Item_GemStone != null)//有宝石
                {
                    tempSprite.spriteName = _equip.EquipAllHoleInfos[i]._Item_GemStone.SmallIcon;
                }
            }
            else
            {
                holeObj.SetActive(false);
            }
        }
    }

    void UpdateSoulItem()
    {
        // An attached soul shows its texture; with none, the prompt shows instead.
        if (null != _equip.EquipSoul)
        {
            _tex_spr_Item_Icon_so.gameObject.SetActive(true);
            _lab_spr_Item_Alert_so.gameObject.SetActive(false);
            _tex_spr_Item_Icon_so.mainTexture = _equip.EquipSoul.GetTexture();
        }
        else
        {
            _lab_spr_Item_Alert_so.gameObject.SetActive(true);
            _tex_spr_Item_Icon_so.gameObject.SetActive(false);
        }
    }

    //点击
    bool Click_Soul(GameObject sender)
    {
        // This handler does not check any panel, so the soul card responds on every tab.
        if (sender == _btn_spr_Item_so)
        {
            UpdateSelectSoulItemUI();
            _panel_SelectSoulItemUI.SetActive(true);

            return true;
        }

        return false;
    }
    /// <summary>
    /// The soul's money price is deducted, the item is attached to _equip and removed from the bag
    /// array, and the selection is cleared.
    /// </summary>
    bool ResultSoul(int act, string strData)
    {
        if (act == (int)Cmd.Act._addAttachEquip)
        {
            GameData.mainRole.AddMoney(-_select_item_Soul.GetAddSoulPrice(), act, (int)Item.ItemUseFunction_Type._IUFT_CONSUME, "装备附魂");
            _equip.EquipSoul = _select_item_Soul;
            GameData.mainRole._bagGoods = Goods.RemoveOneFromArr(GameData.mainRole._bagGoods, _select_item_Soul);
            _select_item_Soul = null;

            UpdateSoulItem();
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(186), 1.0f);
            UpdateMoneyAndDiamond();

            _panel_SelectSoulItemUI.SetActive(false);
            return true;
        }
        return false;
    }

    #endregion 装备附魂状态

    //-----------------------------------------------------------------------------

    #region 选择魂物品界面

    //变量部分
    private GameObject _panel_SelectSoulItemUI;
    /// <summary>
    /// Shown when no bag soul fits this equipment.
    /// </summary>
    private GameObject _lab_SelectItem_lab_NoItem;
    private GameObject _panel_SelectItem_List;
    /// <summary>
    /// Row template cloned once per candidate and hidden afterwards.
    /// </summary>
    private GameObject _panel_SelectItem_List_Clone;//私有
    private UIGrid _panel_SelectItem_List_Grid;//私有
    private GameObject _iBtn_Ok;
    private GameObject _iBtn_GiveUp;
    private GameObject _tf_SelectSoul_NoSoul;
    /// <summary>
    /// Block describing the soul already attached, if there is one.
    /// </summary>
    private GameObject _tf_SelectSoul_info;//装备详情

    /// <summary>
    /// Candidate souls in list order; rows map back to it by the index in their names.
    /// </summary>
    private Goods[] _select_itemArr = null;
    /// <summary>
    /// Row object currently highlighted in yellow.
    /// </summary>
    private GameObject _select_item_Obj = null;
    /// <summary>
    /// The soul that OK will attach.
    /// </summary>
    private Item _select_item_Soul;

    //选择魂物品界面，初始化

    void InitObj_SelectSoulItemUI()
    {
        _panel_SelectSoulItemUI = gameObject.transform.Find("Panel-SelectSoulItemUI").gameObject;
        _lab_SelectItem_lab_NoItem = _panel_SelectSoulItemUI.transform.Find("Lab-NoItem").gameObject;
        _panel_SelectItem_List = _panel_SelectSoulItemUI.transform.Find("Panel-List-SelectItem").gameObject;
        _panel_SelectItem_List_Clone = _panel_SelectSoulItemUI.transform.Find("Clone-SelectItem").gameObject;
        _panel_SelectItem_List_Grid = _panel_SelectItem_List.transform.Find("Grid").GetComponent<UIGrid>();
        _iBtn_Ok = _panel_SelectSoulItemUI.transform.Find("IBtn-OkSelectSoulItemUI").gameObject;
        _iBtn_GiveUp = _panel_SelectSoulItemUI.transform.Find("IBtn-GiveUpSelectSoulItemUI").gameObject;

        // The top area of the panel shows either the attached soul's details or a no-soul label.
        Transform tfSelect = _panel_SelectSoulItemUI.transform.Find("TF-SelectItem");
        _tf_SelectSoul_NoSoul = tfSelect.Find("Lab-NoSoul").gameObject;
        _tf_SelectSoul_info = tfSelect.Find("TF-Info").gameObject;
    }

    //选择魂物品界面，更新

    void UpdateSelectSoulItemUI()
    {

        // The attached soul is drawn with the equipped suffix in the top block.
        if (null != _equip.EquipSoul)
        {
            _tf_SelectSoul_info.SetActive(true);
            _tf_SelectSoul_NoSoul.SetActive(false);
            UpDateSelectSoulInfo(_tf_SelectSoul_info, _equip.EquipSoul, true);
        }
        else
        {
            _tf_SelectSoul_NoSoul.SetActive(true);
            _tf_SelectSoul_info.SetActive(false);
        }


        // Candidates are bag souls whose first suitable equipment type equals this equipment's
        // style. AddGoodsToArr builds the array up from null, and sortGoods then orders it.
        _select_itemArr = null;
        for (int i = 0; (null != GameData.mainRole._bagGoods && i < GameData.mainRole._bagGoods.Length); i++)
        {
            Goods gd = GameData.mainRole._bagGoods[i];
            if (gd._isInBag && gd.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_SOUL && ((Item)gd).GetSuitEquipType()[0] == _equip.GetSytle())
            {
                _select_itemArr = Goods.AddGoodsToArr(_select_itemArr, gd, 1);
            }
        }
        Goods.sortGoods(_select_itemArr, 1);
        // With no candidates, the list and template are hidden, the empty label shows, and the
        // previous selection values are left as they were.
        if (null == _select_itemArr || _select_itemArr.Length <= 0)
        {
            _panel_SelectItem_List_Clone.SetActive(false);

            _panel_SelectItem_List.SetActive(false);

            _lab_SelectItem_lab_NoItem.SetActive(true);
            return;
        }
        _lab_SelectItem_lab_NoItem.SetActive(false);
        _panel_SelectItem_List.SetActive(true);

        // Old rows are destroyed and one clone per candidate is added. Rows are named SecondItem-
        // plus the index padded by addPrefix, and Click_SelectSoulItemUI parses that index back.
        Sdk.Tools.DestroyChild(_panel_SelectItem_List_Grid.transform);
        // selectIdx is 0, so the first row is highlighted yellow and _select_itemArr[0] becomes
        // the preselected soul.
        int selectIdx = 0;
        for (int i = 0; i < _select_itemArr.Length; i++)
        {
            GameObject go = NGUITools.AddChild(_panel_SelectItem_List_Grid.gameObject, _panel_SelectItem_List_Clone);
            go.SetActive(true);
            go.name = "SecondItem-" + Sdk.Tools.addPrefix(i, "0", 4);
            Item item = (Item)_select_itemArr[i];
            UpDateSelectSoulInfo(go, item);
            UISprite tempSprite = Sdk.Tools.findObjInChild(go, "Spr-Bg").GetComponent<UISprite>();
            if (i == selectIdx)
            {
                _select_item_Obj = go;
                tempSprite.color = new Vector4(1.0f, 1.0f, 0.0f, 1.0f);
                if (selectIdx == 1)
                {
                    _select_item_Soul = (Item)_select_itemArr[1];
                }
                else
                {
                    _select_item_Soul = (Item)_select_itemArr[0];
                }
            }
            else
            {
                tempSprite.color = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }
        // The grid is repositioned while the template is still present, and the template is then
        // hidden. The scroll view is reset at the end of the frame by DoRefresh_Soul, after the
        // layout has settled.
        UIGrid grid = _panel_SelectItem_List_Grid.GetComponent<UIGrid>();
        grid.hideInactive = false;
        grid.Reposition();
        _panel_SelectItem_List_Clone.SetActive(false);

        StartCoroutine("DoRefresh_Soul");
    }

    /// <summary>
    /// Waits for the end of the frame so ResetPosition sees the grid's new layout.
    /// </summary>
    IEnumerator DoRefresh_Soul()
    {
        yield return new WaitForEndOfFrame();
        _panel_SelectItem_List.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Fills a row or the top block. The attribute text joins each add-value entry as name and
    /// value, separated by a full-width comma with none after the last.
    /// </summary>
    void UpDateSelectSoulInfo(GameObject go, Item item, bool isHaveInEquip = false)
    {
        Sdk.Tools.findObjInChild(go, "Lab-Name").GetComponent<UILabel>().text = item.GoodsName + (isHaveInEquip ? "已装备" : string.Empty);
        Sdk.Tools.findObjInChild(go, "Tex-Icon").GetComponent<UITexture>().mainTexture = item.GetTexture();
        Sdk.Tools.findObjInChild(go, "Lab-Info").GetComponent<UILabel>().text = "适用于部位：" + Equip.GetSytleName((int)item.GetSuitEquipType()[0]);

        // Rows here show attributes in place of a count.
        Sdk.Tools.findObjInChild(go, "Lab-Count").SetActive(false);
        GameObject proObj = Sdk.Tools.findObjInChild(go, "Lab-Pro");
        proObj.SetActive(true);

        int[][] gemValuesUse = item.GetAddValue();
        string attriDescStr = string.Empty;
        if (null != gemValuesUse)
        {
            for (int i = 0; i < gemValuesUse.Length; i++)
            {
                string[] strArr = GameTools.GetAttriStr(gemValuesUse[i]);
                if (null != strArr)
                {
                    if (strArr.Length > 1)
                    {
                        attriDescStr += strArr[0] + "  " + strArr[1];
                    }
                    else
                    {
                        attriDescStr += strArr[0];
                    }
                }
                if (i < gemValuesUse.Length - 1)
                {
                    attriDescStr += "，";
                }
            }
        }

        proObj.GetComponent<UILabel>().text = attriDescStr;
    }

    //选择魂界面，点击时处理方法

    bool Click_SelectSoulItemUI(GameObject sender)
    {
        // Soul selection clicks are handled only while that panel is visible.
        if (!_panel_SelectSoulItemUI.activeSelf) { return false; }

        if (sender == _iBtn_Ok)
        {
            // Choosing the soul that is already attached is refused.
            if (null != _equip.EquipSoul && _equip.EquipSoul == _select_item_Soul)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(187), 1.0f);
                return true;
            }
            // With nothing chosen, the alert shows and the panel closes.
            if (null == _select_item_Soul)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(188), 1.0f);
                _panel_SelectSoulItemUI.SetActive(false);
                return true;
            }
            // With enough money: when no soul is attached, the attach request goes at once.
            // Otherwise a confirm dialog explains the replacement, and MyGameListener sends the
            // request on confirm.
            if (GameData.mainRole.Money >= _select_item_Soul.GetAddSoulPrice())
            {
                if (null == _equip.EquipSoul)
                {
                    SendEqAttSoul(_equip.Id, _select_item_Soul.Id);
                }
                else
                {
                    string tex = "你已选择 [33cc33]" + _select_item_Soul.GoodsName_noColor + "[-]" + " 替换 " + "[33cc33]" + _equip.EquipSoul.GoodsName_noColor + "[-] |<spr>menubg_sts24</>[ff0000]替换后 [33cc33]" + _equip.EquipSoul.GoodsName_noColor + "[-] 将会消失";
                    UI_Alert.ShowOperate("附魂", tex, new MyGameListener(0, "确定", null), new MyGameListener(0, "取消", null));
                }

                return true;
            }
            // Not enough money for the soul's attach price.
            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(177), 1.0f);
            return true;
        }

        if (sender == _iBtn_GiveUp)
        {
            _panel_SelectSoulItemUI.SetActive(false);
            return true;
        }

        // The row index is the text after the dash. LastIndexOf with "-0", "-00" and "-000" all
        // find the same single dash in these names, so the later matches do not move it. A name
        // with no zero after the dash leaves index at −1 and the click is ignored; for a name
        // ending in 0012 the text 0012 is passed to str2int.
        if (sender.name.StartsWith("SecondItem-"))
        {
            if (_select_item_Obj == sender) { return true; }

            string testName = sender.name;

            int index = sender.name.LastIndexOf("-0");

            int indexUp = sender.name.LastIndexOf("-00");
            if (indexUp >= 0)
            {
                index = indexUp;
            }

            int indexUp2 = sender.name.LastIndexOf("-000");
            if (indexUp2 >= 0)
            {
                index = indexUp2;
            }

            if (index >= 0)
            {
                int objBeginStr = index + 1;
                int idx = Sdk.Tools.str2int(sender.name.Substring(objBeginStr, sender.name.Length - objBeginStr));
                // Indexes past the current candidate array are ignored.
                if (idx < _select_itemArr.Length)
                {
                    // The previous row is turned white and the clicked row yellow before the
                    // selection moves.
                    Sdk.Tools.findObjInChildAll(_select_item_Obj, "Spr-Bg").GetComponent<UISprite>().color = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    _select_item_Obj = sender;
                    Sdk.Tools.findObjInChildAll(_select_item_Obj, "Spr-Bg").GetComponent<UISprite>().color = new Vector4(1.0f, 1.0f, 0.0f, 1.0f);
                    _select_item_Soul = (Item)_select_itemArr[idx];
                }
            }
            return true;
        }
        return false;
    }

    void SendEqAttSoul(int eqId, int soulItemId)
    {
        // Field order the server reads: action, server time, session id, equipment id, soul item
        // id.
        short act = (short)Cmd.Act._addAttachEquip;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(null != GameData.sessionId ? GameData.sessionId : string.Empty);
        dos.writeInt(eqId);
        dos.writeInt(soulItemId);
        string sendInfo = " 发送装备附魂请求==>装备的id:" + eqId + "==>魂的id：" + soulItemId;
        Print.printString(EquipUI.TAG + "-->SendEqAttSoul()==>sendInfo=" + sendInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendInfo);
    }

    #endregion 选择魂物品界面

    //-----------------------------------------------------------------------------

    #region 宝石镶嵌选择界面

    //变量部分
    private GameObject _panel_SelectInlayGemUI;
    /// <summary>
    /// Shown when no bag gem fits this equipment.
    /// </summary>
    private GameObject _lab_InNoGemInBag;            //没有宝石
    private GameObject _panel_InSelectItem_List;
    /// <summary>
    /// Row template cloned once per candidate gem and hidden afterwards.
    /// </summary>
    private GameObject _panel_InSelectItem_List_Clone;//私有
    private UIGrid _panel_InSelectItem_List_Grid;//私有

    //选择宝石界面，功能按钮
    private GameObject _tf_InBottom;
    private GameObject _btn_SelectInlayGemUI_Close;
    private GameObject _btn_SelectInlayGemUI_Inlay;

    /// <summary>
    /// Candidate gems in list order; rows map back to it by the index in their names.
    /// </summary>
    private Goods[] _select_InitemArr = null;
    /// <summary>
    /// Row object currently highlighted in yellow.
    /// </summary>
    private GameObject _select_Initem_Obj = null;
    /// <summary>
    /// The gem the inlay button sends. ResultInlay reads it again when the reply arrives.
    /// </summary>
    private Item _select_Initem_Gem;

    //选择宝石界面，初始化

    void InitObj_InlaySelectGemUI()
    {
        _panel_SelectInlayGemUI = gameObject.transform.Find("Panel-SelectInlayGemUI").gameObject;
        _lab_InNoGemInBag = _panel_SelectInlayGemUI.transform.Find("Lab-NoGemInBag").gameObject;
        _panel_InSelectItem_List = _panel_SelectInlayGemUI.transform.Find("Panel-List-SelectGem").gameObject;
        _panel_InSelectItem_List_Clone = _panel_SelectInlayGemUI.transform.Find("Clone-SelectGem").gameObject;
        _panel_InSelectItem_List_Grid = _panel_InSelectItem_List.transform.Find("Grid").GetComponent<UIGrid>();
        _tf_InBottom = _panel_SelectInlayGemUI.transform.Find("TF-Bottom").gameObject;
        _btn_SelectInlayGemUI_Inlay = _tf_InBottom.transform.Find("IBtn-Inlay").gameObject;
        _btn_SelectInlayGemUI_Close = _panel_SelectInlayGemUI.transform.Find("Btn-Close").gameObject;
    }

    //选择宝石界面，初始化工作

    void InitInlaySelectGemUI()
    {
        // Fills the picker once at start; Click_Inlay refills it each time the picker is opened.
        UpdateInlaySelectGemUI();
    }

    /// <summary>
    /// Candidates come from GetGoodsArr_forType: bag gems with any suitable type equal to this
    /// equipment's style. Rows are named Gem- plus the padded index, and the first row is
    /// preselected.
    /// </summary>
    void UpdateInlaySelectGemUI()
    {
        _select_InitemArr = GetGoodsArr_forType(GameData.mainRole);
        Goods.sortGoods(_select_InitemArr, 1);
        if (null == _select_InitemArr || _select_InitemArr.Length <= 0)
        {
            _panel_InSelectItem_List_Clone.SetActive(false);

            _panel_InSelectItem_List.SetActive(false);
            _tf_InBottom.SetActive(false);

            _lab_InNoGemInBag.SetActive(true);
            return;
        }
        _lab_InNoGemInBag.SetActive(false);

        _panel_InSelectItem_List.SetActive(true);
        _tf_InBottom.SetActive(true);

        Sdk.Tools.DestroyChild(_panel_InSelectItem_List_Grid.transform);
        for (int i = 0; i < _select_InitemArr.Length; i++)
        {
            GameObject go = NGUITools.AddChild(_panel_InSelectItem_List_Grid.gameObject, _panel_InSelectItem_List_Clone);
            go.SetActive(true);
            go.name = "Gem-" + Sdk.Tools.addPrefix(i, "0", 4);
            Item item = (Item)_select_InitemArr[i];
            go.transform.Find("Lab-NameAndLv").GetComponent<UILabel>().text = item.GoodsName;

            // Only the gem's first add-value entry is shown on its row.
            string[] strArr = GameTools.GetAttriStr(item.GetAddValue()[0]);
            if (null != strArr)
            {
                if (strArr.Length > 1)
                {
                    go.transform.Find("Lab-Attribute").GetComponent<UILabel>().text = strArr[0] + "  +" + strArr[1];
                }
                else
                {
                    go.transform.Find("Lab-Attribute").GetComponent<UILabel>().text = strArr[0];
                }
            }

            // Shows how many of this gem number the role owns in total.
            go.transform.Find("Lab-InBagCount").GetComponent<UILabel>().text = "背包数量：" + Item.GetItemCount(item.GoodsType, item.Number, GameData.mainRole);
            go.transform.Find("Tex-Icon").GetComponent<UITexture>().mainTexture = item.GetTexture();

            UISprite tempSprite = go.transform.Find("Spr-Bg").GetComponent<UISprite>();
            // The first row is highlighted and becomes the chosen gem.
            if (i == 0)
            {
                _select_Initem_Gem = (Item)_select_InitemArr[i];
                _select_Initem_Obj = go;
                tempSprite.color = new Vector4(1.0f, 1.0f, 0.0f, 1.0f);
            }
            else
            {
                tempSprite.color = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }
        UIGrid grid = _panel_InSelectItem_List_Grid.GetComponent<UIGrid>();
        grid.hideInactive = false;
        grid.Reposition();
        _panel_InSelectItem_List_Clone.SetActive(false);

        // Resets the gem list's scroll view at the end of the frame.
        StartCoroutine("DoRefresh_Inlay");
    }

    /// <summary>
    /// Waits for the end of the frame so ResetPosition sees the grid's new layout.
    /// </summary>
    IEnumerator DoRefresh_Inlay()
    {
        yield return new WaitForEndOfFrame();
        _panel_InSelectItem_List.GetComponent<UIScrollView>().ResetPosition();
    }

    //选择宝石界面，点击时处理方法

    bool Click_SelectInlayItemUI(GameObject sender)
    {
        // Gem picker clicks are handled only while the picker is visible.
        if (!_panel_SelectInlayGemUI.activeSelf) { return false; }

        if (sender == _btn_SelectInlayGemUI_Inlay)
        {
            if (_select_Initem_Gem != null)
            {
                int[][] selectGemUIValue = _select_Initem_Gem.GetAddValue();
                // A gem is refused when its first attribute kind and value both equal those of a
                // gem already in any hole. Two identical gems cannot share one equipment piece,
                // while the same kind with a different value passes.
                for (int i = 0; i < _equip.EquipAllHoleInfos.Length; i++)//已经镶嵌的宝石属性
                {
                    if (_equip.EquipAllHoleInfos[i]._Item_GemStone != null)
                    {
                        int[][] inGemValuesUse = _equip.EquipAllHoleInfos[i]._Item_GemStone.GetAddValue();
                        if (selectGemUIValue[0][0] == inGemValuesUse[0][0] && selectGemUIValue[0][1] == inGemValuesUse[0][1])
                        {
                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(189), 1.0f);
                            return true;
                        }
                    }
                }

                // The gem's price is checked against the role's money before sending; ResultInlay
                // deducts the same price.
                int iPrice = _select_Initem_Gem.GetPrice();
                if (GameData.mainRole.Money >= iPrice)
                {
                    // The hole number sent is _operateHoleIndex + 1, as set by the Click_Inlay
                    // that opened the picker.
                    SendInlayGemStone(_equip.Id, _select_Initem_Gem.Number, (_operateHoleIndex + 1), _select_Initem_Gem.Binding);
                }
                else
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(177), 1.0f);
                }
            }
            return true;
        }

        if (sender == _btn_SelectInlayGemUI_Close)
        {
            _panel_SelectInlayGemUI.SetActive(false);
            return true;
        }

        // Same name parsing as the soul rows, with the Gem- prefix.
        if (sender.name.StartsWith("Gem-"))
        {
            if (_select_Initem_Obj == sender) { return true; }

            string testName = sender.name;

            int index = sender.name.LastIndexOf("-0");

            int indexUp = sender.name.LastIndexOf("-00");
            if (indexUp >= 0)
            {
                index = indexUp;
            }

            int indexUp2 = sender.name.LastIndexOf("-000");
            if (indexUp2 >= 0)
            {
                index = indexUp2;
            }

            if (index >= 0)
            {
                int objBeginStr = index + 1;
                int idx = Sdk.Tools.str2int(sender.name.Substring(objBeginStr, sender.name.Length - objBeginStr));
                // Indexes past the current candidate array are ignored.
                if (idx < _select_InitemArr.Length)
                {
                    _select_Initem_Obj.transform.Find("Spr-Bg").GetComponent<UISprite>().color = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    _select_Initem_Obj = sender;
                    _select_Initem_Obj.transform.Find("Spr-Bg").GetComponent<UISprite>().color = new Vector4(1.0f, 1.0f, 0.0f, 1.0f);
                    _select_Initem_Gem = (Item)_select_InitemArr[idx];
                }
            }
            return true;
        }

        return false;
    }

    #endregion 宝石镶嵌选择界面

    //-----------------------------------------------------------------------------

    #region 选择宝石打孔界面

    //变量部分
    private GameObject _panel_InlayHoleInfoSecondUI;
    /// <summary>
    /// Text naming the stuff needed and the success percentage for the hole being opened.
    /// </summary>
    private UILabel _lab_InHoleScondUI_Info;
    private UILabel _lab_InHoleScondUI_Money;
    private UILabel _lab_InHoleScondUI_Count;
    private UITexture _tex_InHoleScondUI_Icon;
    /// <summary>
    /// Stuff owned, stuff needed and gold needed, cached by UpdateInlayHoleInfoSecondUI for the OK
    /// check.
    /// </summary>
    private int _inHoleScondTotalStuff = 0;
    private int _inHoleScondNeedStuff = 0;
    private int _inHoleScondNeedMoney = 0;
    private GameObject _IBtn_InHoleScondUI_Ok;
    private GameObject _IBtn_InHoleScondUI_GiveUp;

    //打孔界面，初始化

    void InitObj_InlayHoleInfoSecondUI()
    {
        // The dialog's labels sit under a TF-RemoveGem node.
        _panel_InlayHoleInfoSecondUI = gameObject.transform.Find("Panel-InlayHoleInfoSecondUI").gameObject;
        Transform tf_removeGem = _panel_InlayHoleInfoSecondUI.transform.Find("TF-RemoveGem");
        _lab_InHoleScondUI_Info = tf_removeGem.Find("Lab-Info").GetComponent<UILabel>();
        _lab_InHoleScondUI_Money = tf_removeGem.Find("Lab-Money").GetComponent<UILabel>();
        Transform tf_Item = tf_removeGem.transform.Find("Spr-Item");
        _lab_InHoleScondUI_Count = tf_Item.Find("Lab-Count").GetComponent<UILabel>();
        _tex_InHoleScondUI_Icon = tf_Item.Find("Tex-Icon").GetComponent<UITexture>();

        _lab_InNoGemInBag = _panel_SelectInlayGemUI.transform.Find("Lab-NoGemInBag").gameObject;
        _panel_InSelectItem_List = _panel_SelectInlayGemUI.transform.Find("Panel-List-SelectGem").gameObject;
        _panel_InSelectItem_List_Clone = _panel_SelectInlayGemUI.transform.Find("Clone-SelectGem").gameObject;
        _panel_InSelectItem_List_Grid = _panel_InSelectItem_List.transform.Find("Grid").GetComponent<UIGrid>();

        _IBtn_InHoleScondUI_Ok = _panel_InlayHoleInfoSecondUI.transform.Find("IBtn-Ok").gameObject;
        _IBtn_InHoleScondUI_GiveUp = _panel_InlayHoleInfoSecondUI.transform.Find("IBtn-GiveUp").gameObject;
    }

    //打孔界面，更新

    void UpdateInlayHoleInfoSecondUI()
    {
        // The hole's OpenHoleDatas row holds [0] stuff item number, [1] count needed, [2] gold and
        // [3] success percentage. The Item is built with the needed count, so item.Count is that
        // count.
        Item item = new Item(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, _equip.OpenHoleDatas[_operateHoleIndex][0], _equip.OpenHoleDatas[_operateHoleIndex][1]);
        _inHoleScondTotalStuff = Item.GetItemCount(item.GoodsType, item.Number, GameData.mainRole);
        _inHoleScondNeedStuff = item.Count;
        _lab_InHoleScondUI_Count.text = "" + _inHoleScondTotalStuff;
        _tex_InHoleScondUI_Icon.mainTexture = item.GetTexture();
        _lab_InHoleScondUI_Info.text = "消耗[ffff00] " + _inHoleScondNeedStuff + " [-]个" + item.GoodsName + "，成功率为[ffff00] " + _equip.OpenHoleDatas[_operateHoleIndex][3] + "%";
        _inHoleScondNeedMoney = _equip.OpenHoleDatas[_operateHoleIndex][2];
        _lab_InHoleScondUI_Money.text = _inHoleScondNeedMoney.ToString();
    }

    //打孔界面，点击时处理方法

    bool Click_InlayHoleInfoSecondUI(GameObject sender)
    {
        // Open-hole dialog clicks are handled only while the dialog is visible.
        if (!_panel_InlayHoleInfoSecondUI.activeSelf) { return false; }

        if (sender == _IBtn_InHoleScondUI_Ok)
        {
            // Both checks use the values cached when the dialog was filled. Stuff is checked
            // first, then gold, and either shortfall stops the request.
            if (_inHoleScondTotalStuff < _inHoleScondNeedStuff)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(179), 1.0f);
                return true;
            }

            if (GameData.mainRole.Money < _inHoleScondNeedMoney)
            {
                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(177), 1.0f);
                return true;
            }

            // The dialog stays open until the reply arrives; ResultInlay closes it.
            SendOpenHole(_equip.Id, (_operateHoleIndex + 1));
            return true;
        }

        if (sender == _IBtn_InHoleScondUI_GiveUp)
        {
            _panel_InlayHoleInfoSecondUI.SetActive(false);
            return true;
        }

        return false;
    }

    #endregion 选择宝石打孔界面

    //-----------------------------------------------------------------------------
    #region 公用属性

    public void callBack(int act, int result, string strData)
    {
    }

    //联网结果回调
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        // Any exception while applying a reply is printed and swallowed, so it does not escape
        // into the network layer; local state may then be partly updated.
        try
        {
            // Logs every reply with its debug send text.
            Print.printString(EquipUI.TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0)
            {
                // Result 0 is success. Each Result handler returns true only for its own action,
                // so a reply is handled at most once.
                if (ResultStrengthen(act, strData)) { return; };
                if (ResultRecast(act, strData)) { return; };
                if (ResultInlay(act, strData)) { return; };
                if (ResultSoul(act, strData)) { return; };
            }
            else if (result == Sdk.NetSender.RESULT_FAIL)
            {
                // On RESULT_FAIL the server's text is shown as is; other result codes are ignored.
                UI_Alert.ShowAlert(strData, 1.0f);
            }
        }
        catch (Exception e)
        {
            Print.printException(e);
        }
    }

    #endregion 公用属性
    //-----------------------------------------------------------------------------
    #region 自助方法
    public Goods[] GetGoodsArr_forType(Role role)
    {
        // Stays null when nothing matches; AddGoodsToArr grows the array as matches are found.
        Goods[] goodsArr = null;
        for (int i = 0; (null != role._bagGoods && i < role._bagGoods.Length); i++)
        {
            // Only bag gems flagged _isInBag are considered; null entries are skipped.
            if (null != role._bagGoods[i] && role._bagGoods[i]._isInBag && role._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_GEM_Stone)
            {
                byte[] soulEquipType = ((Item)role._bagGoods[i]).GetSuitEquipType();
                if (null != soulEquipType)
                {
                    for (int j = 0; j < soulEquipType.Length; j++)
                    {
                        // One matching suitable type is enough, so the inner loop stops at the
                        // first match.
                        if (soulEquipType[j] == _equip.GetSytle())
                        {
                            goodsArr = Goods.AddGoodsToArr(goodsArr, role._bagGoods[i]);
                            break;
                        }
                    }
                }
            }
        }
        return goodsArr;
    }
    #endregion 自助方法

    //-----------------------------------------------------------------------------

    #region 蒙板监听处理方法

    private class MyGameListener : GameListener
    {
        /// <summary>
        /// The dialog gets one listener per button; strData carries the button's label.
        /// </summary>
        public MyGameListener(int act, string strData, object objEx) : base(act, strData, objEx)
        {
        }
        override public void callBack(int act, string strData, object objEx)
        {
            // Only the listener built with the confirm label sends the request. It reads the
            // current equipment and chosen soul through _self when clicked, so nothing is sent
            // once the panel has been closed.
            if (strData.Equals("确定") && null != EquipUI._self)
            {
                EquipUI._self.SendEqAttSoul(EquipUI._self._equip.Id, EquipUI._self._select_item_Soul.Id);
            }
        }
    }

    #endregion 蒙板监听处理方法
    //-----------------------------------------------------------------------------
}
