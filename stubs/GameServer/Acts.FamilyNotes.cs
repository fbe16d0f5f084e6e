// Stand-in for the game's server (not rebuilt): the family's own affairs of FamilyUI and FamilyNoteUI,
// answered from the request and the families of Acts.Families.cs. An application (1752, 1753) is
// pushed to the family's members online (401, 402); 1754 a master or deputy takes the applicant in
// (the applicant gets 403 with the family, the others 411) or refuses it (403, 412); 1755 edits the
// inner or outer notice, the weixin or the qq (404); 1757 the master makes a member a deputy or a
// deputy a member (406); 1758 a master or deputy puts out members of a lower position (407 to the
// others, 413 to each one put out); 1760 the master hands the family over (409); 1770 a member
// impeaches a master who has been away 3 days, for 100 diamonds (408). Each is written in the
// family's notes (the login data's fac[5], family_note.txt's numbers). Kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		class FamilyAffairs
		{
			public string InNote = "", Weixin = "", Qq = "";
			public readonly List<JsonArray> Notes = new List<JsonArray>();
		}

		static readonly Dictionary<int, FamilyAffairs> familyAffairs = new Dictionary<int, FamilyAffairs>();
		// Role id → its application row: [id, name, lv, vip, profession, time applied (java time)].
		static readonly Dictionary<int, JsonArray> applicantRows = new Dictionary<int, JsonArray>();
		// Role id → when it last entered the world.
		static readonly Dictionary<int, DateTimeOffset> lastLogins = new Dictionary<int, DateTimeOffset>();

		static FamilyAffairs AffairsOf(FamilyRec f)
		{
			if (!familyAffairs.TryGetValue(f.Id, out var a)) familyAffairs[f.Id] = a = new FamilyAffairs();
			return a;
		}

		// A note of family_note.txt's number, with the texts that fill its places.
		static void AddNote(FamilyRec f, int number, params string[] texts) =>
			AffairsOf(f).Notes.Insert(0, new JsonArray(JavaTime(DateTimeOffset.Now), new JsonArray(new JsonNode[] { number }.Concat(texts.Select(t => (JsonNode)t)).ToArray())));

		static JsonObject MemberOf(FamilyRec f, int roleId) => f.Members.FirstOrDefault(m => (int)m["id"] == roleId);

		static void PushToMembers(FamilyRec f, RoleRec except, short act, string text)
		{
			foreach (var kv in MembersOnline(f)) if (kv.Value != except) PushServer.Push(kv.Key, act, text);
		}

		static string SessionOf(int roleId) => inWorld.FirstOrDefault(kv => kv.Value.Id == roleId).Key;

		static JsonArray ApplicantsOf(FamilyRec f) => new JsonArray(familyApplies.Where(kv => kv.Value.Contains(f.Id) && applicantRows.ContainsKey(kv.Key))
			.Select(kv => (JsonNode)applicantRows[kv.Key].DeepClone()).ToArray());

		// The login data's fac (see familyData) with the family's notices, applicants and notes.
		static JsonArray FacOf(FamilyRec f)
		{
			var a = AffairsOf(f);
			var info = FacInfo(f);
			info[4] = a.InNote;
			info[10] = a.Weixin;
			info[11] = a.Qq;
			return new JsonArray(info, new JsonArray(f.Members.Select(m => (JsonNode)MemberRow(m)).ToArray()), ApplicantsOf(f),
				FacBuildings(f), FacSkills(f), new JsonArray(a.Notes.Select(n => n.DeepClone()).ToArray()));
		}

		// 1752/1753 have put the family in or out of the role's applications: its members online see it.
		static void FamilyApplyChanged(RoleRec role, int familyId)
		{
			var f = Families.First(x => x.Id == familyId);
			if (familyApplies[role.Id].Contains(familyId))
			{
				var row = applicantRows[role.Id] = new JsonArray(role.Id, role.Name, LevelOf(role).lv, 0, role.Number, JavaTime(DateTimeOffset.Now));
				PushToMembers(f, null, 401, row.ToJsonString(Plain));
			}
			else PushToMembers(f, null, 402, role.Id.ToString());
		}

		static readonly bool familyLogins = AddRoleData((role, json) => lastLogins[role.Id] = DateTimeOffset.Now);

		// When a member last entered the world: a role's login here, a data family's member's "awayDays"
		// (its data: days out of the world), else an hour ago.
		static DateTimeOffset LastLogin(JsonObject member) => lastLogins.TryGetValue((int)member["id"], out var last) ? last
			: DateTimeOffset.Now.AddDays(-((double?)member["awayDays"] ?? 1 / 24.0));

		// The role's place in its family (0 member, 1 deputy, 2 master) or a failure for a role outside one.
		static (FamilyRec f, JsonObject me, byte[] fail) Place(string sid)
		{
			var role = RoleOf(sid);
			if (role == null) return (null, null, Fail(SessionLost));
			var f = FamilyOfRole(role.Id);
			return f == null ? (null, null, Fail("你还没有家族")) : (f, MemberOf(f, role.Id), null);
		}

		static readonly string[] infoNames = { "家族公告", "对外宣言", "族长微信", "QQ群号" };

		static readonly bool familyNotesActs = Register((r, sid) =>
		{
			// 1754: int applicant, byte 0 take in / 1 refuse: the new member's row ([] for a refusal)
			var (f, me, fail) = Place(sid);
			if (fail != null) return fail;
			var role = RoleOf(sid);
			int id = r.Int();
			bool refuse = r.Byte() != 0;
			if ((int)me["pos"] == 0) return Fail("只有族长和副族长才能处理入族申请");
			if (!familyApplies.TryGetValue(id, out var applied) || !applied.Contains(f.Id)) return Fail("该申请已失效");
			var row = applicantRows[id];
			string applicant = SessionOf(id);
			if (refuse)
			{
				applied.Remove(f.Id);
				if (applicant != null) PushServer.Push(applicant, 403, new JsonArray(f.Id, role.Name, f.Name, 1).ToJsonString(Plain));
				PushToMembers(f, role, 412, id.ToString());
				return Ok(new JsonArray());
			}
			if (FamilyOfRole(id) != null)
			{
				applied.Remove(f.Id);
				return Fail("该玩家已加入其他家族");
			}
			if (f.Members.Count >= f.MaxMember) return Fail("家族人数已满");
			var member = new JsonObject { ["id"] = id, ["name"] = (string)row[1], ["lv"] = (int)row[2], ["num"] = (int)row[4], ["vip"] = (int)row[3], ["pos"] = 0, ["contribution"] = 0 };
			f.Members.Add(member);
			familyApplies.Remove(id);
			AddNote(f, 1, (string)row[1]);
			string memberRow = MemberRow(member).ToJsonString(Plain);
			foreach (var kv in MembersOnline(f))
				if (kv.Key == applicant) PushServer.Push(kv.Key, 403, new JsonArray(f.Id, role.Name, f.Name, 0, FacOf(f)).ToJsonString(Plain));
				else if (kv.Value != role) PushServer.Push(kv.Key, 411, memberRow);
			return Ok(MemberRow(member));
		}, 1754) && Register((r, sid) =>
		{
			// 1755: byte field (0 inner notice, 1 outer notice, 2 weixin, 3 qq), its text
			var (f, me, fail) = Place(sid);
			if (fail != null) return fail;
			var role = RoleOf(sid);
			int type = r.Byte();
			string text = r.Utf();
			if ((int)me["pos"] == 0) return Fail("只有族长和副族长才能修改家族信息");
			if (type > 3) return Fail("没有这项家族信息");
			if (type <= 1 && text.Length > 90) return Fail("内容不能超过90个字");
			if (type == 2 && (text.Length > 20 || !text.All(char.IsAsciiLetterOrDigit))) return Fail("只能输入字母和数字");
			if (type == 3 && (text.Length > 11 || !text.All(char.IsAsciiDigit))) return Fail("只能输入数字");
			var a = AffairsOf(f);
			if (type == 0) a.InNote = text;
			else if (type == 1) f.Notice = text;
			else if (type == 2) a.Weixin = text;
			else a.Qq = text;
			AddNote(f, 5, role.Name, infoNames[type]);
			PushToMembers(f, role, 404, new JsonArray(role.Id, type, text).ToJsonString(Plain));
			return Ok("");
		}, 1755) && Register((r, sid) =>
		{
			// 1757: the master sets a member's position: int member, byte 0 member / 1 deputy
			var (f, me, fail) = Place(sid);
			if (fail != null) return fail;
			var role = RoleOf(sid);
			int id = r.Int(), pos = r.Byte();
			if ((int)me["pos"] != 2) return Fail("只有族长才能调整职位");
			var target = MemberOf(f, id);
			if (target == null || id == role.Id || pos > 1) return Fail("不能调整该成员的职位");
			target["pos"] = pos;
			AddNote(f, 25, role.Name, (string)target["name"], pos == 1 ? "副族长" : "族员");
			PushToMembers(f, role, 406, new JsonArray(id, pos).ToJsonString(Plain));
			return Ok("");
		}, 1757) && Register((r, sid) =>
		{
			// 1758: a master or deputy puts out members ("id,id") of a lower position than its own
			var (f, me, fail) = Place(sid);
			if (fail != null) return fail;
			var role = RoleOf(sid);
			string ids = r.Utf();
			var targets = ids.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => MemberOf(f, int.TryParse(s, out int n) ? n : 0)).ToList();
			if ((int)me["pos"] == 0) return Fail("只有族长和副族长才能请离成员");
			if (targets.Count == 0 || targets.Any(t => t == null)) return Fail("请选择要请离的成员");
			if (targets.Any(t => (int)t["pos"] >= (int)me["pos"])) return Fail("只能请离职位比自己低的成员");
			var online = MembersOnline(f);
			foreach (var t in targets) f.Members.Remove(t);
			AddNote(f, 4, string.Join("、", targets.Select(t => (string)t["name"])), role.Name);
			string kicked = new JsonArray(role.Id, new JsonArray(targets.Select(t => (JsonNode)(int)t["id"]).ToArray())).ToJsonString(Plain);
			foreach (var kv in online)
				if (targets.Any(t => (int)t["id"] == kv.Value.Id)) PushServer.Push(kv.Key, 413, new JsonArray(f.Id, f.Name, role.Id, role.Name).ToJsonString(Plain));
				else if (kv.Value != role) PushServer.Push(kv.Key, 407, kicked);
			return Ok("");
		}, 1758) && Register((r, sid) =>
		{
			// 1760: the master hands the family over to a member (int id) and becomes a member
			var (f, me, fail) = Place(sid);
			if (fail != null) return fail;
			var role = RoleOf(sid);
			int id = r.Int();
			if ((int)me["pos"] != 2) return Fail("只有族长才能禅让");
			var target = MemberOf(f, id);
			if (target == null || id == role.Id) return Fail("不能禅让给该成员");
			me["pos"] = 0;
			target["pos"] = 2;
			AddNote(f, 23, role.Name, (string)target["name"]);
			PushToMembers(f, role, 409, id.ToString());
			return Ok("");
		}, 1760) && Register((r, sid) =>
		{
			// 1770: a member impeaches the master, away (not in the world, last in it) 3 days or more, for
			// 100 diamonds, and becomes the master; the old master a member
			var (f, me, fail) = Place(sid);
			if (fail != null) return fail;
			var role = RoleOf(sid);
			var master = f.Members.First(m => (int)m["pos"] == 2);
			if (master == me) return Fail("族长不能弹劾自己");
			int masterId = (int)master["id"];
			if (SessionOf(masterId) != null || DateTimeOffset.Now - LastLogin(master) < TimeSpan.FromDays(3)) return Fail("族长离开未满3天，不能弹劾");
			if (!SpendDiamonds(role, 100, false)) return Fail("钻石不足");
			master["pos"] = 0;
			me["pos"] = 2;
			AddNote(f, 24, role.Name);
			PushToMembers(f, role, 408, new JsonArray(masterId, role.Id).ToJsonString(Plain));
			return Ok("");
		}, 1770);
	}
}
