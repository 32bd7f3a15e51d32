// Stand-in for the game's web server (the score, lives and leaderboard page that HSController
// calls at mainUrl, and the latest-game page that initScene asks). A small HTTP server on a
// loopback port that keeps one record per player, by name, and answers each action in the comma
// format HSController parses. Every answer comes from the stored records, which are kept in a
// plain text file, one player a line, so they outlive a restart.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServerStandIn
{
	public class Player
	{
		public string fbUserId = "", fbUserName = "", lastLifeUsed = "";
		public int highscore, statusLevel = 1, lives = 5, restoredLives, pearls, timeBonusCount, boltBonusCount, actualXP, noads;
	}

	readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
	readonly string newestGame, file;
	readonly HttpListener listener = new HttpListener();
	string written = "";

	/// <summary>
	/// newestGame is the latest-game page's answer, as "name-id"; null: the page is not found.
	/// The records are read from the file, and written to it when an action changes them.
	/// </summary>
	public GameServerStandIn(string newestGame, string file)
	{
		this.newestGame = newestGame;
		this.file = file;
		if (!File.Exists(file)) return;
		foreach (string line in File.ReadAllLines(file))
		{
			string[] f = line.Split('\t').Select(Uri.UnescapeDataString).ToArray();
			int[] n = f.Skip(4).Select(int.Parse).ToArray();
			players[f[0]] = new Player { fbUserId = f[1], fbUserName = f[2], lastLifeUsed = f[3], highscore = n[0], statusLevel = n[1], lives = n[2],
				restoredLives = n[3], pearls = n[4], timeBonusCount = n[5], boltBonusCount = n[6], actualXP = n[7], noads = n[8] };
		}
		written = Records();
	}

	/// <summary>
	/// Starts on a free loopback port and gives the base address, ending in "/".
	/// </summary>
	public string Start()
	{
		string url = "http://127.0.0.1:" + FreePort() + "/";
		listener.Prefixes.Add(url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		return url;
	}

	public void Stop()
	{
		listener.Close();
	}

	public static int FreePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>
	/// The stored record of a player, or null.
	/// </summary>
	public Player Find(string name)
	{
		lock (players)
		{
			Player p;
			return players.TryGetValue(name, out p) ? p : null;
		}
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			int status = 200;
			string body;
			lock (players)
			{
				body = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString, ref status);
				Write();
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	string Records()
	{
		return string.Join("\n", players.Select(e => string.Join("\t", new object[] { e.Key, e.Value.fbUserId, e.Value.fbUserName, e.Value.lastLifeUsed,
			e.Value.highscore, e.Value.statusLevel, e.Value.lives, e.Value.restoredLives, e.Value.pearls, e.Value.timeBonusCount, e.Value.boltBonusCount,
			e.Value.actualXP, e.Value.noads }.Select(v => Uri.EscapeDataString(v.ToString())))));
	}

	void Write()
	{
		string records = Records();
		if (records == written) return;
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, records + "\n");
		written = records;
	}

	static int Int(NameValueCollection q, string key)
	{
		int i;
		return int.TryParse(q[key], out i) ? i : 0;
	}

	static string Now()
	{
		return DateTime.UtcNow.ToString("s");
	}

	/// <summary>
	/// The last life used is stamped when the lives drop from 5.
	/// </summary>
	static void SetLives(Player p, int lives)
	{
		if (p.lives >= 5 && lives < 5) p.lastLifeUsed = Now();
		p.lives = Math.Max(lives, 0);
	}

	string Answer(string path, NameValueCollection q, ref int status)
	{
		if (path.EndsWith("latestgame.php"))
		{
			if (newestGame == null) status = 404;
			return newestGame ?? "not found";
		}
		string action = q["action"];
		if (action == "leaderboard")
		{
			string[] ids = (q["userids"] ?? "").Split(',');
			Player[] known = players.Values.Where(f => f.fbUserId != "" && ids.Contains(f.fbUserId)).ToArray();
			return known.Length + "," + string.Concat(known.Select(f => f.fbUserId + "," + f.fbUserName + "," + f.highscore + ","));
		}
		string name = q["name"] ?? "";
		Player p;
		if (!players.TryGetValue(name, out p)) players[name] = p = new Player();
		if (!string.IsNullOrEmpty(q["fbuserid"])) p.fbUserId = q["fbuserid"];
		if (q["fbusername"] != null) p.fbUserName = q["fbusername"];
		switch (action)
		{
			case "addPlayerScore":
				p.highscore = Math.Max(p.highscore, Int(q, "score"));
				p.statusLevel = Int(q, "statuslevel");
				p.actualXP = Int(q, "actualxp");
				p.pearls = Int(q, "pearls");
				p.timeBonusCount = Int(q, "timebonuscount");
				p.boltBonusCount = Int(q, "boltbonuscount");
				p.noads = Int(q, "iap");
				return string.Join(",", p.highscore, p.statusLevel, p.lives, p.restoredLives, p.pearls, p.timeBonusCount, p.boltBonusCount, p.actualXP, p.noads);
			case "getTime":
				return string.Join(",", p.lastLifeUsed, Now(), p.lives, p.restoredLives);
			case "removeOneHeart":
				SetLives(p, p.lives - 1);
				return string.Join(",", p.lastLifeUsed, Now(), p.lives);
			case "updateLives":
				SetLives(p, Int(q, "lives"));
				p.restoredLives = Int(q, "restoredlives");
				return p.lives + "," + p.restoredLives;
			case "updatePearls":
				p.pearls = Int(q, "pearls") + Int(q, "plusminuspearls");
				return p.pearls.ToString();
			case "updateBoni":
				p.timeBonusCount = Int(q, "timebonuscount");
				p.boltBonusCount = Int(q, "boltbonuscount");
				SetLives(p, p.lives - Int(q, "minuscount"));
				return string.Join(",", p.timeBonusCount, p.boltBonusCount, p.lives);
			case "purchaseLives":
				SetLives(p, p.lives + Int(q, "amount"));
				p.restoredLives = Int(q, "restoredlives");
				return p.lives.ToString();
		}
		status = 400;
		return "unknown action";
	}
}
