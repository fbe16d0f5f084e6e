// Stand-in for the game's server (not rebuilt): the chat's act 451 (a text message), 452 (a voice
// message, kept under an id of its own) and 454 (a voice room's id), answered from the
// request's fields and pushed (TCP 151) to the roles in the world that the channel reaches. The
// sender shows its own message itself, so it gets the answer only.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		// The voice messages said, by their ids.
		static readonly Dictionary<string, byte[]> voices = new Dictionary<string, byte[]>();

		// The roles in the world (sessions) that a message of channel reaches (1 world, 2 family, 3 private,
		// 7 team), or why the channel refuses it.
		static string ChatReach(RoleRec me, int channel, int receiver, out IEnumerable<KeyValuePair<string, RoleRec>> to)
		{
			to = null;
			switch (channel)
			{
				case 1:
					to = inWorld.Where(kv => kv.Value != me && kv.Value.VirtualId == me.VirtualId);
					return null;
				case 3:
					to = inWorld.Where(kv => kv.Value.Id == receiver);
					return to.Any() ? null : "对方不在线";
				case 2:
					var family = FamilyOfRole(me.Id);
					if (family == null) return "你还没有加入家族";
					to = inWorld.Where(kv => kv.Value != me && family.Members.Any(m => (int)m["id"] == kv.Value.Id));
					return null;
				case 7:
					int leader = LeaderOf(me.Id);
					if (leader == 0) return "你还没有加入队伍";
					var team = MembersOf(leader).Append(leader).ToList();
					to = inWorld.Where(kv => kv.Value != me && team.Contains(kv.Value.Id));
					return null;
				default:
					return "该频道不能发言";
			}
		}

		// 451: byte channel (1 world, 2 family, 3 private, 7 team), int receiver id, text.
		// Push 151: [channel, 1 = text, [text], sender id, sender name, sex, vip].
		static readonly bool chatActs = Register((r, sid) =>
		{
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			int channel = r.Byte(), receiver = r.Int();
			string text = r.Utf();
			if (text.Trim().Length == 0) return Fail("消息不能为空");
			string refused = ChatReach(me, channel, receiver, out var to);
			if (refused != null) return Fail(refused);
			if (channel == 2) Liveness(FamilyOfRole(me.Id), me, 3, 2);
			string push = new JsonArray(channel, 1, new JsonArray(text), me.Id, me.Name, 1, 0).ToJsonString(Plain);
			foreach (var kv in to.ToList()) PushServer.Push(kv.Key, 151, push);
			return Ok("");
		}, 451) && Register((r, sid) =>
		{
			// 452: byte channel, int receiver id, byte seconds, int length, byte 1 (uploaded), the voice's bytes.
			// Push 151: [channel, 2 = voice, [voice id, seconds], sender id, sender name, sex, vip].
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			int channel = r.Byte(), receiver = r.Int(), seconds = r.Byte(), length = r.Int();
			r.Byte();
			var voice = new byte[length];
			for (int i = 0; i < length; i++) voice[i] = r.Byte();
			if (length == 0) return Fail("语音不能为空");
			string refused = ChatReach(me, channel, receiver, out var to);
			if (refused != null) return Fail(refused);
			string id = "voice-" + me.Id + "-" + voices.Count;
			voices[id] = voice;
			string push = new JsonArray(channel, 2, new JsonArray(id, seconds), me.Id, me.Name, 1, 0).ToJsonString(Plain);
			foreach (var kv in to.ToList()) PushServer.Push(kv.Key, 151, push);
			return Ok(id);
		}, 452) && Register((r, sid) =>
		{
			// 454: the voice room of a channel (1 family, 2 team): its id, as plain text; the voice
			// SDK joins it.
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			int channel = r.Byte();
			if (channel == 1)
			{
				var family = FamilyOfRole(me.Id);
				return family == null ? Fail("你还没有加入家族") : Ok("family-" + family.Id);
			}
			if (channel == 2)
			{
				int leader = LeaderOf(me.Id);
				return leader == 0 ? Fail("你还没有加入队伍") : Ok("team-" + leader);
			}
			return Fail("该频道没有语音房间");
		}, 454);
	}
}
