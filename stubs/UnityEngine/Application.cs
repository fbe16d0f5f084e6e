// Stand-in for the Unity engine's Application: LoadLevel asks the host for the scene (Host), and
// the paths are the host's (Host.DataPath, ...).
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string dataPath { get { return Host.DataPath; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(Host.PersistentDataPath); return Host.PersistentDataPath; } }

		public static void LoadLevel(string name) { Host.pendingLevel = name; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Host.QuitRequested = true; }
	}
}
