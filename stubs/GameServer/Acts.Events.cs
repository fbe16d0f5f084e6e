// Stand-in for the game's server (not rebuilt): the map events (event.txt's trigger areas, whose
// scripts are Bin/s<map>e.txt). 1651 asks to play the event walked into: granted when the event is
// on the role's map (data/events.json) and the role has not finished it; 1652 (sent as the script
// ends, with no event number) finishes the event granted last, kept in memory and sent in the login
// data ("event": the finished events' numbers).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode EventData => Data.Of("events.json");
		static readonly Dictionary<string, int> eventPlaying = new Dictionary<string, int>();
		static readonly Dictionary<int, List<int>> finishedEvents = new Dictionary<int, List<int>>();

		static List<int> FinishedEventsOf(RoleRec role) => finishedEvents.TryGetValue(role.Id, out var list) ? list : finishedEvents[role.Id] = new List<int>();

		static readonly bool eventRoleData = AddRoleData((role, json) =>
			json["event"] = new JsonArray(FinishedEventsOf(role).Select(num => (JsonNode)num).ToArray()));

		static readonly bool eventActs = Register((r, sid) =>
		{
			RoleRec role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int num = r.Int();
			JsonNode ev = EventData["events"][num.ToString()];
			if (ev == null || (int)ev["map"] != role.Map) return Fail("当前地图没有编号为" + num + "的事件");
			if (FinishedEventsOf(role).Contains(num)) return Fail("事件已完成");
			eventPlaying[sid] = num;
			return Ok(string.Empty);
		}, 1651) && Register((r, sid) =>
		{
			RoleRec role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			if (!eventPlaying.Remove(sid, out int num)) return Fail("没有进行中的事件");
			FinishedEventsOf(role).Add(num);
			return Ok(string.Empty);
		}, 1652);
	}
}
