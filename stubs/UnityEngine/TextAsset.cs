// Stand-in for the Unity engine: TextAsset, a text or binary asset.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; set; } = "";
		public byte[] bytes { get; set; } = new byte[0];
	}
}
