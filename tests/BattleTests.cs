/*
 * Plays scripted player runs through the grocer's task and its battle, then asserts on the text
 * PlayerRun.Play returns. ToTheTasksBattle is the shared start: it talks to the grocer, accepts
 * the task and starts its fight from his dialog, and each test appends its own steps with Then.
 * One test defends, turns on auto battle, waits out the result and hands the task in, reading the
 * money before and after. The other throws the item menu's card at a pet and escapes.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class BattleTests
	{
		const string Grocer = "touch GameRoot/Game_Root/GameScene/Npc/杂货商";
		const string Dialog = "GameRoot/UI_Root/Camera/Anchor/UI_NpcDialog/";
		/// <summary>
		/// The option's text ends in a colour tag and a state suffix that change as the task moves
		/// on, so each click below appends the suffix for the state it expects, in the order the
		/// task goes through them.
		/// </summary>
		const string Task = Dialog + "Root_AllOpt/Opt_Task_[f2d724][主] 讨伐山魈王";
		const string Battle = "BattleRoot/BattleUIRoot/TopCamera/Anchor/";

		// The grocer gives his task, whose battle starts from his dialog.
		static readonly string[] ToTheTasksBattle = Sessions.ToMainScreen.Then(
			Grocer, "wait 6",
			"click " + Task + "[4f9aff]   (可接)", "wait 1",
			"click " + Dialog + "Btn_Accept", "wait 4",
			Grocer, "wait 6",
			"click " + Task + "[f0ff00]   (点击战斗)", "wait 4");

		[Fact]
		public void ATasksBattleRunsThroughItsRoundsToTheResultAndTheTaskPays()
		{
			// One defend, then auto battle; the prints every two seconds spread snapshots over the
			// rounds and the result, and the closing wait 6 lets the result end before the grocer
			// is touched again.
			string screen = PlayerRun.Play(ToTheTasksBattle.Then(
				"print",
				"click " + Battle + "MenuAndInfo/Menu/btnDef", "wait 4",
				"click " + Battle + "Auto/btnAuto",
				// The result shows for about five seconds, some seconds after the last turn.
				"wait 2", "print", "wait 2", "print", "wait 2", "print", "wait 2", "print",
				"wait 2", "print", "wait 2", "print", "wait 6", "print",
				Grocer, "wait 6",
				"click " + Task + "[00ff00]   (已完成)",
				"click " + Dialog + "Btn_Accept", "wait 4",
				"print"));

			Assert.Contains("== Battle", screen);
			Assert.Contains("第1回合", screen);
			Assert.Contains("山魈王", screen);
			Assert.Matches(@"\d秒后自动退出", screen);
			// money holds every printed Lab-Money value in run order: the next-to-last comes from
			// the print before the hand-in and the last from the final print, so the award adds
			// 1320 - 1120 = 200.
			var money = Regex.Matches(screen, @"Spr-TopBar/Lab-Money: (\d+)");
			Assert.Equal("1120", money[money.Count - 2].Groups[1].Value);
			// Handing the task in pays its award: money, and potions that the game offers to use at once.
			Assert.Equal("1320", money[money.Count - 1].Groups[1].Value);
			Assert.Contains("== EasyToWearEquipUI", screen);
		}

		[Fact]
		public void ACardThrownAtACatchablePetCatchesItAndThePetIsShownAfterTheBattle()
		{
			// Uses the first entry of the item panel, picks the child named red(Clone) under 灵狐
			// Lv1 as its target, then escapes so the pet screen shown after the battle can be
			// checked.
			string screen = PlayerRun.Play(ToTheTasksBattle.Then(
				"click " + Battle + "MenuAndInfo/Menu/btnItem",
				"print",
				"click BattleRoot/BattleUIRoot/ItemPanel/ScrollView/itemNodeSample(Clone)/btnUseItem", "wait 2",
				"print",
				"touch BattleRoot/灵狐 Lv1/red(Clone)", "wait 6",
				"click " + Battle + "MenuAndInfo/Menu/btnEscape", "wait 4",
				"print"));

			Assert.Contains("itemName: 一星卡", screen);
			Assert.Contains("tip: 抓宠目标选择", screen);
			Assert.Contains("== PetShowInfoUI", screen);
			Assert.Contains("Lab-PetName: [0090ff]灵狐[-]", screen);
			Assert.Contains("TF-RaceCharacter/Lab-Race: 灵兽", screen);
		}
	}
}
