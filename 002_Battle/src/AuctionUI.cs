/*
 * Holds the fields of a partial auction screen that lets the player browse and bid on listings,
 * put items or pets up for sale, and track their own auctions, bids and favourites. OpenUI builds
 * the panel from its prefab under the shared UI root, hides the main camera and registers the
 * static instance with UIManager. GetInstance hands that same static reference to other code. Init
 * sets every refresh flag to true, so each list is fetched again the next time it is shown, and
 * returns the screen to the buy state. Static fields such as the filter indexes, isAuctionList and
 * openFlag are shared by every instance and keep their values across openings.
 */
using System;
using System.Collections.Generic;

using Sdk;
using Network;
using Network.Packets;
using Network.ServerPackets;
using Network.ClientPackets;

using UnityEngine;

using Cross;


public partial class AuctionUI : UI, NetListener, NetListenerEx, TouchListener
{
    #region 全局变量
    private const string TAG = "AuctionUI ";
    /// <summary>
    /// Single shared instance returned by both OpenUI and GetInstance. Neither of those methods
    /// assigns it, so they return whatever this field holds when called, which starts as null.
    /// </summary>
    static AuctionUI self = null;

    /// <summary>
    /// 主界面
    /// </summary>
    public static STATE_AuctionUI _state;
    /// <summary>
    /// Static, like _state, so the submenu state outlives one opening of the screen. Init resets
    /// _state but leaves this one as it is.
    /// </summary>
    public static STATE_Second _state_Second;

    /// <summary>
    /// 拍卖界面变量
    /// </summary>
    private GameObject _curObj, _curPetObj,_obj_preClick;
    /// <summary>
    /// Static and not touched by Init, so its value carries over from one opening to the next.
    /// </summary>
    private static bool isAuctionList = true;
    public static string[] sale_title = { "物品", "宠物" };
    public static string[] auction_title = { "拍卖中", "出价中", "收藏" };
    /// <summary>
    /// Four distinct byte codes, 1 to 4, that tell apart confirm and cancel actions. Keep them
    /// unique so one action is never taken for another.
    /// </summary>
    private const byte _ACT_Sale_Sure = 1;
    private const byte _ACT_Sale_Cancel = 2;
    private const byte _ACT_UplockGrid_Sure = 3;
    private const byte _ACT_UplockGrid_Cancel = 4;
    /// <summary>
    /// Page sizes of 12, 9 and 6 entries for different lists. Each is a multiple of _lineNum (3):
    /// for example 12 / 3 = 4 and 6 / 3 = 2.
    /// </summary>
    private const byte _salePageNumber = 12;
    private const byte _pageNumber = 9;
    private const byte _auctionPageNumber = 6;
    /// <summary>
    /// Static count of six, shared by all instances rather than reset on each opening.
    /// </summary>
    private static byte maxCollect = 6;
    private byte buyType, goodType;
    private int totalNum;
    private const Int32 _lineNum = 3; 
    private List<GameObject> _BuyGoodsOrPet=new List<GameObject>();
    private List<GameObject> _SaleGoods = new List<GameObject>();
    private List<GameObject> _SalePets = new List<GameObject>();
    private List<GameObject> _AuctionGoods = new List<GameObject>();
    private List<GameObject> _BidCenterGoods = new List<GameObject>();
    private List<GameObject> _CollectGoods = new List<GameObject>();
    private GameObject[] _objs;

    /// <summary>
    /// All three start at -1, which lies outside every array index. Being static, a chosen filter
    /// persists across openings, and Init does not reset them.
    /// </summary>
    public static int _selectIndex_part = -1, _selectIndex_Property = -1, _selectIndex_race = -1;

    private bool _isRefreshSale,_isRefreshBuy;
    private bool _isRefresh_Sale_pet;
    //检查是否刷新列表，初始值赋值为true，当刷新列表后，再按新的排序方式获取列表,并设为false
    private bool _isRefresh_AuctionGoods;
    private bool _isRefresh_BidCenterGoods;
    private bool _isRefresh_CollectGoods;

    /// <summary>
    /// 购买界面变量
    /// </summary>
    private int buyCurPage = 1;
    /// <summary>
    /// Zero until a total is known. It is paired with buyCurPage, which starts at 1.
    /// </summary>
    private int buyTotalPage = 0;
    private byte _curPage = 1;
    /// <summary>
    /// Byte-sized page counters: _curPage starts at 1 and _totalPage at 6, and the byte type limits
    /// both to 255.
    /// </summary>
    private byte _totalPage = 6;

    /// <summary>
    /// 筛选值
    /// </summary>
    public byte _selectBtnIndex = 0;
    GameObject _obj_Btn_Filter;
    /// <summary>
    /// Display names for the filter dropdowns. part has 7 entries, propertyName and raceName have
    /// 10 each, and goodsName has 6.
    /// </summary>
    private string[] part = new string[] { "武器", "衣服", "手套", "帽子", "鞋子", "项链", "戒指" };
    private string[] propertyName = new string[] { "HP", "MP", "物攻", "物防", "魔攻", "魔防", "速度", "命中", "回避", "暴击" };
    private string[] raceName = new string[] { "植物系", "昆虫系", "鱼贝系", "特殊系", "龙系", "不死系", "人形系", "动物系", "天使系", "恶魔系" };
    private string[] goodsName = new string[] { "消耗道具", "捕捉卡", "技能书", "图鉴卡", "材料", "魂" };


    private BoxCollider _box_race;
    private GameObject _obj_race;
    private GameObject _label_race;

    private UIPopupList _PopupList_part;
    private UIPopupList _PopupList_power;
    private UIPopupList _PopupList_race;
    private UIPopupList _PopupList_goodsName;

    private UIToggle _toggle01;
    private UIToggle _toggle02;
    private UIToggle _toggle04;
    private UIToggle _toggle05;
    private UIToggle _toggle06;
    private UIToggle _toggle07;
    private UIToggle _toggle08;
    private UIToggle _toggle09;
    private UIToggle _toggle10;
    private UIToggle _toggle11;
    private UIToggle _toggle12;

    private UILabel _label_quality;
    private UILabel _label_rare_other;
    private UILabel _label_pet_start;

    private UIInput _input01;
    private UIInput _input02;
    private UIInput _input03;
    private UIInput _input04;
    private UIInput _input05;
    private UIInput _input12;
    private UIInput _input13;

    private BoxCollider _input01_box, _input02_box, _input03_box, _input04_box, _input05_box, _input12_box, _input13_box,_inputInit_box,_inputFixed_box;

    private UIButton _btn_qualityAdd, _btn_qualityReduce;
    private UIButton _btn_rareOtherAdd, _btn_rareOtherReduce;
    private UIButton _btn_startAdd, _btn_startReduce;

    /// <summary>
    /// Six entries, so any quality index must stay within 0 to 5. The quality index fields further
    /// down default to 2, which picks the third name here.
    /// </summary>
    private string[] _qualityName_arr = new string[] { "白", "绿", "蓝", "紫", "红", "金" };

    /// <summary>
    /// 主栏目按钮
    /// </summary>
    GameObject _obj_Btn_preClick;
    GameObject _obj_Btn_RoleEquip, _obj_Btn_Pet, _obj_Btn_Goods;
    /// <summary>
    /// 二级栏目
    /// </summary>
    GameObject _obj_RoleEquip, _obj_Goods, _obj_Pet,_obj_preObj;
    /// <summary>
    /// 宠物
    /// </summary>
    GameObject _obj_PetProperty01, _obj_PetProperty02;
    UILabel _label_SalePet01, _label_SalePet02, _label_SalePet03, _label_SalePet04, _label_SalePet05,
        _label_SalePet06, _label_SalePet07, _label_SalePet08, _label_SalePet09,
        _label_SalePet10, _label_SalePet11, _label_SalePet12, _label_SalePet13,
        _label_SalePet14, _label_SalePet15, _label_SalePet16, _label_SalePet17,
            _label_SalePet18, _label_SalePet19, _label_SalePet20, _label_SalePet21,
            _label_SalePet22, _label_SalePet23, _label_SalePet24, _label_SalePet25,
        _label_SalePet26, _label_SalePet27, _label_SalePet28, _label_SalePet29,
        label_SalePet30, label_SalePet31;

    //下架按钮
    GameObject obj_Btn_add, obj_Btn_reduce;

    //记录数量变量用
    private int curInputFlag;

    //排序下拉框
    private UIPopupList _obj_PopupList;
    string[] _popupList = new string[] { "时间排序", "价格排序" };
    GameObject _panel_filter;
    byte selectIndex = 1;
    UIScrollBar _auction_scrollBar;
    UILabel label_auction_name, label_auction_profession, label_auction_start, label_auction_lv;

    UITexture texture_auction_icon;

    //角标
    UILabel _lab_pageNum;

    GameObject _obj_BuyParent, _obj_SaleParent, _obj_AuctionParent;

    private GameObject obj_auction_listViewParent, obj_equipInfo;
    GameObject obj_content;

    //装备详细属性信息
    Transform _obj_note, _obj_source;

    //roleEquip
    private GameObject obj_left_equip, obj_right_equip;
    private GameObject btn_buyEquip_leftRotate, btn_buyEquip_rightRotate;
    private UIRole uIRole01, uIRole02, uIRole03;
    /// <summary>
    /// Each selection index starts at 2, the third entry of its list.
    /// </summary>
    public int _petEquipQualityIndex = 2,
        _qualityIndex = 2, _rareIndex = 2, _rareConsumeIndex = 2, _rareOtherIndex = 2, _petStartIndex = 2;

    //equip
    public int _selectIndex_Type = -1;
    /// <summary>
    /// Seven codes, the same count as the seven names in part, so an index taken from part also
    /// indexes this array without going out of range.
    /// </summary>
    public static byte[] equipType = new byte[] { 30, 32, 33, 31, 29, 35, 34 };
    /// <summary>
    /// Ten rows, the same count as propertyName, and each row holds three ints. Reading
    /// propertyArr[i][j] therefore needs i in 0 to 9 and j in 0 to 2.
    /// </summary>
    public static int[][] propertyArr = new int[][] {
            new int[]{3,4,5},new int[]{1,2,8},new int[]{1,2,6},new int[]{1,2,7},new int[]{1,2,9},
            new int[]{1,2,10},new int[]{1,2,11},new int[]{1,2,12},new int[]{1,2,13},new int[]{1,2,14}
    };

    //出售相关
    //紫钻数目
    UILabel _label_zuanshi, _label_money;

    int[] byBuyGoodsId;
    /// <summary>
    /// Six star slots each for the buy and sale views, allocated up front. The elements stay null
    /// until assigned.
    /// </summary>
    UISprite[] sprStar_buy = new UISprite[6];
    UISprite[] sprStar = new UISprite[6];
    #endregion

    #region 主界面

    byte isBack = 0;
    UILabel _label_point1, _label_point2;
    //cache
    UISprite _sprite_TitleBg;
    GameObject _obj_SecondMenus;
    public GameObject _obj_Menus;
    float _speed_title;
    float _xMin_MenuBg = -150f;
    /// <summary>
    /// Static and starting true, so its value is shared across instances and kept between openings.
    /// </summary>
    public static bool openFlag = true;


    #endregion
    #region 出售界面

    private UILabel _lab_sale_name, _lab_sale_needLv, _lab_sale_profession, _lab_sale_note, _lab_sale_cost;
    int sale_cost;

    private UITexture _texture_sale_icon;
    //物品、宠物
    GameObject _obj_sale_null;
    UILabel _obj_sale_ListView_Content;
    GameObject obj_listView_Parent;
    UIScrollBar _obj_sale_ScrollBar;
    UIInput _input_initPrice, _input_fixedPrice;

    //上架数量
    GameObject obj_numInfo;
    UIInput input_saleNum;
    UIButton btn_addNum, btn_reduceNum;
    BoxCollider box_saleNum;

    bool isLongTouchBeginPet, isLongTouchBeginRole;
    #endregion

    //购买界面
    GameObject obj_buyItem;
    UIButton img_btn_CollectItem;
    GameObject img_btn_bidItem, img_btn_endItem;
    UILabel _label_buyItem_endPrice, _label_buyItem_curPrice, _label_buyItem_name,
        _label_buyItem_note, _label_buyItem_curAsset;
    UITexture _texture_buyItem_icon;
    UIInput _input_bid;

    private GameObject obj_buyEquip;
    private UIButton img_btn_CollectEquip;
    private GameObject img_btn_bidEquip, img_btn_endEquip;
    private UILabel _label_buyEquip_curPrice, _label_buyEquip_endPrice, _label_buyEquip_curAsset;
    private UIInput _input_buyEquip_Bid;
    private UITexture _texture_buyEquip01;
    private UILabel label_buyEquip_name01;
    private UILabel label_buyEquip_profession01;
    private UILabel label_buyEquip_lv01;
    private UITexture texture_buyEquip02;
    private UILabel label_buyEquip_name02;
    private UILabel label_buyEquip_profession02;
    private UILabel label_buyEquip_lv02;

    private GameObject obj_buyPet;
    private UIButton img_btn_CollectPet;
    private GameObject img_btn_bidPet, img_btn_endPet;
    private GameObject btn_buyPet_leftRotate, btn_buyPet_rightRotate;
    private UILabel _label_buyPet_curPrice, _label_buyPet_endPrice, _label_buyPet_curAsset;
    private UIInput _input_buyPet_Bid;
    string _modelPath = string.Empty;
    public bool isClick;//精灵动画执行的条件
    private const int rotateAngle = 2;//每帧递增的值
    /// <summary>
    /// Running angle that grows by rotateAngle (2) on each frame it advances, so 45 frames turn the
    /// model 90 degrees.
    /// </summary>
    int angle;
    
    Transform obj_line,trans_left_parent, trans_right_parent;

    //公共UI
    UILabel _label_nameOrLv, _label_01, _label_02, _label_03, _label_04,
        _label_05, _label_06, _label_07, _label_08, _label_09, _label_10,
        _label_11, _label_12, _label_13, _label_14, _label_15, _label_16,
        _label_17, _label_18, _label_19, _label_20, _label_21, _label_22,
        _label_23, _label_24, _label_25, _label_26, _label_27, _label_28,
        _label_29, _label_30, _label_31;
    #region 出价
    GameObject _obj_Ani;
    Transform _obj_saleGoodsAlert, _obj_salePetAlert, _obj_buyAlert, _obj_auctionAlert, _obj_collectAlert, _obj_bidCenterAlert;
    UIScrollView svAuctionGood;
    #endregion
    /// <summary>
    /// id and preUI go straight to UIManager.UISet; objEx is accepted but not read here.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, object objEx = null)
    {
        // Instantiates the prefab under GameRoot.root_AllUI, then renames the clone so it carries
        // a fixed name instead of Unity's default clone name.
        GameObject _ui = UIManager.MakeUI("UI/Prefabs/Panel-AuctionUI", GameRoot.root_AllUI);
        _ui.name = "Panel-AuctionUI";
        // Hides the main camera before the screen is registered, while the auction panel is shown.
        Globals.HideMainCamera();
        UIManager.UISet(id, self, preUI);
        // Returns the static instance, not the GameObject just created, so callers get whatever
        // self currently refers to.
        return self;
    }

    /// <summary>
    /// Resets per-opening state. All six refresh flags go true so each list asks for fresh data the
    /// next time it is shown, isBack returns to 0, and the screen starts in the buy state. The
    /// static filter indexes are left as they were.
    /// </summary>
    void Init()
    {
        _isRefreshSale = true;
        _isRefreshBuy = true;
        _isRefresh_Sale_pet = true;
        _isRefresh_AuctionGoods = true;
        _isRefresh_BidCenterGoods = true;
        _isRefresh_CollectGoods = true;
        isBack = 0;
        _state = STATE_AuctionUI._STATE_Buy;
    }



    /// <summary>
    /// Same reference that OpenUI returns; it is null whenever self has not been assigned.
    /// </summary>
    public static AuctionUI GetInstance()
    {
        return self;
    }
}
