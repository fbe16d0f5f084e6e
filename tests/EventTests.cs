using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The map events: event.txt's areas (MyTrigger), the event asked of the server (1651) and
	/// finished there (1652).
	/// </summary>
	public class EventTests
	{
		const string Anchor = "GameRoot/UI_Root/Camera/Anchor/";

		// On 野外 the walk to 猎户 crosses the area of event 1 (林中异响): the server grants it, the
		// event stops the role in the area and plays; finished, it is not played again, so the next
		// walk reaches 猎户 and his dialog.
		[Fact]
		public void TheFieldsEventStopsTheWalkOnceThenTheHunterIsReached()
		{
			const string hunter = "touch GameRoot/Game_Root/GameScene/Npc/猎户";
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"click GameRoot/MainUI/Menus-Right/Menu-1204", "wait 1",
				"click " + Anchor + "Panel-WorldMap/Tex-WorldMap", "wait 1",
				"click " + Anchor + "Panel-WorldMap/Tex-WorldMap/TF-Icon/Str-MapIcon", "wait 10",
				hunter, "wait 6", "print",
				hunter, "wait 6", "print"));

			string[] prints = Regex.Split(screen, "(?m)^== MainUI ");
			Assert.Contains("SmallMap/Lab_MapName: 野外", prints[1]);
			Assert.Contains("SmallMap/Lab_Pos: 2,-16", prints[1]);
			Assert.DoesNotContain("== NpcDialogUI", prints[0]);
			Assert.Contains("Lab_DialogText: [000000]野外多有野兽出没，出入小心。", prints[1]);
			Assert.Contains("SmallMap/Lab_Pos: 3,-14", prints[2]);
		}
	}
}
