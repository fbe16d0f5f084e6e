// Stand-in for the game's server (not rebuilt): the life skills' acts (CompoundUI's blend,
// LifeSkProduceUI's making), answered from the request, the role's goods (Acts.Goods's ItemsOf)
// and data/lifeskill.json (item.txt's recipes: the goods made, how many of the source one takes,
// and its group's cost of equip.txt's groupcost; lifeskproduce.txt's: the skill and level, the
// stuff, the stamina and the equipment made) and data/gather.json (gather.txt's areas: the goods
// gained by their odds). A role's skill levels and stamina (the login data's "life": seven levels,
// stamina, the stamina clock) are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode LifeSkillData => Data.Of("lifeskill.json");

		static readonly bool blendActs = Register((r, sid) =>
		{
			// 652 blend: source type, number, how many to make, bind. Answer: [the source stack, the made goods' stack].
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int type = r.Int(), num = r.Int(), count = r.Int();
			r.Byte();
			JsonNode recipe = LifeSkillData["recipes"][type + ":" + num];
			if (recipe == null || count < 1) return Fail("该物品不能合成");
			ItemsOf(role);
			JsonNode stack = roleItems[role.Id][0].AsArray().FirstOrDefault(g => (int)g["type"] == type && (int)g["num"] == num);
			int need = (int)recipe["need"] * count, cost = (int)recipe["cost"] * count;
			if (stack == null || (int)stack["amount"] < need) return Fail("合成材料不足");
			if (MoneyOf(role) < cost) return Fail("金币不足！");
			roleMoney[role.Id] = MoneyOf(role) - cost;
			stack["amount"] = (int)stack["amount"] - need;
			var source = stack.DeepClone();
			source["zone"] = 0;
			if ((int)stack["amount"] <= 0) roleItems[role.Id][0].AsArray().Remove(stack);
			var product = recipe["product"].AsArray();
			return Ok(new JsonArray(source, AddToBag(role, (int)product[0], (int)product[1], count)));
		}, 652);

		static readonly Dictionary<int, int> roleTl = new Dictionary<int, int>();

		static int TlOf(RoleRec role) => roleTl.TryGetValue(role.Id, out int tl) ? tl : (int)LifeSkillData["maxTl"];

		static readonly bool lifeData = AddRoleData((role, json) =>
		{
			var life = new JsonArray(LifeSkillData["newRoleLevels"].AsArray().Select(l => (JsonNode)(int)l).ToArray());
			life.Add(TlOf(role));
			life.Add(JavaTime(DateTimeOffset.Now));
			json["life"] = life;
		});

		static readonly bool produceActs = Register((r, sid) =>
		{
			// 653 make: the recipe number. Answer: the stuff stacks that changed and the new equipment.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode recipe = LifeSkillData["produce"][r.Int().ToString()];
			if (recipe == null) return Fail("没有这个制造配方");
			if ((int)LifeSkillData["newRoleLevels"][(int)recipe["skill"] - 1] < (int)recipe["level"]) return Fail("生活技能等级不足");
			if (TlOf(role) < (int)recipe["tl"]) return Fail("体力不足");
			ItemsOf(role);
			var bag = roleItems[role.Id][0].AsArray();
			if (bag.Count >= BagGridsOf(role)) return Fail("背包空间不足！");
			var stacks = recipe["needs"].AsArray().Select(n => (need: n, stack: bag.FirstOrDefault(g => (int)g["type"] == 3 && (int)g["num"] == (int)n[0]))).ToList();
			if (stacks.Any(s => s.stack == null || (int)s.stack["amount"] < (int)s.need[1])) return Fail("制造材料不足");
			var changed = new JsonArray();
			foreach (var (need, stack) in stacks)
			{
				stack["amount"] = (int)stack["amount"] - (int)need[1];
				var c = stack.DeepClone();
				c["zone"] = 0;
				changed.Add(c);
				if ((int)stack["amount"] <= 0) bag.Remove(stack);
			}
			roleTl[role.Id] = TlOf(role) - (int)recipe["tl"];
			JsonNode made = NewEquip(recipe["equip"]);
			bag.Add(made);
			var shown = made.DeepClone();
			shown["zone"] = 0;
			changed.Add(shown);
			return Ok(changed);
		}, 653);

		static JsonNode GatherData => Data.Of("gather.json");

		static readonly bool gatherActs = Register((r, sid) =>
		{
			// 651 gather once in a life skill's area: the area number. The role must be on its map,
			// with the skill's level and a stamina point. Answer: [[the gained goods' stack], the count].
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode area = GatherData["areas"][r.Int().ToString()];
			if (area == null || (int)area["map"] != role.Map) return Fail("不在采集区域");
			if ((int)LifeSkillData["newRoleLevels"][(int)area["skill"] - 1] < (int)area["level"]) return Fail("生活技能等级不足");
			if (TlOf(role) < (int)area["tl"]) return Fail("体力不足");
			ItemsOf(role);
			if (roleItems[role.Id][0].AsArray().Count >= BagGridsOf(role)) return Fail("背包空间不足！");
			var odds = area["odds"].AsArray();
			int roll = Random.Shared.Next(odds.Sum(o => (int)o)), pick = 0;
			while (roll >= (int)odds[pick]) roll -= (int)odds[pick++];
			var item = area["items"][pick].AsArray();
			roleTl[role.Id] = TlOf(role) - (int)area["tl"];
			return Ok(new JsonArray(new JsonArray(AddToBag(role, 3, (int)item[0], (int)item[1])), (int)item[1]));
		}, 651);
	}
}
