// Stand-in for the game's server (not rebuilt): the pet home's friends. PetHomeFriendListUI asks
// which friends' homes want a hand (act 1230) and goes into one (1208: the friend's home in the login
// data's "homeland" layout, with its pets); in it (FriendPetHome) the visitor wakes an idling pet of
// the friend at the farm (1223), at work (1216) or training (1212), or weeds or sprays a land of the
// friend's farm (1229), each for the home's action points and points; at home the role waters its own
// growing crop (1228). The role's action points (the login data's "plahl") grow back with time. The
// friends' homes are the players' of data/social.json that data/pethomefriends.json holds (their
// times counted from the first look at them); pet_home.txt's homeoperateactionvaluedata and
// pethome_score give the costs and points. Each home and role's points are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode PetHomeFriendsData => Data.Of("pethomefriends.json");

		class FriendLandRec
		{
			public int Crop, Pet;
			public long Begin, Over, WeedBegin, WeedOver, DisinfectBegin, DisinfectOver;
			public bool Weeded, Disinfected;
		}

		class FriendHomeRec
		{
			public JsonNode Data;
			public Dictionary<int, FriendLandRec> Lands = new Dictionary<int, FriendLandRec>();
			// the pets at work and training: [pet, end, the start of its idling]
			public Dictionary<int, long[]> Working = new Dictionary<int, long[]>(), Training = new Dictionary<int, long[]>();
		}

		static readonly Dictionary<int, FriendHomeRec> friendHomes = new Dictionary<int, FriendHomeRec>();

		// Role id → [action points, the time they were counted].
		static readonly Dictionary<int, long[]> homeActions = new Dictionary<int, long[]>();

		// Role id → land → the planting (its begin) that was watered.
		static readonly Dictionary<int, Dictionary<int, long>> wateredLands = new Dictionary<int, Dictionary<int, long>>();

		static long Minutes(long now, JsonNode minutes) => now + (long)((double)minutes * 60000);

		// The home of a player in the data file, made at the first look: its lands and pets' times from then.
		static FriendHomeRec FriendHomeOf(int playerId)
		{
			if (friendHomes.TryGetValue(playerId, out var h)) return h;
			JsonNode n = PetHomeFriendsData["homes"][playerId.ToString()];
			if (n == null) return null;
			long now = JavaTime(DateTimeOffset.Now);
			h = friendHomes[playerId] = new FriendHomeRec { Data = n };
			foreach (JsonNode l in n["lands"].AsArray())
				h.Lands[(int)l["land"]] = new FriendLandRec { Crop = (int)l["crop"], Pet = (int)l["pet"], Begin = now, Over = Minutes(now, l["minutes"]),
					WeedBegin = Minutes(now, l["weed"][0]), WeedOver = Minutes(now, l["weed"][1]),
					DisinfectBegin = Minutes(now, l["disinfect"][0]), DisinfectOver = Minutes(now, l["disinfect"][1]) };
			foreach (JsonNode w in n["working"].AsArray()) h.Working[(int)w[0]] = new[] { Minutes(now, w[1]), Minutes(now, w[2]) };
			foreach (JsonNode w in n["training"].AsArray()) h.Training[(int)w[0]] = new[] { Minutes(now, w[1]), Minutes(now, w[2]) };
			return h;
		}

		// The action points now: the stored ones and what came back since (pet_home's rule: 5 each 30 seconds, to 200).
		static int HomeActionOf(RoleRec role)
		{
			long now = JavaTime(DateTimeOffset.Now);
			JsonNode rule = PetHomeFriendsData["action"];
			if (!homeActions.TryGetValue(role.Id, out var a)) a = homeActions[role.Id] = new[] { (long)rule["newRole"], now };
			long back = (now - a[1]) / (long)rule["everyMs"];
			a[0] = Math.Min((long)rule["max"], a[0] + back * (long)rule["add"]);
			a[1] += back * (long)rule["everyMs"];
			return (int)a[0];
		}

		static int ActionCost(int operate) => (int)PetHomeFriendsData["costs"][operate.ToString()];

		static int HomeScore(string operate) => (int)PetHomeFriendsData["scores"][operate];

		// The operation's action points off and the home's points on, when the role has them.
		static byte[] PayHomeAction(RoleRec role, int operate, string score)
		{
			if (HomeActionOf(role) < ActionCost(operate)) return Fail("行动力不足");
			homeActions[role.Id][0] -= ActionCost(operate);
			PetHomeOf(role).Score += HomeScore(score);
			return Ok("");
		}

		static bool WantsHand(FriendHomeRec h, long now) =>
			h.Lands.Values.Any(l => LandDebuff(l, now) != 0) || h.Working.Values.Concat(h.Training.Values).Any(w => w[1] <= now && now < w[0]);

		// 1 weeds, 2 pests: the land's window that is on and not yet done; 0 none.
		static int LandDebuff(FriendLandRec l, long now) =>
			!l.Weeded && l.WeedBegin <= now && now < l.WeedOver ? 1 : !l.Disinfected && l.DisinfectBegin <= now && now < l.DisinfectOver ? 2 : 0;

		// homeland[5] of a friend's land: [land, crop, pet, begin, over, watered, water begin, water over,
		// weeded, weed begin, weed over, disinfected, disinfect begin, disinfect over].
		static JsonNode FriendLandJson(KeyValuePair<int, FriendLandRec> l) => new JsonArray(l.Key, l.Value.Crop, l.Value.Pet, l.Value.Begin, l.Value.Over,
			1, -1L, -1L, l.Value.Weeded ? 1 : 0, l.Value.WeedBegin, l.Value.WeedOver, l.Value.Disinfected ? 1 : 0, l.Value.DisinfectBegin, l.Value.DisinfectOver);

		static JsonArray FriendPetsJson(Dictionary<int, long[]> pets) =>
			new JsonArray(pets.Select(w => (JsonNode)new JsonArray(w.Key, w.Value[0], w.Value[1])).ToArray());

		// The friend's home that the role goes into: its player must be the role's friend.
		static FriendHomeRec VisitedHome(RoleRec role, int friendId) =>
			FriendsOf(role.Id).TryGetValue(friendId, out int type) && type == 1 ? FriendHomeOf(friendId) : null;

		static readonly bool petHomeFriendActs = Register((r, sid) =>
		{
			// 1230 the friends whose homes want a hand.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			long now = JavaTime(DateTimeOffset.Now);
			return Ok(new JsonArray(FriendsOf(role.Id).Where(f => f.Value == 1 && FriendHomeOf(f.Key) is FriendHomeRec h && WantsHand(h, now))
				.Select(f => (JsonNode)f.Key).ToArray()));
		}, 1230) && Register((r, sid) =>
		{
			// 1208 a friend's home: [buildings, sciences, training, work, explore, lands, crops, pets]; [] not open.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int friendId = r.Int();
			if (!FriendsOf(role.Id).TryGetValue(friendId, out int type) || type != 1) return Fail("对方不是你的好友");
			var h = FriendHomeOf(friendId);
			if (h == null) return Ok(new JsonArray());
			return Ok(new JsonArray(h.Data["buildings"].DeepClone(), h.Data["sciences"].DeepClone(), FriendPetsJson(h.Training), FriendPetsJson(h.Working),
				new JsonArray(), new JsonArray(h.Lands.Select(FriendLandJson).ToArray()), h.Data["crops"].DeepClone(), h.Data["pets"].DeepClone()));
		}, 1208) && new[] { 1223, 1216, 1212 }.All(act => Register((r, sid) =>
		{
			// 1223, 1216, 1212 wake the friend's idling pet at the farm, at work, training: the friend, the pet.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var h = VisitedHome(role, r.Int());
			int petId = r.Int();
			if (h == null) return Fail("对方不是你的好友");
			long now = JavaTime(DateTimeOffset.Now);
			long[] busy = act == 1216 ? h.Working.GetValueOrDefault(petId) : act == 1212 ? h.Training.GetValueOrDefault(petId) : null;
			FriendLandRec land = act == 1223 ? h.Lands.Values.FirstOrDefault(l => l.Pet == petId && now < l.Over) : null;
			if (busy == null && land == null) return Fail("该宠物不在这里");
			if (busy != null && (now < busy[1] || now >= busy[0])) return Fail("该宠物没有偷懒");
			byte[] paid = PayHomeAction(role, 1, "wake");
			if (busy != null && paid[0] == 1) busy[1] = Minutes(now, PetHomeFriendsData["lazeAfter"]);
			return paid;
		}, act)) && Register((r, sid) =>
		{
			// 1229 a hand in the friend's farm: the friend, the land, 1 weeds or 2 pests.
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var h = VisitedHome(role, r.Int());
			int landNum = r.Int(), kind = r.Byte();
			if (h == null) return Fail("对方不是你的好友");
			if (!h.Lands.TryGetValue(landNum, out var land) || LandDebuff(land, JavaTime(DateTimeOffset.Now)) != kind)
				return Fail(kind == 1 ? "这块农田没有杂草" : "这块农田没有虫害");
			byte[] paid = PayHomeAction(role, kind == 1 ? 2 : 3, "help");
			if (paid[0] == 1 && kind == 1) land.Weeded = true;
			else if (paid[0] == 1) land.Disinfected = true;
			return paid;
		}, 1229) && Register((r, sid) =>
		{
			// 1228 water the role's own growing crop, while it is dry (from its planting to ripe).
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int landNum = r.Int();
			if (!PetFarmOf(role).Lands.TryGetValue(landNum, out var land) || land.Crop == 0) return Fail("这块农田没有作物");
			if (LandWatered(role, landNum) == 1 || JavaTime(DateTimeOffset.Now) >= land.Over) return Fail("这块农田不需要浇水");
			byte[] paid = PayHomeAction(role, 4, "water");
			if (paid[0] == 1) (wateredLands.TryGetValue(role.Id, out var w) ? w : wateredLands[role.Id] = new Dictionary<int, long>())[landNum] = land.Begin;
			return paid;
		}, 1228);

		// homeland[5]'s watered: 1 when this planting of the land was watered.
		static int LandWatered(RoleRec role, int landNum) =>
			wateredLands.TryGetValue(role.Id, out var w) && w.TryGetValue(landNum, out long begin) && PetFarmOf(role).Lands[landNum].Begin == begin ? 1 : 0;
	}
}
