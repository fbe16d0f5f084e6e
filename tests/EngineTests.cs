using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The engine stand-in and the player as the jobs meet them: triggers (a map's exit changes the
	/// map, act 1551); the player's paths to the n-th of same-named siblings; touch in the login scene; clicks on toggles;
	/// the development build; the device's calls; the resource list's sizes.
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
			Assert.Contains("List/Lab-Object[2]: 猎户", bigmap);
			Assert.Contains("List/Lab-Object[3]: 新手村", bigmap);
			Assert.DoesNotContain("杂货商", bigmap.Substring(0, bigmap.IndexOf("\n== ", 1)));
		}
	

		const string GameSet = "GameRoot/UI_Root/Camera/Anchor/UI_GameSet/";
		const string Create = "LoginRoot/UI_Info_Root/Camera/Anchor/UI_CreateRole/Root-Create/";

		/// <summary>
		/// The resource download at start; the role is made as a new user makes it: a touch on the model picks it (and with it the
		/// sex), Btn-Ran fills a name of that sex; then the shop's second good is bought, and the
		/// settings' toggles turn music and sound off.
		/// </summary>
		static readonly string[] MadeByTouch = Enumerable.Repeat("print", 6).ToArray().Then(Sessions.ToMainScreen.Skip(1).Take(6).ToArray()).Then(
			"touch LoginRoot/Scene_Root/P1/Role/hero",
			"wait 3",
			"click " + Create + "Spr-NameBg/Btn-Ran",
			"wait 1",
			"print",
			"click " + Create + "Btn-Create",
			"wait 5");

		[Fact]
		public void ATouchPicksTheRoleTheSecondGoodIsBoughtByItsPlaceAndTheTogglesTurnMusicOff()
		{
			string screen = PlayerRun.Play(MadeByTouch.Then(
				// The settings' music and sound toggles: the click reaches the toggle and the screen.
				"click GameRoot/MainUI/SmallMap/Base2-SmallMap/Menu-908",
				"wait 1",
				"click " + GameSet + "Panel-Right/Toggle-music",
				"click " + GameSet + "Panel-Right/Toggle-sound",
				"click " + GameSet + "Btn-close",
				"wait 1",
				"click GameRoot/MainUI/SmallMap/Base2-SmallMap/Menu-908",
				"wait 1",
				"print",
				"click " + GameSet + "Btn-close",
				"touch GameRoot/Game_Root/GameScene/Npc/杂货商",
				"wait 6",
				"click GameRoot/UI_Root/Camera/Anchor/UI_NpcDialog/Root_AllOpt/Opt_Common_购买物品",
				"wait 2",
				// The cells are all named Item: the first is the hidden template, the goods follow.
				"click " + Shop + "Panel-Right/Shop-Grid-All/Item[3]",
				"click " + Shop + "Panel-Left/ImgBtn-buy",
				"wait 1",
				"print"));

			// At start the resource download's time left counts down to nothing, not below.
			Assert.Contains("Spr_BarBg/Lab_Speed: 0.00/0.00MB, 0.00MB/秒，预计0.00秒", screen);
			Assert.DoesNotContain("预计-", screen);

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

			// Reopened, the settings read the game's music and sound settings, which the clicks turned off.
			string settings = screen.Substring(screen.IndexOf("== UI_GameSet"));
			Assert.Contains("Panel-Right/Toggle-music: [ ]", settings);
			Assert.Contains("Panel-Right/Toggle-sound: [ ]", settings);
			Assert.Contains("Panel-Right/Toggle-sysMsg: [x]", settings);
		}
	

		[Fact]
		public void TheDevelopmentBuildChoosesTheServerAndItsDebugScreenRedeemsAGiftCodeOnce()
		{
			const string Address = "Start/UI_Info_Root/Camera/Anchor/UI_SetServerAdress/";
			const string GiftCode = "GameRoot/UI_Root/Camera/Anchor/UI_Debug/List/Item11/";
			string screen = PlayerRun.PlayWithOptions("--dev --verbose", new[] {
				"wait 1",
				"click " + Address + "Toggle_SetServerAdress1",
				"print",
				"click " + Address + "Btn-Ok" }.Then(Sessions.ToMainScreen).Then(
				"click GameRoot/MainUI/Task/Spr_MainTaskBg1",
				"wait 1",
				"print",
				"type " + GiftCode + "Input XINSHOU",
				"click " + GiftCode + "Btn-Ok",
				"print",
				"click TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_A/Btn-OK",
				"click GameRoot/MainUI/Task/Spr_MainTaskBg1",
				"wait 1",
				"type " + GiftCode + "Input XINSHOU",
				"click " + GiftCode + "Btn-Ok",
				"wait 1",
				Screens.OpenMenu,
				"wait 1",
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-201",
				"wait 1",
				"print",
				"click GameRoot/UI_Root/Camera/Anchor/Panel-BagUI/Btn-close",
				"wait 1").Then(Sessions.Return).Then("wait 40"));

			// The server address screen opens at start; the toggle picked the second address.
			string address = screen.Substring(0, screen.IndexOf("-- errors --"));
			Assert.Contains("Toggle_SetServerAdress0: [ ]", address);
			Assert.Contains("Toggle_SetServerAdress1: [x]", address);
			Assert.Contains("(开发二服)", address);
			// The task strip's click opens UI_Debug; the gift code (act 3101) is redeemed once.
			Assert.Contains("== UI_Debug", screen);
			Assert.Equal(1, Regex.Matches(screen, "Label-Content: 领取成功").Count);
			// Its 5 小红药 and 5 小蓝药 joined the new role's 5 of each, the second time nothing.
			string bag = screen.Substring(screen.IndexOf("== BagUI"));
			Assert.Equal(2, Regex.Matches(bag, @"Bag-Grid-All/Grid(\[\d+\])?/Lab-Count: 10\n").Count);
			// After a return the push socket's heartbeat (act 304, each 30 seconds) is sent by the new
			// connection alone: in 40 seconds, once.
			Assert.Single(Regex.Matches(screen, "SocketClient 发送心跳"));
		}
	}
}
