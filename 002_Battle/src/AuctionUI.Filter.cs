/*
 * Drives the filter, sale-list and price-entry side of the auction screen. It builds a paged grid
 * of bag goods that may be listed, and checks each price, bid or quantity field once its input
 * completes. It also turns the filter panel's toggles, fields and popups into a JSON array of
 * condition arrays that it passes to SendFilterGoods. The grid and its paging state (_SaleGoods,
 * _curObj, _curPage, _totalPage) are shared with UpdateSaleGoodsInfo, and _isRefreshSale decides
 * whether the grid is rebuilt or only reset to page one. The popup handlers store indices such as
 * _selectIndex_part, _selectIndex_Property and goodType, which structFilterJsonData reads later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

public partial class AuctionUI : UI, NetListener, NetListenerEx, TouchListener
{
	/// <summary>
	/// Null gives an empty string. A first code of zero or less gives one fixed label inside the
	/// yellow color tag, and the other codes are ignored. Otherwise each code's series name is
	/// appended with a newline after it, so the result ends in a newline. A non-null array must
	/// have at least one entry, because professions[0] is read directly.
	/// </summary>
	string LabelProfession(byte[] professions){
		string str = string.Empty;
		if(professions == null){
		}else{
			if(professions[0] <= 0){
				str = "[ffff00]" + "全职业";
			}else{
				for(int i=0; i<professions.Length; i++){
					str = str + BagUI.GetSeriesName(professions[i]) + "\n";
				}
			}
		}
		return str;
	}

	#region 寄售道具信息
	/// <summary>
	/// curNum is a 1-based page number. For example, curNum 2 with pageNumber 12 shows indices 12
	/// to 23 and hides every other object. A null list does nothing.
	/// </summary>
	void SetActive_obj_forPage(List<GameObject> list, byte curNum, int pageNumber){
		for(int i=0; list != null && i<list.Count; i++){
			if((curNum-1)*pageNumber <= i && i < curNum*pageNumber){
				list[i].SetActive(true);
			}else{
				list[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Resets the selection and paging to page 1 of 1, then either rebuilds the grid from the bag
	/// (_isRefreshSale set) or reuses the existing item objects. In both cases it selects the first
	/// item and shows its details.
	/// </summary>
	void InitSaleGoods(){
		_curObj = null;
		_curPage = 1;
		_totalPage = 1;

		// The objects from the previous build are destroyed before the list is replaced, so stale
		// items do not stay in the scene.
		if(_isRefreshSale){
			if(_SaleGoods != null){
				for(int i=0; _SaleGoods != null && i<_SaleGoods.Count; i++){
					GameObject.Destroy(_SaleGoods[i]);
				}
				_SaleGoods = null;
			}
			_SaleGoods = new List<GameObject>();
			GameObject _obj_saleItem;
			Goods[] arrGoods = null;
			// The "Item01" child is the template cloned for every entry; it is hidden once the
			// grid is built.
			GameObject _obj_Origin = Tools.findObjInChild(_obj_SaleParent, "Item01");
			for(int i=0; GameData.mainRole._bagGoods != null && i<GameData.mainRole._bagGoods.Length; i++){
				// A bag entry is a candidate only if it is unbound (Binding 0), currently in the
				// bag, and not one of the excluded goods types listed here.
				if(GameData.mainRole._bagGoods[i] != null && GameData.mainRole._bagGoods[i].Binding == 0 && GameData.mainRole._bagGoods[i]._isInBag && GameData.mainRole._bagGoods[i] != null
					&& GameData.mainRole._bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_TASK
					&& GameData.mainRole._bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask
					&& GameData.mainRole._bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_TakeAward
					&& GameData.mainRole._bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_GEM_Stone
					&& GameData.mainRole._bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_GIFT
					&& GameData.mainRole._bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem
					&& GameData.mainRole._bagGoods[i].GoodsType != Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion){
					// Common equipment is also left out if any of its holes holds a gem stone; the
					// scan stops at the first gem found.
					if(GameData.mainRole._bagGoods[i].GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common){
						Equip_Com equip = ((Equip_Com)GameData.mainRole._bagGoods[i]);
						bool hasGem = false;
						for(int j=0; equip.EquipAllHoleInfos != null && j<equip.EquipAllHoleInfos.Length; j++){
							if(equip.EquipAllHoleInfos[j]._Item_GemStone != null){
								hasGem = true;
								break;
							}
						}
						if(!hasGem){
							arrGoods = Goods.AddGoodsToArr(arrGoods, GameData.mainRole._bagGoods[i]);
						}
					}else{
						arrGoods = Goods.AddGoodsToArr(arrGoods, GameData.mainRole._bagGoods[i]);
					}
				}
			}
			for(int i=0; arrGoods != null && i<arrGoods.Length; i++){
				if(arrGoods[i] != null){
					// Places each item in the same 12 slots on every page: 4 columns 90 apart
					// starting at x -340, and rows 115 apart starting at y 130. For example, i 17
					// is slot 5, which is column 1, row 1, at (-250, 15).
					int posX = -340 + i % 12 % 4 * 90;
					int posY = 130 - (i % 12) / 4 * 115;
					_obj_saleItem = Tools.Instantiate(_obj_Origin, _obj_SaleParent.transform, Tools.GetVector3(posX, posY, -1)
						, _obj_Origin.transform.localScale);
					_obj_saleItem.name = "Item";
					// The goods are attached through UILink so the selection and the later input
					// checks for flags 3, 4 and 6 can read them back from _curObj.
					UILink link = _obj_saleItem.AddComponent<UILink>();
					link.Goods = arrGoods[i];
					// The name and count labels are only filled when the goods have an icon. The
					// count label only appears for stacks larger than 1.
					if(!Tools.isNull(arrGoods[i].GetIcon())){
						UITexture tex = Tools.findObjInChild(_obj_saleItem, "Tex-Icon").GetComponent<UITexture>();
						if(tex){
							Texture text = Tools.Load(arrGoods[i].GetIcon(), typeof(Texture)) as Texture;
							tex.mainTexture = text;
							tex.gameObject.SetActive(true);
						}
						UILabel lab_name = Tools.findObjInChild(_obj_saleItem, "Lab-name").GetComponent<UILabel>();
						lab_name.text = arrGoods[i].GetNameByLine();
						if(arrGoods[i].Count > 1){
							GameObject lab_count = Tools.findObjInChild(_obj_saleItem, "Lab-Count");
							UILabel lab = lab_count.GetComponent<UILabel>();
							lab.text =  arrGoods[i].Count + string.Empty;
							lab_count.SetActive(true);
						}
					}
					// Only the first 12 items, which make up page one, start visible.
					if(i >= 12){
						_obj_saleItem.SetActive(false);
					}else{
						_obj_saleItem.SetActive(true);
					}
					_SaleGoods.Add(_obj_saleItem);
				}
			}
			if(_SaleGoods != null && _SaleGoods.Count > 0){
				// Ceiling division by 12, stored as a byte. For example, 25 items give 25/12 = 2
				// plus 1 for the remainder, so 3 pages.
				_totalPage = (byte)(_SaleGoods.Count / 12);
				if(_SaleGoods.Count % 12 != 0){
					_totalPage++;
				}
				_curObj = _SaleGoods[0];
				UpdateSaleGoodsInfo(_curObj);
			}
			_obj_Origin.SetActive(false);
			// Cleared so later calls take the cheaper reuse branch until something sets the flag
			// again.
			_isRefreshSale = false;
		}else{
			// The reuse branch only restores page-one visibility and the page count; the objects
			// and their goods are kept as they were.
			if(_SaleGoods != null && _SaleGoods.Count > 0){
				for(int i=0; i<_SaleGoods.Count; i++){
					if(i >= 12){
						_SaleGoods[i].SetActive(false);
					}else{
						_SaleGoods[i].SetActive(true);
					}
				}
				_curObj = _SaleGoods[0];
				UpdateSaleGoodsInfo(_curObj);

				_totalPage = (byte)(_SaleGoods.Count / 12);
				if(_SaleGoods.Count % 12 != 0){
					_totalPage++;
				}
			}
		}


		// With nothing to sell, the grid and its animation object are hidden and the empty-list
		// alert object is shown instead.
		if(_SaleGoods != null && _SaleGoods.Count > 0){
			_obj_SaleParent.SetActive(true);
			_obj_Ani.SetActive(true);
			_obj_saleGoodsAlert.gameObject.SetActive(false);
		}else{
			_obj_SaleParent.SetActive(false);
			_obj_Ani.SetActive(false);
			_obj_saleGoodsAlert.gameObject.SetActive(true);
		}
		_lab_pageNum.text = "页 " + _curPage + "/" + _totalPage;

	}

	#endregion

	/// <summary>
	/// Passes the value of the field chosen by curInputFlag (1 to 6) to isNull, which reads the
	/// same flag again to choose its checks. Any other flag value does nothing, so the flag must be
	/// set before input completes.
	/// </summary>
	public void OnInputComplete(){


		if(curInputFlag == 1){
			isNull(_input_initPrice.value);
		}else if(curInputFlag == 2){
			isNull(_input_fixedPrice.value);
		}else if(curInputFlag == 3){
			isNull(_input_bid.value);
		}else if(curInputFlag == 4){
			isNull(_input_buyEquip_Bid.value);
		}else if(curInputFlag == 5){
			isNull(_input_buyPet_Bid.value);
		}else if(curInputFlag == 6){
			isNull(input_saleNum.value);
		}


	}

	void isNull(string content){
		
		// Empty input only raises alert 55 and leaves every field and cost as it was.
		if(Tools.isNull(content)){
			UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(55), 1f);
			return;
		}


		if(curInputFlag == 1){
			// Flag 1: the value must be digits only and shorter than 8 characters. When it is
			// rejected, sale_cost falls back to ten times the other price field, or to 0 if that
			// field is empty.
			if(Tools.checkAllNumber(_input_initPrice.value)){
				if(_input_initPrice.value.Length >= 8){
					_input_initPrice.value = string.Empty;
					if(string.IsNullOrEmpty(_input_fixedPrice.value)){
						_lab_sale_cost.text = string.Empty;
						sale_cost = 0;
					}else{
						_lab_sale_cost.text = Tools.GetTransitionNum(Tools.str2int(_input_fixedPrice.value) * 10);
						sale_cost = Tools.str2int(_input_fixedPrice.value) * 10;
					}
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(56), 1f);
					return;
				}else{
					// Strips leading zeros by cutting at the first non-zero character; if every
					// character is a zero, i stays 0 and the text is left unchanged.
					if(_input_initPrice.value.StartsWith("0")){
						int i = 0;
						for(int j=0; j<_input_initPrice.value.Length; j++){
							if(_input_initPrice.value[j] != '0'){
								i = j;
								break;
							}
						}
						_input_initPrice.value = _input_initPrice.value.Substring(i);
					}


					// Accepted range is up to 1000000, and a result of zero or less becomes "1".
					// sale_cost follows this field only while the fixed price is empty. For
					// example, 250 with no fixed price gives a sale_cost of 2500.
					if(Tools.str2int(_input_initPrice.value) > 1000000){
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(56), 1f);
						_input_initPrice.value = string.Empty;
						return;
					}else if(Tools.str2int(_input_initPrice.value) <= 0){
						_input_initPrice.value = "1";
					}
					if(string.IsNullOrEmpty(_input_fixedPrice.value)){
						_lab_sale_cost.text = Tools.GetTransitionNum(Tools.str2int(_input_initPrice.value) * 10);
						sale_cost = Tools.str2int(_input_initPrice.value) * 10;
					}
				}
			}else{

				_input_initPrice.value = string.Empty;
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(57), 1f);
				return;
			}
		}else if(curInputFlag == 2){
			// Flag 2 mirrors flag 1, but a zero or negative value becomes "10", and a valid fixed
			// price always sets sale_cost, so it takes precedence over the initial price.
			if(Tools.checkAllNumber(_input_fixedPrice.value)){
				if(_input_fixedPrice.value.Length >= 8){
					_input_fixedPrice.value = string.Empty;
					if(string.IsNullOrEmpty(_input_initPrice.value)){
						_lab_sale_cost.text = string.Empty;
						sale_cost = 0;
					}else{
						_lab_sale_cost.text = Tools.GetTransitionNum(Tools.str2int(_input_initPrice.value) * 10);
						sale_cost = Tools.str2int(_input_initPrice.value) * 10;
					}
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(56), 1f);
					return;
				}else{
					if(_input_fixedPrice.value.StartsWith("0")){
						int i = 0;
						for(int j=0; j<_input_fixedPrice.value.Length; j++){
							if(_input_fixedPrice.value[j] != '0'){
								i = j;
								break;
							}
						}
						_input_fixedPrice.value = _input_fixedPrice.value.Substring(i);
					}

					// A value above the limit is cleared and sale_cost is left as it was, with no
					// return needed since nothing follows.
					if(Tools.str2int(_input_fixedPrice.value) > 1000000){
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(56), 1f);
						_input_fixedPrice.value = string.Empty;
					}else{
						if(Tools.str2int(_input_fixedPrice.value) <= 0){
							_input_fixedPrice.value = "10";
						}
						_lab_sale_cost.text = Tools.GetTransitionNum(Tools.str2int(_input_fixedPrice.value) * 10);
						sale_cost = Tools.str2int(_input_fixedPrice.value) * 10;
					}
				}
			}else{
				// Non-numeric input clears the field and falls back to the initial price for
				// sale_cost when that field has a value.
				_input_fixedPrice.value = string.Empty;
				if(!string.IsNullOrEmpty(_input_initPrice.value)){
					_lab_sale_cost.text = Tools.GetTransitionNum(Tools.str2int(_input_initPrice.value) * 10);
					sale_cost = Tools.str2int(_input_initPrice.value) * 10;
				}
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(57), 1f);
				return;
			}
		}else if(curInputFlag == 3){
			// Flag 3: a bid on the selected goods is rejected if it has 9 or more characters. When
			// RawPrice is above 0, the bid must be below it. A bid above the Diamond balance only
			// warns (59) and keeps the value. The bid must then exceed BuyPrice. For example, with
			// BuyPrice 100 and RawPrice 500, bids from 101 to 499 are accepted.
			if(_curObj != null){
				Goods _goods = _curObj.GetComponent<UILink>().Goods;
				if(Tools.checkAllNumber(_input_bid.value)){
					if(_input_bid.value.Length >= 9){
						_input_bid.value = string.Empty;
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(57), 1f);
						return;
					}
					if(_goods != null && _goods.RawPrice > 0){
						if(Tools.str2int(_input_bid.value) >= _goods.RawPrice){
							UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(58), 1f);
							_input_bid.value = string.Empty;
							return;
						}else{
							if(GameData.mainRole.Diamond < Tools.str2int(_input_bid.value)){
								UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(59), 1f);
							}
						}
					}
					if(Tools.str2int(_input_bid.value) <= _goods.BuyPrice){
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(60), 1f);
						_input_bid.value = string.Empty;
						return;
					}
					_label_buyItem_curPrice.text = Tools.GetTransitionNum(Tools.str2int(_input_bid.value));
				}else{
					_input_bid.value = string.Empty;
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(57), 1f);
				}
			}
		}else if(curInputFlag == 4){
			// Flag 4 runs the same checks as flag 3, but a BuyPrice of 0 is rejected first with
			// alert 61, before the text is even checked.
			if(_curObj != null){
				Goods _Equip = _curObj.GetComponent<UILink>().Goods;
				if(_Equip.BuyPrice == 0){
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(61), 1f);
					_input_buyEquip_Bid.value = string.Empty;
					return;
				}else{
					if(Tools.checkAllNumber(_input_buyEquip_Bid.value)){
						if(_input_buyEquip_Bid.value.Length >= 9){
							_input_buyEquip_Bid.value = string.Empty;
							UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(57), 1f);
							return;
						}
						if(_Equip != null && _Equip.RawPrice > 0){
							if(Tools.str2int(_input_buyEquip_Bid.value) >= _Equip.RawPrice){
								UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(58), 1f);
								_input_buyEquip_Bid.value = string.Empty;
								return;
							}else{
								if(GameData.mainRole.Diamond < Tools.str2int(_input_buyEquip_Bid.value)){
									UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(59), 1f);
								}
							}
						}
						if(Tools.str2int(_input_buyEquip_Bid.value) <= _Equip.BuyPrice){
							UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(60), 1f);
							_input_buyEquip_Bid.value = string.Empty;
							return;
						}
						_label_buyEquip_curPrice.text = Tools.GetTransitionNum(Tools.str2int(_input_buyEquip_Bid.value));
					}else{
						_input_buyEquip_Bid.value = string.Empty;
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(57), 1f);
					}
				}
			}
		}else if(curInputFlag == 5){
			// Flag 5 applies the flag 4 rules to the selected pet item, using CurPrice in place of
			// BuyPrice and FixedPrice in place of RawPrice. The too-low alert is 62, and the
			// result is written to the same label that flag 4 uses.
			if(_curPetObj != null){
				AuctionUI.PetItem _Equip = _curPetObj.GetComponent<UILink>().PetItem;
				if(_Equip.CurPrice == 0){
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(61), 1f);
					_input_buyPet_Bid.value = string.Empty;
					return;
				}else{
					if(Tools.checkAllNumber(_input_buyPet_Bid.value)){
						if(_input_buyPet_Bid.value.Length >= 9){
							_input_buyPet_Bid.value = string.Empty;
							UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(57), 1f);
							return;
						}
						if(_Equip != null && _Equip.FixedPrice > 0){
							if(Tools.str2int(_input_buyPet_Bid.value) >= _Equip.FixedPrice){
								UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(58), 1f);
								_input_buyPet_Bid.value = string.Empty;
								return;
							}else{
								if(GameData.mainRole.Diamond < Tools.str2int(_input_buyPet_Bid.value)){
									UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(59), 1f);
								}
							}
						}
						if(Tools.str2int(_input_buyPet_Bid.value) <= _Equip.CurPrice){
							UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(62), 1f);
							_input_buyPet_Bid.value = string.Empty;
							return;
						}
						_label_buyEquip_curPrice.text = Tools.GetTransitionNum(Tools.str2int(_input_buyPet_Bid.value));
					}else{
						_input_buyPet_Bid.value = string.Empty;
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(57), 1f);
					}
				}
			}
		}else if(curInputFlag == 6){
			// Flag 6 clamps the quantity to the selected goods' Count (alert 51) and then to at
			// least 1 (alert 52). For example, Count 5 with an entry of 8 gives "5". Without
			// selected goods, the field is simply reset to "1".
			if(Tools.checkAllNumber(input_saleNum.value)){
				if(_curObj != null && _curObj.GetComponent<UILink>() != null && _curObj.GetComponent<UILink>().Goods != null){
					Goods _goods = _curObj.GetComponent<UILink>().Goods;
					if(_goods.Count < Tools.str2int(input_saleNum.value)){
						input_saleNum.value = _goods.Count + string.Empty;
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(51), 1f);
					}
					if(Tools.str2int(input_saleNum.value) <= 0){
						input_saleNum.value = "1";
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(52), 1f);
					}
				}else{
					input_saleNum.value = "1";
				}
			}else{
				input_saleNum.value = "1";
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(57), 1f);
			}
		}
	}

	#region 筛选条件Json数据
	/// <summary>
	/// Each condition is a small array whose first element is a code: [6] or [5] from toggles
	/// 01/02, [1,id] name, [3,min,max] level, [2,property,min,max], [10,type], [4,quality],
	/// [7,rarity], [8,race], [9,star]. Any failed check raises an alert and returns early, so
	/// nothing is sent and the panel stays open.
	/// </summary>
	void structFilterJsonData(){
		List<object> listFilterGoods = JSON.MakeArray();
		// When toggles 01 and 02 are both on or both off, no condition is added for them.
		if(_toggle01.value && _toggle02.value){
		}else{
			if(_toggle01.value){
				List<object> listFilterGoods01 = JSON.MakeArray();
				listFilterGoods01.Add(6);
				listFilterGoods.Add(listFilterGoods01);
			}else if(_toggle02.value){
				List<object> listFilterGoods02 = JSON.MakeArray();
				listFilterGoods02.Add(5);
				listFilterGoods.Add(listFilterGoods02);
			}
		}

		// Tab 1 always adds the [10, type] condition taken from equipType for the current part,
		// even when no other filter is on.
		if(_selectBtnIndex == 1){
			buyType = 1;
			if(_toggle06.value){
				if(Tools.isNull(_input05.value)){
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(63), 1f);
					return;
				}else{
					// The typed name must resolve to exactly one equipment id. Several matches
					// raise alert 64, and none raise alert 65.
					int[] arrFilterEquipId = Equip_Com.GetEquipNumArrByName(_input05.value);
					if(arrFilterEquipId != null && arrFilterEquipId.Length >= 1){
						if(arrFilterEquipId.Length == 1){
							List<object> listFilterEquipName = JSON.MakeArray();
							listFilterEquipName.Add(1);
							listFilterEquipName.Add(arrFilterEquipId[0]);
							listFilterGoods.Add(listFilterEquipName);
						}else{
							UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(64), 1f);
							return;
						}
					}else{
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(65), 1f);
						return;
					}
				}
			}
			if(_toggle04.value){
				if(Tools.isNull(_input03.value) || Tools.isNull(_input04.value)){
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(66), 1f);
					return;
				}else{
					List<object> listFilterEquipLevel = JSON.MakeArray();
					listFilterEquipLevel.Add(3);
					listFilterEquipLevel.Add(Tools.str2int(_input03.value));
					listFilterEquipLevel.Add(Tools.str2int(_input04.value));
					listFilterGoods.Add(listFilterEquipLevel);
				}
			}
			// The property range has no toggle. It is added whenever both bounds are filled, using
			// the property code at the selected part and property index.
			if(!Tools.isNull(_input01.value) && !Tools.isNull(_input02.value)){
				List<object> listFilterEquipProperty = JSON.MakeArray();
				listFilterEquipProperty.Add(2);
				listFilterEquipProperty.Add(propertyArr[_selectIndex_part][_selectIndex_Property]);
				listFilterEquipProperty.Add(Tools.str2int(_input01.value));
				listFilterEquipProperty.Add(Tools.str2int(_input02.value));
				listFilterGoods.Add(listFilterEquipProperty);
			}
			List<object> listFilterEquipType = JSON.MakeArray();
			listFilterEquipType.Add(10);
			listFilterEquipType.Add((int)equipType[_selectIndex_part]);
			listFilterGoods.Add(listFilterEquipType);

			if(_toggle05.value){
				List<object> listFilterQuality = JSON.MakeArray();
				listFilterQuality.Add(4);
				// Quality, rarity, race and star conditions send the zero-based popup index plus
				// one.
				listFilterQuality.Add(_qualityIndex + 1);
				listFilterGoods.Add(listFilterQuality);
			}
		}else if(_selectBtnIndex == 2){
			buyType = 1;
			if(_toggle06.value){
				Debug.LogError(_toggle06.value);
				if(Tools.isNull(_input05.value)){
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(67), 1f);
					return;
				}else{
					// Item names are resolved within goodType, which OnSelectGoodsType sets, and
					// follow the same exactly-one-match rule as equipment.
					int[] arrFilterItemNums = Item.GetItemNumByName(goodType, _input05.value);
					if(arrFilterItemNums != null && arrFilterItemNums.Length >= 1){
						if(arrFilterItemNums.Length == 1){
							List<object> listFilterEquipName = JSON.MakeArray();
							listFilterEquipName.Add(1);
							listFilterEquipName.Add(arrFilterItemNums[0]);
							listFilterGoods.Add(listFilterEquipName);
						}else{
							UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(64), 1f);
							return;
						}
					}else{
						UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(65), 1f);
						return;
					}
				}
			}
			if(_toggle09.value){
				List<object> listFilterQuality = JSON.MakeArray();
				listFilterQuality.Add(7);
				listFilterQuality.Add(_rareOtherIndex + 1);
				listFilterGoods.Add(listFilterQuality);
			}
		}else if(_selectBtnIndex == 3){//寄售宠物
			buyType = 2;
			// On the pet tab, the name field is only checked for being empty; no name condition is
			// added.
			if(_toggle06.value && Tools.isNull(_input05.value)){
				UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(67), 1f);
				return;
			}
			if(_toggle11.value){
				if(Tools.isNull(_input12.value) || Tools.isNull(_input13.value)){
					UI_Alert.ShowAlert(SysMsg.GetAlertContentByNum(66), 1f);
					return;
				}else{
					List<object> listFilterPetLevel = JSON.MakeArray();
					listFilterPetLevel.Add(3);
					listFilterPetLevel.Add(Tools.str2int(_input12.value));
					listFilterPetLevel.Add(Tools.str2int(_input13.value));
					listFilterGoods.Add(listFilterPetLevel);
				}
			}
			if(_toggle10.value){
				List<object> listFilterPetRace = JSON.MakeArray();
				listFilterPetRace.Add(8);
				listFilterPetRace.Add(_selectIndex_race + 1);
				listFilterGoods.Add(listFilterPetRace);
			}
			if(_toggle12.value){
				List<object> listFilterPetStart = JSON.MakeArray();
				listFilterPetStart.Add(9);
				listFilterPetStart.Add(_petStartIndex + 1);
				listFilterGoods.Add(listFilterPetStart);
			}
		}
		// The same list is serialized twice, once to send and once for the error log, and the
		// filter panel is hidden only after sending.
		SendFilterGoods(JSON.ToJson(listFilterGoods, false));
		Debug.LogError(JSON.ToJson(listFilterGoods, false) + "==============");
		_panel_filter.SetActive(false);
	}
	#endregion

	/// <summary>
	/// Swaps the button's normal sprite between the selected and unselected names; a null object is
	/// ignored.
	/// </summary>
	void UpdateBtnBackground(GameObject obj_click, bool isSelect){
		if(obj_click){
			if(isSelect){
				obj_click.GetComponent<UIButton>().normalSprite ="menubg_pub14";
			}else{
				obj_click.GetComponent<UIButton>().normalSprite ="menubg_pub15";
			}
		}
	}

	void ClickBtn(GameObject sender){
		
		// A repeat click on the already-selected button is ignored. Otherwise the highlight moves
		// and toggle06/input05 are moved to the row for _selectBtnIndex, which must already hold
		// the new tab's value when this runs.
		if(!sender.Equals(_obj_Btn_preClick)){
			UpdateBtnBackground(sender, true);
			UpdateBtnBackground(_obj_Btn_preClick, false);
			_obj_Btn_preClick = sender;

			if(_selectBtnIndex == 1){
				_toggle06.transform.localPosition = Tools.GetVector3(_toggle06.transform.localPosition.x, -70f, _toggle06.transform.localPosition.z);
				_input05.transform.localPosition = Tools.GetVector3(_input05.transform.localPosition.x, -70f, _input05.transform.localPosition.z);
			}else if(_selectBtnIndex == 2){
				_toggle06.transform.localPosition = Tools.GetVector3(_toggle06.transform.localPosition.x, -5f, _toggle06.transform.localPosition.z);
				_input05.transform.localPosition = Tools.GetVector3(_input05.transform.localPosition.x, -5f, _input05.transform.localPosition.z);
			}else if(_selectBtnIndex == 3){
				_toggle06.transform.localPosition = Tools.GetVector3(_toggle06.transform.localPosition.x, -30f, _toggle06.transform.localPosition.z);
				_input05.transform.localPosition = Tools.GetVector3(_input05.transform.localPosition.x, -30f, _input05.transform.localPosition.z);
			}
		}
	}

	public void OnSelectionChange(){

		// The filter is rebuilt and sent only when the choice actually switches between the two
		// popup entries, tracked in selectIndex. Matching uses Contains on the popup value.
		if(_obj_PopupList.value.Contains(_popupList[0])){
			if(selectIndex > 1){
				structFilterJsonData();
			}
			selectIndex = 1;
		}else if(_obj_PopupList.value.Contains(_popupList[1])){
			if(selectIndex <= 1){
				structFilterJsonData();
			}
			selectIndex = 2;
		}
	}

	#region 装备类型和属性
	/// <summary>
	/// The first and last parts are matched with Equals and the rest with Contains, so if a value
	/// contains the text of an earlier entry, it matches that earlier entry. The property list is
	/// reloaded only when the part changes.
	/// </summary>
	public void OnSelectTypeChange(){
		if(_PopupList_part.value.Equals(part[0])){
			if(_selectIndex_part != 0){
				SetPropertyName(0);
			}
			_selectIndex_part = 0;
		}else if(_PopupList_part.value.Contains(part[1])){
			if(_selectIndex_part != 1){
				SetPropertyName(1);
			}
			_selectIndex_part = 1;
		}else if(_PopupList_part.value.Contains(part[2])){
			if(_selectIndex_part != 2){
				SetPropertyName(2);
			}
			_selectIndex_part = 2;
		}else if(_PopupList_part.value.Contains(part[3])){
			if(_selectIndex_part != 3){
				SetPropertyName(3);
			}
			_selectIndex_part = 3;
		}else if(_PopupList_part.value.Contains(part[4])){
			if(_selectIndex_part != 4){
				SetPropertyName(4);
			}
			_selectIndex_part = 4;
		}else if(_PopupList_part.value.Contains(part[5])){
			if(_selectIndex_part != 5){
				SetPropertyName(5);
			}
			_selectIndex_part = 5;
		}else if(_PopupList_part.value.Equals(part[6])){
			if(_selectIndex_part != 6){
				SetPropertyName(6);
			}
			_selectIndex_part = 6;
		}
	}

	/// <summary>
	/// Maps the part's property codes 0 to 9 to display names; codes outside that range get no
	/// name. _selectIndex_Property is reset to 0, so the popup lists the names in propertyArr order
	/// and selects the first one. Its index therefore lines up with propertyArr when the filter is
	/// built.
	/// </summary>
	void SetPropertyName(int selectIndex){
		List<string> listPropertyName = new List<string>();
		_selectIndex_Property = 0;
		propertyName = null;
		for(int i=0; propertyArr != null && i<propertyArr[selectIndex].Length; i++){
			if(propertyArr[selectIndex][i] == 0){
				propertyName = Tools.addToStrArr(propertyName, "HP");
			}else if(propertyArr[selectIndex][i] == 1){
				propertyName = Tools.addToStrArr(propertyName, "MP");
			}else if(propertyArr[selectIndex][i] == 2){
				propertyName = Tools.addToStrArr(propertyName, "物攻");
			}else if(propertyArr[selectIndex][i] == 3){
				propertyName = Tools.addToStrArr(propertyName, "物防");
			}else if(propertyArr[selectIndex][i] == 4){
				propertyName = Tools.addToStrArr(propertyName, "魔攻");
			}else if(propertyArr[selectIndex][i] == 5){
				propertyName = Tools.addToStrArr(propertyName, "魔防");
			}else if(propertyArr[selectIndex][i] == 6){
				propertyName = Tools.addToStrArr(propertyName, "速度");
			}else if(propertyArr[selectIndex][i] == 7){
				propertyName = Tools.addToStrArr(propertyName, "命中");
			}else if(propertyArr[selectIndex][i] == 8){
				propertyName = Tools.addToStrArr(propertyName, "回避");
			}else if(propertyArr[selectIndex][i] == 9){
				propertyName = Tools.addToStrArr(propertyName, "暴击");
			}
		}
		if(_selectIndex_Property >= 0){
			listPropertyName.Add(propertyName[_selectIndex_Property]);
		}
		for(int i=0; propertyArr != null && i<propertyArr[selectIndex].Length; i++){
			if(i != _selectIndex_Property)
				listPropertyName.Add(propertyName[i]);
		}
		if(listPropertyName != null && listPropertyName.Count > 0){
			_PopupList_power.items = listPropertyName;
			_PopupList_power.value = listPropertyName[0];
			listPropertyName = null;
		}
	}

	/// <summary>
	/// Stores the index of the first item that the popup value contains, so the index follows the
	/// item order that SetPropertyName set.
	/// </summary>
	public void OnSelectPropertyChange(){
		for(int i=0; _PopupList_power.items != null && i<_PopupList_power.items.Count; i++){
			if(_PopupList_power.value.Contains(_PopupList_power.items[i])){
				if(_selectIndex_Property != i){
					_selectIndex_Property = i;
				}
				break;
			}
		}
	}

	public void OeSelectRaceChange(){

		// When openFlag is set, the index update is skipped for this one call only, because
		// openFlag is always cleared at the end. isClick records that a real selection happened.
		if(!openFlag){
			isClick = true;
			for(int i=0; _PopupList_race.items != null && i<_PopupList_race.items.Count; i++){
				if(_PopupList_race.value.Contains(_PopupList_race.items[i])){
					if(_selectIndex_race != i){
						_selectIndex_race = i;
					}
					break;
				}
			}
		}
			// The race object replaces its placeholder label whenever an index has been recorded.
			if(_selectIndex_race >= 0){
				_obj_race.SetActive(true);
				_label_race.SetActive(false);
			}
		openFlag = false;

	}

	/// <summary>
	/// Converts the item-type popup index into the goodType code used for name lookups. Indices
	/// past 5 keep the previous code, and nothing changes if the index is unchanged.
	/// </summary>
	public void OnSelectGoodsType(){
		for(int i=0; _PopupList_goodsName.items != null && i<_PopupList_goodsName.items.Count; i++){
			if(_PopupList_goodsName.value.Contains(_PopupList_goodsName.items[i])){
				if(_selectIndex_Type != i){
					_selectIndex_Type = i;
					if(i == 0){
						goodType = 1;
					}else if(i == 1){
						goodType = 2;
					}else if(i == 2){
						goodType = 14;
					}else if(i == 3){
						goodType = 11;
					}else if(i == 4){
						goodType = 3;
					}else if(i == 5){
						goodType = 7;
					}
				}
				break;
			}
		}
	}
	#endregion
}
