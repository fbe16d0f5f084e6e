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
	}
}
