using Xunit;

namespace Tests
{
	/// <summary>The pet home's buildings, chosen from the home's menu and touched (PetWorkUI's training and work, PetFarmUI), and its shop.</summary>
	public class PetHomeTests
	{
		const string Work = Screens.Anchor + "Panel-PetWorkUI/";
		const string Plant = Screens.Anchor + "Panel-PetFarm/Panel-Plant/";
		const string Crops = Plant + "Child-SelectCrop/Panel-CropContainer/Child-CropContainer/";
		const string Ok = "click TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/Btn-OK";
		const string Home = "GameRoot/Game_Root/GameScene/小木屋/";

		[Fact]
		public void TheHomesPetLeavesItsWorkTrainsPlantsAndClearsACropOpensAnotherAndGoesBackToWork()
		{
			const string world = Screens.Anchor + "Panel-WorldMap/Tex-WorldMap";
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Right/Menu-1204", "wait 1",
				"click " + world, "wait 1", "click " + world + "/TF-Icon/Str-MapIcon[3]", "wait 12",
				"click GameRoot/MainUI/Menus-Top/Menu-1104", "wait 2", "touch " + Home + "Building_3", "wait 1", "print",
				"click " + Work + "Spr-WorkList/WorkList/Grid/WorkItem0000", Ok, "wait 1", "print",
				"click " + Work + "Btn-Close", "wait 2",
				"click GameRoot/MainUI/Menus-Top/Menu-1103", "wait 2", "touch " + Home + "Building_2", "wait 1",
				"click " + Work + "Spr-PetList/PetList/Grid/PetItem0000_1001", "click " + Work + "Child-Instruction/Btn-Operate", Ok,
				"wait 1", "print", "click " + Work + "Spr-WorkList/WorkList/Grid/WorkItem0000", Ok, "wait 1", "print",
				"click " + Work + "Btn-Close", "wait 2",
				"click GameRoot/MainUI/Menus-Top/Menu-1108", "wait 2", "touch " + Home + "Land_1", "wait 1",
				"click " + Crops + "Child-Crop-2", "print",
				"click " + Crops + "Child-Crop-1", "print", "click " + Plant + "Panel-OpenCrop/Button-OpenCrop", "wait 0.5", "print",
				"click " + Crops + "Child-Crop-0", "click " + Plant + "Child-SelectCrop/Button-Next-Pet",
				"click " + Plant + "Child-SelectPet/Button-Next-Commit", "click " + Plant + "Child-CommitPlant/Button-Commit-Plant",
				"wait 0.5", "print", "wait 2",
				"touch " + Home + "Land_1", "wait 1", "print",
				"click " + Screens.Anchor + "Panel-PetFarm/Panel-CheckLand/Child-CheckLand/Button-Clear-Planted", Ok, "wait 0.5", "print",
				"wait 2", "click GameRoot/MainUI/Menus-Top/Menu-1104", "wait 2", "touch " + Home + "Building_3", "wait 1",
				"click " + Work + "Spr-PetList/PetList/Grid/PetItem0000_1001", "click " + Work + "Child-Instruction/Btn-Operate", Ok,
				"wait 1", "print"));
			string[] parts = run.Split("== MainUI");
			// The home's pet is at work since the role was made (act 1215 breaks the work off).
			Assert.Matches(@"WorkItem0000/Lab-Time: 0:00:\d\d", parts[0]);
			Assert.Contains("PetItem0000_1001/Lab-Name: 灵狐", parts[1]);
			Assert.Contains("Child-Instruction/Lab-Harvest: [ffff00]可获得金钱[-]:60", parts[1]);
			// The training (1209), broken off (1211): 30 experience and the pet's talent's 10%.
			Assert.Contains("Title/Label: 训练场", parts[2]);
			Assert.Matches(@"WorkItem0000/Lab-Time: 0:00:5\d", parts[2]);
			Assert.DoesNotContain("PetItem0000_1001", parts[2]);
			Assert.Contains("Child-Instruction/Lab-Harvest: [ffff00]可获得经验[-]:33", parts[3]);
			// The farm: 灵花 waits for the farm's Lv.2; 灵果 opens for 100 of the home's 300 crystal stuff (1226).
			Assert.Contains("Label-Content: 解锁需要[f5de20]农场[e30c0c] Lv.2", parts[4]);
			Assert.Contains("Child-NeedAsset/Label-Amount: 100", parts[5]);
			Assert.Contains("Child-HaveAsset/Label-Amount: 300", parts[5]);
			Assert.Contains("Label-Content: 成功解锁[5fed32] 灵果 [ffffff]，赶快种植吧", parts[6]);
			Assert.Contains("Child-Crop-1/Lab-Times: 0/3", parts[6]);
			// The pet plants 灵草 (1220); the land shows it growing, and clearing it (1222) frees the pet.
			Assert.Contains("Label-Content: 成功种植一颗[5fed32] 灵草", parts[7]);
			Assert.Contains("Child-Planted-Crop/Lab-Name: 灵草", parts[8]);
			Assert.Contains("Child-Planted-Pet/Lab-Name: 灵狐", parts[8]);
			Assert.Matches(@"Lab-Harvest-Time: 0:\d\d", parts[8]);
			Assert.Contains("Label-Content: 成功铲除[5fed32]灵草", parts[9]);
			// Back to work (1213): a minute of it.
			Assert.Matches(@"WorkItem0000/Lab-Time: 0:00:5\d", parts[10]);
			Assert.DoesNotContain("Exception", run);
		}

		[Fact]
		public void TheWorkBuildingAndItsScienceAreUpgradedForCrystalStuffAndTheShopGivesGoodsForTheHomesPoints()
		{
			const string world = Screens.Anchor + "Panel-WorldMap/Tex-WorldMap";
			const string shop = Screens.Anchor + "Panel-PetHomeShopUI/";
			const string upgrade = Screens.Anchor + "Panel-PetHomeUpgrade/Child-Building-Container/";
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Right/Menu-1204", "wait 1",
				"click " + world, "wait 1", "click " + world + "/TF-Icon/Str-MapIcon[3]", "wait 12",
				"click GameRoot/MainUI/Menus-Top/Menu-1110", "wait 1", "click " + shop + "Panel-LeftInfo/Btn-exchange", "wait 0.3", "print",
				"click " + shop + "Btn-close", "wait 1", "click GameRoot/MainUI/PetHome/Btn-Up", "wait 1",
				"click " + upgrade + "Child-Upgrade-2/Child-Next/Button-Upgrage", "wait 1",
				"click " + upgrade + "Child-Upgrade-1/Child-Next/Button-Upgrage", "wait 0.3", "print",
				"click " + Screens.Anchor + "Panel-PetHomeUpgrade/Button-Close", "wait 1", "click GameRoot/MainUI/Menus-Top/Menu-1110", "wait 1",
				"click " + shop + "Panel-LeftInfo/Btn-exchange", "wait 0.5", "print",
				"click " + shop + "Btn-close", "wait 1", "click GameRoot/MainUI/Menus-Top/Menu-1104", "wait 2", "touch " + Home + "Building_3", "wait 1",
				"click " + Work + "Child-Top-Operate/Button-Operate", "wait 0.3", "print",
				"click " + Work + "Panel-Commit-Operate/Button-Commite-Operate", "wait 0.3", "print"));
			string[] parts = run.Split("== MainUI");
			// A new home has no points; the work building's upgrade (act 1203) to Lv.2 takes 200 of the
			// home's 300 crystal stuff and gives 10 points, and 资质丹 takes 5 of them (act 1207).
			Assert.Contains("Panel-RightInfo/Content/Amount: 0", parts[0]);
			Assert.Contains("Label-Content: 家园积分不够哦~", parts[0]);
			Assert.Contains("Items/Item(Clone)[2]/_lbName: 易性果", parts[0]);
			Assert.Contains("Child-Upgrade-2/Lab-BuildingLv: 贸易商会 Lv.2", parts[1]);
			Assert.Contains("Child-Upgrade-2/Lab-Desc-Content: 3", parts[1]);
			Assert.Contains("Lab-Stone-Amount: 100", parts[1]);
			// The training building's Lv.2 wants 200 too.
			Assert.Contains("Label-Content: [e30c0c]水晶资材[ffffff]数量不满足[00ff00]训练所[ffffff]升级条件", parts[1]);
			Assert.Contains("Child-Upgrade-1/Lab-BuildingLv: 训练所 Lv.1", parts[1]);
			Assert.Contains("Label-Content: 恭喜获得 资质丹 ，家园积分 [e30c0c]-5[-]", parts[2]);
			Assert.Contains("Panel-RightInfo/Content/Amount: 5", parts[2]);
			// The work's science (act 1204), open at the work building's Lv.2: the base money 50 -> 60 for the other 100.
			Assert.Contains("Child-Operate/Label-Next: 60", parts[3]);
			Assert.Contains("Child-BuildingCondition/Label-Condition: 商会Lv.2", parts[3]);
			Assert.Contains("Child-NeedAsset/Label-Amount: 100", parts[3]);
			Assert.Contains("Label-Content: 提升成功，金钱加成增加至", parts[4]);
			Assert.Contains("Child-Top-Operate/Sprite-Data/Label-Data: 60", parts[4]);
			Assert.DoesNotContain("Child-Top-Operate/Button-Operate", parts[4]);
			Assert.DoesNotContain("Exception", run);
		}
	}
}
