// Stand-in for HTMLEngine's HtColor: an RGBA colour of bytes.
namespace HTMLEngine
{
	public struct HtColor
	{
		public byte R;
		public byte G;
		public byte B;
		public byte A;

		public static readonly HtColor yellow = new HtColor { R = 255, G = 255, B = 0, A = 255 };
	}
}
