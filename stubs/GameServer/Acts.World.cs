// Stand-in for the game's server (not rebuilt): the map change through a map's exit (act 1551, sent
// when the role walks into the exit's trigger), answered from the request's exit number and
// data/world.json (each exit's map and the entry it leads to, as map.txt's out/in rows; each entry's
// map and point). The role's map and place are kept, so the other players' list (1558) and the next
// login find it on the new map; a leader's team goes with him (Acts.Team.cs). A gift code (act 3101,
// the development build's UI_Debug) puts its goods of world.json in the bag, once a role.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode WorldData => Data.Of("world.json");

		static readonly bool worldActs = Register((r, sid) =>
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int outNum = r.Int();
			JsonNode exit = WorldData["exits"][outNum.ToString()];
			if (exit == null) return Fail("没有编号为" + outNum + "的出口");
			if ((int)exit["map"] != role.Map) return Fail("你不在该出口所在的地图");
			JsonNode entry = WorldData["entries"][((int)exit["in"]).ToString()];
			role.Map = (int)entry["map"];
			role.X = (float)entry["x"]; role.Y = (float)entry["y"]; role.Z = (float)entry["z"]; role.Rot = (float)entry["rot"];
			TakeTeamAlong(role, (int)exit["in"]);
			return Ok("");
		}, 1551) && Register((r, sid) =>
		{
			// The bag's goods that changed, [{id, type, num, amount (the stack's new total), zone, bind}].
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			string code = r.Utf().Trim();
			JsonNode goods = WorldData["giftCodes"][code];
			if (goods == null) return Fail("礼包码无效");
			if (!giftCodesUsed.Add((role.Id, code))) return Fail("该礼包码已领取");
			return Ok(new JsonArray(goods.AsArray().Select(g => AddToBag(role, (int)g["type"], (int)g["num"], (int)g["count"])).ToArray()));
		}, 3101);

		static readonly HashSet<(int role, string code)> giftCodesUsed = new HashSet<(int, string)>();
	}
}
