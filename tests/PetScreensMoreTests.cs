/*
 * Plays two player runs over the pet screens, each started with Screens.BottomMenu(301, ...). One
 * dresses the fang on the first pet, reaches PetEquipStrengthUI through the 变强 screen's equipment
 * entry and strengthens the worn fang until the runes run short. The nested Skills class puts a
 * skill stone in a box and takes it out, blesses and harvests, turns books into skill points and
 * buys a stone with the crystal. Each run's log is cut on its "== MGRNames" headers and the stages
 * are checked in order, with no exception text anywhere.
 */
using Xunit;

namespace Tests
{
	/// <summary>The pet screens' other jobs: the pet equipment's strengthening (from 变强), the skill bag's acts and the skill exchange.</summary>
	public class PetScreensMoreTests
	{
		const string Pet = Screens.Anchor + "Panel-PetUI/";

		[Fact]
		public void StrengthenUIsEquipmentListOpensPetEquipStrengthUIWhichStrengthensTheWornFangForRunes()
		{
			const string equip = Pet + "Panel-Equip/", strengthen = Screens.Anchor + "Panel-StrengthenUI/";
			const string screen = Screens.Anchor + "Panel-PetEquipStrength/", strength = screen + "Panel-Strength/PanelContent/";
			// The fang is dressed first because the strengthening screen lists the worn equipment;
			// Menu-106 then opens the 变强 screen whose second title holds entry 310.
			string run = Screens.BottomMenu(301, "wait 1",
				"click " + Pet + "Panel-ViewTitleBtn/Button-Equip", "wait 0.5",
				"click " + equip + "Child-Equip-main/Child-Equip-List/Panel-Equip-List/UIGrid-Equip/Child-Equip-Line0000/Child-Equip-Item-9",
				"click " + equip + "Child-Equip-dress/Button-dress9", "wait 0.3",
				"click " + Pet + "Button-Close", "wait 0.5",
				"click GameRoot/MainUI/Menus-Top/Menu-106", "wait 1",
				"click " + strengthen + "Panel-Left/ItemTitle-2", "print",
				"click " + strengthen + "Panel-Right/ContentItem-310/Btn-open", "wait 1",
				"click " + screen + "Panel-Right/Panel-EquipList/Child-EquipGrid/Child-Equip-0/Button-Goto-Strength", "wait 0.3", "print",
				"click " + strength + "Button-Strength", "wait 0.5", "print", "wait 1",
				"click " + strength + "Button-Strength", "wait 0.3");
			// Each piece runs from one "== MGRNames" header to the next, so an assert on parts[i]
			// only matches text from that stage of the run.
			string[] parts = run.Split("== MGRNames");
			Assert.Contains("Panel-Right/ContentItem-310/Lab-name: 宠物装备强化", parts[0]);
			Assert.Contains("Label-Cur-Name: 灵狐", parts[1]);
			Assert.Contains("Child-Equip-0/Label-StrengthLv: 强化等级: 0", parts[1]);
			// Spend 5/2: 5 runes held and 2 needed, shown white.
			Assert.Contains("Panel-Spend/Label-Spend: [ffffff]5/2[-]", parts[1]);
			Assert.Contains("Child-Attr-0/Label-2: 12", parts[1]);
			Assert.Contains("Label-Content: 灵牙已强化至[e30c0c]+1", parts[2]);
			Assert.Contains("Child-Equip-0/Label-StrengthLv: 强化等级: 1", parts[2]);
			// After one strengthening 5 - 2 = 3 runes are left while the next level needs 4, shown
			// red, so the second press must report too few runes and leave the level at 1.
			Assert.Contains("Panel-Spend/Label-Spend: [e30c0c]3/4[-]", parts[2]);
			Assert.Contains("Child-Attr-0/Label-1: 12", parts[2]);
			Assert.Contains("Label-Content: 强化使用的[e30c0c]符石[ffffff]数量不足", parts[3]);
			Assert.Contains("Child-Equip-0/Label-StrengthLv: 强化等级: 1", parts[3]);
			Assert.DoesNotContain("Exception", run);
		}

		/// <summary>The skill jobs, a class of their own so that their player run goes side by side with the strengthening's.</summary>
		public class Skills
		{
			[Fact]
			public void PetSkillUIRemovesAStoneTheBlessHarvestsAndTurnsAllBooksAndItsCrystalBuysAStoneInPetSkillExchangeUI()
			{
				const string skill = Pet + "Panel-Skill/", bless = Screens.Anchor + "Panel-PetSkillBlessUI/";
				const string all = bless + "Panel-Left/Panel-TempBag/LeftInfo/", exchange = Screens.Anchor + "Panel-PetSkillExchangeUI/";
				// The stone goes into box 0 and out again; then one diamond bless (Panel-Right/1)
				// is harvested with the whole bag, three money blesses (Panel-Right/0) are turned
				// with the whole bag, and the skill exchange is used three times: on 绿色, on 全部,
				// and once more a second later.
				string run = Screens.BottomMenu(301, "wait 1",
					"click " + Pet + "Panel-ViewTitleBtn/Button-Skill", "wait 0.5",
					"click " + skill + "Child-Skill-BoxGrid/Child-SkillBox-0", "wait 0.3",
					"click " + skill + "Child-Skill-Bag/Child-SkillBag/Panel-Skill-Grid/SkillGrid/Child-SKill-Line-0000/Child-Skill-7",
					"click " + skill + "Child-Skill-Bag/Child-Info/Button-Dress", "wait 0.3",
					"click " + skill + "Child-Skill-BoxGrid/Child-SkillBox-0",
					"click " + skill + "Child-Skill-Decr/Child-Operate/Button-Remove", "wait 0.3",
					"click " + skill + "Child-Skill-BoxGrid/Child-SkillBox-0", "wait 0.3", "print",
					"click " + skill + "Button-GotoBless", "wait 1",
					"click " + bless + "Panel-Left/Btn-tempbag",
					"click " + bless + "Panel-Right/1/Btn-bless", "wait 3", "click " + bless + "Panel-ExtractResult/Button-Gather",
					"click " + bless + "Panel-Left/Btn-tempbag", "wait 0.5",
					"click " + all + "Btn-harvestall", "wait 0.5", "print",
					"click " + bless + "Panel-Left/Btn-tempbag",
					"click " + bless + "Panel-Right/0/Btn-bless", "wait 3", "click " + bless + "Panel-ExtractResult/Button-Gather",
					"click " + bless + "Panel-Right/0/Btn-bless", "wait 3", "click " + bless + "Panel-ExtractResult/Button-Gather",
					"click " + bless + "Panel-Right/0/Btn-bless", "wait 3", "click " + bless + "Panel-ExtractResult/Button-Gather",
					"click " + bless + "Panel-Left/Btn-tempbag", "wait 0.5",
					"click " + all + "Btn-changeall", "wait 0.5", "print",
					"click " + bless + "Btn-close", "wait 0.5", "click " + Pet + "Button-Close", "wait 0.5",
					"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-313", "wait 1",
					// A quality with no skills (绿色) shows none, and its exchange spends no crystal.
					"click " + exchange + "Panel-RightInfo/Popup-Quality", "click " + exchange + "Panel-RightInfo/Popup-Quality/绿色",
					"click " + exchange + "Panel-LeftInfo/Btn-exchange", "wait 0.5",
					"click " + exchange + "Panel-RightInfo/Popup-Quality", "click " + exchange + "Panel-RightInfo/Popup-Quality/全部",
					"click " + exchange + "Panel-LeftInfo/Btn-exchange", "wait 0.5", "print", "wait 1",
					"click " + exchange + "Panel-LeftInfo/Btn-exchange", "wait 0.3");
				string[] parts = run.Split("== MGRNames");
				// Taken out of its box (act 1015), the stone is back in the skill bag beside the other.
				Assert.Contains("Child-SKill-Line-0000/Child-Skill-7/Label-Skill-Name: [ffffff]重击石[-]", parts[0]);
				Assert.Contains("Child-SKill-Line-0000/Child-Skill-8/Label-Skill-Name: [ffffff]重击石[-]", parts[0]);
				// The diamond bless's book, harvested with the whole temporary bag (1022).
				Assert.Contains("Btn-tempbag/labelTag: 临时背包 0/32", parts[1]);
				Assert.Contains("Btn-skillbag/labelTag: 技能背包 3/100", parts[1]);
				// Three money blesses: 20 skill points, a crystal and a book, which turns into 10 points (1024).
				Assert.Contains("Label-Content: 转化成功，宠物技能点", parts[2]);
				Assert.Contains("[00ff00]+10", parts[2]);
				// The turned book's +10 brings the skill points to 130, and one crystal is held
				// for the exchange.
				Assert.Contains("Panel-Top/SkillPoint: 130", parts[2]);
				Assert.Contains("Panel-Top/Pebble: 1", parts[2]);
				Assert.Contains("Btn-tempbag/labelTag: 临时背包 0/32", parts[2]);
				// The crystal buys a 重击石 (1023); the next exchange wants another.
				Assert.Contains("Label-Content: 兑换成功！恭喜获得宠物技能[ffffff]重击石[-]", parts[3]);
				// The single crystal was spent on the stone, so the last exchange is refused.
				Assert.Contains("Label-Content: 技能晶石不够哦~", parts[4]);
				Assert.DoesNotContain("Exception", run);
			}
		}
	}
}
