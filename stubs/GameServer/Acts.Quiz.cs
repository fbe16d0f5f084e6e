// Stand-in for the game's server (not rebuilt): the match quiz (the role data's "fg", act 2205 a
// settled match's result, act 2203 claiming a winning pick's flowers), answered from the request's
// fields and data/quiz.json. Claimed picks are kept in memory per role.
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
					foreach (JsonNode f in new JsonNode[] { Server.HttpUrl + (string)m["icons"][t], (string)m["teams"][t], (int)m["support"][t], (string)m["win"][t] })
						row.Add(f);
				foreach (JsonNode f in new JsonNode[] { "", 0, QuizTime(m, "startHours"), QuizTime(m, "endHours"), QuizTime(m, "contestHours"), QuizTime(m, "awardHours") })
					row.Add(f);
				matches.Add(row);
			}
			quizClaimed.TryGetValue(role.Id, out var claimed);
			var picks = new JsonArray(Quiz["picks"].AsArray().Select(p => (JsonNode)new JsonArray((int)p["id"], (int)p["gameid"], (int)p["team"],
				(int)p["flower"], claimed != null && claimed.Contains((int)p["id"]) ? 1 : 0, QuizTime(p, "hoursAgo", -1), (string)p["odds"])).ToArray());
			json["fg"] = new JsonArray(matches, picks);
		});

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
