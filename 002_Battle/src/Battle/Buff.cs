/*
 * One buff on a role: a reference to its shared BuffFixData definition plus this instance's tag,
 * turns, limit, argument type and argument, and an optional attached GameObject. The static bytes
 * copy BuffLib.BUFF_TYPE members and the argType codes.
 */
using UnityEngine;
using Sdk;

namespace Battle
{
	public class Buff
	{
		//buff类型(BuffLib.BUFF_TYPE)
		public static byte TYPE_UNSKILL = (byte)BuffLib.BUFF_TYPE.VERTIGO;
		public static byte TYPE_PETRIFY = (byte)BuffLib.BUFF_TYPE.PETRIFY;
		public static byte SKILL_LOCK = (byte)BuffLib.BUFF_TYPE.SEAL;
		public static byte TYPE_ENANTIOELEMENT = (byte)BuffLib.BUFF_TYPE.PROP_CONVERT;
		//argType
		public static byte ARG_TYPE_VALUE = 0;
		public static byte ARG_TYPE_RATE = 1;
		public BuffFixData buffFixData;
		public byte addTag;
		public byte turns;		//持续回合数
		public byte limit;		//参数千分比randomValue [0,1000)
		public byte argType;		
		public short arg;			//[0]=ARG_INT,[1]=ARG_PER
	    public GameObject attachObject;// buff附加的障碍物

	}
}
