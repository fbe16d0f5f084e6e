// Stand-in for the Unity engine: GUI, the immediate-mode GUI (nothing is drawn, no button is pressed).
namespace UnityEngine
{
	public static class GUI
	{
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) => false;
	}
}
