// Stand-in for the game's server (not rebuilt): more acts of the family (FamilyUI, FamilyLivenessUI),
// answered from the request, the families of Acts.ScreensC.cs and data/family.json: 1759 a member
// leaves the family (a master alone dissolves it; else the master's place goes to the deputy, then
// the member, of the most contribution), 1801 takes a chest of the family's liveness of the day
// ("livenessReward": per family level, each chest's liveness needed and its goods, as family.txt's
// livenessReward rows), once a day for each role. Kept in memory.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		// Role id → the chests taken today (the day of the family's growth).
		static readonly Dictionary<int, (System.DateTime Day, HashSet<int> Chests)> livenessChests = new Dictionary<int, (System.DateTime, HashSet<int>)>();

		static HashSet<int> ChestsTaken(RoleRec role)
		{
			if (!livenessChests.TryGetValue(role.Id, out var c) || c.Day != System.DateTime.Today)
				livenessChests[role.Id] = c = (System.DateTime.Today, new HashSet<int>());
			return c.Chests;
		}

		// plafac's liveness awards taken (its 4th part).
		static readonly bool family2Data = AddRoleData((role, json) =>
		{
			if (json["plafac"] is JsonArray plafac && plafac.Count > 3)
				plafac[3] = new JsonArray(ChestsTaken(role).Select(i => (JsonNode)i).ToArray());
		});

		static readonly bool family2Acts = Register((r, sid) =>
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
			if (G(f).Today < (int)chests[chest]["need"]) return Fail("家族活跃度不足");
			ChestsTaken(role).Add(chest);
			var changed = new JsonArray();
			foreach (var row in chests[chest]["goods"].AsArray()) changed.Add(AddToBag(role, (int)row[0], (int)row[1], (int)row[2]));
			return Ok(new JsonArray(changed));
		}, 1801);
	}
}
