using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Tests
{
	/// <summary>The engine stand-in set up for tests that call the game's code in this process.</summary>
	static class InProcess
	{
		public static string Repo([CallerFilePath] string file = "")
		{
			return Path.GetDirectoryName(Path.GetDirectoryName(file));
		}

		/// <summary>A fresh engine whose persistent data folder holds the shipped tables (res/...).</summary>
		public static void Engine()
		{
			Host.Reset();
			Host.PersistentDataPath = Path.Combine(Repo(), "002_Battle");
		}
	}
}
