/*
 * With nothing run before "print", the dump shows the start screen, whose version label is built
 * from GameData.ver_Code.
 */
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void TheStartCommandOpensUIStartWithTheCodeVersion()
		{
			string screen = PlayerRun.Play("print");

			Assert.Contains("== UI_Start", screen);
			Assert.Contains("Lab_Ver: V" + GameData.ver_Code, screen);
		}
	}
}
