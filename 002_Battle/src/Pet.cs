/*
 * Models one game pet and loads the shared tables that describe every pet species. ReadFileData
 * parses one tab-separated data file into parallel static arrays; index i in each array belongs to
 * the same data row. InitPet finds a species number in _numbers and copies that row into instance
 * fields, then rebuilds eight skill boxes and an empty equipment-box list. The constructors and
 * SetPetJsonData read server JSON arrays by fixed index, store aptitudes, call InitPet, and then
 * unlock skill boxes and fill six equipment boxes. Stats are computed on demand by
 * GetAttrValueByAttrType and GetCharacterValueByType. Work and laze timers run through
 * MyTimeManager, and a nested listener reacts when each timer ends.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Games;

using TinyJSON;

using UnityEngine;


/// <summary>
/// Pet derives from MySprite. Id, Number, Name, Body, ShadowSize and SpriteType are not declared in
/// this class, so they come from the base type chain.
/// </summary>
public class Pet : MySprite
{
    private const string TAG = "Pet ";

    /// <summary>
    /// AddExp and GetNatureDescStr both use this buffer, and each sets Length to 0 before writing.
    /// Each returns ToString, which copies the text, so later reuse of the buffer does not change a
    /// string already returned.
    /// </summary>
    public static StringBuilder sb = new StringBuilder();

    /// <summary>
    /// GetAttrNameByType reads this by casting a ROLE_BASE_ATTR value to int, so enum values 0 to 9
    /// map in order to HP, MP, physical attack, physical defense, magic attack, magic defense,
    /// speed, hit, dodge and crit.
    /// </summary>
    public static string[] PetAttrNameArr = new string[] { "HP", "MP", "物攻", "物防", "魔攻", "魔防", "速度", "命中", "回避", "暴击" };

    /// <summary>
    /// The five character-stat labels, in TYPE_Character order starting at 1. AddExp loops from 1
    /// to this array's length to snapshot stats, and uses position i-1 here to label type i.
    /// </summary>
    public static string[] PetCharacterNameArr = new string[] { "力量", "体质", "强度", "敏捷", "魔力" };

    /// <summary>
    /// InitPet replaces this list with eight new boxes each time it runs. Callers that fill boxes
    /// must therefore call InitPet first.
    /// </summary>
    public List<PetSkillBox> _skillBoxList;

    /// <summary>
    /// InitPet resets this to an empty list. The constructors and SetPetJsonData then add six boxes
    /// with positions 1 to 6.
    /// </summary>
    public List<PetEquipBox> _petEquipBoxList;

    #region 成员变量初始化
    private string _petNick;

    private int _petNatureNum;

    private string _petNatureName;

    /// <summary>
    /// Rows from the nature table. Element 0 holds a TYPE_Character value and element 1 holds a
    /// per-level growth bonus. GetCharacterValueByType and GetNatureDescStr read them in that form.
    /// </summary>
    private float[][] _petNatureAttr;

    private string _iconPath;

    private string _petTypeName;

    private int _petTypeNum;

    /// <summary>
    /// Species element data, copied by InitPet from a cell split on "|" into rows and on "," into
    /// ints.
    /// </summary>
    private int[][] _elementAttr;

    private int _starLevel;

    private int _forceStarLevel;

    private int _physiqueStarLevel;

    /// <summary>
    /// Backing value for StrengthStarLevel. InitPet fills it from _strongLvUpStars (column 10 of
    /// the pet section), while agility comes from _quickLvUpStars (column 11).
    /// </summary>
    private int _strengthStarLeve;

    private int _agilityStarLevel;

    private int _magicStarLevel;

    private int _talentSkillNum;

    /// <summary>
    /// Per-species skill rows from column 15 of the pet section, exposed through SkillBornInfo.
    /// </summary>
    private int[][] _skillBornInfo;

    /// <summary>
    /// Number of unlocked skill boxes. The constructors count it up once per box they unlock, and
    /// SetPetJsonData assigns it from the server count.
    /// </summary>
    private int _skillBoxAmountUnlock;

    /// <summary>
    /// Per-species skill-hole values from column 14, split on ",".
    /// </summary>
    private int[] _skillMValue;

    /// <summary>
    /// Item rows from the part of the species goods string before "#", as parsed by
    /// DealWithGoodsData. Each row is "|"-separated and its values are ","-separated.
    /// </summary>
    private int[][] _goodsGeneralDatas;

    private int[][] _goodsEliteDatas;

    /// <summary>
    /// Flat rate list from the part of the rate string before "#". The elite rates below come from
    /// the part after it.
    /// </summary>
    public int[] _goodsGeneralRates;

    public int[] _goodsEliteRates;

    private int _iconAppreciateNum;

    private int[][] _composeCondition;

    /// <summary>
    /// Skill numbers this species may learn. IsCanStudySkill scans this list.
    /// </summary>
    private int[] _canStudySkillNum;

    /// <summary>
    /// Per-species base crit. GetAttrValueByAttrType adds it only when the crit attribute is
    /// requested.
    /// </summary>
    private int _crit;

    /// <summary>
    /// Base resistance values copied from the species row. Each one is added by
    /// GetAttrValueByAttrType only for its matching resistance attribute.
    /// </summary>
    private int _vertigoImmunity;

    private int _poisionImmunity;

    private int _petrificationImmunity;

    private int _chaosImmunity;

    /// <summary>
    /// Raw level. The PetLv getter reports 0 as 1.
    /// </summary>
    private int _petLv;

    /// <summary>
    /// Aptitudes for the five character stats. Together with each stat's star level they pick a
    /// growth row in InitPetAddRateAttr, and their sum sets the name colour in GetNameContainColor.
    /// </summary>
    private int _forceAptitude;

    private int _physiqueAptitude;

    private int _strengthAptitude;

    private int _agilityAptitude;

    private int _magicAptitude;

    /// <summary>
    /// Two-float growth pair built by InitPetAddRateAttr. Element 1 is the level-1 base and element
    /// 0 is the gain per level above 1. It is [0,0] when no table cell matches.
    /// </summary>
    private float[] _forceCharacterValue;

    private float[] _physiqueCharacterValue;

    private float[] _strengthCharacterValue;

    private float[] _agilityCharacterValue;

    private float[] _magicCharacterValue;

    /// <summary>
    /// Points the player allocated to this stat. They are stored as float but only ever receive
    /// whole numbers here, and GetCharacterValueByType adds them directly.
    /// </summary>
    private float _forceAddPointValue;

    private float _physiqueAddPointValue;

    private float _strengthAddPointValue;

    private float _agilityAddPointValue;

    private float _magicAddPointValue;

    private string _getMethod;

    private string _simpleIntroduce;

    /// <summary>
    /// Unspent attribute points. AddExp adds one for each level gained.
    /// </summary>
    private int _attrPointValue;

    private int _petEquipAmount;

    /// <summary>
    /// Species widget numbers from column 4, split on ",".
    /// </summary>
    private int[] _widgetNum;

    /// <summary>
    /// Species model type from column 29.
    /// </summary>
    private int modelType;

    private string _talentSkillName;

    public string _talentSkillIcon;

    /// <summary>
    /// Nature number that activates talent tier 2. It is compared against _petNatureNum in
    /// GetTalentBuffActiveFlag, GetTalentNoBattleData and IsTalentNature.
    /// </summary>
    public int _talentBuff2ActiveCondition;

    /// <summary>
    /// A [TYPE_Character, minimum aptitude] pair for talent tier 3. When it is null, the condition
    /// counts as met.
    /// </summary>
    public int[] _talentBuff3ActiveCondition;

    /// <summary>
    /// isConformTriggerCondition returns true only when this is 0.
    /// </summary>
    private int _talentTriggerCondition;

    /// <summary>
    /// Battle rows for talent tier 1. Element 0 is a Type_TalentBattleAttr value and element 1 is
    /// the target attribute or character type. Element 2 is 0 for a percentage and any other value
    /// for a flat amount, and element 3 is the amount.
    /// </summary>
    private int[][] _talentBuff1Battle;

    /// <summary>
    /// Non-battle rows for tier 1, in [TalentNoBattleType, percent] form. GetTalentNoBattleData
    /// returns the first row whose type matches.
    /// </summary>
    private int[][] _talentBuff1NotBattle;

    /// <summary>
    /// Tiers 2 to 4 use the same row layouts as tier 1. Only one battle tier is active at a time,
    /// chosen by GetTalentBuffActiveFlag.
    /// </summary>
    private int[][] _talentBuff2Battle;

    private int[][] _talentBuff2NotBattle;

    private int[][] _talentBuff3Battle;

    private int[][] _talentBuff3NotBattle;

    private int[][] _talentBuff4Battle;

    private int[][] _talentBuff4NotBattle;

    /// <summary>
    /// Current HP. It can be above the computed maximum, and the display helpers clamp it for
    /// output.
    /// </summary>
    private int _curHpValue;

    private int _curMpValue;

    /// <summary>
    /// Experience gathered toward the next level. AddExp subtracts each level's cost as levels are
    /// gained.
    /// </summary>
    private long _curExpValue;

    /// <summary>
    /// Cache of the coloured name. Every read of NameContainColor rebuilds it.
    /// </summary>
    private string nameContainColor;

    /// <summary>
    /// Cultivation totals, built up only through AddCultivateValue. GetAttrValueByAttrType adds
    /// each one as a flat bonus to its matching attribute.
    /// </summary>
    private int _hpCultivateValue;

    private int _mpCultivateValue;

    private int _atkCultivateValue;

    private int _defCultivateValue;

    private int _mAtkCultivateValue;

    private int _mDefCultivateValue;

    /// <summary>
    /// Four model scale factors in the order UI, home, general, elite. An array of any other length
    /// makes both scale getters return 1.
    /// </summary>
    private float[] _scaleRate;

    /// <summary>
    /// Names of the animation widget docks for this species, from column 26.
    /// </summary>
    private string[] _petWidgetDockName;

    #endregion 成员变量初始化

    /// <summary>
    /// Backing field for Position_Pet. Assign through the property so its state side effects run.
    /// </summary>
    private Position_Pet position_Pet;

    /// <summary>
    /// Changed only by ChangePetWorkState. GetPetsByState filters on this field.
    /// </summary>
    private Pet_STATE curState;

    /// <summary>
    /// Set to true by the laze timer's callback or directly by ChangePetWorkState when the laze
    /// time has already passed.
    /// </summary>
    private bool isLazing;

    /// <summary>
    /// Null while no work timer is running. The timeout callback removes the timer and sets this
    /// back to null, so the next SetTime_WorkState registers a fresh timer.
    /// </summary>
    private MyTimeManager.MyTime myTime_WorkState;

    /// <summary>
    /// Handled the same way as the work timer, but for the moment the pet starts lazing.
    /// </summary>
    private MyTimeManager.MyTime myTime_LazeStart;

    /// <summary>
    /// Set only by the first constructor and by the PetOwner setter.
    /// </summary>
    private Role petOwner;
    /// <summary>
    /// Set by ChangePetWorkState when the work end time is absent or already past. Also set by the
    /// work timer's callback, and cleared whenever a new work timer is armed.
    /// </summary>
    public bool isWorkOver;

    /// <summary>
    /// Key into cultivateMaxTypes that picks the cultivation-limit row. InitPet overwrites this
    /// default with the species value.
    /// </summary>
    private int curCultivateType = 1;

    /// <summary>
    /// A value of 2 enables laze timers in ChangePetWorkState and lets the laze callback put the
    /// pet to sleep in FriendPetHome.
    /// </summary>
    private int petTag = 1;

    private int[] lvLimitOfPos = new int[] { 30, 40, 50, 60, 70, 80 };

    /// <summary>
    /// Three lineup slots. isInLineUp checks the slot chosen by the current team size, and any
    /// nonzero value counts as in the lineup.
    /// </summary>
    private int[] _lineupPos = new int[3];

    private int[] _lineupPosSave = new int[3];


    //已拥有的装备列表--------------------
    public static List<Pet_Equip> equipListDressed;

    //空闲装备列表--------------------------------
    public static List<Pet_Equip> _freeEquipList;


    #region 属性信息文件初始化
    //编号
    private static int[] _numbers;

    //图集名
    private static string[] _iconPaths;

    //图集Sprite名
    private static string[] _names;

    //精灵模型路径
    private static string[] _modelPaths;

    //模型预设的WidgetNum
    private static int[][] _widgetNums;

    //宠物类型编号
    private static int[] _types;

    //元素属性编号
    private static int[][][] _elementAttrs;

    //星级
    private static int[] _starLevels;

    //力量成长星级
    private static int[] _forceLvUpStars;

    //体质成长星级
    private static int[] _bodyLvUpStars;

    //强度成长星级
    private static int[] _quickLvUpStars;

    //敏捷成长星级
    private static int[] _strongLvUpStars;

    //魔力成长星级
    private static int[] _magicLvUpStars;

    //天赋技能
    private static int[] _talentSkills;

    //默认招式
    private static int[][][] _nativelySkillIds;

    //技能孔数据配置
    private static int[][] _skillMValues;

    //获得物品数据信息
    private static string[] _goodDataStrs;

    //获得概率
    private static string[] _goodsGetRates;

    //阴影半径
    private static int[] _shadowRadius;

    //可学会技能的编号
    private static int[][] _canStudySkillNums;

    //暴击
    private static int[] _crits;

    /// <summary>
    /// Column 21 of the pet section. InitPet copies it into _vertigoImmunity.
    /// </summary>
    private static int[] _sleepImmunities;

    /// <summary>
    /// Column 23 of the pet section, read after petrification.
    /// </summary>
    private static int[] _poisionImmunities;

    /// <summary>
    /// Column 22 of the pet section.
    /// </summary>
    private static int[] _petrificationImmunities;

    /// <summary>
    /// Column 24 of the pet section.
    /// </summary>
    private static int[] _chaosImmunities;

    //宠物模型在各个界面上显示的大小比例
    private static float[][] _scaleRates;

    //宠物动画附加组件名称
    private static string[][] _petWidgetDockNames;

    //宠物培养方式类型
    private static int[] cultivateTypes;

    //宠物模型类型
    private static int[] petModelTypes;

    /// <summary>
    /// Column 27 of the pet section. GetPetActionOnUI returns it by species number.
    /// </summary>
    private static string[] _petActions;

    //资质数值
    private static int[] _aptitudeData;

    //资质加成
    private static string[][] _petAptitudeAddRates;

    //生命培养类型
    private static int[] _cultivateAttrTypes;

    //培养名称
    private static string[] _cultivateNames;

    //培养类型
    private static int[][] _cultivateValues;

    //不同培养类型产生的属性增益
    private static int[][] _cultivateMaxValues;

    /// <summary>
    /// Keys from column 0 of the cultivation-limit section. The position of curCultivateType in
    /// this array selects the matching row in each of the six *CultivateDatas tables.
    /// </summary>
    private static int[] cultivateMaxTypes;

    /// <summary>
    /// Rows of [base, per level] floats. GetCultivateMaxByType returns base + perLevel × (PetLv −
    /// 1). For example, [100, 12] at level 11 gives 100 + 120 = 220.
    /// </summary>
    private static float[][] hpCultivateDatas;

    /// <summary>
    /// MP limits, in the same [base, per level] layout as the HP rows.
    /// </summary>
    private static float[][] mpCultivateDatas;

    /// <summary>
    /// Physical attack limits, in the same [base, per level] layout.
    /// </summary>
    private static float[][] atkCultivateDatas;

    /// <summary>
    /// Physical defense limits, in the same [base, per level] layout.
    /// </summary>
    private static float[][] defCultivateDatas;

    /// <summary>
    /// Magic defense limits, read from column 6 of the cultivation-limit section.
    /// </summary>
    private static float[][] magicDefCultivateDatas;

    /// <summary>
    /// Magic attack limits, read from column 5 of the cultivation-limit section.
    /// </summary>
    private static float[][] magicAtkCultivateDatas;

    //--指定等级显示
    private static int[] _leftValues;

    /// <summary>
    /// Upper bound of each cultivation-cost band. A negative value leaves the band open-ended in
    /// GetCultivateSpend.
    /// </summary>
    private static int[] _rightValues;

    /// <summary>
    /// Cost rows matched by position to the left and right bounds. GetCultivateSpend returns
    /// element 1 of the matching row.
    /// </summary>
    private static int[][] _cultivateSpends;

    //宠物技能格解锁条件配置 (用配星来控制开锁)
    private static int[] delockSkillBoxStarLevelDatas;

    //宠物技能格开启条件数据
    private static int[][][] delockSkillBoxConditionDatas;

    //宠物种族
    private static int[] _petTypeNums;

    /// <summary>
    /// Race names, parallel by position to _petTypeNums.
    /// </summary>
    private static string[] _petTypeNames;


    //宠物性格编号
    private static int[] _petNatureNums;

    //宠物性格名字
    private static string[] _petNatureNames;

    //宠物性格基础加成
    private static float[][][] _petNatureAttrDatas;


    //资质级别数据
    private static int[] _aptitudeLevels;

    //产生普通材料级别的几率值
    private static int[] _generalRates;

    //产生高级材料级别的几率值
    private static int[] _higherRates;


    //宠物天赋技能数据
    private static int[] _talentSkillNumDatas;

    /// <summary>
    /// Talent names, parallel by position to _talentSkillNumDatas.
    /// </summary>
    private static string[] _talentSkillNameDatas;

    //天赋技能图标路径
    private static string[] _talentSkillIconPaths;

    //天赋技能激活条件
    private static int[] _talentBuff2ActiveConditionDatas;

    /// <summary>
    /// Tier-3 condition pairs from column 4 of the talent section, split on ",".
    /// </summary>
    private static int[][] _talentBuff3ActiveConditionDatas;

    //触发激活条件
    private static int[] _triggerConditions;

    /// <summary>
    /// Raw tier strings in "battle#notBattle" form. Each half holds "|"-separated rows of
    /// ","-separated ints, and DealWithTalentAttr parses them for the pet's own talent.
    /// </summary>
    private static string[] _talentSkillBuff1Datas;

    /// <summary>
    /// Raw strings for tiers 2 to 4, in the same "#" form as tier 1.
    /// </summary>
    private static string[] _talentSkillBuff2Datas;

    private static string[] _talentSkillBuff3Datas;

    private static string[] _talentSkillBuff4Datas;


    /// <summary>
    /// Talent text for the pet screen. GetTalentDescByPetNum replaces the "Ⅱ#" and "Ⅲ#" markers in
    /// it with activation labels.
    /// </summary>
    private static string[] _talentSkillNotesInPetUI;
    /// <summary>
    /// Talent text shown on other screens, returned without any marker replacement.
    /// </summary>
    private static string[] _talentSkillNotesInOtherUI;

    /// <summary>
    /// Column 12 of the talent section.
    /// </summary>
    private static string[] _talentSkillNotesOthers;
    #endregion 基础属性文件及宠物培养初始化

    /// <summary>
    /// Used by GetSinglePetFromJsonData. Every field keeps its default until SetPetJsonData fills
    /// the object.
    /// </summary>
    public Pet()
    {
    }


    //玩家背包的宠物数据初始化.
    public Pet(Role role, JSONObject initPetData)
    {
        // Builds an owned pet from a server row, reading slots by fixed index up to slot 28.
        // Aptitudes (slots 15 to 19) are stored before InitPet runs, because InitPet derives every
        // stat's growth pair from those aptitudes. InitPet also recreates the skill and equipment
        // box lists, so boxes can only be filled after it.
        SpriteType = SPRITE_TYPE.TYPE_Pet;
        petOwner = role;
        Id = initPetData[0];
        Number = initPetData[1];
        PetNick = initPetData[2];
        // A nature number missing from the table leaves the name empty, the number 0 and the
        // nature rows null, so it adds no growth.
        initPetNatureInfo(initPetData[3]);
        CurExpValue = initPetData[4];
        PetLv = initPetData[5];

        CurHpValue = initPetData[6];
        CurMpValue = initPetData[7];
        AttrPointValue = initPetData[8];

        // Slots 9 to 13 hold the allocated points for force, physique, strength, agility and
        // magic, in that order.
        _forceAddPointValue = (int)initPetData[9];
        _physiqueAddPointValue = (int)initPetData[10];
        _strengthAddPointValue = (int)initPetData[11];
        _agilityAddPointValue = (int)initPetData[12];
        _magicAddPointValue = (int)initPetData[13];

        // Assigning through the property runs its side effects. A bag position sets the state to
        // Stand, and a store position clears the lineup and sets the state to Free.
        Position_Pet = (Position_Pet)(int)initPetData[14];

        _forceAptitude = initPetData[15];
        _physiqueAptitude = initPetData[16];
        _strengthAptitude = initPetData[17];
        _agilityAptitude = initPetData[18];
        _magicAptitude = initPetData[19];

        // AddCultivateValue adds to the existing value. On a new instance every total starts at 0,
        // so the result equals the stored server value.
        AddCultivateValue(TYPE_CultivateAttr.Cultivate_HP, initPetData[20]);
        AddCultivateValue(TYPE_CultivateAttr.Cultivate_Mp, initPetData[21]);
        AddCultivateValue(TYPE_CultivateAttr.Cultivate_Attack, initPetData[22]);
        AddCultivateValue(TYPE_CultivateAttr.Cultivate_Def, initPetData[23]);
        AddCultivateValue(TYPE_CultivateAttr.Cultivate_MagicAtk, initPetData[24]);
        AddCultivateValue(TYPE_CultivateAttr.Cultivate_MagicDef, initPetData[25]);

        // Loads the species row for Number, including names, tables, growth pairs and fresh box
        // lists. An unknown number leaves the lists unset.
        InitPet(Number);

        //解锁技能格及技能装备
        var skillData = initPetData[26];
        var skillId = 0;
        // The first skillData.Count boxes are unlocked and dressed with the listed stone ids, and
        // the rest are locked, overriding what the unlock table set. For example, three ids across
        // eight boxes unlock boxes 0 to 2 and raise _skillBoxAmountUnlock by 3.
        for (var i = 0; i < _skillBoxList.Count; i++)
        {
            var skillBox = _skillBoxList[i];
            if (i < skillData.Count)
            {
                skillBox.isLock = false;
                skillId = skillData[i];
                skillBox.DressStone(role, skillId, 0);
                _skillBoxAmountUnlock++;
            }
            else
            {
                skillBox.isLock = true;
            }
            // Storing the local variable back into the list keeps the list element in step, which
            // matters if PetSkillBox is a value type.
            _skillBoxList[i] = skillBox;
        }

        // Slot 27 lists worn equipment ids. Box i+1 opens and wears id i, boxes past the list stay
        // closed, and ids beyond the sixth are not read.
        var equipmentData = initPetData[27];
        var petEquipId = 0;
        PetEquipBox petEquipBox = null;
        for (var i = 0; i < 6; i++)
        {
            //第几个装备栏 和初始穿戴的装备
            petEquipBox = new PetEquipBox(i + 1, role);
            if (i < equipmentData.Count)
            {
                petEquipId = equipmentData[i];
                petEquipBox.DressEquip(petEquipId, role);
                petEquipBox.isBoxOpen = true;
            }
            else
            {
                petEquipBox.isBoxOpen = false;
            }
            _petEquipBoxList.Add(petEquipBox);
        }

        var stateValue = (int)initPetData[28];
        var state = (Pet_STATE)stateValue;
    }


    //用创建宠物
    // 0 = Id, 1=number, 2=PetLv, 3=attrPointValue, 4=petNatureNum, 5=ArrAptitude
    public Pet(JSONObject addPetData, Role role)
    {
        // Builds a newly obtained pet. Beyond the slots listed above, slot 6 holds cultivation
        // values, 7 the number of unlocked boxes, 8 a stone id and 9 a stone level. As in the
        // other constructor, aptitudes are set before InitPet so the growth pairs use them. A null
        // role returns early, leaving the unlock table's box states and no equipment boxes.
        SpriteType = SPRITE_TYPE.TYPE_Pet;
        Id = addPetData[0];
        Number = addPetData[1];
        PetLv = addPetData[2];
        _attrPointValue = addPetData[3];

        PetNick = Name;
        initPetNatureInfo(addPetData[4]);
        CurExpValue = 0;
        // Going through the property sets the state to Stand.
        Position_Pet = Position_Pet.Position_InBag;
        var addPetAptitudeArr = addPetData[5];
        _forceAptitude = addPetAptitudeArr[0];
        _physiqueAptitude = addPetAptitudeArr[1];
        _strengthAptitude = addPetAptitudeArr[2];
        _agilityAptitude = addPetAptitudeArr[3];
        _magicAptitude = addPetAptitudeArr[4];

        //根据星级加载模型
        InitPet(Number);

        //满
        CurHpValue = GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP);
        CurMpValue = GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP);

        //捕获时初始化培养攻
        var addPetCultivateArr = addPetData[6];
        // Position i is cast directly to TYPE_CultivateAttr, so entries must follow that enum's
        // numeric order starting at 0. A value that matches no case is ignored by
        // AddCultivateValue's default branch, and a null array is skipped.
        for (var i = 0; addPetCultivateArr != null && i < addPetCultivateArr.Count; i++)
        {
            AddCultivateValue((TYPE_CultivateAttr)i, addPetCultivateArr[i]);
        }
        var unlockAmount = addPetData[7];

        if (role == null)
        {
            return;
        }
        //解锁技能格
        var skillId = 0;
        // The first unlockAmount boxes are unlocked and dressed with stone id 0 plus this pet's
        // Id; the rest are locked.
        for (var i = 0; i < _skillBoxList.Count; i++)
        {
            var petSkillbox = _skillBoxList[i];
            if (i < unlockAmount)
            {
                petSkillbox.isLock = false;
                skillId = 0;
                petSkillbox.DressStone(role, skillId, Id);
                _skillBoxAmountUnlock++;
            }
            else
            {
                petSkillbox.isLock = true;
            }
            _skillBoxList[i] = petSkillbox;
        }

        //宠物获取 - Pet 添加技能 - 添加
        var equipId_Dress = 0; var indexSkillBox = 0;
        var petEquipmentStoneLv = 0;

        // A stone built from slots 8 and 9 is tied to this pet and placed in box 0. This happens
        // whatever lock state the loop above gave that box.
        equipId_Dress = addPetData[8];
        petEquipmentStoneLv = addPetData[9];
        var petSkillStone = new Pet_SkillStone(petEquipmentStoneLv);
        petSkillStone.SetStoneLv(1);
        petSkillStone.SetOwnPetId(role, Id);
        petSkillStone.SetStoneId(equipId_Dress);
        var skillBox = _skillBoxList[indexSkillBox];
        skillBox.DressStone(role, petSkillStone, true);
        _skillBoxList[indexSkillBox] = skillBox;


        //装备栏
        PetEquipBox petEquipBox = null;
        // Six empty equipment boxes are created, with boxes 1 to 3 open and 4 to 6 closed.
        for (var i = 0; i < 6; i++)
        {
            //第几个装备栏 和初始穿戴的装备
            petEquipBox = new PetEquipBox(i + 1, role);
            if (i < 3)
            {
                petEquipBox.isBoxOpen = true;
            }
            else
            {
                petEquipBox.isBoxOpen = false;
            }
            _petEquipBoxList.Add(petEquipBox);
        }
    }

    /// <summary>
    /// Level cap. AddExp stops levelling here and clamps the leftover experience.
    /// </summary>
    public int MaxPetLv { get { return 70; } }

    #region  获取|设置 宠物的属性值

    public string PetNick
    {
        get
        {
            // The species name is shown until a non-empty nickname is stored.
            return string.IsNullOrEmpty(_petNick) ? Name : _petNick;
        }
        set
        {
            _petNick = value;
        }
    }

    public int PetNatureNum
    {
        get
        {
            return _petNatureNum;
        }
    }

    public string PetNatureName
    {
        get
        {
            return _petNatureName;
        }
    }

    public float[][] PetNatureAttrs
    {
        get
        {
            return _petNatureAttr;
        }
    }

    public string IconPath
    {
        get
        {
            return _iconPath;
        }
    }

    public string PetTypeName
    {
        get
        {
            // Returns an empty string when no race name was resolved, so callers never receive
            // null.
            return _petTypeName == null ? string.Empty : _petTypeName;
        }
    }

    public int PetTypeNum
    {
        get
        {
            return _petTypeNum;
        }
    }

    public int[][] ElementAttr
    {
        get
        {
            return _elementAttr;
        }
    }

    public int StarLevel
    {
        get
        {
            return _starLevel;
        }
    }

    public int ForceStarLevel
    {
        get
        {
            return _forceStarLevel;
        }
    }

    public int PhysiqueStarLevel
    {
        get
        {
            return _physiqueStarLevel;
        }
    }

    public int StrengthStarLevel
    {
        get
        {
            return _strengthStarLeve;
        }
    }

    public int AgilityStarLevel
    {
        get
        {
            return _agilityStarLevel;
        }
    }

    public int MagicStarLevel
    {
        get
        {
            return _magicStarLevel;
        }
    }

    public int TalentSkill
    {
        get
        {
            return _talentSkillNum;
        }
    }

    public int[][] SkillBornInfo
    {
        get
        {
            return _skillBornInfo;
        }
    }

    public int SkillBoxAmountUnlock
    {
        get
        {
            return _skillBoxAmountUnlock;
        }
    }

    public int[] SkillMValue
    {
        get
        {
            return _skillMValue;
        }
    }

    public int[][] GoodsGeneralDatas
    {
        get
        {
            return _goodsGeneralDatas;
        }
    }

    public int[][] GoodsEliteDatas
    {
        get
        {
            return _goodsEliteDatas;
        }
    }

    public int[] GoodsGeneralRates
    {
        get
        {
            return _goodsGeneralRates;
        }
    }

    public int[] GoodsEliteRates
    {
        get
        {
            return _goodsEliteRates;
        }
    }

    public int IconAppreciateNum
    {
        get
        {
            return _iconAppreciateNum;
        }
    }

    public int[][] ComposeCondition
    {
        get
        {
            return _composeCondition;
        }
    }

    public int[] CanStudySkillNum
    {
        get
        {
            return _canStudySkillNum;
        }
    }

    public int Crit
    {
        get
        {
            return _crit;
        }
    }

    public int VertigoImmunity
    {
        get
        {
            return _vertigoImmunity;
        }
    }

    public int PoisionImmunity
    {
        get
        {
            return _poisionImmunity;
        }
    }

    public int PetrificationImmunity
    {
        get
        {
            return _petrificationImmunity;
        }
    }

    public int ChaosImmunity
    {
        get
        {
            return _chaosImmunity;
        }
    }

    public int PetLv
    {
        get
        {
            // Level formulas elsewhere use PetLv − 1. Reporting 0 as 1 makes an unset level give
            // base values rather than negative growth terms.
            return _petLv == 0 ? 1 : _petLv;
        }
        set
        {
            _petLv = value;
        }
    }

    public int ForceAptitude
    {
        get
        {
            return _forceAptitude;
        }
    }

    public int PhysiqueAptitude
    {
        get
        {
            return _physiqueAptitude;
        }
    }

    public int StrengthAptitude
    {
        get
        {
            return _strengthAptitude;
        }
    }

    public int AgilityAptitude
    {
        get
        {
            return _agilityAptitude;
        }
    }

    public int MagicAptitude
    {
        get
        {
            return _magicAptitude;
        }
    }

    public float[] ForceCharacterValue
    {
        get
        {
            return _forceCharacterValue;
        }
    }

    public float[] PhysiqueCharacterValue
    {
        get
        {
            return _physiqueCharacterValue;
        }
    }

    public float[] StrengthCharacterValue
    {
        get
        {
            return _strengthCharacterValue;
        }
    }

    public float[] AgilityCharacterValue
    {
        get
        {
            return _agilityCharacterValue;
        }
    }

    public float[] MagicCharacterValue
    {
        get
        {
            return _magicCharacterValue;
        }
    }

    public float ForceAddPointValue
    {
        get
        {
            return _forceAddPointValue;
        }
    }

    public float PhysiqueAddPointValue
    {
        get
        {
            return _physiqueAddPointValue;
        }
    }

    public float StrengthAddPointValue
    {
        get
        {
            return _strengthAddPointValue;
        }
    }

    public float AgilityAddPointValue
    {
        get
        {
            return _agilityAddPointValue;
        }
    }

    public float MagicAddPointValue
    {
        get
        {
            return _magicAddPointValue;
        }
    }


    /// <summary>
    /// Clamps the shown current value to the computed maximum. For example, 1200 HP against a 1000
    /// maximum displays "1000/1000".
    /// </summary>
    public string GetHpStr()
    {
        var hpMax = GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP);
        return string.Format("{0}/{1}", _curHpValue > hpMax ? hpMax : _curHpValue, hpMax);
    }
    /// <summary>
    /// Integer percentage of the clamped current HP. For example, 250 of 1000 gives 25, and the
    /// result is truncated, not rounded.
    /// </summary>
    public int GetPercentOfHp()
    {
        float valueMax = GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP);
        float curValue = _curHpValue > valueMax ? valueMax : _curHpValue;
        return (int)(curValue / valueMax * 100f);
    }

    /// <summary>
    /// Same clamping as GetHpStr, applied to MP.
    /// </summary>
    public string GetMpStr()
    {
        var mpMax = GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP);
        return string.Format("{0}/{1}", _curMpValue > mpMax ? mpMax : _curMpValue, mpMax);
    }

    /// <summary>
    /// Same clamping and truncation as GetPercentOfHp, applied to MP.
    /// </summary>
    public int GetPercentOfMp()
    {
        float valueMax = GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP);
        float curValue = _curMpValue > valueMax ? valueMax : _curMpValue;
        return (int)(curValue / valueMax * 100f);
    }

    /// <summary>
    /// Adds the five allocation totals as floats and truncates the sum once at the end.
    /// </summary>
    public int GetHaveAddedPointAmount()
    {
        return (int)(_agilityAddPointValue + _forceAddPointValue
            + _physiqueAddPointValue + _magicAddPointValue
            + _strengthAddPointValue);
    }

    /// <summary>
    /// Zeroes the allocation only. AttrPointValue is not changed here.
    /// </summary>
    public void ResetAddedPoint()
    {
        _agilityAddPointValue = 0;
        _forceAddPointValue = 0;
        _physiqueAddPointValue = 0;
        _magicAddPointValue = 0;
        _strengthAddPointValue = 0;
    }

    #endregion

    public string GetMethod
    {
        get
        {
            return _getMethod;
        }
    }

    public string SimpleIntroduce
    {
        get
        {
            return _simpleIntroduce;
        }
    }

    public int AttrPointValue
    {
        get
        {
            return _attrPointValue;
        }
        set
        {
            _attrPointValue = value;
        }
    }

    public int PetEquipAmount
    {
        get
        {
            return _petEquipAmount;
        }
    }

    public int[] WidgetNum
    {
        get
        {
            return _widgetNum;
        }
    }

    public int ModelType
    {
        get
        {
            return modelType;
        }
    }

    //天赋技能名.
    public string TalentSkillName
    {
        get
        {
            return _talentSkillName;
        }
    }

    public string TalentSkillIcon
    {
        get
        {
            return _talentSkillIcon;
        }
    }

    #region 属性
    public int CurHpValue
    {
        get
        {
            return _curHpValue;
        }

        set
        {
            _curHpValue = value;
        }
    }

    public int CurMpValue
    {
        get
        {
            return _curMpValue;
        }

        set
        {
            _curMpValue = value;
        }
    }

    public long CurExpValue
    {
        get
        {
            return _curExpValue;
        }

        set
        {
            _curExpValue = value;
        }
    }

    public string NameContainColor
    {
        get
        {
            // Each read recomputes the colour from the current aptitude sum, so aptitude changes
            // show up without calling InitPet again.
            return nameContainColor = GetNameContainColor();
        }
    }

    public int CurCultivateType
    {
        get
        {
            return curCultivateType;
        }
    }

    public string[] PetWidgetDockName
    {
        get
        {
            return _petWidgetDockName;
        }
    }
    #endregion


    // 属性
    public Position_Pet Position_Pet
    {
        get
        {
            return position_Pet;
        }
        // Only the bag and store positions have side effects. Both call ChangePetWorkState with no
        // times, and since Stand and Free are not work states, only curState changes. The store
        // branch also replaces the lineup with a zero-filled array.
        set
        {
            position_Pet = value;
            if (value == Position_Pet.Position_InBag)
            {
                ChangePetWorkState(Pet_STATE.STATUS_Stand);
            
            }
            else if (value == Position_Pet.Position_InStore)
            {
                _lineupPos = new int[3];
                ChangePetWorkState(Pet_STATE.State_Free);
            }
        }
    }

    public string PetAction { get; set; }

    public Pet_STATE CurState
    {
        get
        {
            return curState;
        }
    }

    /// <summary>
    /// Returns a label only for the four work states (explore, train, work, plant). Every other
    /// state gives an empty string.
    /// </summary>
    public string GetWorkName(Pet_STATE state)
    {
        string str = string.Empty;
        switch (state)
        {
            case Pet_STATE.State_Explore:
                str = "探险";
                break;
            case Pet_STATE.State_Train:
                str = "训练";
                break;
            case Pet_STATE.State_Work:
                str = "打工";
                break;
            case Pet_STATE.State_Plant:
                str = "种植";
                break;
            default:
                break;
        }
        return str;
    }

    public bool IsLazing
    {
        get
        {
            return isLazing;
        }
        set
        {
            isLazing = value;
        }
    }

    public MyTimeManager.MyTime MyTime_WorkState
    {
        get
        {
            return myTime_WorkState;
        }
        set
        {
            myTime_WorkState = value;
        }
    }

    public MyTimeManager.MyTime MyTime_LazeStart
    {
        get
        {
            return myTime_LazeStart;
        }
    }

    /// <summary>
    /// Takes a time in seconds, as ChangePetWorkState divides milliseconds by 1000. Zero or a
    /// negative value is ignored. The first call creates and registers the timer, and later calls
    /// reset that same timer.
    /// </summary>
    public void SetTime_LazeStart(long time)
    {
        if (0 >= time)
        {
            return;
        }
        if (myTime_LazeStart == null)
        {
            myTime_LazeStart = new MyTimeManager.MyTime(time, null, 0);
            myTime_LazeStart.Listener_TimeOut = new MyGameListener(0, "开始偷懒", this);
            MyTimeManager.GetInstance().AddTime(myTime_LazeStart);
        }
        else
        {
            myTime_LazeStart.SetMyTime(time, 0);
        }
    }

    /// <summary>
    /// Arming a work timer clears isWorkOver first, so the flag returns to true only when the timer
    /// fires or a later state change finds the end time already past.
    /// </summary>
    public void SetTime_WorkState(long time)
    {
        if (time <= 0)
        {
            return;
        }
        isWorkOver = false;
        if (myTime_WorkState == null)
        {
            myTime_WorkState = new MyTimeManager.MyTime(time, null, 0);
            myTime_WorkState.Listener_TimeOut = new MyGameListener(0, "工作状态时间到", this);
            MyTimeManager.GetInstance().AddTime(myTime_WorkState);
            
        }
        else
        {
            myTime_WorkState.SetMyTime(time, 0);
        }
    }

    /// <summary>
    /// Timer callback shared by both pet timers. strData tells them apart, and objEx carries the
    /// Pet the timer was created for.
    /// </summary>
    private class MyGameListener : GameListener
    {
        public MyGameListener(int act, string strData, System.Object objEx)
            : base(act, strData, objEx)
        {

        }

        public override void callBack(int act, string strData, System.Object objEx)
        {
            // Removes the expired timer and nulls the field, so a later SetTime_WorkState creates
            // a new timer rather than reusing one already removed.
            if ("工作状态时间到".Equals(strData))
            {
                var curPet = (Pet)objEx;
                MyTimeManager.GetInstance().RemoveTime(curPet.myTime_WorkState);
                curPet.myTime_WorkState = null;
				curPet.isWorkOver = true;
                if (FriendPetHome.isActive && PetHome.GetCurEnterPetHomeType() == 2)
                {
                }

                // For a planting pet in a loaded farm, finds the land whose planter id matches
                // this pet and redraws its crop. The same index i is used for farmLands and the
                // building's pickables, so the two lists must line up.
                if (curPet.CurState == Pet_STATE.State_Plant
                    && PetHome.curEnterPetHome != null
                        && PetHome.curEnterPetHome.PetFarm != null
                        && PetHome.curEnterPetHome.PetFarm.farmLands != null)
                {
                    var farmLands = PetHome.curEnterPetHome.PetFarm.farmLands;
                    for (var i = 0; i < farmLands.Count; i++)
                    {
                        if (farmLands[i].CurPlanter != null && farmLands[i].CurPlanterId == curPet.Id)
                        {
                            var index = Sdk.Tools.getIndexByInt(
                                PetHome.numArr_Building,
                                PetHome.curEnterPetHome.PetFarm.BuildingNum);
                            var pickables = PetHome.homeBuildingGroups[index];
                            PetFarmUI.ClearCrop(pickables[i].transform);
                            PetFarmUI.PlantCrop(
                                farmLands[i].CurCrop,
                                pickables[i].transform,
                                farmLands[i].LandCropPos, true);
                            break;
                        }
                    }
                }
            }
            else if ("开始偷懒".Equals(strData))
            {
                // Marks the pet as lazing and retires the timer. Inside a friend's home, a pet
                // tagged 2 is also shown as sleeping.
                var objectEx = (Pet)objEx;
                objectEx.isLazing = true;
                MyTimeManager.GetInstance().RemoveTime(objectEx.myTime_LazeStart);
                objectEx.myTime_LazeStart = null;

                if (FriendPetHome.isActive && objectEx.PetTag == 2)
                {
                    FriendPetHome.PetSleep(objectEx);
                }
            }
        }
    }

    /// <summary>
    /// Values 21 to 24 are the work states that ChangePetWorkState times. STATUS_NONE is the "any
    /// state" filter in GetPetsByState.
    /// </summary>
    public enum Pet_STATE : byte
    {
        STATUS_NONE = 9,
        STATUS_Stand = 10,
        STATUS_Riding = 11,
        STATUS_Fight = 12,
        State_Free = 20,
        State_Train = 21,
        State_Work = 22,
        State_Explore = 23,
        State_Plant = 24,
    }


    public int PetTag
    {
        get
        {
            return petTag;
        }
        set
        {
            petTag = value;
        }
    }


    //获取宠物状态列表
    public static List<Pet> GetPetsByState(Role role, Position_Pet petPosition, Pet_STATE petState = Pet_STATE.STATUS_NONE)
    {
        // Returns null, not an empty list, when the role, its pets or any match is missing. With
        // the default STATUS_NONE, every pet at the position is included whatever its state.
        List<Pet> list = null;
        if (role != null && role.Pets != null)
        {
            Pet curPet = null;
            for (var i = 0; i < role.Pets.Count; i++)
            {
                curPet = role.Pets[i];
                if (curPet != null && curPet.Position_Pet == petPosition)
                {
                    if (petState != Pet_STATE.STATUS_NONE)
                    {
                        if (curPet.curState == petState)
                        {
                            if (list == null)
                            {
                                list = new List<Pet>();
                            }
                            list.Add(curPet);
                        }
                    }
                    else
                    {
                        if (list == null)
                        {
                            list = new List<Pet>();
                        }
                        list.Add(curPet);
                    }
                }
            }
        }

        return list;
    }

    //仅用于PetList 和 PetHomePet 两个类不用收藏也不用上下阵
    public void SetPetJsonData(JSONObject data, Role role = null)
    {
        // Expects a three-slot array: [0] the pet fields, [1] skill stone data and [2] equipment
        // data. Up to slot 25, obj uses the owned-pet layout. Slot 26 is the unlocked-box count
        // and slot 27 holds six equipment ids.
        var obj = data[0];
        var objArrSkills = data[1];
        var objArrEquips = data[2];


        List<Pet_Equip> equipmentList = new List<Pet_Equip>();
        List<Pet_SkillStone> skillList = new List<Pet_SkillStone>();

        for (var i = 0; objArrSkills != null && i < objArrSkills.Count; i++)
        {
            skillList.Add(new Pet_SkillStone(objArrSkills[i]));
        }
        for (var i = 0; objArrEquips != null && i < objArrEquips.Count; i++)
        {
            equipmentList.Add(new Pet_Equip(objArrEquips[i]));
        }

        Id = obj[0];
        Number = obj[1];
        // InitPet must come before the boxes are filled below, because it recreates both box
        // lists.
        InitPet(Number);
        PetNick = obj[2];
        _petNatureNum = obj[3];

        initPetNatureInfo(_petNatureNum);

        _curExpValue = obj[4];
        _petLv = obj[5];
        _curHpValue = obj[6];
        _curMpValue = obj[7];
        _attrPointValue = obj[8];
        _forceAddPointValue = (int)obj[9];
        _physiqueAddPointValue = (int)obj[10];
        _strengthAddPointValue = (int)obj[11];
        _agilityAddPointValue = (int)obj[12];
        _magicAddPointValue = (int)obj[13];
        // The property setter may change curState or clear the lineup, as described at the setter.
        Position_Pet = (Position_Pet)(int)obj[14];

        _forceAptitude = obj[15];
        _physiqueAptitude = obj[16];
        _strengthAptitude = obj[17];
        _agilityAptitude = obj[18];
        _magicAptitude = obj[19];

        AddCultivateValue(TYPE_CultivateAttr.Cultivate_HP, obj[20]);
        AddCultivateValue(TYPE_CultivateAttr.Cultivate_Mp, obj[21]);
        AddCultivateValue(TYPE_CultivateAttr.Cultivate_Attack, obj[22]);
        AddCultivateValue(TYPE_CultivateAttr.Cultivate_Def, obj[23]);
        AddCultivateValue(TYPE_CultivateAttr.Cultivate_MagicAtk, obj[24]);
        AddCultivateValue(TYPE_CultivateAttr.Cultivate_MagicDef, obj[25]);

        _skillBoxAmountUnlock = obj[26];
        // Without a role, the pet keeps InitPet's skill-box states and gets no equipment boxes.
        if (role == null)
        {
            return;
        }
        var equipmentStoneId = 0;
        // obj[27] must hold six ids. Each id is matched against the parsed equipment by Id, and a
        // box whose id has no match stays empty. Box open flags are not set here.
        for (var i = 0; i < 6; i++)
        {
            //第几个装备栏 和初始穿戴的装备
            var petEquipBox = new PetEquipBox(i + 1, role);
            equipmentStoneId = obj[27][i];
            for (var j = 0; j < equipmentList.Count; j++)
            {
                if (equipmentList[j].Id == equipmentStoneId)
                {
                    petEquipBox.DressEquip(role, equipmentList[j]);
                    break;
                }
            }
            _petEquipBoxList.Add(petEquipBox);
        }


        // Boxes below the unlock count are unlocked and take the stone at the same position, if
        // there is one. Stones past the unlock count are not dressed.
        for (var i = 0; _skillBoxList != null && i < _skillBoxList.Count; i++)
        {
            PetSkillBox skillBox = _skillBoxList[i];
            if (i < _skillBoxAmountUnlock)
            {
                skillBox.isLock = false;
                if (i < skillList.Count)
                {
                    skillBox.DressStone(role, skillList[i], false);
                }
            }
            else
            {
                skillBox.isLock = true;
            }
            _skillBoxList[i] = skillBox;
        }
  
    
    }

    /// <summary>
    /// A box counts as filled if it holds either a stone object or a nonzero stone id.
    /// </summary>
    public bool isHaveSkill()
    {
        for (var i = 0; i < _skillBoxList.Count; i++)
        {
            if (_skillBoxList[i].skillStone != null || _skillBoxList[i].stoneId != 0)
            {
                return true;
            }
        }

        return false;

    }

    /// <summary>
    /// A box counts as filled if it holds either an equipment object or a positive equipment id.
    /// </summary>
    public bool isHaveEquip()
    {
        for (var i = 0; i < _petEquipBoxList.Count; i++)
        {
            if (_petEquipBoxList[i].petEquip != null || _petEquipBoxList[i].petEquipId > 0)
            {
                return true;
            }
        }

        return false;

    }

    /// <summary>
    /// Maps the aptitude sum to a quality tier: below 50 gives 2, below 75 gives 3, below 100 gives
    /// 4, below 125 gives 5, otherwise 6. For example, a sum of 80 falls in tier 4. The trailing
    /// [-] closes the colour tag in the bracket markup these strings use.
    /// </summary>
    private string GetNameContainColor()
    {
        var color = string.Empty;
        int sumAptitude = GetAptitudeSum();
        var qual = 2;
        if (sumAptitude < 50)
        {
            qual = 2;
        }
        else if (sumAptitude < 75)
        {
            qual = 3;
        }
        else if (sumAptitude < 100)
        {
            qual = 4;
        }
        else if (sumAptitude < 125)
        {
            qual = 5;
        }
        else
        {
            qual = 6;
        }

        color = Equip_Com.GetColorByQualNum(qual);

        return string.Format(
            "{0}{1}[-]",
            color,
            Name);
    }

    public Role PetOwner
    {
        get
        {
            return petOwner;
        }
        set
        {
            petOwner = value;
        }
    }

    /// <summary>
    /// Work times are server epoch milliseconds. The remaining time is end minus server now,
    /// divided by 1000 into seconds. For example, an end 90,000 ms ahead arms a 90 s timer. A zero
    /// or past end time marks the work finished at once. Laze times apply only inside the pet home
    /// for pets tagged 2. Non-work states only record curState.
    /// </summary>
    public void ChangePetWorkState(Pet_STATE state, long workEndTime = 0, long lazeStartTime = 0)
    {
        this.curState = state;
        long milSeconds = 0;
        if (state == Pet_STATE.State_Explore
            || state == Pet_STATE.State_Plant
            || state == Pet_STATE.State_Train
            || state == Pet_STATE.State_Work)
        {
            if (workEndTime > 0)
            {
                milSeconds = Sdk.Tools.JavaTimeToUnityTime(workEndTime) - GameData.GetServerTime();
                if (milSeconds > 0)
                {
                    SetTime_WorkState(milSeconds / 1000);
                }
                else
                {
                    isWorkOver = true;
                }
            }
            else
            {
                isWorkOver = true;

            }
            if (Game.GetInstance().isInPetHome && petTag == 2)
            {
                if (lazeStartTime > 0)
                {
                    milSeconds = Sdk.Tools.JavaTimeToUnityTime(lazeStartTime) - GameData.GetServerTime();
                    if (0 < milSeconds)
                    {
                        SetTime_LazeStart(milSeconds / 1000);
                    }
                    else
                    {
                        isLazing = true;
                    }
                }
                else
                {
                    isLazing = true;
                }
            }
        }
    }

    /// <summary>
    /// The goods string is "general#elite", each half holding "|" rows of "," ints. The rate string
    /// uses the same "#" split over "," lists. A string with fewer than two parts leaves the
    /// earlier values in place.
    /// </summary>
    private void DealWithGoodsData(int petNum)
    {
        var dataRowIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);
        if (dataRowIndex <= -1)
        {
            return;
        }
        string[] strSplits = null;
        if (_goodDataStrs != null)
        {
            strSplits = Sdk.Tools.splitStr(_goodDataStrs[dataRowIndex], "#", false);
            if (strSplits != null && strSplits.Length >= 2)
            {
                if (strSplits[0] != null)
                {
                    _goodsGeneralDatas = Sdk.Tools.splitStrToIntArr2(strSplits[0], "|", ",", false);
                }
                if (strSplits[1] != null)
                {
                    _goodsEliteDatas = Sdk.Tools.splitStrToIntArr2(strSplits[1], "|", ",", false);
                }
            }
        }
        if (_goodsGetRates != null)
        {
            strSplits = Sdk.Tools.splitStr(_goodsGetRates[dataRowIndex], "#", false);
            if (strSplits != null && strSplits.Length >= 2)
            {
                if (strSplits[0] != null)
                {
                    _goodsGeneralRates = Sdk.Tools.splitStrToIntArr(strSplits[0], ",", false);
                }
                if (strSplits[1] != null)
                {
                    _goodsEliteRates = Sdk.Tools.splitStrToIntArr(strSplits[1], ",", false);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing if the species number is not found, not even box creation. Otherwise it copies
    /// the row, resolves the talent, builds growth pairs from the aptitudes the object holds at
    /// call time, and recreates both box lists.
    /// </summary>
    public void InitPet(int petNum)
    {
        var dataRowIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);
        if (dataRowIndex > -1)
        {
            _iconPath = _iconPaths[dataRowIndex];
            Name = _names[dataRowIndex];
            // The coloured name is computed here from whatever aptitudes are already stored.
            nameContainColor = GetNameContainColor();
            Number = petNum;
            _petTypeNum = _types[dataRowIndex];
            _petTypeName = GetTypeNameByTypeNum(PetTypeNum);
            _widgetNum = _widgetNums[dataRowIndex];
            Body = _modelPaths[dataRowIndex];
            _elementAttr = _elementAttrs[dataRowIndex];
            _starLevel = _starLevels[dataRowIndex];
            _forceStarLevel = _forceLvUpStars[dataRowIndex];
            _physiqueStarLevel = _bodyLvUpStars[dataRowIndex];
            // Strength reads the _strongLvUpStars column and agility reads the _quickLvUpStars
            // column, matching GetPetCharacterStarsByType.
            _strengthStarLeve = _strongLvUpStars[dataRowIndex];
            _agilityStarLevel = _quickLvUpStars[dataRowIndex];
            _magicStarLevel = _magicLvUpStars[dataRowIndex];
            _talentSkillNum = _talentSkills[dataRowIndex];

            // A talent number missing from the talent table leaves every talent field, including
            // the tier rows, as it was.
            var talentIndex = Sdk.Tools.getIndexByInt(_talentSkillNumDatas, TalentSkill);
            
            if (talentIndex > -1)
            {
                _talentSkillName = _talentSkillNameDatas[talentIndex];
                _talentSkillIcon = _talentSkillIconPaths[talentIndex];
                _talentBuff2ActiveCondition = _talentBuff2ActiveConditionDatas[talentIndex];
                _talentBuff3ActiveCondition = _talentBuff3ActiveConditionDatas[talentIndex];
                _talentTriggerCondition = _triggerConditions[talentIndex];
                DealWithTalentAttr(talentIndex);
            }
            _skillBornInfo = _nativelySkillIds[dataRowIndex];
            _skillMValue = _skillMValues[dataRowIndex];
            DealWithGoodsData(petNum);
            ShadowSize = _shadowRadius[dataRowIndex];
            _crit = _crits[dataRowIndex];
            _canStudySkillNum = _canStudySkillNums[dataRowIndex];
            _vertigoImmunity = _sleepImmunities[dataRowIndex];
            _poisionImmunity = _poisionImmunities[dataRowIndex];
            _petrificationImmunity = _petrificationImmunities[dataRowIndex];
            _chaosImmunity = _chaosImmunities[dataRowIndex];

            _scaleRate = _scaleRates[dataRowIndex];

            _petWidgetDockName = _petWidgetDockNames[dataRowIndex];
            curCultivateType = cultivateTypes[dataRowIndex];
            modelType = petModelTypes[dataRowIndex];

            SetFace(IconPath);

            // Each stat's growth pair depends on its aptitude and star level.
            // InCreaseAptitudeByType repeats this step for one stat when its aptitude changes.
            InitPetAddRateAttr(
                ForceAptitude,
                ForceStarLevel,
                TYPE_Character.Character_Force);
            InitPetAddRateAttr(
                PhysiqueAptitude,
                PhysiqueStarLevel,
                TYPE_Character.Character_Physique);
            InitPetAddRateAttr(
                StrengthAptitude,
                StrengthStarLevel,
                TYPE_Character.Character_Strength);
            InitPetAddRateAttr(
                AgilityAptitude,
                AgilityStarLevel,
                TYPE_Character.Character_Agility);
            InitPetAddRateAttr(
                MagicAptitude,
                MagicStarLevel,
                TYPE_Character.Character_Magic);
            // Box positions run from 1 to 8. The unlock table is indexed as [box][row], where the
            // row is the one whose star level equals StarLevel. A null cell leaves the box
            // unlocked; otherwise the box records its required number and amount.
            _skillBoxList = new List<PetSkillBox>();
            for (int i = 0; i < 8; i++)
            {
                var add = new PetSkillBox(i + 1);
                int starLevelIndex = Sdk.Tools.getIndexByInt(delockSkillBoxStarLevelDatas, StarLevel);
                if (dataRowIndex > -1)
                {
                    var unlockInfo = delockSkillBoxConditionDatas[i][starLevelIndex];
                    if (unlockInfo != null)
                    {
                        add.SetUnlockNeedNum(unlockInfo[0]);
                        add.SetUnlockNeedAmount(unlockInfo[1]);
                    }
                    else
                    {
                        add.isLock = false;//解锁
                    }
                }
                _skillBoxList.Add(add);
            }
            _petEquipBoxList = new List<PetEquipBox>();
        }
    }

    // 配置宠物的天赋技能数据
    public void DealWithTalentAttr(int talentIndex)
    {
        // Each tier string splits on "#" into battle and non-battle parts, and each part becomes
        // int rows. A null tier array is skipped, which leaves that tier's earlier rows.
        string[] strs;
        if (_talentSkillBuff1Datas != null)
        {
            var str = _talentSkillBuff1Datas[talentIndex];
            strs = Sdk.Tools.splitStr(str, "#", false);
            _talentBuff1Battle = Sdk.Tools.splitStrToIntArr2(strs[0], "|", ",", false);
            _talentBuff1NotBattle = Sdk.Tools.splitStrToIntArr2(strs[1], "|", ",", false);
        }

        if (_talentSkillBuff2Datas != null)
        {
            var str = _talentSkillBuff2Datas[talentIndex];
            strs = Sdk.Tools.splitStr(str, "#", false);
            _talentBuff2Battle = Sdk.Tools.splitStrToIntArr2(strs[0], "|", ",", false);
            _talentBuff2NotBattle = Sdk.Tools.splitStrToIntArr2(strs[1], "|", ",", false);
        }

        if (_talentSkillBuff3Datas != null)
        {
            var str = _talentSkillBuff3Datas[talentIndex];
            strs = Sdk.Tools.splitStr(str, "#", false);
            _talentBuff3Battle = Sdk.Tools.splitStrToIntArr2(strs[0], "|", ",", false);
            _talentBuff3NotBattle = Sdk.Tools.splitStrToIntArr2(strs[1], "|", ",", false);
        }

        if (_talentSkillBuff4Datas != null)
        {
            var str = _talentSkillBuff4Datas[talentIndex];
            strs = Sdk.Tools.splitStr(str, "#", false);
            _talentBuff4Battle = Sdk.Tools.splitStrToIntArr2(strs[0], "|", ",", false);
            _talentBuff4NotBattle = Sdk.Tools.splitStrToIntArr2(strs[1], "|", ",", false);
        }
    }

    /// <summary>
    /// 出战天赋效果类型
    /// </summary>
    public enum Type_TalentBattleAttr
    {
        /// <summary>宠物自身属性加成</summary>
        Type_AddPetSelfAttr = 1,

        //宠物技能消费减少
        Type_ReducePetSkillSpend = 7,

        /// <summary>宠物自身六围属性加成</summary>
        Type_AddPetSelfCharactorAttr = 11,

        /// <summary>宠物相应的免疫值调整</summary>
        Type_AddImmunityAttr = 27,
    }

    /// <summary>
    /// 出战天赋效果
    /// </summary>
    /// <param name="type">1, 该宠物自身属性加成; 7, 宠物技能消费减少; 11, 宠物自身六围属性加成; 27, 宠物相应的免疫值调整 .</param>
    /// <returns>已配置好数据的对象.</returns>
    public int[][] GetTalentBattleData(Type_TalentBattleAttr type)
    {
        // Picks the battle tier from the activation flag, then collects in table order every row
        // whose first value equals the requested type. For example, flag 2 and type 11 over
        // [[11,1,0,10],[1,0,1,5]] gives [[11,1,0,10]]. It returns null when the tier has no rows
        // or nothing matches.
        int[][] returnData = null;
        int[][] talentData = null;
        var talentActiveFalg = GetTalentBuffActiveFlag();
        if (talentActiveFalg == 1)
        {
            talentData = _talentBuff1Battle;
        }
        else if (talentActiveFalg == 2)
        {
            talentData = _talentBuff2Battle;
        }
        else if (talentActiveFalg == 3)
        {
            talentData = _talentBuff3Battle;
        }
        else if (talentActiveFalg == 4)
        {
            talentData = _talentBuff4Battle;
        }
        if (talentData != null)
        {
            for (int i = 0; i < talentData.Length; i++)
            {
                if (talentData[i][0] == (int)type)
                {
                    returnData = Sdk.Tools.addToIntArr2(returnData, talentData[i]);
                }
            }
        }
        return returnData;
    }

    //检测天赋是否激活
    //未激活：1，激活2：3： 激活4
    public int GetTalentBuffActiveFlag()
    {
        // Combines two tests: the nature matches the tier-2 condition, and the named aptitude
        // meets the tier-3 minimum (a null condition counts as met). Both passing gives 4, nature
        // only gives 2, aptitude only gives 3, neither gives 1. For example, condition [3,20] with
        // strength aptitude 25 and a matching nature gives 4.
        var str = 1;
        if (_petNatureNum == _talentBuff2ActiveCondition)
        {
            if (_talentBuff3ActiveCondition != null)
            {
                if (_talentBuff3ActiveCondition[1]
                    <= GetAptitudeValueByType((TYPE_Character)_talentBuff3ActiveCondition[0]))
                {
                    str = 4;
                }
                else
                {
                    str = 2;
                }
            }
            else
            {
                str = 4;
            }
        }
        else
        {
            if (_talentBuff3ActiveCondition != null)
            {
                if (_talentBuff3ActiveCondition[1]
                    <= GetAptitudeValueByType((TYPE_Character)_talentBuff3ActiveCondition[0]))
                {
                    str = 3;
                }
                else
                {
                    str = 1;
                }
            }
            else
            {
                str = 3;
            }
        }

        return str;
    }

    /// <summary>
    /// 非出战天赋效果类型（各行首个数）；行的第二个数为百分比加成
    /// </summary>
    public enum TalentNoBattleType
    {
        培养获得经验加成 = 1,
        工作获得经验加成 = 2,
    }

    public int[] GetTalentNoBattleData(int type)
    {
        // Only tiers 1 and 2 are used here. A matching nature selects tier 2, otherwise tier 1,
        // and the aptitude condition is not checked. It returns the first row whose type matches,
        // or null.
        int[][] talentData = null;
        if (_petNatureNum == _talentBuff2ActiveCondition)
        {
            talentData = _talentBuff2NotBattle;
        }
        else
        {
            talentData = _talentBuff1NotBattle;
        }
        if (talentData != null)
        {
            for (int i = 0; i < talentData.Length; i++)
            {
                if (talentData[i][0] == type)
                {
                    return talentData[i];
                }
            }
        }
        return null;
    }


    /// <summary>
    /// 四围星级
    /// </summary>
    /// <param name="characterType"></param>
    /// <returns></returns>
    public int GetAttrStarLvByType(TYPE_Character characterType)
    {
        // Unknown types return 0.
        var value = 0;

        switch (characterType)
        {
            case TYPE_Character.Character_Force:
                value = ForceStarLevel;
                break;

            case TYPE_Character.Character_Physique:
                value = PhysiqueStarLevel;
                break;

            case TYPE_Character.Character_Strength:
                value = StrengthStarLevel;
                break;

            case TYPE_Character.Character_Agility:
                value = AgilityStarLevel;
                break;

            case TYPE_Character.Character_Magic:
                value = MagicStarLevel;
                break;
            default:
                break;
        }

        return value;
    }

    //动画缩放比例
    public float getScaleRate(TYPE_PetScale type)
    {
        // The fallback of 1 applies when the scales are missing, not exactly four long, or the
        // type is not one of the four cases.
        var returnValue = 1f;
        if (_scaleRate != null && _scaleRate.Length == 4)
        {
            switch (type)
            {
                case TYPE_PetScale.Scale_UI:
                    returnValue = _scaleRate[0];
                    break;
                case TYPE_PetScale.Scale_HomeLand:
                    returnValue = _scaleRate[1];
                    break;
                case TYPE_PetScale.Scale_General:
                    returnValue = _scaleRate[2];
                    break;
                case TYPE_PetScale.Scale_Elite:
                    returnValue = _scaleRate[3];
                    break;
                default:
                    break;
            }
        }
        return returnValue;
    }

    //总资质
    public int GetAptitudeSum()
    {
        // Sums TYPE_Character values 1 to 5, so those five values must be the five character
        // stats.
        var sum = 0;
        for (var i = 1; i <= 5; i++)
        {
            sum += GetAptitudeValueByType((TYPE_Character)i);
        }
        return sum;
    }

    /// <summary>
    /// After changing the aptitude, the stat's growth pair is rebuilt so that derived values follow
    /// at once. An unknown type changes nothing.
    /// </summary>
    public void InCreaseAptitudeByType(TYPE_Character type, int value)
    {
        switch (type)
        {
            case TYPE_Character.Character_Force:
                _forceAptitude += value;
                InitPetAddRateAttr(ForceAptitude, GetAttrStarLvByType(type), type);
                break;
            case TYPE_Character.Character_Physique:
                _physiqueAptitude += value;
                InitPetAddRateAttr(PhysiqueAptitude, GetAttrStarLvByType(type), type);
                break;
            case TYPE_Character.Character_Strength:
                _strengthAptitude += value;
                InitPetAddRateAttr(StrengthAptitude, GetAttrStarLvByType(type), type);
                break;
            case TYPE_Character.Character_Agility:
                _agilityAptitude += value;
                InitPetAddRateAttr(AgilityAptitude, GetAttrStarLvByType(type), type);
                break;
            case TYPE_Character.Character_Magic:
                _magicAptitude += value;
                InitPetAddRateAttr(MagicAptitude, GetAttrStarLvByType(type), type);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Adds to the running total, so negative values reduce it. No cap is applied here.
    /// </summary>
    public void AddCultivateValue(TYPE_CultivateAttr type, int value)
    {
        switch (type)
        {
            case TYPE_CultivateAttr.Cultivate_HP:
                _hpCultivateValue += value;
                break;

            case TYPE_CultivateAttr.Cultivate_Mp:
                _mpCultivateValue += value;
                break;

            case TYPE_CultivateAttr.Cultivate_Attack:
                _atkCultivateValue += value;
                break;

            case TYPE_CultivateAttr.Cultivate_Def:
                _defCultivateValue += value;
                break;

            case TYPE_CultivateAttr.Cultivate_MagicAtk:
                _mAtkCultivateValue += value;
                break;

            case TYPE_CultivateAttr.Cultivate_MagicDef:
                _mDefCultivateValue += value;
                break;
            default:
                break;
        }
    }

    public int GetCultivateValue(TYPE_CultivateAttr type)
    {
        var value = 0;

        switch (type)
        {
            case TYPE_CultivateAttr.Cultivate_HP:
                value = _hpCultivateValue;
                break;

            case TYPE_CultivateAttr.Cultivate_Mp:
                value = _mpCultivateValue;
                break;

            case TYPE_CultivateAttr.Cultivate_Attack:
                value = _atkCultivateValue;
                break;

            case TYPE_CultivateAttr.Cultivate_Def:
                value = _defCultivateValue;
                break;

            case TYPE_CultivateAttr.Cultivate_MagicAtk:
                value = _mAtkCultivateValue;
                break;

            case TYPE_CultivateAttr.Cultivate_MagicDef:
                value = _mDefCultivateValue;
                break;
            default:
                break;
        }

        return value;
    }

    /// <summary>
    /// The limit comes from the row for this pet's cultivation type: base + perLevel × (PetLv − 1),
    /// truncated. For example, [100, 12.5] at level 3 gives 125. An unknown type, a missing row or
    /// a null row gives 0.
    /// </summary>
    public int GetCultivateMaxByType(TYPE_CultivateAttr type)
    {
        float value = 0;
        float[][] valuesArr = null;
        switch (type)
        {
            case TYPE_CultivateAttr.Cultivate_HP:
                valuesArr = hpCultivateDatas;
                break;

            case TYPE_CultivateAttr.Cultivate_Mp:
                valuesArr = mpCultivateDatas;
                break;

            case TYPE_CultivateAttr.Cultivate_Attack:
                valuesArr = atkCultivateDatas;
                break;

            case TYPE_CultivateAttr.Cultivate_Def:
                valuesArr = defCultivateDatas;
                break;

            case TYPE_CultivateAttr.Cultivate_MagicAtk:
                valuesArr = magicAtkCultivateDatas;
                break;

            case TYPE_CultivateAttr.Cultivate_MagicDef:
                valuesArr = magicDefCultivateDatas;
                break;
            default:
                break;
        }
        if (valuesArr != null)
        {
            var index = Sdk.Tools.getIndexByInt(cultivateMaxTypes, curCultivateType);
            if (index > -1 && index < valuesArr.Length)
            {
                if (valuesArr[index] != null)
                {
                    value = valuesArr[index][0] + valuesArr[index][1] * (PetLv - 1);
                }
            }
        }
        return (int)value;
    }

    //四种免疫值
    public int GetImmunityByType(TYPE_Immunity immunityType)
    {
        // Goes through the full attribute calculation, so the result includes character weights,
        // equipment, talent and passive skills as well as the species base.
        var value = 0;

        switch (immunityType)
        {
            case TYPE_Immunity.Immunity_Vertigo:
                value = GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_Res_dizziness);
                break;
            case TYPE_Immunity.Immunity_Petrification:
                value = GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_Res_petrifaction);
                break;
            case TYPE_Immunity.Immunity_Poision:
                value = GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_Res_poisoning);
                break;
            case TYPE_Immunity.Immunity_Chaos:
                value = GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_Res_chaos);
                break;
            default:
                break;
        }
        return value;
    }

    //获取附加的四围属性分数.
    public int GetPetAddCharacterPoint(TYPE_Character characterType)
    {
        // Returns only the player-allocated points, truncated, without growth or bonuses.
        float value = 0;
        switch (characterType)
        {
            case TYPE_Character.Character_Force:
                value = ForceAddPointValue;
                break;

            case TYPE_Character.Character_Physique:
                value = PhysiqueAddPointValue;
                break;

            case TYPE_Character.Character_Strength:
                value = StrengthAddPointValue;
                break;

            case TYPE_Character.Character_Agility:
                value = AgilityAddPointValue;
                break;

            case TYPE_Character.Character_Magic:
                value = MagicAddPointValue;
                break;
            default:
                break;
        }
        return (int)value;
    }

    //取得某一属性的值.
    public int GetCharacterValueByType(TYPE_Character characterType)
    {
        // Builds a character stat from allocated points, growth base plus (PetLv − 1) × growth,
        // nature growth, talent bonus, and then passive skills. For example, 5 points with pair
        // [2.5, 10] at level 11 gives 40. A force nature row [1, 0.2] adds 2 for 42. A 10% talent
        // makes 46.2, which truncates to 46.
        float value = 0;
        float[] valueIdArr = null;

        switch (characterType)
        {
            case TYPE_Character.Character_Force:
                value = ForceAddPointValue;
                valueIdArr = ForceCharacterValue;
                break;

            case TYPE_Character.Character_Physique:
                value = PhysiqueAddPointValue;
                valueIdArr = PhysiqueCharacterValue;
                break;

            case TYPE_Character.Character_Strength:
                value = StrengthAddPointValue;
                valueIdArr = StrengthCharacterValue;
                break;

            case TYPE_Character.Character_Agility:
                value = AgilityAddPointValue;
                valueIdArr = AgilityCharacterValue;
                break;

            case TYPE_Character.Character_Magic:
                value = MagicAddPointValue;
                valueIdArr = MagicCharacterValue;
                break;
            default:
                break;
        }

        float[] addRateArr = null;
        if (valueIdArr != null)
        {
            // At level 1 both branches give the same result, since the per-level term would be
            // zero.
            if (PetLv > 1)
            {
                value += valueIdArr[1] + (PetLv - 1) * valueIdArr[0];      
            }
            else
            {
                value += valueIdArr[1];   
            }
        }

        if (_petNatureAttr != null)
        {
            for (int i = 0; i < _petNatureAttr.Length; i++)
            {
                // Only the first nature row naming this stat counts.
                if (_petNatureAttr[i][0] == (int)characterType)
                {
                    addRateArr = _petNatureAttr[i];
                    break;
                }
            }
        }

        //性格增益参数配置中.
        if (addRateArr != null)
        {
            // Nature adds growth per level only, with no base amount, so it has no effect at level
            // 1.
            value += ((PetLv - 1) * addRateArr[1]);
        }

        // 该宠物自身属性成长参数配置中.
        value = GetValueByTalentData(GetTalentBattleData(Type_TalentBattleAttr.Type_AddPetSelfCharactorAttr), (int)characterType, value);

        //宠物技能效果
        Pet_SkillStone skillStone = null;
        if (_skillBoxList != null)
        {
            for (var i = 0; i < _skillBoxList.Count; i++)
            {
                skillStone = _skillBoxList[i].skillStone;
                // Passive stones with effect 11 for this stat apply in box order. A first
                // parameter of 1 adds the second as a flat amount. Any other first parameter is a
                // percentage multiplier, so a 1% multiplier cannot be expressed. Order matters:
                // from 100, +10 then +20% gives 132, while the reverse gives 130.
                if (skillStone != null
                    && skillStone.GetSkillFlag() == 2
                    && skillStone.matchSkill.EffectType_Passivity != null
                    && skillStone.matchSkill.EffectType_Passivity[0] == 11
                    && skillStone.matchSkill.EffectType_Passivity[1] == (int)characterType)
                {
                    var addA = skillStone.matchSkill.GetSkillStatParams();
                    if (addA != null)
                    {
                        if (addA[0] == 1)
                        {
                            value += addA[1];
                        }
                        else
                        {
                            value *= (100 + addA[0]) * 1f / 100f;
                        }
                    }
                }
            }
        }

        return (int)value;
    }

    /// <summary>
    /// Rows match on element 1. Mode 0 (element 2) adds element 3 as a percent of the running
    /// value, so percentages compound. Any other mode adds element 3 flat. For example, 200 with
    /// rows of +10% then +5 gives 220, then 225.
    /// </summary>
    public float GetValueByTalentData(int[][] talentData, int type, float oldValue)
    {
        if (talentData != null)
        {
            for (int i = 0; i < talentData.Length; i++)
            {
                if (talentData[i] != null && talentData[i][1] == type)
                {
                    if (talentData[i][2] == 0)
                    {
                        oldValue += oldValue * (talentData[i][3] * 1f / 100f);
                    }
                    else
                    {
                        oldValue += talentData[i][3];
                    }
                }
            }
        }
        return oldValue;
    }

    //设置宠物性格编号.
    public void initPetNatureInfo(int num)
    {
        // An unknown number resets the nature to none, unlike SetPetNature, which keeps the number
        // and the old name and rows. Stats are computed on demand, so neither method needs to
        // recalculate anything.
        var dataRowIndex = Sdk.Tools.getIndexByInt(_petNatureNums, num);
        if (dataRowIndex > -1)
        {
            _petNatureName = _petNatureNames[dataRowIndex];
            _petNatureNum = num;
            _petNatureAttr = _petNatureAttrDatas[dataRowIndex];
        }
        else
        {
            _petNatureName = string.Empty;
            _petNatureNum = 0;
            _petNatureAttr = null;
        }
    }
    /// <summary>
    /// Stores the number even when it is not in the table. Only a known number updates the name and
    /// growth rows.
    /// </summary>
    public void SetPetNature(int num)
    {
        _petNatureNum = num;
        var dataRowIndex = Sdk.Tools.getIndexByInt(_petNatureNums, num);
        if (dataRowIndex > -1)
        {
            _petNatureName = _petNatureNames[dataRowIndex];
            _petNatureAttr = _petNatureAttrDatas[dataRowIndex];
        }
    }

    /// <summary>
    /// Adjusts only the allocated points; AttrPointValue is not changed. The return value is always
    /// false.
    /// </summary>
    public bool AddCharacterValueByType(TYPE_Character characterType, int value)
    {
        switch (characterType)
        {
            case TYPE_Character.Character_Force:
                _forceAddPointValue += value;
                break;

            case TYPE_Character.Character_Physique:
                _physiqueAddPointValue += value;
                break;

            case TYPE_Character.Character_Strength:
                _strengthAddPointValue += value;
                break;

            case TYPE_Character.Character_Agility:
                _agilityAddPointValue += value;
                break;

            case TYPE_Character.Character_Magic:
                _magicAddPointValue += value;
                break;
            default:
                break;
        }
        return false;
    }

    //是否天赋性格
    public bool IsTalentNature()
    {
        // True when the nature alone qualifies for talent tier 2.
        return _petNatureNum == _talentBuff2ActiveCondition;
    }

    //取得某一属性的值.
    public int GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR attrType, bool isPrintLog = false)
    {
        // Builds an attribute in stages. It starts with a flat source (a cultivation total, crit
        // or a resistance), adds each character stat times its weight from RoleBase, then
        // equipment, then the talent bonus, then passive skills. For example, a max-HP weight of
        // 10 on force 46 plus 200 HP cultivation gives 660 before equipment.
        var str = string.Empty;
        float value = 0;
        var attrIdArr = RoleBase.GetAddBaseAttrByType(attrType);
        float addNumByCultivte = 0;

        switch (attrType)
        {
            case GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP:
                // 培养值 生命值属性属性
                addNumByCultivte = GetCultivateValue(TYPE_CultivateAttr.Cultivate_HP);
                str += "生命: 培养值";
                value += addNumByCultivte;
                break;

            case GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP:
                // 培养值 魔法属性培养值
                var addMpValueByCultivte = GetCultivateValue(TYPE_CultivateAttr.Cultivate_Mp);
                value += addMpValueByCultivte;
                break;

            case GameTools.ROLE_BASE_ATTR.STATUS_ADD_atk_common:
                // 培养值 物攻属性培养值
                var addAtkByCultivte = GetCultivateValue(TYPE_CultivateAttr.Cultivate_Attack);
                value += addAtkByCultivte;
                break;

            case GameTools.ROLE_BASE_ATTR.STATUS_ADD_def_common:
                // 培养值 物防属性培养值
                var addDefByCultivte = GetCultivateValue(TYPE_CultivateAttr.Cultivate_Def);
                value += addDefByCultivte;
                break;

            // Speed, hit and dodge have no flat source here. They come only from character
            // weights, equipment and bonuses.
            case GameTools.ROLE_BASE_ATTR.STATUS_ADD_speed:
                break;

            case GameTools.ROLE_BASE_ATTR.STATUS_ADD_atk_magic:
                // 培养值 魔攻属性培养值
                var addMAtkByCultivte = GetCultivateValue(TYPE_CultivateAttr.Cultivate_MagicAtk);
                value += addMAtkByCultivte;
                break;

            case GameTools.ROLE_BASE_ATTR.STATUS_ADD_def_magic:
                // 培养值 魔防属性培养值
                int addMDefByCultivte = GetCultivateValue(TYPE_CultivateAttr.Cultivate_MagicDef);
                value += addMDefByCultivte;
                break;

            case GameTools.ROLE_BASE_ATTR.STATUS_ADD_hit:
                break;

            case GameTools.ROLE_BASE_ATTR.STATUS_ADD_dodge:
                break;

            case GameTools.ROLE_BASE_ATTR.STATUS_ADD_crit:
                //暴击
                value += Crit;
                break;

            case GameTools.ROLE_BASE_ATTR.STATUS_Res_dizziness:
                //眩晕抵抗
                value += VertigoImmunity;
                break;

            case GameTools.ROLE_BASE_ATTR.STATUS_Res_petrifaction:
                //石化抵抗
                value += PetrificationImmunity;
                break;

            case GameTools.ROLE_BASE_ATTR.STATUS_Res_poisoning:
                value += PoisionImmunity;
                break;

            case GameTools.ROLE_BASE_ATTR.STATUS_Res_chaos:
                value += ChaosImmunity;
                break;
            default:
                break;
        }

        // Weight i applies to TYPE_Character i+1, so the weight array must follow the character
        // order starting at force.
        if (attrIdArr != null)
        {
            for (var i = 0; i < attrIdArr.Length; i++)
            {
                //六围
                var c = GetCharacterValueByType((TYPE_Character)(i + 1));
                value += c * attrIdArr[i];
            }
        }

        //宠物装备.
        if (_petEquipBoxList != null)
        {
            PetEquipBox petEquipBox;
            for (var i = 0; i < _petEquipBoxList.Count; i++)
            {
                petEquipBox = _petEquipBoxList[i];
                if (petEquipBox.petEquip != null)
                {
                    // Each worn item adds its own value for this attribute. Boxes with no item are
                    // skipped.
                    value += petEquipBox.petEquip.GetEquipAttrByType(attrType, false);
                }
            }
        }

        //天赋效果
        value = GetValueByTalentData(
            GetTalentBattleData(Type_TalentBattleAttr.Type_AddPetSelfAttr),
            (int)attrType,
            value);

        //宠物技能效果
        Pet_SkillStone skillStone = null;
        if (_skillBoxList != null)
        {
            for (var i = 0; i < _skillBoxList.Count; i++)
            {
                skillStone = _skillBoxList[i].skillStone;
                if (skillStone != null
                    && skillStone.GetSkillFlag() == 2
                    && skillStone.matchSkill.EffectType_Passivity != null)
                {
                    // Stones with effect 1 or 27 apply when their target matches this attribute,
                    // using the same flat-or-percent rule and box-order behaviour as in
                    // GetCharacterValueByType.
                    if (skillStone.matchSkill.EffectType_Passivity[0] == 1 ||
                        skillStone.matchSkill.EffectType_Passivity[0] == 27)
                    {
                        if (skillStone.matchSkill.EffectType_Passivity[1] == (int)attrType)
                        {
                            var addA = skillStone.matchSkill.GetSkillStatParams();
                            if (addA != null)
                            {
                                if (addA[0] == 1)
                                {
                                    value += addA[1];
                                }
                                else
                                {
                                    value *= (100 + addA[0]) * 1f / 100f;
                                }
                            }
                        }
                    }
                }
            }
        }

        return (int)value;
    }

    //天赋属性
    public bool isConformTriggerCondition()
    {
        // Trigger condition 0 is the only case that returns true.
        var str = false;
        switch (_talentTriggerCondition)
        {
            //暂时 只有0的情况下使用.
            case 0:
                str = true;
                break;
        }
        return str;
    }

    //根据培养星级取得 宠物资质 加成的概率值
    public void InitPetAddRateAttr(int petAptitude, int attrStarLv, TYPE_Character characterType)
    {
        // The row is the one whose aptitude key equals petAptitude + 1. The column is 10 − star,
        // so star 10 maps to column 0 and star 1 to column 9. For example, aptitude 19 and star 7
        // read the row keyed 20, column 3. A cell without "," or a missing row gives [0,0]. On an
        // exception the stat's pair keeps its earlier value.
        float[] returnValue = null;
        var str = string.Empty;
        try
        {
            if (_petAptitudeAddRates != null && _aptitudeData != null)
            {
                var dataRightIndex = Sdk.Tools.getIndexByInt(_aptitudeData, petAptitude + 1);

                var dataLeftIndex = 10 - attrStarLv;
                if (dataLeftIndex >= 0 && dataLeftIndex < 10 && dataRightIndex >= 0)
                {
                    str = _petAptitudeAddRates[dataRightIndex][dataLeftIndex];
                    if (str != null && !str.Equals(string.Empty) && str.Contains(","))
                    {
                        returnValue = Sdk.Tools.splitStrToFloatArr(str, ",", false);
                    }
                }
            }
            if (returnValue == null)
            {
                returnValue = new float[2];
            }
            switch (characterType)
            {
                case TYPE_Character.Character_Force:

                    _forceCharacterValue = returnValue;
                    break;
                case TYPE_Character.Character_Physique:

                    _physiqueCharacterValue = returnValue;
                    break;
                case TYPE_Character.Character_Strength:

                    _strengthCharacterValue = returnValue;
                    break;
                case TYPE_Character.Character_Agility:

                    _agilityCharacterValue = returnValue;
                    break;
                case TYPE_Character.Character_Magic:

                    _magicCharacterValue = returnValue;
                    break;
                default:
                    break;
            }
        }
        catch (Exception e)
        {
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printString("初始化资质 - > 异常");
            }
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printException(e);
            }
        }
    }

    //获取资质数值
    public float[] GetAptitudeValueArr(TYPE_Character characterType)
    {
        // Returns the stored pair itself, not a copy, so writing to the result changes this pet's
        // growth values.
        float[] returnValue = null;
        switch (characterType)
        {
            case TYPE_Character.Character_Force:
                returnValue = ForceCharacterValue;
                break;
            case TYPE_Character.Character_Physique:
                returnValue = PhysiqueCharacterValue;
                break;
            case TYPE_Character.Character_Strength:
                returnValue = StrengthCharacterValue;
                break;
            case TYPE_Character.Character_Agility:
                returnValue = AgilityCharacterValue;
                break;
            case TYPE_Character.Character_Magic:
                returnValue = MagicCharacterValue;
                break;
            default:
                break;
        }
        return returnValue;
    }

    /// <summary>
    /// The cost of the level after the current one, so the value changes once PetLv rises.
    /// </summary>
    public long GetNextExp()
    {
        return RoleBase.getLvUpNeedExp(PetLv);
    }

    /// <summary>
    /// Adds experience and levels up while the cost is covered, the pet is below MaxPetLv and the
    /// pet is below the main role's level. Each level refills HP and MP and grants one point. For
    /// example, level 10 with 250 experience, costs 100 then 120 and a role at level 11 reaches
    /// level 11 with 150 left. A negative amount changes nothing but is still reported.
    /// </summary>
    public List<System.Object> AddExp(long exp)
    {
        int[] BeAddPotArr = null;
        int[] afterAddPotArr = null;
        bool isLvUP = false;
        for (int i = 1; i <= PetCharacterNameArr.Length; i++)
        {
            BeAddPotArr = Sdk.Tools.addToIntArr(BeAddPotArr,
                GetCharacterValueByType((TYPE_Character)i));
        }
        var BeAttrPointValue = PetLv;
        var BeExp = CurExpValue;
        var BeNextLvExp = GetNextExp();

        if (exp >= 0)
        {
            CurExpValue += exp;
            if (PetLv < MaxPetLv)
            {
                bool reCalc = false;
                do
                {
                    if ((CurExpValue - GetNextExp()) >= 0)
                    {
                        if (PetLv < MaxPetLv)
                        {
                            if (PetLv < GameData.mainRole.Lv)
                            {
                                CurExpValue -= GetNextExp();
                                PetLv++;
                                CurHpValue = GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxHP);
                                CurMpValue = GetAttrValueByAttrType(GameTools.ROLE_BASE_ATTR.STATUS_ADD_maxMP);
                                isLvUP = true;
                                AttrPointValue++;
                                MainUI.RefreshQuickUiIcon();
                            }
                        }
                        else
                        {
                            // At the cap, the stored experience is set exactly to the next level's
                            // cost.
                            CurExpValue = GetNextExp() - 0; //补上到下一级所需经验.
                        }
                    }
                    // The loop repeats only while another level is affordable and both the role's
                    // level and the level cap allow it. Otherwise it could spin forever when
                    // either blocks the gain.
                    if ((CurExpValue - GetNextExp()) >= 0
                        && PetLv < GameData.mainRole.Lv && PetLv < MaxPetLv)
                    {
                        reCalc = true;
                    }
                    else
                    {
                        reCalc = false;
                    }
                } while (reCalc);
            }
        }
        for (int i = 1; i <= PetCharacterNameArr.Length; i++)
        {
            afterAddPotArr = Sdk.Tools.addToIntArr(afterAddPotArr,
                GetCharacterValueByType((TYPE_Character)i));
        }

        // The list holds: Id, Name, amount added, new level, new experience, next cost, the
        // level-up flag 1 or 0, gain text, BeAttrPointValue (the level before), experience before
        // and cost before.
        List<object> expPetCompInfo = TinyJSON.JSON.MakeArray();
        expPetCompInfo.Add(this.Id);
        expPetCompInfo.Add(this.Name);
        expPetCompInfo.Add(exp);            //经验变化值
        expPetCompInfo.Add(this.PetLv);     //新等级
        expPetCompInfo.Add(this.CurExpValue);   //新经验
        expPetCompInfo.Add(GetNextExp());       //所有经验
        expPetCompInfo.Add(isLvUP ? 1 : 0); //升级
        sb.Length = 0;
        int minus = 0;
        // Compares the five stats before and after, and lists only increases, such as
        // "力量+2，体质+1！". It ends with an exclamation mark only when something grew.
        if (BeAddPotArr != null && afterAddPotArr != null)
        {
            for (int i = 0; i < PetCharacterNameArr.Length; i++)
            {
                minus = afterAddPotArr[i] - BeAddPotArr[i];
                if (minus >= 1)
                {
                    if (sb.Length == 0)
                    {
                        sb.AppendFormat("{0}+{1}", PetCharacterNameArr[i], minus);
                    }
                    else
                    {
                        sb.AppendFormat("，{0}+{1}", PetCharacterNameArr[i], minus);
                    }
                }
                if (i == PetCharacterNameArr.Length - 1)
                {
                    if (sb.Length != 0)
                    {
                        sb.Append("！");
                    }
                }
                minus = 0;
            }
        }
        expPetCompInfo.Add(sb.ToString());
        expPetCompInfo.Add(BeAttrPointValue);
        expPetCompInfo.Add(BeExp);
        expPetCompInfo.Add(BeNextLvExp);
        return expPetCompInfo;
    }

    //已开启的装备栏数量
    public int GetOpenPosForEquip()
    {
        // Counts boxes flagged open, whether or not they hold equipment.
        var count = 0;
        for (var i = 0; i < _petEquipBoxList.Count; i++)
        {
            if (_petEquipBoxList[i] != null && _petEquipBoxList[i].isBoxOpen)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Positions are 1-based, as the box constructors number them. Returns null when no box has
    /// that position or the box is empty.
    /// </summary>
    public Pet_Equip GetEquipByPos(int pos)
    {
        Pet_Equip equip = null;
        if (_petEquipBoxList != null && _petEquipBoxList.Count > 0)
        {
            for (var i = 0; i < _petEquipBoxList.Count; i++)
            {
                if (_petEquipBoxList[i].boxPos == pos)
                {
                    equip = _petEquipBoxList[i].petEquip;
                    break;
                }
            }
        }
        return equip;
    }

    /// <summary>
    /// Keeps the caller's array itself, so later changes to it also change this pet's lineup.
    /// </summary>
    public void SetLineupPos(int[] lineupPos)
    {
        _lineupPos = lineupPos;
    }

    /// <summary>
    /// type is a slot index from 0 to 2.
    /// </summary>
    public void SetLineupPos(int type, int value)
    {
        _lineupPos[type] = value;
    }

    public int[] GetLineupPos()
    {
        return _lineupPos;
    }

    public int[] LineupPosSave
    {
        get
        {
            return _lineupPosSave;
        }
        set
        {
            _lineupPosSave = value;
        }
    }

    /// <summary>
    /// Replaces both arrays, so arrays handed out earlier keep their old values.
    /// </summary>
    public void ResetLineUpPos()
    {
        _lineupPos = new int[3];
        _lineupPosSave = new int[3];
    }

    //是否上阵
    public bool isInLineUp()
    {
        // Picks the slot by team size: no team uses slot 0, one member slot 0, two members slot 1,
        // three or more slot 2. A team with 0 members gives −1 and so false.
        var index = -1;
        if (GameData.mainRole.SelfTeam != null)
        {
            index = GameData.mainRole.SelfTeam.MemberCount - 1;
            if (index >= 2)
            {
                index = 2;
            }
        }
        else
        {
            index = 0;
        }
        if (_lineupPos != null && index != -1 && index < _lineupPos.Length && _lineupPos[index] != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Overwrites the icon path that InitPet loaded.
    /// </summary>
    public void SetFace(string face)
    {
        _iconPath = face;
    }

    public string GetFace()
    {
        return _iconPath;
    }

    //是否可学会该技能
    public bool IsCanStudySkill(int skillNum)
    {
        // Linear scan; returns false when the species has no learnable list.
        var canStudy = false;
        if (CanStudySkillNum != null)
        {
            for (var i = 0; i < CanStudySkillNum.Length; i++)
            {
                if (skillNum == CanStudySkillNum[i])
                {
                    canStudy = true;
                    break;
                }
            }
        }
        return canStudy;
    }

    /// <summary>
    /// Returns −1 when the role is null or, with an existing list, when dstPet is null. A pet whose
    /// Id is new is added without a capacity check and returns 1. A known Id keeps the existing
    /// object and moves it to the bag when there is room (1), otherwise returns 0.
    /// </summary>
    public static int AddPetToList(Role role, Pet dstPet = null)
    {
        var str = -1;
        if (role != null)
        {
            if (role.Pets != null)
            {
                if (dstPet != null)
                {
                    Pet _dstPet = GetPetFromPetListByPetId(role, dstPet.Id);
                    if (_dstPet == null)
                    {
                        role.Pets.Add(dstPet);
                        str = 1;
                    }
                    else
                    {
                        if (isAllowAddToPetList(role))
                        {
                            _dstPet.Position_Pet = Position_Pet.Position_InBag;
                            str = 1;
                        }
                        else
                        {
                            str = 0;
                        }
                    }
                }
            }
            else
            {
                role.Pets = new List<Pet>();
                if (dstPet != null)
                {
                    role.Pets.Add(dstPet);
                    str = 1;
                }
            }
        }
        return str;
    }

    //移除宠物 只能移除宠物栏的宠物
    public static List<Pet> RemovePetFromList(List<Pet> petList, int petId)
    {
        // Removes only the first pet with a matching Id and returns the same list object.
        // Exceptions are logged, not thrown.
        try
        {
            var removeIndex = -1;
            if (petList != null)
            {
                for (int i = 0; i < petList.Count; i++)
                {
                    if (petList[i] != null && petList[i].Id == petId)
                    {
                        removeIndex = i;
                        break;
                    }
                }
                if (removeIndex > -1)
                {
                    petList.RemoveAt(removeIndex);
                }
            }
        }
        catch (Exception e)
        {
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printException(e);
            }
        }
        return petList;
    }

    /// <summary>
    /// For example, (int)type 2 gives "物攻". Values at or past the end of the array give an empty
    /// string.
    /// </summary>
    public static string GetAttrNameByType(GameTools.ROLE_BASE_ATTR type)
    {
        var str = string.Empty;

        if ((int)type < PetAttrNameArr.Length)
        {
            return PetAttrNameArr[(int)type];
        }

        return str;
    }

    /// <summary>
    /// Unknown nature numbers give an empty string.
    /// </summary>
    public static string GetNatureName(int natureNum)
    {
        var str = string.Empty;
        var dataRowIndex = Sdk.Tools.getIndexByInt(_petNatureNums, natureNum);
        if (dataRowIndex >= 0)
        {
            str = _petNatureNames[dataRowIndex];
        }
        return str;
    }

    //用于创建宠物和宠物蛋的list.
    //仅用于PetList 和 PetHomePet 两个类不用收藏也不用上下阵
    public static Pet GetSinglePetFromJsonData(JSONObject data, Role role = null)
    {
        // Returns null unless data is a three-slot array.
        Pet pet = null;
        if (data != null && data.Count == 3)
        {
            pet = new Pet();
            pet.SetPetJsonData(data, role);
        }
        return pet;
    }


    /// <summary>
    /// Clear runs first, so _numbers is always null at the check and every call parses the file
    /// again. Each section runs from "name:" to "end", with tab-separated columns. Within a
    /// section, row i goes to position i in every array it fills. The readers for stones,
    /// equipment, appreciation and exchange always run afterwards.
    /// </summary>
    public static void ReadFileData()
    {
        //清空加载缓存临时数据.
        Clear();
        if (_numbers == null)
        {
            var fileData =
                Sdk.Tools.readTextFile("/Data/pet.txt");
            var readyToSplit = Sdk.Tools.getStrLineArrEx2(
                                   fileData, "pet:", "end", null, "\t");
            var readyToSplit1 = Sdk.Tools.getStrLineArrEx2(
                                    fileData, "pettype:", "end", null, "\t");
            var readyToSplit2 = Sdk.Tools.getStrLineArrEx2(
                                    fileData, "petaddrate:", "end", null, "\t");
            var readyToSplit3 = Sdk.Tools.getStrLineArrEx2(
                                    fileData, "petNature:", "end", null, "\t");
            var readyToSplit4 = Sdk.Tools.getStrLineArrEx2(
                                    fileData, "petCultivate:", "end", null, "\t");
            var readyToSplit5 = Sdk.Tools.getStrLineArrEx2(
                                    fileData, "petCultivateMaxValue:", "end", null, "\t");
            var readyToSplit6 = Sdk.Tools.getStrLineArrEx2(
                                    fileData, "petCultivateNeed:", "end", null, "\t");
            var readyToSplit7 = Sdk.Tools.getStrLineArrEx2(
                                    fileData, "pettrainrate:", "end", null, "\t");
            var readyToSplit8 = Sdk.Tools.getStrLineArrEx2(
                                    fileData, "talentSkill:", "end", null, "\t");
            var readyToSplit9 = Sdk.Tools.getStrLineArrEx2(
                                    fileData, "unlockSkillBox:", "end", null, "\t");

            //宠物属性配置
            if (readyToSplit != null)
            {
                // These jagged tables are sized to the row count and filled by index. The others
                // grow by one element per row through the addTo helpers.
                _elementAttrs = new int[readyToSplit.Length][][];
                _skillMValues = new int[readyToSplit.Length][];
                _nativelySkillIds = new int[readyToSplit.Length][][];
                _canStudySkillNums = new int[readyToSplit.Length][];
                for (int i = 0; i < readyToSplit.Length; i++)
                {
                    _numbers = Sdk.Tools.addToIntArr(
                                        _numbers,
                                        Sdk.Tools.str2int(readyToSplit[i][0]));
                    _names = Sdk.Tools.addToStrArr(
                                        _names,
                                        readyToSplit[i][1]);
                    _modelPaths = Sdk.Tools.addToStrArr(
                                        _modelPaths,
                                        readyToSplit[i][2]);
                    _iconPaths = Sdk.Tools.addToStrArr(
                                        _iconPaths,
                                        readyToSplit[i][3]);
                    _widgetNums = Sdk.Tools.addToIntArr2(
                                        _widgetNums,
                                        Sdk.Tools.splitStrToIntArr(readyToSplit[i][4], ",", false));
                    _types = Sdk.Tools.addToIntArr(
                                        _types,
                                        Sdk.Tools.str2int(readyToSplit[i][5]));
                    _elementAttrs[i] = Sdk.Tools.splitStrToIntArr2(readyToSplit[i][6], "|", ",", false);
                    _starLevels = Sdk.Tools.addToIntArr(
                                        _starLevels,
                                        Sdk.Tools.str2int(readyToSplit[i][7]));
                    _forceLvUpStars = Sdk.Tools.addToIntArr(
                                        _forceLvUpStars,
                                        Sdk.Tools.str2int(readyToSplit[i][8]));
                    _bodyLvUpStars = Sdk.Tools.addToIntArr(
                                        _bodyLvUpStars,
                                        Sdk.Tools.str2int(readyToSplit[i][9]));
                    _strongLvUpStars = Sdk.Tools.addToIntArr(
                                        _strongLvUpStars,
                                        Sdk.Tools.str2int(readyToSplit[i][10]));
                    _quickLvUpStars = Sdk.Tools.addToIntArr(
                                        _quickLvUpStars,
                                        Sdk.Tools.str2int(readyToSplit[i][11]));
                    _magicLvUpStars = Sdk.Tools.addToIntArr(
                                        _magicLvUpStars,
                                        Sdk.Tools.str2int(readyToSplit[i][12]));
                    _talentSkills = Sdk.Tools.addToIntArr(
                                        _talentSkills,
                                        Sdk.Tools.str2int(readyToSplit[i][13]));
                    _skillMValues[i] = Sdk.Tools.splitStrToIntArr(readyToSplit[i][14], ",", false);
                    _nativelySkillIds[i] = Sdk.Tools.splitStrToIntArr2(readyToSplit[i][15], "|", ",", false);
                    _goodDataStrs = Sdk.Tools.addToStrArr(
                                        _goodDataStrs,
                                        readyToSplit[i][16]);
                    _goodsGetRates = Sdk.Tools.addToStrArr(
                                        _goodsGetRates,
                                        readyToSplit[i][17]);
                    _shadowRadius = Sdk.Tools.addToIntArr(
                                        _shadowRadius,
                                        Sdk.Tools.str2int(readyToSplit[i][18]));
                    _canStudySkillNums[i] = Sdk.Tools.splitStrToIntArr(readyToSplit[i][19], ",", false);
                    _crits = Sdk.Tools.addToIntArr(
                                       _crits,
                                       Sdk.Tools.str2int(readyToSplit[i][20]));
                    _sleepImmunities = Sdk.Tools.addToIntArr(
                                       _sleepImmunities,
                                       Sdk.Tools.str2int(readyToSplit[i][21]));
                    _petrificationImmunities = Sdk.Tools.addToIntArr(
                                       _petrificationImmunities,
                                       Sdk.Tools.str2int(readyToSplit[i][22]));
                    _poisionImmunities = Sdk.Tools.addToIntArr(
                                       _poisionImmunities,
                                       Sdk.Tools.str2int(readyToSplit[i][23]));
                    _chaosImmunities = Sdk.Tools.addToIntArr(
                                       _chaosImmunities,
                                       Sdk.Tools.str2int(readyToSplit[i][24]));
                    _scaleRates = Sdk.Tools.addToFloatArr2(
                                       _scaleRates,
                                       Sdk.Tools.splitStrToFloatArr(readyToSplit[i][25], ",", false));
                    _petWidgetDockNames = Sdk.Tools.addToStrArr2(
                                       _petWidgetDockNames,
                                       Sdk.Tools.splitStr(readyToSplit[i][26], ",", false), 1);
                    _petActions = Sdk.Tools.addToStrArr(
                                        _petActions,
                                        readyToSplit[i][27]);
                    cultivateTypes = Sdk.Tools.addToIntArr(
                                        cultivateTypes,
                                        Sdk.Tools.str2int(readyToSplit[i][28]));
                    petModelTypes = Sdk.Tools.addToIntArr(
                                        petModelTypes,
                                        Sdk.Tools.str2int(readyToSplit[i][29]));
                }
            }
            //种族属性
            if (readyToSplit1 != null)
            {
                for (int i = 0; i < readyToSplit1.Length; i++)
                {
                    _petTypeNums = Sdk.Tools.addToIntArr(
                                        _petTypeNums,
                                        Sdk.Tools.str2int(readyToSplit1[i][0]));
                    _petTypeNames = Sdk.Tools.addToStrArr(
                                        _petTypeNames,
                                        readyToSplit1[i][1]);
                }
            }

            //资质配置
            string[] petAddRateStrTemp = null;
            // Column 0 is the aptitude key. Columns 1 to 10 become one ten-cell row of
            // _petAptitudeAddRates, which InitPetAddRateAttr reads at column 10 − star.
            if (readyToSplit2 != null)
            {
                for (int i = 0; i < readyToSplit2.Length; i++)
                {
                    _aptitudeData = Sdk.Tools.addToIntArr(
                                        _aptitudeData,
                                        Sdk.Tools.str2int(readyToSplit2[i][0]));
                    petAddRateStrTemp = null;
                    petAddRateStrTemp = Sdk.Tools.addToStrArr(
                                        petAddRateStrTemp,
                                        readyToSplit2[i][1]);
                    petAddRateStrTemp = Sdk.Tools.addToStrArr(
                                        petAddRateStrTemp,
                                        readyToSplit2[i][2]);
                    petAddRateStrTemp = Sdk.Tools.addToStrArr(
                                        petAddRateStrTemp,
                                        readyToSplit2[i][3]);
                    petAddRateStrTemp = Sdk.Tools.addToStrArr(
                                        petAddRateStrTemp,
                                        readyToSplit2[i][4]);
                    petAddRateStrTemp = Sdk.Tools.addToStrArr(
                                        petAddRateStrTemp,
                                        readyToSplit2[i][5]);
                    petAddRateStrTemp = Sdk.Tools.addToStrArr(
                                        petAddRateStrTemp,
                                        readyToSplit2[i][6]);
                    petAddRateStrTemp = Sdk.Tools.addToStrArr(
                                        petAddRateStrTemp,
                                        readyToSplit2[i][7]);
                    petAddRateStrTemp = Sdk.Tools.addToStrArr(
                                        petAddRateStrTemp,
                                        readyToSplit2[i][8]);
                    petAddRateStrTemp = Sdk.Tools.addToStrArr(
                                        petAddRateStrTemp,
                                        readyToSplit2[i][9]);
                    petAddRateStrTemp = Sdk.Tools.addToStrArr(
                                        petAddRateStrTemp,
                                        readyToSplit2[i][10]);
                    _petAptitudeAddRates = Sdk.Tools.addToStrArr2(
                        _petAptitudeAddRates, petAddRateStrTemp, 1);
                }
            }

            //宠物性格
            if (readyToSplit3 != null)
            {
                // Each nature row stores its number, name, and growth rows split on "|" then ",".
                _petNatureAttrDatas = new float[readyToSplit3.Length][][];
                for (int i = 0; i < readyToSplit3.Length; i++)
                {
                    _petNatureNums = Sdk.Tools.addToIntArr(
                                        _petNatureNums,
                                        Sdk.Tools.str2int(readyToSplit3[i][0]));
                    _petNatureNames = Sdk.Tools.addToStrArr(
                                        _petNatureNames,
                                        readyToSplit3[i][1]);
                    _petNatureAttrDatas[i] = Sdk.Tools.splitStrToFloatArr2(
                        readyToSplit3[i][2], "|", ",", false);
                }

            }

            //培养方式
            if (readyToSplit4 != null)
            {
                // Cultivation types with their names and values.
                for (int i = 0; i < readyToSplit4.Length; i++)
                {
                    _cultivateAttrTypes = Sdk.Tools.addToIntArr(
                                        _cultivateAttrTypes,
                                        Sdk.Tools.str2int(readyToSplit4[i][0]));
                    _cultivateNames = Sdk.Tools.addToStrArr(
                                        _cultivateNames,
                                        readyToSplit4[i][1]);
                    _cultivateValues = Sdk.Tools.addToIntArr2(
                                        _cultivateValues,
                                        Sdk.Tools.splitStrToIntArr(readyToSplit4[i][2], ",", false));
                }
            }
            // Column 0 is the cultivation-type key. Columns 1 to 6 are [base, per level] pairs for
            // HP, MP, attack, defense, magic attack and magic defense.
            if (readyToSplit5 != null)
            {
                for (int i = 0; i < readyToSplit5.Length; i++)
                {
                    cultivateMaxTypes = Sdk.Tools.addToIntArr(
                                        cultivateMaxTypes,
                                        Sdk.Tools.str2int(readyToSplit5[i][0]));
                    hpCultivateDatas = Sdk.Tools.addToFloatArr2(
                                       hpCultivateDatas,
                                       Sdk.Tools.splitStrToFloatArr(readyToSplit5[i][1], ",", false));
                    mpCultivateDatas = Sdk.Tools.addToFloatArr2(
                                       mpCultivateDatas,
                                       Sdk.Tools.splitStrToFloatArr(readyToSplit5[i][2], ",", false));
                    atkCultivateDatas = Sdk.Tools.addToFloatArr2(
                                       atkCultivateDatas,
                                       Sdk.Tools.splitStrToFloatArr(readyToSplit5[i][3], ",", false));
                    defCultivateDatas = Sdk.Tools.addToFloatArr2(
                                       defCultivateDatas,
                                       Sdk.Tools.splitStrToFloatArr(readyToSplit5[i][4], ",", false));
                    magicAtkCultivateDatas = Sdk.Tools.addToFloatArr2(
                                       magicAtkCultivateDatas,
                                       Sdk.Tools.splitStrToFloatArr(readyToSplit5[i][5], ",", false));
                    magicDefCultivateDatas = Sdk.Tools.addToFloatArr2(
                                       magicDefCultivateDatas,
                                       Sdk.Tools.splitStrToFloatArr(readyToSplit5[i][6], ",", false));
                }
            }
            // For each aptitude level, the general and higher training success rates that
            // GetTrainRateByType returns.
            if (readyToSplit7 != null)
            {
                for (int i = 0; i < readyToSplit7.Length; i++)
                {
                    _aptitudeLevels = Sdk.Tools.addToIntArr(
                                        _aptitudeLevels,
                                        Sdk.Tools.str2int(readyToSplit7[i][0]));
                    _generalRates = Sdk.Tools.addToIntArr(
                                        _generalRates,
                                        Sdk.Tools.str2int(readyToSplit7[i][1]));
                    _higherRates = Sdk.Tools.addToIntArr(
                                        _higherRates,
                                        Sdk.Tools.str2int(readyToSplit7[i][2]));
                }
            }

            //宠物天赋技能数据（多行）

            if (readyToSplit8 != null)
            {
                // Talent rows: number, name, icon, tier-2 nature, tier-3 pair, trigger, four tier
                // strings and three note texts.
                for (int i = 0; i < readyToSplit8.Length; i++)
                {
                    _talentSkillNumDatas = Sdk.Tools.addToIntArr(
                                       _talentSkillNumDatas,
                                       Sdk.Tools.str2int(readyToSplit8[i][0]));
                    _talentSkillNameDatas = Sdk.Tools.addToStrArr(
                                       _talentSkillNameDatas,
                                       readyToSplit8[i][1]);

                    _talentSkillIconPaths = Sdk.Tools.addToStrArr(
                                        _talentSkillIconPaths,
                                        readyToSplit8[i][2]);
                    _talentBuff2ActiveConditionDatas = Sdk.Tools.addToIntArr(
                                       _talentBuff2ActiveConditionDatas,
                                       Sdk.Tools.str2int(readyToSplit8[i][3]));
                    _talentBuff3ActiveConditionDatas = Sdk.Tools.addToIntArr2(
                                       _talentBuff3ActiveConditionDatas,
                                       Sdk.Tools.splitStrToIntArr(readyToSplit8[i][4], ",", false));
                    _triggerConditions = Sdk.Tools.addToIntArr(
                                       _triggerConditions,
                                       Sdk.Tools.str2int(readyToSplit8[i][5]));
                    _talentSkillBuff1Datas = Sdk.Tools.addToStrArr(
                                       _talentSkillBuff1Datas,
                                       readyToSplit8[i][6]);
                    _talentSkillBuff2Datas = Sdk.Tools.addToStrArr(
                                       _talentSkillBuff2Datas,
                                       readyToSplit8[i][7]);
                    _talentSkillBuff3Datas = Sdk.Tools.addToStrArr(
                                       _talentSkillBuff3Datas,
                                       readyToSplit8[i][8]);
                    _talentSkillBuff4Datas = Sdk.Tools.addToStrArr(
                                       _talentSkillBuff4Datas,
                                       readyToSplit8[i][9]);
                    _talentSkillNotesInPetUI = Sdk.Tools.addToStrArr(
                                       _talentSkillNotesInPetUI,
                                       readyToSplit8[i][10]);
                    _talentSkillNotesInOtherUI = Sdk.Tools.addToStrArr(
                                      _talentSkillNotesInOtherUI,
                                      readyToSplit8[i][11]);
                    _talentSkillNotesOthers = Sdk.Tools.addToStrArr(
                                       _talentSkillNotesOthers,
                                       readyToSplit8[i][12]);
                }
            }
            // Cost bands: left bound, right bound and a cost row read by GetCultivateSpend.
            if (readyToSplit6 != null)
            {
                for (int i = 0; i < readyToSplit6.Length; i++)
                {
                    _leftValues = Sdk.Tools.addToIntArr(
                                        _leftValues,
                                        Sdk.Tools.str2int(readyToSplit6[i][0]));
                    _rightValues = Sdk.Tools.addToIntArr(
                                        _rightValues,
                                        Sdk.Tools.str2int(readyToSplit6[i][1]));
                    _cultivateSpends = Sdk.Tools.addToIntArr2(
                                        _cultivateSpends,
                                        Sdk.Tools.splitStrToIntArr(readyToSplit6[i][2], ",", false));
                }
            }

            // Column 0 is a species star level. Columns 1 to 8 hold the unlock condition for boxes
            // 1 to 8 and are stored as [box][row]. InitPet treats a null parsed cell as a box that
            // starts unlocked.
            if (readyToSplit9 != null)
            {
                delockSkillBoxConditionDatas = new int[8][][];
                for (int i = 0; i < readyToSplit9.Length; i++)
                {
                    delockSkillBoxStarLevelDatas = Sdk.Tools.addToIntArr(
                                       delockSkillBoxStarLevelDatas,
                                       Sdk.Tools.str2int(readyToSplit9[i][0]));
                    delockSkillBoxConditionDatas[0] = Sdk.Tools.addToIntArr2(
                                       delockSkillBoxConditionDatas[0],
                                       Sdk.Tools.splitStrToIntArr(readyToSplit9[i][1], ",", true));
                    delockSkillBoxConditionDatas[1] = Sdk.Tools.addToIntArr2(
                                       delockSkillBoxConditionDatas[1],
                                       Sdk.Tools.splitStrToIntArr(readyToSplit9[i][2], ",", true));
                    delockSkillBoxConditionDatas[2] = Sdk.Tools.addToIntArr2(
                                       delockSkillBoxConditionDatas[2],
                                       Sdk.Tools.splitStrToIntArr(readyToSplit9[i][3], ",", true));
                    delockSkillBoxConditionDatas[3] = Sdk.Tools.addToIntArr2(
                                       delockSkillBoxConditionDatas[3],
                                       Sdk.Tools.splitStrToIntArr(readyToSplit9[i][4], ",", true));
                    delockSkillBoxConditionDatas[4] = Sdk.Tools.addToIntArr2(
                                       delockSkillBoxConditionDatas[4],
                                       Sdk.Tools.splitStrToIntArr(readyToSplit9[i][5], ",", true));
                    delockSkillBoxConditionDatas[5] = Sdk.Tools.addToIntArr2(
                                       delockSkillBoxConditionDatas[5],
                                       Sdk.Tools.splitStrToIntArr(readyToSplit9[i][6], ",", true));
                    delockSkillBoxConditionDatas[6] = Sdk.Tools.addToIntArr2(
                                       delockSkillBoxConditionDatas[6],
                                       Sdk.Tools.splitStrToIntArr(readyToSplit9[i][7], ",", true));
                    delockSkillBoxConditionDatas[7] = Sdk.Tools.addToIntArr2(
                                       delockSkillBoxConditionDatas[7],
                                       Sdk.Tools.splitStrToIntArr(readyToSplit9[i][8], ",", true));
                }
            }
            readyToSplit7 = null;
            readyToSplit6 = null;
            readyToSplit5 = null;
            readyToSplit4 = null;
            readyToSplit3 = null;
            readyToSplit2 = null;
            readyToSplit1 = null;
            readyToSplit = null;
        }

        Pet_SkillStone.ReadFileData();

        Pet_Equip.ReadFileData();

        PetAppreciate.ReadFileData();

        PetExchange.ReadLocalData();
    }


    /// <summary>
    /// The addTo helpers append to the array they are given, so ReadFileData nulls these first to
    /// keep a reload from stacking rows onto the previous ones.
    /// </summary>
    public static void Clear()
    {
        _numbers = null;
        _names = null;
        _modelPaths = null;
        _iconPaths = null;
        _widgetNums = null;
        _types = null;
        _starLevels = null;
        _forceLvUpStars = null;
        _bodyLvUpStars = null;
        _strongLvUpStars = null;
        _quickLvUpStars = null;
        _magicLvUpStars = null;
        _talentSkills = null;
        _goodDataStrs = null;
        _goodsGetRates = null;
        _shadowRadius = null;
        _crits = null;
        _sleepImmunities = null;
        _petrificationImmunities = null;
        _poisionImmunities = null;
        _chaosImmunities = null;
        _scaleRates = null;
        _petWidgetDockNames = null;
        _petActions = null;
        cultivateTypes = null;
        petModelTypes = null;
        _petTypeNums = null;
        _petTypeNames = null;
        _aptitudeData = null;
        _petAptitudeAddRates = null;
        _petNatureNums = null;
        _petNatureNames = null;
        _cultivateAttrTypes = null;
        _cultivateNames = null;
        _cultivateValues = null;
        cultivateMaxTypes = null;
        hpCultivateDatas = null;
        mpCultivateDatas = null;
        atkCultivateDatas = null;
        defCultivateDatas = null;
        magicAtkCultivateDatas = null;
        magicDefCultivateDatas = null;
        _aptitudeLevels = null;
        _generalRates = null;
        _higherRates = null;
        _talentSkillNumDatas = null;
        _talentSkillNameDatas = null;
        _talentSkillIconPaths = null;
        _talentBuff2ActiveConditionDatas = null;
        _talentBuff3ActiveConditionDatas = null;
        _triggerConditions = null;
        _talentSkillBuff1Datas = null;
        _talentSkillBuff2Datas = null;
        _talentSkillBuff3Datas = null;
        _talentSkillBuff4Datas = null;
        _talentSkillNotesInPetUI = null;
        _talentSkillNotesInOtherUI = null;
        _talentSkillNotesOthers = null;
        _leftValues = null;
        _rightValues = null;
        _cultivateSpends = null;
        delockSkillBoxStarLevelDatas = null;
    }

    /// <summary>
    /// Each element must use the new-pet layout of the (JSONObject, Role) constructor. Duplicate
    /// Ids are not checked.
    /// </summary>
    public static void AddPetToListByJsonArr(Role role, JSONObject data = null)
    {
        if (role != null)
        {
            if (role.Pets == null)
            {
                role.Pets = new List<Pet>();
            }
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    role.Pets.Add(new Pet(data[i], role));
                }
            }
        }
    }

    /// <summary>
    /// 宠物天赋获取
    /// (isInPetUI为true时，还提示当前第2或第3种天赋的激活状态；为false时，不提示)
    /// </summary>
    /// <param name="petNum">宠物编号</param>
    /// <param name="isInPetUI">是否在宠物界面</param>
    /// <param name="talentActiveFlag">天赋激活状态</param>
    /// <returns>天赋效果.</returns>
    public static string GetTalentDescByPetNum(int petNum,
              bool isInPetUI = false, int talentActiveFlag = 1)
    {
        // Goes from species to talent number, then picks the text. On the pet screen, each tier
        // marker becomes an active or inactive label. For example, flag 2 labels Ⅱ active and Ⅲ
        // inactive, and flags outside 1 to 4 leave the markers unchanged.
        var str = string.Empty;
        var dataRowIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);
        if (dataRowIndex > -1 && _talentSkills != null)
        {
            dataRowIndex = Sdk.Tools.getIndexByInt(_talentSkillNumDatas, _talentSkills[dataRowIndex]);
            if (dataRowIndex > -1)
            {
                if (isInPetUI)
                {
                    str = _talentSkillNotesInPetUI[dataRowIndex];
                    if (talentActiveFlag == 1)
                    {
                        //1 未激活
                        str = str.Replace("Ⅱ#", "Ⅱ[cfcbc9](未激活)[ffffff]");
                        str = str.Replace("Ⅲ#", "Ⅲ[cfcbc9](未激活)[ffffff]");
                    }
                    else if (talentActiveFlag == 2)
                    {
                        //2 激活Ⅱ
                        str = str.Replace("Ⅱ#", "Ⅱ[f5de20](已激活)[ffffff]");
                        str = str.Replace("Ⅲ#", "Ⅲ[cfcbc9](未激活)[ffffff]");
                    }
                    else if (talentActiveFlag == 3)
                    {
                        //3 激活Ⅲ
                        str = str.Replace("Ⅱ#", "Ⅱ[cfcbc9](未激活)[ffffff]");
                        str = str.Replace("Ⅲ#", "Ⅲ[f5de20](已激活)[ffffff]");
                    }
                    else if (talentActiveFlag == 4)
                    {
                        //4 全部激活
                        str = str.Replace("Ⅱ#", "Ⅱ[f5de20](已激活)[ffffff]");
                        str = str.Replace("Ⅲ#", "Ⅲ[f5de20](已激活)[ffffff]");
                    }
                }
                else
                {
                    str = _talentSkillNotesInOtherUI[dataRowIndex];
                }

            }
        }
        return str;
    }


    /// <summary>
    /// Returns the shared table itself, so changes a caller makes affect every lookup.
    /// </summary>
    public static int[] GetAllPetEthnicNums()
    {
        return _petTypeNums;
    }

    public static string[] GetAllPetEthnicNames()
    {
        return _petTypeNames;
    }

    public static string GetEthnicName(int num)
    {
        var str = string.Empty;
        var dataRowIndex = Sdk.Tools.getIndexByInt(_petTypeNums, num);
        if (dataRowIndex >= 0)
        {
            str = _petTypeNames[dataRowIndex];
        }

        return str;
    }

    //获取培养消耗
    public static int GetCultivateSpend(int curTimes)
    {
        // Bands are checked against curTimes + 1, the upcoming attempt, and the first match wins.
        // A negative right bound means no upper limit. For example, bands [1,10] and [11,−1] with
        // curTimes 10 match the second band. No match gives 0.
        var str = 0;
        var dataRowIndex = -1;
        for (int i = 0; _leftValues != null
            && _rightValues != null && i < _leftValues.Length; i++)
        {
            if (_rightValues[i] < 0)
            {
                if (curTimes + 1 >= _leftValues[i])
                {
                    dataRowIndex = i; break;
                }
            }
            else
            {
                if (curTimes + 1 >= _leftValues[i]
                    && curTimes + 1 <= _rightValues[i])
                {
                    dataRowIndex = i; break;
                }
            }
        }

        if (dataRowIndex >= 0 && _cultivateSpends != null
            && dataRowIndex < _cultivateSpends.Length)
        {
            str = _cultivateSpends[dataRowIndex][1];
        }

        return str;
    }

    //宠物动画附加组件名称
    public static string[] GetWidgetNameByPetNum(int petNum)
    {
        // Null when the species number is unknown.
        string[] returnData = null;
        var readyToIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);
        if (readyToIndex > -1)
        {
            returnData = _petWidgetDockNames[readyToIndex];
        }
        return returnData;
    }

    //宠物动画附加组件编号
    public static int[] GetWidgetNumByPetNum(int petNum)
    {
        int[] returnData = null;
        var readyToIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);
        if (readyToIndex > -1)
        {
            returnData = _widgetNums[readyToIndex];
        }
        return returnData;
    }

    //获取资质培养提升机率.
    public static int GetTrainRateByType(int curAptitudeValue, int type)
    {
        // Looks up the next aptitude level rather than the current one. Type 1 returns the general
        // rate, type 2 the higher rate, and any other type 0.
        var returnValue = 0;
        var aptitudeLevel = curAptitudeValue + 1; // + 1 获取 能提升的资质 而 不是 当前拥有的资质.

        var dataRowIndex = Sdk.Tools.getIndexByInt(_aptitudeLevels, aptitudeLevel);
        if (dataRowIndex > -1)
        {
            if (type == 1)
            {
                returnValue = _generalRates[dataRowIndex];
            }
            else if (type == 2)
            {
                returnValue = _higherRates[dataRowIndex];
            }
        }

        return returnValue;
    }

    //根据宠物编号,获得宠物的元素属性.
    public static int[][] GetElementAttrByNum(int num)
    {
        // Returns the shared species row, or null for an unknown number.
        int readyToIndex = Sdk.Tools.getIndexByInt(_numbers, num);
        if (readyToIndex > -1)
        {
            return _elementAttrs[readyToIndex];
        }
        return null;
    }

    public static string[] GetEthnicNames()
    {
        return _petTypeNames;

    }

    public static int[] GetEthnicTypes()
    {
        return _petTypeNums;
    }

    //获取背包中指定类型物品的编号列表
    public static List<int> GetGoodsNumFromOwn(Goods.GOODS_TYPE goodsType)
    {
        // Distinct goods numbers of the given type, in bag order.
        List<int> lst = new List<int>();
        for (var i = 0; GameData.mainRole._bagGoods != null && i < GameData.mainRole._bagGoods.Length; i++)
        {
            if (GameData.mainRole._bagGoods[i] != null
                && GameData.mainRole._bagGoods[i].GoodsType == goodsType
                && !lst.Contains(GameData.mainRole._bagGoods[i].Number))
            {
                lst.Add(GameData.mainRole._bagGoods[i].Number);
            }
        }

        return lst;
    }

    public static List<Goods> GetGoodsFromOwn(Goods.GOODS_TYPE goodsType)
    {
        // Every bag entry of the type, including several entries with the same number.
        List<Goods> lst = new List<Goods>();
        for (var i = 0; GameData.mainRole._bagGoods != null && i < GameData.mainRole._bagGoods.Length; i++)
        {
            if (GameData.mainRole._bagGoods[i] != null
                && GameData.mainRole._bagGoods[i].GoodsType == goodsType)
            {
                lst.Add(GameData.mainRole._bagGoods[i]);
            }
        }

        return lst;
    }

    //根据宠物编号,获得模型路径.
    public static string GetModelPathByPetNum(int petNum)
    {
        var str = string.Empty;
        var dataRowIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);
        if (dataRowIndex > -1)
        {
            str = _modelPaths[dataRowIndex];
        }
        return str;
    }

    public static string GetNatureDescStr(float[][] natureAttr)
    {
        // Writes one coloured line per row with a nonzero growth value: the stat name, then a size
        // phrase. Positive values above 0.3, above 0.1 and the rest read as large, small and
        // slight increases, such as 0.5, 0.2 and 0.05. Rows are separated by a newline after a
        // white colour tag.
        sb.Length = 0;
        float[] strOne = null;

        for (int i = 0; natureAttr != null && i < natureAttr.Length; i++)
        {
            strOne = natureAttr[i];

            if (strOne != null && strOne.Length >= 2 && strOne[1] != 0)
            {
                sb.Append("[00ff00]");

                if (strOne[0] == 1)
                {
                    sb.Append("力量");
                }
                else if (strOne[0] == 2)
                {
                    sb.Append("体质");
                }
                else if (strOne[0] == 3)
                {
                    sb.Append("强度");
                }
                else if (strOne[0] == 4)
                {
                    sb.Append("敏捷");
                }
                else if (strOne[0] == 5)
                {
                    sb.Append("魔力");
                }

                sb.Append("[ffffff]属性成长值");

                var addNum = strOne[1];

                if (addNum > 0)
                {
                    if (addNum > 0.3f)
                    {
                        sb.Append("[ffaa00]大幅增加[ffffff]");
                    }
                    else if (addNum > 0.1f)
                    {
                        sb.Append("[00ffff]小幅增加[ffffff]");
                    }
                    else
                    {
                        sb.Append("[00ff00]略有增加[ffffff]");
                    }
                }
                else if (addNum <= 0)
                {
                    if (addNum < -0.3f)
                    {
                        sb.Append("[ff00ff]大幅减少[ffffff]");
                    }
                    else if (addNum + 0.1 > 0)
                    {
                        sb.Append("[ffa0ff]小幅减少[ffffff]");
                    }
                    else
                    {
                        sb.Append("[e30c0c]略有减少[ffffff]");
                    }
                }
            }

            if (i < natureAttr.Length - 1)
            {
                sb.Append("[ffffff]\n");
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Returns −1 when the tables are not loaded or the species is unknown.
    /// </summary>
    public static int GetPetStarLevel(int petNum)
    {
        int returnValue = -1;
        if (_numbers != null)
        {
            int dataRowIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);
            if (dataRowIndex > -1)
            {
                returnValue = _starLevels[dataRowIndex];
            }
        }
        return returnValue;
    }

    //根据类型获取六维额定增加的星级.
    public static int GetPetCharacterStarsByType(int petNum, TYPE_Character characterType)
    {
        // Returns −1 for an unknown species or a type outside the five character stats.
        int returnValue = -1;
        if (_numbers != null)
        {
            int dataRowIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);
            if (dataRowIndex > -1)
            {
                switch (characterType)
                {
                    case TYPE_Character.Character_Force:
                        returnValue = _forceLvUpStars[dataRowIndex];
                        break;
                    case TYPE_Character.Character_Agility:
                        returnValue = _quickLvUpStars[dataRowIndex];
                        break;
                    case TYPE_Character.Character_Magic:
                        returnValue = _magicLvUpStars[dataRowIndex];
                        break;
                    case TYPE_Character.Character_Physique:
                        returnValue = _bodyLvUpStars[dataRowIndex];
                        break;
                    case TYPE_Character.Character_Strength:
                        returnValue = _strongLvUpStars[dataRowIndex];
                        break;
                    default:
                        break;
                }
            }
        }

        return returnValue;
    }

    //根据元素属性编号,取名字.
    public static string GetElementAttrName(TYPE_Element elementAttrType)
    {
        // Returns the one-character element name, or an empty string for no element or an unlisted
        // value.
        var returnValue = string.Empty;

        switch (elementAttrType)
        {
            case TYPE_Element.Element_NoType:
                returnValue = string.Empty;
                break;
            case TYPE_Element.Element_Soil:
                returnValue = "地";
                break;
            case TYPE_Element.Element_Walter:
                returnValue = "水";
                break;
            case TYPE_Element.Element_Fire:
                returnValue = "火";
                break;
            case TYPE_Element.Element_Wind:
                returnValue = "风";
                break;
            case TYPE_Element.Element_Light:
                returnValue = "光";
                break;
            case TYPE_Element.Element_Darkness:
                returnValue = "暗";
                break;
        }
        return returnValue;
    }

    /// <summary>
    /// Empty string for an unknown number.
    /// </summary>
    public static string GetPetNameByNumber(int num)
    {
        var returnValue = string.Empty;
        int dataRowIndex = Sdk.Tools.getIndexByInt(_numbers, num);
        if (dataRowIndex > -1)
        {
            returnValue = _names[dataRowIndex];
        }
        return returnValue;
    }

    /// <summary>
    /// Empty string when the species is unknown or actions are not loaded.
    /// </summary>
    public static string GetPetActionOnUI(int petNum)
    { 
        var readyToIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);

        if (readyToIndex > -1 && _petActions != null)
        {
            return _petActions[readyToIndex];
        }
        return string.Empty;
    }

    /// <summary>
    /// Empty string for an unknown nature number.
    /// </summary>
    public static string GetNatureNameByNum(int num)
    {
        int dataRowIndex = Sdk.Tools.getIndexByInt(_petNatureNums, num);
        if (dataRowIndex > -1)
        {
            return _petNatureNames[dataRowIndex];
        }
        return string.Empty;
    }

    public static void InitGoodsDressedForPetByJson(JSONObject data)
    {
        try
        {
            if (data != null)
            {
            }
        }
        catch (Exception e)
        {
            if (Sdk.Print.isPrint)
            {
                Sdk.Print.printString("解析宠物身上的物品 "
                    + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Builds owned pets with the (Role, JSONObject) constructor and skips null or empty entries.
    /// The returned list is new and is not attached to the role.
    /// </summary>
    public static List<Pet> InitAllOwnPetListByJson(Role role, JSONObject netData)
    {
        var petList = new List<Pet>();
        if (netData.Count > 0)
        {
            for (int i = 0; i < netData.Count; i++)
            {
                var oneData = netData[i];
                if (oneData != null && oneData.Count > 0)
                {
                    Pet onePet = new Pet(role, oneData);
                    petList.Add(onePet);
                }
            }
        }
        return petList;
    }

    /// <summary>
    /// Has no effect while the free list is null. Remove drops only the first equal element.
    /// </summary>
    public static void ChangeEquipList(Pet_Equip remove, Pet_Equip add)
    {
        if (_freeEquipList != null)
        {
            if (remove != null)
            {
                _freeEquipList.Remove(remove);
            }
            if (add != null)
            {
                _freeEquipList.Add(add);
            }
        }
    }

    //根据type数值取得名称
    public static string GetTypeNameByTypeNum(int petTypeNum)
    {
        // Empty string when the race number is not in the table.
        string str = string.Empty;
        var dataRowIndex = Sdk.Tools.getIndexByInt(_petTypeNums, petTypeNum);
        if (dataRowIndex > -1)
        {
            str = _petTypeNames[dataRowIndex];
        }

        return str;
    }

    /// <summary>
    /// Returns −1 when the tables are not loaded or the species is unknown.
    /// </summary>
    public static int GetPetEthnicNum(int petNum)
    {
        var returnValue = -1;
        if (_numbers != null)
        {
            int dataRowIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);
            if (dataRowIndex > -1)
            {
                returnValue = _types[dataRowIndex];
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Performs the same race-number lookup as GetTypeNameByTypeNum.
    /// </summary>
    public static string GetEthnicNameByTypeNum(int ethnicName)
    {
        string str = string.Empty;
        var dataRowIndex = Sdk.Tools.getIndexByInt(_petTypeNums, ethnicName);
        if (dataRowIndex > -1)
        {
            str = _petTypeNames[dataRowIndex];
        }

        return str;
    }

    /// <summary>
    /// Empty string when the tables are not loaded or the species is unknown.
    /// </summary>
    public static string GetPetIcon(int petNum)
    {
        var returnValue = string.Empty;
        if (_numbers != null)
        {
            int dataRowIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);
            if (dataRowIndex > -1)
            {
                returnValue = _iconPaths[dataRowIndex];
            }
        }
        return returnValue;
    }

    //获取培养名称
    public static string GetCultivateName(int type)
    {
        // Empty string for an unknown cultivation type.
        var str = string.Empty;
        var dataRowIndex = Sdk.Tools.getIndexByInt(_cultivateAttrTypes, type);
        if (dataRowIndex > -1)
        {
            str = _cultivateNames[dataRowIndex];
        }

        return str;
    }

    // 获取宠物天赋技能编号
    public static int GetPetTalentSkillNum(int petNum)
    {
        // Returns 0 when the species is unknown.
        var value = 0;
        var dataRowIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);
        if (dataRowIndex > -1)
        {
            value = _talentSkills[dataRowIndex];
        }

        return value;
    }
    public static string GetPetTalentSkillName(int petNum)
    {
        // Goes from species to talent number to talent name. Empty string if either lookup fails.
        var str = string.Empty;
        var skillNum = GetPetTalentSkillNum(petNum);
        var dataRowIndex = Sdk.Tools.getIndexByInt(_talentSkillNumDatas, skillNum);
        if (dataRowIndex > -1)
        {
            str = _talentSkillNameDatas[dataRowIndex];
        }

        return str;
    }

    public static float GetScaleRateByPetNum(TYPE_PetScale type, int petNum)
    {
        // Static form of getScaleRate for any species. Returns 1 for an unknown species or a row
        // that is not four long.
        var returnValue = 1f;
        var rowIndex = Sdk.Tools.getIndexByInt(_numbers, petNum);
        if (rowIndex > -1)
        {
            var petModelDockSize = _scaleRates[rowIndex];
            if (petModelDockSize != null && petModelDockSize.Length == 4)
            {
                switch (type)
                {
                    case TYPE_PetScale.Scale_UI:
                        returnValue = petModelDockSize[0];
                        break;
                    case TYPE_PetScale.Scale_HomeLand:
                        returnValue = petModelDockSize[1];
                        break;
                    case TYPE_PetScale.Scale_General:
                        returnValue = petModelDockSize[2];
                        break;
                    case TYPE_PetScale.Scale_Elite:
                        returnValue = petModelDockSize[3];
                        break;
                    default:
                        break;
                }
            }
        }
        return returnValue;
    }



    //按照单个角色的宠物列表获取列表
    public static List<Pet> GetPetListByPosition(Role role, Position_Pet position)
    {
        // Returns null, not an empty list, when nothing matches or the role or its pets are
        // missing.
        List<Pet> list = null;
        if (role != null && role.Pets != null)
        {
            Pet curPet = null;
            for (var i = 0; i < role.Pets.Count; i++)
            {
                curPet = role.Pets[i];
                if (curPet != null && curPet.Position_Pet == position)
                {
                    if (list == null)
                    {
                        list = new List<Pet>();
                    }
                    list.Add(curPet);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Only pets in the bag count toward PetMaxAmount. For example, with a maximum of 5 and five
    /// pets already in the bag, this returns false. A null list allows adding; a null role does
    /// not.
    /// </summary>
    public static bool isAllowAddToPetList(Role role)
    {
        if (role != null)
        {
            if (role.Pets == null)
            {
                return true;
            }
            int petCount = 0;
            for (int i = 0; i < role.Pets.Count; i++)
            {
                if (role.Pets[i] != null && role.Pets[i].Position_Pet == Position_Pet.Position_InBag)
                {
                    petCount++;
                }
            }
            if (petCount < role.PetMaxAmount)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first pet with the Id, or null.
    /// </summary>
    public static Pet GetPetFromPetListByPetId(Role role, int petId)
    {
        if (role.Pets != null)
        {
            for (int i = 0; i < role.Pets.Count; i++)
            {
                if (role.Pets[i] != null && role.Pets[i].Id == petId)
                {
                    return role.Pets[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Unknown types return 0.
    /// </summary>
    public int GetAptitudeValueByType(TYPE_Character type)
    {
        var aptitue = 0;
        switch (type)
        {
            case TYPE_Character.Character_Force:

                aptitue = ForceAptitude;
                break;

            case TYPE_Character.Character_Physique:

                aptitue = PhysiqueAptitude;
                break;

            case TYPE_Character.Character_Strength:

                aptitue = StrengthAptitude;
                break;

            case TYPE_Character.Character_Agility:

                aptitue = AgilityAptitude;
                break;

            case TYPE_Character.Character_Magic:
                aptitue = MagicAptitude;
                break;
            default:
                break;
        }

        return aptitue;
    }
}
