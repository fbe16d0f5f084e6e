// Stand-in for the game's server (not rebuilt): the mails (MyMailUI). Each role's mailbox starts with
// the system mails of data/mail.json; 1601 sends a mail to players (its fee per receiver from the
// role's money; a role receives it in its mailbox, pushed (351) when in the world), 1602 reads one,
// 1603 takes its attachment (award rows as the game writes them: {2, money}, {4, diamonds},
// {1, goods type, number, count} to the bag), 1604 deletes one, 1605 deletes those taken. The
// login data's "mail" carries the mailbox and the receivers sent to lately. Kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode MailData => Data.Of("mail.json");

		class MailRec
		{
			public int Id;
			public string Title, Sender, Text, Award;
			public DateTimeOffset End;
			public bool Read, Taken;
			// A mail with nothing to take counts as taken once read, as the client counts it.
			public bool Deletable => Taken || (Award == null && Read);
		}

		static readonly Dictionary<int, List<MailRec>> mailboxes = new Dictionary<int, List<MailRec>>();
		static readonly Dictionary<int, List<int>> mailedLately = new Dictionary<int, List<int>>();
		static int nextMailId = 1001;

		static List<MailRec> MailboxOf(int roleId)
		{
			if (mailboxes.TryGetValue(roleId, out var box)) return box;
			// The system mails come at one moment: one end time keeps the client's newest-first order the data's.
			var now = DateTimeOffset.Now;
			return mailboxes[roleId] = MailData["systemMails"].AsArray().Select(m => new MailRec { Id = (int)m["id"], Title = (string)m["title"],
				Sender = (string)m["sender"], Text = (string)m["text"], Award = (string)m["award"], End = now.AddDays((int)m["days"]) }).ToList();
		}

		// [id, title, sender, run-out time, read, taken]
		static JsonArray MailRow(MailRec m) => new JsonArray(m.Id, m.Title, m.Sender, JavaTime(m.End), m.Read ? 1 : 0, m.Taken ? 1 : 0);

		// The login data's mail part: [[mail rows]...], [[id, name] of the players sent to lately]
		static readonly bool mailData = AddRoleData((role, json) =>
		{
			var players = Players();
			json["mail"] = new JsonArray(new JsonArray(MailboxOf(role.Id).Select(m => (JsonNode)MailRow(m)).ToArray()),
				new JsonArray((mailedLately.TryGetValue(role.Id, out var ids) ? ids : new List<int>())
					.Select(id => players.FirstOrDefault(p => p.Id == id)).Where(p => p != null).Select(p => (JsonNode)new JsonArray(p.Id, p.Name)).ToArray()));
		});

		static readonly bool mailActs = Register((r, sid) =>
		{
			// 1601: receiver ids (comma-separated), title, text
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			string ids = r.Utf(), title = r.Utf().Trim(), text = r.Utf().Trim();
			var players = Players();
			var to = ids.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => players.FirstOrDefault(p => int.TryParse(s, out int id) && p.Id == id)).ToList();
			if (to.Count == 0 || to.Any(p => p == null || p.Id == me.Id)) return Fail("收件人不存在");
			if (title.Length == 0 || text.Length == 0) return Fail("标题和内容不能为空");
			int fee = to.Count * (int)MailData["fee"];
			if (MoneyOf(me) < fee) return Fail("金币不足");
			roleMoney[me.Id] = MoneyOf(me) - fee;
			if (!mailedLately.TryGetValue(me.Id, out var lately)) mailedLately[me.Id] = lately = new List<int>();
			foreach (var p in to)
			{
				lately.Remove(p.Id);
				lately.Insert(0, p.Id);
				var mail = new MailRec { Id = nextMailId++, Title = title, Sender = me.Name, Text = text, End = DateTimeOffset.Now.AddDays((int)MailData["days"]) };
				MailboxOf(p.Id).Add(mail);
				foreach (var kv in inWorld.Where(kv => kv.Value.Id == p.Id).ToList()) PushServer.Push(kv.Key, 351, MailRow(mail).ToJsonString(Plain));
			}
			return Ok("");
		}, 1601) && Register((r, sid) =>
		{
			// 1602 a mail's content: [text, award rows or null, taken]; 1603 take its attachment: [goods changed];
			// 1604 delete it
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			int id = r.Int();
			var mail = MailboxOf(me.Id).FirstOrDefault(m => m.Id == id);
			if (mail == null) return Fail("邮件不存在");
			mail.Read = true;
			return Ok(new JsonArray(mail.Text, mail.Award, mail.Taken ? 1 : 0));
		}, 1602) && Register((r, sid) =>
		{
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			int id = r.Int();
			var mail = MailboxOf(me.Id).FirstOrDefault(m => m.Id == id);
			if (mail == null) return Fail("邮件不存在");
			if (mail.Award == null || mail.Taken) return Fail("该邮件没有可领取的附件");
			var changed = GiveAwards(me, mail.Award);
			mail.Taken = true;
			return Ok(new JsonArray(changed));
		}, 1603) && Register((r, sid) =>
		{
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			int id = r.Int();
			var mail = MailboxOf(me.Id).FirstOrDefault(m => m.Id == id);
			if (mail == null) return Fail("邮件不存在");
			if (!mail.Deletable) return Fail("请先领取邮件附件");
			MailboxOf(me.Id).Remove(mail);
			return Ok("");
		}, 1604) && Register((r, sid) =>
		{
			// 1605: delete every mail taken
			var me = RoleOf(sid);
			if (me == null) return Fail(SessionLost);
			if (MailboxOf(me.Id).RemoveAll(m => m.Deletable) == 0) return Fail("没有可以删除的邮件");
			return Ok("");
		}, 1605);
	}
}
