// Stand-in for the game's server (not rebuilt): the pet home's store (PetStoreHouseUI): 1201 a pet of
// the bag goes into the store, 1202 a pet of the store back to the bag. The store holds as many pets
// as its building's level allows (data/petstore.json, pet_home.txt's store_buliding); the bag keeps one
// pet at least and nine at most; a pet at work, training or planting stays in the home.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode PetStoreData => Data.Of("petstore.json");

		const int PetInBag = 1, StoreBuilding = 1;

		static int PetsAt(RoleRec role, int position) => PetsOf(role).Count(p => (int)p[14] == position);

		static readonly bool petStoreActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int petId = r.Int();
			JsonNode pet = PetsOf(role).FirstOrDefault(p => (int)p[0] == petId);
			if (pet == null || (int)pet[14] != PetInBag) return Fail("宠物不在背包中");
			if (PetsAt(role, PetInBag) <= (int)PetStoreData["bagMin"]) return Fail("随身携带宠物数量不得少于" + PetStoreData["bagMin"]);
			int lv = PetHomeOf(role).Buildings.TryGetValue(StoreBuilding, out int l) ? l : 0;
			int room = (int?)PetStoreData["room"][lv.ToString()] ?? 0;
			if (PetsAt(role, PetInStore) >= room) return Fail("仓库已满，当前仓库只能存放" + room + "只宠物");
			pet[14] = PetInStore;
			return Ok("");
		}, 1201) && Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int petId = r.Int();
			JsonNode pet = HomePetOf(role, petId);
			if (pet == null) return Fail("宠物不在仓库中");
			if (PetBusy(PetFarmOf(role), petId)) return Fail("宠物正在家园中忙碌，尚不能携带");
			if (PetsAt(role, PetInBag) >= (int)PetStoreData["bagMax"]) return Fail("超过携带宠物上限，不能随身携带");
			pet[14] = PetInBag;
			return Ok("");
		}, 1202);
	}
}
