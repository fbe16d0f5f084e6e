// Stand-in for the game's server (not rebuilt): the family's elite monster, blessing, beast and scene,
// answered from the request, the families of Acts.Families.cs and data/familychallenge.json (family.txt's
// monster_refresh_info/price, blessing_value, bless_award and beast_award rows as the server has them).
// A data family can hold its state (yesterday's liveness, funds, buildings, skills, blessing, a beast
// called) and take an application at once ("acceptAtOnce": its master is the stand-in's): the role
// joins and gets push 403. 1803 raises the role's elite monster a quality for diamonds (bound ones
// first; the refresh's count gives the price), 1804 fights it (a story battle; won, it pays its
// quality's money, contribution and goods, and the quality goes back to 1, once a day), 1805 a
// blessing (money or diamonds, once a day: contribution, funds and the family's blessing value, push
// 424); the challenge and the blessing count for the family's liveness (Acts.Family.cs). 1771 the
// master calls the beast with the blessing value (push 422), 1806 fights the called beast once a call
// (won, its level's award), 1768/1769 enter and leave the family scene. The role's monster quality,
// refreshes, challenges, blessing and beast fought go in its plafac. Kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode ChallengeData => Data.Of("familychallenge.json");

		class ChallengeState
		{
			public DateTime Day = DateTime.Today;
			public int Quality = 1, Refreshes, Challenges, BlessMark;
			public long BeastFought;
		}

		class BlessState
		{
			public int Wish, CallNum;
			public long CallTime;
		}

		static readonly Dictionary<int, ChallengeState> challenges = new Dictionary<int, ChallengeState>();
		static readonly Dictionary<int, BlessState> blessings = new Dictionary<int, BlessState>();

		// The role's day: a new server date gives new refreshes, a challenge and a blessing.
		static ChallengeState ChallengeOf(RoleRec role)
		{
			if (!challenges.TryGetValue(role.Id, out var c)) challenges[role.Id] = c = new ChallengeState();
			if (c.Day != DateTime.Today)
			{
				c.Day = DateTime.Today;
				c.Refreshes = c.Challenges = c.BlessMark = 0;
			}
			return c;
		}

		static JsonNode FamilyState(FamilyRec f) => ChallengeData["families"][f.Id.ToString()];

		// A data family's blessing value and the beast it has called (its level, "calledHoursAgo" hours
		// before the server first reads it).
		static BlessState BlessOf(FamilyRec f)
		{
			if (blessings.TryGetValue(f.Id, out var b)) return b;
			var state = FamilyState(f);
			blessings[f.Id] = b = new BlessState { Wish = (int?)state?["wish"] ?? 0, CallNum = (int?)state?["beast"] ?? 0 };
			if (b.CallNum > 0) b.CallTime = JavaTime(DateTimeOffset.Now.AddHours(-(double)state["calledHoursAgo"]));
			return b;
		}

		static bool BeastHere(BlessState b) => b.CallNum > 0 && DateTimeOffset.FromUnixTimeMilliseconds(b.CallTime).AddHours((double)ChallengeData["beastHours"]) > DateTimeOffset.Now;

		// A data family's growth (Acts.Family.cs): yesterday's liveness, funds, buildings and skills.
		static void SeedGrowth(FamilyRec f, Growth g)
		{
			var state = FamilyState(f);
			if (state == null) return;
			g.Yesterday = (int)state["yesterday"];
			g.Capital = (int)state["capital"];
			foreach (JsonNode b in state["buildings"].AsArray()) g.Buildings[(int)b[0]] = (int)b[1];
			foreach (JsonNode s in state["skills"].AsArray()) g.Skills[(int)s[0]] = (int)s[1];
		}

		// plafac's monster quality, refreshes, challenges (7-9), the beast call fought (15) and the blessing (16).
		static JsonArray ChallengePlaFac(RoleRec role, JsonArray plafac)
		{
			var c = ChallengeOf(role);
			plafac[7] = c.Quality;
			plafac[8] = c.Refreshes;
			plafac[9] = c.Challenges;
			plafac[15] = c.BeastFought;
			plafac[16] = c.BlessMark;
			return plafac;
		}

		// fac's blessing value (8), the beast called (9, while it stays) and its call time (14).
		static JsonArray BlessFacInfo(FamilyRec f, JsonArray info)
		{
			var b = BlessOf(f);
			info[8] = b.Wish;
			info[9] = BeastHere(b) ? b.CallNum : 0;
			info[14] = b.CallTime;
			return info;
		}

		static int SkillRate(FamilyRec f, int skill)
		{
			GrowthOf(f).Skills.TryGetValue(skill, out int lv);
			return lv == 0 ? 0 : (int)ChallengeData["skillRate"][lv - 1];
		}

		// 1752's application to a family whose master is the stand-in's and takes it at once: the role
		// joins as a member and is told (push 403: [family id, master, family name, 0 = taken, fac]).
		static void AcceptedAtOnce(string sid, RoleRec role, int familyId)
		{
			var f = Families.First(x => x.Id == familyId);
			if (!ChallengeData["acceptAtOnce"].AsArray().Any(id => (int)id == familyId) || f.Members.Count >= f.MaxMember) return;
			familyApplies.Remove(role.Id);
			f.Members.Add(new JsonObject { ["id"] = role.Id, ["name"] = role.Name, ["lv"] = LevelOf(role).lv, ["num"] = role.Number, ["vip"] = 0, ["pos"] = 0, ["contribution"] = 0 });
			string push = new JsonArray(f.Id, f.Leader, f.Name, 0, FacOf(f)).ToJsonString(Plain);
			// After the application's answer, which the client takes first.
			new Thread(() => { Thread.Sleep(300); PushServer.Push(sid, 403, push); }) { IsBackground = true }.Start();
		}

		// The end of a challenge's or the beast's fight (Acts.Battle.cs): won, its award; the end push.
		static JsonObject FamilyFought(Fight fight, JsonObject end)
		{
			if (fight.From != 1804 && fight.From != 1806 || fight.Result != 1 || !inWorld.TryGetValue(fight.Sid, out var role)) return end;
			var f = FamilyOfRole(role.Id);
			if (f == null) return end;
			var c = ChallengeOf(role);
			JsonNode row;
			int merit;
			if (fight.From == 1804)
			{
				row = Monster(c.Quality);
				merit = (int)row["merit"] * (100 + SkillRate(f, 4)) / 100;
				c.Quality = 1;
				c.Challenges++;
				Liveness(f, role, 7, 1);
			}
			else
			{
				var b = BlessOf(f);
				row = ChallengeData["beasts"][b.CallNum.ToString()];
				merit = (int)row["merit"];
				c.BeastFought = b.CallTime;
			}
			roleMoney[role.Id] = MoneyOf(role) + (int)row["money"];
			var me = f.Members.First(m => (int)m["id"] == role.Id);
			me["contribution"] = (int)me["contribution"] + merit;
			var goods = new JsonArray(row["goods"].AsArray().Select(g => AddToBag(role, (int)g[0], (int)g[1], (int)g[2])).ToArray());
			end["31"]["award"] = new JsonArray(new JsonArray(new JsonArray(2, (int)row["money"])), new JsonArray(goods, new JsonArray()));
			return end;
		}

		static JsonNode Monster(int quality) => ChallengeData["monsters"].AsArray().FirstOrDefault(m => (int)m["rank"] == quality);

		// The role's family, when its level opens the function (family.txt's function rows), else the refusal.
		static FamilyRec FamilyOpen(RoleRec role, string level, string name, out byte[] refused)
		{
			var f = FamilyOfRole(role.Id);
			int lv = (int)ChallengeData[level];
			refused = f == null ? Fail("你还没有家族") : f.Lv < lv ? Fail(name + " 需要家族等级 " + lv + " 开启") : null;
			return refused == null ? f : null;
		}

		static readonly bool familyChallengeActs = Register((r, sid) =>
		{
			// 1803: refresh the elite monster: [1 raised / 0 not, its battle number]
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var f = FamilyOpen(role, "challengeLv", "挑战场地", out var refused);
			if (f == null) return refused;
			var c = ChallengeOf(role);
			GrowthOf(f).Skills.TryGetValue(4, out int hunting);
			var next = Monster(c.Quality + 1);
			if (next == null || (int)next["openLv"] > hunting) return Fail("已达上限");
			int count = c.Refreshes + 1;
			var price = ChallengeData["refreshPrice"].AsArray().FirstOrDefault(p => count >= (int)p[0] && (count <= (int)p[1] || (int)p[1] == -1));
			if (!SpendDiamonds(role, price == null ? 0 : (int)price[2], true)) return Fail("钻石不足");
			c.Refreshes = count;
			bool raised = new Random().Next(100) < (int)next["rate"];
			if (raised) c.Quality++;
			return Ok(new JsonArray(raised ? 1 : 0, (int)next["battle"]));
		}, 1803) && Register((r, sid) =>
		{
			// 1804: fight the elite monster of the role's quality, once a day
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var f = FamilyOpen(role, "challengeLv", "挑战场地", out var refused);
			if (f == null) return refused;
			var c = ChallengeOf(role);
			if (c.Challenges >= (int)ChallengeData["challengesADay"]) return Fail("今日挑战次数已达上限！");
			var monster = Monster(c.Quality);
			return StartFight(sid, 2, (int)monster["battle"], 1804, monster);
		}, 1804) && Register((r, sid) =>
		{
			// 1805: a blessing (int 1-3), once a day
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int id = r.Int();
			var f = FamilyOpen(role, "blessLv", "全家祝福", out var refused);
			if (f == null) return refused;
			var wish = ChallengeData["wishes"][id.ToString()];
			if (wish == null) return Fail("没有这种祈福");
			var c = ChallengeOf(role);
			if (c.BlessMark > 0) return Fail("今日已经祈福过了");
			int cost = (int)wish["value"];
			if ((int)wish["type"] == 1)
			{
				if (MoneyOf(role) < cost) return Fail("金币不足");
				roleMoney[role.Id] = MoneyOf(role) - cost;
			}
			else if (!SpendDiamonds(role, cost, true)) return Fail("钻石不足");
			c.BlessMark = id;
			var b = BlessOf(f);
			int before = b.Wish;
			b.Wish = Math.Min(b.Wish + (int)wish["blessing"] * (100 + SkillRate(f, 3)) / 100, (int)ChallengeData["blessingValue"][f.Lv - 1]);
			int capital = (int)wish["capital"];
			GrowthOf(f).Capital += capital;
			var me = f.Members.First(m => (int)m["id"] == role.Id);
			me["contribution"] = (int)me["contribution"] + (int)wish["merit"];
			Liveness(f, role, 5, 1);
			foreach (var kv in MembersOnline(f))
			{
				PushServer.Push(kv.Key, 424, (b.Wish - before).ToString());
				if (kv.Value != role) PushServer.Push(kv.Key, 427, capital.ToString());
			}
			return Ok("");
		}, 1805) && Register((r, sid) =>
		{
			// 1771: the master calls the beast of a level (int) with the family's blessing value: its call time
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int lv = r.Int();
			var f = FamilyOpen(role, "blessLv", "全家祝福", out var refused);
			if (f == null) return refused;
			if ((int)f.Members.First(m => (int)m["id"] == role.Id)["pos"] != 2) return Fail("只有族长才能召唤神兽");
			GrowthOf(f).Buildings.TryGetValue(4, out int hall);
			if (lv < 1 || lv > hall) return Fail("神兽殿等级不足");
			var b = BlessOf(f);
			int need = (int)ChallengeData["blessingValue"][lv - 1];
			if (b.Wish < need) return Fail("祝福值不足");
			if (b.CallTime > 0 && DateTimeOffset.FromUnixTimeMilliseconds(b.CallTime).AddHours((double)ChallengeData["callCoolHours"]) > DateTimeOffset.Now) return Fail("召唤冷却中");
			b.Wish -= need;
			b.CallNum = lv;
			b.CallTime = JavaTime(DateTimeOffset.Now);
			foreach (var kv in MembersOnline(f)) if (kv.Value != role) PushServer.Push(kv.Key, 422, lv + "," + b.CallTime);
			return Ok(b.CallTime.ToString());
		}, 1771) && Register((r, sid) =>
		{
			// 1806: fight the family's called beast, once a call, in the family scene
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var f = FamilyOpen(role, "blessLv", "全家祝福", out var refused);
			if (f == null) return refused;
			if (role.Map != (int)ChallengeData["familyMap"]["map"]) return Fail("你不在家族领地");
			var b = BlessOf(f);
			if (!BeastHere(b)) return Fail("神兽已经离开");
			if (ChallengeOf(role).BeastFought == b.CallTime) return Fail("您已通过本次神兽的试炼，请等待下次！");
			var beast = ChallengeData["beasts"][b.CallNum.ToString()];
			return StartFight(sid, 2, (int)beast["battle"], 1806, beast);
		}, 1806) && Register((r, sid) =>
		{
			// 1768: enter the family scene
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			if (FamilyOfRole(role.Id) == null) return Fail("你还没有家族");
			var map = ChallengeData["familyMap"];
			if (role.Map == (int)map["map"]) return Fail("你已在家族领地");
			role.Map = (int)map["map"];
			role.X = (float)map["x"]; role.Y = (float)map["y"]; role.Z = (float)map["z"]; role.Rot = (float)map["rot"];
			return Ok("");
		}, 1768) && Register((r, sid) =>
		{
			// 1769: leave the family scene through its exit, for the exit's entry (world.json)
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			if (role.Map != (int)ChallengeData["familyMap"]["map"]) return Fail("你不在家族领地");
			JsonNode entry = WorldData["entries"][((int)ChallengeData["familyMap"]["leaveTo"]).ToString()];
			role.Map = (int)entry["map"];
			role.X = (float)entry["x"]; role.Y = (float)entry["y"]; role.Z = (float)entry["z"]; role.Rot = (float)entry["rot"];
			return Ok("");
		}, 1769);
	}
}
