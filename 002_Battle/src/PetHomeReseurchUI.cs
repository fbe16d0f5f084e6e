/*
 * A singleton Unity panel for the pet-home research screen. It spends gold or diamonds on research
 * draws and shows three equipment lists: the temporary bag, the equipment bag and the exchange
 * list. Each player action goes to the server through a Send* method, and the local role data and
 * widgets change only in the matching *Res handler once callBack reports result 0. Start fills the
 * lists from GameData.mainRole and OnClickBtn switches between tab states 1 to 4, which decide
 * what clicks and SelectIndex refer to. The temporary-bag widget list and the role's
 * _petTempEquips are kept in the same order, and several handlers index both with one position.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Sdk;
using TinyJSON;

//宠物之家——高级研究机构界面
public class PetHomeReseurchUI : UI, NetListener, NetListenerEx, TouchListener
{
    #region  --ui界面逻辑实现--

    /// <summary>
    /// Prefix for the debug lines printed by every Send* method.
    /// </summary>
    private const String TAG = "PetHomeReseurchUI: ";
    /// <summary>
    /// The one live instance; Awake assigns it and DestroyUI clears it, and OpenUI uses it to
    /// choose between building the prefab and reactivating it.
    /// </summary>
    private static PetHomeReseurchUI self;
    /// <summary>
    /// Number of background cells built for the equipment bag and the denominator of its button
    /// label; harvest-all is refused once the bag list reaches this count.
    /// </summary>
    public static  int EquipBagSpace = 100;
    /// <summary>
    /// Number of background cells built for the temporary bag and the denominator of its button
    /// label.
    /// </summary>
    public static  int TempBagSpace = 32;

    public static PetHomeReseurchUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// UISet and the return value both read self, which only Awake assigns, so on the first call
    /// the result depends on the created panel's Awake having run.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, System.Object objEx = null)
    {
        if (self == null)
        {
            GameObject prefab = UIManager.MakeUI("UI/Prefabs/PetHome/Panel-PetHomeResearchUI", GameRoot.root_AllUI);
            if (prefab)
            {
                prefab.name = "Panel-PetHomeReseurchUI";
                Tools.setLayerRecursively(prefab, 23);
            }
            // The main UI is hidden only when the panel is first created; a reopened instance is
            // just reactivated.
            MainUI.HideMainUI();
        }
        else
        {
            self.gameObject.SetActive(true);
        }
        UIManager.UISet(id, self, preUI);
        return self;
    }

    /// <summary>
    /// Registers with TouchCenter on every enable, including the reactivation done by OpenUI, so
    /// OnMyPress and OnMyClick receive touch events.
    /// </summary>
    void OnEnable()
    {
        TouchCenter.registerListener(this);
    }

    /// <summary>
    /// The main camera is restored before the base teardown, and self is nulled afterwards so the
    /// next OpenUI builds a fresh panel.
    /// </summary>
    public override void DestroyUI()
    {
        PetHome.RecoverMainCamera();
        base.DestroyUI();
        self = null;
    }
    #endregion

    /// <summary>
    /// Passing -1 means recount from the list; AddEquip passes the new count directly. With 5
    /// temporary items the label ends in "5/32".
    /// </summary>
    private void SetTempBagSpace(Int32 iCount = -1)
    {
        if(iCount == -1)
        {
            iCount = this._listTempInfo.Count;
        }
        this._btnTmpBag.BtnTag = "临时背包 " + iCount + "/" + TempBagSpace;
    }

    /// <summary>
    /// Same scheme as SetTempBagSpace for the equipment bag; with 12 items the label ends in
    /// "12/100".
    /// </summary>
    private void SetEquipBagSpace(Int32 iCount = -1)
    {
        if (iCount == -1)
        {
            iCount = this._listEquipInfo.Count;
        }
        this._btnEquipBag.BtnTag = "装备背包 " + iCount + "/" + EquipBagSpace;
    }
    
    /// <summary>
    /// Write-only; the value is clamped to 0..100 before display. For example, 130 shows "100 /
    /// 100" with a full bar, 45 fills the bar to 0.45, and -5 shows 0.
    /// </summary>
    public Int32 LuckyValue
    {
        set
        {
            Int32 tmpValue = Mathf.Clamp(value, 0, 100);
            if (this._lbLuckyValue)
            {
                this._lbLuckyValue.text = tmpValue + " / 100";
            }
            if(this._spLuckyValueBar)
            {
                this._spLuckyValueBar.fillAmount = tmpValue / 100.0f;
            }
        }
    }

    /// <summary>
    /// Maps curState 2, 3 and 4 to the temporary, equipment and exchange lists; states 0 and 1 give
    /// null, so ClickEquip ignores item clicks there.
    /// </summary>
    private List<PH_EquipExInfo> GetShowList()
    {
        if (this.curState == 2)
        {
            return this._listTempInfo;
        }
        if (this.curState == 3)
        {
            return this._listEquipInfo;
        }
        if (this.curState == 4)
        {
            return this._listExchangeInfo;
        }
        return null;
    }

    /// <summary>
    /// One shared highlight object is moved under the selected item and reset to zero offset and
    /// unit scale so it overlays that item. A negative index leaves it untouched, so callers hide
    /// it themselves first.
    /// </summary>
    private void SetSelectAni()
    {
        if (!this._selectAni)
        {
            return;
        }
        if (this.SelectIndex < 0)
        {
            return;
        }
        // In states outside 2 to 4 the parent is left as it was, but the highlight is still reset
        // and activated below.
        if (this.curState == 2)
        {
            this._selectAni.transform.parent = this._listTempInfo[this.SelectIndex].transform;
        }
        else if (this.curState == 3)
        {
            this._selectAni.transform.parent = this._listEquipInfo[this.SelectIndex].transform;
        }
        else if (this.curState == 4)
        {
            this._selectAni.transform.parent = this._listExchangeInfo[this.SelectIndex].transform;
        }
        this._selectAni.transform.localPosition = Vector3.zero;
        this._selectAni.transform.localScale = Vector3.one;
        this._selectAni.SetActive(true);
    }

    /// <summary>
    /// A negative index blanks every detail widget. Otherwise the item is read from the list for
    /// the current state, and states outside 2 to 4 leave the pane unchanged.
    /// </summary>
    private void SetSelectedInfo()
    {
        if(this.SelectIndex < 0)
        {
            this._labEquipName.text = String.Empty;
            this._texEquipIcon.mainTexture = null;
            this._labNeedLv.text = String.Empty;
            this._labEquipPlace.text = String.Empty;
            for (int i = 0; i < this._labAttributeName.Count; ++i)
            {
                this._labAttributeName[i].text = String.Empty;
                this._labAttributeValue[i].text = String.Empty;
            }    
            return;
        }
        // SelectIndex must be a valid index into the list for the current state, because no bounds
        // check is made here.
        PH_EquipExInfo tmpInfo = null;
        if (this.curState == 2)
        {
            tmpInfo = this._listTempInfo[this.SelectIndex];
        }
        else if (this.curState == 3)
        {
            tmpInfo = this._listEquipInfo[this.SelectIndex];
        }
        else if (this.curState == 4)
        {
            tmpInfo = this._listExchangeInfo[this.SelectIndex];
        }
        else
        {
            return;
        }
        this._labEquipName.text = tmpInfo.Name;
        Color tmpNameColor = GameTools.GetColorByColorType((GameTools.Color_String_Type)tmpInfo.Quality);
        this._labEquipName.color = tmpNameColor;
        this._texEquipIcon.mainTexture = tmpInfo.Icon;
        this._labNeedLv.text = tmpInfo.NeedLv + "级";
        this._labEquipPlace.text = tmpInfo.Place;
        // Rows are filled up to the number of attribute values the item holds. An item with two
        // values and the three rows built in Awake leaves row 2 blank.
        for (int i = 0; i < this._labAttributeName.Count; ++i)
        {
            // attributeName[i] is read for the same i, so the name list must be at least as long
            // as the value list.
            if(i >= tmpInfo.attributeValue.Count)
            {
                this._labAttributeName[i].text = String.Empty;
                this._labAttributeValue[i].text = String.Empty;
                continue;
            }
            this._labAttributeName[i].text = tmpInfo.attributeName[i];
            this._labAttributeValue[i].text = tmpInfo.attributeValue[i];
        }
    }

    #region UI面板事件以及骨架接口
    /// <summary>
    /// self is set first, then every widget is cached by child name, so renaming objects in the
    /// prefab breaks these lookups.
    /// </summary>
    void Awake()
    {
        self = this;
        this._btnClose = Tools.findObjInChild(this.gameObject, "Btn-close");

        GameObject clones = Tools.findObjInChild(this.gameObject, "Clone");
        this._equipClone = Tools.findObjInChild(clones, "EquipElement");
        this._exchangeClone = Tools.findObjInChild(clones, "EquipExchange");
        this._selectAni = Tools.findObjInChild(clones, "Spr-selectAni");
        this._gridClone = Tools.findObjInChild(clones, "EquipGrid");
        GameObject tmpParent = Tools.findObjInChild(this.gameObject, "Panel-Top");
        this._money = Tools.findObjInChild(tmpParent, "Money").GetComponentInChildren<UILabel>();
        this._diamondb = Tools.findObjInChild(tmpParent, "DiamondBind").GetComponentInChildren<UILabel>();
        this._diamond = Tools.findObjInChild(tmpParent, "Diamond").GetComponentInChildren<UILabel>();
        this._runes = Tools.findObjInChild(tmpParent, "Pebble").GetComponentInChildren<UILabel>();
        this._metals = Tools.findObjInChild(tmpParent, "EquipPoint").GetComponentInChildren<UILabel>();

        tmpParent = Tools.findObjInChild(this.gameObject, "Panel-Right");
        this._btnBlessPanel = Tools.findObjInChild(tmpParent, "Btn-tween").GetComponent<PetBlessButton>();
        // The children named "0", "1" and "2" each hold a cost label and a unit sprite. That index
        // is the bless way used by ClickBlessBtn, and OnMyClick parses it from the bless button's
        // parent name.
        for( int i = 0; i < 3; ++i)
        {
            GameObject tmpObj = Tools.findObjInChild(tmpParent, "" + i);
            this._lbCost[i] = Tools.findObjInChild(tmpObj, "Lab-cost").GetComponent<UILabel>();
            this._spUnit[i] = Tools.findObjInChild(tmpObj, "Spr-unit").GetComponent<UISprite>();
        }
        clones = Tools.findObjInChild(tmpParent, "LuckyValue");
        this._lbLuckyValue = Tools.findObjInChild(clones, "Lab-value").GetComponent<UILabel>();
        this._spLuckyValueBar = Tools.findObjInChild(clones, "Spr-front").GetComponent<UISprite>();

        tmpParent = Tools.findObjInChild(this.gameObject, "Panel-Left");
        this._btnTmpBag = Tools.findObjInChild(tmpParent, "Btn-tempbag").GetComponent<PetBlessButton>();
        this._btnEquipBag = Tools.findObjInChild(tmpParent, "Btn-equipbag").GetComponent<PetBlessButton>();
        this._btnEquipExchange = Tools.findObjInChild(tmpParent, "Btn-equipexchange").GetComponent<PetBlessButton>();

        // tmpParent now points at Panel-TempBag inside Panel-Left; the action buttons and the
        // detail pane found here are shared by all three list states.
        tmpParent = Tools.findObjInChild(tmpParent, "Panel-TempBag");
        GameObject tmpObj1 = Tools.findObjInChild(tmpParent, "LeftInfo");
        this._btnChangeAll = Tools.findObjInChild(tmpObj1, "Btn-changeall");
        this._btnHarvestAll = Tools.findObjInChild(tmpObj1, "Btn-harvestall");
        this._btnPetEquip = Tools.findObjInChild(tmpObj1, "Btn-petequip");

        tmpObj1 = Tools.findObjInChild(tmpParent, "RightInfo");
        this._btnChange = Tools.findObjInChild(tmpObj1, "Btn-change");
        this._btnHarvest = Tools.findObjInChild(tmpObj1, "Btn-harvest");
        this._btnExchange = Tools.findObjInChild(tmpObj1, "Btn-exchange");

        tmpObj1 = Tools.findObjInChild(tmpObj1, "Content");
        this._labEquipName = Tools.findObjInChild(tmpObj1, "Lab-name").GetComponent<UILabel>();
        this._texEquipIcon = Tools.findObjInChild(tmpObj1, "Tex-icon").GetComponent<UITexture>();
        this._labNeedLv = Tools.findObjInChild(tmpObj1, "Lab-needlv").GetComponent<UILabel>();
        this._labEquipPlace = Tools.findObjInChild(tmpObj1, "Lab-equipplace").GetComponent<UILabel>();
        // Three rows are built, and that count decides how many rows SetSelectedInfo fills or
        // blanks.
        for( int i = 0; i < 3; ++i)
        {
            this._labAttributeName.Add(Tools.findObjInChild(tmpObj1, String.Format("Lab-attributename{0}", i)).GetComponent<UILabel>());
            this._labAttributeValue.Add(Tools.findObjInChild(tmpObj1, String.Format("Lab-attributevalue{0}", i)).GetComponent<UILabel>());
        }

        // The result view is prepared once here; SendPetEquipBlessRes later passes it results to
        // show, and its Gather call is handled in OnMyClick.
        this.resultView = this.transform.FindChild("Panel-ExtractResult").GetComponent<ExtractResultView>();
        this.resultView.InitResultView();
    }
    //初始化资源数据
    public void UpdateAssets()
    {
        // Copies the five balances of the main role into the top-bar labels; it runs on show and
        // after gathered research results are applied.
        this._money.text = GameData.mainRole.Money.ToString();
        this._diamondb.text = GameData.mainRole.DiamondOfBind.ToString();
        this._diamond.text = GameData.mainRole.Diamond.ToString();
        this._runes.text = GameData.mainRole.PetEquipRunesStones.ToString();
        this._metals.text = GameData.mainRole.PetEquipStarSands.ToString();
    }

    /// <summary>
    /// Setup order: grid cells, then bag items, then exchange items, then labels and prices. All
    /// list containers are hidden, and the panel opens on the research tab.
    /// </summary>
    void Start()
    {
        Role tmpRole = GameData.mainRole;
        this.UpdateAssets();
        this.InitEquiplGrids(); 
        // An exception while loading equipment is logged, and the rest of the setup still runs.
        try
        {
            this.InitEquips();
        } catch(Exception ex) 
        {
            Debug.LogError(ex);
        }
        this.InitExchangeItem();
        this.SetTempBagSpace();
        this.SetEquipBagSpace();
        // Label 0 shows the next normal research price and label 1 the next senior price, each
        // looked up from the role's draw count so far.
        Int32 tmpCost = Pet_Equip.GetCostAmount(1, tmpRole.PetNormalObtainEquipTimes);
        this._lbCost[0].text = tmpCost + "";
        tmpCost = Pet_Equip.GetCostAmount(2, tmpRole.PetSeniorObtainEquipTimes);
        this._lbCost[1].text = tmpCost + "";
        tmpCost = 0;
        // The ten-draw price sums the senior price at draw counts times+0 through times+9. If each
        // of those lookups returned 10, the label would show 100.
        for ( Int32 i = 0; i < 10; ++i)
        {
            tmpCost += Pet_Equip.GetCostAmount(2, tmpRole.PetSeniorObtainEquipTimes + i);
        }
        this._lbCost[2].text = tmpCost + "";
        this.LuckyValue = tmpRole.PetEquipLuckValue;

        // All three list containers start hidden; OnFinishShow reveals the one for the chosen tab
        // after its animation ends.
        this._equipParent.SetActive(false);
        this._tempParent.SetActive(false);
        this._exchangeParent.SetActive(false);

        this.OnClickBtn(1);
    }

    /// <summary>
    /// Under each bag container, a grid root is cloned and filled with background cells in five
    /// columns spaced 81 apart and rows 110 apart, starting at x -162.
    /// </summary>
    void InitEquiplGrids()
    {
        GameObject grids = NGUITools.AddChild(this._equipParent, this._equipGridsParent);
        for (int i = 0; i < EquipBagSpace; ++i)
        {
            GameObject grid = NGUITools.AddChild(grids, this._gridClone);
            // For example, i = 7 gives column 2 and row 1, so the cell lands at (0, -110).
            grid.transform.localPosition = new Vector3(-162 + 81 * (i % 5), 0 - 110 * (i / 5), 0);
        }
        grids = NGUITools.AddChild(this._tempParent, this._equipGridsParent);
        for (int i = 0; i < TempBagSpace; ++i)
        {
            GameObject grid = NGUITools.AddChild(grids, this._gridClone);
            grid.transform.localPosition = new Vector3(-162 + 81 * (i % 5), 0 - 110 * (i / 5), 0);
        }
    }

    /// <summary>
    /// Equipment worn by a pet (OwnPetId not 0) is skipped. Unworn equipment enters the bag with
    /// its id and strength level, and temporary equipment enters the temporary bag with level 0 and
    /// id 0.
    /// </summary>
    void InitEquips()
    {
        Role tmpRole = GameData.mainRole;
        for (Int32 i = 0; i < tmpRole._petEquips.Count; ++i)
        {
            if (tmpRole._petEquips[i].OwnPetId != 0)
            {
                continue;
            }
            this.AddEquip(tmpRole._petEquips[i].Number, tmpRole._petEquips[i].Quality, new List<Int32>(tmpRole._petEquips[i].OwnAttrValue), tmpRole._petEquips[i].StrengthLv, 1, tmpRole._petEquips[i].Id);
        }
        for (Int32 i = 0; i < tmpRole._petTempEquips.Count; ++i)
        {
            // Temporary entries are added in role-list order, so index i in _listTempInfo matches
            // index i in _petTempEquips. Harvest and transform rely on that match.
            this.AddEquip(tmpRole._petTempEquips[i].num, tmpRole._petTempEquips[i].quality, tmpRole._petTempEquips[i].attValue, 0, 0);
        }
    }

    /// <summary>
    /// The equipment bag is rebuilt from the role data each time the panel is shown, then the
    /// balances are refreshed.
    /// </summary>
    public override void ShowUI()
    {
        Print.printError(" -- >UpdateEquipBag ");
        this.UpdateEquipBag();
        this.UpdateAssets();
        // Passing the current state makes OnClickBtn take its equal-state branch, which sets
        // curState to 0 and deselects every tab button.
        this.OnClickBtn(curState);
        base.ShowUI();
    }

    /// <summary>
    /// Rebuilds the equipment bag from scratch using the same filtering as InitEquips.
    /// </summary>
    public void UpdateEquipBag()
    {
        // The highlight may sit under a bag item, so it is moved to the panel root first.
        // Otherwise DestroyChild would destroy it along with that item.
        this._selectAni.transform.parent = this.transform;
        this._selectAni.SetActive(false);
        Tools.DestroyChild(this._equipParent.transform);
        this._listEquipInfo.Clear();
        // The grid root was among the destroyed children, so the background cells are rebuilt
        // before the items are added again.
        GameObject grids = NGUITools.AddChild(this._equipParent, this._equipGridsParent);
        for (int i = 0; i < EquipBagSpace; ++i)
        {
            GameObject grid = NGUITools.AddChild(grids, this._gridClone);
            grid.transform.localPosition = new Vector3(-162 + 81 * (i % 5), 0 - 110 * (i / 5), 0);
        }

        Role tmpRole = GameData.mainRole;
        for (Int32 i = 0; i < tmpRole._petEquips.Count; ++i)
        {
            if (tmpRole._petEquips[i].OwnPetId != 0)
            {
                continue;
            }
            this.AddEquip(tmpRole._petEquips[i].Number, tmpRole._petEquips[i].Quality,
                    new List<Int32>(tmpRole._petEquips[i].OwnAttrValue), tmpRole._petEquips[i].StrengthLv, 1, tmpRole._petEquips[i].Id);
        }
    }

    /// <summary>
    /// toBag 0 targets the temporary bag and 1 the equipment bag; any other value leaves bag and
    /// listInfo null. The new item is named and placed by its index in the list, so it sits on the
    /// matching grid cell.
    /// </summary>
    private void AddEquip(Int32 num, Int32 quality, List<Int32> attribute, Int32 lv, Int32 toBag, Int32 id = 0)
    {
        GameObject bag = null;
        List<PH_EquipExInfo> listInfo = null;
        if (toBag == 0)
        {
            bag = this._tempParent;
            listInfo = this._listTempInfo;
        }
        else if (toBag == 1)
        {
            bag = this._equipParent;
            listInfo = this._listEquipInfo;
        }
        GameObject equip = NGUITools.AddChild(bag, this._equipClone);
        Int32 listCount = listInfo.Count;
        equip.name = listCount.ToString();
        // For example, a third item (count 2) lands at (-162 + 162, 0), which is (0, 0).
        equip.transform.localPosition = new Vector3(-162 + 81 * (listCount % 5), 0 - 110 * (listCount / 5), 0);
        PH_EquipExInfo tmpInfo = equip.GetComponent<PH_EquipExInfo>();
        tmpInfo.clickSkill = this.ClickEquip;
        tmpInfo.Quality = quality;
        tmpInfo.Num = num;
        tmpInfo.NeedLv = Pet_Equip.GetPetEquipNeedLvByNum(num);
        tmpInfo.Place = Pet_Equip.GetPetEquipTypeNameByNum(num);
        tmpInfo.ID = id;
        tmpInfo.attributeName.Clear();
        tmpInfo.attributeValue.Clear();
        String[] names = Pet_Equip.GetAttributeNameByNum(num);
        if (names != null)
        {
            for (Int32 i = 0; i < names.Length; ++i)
            {
                tmpInfo.attributeName.Add(names[i]);
            }
        }
        tmpInfo.attributeValue.Clear();
        for (Int32 i = 0; i < attribute.Count; ++i)
        {
            tmpInfo.attributeValue.Add("+" + attribute[i]);
        }
        tmpInfo.Lv = lv;
        listInfo.Add(tmpInfo);
        if (toBag == 1)
        {
            // The new count is passed in so the label updates without a recount.
            this.SetEquipBagSpace(listInfo.Count);
        }
        else
        {
            this.SetTempBagSpace(listInfo.Count);
        }
    }

    /// <summary>
    /// Adds the exchange items of every research-building level from the first up to the current
    /// one; at level 3, entries 0, 1 and 2 of PetHome.listRS_Info are used, in that order.
    /// </summary>
    private void InitExchangeItem()
    {
        for (Int32 i = 0; i < GameData.mainRole.PetHome.Lv_ResearchBuilding; ++i)
        {
            List<PetHome.RS_ExchangeItem> exchange = PetHome.listRS_Info[i].items;
            for (Int32 j = 0; j < exchange.Count; ++j)
            {
                this.AddToExchangeBag(exchange[j].id, exchange[j].quality, exchange[j].cost);
            }
        }
    }

    /// <summary>
    /// Exchange rows are spaced 130 apart instead of 110. Attributes show the value range from the
    /// table, Lv is 0, and NeedAmount is the star-sand price that ClickExchange checks.
    /// </summary>
    private void AddToExchangeBag(Int32 num, Int32 quality, Int32 needAmount)
    {
        GameObject equip = NGUITools.AddChild(this._exchangeParent, this._exchangeClone);
        Int32 listCount = this._listExchangeInfo.Count;
        equip.name = "" + listCount;
        equip.transform.localPosition = new Vector3(-162 + 81 * (listCount % 5), 0 - 130 * (listCount / 5), 0);
        PH_EquipExInfo tmpInfo = equip.GetComponent<PH_EquipExInfo>();
        tmpInfo.clickSkill = this.ClickEquip;
        tmpInfo.Quality = quality;
        tmpInfo.Num = num;
        tmpInfo.NeedLv = Pet_Equip.GetPetEquipNeedLvByNum(num);
        tmpInfo.Place = Pet_Equip.GetPetEquipTypeNameByNum(num);
        tmpInfo.attributeName.Clear();
        tmpInfo.attributeValue.Clear();
        String[] names = Pet_Equip.GetAttributeNameByNum(num);
        if (names != null)
        {
            Int32[][] values = Pet_Equip.GetAttributeValue(num);
            for (Int32 i = 0; i < names.Length; ++i)
            {
                tmpInfo.attributeName.Add(names[i]);
                // For example, a row of {5, 12} is shown as "+5~12".
                String attri = "+" + values[i][0] + "~" + values[i][1];
                tmpInfo.attributeValue.Add(attri);
            }
        }
        tmpInfo.Lv = 0;
        tmpInfo.NeedAmount = needAmount;
        this._listExchangeInfo.Add(tmpInfo);
    }

    /// <summary>
    /// Called by every item on click. The item is found by reference in the list for the current
    /// tab, so clicks on items of another list or in states 0 and 1 change nothing.
    /// </summary>
    private void ClickEquip(PH_EquipExInfo info)
    {
        List<PH_EquipExInfo> tmpList = this.GetShowList();
        if (tmpList == null)
        {
            return;
        }
        // Assigning SelectIndex redraws the highlight and the detail pane through its setter.
        Int32 tmpIndex = tmpList.FindIndex(x => x == info);
        if (tmpIndex >= 0)
        {
            this.SelectIndex = tmpIndex;
        }
    }

    /// <summary>
    /// Repositions the remaining items onto consecutive cells after removals, using the 110-unit
    /// row spacing of the two bags.
    /// </summary>
    private void UpdateEquipListPos(List<PH_EquipExInfo> equips)
    {
        if (equips.Count == 0)
        {
            return;
        }
        for (Int32 i = 0; i < equips.Count; ++i)
        {
            equips[i].transform.localPosition = new Vector3(-162 + 81 * (i % 5), 0 - 110 * (i / 5), 0);
        }
    }

    //UI监听
    public bool OnMyPress(GameObject sender)
    {
        return false;
    }
    /// <summary>
    /// While the network layer is waiting for a result the click is not handled (false). While this
    /// panel has its own request pending it is swallowed (true).
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        if (this.isSending)
        {
            return true;
        }
        if (sender == this._btnClose)
        {
            this.DestroyUI();
            return true;
        }
        if (sender == this._btnBlessPanel.gameObject)
        {
            this.OnClickBtn(1);
            return true;
        }
        if (sender == this._btnTmpBag.gameObject)
        {
            this.OnClickBtn(2);
            return true;
        }
        if (sender == this._btnEquipBag.gameObject)
        {
            this.OnClickBtn(3);
            return true;
        }
        if (sender == this._btnEquipExchange.gameObject)
        {
            this.OnClickBtn(4);
            return true;
        }
        // The three research buttons share the name "Btn-bless", and their parent's name ("0", "1"
        // or "2") gives the bless way.
        if (sender.name.Equals("Btn-bless"))    //祝福按钮
        {
            Int32 way = Tools.str2int(sender.transform.parent.name);
            this.ClickBlessBtn(way);
            return true;
        }
        // In the temporary bag the server is given the item's position; in the equipment bag it is
        // given the equipment ID.
        if (sender == this._btnChange)
        {
            if (this.SelectIndex >= 0)
            {
                if(this.curState == 2)  //在临时背包中转换
                {
                    this.SendTransformEquipInZone(this.SelectIndex);
                }
                else if(this.curState == 3) //在装备背包中转换
                {
                    this.SendTransformEquipInBag(this._listEquipInfo[this.SelectIndex].ID);
                }
            }
            return true;
        }
        // Exchange runs only on the exchange tab with a non-empty list. OnClickBtn(4) then has set
        // SelectIndex to 0 or later, so ClickExchange indexes a real item.
        if (sender == this._btnExchange)
        {
            if(this.curState != 4)
            {
                return true;
            }
            if (this._listExchangeInfo.Count == 0)
            {
                return true;
            }
            this.ClickExchange();
            return true;
        }
        if (sender == this._btnHarvest) //收获装备
        {
            if(curState != 2)
            {
                return true;
            }
            this.SendHarvestOneInZone(this.SelectIndex);
            return false;
        }
        if (sender == this._btnChangeAll) //全部转化
        {
            if(this.curState != 2)
            {
                return true;
            }
            if (this._listTempInfo.Count == 0)
            {
                return true;
            }
            this.SendTransformAllInZone();
            return true;
        }
        if (sender == this._btnHarvestAll) //全部收获
        {
            if(this.curState != 2)
            {
                return true;
            }
            if (this._listTempInfo.Count == 0)
            {
                return true;
            }
            // Refused only when the bag already holds EquipBagSpace items, for example 100 of 100.
            if (this._listEquipInfo.Count >= EquipBagSpace)
            {
                UI_Alert.ShowAlert("装备背包空间不足！", 1.0f);
                return true;
            }
            this.SendHarvestAll();
            return true;
        }
        if (sender == this._btnPetEquip) //宠物装备管理
        {
            // An empty result from CheckFunctionOpen means the function is available; anything
            // else is shown as the alert text.
            String ret = FunctionModule.CheckFunctionOpen(GameData.mainRole, 304);
            if (!String.IsNullOrEmpty(ret))
            {
                UI_Alert.ShowAlert(ret, 1.0f);
            }
            else
            {
                UIManager.OpenUI(304, self, null, true);
            }
            return true;
        }
        // When the result view's Gather returns true, the stored research results are applied to
        // the role and lists and the balances are redrawn.
        if ("Button-Gather".Equals(sender.name))
        {
            if (this.resultView.Gather())
            {
                UpdateResultData();
                UpdateAssets();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads UIToggle.current, so it works only when invoked from a toggle's change callback; the
    /// flag picks the last byte sent with a research request.
    /// </summary>
    public void OnAutoHarvest()
    {
        this.autoHarvest = UIToggle.current.value;
    }

    /// <summary>
    /// blessWay is stored so the response handler reads the same cost label. Way 0 is paid in gold,
    /// and ways 1 and 2 are checked against bound plus unbound diamonds.
    /// </summary>
    private void ClickBlessBtn(Int32 id)
    {
        this.blessWay = id;

        // The price is parsed back from the label that Start or the last response filled in.
        Int32 cost = Tools.str2int(this._lbCost[id].text);
        Byte type = 0;
        Byte way = 0;
        if (id == 0)
        {
            if (GameData.mainRole.Money < cost)
            {
                UI_Alert.ShowAlert("亲~金币不够哦！", 1.0f);
                return;
            }
            type = 1;
            way = 1;
        }
        else if (id == 1)
        {
            // For example, 30 diamonds plus 25 bound diamonds pass a cost of 50.
            if (GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind < cost)
            {
                UI_Alert.ShowAlert("亲~钻石不够哦！", 1.0f);
                return;
            }
            type = 2;
            way = 1;
        }
        else if (id == 2)
        {
            if (GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind < cost)
            {
                UI_Alert.ShowAlert("亲~钻石不够哦！", 1.0f);
                return;
            }
            type = 2;
            way = 2;
        }
        // Way 0 sends bytes (1, 1), way 1 sends (2, 1) and way 2 sends (2, 2), followed by 2 when
        // auto-harvest is on and 1 otherwise.
        Byte to = (Byte)(this.autoHarvest ? 2 : 1);
        this.SendPetEquipBless(type, way, to);
    }

    /// <summary>
    /// Tab state machine: 1 is research, 2 is the temporary bag, 3 the equipment bag and 4
    /// exchange. lastState remembers the last list tab so state 0 can toggle back to it.
    /// </summary>
    private void OnClickBtn(Int32 state)
    {
        this.ClickNone();

        // Clicking the tab that is already open only clears curState to 0; the containers and
        // buttons are left as they are.
        if( curState == state)
        {
            curState = 0;
        }
        else
        {
            // From research, 0 returns to the remembered list tab, or to the temporary bag if
            // there is none. From any other state, 0 goes to research. For example, after 3 then
            // 1, passing 0 reopens 3.
            if (state == 0)
            {
                if(curState == 1)
                {
                    if(lastState > 1)
                    {
                        state = lastState;
                    }
                    else
                    {
                        state = 2;
                    }
                }
                else
                {
                    state = 1;
                }
            }
            // Only list tabs (2 to 4) are remembered, so lastState is never 1.
            if(curState > 1)
            {
                lastState = curState;
            }
            curState = state;
            if(state > 1)
            {
                this._btnTmpBag.ShowArrow = false;
                this._btnEquipBag.ShowArrow = false;
                this._btnEquipExchange.ShowArrow = false;
                this._tempParent.SetActive(false);
                this._equipParent.SetActive(false);
                this._exchangeParent.SetActive(false);
                this._btnChangeAll.SetActive(false);
                this._btnHarvestAll.SetActive(false);
                this._btnHarvest.SetActive(false);
                this._btnPetEquip.SetActive(false);
                this._btnChange.SetActive(false);
                this._btnExchange.SetActive(false);
            }
            // State 1 only marks the research tab; list containers hidden by an earlier list tab
            // stay hidden.
            switch (state)
            {
                case 1:
                    this._btnBlessPanel.ShowArrow = false;
                    this._btnBlessPanel.select = true;
                    break;
                case 2:
                    this._btnChangeAll.SetActive(true);
                    this._btnHarvestAll.SetActive(true);
                    this._btnHarvest.SetActive(true);
                    this._btnChange.SetActive(true);
                    this._btnTmpBag.select = true;
                    // Registered as one-shot on the temporary-bag button's tween for all three
                    // list tabs, so the container appears only when that tween finishes.
                    EventDelegate.Add(this._btnTmpBag.target.onFinished, this.OnFinishShow, true);
                    // The first item is selected, or -1 when the list is empty, which blanks the
                    // detail pane.
                    this.SelectIndex = this._listTempInfo.Count > 0 ? 0 : -1;
                    break;
                case 3:
                    this._btnPetEquip.SetActive(true);
                    this._btnChange.SetActive(true);
                    this._btnEquipBag.select = true;
                    EventDelegate.Add(this._btnTmpBag.target.onFinished, this.OnFinishShow, true);
                    this.SelectIndex = this._listEquipInfo.Count > 0 ? 0 : -1;
                    break;
                case 4:
                    this._btnExchange.SetActive(true);
                    this._btnEquipExchange.select = true;
                    EventDelegate.Add(this._btnTmpBag.target.onFinished, this.OnFinishShow, true);
                    this.SelectIndex = this._listExchangeInfo.Count > 0 ? 0 : -1;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Shows the container for whatever curState is when the tween ends, then resets the scroll
    /// view to the top of the new list.
    /// </summary>
    private void OnFinishShow()
    {
        if (this.curState == 2)
        {
            this._tempParent.SetActive(true);
        }
        else if(this.curState == 3)
        {
            this._equipParent.SetActive(true);
        }
        else if(this.curState == 4)
        {
            this._exchangeParent.SetActive(true);
        }
        this._scrollView.ResetPosition();
    }

    /// <summary>
    /// Deselects all four tab buttons so that only the tab chosen afterwards ends up selected.
    /// </summary>
    private void ClickNone()
    {
        this._btnEquipExchange.select = false;
        this._btnBlessPanel.select = false;
        this._btnEquipBag.select = false;
        this._btnTmpBag.select = false;
    }

    /// <summary>
    /// Only the local star-sand balance is checked against the selected item's price before the
    /// request goes out.
    /// </summary>
    private void ClickExchange()
    {
        Int32 needAmount = this._listExchangeInfo[this.SelectIndex].NeedAmount;
        if(GameData.mainRole.PetEquipStarSands < needAmount)
        {
            UI_Alert.ShowAlert("星沙不够哦~", 1.0f);
            return;
        }
        this.SendExchangePetEquip();
    }

    #endregion

    #region 网络发送
    /// <summary>
    /// Every request starts with the action code, the server time and the session id (an empty
    /// string when none is set), followed by its own bytes. isSending blocks further clicks until
    /// callBack's finally clears it.
    /// </summary>
    private void SendPetEquipBless(Byte way, Byte multi, Byte auto)
    {
        this.isSending = true;
        
        short act = (short)ACTIONS.ACT_HOME_EQUIP_EXTRACT;     //高级研宠物装备
        DataOutputStream writer = new DataOutputStream();
        writer.writeShort(act);
        writer.writeLong(GameData.GetServerTime());
        // The three bytes written next are, in order, the price type (1 gold, 2 diamond), 1 for a
        // single draw or 2 for ten, and the auto-harvest choice.
        writer.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        writer.writeByte(way);
        writer.writeByte(multi);
        writer.writeByte(auto);

        string sendDebugInfo = "发送研究宠物装备: way=" + way + " -multi=" + multi + " -auto=" + auto;
        Print.printString(TAG + sendDebugInfo);

        Sdk.NetSender sender = GameData.httpSender;
        sender.send(act, writer.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    private void SendExchangePetEquip()
    {
        this.isSending = true;

        short act = (short)ACTIONS.ACT_HOME_EXCHANGE_PETEQUIP;
        DataOutputStream writer = new DataOutputStream();
        writer.writeShort(act);
        writer.writeLong(GameData.GetServerTime());
        writer.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        // The position in the exchange list is sent, so it must follow the order that
        // InitExchangeItem built.
        writer.writeInt(this.SelectIndex);

        string sendDebugInfo = "发送兑换宠物装备: SelectIndex=" + this.SelectIndex;
        Print.printString(TAG + sendDebugInfo);

        Sdk.NetSender sender = GameData.httpSender;
        sender.send(act, writer.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    private void SendTransformEquipInBag(Int32 id)
    {
        this.isSending = true;

        short act = (short)ACTIONS.ACT_HOME_EQUIP_ALTER_BAG;
        DataOutputStream writer = new DataOutputStream();
        writer.writeShort(act);
        writer.writeLong(GameData.GetServerTime());
        writer.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        // The equipment's own ID is sent, not its position in the bag.
        writer.writeInt(id);

        string sendDebugInfo = "发送转化背包中的装备: id=" + id;
        Print.printString(TAG + sendDebugInfo);

        Sdk.NetSender sender = GameData.httpSender;
        sender.send(act, writer.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    private void SendTransformEquipInZone(Int32 index)
    {
        this.isSending = true;

        short act = (short)ACTIONS.ACT_HOME_EQUIP_ALTER_ZONE;
        DataOutputStream writer = new DataOutputStream();
        writer.writeShort(act);
        writer.writeLong(GameData.GetServerTime());
        writer.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        // Temporary items have no IDs yet, so the position is what identifies them.
        writer.writeInt(index);

        string sendDebugInfo = "发送转化临时背包中的装备: index=" + index;
        Print.printString(TAG + sendDebugInfo);

        Sdk.NetSender sender = GameData.httpSender;
        sender.send(act, writer.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    private void SendTransformAllInZone()
    {
        this.isSending = true;

        short act = (short)ACTIONS.ACT_HOME_EQUIP_ALTER_ALLZONE;
        DataOutputStream writer = new DataOutputStream();
        writer.writeShort(act);
        writer.writeLong(GameData.GetServerTime());
        writer.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");

        string sendDebugInfo = "发送转化临时背包中全部的装备";
        Print.printString(TAG + sendDebugInfo);

        Sdk.NetSender sender = GameData.httpSender;
        sender.send(act, writer.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    private void SendHarvestOneInZone(Int32 index)
    {
        this.isSending = true;

        short act = (short)ACTIONS.ACT_HOME_EQUIP_HARVEST_ZONE;
        DataOutputStream writer = new DataOutputStream();
        writer.writeShort(act);
        writer.writeLong(GameData.GetServerTime());
        writer.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        writer.writeInt(index);

        string sendDebugInfo = "发送收获临时背包中的单个装备: index=" + index;
        Print.printString(TAG + sendDebugInfo);

        Sdk.NetSender sender = GameData.httpSender;
        sender.send(act, writer.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    private void SendHarvestAll()
    {
        this.isSending = true;

        short act = (short)ACTIONS.ACT_HOME_EQUIP_HARVEST_ALLZONE;
        DataOutputStream writer = new DataOutputStream();
        writer.writeShort(act);
        writer.writeLong(GameData.GetServerTime());
        writer.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");

        string sendDebugInfo = "收获全部临时背包中的装备";
        Print.printString(TAG + sendDebugInfo);

        Sdk.NetSender sender = GameData.httpSender;
        sender.send(act, writer.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }
    #endregion

    #region 网络回调
    /// <summary>
    /// Unused overload; every response is handled by the five-argument callBack.
    /// </summary>
    public void callBack(Int32 act, Int32 result, string strData)
    {
        return;
    }

    /// <summary>
    /// Dispatches successful responses to the matching *Res handler by action code.
    /// </summary>
    public void callBack(Int32 act, Int32 result, string strData, string sendDebugInfo, System.Object objEx)
    {
        try
        {
            Print.printString("PetHomeReseurchUI: 联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            // Result 0 is success; result 1 carries a message to show; any other result is
            // ignored.
            if (result == 0)
            {
                if (act == (short)ACTIONS.ACT_HOME_EQUIP_EXTRACT)
                {
                    this.SendPetEquipBlessRes(strData);
                }
                else if(act == (short)ACTIONS.ACT_HOME_EXCHANGE_PETEQUIP)
                {
                    this.SendExchangePetEquipRes(strData);
                }
                else if (act == (short)ACTIONS.ACT_HOME_EQUIP_ALTER_BAG)
                {
                    this.SendTransformEquipInBagRes();
                }
                else if (act == (short)ACTIONS.ACT_HOME_EQUIP_ALTER_ZONE)
                {
                    this.SendTransformEquipInZoneRes();
                }
                else if (act == (short)ACTIONS.ACT_HOME_EQUIP_ALTER_ALLZONE)
                {
                    this.SendTransformAllInZoneRes();
                }
                else if (act == (short)ACTIONS.ACT_HOME_EQUIP_HARVEST_ZONE)
                {
                    this.SendHarvestOneInZoneRes(strData);
                }
                else if (act == (short)ACTIONS.ACT_HOME_EQUIP_HARVEST_ALLZONE)
                {
                    this.SendHarvestAllRes(strData);
                }
            }
            else if (result == 1)
            {
                // Shows the server's message text as an alert.
                UI_Alert.ShowAlert(strData, 1.0f);
            }
        }
        catch (Exception ex)
        {
            Print.printException(ex);
        }
        finally
        {
            // Runs after success, failure or an exception, so the panel accepts clicks again.
            this.isSending = false;
        }
    }

    /// <summary>
    /// 处理网络回调:研究宠物装备
    /// </summary>
    private void SendPetEquipBlessRes(String strData)
    {
        if (Tools.isNull(strData))
        {
            return;
        }
        // The price is read from the same label ClickBlessBtn used and is charged locally only
        // after the server succeeds.
        Int32 cost = Tools.str2int(this._lbCost[this.blessWay].text);
        if (this.blessWay == 0)
        {
            GameData.mainRole.AddMoney(cost * -1, (Int32)ACTIONS.ACT_HOME_EQUIP_EXTRACT, (Int32)ActionFor.ACTION_FOR_RESEARCH, "普通研究");
            this._money.text = GameData.mainRole.Money + "";
            GameData.mainRole.PetNormalObtainEquipTimes += 1;
            this._lbCost[0].text = Pet_Equip.GetCostAmount(1, GameData.mainRole.PetNormalObtainEquipTimes) + "";
        }
        else if (this.blessWay == 1)
        {
            GameData.mainRole.AddDiamond(cost * -1, (Int32)ACTIONS.ACT_HOME_EQUIP_EXTRACT, (Int32)ActionFor.ACTION_FOR_RESEARCH, "高级研究", true);
            this._diamond.text = GameData.mainRole.Diamond + "";
            this._diamondb.text = GameData.mainRole.DiamondOfBind + "";
            GameData.mainRole.PetSeniorObtainEquipTimes += 1;
            this._lbCost[1].text = Pet_Equip.GetCostAmount(2, GameData.mainRole.PetSeniorObtainEquipTimes) + "";
            cost = 0;
            for (Int32 i = 0; i < 10; ++i)
            {
                cost += Pet_Equip.GetCostAmount(2, GameData.mainRole.PetSeniorObtainEquipTimes + i);
            }
            this._lbCost[2].text = cost + "";
        }
        else
        {
            // For ten draws the senior count rises by 10 before the labels are rebuilt. For
            // example, a count of 4 becomes 14, label 1 shows the price at 14, and label 2 sums
            // the prices at 14 through 23.
            GameData.mainRole.PetSeniorObtainEquipTimes += 10;
            this._lbCost[1].text = Pet_Equip.GetCostAmount(2, GameData.mainRole.PetSeniorObtainEquipTimes) + "";
            GameData.mainRole.AddDiamond(cost * -1, (Int32)ACTIONS.ACT_HOME_EQUIP_EXTRACT, (Int32)ActionFor.ACTION_FOR_RESEARCH, "研究10次", true);
            this._diamond.text = GameData.mainRole.Diamond + "";
            this._diamondb.text = GameData.mainRole.DiamondOfBind + "";
            cost = 0;
            for (Int32 i = 0; i < 10; ++i)
            {
                cost += Pet_Equip.GetCostAmount(2, GameData.mainRole.PetSeniorObtainEquipTimes + i);
            }
            this._lbCost[2].text = cost + "";
        }

        // The response is read as a JSON array. Element 0 lists reward entries [type, num, extra].
        // Each element after it, except the last, lists equipment ids starting at position 1. The
        // last element is the new luck value.
        JSONObject json = JSON.Load(strData);
        if (this.resultList == null)
        {
            this.resultList = new List<ExtractResultView.ExtractResult>();
        }
        else
        {
            this.resultList.Clear();
        }
        Int32 type = 0;
        ExtractResultView.ExtractResult tmpResult = null;
        JSONObject subJson = null;
        for (Int32 i = 0; json != null && i < json.Count; ++i)
        {
            subJson = json[i];
            // Every element except the last is a reward list; only element 0 holds typed entries.
            if(i < json.Count - 1)
            {
                if(i == 0)
                {
                    for (Int32 j = 0; subJson != null && j < subJson.Count; ++j)
                    {
                        // The StringBuilder is reset for each entry before the description is
                        // built.
                        type = (Int32)subJson[j][0];
                        tmpResult = new ExtractResultView.ExtractResult();
                        this.sb.Length = 0;
                        tmpResult.type = type;
                        tmpResult.num = (Int32)subJson[j][1];
                        // For types 1 and 2 the quantity doubles as count; other types carry an
                        // attribute array in position 2 and get a quality-coloured name.
                        if (type == 1 || type == 2)//1.符石, 2.星沙
                        {
                            tmpResult.count = tmpResult.num;
                            if (type == 1)
                            {
                                tmpResult.icon = Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 1003, 1);
                                this.sb.Append("符石");
                            }
                            else
                            {
                                tmpResult.icon = Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 1004, 1);
                                this.sb.Append("星沙");
                            }
                        }
                        else
                        {
                            // extendData keeps the raw JSON attribute array; UpdateResultData
                            // converts it to ints when the item is added to the temporary bag.
                            tmpResult.extendData = subJson[j][2];
                            tmpResult.quality = Pet_Equip.GetEquipQuility(tmpResult.num);
                            this.sb.Length = 0;
                            this.sb.Append(GameTools.GetColorStrByColorType((GameTools.Color_String_Type)tmpResult.quality));
                            this.sb.Append(Pet_Equip.GetPetEquipNameByNum(tmpResult.num));
                            tmpResult.icon = Pet_Equip.GetPetEquipIconPathByNum(tmpResult.num);
                        }
                        tmpResult.desc = this.sb.ToString();
                        this.resultList.Add(tmpResult);
                    }
                }
                else
                {
                    // These entries are stored as type 4 and harvested later in UpdateResultData;
                    // they are left out of the result view.
                    for (Int32 j = 1; j < subJson.Count; ++j)
                    {
                        tmpResult = new ExtractResultView.ExtractResult();
                        tmpResult.type = 4; //装备
                        tmpResult.id = (Int32)subJson[j];
                        // The equipment number and attributes come from the local temp lists at
                        // index j - 1, since ids start at position 1.
                        tmpResult.num = this._listTempInfo[j - 1].Num;
                        tmpResult.extendDataArr = GameData.mainRole._petTempEquips[j - 1].attValue.ToArray();
                        tmpResult.quality = Pet_Equip.GetEquipQuility(tmpResult.num);
                        tmpResult.icon = Pet_Equip.GetPetEquipIconPathByNum(tmpResult.num);
                        this.sb.Length = 0;
                        this.sb.Append(GameTools.GetColorStrByColorType((GameTools.Color_String_Type)tmpResult.quality));
                        this.sb.Append(Pet_Equip.GetPetEquipNameByNum(tmpResult.num));
                        tmpResult.desc = this.sb.ToString();
                        this.resultList.Add(tmpResult);
                    }
                }
            }
            else
            {
                // Only the role's stored luck value changes here; the bar is redrawn in
                // UpdateResultData.
                GameData.mainRole.PetEquipLuckValue = (Int32)subJson;
            }
        }

        // resultList keeps every entry for UpdateResultData, while the view gets only the entries
        // that are not type 4.
        this.showResult = this.resultList.FindAll(x => x.type != 4);
        this.resultView.GotoShowResult(this.showResult);
    }

    /// <summary>
    /// Applies the stored research results after the player gathers them.
    /// </summary>
    private void UpdateResultData()
    {
        Int32 type = 0;
        Int32 num = 0;
        for (Int32 i = 0; i < this.resultList.Count; ++i)
        {
            type = this.resultList[i].type;
            num = this.resultList[i].num;
            if (type == 1)  //1.符石
            {
                GameData.mainRole.PetEquipRunesStones += num;
            }
            else if (type == 2) //2.星沙
            {
                GameData.mainRole.PetEquipStarSands += num;
            }
            else if(type == 3)  //3.装备
            {
                // A type 3 entry becomes a new temporary item, appended to both the role's list
                // and the widget list to keep them in the same order.
                Role.PetTempEquip tmpData = new Role.PetTempEquip();
                tmpData.num = num;
                tmpData.quality = this.resultList[i].quality;
                for (Int32 j = 0; j < this.resultList[i].extendData.Count; ++j)
                {
                    tmpData.attValue.Add((Int32)this.resultList[i].extendData[j]);
                }
                GameData.mainRole._petTempEquips.Add(tmpData);
                this.AddEquip(tmpData.num, tmpData.quality, tmpData.attValue, 0, 0);
            }
            else if(type == 4)
            {
                // Each type 4 entry harvests position 0. That removes the item at 0, so the next
                // entry takes the following item, in the same order as the j - 1 mapping used when
                // parsing.
                this.HarvestOneEquip(this.resultList[i].id, 0);
                this.UpdateEquipListPos(this._listTempInfo);
                this.SetTempBagSpace();
                this.SetEquipBagSpace();
                this._scrollView.RestrictWithinBounds(false, false, true);
            }
        }
        // Luck, runes and star sand are redrawn once all entries have been applied.
        this.LuckyValue = GameData.mainRole.PetEquipLuckValue;
        if (this._runes)
        {
            this._runes.text = GameData.mainRole.PetEquipRunesStones + "";
        }
        if (this._metals)
        {
            this._metals.text = GameData.mainRole.PetEquipStarSands + "";
        }
    }

    /// <summary>
    /// 处理网络回调:兑换宠物装备
    /// </summary>
    private void SendExchangePetEquipRes(String strData)
    {
        // SelectIndex still points at the exchanged item, and its price is deducted locally.
        if (Tools.isNull(strData))
        {
            return;
        }
        // Two alerts are shown on success: this one and the one built further down.
        UI_Alert.ShowAlert("兑换成功！恭喜获得装备 " + this._listExchangeInfo[this.SelectIndex].Name,1.0f);
        GameData.mainRole.PetEquipStarSands -= this._listExchangeInfo[this.SelectIndex].NeedAmount;
        this._metals.text = GameData.mainRole.PetEquipStarSands + "";
        JSONObject json = JSON.Load(strData);
        // The new equipment is built from the exchange item's number, filled from the server JSON,
        // and added to the role and then to the bag with id 0.
        Pet_Equip tmpEquip = new Pet_Equip(this._listExchangeInfo[this.SelectIndex].Num);
        tmpEquip.AttachJsonData(json);

        GameData.mainRole._petEquips.Add(tmpEquip);
        this.AddEquip(tmpEquip.Number, tmpEquip.Quality, new List<Int32>(tmpEquip.OwnAttrValue), tmpEquip.StrengthLv, 1, 0);
        StringBuilder sb = new StringBuilder(128);
        sb.Append("获得");
        sb.Append(Pet_Equip.getColorStrByType(tmpEquip.ColorQuality));
        sb.Append(tmpEquip.Name);
        UI_Alert.ShowAlert(sb.ToString(), 1.0f);

        // AddEquip has just appended to the bag list, so its last entry is the new item; it
        // receives the server-assigned ID and attribute strings from the filled equipment.
        PH_EquipExInfo tmpInfo = this._listEquipInfo[this._listEquipInfo.Count - 1];
        tmpInfo.ID = tmpEquip.Id;
        tmpInfo.attributeValue.Clear();
        for (Int32 i = 0; i < tmpEquip.OwnAttrValue.Length; ++i)
        {
            tmpInfo.attributeValue.Add("+" + tmpEquip.OwnAttrValue[i]);
        }
        this.SetEquipBagSpace();
    }

    /// <summary>
    /// The response text is the new equipment ID. The selected temporary item moves to the
    /// equipment bag and the rest are repositioned.
    /// </summary>
    private void SendHarvestOneInZoneRes(String strData)
    {
        if (Tools.isNull(strData))
        {
            return;
        }
        // The parsed ID is attached to the selected temporary item before it becomes a bag item.
        Int32 tmpID = Tools.str2int(strData);
        this.HarvestOneEquip(tmpID, this.SelectIndex);
        this.UpdateEquipListPos(this._listTempInfo);
        // If the last item was taken, the selection steps back one, to -1 when the list is now
        // empty. For example, taking index 2 of 3 selects 1.
        if (this.SelectIndex >= this._listTempInfo.Count)
        {
            --this.SelectIndex;
        }
        else
        {
            // Assigning the same index re-runs the setter, so the item that shifted into this
            // position is highlighted and shown.
            this.SelectIndex = this.SelectIndex;
        }
        this._scrollView.RestrictWithinBounds(false, false, true);
        this.SetTempBagSpace();
        this.SetEquipBagSpace();
    }

    /// <summary>
    /// pos indexes both the widget list and the role's temporary list, so the two must be in the
    /// same order. The widget itself is reused: it is reparented into the equipment bag and moved
    /// between the lists.
    /// </summary>
    private void HarvestOneEquip(Int32 id, Int32 pos = 0)
    {
        // The equipment is created unworn with strength 0, and its attributes are copied from the
        // role's temporary entry.
        this._listTempInfo[pos].ID = id;
        Pet_Equip tmpEquip = new Pet_Equip(this._listTempInfo[pos].Num);
        tmpEquip.Id = this._listTempInfo[pos].ID;
        tmpEquip.OwnPetId = 0;
        tmpEquip.SetAttrValueData(GameData.mainRole._petTempEquips[pos].attValue.ToArray());
        tmpEquip.SetStrengthLv(0);
        GameData.mainRole._petEquips.Add(tmpEquip);
        this._listTempInfo[pos].attributeValue.Clear();
        for (Int32 i = 0; i < tmpEquip.EquipOwnAttrType.Length; ++i)
        {
            this._listTempInfo[pos].attributeValue.Add("+" + tmpEquip.OwnAttrValue[i]);
        }
        // The item is placed on the next free equipment cell, computed from the count before it is
        // appended.
        this._listTempInfo[pos].transform.parent = this._equipParent.transform;
        // For example, with 12 items already in the bag it lands at column 2, row 2, which is (0,
        // -220).
        this._listTempInfo[pos].transform.localPosition = new Vector3(-162 + 81 * (this._listEquipInfo.Count % 5), 0 - 110 * (this._listEquipInfo.Count / 5), 0); ;
        this._listEquipInfo.Add(this._listTempInfo[pos]);
        // Both temporary lists drop the same position to keep them matched.
        GameData.mainRole._petTempEquips.RemoveAt(pos);
        this._listTempInfo.RemoveAt(pos);
    }

    /// <summary>
    /// 处理网络回调:获取背包中宠物装备的转化符石数
    /// </summary>
    private void SendTransformEquipInBagRes()
    {
        // The role's equipment is found by the selected item's ID, and the rune reward is computed
        // locally from its number and quality before it is removed.
        Pet_Equip tmpEquip = GameData.mainRole._petEquips.Find(x => x.Id == this._listEquipInfo[this.SelectIndex].ID);
        Int32 runes = Pet_Equip.GetTotalTransRunes(tmpEquip.Number, tmpEquip.Quality);
        UI_Alert.ShowAlert("转化成功，获得符石 " + runes + " 点",1.0f);
        GameData.mainRole._petEquips.Remove(tmpEquip);
        GameData.mainRole.PetEquipRunesStones += runes;
        if (this._runes)
        {
            this._runes.text = GameData.mainRole.PetEquipRunesStones + "";
        }
        // The highlight is moved off the item first; otherwise DestroyImmediate would destroy it
        // together with the item.
        this._selectAni.transform.parent = this.transform;
        this._selectAni.SetActive(false);
        GameObject.DestroyImmediate(this._listEquipInfo[SelectIndex].gameObject);
        this._listEquipInfo.RemoveAt(SelectIndex);
        this.UpdateEquipListPos(this._listEquipInfo);
        if (this.SelectIndex >= this._listEquipInfo.Count)
        {
            --this.SelectIndex;
        }
        else
        {
            this.SelectIndex = this.SelectIndex;
        }
        this._scrollView.RestrictWithinBounds(false, false, true);
        this.SetEquipBagSpace();
    }

    /// <summary>
    /// Same flow as the bag version, but the rune reward comes from the temporary item's number and
    /// quality, and both temporary lists drop the selected position.
    /// </summary>
    private void SendTransformEquipInZoneRes()
    {
        Int32 runes = Pet_Equip.GetTotalTransRunes(this._listTempInfo[SelectIndex].Num, this._listTempInfo[SelectIndex].Quality);
        UI_Alert.ShowAlert("转化成功，获得符石 " + runes + " 点",1.0f);
        GameData.mainRole.PetEquipRunesStones += runes;
        if (this._runes)
        {
            this._runes.text = GameData.mainRole.PetEquipRunesStones + "";
        }
        this._selectAni.transform.parent = this.transform;
        this._selectAni.SetActive(false);
        GameObject.DestroyImmediate(this._listTempInfo[SelectIndex].gameObject);
        this._listTempInfo.RemoveAt(SelectIndex);
        // Removing at the same index as the widget list keeps the two temporary lists in the same
        // order.
        GameData.mainRole._petTempEquips.RemoveAt(SelectIndex);
        this.UpdateEquipListPos(this._listTempInfo);
        if (this.SelectIndex >= this._listTempInfo.Count)
        {
            --this.SelectIndex;
        }
        else
        {
            this.SelectIndex = this.SelectIndex;
        }
        this._scrollView.RestrictWithinBounds(false, false, true);
        this.SetTempBagSpace();
    }

    /// <summary>
    /// Runes are totalled over every temporary item before anything is destroyed, then both
    /// temporary lists are emptied and the selection becomes -1.
    /// </summary>
    private void SendTransformAllInZoneRes()
    {
        Int32 runes = 0;
        for (Int32 i = 0; i < this._listTempInfo.Count; ++i)
        {
            runes += Pet_Equip.GetTotalTransRunes(this._listTempInfo[i].Num, this._listTempInfo[i].Quality);
        }
        UI_Alert.ShowAlert("转化成功，获得符石 " + runes + " 点",1.0f);
        GameData.mainRole.PetEquipRunesStones += runes;
        if (this._runes)
        {
            this._runes.text = GameData.mainRole.PetEquipRunesStones + "";
        }
        this._selectAni.transform.parent = this.transform;
        this._selectAni.SetActive(false);
        for (Int32 i = 0; i < this._listTempInfo.Count; ++i)
        {
            GameObject.DestroyImmediate(this._listTempInfo[i].gameObject);
        }
        this._listTempInfo.Clear();
        GameData.mainRole._petTempEquips.Clear();
        this.SelectIndex = -1;
        this._scrollView.ResetPosition();
        this.SetTempBagSpace();
    }

    /// <summary>
    /// The response is an array of new IDs; each is applied to position 0, so the IDs are assigned
    /// in temporary-list order.
    /// </summary>
    private void SendHarvestAllRes(String strData)
    {
        if (Tools.isNull(strData))
        {
            return;
        }
        JSONObject json = JSON.Load(strData);
        for (Int32 i = 0; i < json.Count; ++i)
        {
            // HarvestOneEquip removes position 0 each time, so the next ID goes to the following
            // item.
            this.HarvestOneEquip((Int32)json[i]);
        }

        this._selectAni.transform.parent = this.transform;
        this._selectAni.SetActive(false);

        this.UpdateEquipListPos(this._listTempInfo);
        // If items remain, a selection inside the harvested range moves to 0 and a later one
        // shifts down. For example, index 5 with 3 harvested becomes 2.
        if (this._listTempInfo.Count > 0)
        {
            if (this.SelectIndex < json.Count)
            {
                this.SelectIndex = 0;
            }
            else
            {
                this.SelectIndex -= json.Count;
            }
        }
        else
        {
            this.SelectIndex = -1;
        }
        this.SetTempBagSpace();
        this.SetEquipBagSpace();
        this._scrollView.RestrictWithinBounds(false, false, true);
    }
    #endregion

    #region inner value
    /// <summary>
    /// Shared builder for result descriptions; its length is set to 0 before each use.
    /// </summary>
    private StringBuilder sb = new StringBuilder(128);

    private GameObject _btnClose;
    private UILabel _money;
    private UILabel _diamondb;
    private UILabel _diamond;
    private UILabel _runes;
    private UILabel _metals;

    /// <summary>
    /// Both arrays are indexed by bless way 0 to 2, matching the children "0", "1" and "2" found in
    /// Awake.
    /// </summary>
    private UISprite[] _spUnit = new UISprite[3];
    private UILabel[] _lbCost = new UILabel[3];
    private PetBlessButton _btnTmpBag;
    private PetBlessButton _btnEquipBag;
    private PetBlessButton _btnEquipExchange;
    private PetBlessButton _btnBlessPanel;

    private UILabel _lbLuckyValue;
    private UISprite _spLuckyValueBar;

    /// <summary>
    /// Templates cloned with NGUITools.AddChild for bag items, exchange items and grid cells; the
    /// highlight is moved between items.
    /// </summary>
    private GameObject _equipClone;
    private GameObject _exchangeClone;
    private GameObject _selectAni;
    private GameObject _gridClone;
    /// <summary>
    /// Inspector-assigned containers for the three lists, shown one at a time by OnFinishShow.
    /// </summary>
    [SerializeField]
    private GameObject _equipParent;
    [SerializeField]
    private GameObject _tempParent;
    [SerializeField]
    private GameObject _exchangeParent;
    /// <summary>
    /// Template for the grid root that holds each bag's background cells.
    /// </summary>
    [SerializeField]
    private GameObject _equipGridsParent;

    private GameObject _btnChangeAll;
    private GameObject _btnHarvestAll;
    private GameObject _btnPetEquip;
    
    private GameObject _btnChange;
    private GameObject _btnHarvest;
    private GameObject _btnExchange;

    private UILabel _labEquipName;
    private UITexture _texEquipIcon;
    private UILabel _labNeedLv;
    private UILabel _labEquipPlace;
    private List<UILabel> _labAttributeName = new List<UILabel>();
    private List<UILabel> _labAttributeValue = new List<UILabel>();
    /// <summary>
    /// Holds only equipment not worn by a pet, in grid order.
    /// </summary>
    private List<PH_EquipExInfo> _listEquipInfo = new List<PH_EquipExInfo>();
    /// <summary>
    /// Kept in the same order as GameData.mainRole._petTempEquips, which many handlers index with
    /// the same position.
    /// </summary>
    private List<PH_EquipExInfo> _listTempInfo = new List<PH_EquipExInfo>();
    private List<PH_EquipExInfo> _listExchangeInfo = new List<PH_EquipExInfo>();
    
    /// <summary>
    /// -1 means nothing is selected.
    /// </summary>
    private Int32 selectIndex = -1;

    private ExtractResultView resultView;
    /// <summary>
    /// When true, research requests end with 2 instead of 1.
    /// </summary>
    private Boolean autoHarvest = false;

    /// <summary>
    /// 选择的祝福类型
    /// </summary>
    private Int32 blessWay = 0;
    /// <summary>
    /// 选择前一个状态
    /// </summary>
    private Int32 lastState = 0;
    /// <summary>
    /// 当前选择的状态
    /// </summary>
    private Int32 curState = 0;
    /// <summary>
    /// Reset or clamped after lists change size so the visible area stays on the content.
    /// </summary>
    [SerializeField]
    private UIScrollView _scrollView;
    /// <summary>
    /// 是否正在发送
    /// </summary>
    private Boolean isSending = false;
    /// <summary>
    /// 鉴定装备的返回结果
    /// </summary>
    private List<ExtractResultView.ExtractResult> resultList = null;
    /// <summary>
    /// 展示界面有效结果
    /// </summary>
    private List<ExtractResultView.ExtractResult> showResult = null;
    #endregion

    #region inner data
    /// <summary>
    /// Every assignment, even of the same value, redraws the highlight and the detail pane; the
    /// response handlers rely on this to refresh after items shift.
    /// </summary>
    public Int32 SelectIndex
    {
        set
        {
            this.selectIndex = value;
            this.SetSelectAni();
            this.SetSelectedInfo();
        }
        get
        {
            return this.selectIndex;
        }
    }

    #endregion
}
