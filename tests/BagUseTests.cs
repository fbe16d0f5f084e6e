using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>The bag's gifts, boxes and map cards and EquipUI's souls, bought in the shop city, from the player.</summary>
	public class BagUseTests
	{
		const string A = "GameRoot/UI_Root/Camera/Anchor/";
		const string Shop = A + "Panel-ShopCityUI/";
		const string Bag = A + "Panel-BagUI/";
		const string Equip = A + "panel-EquipUI/";
		const string Alert = "UI_Alert_A\n  Label-Content: ";

		/// <summary>Buys the shop city's other tab's n-th goods (count of them), and closes the shop.</summary>
		static string[] Buy(int n, int count = 1) => new[]
		{
			"click GameRoot/MainUI/Menus-Top/Menu-603", "wait 1",
			"click " + Shop + "Left-button/Btn-Other", "wait 0.5",
			"click " + Shop + "Panel-Hot/Panel-Left/Panel-ListView/Grid/Item[" + n + "]",
			"click " + Shop + "Panel-Hot/Panel-Right/ImgBtn-Buy", "type " + Shop + "Panel-Hot/Panel-alertBuy/Input_num " + count,
			"click " + Shop + "Panel-Hot/Panel-alertBuy/ImgBtn-buyOk", "wait 0.5",
			"click " + Shop + "Btn-close", "wait 0.5",
		};

		/// <summary>Selects the bag's n-th grid and clicks the button.</summary>
		static string[] Use(int n, string button) => new[]
		{
			"click " + Bag + "Panel-Right/Bag-Grid-All/Grid[" + n + "]", "click " + Bag + "Panel-Left/" + button, "wait 0.5", "print",
		};

		[Fact]
		public void BagUsesAMapCardOnceOpensABoxAndAGiftAndEquipUIGivesTheSwordASoul()
		{
			string output = PlayerRun.Play(Sessions.ToMainScreen.Then(Buy(2)).Then(Buy(3)).Then(Buy(4, 2)).Then(
				"click GameRoot/MainUI/Menus-Bottom/Btn-OpenMenu", "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-201", "wait 1")
				.Then(Use(12, "ImgBtn-use")).Then(Use(10, "ImgBtn-use")).Then(Use(10, "ImgBtn-open")).Then(Use(10, "ImgBtn-use"))
				.Then("click " + Bag + "Btn-close", "wait 0.5").Then(Buy(5)).Then(
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-701", "wait 1",
				"click " + Equip + "Spr-Top/Spr-TopLeftSoul/Spr-Item", "wait 0.5", "print",
				"click " + Equip + "Panel-SelectSoulItemUI/IBtn-OkSelectSoulItemUI", "wait 0.5", "print",
				"click " + Equip + "Spr-Top/Spr-TopLeftSoul/Spr-Item", "click " + Equip + "Panel-SelectSoulItemUI/IBtn-OkSelectSoulItemUI", "wait 0.5", "print",
				"click " + Equip + "TF-TopButton/Btn-Close", "wait 0.5", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-101", "wait 1", "print",
				"click " + A + "Panel-Prop/Panel-TopButton/Btn-Close", "wait 0.5").Then(Sessions.Return).Then(
				"click GameRoot/MainUI/Menus-Bottom/Btn-OpenMenu", "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-101", "wait 1", "print"));

			// 妖王宝箱 50, 新手礼包 30 and two 灵狐图鉴 20 diamonds (bought at once, a grid each, as
			// item.txt's row stacks one). The card raises HP 60 by 50 at once, and once; the box gives
			// one of its three awards; the gift 1000 money and five 小蓝药. The 剑魂 (30) goes on the
			// sword; then none is left to choose. After a return the card's HP is still there (the
			// login data's used pictures).
			BagTests.InOrder(output,
				Alert + "使用成功", "Lab-num: 12/30",
				Alert + "获得", "Lab-num: 11/30",
				Alert + "礼包开启成功", "Lab-num: 10/30", "Grid[3]/Lab-Count: 10",
				Alert + "该图鉴已经使用过", "Lab-baoshi-num: 880",
				"SecondItem-0000/Lab-Name: [33cc33]剑魂[-]", "SecondItem-0000/Lab-Pro: 普攻  10",
				Alert + "附魂成功", Alert + "请选择要附的魂",
				"Panel-Line1/Lab-Value-0: 110", "Panel-Line1/Lab-Value-0: 110");
			Assert.Matches(Alert + "获得(金币×500|经验×300|\\[ffffff\\]小红药\\[-\\]×3)\n", output);
			Assert.Matches("Lab-money-num: (2000|2500)\n", output);
		}
	}
}
