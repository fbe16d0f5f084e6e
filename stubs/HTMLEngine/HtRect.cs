// Stand-in for HTMLEngine's HtRect: a rectangle in layout pixels, Y growing downward.
namespace HTMLEngine
{
	public struct HtRect
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;
	}
}
