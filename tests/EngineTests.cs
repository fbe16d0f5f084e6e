using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The engine stand-in and the player as the jobs meet them: triggers (a map's exit changes the
	/// map, act 1551); the player's paths to the n-th of same-named siblings; touch in the login scene.
	/// </summary>
	public class EngineTests
	{
		const string WorldMap = "GameRoot/UI_Root/Camera/Anchor/Panel-WorldMap/Tex-WorldMap";
		const string Shop = "GameRoot/UI_Root/Camera/Anchor/Panel-ShopUI/";

		[Fact]
		public void TheRoleWalksIntoTheExitsTriggerAndEntersTheField()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"click GameRoot/MainUI/Menus-Right/Menu-1204",
				"click " + WorldMap,
				"click " + WorldMap + "/TF-Icon/Str-MapIcon",
				"wait 10",
				"click GameRoot/MainUI/SmallMap/Base2-SmallMap/bg_SmallMap",
				"print"));

			// The exit's trigger sent act 1551; the server moved the role to 野外's entry point.
			Assert.Contains("SmallMap/Lab_MapName: 野外", screen);
			Assert.Contains("SmallMap/Lab_Pos: 0,-20", screen);
			// 野外's NPC and its exit back to 新手村 loaded (the big map lists the small map's objects).
			var bigmap = screen.Substring(screen.IndexOf("== USBigmap"));
			Assert.Contains("List/Lab-Object: 猎户", bigmap);
			Assert.Contains("List/Lab-Object: 新手村", bigmap);
			Assert.DoesNotContain("杂货商", bigmap);
		}
	

		const string Create = "LoginRoot/UI_Info_Root/Camera/Anchor/UI_CreateRole/Root-Create/";

		/// <summary>
		/// The role is made as a new user makes it: a touch on the model picks it (and with it the
		/// sex), Btn-Ran fills a name of that sex; then the shop's second good is bought.
		/// </summary>
		static readonly string[] MadeByTouch = Sessions.ToMainScreen.Take(7).ToArray().Then(
			"touch LoginRoot/Scene_Root/P1/Role/hero",
			"wait 3",
			"click " + Create + "Spr-NameBg/Btn-Ran",
			"wait 1",
			"print",
			"click " + Create + "Btn-Create",
			"wait 5");

		[Fact]
		public void ATouchPicksTheRoleAndTheSecondGoodIsBoughtByItsPlace()
		{
			string screen = PlayerRun.Play(MadeByTouch.Then(
				"touch GameRoot/Game_Root/GameScene/Npc/杂货商",
				"wait 6",
				"click GameRoot/UI_Root/Camera/Anchor/UI_NpcDialog/Root_AllOpt/Opt_Common_购买物品",
				"wait 2",
				// The cells are all named Item: the first is the hidden template, the goods follow.
				"click " + Shop + "Panel-Right/Shop-Grid-All/Item[3]",
				"click " + Shop + "Panel-Left/ImgBtn-buy",
				"wait 1",
				"print"));

			// The touch reached UI_CreateRole through the login scene's camera: the model's profession
			// shows, and the random name is one of the server's male names.
			string creation = screen.Substring(0, screen.IndexOf("== MainUI"));
			Assert.Contains("Lab-ProfessionName: 剑者", creation);
			string name = Regex.Match(creation, @"Spr-NameBg/Input-Name: (\S+)").Groups[1].Value;
			Assert.Contains(name, new[] { "云飞", "长风", "青山", "子墨", "天行", "逸尘" });
			Assert.Contains("UILabel: " + name, screen);

			Assert.Contains("[click] " + Shop + "Panel-Right/Shop-Grid-All/Item[3]", screen);
			Assert.Contains("Panel-Left/SelectInfo/Lab-name: [ffffff]小蓝药[-]", screen);
			Assert.Contains("Spr-TopBar/Lab-Money: 900", screen);
		}
	}
}
