using UnityEngine;

namespace Battle
{
	/// <summary>
	/// One arrow of a bow user: loosed at the last hit frame of the attack clip, it flies to the
	/// target and, on arrival, lands the attack (or the skill, for a skill shot) and ends the
	/// owner's action. BattleRole.play calls run() every frame.
	/// </summary>
	public class ArrowAttack
	{
		private static float arrowSpeed = 30f;

		public bool isSkill;
		public BattleSkillFixData skillData;

		private BattleRole owner;
		private BattleRole target;
		private bool flying;
		private float startTime;
		private float flyTime;

		public void setOwner(BattleRole theOwner)
		{
			owner = theOwner;
		}

		public void setTarget(BattleRole theTarget)
		{
			target = theTarget;
		}

		public void startArrowPlay()
		{
			Vector3 source = owner.position + new Vector3(0f, owner.getHeight() / 2f, 0f);
			Vector3 dest = target.position + new Vector3(0f, target.getHeight() / 2f, 0f);
			int effectNum = (isSkill && skillData != null && skillData.effect > 0) ? skillData.effect : BattleConfig.arrowEffect;
			flyTime = owner.throwEffect(effectNum, source, dest, arrowSpeed);
			startTime = Time.time;
			flying = true;
		}

		public void run()
		{
			if (!flying || Time.time - startTime < flyTime)
				return;
			flying = false;
			if (isSkill)
				target.beLastSkillHit(owner);
			else
				target.beLastHit(owner);
			owner.atkEnd();
		}
	}
}
