/*
 * Handles the auction house's network replies and keeps the player's auction data and the
 * on-screen tile grids in step with them. callBack is the single entry point. On a success result
 * it branches on the action code to list goods or pets for sale, place bids, add or drop
 * favourites, buy outright, load the player's listing, bid and favourite lists, or merge a detail
 * fetch into every list holding the same entry. Most branches read the current selection (_curObj
 * for goods, _curPetObj for pets) and the input fields, so those must still hold the request's
 * values when the reply arrives. PetItem is the record pets are kept in inside those lists, and
 * ReadFileData loads a static table from a text file.
 */
using System.Collections.Generic;
using System;

using TinyJSON;
using Sdk;
using Object = UnityEngine.Object;

/************************
 * 拍卖行界面
 * ********************/
public partial class AuctionUI : UI, NetListener,NetListenerEx,TouchListener {
    /// <summary>
    /// Listener whose callback only writes the action, data and extra object to the log and changes
    /// nothing else.
    /// </summary>
    private class MyGameListener : GameListener {
        public MyGameListener(int act, string strData, object objEx) : base(act, strData, objEx) { }

        public override void callBack(int act, string strData, object objEx) {
            Print.printString("AuctionUI 子类GameListener callBack act=" + act + ",strData=" + strData + ",objEx" + objEx);
        }
    }

    public partial class AuctioinUIPushListener : PushListener {
        /// <summary>
        /// Parameterless constructor that sets no state.
        /// </summary>
        public AuctioinUIPushListener() { }
    }
	#region -----------私有类----------
    /// <summary>
    /// Record for one pet entry in the role's listings (AuctionPet), bid center (BidCenterPet) and
    /// favourites (CollectPet). Bids, favourites and purchases match entries on AuctionId, but
    /// merging a 2807 detail fetch matches on Id (the pet's own id), so both must be set for every
    /// entry to be found.
    /// </summary>
    public class PetItem {
        private int petId; 
        private int auctionId; 
        private int petNum; 
        private byte qualityNum; 
        /// <summary>
        /// Current bid; the 2802 reply overwrites it with the player's own bid.
        /// </summary>
        private int curPrice; 
        /// <summary>
        /// Buy-out price; the 2803 reply deducts exactly this many diamonds for a pet.
        /// </summary>
        private int fixedPrice; 
        /// <summary>
        /// End time in server-time units; a new pet listing sets it to server time plus 43200000.
        /// </summary>
        private long endTime;
        private Pet pet;

        public PetItem() { }

        public int Id {
            get { return petId; }
            set { petId = value; }
        }

        public int AuctionId {
            get { return auctionId; }
            set { auctionId = value; }
        }

        public int PetNum {
            get { return petNum; }
            set { petNum = value; }
        }

        public byte QualityNum {
            get { return qualityNum; }
            set { qualityNum = value; }
        }

        public int CurPrice {
            get { return curPrice; }
            set { curPrice = value; }
        }

        public int FixedPrice {
            get { return fixedPrice; }
            set { fixedPrice = value; }
        }

        public long EndTime {
            get { return endTime; }
            set { endTime = value; }
        }

        public Pet Pet {
            get { return pet; }
            set { pet = value; }
        }
    }
	#endregion

	#region -------函数--------
    /// <summary>
    /// Reply handler for every auction request. result 0 means success and dispatches on act;
    /// result 1 shows strData itself as the alert text; any other result is only logged. Any
    /// exception is caught and printed, so a branch that throws part-way keeps whatever changes it
    /// made before the throw. The branches that parse JSON return early when strData does not load.
    /// </summary>
    public void callBack(int act, int result, string strData,string sendDebugInfo, object objEx) {
        try {
            Sdk.Print.printString("AuctionUI 联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",strData=" + strData);
            if (result == 0) { //结果返回成功
                // Search reply: jsonObj[0] is the total match count, and jsonObj[1], when present,
                // holds the entries passed to InitBuyGoods.
                if (act == 2801) { 
					JSONObject jsonObj = JSON.Load(strData);
                    if (jsonObj == null) {
                        return;
                    }

                    // The buy grid shows 9 entries per page.
                    totalNum = jsonObj[0];
                    // Page count is the ceiling of totalNum/9 with a floor of 1; e.g. 20 matches
                    // give 2 with remainder 2, so 3 pages, and 0 matches give 1 page.
                    buyTotalPage = totalNum / 9;
                    if (jsonObj[0] % 9 != 0) {
                        buyTotalPage++;
                    }
                    if (buyTotalPage == 0) {
                        buyTotalPage = 1;
                    }
                    // Clears the previous buy selection and flags the buy grid as stale before the
                    // new entries are built.
                    byBuyGoodsId = null;
                    _isRefreshBuy = true;
                    if (jsonObj[1] != null) {
                        InitBuyGoods(jsonObj[1]);

                    } 
                    // isAuctionList is a one-shot static flag: when set, a follow-up request is
                    // sent right after this listing arrives, and the flag is cleared so it fires
                    // only once.
                    if (AuctionUI.isAuctionList) {
                        SendAuctionGoodsOrPet();
                        AuctionUI.isAuctionList = false;
                    }
                } else if (act == 757) {
                    //直接出售物品 返回拍卖Id
                    int id = Sdk.Tools.str2int(strData);
                    // Prices are re-read from the input fields, which this branch clears only at
                    // its end, so they still hold the values entered for the sale.
                    Goods goods = _curObj.GetComponent<UILink>().Goods;
                    goods.BuyPrice = Sdk.Tools.str2int(_input_initPrice.value);
                    goods.RawPrice = Sdk.Tools.str2int(_input_fixedPrice.value);
                    // Expiry is server time plus 43200000, the same offset the pet branch labels
                    // as twelve hours.
                    goods.CountDown = (GameData.GetServerTime() + (long)43200000);
                    //判断拍卖的数量和背包数量关系  拍卖数量小于背包数量
                    if (goods.Count > Sdk.Tools.str2int(input_saleNum.value)) {
                        // Partial sale: the listed quantity is split into a new Item, so the bag
                        // stack and the auction entry are separate objects. For example, 5 in the
                        // bag with 2 listed leaves 3 in the bag and adds an Item of 2 to
                        // AuctionGoods.
                        int bagCount = goods.Count; //先保留背包的数量
                        //单独设置拍卖数量及属性
                        Goods saleGoods = new Item(goods.GoodsType, goods.Number, Sdk.Tools.str2int(input_saleNum.value));
                        saleGoods.BuyPrice = goods.BuyPrice;
                        saleGoods.RawPrice = goods.RawPrice;
                        saleGoods.CountDown = goods.CountDown;
                        // Only the split copy gets the auction id; the bag stack keeps its own id.
                        saleGoods.Id = id;
                        GameData.mainRole.AuctionGoods = Goods.AddGoodsToArr(GameData.mainRole.AuctionGoods, saleGoods);

                        goods.Count = bagCount - Sdk.Tools.str2int(input_saleNum.value); //背包数量
                        // A remaining count of 1 or 0 hides the count label instead of showing a
                        // number.
                        if (goods.Count > 1) {
                            //背包数量大于1，计数页面更新  拍卖的数量以结果为准
							_curObj.transform.Find("Lab-Count").GetComponent<UILabel>().text = goods.Count + "";
                        } else {
                            //如果背包里数量剩下1个或者为0，，删除计数标签
							_curObj.transform.Find("Lab-Count").gameObject.SetActive(false);
                        }
                    } else {
                        //背包中物品数量在拍卖数量以内 将物品删除，并且在拍卖列表中删除
                        GameData.mainRole._bagGoods = Goods.RemoveOneFromArr(GameData.mainRole._bagGoods, goods);
                        // Whole-stack sale: the same Goods object moves from the bag array to
                        // AuctionGoods, now under the auction id.
                        goods.Id = id;
                        GameData.mainRole.AuctionGoods = Goods.AddGoodsToArr(GameData.mainRole.AuctionGoods, goods);
                        // Removes the sold tile by reference and stops at once, since the list
                        // shrinks under the loop.
                        for (int i = 0; (object)_SaleGoods != null && i < _SaleGoods.Count; i++) {
                            if (_SaleGoods[i] == _curObj) {
                                UnityEngine.Object.Destroy(_SaleGoods[i]);
                                _SaleGoods.Remove(_SaleGoods[i]);
                                break;
                            }
                        }

                        if ((object)_SaleGoods != null && _SaleGoods.Count > 0) {
                            //重设中间道具位置
                            _totalPage = (byte)((byte)_SaleGoods.Count / 12);
                            if (_SaleGoods.Count % 12 != 0) {
                                _totalPage++;
                            }
                            if (_totalPage == 0) {
                                _totalPage = 1;
                            }

                            // Pulls the current page back when removal shrinks the page count;
                            // e.g. on page 2 with 13 tiles, selling one leaves 12 tiles and one
                            // page, so page 1 is shown.
                            if (_curPage >= _totalPage) {
                                _curPage = _totalPage;
                            }
                            for (int i = 0; i < _SaleGoods.Count; i++) {
                                // Tiles sit in a 4-column, 3-row block repeated on each page. The
                                // column is i%12%4, spaced 90 apart from -340, and the row is
                                // i%12/4, spaced 115 apart downward from 130. For example, i=7
                                // lands at (-70, 15) and i=13 at (-250, 130).
                                int x = -340 + i % 12 % 4 * 90;
                                int y = 130 - i % 12 / 4 * 115;

                                // Only the current page's tiles stay active. The last page shows
                                // every index from (page-1)*12 on, page 1 shows the first 12, and
                                // a middle page shows its 12-wide window. The first visible tile
                                // becomes the new selection, so the info panel below follows it.
                                if (_curPage == _totalPage) {
                                    if (_curPage == 1) {
                                        _SaleGoods[i].SetActive(true);
                                        if (i == 0) {
                                            _curObj = _SaleGoods[i];
                                        }
                                    } else {
                                        if (i >= (_curPage - 1) * 12) {
                                            if (i == (_curPage - 1) * 12) {
                                                _curObj = _SaleGoods[i];
                                            }
                                            _SaleGoods[i].SetActive(true);
                                        } else {
                                            _SaleGoods[i].SetActive(false);
                                        }
                                    }
                                } else if (_curPage == 1) {
                                    if (i < _curPage * 12) {
                                        if (i == 0) {
                                            _curObj = _SaleGoods[i];
                                        }
                                        _SaleGoods[i].SetActive(true);
                                    } else {
                                        _SaleGoods[i].SetActive(false);
                                    }
                                } else {
                                    if (i >= (_curPage - 1) * 12 && i < _curPage * 12) {
                                        if (i == (_curPage - 1) * 12 && i < _curPage * 12) {
                                            _curObj = _SaleGoods[i];
                                        }
                                        _SaleGoods[i].SetActive(true);
                                    } else {
                                        _SaleGoods[i].SetActive(false);
                                    }
                                }
                                _SaleGoods[i].transform.localPosition = Sdk.Tools.GetVector3(x, y, -1);
                            }
                            //重设底下拍卖标签
                            UpdateSaleGoodsInfo(_curObj);
                        } else {
                            // With no sale tiles left, the info panel is cleared, the grid and its
                            // animation are hidden, and the empty-bag alert is shown.
                            UpdateSaleGoodsInfo(null);
                            _obj_SaleParent.SetActive(false);
                            _obj_Ani.SetActive(false);
                            _obj_saleGoodsAlert.gameObject.SetActive(true);
                        }
                    }
                    // Accepted tasks are re-evaluated once the bag has changed.
                    TaskManager.GetInstance().UpdateAcceptedTask(GameData.mainRole);
                    //扣除手续费
                    GameData.mainRole.AddMoney(-sale_cost, 757, 1, "拍卖物品手续费");
					// sale_cost, the listing fee, is taken before the money label is redrawn; it
					// is reset to 0 below along with the inputs.
					_label_money.text = GameData.mainRole.Money + "";

                    //重设拍卖界面
                    _isRefresh_AuctionGoods = true;
                    // Resets the sale form: quantity back to 1, both prices blank, and the fee
                    // shown and held as 0, so the next listing starts fresh.
                    input_saleNum.value = "1";
                    _input_initPrice.value = string.Empty;
                    _input_fixedPrice.value = string.Empty;
					_lab_sale_cost.text = "0";
                    sale_cost = 0;
					// On the partial-sale path _curPage and _totalPage are not recomputed, so the
					// label keeps showing the same page.
					_lab_pageNum.text = "页 " + _curPage + "/" + _totalPage;
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(68),1.0f);
                }else if (act == 1032) {//拍卖宠物
                    // Pet listing reply: strData is the new auction id. The pet is wrapped in a
                    // PetItem whose prices come from the same input fields the goods sale uses.
                    int auId = Sdk.Tools.str2int(strData);
                    Pet pet = (Pet)_curPetObj.GetComponent<UILink>().MySprite;

                    // The pet leaves the owned list by id before the PetItem is built; the PetItem
                    // keeps that same Pet object.
                    GameData.mainRole.Pets = Pet.RemovePetFromList(GameData.mainRole.Pets, pet.Id);

                    AuctionUI.PetItem newPetItem = new AuctionUI.PetItem();
                    newPetItem.Id = pet.Id;
                    newPetItem.PetNum = pet.Number;
                    newPetItem.AuctionId = auId;
                    newPetItem.CurPrice = Tools.str2int(_input_initPrice.value);
                    newPetItem.FixedPrice = Tools.str2int(_input_fixedPrice.value);
                    newPetItem.EndTime = GameData.GetServerTime() + 43200000; //12小时
                    newPetItem.Pet = pet;
                    GameData.mainRole.AuctionPet.Add(newPetItem);

                    // This uses the same tile removal and 12-per-page relayout as the goods
                    // branch, applied to the pet grid and _curPetObj.
                    for (int i = 0; _SalePets != null && i < _SalePets.Count; i++) {
                        if (_SalePets[i] == _curPetObj) {
                            UnityEngine.Object.Destroy(_SalePets[i]);
                            _SalePets.Remove(_SalePets[i]);
                            break;
                        }
                    }

                    if (_SalePets != null && _SalePets.Count >0) {
                        //重设宠物容器标签位置
                        _totalPage = (byte)((byte)_SalePets.Count / 12);
                        if (_SalePets.Count % 12 != 0) {
                            _totalPage++;
                        }
                        if (_totalPage == 0) {
                            _totalPage = 1;
                        }

                        if (_curPage >= _totalPage) {
                            _curPage = _totalPage;
                        }

                        for (int i = 0; i < _SalePets.Count; i++) {

                            int x = -340 + i % 12 % 4 * 90;
                            int y = 130 - i % 12 / 4 * 115;

                            if (_curPage == _totalPage) {
                                if (_curPage == 1) {
                                    _SalePets[i].SetActive(true);
                                    if (i == 0) {
                                        _curPetObj = _SalePets[i];
                                    }
                                } else {
                                    if (i >= (_curPage - 1) * 12) {
                                        if (i == (_curPage - 1) * 12) {
                                            _curPetObj = _SalePets[i];
                                        }
                                        _SalePets[i].SetActive(true);
                                    } else {
                                        _SalePets[i].SetActive(false);
                                    }

                                }
                            } else if (_curPage == 1) {
                                if (i < _curPage * 12) {
                                    if (i == 0) {
                                        _curPetObj = _SalePets[i];
                                    }
                                    _SalePets[i].SetActive(true);
                                } else {
                                    _SalePets[i].SetActive(false);
                                }
                            } else {
                                if (i >= (_curPage - 1) * 12 && i < _curPage * 12) {
                                    if (i == (_curPage - 1) * 12 && i < _curPage * 12) {
                                        _curPetObj = _SalePets[i];
                                    }
                                    _SalePets[i].SetActive(true);
                                } else {
                                    _SalePets[i].SetActive(false);
                                }
                            }
                            _SalePets[i].transform.localPosition = Sdk.Tools.GetVector3(x, y, -1);
                        }
                        //底下重设拍卖宠物标签
                        UpdateSalePetInfo(_curPetObj);
                    } else {
                        // With no pets left, the auction and sale panels, the role preview and the
                        // animation are hidden, and the empty alert is shown.
                        UpdateSalePetInfo(null);
                        _obj_auctionAlert.gameObject.SetActive(true);
                        _obj_AuctionParent.SetActive(false);
						_obj_SaleParent.SetActive(false);
                        uIRole01.Show(false);
                        _obj_Ani.SetActive(false);
                    }

					// The listing fee is taken and the money label redrawn, as in the goods
					// branch.
					GameData.mainRole.AddMoney(-sale_cost, 757, 1, "拍卖物品手续费");
					_label_money.text = GameData.mainRole.Money + "";
                    _isRefresh_AuctionGoods = true;
 
					_lab_pageNum.text = "页 " + _curPage + "/" + _totalPage;
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(68),1.0f);
                } else if (act == 2802) { //输入竞价出价
                    // Bid reply. A selected goods tile takes precedence over a selected pet. Each
                    // path writes the bid into the tile's price label and the entry, then takes
                    // the same number of diamonds.
                    if (_curObj != null) {
                        Goods goods = _curObj.GetComponent<UILink>().Goods;
                        // Common equipment uses the equipment bid field and panel; every other
                        // goods type uses the item bid field and panel.
                        if (goods.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common) {
                            for (int i = 0; _BuyGoodsOrPet != null && i < _BuyGoodsOrPet.Count; i++) {
                                if (_curObj == _BuyGoodsOrPet[i]) {
									_BuyGoodsOrPet[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = _input_buyEquip_Bid.value;
                                    break;
                                }
                            }

                            //更新拍卖物品属性 
                            goods.BuyPrice = Sdk.Tools.str2int(_input_buyEquip_Bid.value);

                            //扣除钻石
							GameData.mainRole.AddDiamond(-Sdk.Tools.str2int(_input_buyEquip_Bid.value), 2802, 1, "拍卖行竞价装备", false);

                            // The input is cleared only after the label, price and diamond steps
                            // have all parsed it; clearing it earlier would feed them an empty
                            // string.
                            _input_buyEquip_Bid.value = string.Empty;
                            obj_buyEquip.SetActive(false);
                        } else {
                            for (int i = 0; _BuyGoodsOrPet != null && i < _BuyGoodsOrPet.Count; i++) {
                                if (_curObj == _BuyGoodsOrPet[i]) {
									_BuyGoodsOrPet[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = _input_bid.value;
                                    break;
                                }
                            }

                            //更新拍卖物品属性
                            goods.BuyPrice = Sdk.Tools.str2int(_input_bid.value);

                            //扣除钻石
							GameData.mainRole.AddDiamond(-Sdk.Tools.str2int(_input_bid.value), 2802, 1, "拍卖行竞价道具", false);

                            _input_bid.value = string.Empty;
                            //关闭输入
                            obj_buyItem.SetActive(false);
                        }
                        //向出价中心添加物品
                        bool hasIn = false;
                        // Bid center lookup by goods Id: an existing entry gets the new price in
                        // place and its visible tile is relabelled; a new entry is appended and
                        // the whole bid grid is flagged for rebuild.
                        for (int i = 0; GameData.mainRole.BidCenterGoods != null && i < GameData.mainRole.BidCenterGoods.Length; i++) {
                            if (GameData.mainRole.BidCenterGoods[i].Id == goods.Id) {
                                GameData.mainRole.BidCenterGoods[i].BuyPrice = goods.BuyPrice;
                                hasIn = true;
                                break;
                            }
                        }
                        if (!hasIn) {
                            GameData.mainRole.BidCenterGoods = Goods.AddGoodsToArr(GameData.mainRole.BidCenterGoods, goods);
                            _isRefresh_BidCenterGoods = true;
                        } else {
                            for (int i = 0; _BidCenterGoods != null && i < _BidCenterGoods.Count; i++) {
                                if (_BidCenterGoods[i].GetComponent<UILink>().Goods != null && goods.Id == _BidCenterGoods[i].GetComponent<UILink>().Goods.Id) {
									_BidCenterGoods[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = goods.BuyPrice + "";
                                    break;
                                }
                            }
                        }

                        //重设用户收藏物品
                        hasIn = false;
                        // Favourites are only updated, never added: a bid on an entry the player
                        // has favourited updates its stored price and its tile label.
                        for (int i = 0; GameData.mainRole.CollectGoods != null && i < GameData.mainRole.CollectGoods.Length; i++) {
                            if (GameData.mainRole.CollectGoods[i].Id == goods.Id) {
                                GameData.mainRole.CollectGoods[i].BuyPrice = goods.BuyPrice;
                                hasIn = true;
                                break;
                            }
                        }
                        if (hasIn) {
                            for (int i = 0; _CollectGoods != null && i < _CollectGoods.Count; i++) {
                                if (_CollectGoods[i].GetComponent<UILink>().Goods != null && goods.Id == _CollectGoods[i].GetComponent<UILink>().Goods.Id) {
									_CollectGoods[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = goods.BuyPrice + "";
                                    break;
                                }
                            }
                        }
                    } else if (_curPetObj != null) {
                        // Pet bids follow the same steps, but the bid center and favourites match
                        // on AuctionId rather than pet Id.
                        AuctionUI.PetItem petItem = _curPetObj.GetComponent<UILink>().PetItem;
                        for (int i = 0; _BuyGoodsOrPet != null && i < _BuyGoodsOrPet.Count; i++) {
                            if (_curPetObj == _BuyGoodsOrPet[i]) {
								_BuyGoodsOrPet[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = _input_buyPet_Bid.value;
                                break;
                            }
                        }
                        //更新拍卖物品属性
                        //更新宠物信息
                        petItem.CurPrice = Sdk.Tools.str2int(_input_buyPet_Bid.value);
                        //扣除钻石
						GameData.mainRole.AddDiamond(-Sdk.Tools.str2int(_input_buyPet_Bid.value), 2802, 1, "拍卖行竞价宠物", false);
                        _input_buyPet_Bid.value = string.Empty;
                        obj_buyPet.SetActive(false);

                        //向出价中心添加物品
                        bool hasIn = false;
                        for (int i = 0; GameData.mainRole.BidCenterPet != null && i < GameData.mainRole.BidCenterPet.Count; i++) {
                            if (GameData.mainRole.BidCenterPet[i].AuctionId == petItem.AuctionId) {
                                GameData.mainRole.BidCenterPet[i].CurPrice = petItem.CurPrice;
                                hasIn = true;
                                break;
                            }
                        }
                        if (!hasIn) {
                            GameData.mainRole.BidCenterPet.Add(petItem);
                            _isRefresh_BidCenterGoods = true;
                        } else {
                            for (int i = 0; _BidCenterGoods != null && i < _BidCenterGoods.Count; i++) {
                                if (_BidCenterGoods[i].GetComponent<UILink>().PetItem != null && petItem.AuctionId == _BidCenterGoods[i].GetComponent<UILink>().PetItem.AuctionId) {
									_BidCenterGoods[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = petItem.CurPrice + "";
                                    break;
                                }
                            }
                        }

                        //重设用户收藏物品
                        hasIn = false;
                        for (int i = 0; GameData.mainRole.CollectPet != null && i < GameData.mainRole.CollectPet.Count; i++) {
                            if (GameData.mainRole.CollectPet[i].AuctionId == petItem.AuctionId) {
                                GameData.mainRole.CollectPet[i].CurPrice = petItem.CurPrice;
                                hasIn = true;
                                break;
                            }
                        }
                        if (hasIn) {
                            for (int i = 0; _CollectGoods != null && i < _CollectGoods.Count; i++) {
                                if (_CollectGoods[i].GetComponent<UILink>().PetItem != null && petItem.AuctionId == _CollectGoods[i].GetComponent<UILink>().PetItem.AuctionId) {
									_CollectGoods[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = petItem.CurPrice + "";
                                    break;
                                }
                            }
                        }
                    }
					// The diamond label is redrawn once, after either path has deducted the bid.
					_label_zuanshi.text = GameData.mainRole.Diamond + "";
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(69),1.0f);
                } else if (act == 2805) { //收藏拍卖物品
                    if (_curObj != null) {
                        // Favouriting a goods entry sets both the item and equipment favourite
                        // buttons, whichever panel is showing.
                        GameData.mainRole.CollectGoods = Goods.AddGoodsToArr(GameData.mainRole.CollectGoods, _curObj.GetComponent<UILink>().Goods);
                        img_btn_CollectItem.normalSprite = "mainmenubtn_faved";
                        img_btn_CollectEquip.normalSprite = "mainmenubtn_faved";
                    } else if (_curPetObj != null) {
                        GameData.mainRole.CollectPet.Add(_curPetObj.GetComponent<UILink>().PetItem);
                        img_btn_CollectPet.normalSprite = "mainmenubtn_faved";
                    }
                    // The favourite grid is flagged stale rather than patched in place.
                    _isRefresh_CollectGoods = true;
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(70), 1.0f);
                } else if (act == 2806) { //取消收藏拍卖物品
                    if (_curObj != null) {
                        GameData.mainRole.CollectGoods = Goods.RemoveOneFromArr(GameData.mainRole.CollectGoods, _curObj.GetComponent<UILink>().Goods);
                        img_btn_CollectItem.normalSprite = "mainmenubtn_fav";
                        img_btn_CollectEquip.normalSprite = "mainmenubtn_fav";
                    } else {
                        // Pet unfavourite removes the first favourite with the selected pet's
                        // AuctionId; with no match the list is left as is.
                        for (int i = 0; i < GameData.mainRole.CollectPet.Count;i++) {
                            if (_curPetObj.GetComponent<UILink>().PetItem.AuctionId == GameData.mainRole.CollectPet[i].AuctionId) {
                                GameData.mainRole.CollectPet.RemoveAt(i);
                                break;
                            }
                        }
                        img_btn_CollectPet.normalSprite = "mainmenubtn_fav";
                    }
                    _isRefresh_CollectGoods = true;
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(71), 1.0f);
                } else if (act == 2803) { //直接购买
                    // Buy-out reply: goods cost RawPrice and pets cost FixedPrice, both paid in
                    // diamonds.
                    if (_curObj != null) {
                        Goods goods = _curObj.GetComponent<UILink>().Goods;
                        //减掉钻石
                        GameData.mainRole.AddDiamond(-goods.RawPrice, 2803, 1, "拍卖行直接购买物品", false);
                        // When this was the only match, its single tile is destroyed, the list is
                        // dropped and the empty alert is shown, and structFilterJsonData is not
                        // called.
                        if (totalNum == 1) {
                            totalNum = 0;
                            _obj_buyAlert.gameObject.SetActive(true);
                            Object.Destroy(_BuyGoodsOrPet[0]);
                            _BuyGoodsOrPet = null;
                        } else {
                            // If the last page holds exactly one entry, the current page steps
                            // back one before structFilterJsonData runs; e.g. 10 matches put one
                            // entry on page 2, so page 2 becomes page 1.
                            if (totalNum % 9 == 1 && buyCurPage > 1) {
                                buyCurPage --;
                            }
                            structFilterJsonData();
                        }
                        //判断用户收藏中是否购买物品
                        for (int i = 0; GameData.mainRole.CollectGoods != null && i < GameData.mainRole.CollectGoods.Length; i++) {
                            if (goods.Id == GameData.mainRole.CollectGoods[i].Id) {
                                GameData.mainRole.CollectGoods = Goods.RemoveOneFromArr(GameData.mainRole.CollectGoods, GameData.mainRole.CollectGoods[i]);
                                _isRefresh_CollectGoods = true;
                                break;
                            }
                        }
                        //判断出价中心是否购买物品
                        for (int i = 0; GameData.mainRole.BidCenterGoods != null && i < GameData.mainRole.BidCenterGoods.Length; i++) {
                            if (goods.Id == GameData.mainRole.BidCenterGoods[i].Id) {
                                GameData.mainRole.BidCenterGoods = Goods.RemoveOneFromArr(GameData.mainRole.BidCenterGoods, GameData.mainRole.BidCenterGoods[i]);
                                _isRefresh_BidCenterGoods = true;
                                break;
                            }
                        }
                    } else if (_curPetObj != null) {
                        AuctionUI.PetItem petItem = _curPetObj.GetComponent<UILink>().PetItem;
                        //减掉钻石
                        GameData.mainRole.AddDiamond(-petItem.FixedPrice, 2803, 1, "拍卖行直接购买宠物", false);
                        // This is the same single-match versus repaging choice as for goods.
                        if (totalNum == 1) {
                            totalNum = 0;
                            _obj_buyAlert.gameObject.SetActive(true);
                            Object.Destroy(_BuyGoodsOrPet[0]);
                            _BuyGoodsOrPet = null;
                        } else {
                            if (totalNum % 9 == 1 && buyCurPage > 1) {
                                buyCurPage --;
                            }
                            structFilterJsonData();
                        }

                        //判断用户收藏中是否购买宠物
                        for (int i = 0; GameData.mainRole.CollectPet != null && i < GameData.mainRole.CollectPet.Count; i++) {
                            if (petItem.AuctionId == GameData.mainRole.CollectPet[i].AuctionId) {
                                GameData.mainRole.CollectPet.Remove(GameData.mainRole.CollectPet[i]);
                                _isRefresh_CollectGoods = true;
                                break;
                            }
                        }

                        //判断出价中心是否购买宠物
                        for (int i = 0; GameData.mainRole.BidCenterPet != null && i < GameData.mainRole.BidCenterPet.Count; i++) {
                            if (petItem.AuctionId == GameData.mainRole.BidCenterPet[i].AuctionId) {
                                GameData.mainRole.BidCenterPet.Remove(GameData.mainRole.BidCenterPet[i]);
                                _isRefresh_BidCenterGoods = true;
                                break;
                            }
                        }
                    }
                    // The role preview is hidden after a purchase of either kind.
                    uIRole01.Show(false);
                    _label_zuanshi.text = GameData.mainRole.Diamond + "";
                    UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(72), 1.0f);
                    
                } else if (act == 2804) { //上线拉取拍卖信息
                    // Login pull: jsonObj[0] holds the player's own listings, [1] the bid center
                    // and [2] the favourites. In each entry, element 1 is 1 for goods and 2 for a
                    // pet, and other values are skipped. Entries are appended, so existing list
                    // contents are kept.
                    JSONObject jsonObj = JSON.Load(strData);
                    if (jsonObj == null) {
                        return;
                    }
                    JSONObject jsonSales = jsonObj[0];
                    for (int i = 0; jsonSales != null && i < jsonSales.Count; i++) {
                        if ((byte)jsonSales[i][1] == 1) {
                            GameData.mainRole.AuctionGoods = Goods.AddGoodsToArr(GameData.mainRole.AuctionGoods, createGoods(jsonSales[i]));
                        } else if ((byte)jsonSales[i][1] == 2) {
                            GameData.mainRole.AuctionPet.Add(createPetItem(jsonSales[i]));
                        }
                    }

                    JSONObject jsonCollect = jsonObj[2];
                    for (int i = 0; jsonCollect != null && i < jsonCollect.Count; i++) {
                        if ((byte)jsonCollect[i][1] == 1) {
                            GameData.mainRole.CollectGoods = Goods.AddGoodsToArr(GameData.mainRole.CollectGoods, createGoods(jsonCollect[i]));
                        } else if ((byte)jsonCollect[i][1] == 2) {
                            GameData.mainRole.CollectPet.Add(createPetItem(jsonCollect[i]));
                        }
                    }
                    JSONObject jsonBids = jsonObj[1];
                    for (int i = 0; jsonBids != null && i < jsonBids.Count; i++) {
                        if ((byte)jsonBids[i][1] == 1) {
                            GameData.mainRole.BidCenterGoods = Goods.AddGoodsToArr(GameData.mainRole.BidCenterGoods, createGoods(jsonBids[i]));
                        } else if ((byte)jsonBids[i][1] == 2) {
                            GameData.mainRole.BidCenterPet.Add(createPetItem(jsonBids[i]));
                        }
                    }
                } else if (act == 2807) { //拉取拍卖物品详细 MyGoods拉取

                    JSONObject jsonObj = JSON.Load(strData);
                    if (jsonObj == null) {
                        return;
                    }

                    // objEx carries the request's kind as a boxed byte: 1 is a pet fetch and
                    // anything else is goods. A boxed value of another type throws
                    // InvalidCastException, which the outer catch logs.
                    byte type = (byte)objEx;
                    if (type == 1) {
                        //宠物拉取
                        Pet pet = Pet.GetSinglePetFromJsonData(jsonObj, null);
                        if (pet != null) {
                            // In the buy view the fetched pet fills the buy panel; in the auction
                            // view it is stored on the selected tile's PetItem before that panel
                            // is redrawn.
                            if (_state == AuctionUI.STATE_AuctionUI._STATE_Buy) {
                                UpdateBuyPetInfo(pet);
                            } else if (_state == AuctionUI.STATE_AuctionUI._STATE_Auction) {
                                _curPetObj.GetComponent<UILink>().PetItem.Pet = pet;
                                UpdateAuctionPetInfo(_curPetObj);
                            }
                            // When buyType is 2, the buy tile whose PetItem has the same pet Id
                            // also keeps the fetched pet.
                            if (buyType == 2) {
                                for (int i = 0; _BuyGoodsOrPet != null && i < _BuyGoodsOrPet.Count; i++) {
                                    AuctionUI.PetItem petItem = _BuyGoodsOrPet[i].GetComponent<UILink>().PetItem;
                                    if (petItem.Id == pet.Id) {
                                        petItem.Pet = pet;
                                        break;
                                    }
                                }
                            }
                            //修正拍卖宠物数据
                            for (int j = 0; GameData.mainRole.AuctionPet != null && j < GameData.mainRole.AuctionPet.Count; j++) {
                                if (GameData.mainRole.AuctionPet[j].Id == pet.Id) {
                                    GameData.mainRole.AuctionPet[j].Pet = pet;
                                    break;
                                }
                            }
                            //出价中心容器
                            for (int j = 0; GameData.mainRole.BidCenterPet != null && j < GameData.mainRole.BidCenterPet.Count; j++) {
                                if (GameData.mainRole.BidCenterPet[j].Id == pet.Id) {
                                    GameData.mainRole.BidCenterPet[j].Pet = pet;
                                    break;
                                }
                            }
                            //用户容器
                            for (int j = 0; GameData.mainRole.CollectPet != null && j < GameData.mainRole.CollectPet.Count; j++) {
                                if (GameData.mainRole.CollectPet[j].Id == pet.Id) {
                                    GameData.mainRole.CollectPet[j].Pet = pet;
                                    break;
                                }
                            }
                        }
                    } else {
                        // Goods fetch: the reply is parsed into a new Equip_Com that takes the old
                        // entry's Id, since every match below is by that Id.
                        Goods oldGoods = _curObj.GetComponent<UILink>().Goods;
                        int gID = oldGoods.Id;
                        //装备拉取
                        Equip_Com goods = new Equip_Com(jsonObj); //拉取到的最新的亮点的物品信息
                        goods.HaveDetailInfo = true; //将里面的：光环效果值，升级值，聚灵属性解析出来
                        goods.Id = gID;

                        // The selected tile is relinked to the new object, and both the buy and
                        // auction info panels are redrawn from it.
                        _curObj.GetComponent<UILink>().Goods = goods;
                        //更新下面标签
                        UpdateBuyEquipInfo(goods);
                        UpdateAuctionGoodsInfo(_curObj);

                        // The first matching slot in each role array is replaced with the new
                        // object, so all three lists refer to the same fetched equipment.
                        for (int j = 0; GameData.mainRole.AuctionGoods != null && j < GameData.mainRole.AuctionGoods.Length; j++) {
                            if (GameData.mainRole.AuctionGoods[j].Id == gID) {
                                GameData.mainRole.AuctionGoods[j] = goods;
                                break;
                            }
                        }
                        for (int j = 0; GameData.mainRole.BidCenterGoods != null && j < GameData.mainRole.BidCenterGoods.Length; j++) {
                            if (GameData.mainRole.BidCenterGoods[j].Id == gID) {
                                GameData.mainRole.BidCenterGoods[j] = goods;
                                break;
                            }
                        }
                        for (int j = 0; GameData.mainRole.CollectGoods != null && j < GameData.mainRole.CollectGoods.Length; j++) {
                            if (GameData.mainRole.CollectGoods[j].Id == gID) {
                                GameData.mainRole.CollectGoods[j] = goods;
                                break;
                            }
                        }
                    }
                }
            } else if (result == 1) {
                // strData is shown directly as the alert text.
                UI_Alert.ShowAlert(strData, 1.0f);
            }
        } catch (System.Exception e) {
            Print.printException(e);
        }
        
    }

    /// <summary>
    /// Loads the static auction table from /Data/auction.txt. Lines between the "auction:" and
    /// "end" markers are split on tabs. Column 0 is parsed to a byte and appended to equipType, and
    /// column 1 is split on commas into the int row of propertyArr at the same index. If the read
    /// returns null, both statics are left unchanged.
    /// </summary>
    public static void ReadFileData() {
        string[][] strArr = null;
        string equipStr = Sdk.Tools.readTextFile("/Data/auction.txt");
        Print.printString("拍卖行数据：" + equipStr);
        if (equipStr != null && strArr == null) {
            strArr = Sdk.Tools.getStrLineArrEx2(equipStr, "auction:", "end", null, "\t");
            propertyArr = new int[strArr.Length][];
            for (byte i = 0; i < strArr.Length; i++) {
                equipType = Sdk.Tools.addToByteArr(equipType, Sdk.Tools.str2byte(strArr[i][0]));
                propertyArr[i] = Sdk.Tools.splitStrToIntArr(strArr[i][1], ",", false);
            }
        }
    }
	#endregion
}
