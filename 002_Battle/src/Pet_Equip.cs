/*
 * Models a pet equipment item by combining per-instance state (server Id, owning pet, item number,
 * rolled attribute values and strength level) with static lookup tables read from local text data.
 * ReadFileData must run first, because it fills parallel static arrays that share one row index,
 * and InitObject copies one of those rows into an instance by finding the item number in
 * _petEquipNumDatas. Instances are built from server JSON through the JSONObject constructor or
 * InitPetEquipDataByJson. Stat queries then combine the instance's attribute values with the
 * strength percent table to give enhanced stats. Static helpers answer name, icon, level, quality,
 * box cost, bless cost and rune conversion lookups by item number, with no instance needed.
 */
using System.Collections.Generic;
using Sdk;
using System;
using TinyJSON;

/// <summary>
/// getSortValue meets the Sortable contract, and all table data is shared static state, so every
/// instance reads the same loaded rows.
/// </summary>
public class Pet_Equip : MySprite, Sortable
{
	#region field

    /// <summary>
    /// The slot kinds are stored as a byte, so InitObject and GetPetEquipTypeNameByNum narrow the
    /// table's int to byte before casting it to this enum.
    /// </summary>
    public enum EnumEquipType : byte
    {
        Type_Tooth = 1,
        Type_Eye = 2,
        Type_Ornament = 3,
        Type_Amulet = 4,
        Type_Headdress = 5,
        Type_Gem = 6
    }

	private string		_iconPath;										//图标路径

	private EnumEquipType _equipType;
	/*装备类型*/
	private int		_equipGroup;							/*装备分组*/

	/*装备属性*/
	private int[]			_equipOwnAttrType;								//装备属性类型
	
	/// <summary>
	/// Holds this item's attribute value groups, parsed from column 8 by splitting on "|" and then
	/// on ","; InitObject assigns the static table's array itself, so the instance and the table
	/// share it.
	/// </summary>
	private int[][] equipAttrValueRange;								//装备属性范围

	#region 属性值数组
	/// <summary>
	/// 属性值范围0 --> 下限值
	/// 			1 --> 上限值
	/// </summary>
	/// <value>The own attr value.</value>
	private int[]			_ownAttrValue;	                                //属性值数组

	#endregion

    /// <summary>
    /// These are the binding rules; GetBindDesc turns a value into display text.
    /// </summary>
    public enum EnumBindType : int
    {
        Never_Bind = 0,
        Dress_Bind_CanUnbind = 1,
        Dress_Bind_NeverUnbind = 2,
        Get_Bind_NeverUnbing = 3
    }
    
	/*装备品质*/
    public enum EnumColorType : int
    {
        /// <summary>
        /// Qualities run from 1 to 6, and the order matters. GetTotalTransRunes uses quality - 1 as
        /// a list index, and GetNextStrengthLvNeed picks one cost column per value.
        /// </summary>
        Color_White = 1,
        Color_Green = 2,
        Color_Blue = 3,
        Color_Purple = 4,
        Color_Red = 5,
        Color_Orange = 6
    }

	private EnumBindType _bindType;                                     //绑定类型
	
	/// <summary>
	/// The default is white, so an instance whose number is absent from the table still reports a
	/// valid quality.
	/// </summary>
	private EnumColorType _colorQuality = EnumColorType.Color_White;									//品质颜色
	
	/// <summary>
	/// This stays 1 when InitObject finds no table row for the number.
	/// </summary>
	private int _equipNeedLv = 1;	                                    //需要等级	
	
	/// <summary>
	/// The strength level drives both the cumulative bonus in GetStrengthAttrByTypeAndLv and the
	/// cost lookup in GetNextStrengthLvNeed.
	/// </summary>
	private int _strengthLv;											//强化等级

	// ID
	private int _ownPetId = 0;

	#endregion

    #region 构造函数
    /// <summary>
    /// This leaves every table field at its default; petEquipTest uses it.
    /// </summary>
    public Pet_Equip()
    {

    }

    /// <summary>
    /// Table fields come from InitObject, while attribute values and the strength level stay unset
    /// until a caller supplies them.
    /// </summary>
    public Pet_Equip(int number)
    {
        Number = number;

        InitObject(number);
    }

    /// <summary>
    /// The server JSON layout is [0] instance Id, [1] owning pet id, [2] item number, [3] an array
    /// of attribute values and [4] strength level.
    /// </summary>
    public Pet_Equip(JSONObject data)
    {
        Id = (int)data[0];

        _ownPetId = (int)data[1];

        Number = (int)data[2];

        JSONObject temp = data[3];

        // Values are copied in order so that index i lines up with _equipOwnAttrType[i], which
        // GetEquipBasicAttrByType depends on.
        int[] propertyValueArr = new int[temp.Count];

        for (int i = 0; i < temp.Count; i++)
        {
            propertyValueArr[i] = (int)temp[i];
        }

        _ownAttrValue = propertyValueArr;

        SetStrengthLv((int)data[4]);

        // InitObject runs last. It does not touch _ownAttrValue or _strengthLv, so the values
        // taken from JSON survive.
        InitObject(Number);
    }

    #endregion

	#region getter/setter

	/// <summary>
	/// Gets the icon path.
	/// </summary>
	/// <value>The icon path.</value>
	public string IconPath
	{
		get
		{ return _iconPath; }
	}

	/// <summary>
	/// Gets the type of the equip.
	/// </summary>
	/// <value>The type of the equip.</value>
	public EnumEquipType EquipType
	{
		get
		{ return _equipType; }
	}

	/// <summary>
	/// Gets the equip group.
	/// </summary>
	/// <value>The equip group.</value>
	public int EquipGroup
	{
		get
		{ return _equipGroup; }
	}

	/// <summary>
	/// Gets the type of the equip own attr.
	/// </summary>
	/// <value>The type of the equip own attr.</value>
	public int[] EquipOwnAttrType
	{
		get
		{ return _equipOwnAttrType; }
	}

	/// <summary>
	/// Gets the equip attr value range.
	/// </summary>
	/// <value>The equip attr value range.</value>
	public int[][] EquipAttrValueRange
	{
		get
		{ return equipAttrValueRange; }
	}

	/// <summary>
	/// Gets the own attr value.
	/// </summary>
	/// <value>The own attr value.</value>
	public int[] OwnAttrValue
	{
		get
		{ return _ownAttrValue; }
	}

	/// <summary>
	/// Gets the type of the bind.
	/// </summary>
	/// <value>The type of the bind.</value>
	public EnumBindType BindType
	{
		get
		{ return _bindType; }
	}

	/// <summary>
	/// Gets the quality.
	/// </summary>
	/// <value>The quality.</value>
    public int Quality
    {
        // This exposes quality as its enum number, so Color_Blue gives 3.
        get
        { return (int)_colorQuality; }
    }

    /// <summary>
    /// 这个属性是为了之后兼容以前的宠物品质框,方便以后修改
    /// </summary>
    /// <value>The color quality.</value>
    public EnumColorType ColorQuality
    {
        get
        { return _colorQuality; }
    }

	/// <summary>
	/// Gets the equip need lv.
	/// </summary>
	/// <value>The equip need lv.</value>
	public int EquipNeedLv
	{
		get
		{ return _equipNeedLv; }
	}

	/// <summary>
	/// Gets the strength lv.
	/// </summary>
	/// <value>The strength lv.</value>
	public int StrengthLv
	{
		get
		{ return _strengthLv; }
	}

	/// <summary>
	/// The level is stored as given. If it exceeds the length of an attribute's percent array,
	/// GetStrengthAttrByTypeAndLv yields no bonus for that attribute.
	/// </summary>
	public void SetStrengthLv(int newStrengthLv)
	{
		_strengthLv = newStrengthLv;
	}

	/// <summary>
	/// Gets or sets the own pet identifier.
	/// </summary>
	/// <value>The own pet identifier.</value>
	public int OwnPetId
	{
		get{return _ownPetId;}
		set{_ownPetId = value;}
	}

    /// <summary>
    /// 根据物品编号计算出排序值
    /// </summary>
    /// <returns></returns>
    public int getSortValue()
    {
        // The sort key scales the item number by 1000, so number 12 gives 12000. Equal numbers
        // give equal keys whatever the strength or values.
        return Number * 1000;
    }

    #region 强化石属性

    /// <summary>
    /// This auto-property and the two below hold the strengthening material shown to the player;
    /// this class only stores them.
    /// </summary>
    public int StrengthNeedNum
    {
        get;
        set;
    }

    public string StrengthNeedName
    { 
        get;
        set;}

    public string StrengthNeedIconPath
    { 
        get; 
        set;
    }

    #endregion

    #endregion

	#region method

	/// <summary>
	/// This replaces the value array by reference. The new array must stay parallel to
	/// EquipOwnAttrType for the per-type lookups to match.
	/// </summary>
	public void SetAttrValueData( int[] data )
	{
		this._ownAttrValue = data ;
	}

    /// <summary>
    /// Only its Length is used here, as the upper bound on attribute type ids in
    /// GetAttributeNameByNum.
    /// </summary>
    private static string[] _attributeName = new string[] { "最大生命值", "最大法力值", "普攻", "普防", "魔攻", "魔防", "速度", "命中", "回避", "暴击", "当前生命值", "当前法力值", 
            "晕眩抗性", "石化抗性", "中毒抗性", "混乱抗性" };

    private class AttributeValue
    {
        public int quality;
        public int[] min;
        public int[] max;
    }

	/// <summary>
	/// 解析Socket传过来的JSONObject
	/// </summary>
	/// <param name="data">Data.</param>
	public void AttachJsonData( JSONObject data )
	{
		// The socket layout is [0] Id and [1] attribute values. Owner and strength are reset to 0,
		// while Number and the table fields are left as they were, unlike in the JSONObject
		// constructor.
		Id = (int)data[0];

		_ownPetId = 0;

		JSONObject attrDataArr = data[1] ;

		int[] attrValArr = new int[attrDataArr.Count] ;

		for( int i = 0; i < attrDataArr.Count; i++ )
		{
			attrValArr[i] = (int)attrDataArr[i] ;
		}

		_ownAttrValue = attrValArr ;

		SetStrengthLv( 0 );
	}

	/// <summary>
	/// 宠物装备测试数据
	/// </summary>
	/// <returns>The equip test.</returns>
	public static List<Pet_Equip> petEquipTest()
	{
        // This builds thirteen default instances that carry no table data and no attribute values.
        List<Pet_Equip> reList = new List<Pet_Equip>(13);
        for (int j = 0; j < 13; j++) 
        {
            Pet_Equip sprite = new Pet_Equip();
            reList.Add(sprite);
        }
		return reList;
	}
	


	#endregion

	#region init
	/// <summary>
	/// 初始化数据
	/// </summary>
	/// <param name="number">Number.</param>
	public void InitObject(int number)
	{
		// All _petEquip arrays share this index because ReadFileData appends to each of them once
		// per row. With -1 (number not found) every field keeps its earlier value.
		int index = Tools.getIndexByInt(_petEquipNumDatas,number);	//获取到当前的物品下标
		if (index > -1)
		{
            Name = _petEquipNameDatas[index];
            _iconPath = _petEquipIconPathDatas[index];
			// The type goes from int to byte to enum, as the enum's underlying type is byte.
			_equipType = (EnumEquipType)(byte)_petEquipTypeDatas[index];
			_equipGroup = _petEquipGroupDatas[index];
			
            _equipNeedLv = _petEquipNeedLvDatas[index];
			// These arrays are assigned by reference, so changing their contents through the
			// instance changes the shared table.
			_equipOwnAttrType = _petEquipAttrTypeDatas[index];
            _colorQuality = (EnumColorType)_petEquipQualityDatas[index];
			equipAttrValueRange = _petEquipAttyValueRangeDatas[index];
		}
	}

    /// <summary>
    /// 根据宠物装备的类型获取强化之后的属性值
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
	public int GetStrengthAttrByTypeAndLv( GameTools.ROLE_BASE_ATTR type )
	{
		// This works like the two-argument overload but always uses the stored _strengthLv.
		float reAttr = 0f ;
		// This is the row in the strength table for the attribute type. The second check keeps the
		// row inside strengthAttrPrecentDatas.
		int index = Tools.getIndexByInt(strengthAttrTypeDatas,(int)type);
		if (index > -1 && index < strengthAttrPrecentDatas.Length)
		{
			int basicAttr = strengthBasicAttrDatas[index];
			int[] precentArr = strengthAttrPrecentDatas[index];

			int strengthLv = this._strengthLv;

			float tempAttr = 0f;

			int equipBasicAddAttr = GetEquipBasicAttrByType(type);

			float mulAdd = 0f ;

			// The loop walks levels from the current one down to 1, and each level adds the larger
			// of the item's base value times that level's percent over 100, or the flat minimum
			// basicAttr. With base 50, percents {10,20,30}, basicAttr 8 and level 3, it adds 15 +
			// 10 + 8 = 33. A level of 0, or one longer than the percent array, adds nothing.
			while (strengthLv > 0 && strengthLv <= precentArr.Length)
			{
				mulAdd = equipBasicAddAttr * 1f * precentArr[strengthLv - 1] * 1f / 100f ;

				// The float product is compared before truncation. A product of 7.9 against a
				// minimum of 8 gives 8, and a product of 8.4 gives 8 via the cast.
				tempAttr = (mulAdd >= basicAttr ? (int)mulAdd : basicAttr);

				reAttr += tempAttr ;

				strengthLv--;
			}
				
		}
		// The accumulated float is truncated once, at the end.
		return (int)reAttr;
	}

	/// <summary>
	/// This computes the same cumulative bonus for any given level without changing _strengthLv.
	/// GetEquipAttrByType uses it for both current and next-level values.
	/// </summary>
	public int GetStrengthAttrByTypeAndLv( GameTools.ROLE_BASE_ATTR type, int strengthLevel )
	{
		float reAttr = 0f ;
		int index = Tools.getIndexByInt(strengthAttrTypeDatas,(int)type);
		if (index > -1 && index < strengthAttrPrecentDatas.Length)
		{
			int basicAttr = strengthBasicAttrDatas[index];
			int[] precentArr = strengthAttrPrecentDatas[index];

			int strengthLv = strengthLevel;

			float tempAttr = 0f;

			int equipBasicAddAttr = GetEquipBasicAttrByType(type);

			float mulAdd = 0f ;

			// The walk is the same as in the other overload: percent index strengthLv - 1, levels
			// counted down to 1.
			while (strengthLv > 0 && strengthLv <= precentArr.Length)
			{
				mulAdd = equipBasicAddAttr * 1f * precentArr[strengthLv - 1] * 1f / 100f ;

				tempAttr = (mulAdd >= basicAttr ? (int)mulAdd : basicAttr);

				reAttr += tempAttr ;

				strengthLv--;
			}

		}
		return (int)reAttr;
	}
	
	/// <summary>
	/// This finds the type among the item's attribute types and returns the value at the same
	/// index. With types {2,4} and values {30,12}, asking for type 4 gives 12, and a type that is
	/// absent gives 0.
	/// </summary>
	public int GetEquipBasicAttrByType( GameTools.ROLE_BASE_ATTR type )
	{
		int basicAddAttr = 0 ;
		int index = Tools.getIndexByInt( EquipOwnAttrType, (int)type );

		if ( index > -1 )
		{
			basicAddAttr = OwnAttrValue[index] ;
		}

		return basicAddAttr ;
	}
	
	/// <summary>
	/// The total is the base value plus the cumulative strength bonus at the current level, or at
	/// level + 1 when isNextLevel is set for a preview. It is 0 for types the item lacks, even when
	/// the strength table lists them.
	/// </summary>
	public int GetEquipAttrByType( GameTools.ROLE_BASE_ATTR type, bool isNextLevel = false )
	{
		int reAttr = 0 ;
		int index = Tools.getIndexByInt( EquipOwnAttrType, (int)type );

		if ( -1 < index )
		{
			if( isNextLevel )
			{
				reAttr += GetStrengthAttrByTypeAndLv( type, _strengthLv + 1 ) ;
			}
			else
			{
				reAttr += GetStrengthAttrByTypeAndLv( type, _strengthLv ) ;
			}
		
			reAttr += GetEquipBasicAttrByType( type );
		}

		return reAttr ;
	}
	
	/// <summary>
	/// This counts the rows of the strength-stuff table rather than reading the largest level
	/// value, and gives 0 before the table is loaded.
	/// </summary>
	public int GetMaxStrengthLv()
	{
		int maxLv = 0 ;
		if (strengthLvDatas != null)
		{
			maxLv = strengthLvDatas.Length;
		}
		return maxLv;
	}

    public int GetNextStrengthLvNeed()
    {
		int needNum = 0 ;
		int[] datas = null ;
		// This looks up the next level. When the current level is the last one listed, the index
		// is -1 and the cost is 0.
		int index = Tools.getIndexByInt(strengthLvDatas, this._strengthLv + 1);

        if (index > -1)
        {
            // Quality chooses the cost column. Each column array was filled row by row, so it
            // aligns with strengthLvDatas by index.
            switch (ColorQuality)
            {
                case EnumColorType.Color_White:
				datas = strengthWhiteNeedDatas;
                    break;
                case EnumColorType.Color_Red:
				datas = strengthRedNeeds;
                    break;
                case EnumColorType.Color_Purple:
				datas = strengthPurpleNeedDatas;
                    break;
                case EnumColorType.Color_Orange:
				datas = strengthOrangeNeeds;
                    break;
                case EnumColorType.Color_Blue:
				datas = strengthBlueNeedDatas;
                    break;
                case EnumColorType.Color_Green:
				datas = strengthGreenNeedDatas;
                    break;
                default:
                    break;
            }

            // This guards against a quality with no matching column, and against a column shorter
            // than the level list.
            if (datas != null && index < datas.Length)
            {
				needNum = datas [index];
            }
        }

		return needNum ;
    }

	#region export

    /// <summary>
    /// This maps a bind type to display text. A value outside the enum falls to default and returns
    /// string.Empty.
    /// </summary>
    public string GetBindDesc(Pet_Equip.EnumBindType type)
	{

		string bindDesc = string.Empty;
		switch (type) {
		case Pet_Equip.EnumBindType.Never_Bind: 
			bindDesc = "无法绑定";
			break;
		case Pet_Equip.EnumBindType.Dress_Bind_CanUnbind: 
			bindDesc = "";
			break;
		case Pet_Equip.EnumBindType.Dress_Bind_NeverUnbind: 
			bindDesc = "";
			break;
		case Pet_Equip.EnumBindType.Get_Bind_NeverUnbing: 
			bindDesc = "";
			break;
		default:break;
		}

		return bindDesc;
	}

    /// <summary>
    /// This gives display text for each slot type, and string.Empty for an undefined value.
    /// </summary>
    public static string GetEquipTypeName(EnumEquipType type)
    {
        string typeName = string.Empty;
        switch (type)
        {
            case EnumEquipType.Type_Amulet:
                typeName = "护身符";
                break;
            case EnumEquipType.Type_Eye:
                typeName = "眼";
                break;
            case EnumEquipType.Type_Gem:
                typeName = "宝珠";
                break;
            case EnumEquipType.Type_Headdress:
                typeName = "头饰";
                break;
            case EnumEquipType.Type_Ornament:
                typeName = "饰品";
                break;
            case EnumEquipType.Type_Tooth:
                typeName = "牙";
                break;
            default:
                break;
        }
        return typeName;
    }

    /// <summary>
    /// This reads quality straight from the table by item number and falls back to 1 (white) when
    /// the number is unknown.
    /// </summary>
    public static int GetEquipQuility(int num)
    {
        int index = Tools.getIndexByInt(_petEquipNumDatas, num);
        if (index >= 0)
        {
            return _petEquipQualityDatas[index];
        }
        return 1;
    }

    /// <summary>
    /// This returns the table's range groups for an item number, or null when the number is
    /// unknown.
    /// </summary>
    public static int[][] GetAttributeValue(int num)
    {
        int index = Tools.getIndexByInt(_petEquipNumDatas, num);
        if (index >= 0)
        {
            return _petEquipAttyValueRangeDatas[index];
        }
        return null;
    }



    /// <summary>
    /// For each attribute type of the item, a name is appended from GameTools._baseNameArr1,
    /// skipping ids at or above _attributeName's count. The result is null when the item is unknown
    /// or nothing was added.
    /// </summary>
    public static string[] GetAttributeNameByNum(int num)
    {
        string[] reArrStr = null;
        int[] attArr = GetAttributeType(num);
        if (attArr == null)
            return reArrStr;

        for (int i = 0; i < attArr.Length; i++)
        {
            if (attArr[i] < _attributeName.Length)
            {
                reArrStr = Tools.addToStrArr(reArrStr, GameTools._baseNameArr1[attArr[i]]);
            }
        }

        return reArrStr;
    }
    /// <summary>
    /// 从表格数据中获得装备属性的类型
    /// </summary>
    /// <param name="num">Number.</param>
    private static int[] GetAttributeType(int num)
    {
        // This returns the table's own array, or null when the tables are not loaded or the number
        // is absent.
        int[] reArr = null;
        if (_petEquipNumDatas != null)
        {
            int index = Tools.getIndexByInt(_petEquipNumDatas, num);
            if (index > -1)
            {
                reArr = _petEquipAttrTypeDatas[index];
            }
        }
        return reArr;
    }

	/// <returns>The player pet equip data by json.</returns>
	/// <param name="equipData">Equip data.</param>
    public static List<Pet_Equip> InitPetEquipDataByJson( JSONObject equipData )
    {
		// The matching banner below brackets this load in the log.
		Print.printString("< ------------------------------------------- 初始化宠物装备数据 ------------------------------------------- >");
		
		List<Pet_Equip> reEquipArrList = new List<Pet_Equip> ();
		
		try 
		{
			// Null or empty input gives an empty list.
			if (equipData != null && equipData.Count > 0)
			{
				Print.printString("宠物装备数据 ----- > equipData = " + equipData.ToJson());
				for (int i = 0; i < equipData.Count; i++) 
				{	
					Print.printString("添加宠物装备 -- > " + equipData[i].ToJson());
					// An exception stops the loop, but entries built before it stay in the
					// returned list; only the stack trace is logged.
					reEquipArrList.Add(new Pet_Equip(equipData[i]));
				} 
			}
		} 
		catch (Exception exe) 
		{
			Print.printError ( exe.StackTrace );
		}
		
		Print.printString("< ------------------------------------------- 初始化宠物装备数据 ------------------------------------------- >");
		
		return reEquipArrList;
    }

    /// <summary>
    /// 根据物品编号获取装备名字
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string GetPetEquipNameByNum(int num)
    {
        // This follows the lookup pattern shared by the name, icon and level helpers below: the
        // default value comes back when the tables are not loaded or the number is unknown.
        string reString = string.Empty;
        if (_petEquipNumDatas != null)
        {
            int index = Tools.getIndexByInt(_petEquipNumDatas, num);
            if (index > -1)
            {
                reString = _petEquipNameDatas[index];
            }
        }
        return reString;
    }
    /// <summary>
    /// 根据物品编号获取装备图片地址
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string GetPetEquipIconPathByNum(int num)
    {
        string reString = string.Empty;
        if (_petEquipNumDatas != null)
        {
            int index = Tools.getIndexByInt(_petEquipNumDatas, num);
            if (index > -1)
            {
                reString = _petEquipIconPathDatas[index];
            }
        }
        return reString;
    }
    /// <summary>
    /// 根据物品编号获取装备所需等级
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static int GetPetEquipNeedLvByNum(int num)
    {
        // The need level is 0 when the item cannot be found.
        int reInt = 0;
        if (_petEquipNumDatas != null)
        {
            int index = Tools.getIndexByInt(_petEquipNumDatas, num);
            if (index > -1)
            {
                reInt = _petEquipNeedLvDatas[index];
            }
        }
        return reInt;
    }


    /// <summary>
    /// 根据物品编号获取装备类型名称
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string GetPetEquipTypeNameByNum(int num)
    {
        string reStr = string.Empty;
        if (_petEquipNumDatas != null)
        {
            int index = Tools.getIndexByInt(_petEquipNumDatas, num);
            if (index > -1)
            {
                // The conversion is the same int to byte to enum one that InitObject uses.
                int type = _petEquipTypeDatas[index];
                reStr = GetEquipTypeName((EnumEquipType)(byte)type);
            }
        }
        return reStr;
    }	
	#endregion


    /// <summary>
    /// Nulling _petEquipNumDatas makes ReadFileData's guard reload everything, and the bless list
    /// is emptied so that reloading does not duplicate brackets. _dcTransRunes is kept, but a
    /// reload overwrites existing group keys.
    /// </summary>
    public static void Clear()
    {

        _petEquipNumDatas = null;
        _petEquipNameDatas = null;
        _petEquipIconPathDatas = null;
        _petEquipNeedLvDatas = null;
        _petEquipQualityDatas = null;
        _petEquipTypeDatas = null;
        _petEquipGroupDatas = null;
        _petEquipAttrTypeDatas = null;
        _petEquipNoteDatas = null;
        equipBoxNumDatas = null;
        equipBoxOpendSpendDatas = null;
        strengthAttrTypeDatas = null;
        strengthAttrNameDatas = null;
        strengthBasicAttrDatas = null;
        strengthLvDatas = null;
        strengthWhiteNeedDatas = null;
        strengthGreenNeedDatas = null;
        strengthBlueNeedDatas = null;
        strengthPurpleNeedDatas = null;
        strengthRedNeeds = null;
        strengthOrangeNeeds = null;
        _listBlessCost.Clear();
    }

    /// <summary>
    /// 根据装备信箱编号获取开启花费
    /// </summary>
    /// <param name="boxNum"></param>
    /// <returns></returns>
    public static int GetEquipBoxOpenSpend(int boxNum)
    {
        int spend = 0;
        // Box numbers and spends are parallel arrays built from the same equip_box rows. An
        // unknown box costs 0.
        int index = Tools.getIndexByInt(equipBoxNumDatas, boxNum);
        if (-1 < index && equipBoxOpendSpendDatas != null)
        {
            spend = equipBoxOpendSpendDatas[index];
        }
        return spend;
    }
    #endregion


    #region datas

    /// <summary>
    /// Index i in every _petEquip array describes the same row of the basic table.
    /// </summary>
    private static int[] _petEquipNumDatas;
    private static string[] _petEquipNameDatas;
    private static string[] _petEquipIconPathDatas;
    private static int[] _petEquipNeedLvDatas;
    private static int[] _petEquipOpenLvDatas;
	private static int[] _petEquipQualityDatas;
	private static int[] _petEquipTypeDatas;
	private static int[] _petEquipGroupDatas;
	private static int[][] _petEquipAttrTypeDatas;
	private static int[][][] _petEquipAttyValueRangeDatas;
	private static string[] _petEquipNoteDatas;
	
    /// <summary>
    /// These are public, so other code can read the box tables directly.
    /// </summary>
    public static int[] equipBoxNumDatas;
    public static int[] equipBoxOpendSpendDatas;

	/// <summary>
	/// Type, name, basic minimum and percent arrays share a row index. Each percent row holds 20
	/// values, one for each strength level.
	/// </summary>
	private static int[] strengthAttrTypeDatas;
	private static string[] strengthAttrNameDatas;
	private static int[] strengthBasicAttrDatas;
	private static int[][] strengthAttrPrecentDatas;
	/// <summary>
	/// The level and the six per-quality cost arrays share a row index from the strength-stuff
	/// table.
	/// </summary>
	private static int[] strengthLvDatas;
    private static int[] strengthWhiteNeedDatas;
    private static int[] strengthGreenNeedDatas;
    private static int[] strengthBlueNeedDatas;
    private static int[] strengthPurpleNeedDatas;
    private static int[] strengthRedNeeds;
    private static int[] strengthOrangeNeeds;
    #endregion

    /// <summary>
    /// 读取本地装备表格数据
    /// </summary>
    public static void ReadFileData()
	{
		// Data is loaded only once, and any partial earlier state is cleared before parsing.
		if (null == _petEquipNumDatas) 
		{
			Clear ();
			string txt = Tools.readTextFile("/Data/pet_equip.txt");
			
			// Each section runs from its header to "end", with tab-split rows. Basic columns are 0
			// number, 1 name, 2 icon, 3 need level, 4 quality, 5 type, 6 group, 7 attribute types,
			// 8 value ranges and 10 note.
			string[][] petEquipBasicArr = Tools.getStrLineArrEx2(txt, "pet-equip-basic-info:", "end", null, "\t");    //读取装备基础数据

			string[][] strengthArr = Tools.getStrLineArrEx2(txt, "pet-attr-add:", "end", null, "\t");                  //读取强化属性数据

			string[][] strengthStuffArr = Tools.getStrLineArrEx2(txt, "pet-strength-stuff:", "end", null, "\t");       //读取强化材料需求数量
			
			string[][] equipBoxArr = Tools.getStrLineArrEx2(txt, "equip_box:", "end", null, "\t");    			       //读取私有装备界面装备信箱的配置数据（包括开启装备信箱的钻石花费）

			// The array is sized up front so that row i lands at index i, matching the appended
			// arrays.
			_petEquipAttyValueRangeDatas = new int[petEquipBasicArr.Length ][][];

			for (int i = 0; petEquipBasicArr != null && i < petEquipBasicArr.Length; i++)    
			{
				_petEquipNumDatas = Tools.addToIntArr(_petEquipNumDatas, Tools.str2int(petEquipBasicArr[i][0]));
				_petEquipNameDatas = Tools.addToStrArr(_petEquipNameDatas, petEquipBasicArr[i][1]);
				_petEquipIconPathDatas = Tools.addToStrArr(_petEquipIconPathDatas, petEquipBasicArr[i][2]);
				_petEquipNeedLvDatas = Tools.addToIntArr(_petEquipNeedLvDatas, Tools.str2int(petEquipBasicArr[i][3]));
				_petEquipQualityDatas = Tools.addToIntArr(_petEquipQualityDatas, Tools.str2int(petEquipBasicArr[i][4]));
				_petEquipTypeDatas = Tools.addToIntArr(_petEquipTypeDatas, Tools.str2int(petEquipBasicArr[i][5]));
				_petEquipGroupDatas = Tools.addToIntArr(_petEquipGroupDatas, Tools.str2int(petEquipBasicArr[i][6]));

				// When the group column reads "0", the attribute types become a single zero entry
				// and column 7 is not parsed.
				if (petEquipBasicArr[i][6].Equals("0"))
	            {
					_petEquipAttrTypeDatas = Tools.addToIntArr2(_petEquipAttrTypeDatas, new int[1]);
				}
				else
				{
					_petEquipAttrTypeDatas = Tools.addToIntArr2(_petEquipAttrTypeDatas, Tools.splitStrToIntArr(petEquipBasicArr[i][7], ",", false));
				}
				
				_petEquipAttyValueRangeDatas[i] = Tools.splitStrToIntArr2(petEquipBasicArr[i][8], "|", ",", false);
			
				_petEquipNoteDatas = Tools.addToStrArr(_petEquipNoteDatas, petEquipBasicArr[i][10]);
			}

			if (strengthArr != null) 
			{
				// Percent rows are sized to the row count and then grown one value at a time.
				strengthAttrPrecentDatas = new int[strengthArr.Length][];
				
				for (int i = 0; strengthArr != null && i < strengthArr.Length; i++) 
				{
					strengthAttrTypeDatas = Tools.addToIntArr(strengthAttrTypeDatas, Tools.str2int(strengthArr[i][0]));
					strengthAttrNameDatas = Tools.addToStrArr(strengthAttrNameDatas, strengthArr[i][1]);
					
					strengthBasicAttrDatas = Tools.addToIntArr(strengthBasicAttrDatas, Tools.str2int(strengthArr[i][2]));
				
					// Columns 3 through 22 are appended in order, so percent[k] applies to
					// strength level k + 1.
					strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][3]));strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][4]));
					strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][5]));strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][6]));
					strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][7]));strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][8]));
					strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][9]));strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][10]));
					strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][11]));strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][12]));
					strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][13]));strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][14]));
					strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][15]));strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][16]));
					strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][17]));strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][18]));
					strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][19]));strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][20]));
					strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][21]));strengthAttrPrecentDatas[i] = Tools.addToIntArr(strengthAttrPrecentDatas[i],Tools.str2int(strengthArr[i][22]));
					
				}
			}

			for (int i = 0; strengthStuffArr != null && i < strengthStuffArr.Length; i++) 
			{
				// The columns are 0 level, then costs for white, green, blue, purple, red and
				// orange, matching EnumColorType's order.
				strengthLvDatas = Tools.addToIntArr(strengthLvDatas, Tools.str2int(strengthStuffArr[i][0]));
				strengthWhiteNeedDatas = Tools.addToIntArr(strengthWhiteNeedDatas, Tools.str2int(strengthStuffArr[i][1]));
				strengthGreenNeedDatas = Tools.addToIntArr(strengthGreenNeedDatas, Tools.str2int(strengthStuffArr[i][2]));	
				strengthBlueNeedDatas = Tools.addToIntArr(strengthBlueNeedDatas,Tools.str2int(strengthStuffArr[i][3]));
				strengthPurpleNeedDatas = Tools.addToIntArr(strengthPurpleNeedDatas,Tools.str2int(strengthStuffArr[i][4]));
				strengthRedNeeds = Tools.addToIntArr(strengthRedNeeds,Tools.str2int(strengthStuffArr[i][5]));
				strengthOrangeNeeds = Tools.addToIntArr(strengthOrangeNeeds,Tools.str2int(strengthStuffArr[i][6]));
			}      
               
                     
			if (equipBoxArr != null) 
            {
                for (int i = 0; i < equipBoxArr.Length; i++)
                {
                    equipBoxNumDatas = Tools.addToIntArr(equipBoxNumDatas, Tools.str2int(equipBoxArr[i][0]));
                    equipBoxOpendSpendDatas = Tools.addToIntArr(equipBoxOpendSpendDatas, Tools.str2int(equipBoxArr[i][1]));
                }
            }

            //宠物装备转化符合数量相关数据
            string[][] sourceStr = Tools.getStrLineArrEx2(txt, "pet_equip_change:", "end", null, "\t");
            // Each row is a group id followed by rune counts per quality, starting from white, so
            // list index 0 is quality 1. For a repeated group id, the later row wins.
            if (sourceStr != null)
            {
                for (int i = 0; i < sourceStr.Length; ++i)
                {
                    List<int> dcList = new List<int>();
                    int groupID = Tools.str2int(sourceStr[i][0]);
                    for (int j = 1; j < sourceStr[i].Length; ++j)
                    {
                        dcList.Add(Tools.str2int(sourceStr[i][j]));
                    }

                    if (_dcTransRunes.ContainsKey(groupID))
                        _dcTransRunes[groupID] = dcList;
                    else
                        _dcTransRunes.Add(groupID, dcList);
                }
            }

			#region 宠物装备附魂
			// Bless costs come from a second file, read after the equipment tables.
			txt = Tools.readTextFile("/Data/pet_bless.txt");
			
			string[][] blessCosts = Tools.getStrLineArrEx2(txt, "equip_bless_cost:", "end", null, "\t");
			
			if (blessCosts != null)
			{			
				for (int i = 0; i < blessCosts.Length; i++)
				{
					PetEquipBlessCost item = new PetEquipBlessCost();		
					item.min = Sdk.Tools.str2int( blessCosts[ i ][ 0 ] );
					int max = Sdk.Tools.str2int( blessCosts[ i ][ 1 ] ) ;
					// A max of -1 means no upper bound, so it is stored as int.MaxValue.
					item.max = max == -1 ? int.MaxValue : max ;
					item.money = Sdk.Tools.str2int( blessCosts[ i ][ 2 ] );
					item.diamond = Sdk.Tools.str2int( blessCosts[ i ][ 3 ] );												
					_listBlessCost.Add(item);
				}
			}
			#endregion
        }
    }

    #region 宠物属性附魂

	/// <summary>
	/// This is one bless cost bracket, with inclusive min and max bless counts and its money and
	/// diamond prices.
	/// </summary>
	private class PetEquipBlessCost
	{
		public int min;
		public int max;
		public int money;
		public int diamond;
	}

	/// <summary>
	/// Brackets are kept in file order, and GetCostAmount uses the first one that matches.
	/// </summary>
	private static List<PetEquipBlessCost> _listBlessCost = new List<PetEquipBlessCost>();

    /// <summary>
    /// 获取宠物装备品质的颜色
    /// </summary>
    /// <param name="colorType"></param>
    public static string getColorStrByType(EnumColorType colorType)
    {
        // The default tag is the white one, which is also returned for values outside the enum.
        string color = "[ffffff]";
        switch (colorType)
        {
            case EnumColorType.Color_White:
                color = "[ffffff]";
                break;
            case EnumColorType.Color_Green:
                color = "[00ff00]";
                break;
            case EnumColorType.Color_Blue:
                color = "[0000ff]";
                break;
            case EnumColorType.Color_Purple:
                color = "[800080]";
                break;
            case EnumColorType.Color_Red:
                color = "[ff0000]";
                break;
            case EnumColorType.Color_Orange:
                color = "[ffa500]";
                break;
            default:
                color = "[ffffff]";
                break;
        }
        return color;
    }
    #endregion

    /// <summary>
	/// Gets the cost amount.
	/// </summary>
	/// <returns>The cost amount.</returns>
	/// <param name="type">Type.</param>
	public static int GetCostAmount( int type, int blessNum )
	{
		// This finds the bracket holding blessNum + 1, the next bless attempt. With brackets [1,5]
		// and [6,max], blessNum 5 looks for 6 and hits the second bracket.
		for(int i = 0 ; i < _listBlessCost.Count ; i ++)
		{
			if( _listBlessCost [i].min <= ( blessNum + 1 ) && _listBlessCost [i].max >= ( blessNum + 1 ))
			{

				if( type == 1)
				{
					return _listBlessCost[i].money;	
				}
				else if(type == 2)
				{			
					return _listBlessCost[i].diamond;			
				}
				
				// A type other than 1 or 2 stops at the first matching bracket and returns 0.
				break;
			}
		}

		return 0;

	}
	#region 宠物装备转化所需符文数量

    /// <summary>
    /// 获取转化物品需要的符文数量
    /// </summary>
    /// <param name="num">物品编号</param>
    /// <param name="quality">物品的品质1白色、2绿色、3蓝色、4紫色、5红色、6橙色</param>
    /// <returns></returns>
    public static int GetTotalTransRunes(int num,int quality)
    {
        // groupId stays 0 when the item is unknown, so group 0's list is used if the file defines
        // one.
        int count = 0;

        int groupId = 0;
        if (_petEquipNumDatas != null)
        {
            int index = Tools.getIndexByInt(_petEquipNumDatas, num);
            if (index > -1)
            {
                groupId = _petEquipGroupDatas[index];
            }
        }

        if (_dcTransRunes.ContainsKey(groupId))
        {
            // quality must lie between 1 and the list's count; otherwise the List indexer throws
            // ArgumentOutOfRangeException.
            count = _dcTransRunes[groupId][quality - 1];
        }

        return count;
    }
    #endregion
    #region 宠物装备转化

    /// <summary>
    /// 用于存储同一类装备从白色到橙色所需符文的数量
    /// </summary>
    private static Dictionary<int, List<int>> _dcTransRunes = new Dictionary<int, List<int>>();

    #endregion

}
