/*
 * Fills the auction window's detail panels from the selected row, sorts listing rows by price,
 * builds listing objects from server JSON arrays and sends two auction requests. Each Update
 * method first destroys the extra children of a list parent, keeping those named "OldLab…" or
 * "Content…", then either fills icons, labels, stars and models from the selected object or hides
 * them when nothing is selected. The methods share the highlight object _obj_Ani, which is moved
 * onto the selected row, the _modelPath field, which is set before a pet model loads, and the sale
 * price fields and sale_cost, which are cleared on each sale refresh. The two requests take their
 * filter and paging values from fields of the class, not from parameters.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices; //访问非托管代码
using Sdk;

public partial class AuctionUI : UI, Sdk.NetListener, Sdk.NetListenerEx, Sdk.TouchListener{
		
	void UpdateAuctionPetInfo(GameObject obj)
	{
		// Indexing by childCount while destroying is sound because GameObject.Destroy only takes
		// effect after the current frame's update, so children do not shift during the loop.
		for (int i = 0; i < obj_auction_listViewParent.transform.childCount; i++) {
			Transform child = obj_auction_listViewParent.transform.GetChild(i);
			if(!child.name.StartsWith("OldLab"))
			{
				GameObject.Destroy(child.gameObject);
			}
		}
		_obj_note.gameObject.SetActive(false);
		_obj_source.gameObject.SetActive(false);
		if(obj != null){
			_obj_Ani.SetActive(true);
			// The highlight copies the row's x and y, and its z is fixed at -2 instead of taken
			// from the row.
			_obj_Ani.transform.localPosition = Tools.GetVector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -2f);
			PetItem petItem = obj.GetComponent<UILink>().PetItem;
			// When the listing has no Pet, the panel keeps its previous icon, name and model.
			if(petItem.Pet != null){
				Texture tr = Tools.Load(petItem.Pet.IconPath,typeof(Texture)) as Texture;
				texture_auction_icon.mainTexture = tr;
				label_auction_name.text = petItem.Pet.Name + "  Lv." + petItem.Pet.PetLv;
				label_auction_lv.gameObject.SetActive(false);
				label_auction_profession.gameObject.SetActive(false);
				label_auction_start.gameObject.SetActive(false);
				// _modelPath is assigned first, so it already holds this pet's path when LoadModel
				// runs.
				_modelPath = Pet.GetModelPathByPetNum(petItem.Pet.Number);
			    LoadModel(petItem.Pet);
			}
		}else{
			// With no selection, the detail labels, highlight and model view are all hidden, but
			// the icon texture and name label keep their last values.
			label_auction_lv.gameObject.SetActive(false);
			label_auction_profession.gameObject.SetActive(false);
			label_auction_start.gameObject.SetActive(false);
			_obj_Ani.SetActive(false);
			uIRole01.Show(false);
		}
	}

	/// <summary>
	/// Fills the buy-side equipment panel. If GetProfessions returns null, nothing changes,
	/// including the old lines under trans_left_parent.
	/// </summary>
	void UpdateBuyEquipInfo(Equip equip){
		byte[] prof = equip.GetProfessions();
		if(prof != null){
			label_buyEquip_profession01.text = LabelProfession(prof);
			for (int i = 0; i < trans_left_parent.childCount; i++) {
				GameObject.Destroy(trans_left_parent.GetChild(i).gameObject);
			}
			// The old lines are destroyed before GetEquipLine adds new ones; -208 and -23 are
			// passed as its two offsets.
			BagUI.GetEquipLine(equip,trans_left_parent.gameObject,obj_equipInfo,obj_content,-208,-23);
		}
	}

	/// <summary>
	/// Fills the buy-side pet panel from a Pet: its model, name and level, type, nature, elements,
	/// stars, battle attributes, immunities, cultivation values and aptitudes.
	/// </summary>
	void UpdateBuyPetInfo(Pet pet){
		_modelPath = Pet.GetModelPathByPetNum(pet.Number);
		LoadBuyPetModel(pet);
		_label_nameOrLv.text = pet.Name + "  Lv." + pet.PetLv;
		_label_01.text = pet.PetTypeName;
		_label_02.text = pet.PetNatureName;
		// Each ElementAttr entry is a pair [type, value]. This pass places a value by type code, 2
		// into _label_04 and 1 into _label_03.
		if(pet.ElementAttr != null){
			for (int i = 0; i < pet.ElementAttr.Length; i++) {
				if(pet.ElementAttr[i][0] == 2){
					_label_04.text = pet.ElementAttr[i][1] + "" ;
				}else if(pet.ElementAttr[i][0] == 1)   {
					_label_03.text = pet.ElementAttr[i][1] + "" ;
				}
			}
		}

		// This positional pass runs after the type-code pass and overwrites both value labels. For
		// example, {{2,30},{1,70}} first gives _label_04 "30" and _label_03 "70". It then gives
		// _label_03 "30" and _label_04 "70", with _label_30 and _label_31 naming types 2 and 1.
		if(pet.ElementAttr != null){
						if(pet.ElementAttr.Length >=2){
								for (int i = 0; pet.ElementAttr != null && i < pet.ElementAttr.Length; i++) {
										if (i == 0) {
												_label_30.text = Pet.GetElementAttrName ((TYPE_Element)pet.ElementAttr [i] [0]);  
												_label_03.text = pet.ElementAttr [i] [1] + "";
										} else if (i == 1) {
												_label_31.text = Pet.GetElementAttrName ((TYPE_Element)pet.ElementAttr [i] [0]);  
												_label_04.text = pet.ElementAttr [i] [1] + "";
												_label_31.gameObject.SetActive (true);
						_label_04.gameObject.SetActive(true);
												}
										}
						}else{
						// With fewer than two entries, the second name/value pair is hidden. With
						// zero entries, _label_30 and _label_03 keep their earlier text.
						_label_31.gameObject.SetActive (false);
						_label_04.gameObject.SetActive(false);
								for (int i = 0; pet.ElementAttr != null&&i < pet.ElementAttr.Length; i++) {
										if (i == 0) {
												_label_30.text = Pet.GetElementAttrName ((TYPE_Element)pet.ElementAttr [i] [0]);  
												_label_03.text = pet.ElementAttr [i] [1] + "";
										}
								}
						}
		}

		// Above six stars, every star sprite is shown, and the first StarLevel-6 use the
		// "menubg_sts03" sprite. For example, StarLevel 8 gives indices 0 and 1 "menubg_sts03" and
		// the rest "menubg_sts06".
		if(pet.StarLevel > 6){
			for (int i = 0; i < sprStar_buy.Length; i++) {
				if(i <= pet.StarLevel-7){
					sprStar_buy[i].spriteName = "menubg_sts03";
					sprStar_buy[i].gameObject.SetActive(true);
				}else{
					sprStar_buy[i].spriteName = "menubg_sts06";
					sprStar_buy[i].gameObject.SetActive(true);
				}
			}
		}else{
			// At six stars or fewer, only the first StarLevel sprites are shown. For example,
			// StarLevel 3 shows indices 0–2 and hides the rest.
			for (int i = 0; i < sprStar_buy.Length; i++) {
				if(i < pet.StarLevel){
					sprStar_buy[i].spriteName = "menubg_sts06";
					sprStar_buy[i].gameObject.SetActive(true);
				}else{
					sprStar_buy[i].gameObject.SetActive(false);
				}
			}
		}
		// Speed and crit go to _label_09/_label_10 here. UpdateSalePetInfo puts magic attack and
		// defence in those positions instead, so the two panels do not share one label order.
		_label_05.text = pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP, false)+"";
		_label_06.text = pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP, false)+"";
		_label_07.text = pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_atk_common, false)+"";
		_label_08.text = pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_def_common, false)+"";
		_label_09.text = pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_speed, false)+"";
		_label_10.text = pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_crit, false)+"";
		_label_11.text = pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_atk_magic, false)+"";
		_label_12.text = pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_def_magic, false)+"";
		_label_13.text = pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_hit, false)+"";
		_label_14.text = pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_dodge, false)+"";
		_label_15.text = pet.PoisionImmunity+"";
		_label_16.text = pet.PetrificationImmunity+"";
		_label_17.text = pet.ChaosImmunity+"";
		_label_18.text = pet.VertigoImmunity+"";
		_label_19.text = pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_HP)+"";
		_label_20.text = pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_Mp)+"";
		_label_21.text = pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_Attack)+"";
		_label_22.text = pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_MagicAtk)+"";
		_label_23.text = pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_Def)+"";
		_label_24.text = pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_MagicDef)+"";
		_label_25.text = pet.ForceAptitude+"";
		_label_26.text = pet.PhysiqueAptitude+"";
		_label_27.text = pet.AgilityAptitude+"";
		_label_28.text = pet.StrengthAptitude+"";
		_label_29.text = pet.MagicAptitude+"";
	}

	/// <summary>
	/// Fills the sale panel for a goods row. The row must carry a UILink with Goods; otherwise the
	/// panel is blanked and its quantity controls are disabled.
	/// </summary>
	void UpdateSaleGoodsInfo(GameObject obj){
		for (int i = 0; i < obj_listView_Parent.transform.childCount; i++) {
			if(!obj_listView_Parent.transform.GetChild(i).name.StartsWith("Content")){
				GameObject.Destroy(obj_listView_Parent.transform.GetChild(i).gameObject);
			}
		}
		if(obj != null && obj.GetComponent<UILink>() != null && obj.GetComponent<UILink>().Goods != null){
			Goods good = obj.GetComponent<UILink>().Goods;
			Texture tr = Tools.Load(good.GetIcon(),typeof(Texture)) as Texture;
			_texture_sale_icon.mainTexture = tr;
			_texture_sale_icon.gameObject.SetActive(true);
			_obj_sale_null.SetActive(false);
			_lab_sale_name.text = good.GoodsName;
			// The sale quantity restarts at 1. The quantity box and +/- buttons are enabled only
			// when more than one unit is held.
			input_saleNum.value = "1";
			if(good.Count > 1){
				box_saleNum.enabled = true; 
				btn_addNum.isEnabled = true;
				btn_reduceNum.isEnabled = true;
			}else{
				btn_addNum.isEnabled = false;
				btn_reduceNum.isEnabled = false;
				box_saleNum.enabled = false;
			}
			_lab_sale_note.gameObject.SetActive(false);
			_obj_Ani.SetActive(true);
			_obj_Ani.transform.localPosition = Tools.GetVector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -2f);
			// Each goods type decides what the two info labels show. The NGUI tags [ffff00]…[-]
			// colour the caption, and the level requirement turns red when the main role's level
			// is below it. Goods types in none of these branches leave both labels as they were.
			if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common){
				Equip_Com comEquip = (Equip_Com)good;
				if(GameData.mainRole.Lv >= comEquip.NeedLv){
					_lab_sale_needLv.text = "[ffff00]等级需求[-]：" + comEquip.NeedLv + "级";
				}else{
					_lab_sale_needLv.text = "[ffff00]等级需求[-][ff0000]：" + comEquip.NeedLv + "级";
				}
				_lab_sale_needLv.gameObject.SetActive(true);
				_lab_sale_profession.text = BagUI.LabelProfession(good);
				_lab_sale_profession.gameObject.SetActive(true);
			}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem
			         || good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_mapIdentify_Card
			         || good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_STUFF
			         || good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_TASK
			         || good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask
			         || good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_TakeAward
			         || good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_SOUL
			         || good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_GEM_Stone
			         || good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_CARD){
				// For these types, the first label shows only a type name, and the profession
				// label is hidden.
				if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem){
					_lab_sale_needLv.text = "[ffff00]物品类型[-]：宝玉";
				}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_mapIdentify_Card){
					_lab_sale_needLv.text = "[ffff00]物品类型[-]：图鉴卡片";
				}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_TASK){
					_lab_sale_needLv.text = "[ffff00]物品类型[-]：任务";
				}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_SpecialTask){
					_lab_sale_needLv.text = "[ffff00]物品类型[-]：特殊任务";
				}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_STUFF){
					_lab_sale_needLv.text = "[ffff00]物品类型[-]：材料";
				}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_TakeAward){
					_lab_sale_needLv.text = "[ffff00]物品类型[-]：抽奖";
				}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_SOUL){
					_lab_sale_needLv.text = "[ffff00]物品类型[-]：魂";
				}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_GEM_Stone){
					_lab_sale_needLv.text = "[ffff00]物品类型[-]：宝石";
				}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_CARD){
					_lab_sale_needLv.text = "[ffff00]物品类型[-]：卡片";
				}
				_lab_sale_needLv.gameObject.SetActive(true);
				_lab_sale_profession.gameObject.SetActive(false);
			}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion){
				_lab_sale_needLv.text = "[ffff00]物品类型[-]：时装";
				_lab_sale_profession.text = BagUI.LabelProfession(good);
				_lab_sale_profession.gameObject.SetActive(true);
			}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_consumeItem
			         ||good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_GIFT
			         ||good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_RoleSkillBook){
				if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_consumeItem){
					_lab_sale_needLv.text = "[ffff00]物品类型[-]：消耗道具";
				}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_GIFT){
					_lab_sale_needLv.text = "[ffff00]物品类型[-]：礼包";
				}else if(good.GoodsType == Goods.GOODS_TYPE._GOODS_TYPE_RoleSkillBook){
					_lab_sale_needLv.text = BagUI.LabelProfession(good);
				}
				_lab_sale_needLv.gameObject.SetActive(true);
				// The cast assumes these three goods types are Item instances; anything else would
				// throw InvalidCastException here.
				Item item = (Item)good;
				if(GameData.mainRole.Lv >= item.NeedLevel){
					_lab_sale_profession.text = "[ffff00]等级需求[-]：" + item.NeedLevel + "级";	 
				}else{
					_lab_sale_profession.text = "[ffff00]等级需求[-][ff0000]：" + item.NeedLevel + "级";	 
				}
				_lab_sale_profession.gameObject.SetActive(true);
			}
			
			// Equipment gets generated equipment lines at offsets -28 and 6, and the text content
			// is hidden. Other goods get a note-and-source text built from Note and GetSource(1).
			if(Goods.IsEquipType(good.GoodsType)){
				_obj_sale_ListView_Content.gameObject.SetActive(false);
				BagUI.GetEquipLine((Equip)good,obj_listView_Parent,obj_equipInfo,obj_content,-28,6);
			}else{
				_obj_sale_ListView_Content.gameObject.SetActive(true);
				_obj_sale_ListView_Content.text = "说明：\n\t" + good.Note + "\n\t来源：\n\t" + good.GetSource(1) + "\n\t";
			}
		}else{
			_lab_sale_name.text = string.Empty;
			_texture_sale_icon.gameObject.SetActive(false);
			_lab_sale_needLv.gameObject.SetActive(false);
			_obj_sale_null.SetActive(true);
			_obj_Ani.SetActive(false);
			_obj_sale_ListView_Content.gameObject.SetActive(false);
			input_saleNum.value = string.Empty;
			box_saleNum.enabled = false;
			btn_addNum.isEnabled = false;
			btn_reduceNum.isEnabled = false;
		}
		// The price inputs, the cost label, sale_cost and the scrollbar are reset on every call,
		// whether or not a row is selected.
		_input_initPrice.value = string.Empty;
		_input_fixedPrice.value = string.Empty;
		_lab_sale_cost.text = string.Empty;
		sale_cost = 0;
		_obj_sale_ScrollBar.value = 0;
		_obj_sale_ScrollBar.barSize = 0;
	}

	/// <summary>
	/// Fills the sale panel for a pet row. The UILink's MySprite is cast to Pet, so a non-Pet
	/// sprite would throw InvalidCastException.
	/// </summary>
	void UpdateSalePetInfo(GameObject grid){
		for (int i = 0; i < obj_listView_Parent.transform.childCount; i++) {
			if(!obj_listView_Parent.transform.GetChild(i).name.StartsWith("Content")){
				GameObject.Destroy(obj_listView_Parent.transform.GetChild(i).gameObject);
			}
		}
		if(grid != null && grid.GetComponent<UILink>() != null && grid.GetComponent<UILink>().MySprite != null){
			Pet my_pet = (Pet)grid.GetComponent<UILink>().MySprite;
			Texture tr = Tools.Load(my_pet.IconPath,typeof(Texture)) as Texture;
			_texture_sale_icon.mainTexture = tr;
			_texture_sale_icon.gameObject.SetActive(true);
			_obj_sale_null.SetActive(false);
			_lab_sale_name.text = my_pet.Name + "  Lv." + my_pet.PetLv;
			_lab_sale_needLv.gameObject.SetActive(false);
			// The talent description has every "|" removed before it is shown.
			_lab_sale_note.text = Pet.GetTalentDescByPetNum(my_pet.Number, false, 1).Replace("|","");
			_lab_sale_note.gameObject.SetActive(true);
			_obj_Ani.SetActive(true);
			// The highlight takes _curPetObj's position, not grid's, so whatever _curPetObj holds
			// at call time decides where it is placed.
			_obj_Ani.transform.localPosition = Tools.GetVector3(_curPetObj.transform.localPosition.x, _curPetObj.transform.localPosition.y, -2f);
			_label_SalePet01.text = my_pet.PetTypeName;
			_label_SalePet02.text = my_pet.PetNatureName;
			
			// The element labels follow the same positional rule as the buy panel. Two or more
			// entries fill both pairs, and one entry hides the second pair.
			if(my_pet.ElementAttr != null){
				if(my_pet.ElementAttr.Length >=2){
					for (int i = 0; my_pet.ElementAttr != null && i < my_pet.ElementAttr.Length; i++) {
						if (i == 0) {
							label_SalePet30.text = Pet.GetElementAttrName ((TYPE_Element)my_pet.ElementAttr [i] [0]);  
							_label_SalePet03.text = my_pet.ElementAttr [i] [1] + "";
						} else if (i == 1) {
							label_SalePet31.text = Pet.GetElementAttrName ((TYPE_Element)my_pet.ElementAttr [i] [0]);  
							_label_SalePet04.text = my_pet.ElementAttr [i] [1] + "";
							label_SalePet31.gameObject.SetActive (true);
							_label_SalePet04.gameObject.SetActive(true);
						}
					}
				}else{
					label_SalePet31.gameObject.SetActive (false);
					_label_SalePet04.gameObject.SetActive(false);
					for (int i = 0; my_pet.ElementAttr != null&&i < my_pet.ElementAttr.Length; i++) {
						if (i == 0) {
							label_SalePet30.text = Pet.GetElementAttrName ((TYPE_Element)my_pet.ElementAttr [i] [0]);  
							_label_SalePet03.text = my_pet.ElementAttr [i] [1] + "";
						}
					}
				}
			}
			
			// The stars use the same rule as the buy panel, applied to sprStar.
			if(my_pet.StarLevel > 6){
				for (int i = 0; i < sprStar.Length; i++) {
					if(i <= my_pet.StarLevel-7){
						sprStar[i].spriteName = "menubg_sts03";
						sprStar[i].gameObject.SetActive(true);
					}else{
						sprStar[i].spriteName = "menubg_sts06";
						sprStar[i].gameObject.SetActive(true);
					}
				}
			}else{
				for (int i = 0; i < sprStar.Length; i++) {
					if(i < my_pet.StarLevel){
						sprStar[i].spriteName = "menubg_sts06";
						sprStar[i].gameObject.SetActive(true);
					}else{
						sprStar[i].gameObject.SetActive(false);
					}
				}
			}
			_label_SalePet05.text = my_pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP, false)+"";
			_label_SalePet06.text = my_pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP, false)+"";
			_label_SalePet07.text = my_pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_atk_common, false)+"";
			_label_SalePet08.text = my_pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_def_common, false)+"";
			_label_SalePet09.text = my_pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_atk_magic, false)+"";
			_label_SalePet10.text = my_pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_def_magic, false)+"";
			_label_SalePet11.text = my_pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_speed, false)+"";
			_label_SalePet12.text = my_pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_crit, false)+"";
			_label_SalePet13.text = my_pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_hit, false)+"";
			_label_SalePet14.text = my_pet.GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_dodge, false)+"";
			_label_SalePet15.text = my_pet.PoisionImmunity+"";
			_label_SalePet16.text = my_pet.PetrificationImmunity+"";
			_label_SalePet17.text = my_pet.ChaosImmunity+"";
			_label_SalePet18.text = my_pet.VertigoImmunity+"";
			_label_SalePet19.text = my_pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_HP)+"";
			_label_SalePet20.text = my_pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_Mp)+"";
			_label_SalePet21.text = my_pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_Attack)+"";
			_label_SalePet22.text = my_pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_MagicAtk)+"";
			_label_SalePet23.text = my_pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_Def)+"";
			_label_SalePet24.text = my_pet.GetCultivateValue(TYPE_CultivateAttr.Cultivate_MagicDef)+"";
			_label_SalePet25.text = my_pet.ForceAptitude+"";
			_label_SalePet26.text = my_pet.PhysiqueAptitude+"";
			_label_SalePet27.text = my_pet.AgilityAptitude+"";
			_label_SalePet28.text = my_pet.StrengthAptitude+"";
			_label_SalePet29.text = my_pet.MagicAptitude+"";
		}else{
			_lab_sale_name.text = string.Empty;
			_texture_sale_icon.gameObject.SetActive(false);
			_obj_sale_null.SetActive(true);
			_obj_Ani.SetActive(false);
		}
		_input_initPrice.value = string.Empty;
		_input_fixedPrice.value = string.Empty;
		// Unlike the goods refresh, which empties the cost label, this one sets it to "0".
		_lab_sale_cost.text = "0";
		sale_cost = 0;
	}
	
	/// <summary>
	/// Shell-sorts grid_Arr in place by price, ascending when orderType is 0 and descending
	/// otherwise. Only array slots are reassigned; no transform is touched.
	/// </summary>
	void sortGoods(GameObject[] grid_Arr, int orderType){
		if(grid_Arr == null)return;
		int len = grid_Arr.Length;
		int _gap;
		// The gap halves each round until it reaches 0. For example, len 5 gives gaps 2 and then
		// 1, and the gap-1 round is a plain insertion sort that leaves the array fully ordered.
		for (int gap = len/2; gap != 0; gap /= 2) {
			for (int i = gap; i < len; i++) {
				int value = 0,value1 = 0;
				GameObject tempObj = grid_Arr[i];
				// The key is Equip or Item BuyPrice for goods and CurPrice for pet listings. A row
				// with no UILink, or with neither Goods nor PetItem, gets int.MinValue, so empty
				// rows sort first in ascending order.
				if(grid_Arr[i].GetComponent<UILink>() == null || ( grid_Arr[i].GetComponent<UILink>().Goods == null && grid_Arr[i].GetComponent<UILink>().PetItem == null)){
					value = int.MinValue;
				}else{
					tempObj = grid_Arr[i];
					if(tempObj.GetComponent<UILink>().Goods != null){
						if(Goods.IsEquipType(tempObj.GetComponent<UILink>().Goods.GoodsType)){
							Equip equip = (Equip)tempObj.GetComponent<UILink>().Goods;
							value = equip.BuyPrice;
						}else{
							Item item = (Item)tempObj.GetComponent<UILink>().Goods;
							value = item.BuyPrice;
						}
					}else if(tempObj.GetComponent<UILink>().PetItem != null){
						// A pet listing's price is its current price, as its row's Lab-curPrice shows.
						value = tempObj.GetComponent<UILink>().PetItem.CurPrice;
					}	
				}
				// _gap walks back from i in steps of gap, comparing the held key with the row gap
				// places earlier.
				_gap =i-gap;
				// The earlier row's key is read the same way.
				if(grid_Arr[_gap].GetComponent<UILink>() == null || ( grid_Arr[_gap].GetComponent<UILink>().Goods == null && grid_Arr[_gap].GetComponent<UILink>().PetItem == null)){
					value1 = int.MinValue;
				}else if(grid_Arr[_gap].GetComponent<UILink>().Goods == null){
					value1 = grid_Arr[_gap].GetComponent<UILink>().PetItem.CurPrice;
				}else if(Goods.IsEquipType(grid_Arr[_gap].GetComponent<UILink>().Goods.GoodsType)){
					Equip equip = (Equip)grid_Arr[_gap].GetComponent<UILink>().Goods;
					value1 = equip.BuyPrice;
				}else{
					Item item = (Item)grid_Arr[_gap].GetComponent<UILink>().Goods;
					value1 = item.BuyPrice;
				}
				if(orderType == 0){
					// Rows with a larger key move forward by gap until a smaller-or-equal key or
					// the array start is reached. Equal keys do not move, but Shell sort does not
					// keep equal keys in their original order overall.
					while (value < value1 && ( _gap >= 0 && _gap < len )) {
						grid_Arr[_gap+gap] = grid_Arr[_gap];  
						_gap = _gap - gap;
						// This break runs before any indexing, so a negative _gap never reaches
						// GetComponent. The slot the held row goes into is then _gap+gap.
						if(_gap < 0 || _gap >= len)break;
						if(grid_Arr[_gap].GetComponent<UILink>() == null || ( grid_Arr[_gap].GetComponent<UILink>().Goods == null && grid_Arr[_gap].GetComponent<UILink>().PetItem == null)){
							value1 = int.MinValue;
						}else if(grid_Arr[_gap].GetComponent<UILink>().Goods == null){
							value1 = grid_Arr[_gap].GetComponent<UILink>().PetItem.CurPrice;
						}else if(Goods.IsEquipType(grid_Arr[_gap].GetComponent<UILink>().Goods.GoodsType)){
							Equip equip = (Equip)grid_Arr[_gap].GetComponent<UILink>().Goods;
							value1 = equip.BuyPrice;
						}else{
							Item item = (Item)grid_Arr[_gap].GetComponent<UILink>().Goods;
							value1 = item.BuyPrice;
						}
					}
				}else{
					// In descending mode, empty rows reached while walking back are read as
					// int.MaxValue, so the held row stops behind them. The first comparison at
					// i-gap still reads an empty row as int.MinValue.
					while (value > value1 && ( _gap >= 0 && _gap < len )) {
						grid_Arr[_gap+gap] = grid_Arr[_gap];  
						_gap = _gap - gap;
						if(_gap < 0 || _gap >= len)break;
						if(grid_Arr[_gap].GetComponent<UILink>() == null || ( grid_Arr[_gap].GetComponent<UILink>().Goods == null && grid_Arr[_gap].GetComponent<UILink>().PetItem == null)){
							value1 = int.MaxValue;
						}else if(grid_Arr[_gap].GetComponent<UILink>().Goods == null){
							value1 = grid_Arr[_gap].GetComponent<UILink>().PetItem.CurPrice;
						}else if(Goods.IsEquipType(grid_Arr[_gap].GetComponent<UILink>().Goods.GoodsType)){
							Equip equip = (Equip)grid_Arr[_gap].GetComponent<UILink>().Goods;
							value1 = equip.BuyPrice;
						}else{
							Item item = (Item)grid_Arr[_gap].GetComponent<UILink>().Goods;
							value1 = item.BuyPrice;
						}
					}
				}
				// The held row drops into the slot left by the last shift.
				grid_Arr[_gap+gap] = tempObj; 
			}	
		}
	}

	/// <summary>
	/// Builds a Goods from one listing array. Index 0 is the listing id, 2 a type code, 3 the goods
	/// number, 6 the buy price, 7 the raw price and 8 a Java-style time.
	/// </summary>
	Goods createGoods(TinyJSON.JSONObject json){
		Goods good = null;
		// Type code 8 builds an Equip_Com from index 3 and the number string at index 9. int.Parse
		// throws FormatException if that string is not numeric. Any other code builds an Item,
		// which also uses index 4.
		if((byte)json[2] == 8){
			good = new Equip_Com((int)json[3],int.Parse((string)json[9]),1);
		}else{
			good = new Item((byte)json[2],(int)json[3],(int)json[4]);
		}
		good.Id = (int)json[0];
		good.BuyPrice = (int)json[6];
		good.RawPrice = (int)json[7];
		// The server time is converted with JavaTimeToUnityTime before it is stored as CountDown.
		good.CountDown = Tools.JavaTimeToUnityTime((long)json[8]);
		return good;
	}

	/// <summary>
	/// Reads the same array layout as createGoods for a pet listing. Index 0 becomes AuctionId, and
	/// the pet's own id comes from index 5.
	/// </summary>
	PetItem createPetItem(TinyJSON.JSONObject json){
		PetItem petItem = new PetItem();
		petItem.Id = (int)json[5];
		petItem.AuctionId = (int)json[0];
		petItem.PetNum = (int)json[3];
		petItem.CurPrice = (int)json[6];
		petItem.FixedPrice = (int)json[7];
		petItem.EndTime = Tools.JavaTimeToUnityTime((long)json[8]);
		// byte.Parse throws if index 9 is not a number from 0 to 255.
		petItem.QualityNum = byte.Parse((string)json[9]);
		return petItem;
	}

	/// <summary>
	/// Requests one filtered page of listings. The fields are written back to back without tags, so
	/// their order and widths form the request layout: command, server time, session, buyType,
	/// goodType, filter json, page, and selectIndex as a byte.
	/// </summary>
	void SendFilterGoods(string json){
		short cmd = 2801;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(cmd);
		dos.writeLong(GameData.GetServerTime());
		// A null session id is sent as an empty string, so writeUTF always gets a string.
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		dos.writeInt(buyType);
		dos.writeInt(goodType);
		dos.writeUTF(json);
		dos.writeInt(buyCurPage);
		dos.writeByte(selectIndex);
		string description = "发送获取筛选物品 buyType = " + buyType + ",goodType = " + goodType + ",buyCurPage = " + buyCurPage + ",order = " + selectIndex + ",json = " + json;
		Print.printString("AuctionUI SendFilterGoods() " + description);
		// This object is passed as the listener; the class implements Sdk.NetListener. The
		// description string is both logged and handed to the sender.
		GameData.httpSender.send(cmd,dos.toByteArray(),this,description,null,true,4000L);
	}

	/// <summary>
	/// Sends command 2804 with only the common header of command, server time and session id, and
	/// no further payload.
	/// </summary>
	void SendAuctionGoodsOrPet(){
		short cmd = 2804;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(cmd);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		string description = "发送获取拍卖物品和宠物";
		Print.printString("AuctionUI SendAuctionGoodsOrPet() " + description);
		GameData.httpSender.send(cmd,dos.toByteArray(),this,description,null,true,4000L);
	}
}
