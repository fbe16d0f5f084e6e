// Stand-in for the Unity engine: RuntimePlatform, the platforms the game tells apart.
namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }
}
