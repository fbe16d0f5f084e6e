using Xunit;

namespace Tests
{
	/// <summary>The pet home's research building (PetHomeReseurchUI): research, harvest, transform and exchange of pet equipment.</summary>
	public class PetHomeResearchTests
	{
		const string Research = Screens.Anchor + "Panel-PetHomeReseurchUI/";
		const string Bag = Research + "Panel-Left/Panel-TempBag/RightInfo/";

		[Fact]
		public void ResearchGivesEquipmentWhichIsHarvestedTurnedIntoRunesAndExchangedForStarSandUntilTooLittleIsLeft()
		{
			const string world = Screens.Anchor + "Panel-WorldMap/Tex-WorldMap";
			const string gather = "click " + Research + "Panel-ExtractResult/Button-Gather";
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Right/Menu-1204", "wait 1",
				"click " + world, "wait 1", "click " + world + "/TF-Icon/Str-MapIcon[3]", "wait 12",
				"click GameRoot/MainUI/Menus-Top/Menu-1107", "wait 2", "touch GameRoot/Game_Root/GameScene/小木屋/Building_6", "wait 1",
				"click " + Research + "Panel-Right/0/Btn-bless", "wait 1.5", "print", gather,
				"click " + Research + "Panel-Right/0/Btn-bless", "wait 1.5", gather,
				"click " + Research + "Panel-Right/1/Btn-bless", "wait 1.5", gather,
				"click " + Research + "Panel-Left/Btn-tempbag", "wait 1", "click " + Bag + "Btn-harvest", "wait 0.5",
				"click " + Bag + "Btn-change", "wait 0.3", "print",
				"click " + Research + "Panel-Left/Btn-equipbag", "wait 1", "click " + Bag + "Btn-change", "wait 0.3", "print",
				"click " + Research + "Panel-Left/Btn-equipexchange", "wait 1", "click " + Bag + "Btn-exchange", "wait 0.3", "print",
				"wait 2", "click " + Bag + "Btn-exchange", "wait 0.3", "print"));
			string[] parts = run.Split("== MainUI");
			// A research for 100 money (act 1027; pet_bless.txt's equip_bless_cost) gives 灵牙.
			Assert.Contains("Panel-ExtractResult/Prefab-Result(Clone)/Label-Desc: [ffffff]灵牙", parts[0]);
			Assert.Contains("Panel-Top/Money: 900", parts[0]);
			// The second gives 10 star sand, the diamond one 灵目; 灵牙 is harvested (1026) and 灵目 turned
			// into its quality's 10 runes (1028; pet_equip_change).
			Assert.Contains("Label-Content: 转化成功，获得符石 10 点", parts[1]);
			Assert.Contains("Panel-Top/Pebble: 15", parts[1]);
			Assert.Contains("Panel-Top/DiamondBind: 90", parts[1]);
			// The server's luck after each research: 1 for money, 5 for diamonds.
			Assert.Contains("Panel-Right/LuckyValue/Lab-value: 7 / 100", parts[1]);
			Assert.Contains("Panel-Left/Btn-tempbag/labelTag: 临时背包 0/32", parts[1]);
			Assert.Contains("Panel-Left/Btn-equipbag/labelTag: 装备背包 3/100", parts[1]);
			// The bag's first, the role's 灵牙, into 5 runes (1029).
			Assert.Contains("Label-Content: 转化成功，获得符石 5 点", parts[2]);
			Assert.Contains("Panel-Left/Btn-equipbag/labelTag: 装备背包 2/100", parts[2]);
			// 灵牙 for the 10 star sand (1025; research_science), then too little is left.
			Assert.Contains("Label-Content: 兑换成功！恭喜获得装备 灵牙", parts[3]);
			Assert.Contains("Panel-Top/EquipPoint: 0", parts[3]);
			Assert.Contains("Panel-Left/Btn-equipbag/labelTag: 装备背包 3/100", parts[3]);
			Assert.Contains("Label-Content: 星沙不够哦~", parts[4]);
			Assert.DoesNotContain("Exception", run);
		}
	}
}
