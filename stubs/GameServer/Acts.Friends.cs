// Stand-in for the game's server (not rebuilt): the friend lists (act 801 add to friends or the
// black list, 802 delete from them), flowers given to a friend (804: the role's flowers, the shortfall
// in diamonds), another player's data (act 307, in the login data's layout) and the role's skills and lucky draws in
// the login data (data/friends.json), answered from the request, the players of data/social.json and the roles in the
// world. The lists are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode FriendsData => Data.Of("friends.json");

		// Role id → (player id → 1 friend / 2 black list), in the order added.
		static readonly Dictionary<int, Dictionary<int, int>> friendsOf = new Dictionary<int, Dictionary<int, int>>();

		// Role id → flowers left (a new role's from data/server.json), given to friends and staked on the quiz.
		static readonly Dictionary<int, int> roleFlowers = new Dictionary<int, int>();
		static int FlowersOf(RoleRec role) => roleFlowers.TryGetValue(role.Id, out int n) ? n : (int)Data.Root["newRole"]["flowers"];

		static Dictionary<int, int> FriendsOf(int roleId) => friendsOf.TryGetValue(roleId, out var f) ? f : friendsOf[roleId] = new Dictionary<int, int>();

		// A list row: [id, name, lv, sex, online 1/0, map number, vip level, type]
		static JsonNode FriendRow(Player p, int type)
		{
			var inMap = inWorld.Values.FirstOrDefault(o => o.Id == p.Id);
			return new JsonArray(p.Id, p.Name, p.Lv, p.Sex, p.Online ? 1 : 0, inMap != null ? inMap.Map : 0, 0, type);
		}

		static readonly bool friendData = AddRoleData((role, json) =>
		{
			json["player"][19] = FlowersOf(role);
			var players = Players();
			json["friend"] = new JsonArray(FriendsOf(role.Id).Select(kv => FriendRow(players.First(p => p.Id == kv.Key), kv.Value)).ToArray());
			// The skills learned: [[skill number, level]...]
			json["ski"] = new JsonArray(FriendsData["newRoleSkills"].AsArray().Select(s => (JsonNode)new JsonArray((int)s[0], (int)s[1])).ToArray());
			// The lucky draws done: [[draw number, times]...]
			json["pladraw"] = new JsonArray(FriendsData["newRoleDraws"].AsArray().Select(s => (JsonNode)new JsonArray((int)s[0], (int)s[1])).ToArray());
		});

		static readonly bool friendActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var me)) return Fail(SessionLost);
			string ids = r.Utf();
			int type = r.Int();
			if (type != 1 && type != 2) return Fail("类型错误");
			var players = Players();
			var list = FriendsOf(me.Id);
			var added = new JsonArray();
			foreach (string s in ids.Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				var p = int.TryParse(s, out int id) ? players.FirstOrDefault(x => x.Id == id) : null;
				if (p == null || p.Id == me.Id) return Fail("没有找到该玩家");
				// A player already in the other list is only moved: the client moves its own row.
				if (!list.ContainsKey(p.Id)) added.Add(FriendRow(p, type));
				list[p.Id] = type;
			}
			return Ok(added);
		}, 801)
		&& Register((r, sid) =>
		{
			if (!inWorld.ContainsKey(sid)) return Fail(SessionLost);
			int id = r.Int();
			var p = Players().FirstOrDefault(x => x.Id == id);
			if (p == null) return Fail("没有找到该玩家");
			var city = Data.Root["newRole"]["city"].AsArray();
			var role = accounts.Values.SelectMany(a => a.Roles.Values).FirstOrDefault(o => o.Id == id)
				?? new RoleRec { Id = p.Id, Number = p.Number, Name = p.Name, Map = (int)city[0] };
			var json = RoleJson(role);
			json["player"][9] = p.Lv;
			return Ok(json);
		}, 307)
		&& Register((r, sid) =>
		{
			// 802: ids (comma-separated), type 1 friends / 2 black list; each must be in that list.
			if (!inWorld.TryGetValue(sid, out var me)) return Fail(SessionLost);
			string ids = r.Utf();
			int type = r.Int();
			var list = FriendsOf(me.Id);
			var gone = ids.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => int.TryParse(s, out int id) ? id : 0).ToList();
			if (gone.Count == 0) return Fail("请选择要删除的玩家");
			if (gone.Any(id => !list.TryGetValue(id, out int t) || t != type)) return Fail(type == 1 ? "对方不是你的好友" : "对方不在黑名单中");
			foreach (int id in gone) list.Remove(id);
			return Ok("");
		}, 802)
		&& Register((r, sid) =>
		{
			// 804: friend id, tier (1-3 of the tiers' flower counts). The role's flowers pay first, the
			// shortfall is paid in diamonds, bound ones first (as the client takes them).
			if (!inWorld.TryGetValue(sid, out var me)) return Fail(SessionLost);
			int id = r.Int(), tier = r.Byte();
			var tiers = FriendsData["flowerTiers"].AsArray();
			if (tier < 1 || tier > tiers.Count) return Fail("赠送数量有误");
			if (!FriendsOf(me.Id).TryGetValue(id, out int type) || type != 1) return Fail("对方不是你的好友");
			int cost = (int)tiers[tier - 1], shortfall = Math.Max(0, cost - FlowersOf(me));
			if (!SpendDiamonds(me, shortfall, true)) return Fail("钻石不足");
			roleFlowers[me.Id] = Math.Max(0, FlowersOf(me) - cost);
			return Ok("");
		}, 804);
	}
}
