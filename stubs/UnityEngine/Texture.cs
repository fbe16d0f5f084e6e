// Stand-in for the Unity engine: Texture and Texture2D (no pixels are kept).
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }

		// No image decoder: the bytes are taken as loaded; the size stays as it was.
		public bool LoadImage(byte[] data) => data != null && data.Length > 0;
	}

	public enum TextureFormat { ARGB4444 = 2, ARGB32 = 5 }
}
