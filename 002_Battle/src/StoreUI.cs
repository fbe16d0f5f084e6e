/*
 * Shows the player's storage as a paged grid of 16 cells, four per row, built from the main role's
 * goods whose _isInBag flag is false, with a left panel that describes the selected good.
 * InitAllGrid builds the unfiltered view, padded to the role's total slot count. ChoiceGoods
 * rebuilds the same _Goods list for one tab's filter, and both place cells by index and select the
 * first one through UpdateInfo. OnMyClick handles page, tab, cell and button clicks: taking a good
 * out sends act 753, and clicking a locked cell asks for confirmation, after which MyGameListener
 * sends act 701. Server replies reach callBack, which updates the grid through TakeOutGoods and
 * the sort methods or through OpenGrid, while the static fields self, state and _isRefresh keep
 * the panel's instance and view mode across hide, show and reopen.
 */
using UnityEngine;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

public class StoreUI : UI, NetListener, NetListenerEx, TouchListener
{
    /// <summary>
    /// One storage cell: the good it shows (null for an empty or locked slot) and its cloned cell
    /// object. Because Grid is a struct, a copy such as _curGrid does not share later field changes
    /// with the entry in _Goods, although both point at the same GameObject.
    /// </summary>
    private struct Grid
    {
        public Goods good;
        public GameObject _obj_item;
    }

    private const string TAG = "StoreUI ";

    /// <summary>
    /// Action codes given to MyGameListener by confirmation dialogs. Only _ACT_UplockGrid_Sure
    /// leads to any work in its callBack.
    /// </summary>
    private const byte _ACT_TakeOut_Sure = 1;
    private const byte _ACT_TakeOut_Cancel = 2;
    private const byte _ACT_UplockGrid_Sure = 3;
    private const byte _ACT_UplockGrid_Cancel = 4;

    /// <summary>
    /// The live panel, assigned in Awake and cleared in DestroyUI. OpenUI, ShowUI and
    /// MyGameListener all reach the panel through it.
    /// </summary>
    private static StoreUI self;
    /// <summary>
    /// The tab filter the grid is showing. TakeOutGoods and SetActive_obj_forPage take one path for
    /// _STATE_main and another for the filtered tabs.
    /// </summary>
    public enum STATE_StoreUI
    {
        _STATE_main = 1,
        _STATE_equip,
        _STATE_item,
        _STATE_other
    }
    public enum STATE_MAIN
    {
        _STATE_STORE = 0,
        _STATE_BAG = 1
    }

    /// <summary>
    /// Static, so it keeps the last tab across hide and show. ShowUI rebuilds the grid for this tab
    /// when _isRefresh is set.
    /// </summary>
    public static STATE_StoreUI state = STATE_StoreUI._STATE_main;
    public static STATE_MAIN _MainState = STATE_MAIN._STATE_STORE;

    private UIButton _btn_Close;

    private UIButton _btn_bag;
    private UIButton _btn_all;
    private UIButton _btn_equip;
    private UIButton _btn_item;
    private UIButton _btn_other;

    private GameObject _obj_Right;
    private GameObject _obj_Left;
    private UILabel _label_PageNum;
    private UILabel _label_OpenGrid;
    private UILabel _label_baoshi_num;
    private UILabel _label_baoshi_num_lock;
    private UILabel _label_money_num;
    private UILabel _label_name;
    private UILabel _label_lv;
    private UILabel _label_profession;
    private GameObject _obj_empty;
    private UITexture _Texture_icon;
    private GameObject _obj_allGrid_parent;
    private GameObject _obj_Btn_preClick;
    /// <summary>
    /// Copy of the selected entry of _Goods. UpdateInfo places the selection highlight over its
    /// cell and SendMoveGoods sends its good's Id, so it must be set before either of them runs.
    /// </summary>
    private Grid _curGrid = new Grid();

    GameObject _obj_equipInfo;
    GameObject _obj_content;
    GameObject _obj_parent;
    UIScrollBar _scrollBar;

    /// <summary>
    /// One entry per cell, in display order. Entry i lies on page i / 16 + 1, so a page's first
    /// entry is at (page - 1) * 16. InitAllGrid and ChoiceGoods replace the list whole, and
    /// DestroyUI sets it to null.
    /// </summary>
    private List<Grid> _Goods = new List<Grid>();

    private GameObject _obj_takeOut;
    private GameObject _obj_Ani;

    /// <summary>
    /// One-based page numbers. Init derives _totalPage from the role's total slot count, and
    /// ChoiceGoods derives it from the filtered count.
    /// </summary>
    private byte _curPage = 1;
    private byte _totalPage = 6;

    /// <summary>
    /// Set when a locked cell is clicked: the one-based index of that slot, how many slots opening
    /// up to it takes, and their diamond cost. After confirmation SendOpenGrid reads the index, and
    /// after the server's 701 reply OpenGrid reads all three.
    /// </summary>
    private int _openGridIndex = 0;
    private int _openGridNum = 0;
    private int _openGridGold = 0;

    private static int _openFlag = 0;

    /// <summary>
    /// Cell layout: 80 units between cell centres and 16 cells per page. Positions use a literal 4
    /// columns, x = 60 + (i % 16 % 4) * 80 and y = 150 - (i % 16 / 4) * 80, so cell 21 is column 1,
    /// row 1 of page 2 at (140, 70).
    /// </summary>
    private const int _space = 80;
    private const int _pageNumber = 16;
    private const int _lineNum = 4;

    /// <summary>
    /// Set by Init and cleared at the end of InitAllGrid. ShowUI rebuilds the grid only while it is
    /// true, and because it is public static it can also be set from outside the panel.
    /// </summary>
    public static bool _isRefresh = false; 

    private bool _needWait = false;

    /// <summary>
    /// When GetStoreSurplusGrid is at least _storeGrid_Open, the used count shown in
    /// _label_OpenGrid (open minus surplus) would be zero or less, and BagUI opens instead with id
    /// 201 and extra 1. objEx is unboxed into _openFlag, so callers must pass a boxed int. An
    /// existing panel is only shown again. Otherwise the prefab is created under the UI root, and
    /// because self is assigned only in Awake, UISet gets the new instance only if that creation
    /// has already run Awake.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (GameData.mainRole.GetStoreSurplusGrid() >= GameData.mainRole._storeGrid_Open)
        {
            return BagUI.OpenUI(201, preUI,(object)1);
        }
        _openFlag = (int)objEx;
        if (null != self)
        {
            self.ShowUI();
        }
        else
        {
            GameObject prefab = UIManager.MakeUI("UI/Prefabs/Panel-StoreUI", GameRoot.root_AllUI);
            prefab.name = "Panel-StoreUI";
        }
        UIManager.UISet(id, self, preUI);

        return self;
    }

    /// <summary>
    /// Rebuilds only while _isRefresh is set. The main tab goes back to page 1, refreshes the page
    /// and used-slot labels and calls InitAllGrid. Each other tab reruns ChoiceGoods with the type
    /// that tab filters on. Without the flag, the cells from the last build stay as they were.
    /// </summary>
    public override void ShowUI()
    {
        base.ShowUI();
        if (_isRefresh)
        {
            if (state == STATE_StoreUI._STATE_main)
            {
                self._curPage = 1;
                self._label_PageNum.text = "页 " + self._curPage + "/" + self._totalPage;
                self._label_OpenGrid.text = (GameData.mainRole._storeGrid_Open - GameData.mainRole.GetStoreSurplusGrid()) + "/" + GameData.mainRole._storeGrid_Open;
                self.InitAllGrid();
            }
            else if (state == STATE_StoreUI._STATE_equip)
            {
                self.ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common);
            }
            else if (state == STATE_StoreUI._STATE_item)
            {
                self.ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem);
            }
            else if (state == STATE_StoreUI._STATE_other)
            {
                self.ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_STUFF);
            }
        }
    }

    /// <summary>
    /// Resets the slot-opening values and the page, then derives the page count from the role's
    /// total slots rounded up: 90 slots give 90 / 16 = 5 with remainder 10, so 6 pages. It then
    /// fills the currency and used-slot labels, rebuilds the unfiltered grid and marks the view as
    /// main. _isRefresh is set true here and cleared again by InitAllGrid within the same call.
    /// </summary>
    private void Init()
    {
        _openGridIndex = 0;
        _openGridNum = 0;
        _openGridGold = 0;
        _curPage = 1;
        _isRefresh = true;

        _totalPage = (byte)(GameData.mainRole._storeGrid_Total / _pageNumber);
        if (GameData.mainRole._storeGrid_Total % _pageNumber != 0)
        {
            _totalPage++;
        }
        _label_PageNum.text = "页 " + _curPage + "/" + _totalPage;
        _label_baoshi_num.text = Tools.GetTransitionNum(GameData.mainRole.Diamond);
        _label_baoshi_num_lock.text = Tools.GetTransitionNum(GameData.mainRole.DiamondOfBind);
        _label_money_num.text = Tools.GetTransitionNum(GameData.mainRole.Money);

        _label_OpenGrid.text = (GameData.mainRole._storeGrid_Open - GameData.mainRole.GetStoreSurplusGrid()) + "/" + GameData.mainRole._storeGrid_Open;

        InitAllGrid();
        state = STATE_StoreUI._STATE_main;
    }

    public static StoreUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// Assigns self, registers with Sdk.TouchCenter as a TouchListener, and looks up each widget by
    /// its child name in the prefab hierarchy. The all tab starts highlighted, which matches the
    /// main state that Init sets at the end.
    /// </summary>
    private void Awake()
    {
        self = this;

        Sdk.TouchCenter.registerListener(this);

        _btn_Close = Tools.findObjInChild(gameObject, "Btn-close").GetComponent<UIButton>();

        _obj_Right = Tools.findObjInChild(gameObject, "Panel-Right");
        _label_PageNum = Tools.findObjInChild(Tools.findObjInChild(Tools.findObjInChild(_obj_Right, "Menu-Bottom"), "Panel-pageInfo"), "Lab-pageNum").GetComponent<UILabel>();
        _label_OpenGrid = Tools.findObjInChild(Tools.findObjInChild(Tools.findObjInChild(_obj_Right, "Menu-Bottom"), "Panel-pageInfo"), "Lab-num").GetComponent<UILabel>();

        _obj_allGrid_parent = Tools.findObjInChild(_obj_Right, "Bag-Grid-All");
        _obj_Ani = Tools.findObjInChild(_obj_allGrid_parent, "Spr-selectAni");

        GameObject obj_choice = Tools.findObjInChild(_obj_Right, "Menu-Bottom");
        this._btn_all = Tools.findObjInChild(obj_choice, "Btn-store-all").GetComponent<UIButton>();
        this._btn_equip = Tools.findObjInChild(obj_choice, "Btn-store-equip").GetComponent<UIButton>();
        this._btn_item = Tools.findObjInChild(obj_choice, "Btn-store-item").GetComponent<UIButton>();
        this._btn_other = Tools.findObjInChild(obj_choice, "Btn-store-other").GetComponent<UIButton>();

        // _obj_Btn_preClick tracks the highlighted tab, and ClickBtn moves the highlight from it
        // to the tab that was just clicked.
        _obj_Btn_preClick = _btn_all.gameObject;
        UpdateBtnBackground(_obj_Btn_preClick, true);

        _obj_Left = Tools.findObjInChild(gameObject, "Panel-Left");
        _obj_takeOut = Tools.findObjInChild(_obj_Left, "ImgBtn-takeOut");

        GameObject obj_bottom_info = Tools.findObjInChild(_obj_Left, "Bottom-info");
        this._label_baoshi_num = Tools.findObjInChild(obj_bottom_info, "Lab-baoshi-num").GetComponent<UILabel>();
        this._label_baoshi_num_lock = Tools.findObjInChild(obj_bottom_info, "Lab-baoshi-num-lock").GetComponent<UILabel>();
        this._label_money_num = Tools.findObjInChild(obj_bottom_info, "Lab-money-num").GetComponent<UILabel>();

        GameObject obj_info = Tools.findObjInChild(_obj_Left, "SelectInfo");
        this._label_name = Tools.findObjInChild(obj_info, "Lab-name").GetComponent<UILabel>();
        this._label_lv = Tools.findObjInChild(obj_info, "Lab-needLv").GetComponent<UILabel>();
        this._label_profession = Tools.findObjInChild(obj_info, "Lab-profession").GetComponent<UILabel>();
        this._obj_empty = Tools.findObjInChild(obj_info, "Label");
        this._Texture_icon = Tools.findObjInChild(obj_info, "Tex-icon").GetComponent<UITexture>();

        _scrollBar = Tools.findObjInChild(_obj_Left, "Scroll Bar").GetComponent<UIScrollBar>();
        _obj_parent = Tools.findObjInChild(Tools.findObjInChild(_obj_Left, "Panel-listView"), "Grid");

        GameObject obj_clone = Tools.findObjInChild(_obj_Left, "clone");
        _obj_equipInfo = Tools.findObjInChild(obj_clone, "Equip-info");
        _obj_content = Tools.findObjInChild(obj_clone, "Content");

        this._btn_bag = Tools.findObjInChild(Tools.findObjInChild(this.gameObject, "Panel-Top"), "Btn-top-bag").GetComponent<UIButton>();

        // Init needs every label and the grid parent found above, so it runs last.
        Init();
    }

    private void Start()
    {

    }

    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }

    /// <summary>
    /// Handles a click by comparing the sender with the cached buttons or by checking its name
    /// prefix, and returns true when this panel handled it. While
    /// GameData.httpSender.NetNeedWaitResult() is true, every click returns false without being
    /// handled. Tab buttons rebuild the grid only when the tab changes, except the other tab, which
    /// rebuilds on every click.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return false;
        }

        Print.printString("仓库界面上点击的名称=" + sender.name);
        if (sender == this._btn_Close.gameObject)
        {
            DestroyUI();
            return true;
        }
        if (sender.name.StartsWith("Btn-top-store"))
        { return true; }
        // Hides this panel instead of destroying it, so self stays set and a later OpenUI only
        // shows it again.
        if (sender == _btn_bag.gameObject)
        {
            base.HideUI();
            UIManager.OpenUI(201, null, (object)1, true);
            return true;
        }

        // Taking a good out needs a selected cell that holds a good and at least one free bag
        // slot. The good's cell is cleared only later, in TakeOutGoods, after the server has
        // replied.
        if (sender == _obj_takeOut.gameObject)
        {
            if (_curGrid.good != null)
            {
                if (GameData.mainRole.GetBagSurplusGrid() > 0)
                {
                    if (!_needWait)
                    {
                        // This blocks a second take-out request until the server answers. It is
                        // cleared when any 753 reply arrives.
                        _needWait = true;
                        SendMoveGoods();
                    }
                }
                else
                {
                    UI_Alert.ShowAlert("背包空间不足！", 1f);
                }
            }
            else
            {
                UI_Alert.ShowAlert("没有任何物品！", 1f);
            }

            return true;
        }
        // Next page: SetActive_obj_forPage shows the next page's cells and hides the current ones.
        // The first cell of the new page then becomes the selection if it holds a good. Otherwise
        // the detail panel is cleared and the highlight hidden, while _curGrid keeps its old
        // value.
        if (sender.name.StartsWith("Btn-Addstore"))
        {
            if (_curPage < _totalPage)
            {
                SetActive_obj_forPage((byte)(_curPage + 1), _curPage);

                _curPage++;

                if (_Goods != null && _Goods.Count > 0)
                {
                    // Index of the first cell on the page that is now current; page 2 starts at (2
                    // - 1) * 16 = 16.
                    if (_Goods[(_curPage - 1) * _pageNumber].good != null)
                    {
                        _curGrid = _Goods[(_curPage - 1) * _pageNumber];
                        UpdateInfo(_curGrid.good);
                    }
                    else
                    {
                        UpdateInfo(null);
                        _obj_Ani.SetActive(false);
                    }
                }

                _label_PageNum.text = "页 " + _curPage + "/" + _totalPage;
            }
            else
            {
                UI_Alert.ShowAlert("已经是最后一页！", 1f);
            }
            return true;
        }
        // Previous page, mirroring the next-page branch above, including leaving _curGrid
        // unchanged when the page's first cell is empty.
        if (sender.name.StartsWith("Btn-Reducestore"))
        {
            if (_curPage > 1)
            {
                SetActive_obj_forPage((byte)(_curPage - 1), _curPage);

                _curPage--;

                if (_Goods != null && _Goods.Count > 0)
                {
                    if (_Goods[(_curPage - 1) * _pageNumber].good != null)
                    {
                        _curGrid = _Goods[(_curPage - 1) * _pageNumber];
                        UpdateInfo(_curGrid.good);
                    }
                    else
                    {
                        UpdateInfo(null);
                        _obj_Ani.SetActive(false);
                    }
                }

                _label_PageNum.text = "页 " + _curPage + "/" + _totalPage;
            }
            else
            {
                UI_Alert.ShowAlert("已经是第一页！", 1f);
            }
            return true;
        }
        // Init rebuilds the unfiltered grid from page 1 and sets the state back to main.
        if (sender == _btn_all.gameObject)
        {
            if (state != STATE_StoreUI._STATE_main)
            {
                Init();
                ClickBtn(sender);
            }
            return true;
        }
        // ChoiceGoods is called with Equip_Common, which it widens to every equip type.
        if (sender == _btn_equip.gameObject)
        {
            if (state != STATE_StoreUI._STATE_equip)
            {
                ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common);
                ClickBtn(sender);
                state = STATE_StoreUI._STATE_equip;
            }
            return true;
        }
        if (sender == _btn_item.gameObject)
        {
            if (state != STATE_StoreUI._STATE_item)
            {
                ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem);
                ClickBtn(sender);

                state = STATE_StoreUI._STATE_item;
            }
            return true;
        }
        // Unlike the other tabs, this branch has no state check, so clicking it again rebuilds the
        // filtered grid and returns to page 1.
        if (sender == _btn_other.gameObject)
        {
            ChoiceGoods(Goods.GOODS_TYPE._GOODS_TYPE_STUFF);
            ClickBtn(sender);
            state = STATE_StoreUI._STATE_other;

            return true;
        }

        #region 选择某个物品进行取出操作
        // A click on the cell that is already selected is ignored. Otherwise the clicked cell's
        // index in _Goods decides the action. Below _storeGrid_Open, an occupied cell becomes the
        // selection and an empty one does nothing. At or above it, the click offers to open every
        // slot up to and including the clicked one.
        if (sender.name.StartsWith("Store-Grid"))
        {
            if (sender != _curGrid._obj_item)
            {
                for (int i = 0; i < _Goods.Count; i++)
                {
                    if (_Goods[i]._obj_item != null)
                    {
                        if (sender == _Goods[i]._obj_item)
                        {
                            if (i < GameData.mainRole._storeGrid_Open)
                            {
                                if (_Goods[i].good != null)
                                {
                                    Goods good = null;
                                    // The casts pick the good's runtime class by its type and do
                                    // not change the reference that UpdateInfo receives.
                                    if (_Goods[i].good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                                    {
                                        good = (Equip)_Goods[i].good;

                                    }
                                    else if (_Goods[i].good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
                                    {
                                        good = (Equip)_Goods[i].good;

                                    }
                                    else if (_Goods[i].good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
                                    {
                                        good = (Equip)_Goods[i].good;
                                    }
                                    else
                                    {
                                        good = (Item)_Goods[i].good;
                                    }

                                    if (good != null)
                                    {
                                        _curGrid = _Goods[i];
                                        UpdateInfo(good);
                                    }
                                }
                            }
                            else
                            {
                                // Opening is always contiguous, from the first locked slot up to
                                // the one clicked. One-based slot j costs ((j - 24) / 8 + 1) * 5
                                // diamonds. With 24 open slots and index 25 clicked,
                                // _openGridIndex is 26 and _openGridNum is 2, and slots 25 and 26
                                // cost 5 each, 10 in all. Slot 32 on its own would cost 10.
                                _openGridIndex = i + 1;
                                _openGridNum = i + 1 - GameData.mainRole._storeGrid_Open;

                                _openGridGold = 0;
                                for (int j = GameData.mainRole._storeGrid_Open + 1; j <= _openGridIndex; j++)
                                {
                                    _openGridGold += ((j - 24) / 8 + 1) * 5;
                                }

                                // Bound and ordinary diamonds together must cover the cost; when
                                // the price is paid in OpenGrid, bound diamonds are used first.
                                if ((GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind) >= _openGridGold)
                                {
                                    // Confirming runs MyGameListener with _ACT_UplockGrid_Sure,
                                    // which sends act 701. The three values computed above must
                                    // still hold when the reply reaches OpenGrid.
                                    UI_Alert.ShowOperate("开启格子", "开启 [ffff00]" + _openGridNum + " [-][ffffff]个格子需要[-]<spr>icon3208</>[ffff00]" + _openGridGold + "[-]|是否确定？",
                                                new MyGameListener(_ACT_UplockGrid_Sure, "确定", null),
                                                null,
                                                string.Empty, null, 0);
                                }
                                else
                                {
                                    UI_Alert.ShowAlert("钻石不足！", 1f);
                                }
                            }
                            break;
                        }
                    }
                }
            }

            return true;
        }
        #endregion
        return false;
    }



    /// <summary>
    /// Marks a tab as selected or not by swapping its UIButton's normal sprite. The test on
    /// obj_click uses Unity's object truth check, so a null or destroyed object is skipped.
    /// </summary>
    private void UpdateBtnBackground(GameObject obj_click, bool isSelect)
    {
        if (obj_click)
        {
            if (isSelect)
            {
                obj_click.GetComponent<UIButton>().normalSprite = "menubg_pub14";
            }
            else
            {
                obj_click.GetComponent<UIButton>().normalSprite = "menubg_pub15";
            }
        }
    }

    /// <summary>
    /// Destroys every cell clone, drops _Goods and clears self, so the next OpenUI builds a fresh
    /// panel from the prefab. It also destroys any BagUI instance that exists.
    /// </summary>
    public override void DestroyUI()
    {
        if (_Goods != null)
        {
            for (int i = 0; _Goods != null && i < _Goods.Count; i++)
            {
                if (_Goods[i]._obj_item != null)
                {
                    Destroy(_Goods[i]._obj_item);
                }
            }
        }
        _Goods = null;
        base.DestroyUI();
        self = null;

        if (null != BagUI.GetInstance())
        {
            BagUI.GetInstance().DestroyUI();
        }

    }

    /// <summary>
    /// Moves the tab highlight only when a different tab was clicked, so a repeat click never
    /// unhighlights the current tab.
    /// </summary>
    private void ClickBtn(GameObject sender)
    {
        if (!sender.Equals(_obj_Btn_preClick))
        {
            UpdateBtnBackground(sender, true);
            UpdateBtnBackground(_obj_Btn_preClick, false);
            _obj_Btn_preClick = sender;
        }
    }

    //取出物品完成
    private void TakeOutGoods()
    {
        // Called from callBack after a successful 753 reply but before Goods.UpdateGoodsByJson
        // applies it to the role. The role's counts therefore still include the taken good, which
        // is why both branches subtract one to get num, the count that remains. It finds the
        // selected cell in _Goods, gives the cell its empty look, lets sortItem or sortChoiceItem
        // close the gap, and steps back a page when the removal emptied the current one.
        for (int i = 0; i < _Goods.Count; i++)
        {
            if (_Goods[i]._obj_item != null)
            {
                if (_curGrid._obj_item == _Goods[i]._obj_item)
                {
                    Goods good = null;
                    // _curGrid is a copy, so clearing its good here leaves _Goods[i].good set. The
                    // filtered branch below still reads the type from that entry, and the sort
                    // methods clear the list entry themselves.
                    good = _curGrid.good;
                    _curGrid.good = null;



                    if (state == STATE_StoreUI._STATE_main)
                    {
                        int num = Goods.GetStoreGoodsNum(GameData.mainRole) - 1;
                        Tools.findObjInChild(_curGrid._obj_item, "Spr-Icon").SetActive(false);
                        Tools.findObjInChild(_curGrid._obj_item, "Lab-Name").SetActive(true);
                        Tools.findObjInChild(_curGrid._obj_item, "Lab-Count").SetActive(false);
                        _curGrid._obj_item.transform.Find("Spr-binding").gameObject.SetActive(false);

                        // The emptied cell will move to index num. On page 1 with later pages and
                        // at least 16 goods left, that index is past page 1, so the cell is hidden
                        // now. For pages above one, sortItem does this hiding itself.
                        if (_curPage == 1 && _curPage < _totalPage && num >= _pageNumber)
                        {
                            _curGrid._obj_item.SetActive(false);
                        }
                        // Only the copy loses its cell reference; the list entry keeps its cell
                        // for the sort.
                        _curGrid._obj_item = null;
                        sortItem(i);
                        // When the removed cell was the first of its page (i a multiple of 16) and
                        // the goods left fill whole pages, the current page is now empty and the
                        // view steps back one page. Example: with 17 goods, taking out index 16 on
                        // page 2 leaves num = 16, so the view returns to page 1.
                        if (i > 0)
                        {
                            if (i % _pageNumber == 0)
                            {
                                if (num % _pageNumber == 0)
                                {
                                    SetActive_obj_forPage((byte)(_curPage - 1), _curPage);

                                    _curPage--;

                                    _label_PageNum.text = _curPage + "/" + _totalPage;
                                }
                            }
                        }
                    }
                    else
                    {
                        // In a filtered view the pages cover only that tab's goods, so the count
                        // comes from Goods.GetGoodsCount for the removed good's type.
                        int num = Goods.GetGoodsCount(_Goods[i].good.GoodsType, GameData.mainRole, 1) - 1;
                        Tools.findObjInChild(_curGrid._obj_item, "Spr-Icon").SetActive(false);
                        Tools.findObjInChild(_curGrid._obj_item, "Lab-Name").SetActive(true);
                        Tools.findObjInChild(_curGrid._obj_item, "Lab-Count").SetActive(false);
                        _curGrid._obj_item.transform.Find("Spr-binding").gameObject.SetActive(false);

                        if (_curPage == 1 && _curPage < _totalPage && num >= _pageNumber)
                        {
                            _curGrid._obj_item.SetActive(false);
                        }
                        _curGrid._obj_item = null;
                        sortChoiceItem(i);
                        if (i > 0)
                        {
                            if (i % _pageNumber == 0)
                            {
                                if (num % _pageNumber == 0)
                                {
                                    SetActive_obj_forPage((byte)(_curPage - 1), _curPage);

                                    _curPage--;

                                    // Cells past the end of the new current page belong to the
                                    // page that was emptied. They are destroyed and removed, and
                                    // _totalPage drops by one, so the filtered page count shrinks
                                    // along with its content.
                                    if (_Goods != null)
                                    {
                                        if (_Goods.Count > 0)
                                        {
                                            if (_curPage < _totalPage)
                                            {
                                                for (int j = _Goods.Count - 1; j >= _curPage * _pageNumber; j--)
                                                {
                                                    Destroy(_Goods[j]._obj_item);
                                                    _Goods.RemoveAt(j);
                                                }
                                            }
                                        }
                                    }

                                    _totalPage--;

                                    _label_PageNum.text = _curPage + "/" + _totalPage;
                                }
                            }
                        }
                    }
                    good = null;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Closes the gap left by the good at selectIndex in a filtered view. Entries selectIndex + 1
    /// to count - 1 each move down one index, their cells move to that slot's position, and the
    /// emptied entry goes to index count - 1 with its good cleared. count is read before the role
    /// is updated, so it still includes the removed good. Example: with count 20 on page 1,
    /// removing index 3 shifts entries 4 to 19 down, the good at 16 lands in page 1's last cell,
    /// and the empty cell ends at index 19.
    /// </summary>
    public void sortChoiceItem(int selectIndex)
    {
        if (_Goods != null)
        {
            if (_Goods.Count > 0)
            {
                if (selectIndex < _Goods.Count)
                {
                    if (selectIndex >= 0)
                    {
                        int count = Goods.GetGoodsCount(_Goods[selectIndex].good.GoodsType, GameData.mainRole, 1);
                        if (selectIndex < count)
                        {
                            Grid tempItem = _Goods[selectIndex];

                            // The first cell of the next page is about to shift into this page's
                            // last slot, so it is made visible before the shift.
                            if (_curPage < _totalPage)
                            {
                                if (_curPage * _pageNumber < count)
                                {
                                    if (_Goods[_curPage * _pageNumber]._obj_item != null)
                                    {
                                        _Goods[_curPage * _pageNumber]._obj_item.SetActive(true);
                                    }
                                }
                            }
                            // Each step copies the entry down one index and moves that same cell
                            // object to the position of index i - 1. The loop stops at once if the
                            // role's goods array is null.
                            for (int i = selectIndex + 1; GameData.mainRole._bagGoods != null && i < count; i++)
                            {
                                _Goods[i - 1] = _Goods[i];
                                _Goods[i]._obj_item.transform.localPosition = Tools.GetVector3(60 + (i - 1) % _pageNumber % 4 * _space, 150 - (i - 1) % _pageNumber / 4 * _space, -1);
                            }
                            // The removed entry keeps its cell object, so no GameObject is created
                            // or destroyed here; only its good is cleared.
                            int index = count - 1;
                            tempItem.good = null;
                            _Goods[index] = tempItem;
                            _Goods[index]._obj_item.transform.localPosition = Tools.GetVector3(60 + index % _pageNumber % 4 * _space, 150 - index % _pageNumber / 4 * _space, -1);

                            if (_curPage > 1)
                            {
                                if (count > _curPage * _pageNumber)
                                {
                                    // With a page above one and goods spilling past it, the slot
                                    // that moved past the page end is hidden. That emptied slot is
                                    // at index count-1.
                                    _Goods[count - 1]._obj_item.SetActive(false);
                                }
                            }
                        }

                        // After the shift, selectIndex holds the next good, so the selection stays
                        // in place. Removing the last good (selectIndex == count - 1) selects the
                        // one before it instead, and index 0 always selects the first cell, which
                        // may now be empty.
                        if (selectIndex > 0)
                        {
                            if (selectIndex != count - 1)
                            {
                                _curGrid = _Goods[selectIndex];
                            }
                            else
                            {
                                _curGrid = _Goods[selectIndex - 1];
                            }
                        }
                        else
                        {
                            _curGrid = _Goods[0];
                        }
                    }

                    else
                    {
                        _curGrid = _Goods[0];
                    }
                    UpdateInfo(_curGrid.good);
                }
            }
        }
    }
    /// <summary>
    /// The unfiltered counterpart of sortChoiceItem, which takes count from GetStoreGoodsNum. When
    /// selectIndex is at or past that count, nothing shifts and only that entry's good is cleared.
    /// </summary>
    public void sortItem(int selectIndex)
    {
        if (_Goods != null)
        {
            if (_Goods.Count > 0)
            {
                if (selectIndex < _Goods.Count)
                {
                    if (selectIndex >= 0)
                    {
                        int count = Goods.GetStoreGoodsNum(GameData.mainRole);
                        if (selectIndex < count)
                        {
                            Grid tempItem = _Goods[selectIndex];

                            if (_curPage < _totalPage)
                            {
                                if (_curPage * _pageNumber < count)
                                {
                                    if (_Goods[_curPage * _pageNumber]._obj_item != null)
                                    {
                                        _Goods[_curPage * _pageNumber]._obj_item.SetActive(true);
                                    }
                                }
                            }
                            for (int i = selectIndex + 1; GameData.mainRole._bagGoods != null && i < count; i++)
                            {
                                _Goods[i - 1] = _Goods[i];
                                _Goods[i]._obj_item.transform.localPosition = Tools.GetVector3(60 + (i - 1) % _pageNumber % 4 * _space, 150 - (i - 1) % _pageNumber / 4 * _space, -1);
                            }
                            tempItem.good = null;
                            int index = count - 1;
                            _Goods[index] = tempItem;
                            _Goods[index]._obj_item.transform.localPosition = Tools.GetVector3(60 + index % _pageNumber % 4 * _space, 150 - index % _pageNumber / 4 * _space, -1);

                            // For pages above one, the emptied cell now at count - 1 is hidden
                            // when it lies past this page's end; TakeOutGoods handles page 1.
                            if (_curPage > 1)
                            {
                                if (count > _curPage * _pageNumber)
                                {
                                    _Goods[count - 1]._obj_item.SetActive(false);
                                }
                            }
                        }
                        else
                        {
                            Grid tempItem = _Goods[selectIndex];
                            tempItem.good = null;
                            _Goods[selectIndex] = tempItem;
                        }

                        if (selectIndex > 0)
                        {
                            if (selectIndex != count - 1)
                            {
                                _curGrid = _Goods[selectIndex];
                            }
                            else
                            {
                                _curGrid = _Goods[selectIndex - 1];
                            }
                        }
                        else
                        {
                            _curGrid = _Goods[0];
                        }
                    }
                    else
                    {
                        _curGrid = _Goods[0];
                    }
                    UpdateInfo(_curGrid.good);
                }
            }
        }
    }
    /// <summary>
    /// Destroys the old cells, then clones the template cell named Item once for each store good
    /// and adds empty cells until there are _storeGrid_Total in all. Clones are renamed Store-Grid,
    /// the prefix OnMyClick checks for, so the template stays the only child named Item. Only the
    /// first 16 cells start active, and SetActive_obj_forPage shows the rest. The first cell
    /// becomes the selection and _isRefresh is cleared.
    /// </summary>
    private void InitAllGrid()
    {
        if (_Goods != null)
        {
            for (int i = 0; _Goods != null && i < _Goods.Count; i++)
            {
                Destroy(_Goods[i]._obj_item);
            }
            _Goods = null;
        }
        _Goods = new List<Grid>();

        Grid g;
        GameObject item_bag = Tools.findObjInChild(_obj_allGrid_parent, "Item");

        Goods[] bagGoods = null;
        // Collects the goods whose _isInBag is false, in the order of the role's array; these are
        // the goods this panel lists.
        for (int i = 0; (GameData.mainRole._bagGoods != null && i < GameData.mainRole._bagGoods.Length); i++)
        {
            if (GameData.mainRole._bagGoods[i] != null &&!GameData.mainRole._bagGoods[i]._isInBag)
            {
                bagGoods = Goods.AddGoodsToArr(bagGoods, GameData.mainRole._bagGoods[i]);
            }
        }

        for (int i = 0; bagGoods != null && i < bagGoods.Length; i++)
        {
            int x = 60 + (i % _pageNumber % 4) * _space;
            int y = 150 - (i % _pageNumber / 4) * _space;
            if (bagGoods[i] != null)
            {
                g.good = bagGoods[i];
                g._obj_item = Tools.Instantiate(item_bag, _obj_allGrid_parent.transform, Tools.GetVector3(x, y, -1), item_bag.transform.localScale);
                g._obj_item.name = "Store-Grid";

                
                setGridShow(g, i);

                _Goods.Add(g);
            }

        }
        bagGoods = null;
        // Padding cells at or above _storeGrid_Open are drawn locked, with the menubg_slot03
        // background and no name label. OpenGrid switches them to menubg_slot02 once they are
        // opened.
        if (_Goods.Count < GameData.mainRole._storeGrid_Total)
        {
            int index = _Goods.Count;
            for (int i = index; i < GameData.mainRole._storeGrid_Total; i++)
            {
                int x = 60 + (i % _pageNumber % 4) * _space;
                int y = 150 - (i % _pageNumber / 4) * _space;
                g.good = null;
                g._obj_item = Tools.Instantiate(item_bag, _obj_allGrid_parent.transform, Tools.GetVector3(x, y, -1), item_bag.transform.localScale);
                g._obj_item.name = "Store-Grid";

                if (i >= _pageNumber)
                {
                    g._obj_item.SetActive(false);
                }
                else
                {
                    g._obj_item.SetActive(true);
                }
                if (i >= GameData.mainRole._storeGrid_Open)
                {
                    UISprite sp = Tools.findObjInChild(g._obj_item, "Spr-bg").GetComponent<UISprite>();
                    sp.spriteName = "menubg_slot03";
                    Tools.findObjInChild(g._obj_item, "Lab-Name").SetActive(false);
                }

                Tools.findObjInChild(g._obj_item, "Lab-Count").SetActive(false);

                _Goods.Add(g);
            }
        }
        // The template is hidden after cloning, so only the clones are visible.
        item_bag.SetActive(false);
        if (_Goods != null && _Goods.Count > 0)
        {
            _curGrid = _Goods[0];
            UpdateInfo(_curGrid.good);
        }
        _isRefresh = false;
    }

    /// <summary>
    /// Fills the left panel for a good, or clears it for null. For a good it loads the icon and
    /// shows the level requirement only for common equips. For any equip type with a non-null
    /// profession list it also shows a profession line: a first entry of 0 or less means all
    /// professions, otherwise the names are joined with 、. The highlight is placed over _curGrid's
    /// cell, not the passed good's, so callers set _curGrid first.
    /// </summary>
    public void UpdateInfo(Goods goods)
    {
        if (goods != null)
        {
            Texture tex = Tools.Load(goods.GetIcon(), typeof(Texture)) as Texture;
            _Texture_icon.mainTexture = tex;
            this._Texture_icon.gameObject.SetActive(true);
            _obj_empty.SetActive(false);
            _label_name.text = goods.GoodsName;

            if (Goods.IsEquipType(goods.GoodsType))
            {
                if(goods.GoodsType ==Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common )
                {
                    Equip_Com equip = (Equip_Com)goods;
                    _label_lv.text = "等级需求：" + equip.NeedLv + "级";
                    _label_lv.gameObject.SetActive(true);
                }
                else
                {
                    _label_lv.gameObject.SetActive(false);
                }
                

                byte[] professions = goods.GetProfessions();
                if (professions != null)
                {
                    if (professions[0] <= 0)
                    {
                        _label_profession.text = "适合于所有职业";
                    }
                    else
                    {
                        string resStr = "适合于：";
                        for (int i = 0; i < professions.Length; i++)
                        {
                            resStr += RoleBase.GetRoleProfessionByNum(professions[i]);
                            if (i != professions.Length - 1)
                            {
                                resStr += "、";
                            }
                        }
                        _label_profession.text = resStr;
                    }
                    _label_profession.gameObject.SetActive(true);
                }
            }
            else
            {
                _label_profession.gameObject.SetActive(false);
                _label_lv.gameObject.SetActive(false);
            }
            _obj_takeOut.SetActive(true);
            _obj_Ani.SetActive(true);
            _obj_Ani.transform.localPosition = Tools.GetVector3(_curGrid._obj_item.transform.localPosition.x, _curGrid._obj_item.transform.localPosition.y, -4);
        }
        else
        {
            this._Texture_icon.gameObject.SetActive(false);
            _obj_empty.SetActive(true);
            _label_name.text = string.Empty;
            _label_lv.text = string.Empty;
            _obj_takeOut.SetActive(false);
            _obj_Ani.SetActive(false);
        }

        // Destroy takes effect only at the end of the frame, so childCount stays the same during
        // this loop and every old description child is reached by index.
        for (int i = 0; i < _obj_parent.transform.childCount; i++)
        {
            Destroy(_obj_parent.transform.GetChild(i).gameObject);
        }

        // For equips, BagUI.GetEquipLine fills the list first, and its return value becomes the
        // text block's downward offset. Other goods use an offset of 10.
        if (goods != null)
        {            
            int yNum = 25;

            int count = 10;
           
            if (Goods.IsEquipType(goods.GoodsType))
            {
                count = BagUI.GetEquipLine((Equip)goods, _obj_parent, _obj_equipInfo, _obj_content, -29, -13); 
            }
            GameObject label = null;
            label = NGUITools.AddChild(_obj_parent, _obj_content);
            label.transform.localPosition = Tools.GetVector3(-29, -count, 0);
            label.name = "label";

            UILabel info = Tools.findObjInChild(label, "Lab-content").GetComponent<UILabel>();
            label.SetActive(true);

            // The label height is estimated from text length. ConNum starts at 1, and the note and
            // the source each add ceil(length * 25 / 240) lines of 25 units. A 30-character note
            // gives 750 / 240 = 3 with remainder 30, so 4 lines, which makes ConNum 5 and the
            // height 125.
            int ConNum = 1;
            if (goods.Note != null)
            {
                info.text = "说明：\n\t" + goods.Note + "\n\t";

                ConNum += goods.Note.Length * yNum / 240;
                if (goods.Note.Length * yNum % 240 != 0)
                {
                    ConNum += 1;
                }
            }
            if (goods.GetSource(1) != null)
            {
                info.text += "来源：\n\t" + goods.GetSource(1) + "\n\t";

                ConNum += goods.GetSource(1).Length * yNum / 240;
                if (goods.GetSource(1).Length * yNum % 240 != 0)
                {
                    ConNum += 1;
                }
            }
            info.height =  ConNum * yNum;

            // The scroll bar goes back to 0 for each newly shown good.
            _scrollBar.value = 0;
            
        }
    }

    /// <summary>
    /// Applies a successful 701 reply using the values stored when the locked cell was clicked.
    /// Cells from the old open count up to _openGridIndex - 1 get the opened background and their
    /// name label back. The open count then grows by _openGridNum and the cost is deducted. The
    /// restyling has to come first, because its loop starts from the old open count.
    /// </summary>
    private void OpenGrid()
    {
        if (_Goods != null)
        {
            // Restyling is skipped when _Goods has fewer than _openGridIndex entries; the open
            // count and the cost still apply.
            if (_Goods.Count >= _openGridIndex)
            {
                for (int i = GameData.mainRole._storeGrid_Open; i < _openGridIndex; i++)
                {
                    UISprite sp = Tools.findObjInChild(_Goods[i]._obj_item, "Spr-bg").GetComponent<UISprite>();
                    sp.spriteName = "menubg_slot02";
                    Tools.findObjInChild(_Goods[i]._obj_item, "Lab-Name").SetActive(true);
                }
            }
        }

        GameData.mainRole._storeGrid_Open += _openGridNum;

        _label_OpenGrid.text = (GameData.mainRole._storeGrid_Open - GameData.mainRole.GetStoreSurplusGrid()) + "/" + GameData.mainRole._storeGrid_Open;
        // Bound diamonds pay first. When they fall short, ordinary diamonds pay the rest and the
        // bound balance is set to zero: a cost of 10 with 3 bound diamonds calls AddDiamond(-7)
        // and then AddDiamondOfBind(-3).
        if (GameData.mainRole.DiamondOfBind >= _openGridGold)
        {
            GameData.mainRole.AddDiamondOfBind(-_openGridGold, 701, 1, "仓库开启格子");
        }
        else
        {
            // AddDiamond has to run before the bound balance is zeroed, because its amount is
            // computed from DiamondOfBind.
            GameData.mainRole.AddDiamond(GameData.mainRole.DiamondOfBind - _openGridGold, 701, 1, "仓库开启格子", false);
            GameData.mainRole.AddDiamondOfBind(-GameData.mainRole.DiamondOfBind, 701, 1, "仓库开启格子");
        }

        _label_baoshi_num.text = Tools.GetTransitionNum(GameData.mainRole.Diamond);

        _label_baoshi_num_lock.text = Tools.GetTransitionNum(GameData.mainRole.DiamondOfBind);

        UI_Alert.ShowAlert("成功开启" + _openGridNum + "个格子", 1f);
    }

    /// <summary>
    /// Shows the cells of page curNum and hides those of page preNum; pages are one-based and 0
    /// skips that side. Showing happens first, so passing the same page for both leaves it hidden.
    /// In the main state it acts only once _Goods covers every store slot, and both ranges are
    /// clamped to the list. In filtered views a full 16 cells are toggled, except on the last page,
    /// whose range runs to the end of _Goods.
    /// </summary>
    private void SetActive_obj_forPage(byte curNum, byte preNum)
    {
        if (state == STATE_StoreUI._STATE_main)
        {
            if (_Goods != null)
            {
                if (_Goods.Count >= GameData.mainRole._storeGrid_Total)
                {
                    if (curNum > 0)
                    {
                        for (int i = (curNum - 1) * _pageNumber; i < curNum * _pageNumber && i < _Goods.Count; i++)
                        {
                            _Goods[i]._obj_item.SetActive(true);
                        }
                    }
                    if (preNum > 0)
                    {
                        for (int i = (preNum - 1) * _pageNumber; i < preNum * _pageNumber && i < _Goods.Count; i++)
                        {
                            _Goods[i]._obj_item.SetActive(false);
                        }
                    }
                }
            }
        }
        else
        {
            if (_Goods != null && _Goods.Count > 0)
            {
                if (curNum < _totalPage)
                {
                    if (curNum > 0)
                    {
                        for (int i = (curNum - 1) * _pageNumber; i < curNum * _pageNumber; i++)
                        {
                            _Goods[i]._obj_item.SetActive(true);
                        }
                    }
                    if (preNum > 0 && preNum != _totalPage)
                    {
                        for (int i = (preNum - 1) * _pageNumber; i < preNum * _pageNumber; i++)
                        {
                            _Goods[i]._obj_item.SetActive(false);
                        }
                    }
                    else if (preNum > 0)
                    {
                        for (int i = (preNum - 1) * _pageNumber; i < _Goods.Count; i++)
                        {
                            _Goods[i]._obj_item.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (curNum > 0)
                    {
                        for (int i = (curNum - 1) * _pageNumber; i < _Goods.Count; i++)
                        {
                            _Goods[i]._obj_item.SetActive(true);
                        }
                    }
                    if (preNum > 0)
                    {
                        for (int i = (preNum - 1) * _pageNumber; i < preNum * _pageNumber; i++)
                        {
                            _Goods[i]._obj_item.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the grid for one tab in two passes. The first collects store goods whose type falls
    /// in the tab's group, and the second makes a cell for each collected good that also passes the
    /// tab's own check. The list is then padded with empty cells to whole pages, and every cell is
    /// placed by its index. Example: 21 goods give 2 pages and 11 empty cells, 32 cells in all. The
    /// first cell is selected and the page label is reset to page 1.
    /// </summary>
    private void ChoiceGoods(Goods.GOODS_TYPE type)
    {
        Grid tempGrid;
        GameObject item_bag = Tools.findObjInChild(_obj_allGrid_parent, "Item");
        if (_Goods != null)
        {
            for (int i = 0; _Goods != null && i < _Goods.Count; i++)
            {
                Destroy(_Goods[i]._obj_item);
            }
            _Goods = null;
        }
        Goods[] bagGoods = null;
        for (int i = 0; GameData.mainRole._bagGoods != null && i < GameData.mainRole._bagGoods.Length; i++)
        {
            // Groups per tab: Equip_Common takes every equip type, TASK takes TASK and
            // SpecialTask, consumeItem takes consumeItem, GIFT, mapIdentify_Card and
            // RoleSkillBook, and STUFF takes STUFF, CARD, GEM_Stone and SOUL. Any other type
            // collects nothing.
            if (type == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
            {
                if (GameData.mainRole._bagGoods[i] != null&&!GameData.mainRole._bagGoods[i]._isInBag)
                {
                    if (Goods.IsEquipType(GameData.mainRole._bagGoods[i].GoodsType))
                    {
                        bagGoods = Goods.AddGoodsToArr(bagGoods, GameData.mainRole._bagGoods[i]);
                    }
                }
            }
            else if (type == Goods.GOODS_TYPE._GOODS_TYPE_TASK)
            {
                if (GameData.mainRole._bagGoods[i] != null && !GameData.mainRole._bagGoods[i]._isInBag)
                {
                    if (GameData.mainRole._bagGoods[i].GoodsType == type || GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask)
                    {
                        bagGoods = Goods.AddGoodsToArr(bagGoods, GameData.mainRole._bagGoods[i]);
                    }
                }
            }
            else if (type == Goods.GOODS_TYPE._GOODS_TYPE_consumeItem)
            {
                if (GameData.mainRole._bagGoods[i] != null && !GameData.mainRole._bagGoods[i]._isInBag)
                {
                    if (GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_consumeItem
                        || GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_GIFT
                        || GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_mapIdentify_Card
                        || GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_RoleSkillBook
                        )
                    {
                        bagGoods = Goods.AddGoodsToArr(bagGoods, GameData.mainRole._bagGoods[i]);
                    }
                }
            }
            else if (type == Goods.GOODS_TYPE._GOODS_TYPE_STUFF)
            {
                if (GameData.mainRole._bagGoods[i] != null && !GameData.mainRole._bagGoods[i]._isInBag)
                {
                    if (GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_STUFF
                    || GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_CARD
                    || GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_GEM_Stone
                    || GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_SOUL
                        )
                    {
                        bagGoods = Goods.AddGoodsToArr(bagGoods, GameData.mainRole._bagGoods[i]);
                    }
                }
            }
           
        }
        _Goods = new List<Grid>();
        for (int i = 0; bagGoods != null && i < bagGoods.Length; i++)
        {
            // The second check: equip tabs keep equip goods, TASK keeps task goods, and a tab for
            // which Goods.IsItem is true keeps goods for which it is also true. A tab that matches
            // none of these makes no cells from goods. Cells are created at the origin here and
            // positioned after the padding.
            if (Goods.IsEquipType(type))
            {
                if (bagGoods[i] != null && Goods.IsEquipType(bagGoods[i].GoodsType))
                {
                    Equip equip = (Equip)bagGoods[i];
                    if (equip != null)
                    {
                        tempGrid.good = bagGoods[i];
                        tempGrid._obj_item = Tools.Instantiate(item_bag, _obj_allGrid_parent.transform, Tools.GetVector3(0, 0, -1), item_bag.transform.localScale);
                        tempGrid._obj_item.name = "Store-Grid";

                        
                        setGridShow(tempGrid, i);

                        _Goods.Add(tempGrid);
                    }
                }
            }
            else if (type == Goods.GOODS_TYPE._GOODS_TYPE_TASK)
            {
                if (bagGoods[i] != null )
                {
                    if (bagGoods[i].GoodsType == type || bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask)
                    {
                        Item item = (Item)bagGoods[i];
                        if (item != null)
                        {
                            tempGrid.good = bagGoods[i];
                            tempGrid._obj_item = Tools.Instantiate(item_bag, _obj_allGrid_parent.transform, Tools.GetVector3(0, 0, -1), item_bag.transform.localScale);
                            tempGrid._obj_item.name = "Store-Grid";

                            
                            setGridShow(tempGrid, i);

                            _Goods.Add(tempGrid);
                        }
                    }
                }
            }
            else if (Goods.IsItem(type))
            {
                if (bagGoods[i] != null && Goods.IsItem(bagGoods[i].GoodsType))
                {
                    Item item = (Item)bagGoods[i];
                    if (item != null)
                    {
                        tempGrid.good = bagGoods[i];
                        tempGrid._obj_item = Tools.Instantiate(item_bag, _obj_allGrid_parent.transform, Tools.GetVector3(0, 0, -1), item_bag.transform.localScale);
                        tempGrid._obj_item.name = "Store-Grid";


                        setGridShow(tempGrid, i);

                        _Goods.Add(tempGrid);
                    }
                }
            }
        }
        bagGoods = null;
        _curPage = 1;
        _totalPage = 1;
        // The page count is the filtered count rounded up to whole pages. With no matching goods
        // there is still one page, made of 16 empty cells that are all active and have no locked
        // styling.
        if (_Goods != null && _Goods.Count > 0)
        {
            _totalPage = (byte)(_Goods.Count / _pageNumber);
            if (_Goods.Count % _pageNumber != 0)
            {
                _totalPage++;
            }

            int index = _Goods.Count;
            for (int i = index; i < _totalPage * _pageNumber; i++)
            {
                tempGrid.good = null;
                tempGrid._obj_item = Tools.Instantiate(item_bag, _obj_allGrid_parent.transform, Tools.GetVector3(0, 0, -1), item_bag.transform.localScale);
                tempGrid._obj_item.name = "Store-Grid";

                if (i >= _pageNumber)
                {
                    tempGrid._obj_item.SetActive(false);
                }
                else
                {
                    tempGrid._obj_item.SetActive(true);
                }
                if (i >= GameData.mainRole._storeGrid_Open)
                {
                    UISprite sp = Tools.findObjInChild(tempGrid._obj_item, "Spr-bg").GetComponent<UISprite>();
                    sp.spriteName = "menubg_slot03";
                    Tools.findObjInChild(tempGrid._obj_item, "Lab-Name").SetActive(false);
                }
                Tools.findObjInChild(tempGrid._obj_item, "Lab-Count").SetActive(false);

                _Goods.Add(tempGrid);
            }
        }
        else
        {
            for (int i = 0; i < _pageNumber; i++)
            {
                tempGrid.good = null;
                tempGrid._obj_item = Tools.Instantiate(item_bag, _obj_allGrid_parent.transform, Tools.GetVector3(0, 0, -1), item_bag.transform.localScale);
                tempGrid._obj_item.name = "Store-Grid";

                tempGrid._obj_item.SetActive(true);

                Tools.findObjInChild(tempGrid._obj_item, "Lab-Count").SetActive(false);

                _Goods.Add(tempGrid);
            }
        }

        // Uses the same placement formula as InitAllGrid, for filled and empty cells alike.
        for (int i = 0; i < _Goods.Count; i++)
        {
            int x = 60 + (i % _pageNumber % 4) * _space;
            int y = 150 - (i % _pageNumber / 4) * _space;
            _Goods[i]._obj_item.transform.localPosition = Tools.GetVector3(x, y, -1);
        }
        if (_Goods != null && _Goods.Count > 0)
        {
            _curGrid = _Goods[0];
            UpdateInfo(_curGrid.good);
        }
        else
        {
            _obj_Ani.SetActive(false);
        }
        _label_PageNum.text = "页 " + _curPage + "/" + _totalPage;
            
    }

    /// <summary>
    /// Draws a cell's content when Tools.isNull is false for its good's icon path. That covers the
    /// icon texture, a count label only when more than one is stacked, and the binding mark when
    /// Binding is 1, while the name label is hidden. Whatever the good, the cell is active only
    /// when index is below 16, the first page. Grid is passed by value, but the changes land on the
    /// shared cell object.
    /// </summary>
    private void setGridShow(Grid grid,int index)
    {
        if(grid.good != null)
        {
            if(!Tools.isNull( grid.good.GetIcon()))
            {
                UITexture tex = Tools.findObjInChild(grid._obj_item, "Spr-Icon").GetComponent<UITexture>();
                if(tex != null)
                {
                    Texture text = Tools.Load(grid.good.GetIcon(), typeof(Texture)) as Texture;
                    tex.mainTexture = text;
                    tex.gameObject.SetActive(true);
                }

                Tools.findObjInChild(grid._obj_item, "Lab-Name").SetActive(false);

                GameObject count = Tools.findObjInChild(grid._obj_item, "Lab-Count");
                if (grid.good.Count > 1)
                {
                    UILabel tempLabel = count.GetComponent<UILabel>();
                    tempLabel.text = grid.good.Count + "";
                }
                else
                {
                    count.SetActive(false);
                }

                if(grid.good.Binding == 1)
                {
                    Tools.findObjInChild(grid._obj_item,"Spr-binding").SetActive(true);
                }
            }
        }
        if (index >= _pageNumber)
        {
            grid._obj_item.SetActive(false);
        }
        else
        {
            grid._obj_item.SetActive(true);
        }
    }
    private void SendOpenGrid()
    {
        // Sends act 701 with the server time, the session id (an empty string when there is none),
        // mode 1 and the one-based index of the clicked slot as one byte. This panel is passed to
        // the sender, and callBack answers result 0 for act 701 by calling OpenGrid.
        short act = 701;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeByte(1);//1 单个格子开启 2.批量开锁格子
        dos.writeByte((byte)_openGridIndex);

        string sendDebugInfo = "发送仓库开锁格子 index = " + _openGridIndex;
        Print.printString("StoreUI SendOpenGrid() =" + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }
    //发送 取出物品到背包
    private void SendMoveGoods()
    {
        // Sends act 753 with the selected good's Id, direction 1 and a trailing 0 byte.
        // _curGrid.good must not be null, and OnMyClick checks this before calling.
        short act = 753;
        Sdk.DataOutputStream dos = new Sdk.DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(_curGrid.good.Id);
        dos.writeByte(1);//移动方式 0：背包-仓库 1：仓库-背包
        dos.writeByte((byte)0);

        string sendDebugInfo = "发送移动物品到背包 id = " + _curGrid.good.Id;
        Print.printString("StoreUI SendMoveGoods() " + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, true, 4000L);
    }

    /// <summary>
    /// Does nothing; all reply handling is in the five-argument overload.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {

    }

    /// <summary>
    /// Handles replies to acts 701 and 753. Any 753 reply clears _needWait whatever its result, so
    /// a failed take-out can be tried again. Result 0 applies the reply, result 1 shows strData as
    /// a message, and any other result is only logged. Exceptions are caught and printed, so a
    /// failure partway through stops the remaining steps without reaching the caller.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo,object objEx)
    {
        try
        {
            Print.printString("StoreUI 联网监听act=" + act + "(" + sendDebugInfo + ")" + ",result=" + result + ",strData=" + strData);
            if (act == 753)
            {
                _needWait = false;
            }
            if (result == 0)
            {
                if (act == 701)
                {
                    OpenGrid();
                }
                else if (act == 753)
                {
                    // TakeOutGoods relies on this order; an empty strData skips the whole update.
                    if (!Tools.isNull(strData))
                    {
                        TakeOutGoods();
                        JSONObject json = JSON.Load(strData);
                        Goods.UpdateGoodsByJson(act, 1, json, GameData.mainRole);

                        _label_OpenGrid.text = (GameData.mainRole._storeGrid_Open - GameData.mainRole.GetStoreSurplusGrid()) + "/" + GameData.mainRole._storeGrid_Open;
                        BagUI._isRefresh = true;
                        _needWait = false;
                        UI_Alert.ShowAlert("取出成功！", 1f);
                    }
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1f);
            }
        }
        catch (System.Exception e)
        {
            Print.printException(e);
        }
    }

    /// <summary>
    /// Receives the action of the confirmation dialog's button. Only _ACT_UplockGrid_Sure does any
    /// work: it sends act 701 through the static self, so the panel must still exist when the
    /// dialog is confirmed.
    /// </summary>
    class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx)
            : base(act, strData, objEx)
        {
        }
        public override void callBack(int act, string strData, object objEx)
        {
            Print.printString("StoreUI 子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
            if (act == _ACT_TakeOut_Sure)
            {
            }
            else if (act == _ACT_TakeOut_Cancel)
            {
            }
            else if (act == _ACT_UplockGrid_Sure)
            {
                StoreUI.self.SendOpenGrid();
            }
            else if (act == _ACT_UplockGrid_Cancel)
            {

            }
        }
    }
}
