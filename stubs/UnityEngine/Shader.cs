// Stand-in for the Unity engine: Shader, known by name only.
namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}
}
