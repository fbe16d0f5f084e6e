// Stand-in for the game's server (not rebuilt): how a family grows, from data/family.json. The client
// raises a family's level only from family experience that the server pushes (417 →
// Family.UpFamilyGrade) or sends in the role data; none of its requests earns experience by itself.
// Here every point of family liveness that a member earns (first login of the day, family chat,
// welfare, knowledge race answers; each item up to its daily count) adds experience and funds to the
// family; the stand-in applies them to the family's stored level and pushes the changes to the
// members online (419 liveness, 417 experience, 427 funds). Also: building and skill upgrades (1851, 1852), the
// welfare of yesterday's family liveness (1802, by the server's date) and the knowledge race (push 701
// of its start from the schedule; 2501-2506). Kept in memory per family.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	static partial class Acts
	{
		class Growth
		{
			public int Exp, Capital, Today, Yesterday;
			public DateTime Day = DateTime.Today;
			public long Race;
			public readonly Dictionary<int, int> Buildings = new Dictionary<int, int>();
			public readonly Dictionary<int, int> Skills = new Dictionary<int, int>();
			public readonly Dictionary<int, Dictionary<int, int>> Done = new Dictionary<int, Dictionary<int, int>>();
			public readonly HashSet<int> Welfare = new HashSet<int>();
			public readonly Dictionary<int, int> RaceRight = new Dictionary<int, int>();
		}

		static readonly Dictionary<int, Growth> growth = new Dictionary<int, Growth>();
		static JsonNode FamilyData => Data.Of("family.json");

		// The family's growth; a new server date moves today's liveness to yesterday's (0 after a gap).
		static Growth GrowthOf(FamilyRec f)
		{
			if (!growth.TryGetValue(f.Id, out var g))
			{
				growth[f.Id] = g = new Growth();
				foreach (JsonNode b in FamiliesData["familyBuildings"].AsArray()) g.Buildings[(int)b[0]] = (int)b[1];
				SeedGrowth(f, g);
			}
			if (g.Day != DateTime.Today)
			{
				g.Yesterday = g.Day == DateTime.Today.AddDays(-1) ? g.Today : 0;
				g.Today = 0;
				g.Done.Clear();
				g.Welfare.Clear();
				g.Day = DateTime.Today;
			}
			return g;
		}

		static IEnumerable<KeyValuePair<string, RoleRec>> MembersOnline(FamilyRec f) =>
			inWorld.Where(kv => f.Members.Any(m => (int)m["id"] == kv.Value.Id)).ToList();

		// One more of a liveness item (family.json "liveness": item → [times a day, points]) done by
		// role. pushSelf: 0 nothing to the doer (its data carries it), 1 experience and funds only (its
		// client counts the liveness itself), 2 all.
		static void Liveness(FamilyRec f, RoleRec role, int item, int pushSelf)
		{
			var g = GrowthOf(f);
			var row = FamilyData["liveness"][item.ToString()];
			if (!g.Done.TryGetValue(role.Id, out var done)) g.Done[role.Id] = done = new Dictionary<int, int>();
			done.TryGetValue(item, out int n);
			if (n >= (int)row[0]) return;
			done[item] = n + 1;
			int points = (int)row[1], exp = points * (int)FamilyData["expPerLiveness"], capital = points * (int)FamilyData["capitalPerLiveness"];
			g.Today += points;
			g.Capital += capital;
			g.Exp += exp;
			var need = FamilyData["levelExp"].AsArray();
			while (f.Lv <= need.Count && (int)need[f.Lv - 1] > 0 && g.Exp >= (int)need[f.Lv - 1]) g.Exp -= (int)need[f.Lv++ - 1];
			foreach (var kv in MembersOnline(f))
			{
				bool self = kv.Value == role;
				if (self && pushSelf == 0) continue;
				if (!self || pushSelf == 2) PushServer.Push(kv.Key, 419, points.ToString());
				PushServer.Push(kv.Key, 417, exp.ToString());
				PushServer.Push(kv.Key, 427, capital.ToString());
			}
		}

		// plafac (see familyData): the first login of the day counts; the knowledge race's start is pushed
		// once the role's push socket is up.
		static JsonArray PlaFac(RoleRec role, FamilyRec f)
		{
			Liveness(f, role, 1, 0);
			AnnounceRace(inWorld.FirstOrDefault(kv => kv.Value == role).Key);
			var g = GrowthOf(f);
			g.Done.TryGetValue(role.Id, out var done);
			var items = new JsonArray((done ?? new Dictionary<int, int>()).Select(kv => (JsonNode)new JsonArray(kv.Key, kv.Value)).ToArray());
			var me = f.Members.First(m => (int)m["id"] == role.Id);
			return ChallengePlaFac(role, new JsonArray(f.Id, g.Today, items, new JsonArray(), g.Yesterday, g.Welfare.Contains(role.Id) ? 1 : 0,
				(int)me["contribution"], 1, 0, 0, 0, 0, 0, 0, 0, 0L, 0));
		}

		static JsonArray FacInfo(FamilyRec f)
		{
			var g = GrowthOf(f);
			return BlessFacInfo(f, new JsonArray(f.Name, f.Lv, g.Exp, 0, "", f.Notice, g.Capital, g.Today, 0, 0, "", "", 0, 0, 0L));
		}

		static JsonArray FacBuildings(FamilyRec f) => new JsonArray(GrowthOf(f).Buildings.Select(kv => (JsonNode)new JsonArray(kv.Key, kv.Value)).ToArray());

		static JsonArray FacSkills(FamilyRec f) => new JsonArray(GrowthOf(f).Skills.Select(kv => (JsonNode)new JsonArray(kv.Key, kv.Value)).ToArray());

		// The race of the schedule (family.json "race": weekday, hour) that has not ended yet; the client
		// ends it 10 minutes less 2 seconds after its start, 30 questions of 20 seconds.
		static DateTimeOffset RaceStart()
		{
			var race = FamilyData["race"];
			var now = DateTimeOffset.Now;
			var start = new DateTimeOffset(now.Date, now.Offset).AddDays(((int)race["weekday"] - (int)now.DayOfWeek + 7) % 7).AddHours((double)race["hour"]);
			return start.AddSeconds(598) < now ? start.AddDays(7) : start;
		}

		static void AnnounceRace(string sid)
		{
			if (sid == null) return;
			string start = JavaTime(RaceStart()).ToString();
			new Thread(() => { for (int i = 0; i < 100 && !PushServer.Push(sid, 701, start); i++) Thread.Sleep(100); }) { IsBackground = true }.Start();
		}

		// The running race's round (question) number, or -1 when none runs; scores of an older race go.
		static int RaceRound(Growth g)
		{
			var start = RaceStart();
			double s = (DateTimeOffset.Now - start).TotalSeconds;
			if (s < 0) return -1;
			if (g.Race != JavaTime(start)) { g.Race = JavaTime(start); g.RaceRight.Clear(); }
			return (int)(s / 20);
		}

		// A question: [number, text, the right answer, three wrong ones].
		static JsonArray Question(int round)
		{
			var qs = FamilyData["race"]["questions"].AsArray();
			var q = qs[round % qs.Count].AsArray();
			return new JsonArray(new JsonNode[] { round + 1 }.Concat(q.Select(x => (JsonNode)(string)x)).ToArray());
		}

		static readonly bool familyGrowthActs = Register((r, sid) =>
		{
			// 1851: upgrade a building (int type) with the family's funds, up to the family's level
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var f = FamilyOfRole(role.Id);
			if (f == null) return Fail("你还没有家族");
			if ((int)f.Members.First(m => (int)m["id"] == role.Id)["pos"] == 0) return Fail("家族内没有身份只能查看不能升级");
			int type = r.Int();
			var b = FamilyData["buildings"][type.ToString()];
			if (b == null || f.Lv < (int)b["open"]) return Fail("家族等级不足");
			var g = GrowthOf(f);
			g.Buildings.TryGetValue(type, out int lv);
			var cost = b["cost"].AsArray();
			if (lv >= cost.Count) return Fail("已达上限");
			if (lv >= f.Lv) return Fail("家族等级已满，不能升级");
			if (g.Capital < (int)cost[lv]) return Fail("家族资金不足");
			g.Capital -= (int)cost[lv];
			g.Buildings[type] = lv + 1;
			string push = new JsonArray(role.Id, type, lv + 1).ToJsonString(Plain);
			foreach (var kv in MembersOnline(f)) if (kv.Value != role) PushServer.Push(kv.Key, 418, push);
			return Ok("");
		}, 1851) && Register((r, sid) =>
		{
			// 1852: the master upgrades a skill (int type) with the family's funds, once the skill hall
			// (building 5) is at the skill's open level, up to the hall's level
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var f = FamilyOfRole(role.Id);
			if (f == null) return Fail("你还没有家族");
			if ((int)f.Members.First(m => (int)m["id"] == role.Id)["pos"] != 2) return Fail("只有族长才能升级家族技能");
			int type = r.Int();
			var s = FamilyData["skills"][type.ToString()];
			var g = GrowthOf(f);
			g.Buildings.TryGetValue(5, out int hall);
			if (s == null || hall < (int)s["open"]) return Fail("技能未开放");
			g.Skills.TryGetValue(type, out int lv);
			var cost = s["cost"].AsArray();
			if (lv >= cost.Count) return Fail("已达上限");
			if (lv >= hall) return Fail("家族技能屋等级不足");
			if (g.Capital < (int)cost[lv]) return Fail("家族资金不足");
			g.Capital -= (int)cost[lv];
			g.Skills[type] = lv + 1;
			string push = new JsonArray(type, lv + 1).ToJsonString(Plain);
			foreach (var kv in MembersOnline(f)) if (kv.Value != role) PushServer.Push(kv.Key, 423, push);
			return Ok("");
		}, 1852) && Register((r, sid) =>
		{
			// 1802: the welfare of yesterday's family liveness, once a day: money and contribution
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var f = FamilyOfRole(role.Id);
			if (f == null) return Fail("你还没有家族");
			var g = GrowthOf(f);
			if (g.Yesterday == 0) return Fail("无工资可领取");
			if (!g.Welfare.Add(role.Id)) return Fail("今日工资已领取");
			roleMoney[role.Id] = MoneyOf(role) + g.Yesterday * (int)FamilyData["welfare"]["money"];
			var me = f.Members.First(m => (int)m["id"] == role.Id);
			me["contribution"] = (int)me["contribution"] + g.Yesterday * (int)FamilyData["welfare"]["merit"];
			Liveness(f, role, 4, 1);
			return Ok("");
		}, 1802) && Register((r, sid) =>
			// 2501: join the knowledge race
			RoleOf(sid) == null ? Fail(SessionLost) : FamilyOfRole(RoleOf(sid).Id) == null ? Fail("你还没有家族") : Ok(""), 2501) && Register((r, sid) =>
		{
			// 2502: the running round's question
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var f = FamilyOfRole(role.Id);
			if (f == null) return Fail("你还没有家族");
			int round = RaceRound(GrowthOf(f));
			return round < 0 || round >= 30 ? Fail("活动未开始或已结束") : Ok(Question(round));
		}, 2502) && Register((r, sid) =>
		{
			// 2503: byte answer (0 = the right one): [right 1/0, the next question]; a right one gives
			// the family its funds (the client adds them itself) and riddle liveness
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var f = FamilyOfRole(role.Id);
			if (f == null) return Fail("你还没有家族");
			var g = GrowthOf(f);
			int round = RaceRound(g), answer = r.Byte();
			if (round < 0 || round >= 30) return Fail("活动未开始或已结束");
			bool right = answer == 0;
			if (right)
			{
				int capital = (int)FamilyData["race"]["capital"];
				g.RaceRight[role.Id] = (g.RaceRight.TryGetValue(role.Id, out int n) ? n : 0) + 1;
				g.Capital += capital;
				foreach (var kv in MembersOnline(f)) if (kv.Value != role) PushServer.Push(kv.Key, 427, capital.ToString());
				Liveness(f, role, 10, 2);
			}
			return Ok(new JsonArray(right ? 1 : 0, Question(round + 1)));
		}, 2503) && Register((r, sid) =>
		{
			// 2505: the families of the race by their funds won: [[rank, id, name, funds]]
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int capital = (int)FamilyData["race"]["capital"], rank = 0;
			var mine = FamilyOfRole(role.Id);
			var rows = Families.Where(x => x == mine || growth.ContainsKey(x.Id) && RaceRound(GrowthOf(x)) >= 0 && GrowthOf(x).RaceRight.Count > 0)
				.Select(x => (f: x, won: GrowthOf(x).RaceRight.Values.Sum() * capital)).OrderByDescending(x => x.won).ToList();
			return Ok(new JsonArray(rows.Select(x => (JsonNode)new JsonArray((++rank).ToString(), x.f.Id, x.f.Name, x.won)).ToArray()));
		}, 2505) && Register((r, sid) =>
		{
			// 2506: the members of the role's family in the race: [[rank, id, name, right answers, funds]]
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var f = FamilyOfRole(role.Id);
			if (f == null) return Fail("你还没有家族");
			var g = GrowthOf(f);
			RaceRound(g);
			int capital = (int)FamilyData["race"]["capital"], rank = 0;
			return Ok(new JsonArray(g.RaceRight.OrderByDescending(kv => kv.Value).Select(kv => (JsonNode)new JsonArray((++rank).ToString(), kv.Key,
				(string)f.Members.FirstOrDefault(m => (int)m["id"] == kv.Key)?["name"] ?? "", kv.Value, kv.Value * capital)).ToArray()));
		}, 2506);
	}
}
