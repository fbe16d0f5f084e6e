using UnityEngine;

namespace Battle
{
	/// <summary>
	/// Sits on every role body and receives the animation events that BattleRoleLib.addRoleFixData
	/// adds to the clips (bt_hit at each hit frame, bt_lastHit at the last one, ..._End as a clip
	/// finishes), passing each on to the body's BattleRole (found through Link).
	/// </summary>
	public class BattleEvent : MonoBehaviour
	{
		//BattleRole.showSelectRect: 隐藏所有选中框
		public static byte RECT_NONE = (byte)BattleRole.SELECT_TYPE.NONE;

		private BattleRole getRole()
		{
			Link link = GetComponent<Link>();
			return link != null ? link.battleRole : null;
		}

		// The skill's targets when it has some, otherwise the attack target.
		private BattleRole[] getTargets(BattleRole role)
		{
			if (role.currBattleSkill != null && role.currBattleSkill.skillTargets != null)
				return role.currBattleSkill.skillTargets;
			if (role.getAtkTarget() != null)
				return new BattleRole[] { role.getAtkTarget() };
			return new BattleRole[0];
		}

		private void hit(bool last)
		{
			BattleRole role = getRole();
			if (role == null)
				return;
			// A bow shot lands when its arrow arrives; the last hit frame only looses it.
			if (role.currArrowAttack != null)
			{
				if (last)
					role.startPlayTargetEffect();
				return;
			}
			BattleRole[] targets = getTargets(role);
			for (int i = 0; i < targets.Length; i++)
			{
				if (targets[i] == null)
					continue;
				if (last)
					targets[i].beLastHit(role);
				else
					targets[i].beHit(role);
			}
		}

		void bt_hit() { hit(false); }
		void bt_lastHit() { hit(true); }
		void bt_phySkillHit() { hit(false); }
		void bt_lastPhySkillHit() { hit(true); }
		void bt_comboSkillHit() { hit(false); }
		void bt_lastComboSkillHit() { hit(true); }

		void bt_attackEnd()
		{
			BattleRole role = getRole();
			if (role != null)
				role.attackEnd();
		}

		void bt_beHitEnd()
		{
			BattleRole role = getRole();
			if (role != null)
				role.beHitEnd();
		}

		void bt_attackEffect2()
		{
			BattleRole role = getRole();
			if (role != null)
				role.attackEffect2();
		}

		void bt_playSkillEffect()
		{
			BattleRole role = getRole();
			if (role != null)
				role.startPlayTargetEffect();
		}

		// The cast clip is over: the caster stands again. A skill or an item still running ends
		// itself (BattleSkill calls skillEnd, Item useItemEnd); anything else lets the turn go on now.
		void bt_atkSkillEnd()
		{
			BattleRole role = getRole();
			if (role == null)
				return;
			if (role.currBattleSkill == null && role.currUsedItem == null)
				role.setInActing(false);
			if (role.isLive())
				role.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_WAIT);
		}

		void bt_winEnd()
		{
			BattleRole role = getRole();
			if (role != null)
				role.winEnd();
		}

		void bt_reliveEnd()
		{
			BattleRole role = getRole();
			if (role != null)
				role.reliveEnd();
		}
	}
}
