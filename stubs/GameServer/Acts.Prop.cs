// Stand-in for the game's server (not rebuilt): PropUI's acts and what they rest on, answered from
// the request, the role's state and data/prop.json (role.txt's experience table, points a level and
// base points; the role's reset charm; nickname.txt's titles and their levels; fashion.txt's pieces;
// gather_Task.txt's areas). The role's experience (credited where the server pays it: award rows of
// kind 7, battles won, the offline award) gives its level and its attribute points: 1451 spends
// them, 1454 resets them for the shop city's price of the reset charm in diamonds (bound ones
// first, as the client pays; the charm itself goes through Acts.Items' 754), 1501 sets a title
// whose level the role has. 1452 wears a piece of the bag in its slot (the worn one goes to the
// bag); 951's fashion rows (saleType 2) sell a fashion for one of three periods; 504 gathers a
// task's goods in its gather area.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode PropData => Data.Of("prop.json");

		static readonly Dictionary<int, long> roleExp = new Dictionary<int, long>();
		static readonly Dictionary<int, int[]> rolePoints = new Dictionary<int, int[]>();
		static readonly Dictionary<int, int> roleTitles = new Dictionary<int, int>();

		/// <summary>Credits experience the server pays (award rows, battles, the offline award).</summary>
		static void AddExp(RoleRec role, long exp) => roleExp[role.Id] = (roleExp.TryGetValue(role.Id, out long e) ? e : 0) + exp;

		/// <summary>The role's level and the experience into it, from its experience and the level table (past the table's last level none is kept).</summary>
		static (int lv, long exp) LevelOf(RoleRec role)
		{
			int lv = (int)Data.Root["newRole"]["lv"];
			long exp = (int)Data.Root["newRole"]["exp"] + (roleExp.TryGetValue(role.Id, out long e) ? e : 0);
			while (true)
			{
				JsonNode row = PropData["levelExp"].AsArray().FirstOrDefault(l => (int)l[0] == lv);
				if (row == null) return (lv, 0);
				if (exp < (int)row[1]) return (lv, exp);
				exp -= (int)row[1];
				lv++;
			}
		}

		static int[] PointsOf(RoleRec role) => rolePoints.TryGetValue(role.Id, out var p) ? p : rolePoints[role.Id] = new int[5];

		/// <summary>Gives the role's spent points back (1454, or 754 with the reset charm); false when none are spent.</summary>
		static bool ResetPoints(RoleRec role)
		{
			if (PointsOf(role).Sum() == 0) return false;
			rolePoints[role.Id] = new int[5];
			return true;
		}

		/// <summary>The points the role's level gives that it hasn't spent.</summary>
		static int SparePoints(RoleRec role) => (LevelOf(role).lv - 1) * (int)PropData["pointsPerLevel"] - PointsOf(role).Sum();

		// player[9], [10]: level, experience; plarole[0..4]: points spent, [5]: spare points; platitle[0]: the title.
		static readonly bool propData = AddRoleData((role, json) =>
		{
			var (lv, exp) = LevelOf(role);
			json["player"][9] = lv;
			json["player"][10] = exp;
			for (int i = 0; i < 5; i++) json["plarole"][i] = PointsOf(role)[i];
			json["plarole"][5] = SparePoints(role);
			json["platitle"][0] = roleTitles.TryGetValue(role.Id, out int title) ? title : 0;
		});

		/// <summary>The slot of a worn or wearable piece: a fashion's from prop.json, common equipment's from equip.json.</summary>
		static int SlotOf(JsonNode piece) => (int)piece["type"] == 10 ? (int)PropData["fashions"][((int)piece["num"]).ToString()]["slot"]
			: (int)EquipRow((int)piece["num"])["slot"];

		static readonly bool propActs = Register((r, sid) =>
		{
			// 1451 add points: "[n0,...,n4]". Each attribute's base and points stay within half of
			// the base points and the level's points (RoleBase.GetHaveAddPointTotal).
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int[] add = JsonNode.Parse(r.Utf()).AsArray().Select(n => (int)n).ToArray();
			if (add.Length != 5 || add.Any(n => n < 0) || add.Sum() == 0) return Fail("加点数据有误");
			if (add.Sum() > SparePoints(role)) return Fail("没有更多可分配的属性点！");
			var basePoints = PropData["basePoints"].AsArray().Select(n => (int)n).ToArray();
			int cap = (basePoints.Sum() + (LevelOf(role).lv - 1) * (int)PropData["pointsPerLevel"]) / 2;
			var points = PointsOf(role);
			if (Enumerable.Range(0, 5).Any(i => basePoints[i] + points[i] + add[i] > cap)) return Fail("此属性分配点数已满！");
			for (int i = 0; i < 5; i++) points[i] += add[i];
			return Ok("");
		}, 1451)
			&& Register((r, sid) =>
		{
			// 1454 reset the points for diamonds: the shop city's price of the reset charm.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			if (PointsOf(role).Sum() == 0) return Fail("没有需要重置的属性点");
			var charm = PropData["resetItem"].AsArray();
			JsonNode g = ShopData["shopcity"].AsArray().FirstOrDefault(s => (int)s["type"] == (int)charm[0] && (int)s["num"] == (int)charm[1]);
			if (g == null) return Fail("商城没有出售重置道具");
			if (!SpendDiamonds(role, (int)g["price"], true)) return Fail("钻石不够");
			ResetPoints(role);
			return Ok("");
		}, 1454)
			&& Register((r, sid) =>
		{
			// 1501 set a title: its number, once the role's level reaches the title's.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int num = r.Int();
			JsonNode title = PropData["titles"][num.ToString()];
			if (title == null) return Fail("没有这个称号");
			if (LevelOf(role).lv < (int)title["lv"]) return Fail((string)title["name"] + "条件未达到！");
			roleTitles[role.Id] = num;
			return Ok("");
		}, 1501)
			&& Register((r, sid) =>
		{
			// 1452 wear: the bag piece's id, its slot. The piece worn there goes to the bag; the
			// worn one is bound.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int(), slot = r.Int();
			ItemsOf(role);
			var items = roleItems[role.Id];
			JsonNode piece = items[0].AsArray().FirstOrDefault(g => (int)g["id"] == id && ((int)g["type"] == 8 || (int)g["type"] == 10));
			if (piece == null) return Fail("背包中没有这件装备");
			if (slot != SlotOf(piece)) return Fail("装备位置不符");
			if ((int)piece["type"] == 10 && (long)piece["info"][2] <= JavaTime(DateTimeOffset.Now)) return Fail("装备已过期了！");
			JsonNode worn = items[3].AsArray().FirstOrDefault(e => SlotOf(e) == slot);
			items[0].AsArray().Remove(piece);
			if (worn != null)
			{
				items[3].AsArray().Remove(worn);
				items[0].AsArray().Add(worn);
			}
			piece["bind"] = 1;
			items[3].AsArray().Add(piece);
			return Ok("");
		}, 1452)
			&& Register((r, sid) =>
		{
			// 504 gather in a task's gather area: the area. An accepted task (or run-rings ring) that asks to gather
			// there and hasn't its goods yet gets one. Answer: [[the goods' stack], the count].
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int area = r.Int();
			JsonNode where = PropData["taskGatherAreas"][area.ToString()];
			if (where == null || (int)where["map"] != role.Map) return Fail("不在采集区域");
			JsonNode gather = SetOf(acceptedTasks, role).Select(n => TaskData["tasks"][n.ToString()]?["gather"]).Append(RingGather(role))
				.FirstOrDefault(g => g != null && (int)g[0] == area && !GatheredEnough(role, g));
			if (gather == null) return Fail("没有需要在这里采集的任务");
			ItemsOf(role);
			if (roleItems[role.Id][0].AsArray().Count >= BagGridsOf(role)) return Fail("背包空间不足！");
			return Ok(new JsonArray(new JsonArray(AddToBag(role, (int)gather[1], (int)gather[2], 1)), 1));
		}, 504);

		/// <summary>A task's gather condition [area, goods type, number, count]: the bag holds the count.</summary>
		static bool GatheredEnough(RoleRec role, JsonNode gather)
		{
			ItemsOf(role);
			return roleItems[role.Id][0].AsArray().Where(g => (int)g["type"] == (int)gather[1] && (int)g["num"] == (int)gather[2])
				.Sum(g => (int)g["amount"]) >= (int)gather[3];
		}

		/// <summary>Hands in a gather task's goods: takes its count from the bag and gives the stack's new state (amount 0 once empty).</summary>
		static JsonNode TakeGathered(RoleRec role, JsonNode gather)
		{
			var bag = roleItems[role.Id][0].AsArray();
			JsonNode stack = bag.First(g => (int)g["type"] == (int)gather[1] && (int)g["num"] == (int)gather[2]);
			stack["amount"] = (int)stack["amount"] - (int)gather[3];
			var changed = stack.DeepClone();
			changed["zone"] = 0;
			if ((int)stack["amount"] <= 0) bag.Remove(stack);
			return changed;
		}

		/// <summary>
		/// 951's fashion rows: a fashion for the period asked (1-3: prop.json's days), at that period's
		/// price; way 1 pays the bound price, bound diamonds first, way 0 diamonds and a point each 10. Answer: the bag's
		/// new piece {id, type 10, num, amount, bind, info [id, number, expiry]}.
		/// </summary>
		static byte[] BuyFashion(RoleRec role, JsonNode g, int way, int period)
		{
			if (period < 1 || period > 3) return Fail("请选择时装的期限");
			ItemsOf(role);
			var bag = roleItems[role.Id][0].AsArray();
			if (bag.Count >= BagGridsOf(role)) return Fail("背包空间不足！");
			int cost = (int)g[way == 1 ? "bindPrices" : "prices"][period - 1];
			if (cost <= 0) return Fail("该商品不能用绑定钻石购买");
			if (!SpendDiamonds(role, cost, way == 1)) return Fail("钻石不足！");
			if (way != 1) roleDiamondScore[role.Id] = DiamondScoreOf(role) + cost / 10;
			int id = nextItemId++;
			long expiry = JavaTime(DateTimeOffset.Now.AddDays((int)PropData["periodDays"][period - 1]));
			var piece = new JsonObject { ["id"] = id, ["type"] = 10, ["num"] = (int)g["num"], ["amount"] = 1, ["bind"] = BindOf(10, (int)g["num"]),
				["info"] = new JsonArray(id, (int)g["num"], expiry) };
			bag.Add(piece);
			var changed = piece.DeepClone();
			changed["zone"] = 0;
			return Ok(new JsonArray(changed));
		}
	}
}
