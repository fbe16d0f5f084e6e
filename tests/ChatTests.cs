/*
 * Sends one message on the chat's Tab1 and one on Tab2 from the main screen's chat box, then
 * checks on Tab0 that the first came back with the 【世界】 tag and the second drew the 对方不在线 reply.
 */
using Xunit;

namespace Tests
{
	public class ChatTests
	{
		const string Chat = Screens.Anchor + "Panel-Bigchat/";

		[Fact]
		public void AWorldMessageComesBackIntoTheChatAndAPrivateOneToNobodyFails()
		{
			string screen = PlayerRun.Play(Sessions.ToMainScreen.Then(
				"click " + Screens.Anchor + "Panel-MainChatUI/Panel-ChatBox", "wait 1",
				"click " + Chat + "Tab1",
				"type " + Chat + "Input 大家好",
				"click " + Chat + "Send", "wait 1",
				"click " + Chat + "Tab2",
				"type " + Chat + "Input 在吗",
				"click " + Chat + "Send", "wait 1",
				"click " + Chat + "Tab0", "wait 1",
				"print"));

			Assert.Contains("【世界】", screen);
			Assert.Contains("说：大家好", screen);
			Assert.Contains("对方不在线", screen);
		}
	}
}
