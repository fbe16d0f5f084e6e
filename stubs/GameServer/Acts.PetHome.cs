// Stand-in for the game's server (not rebuilt): the role's pet home in the login data ("homeland":
// its buildings' levels, none of its pets at work; "plahl": its crystal stuff, points and score) and
// the building upgrade of PetHomeUpgradeUI (act 1203) and the science upgrade of PetWorkUI (1204), from
// data/pethome.json (pet_home.txt's store_buliding and work_buliding, pet_home_train.txt's and
// pet_home_explore.txt's buildings: each level's role level and crystal stuff; their sciences: each
// level's building level and crystal stuff). Each role's home is kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode PetHomeData => Data.Of("pethome.json");

		class PetHomeRec
		{
			public Dictionary<int, int> Buildings = new Dictionary<int, int>();
			public int Assets, Score;
		}

		static readonly Dictionary<int, PetHomeRec> petHomes = new Dictionary<int, PetHomeRec>();

		static PetHomeRec PetHomeOf(RoleRec role)
		{
			if (petHomes.TryGetValue(role.Id, out var h)) return h;
			JsonNode n = PetHomeData["newRole"];
			h = petHomes[role.Id] = new PetHomeRec { Assets = (int)n["assets"] };
			foreach (var b in n["buildings"].AsObject()) h.Buildings[int.Parse(b.Key)] = (int)b.Value;
			return h;
		}

		// homeland: [[[building, level]...], [[science, level]...], training, working, exploring, farm
		// lands, crops, logs]; plahl: [crystal stuff, produce points, action points, score, workshop
		// goods, sold goods, workshop opens, the two points' last times].
		static readonly bool petHomeData = AddRoleData((role, json) =>
		{
			var h = PetHomeOf(role);
			json["homeland"] = new JsonArray(new JsonArray(h.Buildings.Select(b => (JsonNode)new JsonArray(b.Key, b.Value)).ToArray()),
				HomeSciencesJson(role), HomeTrainJson(role), HomeWorkJson(role), HomeExploreJson(role), FarmLandsJson(role), FarmCropsJson(role), new JsonArray());
			long now = JavaTime(DateTimeOffset.Now);
			var w = WorkshopOf(role);
			json["plahl"] = new JsonArray(h.Assets, w.Points, HomeActionOf(role), h.Score, WorkshopGoodsJson(), WorkshopSoldJson(role), w.Opens, w.PointsSince, now);
		});

		// 1203 a building one level up: its crystal stuff, when the role's level allows.
		static readonly bool petHomeActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var h = PetHomeOf(role);
			int building = r.Int();
			var levels = PetHomeData["levels"][building.ToString()]?.AsArray();
			if (levels == null) return Fail("该建筑不能升级");
			int lv = h.Buildings.TryGetValue(building, out int l) ? l : 0;
			// [level, role level, crystal stuff]
			JsonNode next = levels.FirstOrDefault(x => (int)x[0] == lv + 1);
			if (next == null) return Fail("建筑已升至最高等级");
			if (LevelOf(role).lv < (int)next[1]) return Fail("主角等级不满足升级条件");
			if (h.Assets < (int)next[2]) return Fail("[e30c0c]水晶资材[ffffff]数量不满足升级条件");
			h.Assets -= (int)next[2];
			h.Buildings[building] = lv + 1;
			h.Score += (int)PetHomeData["buildingScore"];
			return Ok("");
		}, 1203);

		// 1204 a building's science (PetWorkUI: training 2, work 3, explore 4) one level up: its crystal
		// stuff, when the building's level allows ([level, building level, crystal stuff]).
		static readonly bool petHomeScienceActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var h = PetHomeOf(role);
			var sciences = PetFarmOf(role).Sciences;
			int building = r.Int();
			int lv = sciences.TryGetValue(building, out int l) ? l : 0;
			JsonNode next = PetHomeData["sciences"][building.ToString()]?.AsArray().FirstOrDefault(x => (int)x[0] == lv + 1);
			if (next == null) return Fail("该科技不能提升");
			if ((h.Buildings.TryGetValue(building, out int b) ? b : 0) < (int)next[1]) return Fail("建筑的等级不满足提升条件");
			if (h.Assets < (int)next[2]) return Fail("水晶资材不足");
			h.Assets -= (int)next[2];
			sciences[building] = lv + 1;
			return Ok("");
		}, 1204);
	}
}
