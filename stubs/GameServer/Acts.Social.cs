// Stand-in for the game's server (not rebuilt): the acts of the team, social and ranking screens,
// answered from the request's fields, the roles in the world and data/social.json (the server's
// other players). Teams are kept in memory; the mails are Acts.Mail.cs's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode SocialData => Data.Of("social.json");

		// Leader role id of each team made with act 2001.
		static readonly HashSet<int> teamLeaders = new HashSet<int>();

		class Player { public int Id, Number, Series, Lv, Sex, Arena; public string Name; public bool Online; }

		// The data file's players, then the roles of every account (online when in the world).
		static List<Player> Players()
		{
			var list = SocialData["players"].AsArray().Select(p => new Player { Id = (int)p["id"], Name = (string)p["name"], Number = (int)p["number"],
				Series = (int)p["series"], Lv = (int)p["lv"], Sex = (int)p["sex"], Arena = (int)p["arenaRank"] }).ToList();
			foreach (var role in accounts.Values.SelectMany(a => a.Roles.Values))
				list.Add(new Player { Id = role.Id, Name = role.Name, Number = role.Number, Series = (int)SocialData["seriesOfNumber"][role.Number.ToString()],
					Lv = LevelOf(role).lv, Sex = 1, Online = inWorld.Values.Contains(role) });
			return list;
		}

		static IEnumerable<RoleRec> Nearby(string sid) => inWorld.TryGetValue(sid, out var me)
			? inWorld.Values.Where(o => o != me && o.VirtualId == me.VirtualId && o.Map == me.Map).Distinct() : Enumerable.Empty<RoleRec>();

		static readonly bool socialActs = new short[] { 2010, 2001, 2011, 2051, 2054, 803, 806 }
			.All(act => Register((r, sid) => SocialAct(act, r, sid), act));

		static byte[] SocialAct(short act, WireReader r, string sid)
		{
			inWorld.TryGetValue(sid, out var me);
			Player Row(RoleRec o) => Players().First(p => p.Id == o.Id);
			switch (act)
			{
				case 2010: // teams around: [count, [[leader id, name, role number, lv]...]]
				{
					var rows = Nearby(sid).Where(o => teamLeaders.Contains(o.Id)).Select(o => (JsonNode)new JsonArray(o.Id, o.Name, o.Number, Row(o).Lv)).ToArray();
					return Ok(new JsonArray(rows.Length, new JsonArray(rows)));
				}
				case 2001: // create a team, led by the role
					if (me == null) return Fail(SessionLost);
					if (!teamLeaders.Add(me.Id)) return Fail("已在队伍中");
					PushAround(me, me.Map, 1056, me.Id.ToString());
					return Ok("");
				case 2011: // players to invite: [[id, name, role number, lv]...]
					return Ok(new JsonArray(Nearby(sid).Where(o => !teamLeaders.Contains(o.Id))
						.Select(o => (JsonNode)new JsonArray(o.Id, o.Name, o.Number, Row(o).Lv)).ToArray()));
				case 2051: // level ranking of a profession (0: all): [[id, name, role number, lv]...]
				{
					int series = r.Byte();
					return Ok(new JsonArray(Players().Where(p => series == 0 || p.Series == series).OrderByDescending(p => p.Lv).ThenBy(p => p.Id)
						.Select(p => (JsonNode)new JsonArray(p.Id, p.Name, p.Number, p.Lv)).ToArray()));
				}
				case 2054: // arena ranking: [[id, name, role number, lv, arena rank]...]
					return Ok(new JsonArray(Players().Where(p => p.Arena > 0).OrderBy(p => p.Arena)
						.Select(p => (JsonNode)new JsonArray(p.Id, p.Name, p.Number, p.Lv, p.Arena)).ToArray()));
				case 803: // find a player by name or id: [id, name, lv, sex, online]
				{
					string key = r.Utf().Trim();
					var p = Players().FirstOrDefault(x => x.Name == key || x.Id.ToString() == key);
					if (p == null || (me != null && p.Id == me.Id)) return Fail("没有找到该玩家");
					return Ok(new JsonArray(p.Id, p.Name, p.Lv, p.Sex, p.Online ? 1 : 0));
				}
				case 806: // players near the role, at most the count asked: [[id, name, lv, sex, map]...]
				{
					int count = r.Int();
					return Ok(new JsonArray(Nearby(sid).Take(count).Select(o => (JsonNode)new JsonArray(o.Id, o.Name, Row(o).Lv, Row(o).Sex, o.Map)).ToArray()));
				}
			}
			return Fail("服务器暂不支持此操作(" + act + ")");
		}
	}
}
