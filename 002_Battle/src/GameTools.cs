using System.Text;
using UnityEngine;
using Sdk;

/// <summary>
/// Game-wide attribute, award and colour helpers. An attribute row is {First_T, subtype, Second_T,
/// value} (Equip_Com._first_T_index .. _value_index).
/// </summary>
public static class GameTools
{
	/// <summary>
	/// Base (battle) attributes: 0-9 as in RoleBase's addattr columns, then current HP/MP and the
	/// four resistances, the order of Pet_Equip's attribute names.
	/// </summary>
	public enum ROLE_BASE_ATTR
	{
		STATUS_ADD_maxHP = 0,
		STATUS_ADD_maxMP = 1,
		STATUS_ADD_atk_common = 2,
		STATUS_ADD_def_common = 3,
		STATUS_ADD_atk_magic = 4,
		STATUS_ADD_def_magic = 5,
		STATUS_ADD_speed = 6,
		STATUS_ADD_hit = 7,
		STATUS_ADD_dodge = 8,
		STATUS_ADD_crit = 9,
		ROLE_BASE_CURHP = 10,
		ROLE_BASE_CURMP = 11,
		STATUS_Res_dizziness = 12,
		STATUS_Res_petrifaction = 13,
		STATUS_Res_poisoning = 14,
		STATUS_Res_chaos = 15,
		ROLE_BASE_MaxHP = STATUS_ADD_maxHP,
		ROLE_BASE_MaxMP = STATUS_ADD_maxMP,
	}

	/// <summary>
	/// Kind of an attribute row. 1 is the base attribute (Equip.cs expands a fashion pair to
	/// {1, attribute, 1, value}); main and element attributes count their subtype from 1.
	/// </summary>
	public enum First_T
	{
		First_T_Add_roleBaseAttri = 1,
		First_T_Add_mainAttri = 2,
		First_T_Add_elementAttri = 3,
		First_T_Add_roleBaseMainAttri = 4,	// a main attribute on equipment, turned into base attributes
		First_T_Add_RoleKeyAttri = 5,		// counted as a base attribute
	}

	/// <summary>Value kind of an attribute row: "0值万分比 1值实数" (Equip_Com).</summary>
	public enum Second_T
	{
		Second_P_TenThousand = 0,
		Second_P_True = 1,
	}

	/// <summary>Element numbers, as TYPE_Element.</summary>
	public enum ElementType
	{
		Element_NoType = 0,
		Element_Soil = 1,
		Element_Water = 2,
		Element_Fire = 3,
		Element_Wind = 4,
		Element_Light = 5,
		Element_Dark = 6,
	}

	/// <summary>Quality colours, 1 to 6 as Pet_Equip.EnumColorType.</summary>
	public enum Color_String_Type
	{
		Color_White = 1,
		Color_Green = 2,
		Color_Blue = 3,
		Color_Purple = 4,
		Color_Red = 5,
		Color_Orange = 6,
	}

	public static string[] _baseNameArr = Pet.PetAttrNameArr;	// the ten base attributes
	public static string[] _baseNameArr1 = { "最大生命值", "最大法力值", "普攻", "普防", "魔攻", "魔防", "速度", "命中", "回避", "暴击",
		"当前生命值", "当前法力值", "晕眩抗性", "石化抗性", "中毒抗性", "混乱抗性" };	// every ROLE_BASE_ATTR
	public static string[] _baseNameArr2 = _baseNameArr1;
	public static string[] _mainNameArr = Pet.PetCharacterNameArr;	// force, body, strong, agility, magic
	public static string[] _elementNames = { string.Empty, "地", "水", "火", "风", "光", "暗" };
	public static string[] _elementIconNames = { "menubg_elm01", "menubg_elm02", "menubg_elm03", "menubg_elm04", "menubg_elm05", "menubg_elm06" };
	/// <summary>Stored-HP potions small, middle, large, then the stored-MP ones (consumable numbers).</summary>
	public static int[] _hpMpNums = { 1001, 1011, 1021, 1002, 1012, 1022 };
	public static string[] _wordFigure = { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };
	public static int _main_attrsLen = 5;
	public static int _base_attrsLen = 16;

	private static string[] _colorHexs = { "ffffff", "00ff00", "00b4ff", "c800ff", "ff0000", "ff9600" };
	private static string[] _petCultivateNames = { "普通", "优秀", "精英", "传说" };

	/// <summary>
	/// The value a row adds. A ten-thousandths row is a share of the base value: the equipment's
	/// own base attribute, or else the role's stored base attribute.
	/// </summary>
	public static int GetAttributeValue(int[] attri, RoleBase role, Equip_Com equip)
	{
		if (attri == null || attri.Length <= Equip_Com._value_index)
		{
			return 0;
		}
		int value = attri[Equip_Com._value_index];
		if (attri[Equip_Com._per_index] != (int)Second_T.Second_P_TenThousand)
		{
			return value;
		}
		int baseValue = 0;
		if (equip != null)
		{
			baseValue = equip.GetBaseAttriSumValue((ROLE_BASE_ATTR)attri[Equip_Com._sub_T_index]);
		}
		else if (role != null && attri[Equip_Com._first_T_index] == (int)First_T.First_T_Add_roleBaseAttri)
		{
			baseValue = role.GetMainOrBaseOrSum(attri[Equip_Com._sub_T_index], 1);
		}
		return (int)((long)baseValue * value / 10000);
	}

	/// <summary>
	/// {name, value} of an attribute row; a pair {attribute, value} is a base attribute.
	/// Ten-thousandths show as a percentage.
	/// </summary>
	public static string[] GetAttriStr(int[] attri)
	{
		if (attri == null || attri.Length < 2)
		{
			return null;
		}
		if (attri.Length < 4)
		{
			attri = new int[] { (int)First_T.First_T_Add_roleBaseAttri, attri[0], (int)Second_T.Second_P_True, attri[1] };
		}
		int sub = attri[Equip_Com._sub_T_index];
		string name = string.Empty;
		switch ((First_T)attri[Equip_Com._first_T_index])
		{
			case First_T.First_T_Add_roleBaseAttri:
			case First_T.First_T_Add_RoleKeyAttri:
				name = _baseNameArr1[sub];
				break;
			case First_T.First_T_Add_mainAttri:
			case First_T.First_T_Add_roleBaseMainAttri:
				name = _mainNameArr[sub - 1];
				break;
			case First_T.First_T_Add_elementAttri:
				name = _elementNames[sub];
				break;
		}
		int value = attri[Equip_Com._value_index];
		string valueStr = attri[Equip_Com._per_index] == (int)Second_T.Second_P_TenThousand ? (value / 100f) + "%" : value.ToString();
		return new string[] { name, valueStr };
	}

	/// <summary>
	/// cur + add, kept at 0 or more and, unless overflow is allowed, at max or less; the change is
	/// logged under logName.
	/// </summary>
	public static int AddOrReduceCurValue(int add, int act, int actType, string tag, int cur, int max, string logName, bool isOverflow = false)
	{
		int value = cur + add;
		if (!isOverflow && value > max)
		{
			value = max;
		}
		if (value < 0)
		{
			value = 0;
		}
		SysLog.AddSysLog(logName, act, actType, tag + "：改变[" + add + "]，" + cur + " => " + value + "（上限" + max + (isOverflow ? "，可溢出" : string.Empty) + "）");
		return value;
	}

	#region 奖励
	// An award row is {kind, ...}: 1 goods {1, goods type, number, count[, quality]}; 2-6 money,
	// bound diamonds, diamonds, stamina, vitality {kind, value} (EndlessAltarUI's sweep credits 2-4,
	// AssistantSignUI counts 2-6 as virtual, AssistantUI's award text); 7 role experience {7, value}
	// (AssistantUI); 8 a pet {8, pet number} (BagUI); 14-20 the game assets 资材 ... 竞技积分, of
	// Role.GameAssetsType kind - 8 (Game.cs sends arena points as 15 and the arena score as 20).
	private const int AWARD_GOODS = 1, AWARD_EXP = 7, AWARD_PET = 8, ASSET_OFFSET = 8;
	private static string[] _awardNames = { string.Empty, string.Empty, "金币", "绑钻", "钻石", "体力", "活力", "经验", string.Empty,
		string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
		"资材", "DP点", "宠物技能点", "宠物技能结晶", "宠物装备符石", "宠物装备星沙", "竞技积分" };

	private static bool IsValueAward(int kind)
	{
		return kind > AWARD_GOODS && kind < _awardNames.Length && _awardNames[kind].Length > 0;
	}

	/// <summary>
	/// Gives the role the value awards of the rows (experience and game assets). Goods and pets come
	/// with the server's answer, not from here.
	/// </summary>
	public static void GetAwards(int[][] awards, int act, int actType, string desc, Role role)
	{
		for (int i = 0; awards != null && role != null && i < awards.Length; i++)
		{
			int[] row = awards[i];
			if (row == null || row.Length < 2 || !IsValueAward(row[0]))
			{
				continue;
			}
			int value = row[1];
			if (row[0] == AWARD_EXP)
			{
				role.AddExp(value, act, actType, desc);
				continue;
			}
			Role.GameAssetsType type = (Role.GameAssetsType)(row[0] < AWARD_EXP ? row[0] - 1 : row[0] - ASSET_OFFSET);
			if (type == Role.GameAssetsType.Money)
			{
				role.AddMoney(value, act, actType, desc);
			}
			else if (type == Role.GameAssetsType.Diamond)
			{
				role.AddDiamond(value, act, actType, desc);
			}
			else if (type == Role.GameAssetsType.DiamondOfBind)
			{
				role.AddDiamondOfBind(value, act, actType, desc);
			}
			else
			{
				role.AddGameAssertsExceptDiamond(type, value, act, actType, desc, false);
			}
		}
	}

	public static void GetAwards(string awards, int act, int actType, string desc, Role role)
	{
		GetAwards(Tools.splitStrToIntArr2(awards, "|", ",", true), act, actType, desc, role);
	}

	/// <summary>
	/// What the rows give, one entry each: {1, value text, name, icon sprite} for values, {2, Item},
	/// {3, Equip}, {4, Pet}. Never null.
	/// </summary>
	public static object[][] GetAwardsNote(int[][] awards, Role role = null)
	{
		object[][] result = new object[0][];
		for (int i = 0; awards != null && i < awards.Length; i++)
		{
			int[] row = awards[i];
			if (row == null || row.Length < 2)
			{
				continue;
			}
			object[] note = null;
			if (IsValueAward(row[0]))
			{
				note = new object[] { 1, row[1].ToString(), _awardNames[row[0]], "award_" + row[0] };
			}
			else if (row[0] == AWARD_PET)
			{
				Pet pet = new Pet();
				pet.InitPet(row[1]);
				pet.PetOwner = role;
				note = new object[] { 4, pet };
			}
			else if (row[0] == AWARD_GOODS && row.Length > 3)
			{
				Goods.GOODS_TYPE type = (Goods.GOODS_TYPE)row[1];
				Equip equip = null;
				if (type == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Common)
				{
					equip = new Equip_Com(row[2], row.Length > 4 ? row[4] : 1, 1);
				}
				else if (type == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Gem)
				{
					equip = new Equip_Gem(row[2]);
				}
				else if (type == Goods.GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
				{
					equip = new Equip_Fashion(row[2]);
				}
				if (equip != null)
				{
					equip.Count = row[3];
					note = new object[] { 3, equip };
				}
				else
				{
					note = new object[] { 2, new Item(type, row[2], row[3]) };
				}
			}
			if (note != null)
			{
				result = Tools.addToObjectArr2(result, note);
			}
		}
		return result;
	}

	public static object[][] GetAwardsNote(string awards, Role role = null)
	{
		return GetAwardsNote(Tools.splitStrToIntArr2(awards, "|", ",", true), role);
	}
	#endregion

	public static Color GetColorByColorType(Color_String_Type type)
	{
		int i = (int)type - 1;
		return i >= 0 && i < _colorHexs.Length ? NGUIText.ParseColor(_colorHexs[i], 0) : Color.white;
	}

	/// <summary>NGUI colour tag of a quality, "[rrggbb]"; empty for an unknown quality.</summary>
	public static string GetColorStrByColorType(Color_String_Type type)
	{
		int i = (int)type - 1;
		return i >= 0 && i < _colorHexs.Length ? "[" + _colorHexs[i] + "]" : string.Empty;
	}

	public static string GetElementNameByType(ElementType type)
	{
		return Pet.GetElementAttrName((TYPE_Element)type);
	}

	/// <summary>Name of a pet's cultivation type (from 1); no data file names them.</summary>
	public static string GetPetCultivateName(int type)
	{
		return type >= 1 && type <= _petCultivateNames.Length ? _petCultivateNames[type - 1] : string.Empty;
	}

	public static string GetValueDescStr(long value)
	{
		return Tools.GetTransitionNum(value);
	}

	/// <summary>
	/// Pads str with the fill characters to length, a full-width character counting 2.
	/// </summary>
	public static string GetEqualLengthStr(string str, int length, string fill)
	{
		StringBuilder sb = new StringBuilder(str);
		int width = 0;
		foreach (char c in str)
		{
			width += c > 0xFF ? 2 : 1;
		}
		for (int i = 0; width < length && !string.IsNullOrEmpty(fill); i++)
		{
			char c = fill[i % fill.Length];
			sb.Append(c);
			width += c > 0xFF ? 2 : 1;
		}
		return sb.ToString();
	}

	/// <summary>
	/// Fills a pet detail panel: Label-Name, Label-Lv, Label-Attr-i (base attribute i) and
	/// Label-Main-i (main attribute i).
	/// </summary>
	public static void InitPetDetailsView(GameObject container, Pet pet)
	{
		if (container == null || pet == null)
		{
			return;
		}
		Tools.setLabelText(Tools.findObjInChildAll(container, "Label-Name"), pet.NameContainColor, false);
		Tools.setLabelText(Tools.findObjInChildAll(container, "Label-Lv"), "Lv." + pet.PetLv, false);
		for (int i = 0; i < _baseNameArr.Length; i++)
		{
			Tools.setLabelText(Tools.findObjInChildAll(container, "Label-Attr-" + i), _baseNameArr[i] + "  " + pet.GetAttrValueByAttrType((ROLE_BASE_ATTR)i), false);
		}
		for (int i = 0; i < _mainNameArr.Length; i++)
		{
			Tools.setLabelText(Tools.findObjInChildAll(container, "Label-Main-" + i), _mainNameArr[i] + "  " + pet.GetCharacterValueByType((TYPE_Character)(i + 1)), false);
		}
	}

	/// <summary>
	/// The goods to offer in EasyToWearEquipUI for a gained item: a stored HP/MP potion, else null.
	/// </summary>
	public static Goods GetFitConditionItem(int goodsType, int goodsNumber, int goodsId, int count)
	{
		if (goodsType != (int)Goods.GOODS_TYPE._GOODS_TYPE_consumeItem || Tools.getIndexByInt(_hpMpNums, goodsNumber) < 0)
		{
			return null;
		}
		Item item = new Item(Goods.GOODS_TYPE._GOODS_TYPE_consumeItem, goodsNumber, count);
		item.Id = goodsId;
		return item;
	}

	/// <summary>
	/// The gained equipment when the main role can wear it and its slot is free, or holds common
	/// equipment of a lower required level; else null.
	/// </summary>
	public static Goods GetFitConditionEquip(Equip equip)
	{
		Role role = GameData.mainRole;
		if (!Equip.CheckEquipIsFitRole(equip, role))
		{
			return null;
		}
		int which = equip.GetSytle();
		// Style 3 has a second slot at the end of Equips (EasyToWearEquipUI).
		if (which == 3 && role.Equips[which] != null)
		{
			which = role.Equips.Length - 1;
		}
		Equip worn = role.Equips[which];
		if (worn == null || (worn is Equip_Com && equip is Equip_Com && ((Equip_Com)equip).NeedLv > ((Equip_Com)worn).NeedLv))
		{
			return equip;
		}
		return null;
	}
}
