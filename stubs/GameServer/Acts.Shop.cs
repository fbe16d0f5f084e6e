// Stand-in for the game's server (not rebuilt): the shop city (ShopCityUI, acts 951-955) and the
// login data's "mall" (its flash sale, group buys and bestsellers), answered from the request's
// fields and data/shop.json (shopcity.txt's goods with their prices, its point exchange, the flash
// sale and group buys, and the binding of goods as their item rows give it). Each role's bound
// diamonds, diamond points, flash-sale buys and group buys are kept in memory, as are the flash
// sale's sold counts and the group buys' members.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode ShopData => Data.Of("shop.json");

		static readonly Dictionary<int, int> roleBindDiamonds = new Dictionary<int, int>();
		static readonly Dictionary<int, int> roleDiamondScore = new Dictionary<int, int>();
		static readonly Dictionary<int, HashSet<int>> rolePromptBuys = new Dictionary<int, HashSet<int>>();
		static readonly Dictionary<int, HashSet<int>> roleGroupBuys = new Dictionary<int, HashSet<int>>();
		static readonly Dictionary<int, int> promptSold = new Dictionary<int, int>();
		static readonly Dictionary<int, int> groupMembers = new Dictionary<int, int>();

		static int BindDiamondOf(RoleRec role) => roleBindDiamonds.TryGetValue(role.Id, out int d) ? d : (int)Data.Root["newRole"]["bindDiamond"];
		static int DiamondScoreOf(RoleRec role) => roleDiamondScore.TryGetValue(role.Id, out int s) ? s : 0;

		/// <summary>The binding of goods (1 bound, 0 not) as their item row gives it; goods not listed are bound.</summary>
		static int BindOf(int type, int num) =>
			(int?)ShopData["bind"].AsArray().FirstOrDefault(b => (int)b["type"] == type && (int)b["num"] == num)?["bind"] ?? 1;

		/// <summary>Takes cost diamonds: bound ones first (as Role.AddDiamond's isUseBindFirst) or diamonds only. False when the role hasn't enough.</summary>
		static bool SpendDiamonds(RoleRec role, int cost, bool bindFirst)
		{
			int bind = bindFirst ? BindDiamondOf(role) : 0;
			if (DiamondOf(role) + bind < cost) return false;
			int fromBind = Math.Min(bind, cost);
			if (fromBind > 0) roleBindDiamonds[role.Id] = BindDiamondOf(role) - fromBind;
			roleDiamonds[role.Id] = DiamondOf(role) - (cost - fromBind);
			return true;
		}

		// The login data: bound diamonds (player[7]), diamond points (player[8]) and "mall":
		// [flash sale [[type, num, regular price, price, stock]...], group buys [[type, num, price,
		// "min,max,discount|..."]...], group members [n...], bestsellers "number|...", flash-sale
		// goods bought [0/1...], group buys joined [0/1...], flash-sale sold [n...], scroll notices
		// "from|to|text_..."].
		static readonly bool shopRoleData = AddRoleData((role, json) =>
		{
			json["player"][7] = BindDiamondOf(role);
			json["player"][8] = DiamondScoreOf(role);
			var prompts = ShopData["prompts"].AsArray();
			var groups = ShopData["groups"].AsArray();
			json["mall"] = new JsonArray(
				new JsonArray(prompts.Select(p => (JsonNode)new JsonArray((int)p["type"], (int)p["num"], (int)p["regular"], (int)p["now"], (int)p["max"])).ToArray()),
				new JsonArray(groups.Select(g => (JsonNode)new JsonArray((int)g["type"], (int)g["num"], (int)g["price"], (string)g["tiers"])).ToArray()),
				new JsonArray(groups.Select((g, i) => (JsonNode)(groupMembers.TryGetValue(i, out int n) ? n : 0)).ToArray()),
				string.Join("|", ShopData["hot"].AsArray().Select(h => (int)h)),
				new JsonArray(prompts.Select((p, i) => (JsonNode)(SetOf(rolePromptBuys, role).Contains(i) ? 1 : 0)).ToArray()),
				new JsonArray(groups.Select((g, i) => (JsonNode)(SetOf(roleGroupBuys, role).Contains(i) ? 1 : 0)).ToArray()),
				new JsonArray(prompts.Select((p, i) => (JsonNode)(promptSold.TryGetValue(i, out int n) ? n : 0)).ToArray()),
				(string)ShopData["notice"]);
		});

		static JsonNode ShopGoods(int number) => ShopData["shopcity"].AsArray().FirstOrDefault(g => (int)g["number"] == number);
		static JsonNode ExchangeRow(int number) => ShopData["integral"].AsArray().FirstOrDefault(g => (int)g["number"] == number);

		// 951 buy: goods number, count, way (0 diamonds, 1 bound diamonds first), period (fashion).
		// Diamonds give a point each 10. Answer: the bag's goods that changed.
		// 952 present: goods number, count, period, friend id, words: paid as a buy, for a friend (the
		// stand-in's other players keep no goods); period 4: the point exchange's row, paid in points.
		static readonly bool shopCityActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int number = r.Int(), count = r.Int(), way = r.Byte();
			JsonNode g = ShopGoods(number);
			if (g == null) return Fail("没有这件商品");
			if ((int)g["saleType"] == 2) return BuyFashion(role, g, way, r.Byte());
			if (count < 1 || count > 99) return Fail("购买数量有误");
			// The bound-diamond goods are paid at their price, bound diamonds first; other goods
			// with a bound price are paid at that price when the way is 1.
			bool bindFirst = way == 1 || (int)g["saleType"] == 5;
			int unit = (int)g["saleType"] != 5 && way == 1 ? (int)g["bindPrice"] : (int)g["price"];
			if (unit <= 0) return Fail("该商品不能用绑定钻石购买");
			if (!SpendDiamonds(role, unit * count, bindFirst)) return Fail("钻石不足！");
			if (!bindFirst) roleDiamondScore[role.Id] = DiamondScoreOf(role) + unit * count / 10;
			return Ok(new JsonArray(AddStacksToBag(role, (int)g["type"], (int)g["num"], count)));
		}, 951)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int number = r.Int(), count = r.Int(), period = r.Byte();
			int friend = r.Int();
			JsonNode g = period == 4 ? ExchangeRow(number) : ShopGoods(number);
			if (g == null) return Fail("没有这件商品");
			if (!FriendsOf(role.Id).TryGetValue(friend, out int kind) || kind != 1) return Fail("对方不是你的好友");
			if (count < 1 || count > 99) return Fail("赠送数量有误");
			int cost = (int)g["price"] * count;
			if (period == 4)
			{
				if (DiamondScoreOf(role) < cost) return Fail("积分不足！");
				roleDiamondScore[role.Id] = DiamondScoreOf(role) - cost;
				return Ok("");
			}
			if (!SpendDiamonds(role, cost, false)) return Fail("钻石不足！");
			roleDiamondScore[role.Id] = DiamondScoreOf(role) + cost / 10;
			return Ok("");
		}, 952)
			&& Register((r, sid) =>
		{
			// 953 flash sale: its index. Once a role, from 12:00 to midnight, while in stock.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int index = r.Int();
			var prompts = ShopData["prompts"].AsArray();
			if (index < 0 || index >= prompts.Count) return Fail("没有这件商品");
			JsonNode p = prompts[index];
			if (SetOf(rolePromptBuys, role).Contains(index)) return Fail("已购买！");
			int sold = promptSold.TryGetValue(index, out int s) ? s : 0;
			if (sold >= (int)p["max"]) return Fail("已售罄！");
			if (DateTime.Now.Hour < 12) return Fail("活动已结束！");
			if (!SpendDiamonds(role, (int)p["now"], false)) return Fail("钻石不足！");
			roleDiamondScore[role.Id] = DiamondScoreOf(role) + (int)p["now"] / 10;
			SetOf(rolePromptBuys, role).Add(index);
			promptSold[index] = sold + 1;
			return Ok(new JsonArray(AddToBag(role, (int)p["type"], (int)p["num"], 1)));
		}, 953)
			&& Register((r, sid) =>
		{
			// 954 group buy: its index. Paid at the full price, once a role; the group grows by one.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int index = r.Int();
			var groups = ShopData["groups"].AsArray();
			if (index < 0 || index >= groups.Count) return Fail("没有团可以参加！");
			JsonNode g = groups[index];
			if (SetOf(roleGroupBuys, role).Contains(index)) return Fail("只能参团一次！");
			if (!SpendDiamonds(role, (int)g["price"], false)) return Fail("钻石不足！");
			SetOf(roleGroupBuys, role).Add(index);
			groupMembers[index] = (groupMembers.TryGetValue(index, out int n) ? n : 0) + 1;
			return Ok(new JsonArray(AddToBag(role, (int)g["type"], (int)g["num"], 1)));
		}, 954)
			&& Register((r, sid) =>
		{
			// 955 point exchange: the exchange row's number, count; paid in diamond points.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int number = r.Int(), count = r.Int();
			JsonNode g = ExchangeRow(number);
			if (g == null) return Fail("没有这件商品");
			if (count < 1 || count > 99) return Fail("兑换数量有误");
			int cost = (int)g["price"] * count;
			if (DiamondScoreOf(role) < cost) return Fail("积分不足！");
			roleDiamondScore[role.Id] = DiamondScoreOf(role) - cost;
			return Ok(new JsonArray(AddToBag(role, (int)g["type"], (int)g["num"], count)));
		}, 955);
	}
}
