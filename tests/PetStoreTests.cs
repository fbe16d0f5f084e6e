using Xunit;

namespace Tests
{
	/// <summary>The pet home's store (PetStoreHouseUI): a pet dragged from the bag into the store and back.</summary>
	public class PetStoreTests
	{
		const string Store = Screens.Anchor + "Panel-PetStoreHouse/";
		const string Bag = Store + "Spr-PetBag/Panel-BagList/Grid/";
		const string Cells = Store + "Spr-StoreHouse/Panel-StoreList/Grid/";
		const string Upgrade = Screens.Anchor + "Panel-PetHomeUpgrade/";

		[Fact]
		public void APetGoesIntoTheStoreOnceItIsBuiltAndBackToTheBagWhileTheWorkingPetStays()
		{
			const string world = Screens.Anchor + "Panel-WorldMap/Tex-WorldMap";
			string[] open = { "click GameRoot/MainUI/Menus-Top/Menu-1102", "wait 2", "touch GameRoot/Game_Root/GameScene/小木屋/Building_1", "wait 1" };
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Right/Menu-1204", "wait 1",
				"click " + world, "wait 1", "click " + world + "/TF-Icon/Str-MapIcon[3]", "wait 12")
				.Then(open).Then("click " + Bag + "Child-Bag-0001",
				"drag " + Store + "Child-Clone/Spr-Bag-Select " + Cells + "Child-Store-0000/Sprite-Store", "wait 0.3", "print",
				"click " + Store + "Btn-Close", "wait 1", "click GameRoot/MainUI/PetHome/Btn-Up", "wait 1",
				"click " + Upgrade + "Child-Building-Container/Child-Upgrade-0/Child-Next/Button-Upgrage", "wait 1",
				"click " + Upgrade + "Button-Close", "wait 1")
				.Then(open).Then("click " + Bag + "Child-Bag-0001",
				"drag " + Store + "Child-Clone/Spr-Bag-Select " + Cells + "Child-Store-0000/Sprite-Store", "wait 2", "print",
				"click " + Cells + "Child-Store-0001/Sprite-Store",
				"drag " + Store + "Child-Clone/Spr-Store-Select " + Bag + "Child-Bag-0001", "wait 0.3", "print",
				"click " + Cells + "Child-Store-0000/Sprite-Store",
				"drag " + Store + "Child-Clone/Spr-Store-Select " + Bag + "Child-Bag-0001", "wait 2", "print",
				"click " + Store + "Btn-Close", "wait 1", "click GameRoot/MainUI/PetHome/Btn-ClosePetHome", "wait 8")
				.Then(Sessions.Return).Then("click GameRoot/MainUI/Menus-Right/Menu-1204", "wait 1",
				"click " + world, "wait 1", "click " + world + "/TF-Icon/Str-MapIcon[3]", "wait 12")
				.Then(open).Then("click " + Store + "Panel-Popu/SelectPop", "print"));
			string[] parts = run.Split("== MainUI");
			// The store not built (level 0) holds no pet, and the home's working 灵狐 is in it (act 1201 refused).
			Assert.Contains("Label-Content: 仓库已满，当前仓库只能存放0只宠物", parts[0]);
			Assert.Contains("Child-Bag-0001/Lab-Name: [ff9000]石猴[-]", parts[0]);
			// At Lv.1 (five places) 石猴 goes in (1201), before the working 灵狐.
			Assert.DoesNotContain("Child-Bag-0001/Lab-Name", parts[1]);
			Assert.Contains("Child-Store-0000/Label-Name: [ff9000]石猴[-]", parts[1]);
			Assert.Contains("Child-Store-0001/Label-Name: [0090ff]灵狐[-]", parts[1]);
			// The working pet stays; 石猴 comes back to the bag (1202).
			Assert.Contains("[ffffff]，尚不能携带", parts[2]);
			Assert.Contains("Child-Bag-0001/Lab-Name: [ff9000]石猴[-]", parts[3]);
			Assert.Contains("Child-Store-0000/Label-Name: [0090ff]灵狐[-]", parts[3]);
			// After a return (pet.txt read again) the race filter lists each race once.
			Assert.Contains("Panel-Popu/SelectPop/妖兽: 妖兽", parts[4]);
			Assert.DoesNotContain("Panel-Popu/SelectPop/灵兽[2]", parts[4]);
			Assert.DoesNotContain("Exception", run);
		}
	}
}
