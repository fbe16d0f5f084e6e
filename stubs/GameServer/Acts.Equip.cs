// Stand-in for the game's server (not rebuilt): the role's common equipment (Equip_Com's record:
// {id, type 8, num, amount, bind, info[18]}) and act 551, strengthening, answered from the request
// and data/equip.json (the strengthen table of equip.txt's eqstneed: per level [stone, count, money, success %]);
// act 1453, taking a worn piece off into the bag.
using System;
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
		static JsonArray NewRoleWorn() => new JsonArray(EquipData["newRoleWorn"].AsArray().Select(w =>
		{
			int id = nextItemId++, num = (int)w["num"];
			var info = new JsonArray(id, num, 0, (int)w["quality"], (string)w["base"]);
			for (int i = 0; i < 6; i++) info.Add(i < (int)w["holes"] ? -1 : -2);
			info.Add(0);
			for (int i = 0; i < 5; i++) info.Add("-1");
			info.Add("");
			return (JsonNode)new JsonObject { ["id"] = id, ["type"] = 8, ["num"] = num, ["amount"] = 1, ["bind"] = 1, ["info"] = info };
		}).ToArray());

		// plarole's ten worn ids (after 5 attribute points, spare, unread, hp, mp, stored hp, stored mp) name the slot of each worn record.
		static readonly bool equipData0 = AddRoleData((role, json) =>
		{
			foreach (var e in ItemsOf(role)[3].AsArray())
				json["plarole"][11 + (int)EquipRow((int)e["num"])["slot"]] = (int)e["id"];
		});

		// 551 strengthen: equipment id, auto (vip) flag. Answer: [[the stones' stack], 1 success / 0 failure].
		static readonly bool equipActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int();
			ItemsOf(role);
			var items = roleItems[role.Id];
			JsonNode eq = items[0].AsArray().Concat(items[3].AsArray()).FirstOrDefault(g => (int)g["id"] == id && (int)g["type"] == 8);
			if (eq == null) return Fail("没有这件装备");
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
			JsonNode worn = items[3].AsArray().FirstOrDefault(e => (int)EquipRow((int)e["num"])["slot"] == slot);
			if (worn == null) return Fail("该位置没有装备");
			if (items[0].AsArray().Count >= BagGridsOf(role)) return Fail("背包空间不足！");
			items[3].AsArray().Remove(worn);
			items[0].AsArray().Add(worn);
			return Ok("");
		}, 1453);
	}
}
