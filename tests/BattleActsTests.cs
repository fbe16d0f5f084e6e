using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class BattleActsTests
	{
		const string Anchor = "GameRoot/UI_Root/Camera/Anchor/";
		const string Battle = "BattleRoot/BattleUIRoot/TopCamera/Anchor/";
		const string Dialog = Anchor + "UI_NpcDialog/";
		const string Task = Dialog + "Root_AllOpt/Opt_Task_[f2d724][主] 讨伐山魈王";
		const string Grocer = "touch GameRoot/Game_Root/GameScene/Npc/杂货商";
		const string OpenMenu = "click GameRoot/MainUI/Menus-Bottom/Btn-OpenMenu";

		static readonly string[] ToTheTasksBattle = Sessions.ToMainScreen.Then(
			Grocer, "wait 6",
			"click " + Task + "[4f9aff]   (可接)", "wait 1",
			"click " + Dialog + "Btn_Accept", "wait 4",
			Grocer, "wait 6",
			"click " + Task + "[f0ff00]   (点击战斗)", "wait 4");

		static string[] Skill(string target) => new[]
		{
			"click " + Battle + "MenuAndInfo/Menu/btnSkill", "wait 1", "print",
			"click " + Battle + "SkillPanel/ScrollView/skill3/btnUseSkill", "wait 0.5",
			"touch BattleRoot/" + target + "/red(Clone)", "wait 0.1", "print", "wait 3",
		};

		// The role's 重击 Lv1 (120% of its attack 30, MP 4) hits 山魈王 (defence 8) for 28 and, the next
		// turn, 灵狐 (defence 2) for 34.
		[Fact]
		public void ASkillOfTheRoleIsListedInBattleAndHitsForItsShareOfTheAttack()
		{
			string screen = PlayerRun.Play(ToTheTasksBattle.Then(Skill("山魈王 Lv20")).Then(Skill("灵狐 Lv1")));

			Assert.Contains("SkillPanel/ScrollView/skill3/skillName: 重击 Lv1", screen);
			Assert.Contains("SkillPanel/ScrollView/skill3/useMP: MP 4", screen);
			int first = screen.IndexOf("Blood/UILabel: -28");
			Assert.True(first > 0, "the skill's hit on 山魈王");
			Assert.Contains("Blood/UILabel: -34", screen.Substring(first));
			Assert.Contains("第2回合", screen);
		}

		// Vigor bought twice in CopyMapUI (act 2877, 50 bound diamonds for 40, as the screen takes them),
		// the copy map's entries not reset while some are left; the altar's floor reset three times
		// (2253, 50 diamonds each) and refused the fourth time; back from the server list, the role has
		// no bound diamonds left and the 1000 diamonds less the altar's 150.
		[Fact]
		public void CopyMapVigorAndTheAltarsResetsAreChargedByTheServer()
		{
			const string copyMap = Anchor + "Panel-CopyMapUI/";
			const string altar = Anchor + "Panel-EndlessAltarUI/Content/Second/";
			string[] buy = { "click " + copyMap + "TF-CopyMaps/TF-CopyMapRight/Spr-Tl/Btn-AddTl", "click " + copyMap + "Panel-ResetJoinCountUI/IBtn-Reset", "wait 1", "print" };
			string reset = "click " + altar + "Btn-reset";
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Top/Menu-1801", "wait 2").Then(buy).Then(buy).Then(
				"click " + copyMap + "TF-CopyMaps/TF-CopyMapRight/TF-JoinCount/Btn-ResetJoinCount", "wait 0.5", "print",
				"click " + copyMap + "Btn-Close", "wait 1",
				"click GameRoot/MainUI/Menus-Top/Menu-1410", "wait 2",
				"click " + Anchor + "Panel-DailyAcitivities/Panel-Acitivities/Grid/Child-Acitivities-001/Acitivity-1408/Node-1408/Menu-1408", "wait 2",
				reset, "wait 1", reset, "wait 1", reset, "wait 1", "print", reset, "wait 0.5", "print",
				"click " + Anchor + "Panel-EndlessAltarUI/Btn-close", "wait 1",
				"click GameRoot/MainUI/SmallMap/Base2-SmallMap/Menu-908",
				"click " + Anchor + "UI_GameSet/Panel-Right/ImgBtn-changeServer", "wait 8",
				"click LoginRoot/UI_Info_Root/Camera/Anchor/UI_Login/Root-ServerList/Root_NoLately/List/Table/ServerItem0000/Btn-Enter", "wait 6",
				"print"));

			string[] prints = Regex.Split(screen, "(?m)^== MainUI ");
			Assert.Contains("Spr-Tl/Lab-TlValue: 240/200", prints[0]);
			Assert.Contains("Spr-TopBar/Lab-DiamondBind: 50", prints[1]);
			Assert.Contains("Spr-Tl/Lab-TlValue: 280/200", prints[1]);
			Assert.Contains("== UI_Alert", prints[2]);
			Assert.Contains("Cost/Lab-left: 重置当前层，今日还剩0次", prints[3]);
			Assert.Contains("== UI_Alert", prints[4]);
			Assert.Contains("Spr-TopBar/Lab-Diamond: 850", prints[6]);
			Assert.Contains("Spr-TopBar/Lab-DiamondBind: 0", prints[6]);
			Assert.DoesNotContain("服务器暂不支持此操作", screen);
		}

		// The daily boss 山魈王 stands on 野外: while a role fights it, it is gone from the map; escaped
		// from, it is back; beaten, it is gone and DailyBossUI counts down to its return (60 minutes).
		[Fact]
		public void TheDailyBossOnTheFieldIsFoughtAndWaitsForItsRespawnOnceBeaten()
		{
			const string boss = "touch GameRoot/Game_Root/GameScene/Npc/山魈王";
			const string fight = "click " + Anchor + "UI_NpcDialog/Root_AllOpt/Opt_Common_点击战斗";
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"click GameRoot/MainUI/Menus-Right/Menu-1204", "wait 1",
				"click " + Anchor + "Panel-WorldMap/Tex-WorldMap", "wait 1",
				"click " + Anchor + "Panel-WorldMap/Tex-WorldMap/TF-Icon/Str-MapIcon", "wait 12", "print",
				boss, "wait 6", fight, "wait 4", "print",
				"click " + Battle + "MenuAndInfo/Menu/btnEscape", "wait 6", "print",
				boss, "wait 6", fight, "wait 4", "click " + Battle + "Auto/btnAuto", "wait 30", "print",
				"click GameRoot/MainUI/Menus-Top/Menu-1410", "wait 2",
				"click " + Anchor + "Panel-DailyAcitivities/Panel-Acitivities/Grid/Child-Acitivities-000/Acitivity-1405/Node-1405/Menu-1405", "wait 2", "print"));

			string[] prints = Regex.Split(screen, "(?m)^== MainUI ");
			Assert.Contains("UILabel[3]: 山魈王", prints[0]);
			Assert.DoesNotContain("UILabel[3]: 山魈王", prints[1]);
			Assert.Contains("Names/UILabel[2]: 山魈王 Lv20", prints[2]);
			Assert.Contains("UILabel[3]: 山魈王", prints[2]);
			Assert.DoesNotContain("UILabel[3]: 山魈王", prints[3]);
			Assert.Contains("Spr-TopBar/Lab-Money: 1120", prints[4]);
			Assert.Matches(@"BossItem-5001-\d+/Lab-CurState: 00:59:\d\d", prints[4]);
		}

		// AthleticsUI's free arena (act 2758) opens AthleticsRandomUI on its room list (2768): a room made
		// with the dialog's name (2760) is 001 with the role in it; left (2762), a room named too long is
		// refused by the server, and one named 天下第一 is 002.
		[Fact]
		public void TheFreeArenasRoomsAreMadeAndLeftThroughTheServer()
		{
			const string random = Anchor + "Panel-AuctionRandomUI/";
			string[] create = { "click " + random + "TF-RandomUI/TF-RightBottom/IBtn-CreateRoom", "wait 1" };
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"click GameRoot/MainUI/Menus-Top/Menu-1410", "wait 2",
				"click " + Anchor + "Panel-DailyAcitivities/Panel-Acitivities/Grid/Child-Acitivities-000/Acitivity-1301/Node-1301/Menu-1301", "wait 2",
				"click " + Anchor + "Panel-AthleticsUI/TF-HeadUI/TF-Left/IBtn-EnterLeft", "wait 2",
				"type " + random + "TF-RandomUI/TF-RightBottom/Input-SearchRoom 5", "click " + random + "TF-RandomUI/TF-RightBottom/IBtn-Ok", "wait 0.3",
				"print").Then(create).Then(
				"click " + random + "Panel-Second/IBtn-SecondCreate", "wait 1", "print",
				"click " + random + "TF-RoomUI/IBtn-ExitRoom", "wait 1").Then(create).Then(
				"type " + random + "Panel-Second/Input-RoomName 天下第一武道大会冠军", "click " + random + "Panel-Second/IBtn-SecondCreate", "wait 0.3", "print",
				"type " + random + "Panel-Second/Input-RoomName 天下第一", "click " + random + "Panel-Second/IBtn-SecondCreate", "wait 1", "print"));

			string[] prints = Regex.Split(screen, "(?m)^== MainUI ");
			Assert.Contains("== AthleticsRandomUI", prints[0]);
			Assert.Contains("TF-RandomUI/TF-LeftBottom/Lab-Page: 1/1", prints[0]);
			// A typed room number is searched for (2769).
			Assert.Contains("Label-Content: 房间不存在", prints[0]);
			Assert.Contains("TF-RoomUI/TF-Title/Lab-Num: 001", prints[1]);
			Assert.Contains("TF-RoomUI/TF-RoleArr/TF-Role-0/Lab-RoleName: 云飞", prints[1]);
			Assert.Contains("Label-Content: 房间名需为1到8个字", prints[2]);
			Assert.Contains("TF-RoomUI/TF-Title/Lab-Num: 002", prints[3]);
			Assert.Contains("Lab-Name: 天下第一（1/10）", prints[3]);
			Assert.DoesNotContain("服务器暂不支持此操作", screen);
		}
	}

	public class BattleSettingsTests
	{
		const string Anchor = "GameRoot/UI_Root/Camera/Anchor/";
		const string Lineup = Anchor + "Panel-LineupUI/";
		const string Pets = Lineup + "TF-1/Panel-Right-PetList/Grid/TF-PetInfo-";
		const string HangUp = Anchor + "Panel-BattleHangUpUI/";
		const string Quiz = Anchor + "Panel-SportQuizUI/Panel-Quiz/Panel-Right/";

		// LineupUI saves a changed lineup as it closes (act 1951) and opens again on the saved one;
		// BattleHangUpUI checks a typed percent (CompleteInputHp) and saves its settings as it closes
		// (2701); the quiz stakes the role's flowers (2202), and diamonds where they are short.
		[Fact]
		public void LineupHangUpAndQuizSaveThroughTheServer()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"click GameRoot/MainUI/Menus-Bottom/Btn-OpenMenu", "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-801", "wait 2",
				"click " + Pets + "0000/Btn-Back", "wait 1",
				"click " + Lineup + "TF-TopButton/Btn-Close", "wait 2", "print",
				// opened again, the role stands in the back row: its button moves it to the front
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-801", "wait 2",
				"click " + Pets + "0000/Btn-Front",
				// 石猴 Lv3 is above the role's level 1: the client refuses it
				"click " + Pets + "0002/Btn-Back", "wait 0.5", "print",
				"click " + Lineup + "TF-TopButton/Btn-Close", "wait 2", "print",
				"click GameRoot/MainUI/Menus-Top/Menu-803", "wait 2",
				"type " + HangUp + "TF-1/TF-AutoReturnHpMp/Input-PerHp 0", "print",
				"type " + HangUp + "TF-1/TF-AutoReturnHpMp/Input-PerMp 150",
				"click " + HangUp + "TF-TopButton/Btn-Close", "wait 2", "print",
				"click GameRoot/MainUI/Menus-Top/Menu-803", "wait 2", "print",
				"click " + HangUp + "TF-TopButton/Btn-Close", "wait 1",
				"click GameRoot/MainUI/Menus-Top/Menu-1410", "wait 2",
				"click " + Anchor + "Panel-DailyAcitivities/Panel-Acitivities/Grid/Child-Acitivities-001/Acitivity-1409/Node-1409/Menu-1409", "wait 2",
				"click " + Anchor + "Panel-FlowersGuessUI/Btn-sportquiz", "wait 2",
				"click " + Anchor + "Panel-SportQuizUI/Events/2", "wait 2",
				"type " + Quiz + "LeftInfo/Input 30", "click " + Quiz + "LeftInfo/Btn-support", "wait 1",
				"type " + Quiz + "RightInfo/Input 20", "click " + Quiz + "RightInfo/Btn-support", "wait 1", "print",
				// 5000 flowers with 50 left and fewer diamonds
				"type " + Quiz + "LeftInfo/Input 5000", "click " + Quiz + "LeftInfo/Btn-support", "wait 1",
				"click TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/Btn-OK", "wait 0.5", "print"));

			// each print ends with the main screen's section
			string[] prints = Regex.Split(screen, "(?m)^== MainUI ");
			Assert.DoesNotContain("== LineupUI", prints[0]);
			Assert.DoesNotContain("not active: " + Pets + "0000/Btn-Front", screen);
			Assert.Contains("== UI_Alert", prints[1]);
			Assert.Contains("== LineupUI", prints[1]);
			Assert.DoesNotContain("== LineupUI", prints[2]);
			// 0 percent is refused and becomes 1; 150 is kept, saved and shown when the screen opens again.
			Assert.Contains("Label-Content: 气血百分比必须大于0", prints[3]);
			Assert.Contains("TF-AutoReturnHpMp/Input-PerHp: 1", prints[3]);
			Assert.DoesNotContain("== BattleHangUpUI", prints[4]);
			Assert.Contains("TF-AutoReturnHpMp/Input-PerHp: 1", prints[5]);
			Assert.Contains("TF-AutoReturnHpMp/Input-PerMp: 150", prints[5]);
			Assert.Contains("FlowersLeft: 50", prints[6]);
			Assert.Contains("LeftInfo/Lab-total: 总鲜花数 150", prints[6]);
			Assert.Contains("RightInfo/Lab-total: 总鲜花数 260", prints[6]);
			Assert.Contains("Lab-award: 当时获利比1:2.4, 支持数量30", prints[6]);
			Assert.Contains("Label-Content: 鲜花不足，钻石也不够补足", prints[7]);
			Assert.DoesNotContain("服务器暂不支持此操作", screen);
		}
	}
}
