/*
  管理拍卖场、竞拍场、收藏等UI的类
*/ 
using System.Collections.Generic;
using TinyJSON;
using UnityEngine;

public partial class AuctionUI : UI,Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener
{
    /// <summary>
    /// Unity calls Awake once when the object is created, before any Start. It caches every widget
    /// this UI uses by looking children up by name, sets the default filter values, picks the
    /// first-level filter menu from _selectBtnIndex, and only then calls Init, sends the first
    /// filter request and starts the one-second timer. Every lookup depends on the exact child
    /// names in the hierarchy. A renamed or missing child makes Transform.Find return null, and the
    /// .gameObject or GetComponent call chained on it then throws, which stops Awake at that line.
    /// </summary>
    private void Awake()
    {
        // self is set before anything else, so code that reaches this UI through that field
        // already sees this instance while the lookups below run.
        self = this;
        // AuctionUI implements Sdk.TouchListener. This registration is what makes the touch center
        // route touch callbacks to it.
        Sdk.TouchCenter.registerListener(this);
        _obj_Ani = Sdk.Tools.findObjInChild(this.gameObject, "Spr-selectAni"); 
        GameObject _obj_Top = Sdk.Tools.findObjInChild(this.gameObject, "Panel-Top");
        GameObject _obj_Btn_Buy = Sdk.Tools.findObjInChild(_obj_Top, "Btn-buy");
        // addToObjArr returns an array that is stored back into _objs. The three top buttons
        // therefore land in _objs in the order of these calls: buy, sale, then auctions.
        // Reordering these lines changes which index holds which button.
        _objs = Sdk.Tools.addToObjArr(_objs, _obj_Btn_Buy);
        GameObject _obj_Btn_Sale = Sdk.Tools.findObjInChild(_obj_Top, "Btn-sale");
        _objs = Sdk.Tools.addToObjArr(_objs, _obj_Btn_Sale);
        GameObject _obj_Btn_Auctions = Sdk.Tools.findObjInChild(_obj_Top, "Btn-auctions");
        _objs = Sdk.Tools.addToObjArr(_objs, _obj_Btn_Auctions);
        //第二菜单
        _obj_SecondMenus = Sdk.Tools.findObjInChild(this.gameObject, "Panel-SecondTitle");
        // _obj_Menus and the title sprite and labels below are searched under _obj_SecondMenus,
        // not under the whole UI, so only that panel's "bg" and "Label-point" children match.
        _obj_Menus = Sdk.Tools.findObjInChild(_obj_SecondMenus, "Panel-Title"); 
        _sprite_TitleBg = Sdk.Tools.findObjInChild(_obj_SecondMenus, "bg").GetComponent<UISprite>();
        _label_point1 = Sdk.Tools.findObjInChild(_obj_SecondMenus, "Label-point1").GetComponent<UILabel>();
        _label_point2 = Sdk.Tools.findObjInChild(_obj_SecondMenus, "Label-point2").GetComponent<UILabel>();
        // The second-level menu starts hidden. Its references are cached first so later code can
        // fill and show it without searching again.
        _obj_SecondMenus.SetActive(false);

        //购买UI
        _obj_BuyParent = Sdk.Tools.findObjInChild(this.gameObject, "Panel-Buy");
        // The buy panel holds three detail views (item, equipment, pet). Each view's widgets are
        // looked up under its own root because several views reuse the same child names, such as
        // "Lab-curPrice" and "Input-Bid".
        obj_buyItem = Sdk.Tools.findObjInChild(_obj_BuyParent, "Panel-buy-Item");
        // Transform.Find with a plain name checks only immediate children. These buy-item widgets
        // must therefore sit directly under "Panel-buy-Item", while findObjInChild is given the
        // parent to search from.
        img_btn_CollectItem = obj_buyItem.transform.Find("ImgBtn-item-Collecting").GetComponent<UIButton>();
        img_btn_bidItem = obj_buyItem.transform.Find("ImgBtn-item-confirmPrice").gameObject;
        img_btn_endItem = obj_buyItem.transform.Find("ImgBtn-item-directBuy").gameObject;
        _label_buyItem_endPrice = obj_buyItem.transform.Find("Lab-endPrice").GetComponent<UILabel>();
        _label_buyItem_curPrice = obj_buyItem.transform.Find("Lab-curPrice").GetComponent<UILabel>();
        _input_bid = obj_buyItem.transform.Find("Input-Bid").GetComponent<UIInput>();
        _label_buyItem_name = obj_buyItem.transform.Find("Label-name").GetComponent<UILabel>();
        _label_buyItem_note = obj_buyItem.transform.Find("Label-note").GetComponent<UILabel>();
        _label_buyItem_curAsset = obj_buyItem.transform.Find("Lab-curAsset").GetComponent<UILabel>();
        _texture_buyItem_icon = obj_buyItem.transform.Find("Tex-Icon").GetComponent<UITexture>();

        obj_buyEquip = Sdk.Tools.findObjInChild(_obj_BuyParent, "Panel-buy-EquipInfo");
        // uIRole02 is the "UI-Role" under the equipment view. uIRole01 and uIRole03 below come
        // from the pet view and the auction panel under the same name, so the parent used for each
        // lookup decides which one is cached.
        uIRole02 = obj_buyEquip.transform.Find("UI-Role").GetComponent<UIRole>();
        img_btn_CollectEquip = obj_buyEquip.transform.Find("ImgBtn-equip-Collecting").GetComponent<UIButton>();
        // The right half of the equipment view holds the price labels, bid input, buy buttons and
        // the two rotate buttons. All of them are found as direct children of "Panel-Right".
        Transform _parent_right = obj_buyEquip.transform.Find("Panel-Right");
        _label_buyEquip_curPrice = _parent_right.Find("Lab-curPrice").GetComponent<UILabel>();
        _label_buyEquip_endPrice = _parent_right.Find("Lab-endPrice").GetComponent<UILabel>();
        _label_buyEquip_curAsset = _parent_right.Find("Lab-curAsset").GetComponent<UILabel>();
        _input_buyEquip_Bid = _parent_right.Find("Input-Bid").GetComponent<UIInput>();
        img_btn_bidEquip = _parent_right.Find("ImgBtn-equip-confirmBuy").gameObject;
        img_btn_endEquip = _parent_right.Find("ImgBtn-equip-directBuy").gameObject;
        btn_buyEquip_leftRotate = _parent_right.Find("Btn-leftRotate").gameObject;
        btn_buyEquip_rightRotate = _parent_right.Find("Btn-rightRotate").gameObject;

        Transform _parent_left = obj_buyEquip.transform.Find("Panel-Left");
        // obj_line is kept as a Transform, not a GameObject, unlike most cached objects here.
        obj_line = _parent_left.transform.Find("Spr-line");
        //表示第一件装备的物体
        obj_left_equip = _parent_left.Find("Obj-left-equip").gameObject;
        // The chain Find("Panel-listView").Find("Grid") walks two direct-child steps, so the grid
        // must be exactly two levels under "Obj-left-equip".
        trans_left_parent = obj_left_equip.transform.Find("Panel-listView").Find("Grid");
        _texture_buyEquip01 = obj_left_equip.transform.Find("Tex-Icon").GetComponent<UITexture>();
        label_buyEquip_name01 = obj_left_equip.transform.Find("Lab-name").GetComponent<UILabel>();
        label_buyEquip_profession01 = obj_left_equip.transform.Find("Lab-profession").GetComponent<UILabel>();
        label_buyEquip_lv01 = obj_left_equip.transform.Find("Lab-lv").GetComponent<UILabel>();
       
        //表示第二件装备的物体
        obj_right_equip = _parent_left.Find("Obj-right-equip").gameObject;
        // The second equipment block uses the same child names as the first. Each field's lookup
        // is scoped to obj_right_equip, which keeps the two sets of name, profession and level
        // labels apart.
        trans_right_parent = obj_right_equip.transform.Find("Panel-listView").Find("Grid");
        texture_buyEquip02 = obj_right_equip.transform.Find("Tex-Icon").GetComponent<UITexture>();
        label_buyEquip_name02 = obj_right_equip.transform.Find("Lab-name").GetComponent<UILabel>();
        label_buyEquip_profession02 = obj_right_equip.transform.Find("Lab-profession").GetComponent<UILabel>();
        label_buyEquip_lv02 = obj_right_equip.transform.Find("Lab-lv").GetComponent<UILabel>();

        // The pet view repeats the equipment layout: a collect button, a UIRole, a right panel
        // with prices, a bid input and rotate buttons, and a left panel with the attribute labels.
        obj_buyPet = Sdk.Tools.findObjInChild(_obj_BuyParent, "Panel-buy-PetInfo");
        img_btn_CollectPet = obj_buyPet.transform.Find("ImgBtn-pet-Collecting").GetComponent<UIButton>();
        uIRole01 = obj_buyPet.transform.Find("UI-Role").GetComponent<UIRole>();
        Transform _parentRight = obj_buyPet.transform.Find("Panel-Right");
        _label_buyPet_curPrice = _parentRight.transform.Find("Lab-curPrice").GetComponent<UILabel>();
        _label_buyPet_endPrice = _parentRight.transform.Find("Lab-endPrice").GetComponent<UILabel>();
        _label_buyPet_curAsset = _parentRight.transform.Find("Lab-curAsset").GetComponent<UILabel>();
        _input_buyPet_Bid = _parentRight.transform.Find("Input-Bid").GetComponent<UIInput>();
        img_btn_bidPet = _parentRight.Find("ImgBtn-pet-confirmPrice").gameObject;
        img_btn_endPet = _parentRight.Find("ImgBtn-pet-Direct").gameObject;
        btn_buyPet_leftRotate = _parentRight.Find("Btn-leftRotate").gameObject;
        btn_buyPet_rightRotate = _parentRight.Find("Btn-rightRotate").gameObject;
        Transform _panel_Left = obj_buyPet.transform.Find("Panel-Left");
        _label_nameOrLv = _panel_Left.Find("Lab-name").GetComponent<UILabel>();
        // The thirty-one attribute labels each get their own field, from "Lab-01" to "Lab-31". A
        // label missing from "Panel-Left" throws here and skips every lookup after it.
        _label_01 = _panel_Left.Find("Lab-01").GetComponent<UILabel>();
        _label_02 = _panel_Left.Find("Lab-02").GetComponent<UILabel>();
        _label_03 = _panel_Left.Find("Lab-03").GetComponent<UILabel>();
        _label_04 = _panel_Left.Find("Lab-04").GetComponent<UILabel>();
        _label_05 = _panel_Left.Find("Lab-05").GetComponent<UILabel>();
        _label_06 = _panel_Left.Find("Lab-06").GetComponent<UILabel>();
        _label_07 = _panel_Left.Find("Lab-07").GetComponent<UILabel>();
        _label_08 = _panel_Left.Find("Lab-08").GetComponent<UILabel>();
        _label_09 = _panel_Left.Find("Lab-09").GetComponent<UILabel>();
        _label_10 = _panel_Left.Find("Lab-10").GetComponent<UILabel>();
        _label_11 = _panel_Left.Find("Lab-11").GetComponent<UILabel>();
        _label_12 = _panel_Left.Find("Lab-12").GetComponent<UILabel>();
        _label_13 = _panel_Left.Find("Lab-13").GetComponent<UILabel>();
        _label_14 = _panel_Left.Find("Lab-14").GetComponent<UILabel>();
        _label_15 = _panel_Left.Find("Lab-15").GetComponent<UILabel>();
        _label_16 = _panel_Left.Find("Lab-16").GetComponent<UILabel>();
        _label_17 = _panel_Left.Find("Lab-17").GetComponent<UILabel>();
        _label_18 = _panel_Left.Find("Lab-18").GetComponent<UILabel>();
        _label_19 = _panel_Left.Find("Lab-19").GetComponent<UILabel>();
        _label_20 = _panel_Left.Find("Lab-20").GetComponent<UILabel>();
        _label_21 = _panel_Left.Find("Lab-21").GetComponent<UILabel>();
        _label_22 = _panel_Left.Find("Lab-22").GetComponent<UILabel>();
        _label_23 = _panel_Left.Find("Lab-23").GetComponent<UILabel>();
        _label_24 = _panel_Left.Find("Lab-24").GetComponent<UILabel>();
        _label_25 = _panel_Left.Find("Lab-25").GetComponent<UILabel>();
        _label_26 = _panel_Left.Find("Lab-26").GetComponent<UILabel>();
        _label_27 = _panel_Left.Find("Lab-27").GetComponent<UILabel>();
        _label_28 = _panel_Left.Find("Lab-28").GetComponent<UILabel>();
        _label_29 = _panel_Left.Find("Lab-29").GetComponent<UILabel>();
        _label_30 = _panel_Left.Find("Lab-30").GetComponent<UILabel>();
        _label_31 = _panel_Left.Find("Lab-31").GetComponent<UILabel>();
        // Slots 0 to 5 of sprStar_buy are written by index. The array must already have at least
        // six elements when Awake runs, or the assignment throws.
        sprStar_buy[0] = _panel_Left.Find("Spr-star01").GetComponent<UISprite>();
        sprStar_buy[1] = _panel_Left.Find("Spr-star02").GetComponent<UISprite>();
        sprStar_buy[2] = _panel_Left.Find("Spr-star03").GetComponent<UISprite>();
        sprStar_buy[3] = _panel_Left.Find("Spr-star04").GetComponent<UISprite>();
        sprStar_buy[4] = _panel_Left.Find("Spr-star05").GetComponent<UISprite>();
        sprStar_buy[5] = _panel_Left.Find("Spr-star06").GetComponent<UISprite>();
        //1级菜单
        _panel_filter = Sdk.Tools.findObjInChild(this.gameObject, "Panel-Filter");
        _obj_RoleEquip = Sdk.Tools.findObjInChild(_panel_filter, "Obj-RoleEquip");
        _obj_Pet = Sdk.Tools.findObjInChild(_panel_filter, "Obj-Pet");
        // The three first-level filter panels are role equipment, pets and other goods. Which one
        // is shown is decided by the _selectBtnIndex branch further down.
        _obj_Goods = Sdk.Tools.findObjInChild(_panel_filter, "Obj-Other");
  
        //第一个菜单 _obj_RoleEquip
        GameObject _second_RoleEquip = Sdk.Tools.findObjInChild(_panel_filter, "Obj-RoleEquip");
        Transform _parent1 = _second_RoleEquip.transform.Find("PopupList-Parent");
        _PopupList_part = _parent1.Find("PopupList-part").GetComponent<UIPopupList>();
        _PopupList_power = _parent1.Find("PopupList-power").GetComponent<UIPopupList>();
        _label_quality = Sdk.Tools.findObjInChild(_second_RoleEquip, "Lab-quality").GetComponent<UILabel>();
        // _toggle01 and _toggle02 are searched under the whole filter panel, while _toggle04 and
        // _toggle05 are searched only under the role-equipment panel. _toggle06 and _input05 also
        // use the wider parent.
        _toggle01 = Sdk.Tools.findObjInChild(_panel_filter, "Checkbox01").GetComponent<UIToggle>();
        _toggle02 = Sdk.Tools.findObjInChild(_panel_filter, "Checkbox02").GetComponent<UIToggle>();    
        _toggle04 = Sdk.Tools.findObjInChild(_second_RoleEquip, "Checkbox04").GetComponent<UIToggle>();
        _toggle05 = Sdk.Tools.findObjInChild(_second_RoleEquip, "Checkbox05").GetComponent<UIToggle>();
        // _toggle05 and _toggle06 start unchecked each time Awake runs, whatever the prefab
        // stored. _toggle01, _toggle02 and _toggle04 keep their prefab values.
        _toggle05.value = false;
        _toggle06 = Sdk.Tools.findObjInChild(_panel_filter, "Checkbox06").GetComponent<UIToggle>();
        _toggle06.value = false;
        _input01 = Sdk.Tools.findObjInChild(_second_RoleEquip, "Input01").GetComponent<UIInput>();
        _input02 = Sdk.Tools.findObjInChild(_second_RoleEquip, "Input02").GetComponent<UIInput>();
        _input03 = Sdk.Tools.findObjInChild(_second_RoleEquip, "Input03").GetComponent<UIInput>();
        _input04 = Sdk.Tools.findObjInChild(_second_RoleEquip, "Input04").GetComponent<UIInput>();
        _input05 = Sdk.Tools.findObjInChild(_panel_filter, "Input05").GetComponent<UIInput>();
        // A BoxCollider is cached next to each filter input. Later code can then reach the input's
        // collider without another GetComponent call.
        _input01_box = _input01.GetComponent<BoxCollider>();
        _input02_box = _input02.GetComponent<BoxCollider>();
        _input03_box = _input03.GetComponent<BoxCollider>();
        _input04_box = _input04.GetComponent<BoxCollider>();
        _input05_box = _input05.GetComponent<BoxCollider>();
        //装备品质的函数按钮
        _btn_qualityAdd = Sdk.Tools.findObjInChild(_second_RoleEquip, "Btn-qualityAdd").GetComponent<UIButton>();//加号
        // Both quality step buttons start disabled, so quality cannot be stepped until other code
        // turns them on.
        _btn_qualityAdd.isEnabled = false;
        _btn_qualityReduce = Sdk.Tools.findObjInChild(_second_RoleEquip, "Btn-qualityReduce").GetComponent<UIButton>();//减号
        _btn_qualityReduce.isEnabled = false;
        //输入最低等级和最高等级

        if (GameData.mainRole.Lv - 5 > 0)
        {
            // The default level range is the main role's level plus or minus 5. The low end drops
            // to 1 whenever Lv - 5 is not above 0. For example, Lv 3 gives -2, Lv 5 gives 0 and Lv
            // 6 gives 1, so all three show "1".
            _input03.value = (GameData.mainRole.Lv - 5) + string.Empty;
        }
        else
        {
            _input03.value = 1.ToString();
        }

        if (GameData.mainRole.Lv + 5 > RoleBase.MaxLv)
        {
            // The high end is capped at RoleBase.MaxLv. For example, Lv 40 gives 45 unless 45
            // exceeds RoleBase.MaxLv, in which case the cap is shown instead.
            _input04.value = RoleBase.MaxLv + string.Empty;
        }
        else
        {
            _input04.value = (GameData.mainRole.Lv + 5)+ string.Empty;
        }

        

        
        //第二个菜单 _obj_Goods 
        _toggle09 = Sdk.Tools.findObjInChild(_obj_Goods, "Checkbox09").GetComponent<UIToggle>();
        // In the goods panel the checkbox starts unchecked and both rarity step buttons start
        // disabled, the same as the quality buttons of the equipment panel.
        _toggle09.value = false;
        _label_rare_other = Sdk.Tools.findObjInChild(_obj_Goods, "Lab-rareOther").GetComponent<UILabel>();
        _btn_rareOtherAdd = Sdk.Tools.findObjInChild(_obj_Goods, "Btn-rareOtherAdd").GetComponent<UIButton>();//加号
        _btn_rareOtherAdd.isEnabled = false;
        _btn_rareOtherReduce = Sdk.Tools.findObjInChild(_obj_Goods, "Btn-rareOtherReduce").GetComponent<UIButton>();//减号
        _btn_rareOtherReduce.isEnabled = false;
        //PopupList 物品类型
        Transform _parent_goods = _obj_Goods.transform.Find("PopupList-Parent");
        // The goods-type popup is a direct child of "PopupList-Parent", which is itself a direct
        // child of the goods panel.
        _PopupList_goodsName = _parent_goods.Find("PopupList-goodType").GetComponent<UIPopupList>();



        //第三个菜单 _obj_Pet
        _toggle12 = Sdk.Tools.findObjInChild(_obj_Pet, "Checkbox12").GetComponent<UIToggle>();
        // All three pet checkboxes start unchecked, and the star step buttons below start
        // disabled.
        _toggle12.value = false;
        _toggle10 = Sdk.Tools.findObjInChild(_obj_Pet, "Checkbox10").GetComponent<UIToggle>();
        _toggle10.value = false;
        _toggle11 = Sdk.Tools.findObjInChild(_obj_Pet, "Checkbox11").GetComponent<UIToggle>();
        _toggle11.value = false;
        _label_pet_start = Sdk.Tools.findObjInChild(_obj_Pet, "Lab-start").GetComponent<UILabel>();        
        //加号按钮
        _btn_startAdd = Sdk.Tools.findObjInChild(_obj_Pet, "Btn-startAdd").GetComponent<UIButton>();
        _btn_startAdd.isEnabled = false;
        //减号按钮
        _btn_startReduce = Sdk.Tools.findObjInChild(_obj_Pet, "Btn-startReduce").GetComponent<UIButton>();
        _btn_startReduce.isEnabled = false;
        //PopupList 宠物种族
        Transform _parent2 = _obj_Pet.transform.Find("PopupList-Parent");
        _PopupList_race = _parent2.Find("PopupList-race").GetComponent<UIPopupList>();
        
        // _label_race is kept as a GameObject. _box_race and _obj_race come from the race popup
        // itself, and "Lab-1" is searched under the popup's own object.
        _label_race = Sdk.Tools.findObjInChild(_obj_Pet, "Label-race");
        _box_race = _PopupList_race.GetComponent<BoxCollider>();     
        _obj_race = Sdk.Tools.findObjInChild(_PopupList_race.gameObject, "Lab-1");
        
        
        _input12 = Sdk.Tools.findObjInChild(_obj_Pet, "Input12").GetComponent<UIInput>();
        _input13 = Sdk.Tools.findObjInChild(_obj_Pet, "Input13").GetComponent<UIInput>();
        _input12_box = _input12.GetComponent<BoxCollider>();
        _input13_box = _input13.GetComponent<BoxCollider>();
        // The pet level range starts at a fixed "1", unlike the equipment range. Its upper end
        // uses the same role level + 5 rule, capped at RoleBase.MaxLv.
        _input12.value = 1.ToString();

        if (GameData.mainRole.Lv + 5 > RoleBase.MaxLv)
        {
            _input13.value = RoleBase.MaxLv + string.Empty;
        }
        else
        {
            _input13.value = (GameData.mainRole.Lv + 5) + string.Empty;
        }
        // The three first-level menu buttons live under "Left-button". They are cached before the
        // branch below, because that branch passes them to ClickBtn.
        GameObject _Panel_Choice = Sdk.Tools.findObjInChild(_panel_filter, "Left-button");
        _obj_Btn_RoleEquip = Sdk.Tools.findObjInChild(_Panel_Choice, "Btn-RoleEquip");
        _obj_Btn_Pet = Sdk.Tools.findObjInChild(_Panel_Choice, "Btn-Pet");
        _obj_Btn_Goods = Sdk.Tools.findObjInChild(_Panel_Choice, "Btn-Goods");
        //一级菜单设置状态
        if (_selectBtnIndex == 1 || _selectBtnIndex == 0)
        {        
            // A _selectBtnIndex of 0 or 1 only records the role-equipment panel as the current one
            // and changes no visibility or button state. The panels keep whatever active state the
            // hierarchy already has.
            _obj_preObj = _obj_RoleEquip;
        }
        else if (_selectBtnIndex == 2)
        {
            // Indexes 2 and 3 mark the matching menu button through ClickBtn, hide the
            // role-equipment panel, show the chosen panel and record it in _obj_preObj. For any
            // index other than 0 to 3, _obj_preObj is not assigned here.
            ClickBtn(_obj_Btn_Goods);
            _obj_RoleEquip.SetActive(false);
            _obj_Goods.SetActive(true);
            _obj_preObj = _obj_Goods;
        }
        else if (_selectBtnIndex == 3)
        {
            ClickBtn(_obj_Btn_Pet);
            _obj_RoleEquip.SetActive(false);
            _obj_Pet.SetActive(true);
            _obj_preObj = _obj_Pet;
            // Only the pet branch assigns goodType in this method. The other branches leave it at
            // its current value.
            goodType = 0;  //宠物设置为0
        }

        //--------------
			//每次进入拍卖行更新文字状态信息
            //出售物品的文字状态信息
        _obj_saleGoodsAlert = this.gameObject.transform.Find("Lab-sale-goods");
        // The alert labels are found with Transform.Find on this object, so each must be a direct
        // child of the UI root rather than sit inside one of its panels.
        _obj_salePetAlert = this.gameObject.transform.Find("Lab-sale-pet");
            //待购买物品的文字状态信息
        _obj_buyAlert = this.gameObject.transform.Find("Lab-buyAlert");
            //拍卖场需要的警告
        _obj_auctionAlert = this.gameObject.transform.Find("Lab-auctionGoods");
             //竞拍场需要的警告
        _obj_bidCenterAlert = this.gameObject.transform.Find("Lab-bidCenterGoods");
             //收藏所需的警告
        _obj_collectAlert = this.gameObject.transform.Find("Lab-collectGoods");


			//销售物品时的界面
        _obj_SaleParent = Sdk.Tools.findObjInChild(this.gameObject, "Panel-Sale");
        // The sale panel's widgets are all searched under "SelectInfo". Several of its names, such
        // as "Lab-name" and "Tex-Icon", repeat names used in the buy views, and scoping the search
        // keeps them apart.
        GameObject _obj_SelectInfo = Sdk.Tools.findObjInChild(_obj_SaleParent, "SelectInfo");
        obj_numInfo = _obj_SelectInfo.transform.Find("AuctionNum").gameObject;
        // The quantity input, its collider and the add and reduce buttons are direct children of
        // "AuctionNum".
        input_saleNum = obj_numInfo.transform.Find("Input_num").GetComponent<UIInput>();
        box_saleNum = input_saleNum.GetComponent<BoxCollider>();
        btn_addNum = obj_numInfo.transform.Find("Btn-add").GetComponent<UIButton>();
        btn_reduceNum = obj_numInfo.transform.Find("Btn-reduce").GetComponent<UIButton>();

        _lab_sale_name = Sdk.Tools.findObjInChild(_obj_SelectInfo, "Lab-name").GetComponent<UILabel>();
        _lab_sale_needLv = Sdk.Tools.findObjInChild(_obj_SelectInfo, "Lab-needLv").GetComponent<UILabel>();
        _lab_sale_profession = Sdk.Tools.findObjInChild(_obj_SelectInfo, "Lab-profession").GetComponent<UILabel>();
        _lab_sale_note = Sdk.Tools.findObjInChild(_obj_SelectInfo, "Lab-note").GetComponent<UILabel>();
        _lab_sale_cost = _obj_SelectInfo.transform.Find("Lab-cost").GetComponent<UILabel>();
        _texture_sale_icon = Sdk.Tools.findObjInChild(_obj_SelectInfo, "Tex-Icon").GetComponent<UITexture>();
        // _obj_sale_null and the scroll bar are cached with the other sale widgets, so their
        // visibility can be changed without further searching.
        _obj_sale_null = Sdk.Tools.findObjInChild(_obj_SelectInfo, "Lab-null");
        _obj_sale_ScrollBar = Sdk.Tools.findObjInChild(_obj_SelectInfo,"Scroll Bar").GetComponent<UIScrollBar>();
        // The grid is found by searching "Panel-listView" under SelectInfo first and then "Grid"
        // under that result. Its "Content" label is looked up under the grid.
        obj_listView_Parent = Sdk.Tools.findObjInChild(Sdk.Tools.findObjInChild(_obj_SelectInfo, "Panel-listView"), "Grid");
        _obj_sale_ListView_Content = Sdk.Tools.findObjInChild(obj_listView_Parent, "Content").GetComponent<UILabel>();
        //宠物的添加属性按钮
        obj_Btn_add = Sdk.Tools.findObjInChild(_obj_SelectInfo, "Btn-add-pro");
        // The pet attribute add and reduce buttons, and the first property panel, are also
        // searched under SelectInfo.
        obj_Btn_reduce = Sdk.Tools.findObjInChild(_obj_SelectInfo, "Btn-reduce-pro");
        _obj_PetProperty01 = Sdk.Tools.findObjInChild(_obj_SelectInfo, "PetProperty");
        // Both price inputs cache their colliders. The fixed-price input and the two checkboxes
        // use Transform.Find, so they must be direct children of SelectInfo.
        _input_initPrice = Sdk.Tools.findObjInChild(_obj_SelectInfo, "Input-initPrice").GetComponent<UIInput>();
        _inputInit_box = _input_initPrice.GetComponent<BoxCollider>();
        _input_fixedPrice = _obj_SelectInfo.transform.Find("Input-fixedPrice").GetComponent<UIInput>();
        _inputFixed_box = _input_fixedPrice.GetComponent<BoxCollider>();
        _toggle07 = _obj_SelectInfo.transform.Find("Checkbox-start").GetComponent<UIToggle>();
        _toggle08 = _obj_SelectInfo.transform.Find("Checkbox-end").GetComponent<UIToggle>();
        

        //宠物属性
        _label_SalePet01 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-01").GetComponent<UILabel>();
        _label_SalePet02 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-02").GetComponent<UILabel>();
        _label_SalePet03 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-03").GetComponent<UILabel>();
        _label_SalePet04 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-04").GetComponent<UILabel>();
        _label_SalePet05 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-05").GetComponent<UILabel>();
        _label_SalePet06 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-06").GetComponent<UILabel>();
        _label_SalePet07 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-07").GetComponent<UILabel>();
        _label_SalePet08 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-08").GetComponent<UILabel>();
        _label_SalePet09 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-09").GetComponent<UILabel>();
        _label_SalePet10 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-10").GetComponent<UILabel>();
        _label_SalePet12 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-12").GetComponent<UILabel>();
        _label_SalePet11 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-11").GetComponent<UILabel>();
        _label_SalePet13 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-13").GetComponent<UILabel>();
        _label_SalePet14 = Sdk.Tools.findObjInChild(_obj_PetProperty01, "Label-14").GetComponent<UILabel>();
        label_SalePet30 = _obj_PetProperty01.transform.Find("Label-30").GetComponent<UILabel>();
        label_SalePet31 = _obj_PetProperty01.transform.Find("Label-31").GetComponent<UILabel>();
        sprStar[0] = _obj_PetProperty01.transform.Find("Spr-star01").GetComponent<UISprite>();
        sprStar[1] = _obj_PetProperty01.transform.Find("Spr-star02").GetComponent<UISprite>();
        sprStar[2] = _obj_PetProperty01.transform.Find("Spr-star03").GetComponent<UISprite>();
        sprStar[3] = _obj_PetProperty01.transform.Find("Spr-star04").GetComponent<UISprite>();
        sprStar[4] = _obj_PetProperty01.transform.Find("Spr-star05").GetComponent<UISprite>();
        sprStar[5] = _obj_PetProperty01.transform.Find("Spr-star06").GetComponent<UISprite>();

        // PetProperty2 reuses the child names "Label-01" to "Label-15". Scoping every lookup to
        // _obj_PetProperty02 is what keeps these fifteen fields from picking up the first panel's
        // labels.
        _obj_PetProperty02 = Sdk.Tools.findObjInChild(_obj_SelectInfo, "PetProperty2");
        _label_SalePet15 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-01").GetComponent<UILabel>();
        _label_SalePet16 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-02").GetComponent<UILabel>();
        _label_SalePet17 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-03").GetComponent<UILabel>();
        _label_SalePet18 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-04").GetComponent<UILabel>();
        _label_SalePet19 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-05").GetComponent<UILabel>();
        _label_SalePet20 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-06").GetComponent<UILabel>();
        _label_SalePet21 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-07").GetComponent<UILabel>();
        _label_SalePet22 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-08").GetComponent<UILabel>();
        _label_SalePet23 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-09").GetComponent<UILabel>();
        _label_SalePet24 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-10").GetComponent<UILabel>();
        _label_SalePet25 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-11").GetComponent<UILabel>();
        _label_SalePet26 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-12").GetComponent<UILabel>();
        _label_SalePet27 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-13").GetComponent<UILabel>();
        _label_SalePet28 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-14").GetComponent<UILabel>();
        _label_SalePet29 = Sdk.Tools.findObjInChild(_obj_PetProperty02, "Label-15").GetComponent<UILabel>();




        //竞拍场的个界面
        _obj_AuctionParent = this.gameObject.transform.Find("Panel-Auction").gameObject;
        uIRole03 = _obj_AuctionParent.transform.Find("UI-Role").GetComponent<UIRole>();
        // The auction list's scroll view and its grid are taken from the same "Panel-listView"
        // transform, and the grid is a direct child of it.
        Transform _parent22 = _obj_AuctionParent.transform.Find("Panel-listView");
        svAuctionGood = _parent22.GetComponent<UIScrollView>();
        obj_auction_listViewParent = _parent22.Find("Grid").gameObject;


        _auction_scrollBar = _obj_AuctionParent.transform.Find("Scroll Bar").GetComponent<UIScrollBar>();
        //手动缓存的物体
        _obj_note = obj_auction_listViewParent.transform.Find("OldLab-note");
        // "OldLab-note" and "OldLab-source" are looked up as direct children of the auction grid.
        _obj_source = obj_auction_listViewParent.transform.Find("OldLab-source");

        // The auction detail labels and icon are direct children of "SelectInfo" inside the
        // auction panel. label_auction_start reads the child named just "Label".
        GameObject _obj_SelectInfo_Auction = _obj_AuctionParent.transform.Find("SelectInfo").gameObject;
        label_auction_name = _obj_SelectInfo_Auction.transform.Find("Lab-name").GetComponent<UILabel>();
        label_auction_lv = _obj_SelectInfo_Auction.transform.Find("Lab-needLv").GetComponent<UILabel>();
        label_auction_profession = _obj_SelectInfo_Auction.transform.Find("Lab-profession").GetComponent<UILabel>();
        label_auction_start = _obj_SelectInfo_Auction.transform.Find("Label").GetComponent<UILabel>();
        texture_auction_icon = _obj_SelectInfo_Auction.transform.Find("Tex-icon").GetComponent<UITexture>();

        //复制物体模板
        Transform sample = base.transform.Find("clone");
        // "clone" holds the template objects for the equipment-info and content entries, and both
        // templates are cached here.
        obj_equipInfo = sample.Find("Equip-info").gameObject;
        obj_content = sample.Find("Content").gameObject;


        //页数统计与筛选选择
        GameObject _Obj_Page = Sdk.Tools.findObjInChild(this.gameObject, "Bottom-info");        
        // The page-number label is found in two steps: "Panel-pageInfo" under "Bottom-info", then
        // "Lab-pageNum" under that.
        _lab_pageNum = Sdk.Tools.findObjInChild(Sdk.Tools.findObjInChild(_Obj_Page, "Panel-pageInfo"), "Lab-pageNum").GetComponent<UILabel>();

        _obj_Btn_Filter = Sdk.Tools.findObjInChild(_Obj_Page, "ImgBtn-filter");
        // The filter button and the popup list share the bottom-info parent with the page label
        // and the currency labels.
        _obj_PopupList = Sdk.Tools.findObjInChild(_Obj_Page,"Popup List").GetComponent<UIPopupList>();

        //游戏币的显示
        _label_money = Sdk.Tools.findObjInChild(_Obj_Page, "Lab-money").GetComponent<UILabel>();
        // Money and diamond are written once, from GameData.mainRole as it stands when Awake runs.
        // This method does not update them afterwards.
        _label_money.text = GameData.mainRole.Money + string.Empty;

        //钻石的显示
        _label_zuanshi = Sdk.Tools.findObjInChild(_Obj_Page, "Lab-zuanshi").GetComponent<UILabel>();
        _label_zuanshi.text = GameData.mainRole.Diamond + string.Empty;

        // Init runs only after every reference above has been assigned, so anything it reads from
        // these fields is already set.
        Init();
        //发动请求，初始化拍卖场界面
        List<object> list = JSON.MakeArray();
        // The first filter request sends an empty JSON array built from an empty list, with no
        // filter entries added.
        SendFilterGoods(JSON.ToJson(list, false));

        // Any existing RefreshAuctionTime schedule is cancelled before a new one starts. At most
        // one schedule runs, so RefreshAuctionTime is not called twice per second.
        if (this.IsInvoking("RefreshAuctionTime"))
        {
            CancelInvoke("RefreshAuctionTime");
        }
        // The zero delay runs RefreshAuctionTime at once, and it then repeats every second until
        // cancelled.
        InvokeRepeating("RefreshAuctionTime", 0, 1);
    }
}
