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
			string screen = PlayerRun.Play("wait 3", "click " + Sessions.Login + "Root2-Login/Btn-Login", "print");

			Assert.Contains("Label-Content: 请输入帐号", screen);
			Assert.DoesNotContain("UI_CreateRole", screen);
		}
	}
}
