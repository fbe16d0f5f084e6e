// Stand-in for the game's server (not rebuilt): the acts of the family, activity and copy-map
// screens, answered from the request's fields and data/families.json. Families (the data file's and
// those the players create) and applications are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		class FamilyRec
		{
			public int Id, Lv;
			public string Name, Notice;
			public readonly List<JsonObject> Members = new List<JsonObject>();
			public int MaxMember => Lv * 4 + 16;
			public string Leader => (string)Members.FirstOrDefault(m => (int)m["pos"] == 2)?["name"] ?? "";
		}

		static JsonNode familiesData;
		static List<FamilyRec> families;
		static readonly Dictionary<int, List<int>> familyApplies = new Dictionary<int, List<int>>();

		static JsonNode FamiliesData
		{
			get
			{
				if (familiesData != null) return familiesData;
				familiesData = Data.Of("families.json");
				families = familiesData["families"].AsArray().Select(f =>
				{
					var rec = new FamilyRec { Id = (int)f["id"], Name = (string)f["name"], Lv = (int)f["lv"], Notice = (string)f["notice"] };
					rec.Members.AddRange(f["members"].AsArray().Select(m => m.DeepClone().AsObject()));
					return rec;
				}).ToList();
				return familiesData;
			}
		}

		static List<FamilyRec> Families { get { _ = FamiliesData; return families; } }

		static RoleRec RoleOf(string sid) => inWorld.TryGetValue(sid, out var r) ? r : null;

		// Highest level first, as the list shows them ranked.
		static List<FamilyRec> Ranked() => Families.OrderByDescending(f => f.Lv).ThenBy(f => f.Id).ToList();

		// [id, name, leader name, lv, members, max members, notice]
		static JsonArray FamilyRow(FamilyRec f) => new JsonArray(f.Id, f.Name, f.Leader, f.Lv, f.Members.Count, f.MaxMember, f.Notice);

		// [id, name, lv, online, role number, vip, -, last login (java time), position, in family map, contribution]
		static JsonArray MemberRow(JsonObject m) => new JsonArray((int)m["id"], (string)m["name"], (int)m["lv"],
			inWorld.Values.Any(r => r.Id == (int)m["id"]) ? 1 : 0, (int)m["num"], (int)m["vip"], 0,
			JavaTime(LastLogin(m)), (int)m["pos"], 0, (int)m["contribution"]);

		static FamilyRec FamilyOfRole(int roleId) => Families.FirstOrDefault(f => f.Members.Any(m => (int)m["id"] == roleId));

		static readonly bool familyActs = Register((r, sid) =>
		{
			// 1762: a page (8 a page) of the ranked families: [total, [family rows]]
			int page = Math.Max(1, r.Int());
			var ranked = Ranked();
			return Ok(new JsonArray(ranked.Count, new JsonArray(ranked.Skip((page - 1) * 8).Take(8).Select(f => (JsonNode)FamilyRow(f)).ToArray())));
		}, 1762) && Register((r, sid) =>
		{
			// 1763: a family's detail: [family row, [member rows]]
			int id = r.Int();
			var f = Families.FirstOrDefault(x => x.Id == id);
			if (f == null) return Fail("该家族不存在");
			return Ok(new JsonArray(FamilyRow(f), new JsonArray(f.Members.Select(m => (JsonNode)MemberRow(m)).ToArray())));
		}, 1763) && Register((r, sid) =>
		{
			// 1752 apply to / 1753 cancel the application to a family
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			int id = r.Int();
			if (Families.All(f => f.Id != id)) return Fail("该家族不存在");
			if (FamilyOfRole(role.Id) != null) return Fail("你已经有家族了");
			if (!familyApplies.TryGetValue(role.Id, out var list)) familyApplies[role.Id] = list = new List<int>();
			if (list.Contains(id)) list.Remove(id);
			else if (list.Count >= (int)FamiliesData["maxApply"]) return Fail("最多同时申请" + (int)FamiliesData["maxApply"] + "个家族");
			else list.Add(id);
			FamilyApplyChanged(role, id);
			if (list.Contains(id)) AcceptedAtOnce(sid, role, id);
			return Ok("");
		}, 1752, 1753) && Register((r, sid) =>
		{
			// 1751: create a family (its fee from the role's money), the role its master: the new family's id
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			string name = r.Utf().Trim();
			int min = (int)FamiliesData["familyName"]["min"], max = (int)FamiliesData["familyName"]["max"];
			if (name.Length < min || name.Length > max) return Fail("家族名需为" + min + "到" + max + "个字");
			if (FamilyOfRole(role.Id) != null) return Fail("你已经有家族了");
			if (Families.Any(f => f.Name == name)) return Fail("该家族名已被使用");
			int fee = (int)FamiliesData["familyFee"];
			if (MoneyOf(role) < fee) return Fail("金币不足");
			roleMoney[role.Id] = MoneyOf(role) - fee;
			var rec = new FamilyRec { Id = Families.Max(f => f.Id) + 1, Name = name, Lv = 1, Notice = "" };
			rec.Members.Add(new JsonObject { ["id"] = role.Id, ["name"] = role.Name, ["lv"] = LevelOf(role).lv, ["num"] = role.Number, ["vip"] = 0, ["pos"] = 2, ["contribution"] = 0 });
			Families.Add(rec);
			AnnounceRace(sid);
			familyApplies.Remove(role.Id);
			return Ok(rec.Id.ToString());
		}, 1751) && Register((r, sid) =>
		{
			// 1766: search a family by name: its row
			string name = r.Utf().Trim();
			var f = Families.FirstOrDefault(x => x.Name == name);
			return f == null ? Fail("没有找到该家族") : Ok(FamilyRow(f));
		}, 1766) && Register((r, sid) =>
		{
			// 1765: a family's rank
			int id = r.Int();
			int rank = Ranked().FindIndex(f => f.Id == id);
			return rank < 0 ? Fail("该家族不存在") : Ok((rank + 1).ToString());
		}, 1765) && Register((r, sid) =>
		{
			// 1764: the rank of the role's own family
			var role = RoleOf(sid);
			if (role == null) return Fail(SessionLost);
			var f = FamilyOfRole(role.Id);
			return f == null ? Fail("你还没有家族") : Ok((Ranked().IndexOf(f) + 1).ToString());
		}, 1764) && Register((r, sid) => RoleOf(sid) == null ? Fail(SessionLost) : Ok(""), 2852); // 2852: join the copy-map mode

		// The role's family (plafac: [family id, liveness, [[liveness item, done]], [liveness awards
		// taken], yesterday's liveness, welfare taken, exploit, monster quality, monster refreshes,
		// challenges, helps, -, -, -, -, bless boss award mark (java time), bless mark]; fac: [[name,
		// lv, exp, -, inner note, outer note, capital, liveness, wish, calls, weixin, qq, -, -, call
		// time], [member rows], [applicants], [[building, lv]], [[skill, lv]], [notes]]). A role
		// outside a family gets plafac [0] and fac = the families it applied to.
		static readonly bool familyData = AddRoleData((role, json) =>
		{
			var f = FamilyOfRole(role.Id);
			if (f == null)
			{
				json["plafac"] = new JsonArray(0);
				json["fac"] = new JsonArray((familyApplies.TryGetValue(role.Id, out var list) ? list : new List<int>()).Select(id => (JsonNode)id).ToArray());
				return;
			}
			json["plafac"] = PlaFac(role, f);
			json["fac"] = FacOf(f);
		});

		// A new role's copy-map data (placm: [vigor, last vigor add (java time), passed map numbers,
		// their pass counts, {map: joins today}, {map: resets left}]) and its hang-up battle
		// settings (conf: [[auto skill, skill, hp potion, hp %, mp potion, mp %, double exp, escape,
		// auto battle, pet auto skill, front pet defends (1 off / 2 on), auto close]]).
		static readonly bool copyMapData = AddRoleData((role, json) =>
		{
			json["placm"] = CopyMapPlacm(role);
			json["conf"] = new JsonArray(HangUpConfOf(role));
		});

		// The daily bosses (dailyboss: [[boss number, "x,y,z,rotY", state (1 fighting, 2 appeared,
		// 3 waiting), respawn time, kind, next time, last time, flag]]); a waiting boss respawns
		// its minutes from now.
		static readonly bool dailyBossData = AddRoleData((role, json) => json["dailyboss"] = DailyBossRows());
	}
}
