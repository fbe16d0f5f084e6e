// Stand-in for the game's server (not rebuilt): the push socket on loopback. The client connects and
// sends its session id (16-bit length + UTF-8); every frame from here is a 32-bit big-endian length,
// then a short act. Connect answer (act 1): byte result (1 = ok), then a string: on success the JSON
// [push mark, text], else the text shown. A push: short mark (counting up from -1 on each connection), then UTF-8 text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	static class PushServer
	{
		public const short ConnectAct = 1;
		static TcpListener listener;
		static readonly object gate = new object();
		static readonly Dictionary<string, Link> links = new Dictionary<string, Link>();

		class Link
		{
			public TcpClient client;
			public short mark;
			public bool connectedBefore;
		}

		public static int Start(IPAddress ip, int port)
		{
			var l = new TcpListener(ip, port);
			l.Start();
			listener = l;
			new Thread(() => AcceptLoop(l)) { IsBackground = true, Name = "GameServer socket" }.Start();
			return ((IPEndPoint)l.LocalEndpoint).Port;
		}

		public static void Stop()
		{
			listener?.Stop();
			listener = null;
			lock (gate)
			{
				foreach (var k in links.Values) k.client?.Close();
				links.Clear();
			}
		}

		static void AcceptLoop(TcpListener l)
		{
			while (true)
			{
				TcpClient c;
				try { c = l.AcceptTcpClient(); } catch { return; }
				new Thread(() => Serve(c)) { IsBackground = true }.Start();
			}
		}

		static void Serve(TcpClient c)
		{
			string sid = null;
			try
			{
				var s = c.GetStream();
				byte[] len = ReadExactly(s, 2);
				sid = Encoding.UTF8.GetString(ReadExactly(s, (len[0] << 8) | len[1]));
				if (Acts.AccountOfSession(sid) == null)
				{
					Send(c, new WireWriter().Short(ConnectAct).Byte(0).Utf("登录已失效，请重新登录").ToArray());
					c.Close();
					return;
				}
				short mark;
				bool again;
				lock (gate)
				{
					if (!links.TryGetValue(sid, out var link)) links[sid] = link = new Link();
					if (link.client != null && link.client != c) link.client.Close();
					link.client = c;
					mark = link.mark = -1;
					again = link.connectedBefore;
					link.connectedBefore = true;
				}
				string text = again ? "断线重连服务器成功" : "连接服务器成功";
				Send(c, new WireWriter().Short(ConnectAct).Byte(1).Utf(new System.Text.Json.Nodes.JsonArray(mark, text).ToJsonString(Acts.Plain)).ToArray());
				// The client sends nothing more on this socket (its heartbeat goes over HTTP): wait for the close.
				while (s.Read(new byte[256], 0, 256) > 0) { }
			}
			catch (Exception) { }
			finally
			{
				lock (gate)
				{
					if (sid != null && links.TryGetValue(sid, out var link) && link.client == c) link.client = null;
				}
				c.Close();
			}
		}

		/// <summary>Pushes text under an act to the session's socket; false when it is not connected.</summary>
		public static bool Push(string sessionId, short act, string text)
		{
			lock (gate)
			{
				if (!links.TryGetValue(sessionId, out var link) || link.client == null) return false;
				try
				{
					Send(link.client, new WireWriter().Short(act).Short(link.mark).Bytes(Encoding.UTF8.GetBytes(text)).ToArray());
					link.mark++;
					return true;
				}
				catch (Exception) { return false; }
			}
		}


		static void Send(TcpClient c, byte[] content)
		{
			var frame = new WireWriter().Int(content.Length).Bytes(content).ToArray();
			lock (c) c.GetStream().Write(frame);
		}

		static byte[] ReadExactly(Stream s, int n)
		{
			var b = new byte[n];
			for (int got = 0; got < n;)
			{
				int r = s.Read(b, got, n - got);
				if (r <= 0) throw new EndOfStreamException();
				got += r;
			}
			return b;
		}
	}
}
