using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The race (screen 1401) from DailyActivitiesUI's 赛马 row. A junior race starts every half
	/// minute (rac2's schedule) and takes bets for its first 25 seconds, so the lines that bet are
	/// typed once the clock is known: the player reads each line when it gets to it.
	/// </summary>
	public class RaceTests
	{
		const string Race = "_RaceRoot/UI Root (2D)/Camera/Anchor/";
		const string Panel = Screens.Anchor + "Panel-Race/";

		[Fact]
		public void ARaceIsBetOnRunsToItsResultAndPaysThePlacesPrize()
		{
			var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			start.Environment.Remove("GAME_SERVER");
			using var player = Process.Start(start);
			var output = new StringBuilder();
			player.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			player.BeginOutputReadLine();
			var errors = player.StandardError.ReadToEndAsync();
			string Shown() { lock (output) return output.ToString(); }

			// The senior field needs 2000 diamonds: the new role has none, so it shows 钻石不够 instead of the bet.
			foreach (string line in Sessions.ToMainScreen.Then("click GameRoot/MainUI/Menus-Top/Menu-1410", "wait 1",
				"click " + Screens.Anchor + "Panel-DailyAcitivities/Panel-Acitivities/Grid/Child-Acitivities-002/Acitivity-1401/Node-1401/Menu-1401",
				"wait 1", "click " + Panel + "Senior", "wait 2", "print", "click " + Race + "UISelect(Clone)/Close", "wait 1"))
				player.StandardInput.WriteLine(line);
			var clock = Stopwatch.StartNew();
			while (!Shown().Contains("lvTitle: 高级场") && clock.Elapsed.TotalSeconds < 90 && !player.HasExited)
				Thread.Sleep(100);
			Thread.Sleep(2000);

			// The junior race of this half minute, bet on its first racer before its bets close (else the next one's).
			double second = DateTime.Now.TimeOfDay.TotalSeconds % 30;
			string align = "wait 0";
			if (second > 15)
			{
				align = "wait " + Math.Ceiling(32 - second);
				second = 2;
			}
			string toResult = "wait " + Math.Ceiling(30 - second - 4.5 + 24);
			foreach (string line in new[] { align, "click " + Panel + "Junior", "wait 2", "click " + Race + "UISelect(Clone)/Racer-info/Bet", "wait 1", "print",
				toResult, "print", "click " + Race + "UIResult(Clone)/Ranks/Award", "wait 2", "click " + Race + "UIAward(Clone)/Ranks/AcceptAward", "wait 1", "print",
				"click " + Race + "UIAward(Clone)/Fixed/Close", "wait 1", "print",
				"wait 3", "click " + Panel + "Junior", "wait 2", "print", "click " + Race + "UISelect(Clone)/Close", "wait 1",
				"click " + Panel + "Close", "wait 1", "click GameRoot/MainUI/SmallMap/Base2-SmallMap/Menu-908", "wait 1",
				"click " + Screens.Anchor + "UI_GameSet/Panel-Right/ImgBtn-changeServer", "wait 8",
				"click LoginRoot/UI_Info_Root/Camera/Anchor/UI_Login/Root-ServerList/Root_NoLately/List/Table/ServerItem0000/Btn-Enter", "wait 6", "print" })
				player.StandardInput.WriteLine(line);
			player.StandardInput.Close();
			if (!player.WaitForExit(200000)) player.Kill(true);
			player.WaitForExit();
			string all = Shown() + "\n-- errors --\n" + errors.Result;

			Assert.Contains("UISelect(Clone)/Racer-info/BetInfo: 钻石不够", all);
			Assert.Contains("UISelect(Clone)/Info/bet/Diamond: 2000", all);
			Assert.Contains("UISelect(Clone)/Info/Supported: 已支持1号选手", all);
			Assert.Contains("UISelect(Clone)/Racer-info/num-fans: 1", all);
			// The result: the six racers by the ranks that the race's numbers gave, each with its time.
			for (int rank = 1; rank <= 6; rank++)
				Assert.Contains("UIResult(Clone)/Ranks/Grid/Rank" + rank + "/numb-rank: " + rank, all);
			Match mine = Regex.Match(all, "UIResult\\(Clone\\)/Ranks/Grid/Rank(\\d)/Name: 灵狐");
			Assert.True(mine.Success, all);
			Assert.Matches("UIResult\\(Clone\\)/Ranks/Grid/Rank" + mine.Groups[1].Value + "/numb-time: \\d\\d\\.\\d\\d秒", all);
			// The backed racer's place pays its prize (rac2's reward: 300, 200, 100, 50, 20, 10 money).
			int place = int.Parse(mine.Groups[1].Value);
			Assert.Matches("UIAward\\(Clone\\)/Ranks/Title: (恭喜！)?灵狐获得第" + place + "名", all);
			int money = 1000 + new[] { 300, 200, 100, 50, 20, 10 }[place - 1];
			Assert.Contains("UIAward(Clone)/Fixed/Money/Label: " + money, all);
			// Closed, the race screen is back, the main screen's money with the prize; paid, the race is
			// done with: the field opens on its next race.
			string next = all.Substring(all.LastIndexOf("== RaceRoot", StringComparison.Ordinal));
			string back = all.Substring(0, all.Length - next.Length);
			back = back.Substring(back.LastIndexOf("== USRacePanel", StringComparison.Ordinal));
			Assert.Contains("Spr-TopBar/Lab-Money: " + money, back);
			Assert.Contains("UISelect(Clone)/lvTitle: 初级场", next);
			Assert.DoesNotContain("UIRace(Clone)", next);
			Assert.DoesNotContain("UIAward(Clone)", next);
			// The server paid it: back in the world after a return, the login data's money holds it.
			string again = all.Substring(all.LastIndexOf("== OfflineAwardUI", StringComparison.Ordinal));
			Assert.Contains("Spr-TopBar/Lab-Money: " + money, again);
		}
	}
}
