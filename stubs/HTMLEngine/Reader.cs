// Stand-in for HTMLEngine's Reader: the HTML text reader, named by the game's ReaderDelegate.
namespace HTMLEngine.Core
{
	public class Reader
	{
	}
}
