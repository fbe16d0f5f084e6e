using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The engine stand-in and the player as the jobs meet them: triggers (a map's exit changes the
	/// map, act 1551).
	/// </summary>
	public class EngineTests
	{
		const string WorldMap = "GameRoot/UI_Root/Camera/Anchor/Panel-WorldMap/Tex-WorldMap";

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
	}
}
