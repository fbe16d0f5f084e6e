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
			Assert.Contains("Child-Equip-main/Child-Equip-Pos-6/Label: [e30c0c]消耗钻石x0开启", shown[3]);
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
		public void AssistantUIsTabsShowTheirPartsBuiltFromTheView()
		{
			const string tabs = "click " + Screens.Anchor + "Panel-AssistantUI/Panel-ViewSelections/Button-Selection-";
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Top/Menu-1001", "wait 2", "print",
				tabs + "1003", "wait 1", "print"));
			string[] shown = run.Split("== AssistantUI");
			// The sign-in part (the tab with a badge) shows this month's days and today's award.
			Assert.Contains("Panel-ViewSelections/Button-Selection-1001/Buddle/Label: 1", shown[1]);
			Assert.Contains("== AssistantSignUI", shown[1]);
			Assert.Contains("Child-Date-List/Child-Week-List/Child-Week-", shown[1]);
			Assert.Contains("Child-Today-Award/prefabAward(Clone)/Child-Virtual/Label: 900", shown[1]);
			// The experience tab shows its part instead: its six kinds' toggles.
			Assert.DoesNotContain("== AssistantSignUI", shown[2]);
			Assert.Contains("Panel-AssistantUI/Panel-Experience/Child-Seclect/Toggle-6", shown[2]);
			Assert.DoesNotContain("Exception", run);
		}
	}
}
