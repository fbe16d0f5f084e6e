// Stand-in for the game's server (not rebuilt): the daily bosses (the login data's "dailyboss", from
// data/families.json) and their fight (act 2351, NpcDialogUI's 点击战斗 on the boss). The bosses are
// the world's, one state for all: an appeared boss (state 2) that a role challenges is fighting
// (state 1, push 602, gone from the map); won, it is killed (state 3, push 603) and comes back after
// its respawn minutes (data/dailyboss.json, dailyboss.txt's refresh time); lost or escaped, it appears
// again (push 601). The fight is the boss's battle (data/dailyboss.json) fought as a story battle
// (Acts.Battle.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode DailyBossData => Data.Of("dailyboss.json");
		// boss number → (state, when it appears again)
		static readonly Dictionary<int, (int State, DateTimeOffset Back)> bossStates = new Dictionary<int, (int, DateTimeOffset)>();

		static (int State, DateTimeOffset Back) BossState(JsonNode b)
		{
			int num = (int)b["num"];
			if (bossStates.TryGetValue(num, out var s) && (s.State != 3 || s.Back > DateTimeOffset.Now)) return s;
			if (s.State == 3) return bossStates[num] = (2, DateTimeOffset.Now);
			return (int)b["state"] == 3 ? bossStates[num] = (3, DateTimeOffset.Now.AddMinutes((int)b["respawnMinutes"])) : ((int)b["state"], DateTimeOffset.Now);
		}

		// [[boss number, "x,y,z,rotY", state (1 fighting, 2 appeared, 3 waiting), respawn time, kind, next time, last time, flag]]
		static JsonArray DailyBossRows() => new JsonArray(FamiliesData["dailyBoss"].AsArray().Select(b =>
		{
			var s = BossState(b);
			return (JsonNode)new JsonArray((int)b["num"], (string)b["pos"], s.State, JavaTime(s.Back), (int)b["kind"], 0L, 0L, 0);
		}).ToArray());

		static readonly bool dailyBossActs = Register((r, sid) =>
		{
			if (RoleOf(sid) == null) return Fail(SessionLost);
			int num = r.Int();
			JsonNode boss = FamiliesData["dailyBoss"].AsArray().FirstOrDefault(b => (int)b["num"] == num);
			JsonNode battle = DailyBossData["bosses"][num.ToString()];
			if (boss == null || battle == null) return Fail("没有编号为" + num + "的BOSS");
			if (BossState(boss).State != 2) return Fail("该boss已被打过");
			byte[] started = StartFight(sid, 2, (int)battle["battle"], 2351, battle);
			if (started[0] != 1) return started;
			bossStates[num] = (1, DateTimeOffset.Now);
			foreach (string other in inWorld.Keys) PushServer.Push(other, 602, num.ToString());
			return started;
		}, 2351);

		// The end of a boss's fight (Acts.Battle.cs, 9002): killed, or back on the map.
		static void DailyBossFought(Fight fight)
		{
			JsonNode boss = FamiliesData["dailyBoss"].AsArray().FirstOrDefault(b => (int)DailyBossData["bosses"][((int)b["num"]).ToString()]?["battle"] == fight.Num);
			if (boss == null) return;
			int num = (int)boss["num"];
			if (fight.Result == 1)
			{
				bossStates[num] = (3, DateTimeOffset.Now.AddMinutes((int)DailyBossData["bosses"][num.ToString()]["respawnMinutes"]));
				foreach (string other in inWorld.Keys) PushServer.Push(other, 603, num.ToString());
			}
			else
			{
				bossStates[num] = (2, DateTimeOffset.Now);
				foreach (string other in inWorld.Keys) PushServer.Push(other, 601, new JsonArray(num, (string)boss["pos"]).ToJsonString(Plain));
			}
		}
	}
}
