// Stand-in for the game's server (not rebuilt): the bag's gifts, boxes and map cards (BagUI, acts
// 752, 756, 758) and EquipUI's souls (555), answered from the request, the role's goods
// (Acts.Goods's ItemsOf) and data/baguse.json (each gift's and box's awards, each map card's
// picture and stack and each soul's equipment style, as item.txt gives them; the style of each equipment, as
// equip.txt's). A role's used pictures are kept in memory and sent with the login data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode BagUseData => Data.Of("baguse.json");

		// The pictures each role has used, sent in the login data's "petpicture" (Acts.PetScreens.cs).
		static readonly Dictionary<int, HashSet<int>> rolePicturesUsed = new Dictionary<int, HashSet<int>>();

		/// <summary>Gives the role an award row (GameTools' kinds): 1 goods, whose changed stack it returns; 2 money, 3 bound diamonds, 4 diamonds, 7 experience (Acts.Prop.cs).</summary>
		static JsonNode GiveAward(RoleRec role, JsonNode award)
		{
			int kind = (int)award[0];
			if (kind == 1) return AddToBag(role, (int)award[1], (int)award[2], (int)award[3]);
			if (kind == 2) roleMoney[role.Id] = MoneyOf(role) + (int)award[1];
			else if (kind == 3) roleBindDiamonds[role.Id] = BindDiamondOf(role) + (int)award[1];
			else if (kind == 4) roleDiamonds[role.Id] = DiamondOf(role) + (int)award[1];
			else if (kind == 7) AddExp(role, (int)award[1]);
			return null;
		}

		/// <summary>Takes one from a bag stack; the stack's new state when some are left, else null.</summary>
		static JsonNode TakeOneLeft(RoleRec role, JsonNode stack)
		{
			TakeOne(role, stack);
			if ((int)stack["amount"] <= 0) return null;
			var left = stack.DeepClone();
			left["zone"] = 0;
			return left;
		}

		static readonly bool bagUseActs = Register((r, sid) =>
		{
			// 752 open a gift: goods id. Every award of the gift is given. Answer: [the bag's goods
			// that changed (the gift's stack too, while some are left), new pets].
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode stack = GoodsIn(role, 0, r.Int());
			if (stack == null || (int)stack["type"] != 6) return Fail("背包中没有该物品");
			JsonNode gift = BagUseData["gifts"][((int)stack["num"]).ToString()];
			if (gift == null) return Fail("该物品不能使用");
			if (LevelOf(role).lv < (int)gift["lv"]) return Fail("等级不足，无法使用");
			var awards = gift["awards"].AsArray();
			if (BagGridsOf(role) - roleItems[role.Id][0].AsArray().Count <= awards.Count) return Fail("背包或宠物栏已满");
			var changed = new JsonArray();
			foreach (var award in awards)
			{
				JsonNode goods = GiveAward(role, award);
				if (goods != null) changed.Add(goods);
			}
			JsonNode left = TakeOneLeft(role, stack);
			if (left != null) changed.Add(left);
			return Ok(new JsonArray(changed, new JsonArray()));
		}, 752)
			&& Register((r, sid) =>
		{
			// 756 open a box: goods id. One of its awards is drawn, at even odds. Answer: [the award's
			// index, [new goods, new pets], the other goods that changed (the box's stack, while some
			// are left)].
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode stack = GoodsIn(role, 0, r.Int());
			if (stack == null || (int)stack["type"] != 4) return Fail("背包中没有该物品");
			JsonNode box = BagUseData["boxes"][((int)stack["num"]).ToString()];
			if (box == null) return Fail("该物品不能使用");
			if (roleItems[role.Id][0].AsArray().Count >= BagGridsOf(role)) return Fail("背包或宠物栏已满");
			var awards = box["awards"].AsArray();
			int index = Random.Shared.Next(awards.Count);
			JsonNode goods = GiveAward(role, awards[index]);
			JsonNode left = TakeOneLeft(role, stack);
			// With no new goods the client takes one box off itself; with them it drops the box's
			// stack and takes the changed goods as they are.
			if (goods == null) return Ok(new JsonArray(index, new JsonArray(new JsonArray(), new JsonArray()), new JsonArray()));
			return Ok(new JsonArray(index, new JsonArray(new JsonArray(goods), new JsonArray()), left != null ? new JsonArray(left) : new JsonArray()));
		}, 756)
			&& Register((r, sid) =>
		{
			// 758 use a map card: goods id. Its picture is used once a role (the client adds the
			// picture's attributes). Answer: none.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode stack = GoodsIn(role, 0, r.Int());
			if (stack == null || (int)stack["type"] != 11) return Fail("背包中没有该物品");
			JsonNode card = BagUseData["mapCards"][((int)stack["num"]).ToString()];
			if (card == null) return Fail("该物品不能使用");
			if (!SetOf(rolePicturesUsed, role).Add((int)card["appreciate"])) return Fail("该图鉴已经使用过");
			TakeOne(role, stack);
			return Ok("");
		}, 758)
			&& Register((r, sid) =>
		{
			// 555 give a piece of equipment a soul: equipment id, soul's goods id. The soul, of the
			// piece's style, leaves the bag for the piece's record (info[11]); one there before is
			// lost. Answer: none.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode eq = EquipOf(role, r.Int());
			if (eq == null) return Fail("没有这件装备");
			JsonNode stack = GoodsIn(role, 0, r.Int());
			if (stack == null || (int)stack["type"] != 7) return Fail("请选择要附的魂");
			JsonNode soul = BagUseData["souls"][((int)stack["num"]).ToString()];
			if (soul == null || (int?)BagUseData["equipStyles"][((int)eq["num"]).ToString()] != (int)soul["style"]) return Fail("该魂不适用于此装备");
			if ((int)eq["info"][11] == (int)stack["num"]) return Fail("装备已附上该魂");
			eq["info"][11] = (int)stack["num"];
			TakeOne(role, stack);
			return Ok("");
		}, 555);
	}
}
