// Stand-in for the game's server (not rebuilt): the arena's entry acts (AthleticsUI, AthleticsKingUI).
// 2758 joins the free arena (once; a second join answers 已加入竞技场, which the client takes as in);
// 2751/2752 start and cancel a search for a match, 2753/2754 get ready for the king's fight and cancel
// it, each only while its time runs (data/arena.json, as athletics.txt's match and kingtime rows: days
// 1-7 from Monday, start times and minutes). The searching and ready roles are kept in memory; the
// stand-in has no other players to match them with. The free arena's rooms (AthleticsRandomUI): 2768
// lists them a page of four at a time, 2769 finds one by number, 2770 gives its members, 2760 makes a
// room (its maker in it, ready), 2771 sets its password, 2764/2765 get ready and cancel, 2762 leaves it
// (an empty room closes), 2759 leaves the free arena. The other acts of its rooms: Acts.TeamCopy.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode ArenaData => Data.Of("arena.json");
		static readonly HashSet<int> arenaJoined = new HashSet<int>(), arenaSearching = new HashSet<int>(), arenaKingReady = new HashSet<int>();

		// True while one of the windows (days, "hh:mm" starts, minutes) runs.
		static bool ArenaOpen(JsonNode windows)
		{
			DateTime now = DateTime.Now;
			int day = now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek;
			foreach (JsonNode w in windows.AsArray())
			{
				if (!w["days"].AsArray().Any(d => (int)d == day)) continue;
				foreach (JsonNode t in w["starts"].AsArray())
				{
					DateTime start = now.Date + TimeSpan.Parse((string)t);
					if (now >= start && now < start.AddMinutes((int)w["minutes"])) return true;
				}
			}
			return false;
		}

		static byte[] ArenaAct(WireReader r, string sid, int act)
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			switch (act)
			{
				case 2758:
					return arenaJoined.Add(role.Id) ? Ok("") : Fail("已加入竞技场");
				case 2751:
					if (!ArenaOpen(ArenaData["match"])) return Fail("不在竞技匹配赛时间内");
					return arenaSearching.Add(role.Id) ? Ok("") : Fail("正在匹配中");
				case 2752:
					return arenaSearching.Remove(role.Id) ? Ok("") : Fail("没有在匹配中");
				case 2753:
					if (!ArenaOpen(ArenaData["king"])) return Fail("不在竞技王者战时间内");
					return arenaKingReady.Add(role.Id) ? Ok("") : Fail("已经准备");
				default: // 2754
					return arenaKingReady.Remove(role.Id) ? Ok("") : Fail("没有准备");
			}
		}

		class ArenaRoom
		{
			public int Num;
			public string Name, Password;
			public List<RoleRec> Members = new List<RoleRec>();
			public HashSet<int> Ready = new HashSet<int>();
		}

		static readonly Dictionary<int, ArenaRoom> arenaRooms = new Dictionary<int, ArenaRoom>();
		static int nextArenaRoom = 1;

		static ArenaRoom ArenaRoomOf(RoleRec role) => arenaRooms.Values.FirstOrDefault(x => x.Members.Any(m => m.Id == role.Id));

		// [number, name, password 1/0, owner's name, members, fighting]
		static JsonArray ArenaRoomRow(ArenaRoom room) => new JsonArray(room.Num, room.Name, string.IsNullOrEmpty(room.Password) ? 0 : 1, room.Members[0].Name, room.Members.Count, false);

		static byte[] ArenaRoomAct(WireReader r, string sid, int act)
		{
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var mine = ArenaRoomOf(role);
			switch (act)
			{
				case 2768:
				{
					int page = Math.Max(1, r.Int()), per = (int)ArenaData["roomsPerPage"];
					var rooms = arenaRooms.Values.OrderBy(x => x.Num).ToList();
					return Ok(new JsonArray(new JsonArray(rooms.Skip((page - 1) * per).Take(per).Select(x => (JsonNode)ArenaRoomRow(x)).ToArray()), rooms.Count));
				}
				case 2769:
				case 2770:
				{
					int num = r.Int();
					if (!arenaRooms.TryGetValue(num, out var room)) return Fail("房间不存在");
					if (act == 2769) return Ok(ArenaRoomRow(room));
					// [[id, name, "lv", profession]]
					return Ok(new JsonArray(new JsonArray(room.Members.Select(m => (JsonNode)new JsonArray(m.Id, m.Name, LevelOf(m).lv.ToString(), m.Number)).ToArray())));
				}
				case 2760:
				{
					string name = r.Utf(), password = r.Utf();
					if (mine != null) return Fail("你已经在房间中");
					if (name.Trim().Length == 0 || name.Length > (int)ArenaData["roomNameMax"]) return Fail("房间名需为1到" + ArenaData["roomNameMax"] + "个字");
					var room = new ArenaRoom { Num = nextArenaRoom++, Name = name, Password = password };
					room.Members.Add(role);
					room.Ready.Add(role.Id);
					arenaRooms[room.Num] = room;
					return Ok(room.Num.ToString());
				}
				case 2771:
					if (mine == null || mine.Members[0].Id != role.Id) return Fail("只有房主可以设置密码");
					mine.Password = r.Utf();
					return Ok("");
				case 2764:
				case 2765:
					if (mine == null) return Fail("你不在房间中");
					if (act == 2764 ? !mine.Ready.Add(role.Id) : !mine.Ready.Remove(role.Id)) return Fail(act == 2764 ? "已经准备" : "没有准备");
					PushToArenaRoom(mine, role.Id, (short)(act == 2764 ? 759 : 760), role.Id.ToString());
					return Ok("");
				case 2762:
					if (mine == null) return Fail("你不在房间中");
					mine.Members.RemoveAll(m => m.Id == role.Id);
					mine.Ready.Remove(role.Id);
					if (mine.Members.Count == 0) arenaRooms.Remove(mine.Num);
					return Ok("");
				default: // 2759
					if (mine != null) return Fail("请先离开房间");
					arenaJoined.Remove(role.Id);
					return Ok("");
			}
		}

		static readonly bool arenaRoomActs = new[] { 2768, 2769, 2770, 2760, 2771, 2764, 2765, 2762, 2759 }.All(act => Register((r, sid) => ArenaRoomAct(r, sid, act), act));

		static readonly bool arenaActs = new[] { 2758, 2751, 2752, 2753, 2754 }.All(act => Register((r, sid) => ArenaAct(r, sid, act), act));
	}
}
