using Xunit;

namespace Tests
{
	/// <summary>
	/// Screens that walk their prefab's children or rely on what it wires, built from their views
	/// (002_Battle/res/Views) and filled by the game's own code from what the server sends.
	/// </summary>
	public class ViewTests
	{
		const string Pet = Screens.Anchor + "Panel-PetUI/";

		[Fact]
		public void PetUIsPanelsAreBuiltFromTheViewAndTheNameInputAsksToRename()
		{
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then(Screens.OpenMenu, "wait 1",
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-301", "wait 2",
				"click " + Pet + "Panel-DetailAttr/Child-ModifyAttrPoint/Button-ModifyAttrPoint", "print",
				"click " + Pet + "Panel-ViewTitleBtn/Button-Skill", "print",
				"click " + Pet + "Panel-ViewTitleBtn/Button-Equip", "print",
				"click " + Pet + "Panel-ViewTitleBtn/Button-Cultivate", "print",
				"type " + Pet + "Panel-Pet-BasicInfo/Input-Name 小白", "print"));
			string[] shown = run.Split("== PetUI");
			Assert.Contains("Panel-DetailAttr/Child-TalentSkill/Label-Skill-Name: 特技  灵动", shown[1]);
			Assert.Contains("Panel-DetailAttr/Panel-AddPointUI/Panel-ProValue/Lab-0: 72", shown[1]);
			Assert.Contains("Panel-DetailAttr/Panel-AddPointUI/Panel-ProValue/Lab-9: 3", shown[1]);
			Assert.Contains("Child-Skill-BoxGrid/Child-SkillBox-7/Label-Skill-Name: [e30c0c]技能槽8", shown[2]);
			Assert.Contains("Child-Equip-main/Child-Equip-Pos-6/Label: [e30c0c]消耗钻石x1000开启", shown[3]);
			Assert.Contains("Panel-Cultivate/Child-asset/Child-2/Label: 1000", shown[4]);
			Assert.Contains("确定修改宠物昵称为 [e30c0c]小白[-]吗？", run);
			Assert.DoesNotContain("Exception", run);
		}
		[Fact]
		public void PetSkillExchangeUIsButtonsReachItsClickAndTheFuseAndCardScreensFillTheirViews()
		{
			const string menu = "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-";
			const string exchange = Screens.Anchor + "Panel-PetSkillExchangeUI/";
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then(Screens.OpenMenu, "wait 1",
				menu + "313", "wait 2", "click " + exchange + "Panel-LeftInfo/Btn-exchange", "print",
				"click " + exchange + "Btn-close", menu + "306", "wait 1", "print",
				"click " + Screens.Anchor + "Panel-PetFuse/Button-Close", menu + "311", "wait 1", "print"));
			string[] shown = run.Split("\n-- errors --")[0].Split("== PetSkillExchangeUI");
			// The exchange asks for more skill crystals than the role has (its OnMyClick), then closes.
			Assert.Contains("Label-Content: 技能晶石不够哦~", shown[0]);
			Assert.Contains("Panel-RightInfo/Content/Skills/Skill(Clone)/_lbName: [ffffff]重击石[-]", shown[1]);
			Assert.Equal(2, shown.Length); // Btn-close closed it
			Assert.Contains("Child-RightContainer/Child-Stuff/Label-SuccessRate: 成功率 0%", shown[1]);
			// The race popup's first item ran OnSelectionChange, which counts the cards of all races.
			Assert.Contains("labelTotalObj: 总 ", shown[1].Substring(shown[1].IndexOf("== PetAppreciatsUI")));
			Assert.DoesNotContain("Exception", run);
		}
		[Fact]
		public void AssistantUIsTabsShowTheirPartsAndHangUpsAutoBattleToggleIsWired()
		{
			const string tabs = "click " + Screens.Anchor + "Panel-AssistantUI/Panel-ViewSelections/Button-Selection-";
			const string autoBattle = Screens.Anchor + "Panel-BattleHangUpUI/TF-1/TF-MoreExp/CB-BattleAuto";
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Top/Menu-1001", "wait 2", "print",
				tabs + "1003", "wait 1", "print", "click " + Screens.Anchor + "Panel-AssistantUI/Button-Close",
				"click GameRoot/MainUI/Menus-Top/Menu-803", "wait 2", "click " + autoBattle, "print"));
			string[] shown = run.Split("== AssistantUI");
			// The sign-in part (the tab with a badge) shows this month's days and today's award.
			Assert.Contains("Panel-ViewSelections/Button-Selection-1001/Buddle/Label: 1", shown[1]);
			Assert.Contains("== AssistantSignUI", shown[1]);
			Assert.Contains("Child-Date-List/Child-Week-List/Child-Week-", shown[1]);
			// assistant.txt's dailySignAward: the day of the month's row, 600, 700, 800, 900, 500 money in turn
			Assert.Contains("Child-Today-Award/prefabAward(Clone)/Child-Virtual/Label: " + new[] { 600, 700, 800, 900, 500 }[(System.DateTime.Now.Day - 1) % 5], shown[1]);
			// The experience tab shows its part instead: its six kinds' toggles.
			Assert.DoesNotContain("== AssistantSignUI", shown[2]);
			Assert.Contains("Panel-AssistantUI/Panel-Experience/Child-Seclect/Toggle-6", shown[2]);
			// Closed; BattleHangUpUI's auto-battle toggle (its prefab's OnSelectBattleAuto) offers
			// the close-after-battle toggle.
			Assert.Equal(3, shown.Length);
			Assert.Contains("[click] " + autoBattle + "Close", run);
			Assert.DoesNotContain("Exception", run);
		}
		[Fact]
		public void FamilyRowsShowAndARowClickChoosesItsFamily()
		{
			const string apply = Screens.Anchor + "Panel-FamilyApplyUI/";
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then(Screens.OpenMenu, "wait 1",
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-1501", "wait 2", "print",
				"click " + apply + "FamilyList/FamilyID_102", "click " + apply + "Panel-Right/FamilySelected/Backgrounds/Btn-check", "wait 2", "print",
				"click " + apply + "Panel-FamilyCheckUI/Btn-close", "click " + apply + "Panel-Right/FamilySelected/Backgrounds/Btn-apply", "wait 1", "print",
				"type " + apply + "Panel-Right/FamilyCreator/Backgrounds/Input-create 天下会",
				"click " + apply + "Panel-Right/FamilyCreator/Backgrounds/Btn-create", "wait 2",
				"click " + Screens.Anchor + "Panel-FamilyUI/Panel-Top/Btn-familylist", "wait 2",
				"click " + Screens.Anchor + "Panel-FamilyListUI/FamilyList/FamilyID_103", "print"));
			string[] shown = run.Split("== FamilyApplyUI");
			// The first page's rows, the first family chosen.
			Assert.Contains("FamilyList/FamilyID_101/Lab-family: 青云阁", shown[1]);
			Assert.Contains("FamilyList/FamilyID_103/Lab-member: 1/20", shown[1]);
			Assert.Contains("Panel-Right/FamilySelected/Contents/Lab-family: 青云阁", shown[1]);
			// A click on the second row chooses 听雨楼; its members show (FamilyCheck); the application counts.
			Assert.Contains("Panel-Right/FamilySelected/Contents/Lab-notice: 只收活跃玩家", shown[2]);
			Assert.Contains("Panel-Left/Left-Title/Lab-applynum: 1/3", shown[3]);
			Assert.DoesNotContain("== FamilyCheck", shown[3]);
			Assert.Contains("Members/Member(Clone)[2]/Lab-name: 子墨", shown[2]);
			// In the new family, the family list's third row chooses 逍遥谷.
			string list = run.Substring(run.LastIndexOf("== FamilyListUI"));
			Assert.Contains("Panel-Right/FamilySelected/Contents/Lab-family: 逍遥谷", list);
			Assert.Contains("FamilyList/FamilyID_104", list);
			Assert.DoesNotContain("Exception", run);
		}
		[Fact]
		public void RankUIsListsSportQuizUIsToggleAndQuizHistoryUIsClaimButtonComeFromTheirViews()
		{
			const string athletics = Screens.Anchor + "Panel-AthleticsUI/TF-HeadUI/TF-Top/";
			const string activities = "click " + Screens.Anchor + "Panel-DailyAcitivities/Panel-Acitivities/Grid/";
			const string claim = Screens.Anchor + "Panel-QuizHistoryUI/Events/501/Btn-receive";
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Top/Menu-1410", "wait 1",
				activities + "Child-Acitivities-000/Acitivity-1301/Node-1301/Menu-1301", "wait 2",
				"click " + athletics + "IBtn-Rank", "wait 2", "print",
				"click " + Screens.Anchor + "Panel-RankInfo/Button-Lv", "wait 2", "print",
				"click " + Screens.Anchor + "Panel-RankInfo/Button-Close", "wait 1", "click " + athletics + "Btn-Close", "wait 1",
				activities + "Child-Acitivities-001/Acitivity-1409/Node-1409/Menu-1409", "wait 2",
				"click " + Screens.Anchor + "Panel-FlowersGuessUI/Btn-sportquiz", "wait 2",
				"click " + Screens.Anchor + "Panel-SportQuizUI/Top/Tog-CurrentQuiz", "wait 1", "print",
				"click " + Screens.Anchor + "Panel-SportQuizUI/Top/Btn-History", "wait 2", "print",
				"click " + claim, "print"));
			string[] rank = run.Split("== RankUI");
			Assert.Contains("Label-Title: 天梯榜", rank[1]);
			Assert.Contains("Panel-Dp/Rank-List-Dp/Child-Dp-0/Label-Name: 凌霄", rank[1]);
			Assert.Contains("Label-Title: 等级榜", rank[2]);
			Assert.Contains("Panel-Lv/Rank-List-Lv/Child-Lv-4/Label-Name: 云飞", rank[2]);
			// SportQuizUI's toggle (OnCheckCurrentQuiz) shows the role's running picks: none.
			Assert.Contains("Lab-noevents: 暂无竞猜", run.Split("== SportQuizUI")[1]);
			// The won pick's claim button (the row's btnReceive) claims its flowers (act 2203) and hides.
			string[] quiz = run.Split("== QuizHistoryUI");
			Assert.Contains("Events/501/_flower: 110", quiz[1]);
			Assert.Contains("[click] " + claim, quiz[1]);
			Assert.DoesNotContain(claim, quiz[2]);
			Assert.DoesNotContain("Exception", run);
		}
	}
}
