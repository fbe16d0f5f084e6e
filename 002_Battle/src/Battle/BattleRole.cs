/*
 * Holds one combatant's battle data (hp, mp, buffs, command, targets) and drives its Unity body
 * through a byte state machine whose transitions also choose the animation clip. execCommand turns
 * currCommand into setAtkTarget, setSkillTargets, setItemTarget, defence or escape, and these call
 * setState. The per-frame play(), which runs only while BattleData's turnStart is set, moves the
 * role toward its target, turns sing states into USESKILL, ends escape-fail runs and steps the
 * current skill, item or arrow. alwaysPlay() runs the fly-out spin, run-out and run-back
 * regardless of turnStart. The hit handlers read the BattleResult stored on the attacker's command
 * under this role's id and apply it to the guarder when one is recorded.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections;
using Sdk;
using TinyJSON;
using System.Collections.Generic;

namespace Battle
{
	public class BattleRole
	{
		/// <summary>
		/// Profession codes compared with profType. PROF_BOW makes setAtkTarget, setSkillTargets
		/// and attackEnd shoot from place instead of running to the target. PROF_WIZARD and
		/// PROF_BOW both get the whole enemy list in getAttackTargetList.
		/// </summary>
		public static byte PROF_SOLDIER = 1;
		public static byte PROF_WIZARD = 2;
		public static byte PROF_TRAINER = 3;
		public static byte PROF_BOW = 4;
		/// <summary>
		/// Byte copy of the die enum value, so callers can compare it with the byte state field
		/// without a cast. It follows the enum automatically if the enum order changes.
		/// </summary>
		public static byte STATE_DIE = (byte)STATE_INDEX.STATE_BATTLE_DIE;
		public static byte MP_USED_ADD_SUCC = (byte)BuffLib.BUFF_TYPE.DECREASE_USEMP;
		//回合结果的key(JSONWrap.KEY)
		public static int INTERVENE_ROLE_ID = 44;
		public static int CALL_ROLES_FIX_DATA = 48;
		public static int CALL_ROLE_FIX_DATA = 49;
		/// <summary>
		/// Display names with colour markup, indexed by element index in getElementPropStr. Only
		/// the first six indexes have names, and getElementPropStr skips any index at or past this
		/// array's length.
		/// </summary>
		static string[] elementNames = {"[FF7900]地[-]","[00D5FF]水[-]","[FF0000]火[-]","[00FF80]风[-]","[FFFF00]光[-]","[FF1EC1]暗[-]"};
		/// <summary>
		/// Indexed by race - 1, so race is 1-based here. A race of 0 or above the array length
		/// throws in getRaceName.
		/// </summary>
		static string[] raceNames = { "植物系", "昆虫系", "鱼贝系", "特殊系", "龙系", "不死系", "人形系", "动物系", "天使系", "恶魔系" };
		public byte state;
		/// <summary>
		/// Units per second for runToTarget and runBack. runOut moves at a third of this speed.
		/// </summary>
		float runSpeed = 20.0f;
		
		public int id;
		public int playerId;
		public int partnerId;//伙伴类型，玩家0=人，1=宠，2=等级最高数据库中最低的那只宠
		public byte type;//NPC类型：0=怪物，1=士兵，2=将领，3=盟主
		public int num;
		public string name;
		public int level;
		public int hp;
		public int hpMax;
		public int mp;
		public int mpMax;
		public string element;
		public short weapon;
		public short weaponPhase;
		/// <summary>
		/// Per-model fixed data read all over the class: scale, eliteScale, atkDistanceOffset,
		/// model sounds and effects, and bigSelectRect. It must be set before getScale,
		/// runToTarget, attachSelectRect or any hit handler runs.
		/// </summary>
		public BattleRoleFixData battleRoleFixData;
		
		public BattleRole myMaster;//宠物只有，指向主人
		public BattleRole[] myPets;//觉醒宠物专用（人可以拥有多只宠）指向他的宠物
		
		/// <summary>
		/// Home slot on the battlefield. runBack walks the body back here and snaps onto it, and
		/// runOut measures its 20-unit escape distance from it. changePosition moves only the body
		/// and never updates this field.
		/// </summary>
		public UnityEngine.Vector3 position;
		
		public bool dieing = false;
		public bool flyrotating = false;
		/// <summary>
		/// Once isFlyout or isRunout is true, setState returns at its first check, so these two
		/// states are terminal. gatherTargetList also leaves such roles out of enemy and
		/// dead-friend lists.
		/// </summary>
		public bool isFlyout = false;
		public bool isRunout = false;
		/// <summary>
		/// Side flag. Together with the state it fixes the facing: at rest, friends turn to -90
		/// degrees and enemies to 90 degrees around Y, and running out or failing an escape uses
		/// the opposite angles.
		/// </summary>
		public bool isFriend;
		public bool isFront;
		/// <summary>
		/// Single-target actions store a one-element array and skills store the whole target array.
		/// getAtkTarget always reads element 0.
		/// </summary>
		BattleRole[] atkTarget = null;
		public ArrayList mySkills = null;
		public ArrayList myItems = null;
		/// <summary>
		/// Counts attacks aimed at this role. setAtkTarget increments it on the target, and
		/// beLastHit decrements it once per finished attack (for a combo only after its last
		/// swing). runBack ends slow motion while the count is at or below zero, and beLastHit
		/// allows a fly-out only then.
		/// </summary>
		int attackerAmountCount = 0;

		/// <summary>
		/// Hit-stop fields. startPause records the duration and start time, and checkInPause holds
		/// atkAni at speed 0 until the time has passed.
		/// </summary>
		bool inPauseTime = false;
		float pauseTime = 0.0f;
		float pauseStartTime = 0.0f;

		/// <summary>
		/// Used by play(): a role in the escape-fail state goes back to waiting once more than
		/// escapeFailLimitTime seconds have passed since escapeFailStartTime, which setState sets
		/// on entering that state.
		/// </summary>
		public float escapeFailLimitTime = 1.0f;
		public float escapeFailStartTime = 0.0f;
		
		/// <summary>
		/// Set by beHitFlyout. alwaysPlay spins the helper object for 3 seconds counted from this
		/// time.
		/// </summary>
		float flyStartTime = 0.0f;
		float flyDurationTime = 0.0f;
		
		/// <summary>
		/// The current action objects. play() calls run() on each one that is non-null every frame.
		/// atkEnd clears the arrow, skillEnd clears the skill and useItemEnd clears the item.
		/// </summary>
		public BattleSkill currBattleSkill;
		public Item currUsedItem;
		public ArrowAttack currArrowAttack;
		/// <summary>
		/// Raw acting flag. isInActing also reports false while the role is dead or flown out,
		/// whatever this flag holds.
		/// </summary>
		bool inActing = false;
		/// <summary>
		/// Must be assigned through setBodyObject before almost any other method. It supplies the
		/// Animation, CharacterController, RoleShadow and transform that the movement, effect and
		/// state code use.
		/// </summary>
		GameObject bodyObject;
		
		public GameObject sandglassObj;
		
		//铁血战场属性
		public bool elite;
		public bool isBoss;
		public int profType;
		public int star;
		public int quality;
		public int race;

		/// <summary>
		/// This round's decided command. Hit handlers on a target look up their BattleResult
		/// through the attacker's currCommand, so clearing it early makes those handlers warn and
		/// return, or skip their work.
		/// </summary>
		public Command currCommand;

		//目标列表
		public ArrayList enemyFrontTargetList;
		/// <summary>
		/// The target lists here and just above are rebuilt by gatherTargetList and set to null by
		/// clearTargetList. getAttackTargetList reads them, so gatherTargetList must run first.
		/// </summary>
		public ArrayList enemyBackTargetList;
		public ArrayList enemyTotalTargetList;
		public ArrayList friendLiveTargetList;
		public ArrayList friendDeathTargetList;
		public ArrayList friendLivePetList;

		//选中框
		public GameObject selectRedRect;
		/// <summary>
		/// Selection markers created by attachSelectRect. Friends get only the green and blue ones
		/// and enemies only the red one, so the others stay null and showSelectRect checks each for
		/// null.
		/// </summary>
		public GameObject selectGreenRect;
		public GameObject selectBlueRect;

		/// <summary>
		/// Ring created only for level-1 roles with playerId 0. It is hidden when the role dies or
		/// is knocked flying.
		/// </summary>
		public GameObject lv1Round;

		//标记
		public bool isAutoBattle;
		/// <summary>
		/// Set on the escaping role and on its live pets by execCommand. runOut checks it, together
		/// with the main role's id, before quitting the battle.
		/// </summary>
		public bool isEscape;

		//内功
		public int[] nature;
		/// <summary>
		/// Filled by makeReverseNature. getElementPropStr shows it instead of nature while an
		/// enantioelement buff is active; it stays null until makeReverseNature runs.
		/// </summary>
		public int[] reverseNature;

		/// <summary>
		/// While true, setState turns every request for the waiting state into the defence state,
		/// so the defence pose is kept through hit reactions that end in waiting.
		/// </summary>
		public bool inDefenceStatus = false;//是否防御中

		//记录上次技能做选时的位置
		public float lastSkillScrollPos = 0.0f;
		//上次点击过的技能
		public BattleSkill lastClickedSkill;

		//记录道具列表滚动位置
		public float lastItemScrollPos = 0.0f;
		
		/// <summary>
		/// Buff objects on this role. addBuff creates the list on first use; null means no buffs,
		/// and every reader checks for null.
		/// </summary>
		public ArrayList buffArr = null;
		/// <summary>
		/// Playback speed for the combo clip. checkInPause restores this value rather than 1 when a
		/// pause ends during a combo.
		/// </summary>
		float comboSpeed = 2.0f;

		//分身
		public byte extraTurn = 0;
		public ArrayList extraSkills = null;

		bool haveSendCmd = false;//是否已经发了指令
		public BattleRole myGuarder = null;//保护我的人是谁
		/// <summary>
		/// Set by beLastHit on an attacker that took counter damage; beHitEnd reads and clears it
		/// so that attacker runs back instead of idling.
		/// </summary>
		bool toRunBack = false;//被击完后是否需要跑回来
		
		/// <summary>
		/// Last AnimationState returned by the play calls in setState. checkInPause changes its
		/// speed, and the combo branch reads its wrapMode, so a clip must have been played before
		/// either is used.
		/// </summary>
		AnimationState atkAni;
		/// <summary>
		/// Members are numbered implicitly from 0 and stored as bytes in state, so inserting a
		/// member shifts the value of every later one.
		/// </summary>
		public enum STATE_INDEX:byte
		{
			STATE_BATTLE_WAIT = 0,		//站自然体
			STATE_BATTLE_RUNTOTARGET,		//冲向目标
			STATE_BATTLE_RUNBACK,			//冲回来
			STATE_BATTLE_ATK,				//攻击
			STATE_BATTLE_PHYSKILL,			//物理技能
			STATE_BATTLE_COMBO,				//连击
			STATE_BATTLE_USESKILL,	//使用技能
			STATE_BATTLE_CALL,				//召唤兽
			STATE_BATTLE_BEHIT,				//被击中
			STATE_BATTLE_DIE,				//死了
			STATE_BATTLE_RELIVE,			//复活
			STATE_BATTLE_DEF,				//防御
			STATE_BATTLE_DODGE,				//闪躲
			STATE_BATTLE_WIN,				//胜利，合击时用到了，升降级也用到了

			STATE_BATTLE_BEHIT_FLYOUT,				//被合击击出
			STATE_BATTLE_SKILL_SING,	//技能念咒中
			STATE_BATTLE_RUNOUT,		//逃跑中
			STATE_BATTLE_ESCAPE_FAIL,	//逃跑失败
			STATE_BATTLE_ITEM_SING,	//使用道具念咒中
		}
		
		public enum ROLE_PROP:byte
		{
			ATTACK = 1,		//攻击
			DEFFENCE = 2,	//防御
			MAGIC = 3,		//魔法
			MAGIC_DEF = 4,	//魔法防御
			SPEED = 5,		//速度
			HIT = 6,		//命中
			DODGE = 7,		//闪避
			CRITICAL = 8,	//暴击
			VERTIGO_DEF = 9, //眩晕抗性
			PETRIFY_DEF = 10, //石化抗性
			POISION_DEF = 11, //中毒抗性
			CONFUSE_DEF = 12, //混乱抗性
		}

		/// <summary>
		/// showSelectRect acts only on NONE, RED, GREEN and BLUE; the other values do nothing
		/// there.
		/// </summary>
		public enum SELECT_TYPE:byte
		{
			NONE = 0,
			RED = 1,
			GREEN = 2,
			BLUE = 3,
			BIGRED = 4,
			BIGGREEN = 5,
			FRONTREDLINE = 6,
			BACKREDLINE = 7,
		}
		
		public GameObject getBodyObject()
		{
			return this.bodyObject;
		}
		
		public void setBodyObject(GameObject gameObject)
		{
			this.bodyObject = gameObject;
		}
		
		/// <summary>
		/// Moves the visible body only; the home position field is left unchanged.
		/// </summary>
		public void changePosition(Vector3 pos)
		{
			this.bodyObject.transform.position = pos;
		}

		/// <summary>
		/// Builds the opposite-element view by swapping earth with fire, water with wind and light
		/// with dark, while the original and blank entries keep their own values. For example,
		/// nature[FIRE] = 30 gives reverseNature[EARTH] = 30. nature must be non-null and long
		/// enough for every Const.ELEMENT_ index used here.
		/// </summary>
		public void makeReverseNature()
		{
			reverseNature = new int[nature.Length];
			reverseNature[(int)Const.ELEMENT_EARTH] = nature[(int)Const.ELEMENT_FIRE];
			reverseNature[(int)Const.ELEMENT_FIRE] = nature[(int)Const.ELEMENT_EARTH];
			reverseNature[(int)Const.ELEMENT_WATER] = nature[(int)Const.ELEMENT_WIND];
			reverseNature[(int)Const.ELEMENT_WIND] = nature[(int)Const.ELEMENT_WATER];
			reverseNature[(int)Const.ELEMENT_LIGHT] = nature[(int)Const.ELEMENT_DARK];
			reverseNature[(int)Const.ELEMENT_DARK] = nature[(int)Const.ELEMENT_LIGHT];
			reverseNature[(int)Const.ELEMENT_ORIGNAL] = nature[(int)Const.ELEMENT_ORIGNAL];
			reverseNature[(int)Const.ELEMENT_BLANK] = nature[(int)Const.ELEMENT_BLANK];
		}

		/// <summary>
		/// Joins every non-zero element value after its coloured name. For example, values 10 at
		/// index 0 and 5 at index 2 give the earth label followed by 10, then the fire label
		/// followed by 5. While the enantioelement buff is active it reads reverseNature, which
		/// therefore must already be built.
		/// </summary>
		public string getElementPropStr()
		{
			StringBuilder buf = new StringBuilder();
			int[] myNature = nature;
			if(this.isInAbnormalStatus((int)Buff.TYPE_ENANTIOELEMENT))
				myNature = reverseNature;
			for(int i=0; i<myNature.Length; i++)
			{
				if(myNature[i] != 0 && i < elementNames.Length)
					buf.Append(elementNames[i] + myNature[i]);
			}
			return buf.ToString();
		}

		public string getRaceName()
		{
			return raceNames[race-1];
		}
		
		/// <summary>
		/// A pet is a role with a player owner and a non-zero partnerId. A human has partnerId 0,
		/// and NPCs (playerId 0) are neither.
		/// </summary>
		public bool isPet()
		{
			if(this.playerId>0 && this.partnerId>0)
				return true;
			
			return false;
		}

		public bool isHuman()
		{
			if(this.playerId>0 && this.partnerId==0)
				return true;
			return false;
		}
		
		/// <summary>
		/// Walks backwards so that RemoveAt does not shift entries that are still to be visited.
		/// setState calls this on death; at that point hp is already at or below zero, so the
		/// isLive check keeps the role in the die state.
		/// </summary>
		public void removeAllBuff()
		{
			if(this.buffArr != null)
			{
				for(int i=buffArr.Count-1; i>=0; i--)
				{
					Buff buff = (Buff)buffArr[i];
					if(buff.attachObject != null)
					{
						buffArr.RemoveAt(i);
						
						// Undoes what addBuff did for petrify: restores the shader and sets every
						// clip's speed back to 1, which unfreezes the pose.
						if(buff.buffFixData.type == Buff.TYPE_PETRIFY)
						{
							bodyObject.GetComponent<RoleShadow>().RestoreShader();
							foreach (AnimationState aniState in bodyObject.animation)
							{
								aniState.speed = 1.0f;
							}
							if(this.isLive())
							{
								this.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_WAIT);
							}
						}
						
						GameObject.Destroy(buff.attachObject);
					}
				}
			
				// Drops whatever entries the loop above left in place.
				buffArr.Clear();
			}
		}

		/// <summary>
		/// Removes every buff whose fixed-data num matches, so duplicates added by repeated addBuff
		/// calls all go. The loop walks backwards so removal does not skip entries.
		/// </summary>
		public void removeBuff(int num)
		{
			if(this.buffArr != null)
			{
				for(int i = buffArr.Count - 1; buffArr != null && i >= 0; i--)
				{
					Buff buff = (Buff)buffArr[i];
					if(buff.buffFixData.num == num)
					{
						buffArr.RemoveAt(i);
						
						if(buff.buffFixData.type == Buff.TYPE_PETRIFY)
						{
							bodyObject.GetComponent<RoleShadow>().RestoreShader();
							foreach (AnimationState aniState in bodyObject.animation)
							{
								aniState.speed = 1.0f;
							}
							if(this.isLive())
							{
								this.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_WAIT);
							}
						}
						
						if(buff.attachObject != null)
							GameObject.Destroy(buff.attachObject);
					}
				}
			}
		}
		/// <summary>
		/// Applies the same backward removal once for each number in buffNum. The extra i &lt;
		/// Count check keeps the index inside the shrinking list.
		/// </summary>
		public void removeBuff(int[] buffNum)
		{
			if(this.buffArr == null)
				return;
			
			for(int j=0; j<buffNum.Length; j++)
			{
				if(this.buffArr != null)
				{
					for(int i = buffArr.Count - 1; i >= 0 && i < buffArr.Count; i--)
					{
						Buff buff = (Buff)buffArr[i];
						if(buff.buffFixData.num == buffNum[j])
						{
							buffArr.RemoveAt(i);
							
							if(buff.buffFixData.type == Buff.TYPE_PETRIFY)
							{
								bodyObject.GetComponent<RoleShadow>().RestoreShader();
								foreach (AnimationState aniState in bodyObject.animation)
								{
									aniState.speed = 1.0f;
								}
								
								this.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_WAIT);
							}
							
							if(buff.attachObject != null)
								GameObject.Destroy(buff.attachObject);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Appends a new Buff even when one with the same num is already present. It returns true
		/// only when a visual effect was attached, and removeAllBuff later relies on that
		/// attachObject.
		/// </summary>
		public bool addBuff(int buffNum)
		{
			if(this.buffArr == null)
				this.buffArr  = new ArrayList();
			
			BuffFixData buffFixData = BuffLib.getBuffFixDataByNum(buffNum);
			Buff buff = new Buff();
			buff.buffFixData = buffFixData;
			this.buffArr.Add(buff);
			
			// Petrify swaps in the gray shader and stops the animation. Setting every state's
			// speed to 0 keeps any later clip frozen until removeBuff restores the speeds.
			if(buffFixData.type == Buff.TYPE_PETRIFY)
			{
				bodyObject.GetComponent<RoleShadow>().UseGrayShader();
				this.bodyObject.animation.Stop();
				foreach (AnimationState aniState in bodyObject.animation)
				{
					aniState.speed = 0.0f;
				}

			}
			
			if(buffFixData.attachEffect > 0)
			{
				Effect effect = EffectLib.getEffectByNum(buffFixData.attachEffect);
				GameObject go = (GameObject)GameObject.Instantiate(effect.resource,Vector3.zero,  Quaternion.identity);
				go.transform.parent = bodyObject.transform;
				// Position 0 puts the effect just above the feet. Any other value puts it at half
				// the role's scaled height, so a height of 2 places it at y = 1 under the body.
				if(buffFixData.attachEffectPos == 0)
				{
					go.transform.localPosition = new Vector3(0.0f,0.04f,0.0f);
				}
				else
				{
						go.transform.localPosition = Vector3.zero + new Vector3(0,this.getHeight()/2,0);
				}
				buff.attachObject = go;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Applies between-round changes from a JSON array of [roleId, dataType, value] entries,
		/// acting only on entries for this.id. dataType 1 is hp and 2 is mp; the sign of value
		/// picks damage or gain, and a zero value does nothing. Example: hp 50 with [id, 1, -20]
		/// and [id, 2, -10] leaves hp 30 and shows the first number at offset 0 and the second at
		/// offset 20.
		/// </summary>
		public void execBuff(JSONObject json)
		{
			int progressSecs = 0;
			int progressInterval = 20;
			for(int i=0; json!=null && i<json.Count; i++)
			{
				JSONObject buff = json[i];
				int roleId = (int)buff[0];
				int dataType = (int)buff[1];
				int value = (int)buff[2];
				//需要作的改变有5种：1.血的减少2.血的增加3.魔法的减少4.魔法的增加5.诅咒8种状态的增加(头上标记显示状态)
				//6.buff持续轮次的量减少（有的buff是n个回合，这里不处理，在下一轮前进行处理）
				if(roleId == this.id)
				{
					// Negative hp clamps at 0. Reaching 0 sets the die state unless the role is
					// already dead or flying out; otherwise it sets the hit state.
					if(value < 0)
					{
						if(dataType == 1)
						{
							this.hp += value;
							if(this.hp < 0)
								this.hp = 0;
							BloodManage.getInstance().showNumber(this, value, Color.red, progressSecs);
							MGRBattleNames.getInstance().SetHP(this.bodyObject, (float)this.hp / (float)this.hpMax);
							// Each number shown pushes the next one 20 further, so several changes
							// in one batch do not overlap.
							progressSecs += progressInterval;
							if(hp <= 0)
							{
								if(this.state != (byte)STATE_INDEX.STATE_BATTLE_DIE && this.state != (byte)STATE_INDEX.STATE_BATTLE_BEHIT_FLYOUT)
									this.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_DIE);
							}
							else
							{
								this.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_BEHIT);
							}
						}
						else if(dataType == 2)
						{
							this.mp += value;
							if(this.mp < 0)
								this.mp = 0;
							BloodManage.getInstance().showNumber(this, value, Color.blue, progressSecs);
							MGRBattleNames.getInstance().SetMP(this.bodyObject, (float)this.mp / (float)this.mpMax);
							progressSecs += progressInterval;
						}
					}
					else if(value > 0)
					{
						if(dataType == 1)
						{
							this.hp += value;
							if(this.hp > this.hpMax)
								this.hp = this.hpMax;
							BloodManage.getInstance().showNumber(this, value, Color.green, progressSecs);
							MGRBattleNames.getInstance().SetHP(this.bodyObject, (float)this.hp / (float)this.hpMax);
							progressSecs += progressInterval;
						}
						else if(dataType == 2)
						{
							this.mp += value;
							if(this.mp > this.mpMax)
								this.mp = this.mpMax;
							BloodManage.getInstance().showNumber(this, value, Color.blue, progressSecs);
							MGRBattleNames.getInstance().SetMP(this.bodyObject, (float)this.mp / (float)this.mpMax);
							progressSecs += progressInterval;
						}
					}
					
				}
			}
		}

		/// <summary>
		/// Leaving defence returns to waiting only while hp &gt; 0, so a dead role keeps its die
		/// state.
		/// </summary>
		public void setInDefence(bool inDef)
		{
			inDefenceStatus = inDef;
			if(inDef)
			{
				this.setState((byte)STATE_INDEX.STATE_BATTLE_DEF);
			}
			else
			{
				if(this.hp > 0)
				{
					setState((byte)STATE_INDEX.STATE_BATTLE_WAIT);
				}
			}
		}
		
		/// <summary>
		/// Stores a command decided on this client and calls showSandTimer with false for this
		/// role's id.
		/// </summary>
		public void setCommand(Command command)
		{
			Battle.getInstance().showSandTimer(this.id, false);
			this.currCommand = command;
		}

		/// <summary>
		/// Per-round reset. setInDefence(false) also puts a living role back into the waiting
		/// animation before the command and target references are cleared.
		/// </summary>
		public void battleReset()
		{
			setInDefence(false);
			setInActing(false);
			haveSendCmd = false;
			currBattleSkill = null;
			currCommand = null;
			currUsedItem = null;
			myGuarder = null;
			clearAttackerAmount();
		}

		public void setHaveSendCmd()
		{
			this.haveSendCmd = true;
		}
		
		/// <summary>
		/// Marks the role as having sent its command in both branches, so haveReady becomes true
		/// even when nothing goes to the server.
		/// </summary>
		public void sendCommandToServer(Command cmd)
		{
			Battle.getInstance().showSandTimer(this.id, false);
			if(Battle.isReplay && Battle.getInstance().forceInteractive)
			{
				//不需要给服务器发回合决策指令，本地AI自动生成
			}
			else
			{
				// Keys are the numeric REQUEST_PARAM values as strings. Normal attacks add a
				// target, skills add a skill number and a target id string, and props add item
				// type, item num and target; other command types send only role id and type.
				Dictionary<string, object> dict = JSON.MakeDictionary();
				dict[((int)Const.REQUEST_PARAM.ROLE_ID).ToString()] = id;
				dict[((int)Const.REQUEST_PARAM.COMMAND_TYPE).ToString()] = cmd.commandType;
				if(cmd.commandType == (byte)Const.COMMAND_TYPE_NORMAL)
				{
					dict[((int)Const.REQUEST_PARAM.TARGET_ID).ToString()] = cmd.targetId;
				}
				else if(cmd.commandType == (byte)Const.COMMAND_TYPE_SKILL)
				{
					dict[((int)Const.REQUEST_PARAM.SKILL_NUM).ToString()] = cmd.skillNum;
					dict[((int)Const.REQUEST_PARAM.SKILL_TARGET_IDS).ToString()] = Tools.intArr2Str(cmd.skillTargetIds);
				}
				else if(cmd.commandType == (byte)Const.COMMAND_TYPE_PROP)
				{
					dict[((int)Const.REQUEST_PARAM.ITEM_TYPE).ToString()] = cmd.itemType;
					dict[((int)Const.REQUEST_PARAM.ITEM_NUM).ToString()] = cmd.itemNum;
					dict[((int)Const.REQUEST_PARAM.TARGET_ID).ToString()] = cmd.targetId;
				}
				Net.sendAct(HttpAct.ACT_SEND_COMMAND,JSON.ToJson(dict, false));
			}

			this.haveSendCmd = true;
		}
		
		/// <summary>
		/// Dead roles count as ready, so the round never waits on a command from them.
		/// </summary>
		public bool haveReady()
		{
			if(haveSendCmd || currCommand != null || hp <= 0)
				return true;
			return false;
		}
		
		/// <summary>
		/// A dead or flown-out role reports false even while the raw flag is still set, so nothing
		/// waits on it.
		/// </summary>
		public bool isInActing()
		{
			return this.hp > 0 && isFlyout==false && this.inActing;
		}
		
		public void setInActing(bool isActing)
		{
			this.inActing = isActing;
		}

		/// <summary>
		/// Example: startPause(0.2f) at time 5.0 keeps atkAni at speed 0 on every checkInPause call
		/// until time 5.2.
		/// </summary>
		public void startPause(float pauseTime)
		{
			this.pauseTime = pauseTime;
			this.pauseStartTime = Time.time;
			this.inPauseTime = true;
		}
		
		public void endPause()
		{
			this.inPauseTime = false;
		}
		
		/// <summary>
		/// Runs from play() each frame. When the pause ends, the speed goes back to comboSpeed
		/// during a combo and to 1 otherwise.
		/// </summary>
		public void checkInPause()
		{
			if(inPauseTime)
			{
				if(Time.time - this.pauseStartTime >= this.pauseTime)
				{
					inPauseTime = false;

					if(state == (byte)BattleRole.STATE_INDEX.STATE_BATTLE_COMBO)
					{
						atkAni.speed = comboSpeed;
					}
					else
					{
						atkAni.speed = 1.0f;
					}
				}
				else
				{
					atkAni.speed = 0.0f;
				}
			}
		}

		public void clearAttackerAmount()
		{
			attackerAmountCount = 0;
		}

		public void addAttackerAmount()
		{
			attackerAmountCount++;
		}
		
		/// <summary>
		/// Adds and clamps into 0..mpMax. For example, mp 10 with add -30 gives 0, and mp 90 of 100
		/// with add 30 gives 100.
		/// </summary>
		public void addMP(int add)
		{
			this.mp += add;
			if(this.mp<0)
				this.mp = 0;
			if(this.mp > this.mpMax)
				this.mp = this.mpMax;
		}
		
		/// <summary>
		/// Same clamping as addMP for hp, into 0..hpMax; callers pass negative values for damage.
		/// </summary>
		public void addHP(int add)
		{
			this.hp += add;
			if(this.hp<0)
				this.hp = 0;
			if(this.hp > this.hpMax)
				this.hp = this.hpMax;
		}

		/// <summary>
		/// Returns the first stored target, or null when there is none.
		/// </summary>
		public BattleRole getAtkTarget()
		{
			return atkTarget != null ?atkTarget[0] : null;
		}

		//指向性技能，在自身播放的
		public void playDirEffect(int effectNum)
		{
			// An unknown effect number does nothing. Otherwise the effect is parented to the body
			// at zero local offset and rotation, so it follows the role, and AutoDestroy removes
			// it after 3 seconds.
			Effect effect = null;
			effect = EffectLib.getEffectByNum(effectNum);
			if(effect != null)
			{
				GameObject go = (GameObject)GameObject.Instantiate(effect.resource,position,Quaternion.identity);
				go.AddComponent<AutoDestroy>().destroyTime = 3.0f;
				go.transform.parent = bodyObject.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
			}
		}

		//投掷性技能
		/*
		 * 飞行时间 = 目标远近/速度值
		 * 子弹命中在 飞行时间+addTime 时消失
		 * */
		public float throwEffect(int effectNum, Vector3 source, Vector3 target, float speed, float addTime = 0)
		{
			// Flight time is distance / speed, and the projectile is destroyed at that time plus
			// addTime. Example: distance 10 at speed 20 gives 0.5 seconds. It returns 0 when the
			// effect number is unknown.
			Effect effect = null;
			effect = EffectLib.getEffectByNum(effectNum);
			if(effect != null)
			{
				GameObject go = (GameObject)GameObject.Instantiate(effect.resource,position,Quaternion.identity);
				float distance = Vector3.Distance(source , target);
				
				float time = distance / speed;
				
				AutoDestroy autoDestroy = go.AddComponent<AutoDestroy>();
				autoDestroy.destroyImmediately = true;
				autoDestroy.destroyTime = time + addTime;
				
				go.transform.position = source;
				go.transform.LookAt(target);
				Rigidbody bullet = go.AddComponent<Rigidbody>();
				bullet.useGravity = false;
				// Gravity is off, so the rigidbody flies straight from source to target at speed
				// units per second.
				bullet.velocity = (target - source).normalized * speed;
				
				return time;
			}
			return 0.0f;
		}

		/// <summary>
		/// A null target or a dead attacker clears atkTarget and returns without starting anything.
		/// </summary>
		public void setAtkTarget(BattleRole target)
		{
			if(target == null || this.hp <= 0)
			{
				atkTarget = null;
				return;
			}

			// Counts this attacker on the target before any animation starts; beLastHit and
			// runBack use that count.
			target.addAttackerAmount();
			
			atkTarget = new BattleRole[1]{target};
			this.bodyObject.transform.LookAt(target.bodyObject.transform);
			// Archers shoot from place: the attack state starts at once and an ArrowAttack owns
			// the hit. Every other profession runs toward the target first, and runToTarget picks
			// the attack clip on arrival.
			if(this.profType == PROF_BOW)
			{
				this.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_ATK);
				this.playDirEffect(BattleConfig.bowEffect);
				//发射一只箭矢
				currArrowAttack = new ArrowAttack();
				currArrowAttack.setOwner(this);
				currArrowAttack.setTarget(target);
			}
			else
			{
				this.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_RUNTOTARGET);
			}
			this.setInActing(true);
		}

		public void setSkillTargets(BattleSkill skill, BattleRole[] targets)
		{
			if(targets == null || this.hp <= 0)
			{
				atkTarget = null;
				return;
			}
			// Unlike setAtkTarget, this does not add to the targets' attacker counts.
			atkTarget = targets;

			//射击技能，只要是远距离单体攻击的都用射击模式
			if(this.profType == PROF_BOW && skill.battleSkillFixData.distance == (byte)BattleSkill.SKILL_DISTANCE.DISTANCE_REMOTE
			         && skill.battleSkillFixData.range == (byte)BattleSkill.SKILL_RANGE.RANGE_SINGLE
			         )
			{
				this.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_ATK);
				
				this.playDirEffect(BattleConfig.bowEffect);
				//发射一只箭矢
				currArrowAttack = new ArrowAttack();
				currArrowAttack.isSkill = true;
				currArrowAttack.setOwner(this);
				currArrowAttack.setTarget(targets[0]);
				currArrowAttack.skillData = skill.battleSkillFixData;
				
				this.currBattleSkill = skill;
				
				setInActing(true);
			}
			else
			{
				// Close-range skills aimed at enemies run to the target first. All other skills
				// start the casting effect in place, and play() turns that state into USESKILL on
				// the next frame.
				this.currBattleSkill = skill;
				this.currBattleSkill.setOwner(this);
				this.currBattleSkill.setSkillTargets(targets);
				setInActing(true);
				if(currBattleSkill.battleSkillFixData.distance == (byte)BattleSkill.SKILL_DISTANCE.DISTANCE_CLOSE && 
				   currBattleSkill.battleSkillFixData.targetType == (byte)BattleSkill.SKILL_TARGET_TYPE.TARGET_ENERMY
				   )
				{
					this.setState((byte)STATE_INDEX.STATE_BATTLE_RUNTOTARGET);
				}
				else
				{
					//放技能时施放动作
					this.setState((byte)STATE_INDEX.STATE_BATTLE_SKILL_SING);
				}
			}
		}

		//设置指向性道具
		public void setItemTarget(Item item, BattleRole target)
		{
			// A null target or a dead user clears atkTarget. Otherwise the item takes ownership
			// and the item-sing state is set, which play() turns into USESKILL on the next frame.
			if(target == null || this.hp <= 0)
			{
				atkTarget = null;
				return;
			}
			atkTarget = new BattleRole[1]{target};
			this.currUsedItem = item;
			this.currUsedItem.setOwner(this);
			this.currUsedItem.setTarget(target);
			setInActing(true);
			this.setState((byte)STATE_INDEX.STATE_BATTLE_ITEM_SING);
		}
		
		/// <summary>
		/// Drives the run each frame. Without a live target, the role goes back to waiting if it is
		/// alive and stops acting.
		/// </summary>
		public void runToTarget()
		{
			if((getAtkTarget()!=null) && getAtkTarget().hp>0 )
			{
				// Gap = distance to the hit position minus ((own radius + atkDistanceOffset) x own
				// scale + target radius x target scale). Example: distance 6, radius 0.5, offset
				// 0.5, scale 1 and target radius 1 at scale 1 gives 6 - 2 = 4, which is above 1,
				// so the role moves runSpeed x deltaTime closer.
				if(Vector3.Distance(this.bodyObject.transform.position,getAtkTarget().getBeHitPosition()) - ((this.getRadius() + battleRoleFixData.atkDistanceOffset)*battleRoleFixData.scale + getAtkTarget().getRadius() * getAtkTarget().battleRoleFixData.scale) > 1.0f)
				{
					this.bodyObject.transform.LookAt(getAtkTarget().getBeHitPosition());
					Vector3 v = getAtkTarget().getBeHitPosition() - this.bodyObject.transform.position;
					v.Normalize();
					this.changePosition(this.bodyObject.transform.position + v * Time.deltaTime * this.runSpeed);
				}
				else if(getAtkTarget().hp>0)
				{
					this.bodyObject.transform.LookAt(getAtkTarget().getBeHitPosition());
					// On arrival the command picks the clip: normal attacks use ATK, and skills
					// use PHYSKILL for physical skills, COMBO for combo skills and ATK for
					// anything else.
					if(currCommand != null && currCommand.commandType==Const.COMMAND_TYPE_NORMAL)
					{
						this.setState((byte)STATE_INDEX.STATE_BATTLE_ATK);
					}
					else if(currCommand != null && currCommand.commandType==Const.COMMAND_TYPE_SKILL)
					{
						BattleSkillFixData skillData = BattleSkillLib.getSkillDataByNum(currCommand.skillNum);
						//所有物理攻击相关的全部都使用攻击动作
						if(skillData.type == (byte)BattleSkill.SKILL_TYPE_PHY)
						{
							this.setState((byte)STATE_INDEX.STATE_BATTLE_PHYSKILL);
						}
						else if(skillData.type == (byte)BattleSkill.SKILL_TYPE_COMBO)
						{
							//连击的动作
							this.setState((byte)STATE_INDEX.STATE_BATTLE_COMBO);
						}
						else
						{
							this.setState((byte)STATE_INDEX.STATE_BATTLE_ATK);
						}
					}
					else
					{
						this.setState((byte)STATE_INDEX.STATE_BATTLE_ATK);
					}
				}
				else
				{
					this.setState((byte)STATE_INDEX.STATE_BATTLE_RUNBACK);
				}
			}
			else
			{
				if(this.hp > 0)
				{
					this.setState((byte)STATE_INDEX.STATE_BATTLE_WAIT);
				}
				this.setInActing(false);
			}
		}
		
		/// <summary>
		/// When a guarder protects this role, attackers run to the guarder's body instead, so the
		/// hit lands on the protector.
		/// </summary>
		public Vector3 getBeHitPosition()
		{
			if(myGuarder != null)
				return myGuarder.bodyObject.transform.position;
			return bodyObject.transform.position;
		}

		/// <summary>
		/// Walks home each frame and snaps once the remaining distance is no more than one frame's
		/// step, which keeps the body from overshooting the slot. On arrival it faces its side,
		/// calls atkEnd and sets the die state if hp fell to 0 during the attack, for example from
		/// counter damage.
		/// </summary>
		public void runBack()
		{
			if(Vector3.Distance(this.bodyObject.transform.position,this.position)> Time.deltaTime * runSpeed)
			{
				this.bodyObject.transform.LookAt(this.position);
				Vector3 v = this.position - this.bodyObject.transform.position;
				v.Normalize();
				this.changePosition(this.bodyObject.transform.position + v * Time.deltaTime * this.runSpeed);
			}
			else
			{
				this.changePosition(this.position);
                if (isFriend)
                    this.bodyObject.transform.rotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
                else
                    this.bodyObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));

				this.atkEnd();
				if(this.hp<=0)
				{
					this.setState((byte)STATE_INDEX.STATE_BATTLE_DIE);
				}
			}
			// Checked every frame of the run, so slow motion ends as soon as no attacks on this
			// role are still pending.
			if(attackerAmountCount<=0)
			{
				GameObject.Find("BattleRoot").GetComponent<Battle>().endSlow();
			}
		}
		
		/// <summary>
		/// Bodies that are missing or inactive are skipped, so this does nothing once the escape
		/// has finished.
		/// </summary>
		public void runOut()
		{
			if(bodyObject == null || !bodyObject.active) return;
			Vector3 dirVector;
			if(isFriend)
			{
				bodyObject.transform.rotation = Quaternion.Euler(new Vector3(0,90,0));
                dirVector = new Vector3(1, 0f, 0f);
			}else{
				bodyObject.transform.rotation = Quaternion.Euler(new Vector3(0,-90,0));
                dirVector = new Vector3(-1, 0f, 0f);
			}
            // Moves at a third of runSpeed; with runSpeed 20 that is about 6.7 units per second,
            // so the 20-unit distance takes about 3 seconds.
            if (Vector3.Distance(bodyObject.transform.position, position) < 20)
            {
                changePosition(bodyObject.transform.position + dirVector * Time.deltaTime * runSpeed / 3);
            }
            else
            {
                // Any escaping role whose playerId equals the main role's id quits the battle
                // here; that includes the main role's pets.
                if (isEscape && GameData.mainRole.Id == playerId)
                    Battle.quit();
                if (bodyObject.active)
                {
                    MGRBattleNames.getInstance().ShowLabel(bodyObject, false);
                    MGRBattleNames.getInstance().ShowHPMP(bodyObject, false);
                    bodyObject.SetActive(false);
                }
            }
		}

		/// <summary>
		/// During a combo skill the role runs back only once the first target's remaining combo
		/// count is 0. Otherwise it does nothing, and beLastHit replays the combo clip.
		/// </summary>
		public void attackEnd()
		{
			if(currCommand != null && currCommand.commandType==(byte)Const.COMMAND_TYPE_SKILL
			   && currBattleSkill!=null && currBattleSkill.battleSkillFixData.type==(byte)BattleSkill.SKILL_TYPE_COMBO)
			{
				//还在连击中
				int targetId = currBattleSkill.skillTargets[0].id;
				BattleResult skillResult = this.currCommand.getBattleResultByTargetId(targetId);
				if(skillResult.comboCount<=0)
				{
					//连击结束
					this.setState((byte)STATE_INDEX.STATE_BATTLE_RUNBACK);
				}
			}
			else
			{
				//普通攻击结束，弓箭手返回待机状态
				if(profType == PROF_BOW)
				{
					// Archers run back only after a close-range skill, because only then did they
					// leave their slot. Ranged shots just return to waiting.
					if(currBattleSkill != null && currBattleSkill.battleSkillFixData.distance==(byte)BattleSkill.SKILL_DISTANCE.DISTANCE_CLOSE)
					{
						//近射
						setState((byte)STATE_INDEX.STATE_BATTLE_RUNBACK);
					}
					else{
						//远射
						setState((byte)STATE_INDEX.STATE_BATTLE_WAIT);
					}
				}
				else
				{
					this.setState((byte)STATE_INDEX.STATE_BATTLE_RUNBACK);
				}
			}
		}
		
		/// <summary>
		/// Shows one intermediate hit (effects, sound, hit pose) without changing hp or mp;
		/// beLastHit applies the numbers. Roles that are already flying or running out are left
		/// alone.
		/// </summary>
		public void beHit(BattleRole attacker)
		{
			if(this.isFlyout || this.isRunout )//已经被反击飞
			{
				return;
			}
			if(attacker.currCommand==null)
			{
				Sdk.Print.printWarning(attacker.name + ".currCommand == null?");
				return;
			}
			
			// The result is keyed by this role's id even when a guarder took the hit, and
			// bloodRole then points the visuals at the guarder.
			BattleResult beHitResult = attacker.currCommand.getBattleResultByTargetId(this.id);
			BattleRole bloodRole = this;
			if(beHitResult.guarder != null)
			{
				bloodRole = beHitResult.guarder;
			}
			if(beHitResult.getSubResult().isDodge == false)
			{
				// Hit-stop: a 0.2-second freeze of the attacker's animation on contact, released
				// by checkInPause.
				attacker.startPause(0.2f);
				if( attacker.currCommand.commandType==(byte)Const.COMMAND_TYPE_SKILL && 
				   attacker.currBattleSkill.battleSkillFixData.distance == (byte)BattleSkill.SKILL_DISTANCE.DISTANCE_CLOSE &&
				   attacker.currBattleSkill.battleSkillFixData.targetType == (byte)BattleSkill.SKILL_TARGET_TYPE.TARGET_ENERMY)
				{
					bloodRole.playEffect(attacker.currBattleSkill.battleSkillFixData.hitEffect);
				}
				if(beHitResult.isDefence)
				{
					//防御了特效
					bloodRole.hitShield();
				}
				else
				{
					//被击中星星
					hitSpark(attacker, false, false);
				}
				bloodRole.setState((byte)STATE_INDEX.STATE_BATTLE_BEHIT);
				SoundLib.playSound(Battle.getInstance().soundObj,attacker.battleRoleFixData.model.atkSound,false,2.0f);
			}
			else
			{
				SoundLib.playSound(Battle.getInstance().soundObj,attacker.battleRoleFixData.model.atkMissSound,false,2.0f);
			}
		}
		
		/// <summary>
		/// Ends this role's hit reaction. If its own command is a combo skill with swings left for
		/// the first target, the current clip is left running.
		/// </summary>
		public void beHitEnd()
		{
			if(this.currCommand != null && this.currCommand.commandType == (byte)Const.COMMAND_TYPE_SKILL)
			{
				//如果是连击３个动作连续播放
				if(currBattleSkill==null)
					Debug.LogWarning(name + "的currBattleSkill == null");
				// The warning above does not return, so a null currBattleSkill skips the combo
				// check here.
				if(currBattleSkill != null && currBattleSkill.battleSkillFixData.type == (byte)BattleSkill.SKILL_TYPE_COMBO)
				{
					int targetId = currBattleSkill.skillTargets[0].id;
					BattleResult skillResult = this.currCommand.getBattleResultByTargetId(targetId);
					if(skillResult.comboCount > 0)
					{
						//如果是连击按连击动作播放
						return;
					}
				}
			}
			// toRunBack marks an attacker that took counter damage at the target; it now runs home
			// instead of idling, and the flag is cleared so the next hit behaves normally.
			if(toRunBack)
			{
				setState((byte)STATE_INDEX.STATE_BATTLE_RUNBACK);
				toRunBack = false;
			}
			else
				this.setState((byte)STATE_INDEX.STATE_BATTLE_WAIT);
		}
		
		/// <summary>
		/// Applies one sub result of the attacker's result for this role: sound and pose, effects,
		/// hp and mp numbers, the attacker's own hp change, combo bookkeeping, buffs, then fly-out
		/// or death. nextSubResult at the end moves to the next sub result, so each call consumes
		/// exactly one.
		/// </summary>
		public void beLastHit(BattleRole attacker)
		{
			if(attacker.currCommand == null)
			{
				Sdk.Print.printWarning(attacker.name + "(" + attacker.id + ").currCommand==null?");
				return;
			}

			BattleResult beHitResult = attacker.currCommand.getBattleResultByTargetId(this.id);
			BattleRole bloodRole = this;
			if(beHitResult != null && beHitResult.guarder != null)
			{
				bloodRole = beHitResult.guarder;
			}

			if(beHitResult != null)
			{
				// A landed hit freezes the attacker for 0.2 seconds and puts the receiving role
				// into the hit pose; a dodge plays only the miss sound.
				if(beHitResult.getSubResult().isDodge == false )
				{
					attacker.startPause(0.2f);
					SoundLib.playSound(Battle.getInstance().soundObj,attacker.battleRoleFixData.model.atkSound,false,2.0f);
					bloodRole.setState((byte)STATE_INDEX.STATE_BATTLE_BEHIT);
				}
				else
				{
					SoundLib.playSound(Battle.getInstance().soundObj,attacker.battleRoleFixData.model.atkMissSound,false,2.0f);
				}

				//血为0时也显示出被击中效果
				if(!isFlyout && !isRunout)
				{
					// Close-range enemy skills play both their hit effect and their main effect on
					// the receiving role.
					if(attacker.currCommand.commandType==(byte)Const.COMMAND_TYPE_SKILL && 
					   attacker.currBattleSkill.battleSkillFixData.distance == (byte)BattleSkill.SKILL_DISTANCE.DISTANCE_CLOSE &&
					   attacker.currBattleSkill.battleSkillFixData.targetType == (byte)BattleSkill.SKILL_TARGET_TYPE.TARGET_ENERMY)
					{
						bloodRole.playEffect(attacker.currBattleSkill.battleSkillFixData.hitEffect);
						bloodRole.playEffect(attacker.currBattleSkill.battleSkillFixData.effect);
					}
				
					// The critical spark is shown only for non-skill hits that land; defended hits
					// show the shield instead.
					if(beHitResult.isDefence)
					{
						//防御了特效
						bloodRole.hitShield();
					}
					else if(attacker.currCommand.commandType!=(byte)Const.COMMAND_TYPE_SKILL 
					   && beHitResult.getSubResult().isDodge == false)
					{
						//被击中星星
						hitSpark(attacker, true, true);
					}
					
					if(beHitResult.getSubResult().isDodge)
					{
						Vector3 dodgeTarget = bloodRole.bodyObject.transform.position + new Vector3(0.0f,bloodRole.getHeight() * 1.2f ,0.0f);
						EffectLib.playEffect(BattleConfig.dodgeEffect, dodgeTarget, 0.015f);
					}
				}

				//1、首先显示出具体的值来
				int petHpChange = beHitResult.getSubResult().toRoleHpChange;
				// Hp and mp changes are applied to bloodRole, which is the guarder when one took
				// the hit.
				int petMpChange = beHitResult.getSubResult().toRoleMpChange;
				int roleHpChange = beHitResult.getSubResult().fromRoleHpChange;
				if(!isFlyout && !isRunout)
				{
					// When both hp and mp change, the hp number is offset by 25 so the two popups
					// do not overlap; the mp number stays at offset 0.
					int x1 = 0;
					int x2 = 0;
					if(petHpChange != 0 && petMpChange != 0)
					{
						x1 = 25;
						x2 = 0;
					}
					if(petHpChange > 0)
					{
						BloodManage.getInstance().showNumber(bloodRole, petHpChange,new Color(0.0f,1.0f,0.0f,1.0f),x1);
						bloodRole.addHP(petHpChange);
						MGRBattleNames.getInstance().SetHP(bloodRole.bodyObject, (float)bloodRole.hp / (float)bloodRole.hpMax);
					}
					else if(petHpChange < 0)
					{
						BloodManage.getInstance().showNumber(bloodRole, petHpChange,new Color(1.0f,0.0f,0.0f,1.0f),x1);
						bloodRole.addHP(petHpChange);
						MGRBattleNames.getInstance().SetHP(bloodRole.bodyObject, (float)bloodRole.hp / (float)bloodRole.hpMax);
					}
					if(petMpChange > 0)
					{
						BloodManage.getInstance().showNumber(bloodRole, petMpChange,new Color(0.0f,0.0f,1.0f,1.0f),x2);
						bloodRole.addMP(petMpChange);
						MGRBattleNames.getInstance().SetMP(bloodRole.bodyObject, (float)bloodRole.mp / (float)bloodRole.mpMax);
					}
					else if(petMpChange < 0)
					{
						BloodManage.getInstance().showNumber(bloodRole, petMpChange,new Color(0.0f,0.0f,1.0f,1.0f),x2);
						bloodRole.addMP(petMpChange);
						MGRBattleNames.getInstance().SetMP(bloodRole.bodyObject, (float)bloodRole.mp / (float)bloodRole.mpMax);
					}
				}
				// fromRoleHpChange is the attacker's own change. A positive value heals it; a
				// negative value hurts it, plays its hit clip at once and flags it to run back in
				// beHitEnd.
				if(roleHpChange > 0)
				{
					BloodManage.getInstance().showNumber(attacker, roleHpChange,new Color(0.0f,1.0f,0.0f,1.0f),0);
					attacker.addHP(roleHpChange);
					MGRBattleNames.getInstance().SetHP(attacker.bodyObject, (float)attacker.hp / (float)attacker.hpMax);
				}
				else if(roleHpChange < 0)
				{
					attacker.toRunBack = true;
					attacker.bodyObject.animation.PlayQueued("BattleBeHit", QueueMode.PlayNow);
					BloodManage.getInstance().showNumber(attacker, roleHpChange,new Color(1.0f,0.0f,0.0f,1.0f),0);
					attacker.addHP(roleHpChange);
					MGRBattleNames.getInstance().SetHP(attacker.bodyObject, (float)attacker.hp / (float)attacker.hpMax);
				}
				
				if(beHitResult.useCombo)
				{
					//更新连击次数
					beHitResult.comboCount --;
					// Example: comboCount 3 drops to 2 and the combo clip plays again; only when
					// it reaches 0 does this role's attacker count go down.
					if(beHitResult.comboCount > 0)
					{
						//播放连击
						attacker.setState((byte)STATE_INDEX.STATE_BATTLE_COMBO);
					}else{
						// One attack has fully finished, so one pending attacker is removed from
						// the count.
						this.attackerAmountCount --;
					}
				}
				else
				{
					this.attackerAmountCount --;
				}
				
				//个性化BUFF
				if(beHitResult.getSubResult().addBuffNum > 0)
				{
					// A sub result can attach one buff to the receiving role, with its visuals,
					// through addBuff.
					bloodRole.addBuff(beHitResult.getSubResult().addBuffNum);
				}
				
				//合击处理，被击飞
				if(beHitResult.isFlyout)
				{
					// A combined-attack fly-out waits until no other attacker is pending and this
					// is the result's last hit, so every partner's blow is shown first.
					if(this.attackerAmountCount <= 0 && beHitResult.isLastHit())
					{
						bloodRole.beHitFlyout(attacker);
					}
				}
				else
				{
					// Death is set only if the role is not already dead, which avoids replaying
					// the die clip.
					if(bloodRole.hp <= 0 && bloodRole.state != (byte)STATE_INDEX.STATE_BATTLE_DIE)
					{
						bloodRole.setState((byte)STATE_INDEX.STATE_BATTLE_DIE);
					}
				}
				
				// Must stay after every getSubResult read above, which all read the same sub
				// result.
				beHitResult.nextSubResult();
			}
		}

		/// <summary>
		/// The critical effect is independent of the rest. After it, exactly one spark plays,
		/// chosen in this order: hitback, suck, mpshell, stone, arrow for archers, then the generic
		/// hit.
		/// </summary>
		void hitSpark(BattleRole attacker, bool showCritical, bool showMiss)
		{
			if(attacker.currCommand == null)
				return;

			BattleResult hitResult = attacker.currCommand.getBattleResultByTargetId(this.id);
			BattleRole bloodRole = this;
			if(hitResult.guarder != null)
			{
				bloodRole = hitResult.guarder;
			}
			Vector3 pos = bloodRole.bodyObject.transform.position + new Vector3(0,bloodRole.getHeight()/2,0);
			if(hitResult.getSubResult().isCriticalAtk && showCritical)
			{
				EffectLib.playEffect(BattleConfig.criticalEffect, pos, 1.0f);
			}
			if(hitResult.getSubResult().isHitBack)
			{
				EffectLib.playEffect(BattleConfig.hitbackEffect, pos, 1.0f);
			}
			else if(hitResult.getSubResult().isSuck)
			{
				EffectLib.playEffect(BattleConfig.suckEffect, pos, 1.0f);
			}
			else if(hitResult.getSubResult().isMpshell)
			{
				EffectLib.playEffect(BattleConfig.mpshellEffect, pos, 1.0f);
			}
			else if(hitResult.isStone)
			{
				EffectLib.playEffect(BattleConfig.stoneFragEffect, pos, 1.0f);
			}
			else if(attacker.profType == PROF_BOW)
			{
				EffectLib.playEffect(BattleConfig.arrowEffect, pos, 1.0f);
			}
			else
			{
				EffectLib.playEffect(BattleConfig.atkEffect, pos, 1.0f);
			}
		}

		/// <summary>
		/// Only positive hp or mp changes are applied, and only to a living target, so a dead
		/// target gets nothing from this path.
		/// </summary>
		public void beUseRecoverItem(BattleRole putter)
		{
			if(putter.currCommand == null)
				return;

			BattleResult itemResult = putter.currCommand.getBattleResultByTargetId(this.id);
			if(itemResult != null)
			{
				int hpChange = itemResult.getSubResult().toRoleHpChange;
				if(hpChange > 0 && this.hp > 0)
				{
					this.addHP(hpChange);
					BloodManage.getInstance().showNumber(this, hpChange, Color.green, 0);
					MGRBattleNames.getInstance().SetHP(bodyObject, (float)hp / (float)hpMax);
					Debug.Log((putter.isFriend?"^_^我方":"*_*敌方") + putter.name + "(" + putter.id + ")对" + (isFriend?"我方":"敌方") + name + "(" + id + ")使用了加血道具,恢复血量" + hpChange + ",当前血量=" + hp + "/" + hpMax);
				}
				int mpChange = itemResult.getSubResult().toRoleMpChange;
				if(mpChange > 0 && this.hp > 0)
				{
					this.addMP(mpChange);
					BloodManage.getInstance().showNumber(this, mpChange, Color.blue, 0);
					MGRBattleNames.getInstance().SetMP(bodyObject, (float)mp / (float)mpMax);
					Debug.Log((putter.isFriend?"^_^我方":"*_*敌方") + putter.name + "(" + putter.id + ")对" + (isFriend?"我方":"敌方") + name + "(" + id + ")使用了加蓝道具,恢复MP" + mpChange + ",当前MP=" + mp + "/" + mpMax);
				}
			}
		}

		/// <summary>
		/// Here a positive toRoleHpChange marks a successful capture: hp is set to 0 and the body
		/// is hidden at once, without the die state or its clip.
		/// </summary>
		public void beUseCatchItem(BattleRole putter)
		{
			if(putter.currCommand == null)
				return;

			BattleResult itemResult = putter.currCommand.getBattleResultByTargetId(this.id);
			if(itemResult != null)
			{
				int hpChange = itemResult.getSubResult().toRoleHpChange;
				if(hpChange > 0 && this.hp > 0)
				{
					this.hp = 0;
					bodyObject.SetActive(false);
					Debug.Log((putter.isFriend?"^_^我方":"*_*敌方") + putter.name + "(" + putter.id + ")对" + (isFriend?"我方":"敌方") + name + "(" + id + ")使用了抓宠道具成功捕获");
				}
			}
		}

		/// <summary>
		/// Returns true only when the skill hit lands plainly and the hit pose is set. It returns
		/// false for a dead target, a missing command, a dodge, hitback, suck or mpshell. It never
		/// changes hp; beLastSkillHit does that.
		/// </summary>
		public bool beSkillHit(BattleRole attacker)
		{
			if(this.hp > 0)
			{
				if(attacker.currCommand == null)
					return false;

				BattleResult skillResult = attacker.currCommand.getBattleResultByTargetId(this.id);
				BattleRole bloodRole = this;
				if(skillResult.guarder != null)
				{
					bloodRole = skillResult.guarder;
				}
				// A dodge shows its effect 1.2 role heights above the body.
				if(skillResult.getSubResult().isDodge)
				{
					Vector3 dodgeTarget = bloodRole.bodyObject.transform.position + new Vector3(0.0f,bloodRole.getHeight() * 1.2f ,0.0f);
					EffectLib.playEffect(BattleConfig.dodgeEffect, dodgeTarget, 0.015f);
					return false;
				}
				Vector3 pos = bloodRole.bodyObject.transform.position + new Vector3(0,bloodRole.getHeight()/2,0);
				// The skill sound plays only for enemy-targeted skills; healing skills stay silent
				// here.
				if(attacker.currBattleSkill.battleSkillFixData.targetType == (byte)BattleSkill.SKILL_TARGET_TYPE.TARGET_ENERMY)
				{
					SoundLib.playSound(Battle.getInstance().soundObj,attacker.currBattleSkill.battleSkillFixData.skillSound,false,2.0f);
				}
				if(skillResult.getSubResult().isHitBack)
				{
					EffectLib.playEffect(BattleConfig.hitbackEffect, pos, 1.0f);
					return false;
				}
				if(skillResult.getSubResult().isSuck)
				{
					EffectLib.playEffect(BattleConfig.suckEffect, pos, 1.0f);
					return false;
				}
				if(skillResult.getSubResult().isMpshell)
				{
					EffectLib.playEffect(BattleConfig.mpshellEffect, pos, 1.0f);
					return false;
				}
				if(skillResult.isDefence)
				{
					bloodRole.hitShield();
				}
				bloodRole.setState((byte)STATE_INDEX.STATE_BATTLE_BEHIT);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Applies a skill's final numbers to the target, or to its guarder, and then the
		/// attacker's own change. Hp and mp are applied before the dodge check, so a dodged result
		/// still applies whatever changes it carries.
		/// </summary>
		public void beLastSkillHit(BattleRole attacker)
		{
			if(attacker.currCommand != null)
			{
				// Hp before the change, used below to detect a revive: a role that was at 0 or
				// below and now has hp enters RELIVE.
				int oldHp = this.hp;
				BattleResult skillResult = attacker.currCommand.getBattleResultByTargetId(this.id);
				BattleRole bloodRole = this;
				if(skillResult != null)
				{
					if(skillResult.guarder != null)
					{
						bloodRole = skillResult.guarder;
					}
					// Same popup split as beLastHit: the hp number is offset by 25 when hp and mp
					// both change.
					int x1 = 0;
					int x2 = 0;
					if(skillResult.getSubResult().toRoleHpChange != 0 && skillResult.getSubResult().toRoleMpChange != 0)
					{
						x1 = 25;
						x2 = 0;
					}
					if(skillResult.getSubResult().toRoleHpChange != 0)
					{
						bloodRole.addHP(skillResult.getSubResult().toRoleHpChange);
						if(skillResult.getSubResult().toRoleHpChange > 0)
							BloodManage.getInstance().showNumber(bloodRole, skillResult.getSubResult().toRoleHpChange, Color.green, x1);
						else
							BloodManage.getInstance().showNumber(bloodRole, skillResult.getSubResult().toRoleHpChange, Color.red, x1);
					}
					if(skillResult.getSubResult().toRoleMpChange != 0)
					{
						bloodRole.addMP(skillResult.getSubResult().toRoleMpChange);
						BloodManage.getInstance().showNumber(bloodRole, skillResult.getSubResult().toRoleMpChange, Color.blue, x2);
					}
					// The attacker's own hp change: positive heals it, negative plays its hit clip
					// at once and lowers its hp.
					if(skillResult.getSubResult().fromRoleHpChange > 0)
					{
						BloodManage.getInstance().showNumber(attacker, skillResult.getSubResult().fromRoleHpChange, Color.green, 0);
						attacker.addHP(skillResult.getSubResult().fromRoleHpChange);
						MGRBattleNames.getInstance().SetHP(attacker.bodyObject, (float)attacker.hp / (float)attacker.hpMax);
					}
					else if(skillResult.getSubResult().fromRoleHpChange < 0)
					{
						attacker.bodyObject.animation.Play("BattleBeHit");
						BloodManage.getInstance().showNumber(attacker, skillResult.getSubResult().fromRoleHpChange, Color.red, 0);
						attacker.addHP(skillResult.getSubResult().fromRoleHpChange);
						MGRBattleNames.getInstance().SetHP(attacker.bodyObject, (float)attacker.hp / (float)attacker.hpMax);
					}
					MGRBattleNames.getInstance().SetHP(bloodRole.bodyObject, (float)bloodRole.hp / (float)bloodRole.hpMax);

					if(attacker.currBattleSkill.battleSkillFixData.type == (byte)BattleSkill.SKILL_TYPE_PHY
					   || attacker.currBattleSkill.battleSkillFixData.type == (byte)BattleSkill.SKILL_TYPE_COMBO)
					{
						if(skillResult.isDefence)
						{
							Debug.Log((isFriend?"我方":"敌方") + name + "(" + id + ")防御中，物理技能伤害减半");
						}
					}
					Debug.Log((attacker.isFriend?"^_^我方":"*_*敌方") + attacker.name + "(" + attacker.id + ")对" + (isFriend?"我方":"敌方") + bloodRole.name + "(" + bloodRole.id + ")造成" + skillResult.getSubResult().toRoleHpChange + "点魔法总伤害,剩余血量=" + bloodRole.hp + "/" + bloodRole.hpMax);

					if(skillResult.getSubResult().addBuffNum > 0)
					{
						bloodRole.addBuff(skillResult.getSubResult().addBuffNum);
					}
					// Unlike beLastHit, skill results can also strip buffs; every buff matching a
					// listed num is removed.
					if(skillResult.removeBuffNumArr != null)
					{
						bloodRole.removeBuff(skillResult.removeBuffNumArr);
					}

					if(skillResult.getSubResult().isDodge)
					{
						Vector3 dodgeTarget = bloodRole.bodyObject.transform.position + new Vector3(0.0f,bloodRole.getHeight() * 1.2f ,0.0f);
						EffectLib.playEffect(BattleConfig.dodgeEffect, dodgeTarget, 0.015f);
					}
					else
					{
						if(attacker.currBattleSkill.battleSkillFixData.targetType == (byte)BattleSkill.SKILL_TARGET_TYPE.TARGET_ENERMY)
						{
							SoundLib.playSound(Battle.getInstance().soundObj,attacker.currBattleSkill.battleSkillFixData.skillSound,false,2.0f);
						}
						Vector3 pos = bloodRole.bodyObject.transform.position + new Vector3(0,bloodRole.getHeight()/2,0);
						if(skillResult.getSubResult().isHitBack)
						{
							EffectLib.playEffect(BattleConfig.hitbackEffect, pos, 1.0f);
						}
						else if(skillResult.getSubResult().isSuck)
						{
							EffectLib.playEffect(BattleConfig.suckEffect, pos, 1.0f);
						}
						else if(skillResult.getSubResult().isMpshell)
						{
							EffectLib.playEffect(BattleConfig.mpshellEffect, pos, 1.0f);
						}

						// A positive hp change on a dead role revives it, and only negative
						// changes play the hit pose. A role left at 0 or below enters the die
						// state unless it is already dead.
						if(bloodRole.hp > 0)
						{
							if(oldHp <= 0)
							{
								this.setState((byte)STATE_INDEX.STATE_BATTLE_RELIVE);
							}
							if(skillResult.getSubResult().toRoleHpChange < 0)
							{
								if(skillResult.isDefence)
								{
									bloodRole.hitShield();
								}
								bloodRole.setState((byte)STATE_INDEX.STATE_BATTLE_BEHIT);
							}
						}
						else if(bloodRole.state != (byte)STATE_INDEX.STATE_BATTLE_DIE)
						{
							bloodRole.setState((byte)STATE_INDEX.STATE_BATTLE_DIE);
						}
					}
					skillResult.callRole();
				}
			}
			else
			{
				Debug.LogError(attacker.name + "(" + attacker.id + ") currCommand = null?");
			}
		}
		
		/// <summary>
		/// Plays the defence effect at half the role's scaled height.
		/// </summary>
		void hitShield()
		{
			Vector3 pos = bodyObject.transform.position + new Vector3(0,getHeight()/2,0);
			EffectLib.playEffect(BattleConfig.defEffect, pos, 1.0f);
		}
		
		/// <summary>
		/// An effect number of 0 means none; otherwise the effect plays at half height on this
		/// role.
		/// </summary>
		void playEffect(int effectNum)
		{
			if(effectNum == 0)return;
			float y = getHeight()/2;
			Vector3 pos = bodyObject.transform.position + new Vector3(0,y,0);
			EffectLib.playEffect(effectNum, pos, 1.0f);
		}
		
		//赢了后状态要重置|死亡后状态也要重置|复活了状态要重置
		public void winEnd()
		{
			// Only living roles go back to waiting and stop acting; dead ones keep their state.
			if(this.hp>0)
			{
				setState((byte)STATE_INDEX.STATE_BATTLE_WAIT);
				this.setInActing(false);
			}
		}
		
		/// <summary>
		/// Acting is cleared even when hp is still 0, so a failed revive does not hold up the
		/// round.
		/// </summary>
		public void reliveEnd()
		{
			if(this.hp>0)
				this.setState((byte)STATE_INDEX.STATE_BATTLE_WAIT);
			this.setInActing(false);
		}
		
		/// <summary>
		/// Puts the role into waiting before clearing acting; setState(WAIT) may redirect to
		/// defence or death.
		/// </summary>
		public void atkEnd()
		{
			currArrowAttack = null;
			this.setState((byte)STATE_INDEX.STATE_BATTLE_WAIT);
			this.setInActing(false);
		}
		
		/// <summary>
		/// Clears the skill and command but leaves state and animation as they are.
		/// </summary>
		public void skillEnd()
		{
			currCommand = null;
			currBattleSkill = null;
			this.setInActing(false);
		}

		public void useItemEnd()
		{
			currCommand = null;
			currUsedItem = null;
			this.setInActing(false);
		}
		
		/// <summary>
		/// Central transition: it stores the state and plays the matching Battle* clip with
		/// QueueMode.PlayNow, which interrupts the current one. Some branches call setState again:
		/// waiting can become defence or death.
		/// </summary>
		public void setState(byte theState)
		{
			// Flown-out and run-out roles ignore every later request, which makes those two states
			// final.
			if(isRunout || isFlyout)
				return;

			state = theState;
			// Running away stops acting at once, so the round does not wait on the fleeing role.
			if(this.state == (byte)STATE_INDEX.STATE_BATTLE_RUNOUT)
			{
				this.isRunout = true;
				//停止战斗状态
				setInActing(false);
				atkAni = this.bodyObject.animation.PlayQueued("BattleRun", QueueMode.PlayNow);
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_WAIT)
			{
                if (isFriend)
                    bodyObject.transform.rotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
                else
                    bodyObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));

				// While defending, waiting is replaced by the defence pose, and a petrified role
				// plays no idle clip.
				if(this.inDefenceStatus)//在防御对象中，不进行待机动作
				{
					this.setState((byte)STATE_INDEX.STATE_BATTLE_DEF);
				}
				else if(!this.isInAbnormalStatus(Buff.TYPE_PETRIFY))//石化状态下不进行待机动作
				{
					atkAni = this.bodyObject.animation.CrossFadeQueued("BattleWait",0.3f,QueueMode.PlayNow);
				}
				//待机执行后，检查如果自己死了无论原来是什么状态，都改成死亡状态
				if(!this.isLive())
				{
					// Checked after the idle clip is queued, so a role at 0 hp can never remain in
					// the waiting state.
					this.setState((byte)STATE_INDEX.STATE_BATTLE_DIE);
				}
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_RUNTOTARGET)
			{
				atkAni = this.bodyObject.animation.PlayQueued("BattleRun",QueueMode.PlayNow);
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_ATK)
			{
				atkAni = this.bodyObject.animation.PlayQueued("BattleAtk",QueueMode.PlayNow);
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_PHYSKILL)
			{
				atkAni = this.bodyObject.animation.PlayQueued("BattlePhySkill",QueueMode.PlayNow);
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_COMBO)
			{
				// If the previous clip plays once, the combo clip queues behind it so the current
				// swing finishes; otherwise it interrupts. Both paths play the combo at
				// comboSpeed.
				if(atkAni.wrapMode == WrapMode.Once)
				{
					atkAni = this.bodyObject.animation.PlayQueued("BattleCombo",QueueMode.CompleteOthers);
					atkAni.speed = comboSpeed;
				}
				else
				{
					atkAni = this.bodyObject.animation.PlayQueued("BattleCombo",QueueMode.PlayNow);
					atkAni.speed = comboSpeed;
				}
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_RUNBACK)
			{
				atkAni = this.bodyObject.animation.PlayQueued("BattleRun",QueueMode.PlayNow);
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_DIE)
			{
				// The state is already DIE here, so updateNameColor hides the label and bars.
				this.updateNameColor();
				
				atkAni = this.bodyObject.animation.PlayQueued("BattleDie",QueueMode.PlayNow);
				if(this.lv1Round != null)
				{
					this.lv1Round.SetActive(false);
				}
				
				// Death drops every buff, which also undoes a petrify freeze before the die clip
				// plays.
				this.removeAllBuff();
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_BEHIT)
			{
				if(!this.isInAbnormalStatus(Buff.TYPE_PETRIFY))
				{
					atkAni = this.bodyObject.animation.PlayQueued("BattleBeHit",QueueMode.PlayNow);
				}
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_CALL)
			{
				atkAni = this.bodyObject.animation.PlayQueued("BattleCall",QueueMode.PlayNow);
			}
			//使用技能
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_USESKILL)
			{
				// Models with a BattleAtkSkill clip play it here. Models without one start the
				// skill or item effect immediately, chosen by the command type.
				if(this.bodyObject.animation.GetClip("BattleAtkSkill") != null)
				{
					atkAni = this.bodyObject.animation.PlayQueued("BattleAtkSkill",QueueMode.PlayNow);
				}
				else
				{
					if(currCommand != null && currCommand.commandType == (byte)Const.COMMAND_TYPE_SKILL)
					{
						if(currBattleSkill != null)
						{
							currBattleSkill.startSkillPlay();
						}
					}
					else if(currCommand != null && currCommand.commandType == (byte)Const.COMMAND_TYPE_PROP)
					{
						if(currUsedItem != null)
						{
							currUsedItem.startPlay();
						}
					}
				}
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_WIN)
			{
				if(!this.isInAbnormalStatus(Buff.TYPE_PETRIFY))
				{
					atkAni = this.bodyObject.animation.PlayQueued("BattleWin",QueueMode.PlayNow);
				}
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_RELIVE)
			{
                // With a revive clip the role keeps acting while it plays; without one, reliveEnd
                // finishes at once. Either way the object name and label colour are restored.
                if (this.bodyObject.animation.GetClip("BattleBeLive") != null)
                {
                    this.setInActing(true);
                    atkAni = this.bodyObject.animation.PlayQueued("BattleBeLive", QueueMode.PlayNow);
                }
                else
                {
                    this.reliveEnd();
                }
                this.bodyObject.name = this.name;
                this.updateNameColor();
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_DEF)
			{
				atkAni = this.bodyObject.animation.PlayQueued("BattleDef",QueueMode.PlayNow);
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_DODGE)
			{
				atkAni = this.bodyObject.animation.PlayQueued("BattleDodge",QueueMode.PlayNow);
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_BEHIT_FLYOUT)
			{
				// Setting isFlyout makes every later setState call return early; alwaysPlay
				// handles the flight from here.
				isFlyout = true;
				this.bodyObject.animation.Stop();
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_ESCAPE_FAIL)
			{
				//逃跑动作，注意逃跑失败后要有动作,强制在逃跑失败的1秒内只能跑步
				this.escapeFailStartTime = Time.time;
				// Facing is flipped away from the enemy while running, and play() ends this state
				// after escapeFailLimitTime seconds.
				atkAni = this.bodyObject.animation.PlayQueued("BattleRun",QueueMode.PlayNow);
                if (isFriend)
                    bodyObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
                else
                    bodyObject.transform.rotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));

				// The alert is shown only for the local player's own human role, not for its pets.
				if(this.playerId==GameData.mainRole.Id && this.partnerId == 0)
				{
					UI_Alert.ShowAlert("逃跑失败",1.0f);
				}
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_SKILL_SING)
			{
				// Casting shows the skill effect for one frame; play() turns this state into
				// USESKILL on the next frame.
				playEffect(BattleConfig.useSkillEffect);
			}
		}
		
		public Color getQualityColor()
		{
			// Pets are coloured by quality 2 to 5, and any other quality uses the normal green.
			// Example: quality 2 gives (35, 150, 231) / 255. Non-pets are yellow when elite and
			// green otherwise.
			if(this.playerId>0 && this.partnerId>0)
			{
				if(this.quality == 2)
				{
					//优秀-蓝色
					return new Color(35.0f/0xff,150.0f/0xff,231.0f/0xff);
				}
				else if(this.quality == 3)
				{
					//完美-粉色
					return new Color(255.0f/0xff,91.0f/0xff,209.0f/0xff);
				}
				else if(this.quality == 4)
				{
					//卓越-红色
					return new Color(0xff/255.0f,0x33/255.0f,0x33/255.0f);
				}
				else if(this.quality == 5)
				{
					//传说-金色
					return new Color(0xff/0xff,0xff/0xff,0x00/0xff);
				}

				//普通-绿色
				return new Color(0x33/255.0f,0xCC/255.0f,0x33/255.0f);
			}
			if(elite)
			{
				//精英-金色
				return Color.yellow;
			}
			
			//小怪-绿色
			return Color.green;
		}
		
		//在角色状态设置时更新名字及颜文字的颜色设置
		public void updateNameColor()
		{
			// Depends on the current state, so it must be called after state is set. Without a
			// label it does nothing.
			UILabel ltxt = MGRBattleNames.getInstance().GetLabel(bodyObject);
			if(ltxt == null)return;
			
			// Dead roles get white text with label and bars hidden; every other state shows both
			// in the quality colour.
			if(this.state == (byte)BattleRole.STATE_INDEX.STATE_BATTLE_DIE)
			{
				ltxt.color = Color.white;
				MGRBattleNames.getInstance().ShowLabel(bodyObject, false);
				MGRBattleNames.getInstance().ShowHPMP(bodyObject, false);
			}
			else
			{
				ltxt.color = this.getQualityColor();
				MGRBattleNames.getInstance().ShowLabel(bodyObject, true);
				MGRBattleNames.getInstance().ShowHPMP(bodyObject, true);
			}
		}
		
		public void startPlayTargetEffect()
		{
			// An arrow takes precedence; otherwise a skill and an item can both start if both are
			// set.
			if(currArrowAttack != null)//弓箭手是远程射击。需发射一只箭矢
			{
				currArrowAttack.startArrowPlay();
			}
			else
			{
				if(currBattleSkill != null)
				{
					currBattleSkill.startSkillPlay();
				}
				if(currUsedItem != null)
				{
					currUsedItem.startPlay();
				}
			}
		}
		
		/// <summary>
		/// Per-frame step, skipped until the turn has started. Order matters: the pause check
		/// first, then state stepping, the escape timeout, and finally the current skill, item and
		/// arrow.
		/// </summary>
		public void play()
		{
			if(!BattleData.getInstance().turnStart)
				return;
			
			//执行pause
			this.checkInPause();
			
			// Sing states last exactly one frame before becoming USESKILL.
			if(this.state == (byte)STATE_INDEX.STATE_BATTLE_RUNTOTARGET)
			{
				this.runToTarget();
			}
			//放技能时发出动作
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_SKILL_SING)
			{
				setState((byte)STATE_INDEX.STATE_BATTLE_USESKILL);
			}
			else if(this.state == (byte)STATE_INDEX.STATE_BATTLE_ITEM_SING)
			{
				setState((byte)STATE_INDEX.STATE_BATTLE_USESKILL);
			}
			
			//逃跑动作超过1秒后进入等待
			if(this.state == (byte)STATE_INDEX.STATE_BATTLE_ESCAPE_FAIL)
			{
				// Example: an escape fail started at time 10 with a 1-second limit returns to
				// waiting on the first frame after time 11.
				if(Time.time - this.escapeFailStartTime > this.escapeFailLimitTime)
				{
					this.setInActing(false);
					this.setState((byte)STATE_INDEX.STATE_BATTLE_WAIT);
				}
			}
			
			if(currBattleSkill != null)
			{
				currBattleSkill.run();
			}
			
			if(currUsedItem != null)
			{
				currUsedItem.run();
			}
			
			if(currArrowAttack != null)
			{
				currArrowAttack.run();
			}
		}
		
		/// <summary>
		/// Runs regardless of turnStart, so fly-out, escape and run-back animations continue
		/// between turns.
		/// </summary>
		public void alwaysPlay()
		{
			if(state == (byte)STATE_INDEX.STATE_BATTLE_BEHIT_FLYOUT)
			{
				if(Time.time-flyStartTime < 3.0f)
				{
					if(this.rotateHelper != null)
					{
						// Spins the helper at -1440 degrees per second, four turns per second, for
						// the 3-second flight.
						rotateHelper.transform.Rotate(Vector3.right,-1440*Time.deltaTime,Space.Self);
					}
				}
				else
				{
					// After 3 seconds the name entry is removed and both the body and its helper
					// are hidden, once.
					if(rotateHelper.activeSelf && this.rotateHelper != null)
					{
						MGRBattleNames.getInstance().DelRole(bodyObject);
						bodyObject.SetActive(false);
						rotateHelper.SetActive(false);
					}
				}
			}
			else if(state == (byte)STATE_INDEX.STATE_BATTLE_RUNOUT)
			{
				//跑掉
				runOut();
			}
			else if(state == (byte)STATE_INDEX.STATE_BATTLE_RUNBACK)
			{
				runBack();
			}
		}
		/// <summary>
		/// Parent object built by beHitFlyout. Its rigidbody carries the flight, and alwaysPlay
		/// spins it.
		/// </summary>
		private GameObject rotateHelper;
		/// <summary>
		/// Knocks the role away from the attacker. A second call while already flying out returns
		/// at once.
		/// </summary>
		public void beHitFlyout(BattleRole attacker)
		{
			if(this.state == (byte)STATE_INDEX.STATE_BATTLE_BEHIT_FLYOUT)
				return;
			//被合击击飞后不再显示名字颜色
			Debug.Log((isFriend?"^_^我方":"*_*敌方")+name+"("+id+")被合击击飞！");
			this.updateNameColor();
			if(lv1Round != null)
			{
				lv1Round.SetActive(false);
			}
			
			// Removes the body's shadow caster from the shadow manager.
			Globals.mgrShadow.DelCaster(bodyObject.GetComponent<RoleShadow>());
			
			//计算速度的方向
			Vector3 fixV = bodyObject.transform.position - attacker.bodyObject.transform.position;
			
			// A body whose parent is already named "helper" reuses that parent and only turns it;
			// otherwise a new helper is made at half the scaled height and the body is parented to
			// it.
			if(bodyObject.transform.parent.name.Equals("helper"))
			{
				//同样的helper只制造一次
				this.bodyObject.transform.parent.forward = -fixV;
			}
			else
			{
				//为被击飞的人制作一个找平衡点的刚体
				rotateHelper = new GameObject();
				rotateHelper.name = "helper";
				
				float height = this.bodyObject.GetComponent<CharacterController>().height * battleRoleFixData.scale;
				rotateHelper.transform.position = bodyObject.transform.position + new Vector3(0,height/2,0);
				rotateHelper.transform.forward = -fixV;
				
				bodyObject.transform.parent = rotateHelper.transform;
				rotateHelper.transform.parent = Battle.battleRoot.transform;
			}
			
			// The state is set before the rigidbody is added; after this, setState ignores every
			// call for the rest of the flight.
			this.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_BEHIT_FLYOUT);
			// The upward component equals the horizontal x distance. Example: victim 4 units along
			// +x from the attacker gives (4, 4, 0), which normalised and scaled by 25 is about
			// (17.7, 17.7, 0).
			fixV.y = System.Math.Abs(fixV.x);
			
			rotateHelper.AddComponent<Rigidbody>();
			Rigidbody bullet =  rotateHelper.GetComponent<Rigidbody>();
			bullet.useGravity = true;
			rotateHelper.rigidbody.velocity = fixV.normalized * 25.0f;//决定了被击飞中效果的高度
			
			GameObject.Find("BattleRoot").GetComponent<Battle>().startSlow(0.5f,1.0f);
			
			// Start time for alwaysPlay's 3-second spin.
			flyStartTime = Time.time;
			this.setInActing(false);
			MGRBattleNames.getInstance().ShowLabel(bodyObject, false);
			MGRBattleNames.getInstance().ShowHPMP(bodyObject, false);
			SoundLib.playSound(Battle.getInstance().soundObj, BattleConfig.hitFlySound, false, 2.0f);
		}
		
		/// <summary>
		/// Controller height times getScale, which includes elite scaling and the level-1 shrink.
		/// </summary>
		public float getHeight()
		{
			float scale = getScale();
			return this.bodyObject.GetComponent<CharacterController>().height * scale;
		}
		
		public float getOriginHeight()
		{
			return this.bodyObject.GetComponent<CharacterController>().height;
		}
		
		public int getLevel()
		{
			return level;
		}
		
		public int getStar()
		{
			return star;
		}
		
		/// <summary>
		/// Elites use eliteScale, and level-1 roles with playerId 0 are shrunk to 70%. Example:
		/// scale 1.2 for such a role gives 0.84.
		/// </summary>
		public float getScale()
		{
			float scl = battleRoleFixData.scale;
			if(elite)
				scl = battleRoleFixData.eliteScale;
			if(level==1 && playerId==0)
			{
				scl = scl * 0.7f;
			}
			return scl;
		}
		
		/// <summary>
		/// Unscaled controller radius; runToTarget multiplies it by the model scale itself.
		/// </summary>
		public float getRadius()
		{
			return this.bodyObject.GetComponent<CharacterController>().radius;
		}
		
		/// <summary>
		/// Returns null, not an empty array, for null or empty input, because idsArr starts null
		/// and each id is appended with Sdk.Tools.addToIntArr.
		/// </summary>
		public static int[] getIdsFromRoles(BattleRole[] battleRoles)
		{
			int[] idsArr = null;
			for(int i=0; battleRoles!=null && i<battleRoles.Length; i++)
			{
				idsArr = Sdk.Tools.addToIntArr(idsArr, battleRoles[i].id);
			}
			return idsArr;
		}

		public static int[] getIdsFromRoles(ArrayList battleRoles)
		{
			int[] idsArr = null;
			for(int i=0; (null != battleRoles) && i<battleRoles.Count; i++)
			{
				BattleRole role = (BattleRole)battleRoles[i];
				idsArr = Sdk.Tools.addToIntArr(idsArr, role.id);
			}
			return idsArr;
		}

		public bool isLive()
		{
			if(hp > 0)
				return true;
			return false;
		}
		
		/// <summary>
		/// Matches on buff type, not buff num, and returns true on the first match.
		/// </summary>
		public bool isInAbnormalStatus(int buffType)
		{
			for(int i = 0; this.buffArr != null && i<buffArr.Count; i++)
			{
				Buff buff = (Buff)buffArr[i];
				if(buff.buffFixData.type == buffType)
					return true;
			}
			return false;
		}
		
		public Buff getMyBuff(int buffType)
		{
			for(int i = 0; this.buffArr != null && i<buffArr.Count; i++)
			{
				Buff buff = (Buff)buffArr[i];
				if(buff.buffFixData.type == buffType)
					return buff;
			}
			return null;
		}
		
		/// <summary>
		/// Returns the live list, which may be null; changes made by callers change this role's
		/// buffs.
		/// </summary>
		public ArrayList getMyBuffs()
		{
			return this.buffArr;
		}
		
		/// <summary>
		/// A role can act only while alive, still on the field, and free of both the unskill and
		/// petrify buffs.
		/// </summary>
		public bool canFight()
		{
			if(this.hp>0 && !isRunout && !isFlyout)
			{
				//根据当前buff状态判断能否出拳
				if(this.isInAbnormalStatus(Buff.TYPE_UNSKILL) || this.isInAbnormalStatus(Buff.TYPE_PETRIFY))
					return false;
				return true;
			}
			return false;
		}

		public void clearTargetList()
		{
			enemyFrontTargetList = null;
			enemyBackTargetList = null;
			enemyTotalTargetList = null;
			friendLiveTargetList = null;
			friendDeathTargetList = null;
			friendLivePetList = null;
		}

		/// <summary>
		/// 从战场上获取目标列表，提取全部敌方有效的目标
		/// </summary>
		public void gatherTargetList(ArrayList soldiers)
		{
			// All six lists are rebuilt from scratch on each call.
			enemyTotalTargetList = new ArrayList();
			enemyFrontTargetList = new ArrayList();
			enemyBackTargetList = new ArrayList();
			friendLiveTargetList = new ArrayList();
			friendDeathTargetList = new ArrayList();
			friendLivePetList = new ArrayList();
			for(int i=0; null != soldiers && i<soldiers.Count; i++)
			{
				BattleRole item = (BattleRole)soldiers[i];
				// Enemies must be alive and still on the field, and are split by row. Friends
				// include this role itself, because its isFriend matches.
				if(item.isFriend != this.isFriend)
				{
					//只有在生存的敌对目标中进行选择
					if(item.hp>0 && item.isRunout==false  && item.isFlyout==false)
					{
						enemyTotalTargetList.Add(item);
						if(item.isFront)
							enemyFrontTargetList.Add(item);
						else
							enemyBackTargetList.Add(item);
					}
				}
				else
				{
					if(item.hp>0 )
					{
						friendLiveTargetList.Add(item);
						if(item.playerId>0 && item.partnerId>0)
							friendLivePetList.Add(item);
					}
					else
					{
						// Dead friends that are still on the field are kept separately as revive
						// targets.
						if(item.isFlyout==false && item.isRunout==false)
							friendDeathTargetList.Add(item);
					}
				}
			}
		}

		/// <summary>
		/// 返回可选的攻击目标列表
		/// </summary>
		public ArrayList getAttackTargetList()
		{
			// Returns one of the shared lists, not a copy.
			ArrayList targetList = null;
			if(this.profType == PROF_WIZARD || this.profType == PROF_BOW)
			{
				//射手和魔法师攻击范围为全体
				targetList = enemyTotalTargetList;
			}
			else
			{
				// A front-row melee role may hit the whole enemy side when the config allows it or
				// no enemy front row remains.
				if(isFront)
				{
					if(BattleConfig.AI_allowFrontAttackBack || enemyFrontTargetList.Count==0)
					{
						targetList = enemyTotalTargetList;
						return targetList;
					}
				}
				// Other melee roles must hit the front row while any of it remains.
				if(enemyFrontTargetList.Count>0)
				{
					targetList = enemyFrontTargetList;
				}
				else{
					targetList = enemyTotalTargetList;
				}
			}
			return targetList;
		}
		
		/// <summary>
		/// Runs the round's command. Every branch either starts an action, which sets acting, or
		/// clears acting, so the round never waits on a role that has nothing to play.
		/// </summary>
		public void execCommand()
		{
			if(this.currCommand!=null)
			{
				if(this.currCommand.commandType == (byte)Const.COMMAND_TYPE_NORMAL)
				{
					BattleRole target = BattleData.getInstance().getBattleRoleById(this.currCommand.targetId);
					this.setAtkTarget(target);
				}
				else if(this.currCommand.commandType == (byte)Const.COMMAND_TYPE_DEFEND)
				{
					this.setInDefence(true);
				}
				else if(this.currCommand.commandType == (byte)Const.COMMAND_TYPE_SKILL)
				{
					// A fresh level-1 skill is built from the fixed data rather than taken from
					// mySkills.
					BattleRole[] targets = BattleData.getInstance().getBattleRolesByIds(this.currCommand.skillTargetIds);
					BattleSkillFixData skillFixData = BattleSkillLib.getSkillDataByNum(currCommand.skillNum);
					BattleSkill skill = new BattleSkill();
					skill.level = 1;
					skill.battleSkillFixData = skillFixData;
					
					//-----设置玩家技能耐力值
					this.addMP(-this.currCommand.usedMP);
					// usedMP is deducted through addMP, so the result clamps at 0, and the bar is
					// updated before the skill starts.
					MGRBattleNames.getInstance().SetMP(bodyObject, (float)mp / (float)mpMax);
					
					this.setSkillTargets(skill, targets);
				}
				else if(this.currCommand.commandType == 7)//逃跑失败
				{
					//玩家逃跑失败，正在战斗的宠物也一起
					if(this.playerId>0 && this.partnerId==0)
					{
						// A failed escape of a human also makes its live pets that are still on
						// the field play the escape-fail run.
						this.setInActing(true);
						this.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_ESCAPE_FAIL);
						for(int i=0; i<BattleData.getInstance().soldiers.Count; i++)
						{
							BattleRole role = (BattleRole)BattleData.getInstance().soldiers[i];
							if(role.playerId == this.playerId && role.partnerId > 0 && role.isLive() && role.isRunout == false)
							{

								role.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_ESCAPE_FAIL);
							}
						}
					}
					else
					{
						this.setInActing(false);
					}
				}
				else if(this.currCommand.commandType == 5)//逃跑成功
				{
					// Roles with playerId 0 run off alone; a human takes its live pets along and
					// marks them as escaping.
					if(this.playerId == 0)
					{
						this.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_RUNOUT);
						this.isEscape = true;
					}
					else if(this.playerId>0 && this.partnerId==0)
					{
						this.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_RUNOUT);
						this.isEscape = true;
						for(int i=0; i<BattleData.getInstance().soldiers.Count; i++)
						{
							BattleRole role = (BattleRole)BattleData.getInstance().soldiers[i];
							if(role.playerId == this.playerId && role.partnerId > 0 && role.isLive())
							{
								role.isEscape = true;
								if(role.isRunout == false)
									role.setState((byte)BattleRole.STATE_INDEX.STATE_BATTLE_RUNOUT);
							}
						}
					}
					else
					{
						this.setInActing(false);
					}
				}
				else if(this.currCommand.commandType == (byte)Const.COMMAND_TYPE_PROP)
				{
					BattleRole target = BattleData.getInstance().getBattleRoleById(this.currCommand.targetId);
					Item item = this.getMyItemByTypeNum(this.currCommand.itemType, this.currCommand.itemNum);
					// The item is spent and removed at 0 before the target check, so it is used up
					// even when the target is already dead.
					item.amount--;
					if(item.amount <= 0)
					{
						myItems.Remove(item);
					}

					// The target must exist. A dead target ends the action without playing the
					// item.
					if(target.hp>0)
					{
						//设置弹出的警告
						if(this.currCommand.alert != null)
						{
							item.alert = this.currCommand.alert;
						}
						this.setItemTarget(item,target);
					}else{
						setInActing(false);
					}
				}
				else if(this.currCommand.commandType == 0)
				{
					// This command type shows the command's alert text to the local player's human
					// role and then ends the action.
					if(this.currCommand.alert != null)
					{
						if(this.playerId==GameData.mainRole.Id && this.partnerId == 0)
						{
							UI_Alert.ShowAlert(this.currCommand.alert,1.0f);
						}
					}
					this.setInActing(false);
				}
			}
			else
			{
				this.setInActing(false);
			}
		}

		//根据NUM找相应技能
		public BattleSkill getMySkillByNum(int num)
		{
			// Returns the first skill whose fixed-data num matches, or null.
			for(int i=0; mySkills!=null && i<mySkills.Count; i++)
			{
				BattleSkill skill = (BattleSkill)mySkills[i];
				if(skill.battleSkillFixData.num == num)
					return skill;
			}
			return null;
		}
		
		/// <summary>
		/// Both type and num must match; it returns null when nothing does.
		/// </summary>
		public Item getMyItemByTypeNum(int type,int num)
		{
			for(int i=0; myItems!=null && i<myItems.Count; i++)
			{
				Item item = (Item)myItems[i];
				if(item.itemFixData.type == type && item.itemFixData.num == num)
				{
					return item;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Attaches the model's second attack effect to the named attach point through
		/// BattleRoleLib.AttachGameObject. AutoDestroy is added with its default settings.
		/// </summary>
		public void attackEffect2()
		{
			int effectNum = this.battleRoleFixData.model.atk_effect2;
			string effectAttachName = this.battleRoleFixData.model.atk_effect2_attach;
			Effect effect = EffectLib.getEffectByNum(effectNum);
			if(effect != null)
			{	
				GameObject go = (GameObject)GameObject.Instantiate(effect.resource,Vector3.zero,Quaternion.identity);
				go.AddComponent<AutoDestroy>();
				
				BattleRoleLib.AttachGameObject(this.bodyObject, effectAttachName, go);
			}
		}
		
		public void attachSelectRect()
		{
			// Markers sit 0.005 above the body's origin and start hidden. Each one gets a Link
			// component that points back to this role.
			if(this.isFriend)
			{
				//挂载绿色俩圈
				selectGreenRect = (GameObject)GameObject.Instantiate(BattleConfig.selectGreenRectResource);
				selectGreenRect.transform.parent = this.bodyObject.transform;
				selectGreenRect.transform.localPosition = new Vector3(0,0.005f,0);
				selectGreenRect.AddComponent<Link>().battleRole = this;
				selectGreenRect.layer = 11;
				selectGreenRect.SetActive(false);
				
				//挂载蓝色俩圈
				selectBlueRect = (GameObject)GameObject.Instantiate(BattleConfig.selectBlueRectResource);
				selectBlueRect.transform.parent = this.bodyObject.transform;
				selectBlueRect.transform.localPosition = new Vector3(0,0.005f,0);
				selectBlueRect.AddComponent<Link>().battleRole = this;
				selectBlueRect.layer = 11;
				selectBlueRect.SetActive(false);
			}
			else
			{
				//挂载红色两圈
				selectRedRect = (GameObject)GameObject.Instantiate(BattleConfig.selectRedRectResource);
				selectRedRect.transform.parent = this.bodyObject.transform;
				selectRedRect.transform.localPosition = new Vector3(0,0.005f,0);
				selectRedRect.AddComponent<Link>().battleRole = this;
				selectRedRect.layer = 11;
				// Models flagged with bigSelectRect get the red marker at 1.5 times its size.
				if(battleRoleFixData.bigSelectRect)
				{
					selectRedRect.transform.localScale = selectRedRect.transform.localScale*1.5f;
				}
				selectRedRect.SetActive(false);
			}
			
			//一级小怪挂等级框(不区分阵营)
			if(playerId==0 && getLevel()==1)
			{
				// The level-1 ring starts visible and stays until the role dies or flies out.
				lv1Round = (GameObject)GameObject.Instantiate(BattleConfig.lv1roundResource);
				lv1Round.transform.parent = this.bodyObject.transform;
				lv1Round.transform.localPosition = new Vector3(0,0.005f,0);
				lv1Round.SetActive(true);
			}
		}

		/// <summary>
		/// Hides the red and green markers but leaves the blue one as it is.
		/// </summary>
		public void hideTargetSelectRect()
		{
			if(selectRedRect != null)
				selectRedRect.SetActive(false);
			if(selectGreenRect != null)
				selectGreenRect.SetActive(false);
		}
		/// <summary>
		/// 显示角色选中框
		/// </summary>
		/// <param name='color'>
		/// 1：红色
		/// 2：绿色
		/// 3：蓝色
		/// </param>
		public void showSelectRect(byte color)
		{
			// Showing one marker does not hide the others; only NONE hides all three. Markers that
			// do not exist for this side are skipped.
			if(color == (byte)SELECT_TYPE.RED)
			{
				if(selectRedRect != null)
					selectRedRect.SetActive(true);
			}
			else if(color == (byte)SELECT_TYPE.GREEN)
			{
				if(selectGreenRect != null)
					selectGreenRect.SetActive(true);
			}
			else if(color == (byte)SELECT_TYPE.BLUE)
			{
				if(selectBlueRect != null)
					selectBlueRect.SetActive(true);
			}
			else if(color == (byte)SELECT_TYPE.NONE)
			{
				if(selectBlueRect != null)
					selectBlueRect.SetActive(false);
				if(selectGreenRect != null)
					selectGreenRect.SetActive(false);
				if(selectRedRect != null)
					selectRedRect.SetActive(false);
			}
		}
		
	}
}
