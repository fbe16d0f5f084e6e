// Stand-in for the game's server (not rebuilt): the acts of the pet screens (PetDetailInfoUI points,
// nature and point clearing; PetTrainUI aptitudes; PetCultivateUI; PetSkillUI's skill boxes and
// stones; PetEquipUI's equipment and boxes; PetSkillBlessUI's bless and temporary bag;
// PetSkillExchangeUI; PetExchangeUI; PetFuseUI) and the handbook's met cards, answered from the
// request's fields, the role's pets (Acts.Pets.cs) and data/petscreens.json (its rates, costs and
// limits as pet.txt, petSkillStone.txt, pet_bless.txt, pet_equip.txt, petExchange.txt and
// petfuse.txt hold them). Each role's skill stones, equipment, skill points, crystals, blesses and
// cultivation count are kept in memory; a new role gets the data file's stones, equipment and pet
// goods in its bag.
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
			/// <summary>Pet equipment: [id, owner pet id (0 free), number (pet_equip.txt), [attribute values], strength level].</summary>
			public JsonArray Equips = new JsonArray();
			public int SkillPoints, Crystals, CultivateTimes, NormalBless, SeniorBless, Luck;
			/// <summary>The bless's temporary bag: the stone numbers of the books not yet harvested.</summary>
			public JsonArray TempBag = new JsonArray();
		}

		static readonly Dictionary<int, PetRoleRec> petRoles = new Dictionary<int, PetRoleRec>();

		static PetRoleRec PetRoleOf(RoleRec role)
		{
			if (petRoles.TryGetValue(role.Id, out var p)) return p;
			JsonNode n = PetScreens["newRole"];
			p = petRoles[role.Id] = new PetRoleRec { SkillPoints = (int)n["skillPoints"], Crystals = (int)n["crystals"] };
			foreach (JsonNode s in n["stones"].AsArray())
				p.Stones.Add(new JsonArray(nextItemId++, 0, (int)s, 1));
			foreach (JsonNode e in n["equips"].AsArray())
				p.Equips.Add(new JsonArray(nextItemId++, 0, (int)e[0], e[1].DeepClone(), 0));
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
			json["petequip"] = p.Equips.DeepClone();
			// The handbook (pet_appreciates.txt): the cards of the pets the role has met (those it has) but not used, and
			// the cards used (the map cards of Acts.BagUse.cs).
			var used = SetOf(rolePicturesUsed, role);
			json["petpicture"] = new JsonArray(new JsonArray(PetsOf(role).Select(pet => (int?)PetScreens["appreciates"][((int)pet[1]).ToString()])
				.Where(n => n != null && !used.Contains(n.Value)).Distinct().Select(n => (JsonNode)n.Value).ToArray()), new JsonArray(used.Select(n => (JsonNode)n).ToArray()));
			json["plapet"] = new JsonArray(p.TempBag.DeepClone(), p.NormalBless, p.SeniorBless, roleCardDraws.TryGetValue(role.Id, out int d) ? d : 0, p.SkillPoints, p.Crystals, p.Luck,
				ResearchTempJson(role), ResearchOf(role).NormalTimes, ResearchOf(role).SeniorTimes, RunesOf(role), ResearchOf(role).StarSands, ResearchOf(role).Luck, p.CultivateTimes);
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
		const int PetFree = 8, PetAdded = 9, PetAptitude = 15, PetCultivation = 20, PetStones = 26, PetEquips = 27;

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
		}, 1008) && Register((r, sid) =>
		{
			// 1009 wear a free equipment in an open box (from 1), taking off what the box held: pet id, equipment id, box
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var pet = PetOf(sid, r.Int());
			int equipId = r.Int(), box = r.Int();
			if (pet == null) return Fail("宠物不存在");
			var equips = PetRoleOf(role).Equips;
			var equip = equips.FirstOrDefault(e => (int)e[0] == equipId);
			if (equip == null || (int)equip[1] != 0) return Fail("装备不存在");
			var boxes = pet[PetEquips].AsArray();
			if (box < 1 || box > boxes.Count) return Fail("装备栏尚未开启");
			if ((int)PetScreens["equips"][((int)equip[2]).ToString()]["needLv"] > (int)pet[5]) return Fail("[e30c0c]等级不足");
			var old = equips.FirstOrDefault(e => (int)e[0] == (int)boxes[box - 1]);
			if (old != null) old[1] = 0;
			boxes[box - 1] = equipId;
			equip[1] = (int)pet[0];
			return Ok("");
		}, 1009) && Register((r, sid) =>
		{
			// 1010 take off an equipment: pet id, box (from 1), equipment id
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var pet = PetOf(sid, r.Int());
			int box = r.Int(), equipId = r.Int();
			if (pet == null) return Fail("宠物不存在");
			var boxes = pet[PetEquips].AsArray();
			if (box < 1 || box > boxes.Count || (int)boxes[box - 1] != equipId || equipId == 0) return Fail("装备栏没有该装备");
			PetRoleOf(role).Equips.First(e => (int)e[0] == equipId)[1] = 0;
			boxes[box - 1] = 0;
			return Ok("");
		}, 1010) && Register((r, sid) =>
		{
			// 1034 open the next equipment box (from 1) for its diamonds (pet_equip.txt's equip_box)
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var pet = PetOf(sid, r.Int());
			int box = r.Int();
			if (pet == null) return Fail("宠物不存在");
			var boxes = pet[PetEquips].AsArray();
			JsonNode spend = PetScreens["equipBoxes"][box.ToString()];
			if (box != boxes.Count + 1 || spend == null) return Fail("[e30c0c]请依次解锁");
			if (!SpendDiamonds(role, (int)spend, false)) return Fail("[e30c0c]钻石[ffffff]不足");
			boxes.Add(0);
			return Ok("");
		}, 1034) && Register((r, sid) =>
		{
			// 1023 a stone for skill crystals (petSkillStone.txt's exchange amount) -> the new stone's id
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var p = PetRoleOf(role);
			int num = r.Int();
			JsonNode row = PetScreens["stones"][num.ToString()];
			if (row == null || (int)row["openLv"] > LevelOf(role).lv) return Fail("该技能不可兑换");
			if (p.Crystals < (int)row["exchange"]) return Fail("技能晶石不够哦~");
			p.Crystals -= (int)row["exchange"];
			int id = nextItemId++;
			p.Stones.Add(new JsonArray(id, 0, num, 1));
			return Ok(id.ToString());
		}, 1023) && Register((r, sid) =>
		{
			// 1017 harvest a book of the temporary bag into the skill bag: its index -> the new stone's id
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var p = PetRoleOf(role);
			int index = r.Int();
			if (index < 0 || index >= p.TempBag.Count) return Fail("临时背包中没有该技能");
			return Ok(HarvestBook(p, index).ToString());
		}, 1017) && Register((r, sid) =>
		{
			// 1022 harvest every book of the temporary bag -> [the new stones' ids]
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var p = PetRoleOf(role);
			if (p.TempBag.Count == 0) return Fail("临时背包中没有技能");
			var ids = new JsonArray();
			while (p.TempBag.Count > 0) ids.Add(HarvestBook(p, 0));
			return Ok(ids);
		}, 1022) && Register((r, sid) =>
		{
			// 1018 turn a book of the temporary bag into skill points (its level 1's cost): its index
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var p = PetRoleOf(role);
			int index = r.Int();
			if (index < 0 || index >= p.TempBag.Count) return Fail("临时背包中没有该技能");
			p.SkillPoints += BookPoints((int)p.TempBag[index]);
			p.TempBag.RemoveAt(index);
			return Ok("");
		}, 1018) && Register((r, sid) =>
		{
			// 1024 turn every book of the temporary bag into skill points
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var p = PetRoleOf(role);
			if (p.TempBag.Count == 0) return Fail("临时背包中没有技能");
			p.SkillPoints += p.TempBag.Sum(n => BookPoints((int)n));
			p.TempBag.Clear();
			return Ok("");
		}, 1024);

		static readonly bool petExchangeAct = Register((r, sid) =>
		{
			// 1019 a pet for its cards (petExchange.txt: [card's stuff number, count], open level) -> [the new pet, [the cards' stack]]
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int number = r.Int();
			JsonNode row = PetScreens["exchange"][number.ToString()];
			if (row == null || (int)row["openLv"] > LevelOf(role).lv) return Fail("该宠物不可兑换");
			var changed = TakeFromBag(role, 3, (int)row["need"][0], (int)row["need"][1]);
			if (changed == null) return Fail("兑换所需的卡片不足");
			return Ok(new JsonArray(GivePet(role, number, (int)row["lv"]), new JsonArray(changed)));
		}, 1019);

		static readonly bool petFuseAct = Register((r, sid) =>
		{
			// 1013 fuse a main and a vice pet (petfuse.txt: their numbers, the new pet, its rate; by
			// its star: the stuff, money or diamonds, the pets' level) -> [1 fused / 0, [the stuff's stack], the new pet]
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode main = PetOf(sid, r.Int()), vice = PetOf(sid, r.Int());
			int type = r.Int();
			if (main == null || vice == null || main == vice) return Fail("宠物不存在");
			JsonNode row = PetScreens["fuse"].AsArray().FirstOrDefault(f => (int)f["main"] == (int)main[1] && (int)f["vice"] == (int)vice[1]);
			if (row == null) return Fail("这两只宠物不能融合");
			if ((int)main[5] < (int)row["lv"] || (int)vice[5] < (int)row["lv"]) return Fail("[e30c0c]宠物等级不满足融合条件");
			if (new[] { main, vice }.Any(p => p[PetStones].AsArray().Any(s => (int)s != 0) || p[PetEquips].AsArray().Any(e => (int)e != 0))) return Fail("请先卸下宠物的技能与装备");
			int cost = type == 1 ? (int)row["money"] : (int)row["diamond"];
			if (type == 1 ? MoneyOf(role) < cost : DiamondOf(role) + BindDiamondOf(role) < cost) return Fail(type == 1 ? "金钱不足，无法融合" : "钻石不足，无法融合");
			var changed = TakeFromBag(role, 3, (int)row["stuff"][0], (int)row["stuff"][1]);
			if (changed == null) return Fail("[e30c0c]材料不足");
			if (type == 1) roleMoney[role.Id] = MoneyOf(role) - cost;
			else SpendDiamonds(role, cost, true);
			if (Random.Shared.Next(100) >= (int)row["rate"]) return Ok(new JsonArray(0, new JsonArray(changed)));
			PetsOf(role).Remove(main);
			PetsOf(role).Remove(vice);
			return Ok(new JsonArray(1, new JsonArray(changed), GivePet(role, (int)row["pet"], 1)));
		}, 1013);

		static int BookPoints(int num) => (int)PetScreens["stoneUpgrade"][((int)PetScreens["stones"][num.ToString()]["quality"]).ToString()][0];

		static int HarvestBook(PetRoleRec p, int index)
		{
			int id = nextItemId++;
			p.Stones.Add(new JsonArray(id, 0, (int)p.TempBag[index], 1));
			p.TempBag.RemoveAt(index);
			return id;
		}

		/// <summary>The price of the next bless after done ones (pet_bless.txt's skill_bless_cost: [from, to (-1 open), money, diamonds]).</summary>
		static int BlessCost(int done, bool diamonds)
		{
			var row = PetScreens["blessCost"].AsArray().First(b => done + 1 >= (int)b[0] && ((int)b[1] < 0 || done + 1 <= (int)b[1]));
			return (int)row[diamonds ? 3 : 2];
		}

		/// <summary>
		/// 1020 as PetSkillBlessUI's bless (PetCard's 1020 hands it here): goods (1 money, 2 diamonds),
		/// count (1 once, 2 ten times), harvest (1 by hand, 2 books straight into the skill bag) ->
		/// [[[kind (1 points, 2 crystals, 3 book), amount or stone number]...], [the harvested books' stone ids] (by hand: none), luck].
		/// </summary>
		static byte[] PetSkillBless(RoleRec role, int goods, int multi, int harvest)
		{
			var p = PetRoleOf(role);
			int count = multi == 2 ? 10 : 1, cost = 0;
			if (goods != 1 && goods != 2 || multi != 1 && multi != 2 || goods == 1 && multi == 2) return Fail("参数错误");
			for (int i = 0; i < count; i++) cost += BlessCost((goods == 1 ? p.NormalBless : p.SeniorBless) + i, goods == 2);
			if (goods == 1 && MoneyOf(role) < cost) return Fail("亲~金币不够哦！");
			if (goods == 2 && DiamondOf(role) + BindDiamondOf(role) < cost) return Fail("亲~钻石不够哦！");
			if (harvest != 2 && p.TempBag.Count + count > (int)PetScreens["tempBag"]) return Fail("临时背包空间不足");
			if (goods == 1) { roleMoney[role.Id] = MoneyOf(role) - cost; p.NormalBless += count; }
			else { SpendDiamonds(role, cost, true); p.SeniorBless += count; }
			var gained = new JsonArray();
			var harvested = new JsonArray();
			var table = PetScreens["bless"][goods.ToString()].AsArray();
			for (int i = 0; i < count; i++)
			{
				// The stand-in's rule: each bless of the goods gives its table's next outcome in turn.
				JsonNode o = table[((goods == 1 ? p.NormalBless : p.SeniorBless) - count + i) % table.Count];
				int kind = (int)o[0], num = (int)o[1];
				gained.Add(new JsonArray(kind, num));
				if (kind == 1) p.SkillPoints += num;
				else if (kind == 2) p.Crystals += num;
				else
				{
					p.TempBag.Add(num);
					if (harvest == 2) harvested.Add(HarvestBook(p, p.TempBag.Count - 1));
				}
				p.Luck++;
			}
			return harvest == 2 ? Ok(new JsonArray(gained, harvested, p.Luck)) : Ok(new JsonArray(gained, p.Luck));
		}
	}
}
