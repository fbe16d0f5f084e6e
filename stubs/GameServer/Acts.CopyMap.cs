// Stand-in for the game's server (not rebuilt): a player's own copy map (CopyMapUI), answered from
// the request's fields and data/copymap.json (each copy map's layers: map, entry and exit point,
// the battle of its NPC and that battle's monsters of battle.json; the wheel of awards that the last
// layer's win shows). 2854 makes the player's room, 2864 enters layer 1 (push 1012: the layers' maps,
// entry and exit points), 2872 moves in it, 2868 fights the layer's NPC (a story battle of
// Acts.Battle.cs, from 2868), 2865 goes down a layer, 2870 turns the wheel once, 2871 and 2856 leave.
// A role's vigor (a new role's from data/families.json), its entries of each copy map today (at most
// the data's "joins") and the resets of them are kept with the rooms, in memory, and sent in the login
// data ("placm"); entering takes the copy map's vigor (copymap.txt's column 11); 2877 buys vigor and
// 2876 resets a copy map's entries once they are used up, both for bound diamonds, as CopyMapUI takes
// them; 2867 fights the layer's random group, where it has one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		class CopyMapRoom
		{
			public int Num, Layer;
			public JsonNode Data;
		}

		static JsonNode CopyMapData => Data.Of("copymap.json");
		static readonly Dictionary<string, CopyMapRoom> copyMapRooms = new Dictionary<string, CopyMapRoom>();
		static int nextCopyMapRoom = 1;
		static readonly Random wheel = new Random();
		static readonly Dictionary<int, int> roleVigor = new Dictionary<int, int>();
		static readonly Dictionary<int, Dictionary<int, int>> copyMapJoins = new Dictionary<int, Dictionary<int, int>>(), copyMapResets = new Dictionary<int, Dictionary<int, int>>();

		static int VigorOf(RoleRec role) => roleVigor.TryGetValue(role.Id, out int v) ? v : (int)FamiliesData["copyMap"]["vigor"];
		static Dictionary<int, int> CountsOf(Dictionary<int, Dictionary<int, int>> counts, RoleRec role) => counts.TryGetValue(role.Id, out var c) ? c : counts[role.Id] = new Dictionary<int, int>();

		// placm: [vigor, its regeneration's start, [passed copy maps], [their passes], {copy map: entries today}, {copy map: resets left}]
		static JsonArray CopyMapPlacm(RoleRec role)
		{
			var joins = new JsonObject();
			foreach (var kv in CountsOf(copyMapJoins, role)) joins[kv.Key.ToString()] = kv.Value;
			var resets = new JsonObject();
			foreach (string num in CopyMapData["copyMaps"].AsObject().Select(kv => kv.Key))
				resets[num] = (int)CopyMapData["resets"] - CountsOf(copyMapResets, role).GetValueOrDefault(int.Parse(num));
			return new JsonArray(VigorOf(role), JavaTime(DateTimeOffset.Now), new JsonArray(), new JsonArray(), joins, resets);
		}

		static readonly bool copyMapActs = Register((r, sid) =>
		{
			if (RoleOf(sid) == null) return Fail(SessionLost);
			r.Utf(); r.Utf(); // the recruit flag, the password (a player's own room has none)
			int num = r.Int();
			r.Byte(); // the difficulty (the data file's layers serve both)
			JsonNode data = CopyMapData["copyMaps"][num.ToString()];
			if (data == null) return Fail("没有编号为" + num + "的副本");
			if (CountsOf(copyMapJoins, RoleOf(sid)).GetValueOrDefault(num) >= (int)CopyMapData["joins"]) return Fail("今日参加次数已用完");
			copyMapRooms[sid] = new CopyMapRoom { Num = num, Data = data };
			return Ok((nextCopyMapRoom++).ToString());
		}, 2854) && Register((r, sid) =>
		{
			if (!copyMapRooms.TryGetValue(sid, out var room)) return Fail("你不在副本房间中");
			if (TeamCopyNotReady(sid) is string notReady) return Fail(notReady);
			if (VigorOf(RoleOf(sid)) < (int)room.Data["vigor"]) return Fail("精力不足");
			var layers = room.Data["layers"].AsArray();
			room.Layer = 1;
			TakeVigor(RoleOf(sid), room.Data);
			var joined = CountsOf(copyMapJoins, RoleOf(sid));
			joined[room.Num] = joined.GetValueOrDefault(room.Num) + 1;
			var push = new JsonArray(Column(layers, "map"), Column(layers, "in"), Column(layers, "out"));
			PushServer.Push(sid, 1012, push.ToJsonString(Plain)); // PushAct.ACT_COPYMAP_INTO_CM
			TeamCopyEntered(sid, push.ToJsonString(Plain));
			return Ok("");
		}, 2864) && Register((r, sid) =>
		{
			if (!copyMapRooms.TryGetValue(sid, out var room) || room.Layer < 1) return Fail("你不在副本中");
			var layers = room.Data["layers"].AsArray();
			JsonNode layer = layers[room.Layer - 1];
			JsonArray func = room.Layer == layers.Count ? room.Data["wheel"].DeepClone().AsArray() : null;
			return StartFight(sid, 2, (int)layer["battle"], 2868, layer, func);
		}, 2868) && Register((r, sid) =>
		{
			if (!copyMapRooms.TryGetValue(sid, out var room) || room.Layer < 1) return Fail("你不在副本中");
			if (room.Layer >= room.Data["layers"].AsArray().Count) return Fail("已经是最后一层");
			room.Layer++;
			return Ok("");
		}, 2865) && Register((r, sid) =>
		{
			// [wheel slot 0-7, [the bag's goods that changed]]
			var role = RoleOf(sid);
			if (role == null || !copyMapRooms.TryGetValue(sid, out var room)) return Fail("你不在副本中");
			var slots = room.Data["wheel"].AsArray();
			int slot = wheel.Next(slots.Count);
			int[] award = ((string)slots[slot]).Split(',').Select(int.Parse).ToArray();
			return Ok(new JsonArray(slot, new JsonArray(new JsonArray(AddToBag(role, award[1], award[2], 1)))));
		}, 2870) && Register((r, sid) => copyMapRooms.ContainsKey(sid) ? Ok("") : Fail("你不在副本中"), 2871)
			&& Register((r, sid) => { TeamCopyLeft(sid); return copyMapRooms.Remove(sid) ? Ok("") : Fail("你不在副本房间中"); }, 2856)
			&& Register((r, sid) => copyMapRooms.TryGetValue(sid, out var room) && room.Layer > 0 ? Ok("") : Fail("你不在副本中"), 2872);

		// 2867: a random encounter on the copy map's layer: its random group of battle.json ("random"
		// of the layer, as copymap.txt's mapgroup gives the layer's enemies), fought as a random encounter
		static readonly bool copyMapRandom = Register((r, sid) =>
		{
			if (!copyMapRooms.TryGetValue(sid, out var room) || room.Layer < 1) return Fail("你不在副本中");
			JsonNode group = room.Data["layers"][room.Layer - 1]["random"];
			if (group == null) return Fail("这一层没有野怪");
			return StartFight(sid, 1, (int)group, 2867);
		}, 2867);

		// 2876: a copy map's entries start again, once used up, for the reset's diamonds
		static readonly bool copyMapReset = Register((r, sid) =>
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int num = r.Int();
			if (CopyMapData["copyMaps"][num.ToString()] == null) return Fail("没有编号为" + num + "的副本");
			var joins = CountsOf(copyMapJoins, role);
			var resets = CountsOf(copyMapResets, role);
			if (resets.GetValueOrDefault(num) >= (int)CopyMapData["resets"]) return Fail("重置次数已用完");
			if (joins.GetValueOrDefault(num) < (int)CopyMapData["joins"]) return Fail("还有参加次数，无需重置");
			if (!SpendBindDiamonds(role, (int)CopyMapData["resetCost"])) return Fail("钻石不足");
			joins[num] = 0;
			resets[num] = resets.GetValueOrDefault(num) + 1;
			return Ok("");
		}, 2876);

		// 2877: vigor for diamonds
		static readonly bool copyMapVigor = Register((r, sid) =>
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			if (!SpendBindDiamonds(role, (int)CopyMapData["vigor"]["cost"])) return Fail("钻石不足");
			roleVigor[role.Id] = VigorOf(role) + (int)CopyMapData["vigor"]["amount"];
			return Ok("");
		}, 2877);

		// CopyMapUI's purse for its reset and vigor: it wants the cost in diamonds and bound ones, and
		// takes it from the bound ones alone (Role.AddDiamondOfBind, which stops at 0).
		static bool SpendBindDiamonds(RoleRec role, int cost)
		{
			if (DiamondOf(role) + BindDiamondOf(role) < cost) return false;
			roleBindDiamonds[role.Id] = Math.Max(0, BindDiamondOf(role) - cost);
			return true;
		}

		// Entering takes the copy map's vigor, as the client does on push 1012 (down to 0, and a
		// result above the maximum kept at the maximum, GameTools.AddOrReduceCurValue).
		static void TakeVigor(RoleRec role, JsonNode copyMap) => roleVigor[role.Id] = Math.Clamp(VigorOf(role) - (int)copyMap["vigor"], 0, (int)CopyMapData["vigor"]["max"]);

		static JsonArray Column(JsonArray layers, string key) => new JsonArray(layers.Select(l => (JsonNode)(int)l[key]).ToArray());
	}
}
