/*
 * Checks the login path. A new account reaches the main screen with a level-1 role named 云飞 on
 * 新手村; an empty account name is stopped by the client's own message before any role creation; and
 * a role that returns through the game settings' change-server button and the server list is shown
 * an offline award with experience.
 */
using Xunit;

namespace Tests
{
	public class LoginTests
	{
		[Fact]
		public void ANewAccountCreatesARoleAndReachesTheMainScreen()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then("print"));

			Assert.Contains("== MainUI", screen);
			Assert.Contains("Lab-Lv: 1", screen);
			Assert.Contains("云飞", screen);
			Assert.Contains("Lab_MapName: 新手村", screen);
		}

		[Fact]
		public void AnEmptyAccountNameGetsTheClientsOwnMessage()
		{
			// Starts without Sessions.ToMainScreen: after 3 seconds it presses login with nothing
			// typed.
			string screen = PlayerRun.Play("wait 3", "click " + Sessions.Login + "Root2-Login/Btn-Login", "print");

			Assert.Contains("Label-Content: 请输入帐号", screen);
			Assert.DoesNotContain("UI_CreateRole", screen);
		}
	}
}

namespace Tests
{
	public class ReturnTests
	{
		[Fact]
		public void ARoleBackAfterALogoutGetsItsOfflineExperience()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"click GameRoot/MainUI/SmallMap/Base2-SmallMap/Menu-908", "wait 1",
				"click " + Screens.Anchor + "UI_GameSet/Panel-Right/ImgBtn-changeServer",
				"wait 8",
				"click LoginRoot/UI_Info_Root/Camera/Anchor/UI_Login/Root-ServerList/Root_NoLately/List/Table/ServerItem0000/Btn-Enter",
				"wait 6",
				"print"));

			Assert.Contains("== OfflineAwardUI", screen);
			// [1-9]\d* only matches an amount above zero.
			Assert.Matches(@"Lab-ExpValue: [1-9]\d*", screen);
			Assert.Contains("当前你已离线", screen);
		}
	}
}
