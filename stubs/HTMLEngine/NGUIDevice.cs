// Stand-in for HTMLEngine's NGUIDevice: the NGUI drawing device with the atlas and font that inline images and text use.
namespace HTMLEngine.NGUI
{
	public class NGUIDevice
	{
		public static UIAtlas DefaultAtlas;
		public static UIFont DefaultFont;
	}
}
