using UnityEngine;
using Sdk;

namespace Battle
{
	public class Buff
	{
		public BuffFixData buffFixData;
		public byte addTag;
		public byte turns;		//持续回合数
		/// <summary>
		/// The value is read as a per-mille chance against a random value in [0,1000).
		/// </summary>
		public byte limit;		//参数千分比randomValue [0,1000)
		public byte argType;		
		public short arg;			//[0]=ARG_INT,[1]=ARG_PER
	    public GameObject attachObject;// buff附加的障碍物

	}
}
