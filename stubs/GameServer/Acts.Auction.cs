// Stand-in for the game's server (not rebuilt): the auction house (AuctionUI: acts 757, 1032,
// 2801-2807), answered from the request and data/auction.json (the listings of other players that
// the house opens with, goods, equipment and pets; the equipment part code of each slot of equip.json,
// the race of each pet, pet.txt's pettype; a listing's hours, the listings a role may have at VIP 0 in vip.txt, the
// fee in money a diamond of the price). Bids and buys are paid in diamonds; the listings, bids and
// favourites are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Acts
	{
		static JsonNode AuctionData => Data.Of("auction.json");

		class Listing
		{
			public int Id, Seller, Kind, Type, Num, Count, Price, Fixed, Bidder;
			public long End;
			public JsonNode Pet, Equip;
		}

		static List<Listing> listings;
		static int nextListingId = 1;
		static readonly Dictionary<int, HashSet<int>> roleBids = new Dictionary<int, HashSet<int>>();
		static readonly Dictionary<int, HashSet<int>> roleCollects = new Dictionary<int, HashSet<int>>();

		/// <summary>The house's listings; it opens with the data file's, put up by other players.</summary>
		static List<Listing> Listings()
		{
			if (listings == null)
			{
				listings = new List<Listing>();
				foreach (JsonNode l in AuctionData["listings"].AsArray())
					listings.Add(new Listing { Id = nextListingId++, Seller = (int)l["seller"], Kind = 1, Type = (int)l["type"], Num = (int)l["num"],
						Count = (int)l["count"], Price = (int)l["price"], Fixed = (int)l["fixed"], End = ListingEnd(), Equip = (int)l["type"] == 8 ? NewEquip(l) : null });
				foreach (JsonNode l in AuctionData["pets"].AsArray())
					listings.Add(new Listing { Id = nextListingId++, Seller = (int)l["seller"], Kind = 2, Num = (int)l["num"], Count = 1,
						Price = (int)l["price"], Fixed = (int)l["fixed"], End = ListingEnd(), Pet = PetRow(nextPetId++, (int)l["num"], (int)l["lv"]) });
			}
			listings.RemoveAll(l => l.End <= JavaTime(DateTimeOffset.Now));
			return listings;
		}

		static long ListingEnd() => JavaTime(DateTimeOffset.Now.AddHours((int)AuctionData["hours"]));

		// A listing as createGoods / createPetItem read it: [id, kind (1 goods, 2 pet), goods type, number
		// (the pet's), count, pet id, current price, fixed price, end (java time), quality as text].
		static JsonNode ListingRow(Listing l) => new JsonArray(l.Id, l.Kind, l.Type, l.Num, l.Count, l.Pet != null ? (int)l.Pet[0] : 0,
			l.Price, l.Fixed, l.End, "1");

		static JsonArray Rows(IEnumerable<Listing> ls) => new JsonArray(ls.Select(ListingRow).ToArray());

		/// <summary>Puts up a listing of the role for its fee in money (10 a diamond of the start price, else of the fixed price).</summary>
		static string PutUp(RoleRec role, int price, int fixedPrice)
		{
			if (Listings().Count(l => l.Seller == role.Id) >= (int)AuctionData["maxListings"]) return "拍卖物品数量已达上限";
			if (price < 1 && fixedPrice < 10) return "请输入起始竞拍价格或一口价";
			if (fixedPrice > 0 && price >= fixedPrice) return "起始竞拍价格不得高于一口价";
			int fee = (price > 0 ? price : fixedPrice) * (int)AuctionData["feePerDiamond"];
			if (MoneyOf(role) < fee) return "金币不足，无法支付寄售费";
			roleMoney[role.Id] = MoneyOf(role) - fee;
			return null;
		}

		/// <summary>Gives the previous bidder back the diamonds of the bid.</summary>
		static void Outbid(Listing l)
		{
			if (l.Bidder != 0) roleDiamonds[l.Bidder] = (roleDiamonds.TryGetValue(l.Bidder, out int d) ? d : (int)Data.Root["newRole"]["diamond"]) + l.Price;
		}

		// 2801 the listings to buy: kind (1 goods, 2 pets), goods type (8 equipment, an item type, or 0),
		// filters [[code, ...]...] (1 number, 2 equipment attribute [code, min, max] of its base, 3 a pet's level
		// range, 8 a pet's race, 10 equipment part), page (9 a page), order.
		// Answer: [the count, [this page's listings]]. The role's own listings are not offered.
		// 2804 the role's own listings, bids and favourites: [[...], [...], [...]].
		static readonly bool auctionLists = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int kind = r.Int(), goodType = r.Int();
			var filters = JsonNode.Parse(r.Utf()).AsArray();
			int page = Math.Max(1, r.Int());
			IEnumerable<Listing> found = Listings().Where(l => l.Seller != role.Id && l.Kind == kind);
			if (kind == 1)
			{
				bool equip = filters.Any(f => (int)f[0] == 10);
				found = found.Where(l => equip ? l.Type == 8 : l.Type != 8 && (goodType == 0 || goodType == 8 || l.Type == goodType));
			}
			foreach (JsonNode f in filters)
				if ((int)f[0] == 1) { int num = (int)f[1]; found = found.Where(l => l.Num == num); }
				else if ((int)f[0] == 3 && kind == 2) { int lo = (int)f[1], hi = (int)f[2]; found = found.Where(l => (int)l.Pet[5] >= lo && (int)l.Pet[5] <= hi); }
				else if ((int)f[0] == 10) { int part = (int)f[1]; found = found.Where(l => (int)AuctionData["partOfSlot"][((int)EquipRow(l.Num)["slot"]).ToString()] == part); }
				else if ((int)f[0] == 2)
				{
					int attr = (int)f[1], lo = (int)f[2], hi = (int)f[3];
					found = found.Where(l => l.Equip != null && ((string)l.Equip["info"][4]).Split('|').Select(a => a.Split(',').Select(int.Parse).ToArray())
						.Any(a => a[0] == attr && a[1] >= lo && a[1] <= hi));
				}
				else if ((int)f[0] == 8) { int race = (int)f[1]; found = found.Where(l => (int)AuctionData["petRaces"][l.Num.ToString()] == race); }
			var all = found.ToList();
			return Ok(new JsonArray(all.Count, Rows(all.Skip((page - 1) * 9).Take(9))));
		}, 2801)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			var ls = Listings();
			return Ok(new JsonArray(Rows(ls.Where(l => l.Seller == role.Id)),
				Rows(ls.Where(l => SetOf(roleBids, role).Contains(l.Id))), Rows(ls.Where(l => SetOf(roleCollects, role).Contains(l.Id)))));
		}, 2804);

		// 757 put up goods: id of the bag's stack, count, start price, fixed price; only unbound goods.
		// 1032 put up a pet: pet id, start price, fixed price. Answer: the listing's id, as text.
		static readonly bool auctionPutUp = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int(), count = r.Int(), price = r.Int(), fixedPrice = r.Int();
			ItemsOf(role);
			var bag = roleItems[role.Id][0].AsArray();
			JsonNode stack = bag.FirstOrDefault(b => (int)b["id"] == id);
			if (stack == null) return Fail("背包中没有该物品");
			if ((int)stack["bind"] != 0) return Fail("绑定的物品不能拍卖");
			if (count < 1 || count > (int)stack["amount"]) return Fail("拍卖数量有误");
			string refused = PutUp(role, price, fixedPrice);
			if (refused != null) return Fail(refused);
			stack["amount"] = (int)stack["amount"] - count;
			if ((int)stack["amount"] <= 0) bag.Remove(stack);
			var l = new Listing { Id = nextListingId++, Seller = role.Id, Kind = 1, Type = (int)stack["type"], Num = (int)stack["num"], Count = count,
				Price = price, Fixed = fixedPrice, End = ListingEnd() };
			Listings().Add(l);
			return Ok(l.Id.ToString());
		}, 757)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int petId = r.Int(), price = r.Int(), fixedPrice = r.Int();
			var pets = PetsOf(role);
			JsonNode pet = pets.FirstOrDefault(p => (int)p[0] == petId);
			if (pet == null) return Fail("没有这只宠物");
			string refused = PutUp(role, price, fixedPrice);
			if (refused != null) return Fail(refused);
			pets.Remove(pet);
			var l = new Listing { Id = nextListingId++, Seller = role.Id, Kind = 2, Num = (int)pet[1], Count = 1, Price = price, Fixed = fixedPrice,
				End = ListingEnd(), Pet = pet };
			Listings().Add(l);
			return Ok(l.Id.ToString());
		}, 1032);

		// 2802 bid: listing id, price (diamonds, above the current price); the bidder before gets his back.
		// 2803 buy at the fixed price: listing id; the goods go to the bag, a pet to the pets, the
		// diamonds to the seller. 2805 / 2806 favourite / no more: listing id. Answers: empty.
		// 2807 a pet's or equipment's detail: listing id; answer: the pet, as the login data gives it, or the
		// equipment's record.
		static readonly bool auctionDeals = Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int(), price = r.Int();
			Listing l = Listings().FirstOrDefault(x => x.Id == id);
			if (l == null) return Fail("该物品已下架");
			if (l.Seller == role.Id) return Fail("不能竞拍自己的物品");
			if (l.Price <= 0) return Fail("此物品只能一口价购买");
			if (l.Bidder == 0 && price < l.Price) return Fail("出价不得低于起拍价" + l.Price);
			if (l.Bidder != 0 && price <= l.Price) return Fail("出价必须高于当前价格" + l.Price);
			if (!SpendDiamonds(role, price, false)) return Fail("钻石不足");
			Outbid(l);
			l.Price = price;
			l.Bidder = role.Id;
			SetOf(roleBids, role).Add(l.Id);
			return Ok("");
		}, 2802)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int();
			Listing l = Listings().FirstOrDefault(x => x.Id == id);
			if (l == null) return Fail("该物品已下架");
			if (l.Seller == role.Id) return Fail("不能购买自己的物品");
			if (l.Fixed <= 0) return Fail("此物品不允许直接购买");
			if (!SpendDiamonds(role, l.Fixed, false)) return Fail("钻石不足");
			Outbid(l);
			Listings().Remove(l);
			if (l.Kind == 1) AddToBag(role, l.Type, l.Num, l.Count);
			else PetsOf(role).Add(l.Pet);
			var seller = inWorld.Values.FirstOrDefault(x => x.Id == l.Seller) ?? accounts.Values.SelectMany(a => a.Roles.Values).FirstOrDefault(x => x.Id == l.Seller);
			if (seller != null) roleDiamonds[seller.Id] = DiamondOf(seller) + l.Fixed;
			return Ok("");
		}, 2803)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int();
			if (!Listings().Any(x => x.Id == id)) return Fail("该物品已下架");
			SetOf(roleCollects, role).Add(id);
			return Ok("");
		}, 2805)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			SetOf(roleCollects, role).Remove(r.Int());
			return Ok("");
		}, 2806)
			&& Register((r, sid) =>
		{
			if (!inWorld.TryGetValue(sid, out var role)) return Fail(SessionLost);
			int id = r.Int();
			Listing l = Listings().FirstOrDefault(x => x.Id == id);
			if (l == null) return Fail("该物品已下架");
			if (l.Pet == null && l.Equip == null) return Fail("没有详细信息");
			return Ok(l.Pet ?? l.Equip);
		}, 2807);
	}
}
