using System;
using UnityEngine;

/// <summary>
/// The start: dotnet run --project host [-- options], then one command a line on standard input.
/// Options: --scene NAME (load that scene first), --platform NAME (a RuntimePlatform; Android by
/// default), --data DIR (where the player's prefs and the server stand-in's records are kept;
/// ./playerdata by default), --offline (no server stand-in: the game's server calls fail),
/// --newest-game NAME-ID (what the server stand-in's latest-game page answers).
/// </summary>
static class Program
{
	static int Main(string[] args)
	{
		string scene = null, data = null, newestGame = null;
		RuntimePlatform platform = RuntimePlatform.Android;
		bool offline = false;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--scene": scene = args[++i]; break;
				case "--platform": platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true); break;
				case "--data": data = args[++i]; break;
				case "--offline": offline = true; break;
				case "--newest-game": newestGame = args[++i]; break;
				default:
					Console.Error.WriteLine("unknown option " + args[i]);
					return 2;
			}
		}
		using (var session = new Session(platform, data, offline, newestGame))
		{
			if (session.Server != null) Console.WriteLine("[server] game server stand-in at " + MenuScene.MainUrl);
			session.Start(scene);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				try
				{
					if (!session.Execute(line)) break;
				}
				catch (Exception e)
				{
					Console.WriteLine("could not run '" + line + "': " + e.Message);
				}
			}
			// The app ends with the input or on quit: its prefs are written, as the engine does.
			PlayerPrefs.Save();
		}
		return 0;
	}
}
