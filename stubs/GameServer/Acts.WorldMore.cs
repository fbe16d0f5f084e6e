// Stand-in for the game's server (not rebuilt): the world's other acts. 20004 (UI_GameSet's 卡死, the
// debug screen's go-to-map) puts the role on a map's first entry (data/world.json), as the map change
// does (Acts.World.cs); 351 records the functions that opened for the role (the login data's
// player[20] after a new role's data/server.json openedFunctions); 560 deletes the expired fashion
// (the stand-in's goods never expire: nothing to delete); 654 gives the role's vitality as it has
// grown (a new role's, full); 20001 (the debug screen's) resets the daily data now.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static readonly Dictionary<int, SortedSet<int>> openedFunctions = new Dictionary<int, SortedSet<int>>();

		static SortedSet<int> OpenedOf(RoleRec role) => openedFunctions.TryGetValue(role.Id, out var s) ? s
			: openedFunctions[role.Id] = new SortedSet<int>(Data.Root["newRole"]["openedFunctions"].AsArray().Select(x => (int)x));

		static readonly bool openedData = AddRoleData((role, json) => json["player"][20] = new JsonArray(OpenedOf(role).Select(x => (JsonNode)x).ToArray()));

		static readonly bool worldMoreActs = Register((r, sid) =>
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int map = r.Int();
			JsonNode entry = WorldData["entries"].AsObject().Select(kv => kv.Value).FirstOrDefault(e => (int)e["map"] == map);
			if (entry == null) return Fail("没有编号为" + map + "的地图");
			role.Map = map;
			role.X = (float)entry["x"]; role.Y = (float)entry["y"]; role.Z = (float)entry["z"]; role.Rot = (float)entry["rot"];
			return Ok("");
		}, 20004) && Register((r, sid) =>
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var nums = new List<int>();
			foreach (string s in r.Utf().Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				if (!int.TryParse(s, out int n)) return Fail("功能编号错误");
				nums.Add(n);
			}
			OpenedOf(role).UnionWith(nums);
			return Ok("");
		}, 351) && Register((r, sid) => RoleOf(sid) == null ? Fail(SessionLost) : Ok(""), 560)
			&& Register((r, sid) => RoleOf(sid) == null ? Fail(SessionLost) : Ok(((int)Data.Root["newRole"]["vitality"]).ToString()), 654)
			&& Register((r, sid) => RoleOf(sid) == null ? Fail(SessionLost) : Ok(new JsonObject { ["result"] = 1, ["time"] = JavaTime(DateTimeOffset.Now) }), 20001);
	}
}
