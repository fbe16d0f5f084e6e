using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The family's own affairs (FamilyUI, FamilyNoteUI) as two players reach them on one game server
	/// stand-in: an application refused and taken in, the notices, a deputy, the handing over, an
	/// impeachment refused and a member put out.
	/// </summary>
	public class FamilyNotesTests
	{
		const string A = "GameRoot/UI_Root/Camera/Anchor/";
		const string Family = A + "Panel-FamilyUI/Panel-family/";
		const string Notes = A + "Panel-FamilyNoteUI/Panel-Left/";
		const string Apply = A + "Panel-FamilyApplyUI/Panel-Right/";
		const string Operate = "TopUI_Root/TopUI_Info_Root/Camera/Anchor/UI_Alert_IO_Operate/";

		[Fact]
		public void AFamilysMasterTakesInAnApplicantMakesHerDeputyAndHandsHerTheFamilyWhichSheRulesAndPutsHimOut()
		{
			string[] master = Sessions.LogIn("abc123", "云飞").Then(
				Screens.OpenMenu, "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-1501", "wait 2",
				"type " + A + "Panel-FamilyApplyUI/Panel-Right/FamilyCreator/Backgrounds/Input-create 凌云殿",
				"click " + A + "Panel-FamilyApplyUI/Panel-Right/FamilyCreator/Backgrounds/Btn-create", "wait 3",
				"click " + Family + "Panel-Right/InNote_Input",
				"type " + Family + "Panel-Right/InNote_Input 今晚八点家族战", "wait 0.5",
				"click " + Family + "Panel-Right/QQ_Input",
				"type " + Family + "Panel-Right/QQ_Input 12ab",
				"print",
				"click " + A + "Panel-FamilyUI/Panel-Top/Btn-notes", "wait 1", "wait 40 until Panel-Left/ApplyGrid/10002_碧落/Lab-nickname: 碧落",
				"print",
				"click " + Notes + "ApplyGrid/10002_碧落/Btn-cancel",
				"click " + Operate + "Btn-OK",
				"print", "wait 8", "wait 40 until Panel-Left/ApplyGrid/10002_碧落/Lab-nickname: 碧落",
				"click " + Notes + "ApplyGrid/10002_碧落/Btn-ok", "wait 1",
				"print",
				"click " + A + "Panel-FamilyNoteUI/Panel-Top/Btn-faction", "wait 1",
				"click " + Family + "Panel-Left/Homeboy[2]/Popup List",
				"click " + Family + "Panel-Left/Homeboy[2]/Popup List/副族长",
				"click " + Operate + "Btn-OK",
				"print", "wait 40 until Panel-Right/Lab-outNote: 欢迎各位加入",
				"click " + Family + "Panel-Left/Homeboy[2]/Popup List",
				"click " + Family + "Panel-Left/Homeboy[2]/Popup List/族长",
				"click " + Operate + "Btn-OK",
				"print",
				"click " + Family + "Panel-Left/Panel-accuse/Lab-kick",
				"click " + Operate + "Btn-OK",
				"print", "wait 40 until Lab00: 您已被[ffff00]碧落[-]踢出[ffff00]凌云殿[-]家族",
				"print");
			// The second role enters the world once the family is made, and applies to it twice. His print
			// after the refusal and his impeachment show her nothing: she gives each a few seconds.
			string[] member = new[] { "wait 12" }.Concat(Sessions.LogIn("xyz789", "碧落")).ToArray().Then(
				"wait 2", Screens.OpenMenu, "wait 1", "click GameRoot/MainUI/Menus-Bottom/Menus/Menu-1501", "wait 2",
				"click " + A + "Panel-FamilyApplyUI/FamilyList/FamilyID_104",
				"click " + Apply + "FamilySelected/Backgrounds/Btn-apply",
				"print", "wait 40 until Left-Title/Lab-applynum: 0/3",
				"print", "wait 3",
				"click " + Apply + "FamilySelected/Backgrounds/Btn-apply", "wait 40 until FamilySelected/Backgrounds/Btn-apply: 本族",
				"print",
				"click " + A + "Panel-FamilyApplyUI/Btn-close", "wait 1",
				"click GameRoot/MainUI/Menus-Bottom/Menus/Menu-1501", "wait 2", "wait 40 until Lab-title: 副族长",
				"click " + Family + "Panel-Right/OutNote_Input",
				"type " + Family + "Panel-Right/OutNote_Input 欢迎各位加入", "wait 40 until Panel-Right/Lab-name: 碧落", "wait 5",
				"click " + Family + "Panel-Left/ImgBtn-manager",
				"click " + Family + "Panel-Left/Homeboy/Toggle",
				"click " + Family + "Panel-Left/ImgBtn-kick",
				"click " + Operate + "Btn-OK",
				"print", "wait 3");
			var (first, second) = PlayerRun.PlayTogether(master, member);

			// The inner notice is saved (1755); a qq of letters is the client's own checked mistake.
			Assert.Contains("Panel-Right/Lab-inNote: 今晚八点家族战", first);
			Assert.Contains("Label-Content: 只能输入数字", first);
			// Her application reaches his notes (401); refused (1754), it is gone from his list and hers.
			string[] notes = first.Split("== FamilyNoteUI");
			Assert.Contains("ApplyGrid/10002_碧落/Lab-nickname: 碧落", notes[1]);
			Assert.DoesNotContain("ApplyGrid/10002_碧落", notes[2].Split("\n== ")[0]);
			string[] applies = second.Split("== FamilyApplyUI");
			Assert.Contains("Lab-applynum: 1/3", applies[1]);
			Assert.Contains("Lab-applynum: 0/3", applies[2]);
			// Applied again and taken in: she is of the family, and the notes tell it.
			Assert.Contains("Backgrounds/Btn-apply: 本族", applies[3]);
			Assert.Contains("碧落加入了家族", notes[3]);
			Assert.Contains("云飞修改了家族公告", notes[3]);
			// The notes' ages tick a second a second (about 9 seconds between the first and the third print).
			int Age(string shown) => int.Parse(Regex.Match(shown, @"(\d+)秒前，云飞修改了家族公告").Groups[1].Value);
			Assert.InRange(Age(notes[3]) - Age(notes[1]), 8, 14);
			// He makes her deputy (1757); her outer notice reaches him (1755, 404); he hands her the
			// family (1760); his impeachment of her is refused while she is here (1770).
			Assert.Contains("Label-Content: 职位调整成功", first);
			Assert.Contains("Homeboy[2]/Lab-title: 副族长", first);
			Assert.Contains("Panel-Right/Lab-outNote: 欢迎各位加入", first);
			Assert.Contains("Label-Content: 族长已转让", first);
			Assert.Contains("Panel-Right/Lab-name: 碧落", first);
			Assert.Contains("Label-Content: 族长离开未满3天，不能弹劾", first);
			// She, master now, puts him out (1758): 413 tells him.
			Assert.Contains("Label-Content: 已请离所选成员", second);
			Assert.Contains("Lab00: 您已被[ffff00]碧落[-]踢出[ffff00]凌云殿[-]家族", first);
		}
	}
}
