/*
 * Drives the game through scripted player commands and checks the text the run prints. Each test
 * starts from the session that reaches the main screen (Sessions.ToMainScreen), adds clicks, waits
 * and typed input, and ends with "print". The text returned by PlayerRun.Play therefore holds one
 * dump per "print", each opened by a "== ScreenName" header with "path: text" lines below it, and
 * the asserts search that text. Screens builds the two usual routes: opening the bottom menu and
 * clicking an item in it, or clicking a top-bar item directly. xUnit puts each test class in its
 * own collection, so the classes here run side by side, while tests within one class run one after
 * another.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Screens opened from the main screen through the game's own buttons. Each class runs its
	/// players apart from the others.
	/// </summary>
	static class Screens
	{
		/// <summary>
		/// Ends in a slash, so appending a panel name gives a full object path.
		/// </summary>
		public const string Anchor = "GameRoot/UI_Root/Camera/Anchor/";
		public const string OpenMenu = "click GameRoot/MainUI/Menus-Bottom/Btn-OpenMenu";

		/// <summary>
		/// The extra commands go after the menu item's click and before the closing "print", so the
		/// returned text always ends with a dump of the last state. Any "print" inside more adds an
		/// earlier dump to the same string.
		/// </summary>
		public static string BottomMenu(int function, params string[] more)
		{
			return PlayerRun.Play(Sessions.ToMainScreen.Then(OpenMenu, "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-" + function).Then(more).Then("print"));
		}

		/// <summary>
		/// Top-bar items sit on the main screen itself, so no menu is opened first; the extra
		/// commands and the closing "print" follow as in BottomMenu.
		/// </summary>
		public static string TopMenu(int function, params string[] more)
		{
			return PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Top/Menu-" + function).Then(more).Then("print"));
		}
	}

	public class RoleScreenTests
	{
		[Fact]
		public void PropUIShowsTheRolesAttributes()
		{
			string screen = Screens.BottomMenu(101);
			Assert.Contains("== PropUI", screen);
			Assert.Contains("云飞", screen);
			Assert.Contains("ID:10001", screen);
		}

		[Fact]
		public void EquipInforUIShowsTheWornSwordFromProEquipUI()
		{
			// Opens the role screen, switches to its equipment page, then picks the first role,
			// with waits between the steps before the final dump.
			string screen = Screens.BottomMenu(101, "wait 1",
				"click " + Screens.Anchor + "Panel-Prop/Panel-TopButton/Btn-Equip", "wait 1",
				"click " + Screens.Anchor + "Panel-ProEquip/TF-LeftMiddle/TF-Role-1", "wait 2");
			Assert.Contains("== EquipInforUI", screen);
			// The label path and its value are checked together, so the same value on another
			// label cannot satisfy the assert.
			Assert.Contains("TF-3-Base/Lab-Value-0: 25", screen);
		}

		[Fact]
		public void RoleSkillUIShowsTheLearnedSkillFromPropUI()
		{
			string screen = Screens.BottomMenu(101, "wait 1", "click " + Screens.Anchor + "Panel-Prop/Panel-TopButton/Btn-Skill", "wait 2");
			Assert.Contains("== RoleSkillUI", screen);
			Assert.Contains("Lab-Lv: Lv.1/5", screen);
		}

		[Fact]
		public void ProEquipUIOpensFromPropUI()
		{
			// No wait follows the click, so ProEquipUI must already be in the dump taken right
			// after it.
			string screen = Screens.BottomMenu(101, "click " + Screens.Anchor + "Panel-Prop/Panel-TopButton/Btn-Equip");
			Assert.Contains("== ProEquipUI", screen);
			Assert.Contains("Lab-RoleNameAndLv: 云飞  LV.1", screen);
		}
	}

	public class BagScreenTests
	{
		[Fact]
		public void BagUIShowsTheGoodsTheServerGave()
		{
			string screen = Screens.BottomMenu(201);
			Assert.Contains("== BagUI", screen);
			// Used slots over capacity, as the bag screen prints it.
			Assert.Contains("Lab-num: 9/30", screen);
			Assert.Contains("Lab-content: 清除宠物已加的属性点", screen);
		}

		[Fact]
		public void StoreUIOpensFromTheBag()
		{
			string screen = Screens.BottomMenu(201, "click " + Screens.Anchor + "Panel-BagUI/Btn-store");
			Assert.Contains("== StoreUI", screen);
			Assert.Contains("全队隐入烟雾", screen);
		}
	}

	public class TradeScreenTests
	{
		[Fact]
		public void AuctionUIOpens()
		{
			Assert.Contains("== AuctionUI", Screens.BottomMenu(601));
		}

		[Fact]
		public void ShopCityUIOpens()
		{
			Assert.Contains("== ShopCityUI", Screens.TopMenu(603));
		}

		[Fact]
		public void BuyUIShowsTodaysCount()
		{
			string screen = Screens.TopMenu(1403);
			Assert.Contains("== BuyUI", screen);
			// Today's count is checked as used over allowed.
			Assert.Contains("5/5", screen);
		}
	}

	public class EquipScreenTests
	{
		[Fact]
		public void EquipUIOffersToStrengthenTheWornSword()
		{
			string screen = Screens.BottomMenu(701, "wait 2");
			Assert.Contains("== EquipUI", screen);
			Assert.Contains("新手剑", screen);
			Assert.Contains("Lab-Success: 95%", screen);
		}

		[Fact]
		public void CompoundUIOpens()
		{
			Assert.Contains("== CompoundUI", Screens.BottomMenu(710));
		}

		[Fact]
		public void EquipJewelryShopUIOpens()
		{
			Assert.Contains("== EquipJewelryShopUI", Screens.BottomMenu(703));
		}

		[Fact]
		public void JewelRefineUIOpens()
		{
			Assert.Contains("== JewelRefineUI", Screens.BottomMenu(704));
		}

		[Fact]
		public void StrengthenUIOpens()
		{
			Assert.Contains("== StrengthenUI", Screens.TopMenu(106));
		}
	}

	public class PayScreenTests
	{
		[Fact]
		public void PayUIShowsTheVipLevelsFromTheTables()
		{
			string screen = Screens.TopMenu(401);
			Assert.Contains("== PayUI", screen);
			Assert.Contains("VIP1", screen);
		}
	}
}

namespace Tests
{
	public class MainScreenButtonTests
	{
		[Fact]
		public void UI_TaskOpensFromTheTaskFrame()
		{
			// The task button sits on the main screen's task frame rather than in a menu, so the
			// full path is clicked directly.
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Task/Spr_MainTaskBg1/Menu-902", "print"));
			Assert.Contains("== UI_Task", screen);
			Assert.Contains("讨伐山魈王", screen);
		}

		[Fact]
		public void UI_GameSetShowsTheServersName()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/SmallMap/Base2-SmallMap/Menu-908", "print"));
			Assert.Contains("== UI_GameSet", screen);
			Assert.Contains("Lab-serverName: 本地一服", screen);
		}

		[Fact]
		public void TheBigMapListsTheSmallMapsObjects()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/SmallMap/Base2-SmallMap/bg_SmallMap", "wait 1", "print"));
			Assert.Contains("== USBigmap", screen);
			Assert.Contains("Lab-MapName: 新手村", screen);
			Assert.Contains("List/Lab-Object: 杂货商", screen);
			Assert.Contains("List/Lab-Object[4]: 野外", screen);
		}

		[Fact]
		public void ClickingTheMoneyShowsItInAnAlert()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Spr-TopBar/Lab-Money", "print"));
			// Only the alert's content label is checked, not a screen header.
			Assert.Contains("Label-Content: 金币：1000", screen);
		}
	}

	public class MailScreenTests
	{
		[Fact]
		public void MyMailUIShowsTheMailTextTheServerSends()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menu-904", "wait 1", "print"));
			Assert.Contains("== MyMailUI", screen);
			Assert.Contains("欢迎来到新手村", screen);
			Assert.Contains("少侠初入江湖，先去找杂货商看看吧。", screen);
		}
	}

	public class SocialScreenTests
	{
		[Fact]
		public void SocialContactUIFindsAPlayerByName()
		{
			// A "type" command is the object path, a space, then the text to enter.
			const string add = Screens.Anchor + "Panel-SocialContactUI/Panel-AddFriendUI/TF-InputFriend/";
			string screen = Screens.BottomMenu(501,
				"click " + Screens.Anchor + "Panel-SocialContactUI/TF-LeftBottom/IBtn-Left",
				"type " + add + "Input-NameOrId 凌霄",
				"click " + add + "IBtn-SearchOne-Ok",
				"wait 1");
			Assert.Contains("== SocialContactUI", screen);
			Assert.Contains("Lab-Lv: Lv.35", screen);
		}

		[Fact]
		public void AddingTheFoundPlayerAsAFriendShowsHisInformation()
		{
			const string add = Screens.Anchor + "Panel-SocialContactUI/Panel-AddFriendUI/";
			// Longer waits than in the search test separate each step, up to the final "wait 3"
			// before the closing dump.
			string screen = Screens.BottomMenu(501,
				"wait 1",
				"click " + Screens.Anchor + "Panel-SocialContactUI/TF-LeftBottom/IBtn-Left",
				"wait 1",
				"type " + add + "TF-InputFriend/Input-NameOrId 凌霄",
				"click " + add + "TF-InputFriend/IBtn-SearchOne-Ok",
				"wait 2",
				"click " + add + "ImgBtn-AddFriend-OK",
				"wait 3");
			Assert.Contains("== RoleProInforUI", screen);
			Assert.Contains("Lab-Name: 凌霄", screen);
		}

		[Fact]
		public void TeamUIMakesATeam()
		{
			// The team button sits on the main screen, so this run builds its own command list
			// instead of going through a menu.
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Team/Menu-802", "click " + Screens.Anchor + "Panel-TeamUI/ImgBtn-CreateTeam", "wait 1", "print"));
			Assert.Contains("== TeamUI", screen);
			Assert.Contains("已邀请玩家  0/5", screen);
		}
	}

	public class LineupAndPetScreenTests
	{
		[Fact]
		public void LineupUIShowsTheRole()
		{
			string screen = Screens.BottomMenu(801);
			Assert.Contains("== LineupUI", screen);
			Assert.Contains("0/100", screen);
		}

		[Fact]
		public void ObtainPetCardUIShowsItsCardsAndDrawsOneForBoundDiamonds()
		{
			// The "print" in the middle dumps the screen before the draw, and TopMenu adds a
			// second dump after it. The costs 20 and 200 can come from the first dump, while 80
			// and 210 appear only after the draw.
			string screen = Screens.TopMenu(309, "wait 3", "print", "click " + Screens.Anchor + "Panel-ObtainPetCard/Button-Once", "wait 0.5");
			Assert.Contains("Result/Child-Once-Spend/Label: 20", screen);
			Assert.Contains("Result/Child-TenTimes-Spend/Label: 200", screen);
			Assert.Contains("灵狐兑换卡", screen);
			// The draw is paid with bound diamonds first (100 - 20); the next ten cost more.
			Assert.Contains("抽到了[ffffff]灵狐兑换卡[-] x 1", screen);
			Assert.Contains("BindDiamond/Label: 80", screen);
			Assert.Contains("Result/Child-TenTimes-Spend/Label: 210", screen);
			// The draw must not end in this server message.
			Assert.DoesNotContain("服务器暂不支持此操作", screen);
		}

		[Fact]
		public void PetUIListsTheRolesPets()
		{
			string screen = Screens.BottomMenu(301, "wait 1");
			Assert.Contains("== PetUI", screen);
			Assert.Contains("灵狐", screen);
			Assert.Contains("72/72", screen);
		}
	}
}

namespace Tests
{
	public class ActivityScreenTests
	{
		/// <summary>
		/// Common prefix of each activity's entry; a test adds the child, activity and menu names.
		/// </summary>
		const string Activities = Screens.Anchor + "Panel-DailyAcitivities/Panel-Acitivities/Grid/";

		[Fact]
		public void DailyActivitiesUIListsTheActivitiesOfTheTable()
		{
			string screen = Screens.TopMenu(1410);
			Assert.Contains("== DailyActivitiesUI", screen);
			Assert.Contains("瑶池战役", screen);
		}

		[Fact]
		public void AthleticsUIOpensFromTheActivities()
		{
			// Activity 1301's menu button sits in the first child of the grid.
			string screen = Screens.TopMenu(1410, "click " + Activities + "Child-Acitivities-000/Acitivity-1301/Node-1301/Menu-1301");
			Assert.Contains("== AthleticsUI", screen);
			Assert.Contains("主角等级达到1级", screen);
		}

		[Fact]
		public void DailyBossUIShowsTheBossesOfTheLoginData()
		{
			string screen = Screens.TopMenu(1410, "click " + Activities + "Child-Acitivities-000/Acitivity-1405/Node-1405/Menu-1405");
			Assert.Contains("== DailyBossUI", screen);
			Assert.Contains("啸月山魈王", screen);
		}

		[Fact]
		public void WonWavesOfTheEndlessAltarAreMarkedPassedAndEachBattleRunsClean()
		{
			// Each wave is a challenge click, a wait, a click on the battle's auto button, then a
			// long wait while the battle runs.
			const string wave = "click " + Screens.Anchor + "Panel-EndlessAltarUI/Content/Fourth/Btn-challenge";
			const string auto = "click BattleRoot/BattleUIRoot/TopCamera/Anchor/Auto/btnAuto";
			// Three dumps result: one after the altar opens, one after the first battle, and the
			// closing one TopMenu adds after the second battle.
			string screen = Screens.TopMenu(1410,
				"click " + Activities + "Child-Acitivities-001/Acitivity-1408/Node-1408/Menu-1408",
				"wait 3",
				"print",
				wave, "wait 4", auto, "wait 22", "print",
				wave, "wait 4", auto, "wait 22");
			// (\S+) takes the value up to the first whitespace, one match per dump in which the
			// label appears.
			var states = Regex.Matches(screen, @"State1/_lbState: (\S+)");
			var money = Regex.Matches(screen, @"Spr-TopBar/Lab-Money: (\d+)");
			Assert.Contains("Lab-current: 第1层", screen);
			Assert.Contains("_lbName: 祭坛守卫", screen);
			// The state label must appear exactly twice, in this order.
			Assert.Equal(new[] { "可挑战", "已通关" }, states.Select(m => m.Groups[1].Value));
			// One money value per dump: 1000 before any battle, then 30 more for each won wave
			// (1000 + 30 = 1030, 1030 + 30 = 1060).
			Assert.Equal(new[] { "1000", "1030", "1060" }, money.Select(m => m.Groups[1].Value));
			// A second battle in a session replays its hits once, as the first does.
			Assert.DoesNotContain("超过正常次数", screen);
		}

		/// <summary>The other half of ActivityScreenTests, a class of its own so that its player runs go side by side with the first half's.</summary>
		public class More
		{
			[Fact]
			public void SportQuizUIShowsItsMatchesFromFlowersGuessUI()
			{
				// The sport quiz is reached through the flowers-guess screen that activity 1409
				// opens.
				string screen = Screens.TopMenu(1410,
					"click " + Activities + "Child-Acitivities-001/Acitivity-1409/Node-1409/Menu-1409",
					"wait 1",
					"click " + Screens.Anchor + "Panel-FlowersGuessUI/Btn-sportquiz",
					"wait 3");
				Assert.Contains("Events/1/leftName: 红星队", screen);
				Assert.Contains("countDown: 已结束", screen);
				Assert.Contains("countDown: 竞猜中", screen);
			}

			[Fact]
			public void AWonCopyMapEndsInItsAwardWheelAndLeadsBackToTheWorld()
			{
				const string copyMap = Screens.Anchor + "Panel-CopyMapUI/";
				const string award = Screens.Anchor + "Panel-CopyMapAwardUI/";
				// The command array is passed as TopMenu's extra commands. After the copy map is
				// closed, Sessions.Return is run and top-bar item 1801 is clicked again, so
				// TopMenu's closing "print" shows the copy-map screen once more.
				string screen = Screens.TopMenu(1801, new[] {
					"wait 2",
					"print",
					"click " + copyMap + "TF-CopyMaps/TF-CopyMapRight/Spr-Tl/Btn-AddTl",
					"click " + copyMap + "Panel-ResetJoinCountUI/IBtn-Reset",
					"wait 1",
					"click " + copyMap + "TF-CopyMaps/TF-CopyMapLeft/IBtn-CreateRoom",
					"wait 1",
					"click " + copyMap + "Panel-CreateRoomUI/IBtn-SecondCreate",
					"wait 6",
					"touch GameRoot/Game_Root/GameScene/Npc/山贼头目",
					"wait 6",
					"click " + Screens.Anchor + "UI_NpcDialog/Root_AllOpt/Opt_Common_挑战山贼头目",
					"wait 4",
					"click BattleRoot/BattleUIRoot/TopCamera/Anchor/Auto/btnAuto",
					"wait 25",
					"print",
					"click " + award + "Btn-Award",
					"wait 30",
					"print",
					"click " + award + "Btn-Close",
					"wait 8",
					"click " + copyMap + "Btn-Close",
					"wait 1" }.Then(Sessions.Return).Then("click GameRoot/MainUI/Menus-Top/Menu-1801", "wait 2"));

				// Four dumps give four map names in order: the first print, after the battle,
				// after the award wheel, and the closing one after the return.
				var maps = Regex.Matches(screen, @"Lab_MapName: (\S+)");
				Assert.Contains("== CopyMapAwardUI", screen);
				// The award screen offers 3 draws; after one Btn-Award click it offers 2.
				Assert.Contains("Lab-Alert: 还可以抽奖3次", screen);
				Assert.Contains("妖王宝箱", screen);
				Assert.Contains("Lab-Alert: 还可以抽奖2次", screen);
				Assert.Equal(new[] { "新手村", "落霞谷·初探一", "落霞谷·初探一", "新手村" }, maps.Select(m => m.Groups[1].Value));
				// Entering took the copy map's 10 vigor (copymap.txt) from the 240 of a buy, kept at the
				// maximum as the client keeps it, on the server too: after a return 200 are left.
				Assert.Contains("Spr-Tl/Lab-TlValue: 200/200", screen);
				// The search starts at the last CopyMapUI header, so only the dump taken after the
				// return can satisfy it; if that header is missing, LastIndexOf gives -1 and
				// Substring throws.
				Assert.Contains("Spr-Tl/Lab-TlValue: 200/200", screen.Substring(screen.LastIndexOf("== CopyMapUI")));
			}

			[Fact]
			public void BattleHangUpUIShowsTheRolesMp()
			{
				string screen = Screens.TopMenu(803);
				Assert.Contains("== BattleHangUpUI", screen);
				Assert.Contains("25/25", screen);
			}

			[Fact]
			public void LifeSkProduceUIOpens()
			{
				// Item 706 of the bottom menu.
				Assert.Contains("== LifeSkProduceUI", Screens.BottomMenu(706));
			}
		}
	}

	public class FamilyScreenTests
	{
		/// <summary>
		/// Prefix of the family apply screen's objects; the tests add the path within it.
		/// </summary>
		const string Apply = Screens.Anchor + "Panel-FamilyApplyUI/";

		[Fact]
		public void FamilyApplyUIListsTheServersFamilies()
		{
			string screen = Screens.BottomMenu(1501, "wait 1");
			Assert.Contains("== FamilyApplyUI", screen);
			Assert.Contains("听雨楼", screen);
		}

		[Fact]
		public void CreatingAFamilyOpensFamilyUIAndItsList()
		{
			// The "print" after creating dumps FamilyUI; the closing dump taken after the list
			// button shows FamilyListUI.
			string screen = Screens.BottomMenu(1501,
				"wait 1",
				"type " + Apply + "Panel-Right/FamilyCreator/Backgrounds/Input-create 凌云殿",
				"click " + Apply + "Panel-Right/FamilyCreator/Backgrounds/Btn-create",
				"wait 1",
				"print",
				"click " + Screens.Anchor + "Panel-FamilyUI/Panel-Top/Btn-familylist",
				"wait 1");
			Assert.Contains("== FamilyUI", screen);
			// Members over capacity of the new family.
			Assert.Contains("Lab-people: 1/20", screen);
			Assert.Contains("== FamilyListUI", screen);
		}
	}
}
