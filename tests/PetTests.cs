/*
 * Plays player runs over the pet screens: PetUI from the bottom menu's 301 entry, the exchange
 * (308), fuse (306) and handbook (311) entries, and the pet home reached from the world map. Most
 * runs act on the first pet, then select Child-Pet-Item0001, a Lv.3 石猴, to check the same job on a
 * second pet. Each run's log is cut on a screen header and every stage is checked for its success
 * or refusal message and the counts it leaves. The nested More class holds the rest of the runs.
 */
using Xunit;

namespace Tests
{
	/// <summary>The pet screens' jobs, from PetUI (bottom 301) and the pet home.</summary>
	public class PetTests
	{
		const string Pet = Screens.Anchor + "Panel-PetUI/";
		const string Info = Pet + "Panel-DetailAttr/";

		[Fact]
		public void PetDetailInfoUIAddsClearsPointsAndChangesTheNatureOfTwoPets()
		{
			// Three presses spend three points (two on slot 0, one on slot 2), the first clear
			// returns them, a second add and clear is tried, and the nature is changed on the
			// second pet.
			string run = Screens.BottomMenu(301, "wait 1",
				"click " + Info + "Child-ModifyAttrPoint/Button-ModifyAttrPoint",
				"click " + Info + "Panel-AddPointUI/Panel-AddPoint/Panel-0/BtnModify-+0",
				"click " + Info + "Panel-AddPointUI/Panel-AddPoint/Panel-0/BtnModify-+0",
				"click " + Info + "Panel-AddPointUI/Panel-AddPoint/Panel-2/BtnModify-+2",
				"click " + Info + "Panel-AddPointUI/Panel-Down/IBtn-AddOk", "wait 0.3", "print",
				"click " + Info + "Child-ModifyAttrPoint/Button-ClearPoint",
				"click " + Info + "Panel-ClearPoint/Button-ClearPoint-Commit", "wait 0.3", "print", "wait 1",
				"click " + Info + "Panel-AddPointUI/Panel-AddPoint/Panel-1/BtnModify-+1",
				"click " + Info + "Panel-AddPointUI/Panel-Down/IBtn-AddOk", "wait 1",
				"click " + Info + "Child-ModifyAttrPoint/Button-ClearPoint",
				"click " + Info + "Panel-ClearPoint/Button-ClearPoint-Commit", "wait 0.3", "print",
				"click " + Pet + "Panel-PetList/Grid-Pet/Child-Pet-Item0001", "wait 0.5",
				"click " + Info + "Child-SelfAttr/Child-Nature/UnderLine-ModiqfyNature",
				"click " + Info + "Panel-ModifyNature/Button-Modify-Nature", "wait 0.5");
			// Each piece runs from one "== MGRNames" header to the next, so an assert on parts[i]
			// only matches text from that stage; a message that moves to another stage fails its
			// assert.
			string[] parts = run.Split("== MGRNames");
			Assert.Contains("Label-Content: 加点成功", parts[0]);
			// Adding 3 takes the points from 10 to 7; the clear returns 3, bringing them back to
			// 10.
			Assert.Contains("Child-ModifyAttrPoint/Label-PointValue: 7", parts[0]);
			Assert.Contains("Panel-ProValue/Lab-2: 56", parts[0]);
			Assert.Contains("Label-Content: 洗点成功，获得[f5de20]属性点 + 3", parts[1]);
			Assert.Contains("Child-ModifyAttrPoint/Label-PointValue: 10", parts[1]);
			// The second clear finds no 洗点符 in the bag, so the first clear used the only one.
			Assert.Contains("Label-Content: [f5de20]背包[-]中未发现[ffffff]洗点符[-]", parts[2]);
			Assert.Contains("Label-Lv: Lv.3 [ff9000]石猴", parts[3]);
			// The nature change on the 石猴 leaves it 勇敢.
			Assert.Contains("Child-Nature/Label-Nature: 勇敢", parts[3]);
		}

		[Fact]
		public void PetUIsTabsTrainCultivateAndTeachSkillsToTwoPets()
		{
			const string train = Pet + "Panel-Train/", skill = Pet + "Panel-Skill/";
			const string stones = skill + "Child-Skill-Bag/Child-SkillBag/Panel-Skill-Grid/SkillGrid/Child-SKill-Line-0000/";
			// The run trains aptitude 1 of the first pet four times, trains aptitude 2 of the 石猴
			// with the higher option, cultivates, dresses stone 7 into box 0 and upgrades it,
			// unlocks boxes 2 and 3, looks at box 4, and turns stone 8 into points.
			string run = Screens.BottomMenu(301, "wait 1",
				"click " + Pet + "Panel-ViewTitleBtn/Button-Train", "wait 0.5",
				"click " + train + "Child-train/Child-Train-Attr-1/Button-Up-Aptitude",
				"click " + train + "Panel-TrainOperate/Button-Train-Commit", "wait 0.3",
				"click " + train + "Panel-TrainOperate/Button-Train-Commit", "wait 0.3",
				"click " + train + "Panel-TrainOperate/Button-Train-Commit", "wait 0.3", "print", "wait 1",
				"click " + train + "Panel-TrainOperate/Button-Train-Commit", "wait 0.3", "print",
				"click " + train + "Panel-TrainOperate/Button-Train-Cancel",
				"click " + Pet + "Panel-PetList/Grid-Pet/Child-Pet-Item0001", "wait 0.5",
				"click " + train + "Child-train/Child-Train-Attr-2/Button-Up-Aptitude",
				"click " + train + "Panel-TrainOperate/Child-Train-Higher",
				"click " + train + "Panel-TrainOperate/Button-Train-Commit", "wait 0.3", "print",
				"click " + Pet + "Panel-ViewTitleBtn/Button-Cultivate", "wait 0.5",
				"click " + Pet + "Panel-Cultivate/Button-Cultivate", "wait 0.3", "print",
				"click " + Pet + "Panel-ViewTitleBtn/Button-Skill", "wait 0.5",
				"click " + skill + "Child-Skill-BoxGrid/Child-SkillBox-0", "wait 0.3",
				"click " + stones + "Child-Skill-7",
				"click " + skill + "Child-Skill-Bag/Child-Info/Button-Dress", "wait 0.3",
				"click " + skill + "Child-Skill-BoxGrid/Child-SkillBox-0",
				"click " + skill + "Child-Skill-Decr/Child-Operate/Button-Upgrade-Out",
				"click " + skill + "Child-BagUpgrade-Out/Button-Up-Out", "wait 0.3", "print",
				"click " + skill + "Child-BagUpgrade-Out/Button-Close-Out",
				"click " + skill + "Child-Skill-BoxGrid/Child-SkillBox-2",
				"click " + skill + "Panel-UnlockSkillBox/Button-Unlock", "wait 0.3",
				"click " + skill + "Child-Skill-BoxGrid/Child-SkillBox-3",
				"click " + skill + "Panel-UnlockSkillBox/Button-Unlock", "wait 1.5",
				"click " + skill + "Child-Skill-BoxGrid/Child-SkillBox-4", "wait 0.3", "print", "wait 1",
				"click " + skill + "Child-Skill-BoxGrid/Child-SkillBox-1", "wait 0.3", "click " + stones + "Child-Skill-8",
				"click " + skill + "Child-Skill-Bag/Child-Info/Button-Conversion",
				"click " + skill + "Child-Skill-Bag/Child-Conversion/Button-Conversion-Sure", "wait 0.3");
			// Each piece runs from one "== MGRNames" header to the next, so every assert below
			// looks at one stage only.
			string[] parts = run.Split("== MGRNames");
			Assert.Contains("Label-Content: [00ff00]提升资质成功", parts[0]);
			// After three commits aptitude 1 reads 13 and the general count reads 0 in red, so the
			// fourth commit reports that no 资质丹 is found.
			Assert.Contains("Child-Train-Attr-1/Label-Aptitude-Value: 13", parts[0]);
			Assert.Contains("Child-Train-General/Label-Count: [e30c0c]0", parts[0]);
			Assert.Contains("Label-Content: 背包中未发现[ffffff]资质丹[-]", parts[1]);
			Assert.Contains("Label-Lv: Lv.3 [ff9000]石猴", parts[2]);
			// The higher training on the 石猴 brings aptitude 2 to 21.
			Assert.Contains("Child-Train-Attr-2/Label-Aptitude-Value: 21", parts[2]);
			Assert.Contains("Panel-Cultivate/Child-asset/Child-1/Label: 99", parts[3]);
			// The cultivate gain is random, so any value from 1 to 3 out of 500 is accepted; the
			// asset count reads 99 after it.
			Assert.Matches("Child-Cultivate-Content-0/Label-Attr-Value: [1-3]/500", parts[3]);
			Assert.Contains("Label-Content: [ffffff]重击石[-]等级[00ff00]+1", parts[4]);
			// Upgrading the dressed 重击石 from its box takes it to Lv.2, and the next upgrade's
			// spend reads 80.
			Assert.Contains("Child-SkillBox-0/Label-Skill-Lv: Lv.2", parts[4]);
			Assert.Contains("Child-BagUpgrade-Out/Child/Child-Spend/Label-Amount: 80", parts[4]);
			// After the unlocks box 3 no longer asks to be unlocked while box 4 still does, and a
			// 灵狐兑换卡 shortage is reported.
			Assert.DoesNotContain("Child-SkillBox-3/Label-Skill-Lv: [e30c0c]点击解锁", parts[5]);
			Assert.Contains("Child-SkillBox-4/Label-Skill-Lv: [e30c0c]点击解锁", parts[5]);
			Assert.Contains("灵狐兑换卡[-][ffffff]不足，无法解锁", parts[5]);
			// Converting stone 8 pays 10 skill points and takes it out of the bag's first line.
			Assert.Contains("Label-Content: 获得[e30c0c]宠物技能点 + 10", parts[6]);
			Assert.DoesNotContain("Child-Skill-8/", parts[6]);
		}

		[Fact]
		public void PetEquipUIDressesTakesOffAndOpensBoxesForTwoPets()
		{
			const string equip = Pet + "Panel-Equip/", box = equip + "Child-Equip-main/Child-Equip-Pos-";
			const string list = equip + "Child-Equip-main/Child-Equip-List/Panel-Equip-List/UIGrid-Equip/Child-Equip-Line0000/Child-Equip-Item-";
			// Dresses item 9 on the first pet and takes it off, then on the 石猴 dresses item 10 and
			// opens boxes 4, 6 (too early), 5 and 6 again, each opened with the alert's OK where
			// one is shown.
			string run = Screens.BottomMenu(301, "wait 1",
				"click " + Pet + "Panel-ViewTitleBtn/Button-Equip", "wait 0.5",
				"click " + list + "9", "click " + equip + "Child-Equip-dress/Button-dress9", "wait 0.3", "print",
				"click " + box + "1", "click " + equip + "Child-Equip-Remove/Button-Remove-Equip-9", "wait 0.3", "print",
				"click " + Pet + "Panel-PetList/Grid-Pet/Child-Pet-Item0001", "wait 0.5",
				"click " + list + "10", "click " + equip + "Child-Equip-dress/Button-dress10", "wait 0.3",
				"click " + box + "4", "click TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/Btn-OK", "wait 0.3", "print", "wait 1",
				"click " + box + "6", "wait 0.3", "print", "wait 1",
				"click " + box + "5", "click TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/Btn-OK", "wait 1.3",
				"click " + box + "6", "wait 0.3");
			string[] parts = run.Split("== MGRNames");
			Assert.Contains("Child-Equip-Pos-1/Label: [ffffff]灵牙", parts[0]);
			Assert.Contains("Child-BasicAtk/Label-Value: 60", parts[0]);
			Assert.DoesNotContain("Child-Equip-Pos-1/Label", parts[1]);
			// The fang adds 60 - 52 = 8 to basic attack.
			Assert.Contains("Child-BasicAtk/Label-Value: 52", parts[1]);
			Assert.Contains("Label-Lv: Lv.3 [ff9000]石猴", parts[2]);
			Assert.Contains("Child-Equip-Pos-1/Label: [00ff00]灵目", parts[2]);
			Assert.Contains("Label-Content: [00ff00]装备栏[ffffff]解锁成功", parts[2]);
			// Box 4 opens and then shows no equipment label.
			Assert.DoesNotContain("Child-Equip-Pos-4/Label", parts[2]);
			// Each box for its diamonds (pet_equip.txt's equip_box, act 1034): 4 for 200, 5 for 500; 6's 1000 are more than the 300 left.
			Assert.Contains("Child-Equip-Pos-5/Label: [e30c0c]消耗钻石x500开启", parts[2]);
			// 800 diamonds after box 4's 200 means 1000 before it; box 6, clicked next, is refused
			// as out of order.
			Assert.Contains("Spr-TopBar/Lab-Diamond: 800", parts[3]);
			Assert.Contains("Label-Content: [e30c0c]请依次解锁", parts[3]);
			// 800 - 500 = 300 after box 5, too few for box 6.
			Assert.Contains("Spr-TopBar/Lab-Diamond: 300", parts[5]);
			Assert.Contains("Label-Content: [e30c0c]钻石[ffffff]不足", parts[4]);
		}

		/// <summary>The other half of PetTests, a class of its own so that its player runs go side by side with the first half's.</summary>
		public class More
		{
			[Fact]
			public void PetSkillBlessUIBlessesForMoneyAndDiamondsThenHarvestsAndTurnsTheBooksIntoPoints()
			{
				const string bless = Screens.Anchor + "Panel-PetSkillBlessUI/", temp = bless + "Panel-Left/Panel-TempBag/RightInfo/";
				// Three money blesses, with a print before the third result is gathered, then one
				// diamond bless; then Btn-harvest and Btn-change empty the temporary bag.
				string run = Screens.BottomMenu(301, "wait 1",
					"click " + Pet + "Panel-ViewTitleBtn/Button-Skill", "wait 0.5",
					"click " + Pet + "Panel-Skill/Button-GotoBless", "wait 1",
					"click " + bless + "Panel-Left/Btn-tempbag",
					"click " + bless + "Panel-Right/0/Btn-bless", "wait 3", "click " + bless + "Panel-ExtractResult/Button-Gather",
					"click " + bless + "Panel-Right/0/Btn-bless", "wait 3", "click " + bless + "Panel-ExtractResult/Button-Gather",
					"click " + bless + "Panel-Right/0/Btn-bless", "wait 3", "print", "click " + bless + "Panel-ExtractResult/Button-Gather",
					"click " + bless + "Panel-Right/1/Btn-bless", "wait 3", "click " + bless + "Panel-ExtractResult/Button-Gather",
					"click " + bless + "Panel-Left/Btn-tempbag", "wait 0.5", "print",
					"click " + temp + "Btn-harvest", "wait 0.5",
					"click " + temp + "Btn-change", "wait 0.5");
				string[] parts = run.Split("== MGRNames");
				Assert.Contains("Panel-ExtractResult/Prefab-Result(Clone)/Label-Desc: [ffffff]重击石", parts[0]);
				Assert.Contains("Panel-Top/Money: 800", parts[0]);
				Assert.Contains("Panel-Top/Pebble: 1", parts[0]);
				// Skill points read 120 after the three money blesses; the turned book's +10 gives
				// 130.
				Assert.Contains("Panel-Top/SkillPoint: 120", parts[0]);
				Assert.Contains("Panel-Top/DiamondBind: 90", parts[1]);
				// The diamond bless is already paid (90 bound diamonds) and two books wait in the
				// temporary bag.
				Assert.Contains("Btn-tempbag/labelTag: 临时背包 2/32", parts[1]);
				Assert.Contains("Label-Content: 转化成功，宠物技能点", parts[2]);
				Assert.Contains("[00ff00]+10[-]", parts[2]);
				Assert.Contains("Panel-Top/SkillPoint: 130", parts[2]);
				Assert.Contains("Btn-tempbag/labelTag: 临时背包 0/32", parts[2]);
				Assert.Contains("Btn-skillbag/labelTag: 技能背包 3/100", parts[2]);
			}

			[Fact]
			public void PetExchangeUIGivesAPetForACardPetFuseUIFusesTwoPetsAndTheHandbookListsThem()
			{
				const string exchange = Screens.Anchor + "Panel-PetExchangeUI/", fuse = Screens.Anchor + "Panel-PetFuse/";
				const string choose = fuse + "Panel-Choose/Panel-PetList/Grid/Child-Line0/Child-Pet-Item-000";
				// Exchanges a card for a 灵狐, tries the 石猴's card, fuses pets 50001 and 50002 and
				// presses fuse again, then opens the handbook.
				string run = PlayerRun.Play(Sessions.ToMainScreen.Then(Screens.OpenMenu, "wait 1",
					"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-308", "wait 1",
					"click " + exchange + "Child-Right/Child-Exchange/Button-Exchange", "wait 0.5", "print", "wait 1",
					"click " + exchange + "Child-Left/Panel-PetList/Grid/line-0/Child-Pet-Line(Clone)/Child-Pet-1002", "wait 0.3",
					"click " + exchange + "Child-Right/Child-Exchange/Button-Exchange", "wait 0.3", "print",
					"click " + exchange + "Button-Close", "wait 0.5", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-306", "wait 1",
					"click " + fuse + "Child-RightContainer/Child-MainPet/Sprite-PetBg", "wait 0.3", "click " + choose + "50001", "wait 0.3",
					"click " + fuse + "Child-RightContainer/Child-VicePet/Sprite-PetBg", "wait 0.3", "click " + choose + "50002", "wait 0.3",
					"click " + fuse + "Child-RightContainer/Button-Fuse", "wait 0.3",
					"click " + fuse + "Panel-Fuse/Button-Fusing-G", "wait 0.5", "print", "wait 1",
					"click " + fuse + "Child-RightContainer/Button-Fuse", "wait 0.3", "print",
					"click " + fuse + "Button-Close", "wait 0.5", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-311", "wait 1", "print"));
				string[] parts = run.Split("== MGRNames");
				Assert.Contains("Label-Content: 获得灵狐一只", parts[0]);
				// One exchange leaves the card count at 1, and the new 灵狐's first basic value
				// reads 24.
				Assert.Contains("Child-Exchange/Label-Amount: 1", parts[0]);
				Assert.Contains("Panel-PetAbstractInfoUI/TF-Attribute/Label-Basic-0/Lab-Value: 24", parts[0]);
				// The 石猴 (Child-Pet-1002) has no card, so its exchange is refused.
				Assert.Contains("石猴兑换卡[-][ffffff]不足，无法兑换", parts[1]);
				Assert.Contains("Label-Content: [5fed32]融合成功", parts[2]);
				// The optional group accepts the fuse stuff count with or without the red colour
				// tag.
				Assert.Matches(@"Child-Stuff/Label-Amount: (\[e30c0c\])?0/1", parts[2]);
				Assert.Contains("Spr-TopBar/Lab-Money: 900", parts[3]);
				// The second fuse press, made without choosing pets again, asks for a main pet
				// first; money then reads 900.
				Assert.Contains("Label-Content: [e30c0c]请先选择主宠", parts[3]);
				// The handbook (PetAppreciatsUI) counts pet_appreciates.txt's cards.
				Assert.Contains("labelTotalObj: 总 2", parts[4]);
				Assert.Contains("panelDetailsObj/Label-Get-Method: 捕捉、宠物兑换", parts[4]);
			}

			[Fact]
			public void TheWorldMapsPetHomeIconWalksTheRoleIntoThePetHomeWhoseStoreGoesUpAndItsButtonLeadsBack()
			{
				const string world = Screens.Anchor + "Panel-WorldMap/Tex-WorldMap";
				const string upgrade = Screens.Anchor + "Panel-PetHomeUpgrade/";
				const string store = upgrade + "Child-Building-Container/Child-Upgrade-0/Child-Next/Button-Upgrage";
				// Travels by world map icon 3 into the pet home, upgrades its store three times
				// from the home's Btn-Up screen, then leaves the home with Btn-ClosePetHome.
				string run = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Right/Menu-1204", "wait 1",
					"click " + world, "wait 1", "click " + world + "/TF-Icon/Str-MapIcon[3]", "wait 12", "print",
					"click GameRoot/MainUI/PetHome/Btn-Up", "wait 1", "click " + store, "wait 0.5", "print", "wait 1",
					"click " + store, "wait 1.5", "click " + store, "wait 0.3", "print",
					"click " + upgrade + "Button-Close", "click GameRoot/MainUI/PetHome/Btn-ClosePetHome", "wait 8", "print"));
				// Each piece runs from one "== MainUI" header to the next, so the asserts can tell
				// inside and after the home apart.
				string[] parts = run.Split("== MainUI");
				Assert.Contains("PetHome/Lab-Value2: 1000", parts[1]);
				Assert.Contains("[click] GameRoot/MainUI/PetHome/Btn-ClosePetHome", parts[1]);
				// Inside the home the small map's name is not printed; it comes back as 新手村 after
				// the home is closed and 8 seconds pass.
				Assert.DoesNotContain("SmallMap/Lab_MapName", parts[1]);
				Assert.Contains("Label-Content: 恭喜，[00ff00]仓库[ffffff]成功升至 [00ff00]Lv.1，家园积分 [00ff00]+ 10", parts[1]);
				// The store's first upgrade leaves 200 stones, the second spends those 200 to
				// reach Lv.2, and the third is refused for the role's level.
				Assert.Contains("Lab-Stone-Amount: 200", parts[1]);
				Assert.Contains("Child-Upgrade-0/Lab-BuildingLv: 仓库 Lv.2", parts[2]);
				Assert.Contains("Lab-Stone-Amount: 0", parts[2]);
				Assert.Contains("Label-Content: 主角等级不满足[00ff00]仓库[ffffff]升级条件", parts[2]);
				Assert.Contains("SmallMap/Lab_MapName: 新手村", parts[4]);
				Assert.DoesNotContain("Exception", run);
			}
		}
	}
}
