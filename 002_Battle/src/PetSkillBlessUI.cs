/*
 * Runs a pet skill-book screen with four modes: a bless (draw) panel, a temporary bag, a skill bag
 * and an exchange panel. Clicks arrive through OnMyClick, which either switches mode through
 * OnClickBtn or sends one of six requests. Each Send method raises isSending, and the
 * five-argument callBack passes a successful reply to a matching Res method that updates
 * GameData.mainRole and the on-screen lists, then clears the flag. Draw replies are parsed into
 * resultList and shown by resultView, and they are applied only when the player gathers them. A
 * single live instance is kept in self, set by Awake and returned by OpenUI.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using Sdk;

/// <summary>
/// 宠物技能祈祷 UI 界面 
/// </summary>
public class PetSkillBlessUI : UI, NetListener, NetListenerEx, Sdk.TouchListener
{
    #region 属性和字段
    /// <summary>
    /// Prefix for the debug lines written by the Send methods and callBack.
    /// </summary>
    private const string TAG = "PetSkillBlessUI: ";
    /// <summary>
    /// 静态自身对象
    /// </summary>
    private static PetSkillBlessUI self;

    /// <summary>
    /// Previous UI passed in by OpenUI and read once by Awake to decide whether the background
    /// shows; Awake resets it to null so a later open does not inherit it.
    /// </summary>
    private static UI presentUI;

    /// <summary>
    /// Skill bag capacity: it sets how many grid cells are built under the skill root and limits
    /// the harvest-all and auto-harvest checks.
    /// </summary>
    public static int SkillBagSpace = 100;
    /// <summary>
    /// Temporary bag capacity, used the same way for the temp grid and for the draw check when
    /// harvesting by hand.
    /// </summary>
    public static int TempBagSpace = 32;

    /// <summary>
    /// 返回该 UI 
    /// </summary>
    /// <returns></returns>
    public static PetSkillBlessUI GetInstance() { return self; }


    /// <summary>
    /// OpenUI stores preUI before the prefab is instantiated, because Awake reads presentUI during
    /// instantiation. If the instance is still alive, OpenUI only reactivates its object. The value
    /// returned is the instance that Awake recorded in self.
    /// </summary>
    public static UI OpenUI(int id, UI preUI, object objEx = null)
    {
        presentUI = preUI;
        if (Print.isPrint)
            Print.printWarning("PetExchangeUI - > id = " + id + " - > preUI = " + preUI + " - > objEx = " + objEx);

        if (self == null)
        {
            GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-PetSkillBlessUI", GameRoot.root_AllUI);
            if (obj)
            {
                obj.name = "Panel-PetSkillBlessUI";
                Sdk.Tools.setLayerRecursively(obj, (int)GameLayer.LayerUI);
            }
        }
        else
            self.gameObject.SetActive(true);

        UIManager.UISet(id, self, preUI);
        return self;
    }
    /// <summary>
    /// When the screen was not opened from another UI, the NPC camera look is closed first.
    /// Clearing self afterwards makes the next OpenUI build a fresh prefab.
    /// </summary>
    public override void DestroyUI()
    {
        if (!PreUI)
            NpcDialogUI.CloseMainCameraLookNpc();

        base.DestroyUI();
        self = null;
    }

    /// <summary>
    /// Writes count/capacity on the temp bag tab. With the default -1 the count comes from
    /// _listTempInfo, so 5 items show "临时背包 5/32".
    /// </summary>
    private void SetTempBagSpace(int iCount = -1)
    {
        if (iCount == -1)
            iCount = _listTempInfo.Count;

        _btnTmpBag.BtnTag = "临时背包 " + iCount + "/" + TempBagSpace;
    }

    /// <summary>
    /// Writes the skill bag tab label as the count of _listSkillInfo over SkillBagSpace.
    /// </summary>
    private void SetSkillBagSpace(int iCount = -1)
    {
        if (iCount == -1)
            iCount = _listSkillInfo.Count;

        _btnSkillBag.BtnTag = "技能背包 " + _listSkillInfo.Count + "/" + SkillBagSpace;
    }
    /// <summary>
    /// Write-only. The value is clamped to 0..100 before display, so 130 shows "100 / 100" with a
    /// full bar and -5 shows "0 / 100" with an empty one. The bar fill is the clamped value divided
    /// by 100.
    /// </summary>
    public int LuckyValue
    {
        set
        {
            int v = Mathf.Clamp(value, 0, 100);
            if (_lbLuckyValue)
                _lbLuckyValue.text = v + " / 100";
            if(_spLuckyValueBar)
                _spLuckyValueBar.fillAmount = (v / 100f);
        }
    }
    #endregion

    /// <summary>
    /// Reused buffer for result descriptions; its Length is set back to zero before each entry is
    /// built.
    /// </summary>
    private StringBuilder sb = new StringBuilder(128);

    protected GameObject _btnClose = null;
    UILabel _money = null;
    UILabel _diamondb = null;
    UILabel _diamond = null;
    UILabel _pebble = null;
    UILabel _point = null;
    /// <summary>
    /// One cost label and one currency sprite per bless tile. Awake fills index i from the child
    /// named i, and the normal, senior and ten-senior prices are written to indexes 0, 1 and 2.
    /// </summary>
    UISprite[] _spUnit = new UISprite[3];
    UILabel[] _lbCost = new UILabel[3];

    UILabel _lbLuckyValue = null;
    UISprite _spLuckyValueBar = null;

    /// <summary>
    /// Templates found under the "Clone" child in Awake: a skill element, the selection marker and
    /// an empty grid cell.
    /// </summary>
    GameObject _skillClone = null;
    GameObject _selectAni = null;
    GameObject _gridClone = null;
    /// <summary>
    /// Roots for the skill bag and temp bag elements, plus the container template cloned under each
    /// root to hold its background cells. Both roots start hidden, and OnFinishShow shows the one
    /// that matches the mode.
    /// </summary>
    [SerializeField]
    GameObject _skillParent = null;
    [SerializeField]
    GameObject _tempParent = null;
    [SerializeField]
    GameObject _skillGridsParent = null;

    /// <summary>
    /// Tab buttons. OnMyClick compares the clicked object with their GameObjects, and OnClickBtn
    /// sets their select and ShowArrow flags.
    /// </summary>
    PetBlessButton _btnTmpBag = null;
    PetBlessButton _btnSkillBag = null;
    PetBlessButton _btnBlessPanel = null;
    PetBlessButton exchangeContainerBtn;


    GameObject bgObj = null;

    GameObject _btnChangeAll = null;
    GameObject _btnHarvestAll = null;

    GameObject _btnPetSkill = null;
    GameObject rightSkillInfoContainer;
    GameObject _btnChange = null;
    GameObject _btnHarvest = null;

    UILabel _labSkillName = null;
    UITexture _texSkillIcon = null;
    UILabel _labSkillDesc = null;

    PetSkillExchangeUI skillExchangeUI;
    GameObject leftContainer;

    /// <summary>
    /// Shows the parsed draw results. Its Gather call tells OnMyClick when to apply them.
    /// </summary>
    ExtractResultView resultView = null;

    /// <summary>
    /// Mirrors the auto-harvest toggle through OnAutoHarvest. It chooses the harvest byte sent with
    /// a draw and which capacity check ClickBlessBtn applies.
    /// </summary>
    bool autoHarvest = false;
    /// <summary>
    /// 祈祷方式
    /// 0是普通 1是高级
    /// </summary>
    int blessWay = 0;
    /// <summary>
    /// 上一状态
    /// </summary>
    int lastState = (int)PET_BLESS_STATE.TEMPBAG;
    /// <summary>
    /// 当前状态
    /// </summary>
    int curState = 0;

    /// <summary>
    /// Scroll view over the bag grids; it is reset on mode changes and pulled back into bounds
    /// after items are removed.
    /// </summary>
    [SerializeField]
    UIScrollView _scrollView;

    /// <summary>
    /// Skill bag elements in display order; element i sits at grid slot i.
    /// </summary>
    List<PetSkillExInfo> _listSkillInfo = new List<PetSkillExInfo>();
    /// <summary>
    /// Temp bag elements. Index i matches mainRole.listTempBag[i] because the code that adds or
    /// removes temp items changes both lists at the same position.
    /// </summary>
    List<PetSkillExInfo> _listTempInfo = new List<PetSkillExInfo>();

    /// <summary>
    /// Index into the current mode's list, or -1 for none. The setter always re-places the marker
    /// and refreshes the info panel, so assigning the same value again is used to redraw both.
    /// </summary>
    int selectIndex = -1;
    public int SelectIndex
    {
        get { return selectIndex; }

        set 
        {
            selectIndex = value;
            SetSelectAni();
            SetSelectedInfo();
        }
    }


    /// <summary>
    /// Re-parents the marker under the selected element and zeroes its local offset so it overlays
    /// that cell. A negative index leaves the marker untouched. In any other mode it is only reset
    /// and shown under its current parent.
    /// </summary>
    private void SetSelectAni()
    {
        if (!_selectAni)
            return;

        if (SelectIndex < 0)
            return;

        if (curState == (int)PET_BLESS_STATE.TEMPBAG)
            _selectAni.transform.parent = _listTempInfo[SelectIndex].transform;
        else if (curState == (int)PET_BLESS_STATE.SKILLBAG)
            _selectAni.transform.parent = _listSkillInfo[SelectIndex].transform;
        else if (curState == (int)PET_BLESS_STATE.BLESS)
        {
        }

        _selectAni.transform.localPosition = Vector3.zero;
        _selectAni.transform.localScale = Vector3.one;

        _selectAni.SetActive(true);
    }

    /// <summary>
    /// With no selection it blanks the name, text and icon. Otherwise it builds a stone of the
    /// selected number at the element's level and shows the book note, a blank line, and the
    /// stone's skill note for 1. In modes other than the two bags it returns without touching the
    /// panel.
    /// </summary>
    private void SetSelectedInfo()
    {
        if (SelectIndex < 0)
        {
            _labSkillDesc.text = string.Empty;
            _labSkillName.text = string.Empty;
            _texSkillIcon.mainTexture = null;
        }
        else
        {
            PetSkillExInfo info = null;
            if (curState == (int)PET_BLESS_STATE.TEMPBAG)
                info = _listTempInfo[SelectIndex];
            else if (curState == (int)PET_BLESS_STATE.SKILLBAG)
                info = _listSkillInfo[SelectIndex];
            else if (curState == (int)PET_BLESS_STATE.BLESS)
                return;
            else
                return;

            Pet_SkillStone sf = new Pet_SkillStone(info.Num);
            sf.SetStoneLv(info.Lv);

            _labSkillDesc.text = Pet_SkillStone.GetBookNote(info.Num) + "\r\n\r\n" + sf.GetMatchSkillNote(1);
            _labSkillName.text = info.Name + "  Lv." + info.Lv;
            _texSkillIcon.mainTexture = info.Icon;
        }
    }

    #region Unity方法
    /// <summary>
    /// Sets self first so OpenUI can return this instance, then caches every child the screen uses
    /// by name. The chained GetComponent calls assume each named child exists in the prefab.
    /// </summary>
    void Awake()
    {
        self = this;
        // The background is shown only when a previous UI was passed to OpenUI.
        bgObj = base.transform.FindChild("BgUI").gameObject;
        if (presentUI)
            bgObj.SetActive(true);
        else
            bgObj.SetActive(false);
        presentUI = null;

        _btnClose = Tools.findObjInChild(base.gameObject, "Btn-close");

        GameObject obj = Tools.findObjInChild(base.gameObject, "Clone");
        _skillClone = Tools.findObjInChild(obj, "SkillElement");
        _selectAni = Tools.findObjInChild(obj, "Spr-selectAni");
        _gridClone = Tools.findObjInChild(obj, "SkillGrid");


        GameObject panel_Assets = Tools.findObjInChild(base.gameObject, "Panel-Top");
        Role mainRole = GameData.mainRole;
        _money = Tools.findObjInChild(panel_Assets, "Money").GetComponentInChildren<UILabel>();
        _diamondb = Tools.findObjInChild(panel_Assets, "DiamondBind").GetComponentInChildren<UILabel>();
        _diamond = Tools.findObjInChild(panel_Assets, "Diamond").GetComponentInChildren<UILabel>();
        _pebble = Tools.findObjInChild(panel_Assets, "Pebble").GetComponentInChildren<UILabel>();
        _point = Tools.findObjInChild(panel_Assets, "SkillPoint").GetComponentInChildren<UILabel>();

        obj = Tools.findObjInChild(base.gameObject, "Panel-Right");

        _btnBlessPanel = Tools.findObjInChild(obj, "Btn-tween").GetComponent<PetBlessButton>();

        // Tiles named "0", "1" and "2" each hold a cost label and a currency sprite.
        for (int i = 0; i < 3; i++)
        {
            GameObject objTile = Tools.findObjInChild(obj, i.ToString());
            _lbCost[i] = Tools.findObjInChild(objTile, "Lab-cost").GetComponent<UILabel>();
            _spUnit[i] = Tools.findObjInChild(objTile, "Spr-unit").GetComponent<UISprite>();
        }

        obj = Tools.findObjInChild(obj, "LuckyValue");
        _lbLuckyValue = Tools.findObjInChild(obj, "Lab-value").GetComponent<UILabel>();
        _spLuckyValueBar = Tools.findObjInChild(obj, "Spr-front").GetComponent<UISprite>();

        obj = Tools.findObjInChild(base.gameObject, "Panel-Left");
        _btnTmpBag = Tools.findObjInChild(obj, "Btn-tempbag").GetComponent<PetBlessButton>();
        _btnSkillBag = Tools.findObjInChild(obj, "Btn-skillbag").GetComponent<PetBlessButton>();
        exchangeContainerBtn = obj.transform.FindChild("Btn-ExchangeContainer").GetComponent<PetBlessButton>();

        obj = Tools.findObjInChild(obj, "Panel-TempBag");
        // The exchange panel sits inside the temp bag panel and takes the place of the bag
        // contents in exchange mode.
        skillExchangeUI = obj.transform.FindChild("Panel-PetSkillExchangeUI").GetComponent<PetSkillExchangeUI>();

        leftContainer = Tools.findObjInChild(obj, "LeftInfo");
        _btnChangeAll = Tools.findObjInChild(leftContainer, "Btn-changeall");
        _btnHarvestAll = Tools.findObjInChild(leftContainer, "Btn-harvestall");

        _btnPetSkill = Tools.findObjInChild(leftContainer, "Btn-petskill");

        rightSkillInfoContainer = obj.transform.FindChild("RightInfo").gameObject;
        _btnChange = rightSkillInfoContainer.transform.FindChild("Btn-change").gameObject;
        _btnHarvest = rightSkillInfoContainer.transform.FindChild("Btn-harvest").gameObject;

        GameObject objRight = Tools.findObjInChild(rightSkillInfoContainer, "Content");
        _labSkillName = Tools.findObjInChild(objRight, "Lab-name").GetComponent<UILabel>();
        _labSkillDesc = Tools.findObjInChild(objRight, "Lab-desc").GetComponent<UILabel>();
        _texSkillIcon = Tools.findObjInChild(objRight, "Tex-icon").GetComponent<UITexture>();

        // The result view is prepared once here, before the first draw can be shown.
        resultView = base.transform.FindChild("Panel-ExtractResult").GetComponent<ExtractResultView>();
        resultView.InitResultView();
    }

    /// <summary>
    /// Fills the screen from role data once: currencies, grids, bag elements, tab counts, bless
    /// prices and lucky value, then enters bless mode.
    /// </summary>
    void Start()
    {
        Role mainRole = GameData.mainRole;

        if (Print.isPrint)
        {
            Print.printWarning(" -- > PreUI = " + PreUI + " bgObj = " + bgObj);
        }

        UpdateGameAssets();

        InitSkillGrids();

        InitSkills();

        SetTempBagSpace();

        SetSkillBagSpace();

        // The normal price depends on how many normal blesses the role has already done.
        _lbCost[0].text = Pet_SkillStone.GetCostAmount(1, mainRole.PetNormalBless) + "";

        int seniorCost = Pet_SkillStone.GetCostAmount(2, mainRole.PetSeniorBless);
        _lbCost[1].text = seniorCost + "";
        // The ten-draw price is the sum of the next ten senior prices, since each draw advances
        // the senior counter. With PetSeniorBless at 5 it adds GetCostAmount(2, 5) through
        // GetCostAmount(2, 14).
        seniorCost = 0;
        for (int i = 0; i < 10; i++)
        {
            seniorCost += Pet_SkillStone.GetCostAmount(2, GameData.mainRole.PetSeniorBless + i);
        }
        _lbCost[2].text = seniorCost + "";

        LuckyValue = GameData.mainRole.LuckyValue;

        // Both bag roots start hidden; OnFinishShow shows one when a bag mode's tab tween
        // finishes.
        _skillParent.SetActive(false);
        _tempParent.SetActive(false);

        OnClickBtn((int)PET_BLESS_STATE.BLESS);
    }

    /// <summary>
    /// Lays out background cells in five columns. Cell i goes to column i % 5 and row i / 5, at x =
    /// -162 + 84 * column and y = -110 * row. For example, cell 7 lands at (6, -110). The 100 skill
    /// cells fill rows 0 to 19 and the 32 temp cells fill rows 0 to 6.
    /// </summary>
    void InitSkillGrids()
    {
        GameObject skillGrids = NGUITools.AddChild(_skillParent, _skillGridsParent);
        GameObject grid;
        for (int i = 0; i < SkillBagSpace; i++)
        {
            grid = NGUITools.AddChild(skillGrids, _gridClone);
            grid.transform.localPosition = new Vector3(-162 + 84 * (i % 5), 0 - 110 * (i / 5), 0);
        }

        skillGrids = NGUITools.AddChild(_tempParent, _skillGridsParent);

        for (int i = 0; i < TempBagSpace; i++)
        {
            grid = NGUITools.AddChild(skillGrids, _gridClone);
            grid.transform.localPosition = new Vector3(-162 + 84 * (i % 5), 0 - 110 * (i / 5), 0);
        }
    }


    /// <summary>
    /// Puts stones whose owner pet id is 0 into the skill bag. Puts the numbers in listTempBag into
    /// the temp bag at level 1 with id 0. The literal flags 1 and 0 are matched against
    /// PET_TOFLAG_TYPE inside AddSkill.
    /// </summary>
    void InitSkills()
    {
        Role mainRole = GameData.mainRole;
        for (int i = 0; i < mainRole._petSkillStones.Count; i++)
        {
            if (mainRole._petSkillStones[i].GetOwnPetId() == 0)
                AddSkill(mainRole._petSkillStones[i].GetStoneNumber(), mainRole._petSkillStones[i].GetStoneLv(), 1, mainRole._petSkillStones[i].GetStoneId());
        }
        for (int i = 0; i < mainRole.listTempBag.Count; i++)
        {
            AddSkill(mainRole.listTempBag[i], 1, 0, 0);
        }
    }

    /// <summary>
    /// 更新技能背包
    /// </summary>
    public void UpdateSkillBag()
    {
        // The marker may be a child of a skill element, so it is moved back under this object and
        // hidden before the skill root's children are destroyed.
        _selectAni.transform.parent = this.transform;
        _selectAni.SetActive(false);

        Tools.DestroyChild(_skillParent.transform);

        // Only the skill bag is rebuilt; the temp bag and its list are left as they are.
        _listSkillInfo.Clear();

        // The grid cells live under the skill root as well, so they are rebuilt along with the
        // elements.
        GameObject skillGrids = NGUITools.AddChild(_skillParent, _skillGridsParent);
        for (int i = 0; i < SkillBagSpace; i++)
        {
            GameObject grid = NGUITools.AddChild(skillGrids, _gridClone);
            grid.transform.localPosition = new Vector3(-162 + 84 * (i % 5), 0 - 110 * (i / 5), 0);
        }

        for (int i = 0; i < GameData.mainRole._petSkillStones.Count; i++)
        {
            if (GameData.mainRole._petSkillStones[i].GetOwnPetId() == 0)
                AddSkill(GameData.mainRole._petSkillStones[i].GetStoneNumber(), GameData.mainRole._petSkillStones[i].GetStoneLv(), 1, GameData.mainRole._petSkillStones[i].GetStoneId());
        }

        UpdateGameAssets();
        // Passing curState makes OnClickBtn take its same-mode branch. A mode numbered above BLESS
        // therefore switches to bless mode, and bless mode switches to lastState.
        OnClickBtn(curState);
    }

    /// <summary>
    /// Clones the skill template under the chosen bag's root. It places the clone at slot Count,
    /// the position it takes once appended, and names it with that slot number. The element gets
    /// ClickSkill as its click callback plus its id, number and level, and the tab count is
    /// updated. A flag that matches neither bag returns before anything is created.
    /// </summary>
    void AddSkill(int num, int lv, int toFlag, int id = 0)
    {
        GameObject parent = null;
        List<PetSkillExInfo> lists = null;
        if (toFlag == (int)PET_TOFLAG_TYPE.PTT_TEMPBAG)
        {
            lists = _listTempInfo;
            parent = _tempParent;
        }
        else if (toFlag == (int)PET_TOFLAG_TYPE.PTT_SKILLBAG)
        {
            lists = _listSkillInfo;
            parent = _skillParent;
        }
        else
        {
            return;
        }

        GameObject obj = NGUITools.AddChild(parent, _skillClone);
        int cout = lists.Count;
        obj.name = cout.ToString();
        obj.transform.localPosition = new Vector3(-162 + 84 * (cout % 5), 0 - 110 * (cout / 5), 0);

        PetSkillExInfo tempSkill = obj.GetComponent<PetSkillExInfo>();
        tempSkill.clickSkill = this.ClickSkill;
        tempSkill.ID = id;
        tempSkill.Num = num;
        tempSkill.Lv = lv;

        lists.Add(tempSkill);

        if (toFlag == (int)PET_TOFLAG_TYPE.PTT_SKILLBAG)
            SetSkillBagSpace(lists.Count);
        else if (toFlag == (int)PET_TOFLAG_TYPE.PTT_TEMPBAG)
        {
            SetTempBagSpace(lists.Count);
        }
    }

    /// <summary>
    /// Ignored in bless mode and in any mode without a bag list. The element is found by reference,
    /// so a click on an element outside the current list leaves the selection unchanged.
    /// </summary>
    void ClickSkill(PetSkillExInfo info)
    {
        List<PetSkillExInfo> lists = null;

        if (curState == (int)PET_BLESS_STATE.TEMPBAG)
        {
            lists = _listTempInfo;
        }
        else if (curState == (int)PET_BLESS_STATE.SKILLBAG)
        {
            lists = _listSkillInfo;
        }
        else if (curState == (int)PET_BLESS_STATE.BLESS)
        {
            return;
        }

        if (null == lists) { return; }

        int newIndex = lists.FindIndex(x => x == info);
        if (newIndex >= 0)
        {
            Print.printError(string.Format("SelectIndex - > {0}", SelectIndex));

            // This clears the old selection by index, when there is one, before replacing it.
            if (SelectIndex >= 0 && SelectIndex < lists.Count)
                lists[SelectIndex].Selected = false;
            SelectIndex = newIndex;
        }
    }

    /// <summary>
    /// Closes gaps after removals by moving element i to grid slot i with the same five-column
    /// formula. An empty list returns at once.
    /// </summary>
    void UpdateSkillListPos(List<PetSkillExInfo> skills)
    {
        if (skills.Count == 0)
            return;

        for (int i = 0; i < skills.Count; i++)
        {
            skills[i].transform.localPosition = new Vector3(-162 + 84 * (i % 5), 0 - 110 * (i / 5), 0);
        }
    }
    #endregion

    /// <summary>
    /// - 见 UIControll
    /// </summary>
    /// <param name="sender"></param>
    /// <returns></returns>
    public bool OnMyPress(GameObject sender) { return false; }

    /// <summary>
    /// - 见 UIControll
    /// </summary>
    /// <param name="sender"></param>
    /// <returns></returns>
    public bool OnMyClick(GameObject sender)
    {
        if (Print.isPrint && Print.isPrint)
            Print.printWarning(" --- > 技能获取 -- > sender = " + sender);
        // Clicks are refused while the HTTP sender is waiting for a result or while one of this
        // screen's requests is in flight.
        if (GameData.httpSender.NetNeedWaitResult()) return false;


        if (isSending)
            return false;

        if (Print.isPrint)
            Print.printWarning(TAG + "点击按钮" + sender.name);


        if (Print.isPrint)
            Print.printWarning(string.Format("send == _btnBlessPanel ? {0} -- > {1}", (sender == _btnBlessPanel.gameObject).ToString(), _btnBlessPanel.gameObject.name));

        // Branch order matters. Close and the four tab buttons are checked first. Then, in
        // exchange mode, every other click goes to skillExchangeUI and is reported as handled, so
        // none of the bless or bag buttons below react in that mode.
        if (sender == _btnClose)
        {
            DestroyUI();
            return true;
        }
        // 祈祷按钮 标题签按钮
        else if (sender == _btnBlessPanel.gameObject)
        {
            OnClickBtn((int)PET_BLESS_STATE.BLESS);
            return true;
        }
        // 临时背包 标题签按钮
        else if (sender == _btnTmpBag.gameObject)
        {
            OnClickBtn((int)PET_BLESS_STATE.TEMPBAG);
            return true;
        }
        // 技能背包 标题签按钮
        else if (sender == _btnSkillBag.gameObject)
        {
            OnClickBtn((int)PET_BLESS_STATE.SKILLBAG);
            return true;
        }
        else if (sender == exchangeContainerBtn.gameObject)
        {
            if (Print.isPrint)
                Print.printWarning("点击到 exchangeContainerBtn  -- >");
            OnClickBtn((int)PET_BLESS_STATE.EXCHANGE);
            return true;
        }
        else if (curState == (int)PET_BLESS_STATE.EXCHANGE)
        {
            skillExchangeUI.OnMyClick(sender);
            return true;
        }
        #region 祈祷处理
        // 祈祷面板
        else if (sender.name.Equals("Btn-bless"))
        {
            // The bless way comes from the name of the button's parent, parsed as an integer. A
            // bless button under an object named "1" therefore calls ClickBlessBtn(1).
            int id = Tools.str2int(sender.transform.parent.name);
            ClickBlessBtn(id);
            return true;

        }

        else if (sender == _btnChange)
        {
            // Temp bag items are addressed by their position in the bag, and skill bag stones by
            // their stone id. With no selection nothing is sent, but the click is still reported
            // as handled.
            if (SelectIndex >= 0)
            {
                if (curState == (int)PET_BLESS_STATE.TEMPBAG)
                    SendTransformSkillInZone(SelectIndex);
                else if (curState == (int)PET_BLESS_STATE.SKILLBAG)
                    SendTransformSkillInBag(_listSkillInfo[SelectIndex].ID);
            }
            return true;
        }
        else if (sender == _btnHarvest)
        {
            // Single harvest needs temp bag mode and a selection; returning false reports the
            // click as unhandled.
            if (curState != (int)PET_BLESS_STATE.TEMPBAG)
                return false;
            if (SelectIndex < 0)
                return false;
            //发送获取
            SendHarvestOneInZone(SelectIndex);

            return true;
        }
        else if (sender == _btnChangeAll)
        {
            if (curState != (int)PET_BLESS_STATE.TEMPBAG)
                return false;

            if (_listTempInfo.Count == 0)
                return false;
            SendTransformAllInZone();

            return true;
        }
        else if (sender == _btnHarvestAll)
        {
            if (curState != (int)PET_BLESS_STATE.TEMPBAG)
                return false;

            if (_listTempInfo.Count == 0)
                return false;

            // The whole temp bag must fit in the free skill slots. With 95 stones and 6 temp
            // items, 6 exceeds the 5 free slots, so an alert is shown instead.
            if (_listTempInfo.Count > SkillBagSpace - _listSkillInfo.Count)
            {
                UI_Alert.ShowAlert("技能背包空间不足");
                return false;
            }

            //发送获取全部
            SendHarvestAll();

            return true;
        }
        else if (sender == _btnPetSkill)
        {
            // Opens UI 303 with this screen passed as its previous UI.
            if (UIManager.OpenUI(303, self))
            {
            }
            return true;
        }

        // 收取全部抽到的技能
        if ("Button-Gather".Equals(sender.name))
        {
            // Gather returning true is the signal to apply resultList to the role and the bags and
            // to refresh the currency labels.
            if (resultView.Gather())
            {
                UpdataResultData();
                UpdateGameAssets();
            }
            return true;
        }

        #endregion
        return false;
    }

    void OnEnable()
    {
        // Registration with TouchCenter follows the enabled state: the listener is added in
        // OnEnable and removed in OnDisable.
        TouchCenter.registerListener(this);
    }
    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    public override void ShowUI()
    {
        // The skill bag is rebuilt from role data each time the screen is shown, before the base
        // class shows it.
        Print.printError(" -- >UpdateSkillBag ");
        UpdateSkillBag();
        base.ShowUI();
    }

    public void OnAutoHarvest()
    {
        // Reads UIToggle.current, which NGUI sets only while a toggle's change callback runs, so
        // this gives a value only when called from such a callback.
        autoHarvest = UIToggle.current.value;
    }

    /// <summary>
    /// Records the way in blessWay for the reply handler, prices the draw, checks funds and bag
    /// space, then sends. Normal draws are paid in Money. Senior draws are checked against Diamond
    /// plus DiamondOfBind. An id that matches no way skips the price checks and sends goods type,
    /// multi and count as zero.
    /// </summary>
    void ClickBlessBtn(int id)
    {
        blessWay = (int)id;
        int totalCost = 0;
        byte goodsType = 0;
        byte multi = 0;
        byte way = 0;
        int count = 0;
        if (id == (int)PET_BLESS_WAY.PBW_NORMAL)
        {
            totalCost = Pet_SkillStone.GetCostAmount(1, GameData.mainRole.PetNormalBless);
            if (GameData.mainRole.Money < totalCost)
            {
                UI_Alert.ShowAlert("亲~金币不够哦！");
                return;
            }
            goodsType = 1;
            multi = (byte)PET_BLESS_MULTI.PBM_ONE;
            count = 1;
        }
        else if (id == (int)PET_BLESS_WAY.PBW_SENIOR)
        {
            totalCost = Pet_SkillStone.GetCostAmount(2, GameData.mainRole.PetSeniorBless);
            if (GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind < totalCost)
            {
                UI_Alert.ShowAlert("亲~钻石不够哦！");
                return;
            }
            goodsType = 2;
            multi = (byte)PET_BLESS_MULTI.PBM_ONE;
            count = 1;
        }
        else if (id == (int)PET_BLESS_WAY.PBW_SENIORMULTI)
        {
            // The same sum shown on the ten-draw tile: senior prices at the next ten counter
            // values.
            for (int i = 0; i < 10; i++)
            {
                totalCost += Pet_SkillStone.GetCostAmount(2, GameData.mainRole.PetSeniorBless + i);
            }
            if (GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind < totalCost)
            {
                UI_Alert.ShowAlert("亲~钻石不够哦！");
                return;
            }
            goodsType = 2;
            multi = (byte)PET_BLESS_MULTI.PBM_TEN;
            count = 10;
        }

        way = (byte)(autoHarvest ? PET_HARVEST_WAY.PHW_AUTO : PET_HARVEST_WAY.PHW_HAND);

        // With auto harvest the draws may spill into the skill bag, so both capacities count
        // together (132 slots at the defaults). When harvesting by hand the draws must fit the
        // temp bag alone. For example, 25 temp items plus a ten-draw makes 35, which is over 32
        // and is refused.
        if ((byte)PET_HARVEST_WAY.PHW_AUTO == way)
        {
            if (TempBagSpace + SkillBagSpace < _listTempInfo.Count + _listSkillInfo.Count + count)
            {
                UI_Alert.ShowAlert("技能背包空间不足");
                return;
            }
        }
        else
        {
            if (TempBagSpace < _listTempInfo.Count + count)
            {
                UI_Alert.ShowAlert("临时背包空间不足");
                return;
            }
        }
        // The three bytes are written in the order given here: goods type, multi, harvest way.
        SendPetSkillBless(goodsType, multi, way);
    }

    /// <summary>
    /// Clears the old selection while curState still names the old mode, then resolves the target.
    /// Choosing the current mode again leaves it, going to bless from a mode numbered above BLESS
    /// and to lastState otherwise. For modes above BLESS every action button and both bag roots are
    /// hidden first. The case below then re-enables what that mode needs, and bag contents appear
    /// only when the tab tween finishes.
    /// </summary>
    void OnClickBtn(int state)
    {
        if (Print.isPrint)
            Print.printWarning(string.Format(" -- >OnClickBtn -->state = {0} ", state));

        ClickNone();

        if (curState == state)
        {
            if (curState > (int)PET_BLESS_STATE.BLESS)
                state = (int)PET_BLESS_STATE.BLESS;
            else
                state = lastState;
        }
        curState = state;

        if (state > (int)PET_BLESS_STATE.BLESS)
        {
            _btnTmpBag.ShowArrow = false;
            _btnSkillBag.ShowArrow = false;
            exchangeContainerBtn.ShowArrow = false;
            _btnPetSkill.SetActive(false);
            _btnChangeAll.SetActive(false);
            _btnChange.SetActive(false);
            _btnHarvestAll.SetActive(false);
            _btnHarvest.SetActive(false);
            _tempParent.SetActive(false);
            _skillParent.SetActive(false);
        }

        if (Print.isPrint)
        {
            Print.printWarning(string.Format("OnClickBtn -- > state = {0} -- > curState = {1} -- > lastState = {2} ", state, curState, lastState));
        }

        switch (state)
        {
            case (int)PET_BLESS_STATE.BLESS:
                _btnBlessPanel.ShowArrow = false;
                _btnBlessPanel.select = true;
                break;
            case (int)PET_BLESS_STATE.TEMPBAG:
                _btnChangeAll.SetActive(true);
                _btnHarvestAll.SetActive(true);
                _btnHarvest.SetActive(true);
                _btnChange.SetActive(true);
                _btnTmpBag.select = true;

                // Registered as one-shot on the temp tab's tween finish list, so OnFinishShow runs
                // once after the switch animation. The skill bag and exchange cases wait on the
                // same tween.
                EventDelegate.Add(_btnTmpBag.target.onFinished, OnFinishShow, true);
                // Entering a bag selects its first item, or none when the bag is empty.
                SelectIndex = _listTempInfo.Count > 0 ? 0 : -1;
                break;

            case (int)PET_BLESS_STATE.SKILLBAG:
                _btnPetSkill.SetActive(true);
                _btnChange.SetActive(true);
                _btnSkillBag.select = true;
                EventDelegate.Add(_btnTmpBag.target.onFinished, OnFinishShow, true);
                SelectIndex = _listSkillInfo.Count > 0 ? 0 : -1;
                break;
            case (int)PET_BLESS_STATE.EXCHANGE:

                if (Print.isPrint)
                    Print.printWarning(string.Format("--- > curState = {0} -- > skillExchangeUI = {1}", curState, skillExchangeUI));
                exchangeContainerBtn.select = true;
                EventDelegate.Add(_btnTmpBag.target.onFinished, OnFinishShow, true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows the panels for the mode that is current when the tween ends. The skill bag and temp
    /// bag show the left list and right info panel with their own root. Exchange hides those in
    /// favour of the exchange panel. The scroll view is then reset so the new list scrolls back to
    /// its start.
    /// </summary>
    void OnFinishShow()
    {
        if (curState == (int)PET_BLESS_STATE.SKILLBAG || curState == (int)PET_BLESS_STATE.EXCHANGE)
        {
            _tempParent.SetActive(false);
            if (curState == (int)PET_BLESS_STATE.SKILLBAG)
            {
                leftContainer.SetActive(true);

                _skillParent.SetActive(true);
                skillExchangeUI.gameObject.SetActive(false);
                rightSkillInfoContainer.SetActive(true);
            }
            else
            {
                leftContainer.SetActive(false);
                _skillParent.SetActive(false);
                skillExchangeUI.gameObject.SetActive(true);
                rightSkillInfoContainer.SetActive(false);
            }
        }
        else if (curState == (int)PET_BLESS_STATE.TEMPBAG)
        {
            leftContainer.SetActive(true);
            _tempParent.SetActive(true);
            _skillParent.SetActive(false);
            skillExchangeUI.gameObject.SetActive(false);
            rightSkillInfoContainer.SetActive(true);
        }
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Drops every tab's select flag and unmarks the selected element of the current bag. The range
    /// check guards against an index left over from a list that has since shrunk.
    /// </summary>
    void ClickNone()
    {
        _btnBlessPanel.select = false;
        _btnSkillBag.select = false;
        _btnTmpBag.select = false;
        exchangeContainerBtn.select = false;

        if (curState == (int)PET_BLESS_STATE.TEMPBAG && _listTempInfo.Count > 0)
        {
            if (SelectIndex >= 0 && SelectIndex < _listTempInfo.Count)
                _listTempInfo[SelectIndex].Selected = false;
        }
        else if (curState == (int)PET_BLESS_STATE.SKILLBAG && _listSkillInfo.Count > 0)
        {
            if (SelectIndex >= 0 && SelectIndex < _listSkillInfo.Count)
                _listSkillInfo[SelectIndex].Selected = false;
        }
        else if (curState == (int)PET_BLESS_STATE.EXCHANGE)
        {

        }
    }

    #region 协议

    /// <summary>
    /// In-flight flag: raised by each Send method, cleared in callBack's finally block, and checked
    /// in OnMyClick.
    /// </summary>
    bool isSending = false;

    /// <summary>
    /// Each request starts with the message id as a short, the server time as a long and the
    /// session id as UTF, using an empty string when there is no session. The bless request then
    /// appends three bytes. This object is passed as the listener, so replies come back through
    /// callBack.
    /// </summary>
    void SendPetSkillBless(byte way, byte multi, byte auto)
    {
        isSending = true;
        //way 1:普通祈祷,2:高级祈祷  multi 1:一次 2:十次
        short act = MsgID.MSGID_PT_ACT_PET_SKILL_BLESS_VALUE;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeByte(way);
        dos.writeByte(multi);
        dos.writeByte(auto);
        string strDebug = "发送祈祷宠物技能: way=" + way + " -multi=" + multi + " -auto=" + auto;
        if (Print.isPrint)
            Print.printString(TAG + strDebug);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebug, null, true, 4000);
    }

    /// <summary>
    /// Sends the selected stone's id. SendTransformSkillInBagRes later uses the still-current
    /// SelectIndex to find the element to remove.
    /// </summary>
    void SendTransformSkillInBag(int id)
    {
        isSending = true;
        short act = MsgID.MSGID_PT_ACT_PET_SKILL_TRANSLATE_IN_BAG_VALUE;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(id);
        string strDebug = "发送转化背包中的技能: id=" + id;
        if (Print.isPrint)
            Print.printString(TAG + strDebug);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebug, null, true, 4000);
    }

    /// <summary>
    /// Sends the temp bag position rather than an id, because temp elements are created with id 0.
    /// </summary>
    void SendTransformSkillInZone(int index)
    {
        isSending = true;
        short act = MsgID.MSGID_PT_ACT_PET_SKILL_TRANSLATE_IN_ZZONE_VALUE;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(index);
        string strDebug = "发送转化临时背包中的技能: index=" + index;
        if (Print.isPrint)
            Print.printString(TAG + strDebug);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebug, null, true, 4000);
    }

    /// <summary>
    /// Nothing follows the header. The reply handler converts every local temp item.
    /// </summary>
    void SendTransformAllInZone()
    {
        isSending = true;
        short act = MsgID.MSGID_PT_ACT_PET_SKILL_TRANSLATE_IN_ALLZZONE_VALUE;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string strDebug = "发送转化临时背包中全部的技能";
        if (Print.isPrint)
            Print.printString(TAG + strDebug);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebug, null, true, 4000);
    }

    /// <summary>
    /// Sends the selected temp position. The reply handler moves the element at SelectIndex, so the
    /// selection must not change while the request is in flight.
    /// </summary>
    void SendHarvestOneInZone(int index)
    {
        isSending = true;
        short act = MsgID.MSGID_PT_ACT_PET_SKILL_HARVEST_IN_ZZONE_VALUE;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(index);
        string strDebug = "发送收获临时背包中的单个技能: index=" + index;
        if (Print.isPrint)
            Print.printString(TAG + strDebug);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebug, null, true, 4000);
    }

    /// <summary>
    /// Nothing follows the header. The reply is expected to list new stone ids in temp bag order.
    /// </summary>
    void SendHarvestAll()
    {
        isSending = true;
        short act = MsgID.MSGID_PT_ACT_PET_SKILL_HARVEST_IN_ZZONE_ALL_VALUE;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        string strDebug = "收获全部临时背包中的技能";
        if (Print.isPrint)
            Print.printString(TAG + strDebug);
        GameData.httpSender.send(act, dos.toByteArray(), this, strDebug, null, true, 4000);
    }
    #endregion
    #region NetListener接口

    /// <summary>
    /// The three-argument NetListener overload does nothing; this class handles replies in the
    /// five-argument overload.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }

    //能得到发送数据的
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        // Only a success result reaches a handler. A logic error shows the server text as an
        // alert, and other results are dropped. Exceptions in a handler are only logged, and
        // finally clears isSending in every case so clicks are accepted again.
        try
        {
            if (Print.isPrint)
                Print.printString(TAG + "联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == HTTPNetResult.RE_SUCC)
            {
                if (act == MsgID.MSGID_PT_ACT_PET_SKILL_BLESS_VALUE)
                {
                    SendPetSkillBlessRes(strData);
                }
                else if (act == MsgID.MSGID_PT_ACT_PET_SKILL_TRANSLATE_IN_BAG_VALUE)
                {
                    SendTransformSkillInBagRes();
                }
                else if (act == MsgID.MSGID_PT_ACT_PET_SKILL_TRANSLATE_IN_ZZONE_VALUE)
                {
                    SendTransformSkillInZoneRes();
                }
                else if (act == MsgID.MSGID_PT_ACT_PET_SKILL_TRANSLATE_IN_ALLZZONE_VALUE)
                {
                    SendTransformAllInZoneRes();
                }
                else if (act == MsgID.MSGID_PT_ACT_PET_SKILL_HARVEST_IN_ZZONE_VALUE)
                {
                    SendHarvestOneInZoneRes(strData);
                }
                else if (act == MsgID.MSGID_PT_ACT_PET_SKILL_HARVEST_IN_ZZONE_ALL_VALUE)
                {
                    SendHarvestAllRes(strData);
                }
            }
            else if (result == HTTPNetResult.RE_LOGIC_ERR)
            {
                UI_Alert.ShowAlert(strData);
            }
        }
        catch (Exception e)
        {
            if (Print.isPrint)
                Print.printException(e);
        }
        finally
        {
            isSending = false;
        }
    }

    /// <summary>
    /// 抽到的技能书 放入临时背包
    /// </summary>
    private const int RESULT_TYPE_BOOK_TEMPBAG = 3;
    /// <summary>
    /// 抽到的技能书 已自动收获到技能背包
    /// </summary>
    private const int RESULT_TYPE_BOOK_SKILLBAG = 4;

    /// <summary>
    /// Every entry parsed from the last draw reply, kept until the player gathers so
    /// UpdataResultData can apply it.
    /// </summary>
    List<ExtractResultView.ExtractResult> resultList;

    /// <summary>
    /// The subset of resultList handed to resultView for display.
    /// </summary>
    List<ExtractResultView.ExtractResult> showResult;

    static Predicate<ExtractResultView.ExtractResult> ke;

    // 对服务器发过来的协议进行了解析
    void SendPetSkillBlessRes(string strData)
    {
        // The draw is charged locally using the price currently printed on the matching cost
        // label, then the counter advances and the labels are recomputed. For the ten-draw the
        // counter moves by 10 before charging, but _lbCost[2] still holds the old sum at that
        // point, so the charge matches what was displayed.
        if (Tools.isNull(strData))
            return;
        if (blessWay == (int)PET_BLESS_WAY.PBW_NORMAL)
        {
            GameData.mainRole.AddMoney(Tools.str2int(_lbCost[0].text) * (-1), MsgID.MSGID_PT_ACT_PET_SKILL_BLESS_VALUE, 1, "普通祈祷");
            GameData.mainRole.PetNormalBless++;
            _lbCost[0].text = Pet_SkillStone.GetCostAmount(1, GameData.mainRole.PetNormalBless) + "";
            // Counts one bless toward the active task progress; the ten-draw branch reports 10.
            Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, (int)Assistant.Type_ActiveTask.BlessPetSkillTimes, 1);
        }
        else if (blessWay == (int)PET_BLESS_WAY.PBW_SENIOR)
        {
            GameData.mainRole.AddDiamond(Tools.str2int(_lbCost[1].text) * -1, MsgID.MSGID_PT_ACT_PET_SKILL_BLESS_VALUE, 1, "高级祈祷", true);
            GameData.mainRole.PetSeniorBless++;
            _lbCost[1].text = Pet_SkillStone.GetCostAmount(2, GameData.mainRole.PetSeniorBless) + "";
            int seniorCost = 0;
            for (int i = 0; i < 10; i++)
            {
                seniorCost += Pet_SkillStone.GetCostAmount(2, GameData.mainRole.PetSeniorBless + i);
            }
            _lbCost[2].text = seniorCost + "";
            Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, (int)Assistant.Type_ActiveTask.BlessPetSkillTimes, 1);
        }
        else
        {
            GameData.mainRole.PetSeniorBless += 10;
            _lbCost[1].text = Pet_SkillStone.GetCostAmount(2, GameData.mainRole.PetSeniorBless) + "";
            GameData.mainRole.AddDiamond(Tools.str2int(_lbCost[2].text) * -1, MsgID.MSGID_PT_ACT_PET_SKILL_BLESS_VALUE, 1, "10连祈", true);
            int seniorCost = 0;
            for (int i = 0; i < 10; i++)
            {
                seniorCost += Pet_SkillStone.GetCostAmount(2, GameData.mainRole.PetSeniorBless + i);
            }
            _lbCost[2].text = seniorCost + "";
            Assistant.AddAssistantTaskProgress(GameData.mainRole, Assistant.TypeModule_Assistant.TypeModule_Active, (int)Assistant.Type_ActiveTask.BlessPetSkillTimes, 10);
        }


        // Elements other than the last are lists. The one at PIP_GET_ITEM holds [type, number]
        // pairs, and any other holds bare stone ids.
        TinyJSON.JSONObject json = TinyJSON.JSON.Load(strData);
        // The list is reused between draws, so earlier results are discarded here even if they
        // were never gathered.
        if (null == resultList)
            resultList = new List<ExtractResultView.ExtractResult>();
        else
            resultList.Clear();
        ExtractResultView.ExtractResult res;
        int type = 0;
        TinyJSON.JSONObject node = null;
        if (Print.isPrint)
            Print.printError("data = " + (json == null ? " null " : json.Count.ToString()));
        try
        {

            for (int i = 0; i < json.Count; i++)
            {
                node = json[i];
                if (i < json.Count - 1) // 除luck >= 0 结点外
                {
                    if (i == (int)PET_INFO_POS.PIP_GET_ITEM) // 针对-- > 每一个分类的 获得物品 数组
                    {
                        for (int j = 0; node != null && j < node.Count; j++)
                        {
                            type = (int)node[j][(int)PET_ITEM_INFO_POS.PIP_ITEM_TYPE];

                            res = new ExtractResultView.ExtractResult();
                            //获得结果
                            sb.Length = 0;
                            res.type = type;
                            res.num = (int)node[j][(int)PET_ITEM_INFO_POS.PIP_ITEM_NUMBER];
                            // Points and pebbles use the number as the amount and a fixed stuff
                            // icon. Any other type is a book whose number picks its quality
                            // colour, name and icon, always at Lv.1.
                            if (type == (int)PET_GAMEASSET_TYPE.PGAT_POINT || type == (int)PET_GAMEASSET_TYPE.PGAT_PEBBLE)
                            {
                                res.count = res.num;
                                if (type == (int)PET_GAMEASSET_TYPE.PGAT_POINT)
                                {
                                    res.icon = Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 1001, 1);
                                    sb.Append("技能点");
                                }
                                else
                                {
                                    res.icon = Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 1002, 1);
                                    sb.Append("技能结晶");
                                }
                            }
                            else
                            {
                                //技能书
                                res.quality = Pet_SkillStone.GetSkillQuility(res.num);
                                sb.Append(GameTools.GetColorStrByColorType((GameTools.Color_String_Type)(res.quality)));
                                sb.Append(Pet_SkillStone.GetBookName(res.num));
                                sb.Append("\r\n");
                                sb.Append("Lv." + 1);
                                res.icon = Pet_SkillStone.GetInconPath(res.num);
                            }
                            res.desc = sb.ToString();
                            resultList.Add(res);
                        }
                    }
                    else
                    { // 技能书ID 数组
                        // Each id is paired with a book already parsed from the item list, so that
                        // list must come earlier in the array. With fewer books than ids the
                        // indexing throws into the catch below.
                        for (int j = 0; node != null && j < node.Count; j++)
                        {
                            res = new ExtractResultView.ExtractResult();

                            // Entries built here are marked RESULT_TYPE_BOOK_SKILLBAG and carry
                            // the stone id the server assigned.
                            res.type = RESULT_TYPE_BOOK_SKILLBAG;
                            res.id = (int)node[j];
                            // The server's second list holds only stone ids, in the order of the
                            // books of the first list; the book number is taken from there.
                            res.num = resultList.FindAll(x => x.type == RESULT_TYPE_BOOK_TEMPBAG)[j].num;
                            res.quality = Pet_SkillStone.GetSkillQuility(res.num);
                            res.icon = Pet_SkillStone.GetInconPath(res.num);
                            sb.Length = 0;
                            sb.Append(GameTools.GetColorStrByColorType((GameTools.Color_String_Type)(res.quality)));
                            sb.Append(Pet_SkillStone.GetBookName(res.num));
                            sb.Append("\r\n");
                            sb.Append("Lv." + 1);
                            res.desc = sb.ToString();
                            resultList.Add(res);
                        }

                    }

                }
                else
                { // 最后一项 为 luck 数值 的回写处理更新 - > 保持与之服务器后端一致
                    // The lucky value is written to the role here but only shown when
                    // UpdataResultData runs.
                    GameData.mainRole.LuckyValue = (int)node;
                }
            }

        }
        catch (Exception e)
        {
            // A malformed reply is only logged, and any entries parsed before the error are still
            // shown.
            if (Print.isPrint)
                Print.printError(" -- > 处理抽技能结果异常");
            if (Print.isPrint)
                Print.printError(e.StackTrace);
        }

        // Each id entry copies a book that is already in the item list, so id entries are left out
        // to avoid showing such a book twice.
        showResult = resultList.FindAll(x => x.type != RESULT_TYPE_BOOK_SKILLBAG);

        resultView.GotoShowResult(showResult);
    }

    /// <summary>
    /// Applies every parsed entry after a gather. Points and pebbles go to the role, and temp-bag
    /// books are appended to listTempBag and the temp list. Each id entry moves the temp item at
    /// position 0 into the skill bag with that id. The draw itself was already charged when the
    /// reply arrived.
    /// </summary>
    void UpdataResultData()
    {
        int type = 0;
        int num = 0;
        for (int i = 0; i < resultList.Count; i++)
        {
            type = resultList[i].type;
            num = resultList[i].num;
            if (type == (int)PET_GAMEASSET_TYPE.PGAT_POINT)
            {
                GameData.mainRole.SkillPoint += num;
            }
            else if (type == (int)PET_GAMEASSET_TYPE.PGAT_PEBBLE)
            {
                GameData.mainRole.AddPetSkillPebble(num, 0, 0);
            }
            else if (type == RESULT_TYPE_BOOK_TEMPBAG)    //临时背包  
            {
                GameData.mainRole.listTempBag.Add(num);
                AddSkill(num, 1, 0);
            }
            else if (type == RESULT_TYPE_BOOK_SKILLBAG)     // 收获技能书 直接加入技能背包 特别处理
            {
                // The temp element at position 0 is the one moved and given this id; the remaining
                // temp elements are then laid out again.
                HarvestOneSkill(resultList[i].id, 0);
                UpdateSkillListPos(_listTempInfo);

                SetTempBagSpace();
                SetSkillBagSpace();
                // Pulls the scroll view back inside its content after items left the list.
                _scrollView.RestrictWithinBounds(false, false, true);
            }
        }
        // Shows the lucky value that the reply wrote to the role.
        LuckyValue = GameData.mainRole.LuckyValue;

        _point.text = GameData.mainRole.SkillPoint.ToString();
    }


    /// <summary>
    /// The reply text is the new stone id. After the selected item moves, the selection stays on
    /// the same index, which now holds the next item, or steps back one when the last item was
    /// taken. With 3 items and index 2, the list drops to 2 and the index becomes 1; taking the
    /// only item gives -1.
    /// </summary>
    void SendHarvestOneInZoneRes(string strData)
    {
        if (Tools.isNull(strData))
            return;
        int id = Tools.str2int(strData);

        HarvestOneSkill(id, SelectIndex);

        UpdateSkillListPos(_listTempInfo);


        if (SelectIndex >= _listTempInfo.Count)
            SelectIndex--;
        else
            SelectIndex = SelectIndex;


        _scrollView.RestrictWithinBounds(false, false, true);

        SetTempBagSpace();
        SetSkillBagSpace();
    }

    /// <summary>
    /// Moves the temp element itself into the skill bag instead of cloning it. The element gets the
    /// server id, a matching level 1 stone is added to the role, and the element is reparented to
    /// the next skill slot. Both temp lists then drop position pos. The slot is computed from the
    /// skill count before the element is appended.
    /// </summary>
    void HarvestOneSkill(int id, int pos = 0)
    {
        _listTempInfo[pos].ID = id;  // 赋予新的技能ID 值给 界面上的技能 info - >数据保持同步
        Pet_SkillStone newStone = new Pet_SkillStone(_listTempInfo[pos].Num); // - > 数据包对象里边加入 该 技能石
        newStone.SetStoneId(id);
        newStone.SetStoneLv(1);
        GameData.mainRole._petSkillStones.Add(newStone);

        _listTempInfo[pos].transform.parent = _skillParent.transform;
        _listTempInfo[pos].transform.localPosition = new Vector3(-162 + 84 * (_listSkillInfo.Count % 5), 0 - 110 * (_listSkillInfo.Count / 5), 0); //-> 位置调整
        _listSkillInfo.Add(_listTempInfo[pos]);
        GameData.mainRole.listTempBag.RemoveAt(pos); //临时领取的包要同步
        _listTempInfo.RemoveAt(pos);
    }

    void SendTransformSkillInBagRes()
    {
        // Finds the role's stone by the selected element's id. The converted amount comes from
        // that stone and is added as skill points once the stone is removed.
        PetSkillExInfo selectSkillInfo = _listSkillInfo[SelectIndex];
        Pet_SkillStone targetSkillStone = GameData.mainRole._petSkillStones.Find(x => x.GetStoneId() == selectSkillInfo.ID);
        int pointAmount = targetSkillStone.GetConversionAmount();
        UI_Alert.ShowAlert(string.Format("转化成功，宠物技能点 \r\n[00ff00]+{0}[-]", pointAmount));

        GameData.mainRole._petSkillStones.Remove(targetSkillStone);
        GameData.mainRole.SkillPoint += pointAmount;

        UpdateGameAssets();

        // The marker is moved out from under the element before DestroyImmediate so it is not
        // destroyed with it.
        _selectAni.transform.parent = this.transform;
        _selectAni.SetActive(false);

        UnityEngine.Object.DestroyImmediate(_listSkillInfo[SelectIndex].gameObject);
        _listSkillInfo.RemoveAt(SelectIndex);
        UpdateSkillListPos(_listSkillInfo);

        // Same index step as the temp harvest: stay on the index, or go back one when the last
        // item was removed.
        if (SelectIndex >= _listSkillInfo.Count)
            SelectIndex--;
        else
            SelectIndex = SelectIndex;
        _scrollView.RestrictWithinBounds(false, false, true);

        SetSkillBagSpace();
    }

    void SendTransformSkillInZoneRes()
    {
        // Temp items are level 1, so the value is read for level 1 from the book number.
        int pointAmount = Pet_SkillStone.GetTotalAmountByNumAndLv(_listTempInfo[SelectIndex].Num, 1);

        UI_Alert.ShowAlert(string.Format("转化成功，宠物技能点 \r\n[00ff00]+{0}[-]", pointAmount));
        GameData.mainRole.SkillPoint += pointAmount;
        UpdateGameAssets();


        _selectAni.transform.parent = this.transform;
        _selectAni.SetActive(false);

        UnityEngine.Object.DestroyImmediate(_listTempInfo[SelectIndex].gameObject);
        _listTempInfo.RemoveAt(SelectIndex);
        // Both temp lists drop the same index to stay aligned.
        GameData.mainRole.listTempBag.RemoveAt(SelectIndex);
        UpdateSkillListPos(_listTempInfo);
        if (SelectIndex >= _listTempInfo.Count)
            SelectIndex--;
        else
            SelectIndex = SelectIndex;
        _scrollView.RestrictWithinBounds(false, false, true);

        SetTempBagSpace();
    }

    /// <summary>
    /// Sums the level 1 value of every temp item, then destroys all elements and empties both
    /// lists. Setting SelectIndex to -1 blanks the info panel.
    /// </summary>
    void SendTransformAllInZoneRes()
    {
        int pointAmount = 0;
        for (int i = 0; i < _listTempInfo.Count; i++)
        {
            pointAmount += Pet_SkillStone.GetTotalAmountByNumAndLv(_listTempInfo[i].Num, 1);
        }
        UI_Alert.ShowAlert(string.Format("转化成功，宠物技能点\r\n[00ff00]+{0}", pointAmount));
        GameData.mainRole.SkillPoint += pointAmount;
        UpdateGameAssets();

        _selectAni.transform.parent = this.transform;
        _selectAni.SetActive(false);

        for (int i = 0; i < _listTempInfo.Count; i++)
        {
            UnityEngine.Object.DestroyImmediate(_listTempInfo[i].gameObject);
        }
        _listTempInfo.Clear();
        GameData.mainRole.listTempBag.Clear();
        SelectIndex = -1;
        _scrollView.ResetPosition();

        SetTempBagSpace();
    }


    /// <summary>
    /// Id i goes to temp element i. listTempBag loses its front entry on each pass, while
    /// _listTempInfo is trimmed only after the loop with RemoveRange, so index i stays valid
    /// throughout.
    /// </summary>
    void SendHarvestAllRes(string strData)
    {
        if (Tools.isNull(strData))
            return;
        TinyJSON.JSONObject json = TinyJSON.JSON.Load(strData);
        for (int i = 0; i < json.Count; i++)
        {
            int id = (int)json[i];
            // i 是服务器按链表顺序返回的
            _listTempInfo[i].ID = id;

            Pet_SkillStone newStone = new Pet_SkillStone(_listTempInfo[i].Num);
            newStone.SetStoneId(id);

            newStone.SetStoneLv(1);

            GameData.mainRole._petSkillStones.Add(newStone);

            _listTempInfo[i].transform.parent = _skillParent.transform;
            _listTempInfo[i].transform.localPosition = new Vector3(-162 + 84 * (_listSkillInfo.Count % 5), 0 - 110 * (_listSkillInfo.Count / 5), 0);
            _listSkillInfo.Add(_listTempInfo[i]);
            GameData.mainRole.listTempBag.RemoveAt(0);
        }

        _selectAni.transform.parent = this.transform;
        _selectAni.SetActive(false);

        _listTempInfo.RemoveRange(0, json.Count);
        UpdateSkillListPos(_listTempInfo);

        if (_listTempInfo.Count > 0)
        {
            // The selection follows its item. If the item was harvested, the selection goes to the
            // first remaining item; otherwise it shifts by the number harvested, so with 5 items
            // and 3 ids, index 4 becomes 1.
            if (SelectIndex < json.Count)
                SelectIndex = 0;
            else
                SelectIndex = SelectIndex - json.Count;
        }
        else
            SelectIndex = -1;
        SetTempBagSpace();
        SetSkillBagSpace();
        _scrollView.RestrictWithinBounds(false, false, true);
    }

    #endregion

    /// <summary>
    /// Copies skill points, pebbles, money and both diamond balances from the role into the top
    /// panel, skipping any label that was not found.
    /// </summary>
    public void UpdateGameAssets()
    {
        if (_point)
            _point.text = GameData.mainRole.SkillPoint.ToString();
        if (_pebble)
            _pebble.text = GameData.mainRole.PetSkillPebble.ToString();
        if (_money)
            _money.text = GameData.mainRole.Money.ToString();
        if (_diamond)
            _diamond.text = GameData.mainRole.Diamond.ToString();
        if (_diamondb)
            _diamondb.text = GameData.mainRole.DiamondOfBind.ToString();
    }
}
