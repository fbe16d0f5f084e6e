/*
 * Represents one piece of equipment on top of Goods, storing its icon path, profession restriction
 * bytes, slot style and whether a role wears it. The static members map slot numbers to display
 * names and hand name, path and file loading to Equip_Com, Equip_Gem or Equip_Fashion by
 * GOODS_TYPE. They also turn an item's attributes into string tables for the detail screen.
 * CheckEquipIsFitRole combines the level check of common equipment with the profession check in
 * CheckBoolInSuitProf.
 */
using UnityEngine;
using Sdk;

public class Equip : Goods
{
	// 装备属性类型
	public enum Equip_AttributeType
	{
		Type_Base,
		Type_Add,
		Type_Recast,
		Type_Soul,
		Type_Inlay
	};

	/// <summary>The first field of a GameTools.GetAwardsNote entry: 1 text, 2 Item, 3 Equip, 4 Pet.</summary>
	public enum EXIST_TYPE { EXIST_TYPE_NOTE = 1, EXIST_TYPE_CONFIG = 2, EXIST_TYPE_DATABASE = 3, EXIST_TYPE_PET = 4 }

	private string TAG = "Equip";
	
	private string str_path_icon;
	private static string[] strArr_path = null;
	
	/// <summary>
	/// A 0 entry lets every profession wear the item; see CheckBoolInSuitProf.
	/// </summary>
	byte[] byteArr_professions = null;		
	
	// markType  判断该装备是否穿戴与角色身上
	private bool _isInRole =false;
	
	public bool IsInRole{
		get{return _isInRole;}
		set{ _isInRole = value;}
	}
	
	/// <summary>
	/// new on an enum gives its zero value, so this starts as Type_Base.
	/// </summary>
	public Equip_AttributeType _equip_AttirbuteType = new Equip_AttributeType();

	/// <summary>
	/// -1 means no style has been set; CheckHaveAss reports false for it.
	/// </summary>
	private int int_equipStyle = -1;


	/// <summary>
	/// Indexed by style value 0 to 8; anything outside that range is shown as the fallback name in
	/// the getters.
	/// </summary>
	private static string[] _strArr_StyleNames = {
	"手套",
	"武器",
	"项链",
	"戒指",
	"宝玉",
	"时装",
	"帽子",
	"衣服",
	"鞋"
	};
	
	// 选择其中身上装备的时候界面需要显示的信息描述。
	private static string[] _equipAttriTitles = {"基本属性","附加属性","铸造属性","附魂属性","镶嵌属性"};
	
	// 类型值
	public static int _equipGem = 0;
	/// <summary>
	/// Both index a one-element array in GetEquipAttributeStrArr, so only 0 fits there.
	/// </summary>
	public static int _equipFashion = 0;
	
	// 返回身上装备样式
	public int GetSytle ()
	{
		return int_equipStyle;
	}


	// 穿换装备样式
	public void SetSytle (int int_equipStyle)
	{
		this.int_equipStyle = int_equipStyle;
	}

	// 获取身上装备样式名字
	public string GetSytleName ()
	{
		if (int_equipStyle >= 0 && int_equipStyle < _strArr_StyleNames.Length) {
			return _strArr_StyleNames [int_equipStyle];
		}
		return "空";
	}
	
	// 获取身上装备样式名字
	public static string GetPositionName ( int int_pos)
	{
		// Slot 9 is named like slot 3, so both ring positions show the same name; every other
		// number goes straight to the static GetSytleName.
		if(int_pos == 9 || int_pos == 3)
		{
			int_pos = 3;
		}
		return GetSytleName(int_pos);		
	}
	
	// 获取背包装备样式名字
	public static string GetSytleName(int int_equipStyle)
	{
		if (int_equipStyle >= 0 && int_equipStyle < _strArr_StyleNames.Length)
		{
			return _strArr_StyleNames[int_equipStyle];
		}
		return "空";
	}
	
	// 戒指特殊 要看名字铺戴的位置
	public string GetSuitPosName(int int_indexPos)
	{
		// Same ring mapping as GetPositionName, done on the instance without calling the static
		// lookup.
		if(int_indexPos == 9)
		{
			int_indexPos = 3;
		}
		
		if (int_indexPos >= 0 && int_indexPos < _strArr_StyleNames.Length) {
			return _strArr_StyleNames [int_indexPos];
		}
		return "空";
	}
	
	// 获取装备图标
	public Texture GetTexOfEq ()
	{
		// The as cast yields null when the loaded asset is not a Texture.
		Texture tex = Tools.Load (GetIcon (), typeof(Texture)) as Texture;
		return tex;
	}

	public override string GetIcon ()
	{
		return str_path_icon;
	}

	public override void SetIcon (string iconPath)
	{
		str_path_icon = iconPath;
	}

	// 后去装备的职业限制
	public override byte[] GetProfessions ()
	{
		return byteArr_professions;
	}
	
	// 判断是否满足穿装备的条件
	public bool CheckBoolInSuitProf( byte byte_profNum)
	{
		bool bool_flag = false;
		// The null check sits in the loop condition, so a missing array means no profession
		// matches and the result is false.
		for (int i = 0; byteArr_professions != null && i < byteArr_professions.Length; i++) {
			if (byteArr_professions [i] == 0 || byte_profNum == byteArr_professions [i]) {				
				return true;
			}
		}
		return bool_flag;
	}

	public override void SetProfessions (byte[] Professions)
	{
		byteArr_professions = Professions;
	}
	
	public bool  CheckHaveAss()
	{
		if (int_equipStyle == -1) 
		{
			return false;		
		}
		return true;
	}

	//==================================================脚本读取
	public static void ReadFileData()
	{	
		// Loads the tables of all three equipment kinds; any other GOODS_TYPE gets null from the
		// name and path lookups below.
		Equip_Com.ReadFileData();
		Equip_Gem.ReadFileData();
		Equip_Fashion.ReadFileData();
	}
	
	// 根据装备编号获取装备的名字
	public static string GetNameByNumer(int int_number,GOODS_TYPE type)
	{	
		if(type == GOODS_TYPE._GOODS_TYPE_Equip_Common)
		{
			return Equip_Com.GetNameByNumber(int_number);
		}else if(type == GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
		{
			return Equip_Fashion.GetNameByNumber(int_number);
		}else if(type == GOODS_TYPE._GOODS_TYPE_Equip_Gem)
		{
			return Equip_Gem.GetNameByNumber(int_number);
		}
		
		return null;
	}
	
	// 根据装备编号获取装备的路径
	public static string GetPathByNumer(int int_number,GOODS_TYPE type,int quality)
	{	

		// quality is passed on only for common equipment.
		if(type == GOODS_TYPE._GOODS_TYPE_Equip_Common)
		{
			return Equip_Com.GetPathByNumber(int_number,quality);
		}else if(type == GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
		{
			return Equip_Fashion.GetPathByNumber(int_number);
		}
		else if(type == GOODS_TYPE._GOODS_TYPE_Equip_Gem)
		{
			return Equip_Gem.GetPathByNumber(int_number);
		}
		return null;
	}
	
	// 获取装备属性的文字描述
	public static string[] EquipAttriTitles
	{
		get{return _equipAttriTitles;}
	}
	
	// 返回装备属性数组
	public static string[][][] GetEquipAttributeStrArr(Equip equip)
	{
		string[][][] strArr = null;
		
		if(equip.GoodsType == GOODS_TYPE._GOODS_TYPE_Equip_Common)
		{
			// 3维数组：[属性类型][具体属性][名称或数值]
			
			strArr = new string[_equipAttriTitles.Length][][];		// 属性类型类别
			
			Equip_Com com = (Equip_Com)equip;
			
			int[][] intArr_all = null;
			
			// 加载基本属性 要加上强化的属性
			intArr_all = com.BaseAttris;
			int[][] strengthValue = com.GetAddStrengthenValue();
			if(intArr_all != null)
			{
				for(int i =0;i<intArr_all.Length;i++)
				{
					// 属性名字
					strArr[(int)Equip_AttributeType.Type_Base] = Tools.addToStrArr2(strArr[(int)Equip_AttributeType.Type_Base],
                                   new string[2]{GameTools._baseNameArr1[intArr_all[i][0]], 
                                                 (intArr_all[i][1] + ((strengthValue != null)? strengthValue[i][1]:0)) + ""},1);
				}
			}
			
			// 加载附加属性
			intArr_all = com.AdditiveAttris;
			if(intArr_all != null)
			{
				for(int i =0;i<intArr_all.Length;i++)
				{
					string[] strArr_temp = GameTools.GetAttriStr(intArr_all[i]);
					if(strArr_temp != null)
					{
						strArr[(int)Equip_AttributeType.Type_Add] = Tools.addToStrArr2(strArr[(int)Equip_AttributeType.Type_Add], strArr_temp,1);
					}
				}
			}
			
			// 加载铸造的属性
			intArr_all = com.GetRecastAttri();
			if(intArr_all != null)
			{
				for(int i =0;i<intArr_all.Length;i++)
				{
					string[] strArr_temp = GameTools.GetAttriStr(intArr_all[i]);
					if(strArr_temp != null)
					{
						strArr[(int)Equip_AttributeType.Type_Recast] = Tools.addToStrArr2(strArr[(int)Equip_AttributeType.Type_Recast], strArr_temp,1);
					}
				}
			}
			
			// 灵魂属性
			intArr_all = com.SoulAttri;
			if(intArr_all != null)
			{
				for(int i =0;i<intArr_all.Length;i++)
				{
					string[] strArr_temp = GameTools.GetAttriStr(intArr_all[i]);
					if(strArr_temp != null)
					{
						strArr[(int)Equip_AttributeType.Type_Soul] = Tools.addToStrArr2(strArr[(int)Equip_AttributeType.Type_Soul], strArr_temp,1);
					}
				}
			}
			
			// 宝石孔镶嵌信息
			if(com.EquipAllHoleInfos != null ){
				for(int i=0;i<com.EquipAllHoleInfos.Length;i++){
					// Each hole adds one row: the formatted first add-value row of its gem, a
					// "未开启" row when _state_Stru is -1, or a "空" row otherwise.
					if(com.EquipAllHoleInfos[i]._Item_GemStone != null)
					{
						int[] gemAttribute = com.EquipAllHoleInfos[i]._Item_GemStone.GetAddValue()[0];
						string[] strTemp = GameTools.GetAttriStr(gemAttribute);
						strArr[(int)Equip_AttributeType.Type_Inlay] = Tools.addToStrArr2(strArr[(int)Equip_AttributeType.Type_Inlay],strTemp,1);
					}else if(com.EquipAllHoleInfos[i]._state_Stru == -1)
					{
						strArr[(int)Equip_AttributeType.Type_Inlay] = Tools.addToStrArr2(strArr[(int)Equip_AttributeType.Type_Inlay],new string[]{"未开启"},1);
					}else
					{
						strArr[(int)Equip_AttributeType.Type_Inlay] = Tools.addToStrArr2(strArr[(int)Equip_AttributeType.Type_Inlay],new string[]{"空"},1);
					}
				}
			}
		}else if(equip.GoodsType == GOODS_TYPE._GOODS_TYPE_Equip_Gem)
		{
			// 元素加成
			strArr = new string[1][][];
			
			Equip_Gem temp = (Equip_Gem)equip;
			int[][] intArr = temp.GetAddInfor();
			if(intArr != null)
			{
				for(int i =0;i<intArr.Length;i++)
				{
					// Gem rows pair an element name, looked up by the first value, with the second
					// value as text.
					strArr[_equipGem] = Tools.addToStrArr2(strArr[_equipGem]
					                                       , new string[2]{GameTools._elementNames[intArr[i][0]],intArr[i][1] + ""},1);
				}
			}
		}else if(equip.GoodsType == GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
		{
			// 获取时装属性加成
			strArr = new string[1][][];
			Equip_Fashion temp = (Equip_Fashion)equip;
			
			int[][] intArr = temp.GetAddInfor();
			if(intArr != null)
			{
				for(int i =0;i<intArr.Length;i++)
				{
					string[] strArrTemp = null;
					// Rows of at most two values are widened to the four-value form {1, a, 1, b}
					// before formatting; longer rows are formatted as they are.
					if(intArr[i] != null && intArr[i].Length <= 2)
					{
						strArrTemp = GameTools.GetAttriStr(new int[] {1,intArr[i][0],1,intArr[i][1]});
					}else{
						strArrTemp = GameTools.GetAttriStr(intArr[i]);
					}
					if(strArrTemp != null)
					{
						strArr[_equipFashion] = Tools.addToStrArr2(strArr[_equipFashion],strArrTemp,1);
					}
				}
			}
		}
		
		Sdk.Print.printArray(strArr,"Equip---GetEquipAttributeStrArr --- strArr ==>");
		return strArr;
	}
	
	// 检查某个装备是否适合某个角色穿戴
	public static bool CheckEquipIsFitRole(Equip eq,Role role)
	{
		GOODS_TYPE type = eq.GoodsType;		// 装备类型
		
		// Common equipment must pass both the level and the profession check, fashion only the
		// profession check, and every other type fits any role.
		if(type == GOODS_TYPE._GOODS_TYPE_Equip_Common)
		{
			// 等级
			if(((Equip_Com)eq).NeedLv > role.Lv)
			{
				return false;
			}
			// 职业类型
			return eq.CheckBoolInSuitProf((byte)role.Series);
		}else if(type == GOODS_TYPE._GOODS_TYPE_Equip_Fashion)
		{
			// 职业类型
			return eq.CheckBoolInSuitProf((byte)role.Series);
		}
		
		return true;
	}
	
}
