// Stand-in for the game's server (not rebuilt): catching a pet in a battle (Acts.Battle.cs). The
// player fights with data/battle.json's player items (the catch cards: [type 2, card number,
// count]); a monster with a "pet" number and a star can be caught. An item command (9001, command 4:
// item type, item number, target) spends a card, and the card's catch rate for the target's star
// (data/catch.json, as item.txt's) decides; a caught monster leaves the fight. The end push's rewards
// then carry the stored hp/mp, the bag's goods used and the caught pets ("catchpet", in the layout
// Pet(JSONObject, Role) reads), which join the role's pets (Acts.Pets.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		const int CmdItem = 4, ItemCard = 2;

		static JsonNode CatchData => Data.Of("catch.json");

		// Per fight: the cards left (card number -> count) and the monsters caught.
		static readonly Dictionary<long, Dictionary<int, int>> cardsLeft = new Dictionary<long, Dictionary<int, int>>();
		static readonly Dictionary<long, List<Fighter>> caught = new Dictionary<long, List<Fighter>>();

		static JsonNode Monster(Fighter f) => BattleData["monsters"][f.Num.ToString()];

		// The fight's records: the player's (type 1) carries the cards, a monster's its star; each its
		// race (1-10, which a finger on the role shows) where the data has one.
		static void CatchReady(Fight fight, JsonArray records)
		{
			var items = (BattleData["player"]["items"]?.DeepClone() ?? new JsonArray()).AsArray();
			cardsLeft[fight.Id] = items.Where(i => (int)i[0] == ItemCard).ToDictionary(i => (int)i[1], i => (int)i[2]);
			foreach (JsonArray rec in records.Select(r => r.AsArray()))
			{
				JsonNode d = (int)rec[3] == 1 ? BattleData["player"] : BattleData["monsters"][((int)rec[4]).ToString()];
				if ((int)rec[3] == 1) rec[22] = items.DeepClone();
				else rec[16] = (int?)d?["star"] ?? 0;
				if (d?["race"] != null) rec[18] = (int)d["race"];
			}
		}

		// One card on a living monster: the result as Battle.fight reads an item's (13 type, 14 number,
		// 3 target, 7 a positive hp change and 9 = 1 on a catch, 43 the alert of a miss).
		static JsonObject UseCard(Fight fight, Fighter f, JsonObject res)
		{
			int type = (int)f.Cmd["13"], num = (int)f.Cmd["14"], wanted = (int?)f.Cmd["3"] ?? 0;
			var target = fight.Roles.FirstOrDefault(x => x.Id == wanted && !x.Friend && x.Alive);
			if (type != ItemCard || target == null || !cardsLeft[fight.Id].TryGetValue(num, out int left) || left <= 0)
			{
				res["2"] = 0;
				res["43"] = "道具不可用";
				return res;
			}
			cardsLeft[fight.Id][num] = left - 1;
			JsonNode m = Monster(target), rates = CatchData["cards"][num.ToString()]?["rates"];
			int star = (int?)m["star"] ?? 0;
			bool ok = m["pet"] != null && rates != null && star >= 1 && star <= rates.AsArray().Count && new Random().Next(100) < (int)rates[star - 1];
			res["2"] = CmdItem;
			res["13"] = type;
			res["14"] = num;
			res["3"] = target.Id;
			res["7"] = new JsonArray(ok ? 1 : 0);
			res["9"] = ok ? 1 : 0;
			if (ok)
			{
				target.Hp = 0;
				if (!caught.TryGetValue(fight.Id, out var list)) caught[fight.Id] = list = new List<Fighter>();
				list.Add(target);
			}
			else res["43"] = (string)CatchData["failAlert"];
			return res;
		}

		// After a fight in which a card was used: the stored hp/mp (the server keeps none, as the login
		// data's 0), the bag's goods changed (none: the cards are the fight's) and the caught pets.
		static void CatchEnd(Fight fight, JsonObject awards)
		{
			cardsLeft.Remove(fight.Id, out var left);
			caught.Remove(fight.Id, out var pets);
			var items = BattleData["player"]["items"]?.AsArray() ?? new JsonArray();
			if (left == null || items.All(i => (int)i[0] != ItemCard || left[(int)i[1]] == (int)i[2])) return;
			awards["reshp"] = 0;
			awards["resmp"] = 0;
			awards["useitem"] = new JsonArray();
			if (pets == null) return;
			var catchpet = new JsonArray();
			inWorld.TryGetValue(fight.Sid, out var role);
			foreach (var t in pets)
				catchpet.Add(GivePet(role, (int)Monster(t)["pet"], (int)Monster(t)["level"]));
			awards["catchpet"] = catchpet;
		}
	}
}
