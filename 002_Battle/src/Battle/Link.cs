/*
 * Component that carries a battle role, item and skill reference on its game object.
 */
using UnityEngine;

namespace Battle
{
	public class Link:MonoBehaviour {
		public BattleRole battleRole;	
		public Item	item;
		public BattleSkill battleSkill;
	}
}
