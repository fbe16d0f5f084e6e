/*
 * Runs the in-game mall window. It builds item lists for the flash-sale and hot, category,
 * bind-diamond, points, group-buy and fashion tabs from static tables, shows details for the
 * selected item, and runs the buy, exchange and gift dialogs. ReadFileData loads the fixed catalog
 * from a text file once. SetBaseData and ShopCityUIPushListener fill and update the live
 * flash-sale, group, hot-list and notice data. Awake finds every widget by name and builds the
 * first tab. OnMyClick sends each click by sender name, and the static state field decides which
 * panel, list and dialog the click acts on. callBack applies each successful request's currency
 * changes locally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sdk;
using System;
using TinyJSON;

/// <summary>
/// 商城界面
/// </summary>
public class ShopCityUI : UI,Sdk.NetListener,Sdk.NetListenerEx,Sdk.TouchListener
{
    private const string TAG = "ShopCityUI ";

    //===========================================================
    private const byte _ACT_Stop_Scroll = 1;			//滚动条关闭
    private const byte _ACT_Sale_Cancel = 2;					//关闭冲售罄析构
    private const byte _ACT_UplockGrid_Sure = 3;                 //开启格子确定
    private const byte _ACT_UplockGrid_Cancel = 4;                 //开启格子取消

    // 静态变量
    private static ShopCityUI self;
    
    // 商城界面状态  
    public static STATE_ShopCityUI state;
    /// <summary>
    /// Tab shown before the latest switch. Each tab branch reads it to reset the Hot or Groupon
    /// button background, which use their own sprite pairs through changeBackground, and then sets
    /// it equal to state.
    /// </summary>
    public static STATE_ShopCityUI preState;
    /// <summary>
    /// Values start at 1 and rise by one in declaration order, so _STATE_bindDiamond is 8. Hot,
    /// consume, battle, other and bindDiamond all show the hot panel; only the first four run the
    /// flash-sale countdown in Update.
    /// </summary>
    public enum STATE_ShopCityUI { _STATE_hot = 1, _STATE_groupon,_STATE_consume,_STATE_fashion,_STATE_battle,_STATE_integral,_STATE_other,_STATE_bindDiamond, }
    //标记页面刷新
    private bool refresh_group = false;
    /// <summary>
    /// The same rule applies to InitFashion. Nothing raises it again after Init, so changing
    /// profession or sex on the fashion tab reselects the first row without rebuilding the list.
    /// </summary>
    private bool refresh_fashion = false;
    // Btn
    private GameObject _obj_Btn_preClick = null;
    /// <summary>
    /// Kept so the Hot and Groupon buttons can be redrawn by changeBackground when another tab is
    /// chosen; the other tab buttons are tracked through _obj_Btn_preClick.
    /// </summary>
    private GameObject _obj_Btn_hot = null;
    private GameObject _obj_Btn_Groupon = null;

    //====================================================
    // panel
    private GameObject _obj_panel_hot;				// 热销板
    private GameObject _obj_panel_groupon;			// 团购板
    private GameObject _obj_panel_integral;         // 积分版
    private GameObject _obj_panel_fashion;			// 时装板
    // CheckBox
    private UIToggle _checkBox01; // 折扣价选择
    private UIToggle _checkBox02; // 原价选择
    /// <summary>
    /// _checkBox03 and _checkBox04 are the matching pair in the hot gift dialog. Their handlers
    /// only swap the points line and the info line, and the gift branch hides both boxes whenever
    /// the dialog opens.
    /// </summary>
    private UIToggle _checkBox03; // 赠送折扣价选择
    private UIToggle _checkBox04; // 赠送原价选择
    /// <summary>
    /// _checkBox_fashion01 to 03 choose the 7, 30 or 90 day period in the fashion buy dialog. The
    /// Checkbox05–07 handlers keep exactly one of them on. The position of the checked box (1, 2 or
    /// 3) is the period byte that SendBuyGoods writes.
    /// </summary>
    private UIToggle _checkBox_fashion01;//时装 七天价格
    private UIToggle _checkBox_fashion02;//时装 三十天价格
    private UIToggle _checkBox_fashion03;//时装 九十天价格
    /// <summary>
    /// When this box is on and the fashion's RawPrice is above zero, buyOk sets _buyWay to 1 and
    /// compares Diamond plus DiamondOfBind against the chosen period price.
    /// </summary>
    private UIToggle _checkBox_fashion04;//时装 绑定钻石优先
    /// <summary>
    /// _checkBox_fashion05 to 07 are the period choice of the fashion gift dialog. They map to
    /// period bytes 1–3 in SendPresentGoods and to the price that presentOk and callBack parse.
    /// </summary>
    private UIToggle _checkBox_fashion05;//时装 赠送七天价格
    private UIToggle _checkBox_fashion06;//时装 赠送三十天价格
    private UIToggle _checkBox_fashion07;//时装 赠送九十天价格

    // lab
    private UILabel _label_bagNum;//背包空间
    /// <summary>
    /// Displays mainRole.Diamond; Init and callBack write it. The next field, _label_zuanshiNum,
    /// displays DiamondOfBind.
    /// </summary>
    private UILabel _label_bangzuanNum;//钻石数
    private UILabel _label_zuanshiNum;//绑钻数
    /// <summary>
    /// Displays DiamondScore, the points balance spent in the points tab and earned at a tenth of
    /// diamond spending.
    /// </summary>
    private UILabel _label_integralNum;//积分数
    //=========================================
    private UIScrollView _scv01;//热销scrollView
    private UIScrollView _scv02;//时装scrollView
    private UIScrollView _scv03;//积分scrollView
    private UIScrollView _scv04;//团购scrollView
    // UILabel
    private UILabel _label_name;			//	名称
    private UILabel _label_note;			//  说明
    private UILabel _label_money;			//  价格
    private UILabel _label_money_lock;		//	锁定价格
    // UITexture
    private UITexture _Texture_icon;		//图标
    //============================================
    // 热销板
    private GameObject _obj_ListView_hot;  //列表
    /// <summary>
    /// InitListView sets this back to 0 each time it builds a hot-panel list, so a new tab starts
    /// scrolled to the top.
    /// </summary>
    private UIScrollBar _scrollBar_hot; 
    private UIScrollBar _scrollBar_hot_attr; 

    /// <summary>
    /// _obj_present_Left shows the chosen friend and a message input; _obj_present_Left2 shows the
    /// friend list. Clicking a friend switches from the list to the message panel, and reopening
    /// the gift dialog switches back.
    /// </summary>
    private GameObject _obj_present_Left; // 赠送单击好友列表时界面
    private GameObject _obj_present_Left2;  //赠送点击赠送按钮时界面
    /// <summary>
    /// Container of the generated friend rows. Its template child named friend-item is the one
    /// child the gift branch never destroys.
    /// </summary>
    private GameObject _obj_hot_friend_parent;
    private GameObject _obj_friend_item;
    // UILabel
    private UILabel _obj_label_time;		//时间
    /// <summary>
    /// These six widgets are shown only on the hot tab. The Hot branch calls SetShow(true); the
    /// battle, consume, other and bind-diamond branches call SetShow(false).
    /// </summary>
    private GameObject _obj_promptNum;		//可购数提示
    // GameObject
    private GameObject _obj_sprite_start01;	//未选中红底
    private GameObject _obj_sprite_start02; //选中时红底
    private GameObject _obj_sprite_icon; //钻石图标
    private GameObject _obj_sprite_bg; // 背景按钮
    //限时抢购分辨率 一个 钻石 一个绑钻
    private GameObject _label_zongjia01; 
    private GameObject _label_zongjia02;
    //=============================================
    // 列表信息
    private UILabel _label_getIntegral; //购买限购赠送积分
    /// <summary>
    /// Shown in place of the points line when the bind-first box is on, or in the bind-diamond tab
    /// for items without a RawPrice.
    /// </summary>
    private UILabel _label_buy_info;//原价购买说明
    /// <summary>
    /// _label_zuanshi shows RawPrice × quantity and _label_bangzuan shows BuyPrice × quantity.
    /// Btn-add, Btn-reduce and isNull recompute both whenever input_01 changes.
    /// </summary>
    private UILabel _label_zuanshi;
    private UILabel _label_bangzuan;  //绑钻
    private UITexture _texture_icon;//图片
    private UILabel _lab_name;  //名字
    /// <summary>
    /// Remaining flash-sale stock on the detail side: MaxCount minus buyCount for the selected
    /// slot, wrapped in colour markup. For example, 50 − 12 shows 38.
    /// </summary>
    private UILabel _lab_surplus; //剩余购买数量
    private GameObject _obj_surplus;
    private GameObject _obj_surplus_bg;
    private GameObject _obj_numInfo;
    
    //分辨率

    private GameObject _obj_line_buy;
    private UISprite _obj_icon01_buy;
    private UISprite _obj_icon02_buy;
    private GameObject _obj_spr01_buy;  //绑钻图片
    private GameObject _obj_spr02_buy;  //钻石图片

    /// <summary>
    /// Detail-side strike line over RawPrice. UpdateInfo shows it only for flash-sale cells and
    /// sizes it with the same digit count + 3 rule.
    /// </summary>
    private GameObject _obj_line;
	/// <summary>
	/// The add and reduce buttons are disabled for flash-sale items, whose quantity stays at 1.
	/// They are enabled again for every other item.
	/// </summary>
	private UIButton _btn_add;
	private UIButton _btn_reduce;
    //赠送
    private UILabel _label_zuanshi_present;
    private UILabel _label_bangzuan_present;  //绑钻
    private UITexture _texture_icon_present;//图片
    private UILabel _lab_name_present;  //名字

    /// <summary>
    /// Price-row sprites of the gift dialog. The gift branch shows _spr_icon01_present and its row
    /// only for flash-sale cells, and moves the second row up by 23 units for the rest.
    /// </summary>
    private UISprite _spr_icon01_present;  //绑钻图片
    private UISprite _spr_icon02_present;  //钻石图片
    private GameObject _obj_spr01_present;
    private GameObject _obj_spr02_present;
    private GameObject _obj_zongjia01_present;//胜利分辨率
    private GameObject _obj_zongjia02_present;

    private GameObject _obj_line_present;
    private GameObject _obj_numInfo_present;
    /// <summary>
    /// Gift button on the detail side. UpdateInfo hides it for flash-sale cells and in the
    /// bind-diamond tab, and shows it otherwise.
    /// </summary>
    private GameObject _obj_btn_present;

    /// <summary>
    /// Points line of the gift dialog. It is emptied when BuyPrice / 10 is zero, and the present
    /// add and reduce buttons recompute it from input_03.
    /// </summary>
    private UILabel _label_getIntegral_present;//可获取积分赠送
    //选择好友
    private UILabel _label_friendName;
    private GameObject _label_buy_info_present;
    /// <summary>
    /// Id of the friend chosen in a gift dialog. It is -1 when no friend is chosen or when the
    /// clicked name is not in FriendList. presentOk sends a gift only when it is above 0.
    /// </summary>
    private int _playId;
    /// <summary>
    /// Message to the friend in the hot and points gift dialogs, written as UTF after the friend id
    /// in the gift request.
    /// </summary>
    private UIInput _input_zengyan;
    //团购界面
    private UISprite _sprite_icon;
    private UISprite _sprite_icon2;
    private UISprite _sprite_bg02;
    private UISprite _sprite_bg01;
    private UILabel _label_name_group;
    private UITexture _Texture_icon_group;
    /// <summary>
    /// Text saying how many more participants reach the next discount tier, built from
    /// GetNeedPeople for the selected group item.
    /// </summary>
    private UILabel _label_info;
    /// <summary>
    /// Full price, discounted price and difference for the selected group item. The difference
    /// label is parsed back from the first two, so those two must stay plain numbers.
    /// </summary>
    private UILabel _label_costPrice;
    private UILabel _label_nowPrice;
    private UILabel _label_favorable;
    /// <summary>
    /// Note of the selected group item, written by UpdateGroupInfo.
    /// </summary>
    private UILabel _label_explain;
    /// <summary>
    /// Holds the reward cells of the selected group item. UpdateGroupInfo destroys every child
    /// except the Item01 template and then rebuilds them.
    /// </summary>
    private GameObject _obj_listView_group;
    /// <summary>
    /// Panel holding the group item cells and the countdown note. InitGroup clones its child named
    /// Item for each group slot.
    /// </summary>
    private GameObject _obj_listView_group_left;

    // 团购提示界面label
    private UILabel _label_name_alert_group;
    private UITexture _Texture_icon_alert_group;
    private UILabel _label_costPrice_alert_group;
    private UILabel _label_nowPrice_alert_group;
    private UILabel _label_favorable_alert_group;
    /// <summary>
    /// In the group tab, Update rewrites this every frame with the time left until _nextSundayDate.
    /// </summary>
    private UILabel _label_timeNote;             //团购时间文本

    /// <summary>
    /// Set back to 0 after each rebuild of the reward cells.
    /// </summary>
    private UIScrollBar _scrollBar_group; 
    //积分
    private UILabel _label_name_integral;
    private UILabel _label_note_integral;
    private UILabel _label_integral;
    private UITexture _Texture_icon_integral;
    /// <summary>
    /// Total of the points exchange dialog, BuyPrice × input_02, kept in step by the add and reduce
    /// buttons and by isNull.
    /// </summary>
    private UILabel _label_exchange;
    private UITexture _texture_icon_exchange;
    private UILabel _lab_name_exchange;

    /// <summary>
    /// Points gift dialog. _label_num_Integral holds the quantity as plain label text, which only
    /// Btn-present_add and Btn-present_reduce change; _label_alertPresent_Integral holds the total
    /// in points.
    /// </summary>
    private UILabel _label_alertPresent_Integral;
    private UILabel _label_num_Integral;
    private UITexture _texture_icon_Integral;
    private UILabel _label_name_Integral;

    /// <summary>
    /// Parent of the points-tab cells; InitListView clones its Item02 child for each points row.
    /// </summary>
    private GameObject obj_parent_integral;
    //时装左界面
    private GameObject _obj_listView_fashion_left;
    //时装右界面
    private UILabel _label_name_fashion;
    private UILabel _label_profession_fashion;
    private UILabel _label_bangzuan_fashion;
    private UILabel _label_zuanshi_fashion;
    private UILabel _label_note_fashion;
    /// <summary>
    /// Moved below the generated attribute lines by UpdateFashionInfo.
    /// </summary>
    private Transform _obj_label01;
    private GameObject _obj_parent_fashion;
    private GameObject _obj_icon_fashion;
    private GameObject _obj_spr_fashion;
    /// <summary>
    /// Template cloned once per attribute line. Each clone is named newLab-0N so the next update
    /// can find and destroy it.
    /// </summary>
    private GameObject _obj_clone_label;
    private UITexture _Texture_icon_fashion;
    /// <summary>
    /// Hidden by UpdateFashionInfo when the selected cell has no goods.
    /// </summary>
    private UIScrollBar _scrollBar_fashion_right;
    //编辑框选择界面
    private UIPopupList popupListProfession;//职业
    private UIPopupList popupListSex;//性别
    //时装提示界面
    private UILabel _label_name_buy;
    private UILabel _label_info_fashion;
    /// <summary>
    /// _label_seven, _label_thirty and _label_ninety hold the three period prices as text. buyOk,
    /// the checkbox handlers and callBack parse them back with Convert.ToInt32, so they must stay
    /// plain numbers.
    /// </summary>
    private UILabel _label_seven;
    private UILabel _label_thirty;
    private UILabel _label_ninety;

    private UISprite _spr_icon01;
    private UISprite _spr_icon02;
    private UISprite _spr_icon03;
    private UITexture _texture_icon_fashion_buy;
    /// <summary>
    /// 0 pays with Diamond only; 1 pays DiamondOfBind first and covers any shortfall with Diamond.
    /// buyOk sets it, SendBuyGoods writes it into the request, and callBack reads it again to
    /// mirror the deduction locally.
    /// </summary>
    private byte _buyWay;
    //时装赠送界面
    private UITexture _texture_icon_fashion_present;
    private UILabel _label_name_fashion_present;
    private UILabel _label_info_fashion_present;
    /// <summary>
    /// These gift prices are parsed with Convert.ToInt16 in presentOk and callBack, so each must be
    /// a number within the 16-bit range.
    /// </summary>
    private UILabel _label_ninety_present;
    private UILabel _label_seven_present;
    private UILabel _label_thirty_present;
    private UILabel _label_friendName_fashion;
    private UIInput _input_zengyan_fashion;
    //时装赠送左界面
    private UISprite _spr_icon04;
    private UISprite _spr_icon05;
    private UISprite _spr_icon06;
    /// <summary>
    /// Fashion gift panels: the friend-row list (Left2) and the chosen-friend panel with its
    /// message input (Left), swapped the same way as in the hot gift dialog.
    /// </summary>
    private GameObject _obj_Left_fashion_present;//单击好友列表
    private GameObject _obj_Left2_fashion_present;//点击赠送按钮
    private GameObject _obj_friend_fashion_parent;
    private GameObject _obj_friend_item_fashion;
    //创建网格
    private List<Grid> _Goods = new List<Grid> ();
    /// <summary>
    /// Grid is a struct, so _curGrid is a copy of the selected list element. _preGrid is the copy
    /// selected before it, kept so its highlight can be cleared. Both are emptied at the start of
    /// each rebuild.
    /// </summary>
    private Grid _curGrid;
    private Grid _preGrid;

    /// <summary>
    /// Group cells. They persist across tab switches and are rebuilt only while refresh_group is
    /// set. The push listener redraws each of them when participant counts arrive.
    /// </summary>
    private List<Grid> _Goods_group = new List<Grid>();
    private Grid _curGrid_group;
    private Grid _preGrid_group;

    /// <summary>
    /// Fashion cells. They persist across tab switches and are rebuilt only while refresh_fashion
    /// is set.
    /// </summary>
    private List<Grid> _Goods_fashion = new List<Grid>();
    private Grid _curGrid_fashion;
    private Grid _preGrid_fashion;


    /// <summary>
    /// Collider of input_01. It is disabled together with the add and reduce buttons for flash-sale
    /// items, and enabled again for the rest.
    /// </summary>
    private BoxCollider box01;
    /// <summary>
    /// input_01 holds the buy quantity, input_02 the points exchange quantity and input_03 the gift
    /// quantity. Clicking one sets curInputFlag to 1, 2 or 3; OnInputComplete and isNull use that
    /// flag to choose what to validate and recompute.
    /// </summary>
    private UIInput input_01;
    private UIInput input_02;
    private UIInput input_03;

    /// <summary>
    /// Cell templates under the Clone node. clone01 is used for items with no RawPrice and for
    /// every bind-diamond cell; clone02 is used for items with a RawPrice. InitListView hides them
    /// after cloning.
    /// </summary>
    private GameObject clone01;
    private GameObject clone02;

    /// <summary>
    /// Ticker on the SysMsg node. Update refills it through AddScrollInfo whenever it holds one
    /// entry or none.
    /// </summary>
    private ScrollInfoText scrollInfoText;

    //热销过滤钻石
    private long _tomorrowMorning, _todayTwelve,_nextStartTime,_nextSundayDate;

    //可变颜色文本公用类
    private ColorfulText colorfulText;

    //活动限时抢购
    public static int[][] _prompt_itemArr;//数据
    public static int[] _prompt_regularPrice; //原价数组
    public static int[] _prompt_nowPrice;  //现价数组
    public static int[] _prompt_MaxCount; //最大购买数量数组下坐标
    public static int[] _prompt_buyCount;  //已购买

    //团购数据
    public static int[] _groupPeople;
    public static int[][] _group_itemArr;
    public static int[] _group_regularPrice;
    public static int[][][] _group_area;
    
    /// <summary>
    /// Catalog numbers (numArr values) of the hot items, taken from jsonData[3] or
    /// PUSH_SHOPPING_HOTTHREE. The Hot tab looks each one up in numArr.
    /// </summary>
    public static int[] _hotGoods;
 //是否购买数组

    public static byte[] _isBuy_hotGoods;
    /// <summary>
    /// Per group slot, 1 once joined. SetBaseData creates it with two entries from jsonData[5], and
    /// callBack sets the slot to 1 after a successful join. Joined items are drawn gray, and the
    /// join buttons refuse them.
    /// </summary>
    public static byte[] _isJoinGroup;

 //滚动条播放内容

    public static string[][] NoticeData;

    public static void ResetBaseData()
    {
        // Acts only when the window exists, stateUI is 603 and the tab is hot, consume, battle or
        // other. It then looks up the icon of each of the first four cells.
        if (GetInstance() != null && GameData.stateUI == 603)
        {
            if (state == STATE_ShopCityUI._STATE_hot || state == STATE_ShopCityUI._STATE_consume
                || state == STATE_ShopCityUI._STATE_battle || state == STATE_ShopCityUI._STATE_other)
            { 
                for (int i = 0; i < self._Goods.Count; i++)
                {
                    if (i < 4)
                    {
                        UITexture mTextur_icon = Tools.findObjInChild(self._Goods[i]._obj_item, "Tex-Icon").GetComponent<UITexture>();
                        if (mTextur_icon)
                        {
                        }
                    }
                }
            }
        }
    }
    //公共方法：打开界面 展示数据
    public static UI OpenUI(int id,UI preUI=null,object objEx=null)
    {
        // Instantiates the mall prefab under GameRoot.root_AllUI. self is assigned at the end of
        // this object's Awake, so UISet and the return value receive this new window only if Awake
        // has already run.
        GameObject mGameObject_UI = UIManager.MakeUI("UI/Prefabs/Panel-ShopCityUI", GameRoot.root_AllUI);
        mGameObject_UI.name = "Panel-ShopCityUI";
        // The main camera is hidden here and shown again in DestroyUI.
        Globals.HideMainCamera();
        UIManager.UISet(id, self, preUI);
        return self;
    }
    //公共方法：刷新（初始化列表 ）
    private void Init ()
    {
        // Both flags are raised so the first visit to the group tab and the fashion tab builds
        // their cells.
        refresh_group = true;
        refresh_fashion = true;
        _label_bangzuanNum.text = GameData.mainRole.Diamond + "";
        _label_zuanshiNum.text = GameData.mainRole.DiamondOfBind + "";
        _label_integralNum.text = GameData.mainRole.DiamondScore + "";
        // Init always opens on the hot tab. state must be set before InitListView(0), because that
        // method chooses its data by state.
        state = STATE_ShopCityUI._STATE_hot;
        InitListView(0);
        // preState is synced so the first tab switch knows Hot was the active tab.
        preState = state;
    }
    //公共方法：获取实例
    public static ShopCityUI GetInstance ()
    {
        return self;
    }
    /// <summary>
    /// Preview component under the fashion panel. LoadModel finds it once, and DestroyUI clears it.
    /// </summary>
    private UIRole uIRole;
    /// <summary>
    /// The title labels also hold state: GetBodyPath reads their text to choose profession and sex,
    /// and the picker handlers compare against it.
    /// </summary>
    private UILabel lab_title_sex;//性别
    private UILabel lab_title_profession;//职业
    /// <summary>
    /// Profession code 1–4, chosen by GetBodyPath from the title text and starting at
    /// mainRole.Series. buyOk checks a fashion's allowed professions against this value, not
    /// against the player's own.
    /// </summary>
    private int profession = 0;//标题标签显示职业
    /// <summary>
    /// 1 for 男 and 2 for 女, as GetBodyPath maps the title label; it feeds RoleBase.GetBodyPath.
    /// </summary>
    private int sex = 0;
    private void Awake ()
    {
        //底部信息
        GameObject propInfo = Tools.findObjInChild(gameObject, "Bottom-info");
        _label_bagNum = Tools.findObjInChild(propInfo, "Lab-bagNum").GetComponent<UILabel>();
        // Used slots are open slots minus free slots.
        _label_bagNum.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
        _label_bangzuanNum = Tools.findObjInChild(propInfo, "Lab-bangzuanNum").GetComponent<UILabel>();
        _label_zuanshiNum = Tools.findObjInChild(propInfo, "Lab-zuanshiNum").GetComponent<UILabel>();
        _label_integralNum = Tools.findObjInChild(propInfo, "Lab-Integral").GetComponent<UILabel>();
        // The Clone node holds clone01 and clone02, the cell templates used by InitListView for
        // the hot-panel tabs.
        Transform obj_clone = this.transform.Find("Clone");
        clone01 = obj_clone.Find("Item01").gameObject;
        clone02 = obj_clone.Find("Item02").gameObject;

        // 热销界面控件初始化
        _obj_panel_hot = Tools.findObjInChild(gameObject, "Panel-Hot");
        // 热销赠送提示板
        GameObject _obj_alert_hot = Tools.findObjInChild(_obj_panel_hot, "Panel-alertPresent");
        _checkBox03 = Tools.findObjInChild(_obj_alert_hot, "Checkbox03").GetComponent<UIToggle>();
        _checkBox04 = Tools.findObjInChild(_obj_alert_hot, "Checkbox04").GetComponent<UIToggle>();
        // In each dialog's payment pair, the second box starts off, so the dialogs open with the
        // first option selected.
        _checkBox04.value = false;
        input_03 = _obj_alert_hot.transform.Find("Input_num").GetComponent<UIInput>();
        GameObject _obj_priceInfo_present = Tools.findObjInChild(_obj_alert_hot, "priceInfo");
        _label_zuanshi_present = Tools.findObjInChild(_obj_priceInfo_present, "Label-money").GetComponent<UILabel>();
        _label_bangzuan_present = Tools.findObjInChild(_obj_priceInfo_present, "Label-money-lock").GetComponent<UILabel>();
        _obj_line_present = Tools.findObjInChild(_obj_priceInfo_present, "Label-line");
        _obj_zongjia01_present = Tools.findObjInChild(_obj_alert_hot, "Label-price01");;
        _obj_zongjia02_present = Tools.findObjInChild(_obj_alert_hot, "Label-price02");;
        _spr_icon01_present = Tools.findObjInChild(_obj_priceInfo_present, "Spr-icon01").GetComponent<UISprite>();
        _spr_icon02_present = Tools.findObjInChild(_obj_priceInfo_present, "Spr-icon02").GetComponent<UISprite>();
        _obj_spr01_present = Tools.findObjInChild(_obj_priceInfo_present, "Spr-01");
        _obj_spr02_present = Tools.findObjInChild(_obj_priceInfo_present, "Spr-02");
        _obj_numInfo_present = Tools.findObjInChild(_obj_alert_hot, "numInfo");

        GameObject _obj_selectInfo_present = Tools.findObjInChild(_obj_alert_hot, "SelectInfo");
        _texture_icon_present = Tools.findObjInChild(_obj_selectInfo_present, "Tex-icon").GetComponent<UITexture>();
        _lab_name_present = Tools.findObjInChild(_obj_selectInfo_present, "Lab-name").GetComponent<UILabel>();

        _label_getIntegral_present = Tools.findObjInChild(_obj_alert_hot, "Label-integral").GetComponent<UILabel>();
        _label_buy_info_present = Tools.findObjInChild(_obj_alert_hot, "Label-info");

        _obj_present_Left2 = Tools.findObjInChild(_obj_alert_hot, "Panel-left2");
        _obj_present_Left = Tools.findObjInChild(_obj_alert_hot, "Panel-left");
        _label_friendName = Tools.findObjInChild(_obj_present_Left, "Label-friend").GetComponent<UILabel>();
        _input_zengyan = Tools.findObjInChild(_obj_present_Left, "Input").GetComponent<UIInput>();
        _obj_hot_friend_parent = Tools.findObjInChild(_obj_present_Left2, "Panel-friendList");
        _obj_friend_item = Tools.findObjInChild(_obj_hot_friend_parent, "friend-item");
        // 热销购买提示板
        GameObject _obj_alert_buy = Tools.findObjInChild(_obj_panel_hot, "Panel-alertBuy");
        _checkBox01 = Tools.findObjInChild(_obj_alert_buy, "Checkbox01").GetComponent<UIToggle>();
        _checkBox02 = Tools.findObjInChild(_obj_alert_buy, "Checkbox02").GetComponent<UIToggle>();
        _checkBox02.value = false;
        _label_zongjia01 = Tools.findObjInChild(_obj_alert_buy, "Label-price01");
        _label_zongjia02 = Tools.findObjInChild(_obj_alert_buy, "Label-price02");
        _label_getIntegral = Tools.findObjInChild(_obj_alert_buy, "Label-integral").GetComponent<UILabel>();
        _label_buy_info = Tools.findObjInChild(_obj_alert_buy,"Label-info").GetComponent<UILabel>();
        GameObject _obj_priceInfo_buy = Tools.findObjInChild(_obj_alert_buy, "priceInfo");
        _label_zuanshi = Tools.findObjInChild(_obj_priceInfo_buy, "Lab-money").GetComponent<UILabel>();
        _label_bangzuan = Tools.findObjInChild(_obj_priceInfo_buy, "Lab-money-lock").GetComponent<UILabel>();
        _obj_line_buy = Tools.findObjInChild(_obj_priceInfo_buy, "Lab-line");
        _obj_icon01_buy = Tools.findObjInChild(_obj_priceInfo_buy, "Spr-icon01").GetComponent<UISprite>();
        _obj_icon02_buy = Tools.findObjInChild(_obj_priceInfo_buy, "Spr-icon02").GetComponent<UISprite>();
        _obj_spr01_buy = Tools.findObjInChild(_obj_priceInfo_buy, "Spr-01");
        _obj_spr02_buy = Tools.findObjInChild(_obj_priceInfo_buy, "Spr-02");
        _obj_numInfo = Tools.findObjInChild(_obj_alert_buy, "numInfo");
        _btn_add = Tools.findObjInChild(_obj_numInfo, "Btn-add").GetComponent<UIButton>();
        _btn_reduce = Tools.findObjInChild(_obj_numInfo, "Btn-reduce").GetComponent<UIButton>();

        GameObject _obj_selectInfo = Tools.findObjInChild(_obj_alert_buy, "SelectInfo");
        _texture_icon = Tools.findObjInChild(_obj_selectInfo, "Tex-icon").GetComponent<UITexture>();
        _lab_name = Tools.findObjInChild(_obj_selectInfo, "Lab-name").GetComponent<UILabel>();

        input_01 = _obj_alert_buy.transform.Find("Input_num").GetComponent<UIInput>();
        // The collider is kept so flash-sale items can block the quantity box.
        box01 = input_01.GetComponent<BoxCollider>();
        //右侧信息

        GameObject _obj_panel_right = Tools.findObjInChild(_obj_panel_hot,"Panel-Right");
        _obj_btn_present = Tools.findObjInChild(_obj_panel_right, "ImgBtn-Present");
        GameObject _obj_selectInfo_right = Tools.findObjInChild(_obj_panel_right, "SelectInfo");
        _label_name = Tools.findObjInChild(_obj_selectInfo_right, "Lab-name").GetComponent<UILabel>();
        _Texture_icon = Tools.findObjInChild(_obj_selectInfo_right, "Tex-icon").GetComponent<UITexture>();

        _label_note = Tools.findObjInChild(_obj_selectInfo_right, "Lab-note").GetComponent<UILabel>();
        _label_money = Tools.findObjInChild(_obj_selectInfo_right, "Lab-moneyNum").GetComponent<UILabel>();
        _label_money_lock = Tools.findObjInChild(_obj_selectInfo_right, "Lab-moneyNum-lock").GetComponent<UILabel>();
        _sprite_icon = Tools.findObjInChild(_obj_selectInfo_right, "Spr-icon01").GetComponent<UISprite>();
        _sprite_icon2 = Tools.findObjInChild(_obj_selectInfo_right, "Spr-icon02").GetComponent<UISprite>();
        _sprite_bg02 = Tools.findObjInChild(_obj_selectInfo_right, "Spr01").GetComponent<UISprite>();
        _sprite_bg01 = Tools.findObjInChild(_obj_selectInfo_right, "Spr02").GetComponent<UISprite>();
        _obj_line = Tools.findObjInChild(_obj_selectInfo_right, "Lab-line");
        _lab_surplus = Tools.findObjInChild(_obj_selectInfo_right, "Lab-surplus").GetComponent<UILabel>();
        _obj_surplus = Tools.findObjInChild(_obj_selectInfo_right, "Lab-surplus2");
        _obj_surplus_bg = Tools.findObjInChild(_obj_selectInfo_right, "Spr-surplus-bg");
        //左侧信息
        Transform _obj_trans_panel_left = Tools.findObjInChild(_obj_panel_hot, "Panel-Left").transform;
        Transform _obj_trans_ListView = _obj_trans_panel_left.Find("Panel-ListView");
        _obj_ListView_hot=_obj_trans_ListView.Find("Grid").gameObject;
        _scrollBar_hot = _obj_trans_panel_left.Find("Scroll Bar").GetComponent<UIScrollBar>();

        _scv01 = _obj_trans_ListView.GetComponent<UIScrollView>();
        // The timer, prompt and decor widgets are found inside the hot list Grid itself, so
        // SetShow toggles them alongside the cells.
        _obj_label_time = Tools.findObjInChild(_obj_ListView_hot, "Lab-timer").GetComponent<UILabel>();
        _obj_promptNum = Tools.findObjInChild(_obj_ListView_hot, "Lab-alert");
        _obj_sprite_start01 = Tools.findObjInChild(_obj_ListView_hot, "Sprite-start01");
        _obj_sprite_start02 = Tools.findObjInChild(_obj_ListView_hot, "Sprite-start02");
        _obj_sprite_icon = Tools.findObjInChild(_obj_ListView_hot, "Sprite-icon");
        _obj_sprite_bg = Tools.findObjInChild(_obj_ListView_hot, "Sprite-bg2");

        // 团购界面控件初始化
        _obj_panel_groupon = Tools.findObjInChild(gameObject, "Panel-Group");

        // 团购购买提示板
        GameObject _obj_alert_group = Tools.findObjInChild(_obj_panel_groupon, "Panel-alertGroup");
        _label_name_alert_group = Tools.findObjInChild(_obj_alert_group, "Lab-name").GetComponent<UILabel>();
        _Texture_icon_alert_group = Tools.findObjInChild(_obj_alert_group, "Tex-icon").GetComponent<UITexture>();
        GameObject _obj_alert_group_priceInfo = Tools.findObjInChild(_obj_alert_group, "priceInfo");
        _label_costPrice_alert_group = Tools.findObjInChild(_obj_alert_group_priceInfo, "Lab-costPrice").GetComponent<UILabel>();
        _label_nowPrice_alert_group = Tools.findObjInChild(_obj_alert_group_priceInfo, "Lab-nowPrice").GetComponent<UILabel>();
        _label_favorable_alert_group = Tools.findObjInChild(_obj_alert_group_priceInfo, "Lab-favorable").GetComponent<UILabel>();

        //右侧信息
        GameObject _obj_panel_groupon_right = Tools.findObjInChild(_obj_panel_groupon,"Panel-Right");
        Transform _obj_trans_panel_groupon_right= _obj_panel_groupon_right.transform.Find("Panel-ListView-group");
        _scv04 = _obj_trans_panel_groupon_right.GetComponent<UIScrollView>();
        _obj_listView_group = _obj_trans_panel_groupon_right.Find("Grid-group").gameObject;
        _scrollBar_group = Tools.findObjInChild(_obj_panel_groupon_right, "Scroll Bar").GetComponent<UIScrollBar>();
        // This is the same node as _obj_trans_panel_groupon_right, found again by name to reach
        // its Lab-note.
        GameObject _obj_panel_groupon_right_left = Tools.findObjInChild(_obj_panel_groupon_right, "Panel-ListView-group");
        _label_explain = Tools.findObjInChild(_obj_panel_groupon_right_left, "Lab-note").GetComponent<UILabel>();
        _obj_listView_group_left = Tools.findObjInChild(_obj_panel_groupon, "Panel-Left");

        GameObject _obj_priceInfo_group_right = Tools.findObjInChild(_obj_panel_groupon_right, "priceInfo");
        _label_costPrice = Tools.findObjInChild(_obj_priceInfo_group_right, "Lab-costPrice").GetComponent<UILabel>();
        _label_nowPrice = Tools.findObjInChild(_obj_priceInfo_group_right, "Lab-nowPrice").GetComponent<UILabel>();
        _label_favorable = Tools.findObjInChild(_obj_priceInfo_group_right, "Lab-favorable").GetComponent<UILabel>();

        GameObject _obj_selectInfo_group_right = Tools.findObjInChild(_obj_panel_groupon_right, "SelectInfo");
        _label_info = Tools.findObjInChild(_obj_selectInfo_group_right, "Lab-groupNum").GetComponent<UILabel>();
        _label_name_group = Tools.findObjInChild(_obj_selectInfo_group_right, "Lab-name").GetComponent<UILabel>();
        _Texture_icon_group = Tools.findObjInChild(_obj_selectInfo_group_right, "Tex-icon").GetComponent<UITexture>();

        _label_timeNote = Tools.findObjInChild(_obj_listView_group_left, "Lab-note").GetComponent<UILabel>();

        //积分初始化
        _obj_panel_integral = Tools.findObjInChild(gameObject, "Panel-Integral");
        GameObject _obj_integral_panel_exchange = Tools.findObjInChild(_obj_panel_integral, "Panel-alertExChange");
        _label_exchange = Tools.findObjInChild(Tools.findObjInChild(_obj_integral_panel_exchange, "priceInfo"), "Lab-price").GetComponent<UILabel>();
        input_02 = _obj_integral_panel_exchange.transform.Find("Input_num").GetComponent<UIInput>();
        GameObject _obj_integral_panel_exchange_info = Tools.findObjInChild(_obj_integral_panel_exchange, "SelectInfo");
        _texture_icon_exchange = Tools.findObjInChild(_obj_integral_panel_exchange_info, "Tex-icon").GetComponent<UITexture>();
        _lab_name_exchange = Tools.findObjInChild(_obj_integral_panel_exchange_info, "Lab-name").GetComponent<UILabel>();

        GameObject _obj_integral_panel_present = Tools.findObjInChild(_obj_panel_integral, "Panel-alertPresent");
        _label_num_Integral =Tools.findObjInChild(Tools.findObjInChild(_obj_integral_panel_present, "numInfo"), "Lab-num").GetComponent<UILabel>();
        _label_alertPresent_Integral = Tools.findObjInChild(Tools.findObjInChild(_obj_integral_panel_present, "priceInfo"), "Label-price").GetComponent<UILabel>();
        GameObject _obj_integral_panel_present_info = Tools.findObjInChild(_obj_integral_panel_present, "SelectInfo");
        _texture_icon_Integral = Tools.findObjInChild(_obj_integral_panel_present_info, "Tex-icon").GetComponent<UITexture>();
        _label_name_Integral = Tools.findObjInChild(_obj_integral_panel_present_info, "Lab-name").GetComponent<UILabel>();

        Transform _obj_integral_trans_listview = Tools.findObjInChild(Tools.findObjInChild(_obj_panel_integral, "Panel-Left"), "Panel-ListView").transform;
        obj_parent_integral = _obj_integral_trans_listview.Find("Grid").gameObject;
        _scv03 = _obj_integral_trans_listview.GetComponent<UIScrollView>();

        GameObject _obj_integral_panel_right = Tools.findObjInChild(_obj_panel_integral,"Panel-Right");
        GameObject _obj_integral_selectInfo_right = Tools.findObjInChild(_obj_integral_panel_right,"SelectInfo");
        _label_name_integral = Tools.findObjInChild(_obj_integral_selectInfo_right, "Lab-name").GetComponent<UILabel>();
        _Texture_icon_integral = Tools.findObjInChild(_obj_integral_selectInfo_right, "Tex-icon").GetComponent<UITexture>();
        _label_note_integral = Tools.findObjInChild(_obj_integral_selectInfo_right, "Lab-note").GetComponent<UILabel>();
        _label_integral = Tools.findObjInChild(_obj_integral_selectInfo_right, "Lab-integralNum").GetComponent<UILabel>();

        //按钮初始化
        GameObject _obj_leftbutton = Tools.findObjInChild(gameObject,"Left-button");
        _obj_Btn_hot = Tools.findObjInChild(_obj_leftbutton,"Btn-Hot");
        _obj_Btn_Groupon = Tools.findObjInChild(_obj_leftbutton,"Btn-Groupon");
        

        
        //时装初始化
        _obj_panel_fashion = Tools.findObjInChild(gameObject, "Panel-fashion");
        GameObject _obj_fashion_panel_left = Tools.findObjInChild(_obj_panel_fashion, "Panel-Left");
        Transform _obj_fashion_left_transform = Tools.findObjInChild(_obj_fashion_panel_left, "Panel-ListView-fashion").transform;
        _obj_listView_fashion_left = _obj_fashion_left_transform.Find("Grid-fashion").gameObject;
        _scv02 = _obj_fashion_left_transform.GetComponent<UIScrollView>();

        //右侧信息
        GameObject _obj_panel_fashion_right = Tools.findObjInChild(_obj_panel_fashion, "Panel-Right");
        lab_title_profession = _obj_panel_fashion_right.transform.Find("Lab-profession").GetComponent<UILabel>();
        lab_title_sex = _obj_panel_fashion_right.transform.Find("Lab-sex").GetComponent<UILabel>();
        popupListProfession = _obj_panel_fashion_right.transform.Find("PopupList_Profession").GetComponent<UIPopupList>();
        popupListSex = _obj_panel_fashion_right.transform.Find("PopupList_sex").GetComponent<UIPopupList>();
        _obj_parent_fashion = _obj_panel_fashion_right.transform.Find("Panel-ListView-fashion").Find("fashion").gameObject;
        _label_note_fashion = _obj_parent_fashion.transform.Find("Lab-note").GetComponent<UILabel>();
        _obj_label01 = _obj_parent_fashion.transform.Find("Label01");
        _obj_clone_label = _obj_parent_fashion.transform.Find("Clone-Lab").gameObject;

        _scrollBar_fashion_right = Tools.findObjInChild(_obj_panel_fashion_right,"Scroll Bar").GetComponent<UIScrollBar>();
        GameObject _obj_fashion_selectInfo = Tools.findObjInChild(_obj_panel_fashion_right, "SelectInfo");
        _label_name_fashion = Tools.findObjInChild(_obj_fashion_selectInfo, "Lab-name").GetComponent<UILabel>();
        _label_profession_fashion = _obj_fashion_selectInfo.transform.Find("Lab-profession").GetComponent<UILabel>();
        _Texture_icon_fashion = Tools.findObjInChild(_obj_fashion_selectInfo, "Tex-icon").GetComponent<UITexture>();

        GameObject _obj_fashion_priceInfo = Tools.findObjInChild(_obj_panel_fashion_right, "priceInfo");
        _label_bangzuan_fashion = Tools.findObjInChild(_obj_fashion_priceInfo, "Lab-bangzuan").GetComponent<UILabel>();
        _label_zuanshi_fashion = Tools.findObjInChild(_obj_fashion_priceInfo, "Lab-zuanshi").GetComponent<UILabel>();
        _obj_icon_fashion = Tools.findObjInChild(_obj_fashion_priceInfo, "Spr-icon01");
        _obj_spr_fashion = Tools.findObjInChild(_obj_fashion_priceInfo, "Spr-02");

        //提示板
        GameObject _obj_fashion_alert_buy = Tools.findObjInChild(_obj_panel_fashion, "Panel-alertBuy");
        _checkBox_fashion01 = Tools.findObjInChild(_obj_fashion_alert_buy, "Checkbox05").GetComponent<UIToggle>();
        _checkBox_fashion02 = Tools.findObjInChild(_obj_fashion_alert_buy, "Checkbox06").GetComponent<UIToggle>();
        _checkBox_fashion02.value = false;
        _checkBox_fashion03 = Tools.findObjInChild(_obj_fashion_alert_buy, "Checkbox07").GetComponent<UIToggle>();
        _checkBox_fashion02.value = false;
        _checkBox_fashion04 = Tools.findObjInChild(_obj_fashion_alert_buy, "Checkbox08").GetComponent<UIToggle>();
        _checkBox_fashion02.value = false;
        _label_name_buy = Tools.findObjInChild(_obj_fashion_alert_buy, "Lab-name").GetComponent<UILabel>();
        _label_info_fashion = Tools.findObjInChild(_obj_fashion_alert_buy,"Label-info").GetComponent<UILabel>();
        _texture_icon_fashion_buy = Tools.findObjInChild(_obj_fashion_alert_buy, "Tex-icon").GetComponent<UITexture>();
        GameObject _obj_fashion_alert_period = Tools.findObjInChild(_obj_fashion_alert_buy, "priceInfo");
        _label_seven = Tools.findObjInChild(_obj_fashion_alert_period, "Lab-seven").GetComponent<UILabel>();
        _label_thirty = Tools.findObjInChild(_obj_fashion_alert_period, "Lab-thirty").GetComponent<UILabel>();
        _label_ninety = Tools.findObjInChild(_obj_fashion_alert_period, "Lab-ninety").GetComponent<UILabel>();
        _spr_icon01 = Tools.findObjInChild(_obj_fashion_alert_period, "Spr-icon01").GetComponent<UISprite>();
        _spr_icon02 = Tools.findObjInChild(_obj_fashion_alert_period, "Spr-icon02").GetComponent<UISprite>();
        _spr_icon03 = Tools.findObjInChild(_obj_fashion_alert_period, "Spr-icon03").GetComponent<UISprite>();
        
        //赠送界面
        GameObject _obj_fashion_panel_present = _obj_panel_fashion.transform.Find("Panel-alertPresent").gameObject;
        //时间
        _checkBox_fashion05 = _obj_fashion_panel_present.transform.Find("Checkbox09").GetComponent<UIToggle>();
        _checkBox_fashion06 = _obj_fashion_panel_present.transform.Find("Checkbox10").GetComponent<UIToggle>();
        _checkBox_fashion06.value = false;
        _checkBox_fashion07 = _obj_fashion_panel_present.transform.Find("Checkbox11").GetComponent<UIToggle>();
        _checkBox_fashion07.value = false;
        _texture_icon_fashion_present = _obj_fashion_panel_present.transform.Find("Tex-icon").GetComponent<UITexture>();
        _label_name_fashion_present = _obj_fashion_panel_present.transform.Find("Lab-name").GetComponent<UILabel>();
        _label_info_fashion_present = _obj_fashion_panel_present.transform.Find("Label-info").GetComponent<UILabel>();
        Transform _trans_fashion_alert_period_present = _obj_fashion_panel_present.transform.Find("priceInfo");
        _label_ninety_present = _trans_fashion_alert_period_present.Find("Lab-ninety").GetComponent<UILabel>();
        _label_seven_present = _trans_fashion_alert_period_present.Find("Lab-seven").GetComponent<UILabel>();
        _label_thirty_present = _trans_fashion_alert_period_present.Find("Lab-thirty").GetComponent<UILabel>();
        _spr_icon04 = _trans_fashion_alert_period_present.Find("Spr-icon01").GetComponent<UISprite>();
        _spr_icon05 = _trans_fashion_alert_period_present.Find("Spr-icon02").GetComponent<UISprite>();
        _spr_icon06 = _trans_fashion_alert_period_present.Find("Spr-icon03").GetComponent<UISprite>();
        _obj_Left2_fashion_present = Tools.findObjInChild(_obj_fashion_panel_present, "Panel-left2");
        _obj_Left_fashion_present = Tools.findObjInChild(_obj_fashion_panel_present, "Panel-left");
        _obj_friend_fashion_parent = Tools.findObjInChild(_obj_Left2_fashion_present, "Panel-friendList");
        _obj_friend_item_fashion = Tools.findObjInChild(_obj_friend_fashion_parent, "friend-item");
        _label_friendName_fashion = Tools.findObjInChild(_obj_Left_fashion_present, "Label-friend").GetComponent<UILabel>();
        _input_zengyan_fashion =  Tools.findObjInChild(_obj_Left_fashion_present, "Input").GetComponent<UIInput>();


        scrollInfoText = transform.Find("SysMsg").GetComponent<ScrollInfoText>();
        
        // The fashion title, picker state and preview model start from the player's own profession
        // and sex.
        lab_title_profession.text = GameData.mainRole.ProfessionName;
        // Sex 1 is shown as 男, and any other value as 女.
        lab_title_sex.text = GameData.mainRole.Sex == 1 ? "男" : "女";
        profession = GameData.mainRole.Series;
        sex = GameData.mainRole.Sex;
        // GetBodyPath must run before LoadModel, because it sets the _rolePath that LoadModel
        // reads.
        GetBodyPath();
        LoadModel();

        // Midnight tonight is today 00:00 plus 86,400,000 ms. For example, if the window opens at
        // 09:00, the flash window runs from 12:00 today until midnight.
        _tomorrowMorning = Tools.GetTime_TodaySomeTime(GameData.GetServerDateTime(), 0, 0, 0) + 24 * 3600 * 1000;
        _todayTwelve = Tools.GetTime_TodaySomeTime(GameData.GetServerDateTime(), 12, 0, 0);
        _nextStartTime = _todayTwelve + 24 * 3600 * 1000;
        // Target of the group countdown. Update recomputes it once it has passed.
        _nextSundayDate=Tools.GetTime_DayOfNextWeekZeroPoint(GameData.GetServerDateTime(), 0); 

        // Init builds the first list before self is published. Registration then makes this window
        // a touch listener, and its OnMyClick handles every click.
        Init ();
        self = this;
        TouchCenter.registerListener (this);
    }


    private void SetShow(bool isShow)
    {
        // Shows or hides the hot tab's countdown, stock prompt and decor widgets together. Only
        // the Hot branch passes true.
        _obj_promptNum.SetActive(isShow);
        _obj_label_time.gameObject.SetActive(isShow);
        _obj_sprite_start01.SetActive(isShow);
        _obj_sprite_start02.SetActive(isShow);
        _obj_sprite_icon.SetActive(isShow);
        _obj_sprite_bg.SetActive(isShow);
    }


	void Start()
    {
        // DoRefresh waits for the end of the first frame, after Awake has built the cells, before
        // resetting the scroll views.
        StartCoroutine("DoRefresh");

        // Fills the ticker once; Update refills it later.
        AddScrollInfo();
    }
    private IEnumerator DoRefresh()
    {
        // Runs after the frame's updates, so cells created this frame exist when each view is
        // reset to its start position.
        yield return new WaitForEndOfFrame();
        _scv01.ResetPosition();
        _scv03.ResetPosition();
        _scv02.ResetPosition();
        _scv04.ResetPosition();
    }
    void Update()
    {
        if (scrollInfoText != null)
        {
            // Refills the ticker when it is empty or down to one entry, so it keeps cycling.
            if (scrollInfoText.GetScrollInfo() == null || scrollInfoText.GetScrollInfo().Length <= 1)
            {
                AddScrollInfo();
            }
        }
        // Flash-window countdown. At 15:30 the time is past 12:00 and before midnight, so the
        // label shows the 8.5 hours left until _tomorrowMorning. At 09:00 it shows the 3 hours
        // until _todayTwelve. The middle branch applies after midnight and counts to tomorrow
        // 12:00, because the anchors are fixed at open.
        if (state == STATE_ShopCityUI._STATE_hot || state == STATE_ShopCityUI._STATE_consume
                || state == STATE_ShopCityUI._STATE_battle || state == STATE_ShopCityUI._STATE_other)
        {
            if (GameData.GetServerTime() > _todayTwelve && GameData.GetServerTime() < _tomorrowMorning)
            {
                _obj_label_time.text = "距离结束还有 " + Tools.getTimeStr4(_tomorrowMorning - GameData.GetServerTime());
            }
            else if (GameData.GetServerTime() >= _tomorrowMorning)
            {
                _obj_label_time.text = "距离开始还有 " + Tools.getTimeStr4(_nextStartTime - GameData.GetServerTime());
            }
            else if (GameData.GetServerTime() <= _todayTwelve)
            {
                _obj_label_time.text = "距离开始还有 " + Tools.getTimeStr4(_todayTwelve - GameData.GetServerTime());
            }
        }
        else if (state == STATE_ShopCityUI._STATE_groupon)
        {
            //限时参团
            if (_nextSundayDate > GameData.GetServerTime())
            {
                _label_timeNote.text = "参团需先按原价支付，活动结束时会按折扣价返还钻石！距离本次团购还有：" + Tools.getTimeStr3(_nextSundayDate - GameData.GetServerTime());
            }
            else
            {
                _nextSundayDate = Tools.GetTime_DayOfNextWeekZeroPoint(GameData.GetServerDateTime(), 0);
            }
        }
	}

    //循环滚动
    private void AddScrollInfo()
    {
        if (scrollInfoText != null)
        {
            // Notices are added when their start and end bracket the current server time. The
            // times are stored as millisecond strings and parsed back with str2Long.
            for (int i = 0; NoticeData != null && i < NoticeData.Length; i++)
            {
                if (Tools.str2Long(NoticeData[i][0]) < GameData.GetServerTime() && GameData.GetServerTime() < Tools.str2Long(NoticeData[i][1]))
                {
                    scrollInfoText.AddText(NoticeData[i][2]);
                }
            }
            // One fixed line follows the notices: the flash-sale message after 12:00, otherwise
            // the group-buy message.
            if (GameData.GetServerTime() > _todayTwelve)
            {
                scrollInfoText.AddText("新一轮的限时抢购已经开始，各种珍稀道具最低0钻限时出售，每人每件限购一次，先到先得！");
            }
            else
            {
                scrollInfoText.AddText("团购物品火热销售中，参团人数越多返钻越多，快邀请小伙伴一起加入吧！");
            }
        }
    }
    //公共方法：释放资源
    public override void DestroyUI ()
    {
        // Releases the preview model, restores the main camera hidden in OpenUI, then destroys the
        // window. self is cleared last so the static methods and the push listener stop touching
        // it.
        uIRole.Clear();
        Globals.ShowMainCamera();
        base.DestroyUI ();
        self = null;
    }
     //公共方法：按下Button
    public bool OnMyPress (GameObject gameObject)
    {
        // Returns false for every press, the same value OnMyClick returns for clicks it does not
        // handle.
        return false;
    }
	/// <summary>
	/// Handles every click in the window by the sender's name, tested with case-sensitive
	/// StartsWith in this order. ImgBtn-Buy and ImgBtn-buyOk differ only by case, and Checkbox01
	/// does not catch Checkbox10. Generated cells are renamed Item and Friend so they reach their
	/// branches. True means the click was handled.
	/// </summary>
	public bool OnMyClick(GameObject sender)
	{
        // While the HTTP sender waits for a result, every click is swallowed. This stops a second
        // request being sent, and stops clicks from editing the dialog values that callBack reads
        // back.
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return true;
        }
        Print.printString("商城界面上点击的名称=" + sender.name);
        
        // Closing destroys the window through DestroyUI, which also restores the main camera.
        if (sender.name.StartsWith("Btn-close"))
        {
			DestroyUI();
			return true;
        }
        
		else if (sender.name.StartsWith ("Btn-Hot"))
        {
            // Each tab branch does nothing when its tab is already shown, so a repeated click does
            // not rebuild the list.
            if (state != STATE_ShopCityUI._STATE_hot)
            {
                _obj_panel_hot.SetActive(true);
                _obj_panel_groupon.SetActive(false);
                _obj_panel_integral.SetActive(false);
                _obj_panel_fashion.SetActive(false);
                SetShow(true);
                // state is set before InitListView(0), because InitListView chooses its data by
                // state.
                state = STATE_ShopCityUI._STATE_hot;
                InitListView(0);
                // The previous tab's button is reset: Groupon through changeBackground, any other
                // through UpdateBtnBackground on _obj_Btn_preClick, which is then cleared.
                if (preState == STATE_ShopCityUI._STATE_groupon)
                {
                    changeBackground(_obj_Btn_Groupon,false,false);
                }
                else
                {
                    UpdateBtnBackground(_obj_Btn_preClick,false);
                }
                // Hot uses the changeBackground sprite pair for isHost true.
                changeBackground(_obj_Btn_hot, true, true);
                preState = state;
                _obj_Btn_preClick = null;
            } 
			return true;
		}
        
		else if (sender.name.StartsWith ("Btn-Battle"))
        {
            // Battle, Consume, Other and BindDiamond share the hot panel. They differ only in the
            // saleType passed to InitListView (3, 1, 4 and 5), and SetShow(false) hides the
            // flash-sale widgets.
            if (state != STATE_ShopCityUI._STATE_battle)
            {
                _obj_panel_hot.SetActive(true);
                _obj_panel_groupon.SetActive(false);
                _obj_panel_integral.SetActive(false);
                _obj_panel_fashion.SetActive(false);
                SetShow(false);
                state = STATE_ShopCityUI._STATE_battle;
                InitListView(3);
                // Only a previous Hot or Groupon button needs an explicit reset here; any other
                // previous button is reset by ClickBtn.
                if (preState == STATE_ShopCityUI._STATE_hot)
                {
                    changeBackground(_obj_Btn_hot, false, true);
                }
                else if (preState == STATE_ShopCityUI._STATE_groupon)
                {
                    changeBackground(_obj_Btn_Groupon, false, false);
                }
                // ClickBtn marks this button selected, unmarks _obj_Btn_preClick and then
                // remembers this button.
                ClickBtn(sender);
                preState = state;
            } 
			return true;
		}
        
		else if (sender.name.StartsWith ("Btn-Consume"))
        {
            if (state != STATE_ShopCityUI._STATE_consume)
            {
                _obj_panel_hot.SetActive(true);
                _obj_panel_groupon.SetActive(false);
                _obj_panel_integral.SetActive(false);
                _obj_panel_fashion.SetActive(false);
                SetShow(false);
                state = STATE_ShopCityUI._STATE_consume;
                InitListView(1);
                if (preState == STATE_ShopCityUI._STATE_hot)
                {
                    changeBackground(_obj_Btn_hot, false, true);
                }
                else if (preState == STATE_ShopCityUI._STATE_groupon)
                {
                    changeBackground(_obj_Btn_Groupon, false, false);
                }
                ClickBtn(sender);
                preState = state;
            } 
			return true;
		}
        
		else if (sender.name.StartsWith ("Btn-Groupon")) 
		{
            // Groupon shows its own panel and builds its cells through InitGroup, not
            // InitListView.
            if (state != STATE_ShopCityUI._STATE_groupon)
            {
                _obj_panel_hot.SetActive(false);
                _obj_panel_groupon.SetActive(true);
                _obj_panel_integral.SetActive(false);
                _obj_panel_fashion.SetActive(false);
                
                // InitGroup does not read state, so state can be assigned after it.
                InitGroup();
                if (preState == STATE_ShopCityUI._STATE_hot)
                {
                    changeBackground(_obj_Btn_hot, false, true);
                }
                else
                {
                    UpdateBtnBackground(_obj_Btn_preClick, false);
                }
                // Groupon uses the changeBackground sprite pair for isHost false.
                changeBackground(_obj_Btn_Groupon,true,false);
                state = STATE_ShopCityUI._STATE_groupon;
                preState = state;
                _obj_Btn_preClick = null;  
            }
            return true;
		}
        else if (sender.name.StartsWith("Btn-Fashion"))
        {
            // Fashion uses its own panel and InitFashion, which does not read state either, so
            // state is assigned afterwards.
            if (state != STATE_ShopCityUI._STATE_fashion)
            {
                _obj_panel_fashion.SetActive(true);
                _obj_panel_hot.SetActive(false);
                _obj_panel_groupon.SetActive(false);
                _obj_panel_integral.SetActive(false);
                InitFashion();
                if (preState == STATE_ShopCityUI._STATE_hot)
                {
                    changeBackground(_obj_Btn_hot, false, true);
                }
                else if (preState == STATE_ShopCityUI._STATE_groupon)
                {
                    changeBackground(_obj_Btn_Groupon, false, false);
                }
                ClickBtn(sender);
                state = STATE_ShopCityUI._STATE_fashion;
                preState = state;
            } return true;
        }
        else if (sender == input_01.gameObject)
        {
            curInputFlag = 1;
            return true;
        }
        else if (sender == input_02.gameObject)
        {
            curInputFlag = 2;
            return true;
        }
        else if (sender == input_03.gameObject)
        {
            curInputFlag = 3;
            return true;
        }
        else if (sender.name.StartsWith("Btn-Integral"))
        {
            if (state != STATE_ShopCityUI._STATE_integral)
            {
                _obj_panel_hot.SetActive(false);
                _obj_panel_groupon.SetActive(false);
                _obj_panel_integral.SetActive(true);
                _obj_panel_fashion.SetActive(false);
                state = STATE_ShopCityUI._STATE_integral;
                // The points branch of InitListView ignores the argument. state must already be
                // _STATE_integral so the points table and the points parent are used.
                InitListView(0);
                if (preState == STATE_ShopCityUI._STATE_hot)
                {
                    changeBackground(_obj_Btn_hot, false, true);
                }
                else if (preState == STATE_ShopCityUI._STATE_groupon)
                {
                    changeBackground(_obj_Btn_Groupon, false, false);
                }
                ClickBtn(sender);
                preState = state;
            }
            return true;
        }
        else if (sender.name.StartsWith("Btn-BindDiamond"))
        {
            if (state != STATE_ShopCityUI._STATE_bindDiamond)
            {
                _obj_panel_hot.SetActive(true);
                _obj_panel_groupon.SetActive(false);
                _obj_panel_integral.SetActive(false);
                _obj_panel_fashion.SetActive(false);
                SetShow(false);
                state = STATE_ShopCityUI._STATE_bindDiamond;
                InitListView(5);
                if (preState == STATE_ShopCityUI._STATE_hot)
                {
                    changeBackground(_obj_Btn_hot, false, true);
                }
                else if (preState == STATE_ShopCityUI._STATE_groupon)
                {
                    changeBackground(_obj_Btn_Groupon, false, false);
                }
                ClickBtn(sender);
                preState = state;
            }
            return true;
        }
        else if (sender.name.StartsWith("Btn-Other"))
        {
            if (state != STATE_ShopCityUI._STATE_other)
            {
                _obj_panel_hot.SetActive(true);
                _obj_panel_groupon.SetActive(false);
                _obj_panel_integral.SetActive(false);
                _obj_panel_fashion.SetActive(false);
                SetShow(false);
                state = STATE_ShopCityUI._STATE_other;
                InitListView(4);
                if (preState == STATE_ShopCityUI._STATE_hot)
                {
                    changeBackground(_obj_Btn_hot, false, true);
                }
                else if (preState == STATE_ShopCityUI._STATE_groupon)
                {
                    changeBackground(_obj_Btn_Groupon, false, false);
                }
                ClickBtn(sender);
                preState = state;
            }
            return true;
        }
        else if (sender.name.StartsWith ("ImgBtn-JoinGroup")) 
		{
            if(_curGrid_group.good!=null)
            {
                // _isJoinGroup and _groupPeople are indexed by the group slot Id.
                if (_isJoinGroup[_curGrid_group.good.Id] == 1)
                {
                    UI_Alert.ShowAlert("每件商品只能参团一次！");
                    
                }
                else
                {
                    Tools.findObjInChild(_obj_panel_groupon, "Panel-alertGroup").SetActive(true);
                    Texture mTextture_cion = Tools.Load(_curGrid_group.good.GetIcon(), typeof(Texture)) as Texture;
                    _Texture_icon_alert_group.mainTexture = mTextture_cion;
                    _label_costPrice_alert_group.text = _curGrid_group.good.BuyPrice + "";
                    // Discounted price is BuyPrice × GetDiscount / 10, truncated. For example,
                    // BuyPrice 500 at discount 9.0 gives 450.
                    _label_nowPrice_alert_group.text = (int)((_curGrid_group.good.BuyPrice * GetDiscount(_curGrid_group.good.Number, _groupPeople[_curGrid_group.good.Id])) / 10.0f) + "";
                    // The saving is computed from the right-side labels that UpdateGroupInfo wrote
                    // for the same selection, for example 500 − 450 = 50.
                    _label_favorable_alert_group.text = (int)((Int16.Parse(_label_costPrice.text) - float.Parse(_label_nowPrice.text))) + "";
                    _label_name_alert_group.text = _curGrid_group.good.GoodsName;
                    // The rich text is created as a child of this window. ImgBtn-groupCanel and
                    // ImgBtn-groupOk clear it.
                    colorfulText = new ColorfulText(gameObject, 500, 300, 0, -35, 2, 0);
                    colorfulText.addText("先支付<spr>icon3210</>[ffff00]" + _curGrid_group.good.BuyPrice + "[-]，团购结束至少返还<spr>icon3210</>[ffff00]" + _label_favorable_alert_group.text + "[-]|是否参团?", "|", 14);
                    colorfulText.CreateContentObj();
                }
            }
            else
            {
                UI_Alert.ShowAlert("没有团可以参加！");
            }
			return true;
		}
        else if (sender.name.StartsWith("ImgBtn-groupCanel"))
        {
            // Either dialog button clears the rich text before hiding the dialog, so reopening it
            // builds a fresh one.
            if (colorfulText != null)
            {
                colorfulText.Clear();
                colorfulText = null;
            }
            Tools.findObjInChild(_obj_panel_groupon, "Panel-alertGroup").SetActive(false);
            return true;
        }
        else if (sender.name.StartsWith("ImgBtn-groupOk"))
        {
            if (colorfulText != null)
            {
                colorfulText.Clear();
                colorfulText = null;
            }
            Tools.findObjInChild(_obj_panel_groupon, "Panel-alertGroup").SetActive(false);

            // Joining needs at least one free bag slot and enough Diamond for the full BuyPrice.
            // The confirmation text tells the player the difference is returned when the group
            // ends.
            if (GameData.mainRole.GetBagSurplusGrid() <= 0)
            {
                UI_Alert.ShowAlert("背包空间不足！");
                return true;
            }
            if (_curGrid_group.good != null)
            {
                // Checked again here; callBack sets the flag after a successful join.
                if (_isJoinGroup[_curGrid_group.good.Id] == 1)
                {
                    UI_Alert.ShowAlert("只能参团一次！");
                    return true;
                }

                // The full BuyPrice is compared, not the discounted price.
                if (GameData.mainRole.Diamond >= _curGrid_group.good.BuyPrice)
                {
                    SendGoupBuyGoods();
                }
                else
                {
                    UI_Alert.ShowAlert("钻石不足！");
                }    
            }
            return true;
        }
		else if ( sender.name.StartsWith("ImgBtn-Buy"))
		{
            // Opens the buy dialog for the current tab: points exchange, fashion, or the hot-panel
            // dialog. The hot-panel layout depends on whether the item is a flash-sale cell and
            // whether it has a RawPrice.
            if (state == STATE_ShopCityUI._STATE_integral)
            {
                Tools.findObjInChild(_obj_panel_integral, "Panel-alertExChange").SetActive(true);
                if (_curGrid.good != null)
                {
                    // Every exchange starts at quantity 1, with a total of one BuyPrice.
                    input_02.value = "1";
                    _label_exchange.text = _curGrid.good.BuyPrice + "";
                    _lab_name_exchange.text = _curGrid.good.GoodsName;
                    Texture mTextture_cion = Tools.Load(_curGrid.good.GetIcon(), typeof(Texture)) as Texture;
                    _texture_icon_exchange.mainTexture = mTextture_cion;
                }

            }
            else if (state == STATE_ShopCityUI._STATE_fashion)
            {
                Tools.findObjInChild(_obj_panel_fashion, "Panel-alertBuy").SetActive(true);

                if (_curGrid_fashion.good != null)
                {
                    _label_name_buy.text = _curGrid_fashion.good.GoodsName;
                    Texture mTextture_cion = Tools.Load(_curGrid_fashion.good.GetIcon(), typeof(Texture)) as Texture;
                    _texture_icon_fashion_buy.mainTexture = mTextture_cion;
                    // The fashion buy dialog always opens on the 7-day period.
                    _checkBox_fashion01.value = true;
                    _checkBox_fashion02.value = false;
                    _checkBox_fashion03.value = false;
                    int[] fashionPrice = null;
                    // Fashions whose RawPrice is above zero take their period prices from
                    // bangzuanPrice, and the bind-first box is shown and checked. Otherwise prices
                    // come from zuanshiPrice, the box is hidden and off, and the info line shows
                    // points as the 7-day price / 10; for example, 680 gives 68.
                    if (_curGrid_fashion.good.RawPrice > 0)
                    {
                        fashionPrice = GetBangzuanPrice(_curGrid_fashion.good.Number);
                        _label_seven.text = fashionPrice[0] + "";
                        _label_thirty.text = fashionPrice[1] + "";
                        _label_ninety.text = fashionPrice[2] + "";
                        _checkBox_fashion04.gameObject.SetActive(true);
                        _checkBox_fashion04.value = true;
                        _label_info_fashion.text ="绑定钻石不足时，不足部分将使用等额的钻石支付";
                        _spr_icon01.spriteName = "icon3208";
                        _spr_icon02.spriteName = "icon3208";
                        _spr_icon03.spriteName = "icon3208";
                    }
                    else
                    {
                        fashionPrice = GetZuanShiPrice(_curGrid_fashion.good.Number);
                        _label_seven.text = fashionPrice[0] + "";
                        _label_thirty.text = fashionPrice[1] + "";
                        _label_ninety.text = fashionPrice[2] + "";
                        _checkBox_fashion04.gameObject.SetActive(false);
                        _checkBox_fashion04.value = false;
                        _label_info_fashion.text = "购买后可获得[ffff00] " + (fashionPrice[0] / 10) + " [-] 积分";
                        _spr_icon01.spriteName = "icon3210";
                        _spr_icon02.spriteName = "icon3210";
                        _spr_icon03.spriteName = "icon3210";
                    }
                }
            }
            else
            {
                if (_curGrid.good != null)
                {
                    // A flash-sale cell is refused when its slot is already bought, when MaxCount
                    // − buyCount is 0 or less, or when the time is outside the 12:00 to midnight
                    // window.
                    if (_curGrid.isHot)
                    {
                        
                        if (_isBuy_hotGoods[_curGrid.good.Id] == 1)
                        {
                            UI_Alert.ShowAlert("已购买！");
                            return true;
                        }
                        // The stock check is skipped when _prompt_MaxCount has not been loaded.
                        if (_prompt_MaxCount!=null && _prompt_MaxCount[_curGrid.good.Id] - _prompt_buyCount[_curGrid.good.Id] <= 0)
                        {
                            UI_Alert.ShowAlert("已售罄！");
                            return true;
                        }
                        // The window bounds are exclusive: exactly 12:00 counts as ended.
                        if (GameData.GetServerTime() >= _tomorrowMorning || GameData.GetServerTime() <= _todayTwelve)
                        {
                            UI_Alert.ShowAlert("活动已结束！");
                            return true;
                        }
                    }
                    Tools.findObjInChild(_obj_panel_hot, "Panel-alertBuy").SetActive(true);
                    // Points for one unit are BuyPrice / 10 in integer division. For example, 95
                    // gives 9 and 8 gives 0, which hides the line.
                    int point = _curGrid.good.BuyPrice / 10;
                    if (point > 0)
                    {
                        _label_getIntegral.text = "购买后可获得[ffff00] " + point + " [-] 积分";
                        _label_getIntegral.gameObject.SetActive(true);
                    }
                    else
                    {
                        _label_getIntegral.gameObject.SetActive(false);
                    }
                    
                    input_01.value = "1";
                    _label_zuanshi.text = _curGrid.good.RawPrice + "";
                    _label_bangzuan.text = _curGrid.good.BuyPrice + "";
                    _lab_name.text = _curGrid.good.GoodsName;
                    Texture mTextture_cion = Tools.Load(_curGrid.good.GetIcon(), typeof(Texture)) as Texture;
                    _texture_icon.mainTexture = mTextture_cion;
                    // The BuyPrice row uses icon3208 in the bind-diamond tab and icon3210 in the
                    // others, matching UpdateInfo.
                    if (state == STATE_ShopCityUI._STATE_bindDiamond)
                    {
                        _obj_icon02_buy.spriteName = "icon3208";
                    }
                    else
                    {
                        _obj_icon02_buy.spriteName = "icon3210";
                    }

                    // Flash-sale layout: both prices, a strike line over RawPrice, no payment
                    // boxes, and a fixed quantity of 1, because the add, reduce and typing
                    // controls are disabled.
                    if (_curGrid.isHot)
                    {
                        _obj_line_buy.SetActive(true);
                        string zuanshiStr = _curGrid.good.RawPrice + "";
                        // Strike length follows the digit count. For example, RawPrice 1280 has 4
                        // digits, which gives an x scale of 7.
                        _obj_line_buy.transform.localScale = Tools.GetVector3(zuanshiStr.Length + 3, _obj_line_buy.transform.localScale.y, _obj_line_buy.transform.localScale.z);
                        
                        _checkBox01.gameObject.SetActive(false);
                        _checkBox02.gameObject.SetActive(false);
                        
                        _label_zongjia01.SetActive(true);
                        _label_zongjia01.transform.localPosition = Tools.GetVector3(_label_zongjia01.transform.localPosition.x, 75f, _label_zongjia01.transform.localPosition.z);
                        _label_zongjia02.SetActive(true);
                        _obj_icon01_buy.spriteName = "icon3210";
                        _obj_icon01_buy.gameObject.SetActive(true);
                        _obj_spr01_buy.SetActive(true);
                        _label_zuanshi.gameObject.SetActive(true);
                        _label_buy_info.gameObject.SetActive(false);
                        _obj_spr02_buy.transform.localPosition = Tools.GetVector3(_obj_spr02_buy.transform.localPosition.x, -118f, _obj_spr02_buy.transform.localPosition.z);
                        _obj_icon02_buy.gameObject.transform.localPosition = Tools.GetVector3(_obj_icon02_buy.gameObject.transform.localPosition.x, -115f, _obj_icon02_buy.gameObject.transform.localPosition.z);
                        _label_bangzuan.gameObject.transform.localPosition = Tools.GetVector3(_label_bangzuan.gameObject.transform.localPosition.x, -121f, _label_bangzuan.gameObject.transform.localPosition.z);
                        _obj_numInfo.transform.localPosition = Tools.GetVector3(_obj_numInfo.transform.localPosition.x, 88f, _obj_numInfo.transform.localPosition.z);
                        // Disabling all three quantity controls keeps input_01 at the 1 set above.
                        _btn_add.isEnabled = false;
                        _btn_reduce.isEnabled = false;
                        box01.enabled = false;

                        input_01.transform.localPosition = Tools.GetVector3(input_01.transform.localPosition.x, 8, input_01.transform.localPosition.z);
                    }
                    else
                    {
                        // Items with a RawPrice show both prices and the payment boxes at the
                        // standard offsets.
                        if (_curGrid.good.RawPrice > 0)
                        {
                            _obj_icon01_buy.spriteName = "icon3208";
                            _obj_icon01_buy.gameObject.SetActive(true);
                            _checkBox01.gameObject.SetActive(true);
                            _checkBox02.gameObject.SetActive(true);
                            _label_zongjia01.SetActive(false);
                            _label_zongjia02.SetActive(false);

                            _obj_spr01_buy.SetActive(true);
                            _label_zuanshi.gameObject.SetActive(true);
                            _obj_spr02_buy.transform.localPosition = Tools.GetVector3(_obj_spr02_buy.transform.localPosition.x, -118f, _obj_spr02_buy.transform.localPosition.z);
                            _obj_icon02_buy.gameObject.transform.localPosition = Tools.GetVector3(_obj_icon02_buy.gameObject.transform.localPosition.x, -115f, _obj_icon02_buy.gameObject.transform.localPosition.z);
                            _label_bangzuan.gameObject.transform.localPosition = Tools.GetVector3(_label_bangzuan.gameObject.transform.localPosition.x, -121f, _label_bangzuan.gameObject.transform.localPosition.z);
                            _obj_numInfo.transform.localPosition = Tools.GetVector3(_obj_numInfo.transform.localPosition.x, 88f, _obj_numInfo.transform.localPosition.z);
                            input_01.transform.localPosition = Tools.GetVector3(input_01.transform.localPosition.x,8, input_01.transform.localPosition.z);
                            // With the bind-first box still on from an earlier opening, the info
                            // line replaces the points line.
                            if (_checkBox01.value)
                            {
                                _label_getIntegral.gameObject.SetActive(false);
                                _label_buy_info.gameObject.SetActive(true);
                            }
                            else
                            {
                                _label_buy_info.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            // Items without a RawPrice show one price row, moved up by about 23
                            // units, and no payment boxes.
                            _checkBox01.gameObject.SetActive(false);
                            _checkBox02.gameObject.SetActive(false);

                            _label_zongjia01.SetActive(true);
                            _label_zongjia01.transform.localPosition = Tools.GetVector3(_label_zongjia01.transform.localPosition.x, 63f, _label_zongjia01.transform.localPosition.z);
                            _label_zongjia02.SetActive(false);
                            _obj_icon01_buy.gameObject.SetActive(false);
                            _obj_spr01_buy.SetActive(false);
                            _label_zuanshi.gameObject.SetActive(false);
                            _obj_spr02_buy.transform.localPosition = Tools.GetVector3(_obj_spr02_buy.transform.localPosition.x, -95f, _obj_spr02_buy.transform.localPosition.z);
                            _obj_icon02_buy.gameObject.transform.localPosition = Tools.GetVector3(_obj_icon02_buy.gameObject.transform.localPosition.x, -92f, _obj_icon02_buy.gameObject.transform.localPosition.z);
                            _label_bangzuan.gameObject.transform.localPosition = Tools.GetVector3(_label_bangzuan.gameObject.transform.localPosition.x, -98f, _label_bangzuan.gameObject.transform.localPosition.z);
                            _obj_numInfo.transform.localPosition = Tools.GetVector3(_obj_numInfo.transform.localPosition.x, 101f, _obj_numInfo.transform.localPosition.z);
                            input_01.transform.localPosition = Tools.GetVector3(input_01.transform.localPosition.x, 22f, input_01.transform.localPosition.z);
                            // In the bind-diamond tab the info line replaces the points line for
                            // these items.
                            if (state == STATE_ShopCityUI._STATE_bindDiamond)
                            {
                                _label_buy_info.gameObject.SetActive(true);
                                _label_getIntegral.gameObject.SetActive(false);
                            }
                            else
                            {
                                _label_buy_info.gameObject.SetActive(false);
                            }
                        }

                        // Non-flash items can change quantity through the buttons and through
                        // typing.
                        _obj_line_buy.SetActive(false);
                        _obj_numInfo.SetActive(true);
                        _btn_add.isEnabled = true;
                        _btn_reduce.isEnabled = true;
                        box01.enabled = true;
                        input_01.gameObject.SetActive(true);
                    }
                    
                }
            }
			return true; 
		}
		else if (sender.name.StartsWith ("ImgBtn-buyCanel")) 
		{
            // Closes whichever buy dialog belongs to the current tab.
            if (state == STATE_ShopCityUI._STATE_integral)
            {
                Tools.findObjInChild(_obj_panel_integral, "Panel-alertExChange").SetActive(false);
            }
            else if (state == STATE_ShopCityUI._STATE_fashion)
            {
                Tools.findObjInChild(_obj_panel_fashion, "Panel-alertBuy").SetActive(false);
            }
            else
            {
                Tools.findObjInChild(_obj_panel_hot, "Panel-alertBuy").SetActive(false);
            }
			return true;	
		}
		else if (sender.name.StartsWith ("ImgBtn-buyOk")) 
		{
            if (state == STATE_ShopCityUI._STATE_fashion)
            {
                // A fashion purchase needs a free bag slot. When the row is found in numArr, it
                // also needs a matching profession and gender for the fashion number in itemArr.
                if(GameData.mainRole.GetBagSurplusGrid()>0)
                {
                    int num = Tools.getIndexByInt(numArr, _curGrid_fashion.good.Number);
                    if (num > 0)
                    {
                        // Profession comes from the picker's current value (this.profession),
                        // while gender is compared with mainRole.Sex.
                        if (!Tools.intArrContain(Equip_Fashion.GetProfessByNum(itemArr[num][1]), this.profession))
                        {
                            UI_Alert.ShowAlert("职业不符！");
                            return true;
                        }
                        if (Equip_Fashion.GetGenderByNum(itemArr[num][1]) != GameData.mainRole.Sex)
                        {
                            UI_Alert.ShowAlert("性别不符！");
                            return true;
                        }
                    }
                    // Bind-first pays from Diamond plus DiamondOfBind, so affordability uses their
                    // sum. Otherwise Diamond alone must cover the chosen period price. Every
                    // shortfall returns early and leaves the dialog open.
                    if (_curGrid_fashion.good.RawPrice > 0 && _checkBox_fashion04.value)
                    {
                        
                        _buyWay = 1;
                        if (_checkBox_fashion01.value)
                        {
                            if (GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind >= Convert.ToInt32(_label_seven.text))
                            {
                                SendBuyGoods();
                            }
                            else
                            {
                                UI_Alert.ShowAlert("钻石不足！");
                                return true;
                            }
                        }
                        else if (_checkBox_fashion02.value)
                        {
                            if (GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind >= Convert.ToInt32(_label_thirty.text))
                            {
                                SendBuyGoods();
                            }
                            else
                            {
                                UI_Alert.ShowAlert("钻石不足！");
                                return true;
                            }
                        }
                        else if (_checkBox_fashion03.value)
                        {
                            if (GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind >= Convert.ToInt32(_label_ninety.text))
                            {
                                SendBuyGoods();
                            }
                            else {
                                UI_Alert.ShowAlert("钻石不足！");
                                return true;
                            }
                        }
                        
                    }
                    else
                    {
                       
                        // Diamond-only payment, written as buyWay 0 in the request.
                        _buyWay = 0;
                        if (_checkBox_fashion01.value)
                        {
                            if (GameData.mainRole.Diamond >= Convert.ToInt32(_label_seven.text))
                            {
                                SendBuyGoods();
                            }
                            else
                            {
                                UI_Alert.ShowAlert("钻石不足！");
                                return true;
                            }
                        }
                        else if (_checkBox_fashion02.value)
                        {
                            if (GameData.mainRole.Diamond >= Convert.ToInt32(_label_thirty.text))
                            {
                                SendBuyGoods();
                            }
                            else
                            {
                                UI_Alert.ShowAlert("钻石不足！");
                                return true;
                            }
                        }
                        else if (_checkBox_fashion03.value)
                        {
                            if (GameData.mainRole.Diamond >= Convert.ToInt32(_label_ninety.text))
                            {
                                SendBuyGoods();
                            }
                            else
                            {
                                UI_Alert.ShowAlert("钻石不足！");
                                return true;
                            }
                        }
                    }
                    // The dialog closes after a send; a shortfall has already returned above.
                    Tools.findObjInChild(_obj_panel_fashion, "Panel-alertBuy").SetActive(false);
                }
                else
                {
                    UI_Alert.ShowAlert("背包空间不足！");
                    return true;
                }
                
            }
            else
            {
                // The quantity comes from input_02 in the points tab and from input_01 elsewhere.
                int input_num1;
                if (state == STATE_ShopCityUI._STATE_integral)
                    input_num1 = Convert.ToInt32(input_02.value);
                else
                    input_num1 = Convert.ToInt32(input_01.value);
                // Quantities must be from 1 to singleMaxAmount (99).
                if (input_num1 <= 0)
                {
                    UI_Alert.ShowAlert("必须大于0");
                    return true;
                }
                else if (input_num1 > singleMaxAmount)
                {
                    UI_Alert.ShowAlert("单次购买最大不能超过"+ singleMaxAmount);
                    return true;
                }

                Item mItem = (Item)_curGrid.good;
                // Slots needed are quantity / MaxStackCount rounded up. For example, 25 with
                // stacks of 10 needs 2 + 1 = 3 free slots.
                if (GameData.mainRole.GetBagSurplusGrid() < ((input_num1) / (mItem.MaxStackCount) + ((input_num1) % mItem.MaxStackCount == 0 ? 0 : 1)))
                {
                    UI_Alert.ShowAlert("背包空间不足！");
                    return true;
                }
                // A points exchange costs BuyPrice × quantity from DiamondScore. For example, 30
                // points × 4 needs 120.
                if (state == STATE_ShopCityUI._STATE_integral)
                {
                    if (GameData.mainRole.DiamondScore >= _curGrid.good.BuyPrice * Convert.ToInt32(input_02.value))
                    {
                        Tools.findObjInChild(_obj_panel_integral, "Panel-alertExChange").SetActive(false);
                        SendIntegralBuyGoods();
                        
                    }
                    else
                    {
                        UI_Alert.ShowAlert("积分不足！");
                    }
                }
                else
                {
                    // A flash-sale purchase is one unit at BuyPrice, paid from Diamond.
                    // SendBuyPromptGoods sends only the slot Id.
                    if (_curGrid.isHot)
                    {
                        if (GameData.mainRole.Diamond >= _curGrid.good.BuyPrice)
                        {
                            SendBuyPromptGoods();
                            Tools.findObjInChild(_obj_panel_hot, "Panel-alertBuy").SetActive(false);
                        }
                        else
                        {
                            UI_Alert.ShowAlert("钻石不足！");
                        }
                    }
                    else
                    {
                        // _buyWay is 1 only when the item has a RawPrice and the bind-first box is
                        // on. For example, BuyPrice 20 × quantity 3 with _buyWay 0 needs 60
                        // Diamond.
                        _buyWay = 0;
                        if (_curGrid.good.RawPrice > 0 && _checkBox01.value)
                        {
                            _buyWay = 1;
                        }
                        // On the hot tab, bind-first compares Diamond + DiamondOfBind against
                        // RawPrice × quantity.
                        if (state == STATE_ShopCityUI._STATE_hot)
                        {
                            if (_buyWay == 0)
                            {
                                if (GameData.mainRole.Diamond >= _curGrid.good.BuyPrice * Convert.ToInt32(input_01.value))
                                {
                                    SendBuyGoods();
                                    Tools.findObjInChild(_obj_panel_hot, "Panel-alertBuy").SetActive(false);
                                }
                                else
                                {
                                    UI_Alert.ShowAlert("钻石不足！");
                                }
                            }
                            else
                            {
                                if (GameData.mainRole.DiamondOfBind + GameData.mainRole.Diamond >= _curGrid.good.RawPrice * Convert.ToInt32(input_01.value))
                                {
                                    SendBuyGoods();
                                    Tools.findObjInChild(_obj_panel_hot, "Panel-alertBuy").SetActive(false);
                                }
                                else
                                {
                                    UI_Alert.ShowAlert("钻石不足！");
                                }
                            }
                        }
                        else
                        {
                            // The bind-diamond tab always pays bind-first, and compares Diamond +
                            // DiamondOfBind against BuyPrice × quantity.
                            if (state == STATE_ShopCityUI._STATE_bindDiamond)
                            {
                                _buyWay = 1;
                            }
                            if (_buyWay == 0)
                            {
                                if (GameData.mainRole.Diamond >= _curGrid.good.BuyPrice * Convert.ToInt32(input_01.value))
                                {
                                    SendBuyGoods();
                                    Tools.findObjInChild(_obj_panel_hot, "Panel-alertBuy").SetActive(false);
                                }
                                else
                                {
                                    UI_Alert.ShowAlert("钻石不足！");
                                }
                            }
                            else if (GameData.mainRole.DiamondOfBind + GameData.mainRole.Diamond >= _curGrid.good.BuyPrice * Convert.ToInt32(input_01.value))
                            {
                                SendBuyGoods();
                                Tools.findObjInChild(_obj_panel_hot, "Panel-alertBuy").SetActive(false);
                            }
                            else
                            {
                                UI_Alert.ShowAlert("钻石不足！");
                            }
                        }
                    }
                }

            }
			return true;
		}
        else if (sender.name.StartsWith ("Friend")) 
		{
            
            // Clears the choice, then matches the clicked row's name label against FriendList. The
            // first friend with that name opens the message panel of the fashion or hot gift
            // dialog.
            _playId = -1;
            string str_name =  Tools.findObjInChild(sender, "name").GetComponent<UILabel>().text;
            for (int i = 0; i < GameData.mainRole.FriendList.Count; i++)
            {
                if (str_name.Equals(GameData.mainRole.FriendList[i].Name))
                {
                    if (state == STATE_ShopCityUI._STATE_fashion)
                    {
                        this._obj_Left_fashion_present.SetActive(true);
                        this._obj_Left2_fashion_present.SetActive(false);
                        _label_friendName_fashion.text = str_name;
                        _input_zengyan_fashion.value = string.Empty;
                    }
                    else
                    {
                        this._obj_present_Left2.SetActive(false);
                        this._obj_present_Left.SetActive(true);
                        _label_friendName.text = str_name;
                        _input_zengyan.value = string.Empty;
                    }
                    // Only a matched friend sets _playId, so an unmatched row leaves it at -1 and
                    // presentOk refuses to send.
                    _playId = GameData.mainRole.FriendList[i].Id;
                    break;
                }     
            }
			return true; 
		}
        else if (sender.name.StartsWith("ImgBtn-Present"))
        {
            // Gifting unlocks at the VIP level Vip reports for the mall-gift function.
            int vipLv = Vip.GetVipFunctionOpenVipLv(Vip.VipFuncType.VipFType_mallGive);
            if (GameData.mainRole.VipLv < vipLv)
            {
                UI_Alert.ShowAlert("VIP" + vipLv + "级开启！");
                return true;
            }

            // Any earlier friend choice is dropped, so presentOk needs a new one.
            _playId = -1;
            if (GameData.mainRole.FriendList != null && GameData.mainRole.FriendList.Count > 0)
            {
                // The points gift dialog needs no friend list; the hot and fashion branches build
                // one.
                if (state == STATE_ShopCityUI._STATE_integral)
                {
                    Tools.findObjInChild(_obj_panel_integral, "Panel-alertPresent").SetActive(true);
                    if (_curGrid.good != null)
                    {
                        Texture mTextture_cion = Tools.Load(_curGrid.good.GetIcon(), typeof(Texture)) as Texture;
                        _texture_icon_Integral.mainTexture = mTextture_cion;
                        _label_num_Integral.text = "1";
                        _label_alertPresent_Integral.text = _curGrid.good.BuyPrice + "";
                        _label_name_Integral.text = _curGrid.good.GoodsName;
                    }
                }
                else if (state == STATE_ShopCityUI._STATE_fashion)
                {
                    // Removes rows generated by an earlier opening, keeping only the friend-item
                    // template.
                    for (int i = 0; i < _obj_friend_fashion_parent.transform.childCount; i++)
                    {
                        Transform child = _obj_friend_fashion_parent.transform.GetChild(i);
                        if (!child.name.Equals("friend-item"))
                        {
                            GameObject.Destroy(child.gameObject);
                        }
                    }
                    this._obj_Left2_fashion_present.SetActive(true);
                    this._obj_Left_fashion_present.SetActive(false);
                    // The template is activated while cloning so the copies start active, then
                    // hidden again.
                    this._obj_friend_item_fashion.SetActive(true);
                    for (int i = 0; i < GameData.mainRole.FriendList.Count; i++)
                    {
                        int x = 0;
                        // Rows are spaced 30 units apart: friend 0 at y 5 and friend 3 at y −85.
                        // Each row is named Friend so its click reaches the Friend branch.
                        int y = 5 - i * 30;

                        GameObject _friend_item = Tools.Instantiate(_obj_friend_item_fashion, _obj_friend_fashion_parent.transform, Tools.GetVector3(x, y, -1f), _obj_friend_item_fashion.transform.localScale);
                        _friend_item.name = "Friend";
                        Tools.findObjInChild(_friend_item, "name").GetComponent<UILabel>().text = GameData.mainRole.FriendList[i].Name;
                        Tools.findObjInChild(_friend_item, "sex").GetComponent<UILabel>().text = GameData.mainRole.FriendList[i].Sex == 1 ? "男" : "女";
                        Tools.findObjInChild(_friend_item, "lv").GetComponent<UILabel>().text = "Lv." + GameData.mainRole.FriendList[i].Lv;
                    }
                    _obj_friend_item_fashion.SetActive(false);
                    _obj_panel_fashion.transform.Find("Panel-alertPresent").gameObject.SetActive(true);
                    if (_curGrid_fashion.good != null)
                    {
                        _label_name_fashion_present.text = _curGrid_fashion.good.GoodsName;
                        Texture mTextture_cion = Tools.Load(_curGrid_fashion.good.GetIcon(), typeof(Texture)) as Texture;
                        _texture_icon_fashion_present.mainTexture = mTextture_cion;
                        _checkBox_fashion05.value = true;
                        _checkBox_fashion06.value = false;
                        _checkBox_fashion07.value = false;
                        // Fashion gifts always use the diamond price table, whatever the fashion's
                        // RawPrice.
                        int[] fashionPrice = GetZuanShiPrice(_curGrid_fashion.good.Number);
                        _label_seven_present.text = fashionPrice[0] + "";
                        _label_thirty_present.text = fashionPrice[1] + "";
                        _label_ninety_present.text = fashionPrice[2] + "";
                        // Points earned are the 7-day price / 10; the Checkbox09–11 handlers
                        // recompute this for the other periods.
                        _label_info_fashion_present.text = "购买后可获得[ffff00] " + (fashionPrice[0] / 10) + " [-] 积分";
                        _spr_icon04.spriteName = "icon3210";
                        _spr_icon05.spriteName = "icon3210";
                        _spr_icon06.spriteName = "icon3210";
                    }

                }
                else
                {

                    // Hot gift dialog: same row rebuild as the fashion branch, under
                    // _obj_hot_friend_parent.
                    for (int i = 0; i < _obj_hot_friend_parent.transform.childCount; i++)
                    {
                        Transform child = _obj_hot_friend_parent.transform.GetChild(i);
                        if (!child.name.Equals("friend-item"))
                        {
                            GameObject.Destroy(child.gameObject);
                        }
                    }
                    this._obj_present_Left2.SetActive(true);
                    this._obj_present_Left.SetActive(false);
                    this._obj_friend_item.SetActive(true);
                    for (int i = 0; i < GameData.mainRole.FriendList.Count; i++)
                    {
                        int x = 0;
                        int y = 5 - i * 30;

                        GameObject _friend_item = Tools.Instantiate(_obj_friend_item, _obj_hot_friend_parent.transform, Tools.GetVector3(x, y, -1f), _obj_friend_item.transform.localScale);
                        _friend_item.name = "Friend";
                        Tools.findObjInChild(_friend_item, "name").GetComponent<UILabel>().text = GameData.mainRole.FriendList[i].Name;
                        Tools.findObjInChild(_friend_item, "sex").GetComponent<UILabel>().text = GameData.mainRole.FriendList[i].Sex == 1 ? "男" : "女";
                        Tools.findObjInChild(_friend_item, "lv").GetComponent<UILabel>().text = "Lv." + GameData.mainRole.FriendList[i].Lv;
                    }
                    _obj_friend_item.SetActive(false);
                    
                    Tools.findObjInChild(_obj_panel_hot, "Panel-alertPresent").SetActive(true);
                    // Points line for one unit; it is emptied when BuyPrice / 10 is zero.
                    int point = _curGrid.good.BuyPrice / 10;
                    if (point > 0)
                    {
                        _label_getIntegral_present.text = "购买后可获得[ffff00] " + point + " [-] 积分";
                    }
                    else
                    {
                        _label_getIntegral_present.text = string.Empty;
                    }
                    
                    if (_curGrid.good != null)
                    {
                        Texture mTextture_cion = Tools.Load(_curGrid.good.GetIcon(), typeof(Texture)) as Texture;
                        _texture_icon_present.mainTexture = mTextture_cion;
                        input_03.value = "1";
                        _label_zuanshi_present.text = _curGrid.good.BuyPrice + "";
                        _label_bangzuan_present.text = _curGrid.good.RawPrice + "";
                        _lab_name_present.text = _curGrid.good.GoodsName;
                        // Flash-sale cells get a struck RawPrice and two price rows. Other cells
                        // get one price row moved up about 23 units. Both layouts hide the payment
                        // boxes.
                        if (_curGrid.isHot)
                        {
                            _obj_line_present.SetActive(true);
                            string zuanshiStr = _curGrid.good.RawPrice + "";
                            _obj_line_present.transform.localScale = Tools.GetVector3(zuanshiStr.Length + 3, _obj_line_present.transform.localScale.y, _obj_line_present.transform.localScale.z);

                            _checkBox03.gameObject.SetActive(false);
                            _checkBox04.gameObject.SetActive(false);
                            _obj_zongjia01_present.SetActive(true);
                            _obj_zongjia01_present.transform.localPosition = Tools.GetVector3(_obj_zongjia01_present.transform.localPosition.x, 75f, _obj_zongjia01_present.transform.localPosition.z);
                            _obj_zongjia02_present.SetActive(true);
                            _spr_icon01_present.spriteName = "icon3210";
                            _spr_icon01_present.gameObject.SetActive(true);
                            _obj_spr01_present.SetActive(true);
                            _label_bangzuan_present.gameObject.SetActive(true);
                            _label_buy_info_present.gameObject.SetActive(false);
                            _obj_spr02_present.transform.localPosition = Tools.GetVector3(_obj_spr02_present.transform.localPosition.x, -118f, _obj_spr02_present.transform.localPosition.z);
                            _spr_icon02_present.gameObject.transform.localPosition = Tools.GetVector3(_spr_icon02_present.gameObject.transform.localPosition.x, -115f, _spr_icon02_present.gameObject.transform.localPosition.z);
                            _label_zuanshi_present.gameObject.transform.localPosition = Tools.GetVector3(_label_zuanshi_present.gameObject.transform.localPosition.x, -121f, _label_zuanshi_present.gameObject.transform.localPosition.z);
                            _obj_numInfo_present.transform.localPosition = Tools.GetVector3(_obj_numInfo_present.transform.localPosition.x, 88f, _obj_numInfo_present.transform.localPosition.z);

                        }
                        else
                        {
                            
                            // Non-flash gifts show the points line and hide the RawPrice row.
                            _checkBox03.gameObject.SetActive(false);
                            _checkBox04.gameObject.SetActive(false);

                            _obj_zongjia01_present.SetActive(true);
                            _obj_zongjia01_present.transform.localPosition = Tools.GetVector3(_obj_zongjia01_present.transform.localPosition.x, 62f, _obj_zongjia01_present.transform.localPosition.z);
                            _obj_zongjia02_present.SetActive(false);
                            _spr_icon01_present.gameObject.SetActive(false);
                            _obj_spr01_present.SetActive(false);
                            _label_bangzuan_present.gameObject.SetActive(false);
                            _label_getIntegral_present.gameObject.SetActive(true);
                            _label_buy_info_present.gameObject.SetActive(false);
                            _obj_spr02_present.transform.localPosition = Tools.GetVector3(_obj_spr02_present.transform.localPosition.x, -95f, _obj_spr02_present.transform.localPosition.z);
                            _spr_icon02_present.gameObject.transform.localPosition = Tools.GetVector3(_spr_icon02_present.gameObject.transform.localPosition.x, -92f, _spr_icon02_present.gameObject.transform.localPosition.z);
                            _label_zuanshi_present.gameObject.transform.localPosition = Tools.GetVector3(_label_zuanshi_present.gameObject.transform.localPosition.x, -98f, _label_zuanshi_present.gameObject.transform.localPosition.z);
                            _obj_numInfo_present.transform.localPosition = Tools.GetVector3(_obj_numInfo_present.transform.localPosition.x, 101f, _obj_numInfo_present.transform.localPosition.z);
                            _obj_line_present.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                UI_Alert.ShowAlert("你没有好友");
            }
            return true;
        }
        else if (sender.name.StartsWith("ImgBtn-presentOk"))
        {
            // A gift needs a chosen friend. Fashion gifts check Diamond against the selected
            // period price, hot gifts check Diamond against BuyPrice × quantity up to 99, and
            // points gifts are sent without a local balance check. Each success closes its dialog
            // before SendPresentGoods.
            if (_playId > 0)
            {
                if (state == STATE_ShopCityUI._STATE_integral)
                {
                    Tools.findObjInChild(_obj_panel_integral, "Panel-alertPresent").SetActive(false);
                }
                else if (state == STATE_ShopCityUI._STATE_fashion)
                {
                    // With no period box checked, giveMoney stays 0 and the check passes.
                    int giveMoney = 0;
                    if (_checkBox_fashion05.value)
                    {
                        giveMoney = Convert.ToInt16(_label_seven_present.text);
                    }
                    else if (_checkBox_fashion06.value)
                    {
                        giveMoney = Convert.ToInt16(_label_thirty_present.text);
                    }
                    else if (_checkBox_fashion07.value)
                    {
                        giveMoney = Convert.ToInt16(_label_ninety_present.text);
                    }
                    if (GameData.mainRole.Diamond >= giveMoney)
                    {
                        _obj_panel_fashion.transform.Find("Panel-alertPresent").gameObject.SetActive(false); 
                    }
                    else
                    {
                        UI_Alert.ShowAlert("钻石不足");
                        return true; 
                    } 
                }
                else
                {
                    // The hot gift quantity is taken from the input box.
                    int givemoney = Convert.ToInt32(input_03.value);
                    if (givemoney > singleMaxAmount)
                    {
                        UI_Alert.ShowAlert("单次购买最大不能超过" + singleMaxAmount);
                        return true;
                    }
                    if (GameData.mainRole.Diamond >= _curGrid.good.BuyPrice * givemoney)
                    {
                        Tools.findObjInChild(_obj_panel_hot, "Panel-alertPresent").SetActive(false);
                    }
                    else
                    {
                        UI_Alert.ShowAlert("钻石不足");
                        return true;
                    } 
                }
                // Reached only after the checks above pass; each failure returned earlier.
                SendPresentGoods();
            }
            else
            {
                UI_Alert.ShowAlert("请选择好友");
            }
            return true;
        }
        else if (sender.name.StartsWith("ImgBtn-presentCanel"))
        {
            // Closes whichever gift dialog belongs to the current tab, leaving _playId as chosen.
            if (state == STATE_ShopCityUI._STATE_integral)
            {
                Tools.findObjInChild(_obj_panel_integral, "Panel-alertPresent").SetActive(false);
            }
            else if (state == STATE_ShopCityUI._STATE_fashion)
            {
                _obj_panel_fashion.transform.Find("Panel-alertPresent").gameObject.SetActive(false);
            }
            else
            {
                Tools.findObjInChild(_obj_panel_hot, "Panel-alertPresent").SetActive(false);
            }
            return true;
        }
        else if (sender == popupListProfession.gameObject)
        {
            // A click on the profession picker arms professionChange, so the next
            // OnSelectProfessionChange applies the choice.
            professionChange = true;
            return true;
        }
        else if (sender == popupListSex.gameObject)
        {
            
            // The sex picker click only logs; OnSelectSexChange applies changes without a flag.
            Debug.LogError("性别=====");
            return true;
        }
        else if (sender.name.StartsWith("Btn-add"))
        {
            // Raises the quantity by one only when the bag, the 99 cap and the balance all allow
            // the new total. In the points tab the balance is _diamondScore.
            if (state == STATE_ShopCityUI._STATE_integral)
            {
                Item mItem = (Item)_curGrid.good;
                // Bag check for quantity + 1, rounded up by stack size.
                if (GameData.mainRole.GetBagSurplusGrid() < ((Convert.ToInt32(input_02.value) + 1) / (mItem.MaxStackCount) + ((Convert.ToInt32(input_02.value) + 1) % mItem.MaxStackCount == 0 ? 0 : 1)))
                {
                    UI_Alert.ShowAlert("背包空间不足！");
                    return true;
                }
                // At 99 the button stops, so the quantity never exceeds singleMaxAmount through
                // this path.
                if (Convert.ToInt32(input_02.value) >= singleMaxAmount)
                {
                    UI_Alert.ShowAlert("单次购买最大不能超过"+singleMaxAmount);
                    return true;
                }
                if (GameData.mainRole._diamondScore >= _curGrid.good.BuyPrice * (Convert.ToInt32(input_02.value) + 1))
                {
                    input_02.value = (Convert.ToInt32(input_02.value) + 1) + "";
                    _label_exchange.text = _curGrid.good.BuyPrice * (Convert.ToInt32(input_02.value)) + "";
                }
                else
                {
                    UI_Alert.ShowAlert("积分不足");
                }
            }
            else
            {
                Item mItem = (Item)_curGrid.good;
                if (GameData.mainRole.GetBagSurplusGrid() < ((Convert.ToInt32(input_01.value) + 1) / (mItem.MaxStackCount) + ((Convert.ToInt32(input_01.value) + 1) % mItem.MaxStackCount == 0 ? 0 : 1)))
                {
                    UI_Alert.ShowAlert("背包空间不足！");
                    return true;
                }
                if (Convert.ToInt32(input_01.value) >= singleMaxAmount)
                {
                    UI_Alert.ShowAlert("单次购买最大不能超过" + singleMaxAmount); 
                    return true;
                }
                // The bind-diamond tab checks Diamond + DiamondOfBind against BuyPrice × (quantity
                // + 1). Other tabs add without a balance check, and buyOk checks later.
                if (state == STATE_ShopCityUI._STATE_bindDiamond)
                {
                    if (GameData.mainRole.Diamond + GameData.mainRole.DiamondOfBind >= _curGrid.good.BuyPrice * (Convert.ToInt32(input_01.value) + 1))
                    {
                        input_01.value = (Convert.ToInt32(input_01.value) + 1) + "";
                        // The points line is rewritten only when the new total is positive.
                        int point1 = _curGrid.good.BuyPrice * (Convert.ToInt32(input_01.value)) / 10;
                        if (point1 > 0)
                        {
                            _label_getIntegral.text = "购买后可获得[ffff00] " + point1 + " [-] 积分";
                        }
                        _label_zuanshi.text = _curGrid.good.RawPrice * (Convert.ToInt32(input_01.value)) + "";
                        _label_bangzuan.text = _curGrid.good.BuyPrice * (Convert.ToInt32(input_01.value)) + "";
                    }
                    else
                    {
                        UI_Alert.ShowAlert("钻石不足");
                    }
                }
                else
                {
                    // Both price labels scale with the new quantity, for example BuyPrice 20 at
                    // quantity 4 shows 80.
                    input_01.value = (Convert.ToInt32(input_01.value) + 1) + "";
                    int point = _curGrid.good.BuyPrice * (Convert.ToInt32(input_01.value)) / 10;
                    if (point > 0)
                    {
                        _label_getIntegral.text = "购买后可获得[ffff00] " + point + " [-] 积分";
                    }
                    _label_zuanshi.text = _curGrid.good.RawPrice * (Convert.ToInt32(input_01.value)) + "";
                    _label_bangzuan.text = _curGrid.good.BuyPrice * (Convert.ToInt32(input_01.value)) + "";

                }
            }
            return true;
        }
        else if (sender.name.StartsWith("Btn-reduce"))
        {
            // The quantity never drops below 1, and the labels are recomputed from the new value.
            if (state == STATE_ShopCityUI._STATE_integral)
            {
                if (Convert.ToInt32(input_02.value) > 1)
                {
                    input_02.value = (Convert.ToInt32(input_02.value) - 1) + "";
                    _label_exchange.text = _curGrid.good.BuyPrice * (Convert.ToInt32(input_02.value)) + "";
                }
                else
                {
                    UI_Alert.ShowAlert("数量不能小于1！");
                }
            }
            else
            {
                // Unlike Btn-add, this rewrites the points line even when the value is 0.
                if (Convert.ToInt32(input_01.value) > 1)
                {
                    input_01.value = (Convert.ToInt32(input_01.value) - 1) + "";
                    _label_getIntegral.text = "购买后可获得[ffff00] " + (_curGrid.good.BuyPrice * (Convert.ToInt32(input_01.value)) / 10) + " [-] 积分";
                    _label_zuanshi.text = _curGrid.good.RawPrice * (Convert.ToInt32(input_01.value)) + "";
                    _label_bangzuan.text = _curGrid.good.BuyPrice * (Convert.ToInt32(input_01.value)) + "";
                }
                else
                {
                    UI_Alert.ShowAlert("数量不能小于1！");
                }
            }
            return true;
        }
        else if (sender.name.StartsWith("Btn-present_add"))
        {
            // Points gifts check only the 99 cap. Hot gifts also need Diamond for BuyPrice ×
            // (quantity + 1).
            if (state == STATE_ShopCityUI._STATE_integral)
            {
                if (Convert.ToInt32(_label_num_Integral.text) >=singleMaxAmount)
                {
                    UI_Alert.ShowAlert("单次购买最大不能超过" + singleMaxAmount);
                    return true;
                }
                _label_num_Integral.text = (Convert.ToInt32(_label_num_Integral.text) + 1) + "";
                _label_alertPresent_Integral.text = _curGrid.good.BuyPrice * (Convert.ToInt32(_label_num_Integral.text)) + "";
            }
            else
            {
                if (Convert.ToInt32(input_03.value) >= singleMaxAmount)
                {
                    UI_Alert.ShowAlert("单次购买最大不能超过" + singleMaxAmount);
                    return true;
                }
                // The balance check uses the quantity after the increase.
                if (GameData.mainRole.Diamond >= _curGrid.good.BuyPrice * (Convert.ToInt32(input_03.value) + 1))
                {
                    input_03.value = (Convert.ToInt32(input_03.value) + 1) + "";
                    _label_getIntegral_present.text = "购买后可获得[ffff00] " + (_curGrid.good.BuyPrice * (Convert.ToInt32(input_03.value)) / 10) + " [-] 积分";
                    _label_zuanshi_present.text = _curGrid.good.BuyPrice * (Convert.ToInt32(input_03.value)) + "";
                    _label_bangzuan_present.text = _curGrid.good.RawPrice * (Convert.ToInt32(input_03.value)) + "";
                }
                else
                {
                    UI_Alert.ShowAlert("钻石不足");
                }
            }
            
            return true;
        }
        else if (sender.name.StartsWith("Btn-present_reduce"))
        {
            if (state == STATE_ShopCityUI._STATE_integral)
            {
                if (Convert.ToInt32(_label_num_Integral.text) > 1)
                {
                    _label_num_Integral.text = (Convert.ToInt32(_label_num_Integral.text) - 1) + "";
                    _label_alertPresent_Integral.text = _curGrid.good.BuyPrice * (Convert.ToInt32(_label_num_Integral.text)) + "";
                }
                else
                {
                    UI_Alert.ShowAlert("数量不能小于1！");
                }

            }
            else
            {
                if (Convert.ToInt32(input_03.value) > 1)
                {
                    input_03.value = (Convert.ToInt32(input_03.value) - 1) + "";
                    _label_getIntegral_present.text = "购买后可获得[ffff00] " + (_curGrid.good.BuyPrice * (Convert.ToInt32(input_03.value)) / 10) + " [-] 积分"; ;
                    _label_zuanshi_present.text = _curGrid.good.BuyPrice * (Convert.ToInt32(input_03.value)) + "";
                    _label_bangzuan_present.text = _curGrid.good.RawPrice * (Convert.ToInt32(input_03.value)) + "";
                }
                else
                {
                    UI_Alert.ShowAlert("数量不能小于1！");
                }
            }
            
            return true;
        }
        else if (sender.name.StartsWith("Item")) 
		{
            // A cell click selects that cell in the current tab's list; clicking the selected cell
            // again does nothing. The previous selection moves to the matching _preGrid field so
            // its highlight can be cleared.
            if (state == STATE_ShopCityUI._STATE_groupon)
            {
                if (sender != _curGrid_group._obj_item)
                {
                    for (int i = 0; _Goods_group != null && i < _Goods_group.Count; i++)
                    {
                        if (_Goods_group[i]._obj_item != null)
                        {
                            if (sender == _Goods_group[i]._obj_item)
                            {
                                if (_Goods_group[i].good != null)
                                {
                                    _preGrid_group = _curGrid_group;
                                    _curGrid_group = _Goods_group[i];
                                    UpdateGroupInfo(_curGrid_group);
                                }
                                break;
                            }
                        }
                    }
                    
                }
            }
            else if (state == STATE_ShopCityUI._STATE_fashion)
            {
                if (sender != _curGrid_fashion._obj_item)
                {
                    for (int i = 0; _Goods_fashion != null && i < _Goods_fashion.Count; i++)
                    {
                        if (_Goods_fashion[i]._obj_item != null)
                        {
                            if (sender == _Goods_fashion[i]._obj_item)
                            {
                                if (_Goods_fashion[i].good != null)
                                {
                                    _preGrid_fashion = _curGrid_fashion;
                                    _curGrid_fashion = _Goods_fashion[i];
                                    UpdateFashionInfo(_curGrid_fashion);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                if (sender != _curGrid._obj_item)
                {
                    for (int i = 0; i < _Goods.Count; i++)
                    {
                        if (_Goods[i]._obj_item != null)
                        {
                            if (sender == _Goods[i]._obj_item)
                            {
                                Item tempItem = (Item)_Goods[i].good;
                                if (tempItem != null)
                                {
                                    // _preGrid keeps the old selection so UpdateInfo can switch
                                    // off its highlight.
                                    _preGrid = _curGrid;
                                    _curGrid = _Goods[i];
                                    UpdateInfo(_curGrid);
                                }

                                break;
                            }
                        }
                    }
                }
            }
			
			return true; 
		}
        else if (sender.name.StartsWith("Checkbox01"))
        {
            // Turns bind-first on and swaps the points line for the info line.
            _checkBox01.value = true;
            _checkBox02.value = false;
            _label_getIntegral.gameObject.SetActive(false);
            _label_buy_info.gameObject.SetActive(true);
          
            return true;
        }
        else if (sender.name.StartsWith("Checkbox02"))
        {
            // Turning bind-first off shows the points line again when BuyPrice / 10 is above zero.
            if (_curGrid.good.BuyPrice/ 10 > 0)
            {
                _label_getIntegral.gameObject.SetActive(true);
            }
            _label_buy_info.gameObject.SetActive(false);
            _checkBox02.value = true;
            _checkBox01.value = false;
            return true; 
        }
        else if (sender.name.StartsWith("Checkbox03"))
        {
            // The gift pair only swaps the points and info lines; SendPresentGoods does not read
            // these boxes.
            _checkBox03.value = true;
            _checkBox04.value = false;
            _label_getIntegral_present.gameObject.SetActive(false);
            _label_buy_info_present.gameObject.SetActive(true);  
          
            return true;
        }
        else if (sender.name.StartsWith("Checkbox04"))
        {
            _checkBox04.value = true;
            _checkBox03.value = false;
            if (_curGrid.good.BuyPrice / 10 > 0)
            {
                _label_getIntegral_present.gameObject.SetActive(true);
            }
            _label_buy_info_present.gameObject.SetActive(false);
            return true;
        }
        else if (sender.name.StartsWith("Checkbox05"))
        {
            // Each fashion period box turns the other two off. Unless bind-first is on, it
            // rewrites the points line as the chosen price / 10.
            _checkBox_fashion01.value = true;
            _checkBox_fashion02.value = false;
            _checkBox_fashion03.value = false;
            if (!_checkBox_fashion04.value)
            {
                _label_info_fashion.text = "购买后可获得[ffff00] " + (Convert.ToInt32(_label_seven.text) / 10) + " [-] 积分";
            }
            return true;
        }
        else if (sender.name.StartsWith("Checkbox06"))
        {
            _checkBox_fashion01.value = false;
            _checkBox_fashion02.value = true;
            _checkBox_fashion03.value = false;
            if (!_checkBox_fashion04.value)
            {
                _label_info_fashion.text = "购买后可获得[ffff00] " + (Convert.ToInt32(_label_thirty.text) / 10) + " [-] 积分";
            }            return true;
        }
        else if (sender.name.StartsWith("Checkbox07"))
        {
            _checkBox_fashion01.value = false;
            _checkBox_fashion02.value = false;
            _checkBox_fashion03.value = true;
            if (!_checkBox_fashion04.value)
            {
                _label_info_fashion.text = "购买后可获得[ffff00] " + (Convert.ToInt32(_label_ninety.text) / 10) + " [-] 积分";
            }            return true;
        }
        else if (sender.name.StartsWith("Checkbox08"))
        {
            // Follows the bind-first box's current value. On shows the icon3208 sprites and the
            // shortfall note; off shows icon3210 and the points line for the checked period.
            if (_checkBox_fashion04.value)
            {
                _spr_icon01.spriteName = "icon3208";
                _spr_icon02.spriteName = "icon3208";
                _spr_icon03.spriteName = "icon3208";
                _label_info_fashion.text = "绑定钻石不足时，不足部分将使用等额的钻石支付";
            }
            else
            {
                _spr_icon01.spriteName = "icon3210";
                _spr_icon02.spriteName = "icon3210";
                _spr_icon03.spriteName = "icon3210";
                if (_checkBox_fashion01.value)
                {
                    _label_info_fashion.text = "购买后可获得[ffff00] " + (Convert.ToInt32(_label_seven.text) / 10) + " [-] 积分";
                }
                else if (_checkBox_fashion02.value)
                {
                    _label_info_fashion.text = "购买后可获得[ffff00] " + (Convert.ToInt32(_label_thirty.text) / 10) + " [-] 积分";
                }
                else if (_checkBox_fashion03.value)
                {
                    _label_info_fashion.text = "购买后可获得[ffff00] " + (Convert.ToInt32(_label_ninety.text) / 10) + " [-] 积分";
                }
            }
            return true;
        }
        else if (sender.name.StartsWith("Checkbox09"))
        {
            // Gift period boxes always rewrite the points line, because fashion gifts are paid in
            // Diamond.
            _checkBox_fashion05.value = true;
            _checkBox_fashion06.value = false;
            _checkBox_fashion07.value = false;
            _label_info_fashion_present.text = "购买后可获得[ffff00] " + (Convert.ToInt32(_label_seven_present.text) / 10) + " [-] 积分";
            return true;
        }
        else if (sender.name.StartsWith("Checkbox10"))
        {
            _checkBox_fashion05.value = false;
            _checkBox_fashion06.value = true;
            _checkBox_fashion07.value = false;
            _label_info_fashion_present.text = "购买后可获得[ffff00] " + (Convert.ToInt32(_label_thirty_present.text) / 10) + " [-] 积分";
            return true;
        }
        else if (sender.name.StartsWith("Checkbox11"))
        {
            _checkBox_fashion05.value = false;
            _checkBox_fashion06.value = false;
            _checkBox_fashion07.value = true;
            _label_info_fashion_present.text = "购买后可获得[ffff00] " + (Convert.ToInt32(_label_ninety_present.text) / 10) + " [-] 积分";
            return true;
        }
        // Any other sender is left unhandled.
        return false;

    }
    /// <summary>
    /// Normalises a quantity box. Empty, non-numeric, zero or below, or nine or more digits becomes
    /// 1 with an alert. Leading zeros are stripped, and values above 99 are clamped to 99; for
    /// example, 00150 becomes 150 and then 99. When the box was not empty, the dialog totals chosen
    /// by curInputFlag are then recomputed.
    /// </summary>
    private void isNull(UIInput input)
    {
        if (Tools.isNull(input.value))
        {
            input.value = "1";
            UI_Alert.ShowAlert("请输入内容！");
        }
        else
        {
            if (Tools.checkAllNumber(input.value))
            {
                if (Tools.str2int(input.value) <= 0)
                {
                    input.value = "1";
                    UI_Alert.ShowAlert("数量必须大于0");
                }
                else if (input.value.Length >= 9)
                {
                    input.value = "1";
                    UI_Alert.ShowAlert("输入不合法");
                }
                else
                {
                    // A value reaching this point parsed above zero, so it holds a non-zero digit,
                    // and start points at the first one.
                    if (input.value.StartsWith("0"))
                    {
                        int start = 0;
                        for (int i = 0; i < input.value.Length; i++)
                        {
                            char temp = input.value[i];
                            if (temp != '0')
                            {
                                start = i;
                                break;
                            }
                        }
                        input.value = input.value.Substring(start);
                    }

                    // The clamp runs after zero-stripping, so 099 is compared as 99.
                    if (Tools.str2int(input.value) > singleMaxAmount)
                    {
                        input.value = singleMaxAmount + "";
                        UI_Alert.ShowAlert("单次购买最大不能超过" + singleMaxAmount);
                    }
                }

            }
            else
            {
                input.value = "1";
                UI_Alert.ShowAlert("请输入纯数字");
            }
            // Totals follow the same formulas as the add and reduce buttons.
            if (curInputFlag == 1)
            {
                int point1 = Tools.str2int(input.value);
                int point = _curGrid.good.BuyPrice * (point1) / 10;
                if (point > 0)
                {
                    _label_getIntegral.text = "购买后可获得[ffff00] " + point + " [-] 积分";
                }
                _label_zuanshi.text = _curGrid.good.RawPrice * point1 + "";
                _label_bangzuan.text = _curGrid.good.BuyPrice * point1 + "";
            }
            else if (curInputFlag == 2)
            {
                _label_exchange.text = _curGrid.good.BuyPrice * Tools.str2int(input.value) + "";
            }
            else if (curInputFlag == 3)
            {
                _label_getIntegral_present.text ="购买后可获得[ffff00] " + (_curGrid.good.BuyPrice * (Convert.ToInt32(input.value)) / 10) + " [-] 积分";
                _label_zuanshi_present.text = _curGrid.good.BuyPrice * (Convert.ToInt32(input.value)) + "";
                _label_bangzuan_present.text = _curGrid.good.RawPrice * (Convert.ToInt32(input.value)) + "";
            }
            
        }
   }
    public void OnInputComplete()
    {
        // Validates whichever quantity box was clicked last; while curInputFlag is still 0,
        // nothing happens.
        if (curInputFlag == 1)
        {
            isNull(input_01);
        }
        else if (curInputFlag == 2)
        {
            isNull(input_02);
        }
        else if (curInputFlag == 3)
        {
            isNull(input_03);
        }
    }
    /// <summary>
    /// Marks the clicked tab button selected and the previous one unselected, then remembers it;
    /// clicking the same button twice changes nothing.
    /// </summary>
    private void ClickBtn(GameObject sender)
    {
        // A null _obj_Btn_preClick is fine here: UpdateBtnBackground ignores a null button.
        if (!sender.Equals(_obj_Btn_preClick))
        {
            UpdateBtnBackground(sender, true);
            UpdateBtnBackground(_obj_Btn_preClick, false);
            _obj_Btn_preClick = sender;
        }
    }
    private void LoadModel()
    {
        // The UIRole component is found once and reused by every later reload.
        if (null == uIRole)
        {
            uIRole = _obj_panel_fashion.transform.Find("UI-Role").GetComponent<UIRole>();
        }
        // Builds the preview from _rolePath, which callers set first through GetBodyPath or a
        // fashion's model path.
        GameObject role = uIRole.SetUIRole(_rolePath, Tools.GetVector3(0, -120, 0), true, 100, 150);
        role.transform.localScale = Tools.GetVector3(120, 120, 120);
        uIRole.SetTouchZone(0, 0, 180, 300);
    }

    //人物标题职业点击改变
    private bool professionChange = false;//职业是否变化
    public void OnSelectProfessionChange()
    {
        // Acts only after a click on the picker has armed professionChange, and only when the
        // picked profession differs from the title.
        if (professionChange)
        {
            // Order matters: the title text, then the picker items, then GetBodyPath (reads the
            // title), then LoadModel (reads _rolePath), then InitFashion.
            if (!popupListProfession.value.Equals(lab_title_profession.text))
            {
                lab_title_profession.text = popupListProfession.value;
                SetPopuplistProfession();
                GetBodyPath();
                LoadModel();
                InitFashion(); //刷新时装
            }
            professionChange = false;
        }
    }
    public void OnSelectSexChange()
    {
        // Same steps as the profession change, without the arming flag or picker rebuild.
        if (!popupListSex.value.Equals(lab_title_sex.text))
        {
            lab_title_sex.text = popupListSex.value;
            GetBodyPath();
            LoadModel();
            InitFashion(); //刷新时装
        }
    }
    private void SetPopuplistProfession()
    {
        List<string> lst_series = new List<string>();
        // Offers every profession except the one in the title. With 法师 shown, for example, the
        // picker lists 战士, 弓箭手 and 驯兽师.
        for (int i = 0; i < strProfession.Length; i++)
        {
            if (!strProfession[i].Equals(lab_title_profession.text))
            {
                lst_series.Add(strProfession[i]);
            }
        }
        popupListProfession.items = lst_series;

        lst_series = null;
    }
    private void GetBodyPath()
    {
        // Maps title text to codes: strProfession[0] to 1, [1] to 2, [3] to 3 and [2] to 4. Text
        // that matches nothing keeps the previous value.
        if (lab_title_profession.text.Equals(strProfession[0]))
        {
            profession = 1;
        }
        else if (lab_title_profession.text.Equals(strProfession[1]))
        {
            profession = 2;
        }
        else if (lab_title_profession.text.Equals(strProfession[3]))
        {
            profession = 3;
        }
        else if (lab_title_profession.text.Equals(strProfession[2]))
        {
            profession = 4;
        }
        // 女 gives 2 and 男 gives 1; any other text keeps the previous sex.
        if (lab_title_sex.text.Equals("女"))
        {
            sex = 2;
        }
        if (lab_title_sex.text.Equals("男"))
        {
            sex = 1;
        }
        // The profession and sex codes pick the default body model path.
        _rolePath = RoleBase.GetBodyPath(profession, sex);
    }
    
    private void UpdateBtnBackground(GameObject obj_click, bool isSelect)
    {
        // Swaps the Background child's sprite between menubg_pub14 (selected) and menubg_pub15. A
        // null button or a missing child is ignored.
        if (obj_click)
        {
            GameObject obj_bg = Tools.findObjInChild(obj_click, "Background");
            if (obj_bg)
            {
                UISprite bg = obj_bg.GetComponent<UISprite>();
                if (bg != null)
                {
                    if (isSelect)
                    {
                        bg.spriteName = "menubg_pub14";
                    }
                    else
                    {
                        bg.spriteName = "menubg_pub15";
                    }
                }
            }
        }
    }
    private void changeBackground(GameObject obj_click,bool isSelect,bool isHost)
    {
        // The Hot button (isHost true) uses menubg_pub19 and menubg_pub20; the Groupon button uses
        // menubg_pub21 and menubg_pub22, with the selected sprite listed first.
        if (obj_click)
        {
            GameObject obj_bg = Tools.findObjInChild(obj_click, "Background");
            if (obj_bg)
            {
                UISprite bg = obj_bg.GetComponent<UISprite>();
                if (bg != null)
                {
                    if (isHost)
                    {
                        if (isSelect)
                        {
                            bg.spriteName = "menubg_pub19";
                        }
                        else
                        {
                            bg.spriteName = "menubg_pub20";
                        }
                    }
                    else
                    {
                        if (isSelect)
                        {
                            bg.spriteName = "menubg_pub21";
                        }
                        else
                        {
                            bg.spriteName = "menubg_pub22";
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Value type pairing a goods object with its cell GameObject and the flash-sale flag. Copies
    /// are independent, so setting _curGrid fields never changes the list entries, but good refers
    /// to the same Goods in every copy.
    /// </summary>
    struct Grid
    {
        public Goods good;
        public GameObject _obj_item;
        public bool isHot;
    }

    /*
     * 创建网格
     * */
    private void InitListView(int type)
    {
        // Rebuilds the hot-panel or points list for state. It clears the selection, destroys the
        // old cells, collects Items from the tab's table, lays them out in two columns and selects
        // the first. Equipment, gem and fashion types are skipped. type filters saleType in the
        // category and bind-diamond tabs.
        Grid grid = new Grid();
        _curGrid.good = null;
        _curGrid._obj_item = null;
        _preGrid.good = null;
        _preGrid._obj_item = null;
        if (_Goods != null)
        {
            for (int i = 0; _Goods != null && i < _Goods.Count; i++)
            {
                Destroy(_Goods[i]._obj_item);
            }
            // The old list is dropped after its objects are destroyed, and a fresh one is created
            // below.
            _Goods = null;
        }
        _Goods = new List<Grid>();
        
        GameObject _parent_grid;
        // The points tab clones into its own grid; every other tab uses the hot panel's grid.
        if (state == STATE_ShopCityUI._STATE_integral)
        {
            _parent_grid = obj_parent_integral;
        }
        else
        {
            _parent_grid = _obj_ListView_hot;
        }
        
        // In the points tab, the Item02 child of the points grid is the template.
        GameObject clne_item = Tools.findObjInChild(_parent_grid, "Item02");
        Goods[] goods = null;
        if (state == STATE_ShopCityUI._STATE_integral)
        {
            // Points rows set Id to the integral_numArr value, which SendIntegralBuyGoods sends,
            // and BuyPrice to the points price.
            for (int i = 0; integral_numArr != null && i < integral_numArr.Length; i++)
            {
                if (integral_itemArr != null && i < integral_itemArr.Length)
                {
                    Goods item0 = null;
                    if (integral_itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                    {
                        continue;
                    }
                    else if (integral_itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
                    {
                        continue;
                    }
                    else if (integral_itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
                    {
                        continue;
                    }
                    else
                    {
                        // Each Item is built with count 1; the quantity is chosen later in the
                        // dialog.
                        item0 = new Item((byte)integral_itemArr[i][0], integral_itemArr[i][1], 1);
                        item0.BuyPrice = integral_price[i];
                        item0.Id = integral_numArr[i];
                    }
                    if (item0 != null)
                    {
                        goods = Goods.AddGoodsToArr(goods, item0, 1);
                    }
                }

            }
            for (int i = 0; goods != null && i < goods.Length; i++)
            {
                if (goods[i] != null)
                {
                    // Two columns at x −318 and −130, with rows 85 apart from y 120. Cell 5
                    // therefore lands at (−130, −50).
                    int x = i % 2 == 0 ? -318 : -130;
                    int y = 120 + (i / 2) * -85;
                    grid.good = goods[i];
                    grid._obj_item = Tools.Instantiate(clne_item, _parent_grid.transform, Tools.GetVector3(x, y, -1f), clne_item.transform.localScale);
                    grid.isHot = false;
                    grid._obj_item.name = "Item";
                    setGridShow(grid);
                    _Goods.Add(grid);

                }
            }
        }
        else if (state == STATE_ShopCityUI._STATE_bindDiamond)
        {
            // Bind-diamond rows are those whose saleType equals type (5 from the BindDiamond
            // branch). BuyPrice is the first zuanshiPrice entry, and there is no RawPrice.
            for (int i = 0; numArr != null && i < numArr.Length; i++)
            {
                if (saleType[i] == type && numArr != null && i < numArr.Length)
                {

                    Goods item0 = null;
                    if (itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                    {
                        continue;
                    }
                    else if (itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
                    {
                        continue;
                    }
                    else if (itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
                    {
                        continue;
                    }
                    else
                    {
                        item0 = new Item((byte)itemArr[i][0], itemArr[i][1], 1);
                        item0.Number = numArr[i];
                        item0.BuyPrice = zuanshiPrice[i][0];
                    }

                    if (item0 != null)
                    {
                        goods = Goods.AddGoodsToArr(goods, item0, 1);
                    }
                }
            }
            for (int i = 0; goods != null && i < goods.Length; i++)
            {
                if (goods[i] != null)
                {
                    int x = i % 2 == 0 ? -318 : -130;
                    int y = 110 + (i / 2) * -85;
                    grid.good = goods[i];
                    grid._obj_item = Tools.Instantiate(clone01, _parent_grid.transform, Tools.GetVector3(x, y, -1f), clone01.transform.localScale);
                    grid.isHot = false;
                    grid._obj_item.name = "Item";
                    // Every bind-diamond cell shows the icon3208 sprite on its price.
                    Tools.findObjInChild(grid._obj_item, "Spr-baoshi").GetComponent<UISprite>().spriteName = "icon3208";
                    
                    setGridShow(grid);
                    _Goods.Add(grid);

                }
            }
            _scrollBar_hot.value = 0;
            clone01.SetActive(false);
        }
        else if (state == STATE_ShopCityUI._STATE_hot)
        {
            // Hot tab: flash-sale entries come first, with Id set to the slot index and prices
            // from the _prompt arrays. Each _hotGoods number is then looked up in numArr, with Id
            // set to its position in _hotGoods and prices from the first zuanshiPrice and
            // bangzuanPrice entries.
            for (int i = 0; _prompt_itemArr != null && i < _prompt_itemArr.Length; i++)
            {
                Goods item0 = null;
                if (_prompt_itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                {
                    continue;
                }
                else if (_prompt_itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
                {
                    continue;
                }
                else if (_prompt_itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
                {
                    continue;
                }
                else
                {
                    item0 = new Item((byte)_prompt_itemArr[i][0], _prompt_itemArr[i][1], 1);
                    item0.Id = i;
                    item0.BuyPrice = _prompt_nowPrice[i];
                    item0.RawPrice = _prompt_regularPrice[i];
                }

                if (item0 != null)
                {
                    goods = Goods.AddGoodsToArr(goods, item0, 1);
                }

            }
            // This inner check repeats the branch condition, so the hot lookup always runs here.
            if (state == STATE_ShopCityUI._STATE_hot)
            {
                for (int i = 0; _hotGoods != null && i < _hotGoods.Length; i++)
                {
                    for (int j = 0; numArr != null && j < numArr.Length; j++)
                    {
                        if (_hotGoods[i] == numArr[j])
                        {
                            Goods item0 = null;
                            // break ends only the numArr search for this hot number, so an
                            // equipment match adds nothing and the next hot number is tried.
                            if (itemArr[j][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                            {
                                break;
                            }
                            else if (itemArr[j][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
                            {
                                break;
                            }
                            else if (itemArr[j][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
                            {
                                break;
                            }
                            else
                            {
                                item0 = new Item((byte)itemArr[j][0], itemArr[j][1], 1);
                                item0.Number = numArr[j];
                                // Provisional Id; the layout loop below replaces it for positions
                                // 4 and beyond.
                                item0.Id = i;
                                item0.BuyPrice = zuanshiPrice[j][0];
                                item0.RawPrice = bangzuanPrice[j][0];
                            }
                            if (item0 != null)
                            {
                                goods = Goods.AddGoodsToArr(goods, item0, 1);
                            }
                            break;
                        }
                    }
                }
            }
            _scrollBar_hot.value = 0;
            for (int i = 0; goods != null && i < goods.Length; i++)
            {
                if (goods[i] != null)
                {
                    // The first four positions become flash-sale cells at y 85 and −10. Later
                    // cells start at y −125, and their Id becomes position − 4; position 6, for
                    // example, sits at (−318, −220) with Id 2.
                    if (i < 4)
                    {
                        int x = i % 2 == 0 ? -318 : -130;
                        int y = 85 + (i / 2) * -95;
                        grid.good = goods[i];
                        if (grid.good.RawPrice <= 0)
                        {
                            grid._obj_item = Tools.Instantiate(clone01, _parent_grid.transform, Tools.GetVector3(x, y, -1f), clone02.transform.localScale);
                        }
                        else
                        {
                            grid._obj_item = Tools.Instantiate(clone02, _parent_grid.transform, Tools.GetVector3(x, y, -1f), clone02.transform.localScale);
                            UISprite mIcon_Diamond = Tools.findObjInChild(grid._obj_item, "Spr-baoshi-lock").GetComponent<UISprite>();
                            mIcon_Diamond.spriteName = "icon3210";
                            GameObject line = Tools.findObjInChild(grid._obj_item, "Lab-line");
                            line.SetActive(true);
                            string zuanshiStr = grid.good.RawPrice + "";
                            line.transform.localScale = Tools.GetVector3(zuanshiStr.Length + 3, line.transform.localScale.y, line.transform.localScale.z);

                        }
                        // Only these first four cells count as flash-sale cells for the buy, gift
                        // and detail logic.
                        grid.isHot = true;
                    }
                    else
                    {
                        int x = i % 2 == 0 ? -318 : -130;
                        int y = -125 + (i - 4) / 2 * -95;
                        grid.good = goods[i];
                        // Later cells are renumbered from 0, so the first hot item after the flash
                        // slots gets Id 0.
                        grid.good.Id = i - 4;
                        if (grid.good.RawPrice <= 0)
                        {
                            grid._obj_item = Tools.Instantiate(clone01, _parent_grid.transform, Tools.GetVector3(x, y, -1f), clone02.transform.localScale);
                        }
                        else
                        {
                            grid._obj_item = Tools.Instantiate(clone02, _parent_grid.transform, Tools.GetVector3(x, y, -1f), clone02.transform.localScale);
                        }

                        grid.isHot = false;

                    }
                    grid._obj_item.name = "Item";

                    setGridShow(grid);
                    _Goods.Add(grid);

                }
            }
            clone01.SetActive(false);
        }
        else
        {
            // Category tabs (consume 1, battle 3, other 4) list rows whose saleType equals type,
            // with both prices from the first price entries.
            for (int i = 0; numArr != null && i < numArr.Length; i++)
            {
                if (saleType[i] == type && numArr != null && i < numArr.Length)
                {

                    Goods item0 = null;
                    if (itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                    {
                        continue;
                    }
                    else if (itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
                    {
                        continue;
                    }
                    else if (itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
                    {
                        continue;
                    }
                    else
                    {
                        item0 = new Item((byte)itemArr[i][0], itemArr[i][1], 1);
                        item0.Number = numArr[i];
                        item0.BuyPrice = zuanshiPrice[i][0];
                        item0.RawPrice = bangzuanPrice[i][0];
                    }
                    if (item0 != null)
                    {
                        goods = Goods.AddGoodsToArr(goods, item0, 1);
                    }
                }

            }
            for (int i = 0; goods != null && i < goods.Length; i++)
            {
                if (goods[i] != null)
                {
                    int x = i % 2 == 0 ? -318 : -130;
                    int y = 110 + (i / 2) * -85;
                    grid.good = goods[i];
                    grid.good.Id = i - 4;
                    if (grid.good.RawPrice <= 0)
                    {
                        grid._obj_item = Tools.Instantiate(clone01, _parent_grid.transform, Tools.GetVector3(x, y, -1f), clone02.transform.localScale);
                    }
                    else
                    {
                        grid._obj_item = Tools.Instantiate(clone02, _parent_grid.transform, Tools.GetVector3(x, y, -1f), clone02.transform.localScale);

                    }
                    grid.isHot = false;
                    grid._obj_item.name = "Item";
                    setGridShow(grid);
                    _Goods.Add(grid);

                }
            }
            clone01.SetActive(false);
            _scrollBar_hot.value = 0;
        }

        goods = null;
        // Selects the first cell and resets the scroll views once the frame ends. An empty list
        // leaves the selection empty.
        if (_Goods != null && _Goods.Count > 0)
        {
            _curGrid = _Goods[0];
            UpdateInfo(_curGrid);
            StartCoroutine("DoRefresh");
        } 
        // clone02 is hidden after every rebuild; clone01 is hidden in every branch except points.
        clone02.SetActive (false);
    }
    private void InitFashion()
    {
        // Switches to the fashion list. It destroys the hot-panel cells and leaves _Goods null,
        // clears both fashion selections and hides the old highlight. It rebuilds the fashion
        // cells from saleType 2 rows while refresh_fashion is set, and then selects the first
        // cell.
        Grid grid = new Grid();
        _curGrid.good = null;
        _curGrid._obj_item = null;
        _preGrid.good = null;
        _preGrid._obj_item = null;
        if (_Goods != null)
        {
            for (int i = 0; _Goods != null && i < _Goods.Count; i++)
            {
                Destroy(_Goods[i]._obj_item);
            }
            _Goods = null;
        } 

        // Hides the old highlight before the reference is cleared, because the cell itself may
        // survive when no rebuild happens.
        if (_curGrid_fashion._obj_item != null)
        {
            Tools.findObjInChild(_curGrid_fashion._obj_item, "Spr-selectAni").SetActive(false);
        }
        _curGrid_fashion.good = null;
        _curGrid_fashion._obj_item = null;
        _preGrid_fashion.good = null;
        _preGrid_fashion._obj_item = null;
        // Without the flag, the existing cells are kept and only reselected.
        if (refresh_fashion)
        {
            if (_Goods_fashion != null)
            {
                for (int i = 0; _Goods_fashion != null && i < _Goods_fashion.Count; i++)
                {
                    Destroy(_Goods_fashion[i]._obj_item);
                }
                _Goods_fashion = null;
            }
            /* 创建时装网格 */
            _Goods_fashion = new List<Grid>();
            GameObject clone_item1 = Tools.findObjInChild(_obj_listView_fashion_left, "Item01");
            GameObject clone_item2 = Tools.findObjInChild(_obj_listView_fashion_left, "Item02");
            Goods[] goods = null;
            for (int i = 0; numArr != null && i < numArr.Length; i++)
            {
                Goods item0 = null;
                // Fashion rows are saleType 2, built as Equip_Fashion from the number in itemArr,
                // with both prices from the first entries.
                if (saleType[i]==2)
                {
                    item0 = new Equip_Fashion(itemArr[i][1]);
                    item0.Number = numArr[i];
                    item0.BuyPrice = zuanshiPrice[i][0];
                    item0.RawPrice = bangzuanPrice[i][0];
                    if (item0 != null)
                    {
                        goods = Goods.AddGoodsToArr(goods, item0, 1);
                    }
                }
            }
            for (int i = 0; goods != null && i < goods.Length; i++)
            {
                if (goods[i] != null)
                {
                    // Single column at x −60, rows 105 apart: row 2 is at y −95. Cells with a
                    // RawPrice use Item01, and the others use Item02.
                    int x = -60;
                    int y = 115 + i * -105;
                    grid.good = goods[i];
                    grid.good.Id = i;
                    if (grid.good.RawPrice > 0)
                    {
                        grid._obj_item = Tools.Instantiate(clone_item1, _obj_listView_fashion_left.transform, Tools.GetVector3(x, y, -1f), clone_item1.transform.localScale);
                    }
                    else
                    {
                        grid._obj_item = Tools.Instantiate(clone_item2, _obj_listView_fashion_left.transform, Tools.GetVector3(x, y, -1f), clone_item2.transform.localScale);
                    }
                    grid._obj_item.name = "Item";
                    grid.isHot = false;
                    setGrid_fashion(grid);
                    _Goods_fashion.Add(grid);
                }
            }
            goods = null;
            clone_item1.SetActive(false);
            clone_item2.SetActive(false);
            // Cleared so later calls reuse these cells.
            refresh_fashion = false;
        }
        // The first cell is selected even when no rebuild happened.
        if (_Goods_fashion != null && _Goods_fashion.Count > 0)
        {
            _curGrid_fashion = _Goods_fashion[0];
            UpdateFashionInfo(_curGrid_fashion);
            StartCoroutine("DoRefresh");
        }
    }
    private void InitGroup()
    {
        // Switches to the group list. It destroys the hot-panel cells, clears the group selection
        // and hides its highlight, and rebuilds the group cells while refresh_group is set. It
        // then selects the first cell.
        Grid grid = new Grid();
        _curGrid.good = null;
        _curGrid._obj_item = null;
        _preGrid.good = null;
        _preGrid._obj_item = null;
        if (_Goods != null)
        {
            for (int i = 0; _Goods != null && i < _Goods.Count; i++)
            {
                Destroy(_Goods[i]._obj_item);
            }
            _Goods = null;
        }
        // Hides the old highlight before the reference is cleared, because the cell may survive
        // when no rebuild happens.
        if (_curGrid_group._obj_item != null)
        {
            Tools.findObjInChild(_curGrid_group._obj_item, "Spr-selectAni").SetActive(false);
        }
        _curGrid_group.good = null;
        _curGrid_group._obj_item = null;
        _preGrid_group.good = null;
        _preGrid_group._obj_item = null;
        if (refresh_group)
        {
            if (_Goods_group != null)
            {
                for (int i = 0; _Goods_group != null && i < _Goods_group.Count; i++)
                {
                    Destroy(_Goods_group[i]._obj_item);
                }
                _Goods_group = null;
            }

            /* 创建团购网格 */
            _Goods_group = new List<Grid>();
            GameObject clone_item = Tools.findObjInChild(_obj_listView_group_left, "Item");


            Goods[] goods = null;
            for (int i = 0; _group_itemArr != null && i < _group_itemArr.Length; i++)
            {
                if (_group_itemArr[i] != null && i < _group_itemArr.Length)
                {
                    Goods item0 = null;
                    if (_group_itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                    {
                        continue;
                    }
                    else if (_group_itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
                    {
                        continue;
                    }
                    else if (_group_itemArr[i][0] == (int)Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
                    {
                        continue;
                    }
                    else
                    {
                        // Id and Number both start as the slot index, the key into the group
                        // arrays. The layout loop then sets Id to the cell's position.
                        item0 = new Item((byte)_group_itemArr[i][0], _group_itemArr[i][1], 1);
                        item0.Id = i;
                        item0.Number = i;
                        item0.BuyPrice = _group_regularPrice[i];
                    }
                    if (item0 != null)
                    {
                        goods = Goods.AddGoodsToArr(goods, item0, 1);
                    }
                }
            }
            for (int i = 0; goods != null && i < goods.Length; i++)
            {
                if (goods[i] != null)
                {
                    int x = 1578;
                    // Single column at x 1578, rows 155 apart: cell 1 is at y −51.
                    int y = 104 + i * -155;
                    grid.good = goods[i];
                    grid.good.Id = i;
                    grid._obj_item = Tools.Instantiate(clone_item, _obj_listView_group_left.transform, Tools.GetVector3(x, y, -1f), clone_item.transform.localScale);
                    grid._obj_item.name = "Item";
                    grid.isHot = false;
                    setGrid_Show(grid);
                    _Goods_group.Add(grid);
                }
            }
            goods = null;
            clone_item.SetActive(false);
            // Cleared so later visits reuse these cells.
            refresh_group = false;
        }
        if (_Goods_group != null && _Goods_group.Count > 0)
        {
            _curGrid_group = _Goods_group[0];
            UpdateGroupInfo(_curGrid_group);
        } 
    }

    //根据文本宽度，判断换行的次数算出Label高度
    public int GetUILabelH(UILabel label, int splitWidth)
    {
        // Estimates label height in units of 25. For each line split on \r\n, it adds length × 25
        // / splitWidth, plus one when length × fontSize is not a multiple of splitWidth. A null
        // label or null split gives 0.
        int h = 0;
        if (label == null)
        {
            Sdk.Print.printString( "label == null");
            return h;
        }
        string [] str = Sdk.Tools.splitStr(label.text,"\r\n",false);
        if (str == null)
        {
            return h;
        }
        for (int i = 0; i < str.Length; i++)
        {
            // For example, a 10-character line with width 160 and font size 20 gives 250/160 = 1.
            // Since 200 % 160 ≠ 0, one more is added, so the result is 2 × 25 = 50.
            h += str[i].Length * 25 / (splitWidth);
            if (((str[i].Length * label.fontSize) % splitWidth) != 0)
            {
                h++;
            }
        }
        return h*25;
    }
    private void UpdateInfo(Grid grid)
    {
        // Fills the right side for the selected cell and moves the highlight: Spr-selectAni on for
        // this cell and off for _preGrid. The points tab fills the points panel; other tabs fill
        // the hot-panel detail.
        if (grid.good != null)
        {
            Texture mTextture_cion = Tools.Load(grid.good.GetIcon(), typeof(Texture)) as Texture;
            if (state == STATE_ShopCityUI._STATE_integral)
            {
                _Texture_icon_integral.mainTexture = mTextture_cion;
                _label_integral.text = grid.good.BuyPrice + "";
                _label_name_integral.text = grid.good.GoodsName;
                _label_note_integral.text = grid.good.Note;
               
            }
            else
            {
                if (state == STATE_ShopCityUI._STATE_bindDiamond)
                {
                    _sprite_icon2.spriteName = "icon3208";
                }
                else
                {
                    _sprite_icon2.spriteName = "icon3210";
                }
                _label_money.text = grid.good.BuyPrice + "";
                _label_money_lock.text = grid.good.RawPrice + "";
                _Texture_icon.mainTexture = mTextture_cion;
                _label_name.text = grid.good.GoodsName ;
                _label_note.text = grid.good.Note;
                // Flash-sale detail: struck RawPrice, remaining stock, and no gift button.
                if (grid.isHot)
                {
                    _sprite_icon.spriteName = "icon3210";
                    _sprite_icon.gameObject.SetActive(true);
                    _sprite_bg01.gameObject.SetActive(true);
                    _obj_line.SetActive(true);
                    _obj_btn_present.SetActive(false);
                    _label_money_lock.gameObject.SetActive(true);
                    string zuanshiStr = grid.good.RawPrice + "";
                    _obj_line.transform.localScale = Tools.GetVector3(zuanshiStr.Length + 3, _obj_line.transform.localScale.y, _obj_line.transform.localScale.z);
                    _lab_surplus.gameObject.SetActive(true);
                    _obj_surplus.SetActive(true);
                    _obj_surplus_bg.SetActive(true);
                    if (_prompt_MaxCount != null)
                    {
                        // Remaining stock is MaxCount − buyCount for the slot Id.
                        _lab_surplus.text = "[e30c0c]" + (_prompt_MaxCount[grid.good.Id] - _prompt_buyCount[grid.good.Id]) + "[-]";
                    }

                    _sprite_bg02.gameObject.transform.localPosition = Tools.GetVector3(_sprite_bg02.gameObject.transform.localPosition.x, -65f, _sprite_bg02.gameObject.transform.localPosition.z);
                    _sprite_icon2.gameObject.transform.localPosition = Tools.GetVector3(_sprite_icon2.gameObject.transform.localPosition.x, -93f, _sprite_icon2.gameObject.transform.localPosition.z);
                    _label_money.gameObject.transform.localPosition = Tools.GetVector3(_label_money.gameObject.transform.localPosition.x, -95f, _label_money.gameObject.transform.localPosition.z);

                    

                }
                else
                {
                    
                    
                    
                    // The gift button shows in every non-flash tab except bind-diamond.
                    if (state == STATE_ShopCityUI._STATE_bindDiamond)
                    {
                        _obj_btn_present.SetActive(false);
                    }
                    else
                    {
                        _obj_btn_present.SetActive(true);
                    }
                    // Items with a RawPrice show both price rows. Without one, the second row is
                    // hidden and BuyPrice moves up about 30 units.
                    if (grid.good.RawPrice > 0)
                    {
                        _sprite_icon.spriteName = "icon3208";
                        _sprite_icon.gameObject.SetActive(true);
                        _sprite_bg01.gameObject.SetActive(true);
                        _label_money_lock.gameObject.SetActive(true);

                        _sprite_bg02.gameObject.transform.localPosition = Tools.GetVector3(_sprite_bg02.gameObject.transform.localPosition.x, -65f, _sprite_bg02.gameObject.transform.localPosition.z);
                        _sprite_icon2.gameObject.transform.localPosition = Tools.GetVector3(_sprite_icon2.gameObject.transform.localPosition.x, -93f, _sprite_icon2.gameObject.transform.localPosition.z);
                        _label_money.gameObject.transform.localPosition = Tools.GetVector3(_label_money.gameObject.transform.localPosition.x, -95f, _label_money.gameObject.transform.localPosition.z);

                        
                    }
                    else
                    {
                        _sprite_icon.gameObject.SetActive(false);
                        _sprite_bg01.gameObject.SetActive(false);
                        _label_money_lock.gameObject.SetActive(false);

                        _sprite_bg02.gameObject.transform.localPosition = Tools.GetVector3(_sprite_bg02.gameObject.transform.localPosition.x, -65f, _sprite_bg02.gameObject.transform.localPosition.z);
                        _sprite_icon2.gameObject.transform.localPosition = Tools.GetVector3(_sprite_icon2.gameObject.transform.localPosition.x, -63f, _sprite_icon2.gameObject.transform.localPosition.z);
                        _label_money.gameObject.transform.localPosition = Tools.GetVector3(_label_money.gameObject.transform.localPosition.x, -66f, _label_money.gameObject.transform.localPosition.z);
                    }
                    _obj_line.SetActive(false);
                    _lab_surplus.gameObject.SetActive(false);
                    _obj_surplus.SetActive(false);
                    _obj_surplus_bg.SetActive(false);
                }
            }
            // Only one cell is highlighted: the new cell is switched on and the previous one off.
            Tools.findObjInChild(grid._obj_item, "Spr-selectAni").SetActive(true);
            if (_preGrid._obj_item != null)
            {
                Tools.findObjInChild(_preGrid._obj_item, "Spr-selectAni").SetActive(false);
            }
        }
        else
        {

            // A cell with no goods clears the detail labels and its own highlight.
            _label_money.text = string.Empty;
            _label_money_lock.text = string.Empty;
            _label_name.text = string.Empty;
            _label_note.text = string.Empty;
            Tools.findObjInChild(grid._obj_item, "Spr-selectAni").SetActive(false);
            if (_preGrid._obj_item != null)
            {
                Tools.findObjInChild(_preGrid._obj_item, "Spr-selectAni").SetActive(false);
            }
        }
        
   }

    private void setGridShow(Grid grid)
    {
        // Fills one list cell. Cells without goods or without an icon path are never activated
        // here and stay as cloned.
        if (grid.good != null && !Tools.isNull (grid.good.GetIcon())) 
		{
			UITexture mTextur_icon = Tools.findObjInChild (grid._obj_item, "Tex-Icon").GetComponent<UITexture>();
			if (mTextur_icon) 
			{
				Texture mTextture_cion = Tools.Load(grid.good.GetIcon(), typeof(Texture)) as Texture;
				mTextur_icon.mainTexture = mTextture_cion;
                // Flash-sale icons go gray when the slot is bought during the sale window, and
                // always outside that window.
                if (grid.isHot)
                {
                    if (GameData.GetServerTime() > _todayTwelve && GameData.GetServerTime() < _tomorrowMorning)
                    {
                        if (_isBuy_hotGoods[grid.good.Id] == 1)
                        {
                            mTextur_icon.shader = Shader.Find("Unlit/Transparent Gray");
                        }
                    }
                    else
                    {
                        mTextur_icon.shader = Shader.Find("Unlit/Transparent Gray");
                    }
                }
			}
            UILabel mLabel_name = Tools.findObjInChild(grid._obj_item, "Lab-name").GetComponent<UILabel>();
			mLabel_name.text = grid.good.GoodsName;
            // Remaining stock is shown on flash-sale cells, as MaxCount − buyCount for the slot.
            if (grid.isHot && state != STATE_ShopCityUI._STATE_integral)
            {
                UILabel obj_surplus = Tools.findObjInChild(grid._obj_item, "Lab-surplus").GetComponent<UILabel>();
                obj_surplus.gameObject.SetActive(true);
                Tools.findObjInChild(grid._obj_item, "Lab-surplus2").SetActive(true);
                Tools.findObjInChild(grid._obj_item, "Spr-surplus-bg").SetActive(true);
                if (_prompt_MaxCount != null && _prompt_buyCount != null)
                {
                    obj_surplus.text = "[e30c0c]" + (_prompt_MaxCount[grid.good.Id] - _prompt_buyCount[grid.good.Id]) + "[-]";
                }
            }

            // Points cells show the points price; other cells show BuyPrice, and RawPrice when it
            // is above zero.
            if (state == STATE_ShopCityUI._STATE_integral)
            {
                UILabel mLabel_integral = Tools.findObjInChild(grid._obj_item, "Lab-integral").GetComponent<UILabel>();
                mLabel_integral.text = grid.good.BuyPrice + "";
            }
            else
            {
                UILabel mLabel_moneyNum = Tools.findObjInChild(grid._obj_item, "Lab-moneyNum").GetComponent<UILabel>();
                mLabel_moneyNum.text = grid.good.BuyPrice + "";
                if (grid.good.RawPrice > 0)
                {
                    UILabel mLabel_moneyNum_lock = Tools.findObjInChild(grid._obj_item, "Lab-moneyNum-lock").GetComponent<UILabel>();
                    mLabel_moneyNum_lock.text = grid.good.RawPrice + "";
                }
            }
            grid._obj_item.SetActive(true);
        }
    }
    private void UpdateGroupInfo(Grid grid)
    {
        // Fills the group right side, moves the highlight and rebuilds the reward cells of the
        // selected item.
        if (grid.good != null)
        {
            Texture mTextture_cion = Tools.Load(grid.good.GetIcon(), typeof(Texture)) as Texture;
            _Texture_icon_group.mainTexture = mTextture_cion;
            _label_name_group.text = grid.good.GoodsName;
            // GetNeedPeople gives {more participants needed, next discount × 10}; null means there
            // is no further tier and is shown as the maximum discount.
            float[] people = GetNeedPeople(grid.good.Id, _groupPeople[grid.good.Id]);
            if (people != null)
            {
                _label_info.text = "再有[ffff00]" + people[0] + "[-]人参团\n即可享受[ffff00]" + people[1] / 10f + "[-]折优惠!";
            }
            else
            {
                _label_info.text = "已达最大折扣";
            }
            // The discount tier comes from GetDiscount, using the goods Number and the current
            // participant count.
            _label_nowPrice.text = (int)(grid.good.BuyPrice * (GetDiscount(grid.good.Number, _groupPeople[grid.good.Id])) / 10.0f) + "";
            _label_costPrice.text = grid.good.BuyPrice + "";
            // The saving is parsed back from the two labels just written; for example, 500 − 450 =
            // 50.
            _label_favorable.text = (int)((Int16.Parse(_label_costPrice.text) - float.Parse(_label_nowPrice.text))) + "";
            _label_explain.text = grid.good.Note+"";
            Tools.findObjInChild(grid._obj_item, "Spr-selectAni").SetActive(true);
            if (_preGrid_group._obj_item != null)
            {
                Tools.findObjInChild(_preGrid_group._obj_item, "Spr-selectAni").SetActive(false);
            }
        }
        else
        {

            _label_money.text = string.Empty;
            _label_money_lock.text = string.Empty;
            _label_name.text = string.Empty;
            _label_note.text = string.Empty;
            Tools.findObjInChild(grid._obj_item, "Spr-selectAni").SetActive(false);
            if (_preGrid_group._obj_item != null)
            {
                Tools.findObjInChild(_preGrid_group._obj_item, "Spr-selectAni").SetActive(false);
            }
        }

        // Removes every reward cell except the Item01 template before rebuilding.
        for (int i = 0; i < _obj_listView_group.transform.childCount; i++)
        {
            Transform child = _obj_listView_group.transform.GetChild(i);
            if (!child.gameObject.name.Equals("Item01"))
            {
                GameObject.Destroy(child.gameObject);
            }
        }
        // Rewards come from the item's GainGoods. GetAwardsNote entries typed 2 or 3 carry a Goods
        // in slot 1; other types leave their cell without an icon or name.
        if (_curGrid_group.good != null)
        {
            GameObject _clone_group_item = Tools.findObjInChild(_obj_listView_group, "Item01");
            Item item = (Item)grid.good;
            object[][] obj = GameTools.GetAwardsNote(item.GainGoods);
            for (int i = 0; obj != null && i < obj.Length; i++)
            {
                GameObject _grid_group_item = null;
                // Three rewards per row, 85 apart from x 45 and 100 down from y −37: reward 4, for
                // example, sits at (130, −137).
                _grid_group_item = Tools.Instantiate(_clone_group_item, _obj_listView_group.transform, Tools.GetVector3(45 + (85 * (i % 3)), -37 + (i / 3) * -100, -1f), _clone_group_item.transform.localScale);
                _grid_group_item.name = "item";
                _grid_group_item.SetActive(true);
                Goods tempGood = null;
                if ((int)obj[i][0] == 2)
                {
                    tempGood = (Goods)obj[i][1];
                }
                else if ((int)obj[i][0] == 3)
                {
                    tempGood = (Goods)obj[i][1];
                }
                
                if (tempGood != null)
                {
                    UITexture mTextur_icon = Tools.findObjInChild(_grid_group_item, "Spr-icon").GetComponent<UITexture>();
                    if (mTextur_icon)
                    {
                        Texture mTextture_cion = Tools.Load(tempGood.GetIcon(), typeof(Texture)) as Texture;
                        mTextur_icon.mainTexture = mTextture_cion;
                    }
                    Tools.findObjInChild(_grid_group_item, "Lab-name").GetComponent<UILabel>().text = tempGood.GetNameByLine()+"";
                    // The count label is shown only for counts above one.
                    if (tempGood.Count > 1)
                    {
                        Tools.findObjInChild(_grid_group_item, "Lab-Count").GetComponent<UILabel>().text = tempGood.Count + "";
                    }
                    else
                    {
                        Tools.findObjInChild(_grid_group_item, "Lab-Count").SetActive(false);
                    }
                }
            }
            // The template is hidden again after cloning, and the list is rewound.
            _clone_group_item.SetActive(false);
            _scrollBar_group.value = 0;
            StartCoroutine("DoRefresh");
        }
        
    }
    private void setGrid_Show(Grid grid)
    {
        // Draws one group cell: gray icon once joined, current discount, participant count,
        // next-tier hint and prices. It is called for every cell after a join or a participant
        // push, since the counts change the numbers.
        if (grid.good != null && !Tools.isNull(grid.good.GetIcon()))
        {
            UITexture mTextur_icon = Tools.findObjInChild(grid._obj_item, "Tex-icon").GetComponent<UITexture>();
            if (mTextur_icon)
            {
                Texture mTextture_cion = Tools.Load(grid.good.GetIcon(), typeof(Texture)) as Texture;
                mTextur_icon.mainTexture = mTextture_cion;
                // Joined slots are drawn with the gray shader.
                if (_isJoinGroup[grid.good.Id] == 1)
                {
                    mTextur_icon.shader = Shader.Find("Unlit/Transparent Gray");
                }
            }
            UILabel _label_name = Tools.findObjInChild(grid._obj_item, "Lab-name").GetComponent<UILabel>();
            _label_name.text = grid.good.GoodsName;
            UILabel _label_discount = Tools.findObjInChild(grid._obj_item, "Lab-discount").GetComponent<UILabel>();
            // Unlike UpdateGroupInfo, the cell passes the goods Id to GetDiscount.
            _label_discount.text = GetDiscount(grid.good.Id, _groupPeople[grid.good.Id])+"折";
            UILabel _label_people = Tools.findObjInChild(grid._obj_item, "Lab-people").GetComponent<UILabel>();
            _label_people.text = "已有"+_groupPeople[grid.good.Id] + "人参加团购";
            UILabel _label_groupNum = Tools.findObjInChild(grid._obj_item, "Lab-groupNum").GetComponent<UILabel>();
            float[] people = GetNeedPeople(grid.good.Id, _groupPeople[grid.good.Id]);
            if (people != null)
            {
                _label_groupNum.text = "再有[ffff00]" + people[0] + "[-]人参团\n即可享受[ffff00]" + people[1] / 10f + "[-]折优惠!";
            }
            else {
                _label_groupNum.text = "已达最大折扣";
            }
            GameObject _obj_priceInfo = Tools.findObjInChild(grid._obj_item, "priceInfo");
            UILabel _label_nowPrice = Tools.findObjInChild(_obj_priceInfo, "Lab-nowPrice").GetComponent<UILabel>();
            // For example, BuyPrice 300 at discount 8.5 gives 300 × 8.5 / 10 = 255, a saving of
            // 45.
            _label_nowPrice.text = (int)((grid.good.BuyPrice * (GetDiscount(grid.good.Id, _groupPeople[grid.good.Id]))) / 10.0f) + "";
            UILabel _label_costPrice = Tools.findObjInChild(_obj_priceInfo, "Lab-costPrice").GetComponent<UILabel>();
            _label_costPrice.text = grid.good.BuyPrice + "";
            UILabel _label_favorable = Tools.findObjInChild(_obj_priceInfo, "Lab-favorable").GetComponent<UILabel>();
            _label_favorable.text = (int)((Int16.Parse(_label_costPrice.text) - float.Parse(_label_nowPrice.text))) + "";
            grid._obj_item.SetActive(true);
        }
    }
    private void UpdateFashionInfo(Grid grid)
    {
        // Shows the selected fashion: preview model from its model path when the row is found,
        // then icon, name, suited professions, note, prices and highlight, then the regenerated
        // attribute lines.
        if (grid.good != null)
        {
            // The model is swapped only when the row index is above 0 and a model path exists;
            // otherwise the previous preview stays.
            int num = Tools.getIndexByInt(numArr, grid.good.Number);
            if (num > 0)
            {
                _rolePath = Equip_Fashion.GetModelPathByNumber(itemArr[num][1]);
                if (!string.IsNullOrEmpty(_rolePath))
                {
                    LoadModel();
                }
            }
            Texture mTextture_cion = Tools.Load(grid.good.GetIcon(), typeof(Texture)) as Texture;
            _Texture_icon_fashion.mainTexture = mTextture_cion;
            _label_name_fashion.text = grid.good.GoodsName+"";

            byte[] professions = grid.good.GetProfessions();
            if (professions != null)
            {
                string str = string.Empty;
                // The header stays plain when the list contains the player's Series or 0.
                // Otherwise the names follow in [ff0000] markup.
                if (Tools.intArrContain(professions, GameData.mainRole.Series) || Tools.intArrContain(professions, 0))
                {
                    str = "[ffff00]适合于：[-]";
                }
                else
                {
                    str = "[ffff00]适合于：[-][ff0000]";
                }
                // A first entry of 0 or less shows all professions instead of names.
                if (professions[0] <= 0)
                {
                    _label_profession_fashion.text = "[ffffff]全职业[-]";
                }
                else
                {
                    // Names are joined with 、; for example, {1, 3} gives two names separated by
                    // one mark.
                    for (int i = 0; i < professions.Length; i++)
                    {
                        str += BagUI.GetSeriesName(professions[i]);
                        if (i != professions.Length - 1)
                        {
                            str += "、";
                        }
                    }
                    _label_profession_fashion.text = str;
                }
            }
            _label_note_fashion.text = grid.good.Note + "";
            _label_zuanshi_fashion.text = grid.good.BuyPrice + "";
            if (grid.good.RawPrice > 0)
            {
                _label_bangzuan_fashion.text = grid.good.RawPrice + "";
                _label_bangzuan_fashion.gameObject.SetActive(true);
                _obj_icon_fashion.SetActive(true);
                _obj_spr_fashion.SetActive(true);
            }
            else
            {
                _label_bangzuan_fashion.gameObject.SetActive(false);
                _obj_icon_fashion.SetActive(false);
                _obj_spr_fashion.SetActive(false);
            }
            Tools.findObjInChild(grid._obj_item, "Spr-selectAni").SetActive(true);
            if (_preGrid_fashion._obj_item != null)
            {
                Tools.findObjInChild(_preGrid_fashion._obj_item, "Spr-selectAni").SetActive(false);
            }
        }
        else
        {
            _label_name_fashion.text = string.Empty;
            _label_profession_fashion.text = string.Empty;
            _label_note_fashion.text = string.Empty;
            _scrollBar_fashion_right.gameObject.SetActive(false);
            Tools.findObjInChild(grid._obj_item, "Spr-selectAni").SetActive(false);
            if (_preGrid_fashion._obj_item != null)
            {
                Tools.findObjInChild(_preGrid_fashion._obj_item, "Spr-selectAni").SetActive(false);
            }
        }
        // Old attribute lines are named newLab-… and are destroyed before new ones are made.
        for (int i = 0; i < _obj_parent_fashion.transform.childCount; i++)
        {
            Transform child = _obj_parent_fashion.transform.GetChild(i);
            if (child.name.StartsWith("newLab"))
            {
                GameObject.Destroy(child.gameObject);
            }
        }
        // Attributes are shown only for equipment types, with line i at y 16 − 18i. The label
        // block and the note move below the last line; three lines put the note at y −58.
        if (_curGrid_fashion.good != null && Goods.IsEquipType(_curGrid_fashion.good.GoodsType))
        {
            string[][][] lstPptAndExtraStr = Equip.GetEquipAttributeStrArr((Equip)_curGrid_fashion.good);
            if (lstPptAndExtraStr != null && lstPptAndExtraStr[0] != null)
            {
                string[][] lstPpt = lstPptAndExtraStr[0];
                for (int i = 0; i < lstPpt.Length; i++)
                {
                    GameObject obj = Tools.Instantiate(_obj_clone_label, _obj_parent_fashion.transform, Tools.GetVector3(-24f, 16 - (i * 18), 0f), _obj_clone_label.transform.localScale);
                    obj.name = "newLab-0" + (i + 1);
                    if (lstPpt[i].Length > 1)
                    {
                        obj.GetComponent<UILabel>().text = lstPpt[i][0] + "  + " + lstPpt[i][1];
                    }
                    else
                    {
                        obj.GetComponent<UILabel>().text = lstPpt[i][0];
                    }

                    obj.SetActive(true);
                }

                // The note height is recomputed for 160-unit lines, and the scroll bar is rewound.
                _obj_label01.localPosition = Tools.GetVector3(-24f, 16 - (lstPpt.Length * 18), 0f);
                _label_note_fashion.gameObject.transform.localPosition = Tools.GetVector3(-24f, -4 - (lstPpt.Length * 18), 0f);
                _label_note_fashion.height = GetUILabelH(_label_note_fashion, 160);
                _scrollBar_fashion_right.value = 0;
            }
            else
            {
                // Without attribute data, one line reading 无 is shown and the note sits at y −22.
                GameObject obj = Tools.Instantiate(_obj_clone_label, _obj_parent_fashion.transform, Tools.GetVector3(-24f, 16, 0f), _obj_clone_label.transform.localScale);
                obj.name = "newLab-01";
                obj.GetComponent<UILabel>().text = "无";
                _obj_label01.localPosition = Tools.GetVector3(-24f, -2f, 0f);
                _label_note_fashion.gameObject.transform.localPosition = Tools.GetVector3(-24f, -22f, 0f);
                _label_note_fashion.height = GetUILabelH(_label_note_fashion, 160);
            }
        }
    }

    private void setGrid_fashion(Grid grid)
    {
        // Fills one fashion cell; the bind price label is written only when RawPrice is above
        // zero.
        if (grid.good != null && !Tools.isNull(grid.good.GetIcon()))
        {
            UITexture mTextur_icon = Tools.findObjInChild(grid._obj_item, "Tex-Icon").GetComponent<UITexture>();
            if (mTextur_icon)
            {
                Texture mTextture_cion = Tools.Load(grid.good.GetIcon(), typeof(Texture)) as Texture;
                mTextur_icon.mainTexture = mTextture_cion;
            }
            UILabel mLabel_name = Tools.findObjInChild(grid._obj_item, "Lab-name").GetComponent<UILabel>();
            mLabel_name.text = grid.good.GoodsName;
            UILabel mLabel_integral = Tools.findObjInChild(grid._obj_item, "Lab-zuanshi").GetComponent<UILabel>();
            mLabel_integral.text = grid.good.BuyPrice + "";
            // Cells without a RawPrice were cloned from Item02 and keep that template's text.
            if (grid.good.RawPrice > 0)
            {
                UILabel mLabel_bangzuan = Tools.findObjInChild(grid._obj_item, "Lab-bangzuan").GetComponent<UILabel>();
                mLabel_bangzuan.text = grid.good.RawPrice + "";
            }
            grid._obj_item.SetActive(true);
        }
    }

    //==============================================================================
    //协议方法：
    private void SendGroupPeople()
    {
        // Every request starts with the act as a short, the server time as a long and the session
        // id as UTF, with an empty string when the id is null. httpSender.send then carries the
        // bytes with this window as the NetListener.
        short act = Protocol.MSG_SHOPPING_GROUP_PERSON_NUM;

        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
    

        String sendDebugInfo = "发送获取团购人数";
        Sdk.Print.printString("ShopCityUI SendGroupPeople=" + sendDebugInfo);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null,true, 4000);
    }
    private void SendBuyGoods()
    {
        short act = Protocol.MSG_SHOPPING_CITY_BUY;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);

        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        // Fashion body: number, quantity 1, _buyWay and the period byte 1–3 from the checked box.
        // Other tabs send the number, the input_01 quantity, _buyWay and period 0.
        if (state == STATE_ShopCityUI._STATE_fashion)
        {
            dos.writeInt(_curGrid_fashion.good.Number);
            dos.writeInt(1);
            dos.writeByte(_buyWay);
            if (_checkBox_fashion01.value)
            {
                dos.writeByte(1);
            }
            else if (_checkBox_fashion02.value)
            {
                dos.writeByte(2);
            }
            else if (_checkBox_fashion03.value)
            {
                dos.writeByte(3);
            }
        }
        else
        {
            dos.writeInt(_curGrid.good.Number);
            dos.writeInt(Convert.ToInt32(input_01.value));
            dos.writeByte(_buyWay);
            // Period 0 marks a purchase that has no fashion period.
            dos.writeByte(0);
            Debug.Log("num = " + _curGrid.good.Number +",count = " + Convert.ToInt32(input_01.value)+ ",buyWay = " +_buyWay);
        }
        

        String sendDebugInfo = "发送购买商城物品";
        Sdk.Print.printString("ShopCityUI SendBuyGoods = " + sendDebugInfo + "buyWay = " + _buyWay);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null,true, 4000);
    }
    private void SendIntegralBuyGoods()
    {
        short act = Protocol.MSG_SHOPPING_SCORE_BUY;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);

        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        // A points exchange sends the row's Id, which InitListView set to the integral_numArr
        // value, and the input_02 quantity.
        dos.writeInt(_curGrid.good.Id);
        dos.writeInt(Convert.ToInt32(input_02.value));

        String sendDebugInfo = "发送积分兑换商城物品";
        Sdk.Print.printString("ShopCityUI SendIntegralBuyGoods = " + sendDebugInfo + "amount = " + Convert.ToInt32(input_02.value) + "number = " + _curGrid.good.Number);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null,true, 4000);
    }
    private void SendPresentGoods()
    {
        short act = Protocol.MSG_SHOPPING_CITY_GIVE;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);

        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);

        if (state == STATE_ShopCityUI._STATE_fashion)
        {
            dos.writeInt(_curGrid_fashion.good.Number);
            dos.writeInt(1);
            if (_checkBox_fashion05.value)
            {
                dos.writeByte(1);
            }
            else if (_checkBox_fashion06.value)
            {
                dos.writeByte(2);
            }
            else if (_checkBox_fashion07.value)
            {
                dos.writeByte(3);
            }
            dos.writeInt(_playId);
            dos.writeUTF(_input_zengyan_fashion.value);
        }
        else
        {
            // The points tab sends its exchange row's number and its own count, with 4 in the
            // period byte (1-3 are the fashion periods): the gift is paid in points.
            dos.writeInt(state == STATE_ShopCityUI._STATE_integral ? _curGrid.good.Id : _curGrid.good.Number);
            dos.writeInt(Int16.Parse(state == STATE_ShopCityUI._STATE_integral ? _label_num_Integral.text : input_03.value));
            dos.writeByte((byte)(state == STATE_ShopCityUI._STATE_integral ? 4 : 0));
            dos.writeInt(_playId);
            dos.writeUTF(_input_zengyan.value);
        }
        String sendDebugInfo = "发送赠送物品 _playId = " + _playId + ",content = " + _input_zengyan.value + _input_zengyan_fashion.value;
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null,true, 4000);
    }
    private void SendBuyPromptGoods()
    {
        short act = Protocol.MSG_SHOPPING_PROMOTIONS_BUY;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);

        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        // Only the flash-sale slot Id is sent; there is no quantity.
        dos.writeInt(_curGrid.good.Id);

        String sendDebugInfo = "发送购买限时抢购商品";
        Sdk.Print.printString("ShopCityUI SendBuyPromptGoods=" + sendDebugInfo + "index = " + _curGrid.good.Id);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null,true, 4000);
    }
    private void SendBuyHotGoods()
    {
        short act = Protocol.MSG_SHOPPING_HOT_SELL_BUY;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);

        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        // Same shape as the category buy, but keyed by the cell Id. callBack has a matching
        // MSG_SHOPPING_HOT_SELL_BUY branch.
        dos.writeInt(_curGrid.good.Id);
        dos.writeInt(Convert.ToInt32(input_01.value));
        dos.writeByte(_buyWay);

        String sendDebugInfo = "发送购买热销商品";
        Sdk.Print.printString("ShopCityUI SendBuyHotGoods=" + sendDebugInfo + "index = " + _curGrid.good.Id + "count = " + Convert.ToInt32(input_01.value) + "buyWay = " + _buyWay);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null,true, 4000);
    }

    private void SendGoupBuyGoods()
    {
        short act = Protocol.MSG_SHOPPING_GROUPON_BUY;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(act);

        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        // Keyed by the group slot Id, which indexes _isJoinGroup and _groupPeople in callBack.
        dos.writeInt(_curGrid_group.good.Id);

        String sendDebugInfo = "发送购买团购商品";
        Sdk.Print.printString("ShopCityUI SendGoupBuyGoods=" + sendDebugInfo+"index = "+_curGrid_group.good.Id);
        GameData.httpSender.send(act, dos.toByteArray(), this, sendDebugInfo, null, true, 4000);
    }

    public void callBack(int act, int result, string strData)
    {

    }
    //公共方法：联网回调函数
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        // Applies a successful result (0) locally. It adds the goods from the JSON, repeats the
        // server's currency changes using the same values the request used, updates flags and
        // labels, and shows an alert. Result 1 shows strData as the message. Exceptions are
        // logged.
        try
        {
            Sdk.Print.printString("ShopCityUI 联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            // Any other result code is ignored.
            if (result == 0)
            {
                if (act == Protocol.MSG_SHOPPING_CITY_BUY)
                {
                    // Missing JSON ends handling before anything changes.
                    JSONObject obj_data = JSON.Load(strData);
                    if (obj_data == null)
                    {
                        return;
                    }
                    // Adds the purchased goods to the role before the currency is adjusted.
                    Goods.UpdateGoodsByJson(Protocol.MSG_SHOPPING_CITY_BUY, 1, obj_data, GameData.mainRole);
                    if (state == STATE_ShopCityUI._STATE_fashion)
                    {
                        // A Diamond-only fashion purchase costs the period price and earns price /
                        // 10 points; 680, for example, earns 68.
                        if (_buyWay == 0)
                        {
                            if (_checkBox_fashion01.value)
                            {
                                GameData.mainRole.AddDiamond(-Convert.ToInt32(_label_seven.text), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买时装");

                                GameData.mainRole.AddDiamondScore(Convert.ToInt32(_label_seven.text) / 10, Protocol.MSG_SHOPPING_PROMOTIONS_BUY, 1, "商城购买时装获取积分");
                            }
                            else if (_checkBox_fashion02.value)
                            {
                                GameData.mainRole.AddDiamond(-Convert.ToInt32(_label_thirty.text), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买时装");
                                GameData.mainRole.AddDiamondScore(Convert.ToInt32(_label_thirty.text) / 10, Protocol.MSG_SHOPPING_PROMOTIONS_BUY, 1, "商城购买时装获取积分");
                            }
                            else if (_checkBox_fashion03.value)
                            {
                                GameData.mainRole.AddDiamond(-Convert.ToInt32(_label_ninety.text), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买时装");
                                GameData.mainRole.AddDiamondScore(Convert.ToInt32(_label_ninety.text) / 10, Protocol.MSG_SHOPPING_PROMOTIONS_BUY, 1, "商城购买时装获取积分");
                            }
                        }
                        else
                        {

                            // Bind-first: bind diamonds pay when there are enough. Otherwise
                            // Diamond loses the shortfall (DiamondOfBind − price is negative) and
                            // bind drops to 0. For example, bind 30 and price 50 gives Diamond −20
                            // and bind −30.
                            if (_checkBox_fashion01.value)
                            {
                                if (GameData.mainRole.DiamondOfBind >= Convert.ToInt32(_label_seven.text))
                                {
                                    GameData.mainRole.AddDiamondOfBind(-Convert.ToInt32(_label_seven.text), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买时装");
                                }
                                else
                                {
                                    // Diamond is charged before bind is zeroed, because the
                                    // shortfall reads DiamondOfBind; swapping these two lines
                                    // would charge the full price.
                                    GameData.mainRole.AddDiamond(GameData.mainRole.DiamondOfBind - Convert.ToInt32(_label_seven.text), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买时装", false);
                                    GameData.mainRole.AddDiamondOfBind(-GameData.mainRole.DiamondOfBind, Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买时装");
                                }
                            }
                            else if (_checkBox_fashion02.value)
                            {
                                if (GameData.mainRole.DiamondOfBind >= Convert.ToInt32(_label_thirty.text))
                                {
                                    GameData.mainRole.AddDiamondOfBind(-Convert.ToInt32(_label_thirty.text), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买时装");
                                }
                                else
                                {
                                    GameData.mainRole.AddDiamond(GameData.mainRole.DiamondOfBind - Convert.ToInt32(_label_thirty.text), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买时装", false);
                                    GameData.mainRole.AddDiamondOfBind(-GameData.mainRole.DiamondOfBind, Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买时装");
                                }
                            }
                            else if (_checkBox_fashion03.value)
                            {
                                if (GameData.mainRole.DiamondOfBind >= Convert.ToInt32(_label_ninety.text))
                                {
                                    GameData.mainRole.AddDiamondOfBind(-Convert.ToInt32(_label_ninety.text), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买时装");
                                }
                                else
                                {
                                    GameData.mainRole.AddDiamond(GameData.mainRole.DiamondOfBind - Convert.ToInt32(_label_ninety.text), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买时装", false);
                                    GameData.mainRole.AddDiamondOfBind(-GameData.mainRole.DiamondOfBind, Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买时装");
                                }
                            }

                           
                        }
                    }
                    else
                    {
                        // A Diamond-only purchase earns BuyPrice × quantity / 10 points;
                        // bind-first paths earn none.
                        if (_buyWay == 0)
                        {
                            GameData.mainRole.AddDiamond(-_curGrid.good.BuyPrice * Convert.ToInt32(input_01.value), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买物品");
                            GameData.mainRole.AddDiamondScore(_curGrid.good.BuyPrice * Convert.ToInt32(input_01.value) / 10, Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买物品获取积分");
                        }
                        else
                        {
                            // The bind-diamond tab charges BuyPrice, and other bind-first
                            // purchases charge RawPrice, matching the checks in buyOk.
                            if (state == STATE_ShopCityUI._STATE_bindDiamond)
                            {
                                if (GameData.mainRole.DiamondOfBind >= _curGrid.good.BuyPrice * Convert.ToInt32(input_01.value))
                                {
                                    GameData.mainRole.AddDiamondOfBind(-_curGrid.good.BuyPrice * Convert.ToInt32(input_01.value), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买物品");
                                }
                                else
                                {
                                    GameData.mainRole.AddDiamond(GameData.mainRole.DiamondOfBind - _curGrid.good.BuyPrice * Convert.ToInt32(input_01.value), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买物品", false);
                                    GameData.mainRole.AddDiamondOfBind(-GameData.mainRole.DiamondOfBind, Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买物品");
                                }
                            }
                            else
                            {
                                if (GameData.mainRole.DiamondOfBind >= _curGrid.good.RawPrice * Convert.ToInt32(input_01.value))
                                {
                                    GameData.mainRole.AddDiamondOfBind(-_curGrid.good.RawPrice * Convert.ToInt32(input_01.value), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买物品");
                                }
                                else
                                {
                                    GameData.mainRole.AddDiamond(GameData.mainRole.DiamondOfBind - _curGrid.good.RawPrice * Convert.ToInt32(input_01.value), Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买物品", false);
                                    GameData.mainRole.AddDiamondOfBind(-GameData.mainRole.DiamondOfBind, Protocol.MSG_SHOPPING_CITY_BUY, 1, "商城购买物品");
                                }
                            }
                        }
                    }
                    // All four footer labels are refreshed from the role after the adjustments.
                    _label_bangzuanNum.text = GameData.mainRole.Diamond + "";
                    _label_zuanshiNum.text = GameData.mainRole.DiamondOfBind + "";
                    _label_integralNum.text = GameData.mainRole.DiamondScore + "";
                    _label_bagNum.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
                    UI_Alert.ShowAlert("购买成功！");

                }
                else if (act == Protocol.MSG_SHOPPING_PROMOTIONS_BUY)
                {
                    JSONObject obj_data = JSON.Load(strData);
                    if (obj_data == null)
                    {
                        return;
                    }
                    Goods.UpdateGoodsByJson(Protocol.MSG_SHOPPING_PROMOTIONS_BUY, 1, obj_data, GameData.mainRole);
                    // Marks the slot bought, counts the sale, and updates the remaining stock on
                    // both the cell and the detail side.
                    if (_isBuy_hotGoods != null)
                    {
                        _isBuy_hotGoods[_curGrid.good.Id] = 1;
                    }
                    if(_prompt_MaxCount!=null && _prompt_buyCount!=null)
                    {
                        _prompt_buyCount[_curGrid.good.Id]++;
                        Tools.findObjInChild(_curGrid._obj_item, "Lab-surplus").GetComponent<UILabel>().text = "[e30c0c]" + (_prompt_MaxCount[_curGrid.good.Id] - _prompt_buyCount[_curGrid.good.Id])+"[-]";
                        _lab_surplus.text = "[e30c0c]" + (_prompt_MaxCount[_curGrid.good.Id] - _prompt_buyCount[_curGrid.good.Id]) + "[-]";
                    }

                    // The icon turns gray, and the owning UIPanel is refreshed after the shader
                    // change.
                    UITexture mTextur_icon = Tools.findObjInChild(_curGrid._obj_item, "Tex-Icon").GetComponent<UITexture>();
                    if (mTextur_icon)
                    {
                        mTextur_icon.shader = Shader.Find("Unlit/Transparent Gray");
                        NGUITools.FindInParents<UIPanel>(mTextur_icon.gameObject).Refresh();
                    }
                    // One unit at BuyPrice, earning BuyPrice / 10 points.
                    GameData.mainRole.AddDiamond(-_curGrid.good.BuyPrice, Protocol.MSG_SHOPPING_PROMOTIONS_BUY, 1, "商城购买限时抢购物品");
                    GameData.mainRole.AddDiamondScore(_curGrid.good.BuyPrice / 10, Protocol.MSG_SHOPPING_PROMOTIONS_BUY, 1, "商城购买限时抢购物品获取积分");

                    _label_bangzuanNum.text = GameData.mainRole.Diamond + "";
                    _label_zuanshiNum.text = GameData.mainRole.DiamondOfBind + "";
                    _label_integralNum.text = GameData.mainRole.DiamondScore + "";
                    _label_bagNum.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
                    UI_Alert.ShowAlert("购买成功！");

                }
                else if (act == Protocol.MSG_SHOPPING_GROUPON_BUY)
                {
                    JSONObject obj_data = JSON.Load(strData);
                    if (obj_data == null)
                    {
                        return;
                    }
                    Goods.UpdateGoodsByJson(Protocol.MSG_SHOPPING_GROUPON_BUY, 1, obj_data, GameData.mainRole);
                    // A join charges the full BuyPrice and raises the participant count. Every
                    // group cell is then redrawn, because the count changes discounts.
                    if (_isJoinGroup != null)
                    {
                        _isJoinGroup[_curGrid_group.good.Id] = 1;
                    }

                    GameData.mainRole.AddDiamond(-_curGrid_group.good.BuyPrice, Protocol.MSG_SHOPPING_GROUPON_BUY, 1, "商城团购物品");
                    _label_bagNum.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
                    // The count increases before the redraw so the new discount is shown.
                    _groupPeople[_curGrid_group.good.Id]++;
                    for (int i = 0; _Goods_group != null && i < _Goods_group.Count; i++)
                    {
                        setGrid_Show(_Goods_group[i]);
                    }

                    UITexture mTextur_icon = Tools.findObjInChild(_curGrid_group._obj_item, "Tex-icon").GetComponent<UITexture>();
                    if (mTextur_icon)
                    {
                        mTextur_icon.shader = Shader.Find("Unlit/Transparent Gray");
                        NGUITools.FindInParents<UIPanel>(mTextur_icon.gameObject).Refresh();
                    }
                    UpdateGroupInfo(_curGrid_group);
                    _label_bangzuanNum.text = GameData.mainRole.Diamond + "";
                    UI_Alert.ShowAlert("团购成功！");
                }
                else if (act == Protocol.MSG_SHOPPING_CITY_GIVE)
                {
                    // Fashion gifts cost the period price and earn price / 10 points. Points gifts
                    // cost BuyPrice × count in points. Other gifts cost BuyPrice × quantity in
                    // Diamond and earn a tenth of that in points.
                    if (state == STATE_ShopCityUI._STATE_fashion)
                    {
                        int givemoney = 0;
                        if (_checkBox_fashion05.value)
                        {
                            givemoney = Convert.ToInt16(_label_seven_present.text);
                        }
                        else if (_checkBox_fashion06.value)
                        {
                            givemoney = Convert.ToInt16(_label_thirty_present.text);
                        }
                        else if (_checkBox_fashion07.value)
                        {
                            givemoney = Convert.ToInt16(_label_ninety_present.text);
                        }
                        GameData.mainRole.AddDiamond(-givemoney, Protocol.MSG_SHOPPING_CITY_GIVE, 1, "商城赠送物品");
                        GameData.mainRole.AddDiamondScore(givemoney / 10, Protocol.MSG_SHOPPING_CITY_GIVE, 1, "商城赠送物品获取积分");
                    }
                    else if (state == STATE_ShopCityUI._STATE_integral)
                    {
                        // The count is read from the label that Btn-present_add and
                        // Btn-present_reduce maintain.
                        GameData.mainRole.AddDiamondScore(-_curGrid.good.BuyPrice * Int16.Parse(_label_num_Integral.text), Protocol.MSG_SHOPPING_CITY_GIVE, 1, "商城积分赠送物品");
                    }
                    else
                    {
                        GameData.mainRole.AddDiamond(-_curGrid.good.BuyPrice * Int16.Parse(input_03.value), Protocol.MSG_SHOPPING_CITY_GIVE, 1, "商城赠送物品");
                        GameData.mainRole.AddDiamondScore(_curGrid.good.BuyPrice * Int16.Parse(input_03.value) / 10, Protocol.MSG_SHOPPING_CITY_GIVE, 1, "商城赠送物品获取积分");
                    }
                    
                    _label_bangzuanNum.text = GameData.mainRole.Diamond + "";
                    _label_zuanshiNum.text = GameData.mainRole.DiamondOfBind + "";
                    _label_integralNum.text = GameData.mainRole.DiamondScore + "";
                    UI_Alert.ShowAlert("赠送成功！");
                }
                else if (act == Protocol.MSG_SHOPPING_SCORE_BUY)
                {
                    JSONObject obj_data = JSON.Load(strData);
                    if (obj_data == null)
                    {
                        return;
                    }
                    Goods.UpdateGoodsByJson(Protocol.MSG_SHOPPING_SCORE_BUY, 1, obj_data, GameData.mainRole);
                    // The exchange costs input_02 × BuyPrice points, read from the box again after
                    // the reply.
                    GameData.mainRole.AddDiamondScore(-Convert.ToInt32(input_02.value) * _curGrid.good.BuyPrice, Protocol.MSG_SHOPPING_SCORE_BUY, 1, "商城积分购买物品");
                    _label_integralNum.text = GameData.mainRole.DiamondScore + "";
                    _label_bagNum.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
                    UI_Alert.ShowAlert("兑换成功！");
                }
                else if (act == Protocol.MSG_SHOPPING_HOT_SELL_BUY)
                {
                    JSONObject obj_data = JSON.Load(strData);
                    if (obj_data == null)
                    {
                        return;
                    }
                    Goods.UpdateGoodsByJson(Protocol.MSG_SHOPPING_HOT_SELL_BUY, 1, obj_data, GameData.mainRole);
                    // Mirrors the category buy: Diamond-only earns points, while bind-first takes
                    // RawPrice × quantity from bind diamonds and any shortfall from Diamond.
                    if (_buyWay == 0)
                    {
                        GameData.mainRole.AddDiamond(-_curGrid.good.BuyPrice * Convert.ToInt32(input_01.value), Protocol.MSG_SHOPPING_HOT_SELL_BUY, 1, "商城购买热销物品");
                        GameData.mainRole.AddDiamondScore(_curGrid.good.BuyPrice * Convert.ToInt32(input_01.value) / 10, Protocol.MSG_SHOPPING_HOT_SELL_BUY, 1, "商城购买热销物品获取积分");
                    }
                    else
                    {
                            if (GameData.mainRole.DiamondOfBind >= _curGrid.good.RawPrice * Convert.ToInt32(input_01.value))
                            {
                                GameData.mainRole.AddDiamondOfBind(-_curGrid.good.RawPrice * Convert.ToInt32(input_01.value), Protocol.MSG_SHOPPING_HOT_SELL_BUY, 1, "商城购买热销物品");
                            }
                            else
                            {
                                GameData.mainRole.AddDiamond(GameData.mainRole.DiamondOfBind - _curGrid.good.RawPrice * Convert.ToInt32(input_01.value), Protocol.MSG_SHOPPING_HOT_SELL_BUY, 1, "商城购买热销物品", false);
                                GameData.mainRole.AddDiamondOfBind(-GameData.mainRole.DiamondOfBind, Protocol.MSG_SHOPPING_HOT_SELL_BUY, 1, "商城购买热销物品");
                            }
                    }
                    _label_bangzuanNum.text = GameData.mainRole.Diamond + "";
                    _label_zuanshiNum.text = GameData.mainRole.DiamondOfBind + "";
                    _label_integralNum.text = GameData.mainRole.DiamondScore + "";
                    _label_bagNum.text = (GameData.mainRole._bagGrid_Open - GameData.mainRole.GetBagSurplusGrid()) + "/" + GameData.mainRole._bagGrid_Open;
                    UI_Alert.ShowAlert("购买成功！");
                }

            }
            else if (result == 1)
            {
                // Result 1 carries the server's message text, shown as is.
                UI_Alert.ShowAlert(strData);
            }
        }
        catch (System.Exception ex)
        {
            Sdk.Print.printString("异常=" + ex.StackTrace);
        }
    }
    /*
     * 获取 限量特惠、限时抢购、商城热销 等数据设置 
     * */
    public static void SetBaseData(JSONObject jsonData)
    {
        // Loads live mall data from a JSON array: [0] flash-sale rows {type, number, regular, now,
        // max}, [1] group rows {type, number, price, tier string}, [2] participant counts, [3] hot
        // numbers split on |, [4] bought flags, [5] joined flags, [6] flash-sale sold counts, [7]
        // notice schedule.
        if (jsonData == null)
        {
            return;
        }
        // The price arrays are rebuilt by appending one value per row, so they line up with
        // _prompt_itemArr.
        JSONObject json_prompt = jsonData[0];
        if (json_prompt != null && json_prompt.Count >= 0)
        {
            _prompt_itemArr = new int[json_prompt.Count][];
            _prompt_regularPrice = null;
            _prompt_nowPrice = null;
            _prompt_MaxCount = null;
            for (int i = 0; i < json_prompt.Count; i++)
            {
                // Each flash-sale row keeps {type, number}; the three prices and limits go to
                // their own arrays at the same index.
                _prompt_itemArr[i] = new int[]{(int)json_prompt[i][0],(int)json_prompt[i][1]};
                _prompt_regularPrice = Tools.addToIntArr(_prompt_regularPrice, (int)json_prompt[i][2]);
                _prompt_nowPrice = Tools.addToIntArr(_prompt_nowPrice, (int)json_prompt[i][3]);
                _prompt_MaxCount = Tools.addToIntArr(_prompt_MaxCount, (int)json_prompt[i][4]);
            }
        }
        //团购
        JSONObject json_group = jsonData[1];
        if (json_group != null && json_group.Count >= 0)
        {
            _group_itemArr = new int[json_group.Count][];
            _group_area = new int[json_group.Count][][];
            _group_regularPrice = null;
            for (int i = 0; i < json_group.Count; i++)
            {
                _group_itemArr[i] = new int[] { (int)json_group[i][0], (int)json_group[i][1] };
                _group_regularPrice = Tools.addToIntArr(_group_regularPrice, (int)json_group[i][2]);
                // The tier string is parsed with the | and , separators into rows {min, max,
                // discount × 10}, where a max of −1 means no upper bound.
                _group_area[i] = Tools.splitStrToIntArr2((string)json_group[i][3],"|",",",false);
            }
        }
        //团购参团人数
        JSONObject json_groupPeople = jsonData[2];
        if (json_groupPeople != null && json_groupPeople.Count >= 0)
        {
            _groupPeople = null;
            for (int i = 0; i < json_groupPeople.Count; i++)
            {
                _groupPeople = Tools.addToIntArr(_groupPeople, (int)json_groupPeople[i]);
            }
        }
        //热销 编号0|1|2   type 1|3|4|6
        _hotGoods = Tools.splitStrToIntArr((string)jsonData[3],"|",false);
        //是否购买
        JSONObject json_isBuy_hotGoods = jsonData[4];
        if (json_isBuy_hotGoods != null && json_isBuy_hotGoods.Count > 0)
        {
            // Four flag entries are created whatever the count received, and are indexed by
            // flash-sale slot.
            _isBuy_hotGoods = new byte[4];
            for (int i = 0; i < json_isBuy_hotGoods.Count; i++)
            {
                _isBuy_hotGoods[i] = (byte)json_isBuy_hotGoods[i];
            }
        }
        //是否参团
        JSONObject json_isJoinGroup = jsonData[5];
        if (json_isJoinGroup != null && json_isJoinGroup.Count > 0)
        {
            // Two flag entries are created whatever the count received, and are indexed by group
            // slot.
            _isJoinGroup = new byte[2];
            for (int i = 0; i < json_isJoinGroup.Count; i++)
            {
                _isJoinGroup[i] = (byte)json_isJoinGroup[i];
            }
        }
        // 限时抢购物品已售数量
        JSONObject json_prompt_buyCount = jsonData[6];
        // Sold counts are rebuilt by appending, one per flash-sale slot.
        if (json_prompt_buyCount != null && json_prompt_buyCount.Count > 0)
        {
            _prompt_buyCount = null;
            for (int i = 0; i < json_prompt_buyCount.Count; i++)
            {
                _prompt_buyCount = Tools.addToIntArr(_prompt_buyCount, (int)json_prompt_buyCount[i]);
            }
        }

        //案例00:00_1|18:00_2  表示0-18 播放循环滚动文字1 18-24播放循环滚动文字2
        string[][] str_strArr = Tools.splitStrToStrArr2((string)jsonData[7],"_","|",true);
        // Each schedule row supplies start, end and text at positions 0–2. The times are offsets
        // in seconds, converted to ms and added to today's 00:00.
        NoticeData = null;
        for (int i = 0; str_strArr != null && i < str_strArr.Length; i++)
        {
            long time1 = Tools.GetTime_TodaySomeTime(GameData.GetServerDateTime(), 0, 0, 0) + Tools.getTimeFromString(str_strArr[i][0]) * 1000;
            long time2 = Tools.GetTime_TodaySomeTime(GameData.GetServerDateTime(), 0, 0, 0) + Tools.getTimeFromString(str_strArr[i][1]) * 1000;

            NoticeData = Tools.addToStrArr2(NoticeData, new string[] { time1 + "", time2 + "", str_strArr[i][2] });
        }
    }
    public long GetSundayDate()
    {
        // Returns server time plus the days left until Sunday (DayOfWeek 0), in milliseconds.
        DateTime dt = GameData.GetServerDateTime();
        int temp = (int)dt.DayOfWeek;
        if (temp != 0)
        {
            temp = 7 - temp;
        }
        // TimeSpan ticks / 10000 gives ms. On a Wednesday (3), for example, this adds 4 days,
        // which is 345,600,000 ms; on Sunday it adds nothing.
        return new TimeSpan(temp,0,0,0).Ticks/10000+ GameData.GetServerTime();
    }

    public static void ReadFileData()
    {
        // Loads the catalog once; nothing happens while numArr is already set.
        if (null == numArr)
        {
            string[][] datas_hot = null;
            string[][] datas_integral = null;
            string filePath = "/Data/shopcity.txt";
            string text = Tools.readTextFile(filePath);
            Print.printString("商城数据：" + text);
            if (text != null)
            {
                if (null == datas_hot)
                {
                    // shopcity: rows are tab-separated {number, saleType, 'type,number', bind
                    // prices, diamond prices, deadlines}. Row i lines up across all the parallel
                    // arrays.
                    datas_hot = Tools.getStrLineArrEx2(text, "shopcity:", "end", null, "\t");
                    itemArr = new int[datas_hot.Length][];
                    bangzuanPrice = new int[datas_hot.Length][];
                    zuanshiPrice = new int[datas_hot.Length][];
                    deadline = new int[datas_hot.Length][];


                    for (byte i = 0; i < datas_hot.Length; ++i)
                    {
                        numArr = Tools.addToIntArr(numArr, Tools.str2int(datas_hot[i][0]));
                        saleType = Tools.addToByteArr(saleType, Tools.str2byte(datas_hot[i][1]));
                        itemArr[i] = Tools.splitStrToIntArr(datas_hot[i][2], ",", false);
                        bangzuanPrice[i] = Tools.splitStrToIntArr(datas_hot[i][3], ",", false);
                        zuanshiPrice[i] = Tools.splitStrToIntArr(datas_hot[i][4], ",", false);
                        deadline[i] = Tools.splitStrToIntArr(datas_hot[i][5], ",", false);
                    }
                }
                
                if (null == datas_integral)
                {
                    // integral: rows are {number, 'type,number', points price}, in parallel arrays
                    // by row.
                    datas_integral = Tools.getStrLineArrEx2(text, "integral:", "end", null, "\t");
                    integral_itemArr = new int[datas_integral.Length][];
                    for (byte i = 0; i < datas_integral.Length; ++i)
                    {
                        integral_numArr = Tools.addToIntArr(integral_numArr, Tools.str2int(datas_integral[i][0]));
                        integral_itemArr[i] = Tools.splitStrToIntArr(datas_integral[i][1], ",", false);
                        integral_price = Tools.addToIntArr(integral_price, Tools.str2int(datas_integral[i][2]));
                    }
                }
            }
            datas_hot = null;
            datas_integral = null;
        }
    }

    //团购：根据参团人数获取折扣
    public float GetDiscount(int index, int peopleNum)
    {
        // Returns the discount of the first tier whose range holds peopleNum, or whose max is −1
        // and whose min is reached. No match gives 10, the full price.
        int[][] area = _group_area[index];
        for (int i = 0; area != null && i < area.Length; i++)
        {
            int[] range = area[i];
            if (range == null)
            {
                continue;
            }
            // Stored values are × 10. With tiers {0,9,100}, {10,19,90} and {20,−1,80}, 12
            // participants give 9.0, so a price of 500 becomes 450.
            if (range[0] <= peopleNum && peopleNum <= range[1])
            {
                return range[2] / 10f;
            }
            // A max of −1 makes the tier open-ended: with the tiers above, 35 participants give
            // 8.0.
            if (range[0] <= peopleNum && range[1] == -1)
            {
                return range[2] / 10f;
            }
        }
        return 10f;
    }

    //团购：获取下一档折扣还需人数及折扣 {人数, 折扣}
    public float[] GetNeedPeople(int index, int peopleNum)
    {
        // For the tier holding peopleNum, returns {next min − peopleNum, next discount × 10}. With
        // the tiers above and 12 participants, that is {8, 80}, shown as 8 more for 8折.
        int[][] area = _group_area[index];
        for (int i = 0; area != null && i < area.Length; i++)
        {
            int[] range = area[i];
            // An open-ended tier never counts as inRange (peopleNum ≤ −1 fails). It and a bounded
            // last tier both lead to null, which is shown as the maximum discount.
            bool inRange = range != null && range[0] <= peopleNum && peopleNum <= range[1];
            if (inRange && i + 1 < area.Length)
            {
                int[] next = area[i + 1];
                return new float[] { next[0] - peopleNum, next[2] };
            }
        }
        return null;
    }

    //时装绑钻价格
    public int[] GetBangzuanPrice(int num)
    {
        // Row of bind-diamond prices for a catalog number; entries 0, 1 and 2 are the 7, 30 and 90
        // day prices in the fashion dialogs. Returns null unless the found index is above 0.
        int index = Tools.getIndexByInt(numArr, num);
        return index > 0 ? bangzuanPrice[index] : null;
    }

    //时装钻石价格
    public int[] GetZuanShiPrice(int num)
    {
        // The same lookup as GetBangzuanPrice, using the zuanshiPrice table.
        int index = Tools.getIndexByInt(numArr, num);
        return index > 0 ? zuanshiPrice[index] : null;
    }

    //商城中是否出售该物品，返回钻石价格，不存在返回-1
    public static int GetGoodsIsExist(Goods.GOODS_TYPE goodsType, int num)
    {
        // Finds the first catalog row with this goods type and number, and returns its first
        // diamond price; −1 when none matches.
        int price = -1;
        for (int i = 0; itemArr != null && i < itemArr.Length; i++)
        {
            int[] item = itemArr[i];
            if (item == null || item[0] != (int)goodsType || item[1] != num)
            {
                continue;
            }
            // Rows of saleType 5 (the bind-diamond tab) and 2 (the fashion tab) are passed over.
            if (saleType[i] == 5 || saleType[i] == 2)
            {
                continue;
            }
            price = zuanshiPrice[i][0];
            break;
        }
        return price;
    }

    //促销活动，限时折扣
    public class ShopCityUIPushListener : PushListener
    {
        //公共方法：推送过来
        public override bool PushResultDo(ref PushResult pushResult)
        {
            // Handles mall pushes and returns true for each act it recognises, even when the data
            // is empty. It returns false otherwise or after an exception. Static data is updated
            // even when the window is closed; widgets are updated only when self exists and
            // stateUI is 603.
            try
            {
                if (pushResult.act == Protocol.PUSH_SHOPPING_GROUPPERSONNUM)//团购参团人数
                {

                    if (Tools.isNull(pushResult.strData))
                    {
                        return true;
                    }
                    JSONObject json_people = JSON.Load(pushResult.strData);
                    // Participant counts: a missing array is created with two entries, and the
                    // values are copied in order.
                    if (ShopCityUI._groupPeople == null)
                    {
                        ShopCityUI._groupPeople = new int[2];
                    }
                    for (int i = 0; json_people != null && i < json_people.Count; i++)
                    {
                        ShopCityUI._groupPeople[i] = (int)json_people[i];
                    }
                    // Open group cells are redrawn, and on the group tab the right side is redrawn
                    // too.
                    if (ShopCityUI.self != null && GameData.stateUI == 603)
                    {
                        for (int i = 0; ShopCityUI.self._Goods_group!=null && i < ShopCityUI.self._Goods_group.Count; i++)
                        {
                            ShopCityUI.self.setGrid_Show(ShopCityUI.self._Goods_group[i]);
                        }
                        if (ShopCityUI.state == ShopCityUI.STATE_ShopCityUI._STATE_groupon)
                        {
                            ShopCityUI.self.UpdateGroupInfo(ShopCityUI.self._curGrid_group);
                        }
                    }
                    return true;
                } 
                else if (pushResult.act == Protocol.PUSH_SHOPPING_GROUPREWARD)//团购参团奖励
                {
                    if (Tools.isNull(pushResult.strData))
                    {
                        return true;
                    }

                    // A group reward adds the pushed amount to Diamond.
                    GameData.mainRole.AddDiamond(Int16.Parse(pushResult.strData), Protocol.PUSH_SHOPPING_GROUPREWARD, 2, "商城团购返回钻石");
                    return true;
                }
                else if (pushResult.act == Protocol.PUSH_SHOPPING_PROMOTIONSREWARD)//限时抢购赠送积分
                {
                    if (Tools.isNull(pushResult.strData))
                    {
                        return true;
                    }
                    // The pushed flash-sale slot gets one more sale, and the detail side's stock
                    // label is rewritten for that slot.
                    int index = Int16.Parse(pushResult.strData);
                    if (ShopCityUI._prompt_buyCount != null && index < ShopCityUI._prompt_buyCount.Length)
                    {
                        ShopCityUI._prompt_buyCount[index]++;
                        if (ShopCityUI.self != null && GameData.stateUI == 603)
                        {
                            ShopCityUI.self._lab_surplus.text = "[e30c0c]" + (ShopCityUI._prompt_MaxCount[index] - ShopCityUI._prompt_buyCount[index]) + "[-]";
                        }
                    }
                    return true;
                }

                else if (pushResult.act == Protocol.PUSH_SHOPPING_HOTTHREE)//热销推送
                {
                    // The new hot list appears the next time the Hot tab rebuilds.
                    ShopCityUI._hotGoods = Tools.splitStrToIntArr(pushResult.strData, "|", false);
                    return true;
                }
                else if (pushResult.act == Protocol.PUSH_SHOPPING_NOTICE)//通知公共cap
                {
                    if (!Tools.isNull(pushResult.strData))
                    {
                        // Notice pushes are start|end|text. The times are converted as in
                        // SetBaseData and the row is appended to NoticeData.
                        string[] notice = Tools.splitStr(pushResult.strData, "|", false);
                        if (notice != null && notice.Length >= 3)
                        {
                            long time1 = Tools.GetTime_TodaySomeTime(GameData.GetServerDateTime(), 0, 0, 0) + Tools.getTimeFromString(notice[0]) * 1000;
                            long time2 = Tools.GetTime_TodaySomeTime(GameData.GetServerDateTime(), 0, 0, 0) + Tools.getTimeFromString(notice[1]) * 1000;

                            ShopCityUI.NoticeData = Tools.addToStrArr2(ShopCityUI.NoticeData, new string[] { time1 + "", time2 + "", notice[2] });
                        }
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                Print.printException(e);
            }
            return false;
        }
    }

    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, object objEx)
            : base(act, strData, objEx)
        {
        }
        public override void callBack(int act, string strData, object objEx)
        {
            // Logs the act, data and extra object before comparing act with the _ACT_ codes.
            Sdk.Print.printString("ShopCityUI 子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
            if (act == ShopCityUI._ACT_Stop_Scroll)
            {
               

            }
            else if (act == ShopCityUI._ACT_Sale_Cancel)
            {
               
            }
            else if( act == ShopCityUI._ACT_UplockGrid_Sure)
            {
                

            }
            else if (act == ShopCityUI._ACT_UplockGrid_Cancel)
            {
            }
        }
    }

    /// <summary>
    /// Stays 0 until a quantity box is clicked; it is then 1, 2 or 3 for input_01, input_02 or
    /// input_03.
    /// </summary>
    private byte curInputFlag = 0;

    /// <summary>
    /// Catalog tables from ReadFileData, parallel by row: numArr holds the catalog number, saleType
    /// the tab code and itemArr {goods type, goods number}.
    /// </summary>
    public static int[] numArr = null;
    public static byte[] saleType = null;
    public static int[][] itemArr = null;

    /// <summary>
    /// Price lists per row. The first entry is the single-unit price, and for fashions entries 0–2
    /// are the 7, 30 and 90 day prices. deadline holds the sixth column.
    /// </summary>
    public static int[][] zuanshiPrice= null;
    public static int[][] bangzuanPrice = null;
    public static int[][] deadline = null;

    /// <summary>
    /// Points catalog, parallel by row: the number (used as the cell Id and sent on exchange),
    /// {type, number}, and the points price.
    /// </summary>
    public static int[] integral_numArr = null;
    public static int[][] integral_itemArr = null;
    public static int[] integral_price = null;

    /// <summary>
    /// Order matters: GetBodyPath maps index 0 to 1, 1 to 2, 3 to 3 and 2 to 4, and
    /// SetPopuplistProfession compares these names with the title label.
    /// </summary>
    private string[] strProfession = new string[]   {
                                                     "战士", "法师", "弓箭手", "驯兽师"
                                                };
    /// <summary>
    /// Cap on one purchase or gift quantity, enforced by buyOk, the add buttons, presentOk and
    /// isNull.
    /// </summary>
    private int singleMaxAmount = 99;
    //=============================================

    private string _rolePath = "P1/Roles/role001/PfbRole";
}
