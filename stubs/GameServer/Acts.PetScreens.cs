// Stand-in for the game's server (not rebuilt): the acts of the pet screen's tabs (PetDetailInfoUI
// points, nature and point clearing; PetTrainUI aptitudes; PetCultivateUI; PetSkillUI's skill boxes
// and stones), answered from the request's fields, the role's pets (Acts.Pets.cs) and
// data/petscreens.json (its rates, costs and limits as pet.txt and petSkillStone.txt hold them).
// Each role's skill stones, skill points and cultivation count are kept in memory; a new role gets
// the data file's stones and pet goods in its bag.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode PetScreens => Data.Of("petscreens.json");

		class PetRoleRec
		{
			/// <summary>Skill stones: [id, owner pet id (0 free), stone number, level].</summary>
			public JsonArray Stones = new JsonArray();
			public int SkillPoints, CultivateTimes;
		}

		static readonly Dictionary<int, PetRoleRec> petRoles = new Dictionary<int, PetRoleRec>();

		static PetRoleRec PetRoleOf(RoleRec role)
		{
			if (petRoles.TryGetValue(role.Id, out var p)) return p;
			JsonNode n = PetScreens["newRole"];
			p = petRoles[role.Id] = new PetRoleRec { SkillPoints = (int)n["skillPoints"] };
			foreach (JsonNode s in n["stones"].AsArray())
				p.Stones.Add(new JsonArray(nextItemId++, 0, (int)s, 1));
			foreach (JsonNode g in n["goods"].AsArray())
				AddToBag(role, (int)g[0], (int)g[1], (int)g[2]);
			return p;
		}

		// The login data: the skill stones ("petskill") and the pet counters ("plapet": temporary bag,
		// two blessings, card draws, skill points, crystals, luck, temporary equipment, five equipment
		// counters, today's cultivations); the bag again, as the stones' first call fills it.
		static readonly bool petScreensData = AddRoleData((role, json) =>
		{
			var p = PetRoleOf(role);
			json["item"] = ItemsOf(role);
			json["petskill"] = p.Stones.DeepClone();
			json["plapet"] = new JsonArray(new JsonArray(), 0, 0, roleCardDraws.TryGetValue(role.Id, out int d) ? d : 0, p.SkillPoints, 0, 0,
				new JsonArray(), 0, 0, 0, 0, 0, p.CultivateTimes);
		});

		/// <summary>Takes count of the goods from the role's bag; the stack as a bag change, or null when it holds fewer.</summary>
		static JsonNode TakeFromBag(RoleRec role, int type, int num, int count)
		{
			ItemsOf(role);
			JsonNode stack = roleItems[role.Id][0].AsArray().FirstOrDefault(b => (int)b["type"] == type && (int)b["num"] == num);
			if (stack == null || (int)stack["amount"] < count) return null;
			stack["amount"] = (int)stack["amount"] - count;
			if ((int)stack["amount"] == 0) stack.Parent.AsArray().Remove(stack);
			var changed = stack.DeepClone();
			changed["zone"] = 0;
			return changed;
		}

		static string GoodsName(JsonNode goods) => (string)goods[2];

		// Pet layout (Acts.Pets.cs): 8 free points, 9-13 added points, 15-19 aptitudes, 20-25
		// cultivation values, 26 stone id per open skill box, 27 equipment id per open box.
		const int PetFree = 8, PetAdded = 9, PetAptitude = 15, PetCultivation = 20, PetStones = 26;

		static readonly bool petScreenActs = Register((r, sid) =>
		{
			// 1001 add points: pet id, "[5 points]"
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var pet = PetOf(sid, r.Int());
			if (pet == null) return Fail("宠物不存在");
			var add = JsonNode.Parse(r.Utf()).AsArray().Select(v => (int)v).ToArray();
			if (add.Length != 5 || add.Any(v => v < 0) || add.Sum() == 0) return Fail("参数错误");
			if (add.Sum() > (int)pet[PetFree]) return Fail("属性点不足");
			for (int i = 0; i < 5; i++) pet[PetAdded + i] = (int)pet[PetAdded + i] + add[i];
			pet[PetFree] = (int)pet[PetFree] - add.Sum();
			return Ok("");
		}, 1001) && Register((r, sid) =>
		{
			// 1003 new nature: [the stuff's stack, nature]
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var pet = PetOf(sid, r.Int());
			if (pet == null) return Fail("宠物不存在");
			JsonNode stuff = PetScreens["natureStuff"];
			var changed = TakeFromBag(role, (int)stuff[0], (int)stuff[1], 1);
			if (changed == null) return Fail(GoodsName(stuff) + "不足");
			var natures = PetScreens["natures"].AsArray().Select(n => (int)n).Where(n => n != (int)pet[3]).ToList();
			pet[3] = natures[Random.Shared.Next(natures.Count)];
			return Ok(new JsonArray(new JsonArray(changed), (int)pet[3]));
		}, 1003) && Register((r, sid) =>
		{
			// 1035 clear the added points: [the item's stack]
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var pet = PetOf(sid, r.Int());
			if (pet == null) return Fail("宠物不存在");
			int added = Enumerable.Range(PetAdded, 5).Sum(i => (int)pet[i]);
			if (added == 0) return Fail("宠物没有已加的属性点");
			JsonNode item = PetScreens["clearItem"];
			var changed = TakeFromBag(role, (int)item[0], (int)item[1], 1);
			if (changed == null) return Fail(GoodsName(item) + "不足");
			for (int i = 0; i < 5; i++) pet[PetAdded + i] = 0;
			pet[PetFree] = (int)pet[PetFree] + added;
			return Ok(new JsonArray(new JsonArray(changed)));
		}, 1035) && Register((r, sid) =>
		{
			// 1004 train an aptitude: pet id, aptitude (1-5), stuff (1 general, 2 higher) -> [the stuff's stack, 1 raised / 0]
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var pet = PetOf(sid, r.Int());
			int aptitude = r.Int(), kind = r.Int();
			if (pet == null) return Fail("宠物不存在");
			if (aptitude < 1 || aptitude > 5 || kind < 1 || kind > 2) return Fail("参数错误");
			int value = (int)pet[PetAptitude + aptitude - 1];
			if (value >= (int)PetScreens["aptitudeMax"]) return Fail("资质已到最顶峰");
			JsonNode stuff = PetScreens["trainStuff"][kind - 1];
			var changed = TakeFromBag(role, (int)stuff[0], (int)stuff[1], 1);
			if (changed == null) return Fail(GoodsName(stuff) + "不足");
			// pet.txt's pettrainrate: [aptitude reached, general rate, higher rate]
			var rate = PetScreens["trainRates"].AsArray().FirstOrDefault(t => (int)t[0] == value + 1);
			bool raised = rate != null && Random.Shared.Next(100) < (int)rate[kind];
			if (raised) pet[PetAptitude + aptitude - 1] = value + 1;
			return Ok(new JsonArray(new JsonArray(changed), raised ? 1 : 0));
		}, 1004) && Register((r, sid) =>
		{
			// 1014 cultivate: diamonds by today's count (pet.txt's petCultivateNeed) -> [[type, gain]...]
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var pet = PetOf(sid, r.Int());
			if (pet == null) return Fail("宠物不存在");
			var p = PetRoleOf(role);
			int next = p.CultivateTimes + 1;
			var band = PetScreens["cultivateSpend"].AsArray().FirstOrDefault(b => next >= (int)b[0] && ((int)b[1] < 0 || next <= (int)b[1]));
			int cost = band == null ? 0 : (int)band[2];
			if (DiamondOf(role) + BindDiamondOf(role) < cost) return Fail("[e30c0c]钻石[ffffff]不足");
			// pet.txt's petCultivateMaxValue: a cap of [level 1, per level] per type
			var gains = new JsonArray();
			var caps = PetScreens["cultivateMax"].AsArray();
			var step = PetScreens["cultivateGain"].AsArray();
			for (int type = 0; type < 6; type++)
			{
				int cap = (int)caps[type][0] + (int)caps[type][1] * ((int)pet[5] - 1), now = (int)pet[PetCultivation + type];
				int gain = Math.Min((int)step[Random.Shared.Next(step.Count)], cap - now);
				if (gain <= 0) continue;
				pet[PetCultivation + type] = now + gain;
				gains.Add(new JsonArray(type, gain));
			}
			if (gains.Count == 0) return Fail("属性已培养至上限，无法继续培养");
			SpendDiamonds(role, cost, true);
			p.CultivateTimes = next;
			return Ok(gains);
		}, 1014) && Register((r, sid) =>
		{
			// 1005 unlock the next skill box: its stuff (pet.txt's unlockSkillBox for the box) -> [the stuff's stack]
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var pet = PetOf(sid, r.Int());
			if (pet == null) return Fail("宠物不存在");
			var boxes = pet[PetStones].AsArray();
			var need = PetScreens["unlockSkillBox"].AsArray();
			if (boxes.Count >= need.Count) return Fail("技能格已全部解锁");
			JsonNode stuff = need[boxes.Count];
			var changed = TakeFromBag(role, 3, (int)stuff[0], (int)stuff[1]);
			if (changed == null) return Fail("解锁技能格的材料不足");
			boxes.Add(0);
			return Ok(new JsonArray(changed));
		}, 1005) && Register((r, sid) =>
		{
			// 1006 put a free stone into a box: pet id, stone id, box (from 1)
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var pet = PetOf(sid, r.Int());
			int stoneId = r.Int(), box = r.Int();
			if (pet == null) return Fail("宠物不存在");
			var boxes = pet[PetStones].AsArray();
			var stone = PetRoleOf(role).Stones.FirstOrDefault(s => (int)s[0] == stoneId);
			if (stone == null || (int)stone[1] != 0) return Fail("技能石不存在");
			if (box < 1 || box > boxes.Count) return Fail("技能格未解锁");
			if ((int)boxes[box - 1] != 0) return Fail("技能格已有技能");
			if (boxes.Any(id => PetRoleOf(role).Stones.Any(s => (int)s[0] == (int)id && (int)s[2] == (int)stone[2]))) return Fail("宠物已学会该技能");
			boxes[box - 1] = stoneId;
			stone[1] = (int)pet[0];
			return Ok("");
		}, 1006) && Register((r, sid) =>
		{
			// 1015 take a stone out of a box: pet id, box (from 1)
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var pet = PetOf(sid, r.Int());
			int box = r.Int();
			if (pet == null) return Fail("宠物不存在");
			var boxes = pet[PetStones].AsArray();
			if (box < 1 || box > boxes.Count || (int)boxes[box - 1] == 0) return Fail("技能格没有技能");
			var stone = PetRoleOf(role).Stones.First(s => (int)s[0] == (int)boxes[box - 1]);
			stone[1] = 0;
			boxes[box - 1] = 0;
			return Ok("");
		}, 1015) && Register((r, sid) =>
		{
			// 1007 raise a stone's level: skill points by its quality and level (petSkillStone.txt's stoneUpgradeData)
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var p = PetRoleOf(role);
			int stoneId = r.Int();
			var stone = p.Stones.FirstOrDefault(s => (int)s[0] == stoneId);
			if (stone == null) return Fail("技能石不存在");
			JsonNode row = PetScreens["stones"][((int)stone[2]).ToString()];
			int lv = (int)stone[3];
			if (lv >= (int)row["maxLv"]) return Fail("技能已升至顶级");
			int cost = (int)PetScreens["stoneUpgrade"][((int)row["quality"]).ToString()][lv];
			if (p.SkillPoints < cost) return Fail("宠物技能点不足");
			p.SkillPoints -= cost;
			stone[3] = lv + 1;
			return Ok("");
		}, 1007) && Register((r, sid) =>
		{
			// 1008 turn a free stone into skill points: what its levels took
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var p = PetRoleOf(role);
			int stoneId = r.Int();
			var stone = p.Stones.FirstOrDefault(s => (int)s[0] == stoneId);
			if (stone == null || (int)stone[1] != 0) return Fail("技能石不存在");
			var costs = PetScreens["stoneUpgrade"][((int)PetScreens["stones"][((int)stone[2]).ToString()]["quality"]).ToString()].AsArray();
			p.SkillPoints += Enumerable.Range(0, (int)stone[3]).Sum(l => (int)costs[l]);
			p.Stones.Remove(stone);
			return Ok("");
		}, 1008);
	}
}
