// Stand-in for the game's server (not rebuilt): the life skills' acts (CompoundUI's blend),
// answered from the request, the role's goods (Acts.ScreensB's ItemsOf) and data/lifeskill.json
// (item.txt's recipes: the goods made, how many of the source one takes, and its group's cost of
// equip.txt's groupcost).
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
	}
}
