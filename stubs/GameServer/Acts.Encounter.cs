// Stand-in for the game's server (not rebuilt): an NPC's warp portal (act 1554, sent by the NPC
// dialog's warp option with the portal's number and the entry it leads to), answered from
// data/encounter.json (each portal's map and the entries it leads to, as npcWarpPortal.txt's rows)
// and world.json's entries (each entry's map and point): the role's map and place are kept, as the
// exit's map change (Acts.World.cs) keeps them.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode EncounterData => Data.Of("encounter.json");

		static readonly bool encounterActs = Register((r, sid) =>
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int portalNum = r.Int(), inNum = r.Int();
			JsonNode portal = EncounterData["portals"][portalNum.ToString()];
			if (portal == null) return Fail("没有编号为" + portalNum + "的传送");
			if ((int)portal["map"] != role.Map) return Fail("你不在该传送所在的地图");
			if (!portal["entries"].AsArray().Any(e => (int)e == inNum)) return Fail("该传送不通往此处");
			JsonNode entry = WorldData["entries"][inNum.ToString()];
			role.Map = (int)entry["map"];
			role.X = (float)entry["x"]; role.Y = (float)entry["y"]; role.Z = (float)entry["z"]; role.Rot = (float)entry["rot"];
			return Ok("");
		}, 1554);
	}
}
