/*
 * Dispatches every tap on the auction house screen through one method, OnMyClick, which tests the
 * tapped object's name or identity against a long chain of branches and stops at the first one
 * that matches. The branches share the screen's state: _state picks the buy, sale or auction tab,
 * _state_Second picks the sub-tab inside it, and _curObj and _curPetObj hold the selected goods or
 * pet entry, which most selecting branches keep apart by clearing the other one. A tab button has
 * to set _state before sub-titles, paging and entry taps mean anything, because those branches
 * read it to choose which list to act on. Work that reaches the server goes through the class's
 * Send calls, and lists are built through its Init calls. While an earlier request still awaits
 * its reply, no branch runs at all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sdk;


public partial class AuctionUI : UI, NetListener, NetListenerEx, TouchListener
{
    #region
    /// <summary>
    /// Routes every tap on the auction screen by the sender's name or by comparing it with known
    /// controls. It returns true when the tap was handled and false when it was ignored or not
    /// recognised. Branches are tested in order, and most names are matched with StartsWith, so a
    /// new control whose name begins with an earlier prefix is caught by that earlier branch.
    /// </summary>
    public bool OnMyClick(GameObject sender)
    {
        // 检查操作间隔
        if (GameData.httpSender.NetNeedWaitResult())
        {
            // Every tap is refused while an earlier request still awaits its reply, the close
            // button included, so nothing on screen changes and the caller is told the tap was not
            // handled.
            return false;
        }

        // Logs the sender's name for every accepted tap, whether or not a branch below matches it.
        Print.printString("拍卖行界面上点击的名称="+sender.name);

        //关闭按钮
        if( sender.name.StartsWith("Btn-close") )
        {
            // DestroyUI runs whatever tab, dialog or filter panel is open at the time; this branch
            // clears no tab, selection or filter state before closing the screen.
            DestroyUI();
            return true;
        }

        //购买商品的标题
        if (sender.name.StartsWith("Btn-buy")) 
        {
            // Tapping the tab that is already open does nothing. The panels are only rebuilt when
            // the top-level state actually changes.
            if ( _state != STATE_AuctionUI._STATE_Buy )
            {
                // _objs may be null; then no top button is highlighted, but the panels are still
                // switched and the state still changes to buy, so the tab works without the button
                // set.
                if (this._objs != null)
                {
                    // Highlights the first top button (index 0) when the button set exists; sale
                    // uses index 1 and auction uses index 2.
                    UIManager.TopBotton(this._objs, 0);
                }

                // Shows the buy panel and hides every panel and alert that belongs to the sale or
                // auction tabs, so nothing left over from another tab stays visible.
                _obj_BuyParent.SetActive(true);
                _obj_SaleParent.SetActive(false);
                _obj_AuctionParent.SetActive(false);
                _obj_saleGoodsAlert.gameObject.SetActive(false);
                _obj_salePetAlert.gameObject.SetActive(false);
                _obj_auctionAlert.gameObject.SetActive(false);
                _obj_bidCenterAlert.gameObject.SetActive(false);
                _obj_collectAlert.gameObject.SetActive(false);
                _obj_Ani.SetActive(false);
                // InitBuyGoods is passed null here. The popup list and filter button that are
                // shown after it belong only to the buy tab, and the sale and auction branches
                // hide them again on the way out.
                InitBuyGoods(null);
                _obj_PopupList.gameObject.SetActive(true);
                _obj_Btn_Filter.SetActive(true);
                // Each tab writes its own isBack value (3 here, 1 for sale, 2 for auction)
                // together with a title speed of -30.
                isBack = 3;
                _speed_title = -30f;
                
                // The state is written last, after the panels have been rebuilt for the new tab.
                _state = STATE_AuctionUI._STATE_Buy;
            }
            return true;
        }

        else if (sender.name.StartsWith("Btn-sale")) 
        {
            // A tap on the sale tab while it is already open only returns true, so the selection,
            // the sub-tab and the lists all stay exactly as they were.
            if (_state != STATE_AuctionUI._STATE_Sale)
            {
                if (this._objs != null)
                {
                    UIManager.TopBotton(this._objs, 1);
                }
                // Moving between sale and auction goes through isBack and the title speed.
                // Arriving from any other state clears the selection and sets the sale title
                // directly instead.
                if (_state == STATE_AuctionUI._STATE_Auction)
                {
                    // In this path _state is written before anything is rebuilt, unlike the buy
                    // branch, so every call made further down in this branch already runs with the
                    // sale state set.
                    _state = STATE_AuctionUI._STATE_Sale;
                    isBack = 1;
                    _speed_title = -30f;
                }
                else
                {
                    _state = STATE_AuctionUI._STATE_Sale;
                    // selectObj(null) clears the sub-title highlight. This branch does not write
                    // _state_Second, so that field keeps whatever sub-tab value was stored before
                    // the tab changed.
                    this.selectObj(null);
                    this.SetTitle(sale_title);
                }
                // The pet property pages and their toggle buttons are hidden on entry, because the
                // sale tab always builds the goods list first (InitSaleGoods).
                _obj_PetProperty01.SetActive(false);
                _obj_PetProperty02.SetActive(false);
                obj_Btn_add.SetActive(false);
                obj_Btn_reduce.SetActive(false);
                // Pet entries from an earlier pet sub-tab are hidden so they do not overlap the
                // goods list.
                if( this._SalePets != null )
                {
                    // Pet entries are only deactivated here; they are neither destroyed nor
                    // removed from _SalePets.
                    for( int i=0; i<this._SalePets.Count; ++i )
                    {
                        this._SalePets[i].SetActive( false );
                    }
                }
                
                // The goods list is built before the buy and auction panels are hidden below, and
                // before the quantity box is switched on.
                InitSaleGoods();
                
                // obj_numInfo, the quantity box, is shown for the goods list; the pet sub-title
                // hides it again because pets have no quantity to choose.
                obj_numInfo.SetActive(true);
                _obj_BuyParent.SetActive(false);
                _obj_AuctionParent.SetActive(false);
                _obj_buyAlert.gameObject.SetActive(false);
                _obj_auctionAlert.gameObject.SetActive(false);
                _obj_bidCenterAlert.gameObject.SetActive(false);
                _obj_collectAlert.gameObject.SetActive(false);
                // The popup list and filter button belong only to the buy tab, so they are hidden
                // here just as they are in the auction branch.
                _obj_PopupList.gameObject.SetActive(false);
                _obj_Btn_Filter.SetActive(false);
                // Hides the role model that the equipment purchase dialog may have shown.
                uIRole01.Show(false);
            }
            // True is returned whether or not the tab actually changed.
            return true;
        }
        else if (sender.name.StartsWith("Btn-auctions")) 
        {
            // Re-tapping the open auction tab returns true without rebuilding anything and without
            // restarting the one-second refresh that the switch below starts.
            if (_state != STATE_AuctionUI._STATE_Auction)
            {
                if (this._objs != null)
                {
                    UIManager.TopBotton(this._objs, 2);
                }
                // Same arrangement as the sale tab: only a switch from sale goes through isBack,
                // and any other origin sets the auction title directly.
                if (_state == STATE_AuctionUI._STATE_Sale)
                {
                    // This is the only path that sets isBack to 2; its counterpart in the sale
                    // branch, for a switch from auction, sets 1.
                    _state = STATE_AuctionUI._STATE_Auction;
                    isBack = 2;
                    _speed_title = -30f;
                }
                else
                {
                    // Coming from buy, or from any state other than sale, the selection highlight
                    // is cleared and the auction title is set at once, with no isBack value
                    // written.
                    _state = STATE_AuctionUI._STATE_Auction;
                    this.selectObj(null);
                    this.SetTitle(auction_title);
                }

                // The buy panel and the alerts of the other tabs are hidden here, including both
                // sale alerts, the one for goods and the one for pets.
                _obj_BuyParent.SetActive(false);
                _obj_buyAlert.gameObject.SetActive(false);
                _obj_bidCenterAlert.gameObject.SetActive(false);
                _obj_auctionAlert.gameObject.SetActive(false);
                _obj_collectAlert.gameObject.SetActive(false);
                _obj_saleGoodsAlert.gameObject.SetActive(false);
                _obj_salePetAlert.gameObject.SetActive(false);
                _obj_PopupList.gameObject.SetActive(false);
                _obj_Btn_Filter.SetActive(false);

                // Lists from the collect and bid sub-tabs are hidden, because entering this tab
                // always starts on the auction list (InitAuctionGoods).
                if (this._CollectGoods != null)
                {
                    // Collect entries are deactivated one by one; the _CollectGoods list itself is
                    // left unchanged.
                    for (int i = 0; i < this._CollectGoods.Count; ++i)
                    {
                        this._CollectGoods[i].SetActive(false);
                    }
                }

                if (this._BidCenterGoods != null)
                {
                    for (int i = 0; i < this._BidCenterGoods.Count; ++i)
                    {
                        this._BidCenterGoods[i].SetActive(false);
                    }
                }
                
                // The sale panel is the last panel hidden, right before the auction list is built.
                _obj_SaleParent.SetActive(false);
                InitAuctionGoods();
                // Any running refresh is cancelled before a new one is started, so at most one
                // repeating RefreshAuctionTime exists. It runs at once and then every second.
                if (IsInvoking("RefreshAuctionTime"))
                {
                    CancelInvoke("RefreshAuctionTime");
                }
                // MonoBehaviour.InvokeRepeating calls RefreshAuctionTime by name at once and then
                // once a second. Neither the buy branch nor the sale branch cancels it, so it
                // keeps running after the player leaves this tab.
                InvokeRepeating("RefreshAuctionTime", 0f, 1f);
            }
            return true;
        }

        //小标题切换到售卖商品
        else if( sender.name.StartsWith("Title-0") )
        {
            // Sub-titles only mean something in the sale and auction tabs. In the buy tab the tap
            // is still reported as handled but changes nothing.
            if (_state == STATE_AuctionUI._STATE_Sale)
            {
                // Names are matched by prefix and Title-01 is tested before Title-02, so any name
                // that starts with Title-01 reaches this branch.
                if (sender.name.StartsWith("Title-01"))
                {
                    // Re-tapping the active sub-title is ignored, so the list is not rebuilt.
                    if (_state_Second != STATE_Second._STATE_Sale_Goods)
                    {
                        // 为了重新选中道具
                        this.selectObj(sender);
                        // Pet entries are hidden before InitSaleGoods so the goods grid is the
                        // only list shown.
                        if( this._SalePets != null )
                        {
                            // Pet entries hidden here are only deactivated; they stay in _SalePets
                            // for later use.
                            for( int i=0; i<this._SalePets.Count; ++i )
                            {
                                this._SalePets[i].SetActive( false );
                            }
                        }
                        // The pet property pages, their two buttons and the pet sale alert are
                        // hidden, leaving the same layout as a first entry into the sale tab.
                        _obj_PetProperty01.SetActive(false);
                        _obj_PetProperty02.SetActive(false);
                        obj_Btn_add.SetActive(false);
                        obj_Btn_reduce.SetActive(false);
                        _obj_salePetAlert.gameObject.SetActive(false);

                        // The goods list is rebuilt on every switch back to this sub-tab, and the
                        // quantity box is shown again after it has been built.
                        InitSaleGoods();
                        obj_numInfo.SetActive(true);

                        // _state_Second is written last; until another sub-title is chosen,
                        // further Title-01 taps are ignored by the test above.
                        _state_Second = STATE_Second._STATE_Sale_Goods;
                    }
                }

                else if (sender.name.StartsWith("Title-02"))
                {
                    // Only a switch from another sub-tab passes this test; repeating the pet
                    // sub-title leaves the pet list and its property pages as they are.
                    if (_state_Second != STATE_Second._STATE_Sale_Pet)
                    {
                            // Marks the pet sub-title as selected before the goods entries are
                            // hidden.
                            selectObj(sender);
                            // Goods entries are deactivated one by one before the pet list is
                            // built, so the two lists never show together.
                            if( this._SaleGoods != null )
                            {
                                for( int i=0; i<this._SaleGoods.Count; ++i )
                                {
                                    this._SaleGoods[i].SetActive( false );
                                }
                            }
                            // The pet property page and its toggle buttons only appear when the
                            // player owns at least one pet. With no pets the list is built without
                            // them.
                            if ((GameData.mainRole.Pets != null) && (GameData.mainRole.Pets.Count > 0))
                            {
                                _obj_PetProperty01.SetActive(true);
                                obj_Btn_add.SetActive(true);
                                obj_Btn_reduce.SetActive(true);
                            }
                            // The quantity box is hidden because pets are listed one at a time.
                            obj_numInfo.SetActive(false);
                            // The second property page always starts hidden, so when the player
                            // owns pets the first page is the one shown, as in the Pet branch that
                            // picks a new pet.
                            _obj_PetProperty02.SetActive(false);

                            // Besides the single goods entries hidden above, the goods list
                            // content and the goods sale alert are hidden too.
                            _obj_sale_ListView_Content.gameObject.SetActive(false);
                            _obj_saleGoodsAlert.gameObject.SetActive(false);

                            // InitSalePet builds the pet list only after every goods control has
                            // been hidden, and the sub-tab value is written only once it has run.
                            InitSalePet();

                            _state_Second = STATE_Second._STATE_Sale_Pet;
                    }
                }
            }
            else if (_state == STATE_AuctionUI._STATE_Auction)
            {
                // The alerts for all three auction sub-tabs are cleared before any of the sub-tabs
                // is built.
                _obj_bidCenterAlert.gameObject.SetActive(false);
                _obj_auctionAlert.gameObject.SetActive(false);
                _obj_collectAlert.gameObject.SetActive(false);
                // Because the three alerts are hidden before this test, re-tapping the open
                // sub-title still closes any auction alert that was showing, even though nothing
                // else changes.
                if (sender.name.StartsWith("Title-01"))
                {
                    if (_state_Second != STATE_Second._STATE_Auction_Center)
                    {
                        // Only the list of the sub-tab being left is hidden. Each sub-tab keeps
                        // its own list of entries.
                        if (_state_Second == STATE_Second._STATE_Auction_Collect)
                        {
                            // Only _CollectGoods or _BidCenterGoods is hidden, depending on which
                            // sub-tab is being left; if _state_Second holds neither of those
                            // values, no list is hidden.
                            if (this._CollectGoods != null)
                            {
                                for (int i = 0; i < this._CollectGoods.Count; i++)
                                {
                                    this._CollectGoods[i].SetActive(false);
                                }
                            }
                        }
                        else if (_state_Second == STATE_Second._STATE_Auction_Price)
                        {
                            if (this._BidCenterGoods != null)
                            {
                                for (int i = 0; i < this._BidCenterGoods.Count; i++)
                                {
                                    this._BidCenterGoods[i].SetActive(false);
                                }
                            }
                        }
                        // InitAuctionGoods runs before selectObj, so the list is ready when the
                        // centre title is highlighted. _state_Second, written next, tells the Item
                        // branch to search _AuctionGoods.
                        InitAuctionGoods();
                        this.selectObj(sender);
                        _state_Second = STATE_Second._STATE_Auction_Center;
                    }
                }

                else if (sender.name.StartsWith("Title-02"))
                {
                    if (_state_Second != STATE_Second._STATE_Auction_Price)
                    {
                        // The bid list is built before the previous sub-tab's entries are hidden.
                        // The centre branch above hides first and builds afterwards.
                        InitBidCenterGoods();
                        // Coming from collect hides _CollectGoods; coming from the auction centre
                        // hides _AuctionGoods. The bid list built just above is left visible.
                        if (_state_Second == STATE_Second._STATE_Auction_Collect)
                        {
                            if (this._CollectGoods != null)
                            {
                                for (int i = 0; i < this._CollectGoods.Count; i++)
                                {
                                    this._CollectGoods[i].SetActive(false);
                                }
                            }
                        }
                        else if (_state_Second == STATE_Second._STATE_Auction_Center)
                        {
                            if (this._AuctionGoods != null)
                            {
                                for (int i = 0; i < this._AuctionGoods.Count; i++)
                                {
                                    this._AuctionGoods[i].SetActive(false);
                                }
                            }
                        }
                        this.selectObj(sender);
                        // From here on, Item taps in the auction tab are looked up in
                        // _BidCenterGoods.
                        _state_Second = STATE_Second._STATE_Auction_Price;
                    }
                }

                else if (sender.name.StartsWith("Title-03"))
                {
                    if (_state_Second != STATE_Second._STATE_Auction_Collect)
                    {
                        // The collect list is built first, then the previous sub-tab's entries are
                        // hidden, in the same order as the bid sub-tab.
                        InitCollectGoods();
                        // Coming from the bid sub-tab hides _BidCenterGoods, and coming from the
                        // centre hides _AuctionGoods; the collect list built above stays visible.
                        if (_state_Second == STATE_Second._STATE_Auction_Price)
                        {
                            if (this._BidCenterGoods != null)
                            {
                                for (int i = 0; i < this._BidCenterGoods.Count; i++)
                                {
                                    this._BidCenterGoods[i].SetActive(false);
                                }
                            }
                        }
                        else if (_state_Second == STATE_Second._STATE_Auction_Center)
                        {
                            if (this._AuctionGoods != null)
                            {
                                for (int i = 0; i < this._AuctionGoods.Count; i++)
                                {
                                    this._AuctionGoods[i].SetActive(false);
                                }
                            }
                        }
                        this.selectObj(sender);
                        // From here on, Item taps in the auction tab are looked up in
                        // _CollectGoods.
                        _state_Second = STATE_Second._STATE_Auction_Collect;
                    }
                }
            }
            
            // True is returned for every name starting with Title-0, also in the buy tab and for
            // names that match none of the three sub-titles.
            return true;
        }

        else if( sender == _obj_Btn_Filter )
        {
            // Opening the filter restores the controls for the category last chosen.
            // _selectBtnIndex is 1 for equipment, 2 for goods and 3 for pets, as the category
            // buttons further down set it.
            _panel_filter.SetActive(true);
            if (_selectBtnIndex == 1)
            {
                // _input01_box and _input02_box are enabled for equipment without any toggle,
                // while every other box and button of this category depends on its own toggle.
                _input01_box.enabled = true;
                _input02_box.enabled = true;
                // A negative part index means no part is chosen, and then the popup keeps its
                // current items.
                if (_selectIndex_part >= 0)
                {
                    // Rebuilds the popup so the chosen part comes first and the other parts follow
                    // in their original order. For example, parts A, B, C with index 2 become C,
                    // A, B.
                    List<string> items = new List<string>();
                    // _selectIndex_part must be below part.Length, or this lookup throws an
                    // IndexOutOfRangeException.
                    items.Add(part[_selectIndex_part]);
                    for (int i = 0; i < part.Length; i++)
                    {
                        if (i != _selectIndex_part)
                        {
                            items.Add(part[i]);
                        }
                    }
                    // The popup gets the reordered list and its value is set to the chosen name,
                    // so that name shows as the selected entry.
                    _PopupList_part.items = items;
                    _PopupList_part.value = part[_selectIndex_part];
                    items = null;
                    // SetPropertyName gets the same index, which keeps the property labels in step
                    // with the chosen part.
                    SetPropertyName(_selectIndex_part);
                }
                // Each input box or +/- pair is only enabled when its toggle is on. A toggle that
                // is off leaves its box in whatever state it already had.
                if (_toggle04.value)
                {
                    // With _toggle04 off, _input03_box and _input04_box are left as they are here;
                    // the _toggle04 branch further down is what disables them.
                    _input03_box.enabled = true;
                    _input04_box.enabled = true;
                }
                if (_toggle05.value)
                {
                    // With _toggle05 off the two quality buttons are left in whatever state they
                    // already had.
                    _btn_qualityAdd.isEnabled = true;
                    _btn_qualityReduce.isEnabled = true;
                }
                // _qualityName_arr is indexed by _qualityIndex, which stays between 0 and 5
                // because of the wrap-around buttons below.
                _label_quality.text = _qualityName_arr[_qualityIndex];
            }
            else if (_selectBtnIndex == 2)
            {
                // The goods category restores only the rarity buttons and label here; the shared
                // input box is handled after all three categories.
                if (_toggle09.value)
                {
                    _btn_rareOtherAdd.isEnabled = true;
                    _btn_rareOtherReduce.isEnabled = true;
                }
                // Rarity reads the same name table as quality, so _rareOtherIndex 3 shows the same
                // text as _qualityIndex 3.
                _label_rare_other.text = _qualityName_arr[_rareOtherIndex];
            }
            else if (_selectBtnIndex == 3)
            {
                // The pet star label also reads _qualityName_arr, and it is set before any of the
                // pet toggles is looked at.
                _label_pet_start.text = _qualityName_arr[_petStartIndex];
                if (_toggle12.value)
                {
                    _btn_startAdd.isEnabled = true;
                    _btn_startReduce.isEnabled = true;
                }
                if (_toggle10.value)
                {
                    // The race box is enabled whenever _toggle10 is on, even when the race control
                    // itself is hidden just after because no race is chosen.
                    _box_race.enabled = true;
                    // A negative race index hides the race control instead of filling its popup.
                    if (_selectIndex_race < 0)
                    {
                        _obj_race.SetActive(false);
                    }
                    else
                    {
                        // The popup items come from the pet ethnic names, while the selected value
                        // is read from raceName at the same index.
                        List<string> items = new List<string>();
                        // If GetAllPetEthnicNames returns null, the loop adds nothing and the
                        // popup gets an empty list.
                        string[] names = Pet.GetAllPetEthnicNames();
                        for (int i = 0; names != null && i < names.Length; i++)
                        {
                            items.Add(names[i]);
                        }
                        _PopupList_race.items = items;
                        // raceName needs an entry at _selectIndex_race, even when the popup list
                        // came out empty, or this lookup throws.
                        _PopupList_race.value = raceName[_selectIndex_race];
                        items = null;
                    }
                }
                if (_toggle11.value)
                {
                    // _input12_box and _input13_box follow _toggle11 in the pet category only.
                    _input12_box.enabled = true;
                    _input13_box.enabled = true;
                }
            }
            // The shared input box (_input05) is handled the same way for all three categories.
            if (_toggle06.value)
            {
                // With _toggle06 off, _input05_box is left unchanged here; the category buttons
                // further down are the ones that disable it.
                _input05_box.enabled = true;
            }
            // The filter panel stays open until Btn-FilterClose is tapped; this branch only
            // restores its controls.
            return true;
        }

        else if (sender.name.StartsWith("Btn-ItemBuy-close"))
        {
            // Closing a purchase dialog clears its bid input so an old amount is not carried over
            // to the next listing.
            _input_bid.value = string.Empty;
            // Only obj_buyItem is hidden here; the role model is not touched, because the item
            // dialog already hides it when it opens.
            obj_buyItem.SetActive(false);
            return true;
        }

        else if (sender.name.StartsWith("Btn-PetBuy-close"))
        {
            // Hides the role model together with the pet dialog. This branch does not return and
            // goes on to the final return false.
            _input_buyPet_Bid.value = string.Empty;
            uIRole01.Show(false);
            obj_buyPet.SetActive(false);
        }
        else if (sender.name.Equals("Btn-EquipBuy-close"))
        {
            // Btn-EquipBuy-close is matched exactly with Equals, unlike the item and pet close
            // buttons above, which are matched by prefix.
            _input_buyEquip_Bid.value = string.Empty;
            uIRole01.Show(false);
            obj_buyEquip.SetActive(false);
            return true;
        }

        else if (sender.name.StartsWith("Btn-FilterClose"))
        {
            // Closing the filter keeps every toggle, index and box state, which is what lets the
            // filter button restore them the next time.
            _panel_filter.SetActive(false);
            return true;
        }

        else if (sender.name.StartsWith("ImgBtn-FilterOk"))
        {
            // Confirming the filter builds the query from the current filter controls
            // (structFilterJsonData). The same call is used for paging in the buy tab.
            structFilterJsonData();
            // The filter panel is not closed here; only Btn-FilterClose hides it.
            return true;
        }

        //出售物品
        else if (sender.name.StartsWith("ImgBtn-auction")) 
        {
            // Listing only works in the sale tab. In any other state the tap is handled but
            // nothing is sent.
            if ( _state == STATE_AuctionUI._STATE_Sale )
            {
                // Listed goods plus listed pets are compared with the VIP limit. Reaching the
                // limit exactly already blocks a new listing.
                int maxCount = Vip.GetFunctionMaxTimesByCurVip(Vip.VipType.VipType_auctionGoodsCount, GameData.mainRole.VipLv);
                // maxCount depends on the role's VIP level. For example, with a limit of 5, three
                // listed goods and two listed pets add up to 5, and the tap ends with alert 38.
                int curSaleCount = 0;
                if (GameData.mainRole.AuctionGoods != null)
                {
                    // AuctionGoods is an array and AuctionPet is a list; either one counts as zero
                    // when it is null.
                    curSaleCount += GameData.mainRole.AuctionGoods.Length;
                }
                if (GameData.mainRole.AuctionPet != null)
                {
                    curSaleCount += GameData.mainRole.AuctionPet.Count;
                }
                if (curSaleCount >= maxCount)
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(38), 1f);
                    // Each failed check shows its alert and returns true, so the checks run in
                    // order and only the first failure is ever reported.
                    return true;
                }

                // _toggle07 turns on the starting auction price. When it is on, the price must be
                // filled in and must be at least 1.
                if (_toggle07.value)
                {
                    // Tools.isNull is tested before the value is parsed, so an empty box gets
                    // alert 39 rather than the minimum-price alert 40.
                    if (Tools.isNull(_input_initPrice.value))
                    {
                        //请输入起始竞拍价格
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(39), 1f);
                        return true;
                    }
                    // A parsed starting price below 1, such as 0, is refused with alert 40.
                    if (Tools.str2int(_input_initPrice.value) < 1)
                    {
                        //起始竞拍价格不得低于1钻石
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(40), 1f);
                        return true;
                    }
                }

                // _toggle08 turns on the fixed price. When it is on, the price must be at least
                // 10, and if a starting price is also set, the fixed price must be strictly
                // higher. For example, start 10 with fixed 10 is rejected, while start 9 with
                // fixed 10 is accepted.
                if (_toggle08.value)
                {
                    // An empty fixed price gets alert 41 before its minimum is checked.
                    if (Tools.isNull(_input_fixedPrice.value))
                    {
                        //请输入一口价
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(41), 1f);
                        return true;
                    }
                    // For example, a fixed price of 9 is refused with alert 42, while 10 passes
                    // this check.
                    if (Tools.str2int(_input_fixedPrice.value) < 10)
                    {
                        //一口价不得低于10钻石
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(42), 1f);
                        return true;
                    }
                    if (_toggle07.value && Tools.str2int(_input_initPrice.value) >= Tools.str2int(_input_fixedPrice.value))
                    {
                        //起始竞拍价格不得高于一口价
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(43), 1f);
                        return true;
                    }
                }

                // The listing fee is checked against Money, not Diamond. sale_cost is the value
                // last computed from the starting price.
                if (GameData.mainRole.Money < sale_cost)
                {
                    // Alert 44 is shown only when Money is below the fee; Money exactly equal to
                    // sale_cost passes.
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(44), 1f);
                    return true;
                }

                // Goods are sent only when an item is selected, and pets only when a pet is
                // selected. With no selection the tap does nothing after all the checks have
                // passed.
                if( _state_Second == STATE_Second._STATE_Sale_Goods )
                {
                    // SendAuctionGoods is called without arguments once _curObj is known to be
                    // set.
                    if (this._curObj != null)
                    {
                        SendAuctionGoods();
                    }
                }
                else if( _state_Second == STATE_Second._STATE_Sale_Pet )
                {
                    if (this._curPetObj != null)
                    {
                        // The selected sale pet's UILink holds the Pet itself in MySprite, and
                        // this cast depends on that.
                        Pet curPet = (Pet)this._curPetObj.GetComponent<UILink>().MySprite;
                        // A pet that has skills, or that wears equipment, cannot be listed. Each
                        // case has its own alert.
                        if (curPet.isHaveSkill())
                        {
                            // Skills are tested before equipment, so a pet that has both gets only
                            // alert 45.
                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(45), 1f);
                            return true;
                        }
                        if (curPet.isHaveEquip())
                        {
                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(46), 1f);
                            return true;
                        }
                        else
                        {
                            // Only the pet's Id is passed to SendAuctionPet as an argument.
                            this.SendAuctionPet(curPet.Id);
                        }
                    }
                }
            }
            return true;
        }

        //物品、宠物的详细信息
        else if( sender == obj_Btn_add ) //详细
        {
            // The add and reduce buttons both switch between the two pet property pages, so
            // exactly one of the two pages is shown.
            if (_obj_PetProperty02.activeSelf)
            {
                // If page 2 is showing, page 1 replaces it; otherwise page 2 is shown, which is
                // also what happens when neither page was visible.
                _obj_PetProperty02.SetActive(false);
                _obj_PetProperty01.SetActive(true);
            }
            else
            {
                _obj_PetProperty02.SetActive(true);
                _obj_PetProperty01.SetActive(false);
            }
            return true;
        }

        //宠物的属性百分比
        else if( sender == obj_Btn_reduce )
        {
            // This mirrors the add button but tests page 1 instead: if neither page was visible,
            // page 1 is shown here, where the add button would have shown page 2.
            if (_obj_PetProperty01.activeSelf)
            {
                _obj_PetProperty01.SetActive(false);
                _obj_PetProperty02.SetActive(true);
            }
            else
            {
                _obj_PetProperty01.SetActive(true);
                _obj_PetProperty02.SetActive(false);
            }
            return true;
        }

        //起拍价按钮
        else if ( sender == _toggle01.gameObject) 
        {
            // _toggle01 and _toggle02 can never both be off. Turning one off while the other is
            // already off turns it back on. _toggle07 and _toggle08 keep the same rule.
            if (!_toggle02.value)
            {
                // The value read here has already changed with the tap. For example, with
                // _toggle01 on and _toggle02 off, tapping _toggle01 leaves it on.
                _toggle01.value = true;
            }
            return true;
        }

        else if (sender == _toggle02.gameObject) {
            if (!_toggle01.value)
            {
                _toggle02.value = true;
            }
            return true;
        }

        else if (sender == _toggle04.gameObject) {
            // Each filter toggle enables or disables only the inputs that belong to it.
            if (_toggle04.value )
            {
                // The two boxes follow the toggle's new value on every tap, whichever way it went.
                _input03_box.enabled = true;
                _input04_box.enabled = true;
            }
            else
            {
                _input03_box.enabled = false;
                _input04_box.enabled = false;
            }
            return true;
        }

        else if (sender == _toggle05.gameObject) {
            // The quality + and - buttons are switched together here, so this toggle makes both
            // usable or neither.
            if ( _toggle05.value )
            {
                _btn_qualityAdd.isEnabled = true;
                _btn_qualityReduce.isEnabled = true;
            }
            else
            {
                _btn_qualityAdd.isEnabled = false;
                _btn_qualityReduce.isEnabled = false;
            }
            return true;
        }

        else if (sender == _toggle06.gameObject) {
            if (_toggle06.value )
            {
                _input05_box.enabled = true;
            }
            else
            {
                _input05_box.enabled = false;
            }
            return true;
        }

        else if (sender == _toggle07.gameObject) {
            // At least one of the two price types always stays on, as with _toggle01 and
            // _toggle02.
            if (!this._toggle08.value)
            {
                // _toggle07 is forced back on before its box is set, so the starting price box
                // stays enabled whenever _toggle08 is off.
                this._toggle07.value = true;
            }
            if (this._toggle07.value)
            {
                this._inputInit_box.enabled = true;
            }
            else
            {
                this._inputInit_box.enabled = false;
            }
            // Any change to the starting price toggle clears the starting price that was entered.
            this._input_initPrice.value = string.Empty;
            return true;
        }

        else if (sender == _toggle08.gameObject) {
            if (!this._toggle07.value)
            {
                // As with _toggle07, this keeps at least one of the two price toggles on.
                this._toggle08.value = true;
            }
            if (this._toggle08.value)
            {
                this._inputFixed_box.enabled = true;
            }
            else
            {
                this._inputFixed_box.enabled = false;
            }

            //更新寄售费
            if (!string.IsNullOrEmpty(this._input_initPrice.value))
            {
                // The fee is ten times the starting price: a starting price of 15 shows 150 and
                // stores sale_cost 150. With no starting price entered, neither the label nor
                // sale_cost changes here.
                _lab_sale_cost.text = Tools.GetTransitionNum((long)(Tools.str2int(_input_initPrice.value) * 10));
                // sale_cost, the int product, is what the listing button compares with Money; the
                // label shows the same product cast to long through GetTransitionNum.
                sale_cost = Tools.str2int(_input_initPrice.value) * 10;
            }
            
            // Any change to the fixed price toggle clears the fixed price that was entered.
            this._input_fixedPrice.value = string.Empty;
            return true;
        }

        else if (sender == _toggle09.gameObject) {
            if (_toggle09.value)
            {
                _btn_rareOtherAdd.isEnabled = true;
                _btn_rareOtherReduce.isEnabled = true;
            }
            else
            {
                _btn_rareOtherAdd.isEnabled = false;
                _btn_rareOtherReduce.isEnabled = false;
            }
            return true;
        }

        else if (sender == _toggle12.gameObject) {
            if (_toggle12.value)
            {
                _btn_startAdd.isEnabled = true;
                _btn_startReduce.isEnabled = true;
            }
            else
            {
                _btn_startAdd.isEnabled = false;
                _btn_startReduce.isEnabled = false;
            }
            return true;
        }

        else if (sender == _toggle10.gameObject) {
            if (_toggle10.value)
            {
                // _box_race follows _toggle10 here; the filter button re-enables it only in the
                // pet category.
                _box_race.enabled = true;
            }
            else
            {
                _box_race.enabled = false;
            }
            return true;
        }

        else if (sender == _toggle11.gameObject) {
            if (_toggle11.value)
            {
                _input12_box.enabled = true;
                _input13_box.enabled = true;
            }
            else
            {
                _input12_box.enabled = false;
                _input13_box.enabled = false;
            }
            return true;
        }

        else if (sender == _btn_qualityAdd.gameObject) 
        {
            // The quality, rarity and pet-star indexes each cycle through 0..5 and wrap in both
            // directions: + from 5 goes to 0 and - from 0 goes to 5. _qualityName_arr therefore
            // needs at least six entries.
            if (_qualityIndex < 5)
            {
                // For example, 4 becomes 5, and the next tap wraps 5 back to 0.
                _qualityIndex++;
            }
            else
            {
                _qualityIndex = 0;
            }
            _label_quality.text = _qualityName_arr[_qualityIndex];
            return true;
        }

        else if (sender == _btn_qualityReduce.gameObject) 
        {
            if (_qualityIndex > 0)
            {
                _qualityIndex--;
            }
            else
            {
                // From 0, a reduce tap jumps to 5, the last index.
                _qualityIndex = 5;
            }
            _label_quality.text = _qualityName_arr[_qualityIndex];
            return true;
        }

        else if (sender == _btn_rareOtherAdd.gameObject) 
        {
            if (_rareOtherIndex < 5)
            {
                // Rarity wraps like quality: 5 plus one gives 0.
                _rareOtherIndex++;
            }
            else
            {
                _rareOtherIndex = 0;
            }
            _label_rare_other.text = _qualityName_arr[_rareOtherIndex];
            return true;
        }

        else if (sender == _btn_rareOtherReduce.gameObject) 
        {
            if (_rareOtherIndex > 0)
            {
                _rareOtherIndex--;
            }
            else
            {
                // 0 minus one gives 5.
                _rareOtherIndex = 5;
            }
            _label_rare_other.text = _qualityName_arr[_rareOtherIndex];
            return true;
        }

        else if (sender == _btn_startAdd.gameObject) 
        {
            if (_petStartIndex < 5)
            {
                // The pet star index wraps the same way, from 5 to 0 going up.
                _petStartIndex++;
            }
            else
            {
                _petStartIndex = 0;
            }
            _label_pet_start.text = _qualityName_arr[_petStartIndex];
            return true;
        }

        else if (sender == _btn_startReduce.gameObject) 
        {
            if (_petStartIndex > 0)
            {
                _petStartIndex--;
            }
            else
            {
                // Going down, 0 wraps to 5.
                _petStartIndex = 5;
            }
            _label_pet_start.text = _qualityName_arr[_petStartIndex];
            return true;
        }
        
        else if (sender == _input_initPrice.gameObject) 
        {
            // curInputFlag records which price or quantity field was tapped last: 1 starting
            // price, 2 fixed price, 3 item bid, 4 equipment bid, 5 pet bid, 6 sale quantity.
            this.curInputFlag = 1;
            // No branch of OnMyClick reads curInputFlag; these branches only record which field
            // was tapped.
            return true;
        }
        else if (sender == _input_fixedPrice.gameObject) 
        {
            this.curInputFlag = 2;
            return true;
        }
        else if (sender == _input_bid.gameObject) 
        {
            this.curInputFlag = 3;
            return true;
        }
        else if (sender == _input_buyEquip_Bid.gameObject) 
        {
            this.curInputFlag = 4;
            return true;
        }
        else if (sender == _input_buyPet_Bid.gameObject)
        {
            this.curInputFlag = 5;
            return true;
        }        

        //购买物品、进行竞价、确认价格
        else if (sender.name.Equals("ImgBtn-item-confirmPrice")) 
        {
            // Goods and pets are never selected at the same time. Acting on goods clears the pet
            // selection, and the pet branches do the opposite.
            if (this._curObj != null)
            {
                // Clearing _curPetObj means a later pet action needs a pet to be picked again
                // first.
                this._curPetObj = null;
                
                // string.IsNullOrEmpty lets a value made only of spaces through to the parse
                // below.
                if (!string.IsNullOrEmpty(_input_bid.value))
                {
                    // The entry must carry a UILink; a missing one makes the .Goods access throw a
                    // NullReferenceException.
                    Goods curGoods = this._curObj.GetComponent<UILink>().Goods;
                    // Any id already in byBuyGoodsId blocks a new bid or purchase of that listing.
                    if (byBuyGoodsId != null)
                    {
                        // byBuyGoodsId is scanned in order, and the first matching id stops the
                        // tap with alert 46.
                        for (int i = 0; i < byBuyGoodsId.Length; i++)
                        {
                            if (curGoods.Id == byBuyGoodsId[i])
                            {
                                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(46), 1f);
                                return true;
                            }
                        }
                    }

                    // An entry that does not parse is passed on as whatever Tools.str2int returns.
                    // The bid amount is not compared here with the current price or the player's
                    // diamonds.
                    SendBidGoods(curGoods.Id, Tools.str2int(_input_bid.value));
                }
                else
                {
                    // An empty bid box gets alert 47 and nothing is sent.
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(47), 1f);
                }
            }
            return true;
        }

        //购买装备、进行竞价、确认价格
        else if (sender.name.Equals("ImgBtn-equip-confirmBuy")) 
        {
            // Same checks as the item bid, but the amount is read from the equipment dialog's own
            // bid box.
            if (this._curObj != null)
            {
                this._curPetObj = null;
                
                if (!string.IsNullOrEmpty(_input_buyEquip_Bid.value))
                {
                    Goods curGoods = this._curObj.GetComponent<UILink>().Goods;
                    if (byBuyGoodsId != null)
                    {
                        for (int i = 0; i < byBuyGoodsId.Length; i++)
                        {
                            if (curGoods.Id == byBuyGoodsId[i])
                            {
                                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(46), 1f);
                                return true;
                            }
                        }
                    }
                    // The equipment bid goes through the same SendBidGoods call as the item bid,
                    // with the goods Id.
                    SendBidGoods(curGoods.Id, Tools.str2int(_input_buyEquip_Bid.value));
                }
                else
                {
                    //请输入要竞拍物品的价格
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(47), 1f);
                }
            }
            return true;
        }

        //购买宠物、进行竞价、确认价格
        //获取出价金额
        else if (sender.name.Equals("ImgBtn-pet-confirmPrice")) 
        {
            // A pet bid uses the listing's AuctionId, not the pet's own id.
            if (this._curPetObj != null)
            {
                // Clearing _curObj keeps the goods selection from being acted on while a pet is
                // the target.
                this._curObj = null;
                
                if (!string.IsNullOrEmpty(_input_buyPet_Bid.value))
                {
                    PetItem curPetItem = this._curPetObj.GetComponent<UILink>().PetItem;

                    if (byBuyGoodsId != null)
                    {
                        for (int i = 0; i < byBuyGoodsId.Length; i++)
                        {
                            if (curPetItem.AuctionId == byBuyGoodsId[i])
                            {
                                UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(46), 1f);
                                return true;
                            }
                        }
                    }

                    // AuctionId is used both for the byBuyGoodsId check above and for the bid
                    // itself.
                    SendBidGoods(curPetItem.AuctionId, Tools.str2int(_input_buyPet_Bid.value));
                }
                else
                {
                    //请输入要竞拍物品的价格
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(47), 1f);
                }
            }
            return true;
        }

        //直接购买宠物
        else if (sender.name.Equals("ImgBtn-pet-Direct")) 
        {
            if (this._curPetObj != null)
            {
                this._curObj = null;
                
                PetItem curPetItem = this._curPetObj.GetComponent<UILink>().PetItem;
                // A null PetItem does nothing, and the tap is still reported as handled.
                if (curPetItem != null)
                {
                    // A fixed price of 0 or less means the pet cannot be bought outright. The
                    // player's diamonds must cover the whole fixed price.
                    if (curPetItem.FixedPrice > 0)
                    {
                        // For example, with FixedPrice 200, exactly 200 diamonds pass, while 199
                        // gives alert 48 and the dialog stays open.
                        if (GameData.mainRole.Diamond >= curPetItem.FixedPrice)
                        {
                            // The dialog is closed before the check against byBuyGoodsId, so a
                            // blocked purchase also closes it.
                            obj_buyPet.SetActive(false);

                            if (byBuyGoodsId != null)
                            {
                                for (int i = 0; i < byBuyGoodsId.Length; i++)
                                {
                                    if (curPetItem.AuctionId == byBuyGoodsId[i])
                                    {
                                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(46), 1f);
                                        return true;
                                    }
                                }
                            }

                            // Pets are bought with their AuctionId, the same id their bids and
                            // collect requests use.
                            this.SendDirectBuyGoods(curPetItem.AuctionId);
                        }
                        else
                        {
                            //您的钻石数量不足
                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(48), 1f);
                        }
                    }
                    else
                    {
                        //此宠物不允许直接购买
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(49), 1f);
                    }
                }
            }
            return true;
        }

        //直接购买物品
        else if (sender.name.Equals("ImgBtn-item-directBuy")) 
        {
            if (this._curObj != null)
            {
                this._curPetObj = null;
                
                Goods curGoods = this._curObj.GetComponent<UILink>().Goods;
                if (curGoods != null)
                {
                    // For goods, RawPrice is the fixed price, and 0 or less means no direct
                    // purchase is possible.
                    if (curGoods.RawPrice > 0)
                    {
                        // A RawPrice of 0 or less gives alert 49 before the role's diamonds are
                        // looked at.
                        if (GameData.mainRole.Diamond >= curGoods.RawPrice)
                        {
                            // Only obj_buyItem is closed here; the equipment branch closes
                            // obj_buyEquip instead.
                            obj_buyItem.SetActive(false);

                            if (byBuyGoodsId != null)
                            {
                                for (int i = 0; i < byBuyGoodsId.Length; i++)
                                {
                                    if (curGoods.Id == byBuyGoodsId[i])
                                    {
                                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(46), 1f);
                                        return true;
                                    }
                                }
                            }

                            // Goods are bought with their own Id, as in the bid branches.
                            this.SendDirectBuyGoods(curGoods.Id);
                        }
                        else
                        {
                            //您的钻石数量不足
                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(48), 1f);
                        }
                    }
                    else
                    {
                        //此物品不允许直接购买
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(49), 1f);
                    }
                }
            }
            return true;
        }

        //直接购买装备
        else if (sender.name.Equals("ImgBtn-equip-directBuy")) 
        {
            if (this._curObj != null)
            {
                this._curPetObj = null;
                
                Goods curGoods = this._curObj.GetComponent<UILink>().Goods;
                if (curGoods != null)
                {
                    if (curGoods.RawPrice > 0)
                    {
                        if (GameData.mainRole.Diamond >= curGoods.RawPrice)
                        {
                            // The equipment dialog closes before the byBuyGoodsId check, as in the
                            // item and pet branches.
                            obj_buyEquip.SetActive(false);

                            if (byBuyGoodsId != null)
                            {
                                for (int i = 0; i < byBuyGoodsId.Length; i++)
                                {
                                    if (curGoods.Id == byBuyGoodsId[i])
                                    {
                                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(46), 1f);
                                        return true;
                                    }
                                }
                            }
                            this.SendDirectBuyGoods(curGoods.Id);
                        }
                        else
                        {
                            //您的钻石数量不足
                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(48), 1f);
                        }
                    }
                    else
                    {
                        //此物品不允许直接购买
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(49), 1f);
                    }
                }
            }
            return true;
        }

        //购买商品收藏
        else if (sender == img_btn_CollectEquip.gameObject || sender == img_btn_CollectItem.gameObject) 
        {
            // The equipment and item collect buttons share this branch because both act on
            // _curObj.
            if (this._curObj != null)
            {
                this._curPetObj = null;
                
                Goods curGoods = this._curObj.GetComponent<UILink>().Goods;
                if (curGoods != null)
                {
                    // Collecting works as a toggle. An entry that is already collected is removed
                    // instead. A new entry is refused once collected goods plus collected pets
                    // reach maxCollect. When CollectGoods is null, no capacity check is made at
                    // all.
                    if (GameData.mainRole.CollectGoods != null)
                    {
                        for (int i = 0; i < GameData.mainRole.CollectGoods.Length; i++)
                        {
                            if (curGoods.Id == GameData.mainRole.CollectGoods[i].Id)
                            {
                                // Removing sends the cancel and returns at once, so the capacity
                                // check below applies only to adding.
                                this.SendCancelCollectGoods(curGoods.Id);
                                return true;
                            }
                        }

                        int count = 0;
                        if (GameData.mainRole.CollectPet != null)
                        {
                            count = GameData.mainRole.CollectPet.Count;
                        }
                        // For example, with maxCollect 20, fifteen collected goods and five
                        // collected pets give 20, so alert 50 refuses a new one.
                        count += GameData.mainRole.CollectGoods.Length;

                        if (count >= maxCollect)
                        {
                            //您的收藏夹已满
                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(50), 1f);
                            return true;
                        }
                    }

                    // Reached when CollectGoods is null, or when the item is new and the total is
                    // still below maxCollect.
                    SendCollectGoods(curGoods.Id);
                }
            }
            return true;
        }

        //购买宠物收藏
        else if (sender == img_btn_CollectPet.gameObject) 
        {
            if (this._curPetObj != null)
            {
                this._curObj = null;
                
                PetItem curPetItem = this._curPetObj.GetComponent<UILink>().PetItem;
                if (curPetItem != null)
                {
                    if (GameData.mainRole.CollectPet != null)
                    {
                        // Pets are matched by AuctionId and removed with the same cancel call that
                        // goods use.
                        for (int i = 0; i < GameData.mainRole.CollectPet.Count; i++)
                        {
                            // The scan stops at the first matching AuctionId and sends one cancel
                            // for it.
                            if (curPetItem.AuctionId == GameData.mainRole.CollectPet[i].AuctionId)
                            {
                                this.SendCancelCollectGoods(curPetItem.AuctionId);
                                return true;
                            }
                        }

                        int count = 0;
                        if (GameData.mainRole.CollectGoods != null)
                        {
                            count = GameData.mainRole.CollectGoods.Length;
                        }
                        // The pet count is added after the goods count, giving the same total as
                        // the goods branch.
                        count += GameData.mainRole.CollectPet.Count;

                        if (count >= maxCollect)
                        {
                            //您的收藏夹已满
                            UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(50), 1f);
                            return true;
                        }
                    }

                    // When CollectPet is null the pet is added with no capacity check, whatever
                    // CollectGoods holds.
                    SendCollectGoods(curPetItem.AuctionId);
                }
            }

            return true;
        }

        //点击人物装备按钮
        else if (sender == _obj_Btn_RoleEquip) 
        {
            // Tapping the category that is already active does nothing. _obj_Btn_preClick is
            // compared here, and each branch hands the sender on to ClickBtn.
            if (_obj_Btn_preClick != _obj_Btn_RoleEquip)
            {
                // Only one category panel is visible at a time. _obj_preObj holds the one shown
                // last.
                if (_obj_preObj)
                {
                    // Unity's bool test treats a destroyed object like null, so a panel that no
                    // longer exists is skipped.
                    _obj_preObj.SetActive(false);
                }
                _obj_RoleEquip.SetActive(true);
                // _obj_preObj now points to the equipment panel, which the next category button
                // hides.
                _obj_preObj = _obj_RoleEquip;

                _input01_box.enabled = true;
                _input02_box.enabled = true;
                // Same reordering as the filter button: the chosen part first, then the others in
                // their original order.
                if (_selectIndex_part >= 0)
                {
                    List<string> items = new List<string>();
                    items.Add(part[_selectIndex_part]);
                    for (int i = 0; i < part.Length; i++)
                    {
                        if (i != _selectIndex_part)
                        {
                            items.Add(part[i]);
                        }
                    }
                    _PopupList_part.items = items;
                    _PopupList_part.value = part[_selectIndex_part];
                    items = null;
                    SetPropertyName(_selectIndex_part);
                }
                if (_toggle04.value)
                {
                    _input03_box.enabled = true;
                    _input04_box.enabled = true;
                }
                if (_toggle05.value)
                {
                    _btn_qualityAdd.isEnabled = true;
                    _btn_qualityReduce.isEnabled = true;
                }
                if (_toggle06.value)
                {
                    _input05_box.enabled = true;
                }
                else
                {
                    // Unlike the filter button, this branch also disables _input05_box when
                    // _toggle06 is off.
                    _input05_box.enabled = false;
                }
                _label_quality.text = _qualityName_arr[_qualityIndex];
                // _selectBtnIndex 1 makes a later filter tap restore the equipment controls.
                _selectBtnIndex = 1;
                // goodType is 8 for equipment and 0 for pets. The goods category takes its popup's
                // type again.
                goodType = 8;
                // ClickBtn is called last, after _selectBtnIndex and goodType already hold the new
                // category.
                ClickBtn(sender);
            }
            return true;
        }

        //点击道具按钮
        else if (sender == _obj_Btn_Goods) 
        {
            if (_obj_Btn_preClick != _obj_Btn_Goods)
            {
                if (_obj_preObj)
                {
                    _obj_preObj.SetActive(false);
                }
                _obj_Goods.SetActive(true);
                _obj_preObj = _obj_Goods;
                if (_toggle06.value)
                {
                    _input05_box.enabled = true;
                }
                else
                {
                    _input05_box.enabled = false;
                }
                if (_toggle09.value)
                {
                    _btn_rareOtherAdd.isEnabled = true;
                    _btn_rareOtherReduce.isEnabled = true;
                }
                // The rarity label is refreshed from _rareOtherIndex, which keeps its value
                // between category switches.
                _label_rare_other.text = _qualityName_arr[_rareOtherIndex];
                _selectBtnIndex = 2;
                // Goods is the only category that resets a selection index, _selectIndex_Type,
                // before its type handler runs.
                _selectIndex_Type = -1;
                OnSelectGoodsType();
                ClickBtn(sender);
            }
            return true;
        }

        //点击宠物按钮
        else if (sender == _obj_Btn_Pet) 
        {
            if (_obj_Btn_preClick != _obj_Btn_Pet)
            {
                if (_obj_preObj)
                {
                    _obj_preObj.SetActive(false);
                }
                _obj_Pet.SetActive(true);
                _obj_preObj = _obj_Pet;
                if (_toggle06.value)
                {
                    _input05_box.enabled = true;
                }
                else
                {
                    _input05_box.enabled = false;
                }
                if (_toggle12.value)
                {
                    _btn_startAdd.isEnabled = true;
                    _btn_startReduce.isEnabled = true;
                }
                // The pet category does not touch _box_race here; only the filter button and
                // _toggle10 enable it.
                if (_toggle11.value)
                {
                    _input12_box.enabled = true;
                    _input13_box.enabled = true;
                }
                _label_pet_start.text = _qualityName_arr[_petStartIndex];
                _selectBtnIndex = 3;
                // goodType 0 marks the pet category, as 8 marks equipment.
                goodType = 0;
                ClickBtn(sender);
            }
            return true;
        }

        //拍卖或者购买时的  + 、 -  按钮
        else if (sender == btn_addNum.gameObject) 
        {
            // The quantity can grow only while it is below the stack count, and it never drops
            // below 1. Without a selected item, both buttons reset it to "1".
            if (this._curObj != null && this._curObj.GetComponent<UILink>() != null && this._curObj.GetComponent<UILink>().Goods != null)
            {
                Goods curGoods = this._curObj.GetComponent<UILink>().Goods;

                // The text is parsed again on each tap, so a typed value is the starting point.
                // For example, with a stack of 5, quantity 4 becomes 5, and at 5 alert 51 is
                // shown.
                if ( curGoods.Count > Tools.str2int(input_saleNum.value) )
                {
                    input_saleNum.value = (Tools.str2int(input_saleNum.value) + 1) + "";
                }
                else
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(51), 1f);
                }
            }
            else
            {
                // With nothing selected, or an entry without Goods, the quantity is reset to 1.
                input_saleNum.value = "1";
            }
            return true;
        }

        else if (sender == btn_reduceNum.gameObject) 
        {
            if (this._curObj != null && this._curObj.GetComponent<UILink>() != null && this._curObj.GetComponent<UILink>().Goods != null)
            {
                Goods curGoods = this._curObj.GetComponent<UILink>().Goods;

                // For example, 2 becomes 1, and at 1 alert 52 is shown.
                if (Tools.str2int(input_saleNum.value) > 1)
                {
                    input_saleNum.value = (Tools.str2int(input_saleNum.value) - 1) + "";
                }
                else
                {
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(52), 1f);
                }
            }
            else
            {
                input_saleNum.value = "1";
            }
            return true;
        }

        else if (sender == input_saleNum.gameObject) 
        {
            // This branch records the flag but does not return, so it reaches the final return
            // false, unlike the other input flags.
            this.curInputFlag = 6;
        }

        else
        {
            //+
            if (sender.name.StartsWith("Btn-add"))
            {
                // Buy-tab paging uses buyCurPage and buyTotalPage, while the sale and auction tabs
                // page with _curPage and _totalPage.
                if (_state == STATE_AuctionUI._STATE_Buy)
                {
                    // Buy-tab pages come from the server through structFilterJsonData. The other
                    // tabs page through entries that are already built.
                    if (this.buyCurPage < this.buyTotalPage)
                    {
                        // For example, page 2 of 4 becomes 3 and a new query is sent; at page 4 of
                        // 4 alert 53 appears instead.
                        this.buyCurPage++;
                        structFilterJsonData();
                        _lab_pageNum.text = "页 " + buyCurPage + "/" + buyTotalPage;
                    }
                    else
                    {
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(53), 1f);
                    }
                }
                else
                {
                    // One pair of counters, _curPage and _totalPage, serves both the sale and the
                    // auction lists.
                    if (this._curPage < this._totalPage)
                    {
                        if (_state == STATE_AuctionUI._STATE_Sale)
                        {
                            if (_state_Second == STATE_Second._STATE_Sale_Goods)
                            {
                                this._curPage++;
                                // Sale pages hold 12 entries and auction pages hold 6. The first
                                // entry of page p sits at index (p - 1) * size, so page 3 of sale
                                // goods starts at index 24. That entry becomes the current
                                // selection.
                                this.SetActive_obj_forPage(this._SaleGoods, this._curPage, 12);

                                // With a null or empty list, the page number still moves and the
                                // label still changes, but nothing is selected.
                                if (this._SaleGoods != null && this._SaleGoods.Count > 0)
                                {
                                    // An entry without a UILink is an empty slot, so the selection
                                    // marker is hidden instead.
                                    if (this._SaleGoods[(_curPage - 1) * 12].GetComponent<UILink>() != null)
                                    {
                                        // The new page's first entry becomes _curObj; _curPetObj
                                        // is left as it was in this path.
                                        this._curObj = this._SaleGoods[(_curPage - 1) * 12];
                                        UpdateInfo(this._curObj);
                                        UpdateSaleGoodsInfo(this._curObj);
                                    }
                                    else
                                    {
                                        _obj_Ani.SetActive(false);
                                    }
                                }
                            }
                            else if (_state_Second == STATE_Second._STATE_Sale_Pet)
                            {
                                this._curPage++;
                                this.SetActive_obj_forPage(this._SalePets, this._curPage, 12);

                                if (this._SalePets != null && this._SalePets.Count > 0)
                                {
                                    if (this._SalePets[(_curPage - 1) * 12].GetComponent<UILink>() != null)
                                    {
                                        // _curPetObj is taken before the MySprite test, so an
                                        // empty slot still becomes the selection; only the marker
                                        // is hidden.
                                        this._curPetObj = this._SalePets[(_curPage - 1) * 12];
                                        // A sale pet slot with no MySprite is empty, so the marker
                                        // is hidden.
                                        if (this._SalePets[(_curPage - 1) * 12].GetComponent<UILink>().MySprite != null)
                                        {
                                            _obj_Ani.SetActive(true);
                                            // The marker is placed at the entry's position with z
                                            // set to -2.
                                            _obj_Ani.transform.localPosition = Tools.GetVector3(_curPetObj.transform.localPosition.x, _curPetObj.transform.localPosition.y, -2f);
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
                                }
                            }
                        }
                        else if (_state == STATE_AuctionUI._STATE_Auction)
                        {
                            // Auction paging does not check _state_Second, so it pages
                            // _AuctionGoods six at a time; page 2 starts at index 6.
                            this._curPage++;
                            this.SetActive_obj_forPage(this._AuctionGoods, this._curPage, 6);

                            if (this._AuctionGoods != null && this._AuctionGoods.Count > 0)
                            {
                                if (this._AuctionGoods[(_curPage - 1) * 6].GetComponent<UILink>() != null)
                                {
                                    // An auction entry holds either a PetItem or Goods. A pet
                                    // whose details have not been loaded is requested first (type
                                    // 1) instead of being shown straight away.
                                    if (this._AuctionGoods[(_curPage - 1) * 6].GetComponent<UILink>().PetItem != null) 
                                    {
                                        this._curPetObj = this._AuctionGoods[(_curPage - 1) * 6];
                                        this._curObj = null;

                                        PetItem petGoods = this._curPetObj.GetComponent<UILink>().PetItem;
                                        if (petGoods.Pet == null)
                                        {
                                            // The request carries the listing's AuctionId, not a
                                            // pet id.
                                            this.SendPetDetailInfo(petGoods.AuctionId, 1);
                                        }
                                        else
                                        {
                                            UpdateAuctionPetInfo(_curPetObj);
                                        }
                                    }
                                    else if (this._AuctionGoods[(_curPage - 1) * 6].GetComponent<UILink>().Goods != null) 
                                    {
                                        this._curObj = this._AuctionGoods[(_curPage - 1) * 6];
                                        this._curPetObj = null;
                                        // uIRole03 is hidden whenever goods rather than a pet
                                        // become the auction selection.
                                        uIRole03.Show(false);
                                        UpdateAuctionGoodsInfo(_curObj);
                                    }
                                }
                                else
                                {
                                    _obj_Ani.SetActive(false);
                                }
                            }
                        }
                        // The page label is updated only after a page has actually changed.
                        _lab_pageNum.text = "页 " + _curPage + "/" + _totalPage;
                    }
                    else
                    {
                        // At the last page, alert 53 is shown and the counters stay as they are.
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(53), 1f);
                    }
                }
                return true;
            }

            //-
            else if (sender.name.StartsWith("Btn-reduce"))
            {
                if (_state == STATE_AuctionUI._STATE_Buy)
                {
                    // Pages start at 1, and going below page 1 shows an alert instead of wrapping.
                    if (this.buyCurPage > 1)
                    {
                        // For example, page 3 becomes 2 and the query is rebuilt; at page 1 alert
                        // 54 appears instead.
                        this.buyCurPage--;
                        structFilterJsonData();
                        _lab_pageNum.text = "页 " + buyCurPage + "/" + buyTotalPage;
                    }
                    else
                    {
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(54), 1f);
                    }
                }
                else
                {
                    if (this._curPage > 1)
                    {
                        if (_state == STATE_AuctionUI._STATE_Sale)
                        {

                            if (_state_Second == STATE_Second._STATE_Sale_Goods)
                            {
                                // Going back applies the same 12-per-page rule; moving from page 2
                                // to page 1 selects index 0.
                                this._curPage--;
                                this.SetActive_obj_forPage(this._SaleGoods, this._curPage, 12);

                                if (this._SaleGoods != null && this._SaleGoods.Count > 0)
                                {
                                    if (this._SaleGoods[(_curPage - 1) * 12].GetComponent<UILink>() != null)
                                    {
                                        this._curObj = this._SaleGoods[(_curPage - 1) * 12];
                                        UpdateInfo(this._curObj);
                                        UpdateSaleGoodsInfo(this._curObj);
                                    }
                                    else
                                    {
                                        _obj_Ani.SetActive(false);
                                    }
                                }
                            }
                            else if (_state_Second == STATE_Second._STATE_Sale_Pet)
                            {
                                this._curPage--;
                                this.SetActive_obj_forPage(this._SalePets, this._curPage, 12);

                                if (this._SalePets != null && this._SalePets.Count > 0)
                                {
                                    if (this._SalePets[(_curPage - 1) * 12].GetComponent<UILink>() != null)
                                    {
                                        this._curPetObj = this._SalePets[(_curPage - 1) * 12];
                                        // As when paging forward, an entry without MySprite hides
                                        // the marker but stays selected.
                                        if (this._curPetObj.GetComponent<UILink>().MySprite != null)
                                        {
                                            _obj_Ani.SetActive(true);
                                            _obj_Ani.transform.localPosition = Tools.GetVector3(_curPetObj.transform.localPosition.x, _curPetObj.transform.localPosition.y, -2f);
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
                                }
                            }
                        }
                        else if (_state == STATE_AuctionUI._STATE_Auction)
                        {
                            // Going from page 3 back to page 2 selects index 6 of _AuctionGoods.
                            this._curPage--;
                            this.SetActive_obj_forPage(this._AuctionGoods, this._curPage, 6);

                            if (this._AuctionGoods != null && this._AuctionGoods.Count > 0)
                            {
                                if (this._AuctionGoods[(_curPage - 1) * 6].GetComponent<UILink>() != null)
                                {
                                    if (this._AuctionGoods[(_curPage - 1) * 6].GetComponent<UILink>().PetItem != null) 
                                    {
                                        this._curPetObj = this._AuctionGoods[(_curPage - 1) * 6];
                                        this._curObj = null;

                                        PetItem petGoods = this._curPetObj.GetComponent<UILink>().PetItem;
                                        if (petGoods.Pet == null)
                                        {
                                            this.SendPetDetailInfo(petGoods.AuctionId, 1);
                                        }
                                        else
                                        {
                                            UpdateAuctionPetInfo(_curPetObj);
                                        }
                                    }
                                    else if (this._AuctionGoods[(_curPage - 1) * 6].GetComponent<UILink>().Goods != null) 
                                    {
                                        this._curObj = this._AuctionGoods[(_curPage - 1) * 6];
                                        this._curPetObj = null;
                                        uIRole03.Show(false);
                                        UpdateAuctionGoodsInfo(_curObj);
                                    }
                                }
                                else
                                {
                                    _obj_Ani.SetActive(false);
                                }
                            }
                        }
                        // The label shows the new page only after the counter has changed.
                        _lab_pageNum.text = "页 " + _curPage + "/" + _totalPage;
                    }
                    else
                    {
                        UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(54), 1f);
                    }
                }
                return true;
            }
            
            else if (sender.name.StartsWith("Item")) 
            {
                if (_state == STATE_AuctionUI._STATE_Buy)
                {
                    // In the buy tab the tapped entry is found by reference in the list. Only the
                    // first match is used (break).
                    for (int i = 0; this._BuyGoodsOrPet != null && i < this._BuyGoodsOrPet.Count; ++i)
                    {
                        // Entries are compared by reference and null slots are skipped, so an Item
                        // name outside this list does nothing.
                        if (this._BuyGoodsOrPet[i] != null && sender == this._BuyGoodsOrPet[i])
                        {
                            if (this._BuyGoodsOrPet[i].GetComponent<UILink>() != null)
                            {
                                if (this._BuyGoodsOrPet[i].GetComponent<UILink>().Goods != null)
                                {
                                    // Goods and pets in the buy list are told apart by which
                                    // UILink field is set, and Goods is tested first.
                                    this._curObj = this._BuyGoodsOrPet[i];
                                    this._curPetObj = null;
                                    Goods curGoods = this._BuyGoodsOrPet[i].GetComponent<UILink>().Goods;
                                    if (curGoods != null)
                                    {
                                        // The icon is loaded once. It is used for the item icon,
                                        // or for the left slot of the equipment comparison.
                                        UnityEngine.Texture curTexture = Tools.Load(curGoods.GetIcon(), typeof(UnityEngine.Texture)) as UnityEngine.Texture;
                                        //显示物品
                                        if (curGoods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
                                        {
                                            // Equipment opens obj_buyEquip; every other goods type
                                            // goes to obj_buyItem further down.
                                            obj_buyEquip.SetActive(true);
                                            //显示人物
                                            if (_modelPath.Equals(RoleBase.GetRoleModelPath(GameData.mainRole.Number)))
                                            {
                                                // The model is loaded again only when the role's
                                                // model path differs from the one loaded last;
                                                // otherwise the loaded model is simply shown.
                                                uIRole01.Show(true);
                                            }
                                            else
                                            {
                                                _modelPath = RoleBase.GetRoleModelPath(GameData.mainRole.Number);
                                                LoadRoleModel();
                                            }


                                            // 横向纵向显示价格
                                            if (curGoods.RawPrice > 0 && curGoods.BuyPrice > 0)
                                            {
                                                // With both prices, the fixed-price button sits at x
                                                // 190 and the bid button at x 370; with only one
                                                // price, that button alone sits at x 300.
                                                _label_buyEquip_curPrice.text = curGoods.BuyPrice + "";
                                                _label_buyEquip_endPrice.text = curGoods.RawPrice + "";
                                                img_btn_bidEquip.SetActive(true);
                                                img_btn_endEquip.SetActive(true);
                                                img_btn_endEquip.transform.localPosition = Tools.GetVector3(190f, img_btn_endEquip.transform.localPosition.y, 0);
                                                img_btn_bidEquip.transform.localPosition = Tools.GetVector3(370f, img_btn_bidEquip.transform.localPosition.y, 0);
                                            }
                                            else if (curGoods.RawPrice > 0)
                                            {
                                                _label_buyEquip_curPrice.text = "— —";
                                                _label_buyEquip_endPrice.text = curGoods.RawPrice + "";
                                                // A listing with only a fixed price hides the bid
                                                // button.
                                                img_btn_bidEquip.SetActive(false);
                                                img_btn_endEquip.SetActive(true);
                                                img_btn_endEquip.transform.localPosition = Tools.GetVector3(300f, img_btn_endEquip.transform.localPosition.y, 0);
                                            }
                                            else if (curGoods.BuyPrice > 0)
                                            {
                                                // When neither price is above 0, none of the three
                                                // cases runs, so the labels and buttons keep
                                                // whatever the previous listing set.
                                                _label_buyEquip_curPrice.text = curGoods.BuyPrice+ "";
                                                _label_buyEquip_endPrice.text = "— —";
                                                img_btn_endEquip.SetActive(false);
                                                img_btn_bidEquip.SetActive(true);
                                                img_btn_bidEquip.transform.localPosition = Tools.GetVector3(300f, img_btn_bidEquip.transform.localPosition.y, 0);
                                            }
                                            // The role's diamonds are shown beside the prices.
                                            _label_buyEquip_curAsset.text = GameData.mainRole.Diamond + "";
                                            _texture_buyEquip01.mainTexture = curTexture;
                                            label_buyEquip_name01.text = curGoods.GoodsName;
                                            // The cast relies on the goods type having just been
                                            // checked as _GOODS_TYPE_Equip_Common.
                                            Equip_Com curEquip = (Equip_Com)curGoods;
                                            byte[] professions = null;
                                            // Equipment whose details have not been loaded is
                                            // requested with type 2. Professions and stat lines
                                            // are only drawn once the details are present.
                                            if (curEquip.HaveDetailInfo)
                                            {
                                                professions = curEquip.GetProfessions();
                                                if (professions != null)
                                                {
                                                    label_buyEquip_profession01.text = LabelProfession(professions);
                                                    // The old stat lines are destroyed before new ones
                                                    // are added, so stats from the previous item do not
                                                    // stack up.
                                                    for (int j = 0; j < trans_left_parent.childCount; j++)
                                                    {
                                                        // Unity destroys objects at the end of the frame, so
                                                        // childCount does not shrink during the loop and
                                                        // every old line is visited.
                                                        Destroy(trans_left_parent.GetChild(j).gameObject);
                                                    }
                                                    BagUI.GetEquipLine(curEquip, trans_left_parent.gameObject, obj_equipInfo, obj_content, -208, -23);
                                                }
                                            }
                                            else
                                            {
                                                // The level labels, slot comparison and collect
                                                // state below are still filled while the details
                                                // request is out.
                                                SendPetDetailInfo(curEquip.Id, 2);
                                            }
                                            if (GameData.mainRole.Lv >= curEquip.NeedLv)
                                            {
                                                label_buyEquip_lv01.text = curEquip.NeedLv + "级";
                                            }
                                            else
                                            {
                                                label_buyEquip_lv01.text = curEquip.NeedLv + "级";
                                            }
                                            // The equipped item in the same slot is compared. When
                                            // slot 3 is empty, the last equipment slot is used
                                            // instead.
                                            int type = curEquip.GetSytle();
                                            // GetSytle gives the index into Equips. For example,
                                            // an item whose style is 3, with slot 3 empty, is
                                            // compared with the item in the last slot.
                                            Equip equipUp = GameData.mainRole.Equips[type];
                                            if (equipUp == null && type == 3)
                                            {
                                                equipUp = GameData.mainRole.Equips[GameData.mainRole.Equips.Length - 1];
                                            }
                                            // With an equipped item, both sides are shown. Without
                                            // one, the new item is moved to x 90 and the right
                                            // side and divider are hidden.
                                            if (equipUp != null)
                                            {
                                                // With an item to compare, the left side is set back
                                                // to x 0.
                                                obj_left_equip.transform.localPosition = UnityEngine.Vector3.zero;
                                                obj_right_equip.SetActive(true);
                                                obj_line.gameObject.SetActive(true);
                                                // curTexture is reused for the equipped item's icon.
                                                curTexture = Tools.Load(equipUp.GetIcon(), typeof(UnityEngine.Texture)) as UnityEngine.Texture;
                                                texture_buyEquip02.mainTexture = curTexture;
                                                label_buyEquip_name02.text = equipUp.GoodsName;
                                                // curEquip points to the equipped item from here on,
                                                // so the level label below belongs to the right
                                                // side.
                                                curEquip = (Equip_Com)equipUp;
                                                // Stat lines for the right side are rebuilt only
                                                // when the equipped item has professions.
                                                professions = equipUp.GetProfessions();
                                                if (professions != null)
                                                {
                                                    label_buyEquip_profession02.text = LabelProfession(professions);
                                                    for (int j = 0; j < trans_right_parent.childCount; j++)
                                                    {
                                                        Destroy(trans_right_parent.GetChild(j).gameObject);
                                                    }
                                                    BagUI.GetEquipLine(equipUp, trans_right_parent.gameObject, obj_equipInfo, obj_content, -208, -23);
                                                }
                                                if (GameData.mainRole.Lv >= curEquip.NeedLv)
                                                {
                                                    label_buyEquip_lv02.text = curEquip.NeedLv + "级";
                                                }
                                                else
                                                {
                                                    label_buyEquip_lv02.text = curEquip.NeedLv + "级";
                                                }
                                            }
                                            else
                                            {
                                                obj_left_equip.transform.localPosition = Tools.GetVector3(90f, 0, 0);
                                                obj_right_equip.SetActive(false);
                                                obj_line.gameObject.SetActive(false);
                                            }

                                             //显示收藏状态
                                            bool isBreak = false;
                                            if (GameData.mainRole.CollectGoods != null)
                                            {
                                                for (int i2 = 0; i2 < GameData.mainRole.CollectGoods.Length; i2++)
                                                {
                                                    if (curGoods.Id == GameData.mainRole.CollectGoods[i2].Id)
                                                    {
                                                        // A match sets the collected sprite and returns at
                                                        // once, which also skips the break that ends the
                                                        // outer search.
                                                        img_btn_CollectEquip.normalSprite = "mainmenubtn_faved";
                                                        isBreak = true;
                                                        return true;
                                                    }
                                                }
                                            }
                                            if (!isBreak)
                                            {
                                                // Otherwise the collect button shows its uncollected
                                                // sprite.
                                                img_btn_CollectEquip.normalSprite = "mainmenubtn_fav";
                                            }
                                        }
                                        else
                                        {
                                            // Non-equipment goods use the smaller item dialog.
                                            obj_buyItem.SetActive(true);
                                            //横向纵向显示价格
                                            if (curGoods.RawPrice > 0 && curGoods.BuyPrice > 0)
                                            {
                                                _label_buyItem_endPrice.text = curGoods.RawPrice + "";
                                                _label_buyItem_curPrice.text = curGoods.BuyPrice + "";
                                                img_btn_endItem.SetActive(true);
                                                img_btn_bidItem.SetActive(true);
                                                // Items use x -80 and 80 when both prices exist, and
                                                // x 0 for a single button.
                                                img_btn_endItem.transform.localPosition = Tools.GetVector3(-80f, img_btn_endItem.transform.localPosition.y, 0);
                                                img_btn_bidItem.transform.localPosition = Tools.GetVector3(80f, img_btn_bidItem.transform.localPosition.y, 0);
                                            }
                                            else if (curGoods.RawPrice > 0)
                                            {
                                                _label_buyItem_curPrice.text = "— —";
                                                _label_buyItem_endPrice.text = curGoods.RawPrice + "";
                                                img_btn_bidItem.SetActive(false);
                                                img_btn_endItem.SetActive(true);
                                                img_btn_endItem.transform.localPosition = Tools.GetVector3(0f, img_btn_endItem.transform.localPosition.y, 0);
                                            }
                                            else if (curGoods.BuyPrice > 0)
                                            {
                                                _label_buyItem_curPrice.text = curGoods.BuyPrice + "";
                                                _label_buyItem_endPrice.text = "— —";
                                                img_btn_endItem.SetActive(false);
                                                img_btn_bidItem.SetActive(true);
                                                img_btn_bidItem.transform.localPosition = Tools.GetVector3(0f, img_btn_bidItem.transform.localPosition.y, 0);
                                            }
                                            // Name, note, diamonds and icon are filled after the
                                            // price layout.
                                            _label_buyItem_name.text = curGoods.GoodsName;
                                            _label_buyItem_note.text = curGoods.Note;
                                            _label_buyItem_curAsset.text = GameData.mainRole.Diamond + "";
                                            _texture_buyItem_icon.mainTexture = curTexture;

                                            // The role model is only shown for equipment, so it is
                                            // hidden for ordinary items.
                                            uIRole01.Show(false);
                                            //判断收藏状态
                                            bool isBreak = false;
                                            if (GameData.mainRole.CollectGoods != null)
                                            {
                                                for (int i2 = 0; i2 < GameData.mainRole.CollectGoods.Length; i2++)
                                                {
                                                    if (curGoods.Id == GameData.mainRole.CollectGoods[i2].Id)
                                                    {
                                                        // The item's collected state is shown the same way
                                                        // as equipment's, on img_btn_CollectItem.
                                                        img_btn_CollectItem.normalSprite = "mainmenubtn_faved";
                                                        isBreak = true;
                                                        return true;
                                                    }
                                                }
                                            }
                                            if (!isBreak)
                                            {
                                                img_btn_CollectItem.normalSprite = "mainmenubtn_fav";
                                            }
                                        }
                                    }
                                }
                                else if (this._BuyGoodsOrPet[i].GetComponent<UILink>().PetItem != null)
                                {
                                    // A pet entry is selected and its dialog opened before its
                                    // details are known.
                                    this._curPetObj = this._BuyGoodsOrPet[i];
                                    this._curObj = null;
                                    obj_buyPet.SetActive(true);
                                    PetItem curPetItem = this._BuyGoodsOrPet[i].GetComponent<UILink>().PetItem;
                                    
                                    //横向纵向显示价格
                                    if (curPetItem.FixedPrice > 0 && curPetItem.CurPrice > 0)
                                    {
                                        // Pets use FixedPrice and CurPrice in place of RawPrice
                                        // and BuyPrice, with the same x positions as equipment.
                                        _label_buyPet_curPrice.text = curPetItem.CurPrice + "";
                                        _label_buyPet_endPrice.text = curPetItem.FixedPrice + "";
                                        img_btn_bidPet.SetActive(true);
                                        img_btn_endPet.SetActive(true);
                                        img_btn_endPet.transform.localPosition = Tools.GetVector3(190f, img_btn_endPet.transform.localPosition.y, 0);
                                        img_btn_bidPet.transform.localPosition = Tools.GetVector3(370f, img_btn_bidPet.transform.localPosition.y, 0);
                                    }
                                    else if (curPetItem.FixedPrice > 0)
                                    {
                                        _label_buyPet_curPrice.text = "— —";
                                        _label_buyPet_endPrice.text = curPetItem.FixedPrice + "";
                                        img_btn_bidPet.SetActive(false);
                                        img_btn_endPet.SetActive(true);
                                        img_btn_endPet.transform.localPosition = Tools.GetVector3(300f, img_btn_endPet.transform.localPosition.y, 0);
                                    }
                                    else if (curPetItem.CurPrice > 0)
                                    {
                                        _label_buyPet_curPrice.text = curPetItem.CurPrice + "";
                                        _label_buyPet_endPrice.text = "— —";
                                        img_btn_endPet.SetActive(false);
                                        img_btn_bidPet.SetActive(true);
                                        img_btn_bidPet.transform.localPosition = Tools.GetVector3(300f, img_btn_bidPet.transform.localPosition.y, 0);
                                    }
                                    _label_buyPet_curAsset.text = GameData.mainRole.Diamond + "";

                                    // Pet details are requested once (type 1). When they are
                                    // already loaded, they are shown straight away.
                                    if (curPetItem.Pet == null)
                                    {
                                        // The request goes out while the dialog is already open
                                        // and its prices filled, and the collect state below is
                                        // still set in the same tap.
                                        this.SendPetDetailInfo(curPetItem.AuctionId, 1);
                                    }
                                    else
                                    {
                                        UpdateBuyPetInfo(curPetItem.Pet);
                                    }

                                    bool isBreak = false;
                                    if (GameData.mainRole.CollectPet != null)
                                    {
                                        for (int i2 = 0; i2 < GameData.mainRole.CollectPet.Count; i2++)
                                        {
                                            if (curPetItem.AuctionId == GameData.mainRole.CollectPet[i2].AuctionId)
                                            {
                                                // A collected pet sets the collected sprite and
                                                // returns at once.
                                                img_btn_CollectPet.normalSprite = "mainmenubtn_faved";
                                                isBreak = true;
                                                return true;
                                            }
                                        }
                                    }
                                    if (!isBreak)
                                    {
                                        img_btn_CollectPet.normalSprite = "mainmenubtn_fav";
                                    }
                                }
                            }
                            // break ends the search after the tapped entry, even if its UILink
                            // held neither Goods nor a PetItem.
                            break;
                        }
                    }
                }
                else if (_state == STATE_AuctionUI._STATE_Sale)
                {
                    // In the sale tab, only the goods sub-tab reacts to Item names.
                    if (_state_Second == STATE_Second._STATE_Sale_Goods)
                    {
                        // Tapping the goods entry that is already selected does not refresh it.
                        if (sender != this._curObj)
                        {
                            if( this._SaleGoods != null )
                            {
                                for (int i = 0; i < this._SaleGoods.Count; ++i)
                                {
                                    if (this._SaleGoods[i] != null && sender == this._SaleGoods[i])
                                    {
                                        if (this._SaleGoods[i].GetComponent<UILink>() != null)
                                        {
                                            this._curObj = this._SaleGoods[i];
                                            this._curPetObj = null;
                                            // UpdateSaleGoodsInfo is called without UpdateInfo
                                            // here, while the paging branches call both.
                                            UpdateSaleGoodsInfo(this._curObj);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (_state == STATE_AuctionUI._STATE_Auction)
                {
                    if (_state_Second == STATE_Second._STATE_Auction_Center)
                    {
                        for (int i = 0; this._AuctionGoods != null && i < this._AuctionGoods.Count; ++i)
                        {
                            if (sender == this._AuctionGoods[i])
                            {
                                // Entries in the auction lists are used without a UILink null
                                // check, so each one must carry a UILink or a
                                // NullReferenceException is thrown.
                                if (this._AuctionGoods[i].GetComponent<UILink>().PetItem != null) 
                                {
                                    this._curPetObj = this._AuctionGoods[i];
                                    this._curObj = null;

                                    PetItem curPetItem = this._curPetObj.GetComponent<UILink>().PetItem;
                                    if (curPetItem.Pet == null)
                                    {
                                        this.SendPetDetailInfo(curPetItem.AuctionId, 1);
                                    }
                                    else
                                    {
                                        UpdateAuctionPetInfo(_curPetObj);
                                    }

                                }
                                else if (this._AuctionGoods[i].GetComponent<UILink>().Goods != null) 
                                {
                                    this._curObj = this._AuctionGoods[i];
                                    this._curPetObj = null;
                                    uIRole03.Show(false);
                                    Goods curGoods = this._AuctionGoods[i].GetComponent<UILink>().Goods;
                                    // Equipment without loaded details is requested first (type
                                    // 2). Other goods are shown at once.
                                    if( curGoods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common && !curGoods.HaveDetailInfo)
                                    {
                                        this.SendPetDetailInfo(curGoods.Id, 2);
                                    }
                                    else
                                    {
                                        UpdateAuctionGoodsInfo(_curObj);
                                    }
                                }
                                break;
                            }
                        }
                    }
                    else if (_state_Second == STATE_Second._STATE_Auction_Price)
                    {
                        for (int i = 0; this._BidCenterGoods != null && i < this._BidCenterGoods.Count; ++i)
                        {
                            if (sender == this._BidCenterGoods[i])
                            {
                                // The bid list is handled exactly like the auction centre, but the
                                // search runs over _BidCenterGoods.
                                if (this._BidCenterGoods[i].GetComponent<UILink>().PetItem != null) 
                                {
                                    this._curPetObj = this._BidCenterGoods[i];
                                    this._curObj = null;

                                    PetItem curPetItem = this._curPetObj.GetComponent<UILink>().PetItem;
                                    if (curPetItem.Pet == null)
                                    {
                                        this.SendPetDetailInfo(curPetItem.AuctionId, 1);
                                    }
                                    else
                                    {
                                        UpdateAuctionPetInfo(_curPetObj);
                                    }

                                }
                                else if (this._BidCenterGoods[i].GetComponent<UILink>().Goods != null) 
                                {
                                    this._curObj = this._BidCenterGoods[i];
                                    this._curPetObj = null;
                                    uIRole03.Show(false);
                                    Goods curGoods = this._BidCenterGoods[i].GetComponent<UILink>().Goods;
                                    if( curGoods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common && !curGoods.HaveDetailInfo)
                                    {
                                        this.SendPetDetailInfo(curGoods.Id, 2);
                                    }
                                    else
                                    {
                                        UpdateAuctionGoodsInfo(_curObj);
                                    }
                                }
                                break;
                            }
                        }
                    }
                    //收藏莱单
                    else if (_state_Second == STATE_Second._STATE_Auction_Collect)
                    {
                        for (int i = 0; this._CollectGoods != null && i < this._CollectGoods.Count; ++i)
                        {
                            if (sender == this._CollectGoods[i])
                            {
                                // Collected entries follow the same rules, with the search running
                                // over _CollectGoods.
                                if (this._CollectGoods[i].GetComponent<UILink>().PetItem != null) 
                                {
                                    this._curPetObj = this._CollectGoods[i];
                                    this._curObj = null;

                                    PetItem curPetItem = this._curPetObj.GetComponent<UILink>().PetItem;
                                    if (curPetItem.Pet == null)
                                    {
                                        this.SendPetDetailInfo(curPetItem.AuctionId, 1);
                                    }
                                    else
                                    {
                                        UpdateAuctionPetInfo(_curPetObj);
                                    }

                                }
                                else if (this._CollectGoods[i].GetComponent<UILink>().Goods != null) 
                                {
                                    this._curObj = this._CollectGoods[i];
                                    this._curPetObj = null;
                                    uIRole03.Show(false);
                                    Goods curGoods = this._CollectGoods[i].GetComponent<UILink>().Goods;
                                    if( curGoods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common && !curGoods.HaveDetailInfo)
                                    {
                                        this.SendPetDetailInfo(curGoods.Id, 2);
                                    }
                                    else
                                    {
                                        UpdateAuctionGoodsInfo(_curObj);
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
                // Every Item name returns true, whether an entry was found or not.
                return true;
            }
            else if (sender.name.StartsWith("Pet")) 
            {
                // "Pet" names only refer to the player's own pets in the sale list. Tapping the
                // current pet does nothing, and an empty slot (no MySprite) cannot be selected.
                if (sender != this._curPetObj)
                {
                    for (int i = 0; this._SalePets != null && i < this._SalePets.Count; ++i)
                    {
                        if (this._SalePets[i] != null && sender == this._SalePets[i])
                        {
                            // The UILink and its MySprite must both be present for a pet to be
                            // picked.
                            if (this._SalePets[i].GetComponent<UILink>() != null && this._SalePets[i].GetComponent<UILink>().MySprite != null)
                            {
                                // A newly chosen pet always opens on the first property page.
                                _obj_PetProperty02.SetActive(false);
                                _obj_PetProperty01.SetActive(true);
                                this._curPetObj = this._SalePets[i];
                                this._curObj = null;
                                // UpdateSalePetInfo fills the detail area for the chosen pet.
                                UpdateSalePetInfo(this._curPetObj);
                            }
                            break;
                        }
                    }
                }
                // Pet names return true whether or not a pet was picked.
                return true;
            }
        }
        // Unrecognised senders, and the branches above that do not return, end here as not
        // handled.
        return false;
    }
    #endregion
}
