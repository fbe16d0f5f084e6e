// Stand-in for the game's server (not rebuilt): the acts of the bag, equipment, shop, pay and
// assistant screens, answered from the request's fields and data/goods.json. Each role's goods
// are kept in memory.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode GoodsData => Data.Of("goods.json");

		static readonly Dictionary<int, JsonArray> roleItems = new Dictionary<int, JsonArray>();
		static int nextItemId = 1;

		/// <summary>The role's goods (Role.SetDataByJson's "item"): [bag, temporary bag, store, worn], each goods {id, type, num, amount, bind}; a new role gets the data file's.</summary>
		static JsonNode ItemsOf(RoleRec role)
		{
			if (!roleItems.TryGetValue(role.Id, out var items))
			{
				JsonArray Goods(string where) => new JsonArray(GoodsData["newRoleItems"][where].AsArray().Select(g => (JsonNode)new JsonObject
				{
					["id"] = nextItemId++, ["type"] = (int)g["type"], ["num"] = (int)g["num"], ["amount"] = (int)g["amount"], ["bind"] = BindOf((int)g["type"], (int)g["num"]),
				}).ToArray());
				roleItems[role.Id] = items = new JsonArray(Goods("bag"), new JsonArray(), Goods("store"), NewRoleWorn());
			}
			return items.DeepClone();
		}

		/// <summary>Whether the goods stack in the bag: not a map card whose item row holds one a stack (baguse.json's mapCards).</summary>
		static bool Stacks(int type, int num) => type != 11 || (int?)BagUseData["mapCards"][num.ToString()]?["stack"] != 1;

		/// <summary>Adds count of the goods to the role's bag (to its stack of the same binding, or a new one, bound as the goods' item row gives it; goods that don't stack always a new one) and gives the stack as a bag change (zone 0).</summary>
		static JsonNode AddToBag(RoleRec role, int type, int num, int count)
		{
			ItemsOf(role);
			var bag = roleItems[role.Id][0].AsArray();
			int bind = BindOf(type, num);
			JsonNode stack = Stacks(type, num) ? bag.FirstOrDefault(b => (int)b["type"] == type && (int)b["num"] == num && (int)b["bind"] == bind) : null;
			if (stack == null)
				bag.Add(stack = new JsonObject { ["id"] = nextItemId++, ["type"] = type, ["num"] = num, ["amount"] = 0, ["bind"] = bind });
			stack["amount"] = (int)stack["amount"] + count;
			var changed = stack.DeepClone();
			changed["zone"] = 0;
			return changed;
		}

		/// <summary>AddToBag for count goods at once, goods that don't stack a stack each; gives the stacks that changed.</summary>
		static JsonNode[] AddStacksToBag(RoleRec role, int type, int num, int count) => Stacks(type, num)
			? new[] { AddToBag(role, type, num, count) } : Enumerable.Range(0, count).Select(_ => AddToBag(role, type, num, 1)).ToArray();

		/// <summary>The assistant's saved data (Assistant's constructor): [signed days of the month, claimed sign awards, activeness, task progress, claimed activeness awards, claimed experience awards].</summary>
		static JsonNode WelfareOf(RoleRec role)
		{
			JsonNode w = GoodsData["welfare"];
			return new JsonArray(w["signedDays"].DeepClone(), w["signAwards"].DeepClone(), (int)w["activeness"], new JsonArray(), new JsonArray(), new JsonArray());
		}
	}
}
