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

		/// <summary>
		/// A fresh engine whose persistent data folder, a new temporary one, holds the shipped tables
		/// (res, a link to the repo's); the game's logs go beside it, outside the repo.
		/// </summary>
		public static void Engine()
		{
			Host.Reset();
			string persistent = Directory.CreateTempSubdirectory("game-test-").FullName;
			Directory.CreateSymbolicLink(Path.Combine(persistent, "res"), Path.Combine(Repo(), "002_Battle", "res"));
			Host.PersistentDataPath = persistent;
		}
	}
}
