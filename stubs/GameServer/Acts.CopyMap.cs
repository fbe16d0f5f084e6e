// Stand-in for the game's server (not rebuilt): a player's own copy map (CopyMapUI), answered from
// the request's fields and data/copymap.json (each copy map's layers: map, entry and exit point,
// the battle of its NPC and that battle's monsters of battle.json; the wheel of awards that the last
// layer's win shows). 2854 makes the player's room, 2864 enters layer 1 (push 1012: the layers' maps,
// entry and exit points), 2872 moves in it, 2868 fights the layer's NPC (a story battle of
// Acts.Battle.cs, from 2868), 2865 goes down a layer, 2870 turns the wheel once, 2871 and 2856 leave.
// Rooms are kept in memory.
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
			public int Layer;
			public JsonNode Data;
		}

		static JsonNode CopyMapData => Data.Of("copymap.json");
		static readonly Dictionary<string, CopyMapRoom> copyMapRooms = new Dictionary<string, CopyMapRoom>();
		static int nextCopyMapRoom = 1;
		static readonly Random wheel = new Random();

		static readonly bool copyMapActs = Register((r, sid) =>
		{
			if (RoleOf(sid) == null) return Fail(SessionLost);
			r.Utf(); r.Utf(); // the recruit flag, the password (a player's own room has none)
			int num = r.Int();
			r.Byte(); // the difficulty (the data file's layers serve both)
			JsonNode data = CopyMapData["copyMaps"][num.ToString()];
			if (data == null) return Fail("没有编号为" + num + "的副本");
			copyMapRooms[sid] = new CopyMapRoom { Data = data };
			return Ok((nextCopyMapRoom++).ToString());
		}, 2854) && Register((r, sid) =>
		{
			if (!copyMapRooms.TryGetValue(sid, out var room)) return Fail("你不在副本房间中");
			var layers = room.Data["layers"].AsArray();
			room.Layer = 1;
			var push = new JsonArray(Column(layers, "map"), Column(layers, "in"), Column(layers, "out"));
			PushServer.Push(sid, 1012, push.ToJsonString(Plain)); // PushAct.ACT_COPYMAP_INTO_CM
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
			&& Register((r, sid) => copyMapRooms.Remove(sid) ? Ok("") : Fail("你不在副本房间中"), 2856)
			&& Register((r, sid) => copyMapRooms.TryGetValue(sid, out var room) && room.Layer > 0 ? Ok("") : Fail("你不在副本中"), 2872);

		static JsonArray Column(JsonArray layers, string key) => new JsonArray(layers.Select(l => (JsonNode)(int)l[key]).ToArray());
	}
}
