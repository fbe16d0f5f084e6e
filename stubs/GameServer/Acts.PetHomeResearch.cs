// Stand-in for the game's server (not rebuilt): the pet home's research building (PetHomeReseurchUI):
// 1027 a research of pet equipment for money or diamonds (once, or ten times), each giving the next
// of its kind's drops in turn (equipment into the role's temporary equipment bag, runes, star sand);
// 1028 a temporary equipment turned into runes (符石), 1030 all of them; 1029 a free equipment of the
// equipment bag turned into runes; 1026 a temporary equipment harvested into the equipment bag, 1031
// all that fit; 1025 an equipment of the building's levels exchanged for star sand (星沙). In the
// login data's "plapet" the temporary equipment, the two research counts, the star sand and the luck.
// From data/pethomeresearch.json (pet_bless.txt's equip_bless_cost, pet_equip.txt's attribute ranges,
// groups and pet_equip_change, pet_home.txt's research_science) and the equipment's quality as
// data/petequipstrength.json holds it; each role's research is kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode ResearchData => Data.Of("pethomeresearch.json");

		class ResearchRec
		{
			/// <summary>The temporary equipment: [number, [attribute values]].</summary>
			public JsonArray Temp = new JsonArray();
			public int NormalTimes, SeniorTimes, StarSands, Luck;
		}

		static readonly Dictionary<int, ResearchRec> researches = new Dictionary<int, ResearchRec>();

		static ResearchRec ResearchOf(RoleRec role)
		{
			if (!researches.TryGetValue(role.Id, out var rec)) rec = researches[role.Id] = new ResearchRec();
			return rec;
		}

		/// <summary>The login data's temporary equipment (plapet[7]): [number, [attribute values]].</summary>
		static JsonArray ResearchTempJson(RoleRec role) => (JsonArray)ResearchOf(role).Temp.DeepClone();

		/// <summary>The price of the research after times of them (pet_bless.txt's [min, max, money, diamond]; kind 1 money, 2 diamonds).</summary>
		static int ResearchCost(int kind, int times)
		{
			var row = ResearchData["costs"].AsArray().FirstOrDefault(c => (int)c[0] <= times + 1 && ((int)c[1] == -1 || (int)c[1] >= times + 1));
			return row == null ? 0 : (int)row[kind + 1];
		}

		/// <summary>The runes an equipment turns into (pet_equip_change: its group's count by quality).</summary>
		static int TransformRunes(int number) =>
			(int)ResearchData["runes"][((int)ResearchData["equips"][number.ToString()]["group"]).ToString()][(int)PetEquipStrengthData["quality"][number.ToString()] - 1];

		static JsonArray RollAttributes(int number) =>
			new JsonArray(ResearchData["equips"][number.ToString()]["ranges"].AsArray().Select(r => (JsonNode)Random.Shared.Next((int)r[0], (int)r[1] + 1)).ToArray());

		static int FreeEquips(RoleRec role) => PetRoleOf(role).Equips.Count(e => (int)e[1] == 0);

		/// <summary>The temporary equipment at index into the equipment bag, under a new id.</summary>
		static int HarvestResearch(RoleRec role, int index)
		{
			var temp = ResearchOf(role).Temp;
			int id = nextItemId++;
			PetRoleOf(role).Equips.Add(new JsonArray(id, 0, (int)temp[index][0], temp[index][1].DeepClone(), 0));
			temp.RemoveAt(index);
			return id;
		}

		static readonly bool researchActs = Register((r, sid) =>
		{
			// 1027 research: kind (1 money, 2 diamonds), ways (1 once, 2 ten times), auto harvest -> [[drops], luck]
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int kind = r.Byte(), ways = r.Byte();
			if (kind < 1 || kind > 2 || ways < 1 || ways > 2 || kind == 1 && ways == 2) return Fail("参数错误");
			var rec = ResearchOf(role);
			int times = ways == 2 ? 10 : 1, done = kind == 1 ? rec.NormalTimes : rec.SeniorTimes;
			int cost = Enumerable.Range(done, times).Sum(t => ResearchCost(kind, t));
			// each research gives the next of the kind's drops in turn
			var drops = Enumerable.Range(done, times).Select(t => ResearchData["drops"][kind.ToString()][t % ResearchData["drops"][kind.ToString()].AsArray().Count]).ToList();
			if (rec.Temp.Count + drops.Count(d => (int)d[0] == 3) > (int)ResearchData["tempBag"]) return Fail("临时背包空间不足！");
			if (kind == 1)
			{
				if (MoneyOf(role) < cost) return Fail("亲~金币不够哦！");
				roleMoney[role.Id] = MoneyOf(role) - cost;
				rec.NormalTimes += times;
			}
			else
			{
				if (!SpendDiamonds(role, cost, true)) return Fail("亲~钻石不够哦！");
				rec.SeniorTimes += times;
			}
			var got = new JsonArray();
			foreach (JsonNode d in drops)
			{
				int type = (int)d[0], value = (int)d[1];
				if (type == 1) roleRunes[role.Id] = RunesOf(role) + value;
				else if (type == 2) rec.StarSands += value;
				if (type != 3)
				{
					got.Add(new JsonArray(type, value));
					continue;
				}
				var attributes = RollAttributes(value);
				rec.Temp.Add(new JsonArray(value, attributes.DeepClone()));
				got.Add(new JsonArray(3, value, attributes));
			}
			rec.Luck = Math.Min(100, rec.Luck + times * (int)ResearchData["luck"][kind.ToString()]);
			return Ok(new JsonArray(got, rec.Luck));
		}, 1027) && Register((r, sid) =>
		{
			// 1028 a temporary equipment into runes: its index
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var temp = ResearchOf(role).Temp;
			int index = r.Int();
			if (index < 0 || index >= temp.Count) return Fail("装备不存在");
			roleRunes[role.Id] = RunesOf(role) + TransformRunes((int)temp[index][0]);
			temp.RemoveAt(index);
			return Ok("");
		}, 1028) && Register((r, sid) =>
		{
			// 1030 all the temporary equipment into runes
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var temp = ResearchOf(role).Temp;
			if (temp.Count == 0) return Fail("临时背包没有装备");
			roleRunes[role.Id] = RunesOf(role) + temp.Sum(t => TransformRunes((int)t[0]));
			temp.Clear();
			return Ok("");
		}, 1030) && Register((r, sid) =>
		{
			// 1029 a free equipment of the bag into runes: its id
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int();
			var equips = PetRoleOf(role).Equips;
			var equip = equips.FirstOrDefault(e => (int)e[0] == id);
			if (equip == null) return Fail("装备不存在");
			if ((int)equip[1] != 0) return Fail("宠物穿戴中的装备不能转化");
			roleRunes[role.Id] = RunesOf(role) + TransformRunes((int)equip[2]);
			equips.Remove(equip);
			return Ok("");
		}, 1029) && Register((r, sid) =>
		{
			// 1026 a temporary equipment into the equipment bag: its index -> its new id
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int index = r.Int();
			if (index < 0 || index >= ResearchOf(role).Temp.Count) return Fail("装备不存在");
			if (FreeEquips(role) >= (int)ResearchData["equipBag"]) return Fail("装备背包空间不足！");
			return Ok(HarvestResearch(role, index).ToString());
		}, 1026) && Register((r, sid) =>
		{
			// 1031 the temporary equipment into the equipment bag from the first, as many as fit -> [ids]
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int fit = Math.Min(ResearchOf(role).Temp.Count, (int)ResearchData["equipBag"] - FreeEquips(role));
			if (fit <= 0) return Fail("装备背包空间不足！");
			return Ok(new JsonArray(Enumerable.Range(0, fit).Select(i => (JsonNode)HarvestResearch(role, 0)).ToArray()));
		}, 1031) && Register((r, sid) =>
		{
			// 1025 an equipment for star sand: its index among the research_science goods of the building's levels -> [id, [attribute values]]
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int index = r.Int();
			int lv = PetHomeOf(role).Buildings.TryGetValue(6, out int l) ? l : 0;
			var goods = ResearchData["science"].AsArray().Take(lv).SelectMany(s => s.AsArray()).ToList();
			if (index < 0 || index >= goods.Count) return Fail("兑换的装备不存在");
			var rec = ResearchOf(role);
			int number = (int)goods[index][0], cost = (int)goods[index][1];
			if (rec.StarSands < cost) return Fail("星沙不够哦~");
			if (FreeEquips(role) >= (int)ResearchData["equipBag"]) return Fail("装备背包空间不足！");
			rec.StarSands -= cost;
			int id = nextItemId++;
			var attributes = RollAttributes(number);
			PetRoleOf(role).Equips.Add(new JsonArray(id, 0, number, attributes.DeepClone(), 0));
			return Ok(new JsonArray(id, attributes));
		}, 1025);
	}
}
