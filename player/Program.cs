// The host: plays the part of the Unity player on the engine stand-in (stubs/UnityEngine). It registers the
// scene and prefab builders of this assembly, starts SplashScene and runs the commands read from standard input.
// Settings: GAME_DATA (the data folder, default data/ at the repo root), GAME_DEBUG=1 (a debug build),
// GAME_NET=<loopback base URL> (online: the network reachable, every http(s) request sent to that local server).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string assets = FindAssets();
		EngineHost.AssetsFolder = assets;
		string data = Environment.GetEnvironmentVariable("GAME_DATA");
		EngineHost.DataFolder = Path.GetFullPath(string.IsNullOrEmpty(data) ? Path.Combine(assets, "..", "data") : data);
		EngineHost.IsDebugBuild = Environment.GetEnvironmentVariable("GAME_DEBUG") == "1";
		string net = Environment.GetEnvironmentVariable("GAME_NET");
		if (!string.IsNullOrEmpty(net))
		{
			EngineHost.LoopbackBaseUrl = net;
			EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
		Host.RegisterAll();
		EngineHost.LoadFirstScene("SplashScene");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try { if (!Host.Run(line)) return 0; }
			catch (Exception e) { Console.WriteLine("Exception: " + e); }
			if (EngineHost.QuitRequested) break;
		}
		Host.Quit();
		return 0;
	}

	// The repo's Assets folder: the nearest one above the working directory, else above the program.
	static string FindAssets()
	{
		foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Assets", "StreamingAssets"))) return Path.Combine(d.FullName, "Assets");
		return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
	}
}
