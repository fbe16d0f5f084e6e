using Xunit;

namespace Tests
{
	/// <summary>
	/// The run-rings task (RunRingsTask, acts 2651-2655) as the player reaches it, its talk, gather and kill rings; a side task given up
	/// from UI_Task (503) once its NPC's dialog is pressed away; the chat's voice message (452).
	/// </summary>
	public class RunRingsTests
	{
		const string A = "GameRoot/UI_Root/Camera/Anchor/";
		const string Dialog = A + "UI_NpcDialog/";
		const string Side = Dialog + "Root_AllOpt/Opt_Task_[f2d724][支] 拜访族务管事";

		// The side task 拜访族务管事 taken from UI_Task: the role walks to 族务管事, whose dialog opens.
		static readonly string[] SideTaskTaken =
		{
			"click GameRoot/MainUI/Task/Spr_MainTaskBg1/Menu-902", "wait 1",
			"click " + A + "UI_Task/Root_Task/List_Task/Grid/TaskItem99192_1002/Btn-FindPath", "wait 6",
			"click " + Side + "[4f9aff]   (可接)", "wait 1",
			"click " + Dialog + "Btn_Accept", "wait 6",
		};

		// MainUI's task item writes the state on the name's next line.
		const string NextLine = "\r\\n        ";

		static string Ring(int ring) => Dialog + "Root_AllOpt/Opt_Task_[f2d724]每日跑环[00ff00](第" + ring + "环)";

		// The side task talked and handed in at 族务管事, which brings ring 1.
		static readonly string[] SideTaskHandedIn =
		{
			"click " + Side + "[f0ff00]   (对话完成)", "wait 3",
			"click " + Side + "[00ff00]   (已完成)", "wait 1",
			"click " + Dialog + "Btn_Accept", "wait 3",
		};

		// Ring 1 taken at 族务管事: its talk is with 杂货商, where the role walks; then back to hand it in.
		static readonly string[] Ring1HandedIn =
		{
			"touch GameRoot/Game_Root/GameScene/Npc/族务管事", "wait 4",
			"click " + Ring(1) + "[4f9aff]   (可接)", "wait 1",
			"click " + Dialog + "Btn_Accept", "wait 5",
			"click " + Ring(1) + "[f0ff00]   (对话完成)", "wait 5",
			"click " + Ring(1) + "[00ff00]   (已完成)", "wait 1",
			"click " + Dialog + "Btn_Accept", "wait 3",
		};

		[Fact]
		public void ASideTaskStartsTheRingsARingIsGivenUpTakenAnewAndHandedInAndTheRestFinishedAtOnce()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(SideTaskTaken).Then(SideTaskHandedIn).Then(
				"print",
				// Ring 1 taken, 杂货商's dialog pressed away, the ring given up in UI_Task; then taken anew and handed in.
				"touch GameRoot/Game_Root/GameScene/Npc/族务管事", "wait 3",
				"click " + Ring(1) + "[4f9aff]   (可接)", "wait 1",
				"click " + Dialog + "Btn_Accept", "wait 5",
				"press " + A + "UI_NpcDialog", "wait 1",
				"print",
				"click GameRoot/MainUI/Task/Spr_MainTaskBg1/Menu-902", "wait 1",
				"click " + A + "UI_Task/Root_Task/List_Task/Grid/TaskItem94995_999999",
				"click " + A + "UI_Task/Root_Right/Btn_GiveUp", "wait 2",
				"click " + A + "UI_Task/Top/Btn-Close",
				"print").Then(Ring1HandedIn).Then(
				"print",
				// Finishing every ring wants VIP 4.
				"touch GameRoot/Game_Root/GameScene/Npc/族务管事", "wait 3",
				"click " + Dialog + "Root_AllOpt/Opt_Task_一键完成跑环", "wait 0.3",
				"print", "wait 1",
				"press " + A + "UI_NpcDialog", "wait 1",
				// PayUI's Btn_Pay raises the VIP level on the client alone; VIP 4 finishes the rings left.
				"click GameRoot/MainUI/Menus-Top/Menu-401", "wait 1",
				"click " + A + "UI_Pay/Btn_Pay", "click " + A + "UI_Pay/Btn_Pay", "click " + A + "UI_Pay/Btn_Pay", "click " + A + "UI_Pay/Btn_Pay",
				"click " + A + "UI_Pay/Btn_Pay", "click " + A + "UI_Pay/Btn_Pay", "click " + A + "UI_Pay/Btn_Pay", "click " + A + "UI_Pay/Btn_Pay",
				"click " + A + "UI_Pay/Top/Btn_Close", "wait 1",
				"touch GameRoot/Game_Root/GameScene/Npc/族务管事", "wait 3",
				"click " + Dialog + "Root_AllOpt/Opt_Task_一键完成跑环", "wait 3",
				"print"));
			string[] parts = screen.Split("== MainUI");
			// The side task's 100 and ring 1 to be taken.
			Assert.Contains("TaskItem99495_999999/Lab-TaskName: 每日跑环[00ff00](第1环)" + NextLine + "[4f9aff](可接)", parts[1]);
			Assert.Contains("Lab-Money: 1100", parts[1]);
			// Ring 1 taken, and given up (2653): to be taken anew, with no award.
			Assert.Contains("每日跑环[00ff00](第1环)" + NextLine + "[f0ff00](未完成)", parts[2]);
			Assert.DoesNotContain("== NpcDialogUI", parts[2]);
			Assert.Contains("每日跑环[00ff00](第1环)" + NextLine + "[4f9aff](可接)", parts[3]);
			// Taken anew and handed in: its award 100 and ring 2.
			Assert.Contains("每日跑环[00ff00](第2环)" + NextLine + "[4f9aff](可接)", parts[4]);
			Assert.Contains("Lab-Money: 1200", parts[4]);
			Assert.Contains("Label-Content: VIP4开启", parts[4]);
			// Every ring left (2-10: 120 + 140 + ... + 280) for 100 bound diamonds (2655).
			Assert.DoesNotContain("每日跑环", parts[6]);
			Assert.Contains("Lab-Money: 3000", parts[6]);
			Assert.Contains("Lab-DiamondBind: 0", parts[6]);
		}

		/// <summary>Rings of the other kinds, a class of its own so that its player run goes side by side with the others.</summary>
		public class Kinds
		{
			[Fact]
			public void AGatherRingIsFinishedByTheGatherAndAKillRingByTheBattle()
			{
				const string Hunter = "touch GameRoot/Game_Root/GameScene/Npc/猎户";
				string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(SideTaskTaken).Then(SideTaskHandedIn).Then(Ring1HandedIn).Then(
					// Ring 2 from 族务管事: the role walks to its gather area on 野外, whose mark mines a 黄晶石 (504).
					"touch GameRoot/Game_Root/GameScene/Npc/族务管事", "wait 3",
					"click " + Ring(2) + "[4f9aff]   (可接)", "wait 1",
					"click " + Dialog + "Btn_Accept", "wait 12",
					"click GameRoot/UI_Root/Camera/GatherMark/Gather_Mark0", "wait 15",
					"print",
					// Handed in at 猎户 (2652: 120 and the stone); ring 3, taken at him, walks the role among the
					// 史莱姆 until a random battle, won by itself.
					Hunter, "wait 3",
					"click " + Ring(2) + "[00ff00]   (已完成)", "wait 1",
					"click " + Dialog + "Btn_Accept", "wait 3",
					Hunter, "wait 3",
					"click " + Ring(3) + "[4f9aff]   (可接)", "wait 1",
					"click " + Dialog + "Btn_Accept", "wait 12",
					"click BattleRoot/BattleUIRoot/TopCamera/Anchor/Auto/btnAuto", "wait 16",
					"print"));
				string[] parts = screen.Split("== MainUI");
				// Ring 2's 黄晶石 mined (504).
				Assert.Contains("每日跑环[00ff00](第2环)" + NextLine + "[00ff00](已完成)", parts[1]);
				// Ring 3's two 史莱姆 beaten: 1200 + 120 for ring 2 + 40 won.
				Assert.Contains("每日跑环[00ff00](第3环)" + NextLine + "[00ff00](已完成)", parts[2]);
				Assert.Contains("Lab-Money: 1360", parts[2]);
			}
		}

		/// <summary>The other half, a class of its own so that its player run goes side by side with the first.</summary>
		public class More
		{
			[Fact]
			public void ADialogPressedAwayLetsUI_TaskGiveUpASideTaskAndAHeldVoiceButtonSaysAVoiceMessage()
			{
				string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(SideTaskTaken).Then(
					"press " + A + "UI_NpcDialog", "wait 1",
					"click GameRoot/MainUI/Task/Spr_MainTaskBg1/Menu-902", "wait 1",
					"click " + A + "UI_Task/Root_Task/List_Task/Grid/TaskItem91992_1002",
					"click " + A + "UI_Task/Root_Right/Btn_GiveUp", "wait 2",
					"click " + A + "UI_Task/Top/Btn-Close",
					"click " + A + "Panel-MainChatUI/Panel-ChatBox",
					"click " + A + "Panel-Bigchat/Tab1",
					"press " + A + "Panel-Bigchat/Voice", "wait 1.5",
					"release " + A + "Panel-Bigchat/Voice", "wait 1",
					"print"));
				// Given up (503): the side task is to be taken again.
				Assert.DoesNotContain("== NpcDialogUI", screen);
				Assert.Contains("TaskItem99192_1002/Lab-TaskName: [支] 拜访族务管事" + NextLine + "[4f9aff](可接)", screen);
				// The voice message held two seconds (452), in the chat strip.
				Assert.Contains("【世界】", screen);
				Assert.Contains("点击播放(2秒)", screen);
			}
		}
	}
}
