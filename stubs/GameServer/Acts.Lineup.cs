// Stand-in for the game's server (not rebuilt): the role's lineups (act 1951, LineupUI's save) and
// the "form" of the login data. A lineup is [[front ids], [back ids]] of the role (its id, or 0) and
// its own pets; the server keeps each type's (1 one player, 2 two, 3 more) within its limits
// (data/lineup.json) and sends the role back as 0, as Role.SetLineupData reads it.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode LineupData => Data.Of("lineup.json");
		static readonly Dictionary<int, JsonArray[]> lineups = new Dictionary<int, JsonArray[]>();

		static JsonArray[] LineupsOf(RoleRec role)
		{
			if (lineups.TryGetValue(role.Id, out var forms)) return forms;
			forms = LineupData["types"].AsArray().Select(t => (JsonArray)t["start"].DeepClone()).ToArray();
			return lineups[role.Id] = forms;
		}

		static readonly bool lineupData = AddRoleData((role, json) => json["form"] = new JsonArray(LineupsOf(role).Select(f => f.DeepClone()).ToArray()));

		// 1951: the type (1-3) and its lineup as JSON.
		static readonly bool lineupActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int type = r.Byte();
			JsonNode limits = type >= 1 && type <= 3 ? LineupData["types"][type - 1] : null;
			if (limits == null) return Fail("没有这种布阵");
			JsonArray rows;
			try { rows = JsonNode.Parse(r.Utf()).AsArray(); }
			catch (System.Exception) { return Fail("布阵数据错误"); }
			if (rows.Count != 2) return Fail("布阵数据错误");
			var pets = PetsOf(role).Select(p => (int)p[0]).ToHashSet();
			var seen = new HashSet<int>();
			var form = new JsonArray();
			for (int row = 0; row < 2; row++)
			{
				var ids = new JsonArray();
				foreach (JsonNode n in rows[row].AsArray())
				{
					int id = (int)n == role.Id ? 0 : (int)n;
					if (id != 0 && !pets.Contains(id)) return Fail("宠物不存在");
					if (!seen.Add(id)) return Fail("同一个角色不能重复上阵");
					ids.Add(id);
				}
				if (ids.Count > (int)limits["rows"][row]) return Fail("这一排已满");
				form.Add(ids);
			}
			if (!seen.Contains(0)) return Fail("主角必须上阵");
			if (seen.Count > (int)limits["max"]) return Fail("上阵的数量已满");
			LineupsOf(role)[type - 1] = form;
			return Ok("");
		}, 1951);
	}
}
