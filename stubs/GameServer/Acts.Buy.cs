// Stand-in for the game's server (not rebuilt): the buy screen (BuyUI, acts 2901-2903: money and
// vitality for diamonds, yesterday's vitality found again), answered from the request and
// data/buy.json (buy.txt's costs and amounts, the daily limit of VIP 0 in vip.txt, the vitality
// limit of role.txt). Each role's vitality and the day's buys are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode BuyData => Data.Of("buy.json");

		class SupplyRec
		{
			public DateTime Day;
			public int MoneyTimes, VitalityTimes, FindVitality;
		}

		static readonly Dictionary<int, int> roleVitality = new Dictionary<int, int>();
		static readonly Dictionary<int, SupplyRec> roleSupply = new Dictionary<int, SupplyRec>();
		static int VitalityOf(RoleRec role) => roleVitality.TryGetValue(role.Id, out int v) ? v : (int)Data.Root["newRole"]["vitality"];

		/// <summary>The role's buys of today; a new day starts them again, and what vitality was left can be found again (none on the role's first day).</summary>
		static SupplyRec SupplyOf(RoleRec role)
		{
			if (!roleSupply.TryGetValue(role.Id, out var s)) roleSupply[role.Id] = s = new SupplyRec { Day = DateTime.Today };
			if (s.Day != DateTime.Today)
			{
				s.Day = DateTime.Today;
				s.MoneyTimes = s.VitalityTimes = 0;
				s.FindVitality = VitalityOf(role);
			}
			return s;
		}

		/// <summary>The row of a buy.json table whose first column is key; null when none.</summary>
		static JsonNode BuyRow(string table, int key) => BuyData[table].AsArray().FirstOrDefault(t => (int)t[0] == key);

		// The login data: the vitality (player[11]) and "plasupp" [money buys today, vitality buys today, vitality to find].
		static readonly bool buyRoleData = AddRoleData((role, json) =>
		{
			json["player"][11] = VitalityOf(role);
			var s = SupplyOf(role);
			json["plasupp"] = new JsonArray(s.MoneyTimes, s.VitalityTimes, s.FindVitality);
		});

		// 2901 money: the day's n-th buy costs its diamonds (bound ones first) and gives the money of the role's level.
		// 2902 vitality: the n-th buy gives its share of the vitality limit, beyond the limit.
		// 2903 find: what vitality was left yesterday, for a fixed cost. Answers: empty.
		static readonly bool buyActs = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var s = SupplyOf(role);
			if (s.MoneyTimes >= (int)BuyData["maxTimes"]) return Fail("今日购买金币次数已用完");
			JsonNode cost = BuyRow("money", s.MoneyTimes + 1), amount = BuyRow("getmoney", LevelOf(role).lv);
			if (cost == null || amount == null) return Fail("今日购买金币次数已用完");
			if (!SpendDiamonds(role, (int)cost[1], true)) return Fail("钻石不足");
			roleMoney[role.Id] = MoneyOf(role) + (int)amount[1];
			s.MoneyTimes++;
			return Ok("");
		}, 2901)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var s = SupplyOf(role);
			JsonNode row = BuyRow("vitality", s.VitalityTimes + 1);
			if (s.VitalityTimes >= (int)BuyData["maxTimes"] || row == null) return Fail("今日购买活力次数已用完");
			if (!SpendDiamonds(role, (int)row[1], true)) return Fail("钻石不足");
			roleVitality[role.Id] = VitalityOf(role) + (int)row[2] * (int)BuyData["maxVitality"] / 100;
			s.VitalityTimes++;
			return Ok("");
		}, 2902)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var s = SupplyOf(role);
			if (s.FindVitality <= 0) return Fail("没有可找回的活力");
			if (!SpendDiamonds(role, (int)BuyData["findCost"], true)) return Fail("钻石不足");
			roleVitality[role.Id] = VitalityOf(role) + s.FindVitality;
			s.FindVitality = 0;
			return Ok("");
		}, 2903);
	}
}
