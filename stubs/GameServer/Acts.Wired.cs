// Stand-in for the game's server (not rebuilt): the endless altar (the role data's "plaendless", act
// 2251 a wave's battle, 2252 a floor's sweep, 2253 a floor's reset (charged in diamonds), 2254 who cleared and who
// challenged a wave), answered from the request's fields and data/wired.json (its floors match
// 002_Battle/res/Data/Endless.txt). Waves are numbered from 1 across floors, five a floor. A role's
// progress is kept in memory and follows the client's own rules (EndlessAltar, EndlessAltarUI).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		class Altar
		{
			public int Passed;                                              // waves cleared on the climb
			public readonly List<int> Ranks = new List<int>();              // stars by floor
			public readonly Dictionary<int, int[]> Resets = new Dictionary<int, int[]>(); // floor → [waves cleared, resets]
			public Fight Pending;                                           // the wave's battle not yet settled
			public int PendingWave;
		}

		static JsonNode Endless => Data.Of("wired.json")["endless"];
		static readonly Dictionary<int, Altar> altars = new Dictionary<int, Altar>();
		static readonly Dictionary<int, List<int>> waveCleared = new Dictionary<int, List<int>>(), waveChallenged = new Dictionary<int, List<int>>();

		static JsonNode Floor(int floor) => floor >= 1 && floor <= Endless["floors"].AsArray().Count ? Endless["floors"][floor - 1] : null;
		static int Latest(Altar a) => Math.Max(1, (a.Passed + 5) / 5);
		static int PassOf(Altar a, int floor) => a.Resets.TryGetValue(floor, out var r) ? r[0] : Math.Min(5, a.Passed - (floor - 1) * 5);
		static int RankOf(Altar a, int floor) => floor >= 1 && floor <= a.Ranks.Count ? a.Ranks[floor - 1] : 0;
		static void Note(Dictionary<int, List<int>> lists, int wave, RoleRec role)
		{
			if (!lists.TryGetValue(wave, out var l)) lists[wave] = l = new List<int>();
			if (!l.Contains(role.Id)) l.Add(role.Id);
		}

		// The role's altar, with a wave's battle that has ended since counted (a win clears the wave).
		static Altar AltarOf(RoleRec role)
		{
			if (!altars.TryGetValue(role.Id, out var a)) altars[role.Id] = a = new Altar();
			if (a.Pending != null && !fights.ContainsKey(a.Pending.Id))
			{
				if (a.Pending.Result == 1)
				{
					int floor = (a.PendingWave - 1) / 5 + 1;
					if (a.Resets.TryGetValue(floor, out var r)) r[0]++;
					if (floor == Latest(a) && ++a.Passed / 5 > a.Ranks.Count) a.Ranks.Add(3);
					Note(waveCleared, a.PendingWave, role);
				}
				a.Pending = null;
			}
			return a;
		}

		// plaendless = [waves cleared, [stars by floor], [[floor, waves cleared, resets]...]]
		static readonly bool wiredData = AddRoleData((role, json) =>
		{
			Altar a = AltarOf(role);
			json["plaendless"] = new JsonArray(a.Passed, new JsonArray(a.Ranks.Select(x => (JsonNode)x).ToArray()),
				new JsonArray(a.Resets.Select(kv => (JsonNode)new JsonArray(kv.Key, kv.Value[0], kv.Value[1])).ToArray()));
		});

		static readonly bool wiredActs = Register((r, sid) => AltarAct(r, sid, 2251), 2251)
			&& Register((r, sid) => AltarAct(r, sid, 2252), 2252)
			&& Register((r, sid) => AltarAct(r, sid, 2253), 2253)
			&& Register((r, sid) => AltarAct(r, sid, 2254), 2254);

		static byte[] AltarAct(WireReader r, string sid, int act)
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			Altar a = AltarOf(role);
			int n = r.Int();
			if (act == 2254) // [[cleared: level, head number, name]...], [challenged: the same] — the first five of each
			{
				JsonArray Rows(Dictionary<int, List<int>> lists) => new JsonArray((lists.TryGetValue(n, out var l) ? l : new List<int>()).Take(5)
					.Select(id => accounts.Values.SelectMany(x => x.Roles.Values).First(x => x.Id == id))
					.Select(x => (JsonNode)new JsonArray(LevelOf(x).lv, x.Number, x.Name)).ToArray());
				return Ok(new JsonArray(Rows(waveCleared), Rows(waveChallenged)));
			}
			int floor = act == 2251 ? (n - 1) / 5 + 1 : n;
			if (Floor(floor) == null || floor > Latest(a)) return Fail("该层尚未开启");
			if (act == 2251) // the wave's battle; its win gives the wave's reward (func: [reward, [goods]])
			{
				JsonNode wave = Floor(floor)[(n - 1) % 5];
				if (PassOf(a, floor) != (n - 1) % 5) return Fail("请挑战当前波数");
				var group = new JsonObject { ["field"] = (int)Endless["field"], ["monsters"] = wave["monsters"].DeepClone() };
				byte[] started = StartFight(sid, 2, (int)wave["battle"], 2251, group, new JsonArray((string)wave["reward"], new JsonArray(new JsonArray())));
				if (started[0] != 1) return started;
				a.Pending = fights.Values.First(f => f.Sid == sid);
				a.PendingWave = n;
				Note(waveChallenged, n, role);
				return started;
			}
			if (act == 2252) // sweep the floor's waves left: [[each wave's rewards as [kind, value]...]...], [goods of each wave]
			{
				int pass = PassOf(a, floor);
				if (pass >= 5) return Fail("该层已全部通关");
				if (RankOf(a, floor) < 3) return Fail("三星通关后才可扫荡");
				var rewards = new JsonArray();
				var goods = new JsonArray();
				for (int w = pass; w < 5; w++)
				{
					rewards.Add(new JsonArray(((string)Floor(floor)[w]["reward"]).Split('|')
						.Select(x => (JsonNode)new JsonArray(x.Split(',').Select(v => (JsonNode)int.Parse(v)).ToArray())).ToArray()));
					goods.Add(new JsonArray());
					Note(waveCleared, (floor - 1) * 5 + w + 1, role);
				}
				if (a.Resets.TryGetValue(floor, out var rs)) rs[0] = 5;
				if (floor == Latest(a)) a.Passed = floor * 5;
				return Ok(new JsonArray(rewards, goods));
			}
			// 2253: the floor starts again from its first wave, a few times a day, for the reset's diamonds
			int cost = (int)Endless["resetCost"];
			if (DiamondOf(role) < cost) return Fail("钻石不足");
			if (a.Resets.TryGetValue(floor, out var reset))
			{
				if (reset[1] >= (int)Endless["resets"]) return Fail("今日重置次数已用完");
				reset[0] = 0;
				reset[1]++;
			}
			else
			{
				a.Resets[floor] = new[] { 0, 1 };
				if ((a.Passed + 4) / 5 == floor) a.Passed = (floor - 1) * 5;
			}
			roleDiamonds[role.Id] = DiamondOf(role) - cost;
			return Ok("");
		}
	}
}
