// Stand-in for the game's server (not rebuilt): the run-rings task (RunRingsTask, task_run_rings.txt),
// answered from the request, the role's ring and data/runrings.json (task_run_rings.txt's rows: each
// phase's rings, the conditions that the rings take in turn, each with the keys of the npc rows that
// take the ring and hand it in, and each ring's award). A task of "startTasks" handed in (502,
// Acts.Tasks.cs; task.txt's phase column) brings ring 1 of its phase; 2651 accepts the ring, 2654 is a
// talk ring's talk, a random battle won counts a kill ring's monsters or gives a kill ring's task goods
// (Acts.Battle.cs), 504 gathers a gather ring's goods (Acts.Prop.cs); 2652 hands it in (with the goods it
// asked for) for its award and brings the next ring, 2653 gives it up (the same ring is to be taken
// anew), 2655 finishes every ring left for their awards and the bound diamonds it costs (the VIP level it
// needs is the client's check, as the level is kept there). The login data's "oraloop" carries the ring.
// Kept in memory.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode RunRingsData => Data.Of("runrings.json");

		class RingState
		{
			public int Phase, Ring, State = 1; // state: 1 to be accepted, 2 accepted
			public int Progress; // a talk's 1, a kill ring's monsters
		}

		static readonly Dictionary<int, RingState> roleRings = new Dictionary<int, RingState>();

		static JsonNode PhaseOf(RingState ring) => RunRingsData["phases"][ring.Phase.ToString()];

		static JsonNode CondOf(RingState ring)
		{
			var conds = PhaseOf(ring)["conds"].AsArray();
			return conds[(ring.Ring - 1) % conds.Count];
		}

		// The condition as Task reads it: 8 talk [map, npc], 7 gather [area, goods type, number, count],
		// 2 kill [map, level kind, monster, count], 10 kill for task goods [map, level kind, monster, goods, count].
		static int[] CondNums(RingState ring) => ((string)CondOf(ring)["cond"]).Split(',').Select(int.Parse).ToArray();

		// The goods that a gather ring or a kill ring for goods asks for, as a gather condition [area, goods type, number, count]; else null.
		static JsonArray RingGoods(RingState ring)
		{
			int[] c = CondNums(ring);
			return c[0] == 7 ? new JsonArray(c[1], c[2], c[3], c[4]) : c[0] == 10 ? new JsonArray(0, 15, c[4], c[5]) : null;
		}

		// 504's gather ring: the accepted ring's goods, when it gathers.
		static JsonArray RingGather(RoleRec role) =>
			roleRings.TryGetValue(role.Id, out var ring) && ring.State == 2 && CondNums(ring)[0] == 7 ? RingGoods(ring) : null;

		static bool RingDone(RoleRec role, RingState ring)
		{
			int[] c = CondNums(ring);
			JsonArray goods = RingGoods(ring);
			return goods != null ? GatheredEnough(role, goods) : ring.Progress >= (c[0] == 2 ? c[4] : 1);
		}

		// A random battle won: a kill ring counts the monsters it asks for; a kill ring for goods gets one
		// of its goods (the win's goods, "func"), while it hasn't its count.
		static JsonArray RingFought(RoleRec role, Fight fight)
		{
			if (!roleRings.TryGetValue(role.Id, out var ring) || ring.State != 2) return null;
			int[] c = CondNums(ring);
			int killed = fight.Roles.Count(f => !f.Friend && f.Num == c[3]);
			if (c[0] == 2) ring.Progress = System.Math.Min(c[4], ring.Progress + killed);
			if (c[0] != 10 || killed == 0 || RingDone(role, ring)) return null;
			return new JsonArray(AddToBag(role, 15, c[4], 1));
		}

		// A ring as RunRingsTask reads it: [phase, ring, state, accept npc key, hand-in npc key, condition, [progress]].
		static JsonArray RingJson(RingState ring)
		{
			JsonNode cond = CondOf(ring);
			return new JsonArray(ring.Phase, ring.Ring, ring.State, (int)cond["acceptNpc"], (int)cond["finishNpc"],
				(string)cond["cond"], new JsonArray(ring.Progress));
		}

		// 502's answer [goods changed] for a task handed in: a task that starts the rings adds [] (no pets) and ring 1 of its phase.
		static void RingsAfterTask(RoleRec role, int taskNumber, JsonArray answer)
		{
			JsonNode phase = RunRingsData["startTasks"][taskNumber.ToString()];
			if (phase == null || roleRings.ContainsKey(role.Id)) return;
			var ring = roleRings[role.Id] = new RingState { Phase = (int)phase, Ring = 1 };
			answer.Add(new JsonArray());
			answer.Add(RingJson(ring));
		}

		static readonly bool ringData = AddRoleData((role, json) =>
		{
			if (roleRings.TryGetValue(role.Id, out var ring)) json["oraloop"] = RingJson(ring);
		});

		static readonly bool ringActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			if (!roleRings.TryGetValue(role.Id, out var ring)) return Fail("没有可接的跑环任务");
			if (ring.State == 2) return Fail("已经接过这个任务了");
			ring.State = 2;
			return Ok(new JsonArray()); // no goods change
		}, 2651) && Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			if (!roleRings.TryGetValue(role.Id, out var ring) || ring.State != 2) return Fail("没有接跑环任务");
			ring.Progress = 1;
			return Ok(new JsonArray());
		}, 2654) && Register((r, sid) =>
		{
			// Answer: [goods changed, [] (no pets), the next ring (none after the last)].
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			if (!roleRings.TryGetValue(role.Id, out var ring) || ring.State != 2) return Fail("没有接跑环任务");
			if (!RingDone(role, ring)) return Fail("任务还没有完成");
			JsonNode phase = PhaseOf(ring);
			var goods = GiveAwards(role, (string)phase["awards"][ring.Ring - 1]);
			JsonArray asked = RingGoods(ring);
			if (asked != null) goods.Add(TakeGathered(role, asked));
			var answer = new JsonArray(goods, new JsonArray());
			if (ring.Ring < (int)phase["rings"])
			{
				roleRings[role.Id] = ring = new RingState { Phase = ring.Phase, Ring = ring.Ring + 1 };
				answer.Add(RingJson(ring));
			}
			else roleRings.Remove(role.Id);
			return Ok(answer);
		}, 2652) && Register((r, sid) =>
		{
			// Answer: [goods changed (none), the ring to be taken anew].
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			if (!roleRings.TryGetValue(role.Id, out var ring) || ring.State != 2) return Fail("没有接跑环任务");
			ring.State = 1;
			ring.Progress = 0;
			return Ok(new JsonArray(new JsonArray(), RingJson(ring)));
		}, 2653) && Register((r, sid) =>
		{
			// Answer: [goods changed, [] (no pets)]: the awards of the ring and every ring after it.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			if (!roleRings.TryGetValue(role.Id, out var ring)) return Fail("没有跑环任务");
			int cost = (int)RunRingsData["finishAllBindDiamonds"];
			if (BindDiamondOf(role) < cost) return Fail("绑钻不足");
			roleBindDiamonds[role.Id] = BindDiamondOf(role) - cost;
			JsonNode phase = PhaseOf(ring);
			var goods = new JsonArray();
			for (int i = ring.Ring; i <= (int)phase["rings"]; i++)
				foreach (var changed in GiveAwards(role, (string)phase["awards"][i - 1]).ToArray())
					goods.Add(changed.DeepClone());
			roleRings.Remove(role.Id);
			return Ok(new JsonArray(goods, new JsonArray()));
		}, 2655);
	}
}
