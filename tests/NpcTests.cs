/*
 * Covers what the NPCs open on the starter map: the grocer's dialog and shop, a gift that raises
 * his good feeling, and the family steward's building and skill screens once a family exists. The
 * family tests go through Screens.BottomMenu(1501, ...) with the steps to play after it; the
 * others append their steps to Sessions.ToMainScreen. Every check reads the printed screen text.
 */
using Xunit;

namespace Tests
{
	public class NpcTests
	{
		const string Dialog = Screens.Anchor + "UI_NpcDialog/";

		[Fact]
		public void TouchingTheGrocerOpensHisDialogAndHisShopSellsFromTheTables()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"touch GameRoot/Game_Root/GameScene/Npc/杂货商",
				"wait 6",
				"print",
				"click " + Dialog + "Root_AllOpt/Opt_Common_购买物品",
				"wait 2",
				"print",
				"click " + Screens.Anchor + "Panel-ShopUI/Panel-Left/ImgBtn-buy",
				"wait 2",
				"print"));

			Assert.Contains("Lab_NpcName: 杂货商", screen);
			Assert.Contains("== ShopUI", screen);
			Assert.Contains("Lab-name: [ffffff]小红药[-]", screen);
			// One purchase of the 100-priced 小红药: the money reads 1000 before and 900 after.
			Assert.Contains("Lab-price: 100", screen);
			Assert.Contains("Lab-money-num: 1000", screen);
			Assert.Contains("Lab-money-num: 900", screen);
		}

		[Fact]
		public void AGiftToTheGrocerRaisesHisGoodFeeling()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"touch GameRoot/Game_Root/GameScene/Npc/杂货商",
				"wait 6",
				"click " + Dialog + "Root_AllOpt/Opt_Common_赠送礼物",
				"wait 2",
				"print",
				"click " + Screens.Anchor + "Panel-NpcGiveUI/List/Grid/Item990/Btn-Give",
				"wait 2",
				"print"));

			Assert.Contains("== NpcGiveUI", screen);
			Assert.Contains("鲜花", screen);
			// One 鲜花 given: good feeling 10, with 2 gifts left.
			Assert.Contains("Lab_GoodFeeling: 10", screen);
			Assert.Contains("(剩余2次)", screen);
		}

		[Fact]
		public void TheFamilyStewardOpensTheFamilysBuildings()
		{
			const string apply = Screens.Anchor + "Panel-FamilyApplyUI/Panel-Right/FamilyCreator/Backgrounds/";
			// Creates the family 凌云殿 first, since the steward's building option is checked only
			// once a family exists.
			string screen = Screens.BottomMenu(1501,
				"wait 2",
				"type " + apply + "Input-create 凌云殿",
				"click " + apply + "Btn-create",
				"wait 3",
				"click " + Screens.Anchor + "Panel-FamilyUI/Btn-close",
				"wait 1",
				"touch GameRoot/Game_Root/GameScene/Npc/族务管事",
				"wait 6",
				"click " + Dialog + "Root_AllOpt/Opt_Common_家族建设",
				"wait 3");

			Assert.Contains("== FamilyBuildingUI", screen);
			// The printed building screen shows a member limit of 20.
			Assert.Contains("家族人数上限：20人", screen);
		}

		[Fact]
		public void AFamilysChatLivenessRaisesItToLevelTwoWhichOpensTheSkillHall()
		{
			const string apply = Screens.Anchor + "Panel-FamilyApplyUI/Panel-Right/FamilyCreator/Backgrounds/";
			const string chat = Screens.Anchor + "Panel-Bigchat/";
			// Built as a list so the ten family-chat messages can be added in a loop between the
			// family's creation and the steward's skill option.
			var lines = new System.Collections.Generic.List<string>
			{
				"wait 2",
				"type " + apply + "Input-create 云飞阁",
				"click " + apply + "Btn-create",
				"wait 3",
				"print",
				"click " + Screens.Anchor + "Panel-FamilyUI/Btn-close",
				"wait 1",
				"click " + Screens.Anchor + "Panel-MainChatUI/Panel-ChatBox",
				"click " + chat + "Tab4",
			};
			// Ten messages on the chat's Tab4, each with a different number so no two are the
			// same; they are what must raise the family's liveness.
			for (int i = 0; i < 10; i++)
				lines.AddRange(new[] { "type " + chat + "Input 大家好" + i, "click " + chat + "Send" });
			lines.AddRange(new[]
			{
				"wait 2",
				"click " + chat + "Close",
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-1501",
				"wait 2",
				"print",
				"click " + Screens.Anchor + "Panel-FamilyUI/Btn-close",
				"wait 1",
				"touch GameRoot/Game_Root/GameScene/Npc/族务管事",
				"wait 6",
				"click " + Dialog + "Root_AllOpt/Opt_Common_家族技能",
				"wait 2",
			});
			string screen = Screens.BottomMenu(1501, lines.ToArray());

			// The run prints the family screen twice, once after the creation and once after the
			// chats, so the two levels must be Lv.1 then Lv.2, in that order.
			var levels = System.Text.RegularExpressions.Regex.Matches(screen, @"Lab-familyLv: (\S+)");
			Assert.Equal(new[] { "Lv.1", "Lv.2" }, System.Linq.Enumerable.Select(levels, m => m.Groups[1].Value));
			// At Lv.2 the experience reads 0 of 3000.
			Assert.Contains("ExpValue: 0/3000", screen);
			Assert.Contains("== FamilySkillUI", screen);
		}
	}
}
