using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// Tests that run the player each start their own process, so they may run side by side; the tests
// that call the game in this process share its statics and go in the collection "engine".
[assembly: CollectionBehavior(MaxParallelThreads = 16)]

namespace Tests
{
	/// <summary>
	/// Runs the start command's program (stubs/Player, with the game server stand-in in its own
	/// process) on typed lines, as a user would, and gives back what it printed.
	/// </summary>
	static class PlayerRun
	{
		public static string Play(params string[] lines) { return PlayWithOptions("", lines); }

		/// <summary>The same with the player's options (e.g. --dev).</summary>
		public static string PlayWithOptions(string options, params string[] lines)
		{
			var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\" " + options)
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			start.Environment.Remove("GAME_SERVER");
			using var player = Process.Start(start);
			Task<string> output = player.StandardOutput.ReadToEndAsync();
			Task<string> errors = player.StandardError.ReadToEndAsync();
			foreach (string line in lines)
				player.StandardInput.WriteLine(line);
			player.StandardInput.Close();
			if (!player.WaitForExit(300000))
			{
				player.Kill(true);
				throw new TimeoutException("the player did not end: " + errors.Result);
			}
			return output.Result + "\n-- errors --\n" + errors.Result;
		}

		/// <summary>Two players on one game server stand-in started alone (its own process), each on its lines.</summary>
		public static (string First, string Second) PlayTogether(string[] first, string[] second)
		{
			var serverStart = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\" --port 0")
				{ RedirectStandardOutput = true, RedirectStandardInput = true, UseShellExecute = false };
			using var server = Process.Start(serverStart);
			try
			{
				string address = Regex.Match(server.StandardOutput.ReadLine() ?? "", @"http://(127\.0\.0\.1:\d+)/").Groups[1].Value;
				Task<string> one = System.Threading.Tasks.Task.Run(() => PlayWithOptions("--server " + address, first)),
					two = System.Threading.Tasks.Task.Run(() => PlayWithOptions("--server " + address, second));
				return (one.Result, two.Result);
			}
			finally
			{
				server.Kill(true);
			}
		}
	}
}
