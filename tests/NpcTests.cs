using Xunit;

namespace Tests
{
	public class NpcTests
	{
		const string Dialog = Screens.Anchor + "UI_NpcDialog/";

		[Fact]
		public void TouchingTheGrocerOpensHisDialogAndHisShopSellsFromTheTables()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"touch GameRoot/Game_Root/GameScene/Npc/杂货商",
				"wait 6",
				"print",
				"click " + Dialog + "Root_AllOpt/Opt_Common_购买物品",
				"wait 2",
				"print",
				"click " + Screens.Anchor + "Panel-ShopUI/Panel-Left/ImgBtn-buy",
				"wait 2",
				"print"));

			Assert.Contains("Lab_NpcName: 杂货商", screen);
			Assert.Contains("== ShopUI", screen);
			Assert.Contains("Lab-name: [ffffff]小红药[-]", screen);
			Assert.Contains("Lab-price: 100", screen);
			Assert.Contains("Lab-money-num: 1000", screen);
			Assert.Contains("Lab-money-num: 900", screen);
		}
	}
}
