// Stand-in for the game's server (not rebuilt): the role's common equipment (Equip_Com's record:
// {id, type 8, num, amount, bind, info[18]}) and act 551, strengthening, answered from the request
// and data/equip.json (the strengthen table of equip.txt's eqstneed: per level [stone, count, money, success %]);
// act 1453, taking a worn piece off into the bag; the jewel shop's six stands (plagemshop: [[source, amount,
// bought] or null while locked], refreshes) and acts 2601-2603, and refining (2604), from equip.json's
// jewels, stand costs and refine table (equip_jewelry.txt's); the holes of a piece (552 open, 553 inlay a gem,
// 554 remove it) from equip.json's hole costs (equip.txt's eqholeneed: stuff, count, money, success %); its five
// recast lines (557 opens the next for money or diamonds, 556 recasts the open, unlocked ones with a recast stone,
// bought at its shop city price when the bag has none, and diamonds by the locks) from equip.json's recast tables (equip.txt's recastgridopen, eqrecastneed, eqrecStPro).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode EquipData => Data.Of("equip.json");

		static JsonNode EquipRow(int num) => EquipData["equips"].AsArray().First(e => (int)e["num"] == num);

		/// <summary>A new role's worn equipment: info = [id, number, strengthen level, quality, base "type,value|...", six holes (-1 closed, -2 none), soul, five recast lines ("-1" closed), additive].</summary>
		static JsonArray NewRoleWorn() => new JsonArray(EquipData["newRoleWorn"].AsArray().Select(NewEquip).ToArray());

		/// <summary>A new piece of common equipment from its data: {num, quality, base, holes}.</summary>
		static JsonNode NewEquip(JsonNode w)
		{
			int id = nextItemId++, num = (int)w["num"];
			var info = new JsonArray(id, num, 0, (int)w["quality"], (string)w["base"]);
			for (int i = 0; i < 6; i++) info.Add(i < (int)w["holes"] ? -1 : -2);
			info.Add(0);
			for (int i = 0; i < 5; i++) info.Add("-1");
			info.Add("");
			return new JsonObject { ["id"] = id, ["type"] = 8, ["num"] = num, ["amount"] = 1, ["bind"] = 1, ["info"] = info };
		}

		// plarole's ten worn ids (after 5 attribute points, spare, unread, hp, mp, stored hp, stored mp) name the slot of each worn record.
		static readonly bool equipData0 = AddRoleData((role, json) =>
		{
			foreach (var e in ItemsOf(role)[3].AsArray())
				json["plarole"][11 + SlotOf(e)] = (int)e["id"];
		});

		// 551 strengthen: equipment id, auto (vip) flag. Answer: [[the stones' stack], 1 success / 0 failure].
		static readonly bool equipActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode eq = EquipOf(role, r.Int());
			if (eq == null) return Fail("没有这件装备");
			var items = roleItems[role.Id];
			int lv = (int)eq["info"][2];
			var levels = EquipData["strengthen"][((int)EquipRow((int)eq["num"])["group"]).ToString()].AsArray();
			if (lv >= levels.Count) return Fail("装备已强化到最高等级");
			var need = levels[lv].AsArray();
			int stone = (int)need[0], count = (int)need[1], money = (int)need[2], pct = (int)need[3];
			JsonNode stack = items[0].AsArray().FirstOrDefault(g => (int)g["type"] == 3 && (int)g["num"] == stone);
			if (stack == null || (int)stack["amount"] < count) return Fail("强化材料不足");
			if (MoneyOf(role) < money) return Fail("金币不足！");
			roleMoney[role.Id] = MoneyOf(role) - money;
			stack["amount"] = (int)stack["amount"] - count;
			var changed = stack.DeepClone();
			changed["zone"] = 0;
			if ((int)stack["amount"] <= 0) items[0].AsArray().Remove(stack);
			bool up = Random.Shared.Next(100) < pct;
			if (up) eq["info"][2] = lv + 1;
			return Ok(new JsonArray(new JsonArray(changed), up ? 1 : 0));
		}, 551);

		// 1453 take off: the slot. The worn piece of that slot goes to the bag.
		static readonly bool equipOffActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int slot = r.Int();
			ItemsOf(role);
			var items = roleItems[role.Id];
			JsonNode worn = items[3].AsArray().FirstOrDefault(e => SlotOf(e) == slot);
			if (worn == null) return Fail("该位置没有装备");
			if (items[0].AsArray().Count >= BagGridsOf(role)) return Fail("背包空间不足！");
			items[3].AsArray().Remove(worn);
			items[0].AsArray().Add(worn);
			return Ok("");
		}, 1453);

		class JewelShop
		{
			public JsonArray Stands;
			public int Refreshes;
		}

		static readonly Dictionary<int, JewelShop> roleJewelShops = new Dictionary<int, JewelShop>();

		static JewelShop JewelShopOf(RoleRec role)
		{
			if (!roleJewelShops.TryGetValue(role.Id, out var shop))
				roleJewelShops[role.Id] = shop = new JewelShop { Stands = new JsonArray(EquipData["newRoleStands"].AsArray()
					.Select(s => s == null ? null : (JsonNode)new JsonArray((int)s[0], (int)s[1], 0)).ToArray()) };
			return shop;
		}

		/// <summary>A stand's new jewel source: one of the shop's, in its amount range, not bought.</summary>
		static JsonNode RollStand()
		{
			var jewels = EquipData["jewels"].AsObject().ToList();
			var pick = jewels[Random.Shared.Next(jewels.Count)];
			var range = pick.Value["amount"].AsArray();
			return new JsonArray(int.Parse(pick.Key), Random.Shared.Next((int)range[0], (int)range[1] + 1), 0);
		}

		static readonly bool jewelShopData = AddRoleData((role, json) =>
		{
			var shop = JewelShopOf(role);
			json["plagemshop"] = new JsonArray(shop.Stands.DeepClone(), shop.Refreshes);
		});

		// 2601 buy a stand's jewels: the stand (1-6). Answer: the bag's changed goods.
		static readonly bool jewelBuyActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int num = r.Byte();
			var stands = JewelShopOf(role).Stands;
			JsonNode stand = num >= 1 && num <= stands.Count ? stands[num - 1] : null;
			if (stand == null) return Fail("该格子尚未解锁");
			if ((int)stand[2] == 1) return Fail("已经购买过了");
			int src = (int)stand[0], amount = (int)stand[1];
			var price = EquipData["jewels"][src.ToString()]["price"].AsArray();
			int cost = (int)price[1] * amount;
			if ((int)price[0] == 2)
			{
				if (DiamondOf(role) < cost) return Fail("钻石不足，无法购买");
				roleDiamonds[role.Id] = DiamondOf(role) - cost;
			}
			else
			{
				if (MoneyOf(role) < cost) return Fail("金钱不足，无法购买");
				roleMoney[role.Id] = MoneyOf(role) - cost;
			}
			stand[2] = 1;
			return Ok(new JsonArray(AddToBag(role, 3, src, amount)));
		}, 2601);

		// 2602 unlock a stand for diamonds: the stand. Answer: its jewel source [source, amount, 0].
		static readonly bool jewelUnlockActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int num = r.Byte();
			var stands = JewelShopOf(role).Stands;
			if (num < 1 || num > stands.Count || stands[num - 1] != null) return Fail("该格子已解锁");
			if (num > 1 && stands[num - 2] == null) return Fail("请先解锁前一个格子");
			int cost = (int)EquipData["standOpen"][num - 1];
			if (DiamondOf(role) < cost) return Fail("您的钻石不足，不能解锁宝石格子");
			roleDiamonds[role.Id] = DiamondOf(role) - cost;
			stands[num - 1] = RollStand();
			return Ok(stands[num - 1].DeepClone());
		}, 2602);

		// 2603 refresh the open stands for diamonds. Answer: the six stands.
		static readonly bool jewelRefreshActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var shop = JewelShopOf(role);
			if (!SpendDiamonds(role, (int)EquipData["refreshCost"], true)) return Fail("刷新需要的钻石不足");
			for (int i = 0; i < shop.Stands.Count; i++)
				if (shop.Stands[i] != null) shop.Stands[i] = RollStand();
			shop.Refreshes++;
			return Ok(shop.Stands.DeepClone());
		}, 2603);

		// 2604 refine: source jewel number, gem type. Answer: [the source stack, the gem's stack].
		static readonly bool jewelRefineActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int src = r.Int(), type = r.Int();
			var rule = EquipData["refine"][src.ToString()]?[type.ToString()]?.AsArray();
			if (rule == null) return Fail("该晶石不能提炼此宝石");
			int need = (int)rule[0];
			ItemsOf(role);
			JsonNode stack = roleItems[role.Id][0].AsArray().FirstOrDefault(g => (int)g["type"] == 3 && (int)g["num"] == src);
			if (stack == null || (int)stack["amount"] < need) return Fail("晶石不足");
			stack["amount"] = (int)stack["amount"] - need;
			var source = stack.DeepClone();
			source["zone"] = 0;
			if ((int)stack["amount"] <= 0) roleItems[role.Id][0].AsArray().Remove(stack);
			return Ok(new JsonArray(source, AddToBag(role, 5, (int)rule[1], 1)));
		}, 2604);

		/// <summary>The role's piece of common equipment of that id, worn or in the bag, else null.</summary>
		static JsonNode EquipOf(RoleRec role, int id)
		{
			ItemsOf(role);
			var items = roleItems[role.Id];
			return items[0].AsArray().Concat(items[3].AsArray()).FirstOrDefault(g => (int)g["id"] == id && (int)g["type"] == 8);
		}

		// info[5..10]: the six holes, -1 closed, 0 open, a gem's number once inlaid.
		const int FirstHole = 5;

		// 552 open a hole: equipment id, hole (1-6), in order. Answer: [1 opened / 0 failed, [the stuff's stack]].
		static readonly bool holeOpenActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode eq = EquipOf(role, r.Int());
			int hole = r.Int();
			if (eq == null) return Fail("没有这件装备");
			var info = eq["info"].AsArray();
			if (hole < 1 || hole > 6 || (int)info[FirstHole + hole - 1] != -1) return Fail("该孔不能打开");
			if (hole > 1 && (int)info[FirstHole + hole - 2] == -1) return Fail("请先打开上一个孔");
			var need = EquipData["holes"][((int)EquipRow((int)eq["num"])["group"]).ToString()][hole - 1].AsArray();
			JsonNode stack = roleItems[role.Id][0].AsArray().FirstOrDefault(g => (int)g["type"] == 3 && (int)g["num"] == (int)need[0]);
			if (stack == null || (int)stack["amount"] < (int)need[1]) return Fail("打孔材料不足");
			if (MoneyOf(role) < (int)need[2]) return Fail("金币不足！");
			roleMoney[role.Id] = MoneyOf(role) - (int)need[2];
			stack["amount"] = (int)stack["amount"] - (int)need[1];
			var changed = stack.DeepClone();
			changed["zone"] = 0;
			if ((int)stack["amount"] <= 0) roleItems[role.Id][0].AsArray().Remove(stack);
			bool opened = Random.Shared.Next(100) < (int)need[3];
			if (opened) info[FirstHole + hole - 1] = 0;
			return Ok(new JsonArray(opened ? 1 : 0, new JsonArray(changed)));
		}, 552);

		// 553 inlay: equipment id, gem number, hole (1-6), bind. Answer: [the gem's stack].
		static readonly bool inlayActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode eq = EquipOf(role, r.Int());
			int gem = r.Int(), hole = r.Int();
			if (eq == null) return Fail("没有这件装备");
			var info = eq["info"].AsArray();
			if (hole < 1 || hole > 6 || (int)info[FirstHole + hole - 1] != 0) return Fail("该孔不能镶嵌");
			JsonNode stack = roleItems[role.Id][0].AsArray().FirstOrDefault(g => (int)g["type"] == 5 && (int)g["num"] == gem);
			if (stack == null) return Fail("背包中没有该宝石");
			stack["amount"] = (int)stack["amount"] - 1;
			var changed = stack.DeepClone();
			changed["zone"] = 0;
			if ((int)stack["amount"] <= 0) roleItems[role.Id][0].AsArray().Remove(stack);
			info[FirstHole + hole - 1] = gem;
			return Ok(new JsonArray(changed));
		}, 553);

		// 554 remove a gem: equipment id, hole (1-6). Answer: [the gem's stack].
		static readonly bool gemRemoveActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode eq = EquipOf(role, r.Int());
			int hole = r.Int();
			if (eq == null) return Fail("没有这件装备");
			var info = eq["info"].AsArray();
			if (hole < 1 || hole > 6 || (int)info[FirstHole + hole - 1] <= 0) return Fail("该孔没有宝石");
			int gem = (int)info[FirstHole + hole - 1];
			info[FirstHole + hole - 1] = 0;
			return Ok(new JsonArray(AddToBag(role, 5, gem, 1)));
		}, 554);

		// info[12..16]: the five recast lines, "-1" closed, else "first type,sub type,value kind,value".
		const int FirstRecast = 12;

		/// <summary>A new recast line: one of the table's attributes, its value in the stone's range (stone 0-2).</summary>
		static string RollRecastLine(int stone)
		{
			var lines = EquipData["recastLines"].AsArray();
			var line = lines[Random.Shared.Next(lines.Count)].AsArray();
			var range = line[2][stone].AsArray();
			return (int)line[0] + "," + (int)line[1] + ",1," + Random.Shared.Next((int)range[0], (int)range[1] + 1);
		}

		// 557 open the next recast line: equipment id. Answer: [[the line (1-5), its attribute]].
		static readonly bool recastOpenActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode eq = EquipOf(role, r.Int());
			if (eq == null) return Fail("没有这件装备");
			var info = eq["info"].AsArray();
			int line = Enumerable.Range(0, 5).FirstOrDefault(i => (string)info[FirstRecast + i] == "-1", -1);
			if (line < 0) return Fail("重铸栏已全部开启");
			var cost = EquipData["recastOpen"][line].AsArray();
			if ((int)cost[0] == 1)
			{
				if (MoneyOf(role) < (int)cost[1]) return Fail("金币不足！");
				roleMoney[role.Id] = MoneyOf(role) - (int)cost[1];
			}
			else
			{
				if (!SpendDiamonds(role, (int)cost[1], true)) return Fail("钻石不足");
			}
			info[FirstRecast + line] = RollRecastLine(0);
			return Ok(new JsonArray(new JsonArray(line + 1, (string)info[FirstRecast + line])));
		}, 557);

		// 556 recast: equipment id, recast stone, locked lines as a JSON list of 1-5, auto flag.
		// Answer: [[[line, its new attribute]...], [the stone's stack (none when bought)]].
		static readonly bool recastActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode eq = EquipOf(role, r.Int());
			int stoneNum = r.Int();
			var locked = JsonNode.Parse(r.Utf()).AsArray().Select(l => (int)l).ToHashSet();
			if (eq == null) return Fail("没有这件装备");
			int stone = EquipData["recastStones"].AsArray().Select(n => (int)n).ToList().IndexOf(stoneNum);
			if (stone < 0) return Fail("不是重铸石");
			var info = eq["info"].AsArray();
			var open = Enumerable.Range(0, 5).Where(i => (string)info[FirstRecast + i] != "-1").ToList();
			if (open.Count == 0) return Fail("请先开启重铸栏");
			if (open.All(i => locked.Contains(i + 1))) return Fail("至少保留一条未锁定的属性");
			var need = EquipData["recastNeed"][Math.Min(locked.Count, 4)].AsArray();
			JsonNode stack = roleItems[role.Id][0].AsArray().FirstOrDefault(g => (int)g["type"] == 3 && (int)g["num"] == stoneNum);
			// None in the bag: the client's auto-buy (Tog-AutoBuy) takes the stone's shop city price, in diamonds.
			int price = stack == null ? (int?)ShopData["shopcity"].AsArray().FirstOrDefault(g => (int)g["type"] == 3 && (int)g["num"] == stoneNum)?["price"] ?? -1 : 0;
			if (price < 0 || stack != null && (int)stack["amount"] < (int)need[0]) return Fail("重铸石不足");
			if (DiamondOf(role) - Math.Max(0, (int)need[1] - BindDiamondOf(role)) < price || !SpendDiamonds(role, (int)need[1], true)) return Fail("钻石不足");
			roleDiamonds[role.Id] = DiamondOf(role) - price;
			var changed = new JsonArray();
			if (stack != null)
			{
				stack["amount"] = (int)stack["amount"] - (int)need[0];
				changed.Add(stack.DeepClone());
				changed[0]["zone"] = 0;
				if ((int)stack["amount"] <= 0) roleItems[role.Id][0].AsArray().Remove(stack);
			}
			var lines = new JsonArray();
			foreach (int i in open.Where(i => !locked.Contains(i + 1)))
			{
				info[FirstRecast + i] = RollRecastLine(stone);
				lines.Add(new JsonArray(i + 1, (string)info[FirstRecast + i]));
			}
			return Ok(new JsonArray(lines, changed));
		}, 556);
	}
}
