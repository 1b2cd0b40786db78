// Stands in for the Unity engine: WWW. file:// URLs are read from disk; an http(s) request goes only to the
// loopback base URL in EngineHost.LoopbackBaseUrl (its path and query sent there, whatever host the URL names);
// with none set, or a base that isn't loopback, it fails with "no network".
// A request is done one frame after it starts at the earliest; frames run faster than the clock, so the first
// poll of a loopback request waits up to 2 s for its answer.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient http = new HttpClient();
		readonly int frame = Time.frameCount;
		Task task;
		string err;
		bool waited;

		public WWW(string url)
		{
			if (url.StartsWith("file://"))
			{
				string path = Uri.UnescapeDataString(url.Substring(7));
				if (!File.Exists(path)) err = "Couldn't open file " + path;
				return;
			}
			string b = EngineHost.LoopbackBaseUrl;
			if (b != null && Uri.TryCreate(b, UriKind.Absolute, out var lb) && lb.IsLoopback && Uri.TryCreate(url, UriKind.Absolute, out var u)
				&& (u.Scheme == "http" || u.Scheme == "https"))
				task = http.GetByteArrayAsync(new Uri(lb, u.PathAndQuery));
			else err = "no network";
		}

		public bool isDone
		{
			get
			{
				if (Time.frameCount <= frame) return false;
				if (task == null) return true;
				if (!waited) { waited = true; ((IAsyncResult)task).AsyncWaitHandle.WaitOne(2000); }
				if (!task.IsCompleted) return false;
				if (!task.IsCompletedSuccessfully) err = task.Exception?.GetBaseException().Message ?? "cancelled";
				task = null;
				return true;
			}
		}
		public string error => isDone ? err : null;
	}
}
