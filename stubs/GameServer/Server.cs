// Stand-in for the game's server (not rebuilt): the product's server is not here. This plain
// stand-in listens on loopback only and answers the client's own protocol (NetSender's HTTP acts,
// SocketClient's TCP frames) from the request and the data files under data/.
//
// Entry point:
//   public static (int http, int socket) Server.Start(string host = "127.0.0.1", int httpPort = 0, int socketPort = 0, string dataDir = null)
//   public static void Server.Stop()
//   public static bool Server.Push(string sessionId, short act, string text)   (a push on the session's socket)
//   Server.HttpUrl  ("http://127.0.0.1:port/")   Server.SocketPort
// Standalone: dotnet run --project stubs/GameServer -- --port N [--socket-port M] [--data DIR]
using System;
using System.Net;
using System.Net.Sockets;

namespace GameServer
{
	public static class Server
	{
		public static string Host { get; private set; }
		public static int HttpPort { get; private set; }
		public static int SocketPort { get; private set; }
		public static string HttpUrl => "http://" + Host + ":" + HttpPort + "/";

		public static (int http, int socket) Start(string host = "127.0.0.1", int httpPort = 0, int socketPort = 0, string dataDir = null)
		{
			IPAddress ip = IPAddress.Parse(host);
			if (!IPAddress.IsLoopback(ip)) throw new ArgumentException("loopback only", nameof(host));
			Stop();
			Host = host;
			Data.Load(dataDir);
			HttpPort = HttpServer.Start(ip, httpPort);
			SocketPort = PushServer.Start(ip, socketPort);
			return (HttpPort, SocketPort);
		}

		public static void Stop()
		{
			HttpServer.Stop();
			PushServer.Stop();
		}

		/// <summary>Pushes text under an act to a session's socket (the battle's pushes); false when it is not connected.</summary>
		public static bool Push(string sessionId, short act, string text) => PushServer.Push(sessionId, act, text);
	}
}

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int httpPort = 0, socketPort = 0;
			string dataDir = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") httpPort = int.Parse(args[++i]);
				else if (args[i] == "--socket-port") socketPort = int.Parse(args[++i]);
				else if (args[i] == "--data") dataDir = args[++i];
			}
			var (http, socket) = Server.Start("127.0.0.1", httpPort, socketPort, dataDir);
			Console.WriteLine("http " + Server.HttpUrl + " socket 127.0.0.1:" + socket + " (Ctrl+C to stop)");
			var done = new System.Threading.ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
			done.Wait();
			Server.Stop();
			return 0;
		}
	}
}
