// Stand-in for the game's server (not rebuilt): the pet home's buildings past the upgrade: the
// training and the work (PetWorkUI: 1209 a pet of the home goes to training, 1210 its experience once
// done, 1211 the training broken off; 1213 to work, 1214 its pay once done, 1215 broken off), the farm
// (PetFarmUI and its planting and land screens: 1220 a crop planted by a pet of the home, 1221 a ripe
// crop harvested for its crystal stuff and the home's points, 1222 a growing crop cleared, 1226 a crop
// opened for its crystal stuff) and the shop (PetHomeShopUI: 1207 goods for the home's points); in the
// login data's "homeland" the sciences' levels, the pets training and at work, the lands and the
// opened crops. A new role's home keeps a pet, at work since the role was made. From
// data/pethomebuildings.json (pet_home_train.txt's training, pet_home_work.txt's work, pet_farm.txt's lands and
// crops, pet_home.txt's points and shop, pet.txt's stars and talents); each role's home is kept in
// memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode PetHomeBuildingsData => Data.Of("pethomebuildings.json");

		class FarmLandRec
		{
			public int Crop, Pet;
			public long Begin, Over;
		}

		partial class PetFarmRec
		{
			public Dictionary<int, FarmLandRec> Lands = new Dictionary<int, FarmLandRec>();
			// opened crops and the times each was planted
			public Dictionary<int, int> Crops = new Dictionary<int, int>();
			// the sciences' levels (building number to level), and the pets at work with the end of it
			public Dictionary<int, int> Sciences = new Dictionary<int, int>();
			public Dictionary<int, long> Working = new Dictionary<int, long>();
			public Dictionary<int, long> Training = new Dictionary<int, long>();
		}

		static readonly Dictionary<int, PetFarmRec> petFarms = new Dictionary<int, PetFarmRec>();

		// A new role's home: its sciences, open lands, open crops, and the pets it keeps (in the store),
		// at work since now.
		static PetFarmRec PetFarmOf(RoleRec role)
		{
			if (petFarms.TryGetValue(role.Id, out var f)) return f;
			JsonNode n = PetHomeBuildingsData["newRole"];
			f = petFarms[role.Id] = new PetFarmRec();
			foreach (var sc in n["sciences"].AsObject()) f.Sciences[int.Parse(sc.Key)] = (int)sc.Value;
			foreach (JsonNode land in n["lands"].AsArray()) f.Lands[(int)land] = new FarmLandRec();
			foreach (JsonNode crop in n["crops"].AsArray()) f.Crops[(int)crop] = 0;
			foreach (JsonNode p in n["homePets"].AsArray())
			{
				// GivePet keeps an item number for the stone that a given pet brings; the home's pet brings
				// none to the bag, so the number goes back.
				int itemId = nextItemId;
				int id = (int)GivePet(role, (int)p["number"], (int)p["lv"])[0];
				nextItemId = itemId;
				PetsOf(role).First(x => (int)x[0] == id)[14] = PetInStore;
				if ((bool)p["atWork"]) f.Working[id] = JavaTime(DateTimeOffset.Now) + WorkMinutes(f) * 60000L;
			}
			return f;
		}

		const int PetInStore = 2, TrainBuilding = 2, WorkBuilding = 3;

		// The science of the building (train, work) at the home's level of it.
		static JsonNode ScienceOf(PetFarmRec f, string building, int number) =>
			PetHomeBuildingsData[building][f.Sciences.TryGetValue(number, out int lv) ? lv.ToString() : "0"];

		static JsonNode WorkScience(PetFarmRec f) => ScienceOf(f, "work", WorkBuilding);

		static int WorkMinutes(PetFarmRec f) => (int)WorkScience(f)["minutes"];

		// homeland[1]: [building, level] each science.
		static JsonArray HomeSciencesJson(RoleRec role) =>
			new JsonArray(PetFarmOf(role).Sciences.Select(s => (JsonNode)new JsonArray(s.Key, s.Value)).ToArray());

		// homeland[2] and [3]: [pet, end, start of its idling (none)] each pet training, at work.
		static JsonArray HomeTrainJson(RoleRec role) =>
			new JsonArray(PetFarmOf(role).Training.Select(w => (JsonNode)new JsonArray(w.Key, w.Value, 0L)).ToArray());

		static JsonArray HomeWorkJson(RoleRec role) =>
			new JsonArray(PetFarmOf(role).Working.Select(w => (JsonNode)new JsonArray(w.Key, w.Value, 0L)).ToArray());

		// homeland[5]: [land, crop, pet, begin, over, watered, water begin, water over, weeded, weed
		// begin, weed over, disinfected, disinfect begin, disinfect over] a planted land, [land] an empty
		// one.
		static JsonArray FarmLandsJson(RoleRec role) =>
			new JsonArray(PetFarmOf(role).Lands.Select(l => (JsonNode)(l.Value.Crop == 0 ? new JsonArray(l.Key)
				: new JsonArray(l.Key, l.Value.Crop, l.Value.Pet, l.Value.Begin, l.Value.Over, LandWatered(role, l.Key), l.Value.Begin, l.Value.Over, 0, -1L, -1L, 0, -1L, -1L))).ToArray());

		// homeland[6]: [crop, planted times] each opened crop.
		static JsonArray FarmCropsJson(RoleRec role) =>
			new JsonArray(PetFarmOf(role).Crops.Select(c => (JsonNode)new JsonArray(c.Key, c.Value)).ToArray());

		// The pets that the home keeps join the role's pets as the home is made.
		static readonly bool petFarmData = AddRoleData((role, json) =>
		{
			PetFarmOf(role);
			json["pet"] = PetsOf(role).DeepClone();
		});

		static JsonNode CropOf(int crop) => PetHomeBuildingsData["crops"][crop.ToString()];

		static bool PetBusy(PetFarmRec f, int petId) =>
			f.Working.ContainsKey(petId) || f.Training.ContainsKey(petId) || f.Lands.Values.Any(l => l.Crop != 0 && l.Pet == petId)
			|| f.Exploring.Values.Any(t => t.Pets.Contains(petId));

		static JsonNode HomePetOf(RoleRec role, int petId)
		{
			JsonNode pet = PetsOf(role).FirstOrDefault(p => (int)p[0] == petId);
			return pet != null && (int)pet[14] == PetInStore ? pet : null;
		}

		// A free pet of the home starts in the building (its room by the building's level, its time by
		// the science) and is kept in the list of the building's pets.
		static byte[] PetToBuilding(WireReader r, string sid, string building, int number, Func<PetFarmRec, Dictionary<int, long>> list)
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var f = PetFarmOf(role);
			JsonNode pet = HomePetOf(role, r.Int());
			if (pet == null) return Fail("只有家园中的宠物才能进入");
			int petId = (int)pet[0];
			if (PetBusy(f, petId)) return Fail("该宠物正忙");
			int buildingLv = PetHomeOf(role).Buildings.TryGetValue(number, out int lv) ? lv : 0;
			JsonNode room = PetHomeBuildingsData[building + "Room"][buildingLv.ToString()];
			if (room == null || list(f).Count >= (int)room) return Fail("无空闲位置");
			list(f)[petId] = JavaTime(DateTimeOffset.Now) + (int)ScienceOf(f, building, number)["minutes"] * 60000L;
			return Ok("");
		}

		// 1209 to training, 1213 to work.
		static readonly bool petWorkActs = Register((r, sid) => PetToBuilding(r, sid, "train", TrainBuilding, f => f.Training), 1209)
			&& Register((r, sid) => PetToBuilding(r, sid, "work", WorkBuilding, f => f.Working), 1213) && Register((r, sid) =>
		{
			// 1210 the experience of a training that is done: the train science's with the pet's talent
			// (pet.txt's talentSkill), into the pet's experience (a pet at or over the role's level
			// doesn't rise).
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var f = PetFarmOf(role);
			JsonNode pet = HomePetOf(role, r.Int());
			if (pet == null || !f.Training.TryGetValue((int)pet[0], out long end)) return Fail("该宠物没有在训练");
			if (JavaTime(DateTimeOffset.Now) < end) return Fail("训练尚未结束");
			JsonNode science = ScienceOf(f, "train", TrainBuilding);
			f.Training.Remove((int)pet[0]);
			int exp = (int)science["exp"] * (int)science["efficiency"] / 100;
			pet[4] = (int)pet[4] + exp + exp * (int)PetHomeBuildingsData["trainTalent"][((int)pet[1]).ToString()] / 100;
			PetHomeOf(role).Score += (int)PetHomeBuildingsData["trainScore"];
			return Ok("");
		}, 1210) && Register((r, sid) =>
		{
			// 1211 the training broken off: no experience.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var f = PetFarmOf(role);
			JsonNode pet = HomePetOf(role, r.Int());
			if (pet == null || !f.Training.Remove((int)pet[0])) return Fail("该宠物没有在训练");
			return Ok("");
		}, 1211) && Register((r, sid) =>
		{
			// 1214 the pay of a work that is done: the work science's money, by the pet's stars and level.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var f = PetFarmOf(role);
			JsonNode pet = HomePetOf(role, r.Int());
			if (pet == null || !f.Working.TryGetValue((int)pet[0], out long end)) return Fail("该宠物没有在打工");
			if (JavaTime(DateTimeOffset.Now) < end) return Fail("打工尚未结束");
			JsonNode science = WorkScience(f);
			int stars = (int)PetHomeBuildingsData["stars"][((int)pet[1]).ToString()];
			int pay = (int)science["money"] * (stars * 10 + 100) * ((int)science["efficiency"] * (int)pet[5] + 100) / 10000;
			f.Working.Remove((int)pet[0]);
			roleMoney[role.Id] = MoneyOf(role) + pay;
			PetHomeOf(role).Score += (int)PetHomeBuildingsData["workScore"];
			return Ok("");
		}, 1214) && Register((r, sid) =>
		{
			// 1215 the work broken off: no pay.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var f = PetFarmOf(role);
			JsonNode pet = HomePetOf(role, r.Int());
			if (pet == null || !f.Working.Remove((int)pet[0])) return Fail("该宠物没有在打工");
			return Ok("");
		}, 1215);

		// 1220 plant: the land, the crop, the pet.
		static readonly bool petFarmActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var f = PetFarmOf(role);
			int landNum = r.Int(), cropNum = r.Int(), petId = r.Int();
			if (!f.Lands.TryGetValue(landNum, out var land)) return Fail("此块农田尚未开启");
			if (land.Crop != 0) return Fail("这块农田已种有作物");
			JsonNode crop = CropOf(cropNum);
			if (crop == null || !f.Crops.TryGetValue(cropNum, out int planted)) return Fail("该作物尚未解锁");
			int daily = (int)crop["daily"];
			if (daily != -1 && planted >= daily) return Fail("今日种植次数已用完");
			if (HomePetOf(role, petId) == null) return Fail("只有家园中的宠物才能种植");
			if (PetBusy(f, petId)) return Fail("该宠物正忙");
			long now = JavaTime(DateTimeOffset.Now);
			f.Crops[cropNum] = planted + 1;
			land.Crop = cropNum;
			land.Pet = petId;
			land.Begin = now;
			land.Over = now + (int)crop["minutes"] * 60000L;
			return Ok("");
		}, 1220) && Register((r, sid) =>
		{
			// 1221 harvest: the land and the way (1 when ripe, 2 at once for diamonds).
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var f = PetFarmOf(role);
			int landNum = r.Int(), way = r.Byte();
			if (!f.Lands.TryGetValue(landNum, out var land) || land.Crop == 0) return Fail("这块农田没有作物");
			long now = JavaTime(DateTimeOffset.Now);
			if (way == 1 && now < land.Over) return Fail("作物尚未成熟");
			if (way == 2)
			{
				int cost = (int)Math.Ceiling((land.Over - now) / 60000.0);
				if (DiamondOf(role) < cost) return Fail("钻石不足");
				roleDiamonds[role.Id] = DiamondOf(role) - cost;
			}
			var h = PetHomeOf(role);
			h.Assets += (int)CropOf(land.Crop)["assets"];
			h.Score += (int)PetHomeBuildingsData["harvestScore"];
			f.Lands[landNum] = new FarmLandRec();
			return Ok("");
		}, 1221) && Register((r, sid) =>
		{
			// 1222 clear: the land; its pet is free again.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var f = PetFarmOf(role);
			int landNum = r.Int();
			if (!f.Lands.TryGetValue(landNum, out var land) || land.Crop == 0) return Fail("这块农田没有作物");
			f.Lands[landNum] = new FarmLandRec();
			return Ok("");
		}, 1222) && Register((r, sid) =>
		{
			// 1226 open a crop: its crystal stuff, the crop before it opened first.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var f = PetFarmOf(role);
			int cropNum = r.Int();
			JsonNode crop = CropOf(cropNum);
			if (crop == null) return Fail("没有这种作物");
			if (f.Crops.ContainsKey(cropNum)) return Fail("该作物已解锁");
			if (cropNum > 1 && !f.Crops.ContainsKey(cropNum - 1)) return Fail("请先解锁前一种作物");
			var h = PetHomeOf(role);
			int cost = (int)crop["openCost"];
			if (h.Assets < cost) return Fail("[e30c0c]水晶资材[ffffff]不足");
			h.Assets -= cost;
			f.Crops[cropNum] = 0;
			return Ok("");
		}, 1226) && Register((r, sid) =>
		{
			// 1207 the home's shop: a row of pet_home.txt's shop for its home points, into the bag.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			JsonNode row = PetHomeBuildingsData["shop"][r.Int().ToString()];
			if (row == null) return Fail("没有这种物品");
			var h = PetHomeOf(role);
			if (h.Score < (int)row["score"]) return Fail("家园积分不够哦~");
			h.Score -= (int)row["score"];
			return Ok(new JsonArray(AddToBag(role, (int)row["type"], (int)row["num"], 1)));
		}, 1207);
	}
}
