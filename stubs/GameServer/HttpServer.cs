// Stand-in for the game's server (not rebuilt): the HTTP side on loopback. A POST body is the act's
// bytes (short act, then its fields); the reply is one result byte (1 = success) then UTF-8 text.
// GET serves the resource file list (files.zip) that the client's resource check fetches.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	static class HttpServer
	{
		static TcpListener listener;

		public static int Start(IPAddress ip, int port)
		{
			var l = new TcpListener(ip, port);
			l.Start();
			listener = l;
			new Thread(() => AcceptLoop(l)) { IsBackground = true, Name = "GameServer http" }.Start();
			return ((IPEndPoint)l.LocalEndpoint).Port;
		}

		public static void Stop()
		{
			listener?.Stop();
			listener = null;
		}

		static void AcceptLoop(TcpListener l)
		{
			while (true)
			{
				TcpClient c;
				try { c = l.AcceptTcpClient(); } catch { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(c));
			}
		}

		static void Serve(TcpClient c)
		{
			using (c)
			{
				try
				{
					var s = c.GetStream();
					string head = ReadHead(s);
					string[] lines = head.Split("\r\n");
					string[] first = lines[0].Split(' ');
					int length = 0;
					bool expect = false;
					foreach (string h in lines)
					{
						int i = h.IndexOf(':');
						if (i < 0) continue;
						string name = h.Substring(0, i).Trim(), value = h.Substring(i + 1).Trim();
						if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) length = int.Parse(value);
						if (name.Equals("Expect", StringComparison.OrdinalIgnoreCase)) expect = true;
					}
					if (expect) { var cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"); s.Write(cont); }
					byte[] body = new byte[length];
					for (int got = 0; got < length;)
					{
						int n = s.Read(body, got, length - got);
						if (n <= 0) throw new EndOfStreamException();
						got += n;
					}
					var local = (IPEndPoint)c.Client.LocalEndPoint;
					string self = local.Address + ":" + local.Port;
					int status = 200;
					byte[] reply;
					if (first[0] == "POST")
					{
						reply = Acts.Answer(body, local.Address.ToString(), self);
					}
					else
					{
						reply = Get(first[1]);
						if (reply == null) { status = 404; reply = Array.Empty<byte>(); }
					}
					string h2 = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: application/octet-stream\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n";
					s.Write(Encoding.ASCII.GetBytes(h2));
					s.Write(reply);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer http: " + e.Message);
				}
			}
		}

		static string ReadHead(NetworkStream s)
		{
			var ms = new MemoryStream();
			while (true)
			{
				int b = s.ReadByte();
				if (b < 0) throw new EndOfStreamException();
				ms.WriteByte((byte)b);
				long n = ms.Length;
				if (n >= 4)
				{
					var a = ms.GetBuffer();
					if (a[n - 4] == '\r' && a[n - 3] == '\n' && a[n - 2] == '\r' && a[n - 1] == '\n') break;
				}
			}
			return Encoding.ASCII.GetString(ms.ToArray());
		}

		/// <summary>The resource file list ("ver=N", then "name:size:size" of each bundle the client fetches,
		/// both its download's size: UnpackDownloader reads the first as the size to download, which the
		/// time left counts down, and the second as the size each download must have and the room it
		/// takes; a blank file unpacks to no more), or one bundle's download: a zip of its blank file
		/// (no asset is shipped).</summary>
		static byte[] Get(string path)
		{
			if (path.StartsWith("/pic/")) return Array.Empty<byte>(); // the quiz's team icons (data/quiz.json): blank, no art ships
			string prefix = "/" + Data.ResPath;
			int at = path.LastIndexOf(prefix);
			string file = at < 0 ? "" : path.Substring(at + prefix.Length);
			if (file == "files.zip")
			{
				var list = new StringBuilder("ver=" + Data.ResVersion + "\n<files>\n");
				foreach (string b in Data.Bundles) list.Append(b + ":" + Bundle(b).Length + ":" + Bundle(b).Length + "\n");
				return Zip("files.txt", Encoding.UTF8.GetBytes(list.Append("</files>\n").ToString()));
			}
			foreach (string b in Data.Bundles) if (file == b + ".zip") return Bundle(b);
			return null;
		}

		static byte[] Bundle(string name) => Zip(name + ".dat", Array.Empty<byte>());

		static byte[] Zip(string entry, byte[] content)
		{
			var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			using (var w = zip.CreateEntry(entry).Open())
				w.Write(content);
			return ms.ToArray();
		}
	}
}
