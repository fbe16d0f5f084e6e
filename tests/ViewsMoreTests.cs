using Xunit;

namespace Tests
{
	/// <summary>
	/// More screens that rely on what their prefab wires, built from their views (002_Battle/res/Views):
	/// AuctionUI's inputs and filter popups, PetSkillBlessUI's auto-harvest toggle, UI_Login's account name input.
	/// </summary>
	public class ViewsMoreTests
	{
		const string Auction = Screens.Anchor + "Panel-AuctionUI/";
		const string Item = Auction + "Panel-Buy/Panel-buy-Item/";
		const string Sale = Auction + "Panel-Sale/SelectInfo/";
		const string Filter = Auction + "Panel-Filter/";
		const string Equip = Filter + "Obj-RoleEquip/PopupList-Parent/PopupList-";
		const string Race = Filter + "Obj-Pet/PopupList-Parent/PopupList-race";
		const string Search = "click " + Filter + "ImgBtn-FilterOk";
		const string Again = "click " + Auction + "Bottom-info/ImgBtn-filter";
		const string Bless = Screens.Anchor + "Panel-PetSkillBlessUI/";

		[Fact]
		public void AuctionUIChecksTheTappedInputAndPetSkillBlessUIsAutoHarvestPutsTheBookInTheSkillBag()
		{
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then(Screens.OpenMenu, "wait 1",
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-601", "wait 1",
				"click " + Filter + "Left-button/Btn-Goods", "click " + Filter + "Obj-Other/PopupList-Parent/PopupList-goodType",
				"click " + Filter + "Obj-Other/PopupList-Parent/PopupList-goodType/材料", Search, "wait 1",
				"click " + Auction + "Panel-Buy/Item[2]", "click " + Item + "Input-Bid", "type " + Item + "Input-Bid 50", "print",
				"type " + Item + "Input-Bid 30", "print",
				// the equipment's part and attribute (物攻 or 命中 from 20 to 30), the pet's race
				Again, "click " + Filter + "Left-button/Btn-RoleEquip", "click " + Equip + "part", "click " + Equip + "part/衣服", Search, "wait 0.5", "print",
				Again, "click " + Equip + "part", "click " + Equip + "part/武器", "type " + Filter + "Obj-RoleEquip/Input01 20",
				"type " + Filter + "Obj-RoleEquip/Input02 30", "click " + Equip + "power", "click " + Equip + "power/命中", Search, "wait 0.5", "print",
				Again, "click " + Equip + "power", "click " + Equip + "power/物攻", Search, "wait 0.5", "print",
				Again, "click " + Filter + "Left-button/Btn-Pet", "click " + Filter + "Obj-Pet/Checkbox10", "click " + Race, "click " + Race + "/妖兽", Search, "wait 0.5", "print",
				Again, "click " + Race, "click " + Race + "/灵兽", Search, "wait 0.5", "print",
				Again, "click " + Filter + "Left-button/Btn-Goods", Search, "wait 0.5", "print",
				"click " + Auction + "Btn-sale", "wait 0.5", "click " + Sale + "Input-initPrice",
				"type " + Sale + "Input-initPrice 12345678", "print", "type " + Sale + "Input-initPrice 007", "print",
				"click " + Auction + "Btn-close", "wait 1",
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-301", "wait 2",
				"click " + Screens.Anchor + "Panel-PetUI/Panel-ViewTitleBtn/Button-Skill",
				"click " + Screens.Anchor + "Panel-PetUI/Panel-Skill/Button-GotoBless", "wait 1",
				"click " + Bless + "Panel-Left/Btn-tempbag", "click " + Bless + "Panel-Right/Checkbox-AutoHarvest",
				"click " + Bless + "Panel-Right/1/Btn-bless", "wait 3", "click " + Bless + "Panel-ExtractResult/Button-Gather", "print"));
			string[] shown = run.Split("== AuctionUI");
			// 材料's 强化石 from 10, 50 at once (data/auction.json): a bid of 50 is refused, 30 becomes its price.
			Assert.Contains("Label-Content: 出价必须低于一口价", shown[0]);
			Assert.Contains("Panel-Buy/Panel-buy-Item/Lab-curPrice: 30", shown[2]);
			// 青铜剑 (物攻 25, 命中 6) is a weapon: not a 衣服, nor of 命中 20 to 30, but of 物攻 20 to 30;
			// 灵狐 is of pet.txt's 灵兽, not 妖兽.
			foreach (int none in new[] { 3, 4, 6 }) Assert.DoesNotContain("Panel-Buy/Item[2]", shown[none]);
			Assert.Contains("Panel-Buy/Item[2]/Lab-name: [ffffff]青铜剑[-]", shown[5]);
			Assert.Contains("Panel-Buy/Item[2]/Lab-name: [ffffff]灵狐", shown[7]);
			// Back on the goods tab after the pet's search, its popup's 材料 lists 强化石 only again (not the pets' goods type 0).
			Assert.Contains("Panel-Buy/Item[2]/Lab-name: [ffffff]强化石[-]", shown[8]);
			Assert.DoesNotContain("Panel-Buy/Item[3]", shown[8]);
			// The sale's start price: eight digits are refused, "007" is read as 7, a fee of 70 money.
			Assert.Contains("Label-Content: 价格不能超过1000000", shown[8]);
			Assert.Contains("Panel-Sale/SelectInfo/Input-initPrice: 7", shown[10]);
			Assert.Contains("Panel-Sale/SelectInfo/Lab-cost: 70", shown[10]);
			// The senior bless's first outcome is a 重击石 book (data/petscreens.json): harvested at once.
			string bless = run.Substring(run.IndexOf("== PetSkillBlessUI"));
			Assert.Contains("Panel-Right/Checkbox-AutoHarvest: [x]", bless);
			Assert.Contains("Panel-Left/Btn-tempbag/labelTag: 临时背包 0/32", bless);
			Assert.Contains("Panel-Left/Btn-skillbag/labelTag: 技能背包 3/100", bless);
			Assert.DoesNotContain("Exception", run);
		}

		[Fact]
		public void UI_LoginsNameInputBringsTheSavedPasswordOfAnotherAccount()
		{
			const string Login = Sessions.Login + "Root2-Login/";
			const string ChooseUser = "click " + Sessions.Login + "Root-LastLoginServer/Spr-UserNameBg/Lab-ChooseUser";
			string run = PlayerRun.Play("wait 3",
				"type " + Login + "Spr-UserNameBg/Input-UserName abc123", "type " + Login + "Spr-PswBg/Input-Psw 123456",
				"click " + Login + "Btn-Login", "wait 1", ChooseUser, "wait 1",
				"type " + Login + "Spr-UserNameBg/Input-UserName xyz789", "type " + Login + "Spr-PswBg/Input-Psw 654321",
				"click " + Login + "Btn-Login", "wait 1", ChooseUser, "wait 1", "print",
				"click " + Login + "Spr-UserNameBg/Input-UserName", "type " + Login + "Spr-UserNameBg/Input-UserName abc123", "print",
				"click " + Login + "Btn-Login", "wait 1", "print");
			string[] shown = run.Split("== UI_Login");
			// Logged out (act 202), the form holds the last account; the first one's name brings its password.
			Assert.Contains("Root2-Login/Spr-PswBg/Input-Psw: 654321", shown[1]);
			Assert.Contains("Root2-Login/Spr-PswBg/Input-Psw: 123456", shown[2]);
			Assert.Contains("Root-LastLoginServer/Spr-UserNameBg/Lab-UserName: abc123", shown[3]);
			Assert.DoesNotContain("Exception", run);
		}
	}
}
