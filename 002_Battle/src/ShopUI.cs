/*
 * Runs an NGUI shop panel with three modes: buying from a shop list, selling bag goods, and buying
 * back goods sold earlier. All three modes draw into one paged grid of 16 cells, 4 to a row.
 * OpenUI records static context before the prefab is made. Awake caches widgets and sets the
 * static instance, and Start picks the currency by UI id and calls Init, which builds the buy
 * grid. Clicks reach OnMyClick, which switches mode, turns pages, selects a cell, or sends a
 * request. Each reply comes back to callBack, which applies it locally through SaleGoods, BuyGoods
 * or RepoGoods, or rebuilds the grid. UpdateInfo redraws the left panel after every selection
 * change, and all of these share _Goods/_RepoGoods, the selected-cell copies, _selectIndex, the
 * page counters and the static _state.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

/// <summary>
/// Receives clicks through TouchCenter and replies to its own HTTP requests through callBack. Only
/// one instance is reachable at a time, through the static self.
/// </summary>
public class ShopUI : FamilyState, NetListener, NetListenerEx, TouchListener
{
    private const string TAG = "ShopUI ";

    /// <summary>
    /// Action codes that MyGameListener carries from a confirmation dialog back to this panel. In
    /// this file, dialogs are built only with the sale pair and with _ACT_BackBuy_Sure.
    /// </summary>
    private const byte _ACT_Buy_Sure = 1;
    private const byte _ACT_Buy_Cancel = 2;
    private const byte _ACT_Sale_Sure = 3;
    private const byte _ACT_Sale_Cancel = 4;
    private const byte _ACT_BackBuy_Sure = 5;
    private const byte _ACT_BackBuy_Cancel = 6;

    private const int _totalNum = 48;	//最大显示格子数量
    /// <summary>
    /// These constants drive every cell position: x = i % 16 % 4 * 80 + 60 and y = 150 - i % 16 / 4
    /// * 80. Cell 21 is on page 2: 21 % 16 = 5, giving column 1 (x 140) and row 1 (y 70).
    /// </summary>
    private const int _pageNumber = 16;	//一页显示数量
    private const int _lineNum = 4;		//一行显示格子数量
    private const int _space = 80;		//格子之间的间隔(像素单位)

    public enum STATE_ShopUI
    {
        _STATE_buy = 1,     //购买状态
        _STATE_sale = 2,    //出售状态
        _STATE_buy_back = 3, //回购状态
    };
    /// <summary>
    /// Static, so every method sees the same mode. Init resets it to buy on each open, and only the
    /// three tab branches of OnMyClick change it otherwise.
    /// </summary>
    public static STATE_ShopUI _state;
    /// <summary>
    /// Row index into shopNumArr and shopSellGoodArr, not the shop number itself. OpenUI derives it
    /// from the number passed as objEx, and SendBuyGoods turns it back into the number through
    /// shopNumArr[_shopNum].
    /// </summary>
    static int _shopNum;//商店编号(0 激幻城、1 炬火原、2 天宫)
    /// <summary>
    /// Position of the selected cell in _Goods. In buy mode this same index is sent to the server:
    /// raw for requests 901 and 1902, plus one for 2101. BuyGoods also uses it to read the price.
    /// </summary>
    int _selectIndex = 0;//当前所选择的物品的位置下标(保留原来所选的,当下一次进来就默认选中上一次所选的)

    UILabel _label_PageNum; //翻页的label
    UILabel _label_OpenGrid;//包里已开放的格子label
    UILabel _label_baoshi_num;//玩家绑钻的数量
    UILabel _label_baoshi_num_lock;//玩家非绑钻的数量
    UILabel _label_money_num;//现金
    UILabel _label_name;//物品的名称
    UILabel _label_lv;//需要等级
    UILabel _label_profession;//需要职业
    UILabel _label_price;	//物品的显示单价
    UILabel _label_outTime;	//出售物品时的时间
    UILabel _label_gongxung;//公孙的
    UITexture _Texture_icon;//所选物品图标
    UILabel _label_buyNum;//整合之后的数量
    Transform _obj_note;//描述
    GameObject _obj_empty;//空背景添加
    GameObject _obj_Right;	//右边结构
    GameObject _obj_Left;	//左边结构
    GameObject _obj_allGrid_parent;	//所有格子的父对象物体
    GameObject _obj_equipInfo;
    GameObject _obj_content;
    GameObject _obj_parent;
    UIScrollBar _scrollBar;
    GameObject _obj_Btn_preClick;		//标记上一次按下的按钮
    GameObject _obj_Btn_Buy_or_Sale_Back;//标记上一次按下的按钮是买还是卖或者是回购

    GameObject _obj_PageInfo;

    /// <summary>
    /// A copy of the selected Grid struct, not a reference into _Goods. Writing its fields changes
    /// only this copy, so code that must change the list assigns _Goods entries directly, as
    /// sortItem does.
    /// </summary>
    Grid _curGrid;//标记单格点击时作用的情况
    /// <summary>
    /// Holds a good only in buy-back mode. UpdateInfo checks it first to decide which cell the
    /// highlight follows, which is why the buy and sale builders clear it.
    /// </summary>
    RepoGrid _curRepoGrid;//回购物品(可以理解为点击的格子)

    GameObject _obj_Ani;

    UIButton _obj_addBuyNum;
    UIButton _obj_reduceBuyNum;
    UISprite Spr_priceIcon;
    UIScrollView _scv;

    /// <summary>
    /// Holds every drawn cell, including padding cells with a null good. The builders pad the list
    /// to whole pages whenever goods exist, so a cell at index i belongs to page i / 16 + 1.
    /// </summary>
    List<Grid> _Goods = new List<Grid>();		//逐个物品的集合
    List<RepoGrid> _RepoGoods = new List<RepoGrid>();//回购物品

    /// <summary>
    /// Both counters are 1-based bytes. _label_PageNum shows them as current/total after every
    /// change.
    /// </summary>
    byte _curPage = 1;		//当前页签
    byte _totalPage = 3;	//一共的页签

    GameObject obj_familyShop;
    /// <summary>
    /// Raised by SendSaleGoods and lowered by SaleGoods once the sale reply has been applied.
    /// </summary>
    bool _needWait = false;

    /// <summary>
    /// Quantity shown in the panel and sent with purchases. UpdateInfo sets it to 1 in buy mode and
    /// to the stack count in the other modes. After a purchase, TotalNum lowers it to what the
    /// remaining currency covers.
    /// </summary>
    private int buyNum = 1;

    /// <summary>
    /// Filled from reply 1901 as rows of [type, id, price]. Until that reply arrives, the grid for
    /// UI id 1505 is built empty.
    /// </summary>
    int[][] _familyShopData = null;

    private GameObject obj_Ani_Teach = null;
    /// <summary>
    /// Static because OpenUI sets them before the instance exists. taskItem is the [type, id] a
    /// buy-item task asks for, and isTeach locks most controls so the tutorial stays on that good.
    /// DestroyUI resets both.
    /// </summary>
    private static int[] taskItem = null;
    private static bool isTeach = false;
    /// <summary>
    /// Set by BuyGoods after the tutorial purchase. From then on, OnMyClick ignores every click
    /// except close.
    /// </summary>
    private bool isForce = false;


    public ShopUI()
    {
    }

    /// <summary>
    /// Set in Awake and cleared in DestroyUI. OpenUI returns it and MyGameListener reaches the
    /// panel through GetInstance, so both rely on Awake having run while UIManager.MakeUI created
    /// the prefab.
    /// </summary>
    private static ShopUI self = null;
    public static ShopUI GetInstance()
    {
        return self;
    }

    /// <summary>
    /// Static context is stored before the prefab is made because the new instance reads it in
    /// Start and Init. For id 602, objEx is unboxed as the shop number, and the task query is
    /// checked. When the query's first field is 1 and its fourth equals that number, the second and
    /// third fields become the tutorial target [type, id].
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        if (id == 602)
        {
            string[] info = TaskManager.GetInstance().CheckHaveBuyItemTask(GameData.mainRole);
            if (info != null && int.Parse(info[0]) == 1 && int.Parse(info[3]) == (int)objEx)
            {
                taskItem = new int[2] { int.Parse(info[1]), int.Parse(info[2]) };
                isTeach = true;
            }
            // Looks the shop number up in shopNumArr, so ReadFileData must already have filled
            // that array.
            _shopNum = Tools.getIndexByInt(shopNumArr, (int)objEx);
        }
        else if (id == 1505)
        {
            _familyState = STATE_FamilyUI._STATE_shop;
        }

        GameObject obj = UIManager.MakeUI("UI/Prefabs/Panel-ShopUI", GameRoot.root_AllUI);

        obj.name = "Panel-ShopUI";

        // Registers the instance created by MakeUI (self, set in its Awake) under this id,
        // together with the previous UI.
        UIManager.UISet(id, self, preUI);

        // The tutorial pointer is parented to the panel and moved with its children onto layer 24.
        // OnMyClick hides and shows it as the mode changes, and BuyGoods moves it after the
        // purchase.
        if (isTeach)
        {
            self.obj_Ani_Teach = Tools.makeInstance("P1/UIAni/tut01_sts39_P/tut01_sts39_P", self.transform, Tools.GetVector3(-70, -130, 0), Quaternion.identity, Tools.GetVector3(50, 50, 50));
            self.obj_Ani_Teach.name = "Teach_Ani";
            Tools.setLayerRecursively(self.obj_Ani_Teach, 24);
        }

        return self;
    }

    /// <summary>
    /// Only id 602 is checked. When the task query's first field is 0 it returns the query's second
    /// field, and in every other case an empty string.
    /// </summary>
    public static string IsAllowOpenUI(int id, object objEx)
    {
        if (id == 602)
        {
            string[] info = TaskManager.GetInstance().CheckHaveBuyItemTask(GameData.mainRole);
            if (info != null && int.Parse(info[0]) == 0)
            {
                return info[1];
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init()
    {
        // Refreshes the currency labels and shows bag use as used/open: with 40 open slots and 12
        // free, the label reads 28/40. It then forces buy mode, resets the selection and rebuilds
        // the shop grid. InitAllGrid may move _selectIndex to the tutorial target.
        _label_baoshi_num.text = Tools.GetTransitionNum(GameData.mainRole.Diamond);
        _label_baoshi_num_lock.text = Tools.GetTransitionNum(GameData.mainRole.DiamondOfBind);
        _label_money_num.text = Tools.GetTransitionNum(GameData.mainRole.Money);
        _label_OpenGrid.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;

        _state = STATE_ShopUI._STATE_buy;   //初始化三种状态
        _selectIndex = 0;
        InitAllGrid();
    }

    /// <summary>
    /// Looks up every widget by its child name in the prefab, so these names must match the prefab
    /// hierarchy. The Buy tab starts highlighted to match the buy mode that Init sets.
    /// </summary>
    void Awake()
    {
        self = this;

        TouchCenter.registerListener(this);

        //得到右边的结构对象
        _obj_Right = Tools.findObjInChild(gameObject, "Panel-Right");
        //显示购买状态时才会有对应的右边板块的显示
        _obj_PageInfo = Tools.findObjInChild(_obj_Right, "Panel-pageInfo");
        //翻页显示框
        _label_PageNum = Tools.findObjInChild(_obj_PageInfo, "Lab-pageNum").GetComponent<UILabel>();

        //右边移动板块父结构得到板块即为所有格子的父物体
        _obj_allGrid_parent = Tools.findObjInChild(_obj_Right, "Shop-Grid-All");
        //选中格子时候显示的背景板
        _obj_Ani = Tools.findObjInChild(_obj_allGrid_parent, "Spr-selectAni");


        //得到左边的结构对象
        _obj_Left = Tools.findObjInChild(gameObject, "Panel-Left");
        GameObject _obj_currencyInfo = Tools.findObjInChild(_obj_Left, "BagInfo");
        //包中开启格子显示框
        _label_OpenGrid = Tools.findObjInChild(_obj_currencyInfo, "Lab-num").GetComponent<UILabel>();
        _label_price = Tools.findObjInChild(_obj_currencyInfo, "Lab-price").GetComponent<UILabel>();
        _obj_addBuyNum = Tools.findObjInChild(_obj_currencyInfo, "Btn-add").GetComponent<UIButton>();
        _obj_reduceBuyNum = Tools.findObjInChild(_obj_currencyInfo, "Btn-reduce").GetComponent<UIButton>();
        _label_buyNum = Tools.findObjInChild(_obj_currencyInfo, "Lab-buyNum").GetComponent<UILabel>();

        Spr_priceIcon = Tools.findObjInChild(_obj_currencyInfo, "Spr-priceIcon").GetComponent<UISprite>();

        GameObject bottom = Tools.findObjInChild(_obj_Left, "Bottom-info");
        //绑钻的个数
        _label_baoshi_num = Tools.findObjInChild(bottom, "Lab-baoshi-num").GetComponent<UILabel>();
        _label_baoshi_num_lock = Tools.findObjInChild(bottom, "Lab-baoshi-num-lock").GetComponent<UILabel>();
        //金钱的个数
        _label_money_num = Tools.findObjInChild(bottom, "Lab-money-num").GetComponent<UILabel>();
        GameObject selectInfo = Tools.findObjInChild(_obj_Left, "SelectInfo");
        //物品的名称
        _label_name = Tools.findObjInChild(selectInfo, "Lab-name").GetComponent<UILabel>();
        //等级需求
        _label_lv = Tools.findObjInChild(selectInfo, "Lab-needLv").GetComponent<UILabel>();
        //物品职业需求
        _label_profession = Tools.findObjInChild(selectInfo, "Lab-profession").GetComponent<UILabel>();
        //得到人物部分的显示物体对象（空）
        _obj_empty = Tools.findObjInChild(selectInfo, "Label");
        _Texture_icon = Tools.findObjInChild(selectInfo, "Tex-icon").GetComponent<UITexture>();

        // The description list: its Grid child is the parent that UpdateInfo clears and refills,
        // and OldLab-note under it is kept across refreshes.
        Transform listView = _obj_Left.transform.Find("Panel-listView");
        _scv = listView.GetComponent<UIScrollView>();
        _obj_parent = listView.Find("Grid").gameObject;
        _obj_note = _obj_parent.transform.Find("OldLab-note");

        // Templates that UpdateInfo clones: Equip-info for equipment stat lines (through
        // BagUI.GetEquipLine) and Content for each description line.
        GameObject clone = Tools.findObjInChild(_obj_Left, "clone");
        _obj_equipInfo = Tools.findObjInChild(clone, "Equip-info");
        _obj_content = Tools.findObjInChild(clone, "Content");
        _scrollBar = Tools.findObjInChild(_obj_Left, "Scroll Bar").GetComponent<UIScrollBar>();

        //初始化底部三个按钮的UI状态
        _obj_Btn_Buy_or_Sale_Back = Tools.findObjInChild(_obj_Left, "ImgBtn-buy");
        // _obj_Btn_preClick tracks which top tab is highlighted. ClickBtn swaps the highlight by
        // comparing the pressed tab against it.
        _obj_Btn_preClick = Tools.findObjInChild(Tools.findObjInChild(gameObject, "Panel-Top"), "Btn-buy");
        UpdateBtnBackground(_obj_Btn_preClick, true);

        obj_familyShop = Tools.findObjInChild(_obj_Left, "FamilyShop");
    }
    void Start()
    {
        // The price icon and the family panel depend on the UI id. For 1505 the goods list comes
        // from the server: the request is sent here, Init below first builds an empty grid, and
        // callBack rebuilds it when reply 1901 arrives.
        if (this.Id == 1505)
        {
            Spr_priceIcon.spriteName = "icon3216";
            obj_familyShop.SetActive(true);
            _label_gongxung = Tools.findObjInChild(obj_familyShop, "Lab-gongxun").GetComponent<UILabel>();
            _label_gongxung.text = GameData.mainRole.FamilyExploit + "";
            SendFamilyShopData();
        }
        else if (this.Id == 1302)
        {
            Spr_priceIcon.spriteName = "icon3212";
        }
        Init();
    }

    IEnumerator DoRefresh()
    {
        // Waits until the end of the frame so the scroll view is reset after the cells built in
        // this frame are in place. InitAllGrid starts this coroutine by name.
        yield return new WaitForEndOfFrame();
        this._scv.ResetPosition();
    }

    public override void DestroyUI()
    {
        // The statics outlive the instance, and OpenUI sets isTeach and taskItem only when a
        // matching task exists, so they are reset here. self is cleared after the base teardown.
        isTeach = false;
        isForce = false;
        if (obj_Ani_Teach != null)
        {
            UnityEngine.Object.Destroy(obj_Ani_Teach);
        }
        taskItem = null;
        base.DestroyUI();
        self = null;
    }

    public bool OnMyPress(GameObject gameObject)
    {
        return false;
    }

    /// <summary>
    /// 商店页面点击
    /// 实现页签的翻页
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        //联网需要
		if (GameData.httpSender.NetNeedWaitResult ()) {				
			// While a request is awaiting its result, every click, including close, is left
			// unhandled by returning false.
			return false;
		}
        
        Print.printString("商店界面上点击的名称=" + sender.name);
        // Close is checked before isForce, so after the tutorial purchase the close button is the
        // only control that still works.
        if (sender.name.StartsWith("Btn-close"))
        {
            DestroyUI();
            return true;
        }

        if (isForce)
        {
            return false;
        }

        if (sender.name.StartsWith("Btn-sale"))
        {
            // Entering sale mode relabels the action button, highlights the tab, shows paging,
            // switches the price icon and rebuilds the grid from the bag. Clicking the tab that is
            // already active does nothing, but the click still counts as handled.
            if (_state != STATE_ShopUI._STATE_sale)
            {
                if (obj_Ani_Teach) obj_Ani_Teach.SetActive(false);

                UILabel lblSel = Tools.findObjInChild(_obj_Btn_Buy_or_Sale_Back, "Label").GetComponent<UILabel>();
                if (lblSel)
                {
                    lblSel.text = "卖出";
                }
                ClickBtn(sender);
                _obj_PageInfo.SetActive(true);
                _state = STATE_ShopUI._STATE_sale;
                Spr_priceIcon.spriteName = "icon3209";
                obj_familyShop.SetActive(false);
                InitChoiceBuyGoods();
            }
            return true;
        }
        else if (sender.name.StartsWith("ImgBtn-buy"))//上面买或者回购
        {
            if (_state == STATE_ShopUI._STATE_buy)
            {	//销售界面的物品的格子
                // Purchases are sent without a confirmation dialog. A full bag stops the purchase
                // first. After that, the currency checked depends on the UI id, and the cost is
                // price times buyNum: price 30 with buyNum 4 needs 120.
                if (GameData.mainRole.GetBagSurplusGrid() <= 0)
                {
                    UI_Alert.ShowAlert("背包空间不足！", 1f);
                }
                else if (this.Id == 602)
                {
                    if (GameData.mainRole.Money >= _curGrid.good.BuyPrice * buyNum)
                    {
                        if (_curGrid.good != null)
                        {
                            SendBuyGoods();
                        }
                    }
                    else
                    {
                        UI_Alert.ShowAlert("金币不足！", 1f);
                    }
                }
                else if (this.Id == 1505)
                {
                    if (GameData.mainRole.FamilyExploit >= _curGrid.good.BuyPrice * buyNum)
                    {
                        if (_curGrid.good != null)
                        {
                            SendFamilyBuyGoods();
                        }
                    }
                    else
                    {
                        UI_Alert.ShowAlert("功勋不足！", 1f);
                    }
                }
                else if (this.Id == 1302)
                {
                    if (GameData.mainRole.AthleticsPoint >= _curGrid.good.BuyPrice * buyNum)
                    {
                        if (_curGrid.good != null)
                        {
                            SendDPBuyGoods();
                        }
                    }
                    else
                    {
                        UI_Alert.ShowAlert("DP不足！", 1f);
                    }
                }
            }
            else if (_state == STATE_ShopUI._STATE_sale)
            {//背包界面的物品的格子
                // Expired fashion equipment is refused here. Other goods open a confirm dialog,
                // whose _ACT_Sale_Sure action calls SendSaleGoods through MyGameListener.
                if (_curGrid.good != null)
                {
					if(_curGrid.good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion){
						Equip_Fashion fashion = (Equip_Fashion)_curGrid.good;
						if(fashion.IsTimeOut()){
							UI_Alert.ShowAlert("时装已过期",1f);
							return true;
						}					
					}
                    UI_Alert.ShowOperate("卖出", "确定要卖出 [ffff00]" + _curGrid.good.GoodsName + " [ffffff]吗?", new MyGameListener(_ACT_Sale_Sure, "确定"),
                    new MyGameListener(_ACT_Sale_Cancel, "放弃"));
                }
            }
            else if (_state == STATE_ShopUI._STATE_buy_back)
            {//回购界面 回购的物品格子
                if (_curRepoGrid.repoGoods != null)
                {
                    // The buy-back cost is the stored sell price times the stack count, the same
                    // sum SaleGoods paid out: 5 units at 12 cost 60. Only a confirm listener is
                    // attached to this dialog.
                    if (GameData.mainRole.Money >= _curRepoGrid.repoGoods._goods.SellPrice * _curRepoGrid.repoGoods._goods.Count)
                    {
                        UI_Alert.ShowOperate("回购", "确定要回购 [ffff00]" + _curRepoGrid.repoGoods._goods.GoodsName + " [ffffff]吗?", new MyGameListener(_ACT_BackBuy_Sure, "确定"));
                    }
                    else
                    {
                        UI_Alert.ShowAlert("金币不足！", 1f);
                    }
                }
                else
                {
                    UI_Alert.ShowAlert("没有可回购物品！", 1f);
                }
            }
            return true;
        }
        else if (sender.name.StartsWith("Btn-buy"))//购买销售
        {
            if (_state != STATE_ShopUI._STATE_buy)
            {
                // Back in buy mode, the tutorial pointer is shown again and the id-specific price
                // icon and family panel are restored. Init then rebuilds the shop grid and
                // refreshes the balances.
                if (obj_Ani_Teach) obj_Ani_Teach.SetActive(true);

                UILabel lblSel = Tools.findObjInChild(_obj_Btn_Buy_or_Sale_Back, "Label").GetComponent<UILabel>();
                if (lblSel)
                {
                    lblSel.text = "购买";
                }
                ClickBtn(sender);
                _obj_PageInfo.SetActive(true);
                _state = STATE_ShopUI._STATE_buy;
                if (this.Id == 1505)
                {
                    Spr_priceIcon.spriteName = "icon3216";
                    obj_familyShop.SetActive(true);
                }
                else if (this.Id == 602)
                {
                    Spr_priceIcon.spriteName = "icon3209";
                    obj_familyShop.SetActive(false);
                }
                else if (this.Id == 1302)
                {
                    Spr_priceIcon.spriteName = "icon3212";
                    obj_familyShop.SetActive(false);
                }

                Init();
            }
            return true;
        }
        else if (sender.name.StartsWith("Btn-back"))//回购
        {
            if (_state != STATE_ShopUI._STATE_buy_back)
            {
                // Buy-back mode hides paging because InitRepoGoods lays out a single page of 16
                // cells.
                if (obj_Ani_Teach) obj_Ani_Teach.SetActive(false);

                UILabel lblSel = Tools.findObjInChild(_obj_Btn_Buy_or_Sale_Back, "Label").GetComponent<UILabel>();
                if (lblSel)
                {
                    lblSel.text = "回购";
                }
                ClickBtn(sender);
                _obj_PageInfo.SetActive(false);
                _state = STATE_ShopUI._STATE_buy_back;
                Spr_priceIcon.spriteName = "icon3209";
                obj_familyShop.SetActive(false);
                InitRepoGoods();
            }
            return true;
        }

        //增加购买数量按钮
        else if (sender == _obj_addBuyNum.gameObject)
        {
            // The two quantity checks must stay above the Btn-add and Btn-reduce name checks
            // below: the quantity buttons carry those same names and would otherwise turn pages.
            // These two branches fall through to the final return false.
            if (isTeach)
            {
                return true;
            }

            if (this.Id == 602)
            {
                // The count rises only while (buyNum + 1) * price stays within this id's currency.
                // With price 30, money 100 and buyNum 3, the check gives 120 > 100, so the alert
                // shows and buyNum stays 3.
                if ((this.buyNum + 1) * _curGrid.good.BuyPrice > GameData.mainRole.Money)
                {
                    UI_Alert.ShowAlert("金币不足", 1f);
                }
                else
                {
                    this.buyNum++;
                    this._label_price.text = (this.buyNum * _curGrid.good.BuyPrice) + "";
                    this._label_buyNum.text = (this.buyNum) + "";
                }
            }
            else if (this.Id == 1505)
            {
                if ((this.buyNum + 1) * _curGrid.good.BuyPrice > GameData.mainRole.FamilyExploit)
                {
                    UI_Alert.ShowAlert("功勋不足", 1f);
                }
                else
                {
                    this.buyNum++;
                    this._label_price.text = (this.buyNum * _curGrid.good.BuyPrice) + "";
                    this._label_buyNum.text = (this.buyNum) + "";
                }
            }
            else if (this.Id == 1302)
            {
                if ((this.buyNum + 1) * _curGrid.good.BuyPrice > GameData.mainRole.AthleticsPoint)
                {
                    UI_Alert.ShowAlert("DP不足", 1f);
                }
                else
                {
                    this.buyNum++;
                    this._label_price.text = (this.buyNum * _curGrid.good.BuyPrice) + "";
                    this._label_buyNum.text = (this.buyNum) + "";
                }
            }
        }
        else if (sender == _obj_reduceBuyNum.gameObject)
        {
            // Unlike the add button, the tutorial lock here applies only in buy mode, and the
            // count never drops below 1.
            if (isTeach && _state == ShopUI.STATE_ShopUI._STATE_buy)
            {
                return true;
            }

            if (this.buyNum > 1)
            {
                this.buyNum--;
                this._label_price.text = (this.buyNum * _curGrid.good.BuyPrice) + "";
                this._label_buyNum.text = (this.buyNum) + "";
            }
            else
            {
                UI_Alert.ShowAlert("数量不能小于1", 1f);
            }
        }

        //当点击的是下一页按钮的时候
        else if (sender.name.StartsWith("Btn-add"))
        {
            if (isTeach && _state == ShopUI.STATE_ShopUI._STATE_buy)
            {
                return true;
            }

            // After moving forward, the first cell of the new page becomes the selection if it
            // holds a good; otherwise only the highlight is hidden and the old selection stays.
            // Moving to page 2 selects index (2 - 1) * 16 = 16.
            if (_curPage < _totalPage)
            {
                _curPage++;

                //显示激活当前对应的格子数量
                SetActive_obj_forPage(_curPage);
                //刷新选择格子的光效背景
                if (_Goods != null && _Goods.Count > 0)
                {
                    if (_Goods[(_curPage - 1) * _pageNumber].good != null)//包裹=_Goods; 商店=_Goods
                    {
                        _curGrid = _Goods[(_curPage - 1) * _pageNumber];
                        _selectIndex = (_curPage - 1) * _pageNumber;
                        UpdateInfo(_curGrid.good);
                    }
                    else
                    {
                        _obj_Ani.SetActive(false);
                    }
                }

                //显示当前面数和总页数
                _label_PageNum.text = _curPage + "/" + _totalPage;
            }
            else
            {
                UI_Alert.ShowAlert("已经是最后一页！", 1f);
            }

            return true;
        }

        else if (sender.name.StartsWith("Btn-reduce"))//上一页
        {
            if (isTeach && _state == ShopUI.STATE_ShopUI._STATE_buy)
            {
                return true;
            }

            // Mirrors the next-page branch: stepping back to page 1 selects index 0, and an empty
            // grid hides the highlight.
            if (_curPage > 1)
            {
                _curPage--;
                //显示或者激活当前对应页的格子
                SetActive_obj_forPage(_curPage);

                if (_Goods != null && _Goods.Count > 0)
                {
                    if (_Goods[(_curPage - 1) * _pageNumber].good != null)
                    {
                        _curGrid = _Goods[(_curPage - 1) * _pageNumber];
                        _selectIndex = (_curPage - 1) * _pageNumber;
                        UpdateInfo(_curGrid.good);
                    }
                    else
                    {
                        _obj_Ani.SetActive(false);
                    }
                }
                else
                {
                    _obj_Ani.SetActive(false);
                }

                //当前总页数
                _label_PageNum.text = _curPage + "/" + _totalPage;
            }
            else
            {
                UI_Alert.ShowAlert("已经是第一页！", 1f);
            }

            return true;
        }
        //当点击的是格子是否是选中格子
        else if (sender.name.StartsWith("Item"))
        {
            if (isTeach && _state == ShopUI.STATE_ShopUI._STATE_buy)
            {
                return true;
            }

            // Only cells named Item reach this branch, so padding cells (named Grid or ObjNull)
            // ignore clicks. Clicking the cell already selected does nothing.
            if (sender != _curGrid._obj_item)
            {
                for (int i = 0; i < _Goods.Count; i++)
                {
                    if (_Goods[i]._obj_item != null)
                    {
                        if (sender == _Goods[i]._obj_item)
                        {
                            if (_Goods[i].good != null)
                            {
                                if (_Goods[i].good != null)
                                {
                                    _curGrid = _Goods[i];
                                    _selectIndex = i;
                                    UpdateInfo(_curGrid.good);
                                }
                            }
                            break;
                        }
                    }
                }
            }
            return true;
        }
        //这个是针对回购的
        else if (sender.name.StartsWith("RepoGrid"))
        {
            // The clicked cell is found by object reference. Padding cells share the RepoGrid name
            // but have no repoGoods, so they leave the selection unchanged.
            if (sender != _curRepoGrid._obj_item)
            {
                for (int i = 0; i < _RepoGoods.Count; i++)
                {
                    if (_RepoGoods[i]._obj_item != null)
                    {
                        if (sender == _RepoGoods[i]._obj_item)
                        {
                            if (_RepoGoods[i].repoGoods != null)
                            {
                                _curRepoGrid = _RepoGoods[i];
                                UpdateInfo(_RepoGoods[i].repoGoods._goods);
                            }
                            break;
                        }
                    }
                }
            }
            return true;
        }
        return false;
    }

    //出售物品
    private void SaleGoods()
    {
        // Applies a confirmed sale (reply 902) locally. It finds the entry whose cell object is
        // the selected one, blanks that cell and closes the gap with sortItem. It then removes the
        // good from the bag, pushes it into the buy-back list and credits SellPrice * Count.
        // Matching is by cell object because _curGrid is only a copy of the entry.
        for (int i = 0; i < _Goods.Count; i++)
        {
            if (_Goods[i]._obj_item != null)
            {
                if (_curGrid._obj_item == _Goods[i]._obj_item)
                {
                    Goods tempGood = null;
                    tempGood = _curGrid.good;
                    _curGrid.good = null;

                    Tools.findObjInChild(_curGrid._obj_item, "Spr-Icon").SetActive(false);
                    Tools.findObjInChild(_curGrid._obj_item, "Lab-Name").SetActive(true);
                    Tools.findObjInChild(_curGrid._obj_item, "Lab-Count").SetActive(false);
                    Tools.findObjInChild(_curGrid._obj_item, "Spr-lock").SetActive(false);

                    // On page 1 of several, with more than 16 bag goods, the emptied cell is
                    // hidden, because sortItem parks it at the end of the list. sortItem then
                    // shows the first cell of page 2, which slides into slot 15.
                    if (_curPage == 1 && _curPage < _totalPage && Goods.GetBagGoodsNum(GameData.mainRole) > _pageNumber)
                    {
                        _curGrid._obj_item.SetActive(false);
                    }
                    _curGrid._obj_item = null;

                    sortItem(i);

                    // The bag is updated only after sortItem, so the Goods.GetBagGoodsNum calls
                    // inside sortItem run before this removal.
                    GameData.mainRole._bagGoods = Goods.RemoveOneFromArr(GameData.mainRole._bagGoods, tempGood);

                    RepoGoodsManager repo = new RepoGoodsManager(tempGood);
                    //回购列表已满时去掉最后一个
                    if (GameData.repoGoods != null && GameData.repoGoods.Length >= 16)
                    {
                        // The buy-back list holds at most 16 entries. A full list first drops its
                        // last element: 16 entries become 15 copied, then 16 again after the add,
                        // and the list is then re-sorted.
                        RepoGoodsManager[] newRepo = new RepoGoodsManager[GameData.repoGoods.Length - 1];
                        Array.Copy(GameData.repoGoods, 0, newRepo, 0, GameData.repoGoods.Length - 1);
                        GameData.repoGoods = newRepo;
                    }
                    GameData.repoGoods = RepoGoodsManager.AddRepoGoodsToArr(GameData.repoGoods, repo);
                    Tools.sort(GameData.repoGoods, 1);
                    //当删除的格子是最后一个格子的时候(关联翻页关系)
                    if (i > 0 && i % _pageNumber == 0 && Goods.GetBagGoodsNum(GameData.mainRole) % _pageNumber == 0)
                    {
                        // Reached when the sold cell was the first of a page (index 16, 32, …) and
                        // the bag count is a whole number of pages. For example, selling index 16
                        // with 16 goods counted steps back a page once i is at or past the count.
                        // Cells from _totalPage * 16 on are then destroyed, and the page total
                        // drops by one.
                        if (i >= Goods.GetBagGoodsNum(GameData.mainRole))
                        {
                            _curPage--;
                            //翻页删除对应的对象脚本显示现实和不显示
                            SetActive_obj_forPage(_curPage);
                        }
                        //删除缓存物品显示格子数量
                        if (_Goods != null && _Goods.Count > 0 && _curPage < _totalPage)
                        {
                            List<Goods> item = new List<Goods>();
                            for (int k = _totalPage * _pageNumber; k < _Goods.Count; k++)
                            {
                                item.Add(_Goods[k].good);
                            }

                            for (int k = 0; item != null && k < item.Count; k++)
                            {
                                for (int m = 0; m < _Goods.Count; m++)
                                {
                                    if (item[k] == _Goods[m].good)
                                    {
                                        UnityEngine.Object.Destroy(_Goods[m]._obj_item);
                                        _Goods.Remove(_Goods[m]);
                                        break;
                                    }
                                }
                            }
                            item = null;
                        }
                        //物品数量小于所有格子的数量就说明可以缩减格子供显示在那么总共的页签数量就会减少
                        _totalPage--;
                        //显示当前面数和总页数
                        _label_PageNum.text = _curPage + "/" + _totalPage;
                    }
                    // sortItem has moved _curGrid to the cell at the sold position or the one
                    // before it, so the panel now shows that cell's good.
                    UpdateInfo(_curGrid.good);

                    // Credits the whole stack at its sell price, tagged with the sale request code
                    // 902, then shows the new balance.
                    GameData.mainRole.AddMoney(tempGood.SellPrice * tempGood.Count, 902, 1, "商店卖出物品");
                    _label_money_num.text = GameData.mainRole.Money + "";
                    tempGood = null;
                    break;
                }
            }
        }
        _label_OpenGrid.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
        _needWait = false;
        UI_Alert.ShowAlert("卖出成功！", 1f);
    }

    private void RepoGoods()
    {
        // Applies a confirmed buy-back (reply 903). It adds the stored good to the bag, blanks its
        // cell and closes the gap with sortRepoGoods. It then removes the entry from
        // GameData.repoGoods and charges SellPrice * Count. sortRepoGoods runs before that
        // removal, so it still sees the old array length.
        for (int i = 0; i < _RepoGoods.Count; i++)
        {
            if (_RepoGoods[i]._obj_item != null)
            {
                if (_curRepoGrid._obj_item == _RepoGoods[i]._obj_item)
                {

                    RepoGoodsManager tempRepoGood = _curRepoGrid.repoGoods;
                    GameData.mainRole._bagGoods = Goods.AddGoodsToArr(GameData.mainRole._bagGoods, tempRepoGood._goods);

                    Tools.findObjInChild(_curRepoGrid._obj_item, "Spr-Icon").SetActive(false);
                    Tools.findObjInChild(_curRepoGrid._obj_item, "Lab-Name").SetActive(true);
                    Tools.findObjInChild(_curRepoGrid._obj_item, "Lab-Count").SetActive(false);
                    _curRepoGrid._obj_item = null;

                    sortRepoGoods(i);

                    GameData.repoGoods = RepoGoodsManager.RemoveOneFromArr(GameData.repoGoods, tempRepoGood);

                    // After the shift, _curRepoGrid is the entry now at the removed slot or the
                    // one before it. It has no good once the last item has been bought back, and
                    // then the panel is cleared.
                    if (_curRepoGrid.repoGoods != null)
                    {
                        UpdateInfo(_curRepoGrid.repoGoods._goods);
                    }
                    else
                    {
                        UpdateInfo(null);
                    }
                    GameData.mainRole.AddMoney(-tempRepoGood._goods.SellPrice * tempRepoGood._goods.Count, 903, 1, "商店回购物品");
                    _label_money_num.text = GameData.mainRole.Money + "";
                    tempRepoGood = null;
                    break;
                }
            }
        }
        _label_OpenGrid.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
        UI_Alert.ShowAlert("回购成功！", 1f);
    }

    //排序购回物品
    private void sortRepoGoods(int selectIndex)
    {
        // Shifts the entries after selectIndex one slot left, repositions their cells with the
        // builders' formula, and parks the emptied entry at the last index of GameData.repoGoods.
        // With 5 entries and index 2 removed, entries 3 and 4 move to 2 and 3, and the emptied one
        // goes to 4. The new selection is the entry at selectIndex, or the one before it when the
        // last entry was removed, or index 0.
        if (_RepoGoods != null && _RepoGoods.Count > 0 && selectIndex < _RepoGoods.Count && selectIndex >= 0)
        {
            RepoGrid tempRepoGrid = _RepoGoods[selectIndex];
            for (int i = selectIndex + 1; GameData.repoGoods != null && i < GameData.repoGoods.Length; i++)
            {
                _RepoGoods[i - 1] = _RepoGoods[i];
                if (_RepoGoods[i]._obj_item != null)
                {
                    _RepoGoods[i]._obj_item.transform.localPosition = Tools.GetVector3((i - 1) % _pageNumber % 4 * _space + 60, 150 - (i - 1) % _pageNumber / 4 * _space, -1);
                }
            }
            int lastIndex = GameData.repoGoods.Length - 1;
            tempRepoGrid.repoGoods = null;
            _RepoGoods[lastIndex] = tempRepoGrid;
            _RepoGoods[lastIndex]._obj_item.transform.localPosition = Tools.GetVector3(lastIndex % 4 * _space + 60, 150 - lastIndex / 4 * _space, -1);


            if (selectIndex > 0)
            {
                if (selectIndex != GameData.repoGoods.Length - 1)
                {
                    _curRepoGrid = _RepoGoods[selectIndex];
                }
                else
                {
                    _curRepoGrid = _RepoGoods[selectIndex - 1];
                }
            }
            else if (_RepoGoods != null && _RepoGoods.Count > 0)
            {
                _curRepoGrid = _RepoGoods[0];
            }
        }
    }

    //排序物品
    private void sortItem(int selectIndex)
    {
        // The same left shift for the goods grid, bounded by Goods.GetBagGoodsNum. With 20 counted
        // goods and index 5 removed, entries 6 to 19 move to 5 to 18, and the emptied entry goes
        // to 19. It is placed by 19 % 16 = 3, so it sits in slot 3 of page 2, at x 300 and y 150.
        if (_Goods != null && _Goods.Count > 0 && selectIndex < _Goods.Count)
        {
            if (selectIndex >= 0)
            {
                if (selectIndex < Goods.GetBagGoodsNum(GameData.mainRole))
                {
                    Grid tempItem = _Goods[selectIndex];

                    // The first cell of the next page slides into the last slot of this page, so
                    // it is shown here before the shift.
                    if (_curPage < _totalPage && _curPage * _pageNumber < Goods.GetBagGoodsNum(GameData.mainRole))
                    {
                        if (_Goods[_curPage * _pageNumber]._obj_item != null)
                        {
                            _Goods[_curPage * _pageNumber]._obj_item.SetActive(true);
                        }
                    }

                    for (int i = selectIndex + 1; GameData.mainRole._bagGoods != null && i < Goods.GetBagGoodsNum(GameData.mainRole); i++)
                    {
                        _Goods[i - 1] = _Goods[i];
                        _Goods[i]._obj_item.transform.localPosition = Tools.GetVector3((i - 1) % _pageNumber % 4 * _space + 60, 150 - (i - 1) % _pageNumber / 4 * _space, -1);
                    }
                    int lastIndex = Goods.GetBagGoodsNum(GameData.mainRole) - 1;
                    tempItem.good = null;
                    _Goods[lastIndex] = tempItem;
                    _Goods[lastIndex]._obj_item.transform.localPosition = Tools.GetVector3(lastIndex % _pageNumber % 4 * _space + 60, 150 - lastIndex % _pageNumber / 4 * _space, -1);
                }
                // The selection stays at the removed position unless that was the last counted
                // good, in which case it moves one back. An index of 0 or below selects cell 0.
                if (selectIndex > 0)
                {
                    if (selectIndex != Goods.GetBagGoodsNum(GameData.mainRole) - 1)
                    {
                        _selectIndex = selectIndex;
                        _curGrid = _Goods[selectIndex];
                    }
                    else
                    {
                        _selectIndex = selectIndex - 1;
                        _curGrid = _Goods[selectIndex - 1];
                    }
                }
                else
                {
                    _selectIndex = 0;
                    _curGrid = _Goods[0];
                }
            }
            else
            {
                _selectIndex = 0;
                _curGrid = _Goods[0];
            }
        }
    }

    //显示在对应页面
    private void SetActive_obj_forPage(byte curNum)
    {
        // Shows only the cells whose index lies in [(curNum - 1) * 16, curNum * 16) and hides all
        // others; page 2 shows indices 16 to 31.
        for (int i = 0; i < _Goods.Count; i++)
        {
            if ((curNum - 1) * _pageNumber <= i && i < curNum * _pageNumber)
            {
                _Goods[i]._obj_item.SetActive(true);
            }
            else
            {
                _Goods[i]._obj_item.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 初始化左边销售的物品
    /// </summary>
    private void InitChoiceBuyGoods()
    {
        //清除缓存的数据
        if (_Goods != null)
        {
            // Each builder first destroys both the goods cells and the buy-back cells, because
            // both share _obj_allGrid_parent and only one list is on screen at a time.
            for (int i = 0; _Goods != null && i < _Goods.Count; i++)
            {
                UnityEngine.Object.Destroy(_Goods[i]._obj_item);
            }
            _Goods = null;
        }
        if (_RepoGoods != null)
        {
            for (int i = 0; _RepoGoods != null && i < _RepoGoods.Count; i++)
            {
                UnityEngine.Object.Destroy(_RepoGoods[i]._obj_item);
            }
            _RepoGoods = null;
        }
        _Goods = new List<Grid>();

        Grid myGrid;
        // The Item child is the template every cell is cloned from. It is hidden after building so
        // that only the clones are seen.
        GameObject obj_Item = Tools.findObjInChild(_obj_allGrid_parent, "Item");

        //刷新包裹格子
        Goods.sortGoods(GameData.mainRole._bagGoods, 1);

        Goods[] goodsArr = null;

        //得到在背包中的物品
        for (int i = 0; GameData.mainRole._bagGoods != null && i < GameData.mainRole._bagGoods.Length; i++)
        {
            // Only goods in the bag that are not one of the two task types are offered for sale.
            // The bag is sorted first, so the sale grid follows that order.
            if (GameData.mainRole._bagGoods[i] != null
                && GameData.mainRole._bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_TASK
                && GameData.mainRole._bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask
                && GameData.mainRole._bagGoods[i]._isInBag)
            {
                goodsArr = Goods.AddGoodsToArr(goodsArr, GameData.mainRole._bagGoods[i]);
            }
        }

        for (int i = 0; goodsArr != null && i < goodsArr.Length; i++)
        {
            // The same layout formula as every builder: each page reuses the same 16 positions,
            // and page visibility separates the pages.
            int x = (i % _pageNumber % _lineNum * _space + 60);
            int y = (150 - i % _pageNumber / _lineNum * _space);
            if (goodsArr[i] != null)
            {
                myGrid.good = goodsArr[i];
                myGrid._obj_item = Tools.Instantiate(obj_Item, _obj_allGrid_parent.transform, Tools.GetVector3(x, y, -1), obj_Item.transform.localScale);
                myGrid._obj_item.name = "Item";
                setGridShow(myGrid, i);
                if (myGrid.good.Count > 1)
                {
                    UnityEngine.GameObject obj_count = Tools.findObjInChild(myGrid._obj_item, "Lab-Count");
                    UILabel sex = obj_count.GetComponent<UILabel>();
                    sex.text = myGrid.good.Count + "";
                    obj_count.SetActive(true);
                }
                _Goods.Add(myGrid);
            }
        }
        _curPage = 1;
        _totalPage = 1;
        if (_Goods != null && _Goods.Count > 0)
        {
            // _totalPage is count / 16, rounded up, and the list is padded to whole pages. 37
            // goods give 2 pages plus 1 for the remainder of 5, so 3 pages and 11 padding cells
            // (indices 37 to 47). Only padding cells below index 16 are shown.
            _totalPage = (byte)(_Goods.Count / _pageNumber);
            if (_Goods.Count % _pageNumber != 0)
            {
                _totalPage++;
            }

            int index = _Goods.Count;
            for (int i = index; i < _totalPage * _pageNumber; i++)
            {
                int x = (i % _pageNumber % _lineNum * _space + 60);
                int y = (150 - i % _pageNumber / _lineNum * _space);
                myGrid.good = null;

                myGrid._obj_item = Tools.Instantiate(obj_Item, _obj_allGrid_parent.transform, Tools.GetVector3(x, y, -1), obj_Item.transform.localScale);
                myGrid._obj_item.name = "Grid";
                if (i >= _pageNumber)
                {
                    myGrid._obj_item.SetActive(false);
                }
                else
                {
                    myGrid._obj_item.SetActive(true);
                }
                Tools.findObjInChild(myGrid._obj_item, "Lab-Count").SetActive(false);

                _Goods.Add(myGrid);
            }
        }
        else
        {
            // With no sellable goods, one page of 16 empty cells is shown.
            for (int i = 0; i < _pageNumber; i++)
            {
                int x = (i % _pageNumber % _lineNum * _space + 60);
                int y = (150 - i % _pageNumber / _lineNum * _space);
                myGrid.good = null;

                myGrid._obj_item = Tools.Instantiate(obj_Item, _obj_allGrid_parent.transform, Tools.GetVector3(x, y, -1), obj_Item.transform.localScale);
                myGrid._obj_item.name = "Grid";
                myGrid._obj_item.SetActive(true);
                Tools.findObjInChild(myGrid._obj_item, "Lab-Count").SetActive(false);
                _Goods.Add(myGrid);
            }
        }
        _label_PageNum.text = _curPage + "/" + _totalPage;

        goodsArr = null;
        obj_Item.SetActive(false);

        if (_Goods != null && _Goods.Count > 0)
        {
            // Selecting cell 0 and clearing the buy-back selection makes UpdateInfo place the
            // highlight on the goods grid.
            _selectIndex = 0;
            _curGrid = _Goods[0];
            _curRepoGrid.repoGoods = null;
            _curRepoGrid._obj_item = null;
            UpdateInfo(_curGrid.good);
        }
        else
        {
            UpdateInfo(null);
            _curGrid.good = null;
            _obj_Ani.SetActive(false);
        }
    }

    //回购物品
    private void InitRepoGoods()
    {
        //清除缓存的数据

        if (_Goods != null)
        {
            for (int i = 0; _Goods != null && i < _Goods.Count; i++)
            {
                UnityEngine.Object.Destroy(_Goods[i]._obj_item);
            }
            _Goods = null;
        }
        if (_RepoGoods != null)
        {
            for (int i = 0; _RepoGoods != null && i < _RepoGoods.Count; i++)
            {
                UnityEngine.Object.Destroy(_RepoGoods[i]._obj_item);
            }
            _RepoGoods = null;
        }
        _RepoGoods = new List<RepoGrid>();

        RepoGrid myRepo;
        GameObject obj_Item = Tools.findObjInChild(_obj_allGrid_parent, "Item");
        // Sorts the buy-back list and builds one cell per entry, then pads with empty RepoGrid
        // cells up to 16. SaleGoods keeps the list at 16 entries or fewer, so one page holds it.
        Tools.sort(GameData.repoGoods, 1);

        for (int i = 0; GameData.repoGoods != null && i < GameData.repoGoods.Length; i++)
        {
            int x = (i % _pageNumber % _lineNum * _space + 60);
            int y = (150 - i % _pageNumber / _lineNum * _space);

            if (GameData.repoGoods[i] != null)
            {
                myRepo.repoGoods = GameData.repoGoods[i];
                myRepo._obj_item = Tools.Instantiate(obj_Item, _obj_allGrid_parent.transform, Tools.GetVector3(x, y, -1), obj_Item.transform.localScale);
                myRepo._obj_item.name = "RepoGrid";

                setRepoGridShow(myRepo, i);
                if (myRepo.repoGoods._goods.Count > 1)
                {
                    UnityEngine.GameObject obj_count = Tools.findObjInChild(myRepo._obj_item, "Lab-Count");
                    UILabel sex = obj_count.GetComponent<UILabel>();
                    sex.text = myRepo.repoGoods._goods.Count + "";
                    obj_count.SetActive(true);
                }
                _RepoGoods.Add(myRepo);
            }
        }
        if (_RepoGoods != null && _RepoGoods.Count > 0)
        {
            int index = _RepoGoods.Count;
            for (int i = index; i < _pageNumber; i++)
            {
                int x = (i % _pageNumber % _lineNum * _space + 60);
                int y = (150 - i % _pageNumber / _lineNum * _space);
                myRepo.repoGoods = null;

                myRepo._obj_item = Tools.Instantiate(obj_Item, _obj_allGrid_parent.transform, Tools.GetVector3(x, y, -1), obj_Item.transform.localScale);
                myRepo._obj_item.name = "RepoGrid";
                myRepo._obj_item.SetActive(true);
                Tools.findObjInChild(myRepo._obj_item, "Lab-Count").SetActive(false);
                _RepoGoods.Add(myRepo);
            }
        }
        else
        {
            for (int i = 0; i < _pageNumber; i++)
            {
                int x = (i % _pageNumber % _lineNum * _space + 60);
                int y = (150 - i % _pageNumber / _lineNum * _space);
                myRepo.repoGoods = null;

                myRepo._obj_item = Tools.Instantiate(obj_Item, _obj_allGrid_parent.transform, Tools.GetVector3(x, y, -1), obj_Item.transform.localScale);
                myRepo._obj_item.name = "RepoGrid";
                myRepo._obj_item.SetActive(true);
                Tools.findObjInChild(myRepo._obj_item, "Lab-Count").SetActive(false);
                _RepoGoods.Add(myRepo);
            }
        }

        obj_Item.SetActive(false);

        if (_RepoGoods != null && _RepoGoods.Count > 0)
        {
            // _curGrid is cleared so UpdateInfo follows the buy-back cell. An empty first cell
            // clears the panel and hides the highlight.
            _curRepoGrid = _RepoGoods[0];
            _curGrid.good = null;
            _curGrid._obj_item = null;
            if (_curRepoGrid.repoGoods != null)
            {
                UpdateInfo(_curRepoGrid.repoGoods._goods);
            }
            else
            {
                UpdateInfo(null);
                _obj_Ani.SetActive(false);
            }
        }
    }

    //初始化右边物品的格子
    private void InitAllGrid()
    {
        //清除缓存的数据

        if (_Goods != null)
        {
            for (int i = 0; _Goods != null && i < _Goods.Count; i++)
            {
                UnityEngine.Object.Destroy(_Goods[i]._obj_item);
            }
            _Goods = null;
        }
        if (_RepoGoods != null)
        {
            for (int i = 0; _RepoGoods != null && i < _RepoGoods.Count; i++)
            {
                UnityEngine.Object.Destroy(_RepoGoods[i]._obj_item);
            }
            _RepoGoods = null;
        }

        _Goods = new List<Grid>();
        Grid myGrid;
        GameObject obj_Item = Tools.findObjInChild(_obj_allGrid_parent, "Item");

        // The goods source depends on the UI id. For 602 it is row _shopNum of the static shop
        // table, with [type, id] entries and each good's own price. For 1505 it is the server
        // rows, with the price in column 2. For 1302 it is dpShopGoods, with prices from the
        // parallel dpShopPrice.
        if (this.Id == 602)
        {
            for (int i = 0; shopSellGoodArr != null && i < shopSellGoodArr[_shopNum].Length; i++)
            {
                int x = (i % _pageNumber % _lineNum * _space + 60);
                int y = (150 - i % _pageNumber / _lineNum * _space);
                Goods good = null;

                // A type passing Goods.IsItem becomes an Item of count 1, and codes 8, 10 and 9
                // build Equip_Com, Equip_Fashion and Equip_Gem. An entry of any other type gets no
                // cell.
                if (Goods.IsItem((Goods.GOODS_TYPE)shopSellGoodArr[_shopNum][i][0]))
                {
                    good = new Item((Goods.GOODS_TYPE)shopSellGoodArr[_shopNum][i][0], shopSellGoodArr[_shopNum][i][1], 1);
                }
                else if (shopSellGoodArr[_shopNum][i][0] == 8)
                {
                    good = new Equip_Com(shopSellGoodArr[_shopNum][i][1], 1, 1);
                }
                else if (shopSellGoodArr[_shopNum][i][0] == 10)
                {
                    good = new Equip_Fashion(shopSellGoodArr[_shopNum][i][1]);
                }
                else if (shopSellGoodArr[_shopNum][i][0] == 9)
                {
                    good = new Equip_Gem(shopSellGoodArr[_shopNum][i][1]);
                }

                // Remembers the position of the tutorial's target good; Init has already set
                // _selectIndex to 0 before this loop runs.
                if (taskItem != null
                    && taskItem[0] == shopSellGoodArr[_shopNum][i][0]
                    && taskItem[1] == shopSellGoodArr[_shopNum][i][1])
                {
                    _selectIndex = i;
                }

                if (good != null)
                {
                    myGrid.good = good;
                    myGrid._obj_item = Tools.Instantiate(obj_Item, _obj_allGrid_parent.transform, Tools.GetVector3(x, y, -1), obj_Item.transform.localScale);
                    myGrid._obj_item.name = "Item";
                    setGridShow(myGrid, i);
                    _Goods.Add(myGrid);
                }
            }
        }
        else if (this.Id == 1505)
        {
            for (int i = 0; _familyShopData != null && i < _familyShopData.Length; i++)
            {
                int x = (i % _pageNumber % _lineNum * _space + 60);
                int y = (150 - i % _pageNumber / _lineNum * _space);
                Goods good = null;
                if (Goods.IsItem((Goods.GOODS_TYPE)_familyShopData[i][0]))
                {
                    good = new Item((Goods.GOODS_TYPE)_familyShopData[i][0], _familyShopData[i][1], 1);
                }
                else if (_familyShopData[i][0] == 8)
                {
                    good = new Equip_Com(_familyShopData[i][1], 1, 1);
                }
                else if (_familyShopData[i][0] == 10)
                {
                    good = new Equip_Fashion(_familyShopData[i][1]);
                }
                else if (_familyShopData[i][0] == 9)
                {
                    good = new Equip_Gem(_familyShopData[i][1]);
                }
                if (good != null)
                {
                    // Family shop prices come from the server row and override the good's own buy
                    // price.
                    good.BuyPrice = _familyShopData[i][2];
                    myGrid.good = good;
                    myGrid._obj_item = Tools.Instantiate(obj_Item, _obj_allGrid_parent.transform, Tools.GetVector3(x, y, -1), obj_Item.transform.localScale);
                    myGrid._obj_item.name = "Item";
                    setGridShow(myGrid, i);
                    _Goods.Add(myGrid);
                }
            }
        }
        else if (this.Id == 1302)
        {
            for (int i = 0; dpShopGoods != null && i < dpShopGoods.Length; i++)
            {
                int x = (i % _pageNumber % _lineNum * _space + 60);
                int y = (150 - i % _pageNumber / _lineNum * _space);
                Goods good = null;
                if (Goods.IsItem((Goods.GOODS_TYPE)dpShopGoods[i][0]))
                {
                    good = new Item((Goods.GOODS_TYPE)dpShopGoods[i][0], dpShopGoods[i][1], 1);
                }
                else if (dpShopGoods[i][0] == 8)
                {
                    good = new Equip_Com(dpShopGoods[i][1], 1, 1);
                }
                else if (dpShopGoods[i][0] == 10)
                {
                    good = new Equip_Fashion(dpShopGoods[i][1]);
                }
                else if (dpShopGoods[i][0] == 9)
                {
                    good = new Equip_Gem(dpShopGoods[i][1]);
                }
                if (good != null)
                {
                    good.BuyPrice = dpShopPrice[i];
                    myGrid.good = good;
                    myGrid._obj_item = Tools.Instantiate(obj_Item, _obj_allGrid_parent.transform, Tools.GetVector3(x, y, -1), obj_Item.transform.localScale);
                    myGrid._obj_item.name = "Item";
                    setGridShow(myGrid, i);
                    _Goods.Add(myGrid);
                }
            }
        }
        obj_Item.SetActive(false);


        _curPage = 1;
        // Starts as the number of full pages and gains one below for a partial page. With 20
        // goods: 20 / 16 = 1 with remainder 4, so 2 pages and 12 padding cells.
        _totalPage = (byte)(_Goods.Count / _pageNumber);
        if (_Goods != null && _Goods.Count > 0)
        {
            // Only the 602 shop keeps a nonzero _selectIndex, the tutorial target set above, and
            // opens on that target's page.
            if (this.Id != 602) _selectIndex = 0;
            else if (_selectIndex > 0)//用于检测任务是否满足
            {
                // This turns the task item's index into a 1-based page number. For example, index
                // 20 gives (20 / 16) + 1 = page 2. Index 15 gives 15 / 16 + 1 = page 1, where it
                // is the last cell.
                _curPage = (byte)(_selectIndex / _pageNumber + 1);
                SetActive_obj_forPage(_curPage);
            }
            _curGrid = _Goods[_selectIndex];
            _curRepoGrid.repoGoods = null;

            _curRepoGrid._obj_item = null;
            if (_Goods.Count % _pageNumber != 0)
            {
                _totalPage++;
            }

            UpdateInfo(_curGrid.good);

            // Padding cells are named ObjNull, so OnMyClick ignores them; only those on page 1 are
            // explicitly shown.
            for (int i = _Goods.Count; i < _totalPage * _pageNumber; i++)
            {
                int x = (i % _pageNumber % _lineNum * _space + 60);
                int y = (150 - i % _pageNumber / _lineNum * _space);
                myGrid.good = null;

                myGrid._obj_item = Tools.Instantiate(obj_Item, _obj_allGrid_parent.transform, Tools.GetVector3(x, y, -1), obj_Item.transform.localScale);
                myGrid._obj_item.name = "ObjNull";
                if (i < _pageNumber)
                {
                    myGrid._obj_item.SetActive(true);
                }

                _Goods.Add(myGrid);
            }
        }
        else
        {
            _curGrid.good = null;
        }

        // The scroll view reset is deferred to the end of the frame through DoRefresh.
        this.StartCoroutine("DoRefresh");
        _label_PageNum.text = _curPage + "/" + _totalPage;
    }

    private void setGridShow(Grid grid, int index)
    {
        // A cell whose good has an icon path gets that texture and loses its name label. In sale
        // mode, goods with Binding equal to 1 also show the lock sprite. Visibility depends only
        // on the index: cells from 16 on start hidden.
        if (grid.good != null && !Tools.isNull(grid.good.GetIcon()))
        {
            UITexture tex_icon = Tools.findObjInChild(grid._obj_item, "Spr-Icon").GetComponent<UITexture>();
            if (tex_icon)
            {
                Texture texture = Tools.Load(grid.good.GetIcon(), typeof(Texture)) as Texture;
                tex_icon.mainTexture = texture;
                tex_icon.gameObject.SetActive(true);
            }

            if (_state == STATE_ShopUI._STATE_sale && grid.good.Binding == 1)
            {
                grid._obj_item.transform.Find("Spr-lock").gameObject.SetActive(true);
            }

            Tools.findObjInChild(grid._obj_item, "Lab-Name").SetActive(false); ;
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

    private void setRepoGridShow(RepoGrid repoGrid, int index)
    {
        // Same as setGridShow for buy-back cells, but without the lock sprite.
        if (repoGrid.repoGoods != null && !Tools.isNull(repoGrid.repoGoods._goods.GetIcon()))
        {
            UITexture tex_icon = Tools.findObjInChild(repoGrid._obj_item, "Spr-Icon").GetComponent<UITexture>();
            if (tex_icon)
            {
                Texture texture = Tools.Load(repoGrid.repoGoods._goods.GetIcon(), typeof(Texture)) as Texture;
                tex_icon.mainTexture = texture;
                tex_icon.gameObject.SetActive(true);
            }

            Tools.findObjInChild(repoGrid._obj_item, "Lab-Name").SetActive(false); ;
        }
        if (index >= _pageNumber)
        {
            repoGrid._obj_item.SetActive(false);
        }
        else
        {
            repoGrid._obj_item.SetActive(true);
        }
    }

    //当当前所有格子的按钮被点击时（上一次)
    private void ClickBtn(GameObject sender)
    {
        //当上一次的点击记录与现在不符的时候
        if (!sender.Equals(_obj_Btn_preClick))
        {
            // Highlights the pressed tab and un-highlights the previous one. Pressing the
            // highlighted tab again changes nothing.
            UpdateBtnBackground(sender, true);
            UpdateBtnBackground(_obj_Btn_preClick, false);
            _obj_Btn_preClick = sender;
        }
    }


    //更新所有的操作按钮
    private void UpdateBtnBackground(GameObject obj_click, bool isSelect)
    {
        // Swaps the button's normal sprite between the selected and unselected names; a null
        // object is skipped.
        if (obj_click)
        {
            if (isSelect)
            {
                obj_click.GetComponent<UIButton>().normalSprite = "menubg_pub03";
            }
            else
            {
                obj_click.GetComponent<UIButton>().normalSprite = "menubg_pub04";
            }
        }
    }

    /// <summary>
    /// 更新所选中格子的物品信息
    /// </summary>
    public void UpdateInfo(Goods goods)
    {
        // Rebuilds the left panel for goods, or clears it for null. It first destroys every child
        // of the description list except those starting with OldLab, so the note label survives;
        // Unity carries out these destroys at the end of the frame.
        for (int i = 0; i < _obj_parent.transform.childCount; i++)
        {
            Transform child = _obj_parent.transform.GetChild(i);
            if (!child.name.StartsWith("OldLab"))
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        if (goods != null)
        {
            // In buy mode the quantity starts at 1. In sale and buy-back modes the whole stack is
            // handled, so the price is SellPrice times Count: 7 units at 15 show 105.
            if (_state != STATE_ShopUI._STATE_buy)
            {
                buyNum = goods.Count;
            }else{
                buyNum = 1;
            }
            if (_state == STATE_ShopUI._STATE_buy)
            {
                _label_price.text = (buyNum * goods.BuyPrice) + "";
            }
            else
            {
                _label_price.text = (buyNum * goods.SellPrice) + "";
            }
            _label_buyNum.text = buyNum + "";

            Texture text_icon = Tools.Load(goods.GetIcon(), typeof(Texture)) as Texture;
            _Texture_icon.mainTexture = text_icon;
            _Texture_icon.gameObject.SetActive(true);
            _obj_empty.SetActive(false);

            _label_name.text = goods.GoodsName + "";
            // Gifts cannot be sold: in sale mode the action button is hidden and the price label
            // reads as unsellable.
            if (_state == STATE_ShopUI._STATE_sale && goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_GIFT)
            {
                _obj_Btn_Buy_or_Sale_Back.SetActive(false);
                _label_price.text = "无法出售";
            }
            else
            {
                _obj_Btn_Buy_or_Sale_Back.SetActive(true);
            }

            int space = 25;
            int posY = 10;

            // For common equipment, the level line turns red when the role's level is below the
            // requirement, and a positive strengthen level is appended to the name.
            if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
            {
                Equip_Com equip = (Equip_Com)goods;
                if (GameData.mainRole.Lv >= equip.NeedLv)
                {
                    _label_lv.text = "[ffff00]等级需求[-]：" + equip.NeedLv + "级";
                }
                else
                {
                    _label_lv.text = "[ffff00]等级需求[-][ff0000]：" + equip.NeedLv + "级";
                }
                _label_lv.gameObject.SetActive(true);
                if (equip.StrengthenCurLv > 0)
                {
                    _label_name.text = goods.GoodsName + " +" + equip.StrengthenCurLv;
                }
                _label_profession.text = BagUI.LabelProfession(goods);
                _label_profession.gameObject.SetActive(true);
            }
            else if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem//宝玉类型
                || goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_mapIdentify_Card//当前地图卡片
                || goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_STUFF || goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_TASK//材料类型
                || goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask//特殊任务
                || goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_TakeAward  //抽奖
                || goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_SOUL//魂
                || goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_GEM_Stone//宝石
                || goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_CARD)//卡
            {
                switch (goods.GoodsType)
                {
                    case Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem: _label_lv.text = "[ffff00]物品类型[-]：宝玉"; break;
                    case Goods.GOODS_TYPE._GOODS_TYPE_mapIdentify_Card: _label_lv.text = "[ffff00]物品类型[-]：图鉴卡片"; break;
                    case Goods.GOODS_TYPE._GOODS_TYPE_TASK: _label_lv.text = "[ffff00]物品类型[-]：任务"; break;
                    case Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask: _label_lv.text = "[ffff00]物品类型[-]：特殊任务"; break;
                    case Goods.GOODS_TYPE._GOODS_TYPE_STUFF: _label_lv.text = "[ffff00]物品类型[-]：材料"; break;
                    case Goods.GOODS_TYPE._GOODS_TYPE_TakeAward: _label_lv.text = "[ffff00]物品类型[-]：抽奖"; break;
                    case Goods.GOODS_TYPE._GOODS_TYPE_SOUL: _label_lv.text = "[ffff00]物品类型[-]：魂"; break;
                    case Goods.GOODS_TYPE._GOODS_TYPE_GEM_Stone: _label_lv.text = "[ffff00]物品类型[-]：宝石"; break;
                    case Goods.GOODS_TYPE._GOODS_TYPE_CARD: _label_lv.text = "[ffff00]物品类型[-]：卡片"; break;
                }

                _label_lv.gameObject.SetActive(true);
                _label_profession.gameObject.SetActive(false);
            }
            else if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
            {
                Equip_Fashion fashion = (Equip_Fashion)goods;

                _label_lv.text = BagUI.LabelProfession(goods);
                _label_profession.text = "[ffff00]过期时间：[-]" + fashion.GetTimeOutStr();

                _label_profession.gameObject.SetActive(true);
            }
            else if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_consumeItem
                || goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_GIFT
                || goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
            {
                //查询是消耗道具还是礼包
                if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_consumeItem) _label_lv.text = "[ffff00]物品类型[-]：消耗道具";
                else if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_GIFT)
                    _label_lv.text = "[ffff00]物品类型[-]：礼包";
                else if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_RoleSkillBook)
                    _label_lv.text = BagUI.LabelProfession(goods);
                _label_lv.gameObject.SetActive(true);
                Item item = (Item)goods;
                if (GameData.mainRole.Lv >= item.NeedLevel)
                {
                    _label_profession.text = "[ffff00]等级需求[-]：" + item.NeedLevel + "级";
                }
                else
                {
                    _label_profession.text = "[ffff00]等级需求[-][ff0000]：" + item.NeedLevel + "级";
                }
                _label_profession.gameObject.SetActive(true);
            }

            // The quantity buttons are enabled only for non-equipment goods in buy mode.
            if (Goods.IsEquipType(goods.GoodsType))
            {
                _obj_addBuyNum.isEnabled = false;
                _obj_reduceBuyNum.isEnabled = false;
            }
            else if (_state == STATE_ShopUI._STATE_buy)
            {
                _obj_addBuyNum.isEnabled = true;
                _obj_reduceBuyNum.isEnabled = true;
            }else
            {
                _obj_addBuyNum.isEnabled = false;
                _obj_reduceBuyNum.isEnabled = false;
            }

            // For equipment, GetEquipLine adds stat lines and returns the height used, which sets
            // the note's offset; for other goods posY stays 10.
            if (Goods.IsEquipType(goods.GoodsType))
            {
                posY = BagUI.GetEquipLine((Equip)goods, _obj_parent, _obj_equipInfo, _obj_content, -29, -13);
            }
            _obj_note.localPosition = Tools.GetVector3(88, -posY, 0);

            posY += 20;
            //添加缓存显示物品描述
            GameObject obj = null;
            obj = NGUITools.AddChild(_obj_parent, _obj_content);
            obj.transform.localPosition = Tools.GetVector3(-29, -posY, 0);
            obj.name = "label";

            UILabel desLabel = Tools.findObjInChild(obj, "Lab-content").GetComponent<UILabel>();

            obj.SetActive(true);
            int line = 0;

            if (goods.Note != null)
            {
                _obj_note.gameObject.SetActive(true);
                //OldLab-note显示第一行，第二行empty
                desLabel.text = goods.Note + "\n" + "	";
                // Line count is the rendered width divided by 240 (at least 1), plus one when
                // Note.Length * 25 is above 250 and not a multiple of it. A 12-character note
                // gives 300 > 250 and 300 % 250 = 50, so one line is added. The label grows 25 per
                // line, while posY grows 20 per line.
                int l = (int)BagUI.GetStrWidth(goods.Note, 1f) / 240;
                line += (l > 0) ? l : 1;
                if (goods.Note.Length * space > 250 && goods.Note.Length * space % 250 != 0)
                {
                    line++;
                }
            }
            desLabel.height = line * space;
            posY += line * 20;
            //添加附加显示
            if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_GIFT)
            {
                Item item = (Item)goods;
                // Each award row starts with a kind. Kinds 2 and 3 carry a Goods shown with its
                // count, 4 a Pet shown as one, and 1 the text in column 2 with the amount in
                // column 1. Rows are placed 20 apart.
                object[][] awards = GameTools.GetAwardsNote(item.GainGoods);
                if (awards != null && awards.Length > 0)
                {
                    obj = NGUITools.AddChild(_obj_parent, _obj_content);
                    obj.transform.localPosition = Tools.GetVector3(-29, -posY, 0);
                    obj.name = "label";
                    Tools.findObjInChild(obj, "Lab-content").GetComponent<UILabel>().text = "打开可获得：";
                    for (int i = 0; i < awards.Length; i++)
                    {
                        posY += 20;
                        obj = NGUITools.AddChild(_obj_parent, _obj_content);
                        obj.transform.localPosition = Tools.GetVector3(-29, -posY, 0);
                        obj.name = "label";

                        if ((int)awards[i][0] == 2 || (int)awards[i][0] == 3)
                        {
                            Goods good = (Goods)awards[i][1];
                            Tools.findObjInChild(obj, "Lab-content").GetComponent<UILabel>().text = good.GoodsName + " * " + good.Count;
                        }
                        else if ((int)awards[i][0] == 4)
                        {
                            Pet pet = (Pet)awards[i][1];
                            Tools.findObjInChild(obj, "Lab-content").GetComponent<UILabel>().text = pet.Name + " * 1";
                        }
                        else if ((int)awards[i][0] == 1)
                        {
                            Tools.findObjInChild(obj, "Lab-content").GetComponent<UILabel>().text = ((string)awards[i][2]) + " * " + awards[i][1];
                        }
                    }
                    posY += 20;
                }
            }
            _scrollBar.value = 0;

            //选中格子显示对应的背景
            if (_curRepoGrid.repoGoods != null && _curRepoGrid.repoGoods != null)
            {
                _obj_Ani.SetActive(true);
                _obj_Ani.transform.localPosition = Tools.GetVector3(_curRepoGrid._obj_item.transform.localPosition.x, _curRepoGrid._obj_item.transform.localPosition.y, -4);
            }
            else
            {
                _obj_Ani.SetActive(true);
                _obj_Ani.transform.localPosition = Tools.GetVector3(_curGrid._obj_item.transform.localPosition.x, _curGrid._obj_item.transform.localPosition.y, -4);
            }
        }
        else
        {
            // With no good, the labels are blanked, the quantity shows 0, and the action button,
            // highlight, scroll bar and note are hidden.
            _label_price.text = "";

            _Texture_icon.gameObject.SetActive(false);
            _obj_empty.SetActive(true);
            _label_name.text = "";
            _label_lv.text = "";
            _label_buyNum.text = "0";
            _label_profession.text = "";
            _obj_Ani.SetActive(false);
            _scrollBar.gameObject.SetActive(false);
            _obj_Btn_Buy_or_Sale_Back.SetActive(false);
            _obj_note.gameObject.SetActive(false);
        }
    }

    private void TotalNum(Goods goods)
    {
        // Lowers buyNum to the largest count at or below it that the remaining currency covers.
        // With price 30, buyNum 5 and 100 left: 150 and 120 fail, 90 fits, so buyNum becomes 3. If
        // not even one unit fits, buyNum is left unchanged.
        if (this.Id == 602)
        {
            for (int i = this.buyNum; i >= 1; i--)
            {
                if (i * goods.BuyPrice <= GameData.mainRole.Money)
                {
                    this.buyNum = i;
                    break;
                }
            }
        }
        else if (this.Id == 1505)
        {
            for (int i = this.buyNum; i >= 1; i--)
            {
                if (i * goods.BuyPrice <= GameData.mainRole.FamilyExploit)
                {
                    this.buyNum = i;
                    break;
                }
            }
        }
        else if (this.Id == 1302)
        {
            for (int i = this.buyNum; i >= 1; i--)
            {
                if (i * goods.BuyPrice <= GameData.mainRole.AthleticsPoint)
                {
                    this.buyNum = i;
                    break;
                }
            }
        }
    }

    //购买物品
    private void SendBuyGoods()
    {
        // Every request starts with its type as a short, the server time as a long and the session
        // id (empty when unset), and the reply reaches callBack with act equal to that type. This
        // purchase then sends the shop number, the cell index and the quantity.
        short sendType = 901;
        DataOutputStream outputStream = new DataOutputStream();
        outputStream.writeShort(sendType);
        outputStream.writeLong(GameData.GetServerTime());
        outputStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        outputStream.writeInt(shopNumArr[_shopNum]);
        outputStream.writeInt(_selectIndex);
        outputStream.writeInt(this.buyNum);
        string sendDebugInfo = "发送购买商品 selectIndex = " + _selectIndex + ",shopNum = " + _shopNum;
        Sdk.Print.printString("ShopUI SendBuyGoods=" + sendDebugInfo);
        GameData.httpSender.send(sendType, outputStream.toByteArray(), this, sendDebugInfo, null, true, 4000);
    }
    //出售物品
    private void SendSaleGoods()
    {
        // Raises _needWait for the sale and identifies the good by its own Id, not by cell
        // position.
        _needWait = true;
        short sendType = 902;
        DataOutputStream outputStream = new DataOutputStream();
        outputStream.writeShort(sendType);
        outputStream.writeLong(GameData.GetServerTime());
        outputStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        outputStream.writeInt(_curGrid.good.Id);
        string sendDebugInfo = "发送卖出物品";
        Sdk.Print.printString("ShopUI SendSaleGoods=" + sendDebugInfo + "id = " + _curGrid.good.Id);
        GameData.httpSender.send(sendType, outputStream.toByteArray(), this, sendDebugInfo, null, true, 4000);
    }

    //回购物品
    private void SendRepoGoods()
    {
        // The buy-back request identifies the entry by the stored good's Id.
        short sendType = 903;
        DataOutputStream outputStream = new DataOutputStream();
        outputStream.writeShort(sendType);
        outputStream.writeLong(GameData.GetServerTime());
        outputStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        outputStream.writeInt(_curRepoGrid.repoGoods._goods.Id);
        string sendDebugInfo = "发送回购物品";
        Sdk.Print.printString("ShopUI SendRepoGoods=" + sendDebugInfo + "id = " + _curRepoGrid.repoGoods._goods.Id);
        GameData.httpSender.send(sendType, outputStream.toByteArray(), this, sendDebugInfo, null, true, 4000);
    }

    //发送商会商店物品
    private void SendFamilyShopData()
    {
        // Carries no payload beyond the header; callBack parses the reply into _familyShopData and
        // rebuilds the grid.
        short sendType = 1901;
        DataOutputStream outputStream = new DataOutputStream();
        outputStream.writeShort(sendType);
        outputStream.writeLong(GameData.GetServerTime());
        outputStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        string sendDebugInfo = "发送获取销售物品";
        Sdk.Print.printString("ShopUI SendFamilyShopData=" + sendDebugInfo);
        GameData.httpSender.send(sendType, outputStream.toByteArray(), this, sendDebugInfo, null, true, 4000);
    }
    //商会购买物品
    private void SendFamilyBuyGoods()
    {
        short sendType = 1902;
        DataOutputStream outputStream = new DataOutputStream();
        outputStream.writeShort(sendType);
        outputStream.writeLong(GameData.GetServerTime());
        outputStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        // Here the quantity is written before the index, and the index is cast to a single byte,
        // the reverse order of SendBuyGoods.
        outputStream.writeInt(this.buyNum);
        outputStream.writeByte((byte)_selectIndex);
        string sendDebugInfo = "发送购买物品_selectIndex = " + _selectIndex;
        GameData.httpSender.send(sendType, outputStream.toByteArray(), this, sendDebugInfo, null, true, 4000);
    }

    private void SendDPBuyGoods()
    {
        short sendType = 2101;
        DataOutputStream outputStream = new DataOutputStream();
        outputStream.writeShort(sendType);
        outputStream.writeLong(GameData.GetServerTime());
        outputStream.writeUTF(GameData.sessionId != null ? GameData.sessionId : "");
        // The position is sent 1-based here: cell 0 goes out as 1.
        outputStream.writeInt(_selectIndex + 1);
        outputStream.writeInt(this.buyNum);
        string sendDebugInfo = "发送购买物品_selectIndex = " + _selectIndex;
        GameData.httpSender.send(sendType, outputStream.toByteArray(), this, sendDebugInfo, null, true, 4000);
    }


    //购买物品成功
    private void BuyGoods(JSONObject json, int act)
    {
        // Applies the bag change from the reply JSON, then deducts price times buyNum from this
        // id's currency, using the price in _Goods[_selectIndex]. The selection must therefore
        // still be the purchased cell when the reply arrives.
        Goods.UpdateGoodsByJson(act, 1, json, GameData.mainRole);

        _label_OpenGrid.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
        if (this.Id == 602)
        {
            GameData.mainRole.AddMoney(-_Goods[_selectIndex].good.BuyPrice * this.buyNum, 901, 1, "商店购买物品");
            _label_money_num.text = GameData.mainRole.Money + "";
        }
        else if (this.Id == 1505)
        {
            GameData.mainRole.FamilyExploit -= _Goods[_selectIndex].good.BuyPrice * this.buyNum;
            _label_gongxung.text = GameData.mainRole.FamilyExploit + "";
        }
        else if (this.Id == 1302)
        {
            GameData.mainRole.AthleticsPoint -= _Goods[_selectIndex].good.BuyPrice * this.buyNum;
            _label_money_num.text = GameData.mainRole.AthleticsPoint + "";
        }
        TotalNum(_Goods[_selectIndex].good);
        // After the tutorial purchase, the pointer moves to (370, 220) and isForce locks every
        // control except close.
        if (isTeach)
        {
            obj_Ani_Teach.transform.localPosition = Tools.GetVector3(370, 220, 0);
            isForce = true;
        }

        _label_baoshi_num.text = Tools.GetTransitionNum(GameData.mainRole.Diamond);
        _label_baoshi_num_lock.text = Tools.GetTransitionNum(GameData.mainRole.DiamondOfBind);
        _label_money_num.text = Tools.GetTransitionNum(GameData.mainRole.Money);

        UI_Alert.ShowAlert("购买成功！", 1f);
    }

    /// <summary>
    /// Carries a dialog action back to the panel through GetInstance, so it acts on whichever
    /// ShopUI is current when the button is pressed. Buy_Sure chooses the shop or family request by
    /// GameData.stateUI, and BackBuy_Sure re-checks the buy-back selection before sending.
    /// </summary>
    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx = null)
            : base(act, strData, objEx)
        { }
        public override void callBack(int act, string strData, object objEx)
        {
            Print.printString("ShopUI 子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
            if (act == ShopUI._ACT_Buy_Sure)//购买商品
            {
                if (GameData.stateUI == 602)
                {
                    ShopUI.GetInstance().SendBuyGoods();
                }
                else if (GameData.stateUI == 1505)
                {
                    ShopUI.GetInstance().SendFamilyBuyGoods();
                }
            }
            else if (act == ShopUI._ACT_Buy_Cancel)
            {
            }
            else if (act == ShopUI._ACT_Sale_Sure)
            {
                ShopUI.GetInstance().SendSaleGoods();
            }
            else if (act == ShopUI._ACT_Sale_Cancel)
            {
            }
            else if (act == ShopUI._ACT_BackBuy_Sure)
            {
                if (ShopUI.GetInstance()._curRepoGrid.repoGoods != null)
                {
                    ShopUI.GetInstance().SendRepoGoods();
                }
            }
            else if (act == ShopUI._ACT_BackBuy_Cancel)
            {
            }
        }
    }

    public void callBack(int act, int result, string strData)
    {
    }

    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Print.printString("ShopUI 联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            // A result of 0 dispatches on the request type; a result of 1 shows strData as the
            // alert text. Purchase replies with empty data are ignored, and any exception is
            // caught and only its stack trace printed.
            if (result == 0)
            {
                if (act == 902)
                {
                    SaleGoods();
                    TaskManager.GetInstance().UpdateAcceptedTask(GameData.mainRole);
                }
                else if (act == 901 || act == 1902 || act == 2101)
                {
                    if (!Tools.isNull(strData))
                    {
                        JSONObject json = JSON.Load(strData);
                        BuyGoods(json, act);
                        TaskManager.GetInstance().UpdateAcceptedTask(GameData.mainRole);
                    }
                }
                else if (act == 903)
                {
                    RepoGoods();
                    TaskManager.GetInstance().UpdateAcceptedTask(GameData.mainRole);
                }
                else if (act == 1901)
                {
                    // The family shop reply holds rows split by | with comma-separated ints in
                    // each row.
                    _familyShopData = Sdk.Tools.splitStrToIntArr2(strData, "|", ",", false);
                    InitAllGrid();
                }
            }
            else if (result == 1)
            {
                UI_Alert.ShowAlert(strData, 1f);
            }
        }
        catch (Exception ex)
        {
            Print.printString("异常=" + ex.StackTrace);
        }
    }

    /// <summary>
    /// Parallel arrays filled by ReadFileData: shopNumArr[i] and shopCityNumArr[i] are columns 0
    /// and 1 of row i. shopSellGoodArr[i] holds that row's goods as [type, id] entries.
    /// </summary>
    public static int[] shopNumArr;
    public static int[] shopCityNumArr;
    public static int[][][] shopSellGoodArr;

    public static void ReadFileData()
    {
        // Loads only once: after the first run shopNumArr is set, and the check skips later calls.
        // Each file's rows are taken between its header (shop: or dpshop:) and end, then split on
        // tabs.
        if (shopNumArr == null)
        {
            string[][] shop = null;
            string file = Tools.readTextFile("/Data/shop.txt");
            Print.printString("商店数据：" + file);
            if (file != null && shop == null)
            {
                shop = Sdk.Tools.getStrLineArrEx2(file, "shop:", "end", null, "\t");
                shopSellGoodArr = new int[shop.Length][][];
                for (byte i = 0; i < shop.Length; i++)
                {
                    shopNumArr = Sdk.Tools.addToIntArr(shopNumArr, Sdk.Tools.str2int(shop[i][0]));
                    shopCityNumArr = Sdk.Tools.addToIntArr(shopCityNumArr, Sdk.Tools.str2int(shop[i][1]));
                    // Column 2 holds the goods as |-separated entries of comma-separated ints.
                    shopSellGoodArr[i] = Sdk.Tools.splitStrToIntArr2(shop[i][2], "|", ",", false);
                }
            }
            shop = null;

            string[][] dpshop = null;
            file = Sdk.Tools.readTextFile("/Data/dpshop.txt");
            if (file != null && dpshop == null)
            {
                dpshop = Sdk.Tools.getStrLineArrEx2(file, "dpshop:", "end", null, "\t");
                // Each dpshop row has a number in column 0, a comma-separated [type, id] in column
                // 1 and the price in column 2. dpShopGoods and dpShopPrice share the row index
                // that InitAllGrid uses.
                dpShopGoods = new int[dpshop.Length][];
                for (byte i = 0; i < dpshop.Length; i++)
                {
                    dpShopNumArr = Sdk.Tools.addToIntArr(dpShopNumArr, Sdk.Tools.str2int(dpshop[i][0]));
                    dpShopGoods[i] = Sdk.Tools.splitStrToIntArr(dpshop[i][1], ",", false);
                    dpShopPrice = Sdk.Tools.addToIntArr(dpShopPrice, Sdk.Tools.str2int(dpshop[i][2]));
                }
            }
        }
    }

    public static int[] dpShopNumArr;
    public static int[][] dpShopGoods;
    public static int[] dpShopPrice;

    //当前所选格子
    private struct Grid
    {
        /// <summary>
        /// A value type, so every assignment copies the good reference and the cell object
        /// together. A cell whose good is null is padding or has been emptied.
        /// </summary>
        public Goods good;
        public GameObject _obj_item;
    }

    private struct RepoGrid
    {
        /// <summary>
        /// The buy-back counterpart of Grid. An entry whose repoGoods is null is a padding cell or
        /// has already been bought back.
        /// </summary>
        public RepoGoodsManager repoGoods;
        public GameObject _obj_item;
    }
}
