// Stand-in for the game's server (not rebuilt): the hang-up settings (act 2701, BattleHangUpUI's
// save; the login data's "conf", a new role's from data/families.json "hangUpConf") and the hang-up's
// random battle (act 1556: the map's random enemy group, fought as a random encounter, Acts.Battle.cs).
// The server keeps the settings in their layout [auto skill, skill, hp potion, hp %, mp potion, mp %,
// double exp, escape, auto battle, pet auto skill, front pet defends (1 off / 2 on), auto close]:
// switches 0/1, the skill one the role has, the percents not below 0 (BattleHangUpUI's CompleteInputHp and
// CompleteInputMp make a typed 0 or less 1 and keep a percent above 100, which its save sends as it is).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static readonly Dictionary<int, JsonArray> hangUpConfs = new Dictionary<int, JsonArray>();

		static JsonArray HangUpConfOf(RoleRec role) => (JsonArray)(hangUpConfs.TryGetValue(role.Id, out var conf) ? conf : FamiliesData["hangUpConf"]).DeepClone();

		static readonly bool hangUpActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int[] conf;
			try { conf = JsonNode.Parse(r.Utf()).AsArray().Select(n => (int)n).ToArray(); }
			catch (System.Exception) { return Fail("设置数据错误"); }
			if (conf.Length != 12) return Fail("设置数据错误");
			if (new[] { 0, 2, 4, 6, 7, 8, 9, 11 }.Any(i => conf[i] != 0 && conf[i] != 1) || conf[10] != 1 && conf[10] != 2) return Fail("设置数据错误");
			if (conf[1] != 0 && !FriendsData["newRoleSkills"].AsArray().Any(s => (int)s[0] == conf[1])) return Fail("没有学会这个技能");
			if (conf[3] < 0 || conf[5] < 0) return Fail("自动补血补蓝的百分比不能小于0");
			hangUpConfs[role.Id] = new JsonArray(conf.Select(x => (JsonNode)x).ToArray());
			return Ok("");
		}, 2701) && Register((r, sid) => StartFight(sid, 1, r.Int(), 1556), 1556);
	}
}
