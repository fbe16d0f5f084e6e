// Stand-in for the game's server (not rebuilt): ShopUI's other acts: buying back what was sold to
// the shop (903), the family shop (1901, 1902, paid with the member's contribution) and the arena
// points shop (2101, dpshop.txt), answered from the request and data/shop.json (the goods' sell
// prices of item.txt, the family shop's goods, dpshop.txt's goods). Each role's arena points and
// the goods it sold are kept in memory.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static readonly Dictionary<int, int> roleAthleticsPoint = new Dictionary<int, int>();
		static readonly Dictionary<int, List<JsonNode>> roleSold = new Dictionary<int, List<JsonNode>>();
		static int AthleticsPointOf(RoleRec role) => roleAthleticsPoint.TryGetValue(role.Id, out int p) ? p : (int)Data.Root["newRole"]["athleticsPoint"];

		static int SellPriceOf(int type, int num) =>
			(int?)ShopData["sellPrice"].AsArray().FirstOrDefault(s => (int)s["type"] == type && (int)s["num"] == num)?["price"] ?? 0;

		/// <summary>Keeps a stack sold to the shop (the last 16, as ShopUI's buy-back list) so that act 903 can give it back.</summary>
		static void SoldGoods(RoleRec role, JsonNode stack)
		{
			if (!roleSold.TryGetValue(role.Id, out var sold)) roleSold[role.Id] = sold = new List<JsonNode>();
			sold.Insert(0, stack);
			if (sold.Count > 16) sold.RemoveAt(16);
		}

		static bool soldKept;

		// The login data's arena points (player[18]). By the first login every act is registered:
		// the sale (902, whichever file answers it) is then wrapped once, so that the stacks it
		// takes from the bag are kept for the buy-back.
		static readonly bool npcShopRoleData = AddRoleData((role, json) =>
		{
			json["player"][18] = AthleticsPointOf(role);
			if (soldKept) return;
			soldKept = true;
			var sell = more[902];
			more[902] = (r, sid) =>
			{
				if (!inWorld.TryGetValue(sid, out var seller)) return sell(r, sid);
				ItemsOf(seller);
				var before = roleItems[seller.Id][0].AsArray().ToList();
				byte[] answer = sell(r, sid);
				foreach (JsonNode stack in before.Where(b => !roleItems[seller.Id][0].AsArray().Contains(b)))
					SoldGoods(seller, stack);
				return answer;
			};
		});

		// 902 sell (ShopUI's and BagUI's): the id of a bag stack; the whole stack goes for its sell
		// price. Answered here until the bag's own act takes its place.
		static readonly bool sellToShop = more != null && more.ContainsKey(902) || Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int();
			ItemsOf(role);
			var bag = roleItems[role.Id][0].AsArray();
			JsonNode stack = bag.FirstOrDefault(b => (int)b["id"] == id);
			if (stack == null) return Fail("背包中没有该物品");
			bag.Remove(stack);
			roleMoney[role.Id] = MoneyOf(role) + SellPriceOf((int)stack["type"], (int)stack["num"]) * (int)stack["amount"];
			return Ok("");
		}, 902);

		// 903 buy back: the id of a sold stack; it comes back to the bag for what it was sold for.
		// 1901 family shop: its goods as "type,number,price|...".
		// 1902 family buy: count, index of the goods; paid with the member's contribution.
		// 2101 arena points buy: number of dpshop.txt's goods (from 1), count.
		// Buys answer the bag's goods that changed.
		static readonly bool npcShopActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int();
			var sold = roleSold.TryGetValue(role.Id, out var s) ? s : new List<JsonNode>();
			JsonNode stack = sold.FirstOrDefault(g => (int)g["id"] == id);
			if (stack == null) return Fail("没有可回购物品！");
			int cost = SellPriceOf((int)stack["type"], (int)stack["num"]) * (int)stack["amount"];
			if (MoneyOf(role) < cost) return Fail("金币不足！");
			roleMoney[role.Id] = MoneyOf(role) - cost;
			sold.Remove(stack);
			ItemsOf(role);
			roleItems[role.Id][0].AsArray().Add(stack);
			return Ok("");
		}, 903)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			if (FamilyOfRole(role.Id) == null) return Fail("你还没有家族");
			return Ok(string.Join("|", ShopData["familyShop"].AsArray().Select(g => (int)g["type"] + "," + (int)g["num"] + "," + (int)g["price"])));
		}, 1901)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int count = r.Int(), index = r.Byte();
			var family = FamilyOfRole(role.Id);
			if (family == null) return Fail("你还没有家族");
			var goods = ShopData["familyShop"].AsArray();
			if (index >= goods.Count || count < 1) return Fail("没有这件商品");
			JsonNode g = goods[index];
			var me = family.Members.First(m => (int)m["id"] == role.Id);
			int cost = (int)g["price"] * count;
			if ((int)me["contribution"] < cost) return Fail("功勋不足！");
			me["contribution"] = (int)me["contribution"] - cost;
			return Ok(new JsonArray(AddToBag(role, (int)g["type"], (int)g["num"], count)));
		}, 1902)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int number = r.Int(), count = r.Int();
			JsonNode g = ShopData["dpshop"].AsArray().FirstOrDefault(x => (int)x["number"] == number);
			if (g == null || count < 1) return Fail("没有这件商品");
			int cost = (int)g["price"] * count;
			if (AthleticsPointOf(role) < cost) return Fail("DP不足！");
			roleAthleticsPoint[role.Id] = AthleticsPointOf(role) - cost;
			return Ok(new JsonArray(AddToBag(role, (int)g["type"], (int)g["num"], count)));
		}, 2101);
	}
}
