// The host's part: plays the Unity player for the game's scripts. The start command:
//   dotnet run --project stubs/Player [-- --server host:port] [--prefs FILE] [--verbose] [--dev]
// then one action a line on standard input:
//   click <path> | touch <path> | press <path> | release <path> | type <path> <text> | wait <seconds> | print | quit
// (touch: a finger on the world object at <path>, e.g. an NPC under GameRoot/Game_Root/GameScene/Npc;
// the game's own touch code casts the ray and walks the role there.)
// The game server: --server or the environment variable GAME_SERVER (host:port of its HTTP side);
// neither: the stand-in (stubs/GameServer) starts in-process on 127.0.0.1. The game's own log
// (Debug.Log) shows only with --verbose; errors always show (standard error). --dev runs the game as
// its development build (GameSet.runVer 1: the server address screen at start, the debug screen).
using System;
using System.IO;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER"), prefs = null;
			bool verbose = false, development = false;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
				else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
				else if (args[i] == "--verbose") verbose = true;
				else if (args[i] == "--dev") development = true;
				else { Console.Error.WriteLine("usage: Player [--server host:port] [--prefs FILE] [--verbose] [--dev]"); return 2; }
			}
			TextWriter output = Console.Out;
			if (!verbose) Console.SetOut(TextWriter.Null);

			var session = new Session();
			session.Start(server, prefs, development);
			string line;
			while (!session.Ended && (line = Console.In.ReadLine()) != null)
			{
				string shown = session.Do(line);
				if (shown != null) { output.Write(shown); output.Flush(); }
			}
			session.Stop();
			output.Flush();
			// The game's socket threads would keep the process alive.
			Environment.Exit(0);
			return 0;
		}
	}
}
