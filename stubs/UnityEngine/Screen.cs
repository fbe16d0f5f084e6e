// Stand-in for the Unity engine: Screen, a fixed 1280x720 display.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}
}
