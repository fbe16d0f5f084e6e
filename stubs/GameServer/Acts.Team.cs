// Stand-in for the game's server (not rebuilt): a team's members after act 2001 made it (its leader
// in teamLeaders, Acts.Social.cs): invite (2002, push 451 to the invited) and its answer (2003,
// push 453 to the team, or 459 to the leader when refused), apply (2004, push 452 to the leader)
// and its answer (2005, push 453 to the team, its leader too, and 460 or 461 to the applicant), the
// leader handed over (2006, push 454), a member kicked (2007, pushes 455 and 456), leave (2008, push
// 457) and dissolve (2009, push 458). Kept in memory. The members follow their leader: his moves
// (push 465, Acts.cs) and his map changes (push 462). The roles around, out of the team, see it
// change: made (1056, Acts.Social.cs), joined (1054), left or kicked from (1055), dissolved (1057)
// and handed over (1058).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		// Leader id → the other members' ids, in the order they joined.
		static readonly Dictionary<int, List<int>> teamMembers = new Dictionary<int, List<int>>();
		// Invited or applying role id → the leaders it may join.
		static readonly Dictionary<int, HashSet<int>> teamInvites = new Dictionary<int, HashSet<int>>(), teamApplies = new Dictionary<int, HashSet<int>>();

		static List<int> MembersOf(int leader) => teamMembers.TryGetValue(leader, out var m) ? m : teamMembers[leader] = new List<int>();

		static int LeaderOf(int roleId) => teamLeaders.Contains(roleId) ? roleId : teamMembers.FirstOrDefault(kv => kv.Value.Contains(roleId) && teamLeaders.Contains(kv.Key)).Key;

		static void PushToRole(int roleId, short act, string text)
		{
			foreach (var kv in inWorld.Where(kv => kv.Value.Id == roleId).ToList()) PushServer.Push(kv.Key, act, text);
		}

		static void PushToTeam(int leader, int except, short act, string text)
		{
			foreach (int id in new[] { leader }.Concat(MembersOf(leader)).Where(id => id != except)) PushToRole(id, act, text);
		}

		// A leader's map change (1551, Acts.World.cs) takes his team's members along: their roles to his map and place,
		// and push 462 (the map, the entry's number) brings them onto it.
		static void TakeTeamAlong(RoleRec leader, int inNum)
		{
			if (!teamLeaders.Contains(leader.Id)) return;
			foreach (var o in inWorld.Values.Where(o => MembersOf(leader.Id).Contains(o.Id)))
			{
				o.Map = leader.Map; o.X = leader.X; o.Y = leader.Y; o.Z = leader.Z; o.Rot = leader.Rot;
			}
			PushToTeam(leader.Id, leader.Id, 462, new JsonArray(leader.Map, inNum).ToJsonString(Plain));
		}

		static HashSet<int> SetOfRole(Dictionary<int, HashSet<int>> sets, int roleId) => sets.TryGetValue(roleId, out var s) ? s : sets[roleId] = new HashSet<int>();

		// [id, name, role number, lv]
		static JsonArray TeamRoleRow(RoleRec o) => new JsonArray(o.Id, o.Name, o.Number, LevelOf(o).lv);

		// The teams on the map (act 1558) whose leader is another role there: [[leader id, member ids...]...]
		static JsonArray TeamsOnMap(RoleRec me, int map) => new JsonArray(inWorld.Values
			.Where(o => o != me && o.VirtualId == me.VirtualId && o.Map == map && teamLeaders.Contains(o.Id)).Distinct()
			.Select(o => (JsonNode)new JsonArray(new[] { o.Id }.Concat(MembersOf(o.Id)).Select(id => (JsonNode)id).ToArray())).ToArray());

		static readonly bool teamActs = Register((r, sid) =>
		{
			// 2002: invite the ids (comma-separated) near the leader
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			if (!teamLeaders.Contains(me.Id)) return Fail("只有队长才能邀请");
			var near = Nearby(sid).ToList();
			foreach (string s in r.Utf().Split(',', System.StringSplitOptions.RemoveEmptyEntries))
			{
				var o = near.FirstOrDefault(x => x.Id.ToString() == s);
				if (o == null) return Fail("对方不在附近");
				if (LeaderOf(o.Id) != 0) return Fail(o.Name + "已在队伍中");
				SetOfRole(teamInvites, o.Id).Add(me.Id);
				PushToRole(o.Id, 451, new JsonArray(me.Id, me.Name).ToJsonString(Plain));
			}
			return Ok("");
		}, 2002) && Register((r, sid) =>
		{
			// 2003: the leader's id, 0 join / 1 refuse
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			int leader = r.Int(), refuse = r.Byte();
			if (!SetOfRole(teamInvites, me.Id).Remove(leader) || !teamLeaders.Contains(leader)) return Fail("邀请已失效");
			if (refuse != 0)
			{
				PushToRole(leader, 459, new JsonArray(me.Id, me.Name).ToJsonString(Plain));
				return Ok("");
			}
			if (LeaderOf(me.Id) != 0) return Fail("你已在队伍中");
			PushToTeam(leader, me.Id, 453, TeamRoleRow(me).ToJsonString(Plain));
			MembersOf(leader).Add(me.Id);
			PushAround(me, me.Map, 1054, me.Id + "," + leader);
			return Ok("");
		}, 2003) && Register((r, sid) =>
		{
			// 2004: apply to the team of the leader
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			int leader = r.Int();
			if (!teamLeaders.Contains(leader)) return Fail("该队伍已不存在");
			if (LeaderOf(me.Id) != 0) return Fail("你已在队伍中");
			SetOfRole(teamApplies, me.Id).Add(leader);
			PushToRole(leader, 452, new JsonArray(me.Id, me.Name).ToJsonString(Plain));
			return Ok("");
		}, 2004) && Register((r, sid) =>
		{
			// 2005: the applicant's id, 0 take in / 1 refuse
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			int id = r.Int(), refuse = r.Byte();
			if (!teamLeaders.Contains(me.Id)) return Fail("只有队长才能处理申请");
			if (!SetOfRole(teamApplies, id).Remove(me.Id)) return Fail("申请已失效");
			if (refuse != 0)
			{
				PushToRole(id, 461, new JsonArray(me.Id, me.Name).ToJsonString(Plain));
				return Ok("");
			}
			if (LeaderOf(id) != 0) return Fail("对方已在队伍中");
			var joiner = inWorld.Values.FirstOrDefault(o => o.Id == id);
			if (joiner == null) return Fail("对方不在线");
			PushToTeam(me.Id, id, 453, TeamRoleRow(joiner).ToJsonString(Plain));
			MembersOf(me.Id).Add(id);
			PushAround(me, me.Map, 1054, id + "," + me.Id);
			PushToRole(id, 460, new JsonArray(new JsonArray(TeamRoleRow(me))).ToJsonString(Plain));
			return Ok("");
		}, 2005) && Register((r, sid) =>
		{
			// 2006 hand the leader over to / 2007 kick the member
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			int id = r.Int();
			if (!teamLeaders.Contains(me.Id)) return Fail("只有队长才能操作");
			if (!MembersOf(me.Id).Contains(id)) return Fail("对方不是队员");
			var members = MembersOf(me.Id);
			members.Remove(id);
			members.Insert(0, me.Id);
			teamMembers.Remove(me.Id);
			teamMembers[id] = members;
			teamLeaders.Remove(me.Id);
			teamLeaders.Add(id);
			PushToTeam(id, me.Id, 454, id.ToString());
			PushAround(me, me.Map, 1058, id + "," + me.Id);
			return Ok("");
		}, 2006) && Register((r, sid) =>
		{
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			int id = r.Int();
			if (!teamLeaders.Contains(me.Id)) return Fail("只有队长才能踢出队员");
			if (!MembersOf(me.Id).Contains(id)) return Fail("对方不是队员");
			PushAround(me, me.Map, 1055, id.ToString());
			MembersOf(me.Id).Remove(id);
			PushToTeam(me.Id, me.Id, 455, id.ToString());
			PushToRole(id, 456, "");
			return Ok("");
		}, 2007) && Register((r, sid) =>
		{
			// 2008: a member leaves
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			int leader = LeaderOf(me.Id);
			if (leader == 0 || leader == me.Id) return Fail(leader == 0 ? "你不在队伍中" : "队长请解散队伍");
			PushAround(me, me.Map, 1055, me.Id.ToString());
			MembersOf(leader).Remove(me.Id);
			PushToTeam(leader, me.Id, 457, me.Id.ToString());
			return Ok("");
		}, 2008) && Register((r, sid) =>
		{
			// 2009: the leader dissolves the team
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			if (!teamLeaders.Contains(me.Id)) return Fail("只有队长才能解散队伍");
			PushToTeam(me.Id, me.Id, 458, "");
			PushAround(me, me.Map, 1057, me.Id.ToString());
			teamLeaders.Remove(me.Id);
			teamMembers.Remove(me.Id);
			return Ok("");
		}, 2009);
	}
}
