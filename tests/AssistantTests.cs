using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The assistant's welfare (AssistantUI, top 1001) and the photo album (TakePhotoUI), as the
	/// player reaches them: the server stand-in answers from the request and the role's state.
	/// </summary>
	public class AssistantTests
	{
		const string Assist = Screens.Anchor + "Panel-AssistantUI/";

		static int Label(string shown, string label) => int.Parse(Regex.Match(shown, Regex.Escape(label) + @": (\d+)").Groups[1].Value);

		[Fact]
		public void SigningInPaysTheDaysAwardAndCountsForActivenessAndExperienceIsClaimedInOrder()
		{
			const string tab = "click " + Assist + "Panel-ViewSelections/Button-Selection-";
			const string activeAward = "click " + Assist + "Panel-Activeness/Button-Get-Award#1";
			const string expCell = "click " + Assist + "Panel-Experience/Panel-Content-List/Content-Grid/Item-Line000/Child-Item#";
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Top/Menu-1001", "wait 2", "print",
				tab + "1004", activeAward, "print",
				tab + "1001", "click " + Assist + "Panel-Sign-In/Child-Today-Award/Button-Sign-In", "wait 0.5", "print",
				"click " + Assist + "Panel-Sign-In/Child-SpecialAward/Child-Special-0/Button-Special", "print",
				tab + "1003", "wait 0.5", expCell + "2/Button-Get-Exp", "print",
				expCell + "1/Button-Get-Exp", "wait 0.5", "print",
				tab + "1004", activeAward, "wait 0.5", "print",
				activeAward, "print",
				tab + "1002", "wait 0.5", "click " + Assist + "Panel-Tips/Panel-Tips-List/TipsGrid/Child-Tps-Line0000/Child-Tips-Item-0002", "print",
				"click " + Assist + "Button-Close", "wait 3", "print", "wait 8", "print",
				"click GameRoot/MainUI/Menus-Top/Menu-1403", "wait 1", "click " + Screens.Anchor + "Panel-BuyUI/Panel-List/Grid/Item-00/IBtn-Buy", "wait 0.5", "print",
				"click " + Screens.Anchor + "Panel-BuyUI/Btn-Close", "wait 0.5").Then(Sessions.Return).Then("print"));
			// Each print lists the alert and the assistant before MainUI: part k holds print k's
			// MainUI and print k + 1's alert and assistant.
			string[] part = run.Split("== MainUI");
			// Today's award (money, and on assistant.txt's every seventh day bound diamonds too) as
			// the sign-in part shows it before signing.
			int money = Label(part[0], "Child-Today-Award/prefabAward(Clone)/Child-Virtual/Label");
			bool twoAwards = part[0].Contains("Child-Today-Award/prefabAward(Clone)[2]/");
			int bind = twoAwards ? Label(part[0], "Child-Today-Award/prefabAward(Clone)[2]/Child-Virtual/Label") : 0;
			Assert.Contains("Child-Sign-Count/Label-Count: 0", part[0]);
			// Not signed yet: no activeness for its award (no request).
			Assert.Contains("Label-Content: 活跃度不足", part[1]);
			// Signed: the count, the purse and the sign-in activeness task's badge.
			Assert.Contains("Label-Content: 签到成功", part[2]);
			Assert.Contains("Child-Sign-Count/Label-Count: 1", part[2]);
			// Today's award icons are not added again.
			Assert.DoesNotContain("Child-Today-Award/prefabAward(Clone)" + (twoAwards ? "[3]" : "[2]"), part[2]);
			Assert.Contains("Panel-ViewSelections/Button-Selection-1004/Buddle/Label: 1", part[2]);
			Assert.Contains("Spr-TopBar/Lab-Money: " + (1000 + money), part[3]);
			Assert.Contains("Spr-TopBar/Lab-DiamondBind: " + (100 + bind), part[3]);
			// Seven days are needed for the first count award.
			Assert.Contains("Label-Content: 签到天数不足", part[3]);
			// Experience: level 5 is not reached; level 1 pays 500 money, 10 bound diamonds and 100
			// experience, which makes level 2.
			Assert.Contains("Label-Content: 等级达到 5级尚未达成", part[4]);
			Assert.Contains("Label-Content: 领取成功", part[5]);
			Assert.DoesNotContain("Button-Selection-1003/Buddle", part[5]);
			Assert.Contains("Spr-TopBar/Lab-Money: " + (1500 + money), part[6]);
			Assert.Contains("Spr-TopBar/Lab-DiamondBind: " + (110 + bind), part[6]);
			Assert.Contains("LeftTopHead/Lab-Lv: 2", part[6]);
			// The activeness award (two 小红药), once.
			Assert.Contains("Label-Content: 领取成功", part[6]);
			Assert.DoesNotContain("Button-Selection-1004/Buddle", part[6]);
			Assert.Contains("Label-Content: 奖励已经领取", part[7]);
			// The tips (assistant.txt): a tip's row shows its text.
			Assert.Contains("Child-Tips-Item-0001/Label: 签到", part[8]);
			Assert.Contains("Panel-Tips/tipsInfoLab: 签到等日常活动可得活跃度\\n活跃度够了，即可领取活跃奖励", part[8]);
			// Level 2 opens 论坛 (function.txt), whose tutorial (Teach/1.txt) waits while the
			// assistant is open, shows once it is closed, and ends by itself.
			Assert.DoesNotContain("== UI_Teach", part[7]);
			Assert.DoesNotContain("== UI_Teach", part[8]);
			Assert.Contains("Lab_1: 新功能：论坛。点击小地图旁的论坛，与各路玩家交流", part[9]);
			Assert.DoesNotContain("== UI_Teach", part[10]);
			// At level 2 BuyUI's money buy (2901) pays buy.txt's 1100, as the server does: the money
			// is the same after a return.
			Assert.Contains("Item-00/Str-Title/3-Lab: 1100", part[11]);
			Assert.Contains("Label-Content: 获得1100金币", part[11]);
			Assert.Contains("Spr-TopBar/Lab-Money: " + (2600 + money), part[12]);
			Assert.Contains("LeftTopHead/Lab-Lv: 2", part[13]);
			Assert.Contains("Spr-TopBar/Lab-Money: " + (2600 + money), part[13]);
			Assert.DoesNotContain("Exception", run);
		}
			[Fact]
		public void APhotoIsTakenCaptionedReplacedAndDeletedAndItsCaptionComesBackFromTheServer()
		{
			const string photo = Screens.Anchor + "Panel-TakePhotoUI/";
			const string open = "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-501";
			const string toPhoto = "click " + Screens.Anchor + "Panel-SocialContactUI/TF-Top/Btn-3";
			const string ok = "click TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/Btn-OK";
			string run = PlayerRun.Play(Sessions.ToMainScreen.Then(Screens.OpenMenu, "wait 1", open, "wait 2", toPhoto, "wait 2",
				"type " + photo + "Panel-Right/Input-Desc 今天天气真好", "click " + photo + "Panel-Right/ImgBtn-Submit", "wait 0.3", "print",
				"click " + photo + "Panel-Left/Btn-takePhoto", "wait 0.3", "print",
				"click " + photo + "Panel-Right/ImgBtn-Submit", "wait 0.3", "print",
				"click " + photo + "Panel-Right/ImgBtn-Submit", "wait 0.3", "print",
				"click " + photo + "Panel-Right/Btn-Album", "wait 0.3", ok, "wait 0.3", "print",
				"type " + photo + "Panel-Right/Input-Desc 没有提交", "click " + photo + "Panel-Top/Btn-Close", "wait 1",
				open, "wait 2", toPhoto, "wait 2", "print",
				"click " + photo + "Panel-Right/Btn-deletePhoto", "wait 0.3", ok, "wait 0.3", "print"));
			string[] part = run.Split("== MainUI");
			// No photo yet: the server refuses the caption.
			Assert.Contains("Label-Content: 请先上传照片", part[0]);
			// The camera's picture goes up (852), then the caption (855), once.
			Assert.Contains("Label-Content: 恭喜你成功上传了第一张靓照！", part[1]);
			Assert.Contains("Label-Content: 更新成功", part[2]);
			Assert.Contains("Label-Content: 已上传相同的描述！", part[3]);
			// The album's picture replaces it (854).
			Assert.Contains("Label-Content: 替换成功！", part[4]);
			// Opened again, the album (851) gives the caption kept by the server, not the one typed.
			Assert.Contains("Panel-Right/Input-Desc: 今天天气真好", part[5]);
			Assert.Contains("Label-Content: 删除成功", part[6]);
			Assert.DoesNotContain("Exception", run);
		}
	}
}
