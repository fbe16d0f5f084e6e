using System;
using System.Collections;
using UnityEngine;
using TinyJSON;
using Sdk;

namespace Battle
{
	/// <summary>
	/// The data of the battle in progress: the server's team push (battleRoleDataFromNet), the
	/// roles built from it, the roles the player commands and the current batch of fighters.
	///
	/// Team push keys: "21" the role records, "22" and "23" the two teams. A team is an array of
	/// ten slots holding role ids (0 = empty): slots 0-4 are the front row, 5-9 the back row. The
	/// team holding the main role's roles is the friend side. A role record is an array:
	/// [0 id, 1 playerId, 2 partnerId, 3 type, 4 num, 5 name, 6 level, 7 hp, 8 hpMax, 9 mp,
	///  10 mpMax, 11 weapon, 12 weaponPhase, 13 elite, 14 isBoss, 15 profType, 16 star,
	///  17 quality, 18 race, 19 nature[8], 20 isAutoBattle, 21 skills [[num, level]..],
	///  22 items [[type, num, amount]..]].
	/// </summary>
	public class BattleData
	{
		//技能范围(BattleSkillLib.RANGE)
		public static byte RANGE_ONE_NEAR = 1;
		public static byte RANGE_ONE_FAR = 1;
		public static byte RANGE_ONE_FRONT = 2;
		public static byte RANGE_ALL = 3;
		public static byte RANGE_SELF = 4;
		public static byte RANGE_ONE_NOT_SELF = 5;
		public static byte RANGE_ONE_PET = 6;
		public static byte RANGE_ALL_PET = 7;
		public static byte RANGE_ROW = 8;
		public static byte DISTANCE_FAR = 2;
		public static byte SKILL_POSITION_CENTER = 2;
		//对己方施放的技能在出现时就播放音效
		public static byte SKILL_TARGET_TYPE_IMMEDIATELY = 1;
		public static byte SKILL_TYPE_RELIVE = 5;

		//站位：两队间距、前后排间距、左右间距
		public static float teamSpace = 4f;
		public static float vSpace = 2f;
		public static float hSpace = 2f;
		public static float vSpaceAdd = 0f;
		public static float hSpaceAdd = 0f;
		public static Vector3 friendTeamCenterPos;
		public static Vector3 enemyTeamCenterPos;

		private static BattleData self;
		private static string[][] roleTxtData;

		public long battleId;
		public JSONObject battleRoleDataFromNet;
		public JSONObject teamFriendJson;
		public JSONObject teamEnemyJson;
		public ArrayList soldiers;
		public int[] ctrlRoleIds;
		public int ctrlRoleIndex;
		public ArrayList togetherRoleList;
		public bool turnStart;

		public static BattleData getInstance()
		{
			if (self == null)
			{
				self = new BattleData();
			}
			return self;
		}

		public static void clear()
		{
			self = null;
			vSpaceAdd = 0f;
			hSpaceAdd = 0f;
		}

		/// <summary>
		/// Resets what a battle builds; the pushed data and the battle id stay.
		/// </summary>
		public void init()
		{
			soldiers = new ArrayList();
			ctrlRoleIds = null;
			ctrlRoleIndex = 0;
			togetherRoleList = null;
			turnStart = false;
		}

		/// <summary>
		/// Rows between "path:" and "pathEnd" of data/battlerole.txt: "type_num", name, prefab
		/// path, face path. Read once.
		/// </summary>
		public static void readRoleTxtData()
		{
			if (roleTxtData == null)
			{
				roleTxtData = Tools.getStrLineArrEx2(Tools.readTextFile("data/battlerole.txt"), "path:", "pathEnd");
			}
		}

		public static String[] getNameAndPathByTypeNum(int type, int num)
		{
			string key = type + "_" + num;
			for (int i = 0; roleTxtData != null && i < roleTxtData.Length; i++)
			{
				if (roleTxtData[i][0].Equals(key))
				{
					return roleTxtData[i];
				}
			}
			return null;
		}

		public void readRoleDataFromNetData()
		{
			JSONObject roles = battleRoleDataFromNet["21"];
			for (int i = 0; roles != null && i < roles.Count; i++)
			{
				BattleRole role = createBattleRoleByNetData(roles[i]);
				BattleRoleLib.AddBattleRole(role);
				if (GameData.mainRole != null && role.playerId == GameData.mainRole.Id)
				{
					ctrlRoleIds = Tools.addToIntArr(ctrlRoleIds, role.id);
				}
			}
			teamFriendJson = battleRoleDataFromNet["22"];
			teamEnemyJson = battleRoleDataFromNet["23"];
			if (ctrlRoleIds != null && teamHas(teamEnemyJson, ctrlRoleIds[0]))
			{
				teamFriendJson = battleRoleDataFromNet["23"];
				teamEnemyJson = battleRoleDataFromNet["22"];
			}
		}

		private static bool teamHas(JSONObject team, int id)
		{
			for (int i = 0; team != null && i < team.Count; i++)
			{
				if ((int)team[i] == id)
				{
					return true;
				}
			}
			return false;
		}

		public BattleRole createBattleRoleByNetData(JSONObject data)
		{
			BattleRole role = new BattleRole();
			role.id = (int)data[0];
			role.playerId = (int)data[1];
			role.partnerId = (int)data[2];
			role.type = (byte)(int)data[3];
			role.num = (int)data[4];
			role.name = (string)data[5];
			role.level = (int)data[6];
			role.hp = (int)data[7];
			role.hpMax = (int)data[8];
			role.mp = (int)data[9];
			role.mpMax = (int)data[10];
			role.weapon = (short)(int)data[11];
			role.weaponPhase = (short)(int)data[12];
			role.elite = (int)data[13] == 1;
			role.isBoss = (int)data[14] == 1;
			role.profType = (int)data[15];
			role.star = (int)data[16];
			role.quality = (int)data[17];
			role.race = (int)data[18];
			JSONObject nature = data[19];
			role.nature = new int[nature.Count];
			for (int i = 0; i < nature.Count; i++)
			{
				role.nature[i] = (int)nature[i];
			}
			role.makeReverseNature();
			role.isAutoBattle = (int)data[20] == 1;
			JSONObject skills = data[21];
			for (int i = 0; skills != null && i < skills.Count; i++)
			{
				BattleSkill skill = BattleSkillLib.cloneSkillByNum((int)skills[i][0]);
				if (skill != null)
				{
					skill.level = (byte)(int)skills[i][1];
					if (role.mySkills == null)
					{
						role.mySkills = new ArrayList();
					}
					role.mySkills.Add(skill);
				}
			}
			JSONObject items = data[22];
			role.myItems = new ArrayList();
			for (int i = 0; items != null && i < items.Count; i++)
			{
				Item item = ItemLib.createItem((int)items[i][0], (int)items[i][1], (int)items[i][2]);
				if (item.itemFixData != null)
				{
					role.myItems.Add(item);
				}
			}
			return role;
		}

		/// <summary>
		/// Places a team's roles by slot, builds their bodies and labels and adds them to
		/// soldiers. Friends stand on +x, enemies on -x; the front row faces the other team.
		/// </summary>
		public void locateTeam(JSONObject team, bool isFriend)
		{
			for (int i = 0; team != null && i < team.Count; i++)
			{
				BattleRole role = BattleRoleLib.getBattleRoleById((int)team[i]);
				if (role == null)
				{
					continue;
				}
				role.isFriend = isFriend;
				role.isFront = i < 5;
				float x = teamSpace / 2;
				float z = (i % 5 - 2) * (isFriend ? hSpace : hSpace + hSpaceAdd);
				if (isFriend)
				{
					role.position = new Vector3(role.isFront ? x : x + vSpace, 0, z);
				}
				else
				{
					role.position = new Vector3(-(role.isFront ? x : x + vSpace + vSpaceAdd), 0, z);
				}
				BattleRoleLib.createBattleRoleGameObject(role);
				BattleRoleLib.attachLabel(role);
				soldiers.Add(role);
			}
		}

		/// <summary>
		/// True when the team holds the roles of more than one player.
		/// </summary>
		public static bool checkHaveMultiPlayer(JSONObject team)
		{
			int firstPlayer = 0;
			for (int i = 0; team != null && i < team.Count; i++)
			{
				BattleRole role = BattleRoleLib.getBattleRoleById((int)team[i]);
				if (role != null && role.playerId > 0)
				{
					if (firstPlayer == 0)
						firstPlayer = role.playerId;
					else if (firstPlayer != role.playerId)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True when the team holds a big-bodied role (one with the big selection rect).
		/// </summary>
		public static bool checkHaveFat(JSONObject team)
		{
			for (int i = 0; team != null && i < team.Count; i++)
			{
				BattleRole role = BattleRoleLib.getBattleRoleById((int)team[i]);
				if (role != null && role.battleRoleFixData != null && role.battleRoleFixData.bigSelectRect)
				{
					return true;
				}
			}
			return false;
		}

		public BattleRole getBattleRoleById(int id)
		{
			for (int i = 0; soldiers != null && i < soldiers.Count; i++)
			{
				BattleRole role = (BattleRole)soldiers[i];
				if (role.id == id)
				{
					return role;
				}
			}
			return null;
		}

		public BattleRole[] getBattleRolesByIds(int[] ids)
		{
			if (ids == null)
			{
				return null;
			}
			BattleRole[] roles = new BattleRole[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				roles[i] = getBattleRoleById(ids[i]);
			}
			return roles;
		}

		public BattleRole getBattleRoleByPlayerId(int playerId, int partnerId)
		{
			for (int i = 0; soldiers != null && i < soldiers.Count; i++)
			{
				BattleRole role = (BattleRole)soldiers[i];
				if (role.playerId == playerId && role.partnerId == partnerId)
				{
					return role;
				}
			}
			return null;
		}
	}
}
