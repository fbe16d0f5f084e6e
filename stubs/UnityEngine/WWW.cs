// Stand-in for the Unity engine: WWW, a download (fetched at once, so it is done when made).
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public WWW(string url)
		{
			try
			{
				var uri = new Uri(url);
				bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : http.GetByteArrayAsync(uri).GetAwaiter().GetResult();
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public byte[] bytes { get; } = new byte[0];
		public string error { get; }
		public bool isDone => true;
		public float progress => 1f;
		public int bytesDownloaded => bytes.Length;
		public int size => bytes.Length;

		public void Dispose() { }
	}
}
