/*
 * Keeps the battle's settings as public static fields that the rest of the battle code reads
 * directly. They cover the numeric keys of the JSON the server sends and receives, the command,
 * target and marker codes, the layers, camera speeds and countdown, the effect and sound numbers,
 * and the shared prefabs. The fields start empty and two loaders fill them: loadBattleRoot loads
 * the prefab fields, which stay null until it runs, and readConfigData fills the effect and sound
 * numbers, which stay 0 until then. No field is const or readonly, so readConfigData can replace
 * any public static field here, not only the effect numbers, and callers see the new value on
 * their next read.
 */
using System;
using System.Reflection;
using UnityEngine;
using Sdk;

namespace Battle
{
	/// <summary>
	/// The battle's settings. The numbered keys are the protocol's JSON keys (JSONWrap.KEY written
	/// as numbers); the command and selection codes follow Command.TYPE and BattleRole.SELECT_TYPE;
	/// effect, sound and music numbers come from data/battlecfg.txt (readConfigData), and the
	/// shared prefabs are loaded once by loadBattleRoot.
	/// </summary>
	public class BattleConfig
	{
		/// <summary>
		/// Like every public static field, this path could itself be overwritten by a row of the
		/// same name, but only after a file has already been read.
		/// </summary>
		public static string BATTLE_CONFIG_DATA_URL = "data/battlecfg.txt";

		//战斗初始化数据的key
		public static int BATTLE_INIT_BATTLE_ID = 24;
		/// <summary>
		/// Keys are only unique within one message block. BATTLE_INIT_NUM and RESULT_CLIENT_SCORE
		/// are both 29, and two of the result keys below share 3.
		/// </summary>
		public static int BATTLE_INIT_FIELD_ID = 25;
		public static int BATTLE_INIT_TYPE = 27;
		public static int BATTLE_INIT_NUM = 29;
		public static int BATTLE_INIT_BEGIN_TURN_COUNT = 34;

		//发送指令的key
		public static int PREPARE_COMMAND_CONTROL_ROLE_ID = 1;
		public static int TURN_END_CONTROL_ROLE_ID = 15;
		public static int BATCH_COMMAND_LIST = 17;

		//回合结果的key
		public static int CMD_FIGHT_CMD_TYPE = 1;	//行动角色id
		public static int CMD_FIRST_CMD_TYPE = 2;	//指令类型
		/// <summary>
		/// The attack target and the item target use the same key, 3. Renumbering only one of them
		/// would split a key that the two readings now share.
		/// </summary>
		public static int CMD_TYPE_ATK_TARGET_ID = 3;
		public static int CMD_TYPE_ITEM_TARGET_ID = 3;
		public static int ATTACK_RESULT_IS_CRITICAL = 4;
		public static int RES_FROM_CHANGE_HP = 5;
		public static int RES_TO_CHANGE_HP = 7;
		public static int RES_TO_CHANGE_MP = 8;
		public static int RESULT_CATCH_INFO = 9;
		public static int CMD_TYPE_SKILL_USE_MP = 10;
		public static int CMD_TYPE_SKILL_SKILL_NUM = 11;
		public static int CMD_TYPE_SKILL_TARGET_ID = 12;
		public static int CMD_TYPE_ITEM_ITEM_TYPE = 13;
		public static int CMD_TYPE_ITEM_ITEM_NUM = 14;
		public static int RES_FROM_REPULSE = 20;
		public static int RES_TO_ADD_BUFF = 26;
		public static int RES_TO_REMOVE_BUFF = 36;
		public static int RES_TO_HITBACK = 37;
		public static int RES_TO_SUCK = 38;
		public static int RES_TO_MPSHELL = 39;
		public static int ATTACK_RESULT_IS_STONE = 40;
		public static int RES_TO_DODGE = 41;
		public static int RES_ALERT = 43;
		public static int RES_FROM_DEFENCE = 45;
		public static int ATTACK_RESULT_SKILL_USE_COMBO = 46;

		//结果标志的值
		public static byte RESULT_IS_REPULSE = 1;
		public static byte RESULT_IS_STONE = 1;
		public static byte RESULT_IS_DEFENCE = 1;
		public static byte RESULT_IS_HITBACK = 1;
		public static byte RESULT_IS_SUCK = 1;
		public static byte RESULT_IS_MPSHELL = 1;
		public static byte RESULT_IS_DODGE = 1;

		//战斗结束数据的key
		public static int RESULT_CLIENT_WIN = 28;
		public static int RESULT_CLIENT_SCORE = 29;
		public static int RESULT_CLIENT_DIE_ROLE_IDS = 30;
		public static int RESULT_CLIENT_REWARDS = 31;
		public static int RESULT_WIN_ROLE_ID = 42;
		public static int RESULT_CLIENT_LOSE_TIPS = 58;
		public static int RESULT_CLIENT_WIN_WIN = 1;
		//Game.BattleResultCallBack返回数据的key
		public static string RESULT_CLIENT_WIN_EXP = "exp";
		public static string RESULT_CLIENT_WIN_MONEY = "money";
		public static string RESULT_CLIENT_WIN_ITEM = "item";
		/// <summary>
		/// Here the field name and its key differ: HUOLI is read under "vitality".
		/// </summary>
		public static string RESULT_CLIENT_WIN_HUOLI = "vitality";

		//回放每回合数据的key
		public static int REPLAY_TURN_RESULT = 50;
		public static int REPLAY_FIGHT_ORDER = 51;
		public static int REPLAY_EXEC_BUFF = 52;
		public static int REPLAY_REDUCE_BUFF = 53;
		public static int REPLAY_ADD_BUFF = 54;
		public static int REPLAY_CHAT = 55;

		//指令类型(Command.TYPE)
		public static byte CMD_TYPE_NONE = 0;
		public static byte CMD_TYPE_ATK = 1;
		public static byte CMD_TYPE_SKILL = 2;
		public static byte CMD_TYPE_DEF = 3;
		public static byte CMD_TYPE_ITEM = 4;
		/// <summary>
		/// No command type has the value 5. The escape switch below is 5, and UIMenu sends escape
		/// as Command.TYPE.ESCAPE rather than as a constant from this class.
		/// </summary>
		public static byte CMD_TYPE_LOCAL = 6;	//由服务端代为决定(自动)

		//指令开关的序号(同指令类型)
		public static int COMMAND_ATK = 1;
		public static int COMMAND_SKILL = 2;
		public static int COMMAND_DEF = 3;
		public static int COMMAND_TOOLS = 4;
		public static int COMMAND_ESCAPE = 5;
		public static int COMMAND_AUTO = 6;

		//技能目标(BattleSkillLib.TARGET, BattleSkillLib.RANGE)
		public static byte targetType_friend = 1;
		public static byte targetType_enemy = 2;
		public static byte skillTargetRange_one = 1;
		public static byte skillTargetRange_all = 2;
		public static byte skillTargetRange_all_2 = 3;
		public static byte skillTargetRange_self = 4;
		public static byte skillTargetRange_emm_row_nf = 5;
		public static byte skillTargetRange_ato_row_nf = 6;
		public static byte skillTargetRange_all_1_3 = 7;
		public static byte skillTargetRange_line = 8;
		public static byte ITEM_RANGE_TYPE_SINGLE = 1;
		public static byte ITEM_RANGE_TYPE_ALL = 2;

		//点选框(BattleRole.SELECT_TYPE)
		public static byte touchRectType_indi_red = 1;
		public static byte touchRectType_indi_green = 2;
		public static byte touchRectType_indi_blue = 3;
		public static byte touchRectType_whole_red = 4;
		public static byte touchRectType_whole_green = 5;
		public static byte touchRectType_row_red = 6;
		public static byte touchRectType_row_blue = 7;
		/// <summary>
		/// The body types and the yellow target type reuse the numbers 1 to 3 of the rect types, so
		/// a value alone does not tell which set it comes from.
		/// </summary>
		public static byte touchBodyType_red = 1;
		public static byte touchBodyType_green = 2;
		public static byte SELECT_RECT_TYPE_TARGET_YELLOW = 3;

		//层
		public static int battleUILayer = 5;
		/// <summary>
		/// This layer is taken from LayEnum.ROLE and follows that enum. The others are literal
		/// layer numbers, and the select and big select layers share 11.
		/// </summary>
		public static int battleRoleLayer = (int)LayEnum.ROLE;
		public static int battleSelectLayer = 11;
		public static int battleBigSelectLayer = 11;

		//进入战斗的镜头
		public static byte ENTER_VIEW_TYPE_BOSS = 1;
		public static byte ENTER_VIEW_TYPE_FIELD = 3;

		//镜头与动作
		public static float BOSS_VIEW_DISTANCE_INDEX = 3f;
		public static float BOSS_VIEW_ROTATE_SPEED = 45f;
		public static float VIEW_FIELD_CAM_SPEED = 0.5f;
		public static float CAMERA_MOVE_SPEED_BATTLE = 1f;
		public static float CAMERA_ROTA_SPEED = 2f;
		public static float CAMERA_SPEED_TO_SCREEN_SPEED = 0.1f;
		public static float WIN_ROTATE_SPEED = 30f;
		public static float MOUSE_RAY_DIST = 100f;
		public static float MOVE_SPEED_3 = 1000f;
		public static float protectFrontDist = 1f;
		public static int framesPerSecond = 30;
		public static bool AI_allowFrontAttackBack = false;
		public static float HIGH_PRIORITY = 2f;

		//指令倒计时(服务端给出)
		public static int cmdCounterTotalSec = 30;
		public static int cmdCounterLeftSec = 30;

		//特效、音效、音乐编号(data/battlecfg.txt)
		public static int atkEffect;
		public static int arrowEffect;
		public static int bowEffect;
		public static int criticalEffect;
		public static int defEffect;
		public static int dodgeEffect;
		public static int hitbackEffect;
		public static int suckEffect;
		public static int mpshellEffect;
		public static int stoneFragEffect;
		public static int useSkillEffect;
		public static int callSkillEffect;
		public static int flyBombEffect;
		public static int smokeEffect;
		public static int itemAddHPEffect;
		public static int itemAddMPEffect;
		public static int itemCatchPetEffect;
		public static int itemCatchPetSuccessEffect;
		public static int hitFlySound;
		public static int catchSound;
		public static int addExpSound;
		public static int levelupSound;
		public static int winMusic;
		public static int loseMusic;
		public static int pvpMusic;

		//战斗共用的预设
		public static GameObject battleRootResource;
		public static GameObject selectRedRectResource;
		public static GameObject selectGreenRectResource;
		public static GameObject selectBlueRectResource;
		public static GameObject selectBigRedRectResource;
		public static GameObject selectBigGreenRectResource;
		public static GameObject selectRedLineResource;
		public static GameObject lv1roundResource;
		public static GameObject sandglassResource;

		/// <summary>
		/// Loads the battle's shared prefabs once, when the game scene loads. The marker prefabs
		/// keep these names: Battle finds their instances as "red(Clone)", "bigred(Clone)", ...
		/// </summary>
		public static void loadBattleRoot()
		{
			// Each cast throws InvalidCastException if the asset at that path loads as something
			// other than a GameObject. Later fields are then left unloaded.
			battleRootResource = (GameObject)Tools.Load("P1/Battle/BattleRoot");
			selectRedRectResource = (GameObject)Tools.Load("P1/Battle/red");
			selectGreenRectResource = (GameObject)Tools.Load("P1/Battle/green");
			selectBlueRectResource = (GameObject)Tools.Load("P1/Battle/blue");
			selectBigRedRectResource = (GameObject)Tools.Load("P1/Battle/bigred");
			selectBigGreenRectResource = (GameObject)Tools.Load("P1/Battle/biggreen");
			selectRedLineResource = (GameObject)Tools.Load("P1/Battle/redline");
			lv1roundResource = (GameObject)Tools.Load("P1/Battle/lv1round");
			sandglassResource = (GameObject)Tools.Load("P1/Battle/sandglass");
		}

		/// <summary>
		/// Each row between "data:" and "dataEnd" is a setting name and its value; the value is
		/// stored in the static field of that name. Unknown names are logged and skipped.
		/// </summary>
		public static void readConfigData(string filepath)
		{
			string content = Tools.readTextFile(filepath);
			// If the split gives null, the loop below never runs and every field keeps its value.
			string[][] rows = Tools.getStrLineArrEx2(content, "data:", "dataEnd");
			for (int i = 0; rows != null && i < rows.Length; i++)
			{
				// The lookup uses the exact, case-sensitive name and searches only public static
				// fields. For example, a row of "atkEffect" and "105" reaches atkEffect, while
				// "AtkEffect" is logged and skipped.
				FieldInfo field = typeof(BattleConfig).GetField(rows[i][0], BindingFlags.Public | BindingFlags.Static);
				if (field == null)
				{
					Debug.LogWarning(filepath + "里的" + rows[i][0] + "不是战斗配置");
					continue;
				}
				// Convert.ChangeType with the invariant culture turns the text into the field's
				// type, so "0.5" becomes the float 0.5 whatever the device locale. Text that does
				// not parse throws FormatException, and "300" for a byte field throws
				// OverflowException; either one ends the loop with the later rows unread. Every
				// row needs a second cell, because rows[i][1] is read.
				field.SetValue(null, Convert.ChangeType(rows[i][1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
			}
		}
	}
}
