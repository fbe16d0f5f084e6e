// Stand-in for the game's server (not rebuilt): the pet-exchange card draw (ObtainPetCardUI), answered
// from the request's fields and data/petcard.json (obtainPetExchangeCard.txt's cards, as stuff goods
// of item.txt, with their open level, and its cost per draw number). Each role's diamonds, draw count
// and draw history are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode PetCardData => Data.Of("petcard.json");

		static readonly Dictionary<int, int> roleDiamonds = new Dictionary<int, int>();
		static readonly Dictionary<int, int> roleCardDraws = new Dictionary<int, int>();
		static readonly Dictionary<int, JsonArray> roleCardHistory = new Dictionary<int, JsonArray>();
		static int DiamondOf(RoleRec role) => roleDiamonds.TryGetValue(role.Id, out int d) ? d : (int)Data.Root["newRole"]["diamond"];

		// The login data's diamonds (player[6]) are what the role has left.
		static readonly bool petCardDiamonds = AddRoleData((role, json) => json["player"][6] = DiamondOf(role));

		/// <summary>The cost of the draws after the first done ones, as ObtainPetExchangeCard.GetCurObtainSpend prices them.</summary>
		static int CardSpend(int done, int count)
		{
			int sum = 0;
			for (int n = done + 1; n <= done + count; n++)
				sum += PetCardData["spend"].AsArray().Where(t => (int)t[1] == -1 || n >= (int)t[0] && n <= (int)t[1])
					.Select(t => (int)t[2]).FirstOrDefault();
			return sum;
		}

		// 1021 history: [[time (ms), card's item number, count]...], oldest first.
		// 1020 draw: type 1 once, 2 ten times (or the bless, below). Answer: [the bag's goods that changed, [[card's item number, count]...]].
		static readonly bool petCardActs = Register((r, sid) =>
			inWorld.TryGetValue(sid, out var role) ? Ok(roleCardHistory.TryGetValue(role.Id, out var h) ? h : new JsonArray()) : Fail(SessionLost), 1021)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			// 1020 is also PetSkillBlessUI's bless (Acts.PetScreens.cs), three bytes whose first (its
			// goods, 1 or 2) is not 0 as the draw's int type's first byte is.
			int first = r.Byte();
			if (first != 0) return PetSkillBless(role, first, r.Byte(), r.Byte());
			int type = (r.Byte() << 16) | (r.Byte() << 8) | r.Byte(), count = type == 2 ? 10 : 1;
			if (type != 1 && type != 2) return Fail("参数错误");
			int done = roleCardDraws.TryGetValue(role.Id, out int d) ? d : 0, cost = CardSpend(done, count);
			if (DiamondOf(role) + BindDiamondOf(role) < cost) return Fail("[e30c0c]钻石不足");
			var cards = PetCardData["cards"].AsArray().Where(c => (int)c["openLv"] <= LevelOf(role).lv).ToList();
			if (cards.Count == 0) return Fail("没有可抽取的卡片");
			SpendDiamonds(role, cost, true);
			roleCardDraws[role.Id] = done + count;
			var history = roleCardHistory.TryGetValue(role.Id, out var h) ? h : roleCardHistory[role.Id] = new JsonArray();
			var drawn = new JsonArray();
			var changed = new Dictionary<int, JsonNode>();
			for (int i = 0; i < count; i++)
			{
				int num = (int)cards[Random.Shared.Next(cards.Count)]["num"];
				changed[num] = AddToBag(role, 3, num, 1);
				drawn.Add(new JsonArray(num, 1));
				history.Add(new JsonArray(JavaTime(DateTimeOffset.Now), num, 1));
			}
			while (history.Count > 10) history.RemoveAt(0);
			return Ok(new JsonArray(new JsonArray(changed.Values.ToArray()), drawn));
		}, 1020);
	}
}
