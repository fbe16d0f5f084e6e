// Stand-in for the game's server (not rebuilt): the rooms of the free arena and of the team copy map.
// The free arena (AthleticsRandomUI, its other acts in Acts.Arena.cs): 2761 takes a role into a room
// (its password; the seat the client picks too: the first free one on the side with fewer, the
// left on a tie), 2763 lets the owner put a member out, 2766 moves a member to a free seat, 2767
// starts the room's battle once all are ready and both sides hold someone: each member fights the
// other side's members (a battle of Acts.Battle.cs, type 3, the others fighting as the stand-in's
// player stats). Pushes to the others in the room: 756 joined, 758 put out, 761 moved.
// The team copy map (CopyMapUI as screen 1802; data/teamcopy.json: its copy maps' layers, as
// copymap.json's): 2878 makes a room (up to five), 2861 lists the rooms a page of seven, 2863 gives a
// room's members, 2855 takes a role in (push 1001), 2857 puts one out (2883), 2858/2859 get ready and
// cancel (1004/1005), 2869 sets the password (2888), 2873 reminds the members not ready and 2874
// recruits in the world channel (the chat's push 151); the copy map's own acts (Acts.CopyMap.cs) enter
// it for the whole room once all are ready (1012 to each) and leave the room (1002 to the others, the
// next member owning it). Kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode TeamCopyData => Data.Of("teamcopy.json");
		static int RoleLv(RoleRec role) => LevelOf(role).lv;

		// The free arena's seats, room number → the role id on each of the ten seats (0-4 left, 5-9 right).
		static readonly Dictionary<int, int[]> arenaSeats = new Dictionary<int, int[]>();

		static int[] SeatsOf(ArenaRoom room)
		{
			if (!arenaSeats.TryGetValue(room.Num, out var seats)) seats = arenaSeats[room.Num] = new int[10];
			for (int i = 0; i < seats.Length; i++)
				if (!room.Members.Any(m => m.Id == seats[i])) seats[i] = 0;
			foreach (var m in room.Members.Where(m => !seats.Contains(m.Id)))
				seats[FreeSeat(seats)] = m.Id;
			return seats;
		}

		// The first free seat on the side with fewer members, the left on a tie; -1 when that side is full.
		static int FreeSeat(int[] seats)
		{
			int left = seats.Take(5).Count(id => id > 0), right = seats.Skip(5).Count(id => id > 0);
			int from = left <= right ? 0 : 5;
			for (int i = from; i < from + 5; i++)
				if (seats[i] == 0) return i;
			return -1;
		}

		static void PushToArenaRoom(ArenaRoom room, int except, short act, string text)
		{
			foreach (var m in room.Members.Where(m => m.Id != except).ToList()) PushToRole(m.Id, act, text);
		}

		static byte[] ArenaRoomMore(WireReader r, string sid, int act)
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var mine = ArenaRoomOf(role);
			switch (act)
			{
				case 2761:
				{
					int num = r.Int();
					string password = r.Utf();
					if (mine != null) return Fail("你已经在房间中");
					if (!arenaRooms.TryGetValue(num, out var room)) return Fail("房间不存在");
					if (!string.IsNullOrEmpty(room.Password) && room.Password != password) return Fail("房间密码错误");
					var seats = SeatsOf(room);
					int seat = FreeSeat(seats);
					if (seat < 0) return Fail("房间已满");
					// [the ten seats: [id, name, lv, role number, ready 1/0] or null (the joiner's too), the owner's seat]
					var list = new JsonArray(seats.Select(id => id == 0 ? null : (JsonNode)ArenaSeatRow(room, room.Members.First(m => m.Id == id))).ToArray());
					int owner = Array.IndexOf(seats, room.Members[0].Id);
					PushToArenaRoom(room, role.Id, 756, new JsonArray(role.Id, role.Name, RoleLv(role), role.Number).ToJsonString(Plain));
					room.Members.Add(role);
					seats[seat] = role.Id;
					return Ok(new JsonArray(list, owner));
				}
				case 2763:
				{
					int id = r.Int();
					if (mine == null || mine.Members[0].Id != role.Id) return Fail("只有房主可以请人离开");
					var leaving = mine.Members.FirstOrDefault(m => m.Id == id && m.Id != role.Id);
					if (leaving == null) return Fail("该玩家不在房间中");
					PushToArenaRoom(mine, role.Id, 758, id.ToString());
					mine.Members.Remove(leaving);
					mine.Ready.Remove(id);
					return Ok("");
				}
				case 2766:
				{
					int pos = r.Byte();
					if (mine == null) return Fail("你不在房间中");
					var seats = SeatsOf(mine);
					if (pos > 9 || seats[pos] != 0) return Fail("该位置已有人");
					if (mine.Members[0].Id != role.Id && mine.Ready.Contains(role.Id)) return Fail("准备中不能换位置");
					seats[Array.IndexOf(seats, role.Id)] = 0;
					seats[pos] = role.Id;
					PushToArenaRoom(mine, role.Id, 761, new JsonArray(role.Id, pos).ToJsonString(Plain));
					return Ok("");
				}
				default: // 2767
				{
					if (mine == null || mine.Members[0].Id != role.Id) return Fail("只有房主可以开始战斗");
					if (mine.Members.Any(m => !mine.Ready.Contains(m.Id))) return Fail("还有玩家没有准备");
					var seats = SeatsOf(mine);
					var left = seats.Take(5).Where(id => id > 0).ToList();
					var right = seats.Skip(5).Where(id => id > 0).ToList();
					if (left.Count == 0 || right.Count == 0) return Fail("双方都至少需要一名玩家");
					foreach (var m in mine.Members.ToList())
					{
						string memberSid = inWorld.FirstOrDefault(kv => kv.Value.Id == m.Id).Key;
						var foes = (left.Contains(m.Id) ? right : left).Select(id => mine.Members.First(x => x.Id == id)).ToList();
						if (memberSid != null) StartArenaFight(memberSid, m, foes);
					}
					// The room's members are ready again only when they say so (the client's own BattleOverSetNoPrefare).
					mine.Ready.RemoveWhere(id => id != mine.Members[0].Id);
					return Ok("");
				}
			}
		}

		static JsonArray ArenaSeatRow(ArenaRoom room, RoleRec m) => new JsonArray(m.Id, m.Name, RoleLv(m), m.Number, room.Ready.Contains(m.Id) ? 1 : 0);

		// A role as a fighter: the new role's HP/MP and the stand-in's player attack and defence (battle.json "player").
		static Fighter PlayerFighter(RoleRec role, int id, bool friend)
		{
			JsonNode p = BattleData["player"], nr = Data.Root["newRole"];
			return new Fighter { Id = id, PlayerId = role.Id, Num = role.Number, Friend = friend, Hp = (int)nr["hp"], HpMax = (int)nr["hp"],
				Mp = (int)nr["mp"], MpMax = (int)nr["mp"], Atk = (int)p["atk"], Def = (int)p["def"] };
		}

		// The arena's battle of one member: the member against the other side (push 901, type 3).
		static void StartArenaFight(string sid, RoleRec me, List<RoleRec> foes)
		{
			if (fights.Values.Any(f => f.Sid == sid)) return;
			int profType = (int)BattleData["player"]["profType"];
			var fight = new Fight { Id = nextFightId++, Sid = sid, Type = 3, Num = 0, From = 2767 };
			var player = PlayerFighter(me, me.Id, true);
			foreach (JsonNode s in FriendsData["newRoleSkills"].AsArray()) player.Skills[(int)s[0]] = (int)s[1];
			fight.Roles.Add(player);
			var records = new JsonArray(Record(player, me.Name, RoleLv(me), 1, profType));
			var enemyIds = new List<int>();
			foreach (var foe in foes)
			{
				var f = PlayerFighter(foe, foe.Id, false);
				fight.Roles.Add(f);
				enemyIds.Add(f.Id);
				records.Add(Record(f, foe.Name, RoleLv(foe), 1, profType));
			}
			fights[fight.Id] = fight;
			var push = new JsonObject
			{
				["21"] = records, ["22"] = Team(new[] { player.Id }), ["23"] = Team(enemyIds.ToArray()), ["24"] = fight.Id,
				["25"] = (int)TeamCopyData["arenaField"], ["27"] = 3, ["29"] = 0, ["47"] = new JsonArray(1, 1, 1, 1, 0, 1),
				["56"] = new JsonArray(1, 1, 1, 1, 0, 1), ["57"] = 0,
			};
			PushServer.Push(sid, 901, push.ToJsonString(Plain));
		}

		static readonly bool arenaRoomMoreActs = new[] { 2761, 2763, 2766, 2767 }.All(act => Register((r, sid) => ArenaRoomMore(r, sid, act), act));

		class TeamCopyRoom
		{
			public int Num, CopyMap, Level;
			public string Password = "";
			public RoleRec[] Seats = new RoleRec[5];
			public int Owner;
			public HashSet<int> Ready = new HashSet<int>();
			public bool Doing;
			public IEnumerable<RoleRec> Members => Seats.Where(m => m != null);
		}

		static readonly Dictionary<int, TeamCopyRoom> teamCopyRooms = new Dictionary<int, TeamCopyRoom>();
		static int nextTeamCopyRoom = 1;

		static TeamCopyRoom TeamCopyRoomOf(RoleRec role) => teamCopyRooms.Values.FirstOrDefault(x => x.Members.Any(m => m.Id == role.Id));

		static string SidOfRole(int roleId) => inWorld.FirstOrDefault(kv => kv.Value.Id == roleId).Key;

		static void PushToTeamCopyRoom(TeamCopyRoom room, int except, short act, string text)
		{
			foreach (var m in room.Members.Where(m => m.Id != except).ToList()) PushToRole(m.Id, act, text);
		}

		// [number, copy map name, password 1/0, owner's name, members, going on, copy map number, difficulty]
		static JsonArray TeamCopyRow(TeamCopyRoom room) => new JsonArray(room.Num, (string)TeamCopyData["copyMaps"][room.CopyMap.ToString()]["name"],
			room.Password.Length > 0 ? 1 : 0, room.Members.First(m => m.Id == room.Owner).Name, room.Members.Count(), room.Doing, room.CopyMap, room.Level);

		// A member joins the copy map's own room (Acts.CopyMap.cs), which enters and fights the layers.
		static void SeatInCopyMap(RoleRec m, TeamCopyRoom room)
		{
			string sid = SidOfRole(m.Id);
			if (sid != null) copyMapRooms[sid] = new CopyMapRoom { Num = room.CopyMap, Data = TeamCopyData["copyMaps"][room.CopyMap.ToString()] };
		}

		static byte[] TeamCopyAct(WireReader r, string sid, int act)
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var mine = TeamCopyRoomOf(role);
			switch (act)
			{
				case 2878:
				{
					r.Utf(); // the recruit flag
					string password = r.Utf();
					int num = r.Int(), level = r.Byte();
					if (mine != null) return Fail("你已经在房间中");
					if (TeamCopyData["copyMaps"][num.ToString()] == null) return Fail("没有编号为" + num + "的组队副本");
					if (CountsOf(copyMapJoins, role).GetValueOrDefault(num) >= (int)CopyMapData["joins"]) return Fail("今日参加次数已用完");
					var room = new TeamCopyRoom { Num = nextTeamCopyRoom++, CopyMap = num, Level = level, Password = password, Owner = role.Id };
					room.Seats[0] = role;
					room.Ready.Add(role.Id);
					teamCopyRooms[room.Num] = room;
					SeatInCopyMap(role, room);
					return Ok(room.Num.ToString());
				}
				case 2861:
				{
					int page = Math.Max(1, r.Int()), per = (int)TeamCopyData["roomsPerPage"];
					bool waiting = r.Bool();
					var rooms = teamCopyRooms.Values.Where(x => !waiting || !x.Doing).OrderBy(x => x.Num).ToList();
					return Ok(new JsonArray(new JsonArray(rooms.Skip((page - 1) * per).Take(per).Select(x => (JsonNode)TeamCopyRow(x)).ToArray()), rooms.Count));
				}
				case 2863:
				{
					if (!teamCopyRooms.TryGetValue(r.Int(), out var room)) return Fail("房间不存在");
					// [[id, name, lv, role number]], the owner first
					var members = room.Members.OrderBy(m => m.Id == room.Owner ? 0 : 1);
					return Ok(new JsonArray(new JsonArray(members.Select(m => (JsonNode)new JsonArray(m.Id, m.Name, RoleLv(m), m.Number)).ToArray())));
				}
				case 2855:
				{
					int num = r.Int();
					string password = r.Utf();
					if (mine != null) return Fail("你已经在房间中");
					if (!teamCopyRooms.TryGetValue(num, out var room)) return Fail("房间不存在");
					if (room.Doing) return Fail("该房间正在副本中");
					int seat = Array.IndexOf(room.Seats, null);
					if (seat < 0) return Fail("房间已满");
					if (room.Password.Length > 0 && room.Password != password) return Fail("房间密码错误");
					if (CountsOf(copyMapJoins, role).GetValueOrDefault(room.CopyMap) >= (int)CopyMapData["joins"]) return Fail("今日参加次数已用完");
					// [the five seats: [id, name, lv, role number, ready 1/0] or null (the joiner's seat the first), the owner's seat]
					var list = new JsonArray(room.Seats.Select(m => m == null ? null : (JsonNode)new JsonArray(m.Id, m.Name, RoleLv(m), m.Number, room.Ready.Contains(m.Id) ? 1 : 0)).ToArray());
					PushToTeamCopyRoom(room, role.Id, 1001, new JsonArray(role.Id, role.Name, RoleLv(role), role.Number).ToJsonString(Plain));
					room.Seats[seat] = role;
					SeatInCopyMap(role, room);
					return Ok(new JsonArray(list, Array.FindIndex(room.Seats, m => m != null && m.Id == room.Owner)));
				}
				case 2857:
				{
					int id = r.Int();
					if (mine == null || mine.Owner != role.Id) return Fail("只有房主可以请人离开");
					int seat = Array.FindIndex(mine.Seats, m => m != null && m.Id == id && m.Id != role.Id);
					if (seat < 0) return Fail("该玩家不在房间中");
					PushToTeamCopyRoom(mine, role.Id, 2883, id.ToString());
					mine.Seats[seat] = null;
					mine.Ready.Remove(id);
					string outSid = SidOfRole(id);
					if (outSid != null) copyMapRooms.Remove(outSid);
					return Ok("");
				}
				case 2858:
				case 2859:
					if (mine == null) return Fail("你不在房间中");
					if (mine.Owner == role.Id) return Fail("房主无需准备");
					if (act == 2858 ? !mine.Ready.Add(role.Id) : !mine.Ready.Remove(role.Id)) return Fail(act == 2858 ? "已经准备" : "没有准备");
					PushToTeamCopyRoom(mine, role.Id, (short)(act == 2858 ? 1004 : 1005), role.Id.ToString());
					return Ok("");
				case 2869:
				{
					string password = r.Utf();
					if (mine == null || mine.Owner != role.Id) return Fail("只有房主可以设置密码");
					mine.Password = password;
					PushToTeamCopyRoom(mine, role.Id, 2888, password.Length > 0 ? "1" : "0");
					return Ok("");
				}
				case 2873:
				{
					if (mine == null || mine.Owner != role.Id) return Fail("只有房主可以提醒准备");
					var waiting = mine.Members.Where(m => !mine.Ready.Contains(m.Id)).ToList();
					if (waiting.Count == 0) return Fail("队员都已准备");
					string push = new JsonArray(3, 1, new JsonArray((string)TeamCopyData["remind"]), role.Id, role.Name, 1, 0).ToJsonString(Plain);
					foreach (var m in waiting) PushToRole(m.Id, 151, push);
					return Ok("");
				}
				default: // 2874
				{
					if (mine == null || mine.Owner != role.Id) return Fail("只有房主可以发布招募");
					if (!mine.Seats.Contains(null)) return Fail("房间已满");
					string text = string.Format((string)TeamCopyData["recruit"], TeamCopyData["copyMaps"][mine.CopyMap.ToString()]["name"], mine.Num.ToString("000"));
					string push = new JsonArray(1, 1, new JsonArray(text), role.Id, role.Name, 1, 0).ToJsonString(Plain);
					foreach (var kv in inWorld.Where(kv => kv.Value != role && kv.Value.VirtualId == role.VirtualId).ToList()) PushServer.Push(kv.Key, 151, push);
					return Ok("");
				}
			}
		}

		static readonly bool teamCopyActs = new[] { 2878, 2861, 2863, 2855, 2857, 2858, 2859, 2869, 2873, 2874 }.All(act => Register((r, sid) => TeamCopyAct(r, sid, act), act));

		// 2864 of a team room's owner: refused while a member is not ready; else every other member enters too.
		static string TeamCopyNotReady(string sid)
		{
			var role = RoleOf(sid);
			var room = role == null ? null : TeamCopyRoomOf(role);
			if (room == null) return null;
			if (room.Owner != role.Id) return "只有房主可以进入副本";
			return room.Members.All(m => room.Ready.Contains(m.Id)) ? null : "还有队员没有准备";
		}

		static void TeamCopyEntered(string sid, string push)
		{
			var role = RoleOf(sid);
			var room = role == null ? null : TeamCopyRoomOf(role);
			if (room == null) return;
			room.Doing = true;
			foreach (var m in room.Members.Where(m => m.Id != role.Id))
			{
				string memberSid = SidOfRole(m.Id);
				if (memberSid == null || !copyMapRooms.TryGetValue(memberSid, out var own)) continue;
				own.Layer = 1;
				TakeVigor(m, own.Data);
				var joined = CountsOf(copyMapJoins, m);
				joined[own.Num] = joined.GetValueOrDefault(own.Num) + 1;
				PushServer.Push(memberSid, 1012, push);
			}
		}

		// 2856 of a team room's member: the others see it go (1002); the next member owns the room.
		static void TeamCopyLeft(string sid)
		{
			var role = RoleOf(sid);
			var room = role == null ? null : TeamCopyRoomOf(role);
			if (room == null) return;
			room.Seats[Array.FindIndex(room.Seats, m => m != null && m.Id == role.Id)] = null;
			room.Ready.Remove(role.Id);
			if (!room.Members.Any())
			{
				teamCopyRooms.Remove(room.Num);
				return;
			}
			if (room.Owner == role.Id)
			{
				room.Owner = room.Members.First().Id;
				room.Ready.Add(room.Owner);
			}
			PushToTeamCopyRoom(room, role.Id, 1002, role.Id.ToString());
		}
	}
}
