/*
 * Loads the pet skill stone tables once into static parallel arrays, builds stone objects from
 * them, and answers upgrade and bless cost queries. ReadFileData must run first: it fills one
 * array per column of the "petStone:" section, the per-quality upgrade rows of the
 * "stoneUpgradeData:" section, and the bless cost ranges. Each lookup finds a stone number's row
 * index in _stoneNums with Tools.getIndexByInt, then reads the same index from the other arrays.
 * An instance copies its row in initObject and builds a Skill from the matched skill number. After
 * that, every level change also updates matchSkill.SkillLv, so stone level and skill level stay
 * equal.
 */
using System;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

public class Pet_SkillStone :Sortable
{
	private const string TAG = "Pet_SkillStone ";
	//主动技能
	public const int Active_SKILL = 1;
	//被动技能
	public const int Passive_SKILL = 2;

	private int _stoneId; //宠物技能石ID 服务器的GUID
	private int _stoneNumber; //技能石配置编号: == 匹配的技能 ID
	private string _iconPath;
	/// <summary>
	/// Skill number from column 4 of the stone's row; initObject builds matchSkill from it.
	/// </summary>
	private int matchSkillNum;
	private int _stoneLv;
	private Pet stoneOwner;
	private int _ownPetId; //技能石佩戴者ID
	private string stoneName;
	private string stoneNote;
	private string stoneSource;
	private int stoneQuality;
	private int openRoleLv;
	private int exchangeNeedAmount;
	public Skill matchSkill;

	#region ReadFile
	/// <summary>
	/// Row-parallel tables from the "petStone:" section: index i in every array describes the same
	/// stone, and _stoneNums[i] is the key that lookups search for.
	/// </summary>
	static int[] _stoneNums;
	static string[] _stoneNames;
	static string[] _stoneIconPaths;
	static int[] _stoneQualities;
	static int[] _stoneMatchSkillNums;
	static int[] openRoleLvDatas;
	static int[] _exchangeNeedAmountDatas;
	/// <summary>
	/// 用来指向物品 格式 {"水1:item:100034"}
	/// </summary>
	static string[] _stoneFroms;
	static string[] _stoneNotes;

	/// <summary>
	/// Parallel to _needAmounts: _needAmounts[k] is the upgrade row for quality
	/// _upStoneQualityNums[k].
	/// </summary>
	static int[] _upStoneQualityNums; //需要升级的品质编号
	/// <summary>
	/// Each row holds 10 amounts; entry L is the number of stones needed to go from level L to L+1,
	/// so the sum of the first L entries is the total spent to reach level L.
	/// </summary>
	static int[][] _needAmounts; //升级的需要技能石的数量
	/// <summary>
	/// Holds a reference to this stone's quality row in _needAmounts; it stays null when the
	/// quality has no upgrade row.
	/// </summary>
	int[] _needAmountData;
	string _needIcon;
	#endregion

	/// <summary>
	/// Server record layout: [0] stone GUID, [1] wearer pet GUID, [2] stone number, [3] level.
	/// </summary>
	public Pet_SkillStone(JSONObject data)
	{
		_stoneId = (int)data[0];    // 宠物技能石GUID
		_ownPetId = (int)data[1];     // 佩戴者 宠物GUID
		_stoneNumber = (int)data[2];     //宠物技能ID
		_stoneLv = (int)data[3];     //技能石Lv

		// initObject ignores unknown numbers and leaves the fields at their defaults, so the check
		// is done here and turned into an exception; ReadDataFromJson catches it and skips that
		// record.
		int index = Tools.getIndexByInt(_stoneNums, _stoneNumber);
		if (index < 0)
		{
			Print.printWarning(" -- > index = " + index + " stoneNum = " + _stoneNumber);
			throw new Exception(string.Format("{0}号技能不存在", _stoneNumber));
		}

		initObject(GetStoneNumber());
	}

	/// <summary>
	/// 用来产生技能说明
	/// </summary>
	public Pet_SkillStone(int number)
	{
		// Only the table data is filled in; id and owner stay 0, and initObject raises level 0 to
		// 1.
		_stoneNumber = number;
		initObject(number);
	}

	/// <summary>
	/// Sets no fields, so matchSkill stays null and every getter returns its default.
	/// </summary>
	public Pet_SkillStone()
	{
		
	}

	/// <summary>
	/// Set at the end of ReadFileData so that a second call returns early and the bless list is not
	/// filled twice.
	/// </summary>
	static bool s_read = false;
	static List<PetSkillBlessCost> _listBlessCost = new List<PetSkillBlessCost>();
	/// <summary>
	/// One row of pet_bless.txt: the price of a bless whose count falls in min..max inclusive; a
	/// file max of -1 is stored as int.MaxValue.
	/// </summary>
	class PetSkillBlessCost
	{
		public int min;
		public int max;
		public int money;
		public int diamond;
	}

	public int GetStoneId()
	{
		return _stoneId;
	}

	/// <summary>
	/// Returns Active_SKILL or Passive_SKILL from the matched skill's AttackOrPassive flag, or -1
	/// when no skill is matched.
	/// </summary>
	public int GetSkillFlag()
	{
		if (matchSkill != null)
		{
			return matchSkill.AttackOrPassive ? Active_SKILL : Passive_SKILL;
		}
		return -1;
	}

	public void SetStoneId(int stoneId)
	{
		_stoneId = stoneId;
	}

	public int GetStoneNumber()
	{
		return _stoneNumber;
	}

	public void SetIcon(string iconPath)
	{
		_iconPath = iconPath;
	}

	public string GetIcon()
	{
		return _iconPath;
	}

	public void SetMatchSkillNum(int num)
	{
		matchSkillNum = num;
	}

	public int GetMatchSkillNum()
	{
		return matchSkillNum;
	}

	/// <summary>
	/// Expects matchSkill to have been built by initObject, because the skill level is written at
	/// the same time.
	/// </summary>
	public void SetStoneLv(int stoneLv)
	{
		_stoneLv = stoneLv;
		matchSkill.SkillLv = stoneLv;
	}

	public int GetStoneLv()
	{
		return _stoneLv;
	}

	/// <summary>
	/// 装备在身上显示的宠物
	/// </summary>
	public Pet StoneOwner
	{
		get { return stoneOwner; }
	}

	/// <summary>
	/// A petId of 0 clears the owner. Any other id is searched in role.Pets, and the first pet with
	/// that Id becomes the owner. If no pet matches, stoneOwner keeps its previous value while
	/// _ownPetId already holds the new id.
	/// </summary>
	public void SetOwnPetId(Role role, int petId)
	{
		_ownPetId = petId;

		if (petId == 0)
		{
			stoneOwner = null;
			return;
		}

		if (role.Pets != null)
		{
			for (int i = 0; i < role.Pets.Count; i++)
			{
				if (role.Pets[i] != null && role.Pets[i].Id == _ownPetId)
				{
					stoneOwner = role.Pets[i];
					break;
				}
			}
		}
	}

	public int GetOwnPetId()
	{
		return _ownPetId;
	}

	void SetName(string name)
	{
		stoneName = name;
	}

	public string GetName()
	{
		return stoneName;
	}

	void SetNote(string note)
	{
		stoneNote = note;
	}

	public string GetNote()
	{
		return stoneNote;
	}

	void SetSource(string source)
	{
		stoneSource = source;
	}

	public string GetSource()
	{
		return stoneSource;
	}

	public int StoneQuality
	{
		get { return stoneQuality; }
	}

	public int OpenRoleLv
	{
		get { return openRoleLv; }
	}

	public int ExchangeNeedAmount
	{
		get { return exchangeNeedAmount; }
	}

	/// <summary>
	/// Level 0 becomes 1 before matchSkill is created, so a fresh stone starts at level 1. The
	/// quality lookup runs even when the number is unknown; stoneQuality then keeps its current
	/// value, 0 on a new object.
	/// </summary>
	public void initObject(int num)
	{
		int index = Tools.getIndexByInt(_stoneNums, num);

		if (index > -1)
		{
			if (_stoneLv == 0)
			{
				_stoneLv = 1;
			}

			SetIcon(_stoneIconPaths[index]);
			SetNote(_stoneNotes[index]);
			stoneQuality = _stoneQualities[index];

            // The name is wrapped between the colour prefix for its quality and a "[-]" suffix,
            // while the static GetBookName returns the bare name.
            SetName(string.Format("{0}{1}[-]", 
                Goods.GetColorByRareDegree((Goods.RareDegree_Type)stoneQuality), _stoneNames[index]));

			SetSource(_stoneFroms[index]);
			SetMatchSkillNum(_stoneMatchSkillNums[index]);

			matchSkill = new Skill(GetMatchSkillNum());
			matchSkill.SkillLv = _stoneLv;

			openRoleLv = openRoleLvDatas[index];
			exchangeNeedAmount = _exchangeNeedAmountDatas[index];
		}

		index = Tools.getIndexByInt(_upStoneQualityNums, stoneQuality);
		if (index > -1)
		{
			SetNeedAmountData(_needAmounts[index]);
		}
	}

	/// <summary>
	/// Sums the first lv entries of the quality row of stone num, which is the total needed to
	/// reach level lv; for example, lv 3 on row [1,2,3,...] gives 1+2+3=6. It returns 0 when the
	/// number or its quality row is missing. lv must not exceed the row length of 10.
	/// </summary>
	public static int GetTotalAmountByNumAndLv(int num, int lv)
	{
		int index = Tools.getIndexByInt(_stoneNums, num);
		if (index < 0)
		{
			return 0;
		}
		index = Tools.getIndexByInt(_upStoneQualityNums, _stoneQualities[index]);
		if (0 > index)
		{
			return 0;
		}

		int totalAmount = 0;
		for (int i = 0; i < lv; i++)
		{
			totalAmount += _needAmounts[index][i];
		}
		return totalAmount;
	}

	/// <summary>
	/// Only the listed arrays are reset; ReadFileData calls this before it appends rows again.
	/// </summary>
	public static void Clear()
	{
		_stoneNums = null;
		_stoneNames = null;
		_stoneIconPaths = null;
		_stoneQualities = null;
		_stoneMatchSkillNums = null;
		openRoleLvDatas = null;
		_stoneFroms = null;
		_stoneNotes = null;
	}

	public string GetMatchSkillIconPath()
	{
		return ((matchSkill != null) ? matchSkill.SkillIcon : null);
	}

	public string GetMatchSkillName()
	{
		return ((matchSkill != null) ? matchSkill.SkillName : string.Empty);
	}

	/// <summary>
	/// nextFlag is passed unchanged to Skill.GetNote.
	/// </summary>
	public string GetMatchSkillNote(byte nextFlag = 1)
	{
		Print.printString(" -- > nextFlag = " + nextFlag);
		return ((matchSkill != null) ? matchSkill.GetNote(nextFlag) : string.Empty);
	}

	public void SetNeedAmountData(int[] data)
	{
		_needAmountData = data;
	}

	int[] GetNeedAmountData()
	{
		return _needAmountData;
	}

	public void SetNeedIcon(string needIcon)
	{
		_needIcon = needIcon;
	}

	public string GetNeedIcon()
	{
		return _needIcon;
	}

	/// <summary>
	/// Reads the row entry at the current level, e.g. level 3 reads entry 3. It returns 0 when
	/// there is no row or the level is at or past the row length, such as level 10 on a 10-entry
	/// row.
	/// </summary>
	public int GetUpgradeNeedAmount()
	{
		int amount = 0;
		Print.printString(" -- > _stoneLv = " + _stoneLv + "_needAmountData.Length = " + (_needAmountData != null ? _needAmountData.Length : 0));
		if (_needAmountData != null && _stoneLv < _needAmountData.Length)
		{
			amount = _needAmountData[_stoneLv];
		}
		return amount;
	}

	/// <summary>
	/// The level grows only while below GetMaxLv, and that is 0 without a matched skill, so such a
	/// stone never changes level.
	/// </summary>
	public void AddStoneLv(int add)
	{
		if (_stoneLv < GetMaxLv())
		{
			_stoneLv += add;
			if (matchSkill != null)
			{
				matchSkill.SkillLv = _stoneLv;
			}
		}
	}

	/// <summary>
	/// Adds entries level-1 down to 0, which is the total spent to reach the current level and the
	/// same as GetTotalAmountByNumAndLv for this stone; level 0 gives 0.
	/// </summary>
	public int GetConversionAmount()
	{
		int amounts = 0;
		int level = _stoneLv;
		while (level > 0)
		{
			level--;
			amounts += _needAmountData[level];
		}
		return amounts;
	}

	public static string GetBookNote(int num)
	{
		int index = Tools.getIndexByInt(_stoneNums, num);
		if (index > -1)
		{
			return _stoneNotes[index];
		}
		return string.Empty;
	}

	public static string GetBookFrom(int num)
	{
		int index = Tools.getIndexByInt(_stoneNums, num);
		if (index > -1)
		{
			return _stoneFroms[index];
		}
		return string.Empty;
	}

	/// <summary>
	/// The icon is taken from the matched skill through Skill.GetSkillIcon, not from the stone's
	/// own icon column.
	/// </summary>
	public static string GetInconPath(int num)
	{
		int index = Tools.getIndexByInt(_stoneNums, num);
		if (index > -1)
		{
			return Skill.GetSkillIcon(_stoneMatchSkillNums[index]);
		}
		return string.Empty;
	}

	public static string GetBookName(int num)
	{
		int index = Tools.getIndexByInt(_stoneNums, num);
		if (index > -1)
		{
			return _stoneNames[index];
		}
		return string.Empty;
	}

	public static int GetMatchSkillNum(int stoneNum)
	{
		int index = Tools.getIndexByInt(_stoneNums, stoneNum);
		if (index > -1)
		{
			return _stoneMatchSkillNums[index];
		}
		return 0;
	}

	public static string GetStoneName(int stoneNum, bool isHaveColor = true)
	{
		int index = Tools.getIndexByInt(_stoneNums, stoneNum);
		if (index > -1)
		{
			if (isHaveColor)
			{
                return string.Format("{0}{1}[-]", Goods.GetColorByRareDegree((Goods.RareDegree_Type)_stoneQualities[index]), _stoneNames[index]);
			}
			else
			{
				return _stoneNames[index];
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the exchange amount column; 0 for an unknown number.
	/// </summary>
	public static int GetSkillRate(int num)
	{
		int index = Tools.getIndexByInt(_stoneNums, num);
		if (index > -1)
		{
			return _exchangeNeedAmountDatas[index];
		}
		return 0;
	}

	/// <summary>
	/// Without a role, the static _stoneNums array itself is returned. With a role, it keeps
	/// numbers whose open level is at most role.Lv and whose exchange amount is positive, and
	/// returns null when none qualify.
	/// </summary>
	public static int[] GetSkillNums(Role role = null)
	{
		int[] re = null;
		if (role == null)
		{
			re = _stoneNums;
		}
		else
		{
			for (int i = 0; i < _stoneNums.Length; i++)
			{
				if (openRoleLvDatas[i] <= role.Lv)
				{
					if (_exchangeNeedAmountDatas[i] > 0)
					{
						re = Tools.addToIntArr(re, _stoneNums[i]);
					}
				}
			}
		}

		return re;
	}

	/// <summary>
	/// Same filter as GetSkillNums, then reordered by quality 1 through 6, keeping file order
	/// within a quality. For example, qualities [3,1,3] give the second number, then the first,
	/// then the third. Numbers whose quality is outside 1..6 are left out of the result.
	/// </summary>
	public static int[] GetAllExchangeSkillNums(Role role)
	{
		int[] skillNums =null;
		int[] qualities = null;
		for (int i = 0; i < _stoneNums.Length; i++)
		{
			if (openRoleLvDatas[i] <= role.Lv)
			{
				if (_exchangeNeedAmountDatas[i] > 0)
				{
                    skillNums = ext<int>.AddOrMake(skillNums, _stoneNums[i]);
                    qualities = Tools.addToIntArr(qualities, _stoneQualities[i]);
				}
			}
		}

		if (skillNums != null)
		{
			int[] dest = null;
			for (int i = 1; i < 7; i++)
			{
				for(int j = 0;j < skillNums.Length;j++)
				{
					if (qualities[j] == i)
					{
						dest = ext<int>.AddOrMake(dest, skillNums[j]);
					}
				}
			}

			skillNums = dest;
		}

		return skillNums;
	}

	public static int GetSkillQuility(int num)
	{
		int index = Tools.getIndexByInt(_stoneNums, num);
		if (index > -1)
		{
			return _stoneQualities[index];
		}
		return 0;

	}

	/// <summary>
	/// Spacing by 1000 means the stone number alone sets the order.
	/// </summary>
	public int getSortValue()
	{
		return 1000 * GetStoneNumber();
	}

	/// <summary>
	/// isNext picks the total magic cost of the next level instead of the current one; the owner's
	/// talent reduction is then applied.
	/// </summary>
	public int GetMpSpend(bool isNext)
	{
		Print.printString("matchSkill = " + (matchSkill == null ? "null" : matchSkill.ToString()));
		Print.printString("matchSkill.number = " + matchSkill.SkillNum);
		Print.printString("matchSkill.name = " + matchSkill.SkillName);
		int value = 0;

		if (isNext)
		{
			value = matchSkill.GetNextLv_TotalCostMagic();
		}
		else
		{
			value = matchSkill.GetCurLv_TotalCostMagic();
		}

		value = GetMpSpendByTalentData(value);

		return value;
	}

	/// <summary>
	/// Each talent row's entry [1] is a percent cut applied in turn to the float value, which is
	/// truncated to int after each step. For example, 100 with rows 10 and 20 gives 90, then 72.
	/// Without an owner or talent data, the value is returned unchanged.
	/// </summary>
	int GetMpSpendByTalentData(int value)
	{
		//天赋属性 : 减少宠物技能元素消耗
		float fValue = value;
		if (stoneOwner != null)
		{
			int[][] tData = stoneOwner.GetTalentBattleData(Pet.Type_TalentBattleAttr.Type_ReducePetSkillSpend);
			if (tData != null)
			{
				for (int j = 0; j < tData.Length; j++)
				{
					fValue = fValue * (100f - tData[j][1] * 1f) / 100f;
					value = (int)fValue;
				}
			}
		}
		return value;
	}

    public int GetMaxLv()
    {
        if (matchSkill != null)
        {
            Print.printString("matchSkill = " + matchSkill + " matchSkill.SkillMaxLv = " + matchSkill.SkillMaxLv);
            return matchSkill.SkillMaxLv;
        }

        Print.printString("matchSkill = null ");
        return 0;
    }

    /// <summary>
    /// Static variant for a stone number: the first entry of the matched skill's magic cost array,
    /// or 0 when that array is null.
    /// </summary>
    public static int GetMpSpend(int num)
    {
        int value = 0;
        int[] vals = Skill.GetConMagic(GetMatchSkillNum(num));
        if (vals != null)
        {
            value = vals[0];
        }
        return value;
    }

	

	#region readFile

	/// <summary>
	/// Reads the stone table, the upgrade table and the bless cost table; the s_read guard makes
	/// repeated calls log a warning and return.
	/// </summary>
	public static void ReadFileData()
	{
		if (s_read)
		{
			Print.printWarning("Pet_SkillStone 文本读取了两次");
			return;
		}
		Clear();

		if (_stoneNums == null)
		{
			string _data = Tools.readTextFile("/Data/petSkillStone.txt");
			// Both sections are cut from the same file between their marker line and "end", with
			// tab-separated columns. petStone columns are: 0 number, 1 name, 2 icon, 3 quality, 4
			// skill number, 5 open role level, 6 exchange amount, 7 source, 8 note.
			var mArr = Tools.getStrLineArrEx2(_data, "petStone:", "end", null, "\t");
			var mArr2 = Tools.getStrLineArrEx2(_data, "stoneUpgradeData:", "end", null, "\t");
			for (var i = 0; mArr != null && i < mArr.Length; i++)
			{
				_stoneNums = Tools.addToIntArr(_stoneNums, Tools.str2int(mArr[i][0]));
				_stoneNames = Tools.addToStrArr(_stoneNames, mArr[i][1]);
				_stoneIconPaths = Tools.addToStrArr(_stoneIconPaths, mArr[i][2]);
				_stoneQualities = Tools.addToIntArr(_stoneQualities, Tools.str2int(mArr[i][3]));
				_stoneMatchSkillNums = Tools.addToIntArr(_stoneMatchSkillNums, Tools.str2int(mArr[i][4]));
				openRoleLvDatas = Tools.addToIntArr(openRoleLvDatas, Tools.str2int(mArr[i][5]));
				_exchangeNeedAmountDatas = Tools.addToIntArr(_exchangeNeedAmountDatas, Tools.str2int(mArr[i][6]));
				_stoneFroms = Tools.addToStrArr(_stoneFroms, mArr[i][7]);
				_stoneNotes = Tools.addToStrArr(_stoneNotes, mArr[i][8]);
			}

			// Each upgrade row is column 0 for quality, then columns 1 to 10 for the amounts at
			// levels 0 to 9.
			int[] needSms = null;

			for (int unit = 0; mArr2 != null && unit < mArr2.Length; unit++)
			{
				_upStoneQualityNums = Tools.addToIntArr(_upStoneQualityNums, Tools.str2int(mArr2[unit][0]));

				needSms = null;
				needSms = Tools.addToIntArr(needSms, Tools.str2int(mArr2[unit][1]));
				needSms = Tools.addToIntArr(needSms, Tools.str2int(mArr2[unit][2]));
				needSms = Tools.addToIntArr(needSms, Tools.str2int(mArr2[unit][3]));
				needSms = Tools.addToIntArr(needSms, Tools.str2int(mArr2[unit][4]));
				needSms = Tools.addToIntArr(needSms, Tools.str2int(mArr2[unit][5]));
				needSms = Tools.addToIntArr(needSms, Tools.str2int(mArr2[unit][6]));
				needSms = Tools.addToIntArr(needSms, Tools.str2int(mArr2[unit][7]));
				needSms = Tools.addToIntArr(needSms, Tools.str2int(mArr2[unit][8]));
				needSms = Tools.addToIntArr(needSms, Tools.str2int(mArr2[unit][9]));
				needSms = Tools.addToIntArr(needSms, Tools.str2int(mArr2[unit][10]));
				_needAmounts = Tools.addToIntArr2(_needAmounts, needSms);
			}
		}
		
		string skillBlessCost = Tools.readTextFile("Data/pet_bless.txt");
		string[][] fIndex = Tools.getStrLineArrEx2(skillBlessCost, "skill_bless_cost:", "end", null, "\t");
		if (fIndex != null)
		{
			PetSkillBlessCost cost;
			for (int i = 0; i < fIndex.Length; i++)
			{
				cost = new PetSkillBlessCost();
				cost.min = Tools.str2int(fIndex[i][0]);
				int maxCost = Tools.str2int(fIndex[i][1]);
				// A max of -1 means the range has no upper bound.
				cost.max = maxCost == -1 ? int.MaxValue : maxCost;
				cost.money = Tools.str2int(fIndex[i][2]);
				cost.diamond = Tools.str2int(fIndex[i][3]);

				_listBlessCost.Add(cost);
			}
		}

		s_read = true;
	}
	#endregion

	/// <summary>
	/// A null or empty input gives an empty list. Entries whose constructor throws, such as an
	/// unknown stone number, are logged and left out, so the list can be shorter than the input.
	/// </summary>
	public static List<Pet_SkillStone> ReadDataFromJson(JSONObject jsonData)
    {
        List<Pet_SkillStone> stones = new List<Pet_SkillStone>();
        if (jsonData != null && jsonData.Count > 0)
        {
            for (int i = 0; i < jsonData.Count; i++)
            {
                try
                {
                    Pet_SkillStone stone = new Pet_SkillStone(jsonData[i]);
                    stones.Add(stone);
                }
                catch (Exception e)
                {
                    Print.printString("构造宠物技能列表出错 ---->");
                    Print.printWarning(e.Message);
                }
            }
        }

        return stones;
    }

	/// <summary>
	/// 宠物祝福消费 根据次数获得
	/// </summary>
	/// <param name="type"></param>
	/// <param name="blessNum"></param>
	/// <returns></returns>
	public static int GetCostAmount(int type, int blessNum)
	{
		// The lookup is for blessNum + 1; for example, 4 finds the range that contains 5. type 1
		// returns money, type 2 returns diamond, and any other type returns 0.
		blessNum++;
		int costIndex = _listBlessCost.FindIndex(x => x.min <= blessNum && x.max >= blessNum);
		if (type == 1)
			return _listBlessCost[costIndex].money;
		if (type == 2)
			return _listBlessCost[costIndex].diamond;
		return 0;
	}
}
