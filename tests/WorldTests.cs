/*
 * Walks the role to a map chosen on the world map and reads the small map's position label in
 * three dumps: before the walk, one second after the choice, and five seconds later.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class WorldTests
	{
		const string WorldMap = "GameRoot/UI_Root/Camera/Anchor/Panel-WorldMap/Tex-WorldMap";

		[Fact]
		public void TheRoleWalksToTheMapChosenOnTheWorldMapFrameByFrame()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"print",
				"click GameRoot/MainUI/Menus-Right/Menu-1204",
				"click " + WorldMap,
				"wait 1",
				"click " + WorldMap + "/TF-Icon/Str-MapIcon",
				"wait 1",
				"print",
				"wait 5",
				"print"));

			var positions = Regex.Matches(screen, @"SmallMap/Lab_Pos: (\S+)");
			// One position per "print".
			Assert.Equal(3, positions.Count);
			Assert.Equal("0,0", positions[0].Groups[1].Value);
			// The middle position is neither the start nor the exit, so the role moves step by
			// step instead of jumping.
			Assert.NotEqual("0,0", positions[1].Groups[1].Value);
			Assert.NotEqual("0,20", positions[1].Groups[1].Value);
			// At the exit (0,20) its trigger changes the map: the role stands at 野外's entry point.
			Assert.Equal("0,-20", positions[2].Groups[1].Value);
		}
	}
}
