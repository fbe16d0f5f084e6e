using System;
using TinyJSON;
using Xunit;

namespace Tests
{
	[Collection("engine")]
	public class ServerTimeTests
	{
		static long JavaTime(DateTime local)
		{
			return new DateTimeOffset(local).ToUnixTimeMilliseconds();
		}

		[Fact]
		public void TheServerAnswerSetsServerTimeAndOpenDays()
		{
			DateTime today = DateTime.Today;
			long now = JavaTime(today.AddHours(10));
			long opened = JavaTime(today.AddDays(-3).AddHours(1));

			GameData.SetServerTimeByJson(JSON.Load("{\"sys\":[" + now + "," + opened + "],\"player\":[]}"));

			// Opened three days and a bit before: a started day counts as a whole one.
			Assert.Equal(4, GameData.openServerDays);
			Assert.InRange(GameData.GetServerDateTime(), today.AddHours(10).AddSeconds(-5), today.AddHours(10).AddSeconds(5));
		}
	}
}
