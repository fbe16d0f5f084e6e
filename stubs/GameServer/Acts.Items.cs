// Stand-in for the game's server (not rebuilt): the acts of the bag and the store (BagUI, StoreUI,
// PropUI's HP/MP store, EasyToWearEquipUI's use), answered from the request, the role's goods
// (Acts.Goods's ItemsOf) and data/bag.json (each goods' function and sell price of item.txt).
// A role's stored HP/MP and open bag grids are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode BagData => Data.Of("bag.json");

		static readonly Dictionary<int, int[]> roleStored = new Dictionary<int, int[]>();
		static readonly Dictionary<int, int> roleBagGrids = new Dictionary<int, int>();

		static int[] StoredOf(RoleRec role) => roleStored.TryGetValue(role.Id, out var s) ? s : roleStored[role.Id] = new int[2];
		static int BagGridsOf(RoleRec role) => roleBagGrids.TryGetValue(role.Id, out int g) ? g : (int)Data.Root["newRole"]["bagGrids"];

		// plarole[9], [10]: stored hp, stored mp; plaitem[0]: the bag's open grids.
		static readonly bool bagData = AddRoleData((role, json) =>
		{
			json["plarole"][9] = StoredOf(role)[0];
			json["plarole"][10] = StoredOf(role)[1];
			json["plaitem"][0] = BagGridsOf(role);
		});

		/// <summary>The goods of that id in the role's bag (zone 0) or store (zone 2), else null.</summary>
		static JsonNode GoodsIn(RoleRec role, int zone, int id)
		{
			ItemsOf(role);
			return roleItems[role.Id][zone].AsArray().FirstOrDefault(g => (int)g["id"] == id);
		}

		/// <summary>Takes one from a bag stack (the stack goes when empty).</summary>
		static void TakeOne(RoleRec role, JsonNode stack)
		{
			stack["amount"] = (int)stack["amount"] - 1;
			if ((int)stack["amount"] <= 0) roleItems[role.Id][0].AsArray().Remove(stack);
		}

		static readonly bool itemActs = Register((r, sid) =>
		{
			// 754 use a consumable: target (0 the role, else a pet id), goods id. Function 3 adds
			// its value to the stored HP, 4 to the stored MP (at most storeMax); 10 resets the role's
			// points (Acts.Prop.cs); the others act on the target, which the client applies.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			r.Int();
			JsonNode stack = GoodsIn(role, 0, r.Int());
			if (stack == null || (int)stack["type"] != 1) return Fail("背包中没有该物品");
			var function = BagData["items"][((int)stack["num"]).ToString()]?["function"]?.AsArray();
			if (function == null) return Fail("该物品不能使用");
			int logic = (int)function[0], max = (int)BagData["storeMax"];
			if (logic == 3 || logic == 4)
			{
				int[] stored = StoredOf(role);
				int which = logic - 3;
				if (stored[which] >= max) return Fail(which == 0 ? "储备HP已达到最大值！" : "储备MP已达到最大值！");
				stored[which] = Math.Min(max, stored[which] + (int)function[1]);
			}
			else if (logic == 10 && !ResetPoints(role)) return Fail("没有需要重置的属性点");
			TakeOne(role, stack);
			return Ok("");
		}, 754);

		static readonly bool sellActs = Register((r, sid) =>
		{
			// 902 sell: goods id. The whole stack goes for its sell price times its amount.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode stack = GoodsIn(role, 0, r.Int());
			if (stack == null) return Fail("背包中没有该物品");
			int price = (int?)BagData["items"][((int)stack["num"]).ToString()]?["sell"] ?? 0;
			roleMoney[role.Id] = MoneyOf(role) + price * (int)stack["amount"];
			roleItems[role.Id][0].AsArray().Remove(stack);
			return Ok("");
		}, 902);

		static readonly bool moveActs = Register((r, sid) =>
		{
			// 753 move: goods id, from, to (0 the bag, 1 the store). Answer: the goods with its new zone.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int(), from = r.Byte(), to = r.Byte();
			int Zone(int side) => side == 0 ? 0 : 2;
			JsonNode goods = GoodsIn(role, Zone(from), id);
			if (goods == null || from == to) return Fail("没有该物品");
			int room = to == 0 ? BagGridsOf(role) : (int)Data.Root["newRole"]["storeGrids"];
			if (roleItems[role.Id][Zone(to)].AsArray().Count >= room) return Fail(to == 0 ? "背包空间不足！" : "仓库空间不足！");
			roleItems[role.Id][Zone(from)].AsArray().Remove(goods);
			roleItems[role.Id][Zone(to)].AsArray().Add(goods);
			var changed = goods.DeepClone();
			changed["zone"] = to;
			return Ok(new JsonArray(changed));
		}, 753);

		static readonly bool gridActs = Register((r, sid) =>
		{
			// 701 open bag grids: 0 (the bag), the new count of open grids. Each grid n costs
			// ((n-24)/12+1)*4 diamonds (BagUI's price), bound ones first.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			r.Byte();
			int open = r.Byte(), cost = 0;
			for (int n = BagGridsOf(role) + 1; n <= open; n++) cost += ((n - 24) / 12 + 1) * 4;
			if (open <= BagGridsOf(role)) return Fail("格子已开启");
			if (!SpendDiamonds(role, cost, true)) return Fail("钻石不足");
			roleBagGrids[role.Id] = open;
			return Ok("");
		}, 701);
	}
}
