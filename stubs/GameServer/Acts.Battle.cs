// Stand-in for the game's server (not rebuilt): the turn-based battle. 1552 (random encounter,
// group number) and 1553 (story battle: an event_battle number of enemy_Event.txt) start a battle from data/battle.json and push
// the teams (TCP 901); the battle acts to battle.do (9000 prepare, 9001 one command, 9003 batch of
// auto commands, 9002 turn end) drive the turns: when every living role of the player has its
// command, the turn is fought here and pushed (905 order, 906 hp/mp left, 907 results); the turn end
// pushes 908 (next turn) or 909 (the end, with the rewards). Attack hits for attack - defence (at
// least 1), halved on a defender; a skill of the role (the login data's, data/friends.json) costs its
// level's MP and hits for its level's share of the attack (data/battle.json "skills"); escape always works and ends the battle. A win adds the money won
// to the role's (Acts.Npc.cs); a story battle's win counts for the tasks that need it (Acts.Tasks.cs), a random
// battle's for the run-rings ring (Acts.RunRings.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		class Fighter
		{
			public int Id, PlayerId, Num, Hp, HpMax, Mp, MpMax, Atk, Def, Exp, Money;
			public bool Friend, Boss;
			public JsonObject Cmd;
			public Dictionary<int, int> Skills = new Dictionary<int, int>(); // skill number → level
			public bool Alive => Hp > 0;
		}

		class Fight
		{
			public long Id;
			public string Sid;
			public int Type, Num, From, Result = -1;
			public List<Fighter> Roles = new List<Fighter>();
			public JsonArray Func; // the win's goods by the battle's source (a copy map's last layer: its wheel of awards)
		}

		const int CmdAttack = 1, CmdSkill = 2, CmdDefend = 3, CmdEscape = 5, CmdAuto = 6;
		static readonly Dictionary<long, Fight> fights = new Dictionary<long, Fight>();
		static long nextFightId = 1000001;

		static JsonNode BattleData => Data.Of("battle.json");

		static readonly bool battleActs = Register((r, sid) => StartFight(sid, 1, r.Int(), 1552), 1552)
			&& Register((r, sid) => StartFight(sid, 2, r.Int(), 1553), 1553)
			&& Register((r, sid) => BattleAct(r, sid, 9000), 9000)
			&& Register((r, sid) => BattleAct(r, sid, 9001), 9001)
			&& Register((r, sid) => BattleAct(r, sid, 9002), 9002)
			&& Register((r, sid) => BattleAct(r, sid, 9003), 9003);

		static byte[] StartFight(string sid, int type, int num, int from, JsonNode group = null, JsonArray func = null)
		{
			if (!inWorld.TryGetValue(sid, out var me)) return Fail(SessionLost);
			if (fights.Values.Any(f => f.Sid == sid)) return Fail("正在战斗中");
			group ??= BattleData[type == 1 ? "random" : "story"][num.ToString()];
			if (group == null) return Fail("没有编号为" + num + "的战斗");
			JsonNode p = BattleData["player"], nr = Data.Root["newRole"];
			var fight = new Fight { Id = nextFightId++, Sid = sid, Type = type, Num = num, From = from, Func = func };
			var player = new Fighter { Id = me.Id, PlayerId = me.Id, Num = me.Number, Friend = true, Hp = (int)nr["hp"], HpMax = (int)nr["hp"],
				Mp = (int)nr["mp"], MpMax = (int)nr["mp"], Atk = (int)p["atk"], Def = (int)p["def"] };
			foreach (JsonNode s in FriendsData["newRoleSkills"].AsArray()) player.Skills[(int)s[0]] = (int)s[1];
			fight.Roles.Add(player);
			var records = new JsonArray(Record(player, me.Name, LevelOf(me).lv, 1, (int)p["profType"]));
			var friends = Team(new[] { player.Id });
			var enemyIds = new List<int>();
			foreach (JsonNode n in group["monsters"].AsArray())
			{
				JsonNode m = BattleData["monsters"][((int)n).ToString()];
				var f = new Fighter { Id = enemyIds.Count + 1, Num = (int)n, Hp = (int)m["hp"], HpMax = (int)m["hp"], Mp = (int)m["mp"], MpMax = (int)m["mp"],
					Atk = (int)m["atk"], Def = (int)m["def"], Exp = (int)m["exp"], Money = (int)m["money"], Boss = (int)m["boss"] == 1 };
				fight.Roles.Add(f);
				enemyIds.Add(f.Id);
				records.Add(Record(f, (string)m["name"], (int)m["level"], 0, 0));
			}
			CatchReady(fight, records);
			fights[fight.Id] = fight;
			var push = new JsonObject
			{
				["21"] = records, ["22"] = friends, ["23"] = Team(enemyIds.ToArray()), ["24"] = fight.Id, ["25"] = (int)group["field"],
				["27"] = type, ["29"] = num, ["47"] = new JsonArray(1, 1, 1, 1, type == 1 ? 1 : 0, 1), ["56"] = new JsonArray(1, 1, 1, 1, 0, 1), ["57"] = 0,
			};
			PushServer.Push(sid, 901, push.ToJsonString(Plain));
			return Ok("");
		}

		// A role record as BattleData.createBattleRoleByNetData reads it (type 1 = a player, 0 = a monster).
		static JsonArray Record(Fighter f, string name, int level, int type, int profType)
		{
			return new JsonArray(f.Id, f.PlayerId, 0, type, f.Num, name, level, f.Hp, f.HpMax, f.Mp, f.MpMax, 0, 0,
				0, f.Boss ? 1 : 0, profType, 0, 0, 0, new JsonArray(0, 0, 0, 0, 0, 0, 0, 0), 0,
				new JsonArray(f.Skills.Select(kv => (JsonNode)new JsonArray(kv.Key, kv.Value)).ToArray()), new JsonArray());
		}

		// Ten slots, 0-4 the front row: the roles fill the front row from the middle out.
		static JsonArray Team(int[] ids)
		{
			int[] slots = new int[10], order = { 2, 1, 3, 0, 4, 7, 6, 8, 5, 9 };
			for (int i = 0; i < ids.Length && i < 10; i++) slots[order[i]] = ids[i];
			return new JsonArray(slots.Select(x => (JsonNode)x).ToArray());
		}

		static byte[] BattleAct(WireReader r, string sid, int act)
		{
			long id = r.Long();
			JsonNode cmd = JsonNode.Parse(r.Utf());
			if (!fights.TryGetValue(id, out var fight) || fight.Sid != sid) return Fail("战斗已结束");
			switch (act)
			{
				case 9000: // a turn of commands begins: [total seconds, seconds left]
					int sec = (int)BattleData["turnSeconds"];
					return Ok(new JsonObject { ["32"] = sec, ["33"] = sec });
				case 9001:
					SetCommand(fight, cmd.AsObject());
					break;
				case 9003:
					foreach (JsonNode c in cmd["17"].AsArray()) SetCommand(fight, c.AsObject());
					break;
				case 9002: // the client has shown the turn
					if (fight.Result < 0) PushServer.Push(sid, 908, "{}");
					else
					{
						fights.Remove(fight.Id);
						if (fight.Result == 1 && inWorld.TryGetValue(sid, out var winner))
						{
							roleMoney[winner.Id] = MoneyOf(winner) + fight.Roles.Where(f => !f.Friend).Sum(f => f.Money);
							AddExp(winner, fight.Roles.Where(f => !f.Friend).Sum(f => f.Exp));
							if (fight.Type == 2) StoryWon(winner, fight.Num);
							if (fight.Type == 1) fight.Func = RingFought(winner, fight) ?? fight.Func;
						}
						if (fight.From == 2351) DailyBossFought(fight);
						PushServer.Push(sid, 909, FamilyFought(fight, EndJson(fight)).ToJsonString(Plain));
					}
					return Ok("");
			}
			if (fight.Roles.Where(f => f.Friend && f.Alive).All(f => f.Cmd != null)) FightTurn(fight);
			return Ok("");
		}

		static void SetCommand(Fight fight, JsonObject cmd)
		{
			var role = fight.Roles.FirstOrDefault(f => f.Id == (int)cmd["1"] && f.Friend && f.Alive);
			if (role != null) role.Cmd = cmd;
		}

		// Friends act first, then the monsters, each in its own group; a role that has fallen does not act.
		static void FightTurn(Fight fight)
		{
			var rnd = new Random();
			foreach (var m in fight.Roles.Where(f => !f.Friend && f.Alive))
				m.Cmd = new JsonObject { ["1"] = m.Id, ["2"] = CmdAttack, ["3"] = fight.Roles.Where(f => f.Friend && f.Alive).OrderBy(_ => rnd.Next()).First().Id };
			var order = new JsonArray();
			var results = new JsonArray();
			foreach (var f in fight.Roles.Where(x => x.Friend).Concat(fight.Roles.Where(x => !x.Friend)).ToList())
			{
				if (!f.Alive || fight.Result >= 0) continue;
				order.Add(new JsonArray(f.Id));
				results.Add(Act(fight, f));
				if (!fight.Roles.Any(x => x.Friend && x.Alive)) fight.Result = 2;
				else if (!fight.Roles.Any(x => !x.Friend && x.Alive)) fight.Result = 1;
			}
			var left = new JsonObject
			{
				["1"] = new JsonArray(fight.Roles.Select(f => (JsonNode)f.Id).ToArray()),
				["18"] = new JsonArray(fight.Roles.Select(f => (JsonNode)Math.Max(0, f.Hp)).ToArray()),
				["19"] = new JsonArray(fight.Roles.Select(f => (JsonNode)f.Mp).ToArray()),
			};
			foreach (var f in fight.Roles) f.Cmd = null;
			PushServer.Push(fight.Sid, 905, order.ToJsonString(Plain));
			PushServer.Push(fight.Sid, 906, left.ToJsonString(Plain));
			PushServer.Push(fight.Sid, 907, results.ToJsonString(Plain));
		}

		// One fighter's action and its result in the layout Battle.fight reads.
		static JsonObject Act(Fight fight, Fighter f)
		{
			int type = (int)f.Cmd["2"];
			if (type == CmdAuto) type = CmdAttack;
			var res = new JsonObject { ["1"] = f.Id };
			if (type == CmdDefend) { res["2"] = CmdDefend; return res; }
			if (type == CmdEscape) { res["2"] = CmdEscape; fight.Result = 0; return res; }
			if (type == CmdItem) return UseCard(fight, f, res);
			if (type != CmdAttack && type != CmdSkill) { res["2"] = 0; return res; }
			var foes = fight.Roles.Where(x => x.Friend != f.Friend && x.Alive).ToList();
			int wanted = type == CmdSkill ? FirstId((string)f.Cmd["12"]) : (int?)f.Cmd["3"] ?? 0;
			var target = foes.FirstOrDefault(x => x.Id == wanted) ?? foes[0];
			bool defends = target.Cmd != null && (int)target.Cmd["2"] == CmdDefend;
			int power = 100;
			if (type == CmdSkill)
			{
				// A skill the role has, paid for with its level's MP, hits for its level's share of the attack.
				int num = (int?)f.Cmd["11"] ?? 0;
				JsonNode skill = BattleData["skills"][num.ToString()];
				if (skill == null || !f.Skills.TryGetValue(num, out int lv) || f.Mp < (int)skill["mp"][lv - 1]) { res["2"] = 0; return res; }
				f.Mp -= (int)skill["mp"][lv - 1];
				power = (int)skill["power"][lv - 1];
			}
			int damage = Math.Max(1, f.Atk * power / 100 - target.Def);
			if (defends) damage = (damage + 1) / 2;
			target.Hp = Math.Max(0, target.Hp - damage);
			res["2"] = type;
			res["7"] = new JsonArray(-damage);
			if (defends) res["45"] = 1;
			if (type == CmdSkill)
			{
				res["10"] = 0;
				res["11"] = (int)f.Cmd["11"];
				res["12"] = new JsonArray(target.Id);
			}
			else res["3"] = target.Id;
			return res;
		}

		static int FirstId(string ids) => int.TryParse((ids ?? "").Split(',')[0], out int id) ? id : 0;

		// The end push: battle type, result (1 win, 0 escape, 2 lose), battle number, the monsters
		// [number, boss] and, on a win, the experience and money won.
		static JsonObject EndJson(Fight fight)
		{
			var enemies = fight.Roles.Where(f => !f.Friend).ToList();
			var awards = new JsonObject { ["from"] = fight.From };
			if (fight.Result == 1)
			{
				awards["exp"] = new JsonArray(new JsonArray(0, enemies.Sum(f => f.Exp)));
				awards["award"] = new JsonArray(new JsonArray(new JsonArray(2, enemies.Sum(f => f.Money))));
				if (fight.Func != null) awards["func"] = fight.Func.DeepClone();
			}
			CatchEnd(fight, awards);
			var end = new JsonObject
			{
				["27"] = fight.Type, ["28"] = fight.Result, ["29"] = fight.Num,
				["30"] = new JsonArray(enemies.SelectMany(f => new JsonNode[] { f.Num, f.Boss ? 1 : 0 }).ToArray()),
				["31"] = awards,
			};
			if (fight.Result != 0) end["42"] = new JsonArray(fight.Roles.Where(f => f.Alive).Select(f => (JsonNode)f.Id).ToArray());
			if (fight.Result == 2) end["58"] = (string)BattleData["loseTips"];
			return end;
		}
	}
}
