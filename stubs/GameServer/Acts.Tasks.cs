// Stand-in for the game's server (not rebuilt): the role's common tasks (task.txt's rows, as
// data/tasks.json lists them: the NPC that takes the task in, the story battle it needs won or the NPC to talk with (505),
// its award rows). 501 accepts a task, 502 hands it in once its battle is won, 503 gives it up; the login data's
// "growtask" carries the accepted tasks with their progress and the numbers of the ended ones.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode TaskData => Data.Of("tasks.json");

		static readonly Dictionary<int, HashSet<int>> acceptedTasks = new Dictionary<int, HashSet<int>>(), endedTasks = new Dictionary<int, HashSet<int>>(),
			wonBattles = new Dictionary<int, HashSet<int>>(), talkedTasks = new Dictionary<int, HashSet<int>>();

		static HashSet<int> SetOf(Dictionary<int, HashSet<int>> sets, RoleRec role) => sets.TryGetValue(role.Id, out var s) ? s : sets[role.Id] = new HashSet<int>();

		// The story battle's win (Acts.Battle.cs) counts for the tasks that need it.
		static void StoryWon(RoleRec role, int battleNum) => SetOf(wonBattles, role).Add(battleNum);

		// A task's one condition: its goods gathered (504, Acts.Prop.cs), its story battle won, or a talk with its NPC (505).
		static bool TaskDone(RoleRec role, JsonNode task) => task["gather"] != null ? GatheredEnough(role, task["gather"])
			: task["battle"] != null ? SetOf(wonBattles, role).Contains((int)task["battle"])
			: SetOf(talkedTasks, role).Contains((int)task["talk"]);

		// growtask: [[[task number, [progress of its one condition]]...], [ended task numbers], [tasks to accept (task.txt decides them)]].
		static readonly bool taskData0 = AddRoleData((role, json) => json["growtask"] = new JsonArray(
			new JsonArray(SetOf(acceptedTasks, role).Select(n => (JsonNode)new JsonArray(n, new JsonArray(TaskDone(role, TaskData["tasks"][n.ToString()]) ? 1 : 0))).ToArray()),
			new JsonArray(SetOf(endedTasks, role).Select(n => (JsonNode)n).ToArray()), new JsonArray()));

		static readonly bool taskActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int num = r.Int();
			if (TaskData["tasks"][num.ToString()] == null) return Fail("没有这个任务");
			if (SetOf(acceptedTasks, role).Contains(num) || SetOf(endedTasks, role).Contains(num)) return Fail("已经接过这个任务了");
			SetOf(acceptedTasks, role).Add(num);
			return Ok(new JsonArray()); // no goods change
		}, 501) && Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int num = r.Int();
			JsonNode task = TaskData["tasks"][num.ToString()];
			if (task == null || !SetOf(acceptedTasks, role).Contains(num)) return Fail("没有接这个任务");
			if (!TaskDone(role, task)) return Fail("任务还没有完成");
			SetOf(acceptedTasks, role).Remove(num);
			SetOf(endedTasks, role).Add(num);
			// The award rows as task.txt has them: {2, money} the client adds itself, {1, goods type, number, count} come as bag changes.
			var changed = new JsonArray();
			if (task["gather"] != null) changed.Add(TakeGathered(role, task["gather"]));
			foreach (var row in task["award"].AsArray())
				if ((int)row[0] == 2) roleMoney[role.Id] = MoneyOf(role) + (int)row[1];
				else if ((int)row[0] == 1) changed.Add(AddToBag(role, (int)row[1], (int)row[2], (int)row[3]));
			var answer = new JsonArray(changed); // [goods changed]
			RingsAfterTask(role, num, answer);
			return Ok(answer);
		}, 502) && Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int num = r.Int();
			if (!SetOf(acceptedTasks, role).Remove(num)) return Fail("没有接这个任务");
			// The task's battle counts again when the task is taken anew.
			JsonNode task = TaskData["tasks"][num.ToString()];
			if (task != null && task["battle"] != null) SetOf(wonBattles, role).Remove((int)task["battle"]);
			if (task != null && task["talk"] != null) SetOf(talkedTasks, role).Remove((int)task["talk"]);
			return Ok("");
		}, 503) && Register((r, sid) =>
		{
			// 505: task number, 1 a common task / 2 a family task (Acts.FamilyTasks.cs): the talk with the task's NPC is done. Answer: goods changed (none).
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int num = r.Int();
			if (r.Byte() == 2) return FamilyTaskTalk(role, num);
			JsonNode task = TaskData["tasks"][num.ToString()];
			if (task == null || !SetOf(acceptedTasks, role).Contains(num)) return Fail("没有接这个任务");
			if (task["talk"] == null) return Fail("该任务不需要对话");
			SetOf(talkedTasks, role).Add((int)task["talk"]);
			return Ok(new JsonArray());
		}, 505);
	}
}
