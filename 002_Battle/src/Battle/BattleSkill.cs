/*
 * Plays one skill cast as a time-driven state machine advanced by run() each frame. startSkillPlay
 * enters the sing state. After it, skill number 1 throws a flying effect and waits its flight
 * time, while others spawn their effects at once. Hits are then applied at the times in
 * hitTimeArr, or once after lifeTime. A one-second wait follows, and then the owner's skillEnd is
 * called. setOwner and setSkillTarget(s) must be called before startSkillPlay, since run() uses
 * owner and skillTargets without null checks. The class also computes MP cost and builds
 * description text.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using Sdk;
namespace Battle
{
    public class BattleSkill
    {
        public byte state;
		public static byte STATE_FLY = 1;
        public static byte STATE_EFFECT_TO_TARGET = 2;
        public static byte STATE_EFFECT_TO_DESTROY = 3;
        public static byte STATE_END = 4;
        /// <summary>
        /// Has no initializer, so it is 0, the same as the default value of state.
        /// </summary>
        public static byte STATE_SING;
        /// <summary>
        /// These mirror the BattleSkillLib.TYPE values as bytes, for comparison with skill type
        /// fields.
        /// </summary>
        public static byte SKILL_TYPE_PHY = (byte)BattleSkillLib.TYPE.PHYSICAL;
        public static byte SKILL_TYPE_COMBO = (byte)BattleSkillLib.TYPE.COMBO;
        public enum SKILL_DISTANCE : byte
        {
            DISTANCE_CLOSE = 1,
            DISTANCE_REMOTE = 2,
        }
        public enum SKILL_RANGE : byte
        {
            RANGE_SINGLE = 1,
        }
        public enum SKILL_TARGET_TYPE : byte
        {
            TARGET_ENERMY = 2,
        }

        public BattleSkillFixData battleSkillFixData;
        public BattleRole owner;
        public byte level;
        public BattleRole[] skillTargets;

        /// <summary>
        /// Reused as the reference time for each phase. It is reset when singing ends, but not
        /// after the flight, so for the flying skill the hit times also include the flight time.
        /// </summary>
        private float effectStartTime;
        private byte hitIndex;

        private float destroyStartTime;
        /// <summary>
        /// Seconds to wait in STATE_EFFECT_TO_DESTROY before moving to STATE_END.
        /// </summary>
        private float destroyDurationTime = 1.0f;

        /// <summary>
        /// Not set in this class, so it stays 0. The sing phase then ends on the first run() in a
        /// later frame than startSkillPlay.
        /// </summary>
        private float singTime;

        private bool startSkill;
        private bool instance;
        public byte rate;
        /// <summary>
        /// Flight duration returned by throwEffect. STATE_FLY waits this long before the effect is
        /// created.
        /// </summary>
        private float flyTime;

        public bool isInstance()
        {
            return instance;
        }
        /// <summary>
        /// Cost is the flat amount plus a percentage of mpMax, both taken at index level - 1, so
        /// level must be at least 1. A MP_USED_ADD_SUCC buff then reduces it by a rate or a fixed
        /// value, and the result is clamped at 0. For example, flat 20 plus 10% of 300 gives 50; a
        /// 20% rate buff removes 10, leaving 40, while a value buff of 60 would clamp to 0. Integer
        /// division truncates.
        /// </summary>
        public int calcUseMP(BattleRole battleRole)
        {
            int mpMax = battleRole.mpMax;

            int inc1 = 0;
            if (battleSkillFixData.useMagic != null)
            {
                inc1 += battleSkillFixData.useMagic[level - 1];
            }
            if (battleSkillFixData.useMagicPercent != null)
            {
                int inc2 = (mpMax * battleSkillFixData.useMagicPercent[level - 1]) / 100;
                inc1 += inc2;
            }
            int inc3 = 0;
            Buff b =  battleRole.getMyBuff(BattleRole.MP_USED_ADD_SUCC);
            if (b != null)
            {
                if (b.argType == Buff.ARG_TYPE_RATE)
                {
                    inc3 = (inc1 * b.arg) / 100;
                }
                else if (b.argType == Buff.ARG_TYPE_VALUE)
                {
                    inc3 = b.arg;
                }
            }
            inc1 -= inc3;
            if (inc1 < 0)
            {
                inc1 = 0;
            }
            return inc1; 
        }
        /// <summary>
        /// Adds one range line only for the ranges listed, and nothing for others. Any distance
        /// other than DISTANCE_FAR is described as close. The per-level skill note is appended
        /// last.
        /// </summary>
        public String getDesc()
        {
            StringBuilder desc = new StringBuilder();

            if (battleSkillFixData.range == BattleData.RANGE_ALL)
            {
                desc.Append("范围：全体\n");

            }
            else if (battleSkillFixData.range == BattleData.RANGE_ONE_FAR || battleSkillFixData.range == BattleData.RANGE_ONE_NEAR)
            {
                desc.Append("范围：单体\n");

            }
            else if (battleSkillFixData.range == BattleData.RANGE_ALL_PET)
            {
                desc.Append("范围：全部宠物\n");

            }
            else if (battleSkillFixData.range == BattleData.RANGE_ONE_FRONT)
            {
                desc.Append("范围：前排单体\n");

            }
            else if (battleSkillFixData.range == BattleData.RANGE_SELF)
            {
                desc.Append("范围：自己\n");

            }
            else if (battleSkillFixData.range == BattleData.RANGE_ONE_NOT_SELF)
            {
                desc.Append("范围：除自己之外的单体\n");

            }
            else if (battleSkillFixData.range == BattleData.RANGE_ONE_PET)
            {
                desc.Append("范围：单个宠物\n");
            }
            else if (battleSkillFixData.range == BattleData.RANGE_ROW)
            {
                desc.Append("范围：单排\n");
            }
            if (battleSkillFixData.distance == BattleData.DISTANCE_FAR)
            {
                desc.Append("距离：远距\n");
            }
            else
            {
                desc.Append("距离：近距\n");
            }
            desc.Append(Skill.GetSillNoteByNum(battleSkillFixData.num,level));
            return desc.ToString();
        }
        public void setOwner(BattleRole theOwner)
        {
            owner = theOwner;
        }
        /// <summary>
        /// Wraps a single target in a new one-element array, replacing any earlier targets.
        /// </summary>
        public void setSkillTarget(BattleRole target)
        {
            skillTargets = new BattleRole[1];
            skillTargets[0] = target;
        }
        public void setSkillTargets(BattleRole[] targets)
        {
            skillTargets = targets;
        }
        /// <summary>
        /// Resets the timer and hit index, so the same object can be played again once it has
        /// ended.
        /// </summary>
        public void startSkillPlay()
        {
            startSkill = true;
            effectStartTime = Time.time;
            hitIndex = 0;
            state = STATE_SING;
        }
        /// <summary>
        /// A group skill positioned at the centre spawns one effect at the team centre, chosen by
        /// the side of skillTargets[0]. Otherwise each target that has not flown out gets its own
        /// effect 0.1 above its body. Each effect destroys itself after lifeTime.
        /// </summary>
        private void createGameObject()
        {
            Effect effect = EffectLib.getEffectByNum(battleSkillFixData.effect);
            if (effect != null)
            {
                if (battleSkillFixData.isGroupSkill() && battleSkillFixData.position == BattleData.SKILL_POSITION_CENTER)
                {
                    Vector3 center;
                    if (skillTargets[0].isFriend)
                    {
                        center = BattleData.friendTeamCenterPos;
                    }
                    else
                    {
                        center = BattleData.enemyTeamCenterPos;
                    }
                    GameObject obj = (GameObject)GameObject.Instantiate(effect.resource,center , Quaternion.identity);
                    obj.AddComponent<AutoDestroy>().destroyTime = battleSkillFixData.lifeTime;
                    obj.transform.parent = Battle.battleRoot.transform;
                }
                else
                {
                    for (int i = 0; i < skillTargets.Length; i++)
                    {
                        bool ok = true;
                        if (ok)
                        {
                            if (!skillTargets[i].isFlyout)
                            {
                                GameObject obj = (GameObject)GameObject.Instantiate(effect.resource);
                                obj.transform.position = skillTargets[i].getBodyObject().transform.position + new Vector3(0f, 0.1f, 0f);
                                obj.AddComponent<AutoDestroy>().destroyTime = battleSkillFixData.lifeTime;
                                obj.transform.parent = Battle.battleRoot.transform;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Switches to STATE_EFFECT_TO_TARGET without resetting effectStartTime. The sound plays
        /// only for immediate target types. Call positions come from the owner's current command
        /// result for its own id.
        /// </summary>
        private void createSkillEffect()
        {
            createGameObject();
            state = STATE_EFFECT_TO_TARGET;
            if (battleSkillFixData.targetType == BattleData.SKILL_TARGET_TYPE_IMMEDIATELY)
            {
                SoundLib.playSound(Battle.getInstance().soundObj, battleSkillFixData.skillSound, false, 2f);
            }
            BattleResult battleResult = owner.currCommand.getBattleResultByTargetId(owner.id);
            if (battleResult != null)
            {
                ArrayList callPos = battleResult.getCallPos();
                for (int i = 0; callPos != null && i < callPos.Count; i++)
                {
                    Vector3 pos = (Vector3)callPos[i];
                    EffectLib.playEffect(BattleConfig.callSkillEffect, pos,1f);
                }
            }
        }
        /// <summary>
        /// Each call advances at most one step, so at most one hit is applied per frame.
        /// </summary>
        public void run()
        {
            if (!startSkill)
            {
                return;
            }
            if (state == STATE_SING)
            {
                if (Time.time - effectStartTime > singTime)
                {
                    effectStartTime = Time.time;
                    if (battleSkillFixData.num == 1)
                    {
                        owner.getBodyObject().transform.LookAt(skillTargets[0].getBodyObject().transform);
                        flyTime = owner.throwEffect(BattleConfig.flyBombEffect, owner.position + new Vector3(0f, owner.getHeight() / 2f, 0f), skillTargets[0].position+new Vector3(0f,skillTargets[0].getHeight()/2f,0f), 30f, 0f);
						state = STATE_FLY;
                    }
                    else
                    {
                        createSkillEffect();
                    }
                }
            }
			else if(state == STATE_FLY)
			{
				if(Time.time-effectStartTime >= flyTime)
				{
					createSkillEffect();
				}
			}
            else if (state == STATE_EFFECT_TO_TARGET)
            {
                // Hits before the last call beSkillHit and show a hit effect only when it returns
                // true. The last hit calls beLastSkillHit on every target and always shows the
                // effect. With times {0.2, 0.5, 0.9}, the hits at 0.2 and 0.5 are regular, and 0.9
                // is the last hit and starts the destroy wait.
                if (battleSkillFixData.hitTimeArr != null)
                {
                    if (hitIndex < battleSkillFixData.hitTimeArr.Length)
                    {
                        if (Time.time - effectStartTime >= battleSkillFixData.hitTimeArr[hitIndex])
                        {
                            if (hitIndex < battleSkillFixData.hitTimeArr.Length - 1)
                            {
                                for (int i = 0; i < skillTargets.Length; i++)
                                {
                                    if (skillTargets[i].beSkillHit(owner))
                                    {
									      playHitEffect(skillTargets[i]);
                                    }
									
                                }
								
                            }
                            else
                            {
                                for (int i = 0; i < skillTargets.Length; i++)
                                {
                                    skillTargets[i].beLastSkillHit(owner);
									playHitEffect(skillTargets[i]);
                                }
								
                                destroyStartTime = Time.time;
                                state = STATE_EFFECT_TO_DESTROY;
                            }
                            hitIndex++;
                        }
                    }
                }
                else
                {
                    // Without hit times, a single final hit lands once lifeTime has passed.
                    if (Time.time - effectStartTime >= battleSkillFixData.lifeTime)
                    {
                        for (int i = 0; i < skillTargets.Length; i++)
                        {
                            skillTargets[i].beLastSkillHit(owner);
							playHitEffect(skillTargets[i]);
                        }
                        destroyStartTime = Time.time;
                        state = STATE_EFFECT_TO_DESTROY;
                    }
                }
            }
            else if (state == STATE_EFFECT_TO_DESTROY)
            {
                if (Time.time - destroyStartTime > destroyDurationTime)
                {
                    state = STATE_END;
                }
            }
            else if (state == STATE_END)
            {
                // skillEnd is called only once, because owner is cleared right after. Clearing
                // startSkill makes later run() calls return at once.
                if (owner != null)
                {
                    owner.skillEnd();
                    owner = null;
                }
                startSkill = false;
            }
        }
		/// <summary>
		/// The hit effect plays at half the target's height above its position.
		/// </summary>
		private void playHitEffect(BattleRole target)
		{
			float yoff = target.getHeight()/2f;
			EffectLib.playEffect(battleSkillFixData.hitEffect,target.position+new Vector3(0f,yoff,0f),1);
		}
    }
}
