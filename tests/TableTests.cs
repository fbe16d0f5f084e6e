/*
 * An alert number returns its text with its places unfilled, and an unknown number returns an
 * empty string rather than null.
 */
using Xunit;

namespace Tests
{
	[Collection("engine")]
	public class TableTests
	{
		[Fact]
		public void AnAlertNumberShowsItsTextAndAnUnknownOneNothing()
		{
			InProcess.Engine();

			Assert.Equal("长度不能超过{0}个字", SysMsg.GetAlertContentByNum(281));
			Assert.Equal(string.Empty, SysMsg.GetAlertContentByNum(99999));
		}
	}
}
