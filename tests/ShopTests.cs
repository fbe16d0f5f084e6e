using Xunit;

namespace Tests
{
	/// <summary>The shop city, the buy screen, the auction and the NPC shops, reached as README says.</summary>
	public class ShopTests
	{
		const string ShopCity = Screens.Anchor + "Panel-ShopCityUI/";
		const string Social = Screens.Anchor + "Panel-SocialContactUI/";
		const string Pay = Screens.Anchor + "UI_Pay/";

		[Fact]
		public void ShopCityUISellsForDiamondsBoundDiamondsAndPointsAndRefusesTooFewPoints()
		{
			string output = Screens.TopMenu(603,
				"wait 1",
				"click " + ShopCity + "Left-button/Btn-Consume",
				"click " + ShopCity + "Panel-Hot/Panel-Right/ImgBtn-Buy",
				"type " + ShopCity + "Panel-Hot/Panel-alertBuy/Input_num 5",
				"click " + ShopCity + "Panel-Hot/Panel-alertBuy/ImgBtn-buyOk",
				"wait 0.5",
				"print",
				"click " + ShopCity + "Left-button/Btn-BindDiamond",
				"click " + ShopCity + "Panel-Hot/Panel-Right/ImgBtn-Buy",
				"type " + ShopCity + "Panel-Hot/Panel-alertBuy/Input_num 2",
				"click " + ShopCity + "Panel-Hot/Panel-alertBuy/ImgBtn-buyOk",
				"wait 0.5",
				"click " + ShopCity + "Left-button/Btn-Integral",
				"click " + ShopCity + "Panel-Integral/Panel-Right/ImgBtn-Buy",
				"click " + ShopCity + "Panel-Integral/Panel-alertExChange/ImgBtn-buyOk",
				"wait 0.5",
				"print",
				"click " + ShopCity + "Panel-Integral/Panel-Right/ImgBtn-Buy",
				"click " + ShopCity + "Panel-Integral/Panel-alertExChange/ImgBtn-buyOk",
				"wait 0.2",
				"print",
				// A gift from the points tab (VIP 3, to 凌霄, picked in the consume tab's gift box).
				"click " + ShopCity + "Btn-close", Screens.OpenMenu, "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-501", "wait 2",
				"click " + Social + "TF-LeftBottom/IBtn-Left", "wait 1",
				"type " + Social + "Panel-AddFriendUI/TF-InputFriend/Input-NameOrId 凌霄",
				"click " + Social + "Panel-AddFriendUI/IBtn-SearchOne-Ok", "wait 1",
				"click " + Social + "Panel-AddFriendUI/ImgBtn-AddFriend-OK", "wait 2",
				"click " + Social + "TF-Top/Btn-Close", "wait 1",
				"click GameRoot/MainUI/Menus-Top/Menu-401", "wait 1",
				"click " + Pay + "Btn_Pay", "click " + Pay + "Btn_Pay", "click " + Pay + "Btn_Pay", "click " + Pay + "Top/Btn_Close", "wait 1",
				"click GameRoot/MainUI/Menus-Top/Menu-603", "wait 1",
				"click " + ShopCity + "Left-button/Btn-Consume",
				"click " + ShopCity + "Panel-Hot/Panel-Right/ImgBtn-Buy",
				"type " + ShopCity + "Panel-Hot/Panel-alertBuy/Input_num 5",
				"click " + ShopCity + "Panel-Hot/Panel-alertBuy/ImgBtn-buyOk",
				"wait 0.5",
				"click " + ShopCity + "Left-button/Btn-Integral",
				"click " + ShopCity + "Panel-Integral/Panel-Right/ImgBtn-Present",
				"click " + ShopCity + "Left-button/Btn-Consume",
				"click " + ShopCity + "Panel-Hot/Panel-Right/ImgBtn-Present",
				"click " + ShopCity + "Panel-Hot/Panel-alertPresent/Panel-left2/Panel-friendList/Friend",
				"click " + ShopCity + "Left-button/Btn-Integral",
				"click " + ShopCity + "Panel-Integral/Panel-alertPresent/ImgBtn-presentOk",
				"wait 0.5");

			// Five 小红药 of the consume tab at 20 diamonds: 100 diamonds, 10 points.
			Assert.Contains("购买成功！", output);
			Assert.Contains("Spr-TopBar/Lab-Diamond: 900", output);
			Assert.Contains("Bottom-info/Lab-Integral: 10", output);
			// Two 小红药 of the bound-diamond tab at 10 (bound diamonds 100 - 20), then a new stack
			// of 烟雾弹 for the 10 points, and a second exchange refused.
			Assert.Contains("Spr-TopBar/Lab-DiamondBind: 80", output);
			Assert.Contains("兑换成功！", output);
			Assert.Contains("Bottom-info/Lab-Integral: 0", output);
			Assert.Contains("Bottom-info/Lab-bagNum: 10/30", output);
			Assert.Contains("积分不足！", output);
			// Five more 小红药 (800 diamonds, 10 points), and 烟雾弹 given for those 10 points.
			Assert.Contains("赠送成功！", output);
			string[] gift = output.Split("== ShopCityUI");
			Assert.Contains("Bottom-info/Lab-Integral: 0", gift[^1]);
			Assert.Contains("Spr-TopBar/Lab-Diamond: 800", gift[^1]);
		}

		[Fact]
		public void BuyUISellsMoneyAndVitalityForBoundDiamondsAndRefusesToFindNoVitality()
		{
			const string Rows = Screens.Anchor + "Panel-BuyUI/Panel-List/Grid/";
			string output = Screens.TopMenu(1403,
				"wait 1",
				"print",
				"click " + Rows + "Item-00/IBtn-Buy",
				"wait 0.5",
				"click " + Rows + "Item-01/IBtn-Buy",
				"wait 0.5",
				"click " + Rows + "Item-02/IBtn-Buy",
				"wait 0.3");

			// buy.txt's first buys: 1000 money for 10 diamonds, 30 vitality for 20.
			Assert.Contains("Item-00/Str-Title/3-Lab: 1000", output);
			Assert.Contains("Item-00/Str-Title/6-Lab: 10", output);
			Assert.Contains("Item-01/Str-Title/6-Lab: 20", output);
			Assert.Contains("Item-00/Lab-Info: 今日剩余 5/5", output);
			// Both paid with bound diamonds (100 - 10 - 20); the rows show the next buys.
			Assert.Contains("Spr-TopBar/Lab-Money: 2000", output);
			Assert.Contains("Spr-TopBar/Lab-Vitality: 130/100", output);
			Assert.Contains("Spr-TopBar/Lab-DiamondBind: 70", output);
			Assert.Contains("Spr-TopBar/Lab-Diamond: 1000", output);
			Assert.Contains("Item-01/Lab-Info: 今日剩余 4/5", output);
			Assert.Contains("Item-01/Str-Title/6-Lab: 40", output);
			// A new role has no vitality left from yesterday to find.
			Assert.Contains("没有可找回的活力", output);
		}
		[Fact]
		public void ShopUISellsForArenaPointsBuysBackWhatWasSoldAndListsTheFamilyShop()
		{
			const string Dialog = Screens.Anchor + "UI_NpcDialog/Root_AllOpt/";
			const string Shop = Screens.Anchor + "Panel-ShopUI/";
			const string Confirm = "TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/Btn-OK";
			const string Apply = Screens.Anchor + "Panel-FamilyApplyUI/Panel-Right/FamilyCreator/Backgrounds/";
			string output = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"touch GameRoot/Game_Root/GameScene/Npc/杂货商",
				"wait 6",
				"click " + Dialog + "Opt_Common_竞技商店",
				"wait 1",
				"click " + Shop + "Panel-Left/BagInfo/Btn-add",
				"click " + Shop + "Panel-Left/ImgBtn-buy",
				"wait 0.5",
				"click " + Shop + "Panel-Right/Shop-Grid-All/Item[3]",
				"click " + Shop + "Panel-Left/ImgBtn-buy",
				"wait 0.5",
				"print",
				"click " + Shop + "Panel-Left/BagInfo/Btn-add",
				"click " + Shop + "Panel-Left/BagInfo/Btn-add",
				"click " + Shop + "Panel-Left/BagInfo/Btn-add",
				"wait 0.2",
				"print",
				"click " + Shop + "Btn-close",
				"touch GameRoot/Game_Root/GameScene/Npc/杂货商",
				"wait 6",
				"click " + Dialog + "Opt_Common_购买物品",
				"wait 1",
				"click " + Shop + "Panel-Top/Btn-sale",
				"wait 0.5",
				"click " + Shop + "Panel-Right/Shop-Grid-All/Item[3]",
				"click " + Shop + "Panel-Left/ImgBtn-buy",
				"click " + Confirm,
				"wait 0.5",
				"print",
				"click " + Shop + "Panel-Top/Btn-back",
				"wait 0.5",
				"click " + Shop + "Panel-Left/ImgBtn-buy",
				"click " + Confirm,
				"wait 0.5",
				"print",
				"click " + Shop + "Btn-close",
				"click GameRoot/MainUI/Menus-Bottom/Btn-OpenMenu",
				"wait 1",
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-1501",
				"wait 2",
				"type " + Apply + "Input-create 凌云殿",
				"click " + Apply + "Btn-create",
				"wait 3",
				"click " + Screens.Anchor + "Panel-FamilyUI/Btn-close",
				"wait 1",
				"touch GameRoot/Game_Root/GameScene/Npc/族务管事",
				"wait 6",
				"click " + Dialog + "Opt_Common_家族商店",
				"wait 1",
				"click " + Shop + "Panel-Left/ImgBtn-buy",
				"wait 0.3",
				"print"));

			// Two 小红药 of dpshop.txt at 10 points and a 强化石 at 20 (act 2101) leave 60 of the new
			// role's 100: three more 强化石 at most.
			Assert.Contains("购买成功！", output);
			Assert.Contains("Panel-Left/SelectInfo/Lab-name: [ffffff]强化石[-]", output);
			Assert.Contains("Panel-Left/BagInfo/Lab-buyNum: 3", output);
			Assert.Contains("DP不足", output);
			// The seven 小红药 (the second stack, after the pets' 洗点符) sold for 50 each (902) and bought back for as much (903).
			Assert.Contains("卖出成功！", output);
			Assert.Contains("Spr-TopBar/Lab-Money: 1350", output);
			Assert.Contains("回购成功！", output);
			Assert.Contains("Panel-Left/BagInfo/Lab-num: 9/30", output);
			// The family shop's goods (1901); a new member has no contribution to pay with.
			Assert.Contains("Panel-Left/FamilyShop/Lab-gongxun: 0", output);
			Assert.Contains("Panel-Left/SelectInfo/Lab-name: [ffffff]小蓝药[-]", output);
			Assert.Contains("功勋不足！", output);
		}
		[Fact]
		public void AuctionUIBidsBuysAndPutsUpUnboundGoodsAndRefusesABidUnderTheStartPrice()
		{
			const string Auction = Screens.Anchor + "Panel-AuctionUI/";
			const string Item = Auction + "Panel-Buy/Panel-buy-Item/";
			const string GoodType = Auction + "Panel-Filter/Obj-Other/PopupList-Parent/PopupList-goodType";
			string output = Screens.BottomMenu(601,
				"wait 1",
				"click " + Auction + "Panel-Filter/Left-button/Btn-Goods",
				"click " + Auction + "Panel-Filter/ImgBtn-FilterOk",
				"wait 1",
				"click " + Auction + "Panel-Buy/Item[2]",
				"type " + Item + "Input-Bid 15",
				"click " + Item + "ImgBtn-item-confirmPrice",
				"wait 0.3",
				"print",
				"type " + Item + "Input-Bid 25",
				"click " + Item + "ImgBtn-item-confirmPrice",
				"wait 0.5",
				"click " + Auction + "Bottom-info/ImgBtn-filter",
				"click " + GoodType,
				"click " + GoodType + "/材料",
				"click " + Auction + "Panel-Filter/ImgBtn-FilterOk",
				"wait 1",
				"print",
				"click " + Auction + "Panel-Buy/Item[2]",
				"click " + Item + "ImgBtn-item-directBuy",
				"wait 1",
				"print",
				"click " + Auction + "Btn-sale",
				"wait 0.5",
				"type " + Auction + "Panel-Sale/SelectInfo/AuctionNum/Input_num 2",
				"click " + Auction + "Panel-Sale/SelectInfo/Checkbox-start",
				"type " + Auction + "Panel-Sale/SelectInfo/Input-initPrice 5",
				"click " + Auction + "Panel-Sale/SelectInfo/Checkbox-end",
				"type " + Auction + "Panel-Sale/SelectInfo/Input-fixedPrice 20",
				"click " + Auction + "ImgBtn-auction",
				"wait 0.5",
				"click " + Auction + "Btn-auctions",
				"wait 0.5",
				"print",
				"click " + Auction + "Panel-SecondTitle/Panel-Title/Title-02",
				"wait 0.5");

			// The house's listings of other players (data/auction.json), by the goods type chosen: 消耗道具
			// (the popup's first, at start) lists 烟雾弹 from 20, 材料 lists 强化石 from 10 (50 at once).
			string[] shown = output.Split("== AuctionUI");
			Assert.Contains("Panel-Buy/Item[2]/Lab-name: [33cc33]烟雾弹[-]", shown[1]);
			Assert.DoesNotContain("Panel-Buy/Item[3]", shown[1]);
			Assert.Contains("出价不得低于起拍价20", shown[0]);
			Assert.Contains("Panel-Buy/Item[2]/Lab-name: [ffffff]强化石[-]", shown[2]);
			Assert.DoesNotContain("Panel-Buy/Item[3]", shown[2]);
			// A bid of 25 on 烟雾弹 and 强化石 bought at once: 1000 - 25 - 50 diamonds.
			Assert.Contains("Spr-TopBar/Lab-Diamond: 975", shown[2]);
			Assert.Contains("Spr-TopBar/Lab-Diamond: 925", output);
			// Two of the new role's five unbound 强化石 put up at 5, 20 at once (act 757), for a fee of 50 money.
			Assert.Contains("Panel-Auction/Item[2]/Lab-Count: 2", output);
			Assert.Contains("Spr-TopBar/Lab-Money: 950", output);
			Assert.Contains("Panel-Auction/Item[2]/Lab-endPrice: 20", output);
			// The bid is in the bids' tab.
			Assert.Contains("Panel-Auction/Item[3]/Lab-curPrice: 25", output);
		}
	}
}
