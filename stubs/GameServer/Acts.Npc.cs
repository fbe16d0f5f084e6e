// Stand-in for the game's server (not rebuilt): the acts of the NPC shop (ShopUI opened from an NPC's
// dialog), answered from the request's fields and data/npc.json (each shop's goods in shop.txt's
// order with their buy price of item.txt). Each role's money is kept in memory.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode NpcData => Data.Of("npc.json");

		static readonly Dictionary<int, int> roleMoney = new Dictionary<int, int>();
		static int MoneyOf(RoleRec role) => roleMoney.TryGetValue(role.Id, out int m) ? m : (int)Data.Root["newRole"]["money"];

		// The login data's money (player[5]) is what the role has left.
		static readonly bool npcMoney = AddRoleData((role, json) => json["player"][5] = MoneyOf(role));

		// 901 buy: shop number, index of the goods in the shop, count. Answer: the bag's goods that
		// changed, [{id, type, num, amount (the stack's new total), zone, bind}].
		static readonly bool npcActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int shop = r.Int(), index = r.Int(), count = r.Int();
			var goods = NpcData["shops"].AsArray().FirstOrDefault(s => (int)s["number"] == shop)?["goods"].AsArray();
			if (goods == null || index < 0 || index >= goods.Count || count < 1) return Fail("没有这件商品");
			JsonNode g = goods[index];
			int cost = (int)g["price"] * count;
			if (MoneyOf(role) < cost) return Fail("金币不足！");
			roleMoney[role.Id] = MoneyOf(role) - cost;
			return Ok(new JsonArray(AddToBag(role, (int)g["type"], (int)g["num"], count)));
		}, 901);
	}
}
