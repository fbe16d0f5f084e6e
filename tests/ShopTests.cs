using Xunit;

namespace Tests
{
	/// <summary>The shop city, the buy screen, the auction and the NPC shops, reached as README says.</summary>
	public class ShopTests
	{
		const string ShopCity = Screens.Anchor + "Panel-ShopCityUI/";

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
				"wait 0.2");

			// Five 小红药 of the consume tab at 20 diamonds: 100 diamonds, 10 points.
			Assert.Contains("购买成功！", output);
			Assert.Contains("Spr-TopBar/Lab-Diamond: 900", output);
			Assert.Contains("Bottom-info/Lab-Integral: 10", output);
			// Two 小红药 of the bound-diamond tab at 10 (bound diamonds 100 - 20), then a new stack
			// of 烟雾弹 for the 10 points, and a second exchange refused.
			Assert.Contains("Spr-TopBar/Lab-DiamondBind: 80", output);
			Assert.Contains("兑换成功！", output);
			Assert.Contains("Bottom-info/Lab-Integral: 0", output);
			Assert.Contains("Bottom-info/Lab-bagNum: 5/30", output);
			Assert.Contains("积分不足！", output);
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
	}
}
