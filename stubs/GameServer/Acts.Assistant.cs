// Stand-in for the game's server (not rebuilt): the assistant's welfare acts (AssistantUI): 1101
// sign in today, 1102 a sign-in count's award, 1103 an activeness award, 1104 an experience award,
// answered from the request and data/assistant.json (assistant.txt's awards, its activeness tasks
// and their points). Each role's signed days of the month, claimed awards, activeness and tasks'
// progress are kept in memory and given back in the login data ("plawelfare"); a new day starts the
// activeness again, a new month the signed days.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode AssistantData => Data.Of("assistant.json");

		class WelfareRec
		{
			public DateTime Day;
			public readonly List<int> SignedDays = new List<int>(), SignAwards = new List<int>(), ActiveAwards = new List<int>(), ExperienceAwards = new List<int>();
			public readonly Dictionary<int, int> TaskProgress = new Dictionary<int, int>();
			public int Activeness;
		}

		static readonly Dictionary<int, WelfareRec> roleWelfare = new Dictionary<int, WelfareRec>();

		/// <summary>The role's welfare of today: a new day clears the activeness, a new month the signed days and their awards.</summary>
		static WelfareRec WelfareRecOf(RoleRec role)
		{
			if (!roleWelfare.TryGetValue(role.Id, out var w)) roleWelfare[role.Id] = w = new WelfareRec { Day = DateTime.Today };
			if (w.Day != DateTime.Today)
			{
				if (w.Day.Month != DateTime.Today.Month || w.Day.Year != DateTime.Today.Year)
				{
					w.SignedDays.Clear();
					w.SignAwards.Clear();
				}
				w.ActiveAwards.Clear();
				w.TaskProgress.Clear();
				w.Activeness = 0;
				w.Day = DateTime.Today;
			}
			return w;
		}

		// The login data: "plawelfare" [signed days, claimed sign awards, activeness, [[task type, progress]...],
		// claimed activeness awards, claimed experience awards], as Assistant's constructor reads it.
		static readonly bool assistantRoleData = AddRoleData((role, json) =>
		{
			var w = WelfareRecOf(role);
			json["plawelfare"] = new JsonArray(IntArray(w.SignedDays), IntArray(w.SignAwards), w.Activeness,
				new JsonArray(w.TaskProgress.Select(t => (JsonNode)new JsonArray(t.Key, t.Value)).ToArray()),
				IntArray(w.ActiveAwards), IntArray(w.ExperienceAwards));
		});

		/// <summary>
		/// Gives the role the award rows ("kind,value|kind,goods type,number,count"): money, bound
		/// diamonds and diamonds to its purse, goods to its bag. Answer: the bag's goods that changed.
		/// </summary>
		static JsonArray GiveAwards(RoleRec role, string awards)
		{
			var goods = new JsonArray();
			foreach (string part in awards.Split('|', StringSplitOptions.RemoveEmptyEntries))
			{
				JsonNode changed = GiveAward(role, new JsonArray(part.Split(',').Select(n => (JsonNode)int.Parse(n)).ToArray()));
				if (changed != null) goods.Add(changed);
			}
			return goods;
		}

		/// <summary>Adds progress to the activeness task of that condition type; reaching its target earns its points once.</summary>
		static void AddActivenessProgress(WelfareRec w, int type, int progress)
		{
			JsonNode task = AssistantData["activeness"].AsArray().FirstOrDefault(t => (int)t["type"] == type);
			if (task == null) return;
			int before = w.TaskProgress.TryGetValue(type, out int p) ? p : 0, target = (int)task["target"];
			w.TaskProgress[type] = Math.Min(before + progress, target);
			if (before < target && w.TaskProgress[type] >= target) w.Activeness += (int)task["value"];
		}

		// 1101 sign in today: the day's award, and the sign-in activeness task. Answer: [goods changed, []].
		// 1102 (int award number 1..n): a sign-in count's award, once a month, for its days signed (0: every day of the month).
		// 1103 (byte award number): an activeness award, once a day, for its activeness.
		// 1104 (byte experience number): an experience award, once, after the one before it.
		static readonly bool assistantActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var w = WelfareRecOf(role);
			int day = DateTime.Today.Day;
			if (w.SignedDays.Contains(day)) return Fail("今天已经签到过了");
			w.SignedDays.Add(day);
			AddActivenessProgress(w, 8, 1);
			return Ok(new JsonArray(GiveAwards(role, (string)AssistantData["daily"][day - 1]), new JsonArray()));
		}, 1101)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var w = WelfareRecOf(role);
			int num = r.Int();
			JsonNode award = AssistantData["special"].AsArray().FirstOrDefault(a => (int)a["num"] == num);
			if (award == null) return Fail("没有该奖励");
			if (w.SignAwards.Contains(num)) return Fail("奖励已经领取");
			int days = (int)award["days"] == 0 ? DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month) : (int)award["days"];
			if (w.SignedDays.Count < days) return Fail("签到天数不足");
			w.SignAwards.Add(num);
			return Ok(new JsonArray(GiveAwards(role, (string)award["awards"]), new JsonArray()));
		}, 1102)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var w = WelfareRecOf(role);
			int num = r.Byte();
			JsonNode award = AssistantData["activeAwards"].AsArray().FirstOrDefault(a => (int)a["num"] == num);
			if (award == null) return Fail("没有该奖励");
			if (w.ActiveAwards.Contains(num)) return Fail("奖励已经领取");
			if (w.Activeness < (int)award["need"]) return Fail("活跃度不足");
			w.ActiveAwards.Add(num);
			return Ok(new JsonArray(GiveAwards(role, (string)award["awards"]), new JsonArray()));
		}, 1103)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var w = WelfareRecOf(role);
			int num = r.Byte();
			JsonNode row = AssistantData["experience"].AsArray().FirstOrDefault(a => (int)a["num"] == num);
			if (row == null) return Fail("没有该奖励");
			if (w.ExperienceAwards.Contains(num)) return Fail("奖励已经领取");
			if ((int)row["pre"] != 0 && !w.ExperienceAwards.Contains((int)row["pre"])) return Fail("请先领取前一项的奖励");
			w.ExperienceAwards.Add(num);
			return Ok(new JsonArray(GiveAwards(role, (string)row["awards"]), new JsonArray()));
		}, 1104);
	}
}
