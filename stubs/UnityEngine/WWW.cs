// Stands in for the Unity engine: WWW. file:// URLs are read from disk; http(s) goes only to the loopback
// base URL in EngineHost.LoopbackBaseUrl (the request is made there), anything else fails with "no network".
// A request is done one frame after it starts at the earliest.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly int frame = Time.frameCount;
		Task<byte[]> task;
		byte[] data;
		string err;
		static readonly HttpClient http = new HttpClient();

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			if (url.StartsWith("file://"))
			{
				string path = Uri.UnescapeDataString(url.Substring(7));
				if (File.Exists(path)) data = File.ReadAllBytes(path); else err = "Couldn't open file " + path;
				return;
			}
			string b = EngineHost.LoopbackBaseUrl;
			if (b != null && Uri.TryCreate(url, UriKind.Absolute, out var u) && u.IsLoopback && url.StartsWith(b))
				task = postData == null ? http.GetByteArrayAsync(u) : Post(u, postData);
			else err = "no network";
		}
		static async Task<byte[]> Post(Uri u, byte[] body)
		{
			var r = await http.PostAsync(u, new ByteArrayContent(body));
			r.EnsureSuccessStatusCode();
			return await r.Content.ReadAsByteArrayAsync();
		}

		public string url { get; }
		public bool isDone
		{
			get
			{
				if (Time.frameCount <= frame) return false;
				if (task == null) return true;
				if (!task.IsCompleted) return false;
				if (task.IsCompletedSuccessfully) data = task.Result; else err = task.Exception?.GetBaseException().Message ?? "cancelled";
				task = null;
				return true;
			}
		}
		public float progress => isDone ? 1 : 0;
		public string error => isDone ? err : null;
		public byte[] bytes => isDone && data != null ? data : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public void Dispose() { }
	}
}
