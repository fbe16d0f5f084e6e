// Stand-in for the game's server (not rebuilt): the offline experience (OfflineAwardUI). A role's
// logout (303) is timed; its next login data carries "offline": [experience, offline time in ms],
// the experience being the seconds since that logout (at most maxSeconds) times data/award.json's
// expPerSecond. 2951 claims it once.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode AwardData => Data.Of("award.json");

		static readonly Dictionary<int, DateTimeOffset> loggedOut = new Dictionary<int, DateTimeOffset>();
		static readonly Dictionary<int, long> offlineExp = new Dictionary<int, long>();

		static void RoleLoggedOut(RoleRec role) => loggedOut[role.Id] = DateTimeOffset.Now;

		static readonly bool awardData = AddRoleData((role, json) =>
		{
			if (!loggedOut.Remove(role.Id, out var at)) return;
			long ms = (long)(DateTimeOffset.Now - at).TotalMilliseconds;
			long exp = Math.Min(ms / 1000, (long)AwardData["offline"]["maxSeconds"]) * (long)AwardData["offline"]["expPerSecond"];
			offlineExp[role.Id] = exp;
			json["offline"] = new JsonArray(exp, ms);
		});

		static readonly bool awardActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			if (!offlineExp.Remove(role.Id, out long exp) || exp <= 0) return Fail("没有可领取奖励");
			AddExp(role, exp);
			return Ok("");
		}, 2951);
	}
}
