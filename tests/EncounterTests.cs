using Xunit;

namespace Tests
{
	public class EncounterTests
	{
		const string Anchor = "GameRoot/UI_Root/Camera/Anchor/";
		const string BigMap = "click GameRoot/MainUI/SmallMap/Base2-SmallMap/bg_SmallMap";

		static readonly string[] ToTheField = Sessions.ToMainScreen.Then(
			"click GameRoot/MainUI/Menus-Right/Menu-1204",
			"click " + Anchor + "Panel-WorldMap/Tex-WorldMap",
			"click " + Anchor + "Panel-WorldMap/Tex-WorldMap/TF-Icon/Str-MapIcon", "wait 10");

		// 野外's encounter area (enemy_Random.txt, area 2) counts the walk only inside it: the 20 units
		// walked in 新手村 and the 34 from 野外's entry to the area's middle (the big map's label) bring no
		// battle; on the walk back to 猎户 the 50 units are reached, and the encounter (act 1552) fights
		// the area's random group, two 史莱姆; won, it pays 20 each and the walk goes on to 猎户.
		[Fact]
		public void AWalkOfFiftyUnitsInTheFieldsEncounterAreaMeetsItsRandomGroup()
		{
			string screen = PlayerRun.Play(ToTheField.Then(
				BigMap, "print",
				"click " + Anchor + "Panel-Bigmap/List/Lab-Object", "wait 8", "print",
				BigMap, "click " + Anchor + "Panel-Bigmap/List/Lab-Object[2]", "wait 6", "print",
				"click BattleRoot/BattleUIRoot/TopCamera/Anchor/Auto/btnAuto", "wait 20", "print"));

			Assert.Contains("List/Lab-Object: 史莱姆出没地", screen);
			int inTheMiddle = screen.IndexOf("SmallMap/Lab_Pos: 0,14");
			Assert.True(inTheMiddle > 0, "the walk to the area's middle");
			int battle = screen.IndexOf("BattleUIRoot/Camera/Names/UILabel[2]: 史莱姆 Lv1");
			Assert.True(battle > inTheMiddle, "the encounter on the walk back, not before");
			Assert.Contains("BattleUIRoot/Camera/Names/UILabel[4]: 史莱姆 Lv1", screen);
			string after = screen.Substring(battle);
			Assert.Contains("Spr-TopBar/Lab-Money: 1040", after);
			Assert.Contains("Lab_NpcName: 猎户", after);
		}

		// 猎户's warp portal (npcWarpPortal.txt, portal 1 to 新手村's entry) is a dialog option; taken, the
		// server moves the role (act 1554) and the game loads 新手村 at its entry, with its NPCs.
		[Fact]
		public void TheHuntersWarpPortalTakesTheRoleToTheVillage()
		{
			string screen = PlayerRun.Play(ToTheField.Then(
				// the first walk stops in the field's event area (EventTests); the second reaches him
				"touch GameRoot/Game_Root/GameScene/Npc/猎户", "wait 4",
				"touch GameRoot/Game_Root/GameScene/Npc/猎户", "wait 4", "print",
				"click " + Anchor + "UI_NpcDialog/Root_AllOpt/Opt_Common_新手村", "wait 8", "print"));

			int dialog = screen.IndexOf("Root_AllOpt/Opt_Common_新手村/Lab_OptCon: 新手村(传送)");
			Assert.True(dialog > 0, "the warp option");
			string after = screen.Substring(screen.LastIndexOf("== MGRNames"));
			Assert.Contains("SmallMap/Lab_MapName: 新手村", after);
			Assert.Contains("SmallMap/Lab_Pos: 0,0", after);
			Assert.Contains("UILabel[2]: 杂货商", after);
		}
	}
}
