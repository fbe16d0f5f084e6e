/// <summary>
/// 宠物种族
/// </summary>
public enum PetEthnic
{
    /// <summary>
    /// Races start at 1, so zero, the default of an unset field, is no race.
    /// </summary>
    EthnicPlant = 1,        // 植物
    EthnicInsect = 2,      // 虫
    EthnicAquatic = 3,       // 水族
    EthnicSpecial = 4,     // 特殊
    EthnicDragon=5,     //龙
    EthnicAthanasy=6,       //不死
    EthnicHuman=7,     //人
    EthnicBeast=8,      //兽
    EthnicAngel=9,      //天使
    EthnicDevil=10,     //恶魔
}


/// <summary>
/// 宠物性格类型
/// </summary>
public enum TYPE_Character
{
    /// <summary>
    /// Numbered from 1, so default(TYPE_Character) matches no member.
    /// </summary>
    Character_Force = 1,        //力量型性格
    Character_Physique = 2,     //体力型性格
    Character_Strength = 3,     //技巧型性格
    Character_Agility = 4,      //敏捷型性格
    Character_Magic = 5         //魔法型性格
}

/// <summary>
/// 宠物元素属性类型
/// </summary>
public enum TYPE_Element
{
    /// <summary>
    /// Zero is Element_NoType, so an unset element field reads as no element.
    /// </summary>
    Element_NoType = 0,         //无属性
    Element_Soil = 1,           //土
    Element_Walter = 2,         //水
    Element_Fire = 3,           //火
    Element_Wind = 4,           //风
    Element_Light = 5,          //光
    Element_Darkness = 6,       //暗

}

/// <summary>
/// 宠物免疫类型
/// </summary>
public enum TYPE_Immunity
{
    Immunity_Vertigo = 1,       //免疫眩晕
    Immunity_Petrification = 2, //免疫石化
    Immunity_Poision = 3,       //免疫中毒
    Immunity_Chaos = 4,         //免疫混乱
}


/// <summary>
///  宠物栽培类型
/// </summary>
public enum TYPE_CultivateAttr
{
    /// <summary>
    /// Zero-based, unlike the other pet enums here.
    /// </summary>
    Cultivate_HP = 0,  //HP变化栽培
    Cultivate_Mp = 1,  // Mp变化栽培
    Cultivate_Attack = 2,  // 攻击变化栽培
    Cultivate_Def = 3,  // 防御变化栽培
    Cultivate_MagicAtk = 4,  // 魔法攻击变化栽培
    Cultivate_MagicDef = 5,  // 魔法防御变化栽培
}

/// <summary>
/// 宠物模型状态
/// </summary>
public enum TYPE_PetScale
{
    Scale_UI = 0,
    Scale_HomeLand = 1,
    Scale_General = 2,
    Scale_Elite = 3,
}

/// <summary>
/// 宠物所在位置
/// </summary>
public enum Position_Pet
{
    /// <summary>
    /// Starts at 1, so zero is no position.
    /// </summary>
    Position_InBag = 1, // 背包
    Position_InStore = 2, // 仓库
    Postion_InMail = 3, // 邮件
}
