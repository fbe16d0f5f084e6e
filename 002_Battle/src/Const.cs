using UnityEngine;
using Battle;
using Sdk;

public class Const
{
	//战斗相关数据这里计算要严格使用byte
    public static byte ELEMENT_WATER = 1;
    public static byte ELEMENT_FIRE = 2;
    public static byte ELEMENT_WIND = 3;
    public static byte ELEMENT_LIGHT = 4;
    public static byte ELEMENT_DARK = 5;
    /// <summary>
    /// No initializer is given, so this is 0.
    /// </summary>
    public static byte ELEMENT_EARTH;
    public static byte ELEMENT_ORIGNAL = 6;
    public static byte ELEMENT_BLANK = 7;
    public static byte BATTLE_TYPE_RANDOM = 1;
    public static byte BATTLE_TYPE_STORY = 2;
    public static byte BATTLE_TYPE_PVP = 3;
    public static byte BATTLE_TYPE_AUTO = 4;
}
