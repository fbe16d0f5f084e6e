/*
 * Definition data for one skill, read by BattleSkill. Its range, distance, position and type codes
 * are compared with BattleData constants. Per-level arrays such as useMagic and useMagicPercent
 * are indexed by level - 1. lifeTime and hitTimeArr are in seconds, measured from the reference
 * time BattleSkill keeps in effectStartTime. isGroupSkill is true only for RANGE_ALL, and
 * isReLiveSkill only for SKILL_TYPE_RELIVE.
 */
using System;
using UnityEngine;
using Sdk;

namespace Battle
{
    public class BattleSkillFixData
    {
        public int num;
        public String name;
        public String iconpath;
        public byte maxLv;
        public byte type;
        public byte isActive;
        public byte targetType;
        public byte range;
        public byte distance;
        public byte position;//目标位置
        public short[] bindSkill;
        public short timesLimit;
        public short buffEffect;
        public short[] buffRate;
        public short[][] benefitArgs;
        public byte elementProp;
        public short[] changeSpeed;
		public short[] hitRate;
		public short[] useMagic;
        public short[] useMagicPercent;

        public short[][] resultArgs;
        public short actNum;

        public short effect;
        public short hitEffect;
        public float lifeTime;
        /// <summary>
        /// The last entry is treated as the final hit; a null array means a single hit after
        /// lifeTime.
        /// </summary>
        public float[] hitTimeArr;

        public short skillSound;

        public bool isGroupSkill()
        {
            if (range == BattleData.RANGE_ALL)
            {
                return true;
            }
            return false;
        }
        public bool isReLiveSkill()
        {
            if (type == BattleData.SKILL_TYPE_RELIVE)
            {
                return true;
            }
            return false;
        }
    }
}
