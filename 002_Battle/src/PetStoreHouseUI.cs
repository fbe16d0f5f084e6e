/*
 * Runs the pet storehouse screen, where the player moves pets between the carried bag (one row of
 * 9 cells) and a paged storehouse (9 cells per page, up to the number of slots the store level
 * unlocks). Start finds the widgets, splits the role's pets into bag and store lists by their
 * position, and builds the bag row; the store row is built by InitStoreGrid, which only
 * OnSelectChange calls in this class. A click selects a cell and shows a selection frame over it.
 * Dragging that frame down from the bag, or up from the store, checks capacity and work state and
 * sends a store (1201) or fetch (1202) request. A successful callBack starts a flying icon, and
 * when Update sees it arrive, both lists and both rows are rewritten. The selected cells,
 * curTranslateDestination, dstPosition and isMoveNow are shared by that whole click → drag →
 * network → Update chain and must stay unchanged between those steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sdk;

/// <summary>
/// Single on-screen instance reachable through GetInstance; it listens to drag, click, touch and
/// network events, which are all routed to the handlers below.
/// </summary>
public class PetStoreHouseUI : UI, DragListener, NetListener, NetListenerEx, TouchListener
{
    /// <summary>
    /// Singleton slot set by the first Awake and cleared in DestroyUI, so OpenUI can tell whether
    /// the panel already exists.
    /// </summary>
    private static PetStoreHouseUI self = null;
    /// <summary>
    /// Direction of the transfer in progress; set in OnMyDragEnd and read again when the flight
    /// animation ends.
    /// </summary>
    private enum Translate_Destination { Translate_To_Bag, Translate_To_Store };
    private string TAG = "宠物仓库UI";
    /// <summary>
    /// Cell count of the bag row and of one store page; also the page size in every store index
    /// calculation (page p starts at (p - 1) * 9).
    /// </summary>
    private int BAG_AND_STORELINE_MAX = 9;

    //移动物体位置相关参数
    private Vector3 dstPosition;
    /// <summary>
    /// Reusable icon that flies from the source cell to the destination cell; hidden and reset to
    /// zero once it arrives.
    /// </summary>
    private GameObject moveObject;
    private GameObject moveIcon;
    /// <summary>
    /// Speed handed to UI_CreateRole.MoveObj each frame while the icon is flying.
    /// </summary>
    private float Speed = 500;
    private float DeltaSpeed = 700;

    //prefabs
    private GameObject bagPrefab;
    private GameObject storePrefab;
    /// <summary>
    /// Selection frames are single shared objects that move to whichever cell is selected; dragging
    /// them is what starts a transfer.
    /// </summary>
    private GameObject bagSelectPrefab;
    private GameObject storeSelectPrefab;

    //背包相关组件
    private GameObject bagContainer;

    private GameObject bagPanel;
    private GameObject bagGrid;
    private UIGrid bagGridUI;


    //仓库相关组件
    private GameObject storeContainer;

    private GameObject storePanel;
    private GameObject storeGrid;
    private UIGrid storeGridUI;
    private GameObject lefePageBtn;
    private GameObject rightPageBtn;
    private UILabel storePageLabelUI;
    private GameObject storePageLabel;
    private GameObject pageBgSpr;

    private UILabel storeAmountLabel;
    private UIPopupList storeSelectPop;

    /// <summary>
    /// 1-based page of the store currently shown; wraps around in UpdateStoreByPage.
    /// </summary>
    private int curStorePage = 1;
    /// <summary>
    /// Ceiling of storeOpenAmount / 9, e.g. 20 open slots give 2 + 1 = 3 pages.
    /// </summary>
    private int curStorePageMax = 1;
    /// <summary>
    /// Number of store slots unlocked by the store level; it caps how many pets the store accepts
    /// and which store cells are shown.
    /// </summary>
    private int storeOpenAmount = 0;//超市已经开放的栏位数
    private bool isBagGridReposition = false;
    private bool isStoreGridReposition = false;

    //宠物数据-----------
    private List<Pet> allPetLists;
    /// <summary>
    /// Store pets in display order; page p shows the entries (p - 1) * 9 to (p - 1) * 9 + 8, and
    /// OnSelectChange may replace this list with a reordered copy.
    /// </summary>
    private List<Pet> petsInStore;//仓库宠物
    /// <summary>
    /// Bag pets in cell order; cell i of the bag row shows entry i, so the list never holds more
    /// than 9.
    /// </summary>
    private List<Pet> petsInBag;//背包宠物


    //宠物详情组件-------
    private GameObject petDetailsContainer;
    private string[] optionNames = null;
    /// <summary>
    /// The 9 bag cells created once in InitBagGrid; their UILink.MySprite holds the pet shown, or
    /// null for an empty cell.
    /// </summary>
    private List<GameObject> bagLineCells = null;
    /// <summary>
    /// The 9 store cells, created once on the first InitStoreGrid and reused for every page;
    /// storeTimeLabels and storeLinks are kept in the same index order.
    /// </summary>
    private List<GameObject> storeLineCells = null;
    private List<UILabel> storeTimeLabels = null;
    private List<UILink> storeLinks = null;
    private float distance;
    private float startTime;

    /// <summary>
    /// Currently selected bag cell (null if none); it is both the selection state and the source of
    /// a bag-to-store transfer.
    /// </summary>
    private GameObject lastClickBag;
    /// <summary>
    /// Currently selected store cell object (the parent of its Sprite-Store child); it is the
    /// source of a store-to-bag transfer.
    /// </summary>
    private GameObject lastClickStore;

    /// <summary>
    /// Start point of the flight, captured in InitMoveObject and passed to MoveObj together with
    /// startTime.
    /// </summary>
    private Vector3 moveFrom;
    /// <summary>
    /// True while the icon is flying; clicks and drags are ignored until Update finishes the
    /// transfer.
    /// </summary>
    private bool isMoveNow = false;

    //拖动选中相关参数----
    private Translate_Destination curTranslateDestination;
    /// <summary>
    /// Mouse positions at drag start and end; only the vertical direction and a minimum distance of
    /// 5 pixels are used to accept a transfer.
    /// </summary>
    private Vector2 start;
    private Vector2 end;

    private string lastSelect;
    private string curSelect;
    private bool isSelecting = false;

    //Clone-------
    /*
     * Child-Bag  背包prefabs  
     * Child-Move 移动prefabs  
     * Child-Store 仓库prefabs
     * Spr-Bag-Select 背包选中框
     * Spr-Store-Select 仓库选中框
    */
    //-----------------
    public static PetStoreHouseUI GetInstance()
    {
        // Null until a panel has woken up, and again after DestroyUI.
        return self;
    }

    /// <summary>
    /// Opens the panel: when no instance exists, the prefab is instantiated under the UI root and
    /// its Awake fills self; otherwise the hidden panel is reactivated. In both cases it is then
    /// registered with UIManager.
    /// </summary>
    public static UI OpenUI(int id, UI preUI, object objEx = null)
    {
        if (GetInstance() == null)
        {
            GameObject ui = UIManager.MakeUI("UI/Prefabs/PetHome/Panel-PetStoreHouse", GameRoot.root_AllUI);
            ui.name = "Panel-PetStoreHouse";
        }
        else
        {
            GetInstance().gameObject.SetActive(true);
        }
        UIManager.UISet(id, self, preUI);
        return self;
    }

    void Awake()
    {
        // Only the first instance takes the singleton slot and registers for drag events;
        // DestroyUI undoes both.
        if (!self)
        {
            self = this;
            DragCenter.RegisterListener(self);
        }
    }

    /// <summary>
    /// Order matters: widgets must be found before data is read, and the bag pets must be split out
    /// before InitBagGrid binds them to cells.
    /// </summary>
    void Start()
    {
        ObtainGameObject();
        InitData();
        InitSelectItems();
        InitBagGrid();
    }

    private void InitData()
    {
        // The same page calculation is repeated in InitStoreGrid, so a store level change takes
        // effect whenever the grid is rebuilt.
        storeOpenAmount = GameData.mainRole.PetHome.GetStorePetAmountByStoreLv();
        Print.printString("--------- > InitData->>>>>>>>>>storeOpenAmount = " + storeOpenAmount);
        // Integer ceiling: 18 slots give 2 + 0 = 2 pages, and 19 give 2 + 1 = 3.
        curStorePageMax = storeOpenAmount / BAG_AND_STORELINE_MAX +
                     (storeOpenAmount % BAG_AND_STORELINE_MAX == 0 ? 0 : 1);
        Print.printString("<<<<<<<<<<<<<<<<<<<< > InitData->>>>>>>>>>curStorePageMax = " + curStorePageMax);
        allPetLists = GameData.mainRole.Pets;
        petsInBag = new List<Pet>();
        petsInStore = new List<Pet>();
        // Pets whose position is neither bag nor store, and null entries, stay in neither list and
        // are never shown here.
        for (int i = 0; allPetLists != null && i < allPetLists.Count; i++)
        {
            if (allPetLists[i] != null)
            {
                if (allPetLists[i].Position_Pet == Position_Pet.Position_InBag)
                {
                    petsInBag.Add(allPetLists[i]);
                }
                else if (allPetLists[i].Position_Pet == Position_Pet.Position_InStore)
                {
                    petsInStore.Add(allPetLists[i]);
                }
            }
        }
    }

    /// <summary>
    /// Looks up every child by a fixed name under the panel prefab, so renaming a child in the
    /// prefab breaks this lookup and the code that uses it.
    /// </summary>
    private void ObtainGameObject()
    {
        Transform cloneTransform = gameObject.transform.FindChild("Child-Clone");
        bagPrefab = cloneTransform.FindChild("Child-Bag").gameObject;
        storePrefab = cloneTransform.FindChild("Child-Store").gameObject;
        moveObject = cloneTransform.FindChild("Child-Move").gameObject;
        moveIcon = moveObject.transform.FindChild("Tex-Icon").gameObject;
        bagSelectPrefab = cloneTransform.FindChild("Spr-Bag-Select").gameObject;
        Print.printString(TAG + " bagSelectPrefab = " + bagSelectPrefab);
        storeSelectPrefab = cloneTransform.FindChild("Spr-Store-Select").gameObject;

        //Bag
        bagContainer = gameObject.transform.FindChild("Spr-PetBag").gameObject;
        bagPanel = bagContainer.transform.FindChild("Panel-BagList").gameObject;
        bagGrid = bagPanel.transform.FindChild("Grid").gameObject;
        bagGridUI = bagGrid.GetComponent<UIGrid>();

        //Store
        storeContainer = gameObject.transform.FindChild("Spr-StoreHouse").gameObject;
        storePanel = storeContainer.transform.FindChild("Panel-StoreList").gameObject;
        storeGrid = storePanel.transform.FindChild("Grid").gameObject;
        storeGridUI = storeGrid.GetComponent<UIGrid>();
        lefePageBtn = storeContainer.transform.FindChild("Btn-StoreLeft").gameObject;
        rightPageBtn = storeContainer.transform.FindChild("Btn-StoreRight").gameObject;
        storePageLabel = storeContainer.transform.FindChild("Label-StorePage").gameObject;
        storePageLabelUI = storePageLabel.GetComponent<UILabel>();
        pageBgSpr = storeContainer.transform.FindChild("Spr-PageBag").gameObject;

        //Others
        Transform popuTransform = gameObject.transform.FindChild("Panel-Popu");
        storeAmountLabel = popuTransform.FindChild("Label-SelectAmount").gameObject.GetComponent<UILabel>();
        storeSelectPop = popuTransform.FindChild("SelectPop").gameObject.GetComponent<UIPopupList>();

        //PetDetails
        petDetailsContainer = gameObject.transform.FindChild("Panel-Pet-Details").gameObject;
    }

    /// <summary>
    /// Touch registration follows the panel's active state, so a hidden panel gets no touch events.
    /// </summary>
    void OnEnable()
    {
        TouchCenter.registerListener(this);
    }

    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    /// <summary>
    /// Creates all 9 bag cells up front, binding the first petsInBag.Count of them and leaving the
    /// rest empty, then lays the grid out once.
    /// </summary>
    private void InitBagGrid()
    {
        bagLineCells = new List<GameObject>();
        GameObject obj;
        UILink link = null;
        for (int i = 0; i < BAG_AND_STORELINE_MAX; i++)
        {
            obj = NGUITools.AddChild(bagGrid, bagPrefab);
            // Cell names carry a 4-digit zero-padded index, e.g. Child-Bag-0003, which
            // FindDstPosition relies on to find the next free bag cell by name.
            obj.name = "Child-Bag-" + Sdk.Tools.addPrefix(i, "0", 4);
            link = obj.GetComponent<UILink>();
            if (petsInBag != null
                && i < petsInBag.Count
                && petsInBag[i] != null)
            {
                link.MySprite = petsInBag[i];
            }
            InitBagCell(obj);
            obj.SetActive(true);
            bagLineCells.Add(obj);
        }
        bagGridUI.Reposition();
    }

    /// <summary>
    /// Shows or hides one bag cell's name, icon and level from the pet in its UILink; the battle
    /// marker appears only for a pet that is in the lineup. Callers change MySprite first and then
    /// call this to refresh.
    /// </summary>
    private void InitBagCell(GameObject bagCell)
    {
        GameObject labelName = bagCell.transform.FindChild("Lab-Name").gameObject;
        GameObject iconTex = bagCell.transform.FindChild("Tex-Icon").gameObject;
        GameObject labelLv = bagCell.transform.FindChild("Lab-Lv").gameObject;
        GameObject spriteBattle = bagCell.transform.FindChild("Sprite-Battle").gameObject;
        UILink link = bagCell.GetComponent<UILink>();
        if (link.MySprite != null)
        {
            Pet pet = (Pet)link.MySprite;
            Sdk.Tools.setLabelText(labelName, pet.NameContainColor);
            Sdk.Tools.setTextureContent(iconTex, pet.IconPath);
            Sdk.Tools.setLabelText(labelLv, "Lv." + pet.PetLv.ToString());
            labelName.SetActive(true);
            iconTex.SetActive(true);
            labelLv.SetActive(true);
            if (pet.isInLineUp())
            {
                spriteBattle.SetActive(true);
            }
            else
            {
                spriteBattle.SetActive(false);
            }
        }
        else
        {
            labelName.SetActive(false);
            iconTex.SetActive(false);
            labelLv.SetActive(false);
            spriteBattle.SetActive(false);
        }
    }

    /// <summary>
    /// Rebinds the store row for page 1 from the start of petsInStore; the cells are created only
    /// on the first call and reused afterwards. Cells past storeOpenAmount are hidden, e.g. with 5
    /// open slots, cells 5 to 8 are inactive.
    /// </summary>
    private void InitStoreGrid()
    {
        storeOpenAmount = GameData.mainRole.PetHome.GetStorePetAmountByStoreLv();
        Print.printString("--------- > InitData->>>>>>>>>>storeOpenAmount = " + storeOpenAmount);
        curStorePageMax = storeOpenAmount / BAG_AND_STORELINE_MAX +
                                      (storeOpenAmount % BAG_AND_STORELINE_MAX == 0 ? 0 : 1);
        curStorePage = 1;
        lastClickStore = null;
        // With a single page the page buttons, label and background are hidden, so
        // UpdateStoreByPage has nothing to flip.
        if (curStorePageMax == 1)
        {
            lefePageBtn.SetActive(false);
            rightPageBtn.SetActive(false);
            storePageLabel.SetActive(false);
            pageBgSpr.SetActive(false);
        }
        else
        {
            lefePageBtn.SetActive(true);
            rightPageBtn.SetActive(true);
            storePageLabel.SetActive(true);
            pageBgSpr.SetActive(true);
            storePageLabelUI.text = curStorePage +"/"+ curStorePageMax; 
        }

        //gen petlist of current page
        GameObject obj;
        List<Pet> sdkPets = new List<Pet>();
        if (petsInStore != null
            && curStorePage > 0)
        {
            for (int i = 0; i < petsInStore.Count; i++)
            {
                if (i < curStorePage * 9
                    && i > (curStorePage - 1) * 9)
                {
                    sdkPets.Add(petsInStore[i]);
                }
            }

        }

        // Cells are created once, and the time label and UILink of each cell are cached at the
        // same index for Update and InitStoreCell.
        if (storeLineCells == null)
        {
            storeLineCells = new List<GameObject>();
            storeTimeLabels = new List<UILabel>();
            storeLinks = new List<UILink>();
            for (int i = 0; i < BAG_AND_STORELINE_MAX; i++)
            {
                obj = NGUITools.AddChild(storeGrid, storePrefab);
                obj.name = "Child-Store-" + Sdk.Tools.addPrefix(i, "0", 4);
                storeLineCells.Add(obj);
                GameObject timeObj = obj.transform.FindChild("Label-Time").gameObject;
                storeTimeLabels.Add(timeObj.GetComponent<UILabel>());
                storeLinks.Add(storeLineCells[i].GetComponent<UILink>());
            }
        }
        // Binds slot i to petsInStore[i], since curStorePage was just reset to 1 and the page
        // offset is 0.
        for (int i = 0; i < BAG_AND_STORELINE_MAX; i++)
        {
            if (i < petsInStore.Count)
            {
                storeLinks[i].MySprite = petsInStore[i];
            }
            if (i < storeOpenAmount)
            {
                storeLineCells[i].SetActive(true);
            }
            else
            {
                storeLineCells[i].SetActive(false);
            }
            InitStoreCell(storeLineCells[i], i);
        }
        storeGridUI.Reposition();
    }

    /// <summary>
    /// Refreshes one store cell from the pet in its UILink. A working pet in the store gets a time
    /// label: red with the remaining time while its timer runs, and green with a finished text once
    /// the timer is out or missing. Update repeats this logic every frame.
    /// </summary>
    private void InitStoreCell(GameObject storeCell, int index)
    {
        GameObject labelName = storeCell.transform.FindChild("Label-Name").gameObject;
        GameObject labelLv = storeCell.transform.FindChild("Label-Lv").gameObject;
        GameObject labelDetails = storeCell.transform.FindChild("Label-Details").gameObject;
        GameObject iconTex = storeCell.transform.FindChild("Tex-Icon").gameObject;
        UILink link = storeCell.GetComponent<UILink>();
        Print.printString("InitStoreCell -- > storeCell.name =  " + storeCell.name
                         + "link.MySprite  = " + link.MySprite);
        if (link.MySprite != null)
        {
            Pet pet = (Pet)link.MySprite;
            Sdk.Tools.setLabelText(labelName, pet.NameContainColor);
            Sdk.Tools.setTextureContent(iconTex, pet.IconPath);
            Sdk.Tools.setLabelText(labelLv, "Lv." + pet.PetLv.ToString());
            Print.printString("pet.StateWork  = " + pet.CurState);
            if (pet.Position_Pet == Position_Pet.Position_InStore
                && pet.CurState != Pet.Pet_STATE.State_Free)
            {
                // An exploring pet has no timer of its own; its time comes from the first explore
                // team whose pet list contains it, and if no team matches, the label keeps its
                // previous text.
                if (pet.CurState == Pet.Pet_STATE.State_Explore)
                {
                    for (int j = 0; (PetExplore.ExploreTeams != null) && j < PetExplore.ExploreTeams.Count; j++)
                    {
                        if (PetExplore.ExploreTeams[j] != null
                            && PetExplore.ExploreTeams[j].pets != null
                            && PetExplore.ExploreTeams[j].pets.Contains(pet))
                        {
                            if (PetExplore.ExploreTeams[j].MyTime_ExploreEnd == null
                            || PetExplore.ExploreTeams[j].MyTime_ExploreEnd.IsTimeOut)
                            {

                                // The bracketed hex values are NGUI colour tags that tint the text
                                // that follows them.
                                storeTimeLabels[index].text = "[a0ff00]" + pet.GetWorkName(pet.CurState) + "完毕";
                            }
                            else
                            {
                                storeTimeLabels[index].text = "[e30c0c]" + pet.GetWorkName(pet.CurState)
                                     + PetExplore.ExploreTeams[j].MyTime_ExploreEnd.GetTimeStr(3);
                            }
                            break;
                        }
                    }
                }
                else
                { //另一种类型的工作中状态
                    if (pet.MyTime_WorkState != null
                            && !pet.MyTime_WorkState.IsTimeOut)
                    {
                        storeTimeLabels[index].text = "[e30c0c]" + pet.GetWorkName(pet.CurState) + pet.MyTime_WorkState.GetTimeStr(3);
                    }
                    else//工作完毕
                    {
                        storeTimeLabels[index].text = "[a0ff00]" + pet.GetWorkName(pet.CurState) + "完毕";
                    }
                }
                storeTimeLabels[index].gameObject.SetActive(true);
            }
            else
            {
                storeTimeLabels[index].gameObject.SetActive(false);
            }

            labelName.SetActive(true);
            iconTex.SetActive(true);
            labelLv.SetActive(true);
            labelDetails.SetActive(true);
        }
        else
        {
            labelName.SetActive(false);
            iconTex.SetActive(false);
            labelLv.SetActive(false);
            storeTimeLabels[index].gameObject.SetActive(false);
            labelDetails.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the category popup with an "all" entry first and then one entry per name from
    /// Pet.GetEthnicNames; OnSelectChange matches the selected text against these names.
    /// </summary>
    private void InitSelectItems()
    {
        optionNames = Pet.GetEthnicNames();
        if (storeSelectPop)
        {
            storeSelectPop.items.Add("全部");
            if (optionNames != null)
            {
                for (int i = 0; i < optionNames.Length; i++)
                {
                    storeSelectPop.items.Add(optionNames[i]);
                }
            }
        }
    }

    /// <summary>
    /// Fills the shared details panel for one pet and shows it; Button-CloseDetails hides it again.
    /// </summary>
    private void UpdatePetDetails(Pet pet)
    {
        GameTools.InitPetDetailsView(petDetailsContainer, pet);
        petDetailsContainer.SetActive(true);
    }

    /// <summary>
    /// Unregisters the drag listener and clears self, so the next OpenUI builds a new panel instead
    /// of reusing this one.
    /// </summary>
    public override void DestroyUI()
    {
        PetHome.RecoverMainCamera();
        DragCenter.UnRegisterListener(this);
        base.DestroyUI();
        self = null;
    }

    /// <summary>
    /// Runs every frame: it applies a requested grid layout, advances the flying icon and finishes
    /// the transfer when it lands, and refreshes the countdown labels on the store cells.
    /// </summary>
    void Update()
    {
        //--------------------------------------

        if (isBagGridReposition)
        {
            if (bagGridUI != null)
            {
                bagGridUI.repositionNow = true;
            }
            isBagGridReposition = false;
        }
        // MoveObj moves the icon from moveFrom toward dstPosition based on startTime and Speed; it
        // returning true is what ends the flight and applies the transfer.
        if (isMoveNow && UI_CreateRole.MoveObj(moveObject.transform, moveFrom, dstPosition, startTime, Speed))
        {
            isMoveNow = false;
            moveObject.SetActive(false);
            moveObject.transform.localPosition = Vector3.zero;
            // The destination side is updated first because it only reads the pet from the source
            // cell; the source side then rebinds its cells, which would change what that cell
            // holds. Calling Set*Select with the current selection toggles it off and puts the
            // cell back in place.
            if (curTranslateDestination == Translate_Destination.Translate_To_Bag)
            {
                UpdateBagByOperate();
                UpdateStoreByOperate();
                SetStoreSelect(lastClickStore);
            }
            else
            {
                UpdateStoreByOperate();
                UpdateBagByOperate();
                SetBagSelect(lastClickBag);
            }
        }
        //store倒计时刷新
        if (storeLinks != null
            && storeTimeLabels != null)
        {
            for (int i = 0; i < storeTimeLabels.Count; i++)
            {
                if (storeTimeLabels[i] != null
                    && storeLinks[i] != null)
                {
                    if (storeLinks[i].MySprite != null)
                    {
                        Pet pet = (Pet)storeLinks[i].MySprite;
                        if (pet.Position_Pet == Position_Pet.Position_InStore
                            && pet.CurState != Pet.Pet_STATE.State_Free)
                        {
                            if (pet.CurState == Pet.Pet_STATE.State_Explore)
                            {
                                for (int j = 0; (PetExplore.ExploreTeams != null) && j < PetExplore.ExploreTeams.Count; j++)
                                {
                                    if (PetExplore.ExploreTeams[j] != null
                                        && PetExplore.ExploreTeams[j].pets != null
                                        && PetExplore.ExploreTeams[j].pets.Contains(pet))
                                    {
                                        if (PetExplore.ExploreTeams[j].MyTime_ExploreEnd == null
                                        || PetExplore.ExploreTeams[j].MyTime_ExploreEnd.IsTimeOut)
                                        {

                                            storeTimeLabels[i].text = "[a0ff00]" + pet.GetWorkName(pet.CurState) + "完毕";
                                            break;
                                        }
                                        else
                                        {

                                            storeTimeLabels[i].text = "[e30c0c]" + pet.GetWorkName(pet.CurState)
                                                 + PetExplore.ExploreTeams[j].MyTime_ExploreEnd.GetTimeStr(3);
                                            break;
                                        }

                                    }
                                }
                            }
                            else
                            { //另一种类型的工作中状态
                                if (pet.MyTime_WorkState != null
                                        && !pet.MyTime_WorkState.IsTimeOut)
                                {
                                    storeTimeLabels[i].text = "[e30c0c]" + pet.GetWorkName(pet.CurState) + pet.MyTime_WorkState.GetTimeStr(3);
                                }
                                else//工作完毕
                                {
                                    storeTimeLabels[i].text = "[a0ff00]" + pet.GetWorkName(pet.CurState) + "完毕";
                                }
                            }
                            storeTimeLabels[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            storeTimeLabels[i].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        storeTimeLabels[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies a finished transfer to the bag list and row. Into the bag, the pet is appended, e.g.
    /// with 3 pets it becomes entry 3 and fills cell 3. Out of the bag, the selected cell's entry
    /// is removed and every later cell shifts left by one.
    /// </summary>
    private void UpdateBagByOperate()
    {
        Pet pet = null;
        if (curTranslateDestination == Translate_Destination.Translate_To_Bag)
        {
            pet = (Pet)lastClickStore.GetComponent<UILink>().MySprite;
            petsInBag.Add(pet);
            pet.Position_Pet = Position_Pet.Position_InBag;
            // The appended pet lands in cell Count - 1; FindDstPosition refused the move when the
            // bag already had 9 pets, so this index stays within the 9 cells.
            bagLineCells[petsInBag.Count - 1].GetComponent<UILink>().MySprite = pet;
            InitBagCell(bagLineCells[petsInBag.Count - 1]);
        }
        else
        {
            pet = (Pet)lastClickBag.GetComponent<UILink>().MySprite;
            int index = 0;
            // The list index is the position of the selected cell in bagLineCells, since bag cell
            // i always shows petsInBag[i].
            for (int i = 0; i < bagLineCells.Count; i++)
            {
                if (bagLineCells[i].Equals(lastClickBag))
                {
                    index = i;
                    break;
                }
            }
            petsInBag.RemoveAt(index);
            pet.Position_Pet = Position_Pet.Position_InStore;
            // Only cells from the removed index on change, e.g. removing index 1 of 5 moves pets 2
            // to 4 into cells 1 to 3 and empties cell 4.
            for (int i = 0; i < bagLineCells.Count; i++)
            {
                if (i >= index)
                {
                    if (i < petsInBag.Count)
                    {
                        bagLineCells[i].GetComponent<UILink>().MySprite = petsInBag[i];
                    }
                    else
                    {
                        bagLineCells[i].GetComponent<UILink>().MySprite = null;
                    }
                    InitBagCell(bagLineCells[i]);
                }
            }
        }
    }

    /// <summary>
    /// Applies a finished transfer to the store list and the visible page. When a pet is fetched,
    /// it is removed from petsInStore and the cells from the selected slot on are rebound. When a
    /// pet is stored, it goes into slot 0 of the current page, where FindDstPosition aimed the
    /// flying icon.
    /// </summary>
    private void UpdateStoreByOperate()
    {
        Pet pet = null;
        if (curTranslateDestination == Translate_Destination.Translate_To_Bag)
        {
            pet = (Pet)lastClickStore.GetComponent<UILink>().MySprite;
            int index = 0;
            // A fetched pet has its lineup position reset before it leaves the store.
            pet.ResetLineUpPos();
            for (int i = 0; i < storeLineCells.Count; i++)
            {
                if (storeLineCells[i].Equals(lastClickStore))
                {
                    index = i;
                    break;
                }
            }
            // The selected cell's slot plus the page offset gives its list index, e.g. slot 3 on
            // page 2 is 3 + 9 = 12.
            Print.printString("index = " + index + "  index + (curStorePage - 1) * " + BAG_AND_STORELINE_MAX +
                " = " + (index + (curStorePage - 1) * BAG_AND_STORELINE_MAX)
                + "  (curStorePage - 1) * "+ BAG_AND_STORELINE_MAX +") = " + (curStorePage - 1) * BAG_AND_STORELINE_MAX);
            Print.printString("原长度 -- > petsInStore.Count = " + petsInStore.Count);
            // If that computed index is past the end of the list, the pet is removed by reference
            // instead of by index.
            if (index + (curStorePage - 1) * BAG_AND_STORELINE_MAX >= petsInStore.Count)//超过页面长度   <针对 顺着点击的连续出右侧的gridin >
            {
                petsInStore.Remove(pet);
            }
            else//正常情况
            {
                petsInStore.RemoveAt(index + (curStorePage - 1) * BAG_AND_STORELINE_MAX);
            }
            // Tells PetHome that the pet moves between the free and stand states; the argument
            // order is reversed when a pet is stored below.
            PetHome.ChangePetHomeAgent(pet, Pet.Pet_STATE.State_Free, Pet.Pet_STATE.STATUS_Stand);
            Print.printString("后长度 -- > petsInStore.Count = " + petsInStore.Count);
            // Only visible cells from the removed slot onward are rebound, e.g. removing slot 2 of
            // page 1 shows entries 2 to 7 in slots 2 to 7 and empties the last used slot.
            for (int i = 0; i < storeLineCells.Count; i++)
            {
                if (storeLineCells[i].activeSelf)
                {
                    Print.printString(" 刷新 仓库 -- > i = " + i + "  index -- > " + index);
                    if (i >= index)
                    {
                        Print.printString("petsInStore.Count = " + petsInStore.Count + " i + (curStorePage - 1) * "+ BAG_AND_STORELINE_MAX + " = " + (i + (curStorePage - 1) * BAG_AND_STORELINE_MAX));

                        if (i + (curStorePage - 1) * BAG_AND_STORELINE_MAX < petsInStore.Count)
                        {
                            storeLineCells[i].GetComponent<UILink>().MySprite = petsInStore[i + (curStorePage - 1) * BAG_AND_STORELINE_MAX];
                        }
                        else
                        {
                            storeLineCells[i].GetComponent<UILink>().MySprite = null;
                        }
                    }
                    InitStoreCell(storeLineCells[i], i);
                }
            }
        }
        else
        {
            Print.printString("----加入仓库");
            pet = (Pet)lastClickBag.GetComponent<UILink>().MySprite;
            Print.printString("----加入仓库 pet = " + (pet == null ? "null" : pet.Name));
            pet.Position_Pet = Position_Pet.Position_InStore;
            PetHome.ChangePetHomeAgent(pet, Pet.Pet_STATE.STATUS_Stand, Pet.Pet_STATE.State_Free);
            // With an empty store the pet simply becomes entry 0 in cell 0.
            if (petsInStore.Count == 0)
            {
                Print.printString("仓库宠物长度---- > 0");
                petsInStore.Add(pet);
                storeLineCells[0].GetComponent<UILink>().MySprite = pet;
                InitStoreCell(storeLineCells[0], 0);
            }
            else
            {
                Print.printString("仓库宠物长度---- > " + petsInStore.Count);
                int startIndex = (curStorePage - 1) * BAG_AND_STORELINE_MAX;
                // If slot 0 of the page is empty, the pet is appended to the list and shown there
                // without shifting anything else.
                if (storeLineCells[0].GetComponent<UILink>().MySprite == null)
                {
                    storeLineCells[0].GetComponent<UILink>().MySprite = pet;
                    petsInStore.Add(pet);
                    InitStoreCell(storeLineCells[0], 0);
                }
                else
                {
                    // Otherwise the pet is inserted at the first index of the current page, e.g.
                    // index 9 on page 2, and the whole page is rebound so that the existing pets
                    // shift one slot right.
                    petsInStore.Insert(startIndex, pet);
                    Print.printString("宠物长度---- > " + petsInStore.Count);
                    for (int i = 0; i < storeLineCells.Count; i++)
                    {
                        // Slots whose list index reaches storeOpenAmount are emptied even if the
                        // list still has entries there.
                        if (i + startIndex < storeOpenAmount)
                        {
                            if (i + startIndex < petsInStore.Count)
                            {
                                Print.printString(" i +point = " + (i + startIndex) + "petsInStore.count = " + petsInStore.Count);
                                storeLineCells[i].GetComponent<UILink>().MySprite = petsInStore[i + startIndex];
                            }
                            else
                            {
                                storeLineCells[i].GetComponent<UILink>().MySprite = null;
                            }
                        }
                        else
                        {
                            storeLineCells[i].GetComponent<UILink>().MySprite = null;
                        }
                        InitStoreCell(storeLineCells[i], i);
                    }
                }
            }

        }
    }

    /// <summary>
    /// Flips the store page with wrap-around: right from the last page goes to page 1, and left
    /// from page 1 goes to the last page, e.g. 3 → 1 and 1 → 3 with 3 pages. Nothing happens when
    /// there is only one page.
    /// </summary>
    private void UpdateStoreByPage(bool isAddPage)
    {
        if (curStorePageMax == 1)
        {
            return;
        }
        if (isAddPage)
        {
            curStorePage++;
            if (curStorePage > curStorePageMax)
            {
                curStorePage = 1;
            }
        }
        else
        {
            curStorePage--;
            if (curStorePage <= 0)
            {
                curStorePage = curStorePageMax;
            }
        }
        storePageLabelUI.text = curStorePage + "/" + curStorePageMax;
        UpdateCurStorePageContent();
    }

    /// <summary>
    /// Rebinds every store cell to the current page. A cell is shown only when its list index (slot
    /// + (page - 1) * 9) is below storeOpenAmount, e.g. with 20 open slots, page 3 shows slots 0
    /// and 1 and hides slots 2 to 8.
    /// </summary>
    private void UpdateCurStorePageContent()
    {
        Print.printString("<><><><><><><><><>UpdateCurStorePageContent<><><><><><><>curStorePage = " + curStorePage);
        for (int i = 0; i < storeLineCells.Count; i++)
        {
            if (i + (curStorePage - 1) * BAG_AND_STORELINE_MAX < storeOpenAmount)
            {
                if (i + (curStorePage - 1) * BAG_AND_STORELINE_MAX < petsInStore.Count)
                {
                    storeLineCells[i].GetComponent<UILink>().MySprite = petsInStore[i + (curStorePage - 1) * BAG_AND_STORELINE_MAX];
                }
                else
                {
                    storeLineCells[i].GetComponent<UILink>().MySprite = null;
                }
                InitStoreCell(storeLineCells[i], i);
                storeLineCells[i].SetActive(true);
            }
            else
            {
                storeLineCells[i].SetActive(false);
            }
        }
    }
    #region DragListener
    /// <summary>
    /// Handles every click on the panel. It returns false while a network request is still waiting
    /// and swallows clicks while the icon is flying. The return value tells DragCenter whether the
    /// click was handled.
    /// </summary>
    public bool OnMyClick(GameObject obj)
    {
        Print.printString("PetStoreHouseUI --- > obj.name = " + obj.name);
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }
        if (isMoveNow)
        {
            return true;
        }

        // Any click that is not on a bag cell or the bag frame cancels the bag selection, and the
        // next check does the same for the store, so only one of the two usually stays selected.
        if (!obj.name.StartsWith("Child-Bag") && !obj.name.Equals("Spr-Bag-Select"))//取消 背包中被选择项
        {
            SetBagSelect(lastClickBag);
        }
        if (!obj.name.Equals("Sprite-Store")
            && !obj.name.Equals("Spr-Store-Select"))//取消仓库中被选择项
        {
            SetStoreSelect(lastClickStore);
        }
        // Empty bag cells cannot be selected, but the click still counts as handled.
        if (obj.name.StartsWith("Child-Bag")) //选中背包宠物
        {
            if (obj.GetComponent<UILink>().MySprite != null)
            {
                SetBagSelect(obj);
                Print.printString("///////////////////////////---" + lastClickBag + "-----//////////////////////");
            }
            return true;
        }
        else if (obj.name.Equals("Sprite-Store"))//选中仓库宠物
        {
            if (obj.transform.parent.GetComponent<UILink>().MySprite != null)
            {
                SetStoreSelect(obj.transform.parent.gameObject);
            }
            return true;
        }
        else if (obj.name.Equals("Btn-Close")) //关闭
        {
            DestroyUI();
            return true;
        }
        else if (obj.name.Equals("Btn-StoreLeft"))//翻页页
        {
            UpdateStoreByPage(false);
            return true;
        }
        else if (obj.name.Equals("Btn-StoreRight"))//翻页页
        {
            UpdateStoreByPage(true);
        }
        else
        {
            // Clicking a selection frame without dragging it clears that selection.
            if (obj.Equals(bagSelectPrefab)
                || obj.Equals(storeSelectPrefab))//选中仓库中的宠物
            {
                if (isMoveNow) { return true; }
                if (obj.Equals(bagSelectPrefab))
                {
                    SetBagSelect(lastClickBag);
                }
                else
                {
                    SetStoreSelect(lastClickStore);
                }
                return true;
            }
            else if (obj.name.Equals("Label-Details")) //详情
            {
                Transform tr = obj.transform.parent;
                UpdatePetDetails((Pet)tr.GetComponent<UILink>().MySprite);
                return true;
            }
            else if (obj.name.Equals("Button-CloseDetails")) //关闭宠物详情界面
            {
                if (petDetailsContainer != null)
                {
                    petDetailsContainer.SetActive(false);
                }
                return true;
            }
        }
        return false;
    }

    public bool OnMyPress(GameObject obj)
    {
        return false;
    }

    /// <summary>
    /// Puts the flying icon over the source cell and shows it with that pet's icon. Position: local
    /// positions of the cell's last child whose name starts with "Sprite" and of its ancestors are
    /// summed, four levels for x and five for y, to reach the icon's coordinate space, so this
    /// depends on the cells staying at that depth in the hierarchy.
    /// </summary>
    private void InitMoveObject(GameObject startObject)
    {
        Print.printString("-=-=-=-=-=-=-=-=-=-=-=-=-=-" + startObject + "-=-=-=-=-=-=-=-=-=-=-=-=-=-");
        if (startObject != null)
        {
            float x = 0;
            float y = 0;
            Transform spr = null;
            foreach (Transform tr in startObject.transform)
            {
                if (tr.name.StartsWith("Sprite"))
                {
                    spr = tr;
                }
            }

            if (spr != null)
            {
                x = spr.localPosition.x + spr.parent.localPosition.x + 
                spr.parent.parent.localPosition.x + spr.parent.parent.parent.localPosition.x;
                y = spr.localPosition.y + spr.parent.localPosition.y +
                spr.parent.parent.localPosition.y + spr.parent.parent.parent.localPosition.y +
                spr.parent.parent.parent.parent.localPosition.y;
                if (moveObject != null)
                {
                    moveObject.transform.localPosition = new Vector3(x, y, startObject.transform.localPosition.z);
                    moveFrom = moveObject.transform.localPosition;
                    UILink link = startObject.GetComponent<UILink>();
                    if (link.MySprite != null)
                    {
                        Sdk.Tools.setTextureContent(moveIcon, ((Pet)link.MySprite).IconPath);
                    }
                    moveObject.SetActive(true);
                }

            }

        }
    }

    /// <summary>
    /// Returns where the flying icon should land: the next free bag cell, found by name, or store
    /// slot 0 of the current page. When the target is full, it shows an alert and returns
    /// Vector3.zero, which OnMyDragEnd reads as "no transfer".
    /// </summary>
    private Vector3 FindDstPosition(Translate_Destination destination)
    {
        Transform objTran;
        if (destination == Translate_Destination.Translate_To_Bag)
        {
            // A full bag means 9 pets, since the bag row has exactly BAG_AND_STORELINE_MAX cells.
            if (petsInBag.Count == BAG_AND_STORELINE_MAX) // 携带宠物满载
            {
                UI_Alert.ShowAlert("超过携带宠物上限，不能随身携带", 1);
            }
            else
            {
                // The next free bag cell is the one whose index equals the current pet count, e.g.
                // Child-Bag-0004 when 4 pets are carried.
                objTran = bagGrid.transform.FindChild("Child-Bag-" + Sdk.Tools.addPrefix(petsInBag.Count, "0", 4));

                float x = 0;
                float y = 0;
                x = objTran.FindChild("Sprite").localPosition.x;
                x += objTran.localPosition.x + objTran.parent.localPosition.x + objTran.parent.parent.localPosition.x;
                y = objTran.FindChild("Sprite").localPosition.y;
                y += objTran.localPosition.y + objTran.parent.localPosition.y
                     + objTran.parent.parent.localPosition.y + objTran.parent.parent.parent.localPosition.y;
                return new Vector3(x, y, moveObject.transform.localPosition.z);
            }


        }
        else //放入仓库
        {
            // The store is full when it holds as many pets as there are open slots, regardless of
            // the page shown.
            if (petsInStore.Count == storeOpenAmount) // 没有空余栏位
            {
                UI_Alert.ShowAlert("当前仓库只能存放[e30c0c]" + storeOpenAmount + "只宠物", 1);
            }
            else
            {
                objTran = storeLineCells[0].transform;

                float x = 0;
                float y = 0;
                x = objTran.FindChild("Sprite-Store").localPosition.x;
                x += objTran.localPosition.x + objTran.parent.localPosition.x + objTran.parent.parent.localPosition.x;
                y = objTran.FindChild("Sprite-Store").localPosition.y;
                y += objTran.localPosition.y + objTran.parent.localPosition.y
                     + objTran.parent.parent.localPosition.y + objTran.parent.parent.parent.localPosition.y;

                return new Vector3(x, y, moveObject.transform.localPosition.z);
            }
        }
        return Vector3.zero;
    }

    //--------------------------------------------
    // 选中框选择
    private void SetBagSelect(GameObject clickObj)
    {
        if (bagSelectPrefab == null)
        {
            return;
        }
        if (clickObj != null)
        {
            if (!clickObj.Equals(lastClickBag))
            {
                if (lastClickBag != null)
                {
                    lastClickBag.transform.localPosition = new Vector3(lastClickBag.transform.localPosition.x,
                                                                        lastClickBag.transform.localPosition.y + 10,
                                                                        lastClickBag.transform.localPosition.z);
                    lastClickBag.GetComponent<Collider>().enabled = true;
                }
                lastClickBag = clickObj;
                lastClickBag.transform.localPosition = new Vector3(lastClickBag.transform.localPosition.x,
                                                                    lastClickBag.transform.localPosition.y - 10,
                                                                    lastClickBag.transform.localPosition.z);
                if (!bagSelectPrefab.activeSelf)
                {
                    bagSelectPrefab.SetActive(true);
                }
                lastClickBag.GetComponent<Collider>().enabled = false;
                //-------------------------------------------------------
                float x = clickObj.transform.FindChild("Sprite").localPosition.x +
                            clickObj.transform.localPosition.x +
                            clickObj.transform.parent.localPosition.x + clickObj.transform.parent.parent.localPosition.x;
                Print.printString("x = " + x);
                bagSelectPrefab.transform.localPosition = new Vector3(x,
                                                                        bagSelectPrefab.transform.localPosition.y,
                                                                        bagSelectPrefab.transform.localPosition.z);
            }
            else //再次点击取消
            {
                if (lastClickBag != null)
                {
                    lastClickBag.transform.localPosition = new Vector3(lastClickBag.transform.localPosition.x,
                                                                        lastClickBag.transform.localPosition.y + 10,
                                                                        lastClickBag.transform.localPosition.z);
                    lastClickBag.GetComponent<Collider>().enabled = true;
                }
                lastClickBag = null;
                bagSelectPrefab.SetActive(false);

            }

        }
        else if (bagSelectPrefab.activeSelf)
        {
            bagSelectPrefab.SetActive(false);
        }
    }

    /// <summary>
    /// Decides whether a pet may leave the store: only a free pet currently in the store may. For a
    /// working or exploring pet it shows why (remaining time, or that the work is finished and the
    /// reward is waiting) and returns false; null or non-store pets return false silently.
    /// </summary>
    public bool GetTranslateToBag(Pet pet)
    {
        if (pet != null)
        {
            if (pet.Position_Pet == Position_Pet.Position_InStore)
            {
                if (pet.CurState != Pet.Pet_STATE.State_Free)
                {
                    string str = string.Empty;
                    if (pet.CurState == Pet.Pet_STATE.State_Explore)
                    {
                        for (int j = 0; (PetExplore.ExploreTeams != null) && j < PetExplore.ExploreTeams.Count; j++)
                        {
                            if (PetExplore.ExploreTeams[j] != null
                                && PetExplore.ExploreTeams[j].pets != null
                                && PetExplore.ExploreTeams[j].pets.Contains(pet))
                            {
                                if (PetExplore.ExploreTeams[j].MyTime_ExploreEnd == null
                                    || PetExplore.ExploreTeams[j].MyTime_ExploreEnd.IsTimeOut)
                                {
                                    str = "[a0ff00]" + pet.GetWorkName(pet.CurState) + "完毕[ffffff]，速速前去领取奖励吧";
                                    break;
                                }
                                else
                                {
                                    str = "[e30c0c]" + pet.GetWorkName(pet.CurState)
                                        + PetExplore.ExploreTeams[j].MyTime_ExploreEnd.GetTimeStr(3);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (pet.MyTime_WorkState != null
                            && !pet.MyTime_WorkState.IsTimeOut)
                        {
                            str = "[a0ff00]" + pet.GetWorkName(pet.CurState) + "[ffffff]还剩[e30c0c] "
                                + pet.MyTime_WorkState.GetTimeStr(3) + "[ffffff]，尚不能携带";
                        }
                        else
                        {
                            str = "[a0ff00]" + pet.GetWorkName(pet.CurState) + "完毕[ffffff]，速速前去领取奖励吧"; 
                        }
                    }

                    UI_Alert.ShowAlert(str, 1);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Store counterpart of SetBagSelect: the selected cell rises 8 units and the collider of its
    /// Sprite-Store child is turned off so input reaches the store frame; the same toggle and null
    /// rules apply.
    /// </summary>
    private void SetStoreSelect(GameObject click)
    {
        if (storeSelectPrefab == null)
        {
            return;
        }
        if (click != null)
        {
            if (!click.Equals(lastClickStore))
            {
                Pet pet = (Pet)click.GetComponent<UILink>().MySprite;
                if (lastClickStore != null)
                {
                    lastClickStore.transform.localPosition = new Vector3(lastClickStore.transform.localPosition.x,
                                                                        lastClickStore.transform.localPosition.y - 8,
                                                                        lastClickStore.transform.localPosition.z);
                    lastClickStore.transform.FindChild("Sprite-Store").gameObject.GetComponent<Collider>().enabled = true;
                }
                lastClickStore = click;
                lastClickStore.transform.localPosition = new Vector3(lastClickStore.transform.localPosition.x,
                                                                   lastClickStore.transform.localPosition.y + 8,
                                                                   lastClickStore.transform.localPosition.z);
                if (!storeSelectPrefab.activeSelf)
                {
                    storeSelectPrefab.SetActive(true);
                }
                lastClickStore.transform.FindChild("Sprite-Store").gameObject.GetComponent<Collider>().enabled = false;

                //-----------------------------------------------------
                float x = click.transform.FindChild("Sprite-Store").localPosition.x + click.transform.localPosition.x +
                            click.transform.parent.localPosition.x + click.transform.parent.parent.localPosition.x;
                Print.printString("x = " + x);
                storeSelectPrefab.transform.localPosition = new Vector3(x,
                                                                        storeSelectPrefab.transform.localPosition.y,
                                                                        storeSelectPrefab.transform.localPosition.z);
            }
            else//取消此次选择状态
            {
                if (lastClickStore != null)
                {
                    lastClickStore.transform.localPosition = new Vector3(lastClickStore.transform.localPosition.x,
                                                                         lastClickStore.transform.localPosition.y - 8,
                                                                         lastClickStore.transform.localPosition.z);
                    lastClickStore.transform.FindChild("Sprite-Store").gameObject.GetComponent<Collider>().enabled = true;
                }
                lastClickStore = null;
                storeSelectPrefab.SetActive(false);
            }

        }
        else if (storeSelectPrefab.activeSelf)
        {
            storeSelectPrefab.SetActive(false);
        }
    }

    #endregion

    /// <summary>
    /// Only the start position is recorded here; the transfer decision waits for OnMyDragEnd.
    /// </summary>
    public void OnMyDragStart(GameObject obj)
    {
        start = Input.mousePosition;

        Print.printString("OnMyDragStart --> obj.name = " + obj.name);
        Print.printString("--OnMyDragStart --- lastClickBag  = " + lastClickBag + "  ---- ------ lastClickStore = " + lastClickStore);
    }

    public void OnMyDrag(GameObject obj)
    {
        Print.printString("OnMyDrag --> obj.name = " + obj.name);
    }

    /// <summary>
    /// Starts a transfer when a selection frame is dragged far enough in the right direction. From
    /// the bag frame the drag must go down on screen, and from the store frame it must go up; drags
    /// under 5 pixels are ignored. Only the network request is sent here; the move itself happens
    /// after callBack and Update.
    /// </summary>
    public void OnMyDragEnd(GameObject obj)
    {

        end = Input.mousePosition;
        Print.printString("--OnMyDragEnd --- lastClickBag  = " + lastClickBag + "  ---- ------ lastClickStore = " + lastClickStore);
        if (isMoveNow) { return; }
        Print.printString("OnMyDragEnd --> obj.name = " + obj.name);

        if (!obj.Equals(bagSelectPrefab) && !obj.Equals(storeSelectPrefab))
        {
            return;
        }
        if (obj.Equals(bagSelectPrefab))
        {
            curTranslateDestination = Translate_Destination.Translate_To_Store;
            // Mouse y grows upward, so start.y < end.y means an upward drag, which is rejected for
            // the bag frame.
            if (start.y < end.y || Vector2.Distance(start, end) < 5)
            {
                return;
            }
            else
            {
                // At least one pet must stay in the bag, so storing needs 2 or more carried pets,
                // e.g. with 1 the alert appears and nothing is sent.
                if (petsInBag == null
                    || petsInBag.Count <= 1)
                {
                    UI_Alert.ShowAlert("随身携带宠物数量不得少于 [e30c0c]1 ", 1);
                    return;
                }

            }
        }
        else if (obj.Equals(storeSelectPrefab))
        {
            curTranslateDestination = Translate_Destination.Translate_To_Bag;
            if (start.y > end.y || Vector2.Distance(start, end) < 5)
            {
                return;
            }
        }
        Print.printString("curTranslateDestination = " + curTranslateDestination
                                + " --/lastClickBag = " + lastClickBag
                                + " -// lastClickStore = " + lastClickStore);
        dstPosition = FindDstPosition(curTranslateDestination);
        // A zero destination means FindDstPosition already showed a full-bag or full-store alert.
        if (!dstPosition.Equals(Vector3.zero))
        {
            if (curTranslateDestination == Translate_Destination.Translate_To_Bag)
            {
                Pet pet = (Pet)lastClickStore.GetComponent<UILink>().MySprite;
                if (GetTranslateToBag(pet))
                {
                    SendGetPet(pet.Id);
                }
            }
            else
            {
                if (petsInBag != null
                    && petsInBag.Count > 1)
                {
                    SendStorePet(lastClickBag.GetComponent<UILink>().MySprite.Id);
                }
                else
                {
                    UI_Alert.ShowAlert("随身携带宠物数量不得少于 [e30c0c]1 ", 1);
                }
                return;
            }
        }
    }

    #region 选择仓库显示宠物类别

    /// <summary>
    /// Reacts to the category popup. "All" rebuilds the store grid in its current order. Any other
    /// category stable-partitions petsInStore so that pets whose type name matches come first,
    /// keeping their relative order, and then rebuilds from page 1; e.g. [A cat, B dog, C cat] with
    /// "cat" becomes [A, C, B].
    /// </summary>
    public void OnSelectChange()
    {
        Print.printString("[][][][][][][OnSelectChange[][][][][][");
        curSelect = storeSelectPop.value;
        // Picking the same value again does nothing.
        if (curSelect.Equals(lastSelect))
        {
            return;
        }
        lastSelect = curSelect;
        if (lastSelect.Equals("全部"))
        {
            isSelecting = true;
            InitStoreGrid();
        }
        else
        {
            isSelecting = true;
            int index = 0;
            for (int i = 0; i < optionNames.Length; i++)
            {
                if (optionNames[i].Equals(curSelect))
                {
                    index = i;
                    break;
                }
            }
            //--------    
            List<Pet> diffPets = null;
            List<Pet> remainPets = null;

            for (int i = 0; i < petsInStore.Count; i++)
            {
                if (petsInStore[i].PetTypeName.Equals(curSelect))
                {
                    if (diffPets == null)
                    {
                        diffPets = new List<Pet>();

                    }
                    diffPets.Add(petsInStore[i]);
                }
                else
                {
                    if (remainPets == null)
                    {
                        remainPets = new List<Pet>();
                    }
                    remainPets.Add(petsInStore[i]);
                }
            }
            List<Pet> dstList = new List<Pet>();
            Print.printString("petsInStore.count==a=as=s = " + petsInStore.Count);
            if (diffPets != null && diffPets.Count > 0)
            {
                dstList.InsertRange(0, diffPets);
            }
            Print.printString("dstList.count1 = " + dstList.Count);
            if (remainPets != null && remainPets.Count > 0)
            {
                dstList.InsertRange(dstList.Count, remainPets);
            }
            Print.printString("dstList.count2 = " + dstList.Count);
            petsInStore = dstList;

            InitStoreGrid();
        }
    }
    #endregion

    #region NET

    /// <summary>
    /// Store request: writes the action code, server time, session id (empty when none) and pet id
    /// in that order, and passes this panel as the listener so callBack receives the reply for
    /// action 1201.
    /// </summary>
    private void SendStorePet(int petId)
    {
        short act = 1201;
        DataOutputStream ar = new DataOutputStream();
        ar.writeShort(act);
        ar.writeLong(GameData.GetServerTime());
        ar.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        ar.writeInt(petId);
        string sendDebugInfo = "发送存放宠物 petId = " + petId;
        Print.printString("宠物仓库SendStorePet() " + sendDebugInfo);
        GameData.httpSender.send(act, ar.toByteArray(), this, sendDebugInfo, null, true, 4000);
    }

    /// <summary>
    /// Fetch request, the same layout as SendStorePet with action code 1202.
    /// </summary>
    private void SendGetPet(int getPetId)
    {
        short act = 1202;
        DataOutputStream ar = new DataOutputStream();
        ar.writeShort(act);
        ar.writeLong(GameData.GetServerTime());
        ar.writeUTF(GameData.sessionId == null ? string.Empty : GameData.sessionId);
        ar.writeInt(getPetId);
        string sendDebugInfo = "发送提取宠物 petId = " + getPetId;
        Print.printString("宠物仓库SendStorePet() " + sendDebugInfo);
        GameData.httpSender.send(act, ar.toByteArray(), this, sendDebugInfo, null, true, 4000);
    }

    /// <summary>
    /// The five-argument overload does the work for this panel; this one is left empty.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }

    /// <summary>
    /// Reply from the server. A zero result starts the flight from the selected bag cell for 1201
    /// or from the selected store cell for 1202, and Update applies the change when it lands. Any
    /// other result shows strData as an alert and changes nothing locally.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        Print.printString("act = " + act + " result = " + result + " strData = " + strData +
            " sendDebugInfo = " + sendDebugInfo + " objEx = " + objEx);
        try
        {
            if (result == 0)
            {
                if (act == 1201)
                {
                    InitMoveObject(lastClickBag);
                    distance = Vector3.Distance(moveObject.transform.localPosition, dstPosition);
                    // startTime and moveFrom must be set before isMoveNow, because Update drives
                    // MoveObj from them on the next frame.
                    startTime = Time.time;
                    isMoveNow = true;
                }
                else if (act == 1202)
                {
                    InitMoveObject(lastClickStore);
                    distance = Vector3.Distance(moveObject.transform.localPosition, dstPosition);
                    startTime = Time.time;
                    isMoveNow = true;
                }
            }
            else
            {
                UI_Alert.ShowAlert(strData, 1);
            }
        }
        catch (Exception ex)
        {
            Print.printException(ex);
        }
    }

    #endregion
}
