// Stand-in for the game's server (not rebuilt): the match quiz (the role data's "fg", act 2205 a
// settled match's result, act 2203 claiming a winning pick's flowers), answered from the request's
// fields and data/quiz.json. Claimed picks are kept in memory per role. Act 2202 stakes flowers on a
// team while its match takes support (the role's flowers, a new role's from the data, and diamonds for
// the rest), 2204 gives a match's support totals; stakes add to the totals and to the role's picks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode Quiz => Data.Of("quiz.json");
		static readonly Dictionary<int, HashSet<int>> quizClaimed = new Dictionary<int, HashSet<int>>();
		static readonly Dictionary<int, int[]> quizStakes = new Dictionary<int, int[]>(); // match id → flowers staked on each team
		static readonly Dictionary<int, JsonArray> quizPicks = new Dictionary<int, JsonArray>(); // role id → its stakes, as pick rows
		static int nextPickId = 1001;

		static int Support(JsonNode m, int team) => (int)m["support"][team] + (quizStakes.TryGetValue((int)m["id"], out var s) ? s[team] : 0);

		static long QuizTime(JsonNode n, string key, int sign = 1) => JavaTime(DateTimeOffset.Now.AddHours(sign * (int)n[key]));
		static bool Settled(JsonNode m) => (int)m["awardHours"] < 0;

		// fg = [matches, picks]; a match: [id, type, icon A, team A, support A, win condition A, the
		// same for B, score, win team, support start, support end, match, award (java times)]. A
		// match's result is not in the list: the client asks for it (2205) once the award time is past.
		static readonly bool quizData = AddRoleData((role, json) =>
		{
			var matches = new JsonArray();
			foreach (JsonNode m in Quiz["matches"].AsArray())
			{
				var row = new JsonArray((int)m["id"], (int)m["type"]);
				for (int t = 0; t < 2; t++)
					foreach (JsonNode f in new JsonNode[] { Server.HttpUrl + (string)m["icons"][t], (string)m["teams"][t], Support(m, t), (string)m["win"][t] })
						row.Add(f);
				foreach (JsonNode f in new JsonNode[] { "", 0, QuizTime(m, "startHours"), QuizTime(m, "endHours"), QuizTime(m, "contestHours"), QuizTime(m, "awardHours") })
					row.Add(f);
				matches.Add(row);
			}
			quizClaimed.TryGetValue(role.Id, out var claimed);
			var picks = new JsonArray(Quiz["picks"].AsArray().Select(p => (JsonNode)new JsonArray((int)p["id"], (int)p["gameid"], (int)p["team"],
				(int)p["flower"], claimed != null && claimed.Contains((int)p["id"]) ? 1 : 0, QuizTime(p, "hoursAgo", -1), (string)p["odds"])).ToArray());
			if (quizPicks.TryGetValue(role.Id, out var mine))
				foreach (JsonNode p in mine) picks.Add(p.DeepClone());
			json["fg"] = new JsonArray(matches, picks);
		});

		// 2202: match id, team (1/2), flowers. The match must be taking support; the flowers the role
		// lacks are paid in diamonds. Answer: the new pick's id.
		static readonly bool quizStake = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int(), team = r.Byte(), amount = r.Int();
			JsonNode m = Quiz["matches"].AsArray().FirstOrDefault(x => (int)x["id"] == id);
			if (m == null) return Fail("赛事不存在");
			if ((int)m["startHours"] > 0 || (int)m["endHours"] < 0) return Fail("该赛事不在竞猜时间内");
			if (team != 1 && team != 2) return Fail("没有这支队伍");
			if (amount < (int)Quiz["stake"]["min"] || amount > (int)Quiz["stake"]["max"]) return Fail("押注数量需在" + Quiz["stake"]["min"] + "到" + Quiz["stake"]["max"] + "之间");
			int flowers = FlowersOf(role), diamonds = Math.Max(0, amount - flowers);
			if (!SpendDiamonds(role, diamonds, true)) return Fail("鲜花不足，钻石也不够补足");
			roleFlowers[role.Id] = Math.Max(0, flowers - amount);
			float sum = (Support(m, 0) + Support(m, 1)) * 0.8f, own = Support(m, team - 1);
			float odds = (int)(Math.Clamp(sum / own, 1.1f, 10f) * 10) / 10f;
			if (!quizStakes.TryGetValue(id, out var stakes)) quizStakes[id] = stakes = new int[2];
			stakes[team - 1] += amount;
			if (!quizPicks.TryGetValue(role.Id, out var picks)) quizPicks[role.Id] = picks = new JsonArray();
			int pick = nextPickId++;
			picks.Add(new JsonArray(pick, id, team, amount, 0, JavaTime(DateTimeOffset.Now), odds.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture)));
			return Ok(pick.ToString());
		}, 2202);

		// 2204: a match's support totals [team 1, team 2]
		static readonly bool quizTotals = Register((r, sid) =>
		{
			int id = r.Int();
			JsonNode m = Quiz["matches"].AsArray().FirstOrDefault(x => (int)x["id"] == id);
			if (m == null) return Fail("赛事不存在");
			return Ok(new JsonArray(Support(m, 0), Support(m, 1)));
		}, 2204);

		// 2205: [score, win team] of a settled match
		static readonly bool quizResult = Register((r, sid) =>
		{
			int id = r.Int();
			JsonNode m = Quiz["matches"].AsArray().FirstOrDefault(x => (int)x["id"] == id);
			if (m == null) return Fail("赛事不存在");
			if (!Settled(m)) return Fail("比赛尚未开奖");
			return Ok(new JsonArray((string)m["score"], (int)m["winTeam"]));
		}, 2205);

		// 2203: claim a winning pick's flowers, once
		static readonly bool quizClaim = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int();
			JsonNode p = Quiz["picks"].AsArray().FirstOrDefault(x => (int)x["id"] == id);
			JsonNode g = p == null ? null : Quiz["matches"].AsArray().FirstOrDefault(x => (int)x["id"] == (int)p["gameid"]);
			if (g == null) return Fail("竞猜不存在");
			if (!Settled(g) || (int)g["winTeam"] != (int)p["team"]) return Fail("该竞猜没有获胜");
			if (!quizClaimed.TryGetValue(role.Id, out var set)) quizClaimed[role.Id] = set = new HashSet<int>();
			if (!set.Add(id)) return Fail("已领取过该奖励");
			return Ok("");
		}, 2203);
	}
}
