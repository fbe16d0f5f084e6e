// Stand-in for the game's server (not rebuilt): the acts of the NPC give screen (NpcGiveUI, opened
// from an NPC's dialog), answered from the request's fields and data/npcgive.json (the favour of the
// goods that can be given, the gives a day). Each role's gives of the day and favour with each NPC
// are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode NpcGiveData => Data.Of("npcgive.json");

		static readonly Dictionary<int, (DateTime Day, int Count)> roleGives = new Dictionary<int, (DateTime, int)>();
		static readonly Dictionary<int, Dictionary<int, int>> roleFavour = new Dictionary<int, Dictionary<int, int>>();
		static int GivesToday(RoleRec role) => roleGives.TryGetValue(role.Id, out var g) && g.Day == DateTime.Today ? g.Count : 0;

		// The login data: the give count (plarole's last slot) and "npcfav" [[npc number, favour]...].
		static readonly bool npcGiveRole = AddRoleData((role, json) =>
		{
			var plarole = json["plarole"].AsArray();
			plarole[plarole.Count - 1] = GivesToday(role);
			json["npcfav"] = new JsonArray((roleFavour.TryGetValue(role.Id, out var f) ? f : new Dictionary<int, int>())
				.Select(kv => (JsonNode)new JsonArray(kv.Key, kv.Value)).ToArray());
		});

		// 601 give: npc number, id of the bag's goods. One of the goods leaves the bag and the NPC's
		// favour grows by the goods' favour. Answer: the role's gives today, as plain text.
		static readonly bool npcGiveActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int npc = r.Int(), id = r.Int();
			ItemsOf(role);
			var bag = roleItems[role.Id][0].AsArray();
			JsonNode stack = bag.FirstOrDefault(b => (int)b["id"] == id);
			int favour = stack == null ? 0 : (int?)NpcGiveData["favour"][((int)stack["num"]).ToString()] ?? 0;
			if (favour <= 0) return Fail("背包中无可赠送的物品");
			if (GivesToday(role) >= (int)NpcGiveData["givesPerDay"]) return Fail("今日已无赠送次数，请明天再来！");
			stack["amount"] = (int)stack["amount"] - 1;
			if ((int)stack["amount"] <= 0) bag.Remove(stack);
			if (!roleFavour.TryGetValue(role.Id, out var f)) roleFavour[role.Id] = f = new Dictionary<int, int>();
			f[npc] = (f.TryGetValue(npc, out int v) ? v : 0) + favour;
			roleGives[role.Id] = (DateTime.Today, GivesToday(role) + 1);
			return Ok(GivesToday(role).ToString());
		}, 601);
	}
}
