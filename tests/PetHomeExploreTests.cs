/*
 * Plays one long player run in the pet home, reached through world map icon 3, covering its
 * explore and its workshop. The pet is first called back from its work at Building_3, then sent
 * exploring at Building_4, cancelled, sent again, and a second team is tried; the workshop at
 * Building_5 exchanges twice and opens two boxes; after a 48-second wait the explore's award is
 * collected. The printed log is cut into stages and each stage is checked for its own messages and
 * counts, with no exception text anywhere.
 */
using Xunit;

namespace Tests
{
	/// <summary>The pet home's explore (PetWorkUI's 幻境) and its workshop (PetHomeWorkStudioUI), from the home's menu.</summary>
	public class PetHomeExploreTests
	{
		const string Work = Screens.Anchor + "Panel-PetWorkUI/";
		const string Studio = Screens.Anchor + "Panel-PetHomeWorkStudioUI/";
		const string Items = Studio + "Panel-RightInfo/Content/Items/";
		const string Ok = "click TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/Btn-OK";
		const string Home = "GameRoot/Game_Root/GameScene/小木屋/";

		[Fact]
		public void TheHomesPetExploresIsCalledBackGoesAgainAndBringsItsAwardWhileTheWorkshopExchangesAndOpensABox()
		{
			const string world = Screens.Anchor + "Panel-WorldMap/Tex-WorldMap";
			// The three Menus-Top entries 1104, 1105 and 1106 each move to a home building that is
			// then touched; every Ok press confirms the alert that the click before it opens.
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Right/Menu-1204", "wait 1",
				"click " + world, "wait 1", "click " + world + "/TF-Icon/Str-MapIcon[3]", "wait 12",
				"click GameRoot/MainUI/Menus-Top/Menu-1104", "wait 2", "touch " + Home + "Building_3", "wait 1",
				"click " + Work + "Spr-WorkList/WorkList/Grid/WorkItem0000", Ok, "wait 1", "click " + Work + "Btn-Close", "wait 2",
				"click GameRoot/MainUI/Menus-Top/Menu-1105", "wait 2", "touch " + Home + "Building_4", "wait 1",
				"click " + Work + "Spr-PetList/PetList/Grid/PetItem0000_1001", "click " + Work + "Child-Instruction/Btn-Operate",
				"click " + Work + "Spr-ExploreList/Btn-Go", Ok, "wait 1", "print",
				"click " + Work + "Spr-ExploreList/Btn-Go", Ok, "wait 1", "print",
				"click " + Work + "Spr-PetList/PetList/Grid/PetItem0000_1001", "click " + Work + "Child-Instruction/Btn-Operate",
				"click " + Work + "Spr-ExploreList/Btn-Go", Ok, "wait 1",
				"click " + Work + "Child-Top-Operate/Button-Operate", "click " + Work + "Panel-Commit-Operate/Button-Commite-Operate",
				"wait 0.5", "print", "click " + Work + "Btn-Close", "wait 2",
				"click GameRoot/MainUI/Menus-Top/Menu-1106", "wait 2", "touch " + Home + "Building_5", "wait 1",
				"click " + Studio + "Panel-LeftInfo/Btn-exchange", "wait 0.5", "print",
				"click " + Studio + "Panel-LeftInfo/Btn-exchange", "wait 0.5", "print",
				"click " + Items + "Item(Clone)[4]", "wait 0.5", "print",
				"click " + Items + "Item(Clone)[3]", Ok, "wait 0.5", "print",
				"click " + Studio + "Btn-close", "wait 48",
				"click GameRoot/MainUI/Menus-Top/Menu-1105", "wait 2", "touch " + Home + "Building_4", "wait 1", "print",
				"click " + Work + "Spr-ExploreList/Btn-Go", "wait 1", "print",
				"click " + Work + "Panel-ExploreAwards/Button-GetExploreAward", "wait 0.5", "print"));
			// Each piece runs from one "== MainUI" header to the next, so an assert on parts[i]
			// only matches text from that stage of the run; a message that moves to another stage
			// fails its assert.
			string[] parts = run.Split("== MainUI");
			// The pet, called back from its work, explores a minute (act 1217) and is called back (1219).
			Assert.Contains("Spr-ExploreList/List/Grid/WorkItem0000/Lab-Lv: LV.2", parts[0]);
			// The first explore is read one second after it starts, so its time left must show
			// 0:00:5 and one more digit.
			Assert.Matches(@"Spr-ExploreList/Lab-Time: 0:00:5\d", parts[0]);
			Assert.Contains("Spr-ExploreList/Btn-Go/Label: 取消", parts[0]);
			// After the second Go the button is back to 出发, so the explore was cancelled.
			Assert.Contains("Spr-ExploreList/Btn-Go/Label: 出发", parts[1]);
			Assert.Contains("PetItem0000_1001/Lab-Name: 灵狐", parts[1]);
			// A second team waits for the explore's Lv.2.
			Assert.Contains("Label-Content: [00ff00]幻境[-]的等级[e30c0c]不满足[-]解锁条件", parts[2]);
			// The workshop: 小红药 for 20 of the 100 produce points (1205), once; box 4 before box 3; box 3 for 50 of the 300 crystal stuff (1227).
			Assert.Contains("Label-Content: 兑换成功！恭喜获得物品 小红药，家园积分 [00ff00]+5", parts[3]);
			// 100 - 20 = 80 produce points after one 小红药.
			Assert.Contains("Panel-Top/ProductPoint/Label: 80", parts[3]);
			// The second exchange of the same item is refused as sold out.
			Assert.Contains("Label-Content: 该物品已售完~", parts[4]);
			// Box 4 is opened before box 3 and refused.
			Assert.Contains("Label-Content: 请依次解锁", parts[5]);
			Assert.Contains("Label-Content: 开启成功", parts[6]);
			Assert.Contains("Items/Item(Clone)[3]/_lbName: 强化石", parts[6]);
			// 300 - 50 = 250 crystal stuff after box 3.
			Assert.Contains("Panel-Top/PetHomeStones/Label: 250", parts[6]);
			// Back after the minute, the team's award (1218): 强化石 and 小红药, and the home's points.
			Assert.Contains("Spr-ExploreList/Btn-Go/Label: 领取奖励", parts[7]);
			Assert.Contains("ChildTable/Award-3001/Label-Name: [ffffff]强化石[-]", parts[8]);
			Assert.Contains("ChildTable/Award-1001/Label-Name: [ffffff]小红药[-]", parts[8]);
			Assert.Contains("Label-Content: 领奖成功，家园积分 [00ff00]+5", parts[9]);
			// The award's +5 home points are shown in the pet home's Lab-Value4 as 10.
			Assert.Contains("PetHome/Lab-Value4: 10", parts[9]);
			Assert.DoesNotContain("Exception", run);
		}
	}
}
