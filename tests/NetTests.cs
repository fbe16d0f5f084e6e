/*
 * Posts requests to an in-process game server over HTTP with NetSender and checks how each answer
 * is classed. Send writes the act as a short, the server time as a long and each text as UTF,
 * sends the bytes, then polls GetResultArr every 20 ms for up to 20 seconds and requires exactly
 * one result. Act 143 with no text succeeds with text starting "player"; act 201 with an unknown
 * session fails with the login-expired text.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Sdk;
using Xunit;

namespace Tests
{
	/// <summary>
	/// xUnit runs the classes of the "engine" collection one after another, not in parallel;
	/// EffectTests is in the same collection and both call InProcess.Engine.
	/// </summary>
	[Collection("engine")]
	public class NetTests
	{
		class Nobody : NetListener
		{
			/// <summary>
			/// A listener that ignores its call-backs, since the result is read by polling instead.
			/// </summary>
			public void callBack(int act, int result, string strData) { }
		}

		static NetSender.NetResult Send(NetSender sender, short act, params string[] texts)
		{
			var dos = new DataOutputStream();
			dos.writeShort(act);
			dos.writeLong(GameData.GetServerTime());
			foreach (string text in texts)
				dos.writeUTF(text);
			sender.send(act, dos.toByteArray(), new Nobody(), "test", null, false, 0);
			var results = new List<NetSender.NetResult>();
			var clock = Stopwatch.StartNew();
			while (sender.GetResultArr(ref results) == 0 && clock.ElapsedMilliseconds < 20000)
				System.Threading.Thread.Sleep(20);
			Assert.Single(results);
			return results[0];
		}

		[Fact]
		public void TheServersResultByteDecidesSuccessAndTheTextIsPassedOn()
		{
			InProcess.Engine();
			var ports = GameServer.Server.Start();
			try
			{
				var sender = new NetSender();
				sender.setServerAddress("127.0.0.1:" + ports.http + "/game_user/game.do");

				NetSender.NetResult made = Send(sender, 143);
				Assert.Equal(NetSender.RESULT_SUCCESS, made.result);
				Assert.StartsWith("player", made.strData);

				NetSender.NetResult refused = Send(sender, 201, "no such session");
				Assert.Equal(NetSender.RESULT_FAIL, refused.result);
				Assert.Equal("登录已失效，请重新登录", refused.strData);
			}
			finally
			{
				// Stopped in finally so the server stops even when an assert fails.
				GameServer.Server.Stop();
			}
		}
	}
}
