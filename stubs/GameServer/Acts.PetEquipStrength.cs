// Stand-in for the game's server (not rebuilt): PetEquipStrengthUI's strengthening of a pet's
// equipment (act 1011), answered from the request's equipment id, the role's pet equipment
// (Acts.PetScreens.cs) and data/petequipstrength.json (the equipment's quality as pet_equip.txt's
// pet-equip-basic-info gives it, and the runes each level costs by quality, as its
// pet-strength-stuff holds them: one column a quality, one entry a level). Each role's runes (符石)
// are kept in memory; a new role gets the data file's.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode PetEquipStrengthData => Data.Of("petequipstrength.json");

		static readonly Dictionary<int, int> roleRunes = new Dictionary<int, int>();

		/// <summary>The role's pet equipment runes (the login data's plapet[10]).</summary>
		static int RunesOf(RoleRec role) => roleRunes.TryGetValue(role.Id, out int runes) ? runes : (int)PetEquipStrengthData["newRole"]["runes"];

		static readonly bool petEquipStrengthAct = Register((r, sid) =>
		{
			// 1011 strengthen a pet equipment one level: equipment id; the runes of its quality's next level
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int equipId = r.Int();
			var equip = PetRoleOf(role).Equips.FirstOrDefault(e => (int)e[0] == equipId);
			if (equip == null) return Fail("装备不存在");
			var need = PetEquipStrengthData["need"][((int)PetEquipStrengthData["quality"][((int)equip[2]).ToString()]).ToString()].AsArray();
			int lv = (int)equip[4];
			if (lv >= need.Count) return Fail("装备已强化至顶峰");
			int cost = (int)need[lv];
			if (RunesOf(role) < cost) return Fail("强化使用的[e30c0c]符石[ffffff]数量不足");
			roleRunes[role.Id] = RunesOf(role) - cost;
			equip[4] = lv + 1;
			return Ok("");
		}, 1011);
	}
}
