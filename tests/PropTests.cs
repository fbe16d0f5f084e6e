using Xunit;

namespace Tests
{
	/// <summary>PropUI's points, reset and title; ProEquipUI's wear; the shop city's fashion; a task's gather: from the player.</summary>
	public class PropTests
	{
		const string A = "GameRoot/UI_Root/Camera/Anchor/";
		const string Prop = A + "Panel-Prop/";
		const string Shop = A + "Panel-ShopCityUI/Panel-fashion/";
		const string Dialog = A + "UI_NpcDialog/";
		const string Alert = "UI_Alert_A\n  Label-Content: ";

		[Fact]
		public void PropUIAddsTwoPointsResetsThemForBoundDiamondsAndSetsTheTitleTheLevelGives()
		{
			// The assistant's first experience award (100) raises the role to level 2: six points.
			string output = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"click GameRoot/MainUI/Menus-Top/Menu-1001", "wait 1",
				"click " + A + "Panel-AssistantUI/Panel-ViewSelections/Button-Selection-1003",
				"click " + A + "Panel-AssistantUI/Panel-Experience/Panel-Content-List/Content-Grid/Item-Line000/Child-Item#1/Button-Get-Exp", "wait 1",
				"click " + A + "Panel-AssistantUI/Button-Close", "wait 1",
				"click GameRoot/MainUI/Menus-Bottom/Btn-OpenMenu", "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-101", "wait 1",
				"click " + Prop + "Panel-Left/Panel-AddPoint/IBtn-AddPoint",
				"click " + Prop + "Panel-AddPointUI/Panel-AddPoint/Btn-+0", "click " + Prop + "Panel-AddPointUI/Panel-AddPoint/Btn-+0",
				"click " + Prop + "Panel-AddPointUI/Panel-Down/IBtn-AddOk", "wait 1", "print",
				"click " + Prop + "Panel-AddPointUI/Panel-Surplus/Btn-ClearPoint", "click " + Prop + "Panel-ClearPoint/Btn-ClearPoint-Commit", "wait 0.5", "print",
				"click TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/Btn-OK", "wait 1", "print",
				"click " + Prop + "Panel-AddPointUI/Btn-CloseAddPointUI", "click " + Prop + "Panel-Right/Panel-Up/IBtn-ChangeNickname",
				"click " + Prop + "Panel-ChangeNameUI/Panel-NameList/Grid/Item0001", "click " + Prop + "Panel-ChangeNameUI/IBtn-ChangeName", "wait 0.3", "print",
				"click " + Prop + "Panel-ChangeNameUI/Panel-NameList/Grid/Item0000", "click " + Prop + "Panel-ChangeNameUI/IBtn-ChangeName", "wait 0.5", "print"));

			// 力量 5 + 2 gives 物攻 35 + 4; four points are left. The reset costs the shop city's
			// 洗点丹 (50), bound diamonds first (110 → 60), and gives the six back. 小有名气 wants level 10.
			BagTests.InOrder(output, "Panel-Line1/Lab-Value-2: 39", "Panel-Profession/Lab-1: Lv.2", "Panel-Left/Panel-AddPoint/Lab-Count: 4",
				"Lab-Total-0:     7 (    7)",
				"Lab00: 你当前没有[ffffff]洗点丹[-]，将消耗", "Lab02: [ffff00]50[-]？",
				"Panel-Line1/Lab-Value-2: 35", "Panel-Surplus/Lab-Count: 6", "Lab-DiamondBind: 60",
				Alert + "小有名气条件未达到！", "Panel-Nickname/Lab-2: 无",
				Alert + "您的称号成功更改为：初出茅庐", "Panel-Nickname/Lab-2: 初出茅庐", "Panel-Effect/Lab-2: 最大生命值 +50");
		}

		[Fact]
		public void ProEquipUIWearsTheSwordAgainAndTheShopCitySellsAFashionForItsPeriod()
		{
			const string Buy = "click " + Shop + "Panel-Right/ImgBtn-Buy";
			const string Ok = "click " + Shop + "Panel-alertBuy/ImgBtn-buyOk";
			const string Sex = "click " + Shop + "Panel-Right/PopupList_sex";
			string output = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"click GameRoot/MainUI/Menus-Bottom/Btn-OpenMenu", "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-101", "wait 1",
				"click " + Prop + "Panel-TopButton/Btn-Equip", "wait 1",
				"click " + A + "Panel-ProEquip/TF-LeftMiddle/TF-Role-1", "wait 0.5", "click " + A + "Panel-EquipInfor(Clone)/IBtn-Ok-EquipInfor", "wait 1", "print",
				"click " + A + "Panel-ProEquip/TF-RightEquip/TF-Bag-0", "wait 0.5", "click " + A + "Panel-EquipInfor(Clone)/IBtn-Ok-EquipInfor", "wait 1", "print",
				"click " + A + "Panel-ProEquip/TF-TopButton/Btn-Close", "wait 0.5", "click GameRoot/MainUI/Menus-Top/Menu-603", "wait 1", "click " + A + "Panel-ShopCityUI/Left-button/Btn-Fashion", "wait 0.5",
				Buy, "click " + Shop + "Panel-alertBuy/Checkbox06", Ok, "wait 1", "print",
				Buy, "click " + Shop + "Panel-alertBuy/Checkbox07", Ok, "wait 1",
				Buy, "click " + Shop + "Panel-alertBuy/Checkbox07", Ok, "wait 0.3", "print",
				Sex, Sex + "/女", "print", Sex, Sex + "/男", "click " + Shop + "Panel-Left/Panel-ListView-fashion/Grid-fashion/Item[2]",
				Buy, "click " + Shop + "Panel-alertBuy/Checkbox06", Ok, "wait 0.3", "print"));

			// The sword off: 物攻 10; worn again (act 1452): 35. 青衫 for 30 days costs 200 diamonds
			// and gives 20 points; for 90 days 500; a third buy finds 300 diamonds. The sex popup shows 女
			// (the list holds 罗裙, fashion.txt's for her) and 男 again; 罗裙 is not for the role's sex.
			BagTests.InOrder(output, "ObjTag-0/Obj-0/Lab-Cnt: 10", "ObjTag-0/Obj-0/Lab-Cnt: 35",
				"Grid-fashion/Item/Lab-name: [33cc33]青衫[-]",
				"Lab-bagNum: 10/30", "Lab-bangzuanNum: 800", "Lab-Integral: 20",
				Alert + "钻石不足！", "Lab-thirty: 200", "Lab-ninety: 500", "Lab-bagNum: 11/30", "Lab-bangzuanNum: 300", "Lab-Integral: 70",
				"Panel-Right/Lab-sex: 女", "Grid-fashion/Item[2]/Lab-name: [33cc33]罗裙[-]", Alert + "性别不符！", "Panel-Right/Lab-sex: 男");
		}

		[Fact]
		public void TheHuntersTaskIsGatheredInItsAreaOnTheWildMapAndHandedIn()
		{
			const string Task = "[f2d724][支] 猎户的委托";
			string output = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"click GameRoot/MainUI/Menus-Right/Menu-1204", "click " + A + "Panel-WorldMap/Tex-WorldMap",
				"click " + A + "Panel-WorldMap/Tex-WorldMap/TF-Icon/Str-MapIcon", "wait 10",
				"touch GameRoot/Game_Root/GameScene/Npc/猎户", "wait 6", "touch GameRoot/Game_Root/GameScene/Npc/猎户", "wait 4",
				"click " + Dialog + "Root_AllOpt/Opt_Task_" + Task + "[4f9aff]   (可接)", "click " + Dialog + "Btn_Accept", "wait 6", "print",
				"click GameRoot/UI_Root/Camera/GatherMark/Gather_Mark0", "wait 3", "print", "wait 12", "print",
				"touch GameRoot/Game_Root/GameScene/Npc/猎户", "wait 6",
				"click " + Dialog + "Root_AllOpt/Opt_Task_" + Task + "[00ff00]   (已完成)", "click " + Dialog + "Btn_Accept", "wait 4", "print"));

			// Accepted, the task walks the role into its gather area (gather_Task.txt), whose mark
			// opens GatherUI's one cycle: act 504 gives the 黄晶石, which completes it; handed in, it pays 100.
			BagTests.InOrder(output, "Lab_Pos: 7,-12", "TaskItem91992_1101/Lab-TaskName: [支] 猎户的委托", "[f0ff00](0/1)",
				"Mining-Bar/Lab-Progress: 挖矿中", "TaskItem19992_1101/Lab-TaskName: [支] 猎户的委托", "[00ff00](已完成)",
				"Lab-Money: 1100");
			Assert.DoesNotContain("TaskItem19992_1101", output.Substring(output.LastIndexOf("== MainUI")));
		}
	}
}
