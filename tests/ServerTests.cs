using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu and splash against the game server stand-in, as the host starts it.
/// </summary>
public class ServerTests : HostTest
{
	static string Me { get { return SystemInfo.deviceUniqueIdentifier; } }
	/// <summary>
	/// Looked up again on every access, so each read reflects the server's current state for this
	/// device.
	/// </summary>
	GameServerStandIn.Player Record { get { return session.Server.Find(Me); } }
	static MenuControllerScript Mc { get { return Find<MenuControllerScript>(); } }

	/// <summary>
	/// Starts the menu online; each seed is a server call made before the menu's first frame.
	/// </summary>
	void Menu(Action prefs, params string[] seeds)
	{
		// Prefs are set after New and before Start, so the menu reads them when the scene loads.
		// Seeds wait until after Start because they need the scene's HSController for mainUrl.
		New(false);
		if (prefs != null) prefs();
		session.Start("menuScene");
		foreach (string seed in seeds)
			Assert.Null(new WWW(Find<HSController>().mainUrl + seed.Replace("ME", Me)).error);
		session.Frames(5);
	}

	[Fact]
	public void Menu_start_sends_the_progress_and_keeps_the_servers_answer()
	{
		Menu(() =>
		{
			CryptoPlayerPrefs.SetString("fbuserid", "f1");
			CryptoPlayerPrefs.SetInt("highscore", 100);
			CryptoPlayerPrefs.SetInt("pearls", 50);
		}, "name=ME&action=updateLives&lives=3&restoredlives=1");
		Assert.Equal(100, Record.highscore);
		Assert.Equal("f1", Record.fbUserId);
		Assert.Equal(3, CryptoPlayerPrefs.GetInt("lives", 0));
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("restoredLivesSinceLastPlay", 0));
		Assert.Equal(3, Mc.livesIcons.Count(i => i.activeSelf));
		Assert.Equal("50", Mc.pearlCount.text);
		Assert.True(Mc.wifi_ok.activeSelf);
	}

	[Fact]
	public void An_unreachable_server_shows_the_fail_icon_and_keeps_the_local_progress()
	{
		// New(true) is the only setup here that ends with the fail icon while the local pearl
		// count still shows.
		New(true);
		CryptoPlayerPrefs.SetString("fbuserid", "f1");
		CryptoPlayerPrefs.SetInt("pearls", 50);
		session.Start("menuScene");
		session.Frames(5);
		Assert.True(Mc.wifi_fail.activeSelf);
		Assert.False(Mc.wifi_ok.activeSelf);
		Assert.Equal("50", Mc.pearlCount.text);
	}

	[Fact]
	public void The_servers_time_feeds_the_lives_check_which_reports_the_lives_back()
	{
		New(false);
		session.Start("menuScene");
		Assert.Null(new WWW(Find<HSController>().mainUrl + "name=" + Me + "&action=updateLives&lives=2&restoredlives=0").error);
		// Set after seeding but before any frame runs, so the menu's first check uses it. The
		// asserts fit a life every ten minutes: 1500 s restores two lives (2 to 4) and leaves 300
		// s, shown as 5:00, or 4:59 if a second passes.
		Record.lastLifeUsed = DateTime.UtcNow.AddSeconds(-1500).ToString("s");
		session.Frames(5);
		Assert.Equal(Record.lastLifeUsed, Mc.lastLifeUsed);
		Assert.Equal(4, Mc.lives);
		Assert.Matches("^new:\n(5:00|4:59)$", Mc.livesText.text);
		Assert.Equal(4, Record.lives);
		Assert.Equal(2, Record.restoredLives);
	}

	[Fact]
	public void The_servers_records_outlive_a_restart_on_the_same_data_folder()
	{
		Menu(null);
		session.Execute("press MinusOneLife");
		session.Frames(5);
		string lastLifeUsed = Record.lastLifeUsed;
		Assert.NotEqual("", lastLifeUsed);
		session.Dispose();
		// Menu(null) sends no seeds, so the 4 lives and timestamp can only come from the record
		// kept across the restart.
		Menu(null);
		Assert.Equal(4, Mc.lives);
		Assert.Equal(lastLifeUsed, Mc.lastLifeUsed);
	}

	[Fact]
	public void A_reply_that_is_not_the_servers_numbers_takes_the_failed_path_and_the_polling_goes_on()
	{
		New(false, RuntimePlatform.Android, "Error: try again");
		CryptoPlayerPrefs.SetString("fbuserid", "f1");
		CryptoPlayerPrefs.SetInt("lives", 3);
		session.Start("menuScene");
		HSController hs = Find<HSController>();
		// Sends every call to the endpoint that answers "Error: try again".
		hs.mainUrl = hs.mainUrl.Replace("main.php", "latestgame.php");
		session.Frames(5);
		session.Execute("press RemoveOneHeart " + Me);
		session.Execute("press LoadLeaderBoard f1");
		// The failed reply releases the sync flag while the polling coroutine stays alive. Lives
		// stay at 3 and nothing is saved.
		Assert.False(hs.otherSyncRunning);
		Assert.True(hs.coroutineRunning);
		Assert.True(Mc.wifi_fail.activeSelf);
		Assert.Equal(3, Mc.lives);
		Assert.Equal("", CryptoPlayerPrefs.GetString("lastLifeUsed", ""));
		Assert.Equal("", CryptoPlayerPrefs.GetString("leaderBoardString", ""));
		Assert.DoesNotContain("[exception]", Output);
	}

	[Fact]
	public void A_leaderboard_reply_short_of_its_entries_is_not_kept_and_the_board_refresh_goes_on()
	{
		// The reply claims 2 entries but carries one id,name,score triple.
		New(false, RuntimePlatform.Android, "2,f1,Ann,5");
		session.Start("menuScene");
		HSController hs = Find<HSController>();
		hs.mainUrl = hs.mainUrl.Replace("main.php", "latestgame.php");
		session.Frames(5);
		session.Execute("press LoadLeaderBoard f1");
		// Gives the board refresh time to run again after the short reply.
		session.Execute("wait 6");
		Assert.Equal("", CryptoPlayerPrefs.GetString("leaderBoardString", ""));
		Assert.DoesNotContain("[exception]", Output);
	}

	[Fact]
	public void Buying_a_boost_leaves_the_servers_pearls_equal_to_the_local_ones()
	{
		Menu(() => CryptoPlayerPrefs.SetInt("pearls", 600));
		session.Execute("press BuyTimeBonus");
		// 600 pearls minus the boost leaves 100 on both sides.
		Assert.Equal(100, Record.pearls);
		Assert.Equal(100, CryptoPlayerPrefs.GetInt("pearls", 0));
	}

	[Fact]
	public void Playing_takes_a_life_on_the_server()
	{
		Menu(() => CryptoPlayerPrefs.SetInt("sawTutorial", 1));
		session.Execute("press StartGame");
		session.Execute("press StartGame");
		Assert.Equal(4, Record.lives);
		Assert.NotEqual("", Record.lastLifeUsed);
	}

	[Fact]
	public void Removing_a_heart_takes_a_life_and_stamps_the_time()
	{
		Menu(null);
		session.Execute("press RemoveOneHeart " + Me);
		Assert.Equal(4, Record.lives);
		Assert.Equal(4, Mc.lives);
		Assert.Equal(Record.lastLifeUsed, CryptoPlayerPrefs.GetString("lastLifeUsed", ""));
	}

	[Fact]
	public void The_leaderboard_of_the_listed_friends_fills_the_entries()
	{
		Menu(null, "name=p1&fbuserid=a&fbusername=Ann&score=300&action=addPlayerScore",
			"name=p2&fbuserid=b&fbusername=Bob&score=200&action=addPlayerScore",
			"name=p3&fbuserid=c&fbusername=Cy&score=100&action=addPlayerScore");
		session.Execute("press SetFacebookID a");
		Assert.Equal("a", CryptoPlayerPrefs.GetString("fbuserid", ""));
		// Only a and b are listed, so Cy's score is left out.
		session.Execute("press LoadLeaderBoard a,b");
		session.Frames(1);
		Assert.True(Mc.wifi_ok.activeSelf);
		// Format: entry count, then id,name,score for each entry with a trailing comma, highest
		// score first.
		Assert.Equal("2,a,Ann,300,b,Bob,200,", CryptoPlayerPrefs.GetString("leaderBoardString", ""));
		MenuFriendScoreScript second = Mc.friendScoreEntries[1].GetComponent<MenuFriendScoreScript>();
		Assert.Equal("Bob", second.nameText.text);
		Assert.Equal("200", second.scoreText.text);
		// With two entries, the third slot is hidden.
		Assert.False(Mc.friendScoreEntries[2].activeSelf);
	}

	[Fact]
	public void Time_polling_stops_in_the_background_and_restarts_on_return()
	{
		Menu(null);
		session.Execute("apppause on");
		// Cleared so that any time fetch during the pause would show up as a non-empty value.
		Mc.currentTime = "";
		session.Wait(61);
		Assert.Equal("", Mc.currentTime);
		session.Execute("apppause off");
		// Resuming fetches the time at once rather than waiting for the next poll.
		Assert.NotEqual("", Mc.currentTime);
		Assert.Equal(2, Count("[ads] interstitial requested"));
	}

	[Fact]
	public void A_pending_lives_purchase_is_credited_and_cleared_on_the_server()
	{
		Menu(() => CryptoPlayerPrefs.SetInt("pendingPurchaseLives", 1));
		Assert.Equal(10, Mc.lives);
		Assert.Equal(10, Record.lives);
		// The default of 1 makes the assert fail if the key is still present with its old value.
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("pendingPurchaseLives", 1));
	}

	[Theory]
	[InlineData("Other Game-com.example.other", "[dialog] Other Game out now!", "[url] open market://details?id=com.example.other")]
	[InlineData("This Game-" + OtherScenes.BundleId, "[dialog] More", "[url] open market://search?q=pub")]
	public void The_splash_on_Android_offers_the_newest_game(string newestGame, string dialog, string url)
	{
		// Start with no scene name runs the splash.
		New(false, RuntimePlatform.Android, newestGame).Start();
		session.Frames(2);
		Assert.Contains(dialog, Output);
		session.Execute("answer YES");
		Assert.Contains(url, Output);
	}
}
