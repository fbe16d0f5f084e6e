using Xunit;

namespace Tests
{
	/// <summary>The pet home's friends (PetHomeFriendListUI, a visit in FriendPetHome with a hand in the friend's farm), the watering of the role's own farm and the home's notes (PetHomeNoteUI).</summary>
	public class PetHomeFriendsTests
	{
		const string Social = Screens.Anchor + "Panel-SocialContactUI/";
		const string Friends = Screens.Anchor + "Panel-PetHomeFriendUI/Content/Friends/Grid/";
		const string Visit = Screens.Anchor + "Panel-FriendPetHomeUI/";
		const string Home = "GameRoot/Game_Root/GameScene/小木屋/";
		const string World = Screens.Anchor + "Panel-WorldMap/Tex-WorldMap";

		static readonly string[] ToPetHome = { "click GameRoot/MainUI/Menus-Right/Menu-1204", "wait 1", "click " + World, "wait 1",
			"click " + World + "/TF-Icon/Str-MapIcon[3]", "wait 12" };

		static string[] AddFriend(string name) => new[]
		{
			"click " + Social + "TF-LeftBottom/IBtn-Left", "wait 1",
			"type " + Social + "Panel-AddFriendUI/TF-InputFriend/Input-NameOrId " + name,
			"click " + Social + "Panel-AddFriendUI/IBtn-SearchOne-Ok", "wait 1",
			"click " + Social + "Panel-AddFriendUI/ImgBtn-AddFriend-OK", "wait 2",
		};

		[Fact]
		public void AFriendsHomeIsVisitedAndWeededForPointsAndNotedWhileAFriendWithoutAHomeIsRefused()
		{
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then(Screens.OpenMenu, "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-501", "wait 2")
				.Then(AddFriend("凌霄")).Then(AddFriend("碧瑶")).Then("click " + Social + "TF-Top/Btn-Close", "wait 1").Then(ToPetHome).Then(
				"click GameRoot/MainUI/Menus-Top/Menu-1108", "wait 2", "click GameRoot/MainUI/Menus-Top/Menu-1109", "wait 1",
				"click " + Friends + "20002/Btn-goto", "wait 0.3", "print",
				"click " + Friends + "20001/Btn-goto", "wait 3", "print",
				"touch GameRoot/Game_Root/GameScene/Pets/pet1002(Clone)/Debuff-Sleep-9002", "wait 0.3", "print",
				"touch " + Home + "Land_1/Debuff1", "wait 0.3", "print",
				"click " + Visit + "Button-BackToSelf", "wait 1", "click " + Screens.Anchor + "Panel-PetHomeFriendUI/Btn-close", "wait 1",
				"click GameRoot/MainUI/Menus-Top/Menu-1111", "wait 1", "print"));
			string[] parts = run.Split("== MainUI");
			// 碧瑶 keeps no home (act 1208 answers none).
			Assert.Contains("Content/Friends/Grid/20001/Lab-Name: 凌霄", parts[0]);
			Assert.Contains("Label-Content: 碧瑶的[00ff00]家园[ffffff]尚未开放", parts[0]);
			// 凌霄's home, with the visitor's 200 action points.
			Assert.Contains("Lab-Title: 凌霄的家园", parts[1]);
			Assert.Contains("Lab-ActionValue: 200", parts[1]);
			// Waking his idle working pet 石猴 (its sleep marker; 1216): 10 action points for 5 of the home's points.
			Assert.Contains("Label-Content: 叫醒宠物成功，家园积分 [00ff00]+5[-]，行动值 [e30c0c]-10", parts[2]);
			Assert.Contains("Lab-ActionValue: 190", parts[2]);
			Assert.Contains("Lab-HomeScore: 5", parts[2]);
			// Weeding his land (1229): 10 more action points for 5 more of the home's points.
			Assert.Contains("Label-Content: 除草成功，家园积分 [00ff00]+5[-]，行动值 [e30c0c]-10[-]", parts[3]);
			Assert.Contains("Lab-ActionValue: 180", parts[3]);
			Assert.Contains("Lab-HomeScore: 10", parts[3]);
			// The home's notes tell of it.
			Assert.Matches(@"Lab-note: \d+秒前，你帮凌霄的农场除草，家园积分\+5", parts[4]);
			Assert.DoesNotContain("Exception", run);
		}

		[Fact]
		public void TheRolesDryLandIsWateredForPointsAfterAReturnAndNoted()
		{
			const string work = Screens.Anchor + "Panel-PetWorkUI/";
			const string plant = Screens.Anchor + "Panel-PetFarm/Panel-Plant/";
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then(ToPetHome).Then(
				"click GameRoot/MainUI/Menus-Top/Menu-1104", "wait 2", "touch " + Home + "Building_3", "wait 1",
				"click " + work + "Spr-WorkList/WorkList/Grid/WorkItem0000", "click TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/Btn-OK",
				"wait 1", "click " + work + "Btn-Close", "wait 2",
				"click GameRoot/MainUI/Menus-Top/Menu-1108", "wait 2", "touch " + Home + "Land_1", "wait 1",
				"click " + plant + "Child-SelectCrop/Panel-CropContainer/Child-CropContainer/Child-Crop-0", "click " + plant + "Child-SelectCrop/Button-Next-Pet",
				"click " + plant + "Child-SelectPet/Button-Next-Commit", "click " + plant + "Child-CommitPlant/Button-Commit-Plant", "wait 0.5",
				"click GameRoot/MainUI/PetHome/Btn-ClosePetHome", "wait 8",
				"click GameRoot/MainUI/SmallMap/Base2-SmallMap/Menu-908", "click GameRoot/UI_Root/Camera/Anchor/UI_GameSet/Panel-Right/ImgBtn-changeServer", "wait 8",
				"click LoginRoot/UI_Info_Root/Camera/Anchor/UI_Login/Root-ServerList/Root_NoLately/List/Table/ServerItem0000/Btn-Enter", "wait 6").Then(ToPetHome).Then(
				"click GameRoot/MainUI/Menus-Top/Menu-1108", "wait 2", "touch " + Home + "Land_1/Debuff1", "wait 0.3", "print",
				"click GameRoot/MainUI/Menus-Top/Menu-1111", "wait 1", "print"));
			string[] parts = run.Split("== MainUI");
			// The crop planted before the return is dry (the login data's watering time): watering it (act 1228) gives 5 of the home's points.
			Assert.Contains("Label-Content: 浇水成功，获得5积分", parts[0]);
			Assert.Contains("PetHome/Lab-Value4: 5", parts[1]);
			Assert.Matches(@"Lab-note: \d+秒前，你给农场浇了水，家园积分\+5", parts[1]);
			Assert.DoesNotContain("Exception", run);
		}
	}
}
