// Runs the host (Player.dll) as a subprocess from the real start, with a fresh empty data folder, a command
// script on stdin; returns its output. Job tests go through it.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class HostRun
{
	// seed may put files (e.g. PlayerPrefs.json) into the data folder before the start, read looks at it after
	// the run. A data folder given by the caller (NewData) is kept, so a second run is a restart.
	// online: a local server on loopback answers every request (GAME_NET), so the game's connectivity check passes.
	public static string Run(string script, Action<string> seed = null, bool debug = false, Action<string> read = null, string data = null, bool online = false)
	{
		using var server = online ? new TcpListener(IPAddress.Loopback, 0) : null;
		bool own = data == null;
		data ??= NewData();
		try
		{
			seed?.Invoke(data);
			var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			};
			psi.Environment["GAME_DATA"] = data;
			psi.Environment["GAME_DEBUG"] = debug ? "1" : "0";
			if (online) psi.Environment["GAME_NET"] = "http://127.0.0.1:" + Serve(server) + "/";
			using var p = Process.Start(psi);
			var err = p.StandardError.ReadToEndAsync();
			var output = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(script.Replace("\r", ""));
			p.StandardInput.Close();
			if (!p.WaitForExit(120000)) { p.Kill(true); throw new TimeoutException("host still running:\n" + output.Result); }
			read?.Invoke(data);
			return output.Result + err.Result;
		}
		finally { if (own) Directory.Delete(data, true); }
	}

	// The output of the index-th command line equal to cmd (last one by default), up to the next command.
	public static string After(string output, string cmd, int index = -1)
	{
		var parts = ("\n" + output).Split("\n> ");
		var hits = parts.Where(p => p.StartsWith(cmd + "\n") || p == cmd).ToList();
		Assert.True(hits.Count > 0, "no command " + cmd + " in:\n" + output);
		return hits[index < 0 ? hits.Count + index : index];
	}

	static int Serve(TcpListener server)
	{
		server.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				using var c = await server.AcceptTcpClientAsync();
				var st = c.GetStream();
				await st.ReadAsync(new byte[4096]);
				await st.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok"));
			}
		});
		return ((IPEndPoint)server.LocalEndpoint).Port;
	}

	public static string NewData() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"))).FullName;

	// A player who has played: PlayerPrefs with the played flags (and `prefs`, members of its string part) and the
	// SDK's progress store with every map node up to `last` unlocked (gates after 20, 40, ...), those before it with
	// a high score (5000 unless `score` says), plus other SDK saves.
	public static void Played(string data, int last, Func<int, int> score = null, int playCount = 0, string prefs = "", IDictionary<string, string> saves = null)
	{
		PlayerPrefs(data, "{\"i\":{\"HAS_PLAYER_PLAYED_TUTORIAL_PREFS\":1,\"HAS_APPLICATION_STARTED_PREFS\":1},\"s\":{" + prefs + "}}");
		var ids = Enumerable.Range(1, 100).SelectMany(i => i > 20 && i % 20 == 1 ? new[] { 10000 + i / 20, i } : new[] { i }).ToList();
		var nodes = ids.Take(ids.IndexOf(last) + 1).ToDictionary(i => i.ToString(),
			i => new { Unlocked = true, HighScore = i == last || i > 10000 ? 0 : score?.Invoke(i) ?? 5000, PlayCount = playCount });
		var all = saves == null ? new Dictionary<string, string>() : new Dictionary<string, string>(saves);
		all["progress"] = JsonConvert.SerializeObject(new { Nodes = nodes });
		File.WriteAllText(Path.Combine(data, "pplsdk.json"), JsonConvert.SerializeObject(all));
	}

	public static void PlayerPrefs(string data, string json) => File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), json);
}
