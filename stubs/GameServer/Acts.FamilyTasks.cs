// Stand-in for the game's server (not rebuilt): more acts of the family (FamilyUI, FamilyLivenessUI),
// answered from the request, the families of Acts.Families.cs and data/family.json: 1759 a member
// leaves the family (a master alone dissolves it; else the master's place goes to the deputy, then
// the member, of the most contribution), 1801 takes a chest of the family's liveness of the day
// ("livenessReward": per family level, each chest's liveness needed and its goods, as family.txt's
// livenessReward rows), once a day for each role; the family tasks (family_task.txt's rows as
// family.json "tasks" has them: the tasks offered, each task's NPC to talk with and award, the
// refresh costs, the tasks a day): 2454 the role's tasks of the day, 2451 accept one, its talk (505, Acts.Tasks.cs),
// 2452 hand it in (a new task while the day's count allows), 2453 give it up, 2455 new tasks for diamonds;
// the login data's factask. Kept in memory.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		// Role id → the chests taken today (the day of the family's growth).
		static readonly Dictionary<int, (System.DateTime Day, HashSet<int> Chests)> livenessChests = new Dictionary<int, (System.DateTime, HashSet<int>)>();

		class FamilyTaskState
		{
			public System.DateTime Day = System.DateTime.Today;
			public int Refreshes, Accepted, Done;
			public bool Talked;
			public List<int[]> Offered;
		}

		static readonly Dictionary<int, FamilyTaskState> familyTasks = new Dictionary<int, FamilyTaskState>();
		static JsonNode FamilyTaskData => FamilyData["tasks"];

		static FamilyTaskState FamilyTasksOf(RoleRec role)
		{
			if (!familyTasks.TryGetValue(role.Id, out var t) || t.Day != System.DateTime.Today)
				familyTasks[role.Id] = t = new FamilyTaskState { Offered = FamilyTaskData["offer"].AsArray().Select(o => new[] { (int)o[0], (int)o[1] }).ToList() };
			return t;
		}

		// The day's tasks: perDay, and more by the task hall's (building 6) level (family_task.txt's taskCountAdd).
		static int FamilyTasksADay(RoleRec role)
		{
			GrowthOf(FamilyOfRole(role.Id)).Buildings.TryGetValue(6, out int hall);
			return (int)FamilyTaskData["perDay"] + ((int?)FamilyTaskData["countAdd"][hall.ToString()] ?? 0);
		}

		static JsonArray OfferedJson(FamilyTaskState t) => new JsonArray(t.Offered.Select(o => (JsonNode)new JsonArray(o[0], o[1])).ToArray());

		// 505 for a family task: its talk with the task's NPC is done.
		static byte[] FamilyTaskTalk(RoleRec role, int num)
		{
			var t = FamilyTasksOf(role);
			if (t.Accepted != num) return Fail("没有接这个任务");
			t.Talked = true;
			return Ok(new JsonArray());
		}

		static HashSet<int> ChestsTaken(RoleRec role)
		{
			if (!livenessChests.TryGetValue(role.Id, out var c) || c.Day != System.DateTime.Today)
				livenessChests[role.Id] = c = (System.DateTime.Today, new HashSet<int>());
			return c.Chests;
		}

		// plafac's liveness awards taken (its 4th part); factask: [[[the task taken, [its talk's progress]]], the tasks handed in today].
		static readonly bool familyTasksData = AddRoleData((role, json) =>
		{
			if (json["plafac"] is JsonArray plafac && plafac.Count > 3)
				plafac[3] = new JsonArray(ChestsTaken(role).Select(i => (JsonNode)i).ToArray());
			var t = FamilyTasksOf(role);
			json["factask"] = new JsonArray(t.Accepted == 0 ? new JsonArray() : new JsonArray(new JsonArray(t.Accepted, new JsonArray(t.Talked ? 1 : 0))), t.Done);
		});

		static readonly bool familyTasksActs = Register((r, sid) =>
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var f = FamilyOfRole(role.Id);
			if (f == null) return Fail("你还没有家族");
			var me = f.Members.First(m => (int)m["id"] == role.Id);
			f.Members.Remove(me);
			if (f.Members.Count == 0) Families.Remove(f);
			else if ((int)me["pos"] == 2)
				f.Members.OrderByDescending(m => (int)m["pos"]).ThenByDescending(m => (int)m["contribution"]).First()["pos"] = 2;
			return Ok("");
		}, 1759) && Register((r, sid) =>
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int chest = r.Int();
			var f = FamilyOfRole(role.Id);
			if (f == null) return Fail("你还没有家族");
			var chests = FamilyData["livenessReward"][f.Lv.ToString()]?.AsArray();
			if (chests == null || chest < 0 || chest >= chests.Count) return Fail("没有这个宝箱");
			if (ChestsTaken(role).Contains(chest)) return Fail("该宝箱已经领取过了");
			if (GrowthOf(f).Today < (int)chests[chest]["need"]) return Fail("家族活跃度不足");
			ChestsTaken(role).Add(chest);
			var changed = new JsonArray();
			foreach (var row in chests[chest]["goods"].AsArray()) changed.Add(AddToBag(role, (int)row[0], (int)row[1], (int)row[2]));
			return Ok(new JsonArray(changed));
		}, 1801) && Register((r, sid) =>
		{
			// 2454: [refreshes today, [[task number, star]...]]
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			if (FamilyOfRole(role.Id) == null) return Fail("你还没有家族");
			var t = FamilyTasksOf(role);
			return Ok(new JsonArray(t.Refreshes, OfferedJson(t)));
		}, 2454) && Register((r, sid) =>
		{
			// 2451 accept / 2452 hand in / 2453 give up the task
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int num = r.Int();
			if (FamilyOfRole(role.Id) == null) return Fail("你还没有家族");
			var t = FamilyTasksOf(role);
			if (!t.Offered.Any(o => o[0] == num)) return Fail("没有这个家族任务");
			if (t.Accepted != 0) return Fail("家族任务同时只能接一个");
			if (t.Done >= FamilyTasksADay(role)) return Fail("今日家族任务次数已用完");
			t.Accepted = num;
			t.Talked = false;
			return Ok(new JsonArray()); // no goods change
		}, 2451) && Register((r, sid) =>
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int num = r.Int();
			var t = FamilyTasksOf(role);
			if (t.Accepted != num) return Fail("没有接这个任务");
			if (!t.Talked) return Fail("任务还没有完成");
			t.Offered.RemoveAt(t.Offered.FindIndex(o => o[0] == num));
			t.Accepted = 0;
			t.Done++;
			var changed = new JsonArray();
			foreach (var row in FamilyTaskData["rows"][num.ToString()]["award"].AsArray())
				if ((int)row[0] == 2) roleMoney[role.Id] = MoneyOf(role) + (int)row[1];
				else if ((int)row[0] == 1) changed.Add(AddToBag(role, (int)row[1], (int)row[2], (int)row[3]));
			if (t.Done >= FamilyTasksADay(role)) return Ok(new JsonArray(changed)); // [goods changed]
			// While the day's count allows, a new task: the first of the offer not on the list now.
			var next = FamilyTaskData["offer"].AsArray().Select(o => new[] { (int)o[0], (int)o[1] }).First(o => !t.Offered.Any(f => f[0] == o[0]));
			t.Offered.Add(next);
			return Ok(new JsonArray(changed, new JsonArray(), new JsonArray(next[0], next[1]))); // [goods changed, pets, [task number, star]]
		}, 2452) && Register((r, sid) =>
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int num = r.Int();
			var t = FamilyTasksOf(role);
			if (t.Accepted != num) return Fail("没有接这个任务");
			t.Accepted = 0;
			return Ok("");
		}, 2453) && Register((r, sid) =>
		{
			// 2455: new tasks (the same offer, stars raised) for the diamonds of the refresh's count: [[task number, star]...]
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			if (FamilyOfRole(role.Id) == null) return Fail("你还没有家族");
			var t = FamilyTasksOf(role);
			if (t.Accepted != 0) return Fail("请先完成或放弃已接的家族任务");
			int count = t.Refreshes + 1;
			var cost = FamilyTaskData["refreshCost"].AsArray().FirstOrDefault(c => count >= (int)c[0] && (count <= (int)c[1] || (int)c[1] == -1));
			int diamonds = cost == null ? 0 : (int)cost[2];
			if (!SpendDiamonds(role, diamonds, true)) return Fail("钻石不足");
			t.Refreshes = count;
			t.Offered = FamilyTaskData["offer"].AsArray().Select(o => new[] { (int)o[0], System.Math.Min(3, (int)o[1] + 1) }).ToList();
			return Ok(OfferedJson(t));
		}, 2455);
	}
}
