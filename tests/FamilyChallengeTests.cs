using Xunit;

namespace Tests
{
	/// <summary>
	/// A role joins 青云阁 (Lv.5, whose master takes an application at once: push 403), and after a
	/// return (its family data, plafac) reaches the family's elite monster, welfare, blessing, league and
	/// scene, where the called beast is fought.
	/// </summary>
	public class FamilyChallengeTests
	{
		const string A = "GameRoot/UI_Root/Camera/Anchor/";
		const string Apply = A + "Panel-FamilyApplyUI/";
		const string Steward = "touch GameRoot/Game_Root/GameScene/Npc/族务管事";
		const string Option = "click " + A + "UI_NpcDialog/Root_AllOpt/Opt_Common_";
		const string Auto = "click BattleRoot/BattleUIRoot/TopCamera/Anchor/Auto/btnAuto";
		const string BigMap = "click GameRoot/MainUI/SmallMap/Base2-SmallMap/bg_SmallMap";

		/// <summary>The application to 青云阁, taken at once.</summary>
		static readonly string[] Join = Sessions.ToMainScreen.Then(Screens.OpenMenu, "wait 1",
			"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-1501", "wait 2",
			"click " + Apply + "FamilyList/FamilyID_101",
			"click " + Apply + "Panel-Right/FamilySelected/Backgrounds/Btn-apply", "wait 2", "print",
			"click " + Apply + "Btn-close", "wait 1");

		/// <summary>A return: the role's data again, from the server.</summary>
		static readonly string[] Return = {
			"click GameRoot/MainUI/SmallMap/Base2-SmallMap/Menu-908",
			"click " + A + "UI_GameSet/Panel-Right/ImgBtn-changeServer", "wait 8",
			"click LoginRoot/UI_Info_Root/Camera/Anchor/UI_Login/Root-ServerList/Root_NoLately/List/Table/ServerItem0000/Btn-Enter", "wait 6" };

		/// <summary>The application to 青云阁, taken at once, then a return.</summary>
		static readonly string[] JoinAndReturn = Join.Then(Return);

		[Fact]
		public void TheEliteMonsterIsRaisedToItsTopAndFoughtAndYesterdaysWelfareIsPaidOnce()
		{
			const string Challenge = A + "Panel-FamilyChallengeUI/Panel-RightInfo/Content/";
			string run = PlayerRun.Play(JoinAndReturn.Then(
				Steward, "wait 6", Option + "家族福利", "wait 2", "print",
				"click " + A + "Panel-FamilyWelfare/Content/Btn-receive", "wait 2",
				Steward, "wait 3", Option + "家族福利", "wait 0.3", "print", "wait 1",
				Steward, "wait 3", Option + "家族挑战", "wait 2", "print",
				"click " + Challenge + "Btn-refresh", "wait 2",
				"click " + Challenge + "Btn-refresh", "wait 2", "print",
				"click " + Challenge + "Btn-refresh", "wait 0.3", "print", "wait 1",
				"click " + Challenge + "Btn-challenge", "wait 4", Auto, "wait 25", "print"));
			string[] apply = run.Split("== FamilyApplyUI");
			Assert.Contains("Panel-Right/FamilySelected/Backgrounds/Btn-apply: 本族", apply[1]);
			Assert.Contains("FamilyList/FamilyID_101/Lab-member: 4/36", apply[1]);
			// Yesterday's liveness of the family (30) pays 200 money and 8 contribution a point, once a day.
			Assert.Contains("Content/AwardLeft/Lab-award: 6000", run.Split("== FamilyWelfare")[1]);
			Assert.Contains("Label-Content: 今日工资已领取", run);
			// Quality 1; a free refresh, then one for 10 (bound) diamonds, up to quality 3 (the
			// family's hunting skill Lv.1 opens it); its award shows the skill's 5%.
			string[] challenge = run.Split("== FamilyChallengeUI");
			Assert.Contains("MonsterInfo/Lab-name: 精英山魈", challenge[1]);
			Assert.Contains("Panel-RightInfo/Content/Lab-freerefresh: 免费刷新一次", challenge[1]);
			Assert.Contains("MonsterInfo/Lab-name: 精英妖王", challenge[2]);
			Assert.Contains("Panel-LeftInfo/Content/Money: 800", challenge[2]);
			Assert.Contains("Panel-LeftInfo/Content/Merit: 42", challenge[2]);
			Assert.Contains("Lab-DiamondBind: 90", challenge[2]);
			Assert.Contains("Label-Content: 怪物品质已达上限", run);
			// Won: the screen closes, the quality's 800 money paid (1000 + 6000 welfare).
			Assert.Equal(4, challenge.Length);
			Assert.Contains("Spr-TopBar/Lab-Money: 7800", run.Substring(run.LastIndexOf("== MainUI")));
			Assert.DoesNotContain("Exception", run);
		}

		/// <summary>A class of its own, so that its player run goes side by side with the others.</summary>
		public class Blessing
		{
			[Fact]
			public void ABlessingRaisesTheFamilysBlessingValueAndTheRoleTakesAPlaceInTheLeague()
			{
				const string Bless = A + "Panel-FamilyBlessUI/";
				string run = PlayerRun.Play(JoinAndReturn.Then(
					Steward, "wait 6", Option + "全家祝福", "wait 2", "print",
					"click " + Bless + "BottomInfo/0/Btn-bless", "wait 2", "print",
					"click " + Bless + "TopInfo/Btn-close", "wait 1",
					Steward, "wait 3", Option + "家族联赛", "wait 2",
					"click " + A + "Panel-FamilyMatchUI/Teams/Team0/Players/00/Tex-Head", "wait 0.5", "print"));
				string[] bless = run.Split("== FamilyBlessUI");
				Assert.Contains("TopInfo/Lab-blessing: 0", bless[1]);
				Assert.Contains("RightInfo/SummonBeast/Lab-name: 招财兽 Lv.1", bless[1]);
				Assert.Contains("BottomInfo/0/Lab-cost: 500", bless[1]);
				// The blessing for 500 money: the family's value (push 424) 100, the beast's first level's.
				Assert.Contains("TopInfo/Lab-blessing: 100", bless[2]);
				Assert.Contains("Spr-TopBar/Lab-Money: 500", bless[2]);
				// The league lists the other members and takes the role in its team's first place.
				string match = run.Substring(run.LastIndexOf("== FamilyMatchUI"));
				Assert.Contains("Panel-Right/SubPanel/Grid/90001/Lab-name: 凌霄", match);
				Assert.Contains("Players/00/Lab-name: 云飞", match);
				Assert.DoesNotContain("Exception", run);
			}
		}

		/// <summary>A class of its own, so that its player run goes side by side with the others.</summary>
		public class Scene
		{
			[Fact]
			public void TheFamilySceneHoldsTheCalledBeastWhichIsFoughtOnceAndIsLeftByItsExit()
			{
				const string Beast = "touch GameRoot/Game_Root/GameScene/Npc/招财兽";
				string run = PlayerRun.Play(JoinAndReturn.Then(
					BigMap, "wait 1", "click " + A + "Panel-Bigmap/List/Lab-Object[6]", "wait 12",
					"click " + A + "Panel-Bigmap/Btn-Close", BigMap, "wait 1", "print", "click " + A + "Panel-Bigmap/Btn-Close",
					Beast, "wait 6", Option + "点击战斗", "wait 4", Auto, "wait 25", "print",
					Beast, "wait 4", Option + "点击战斗", "wait 0.3", "print", "wait 1",
					BigMap, "wait 1", "click " + A + "Panel-Bigmap/List/Lab-Object[2]", "wait 12", "print"));
				// Walked into 新手村's exit 家族领地 (act 1768): the big map closed on the way (a close then finds nothing), the family scene,
				// with the family tasks' envoy and the beast its family called.
				Assert.Contains("Player: nothing at " + A + "Panel-Bigmap/Btn-Close", run);
				string[] scene = run.Split("== USBigmap");
				Assert.Contains("Lab-MapName: 家族领地", scene[1]);
				Assert.Contains("UILabel[2]: 家族使者", scene[1]);
				Assert.Contains("UILabel[3]: 招财兽", scene[1]);
				// Won (1806): its level's 500 money; a second fight is refused.
				Assert.Contains("Spr-TopBar/Lab-Money: 1500", run.Substring(run.LastIndexOf("== MainUI")));
				Assert.Contains("Label-Content: 您已通过本次神兽的试炼，请等待下次！", run);
				// Its exit leads back (1769) to 新手村, with its NPCs.
				string back = run.Substring(run.LastIndexOf("== MGRNames"));
				Assert.Contains("杂货商", back);
				Assert.DoesNotContain("招财兽", back);
				Assert.DoesNotContain("Exception", run);
			}
		}

		/// <summary>A class of its own, so that its player run goes side by side with the others.</summary>
		public class Impeachment
		{
			[Fact]
			public void AMemberImpeachesTheAbsentMasterForAHundredDiamondsAndAsMasterCallsTheBeast()
			{
				const string Call = "click " + A + "Panel-FamilyBlessUI/RightInfo/Btn-call";
				string run = PlayerRun.Play(Join.Then(
					Steward, "wait 6", Option + "全家祝福", "wait 2", Call, "wait 0.3", "print", "wait 1",
					"click " + A + "Panel-FamilyBlessUI/TopInfo/Btn-close", "wait 1",
					Screens.OpenMenu, "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-1501", "wait 2",
					"click " + A + "Panel-FamilyUI/Panel-family/Panel-Left/Panel-accuse/Lab-kick", "print",
					"click TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/Btn-OK", "wait 0.3", "print", "wait 1",
					"click " + A + "Panel-FamilyUI/Btn-close", "wait 1").Then(Return).Then(
					Steward, "wait 6", Option + "全家祝福", "wait 2", "click " + A + "Panel-FamilyBlessUI/BottomInfo/0/Btn-bless", "wait 2",
					Call, "wait 0.3", "print"));
				// A member's call is the client's own refusal; the master 凌霄 has been away 5 days (data).
				Assert.Contains("Label-Content: 只有族长才能召唤神兽", run);
				Assert.Contains("Lab00: 弹劾族长“凌霄”", run);
				// Impeached (1770): the role is the master, charged 100 diamonds (the return shows them).
				Assert.Contains("Label-Content: 弹劾成功，你已成为族长", run);
				Assert.Contains("Spr-TopBar/Lab-Diamond: 900", run);
				// The master blesses (the family's blessing value 100) and calls the beast with it (1771): its
				// cool-down hides the call.
				string bless = run.Substring(run.LastIndexOf("== FamilyBlessUI"));
				Assert.Contains("Label-Content: 成功召唤1级神兽", run);
				Assert.Contains("TopInfo/Lab-blessing: 0", bless);
				Assert.Contains("RightInfo/Lab-cooltime: 冷却时间", bless);
				Assert.DoesNotContain("Exception", run);
			}
		}
	}
}
