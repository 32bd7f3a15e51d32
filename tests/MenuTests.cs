/*
 * Exercises the splash, menu and tutorial scenes through the host session. Each test seeds the
 * prefs, starts a scene and presses named buttons with "press" commands, then checks widget texts,
 * stored CryptoPlayerPrefs values and the printed lines for animations, ads, store, analytics and
 * scene loads. Menu is the common entry: it opens a seeded session on the chosen platform, runs
 * the prefs action before Start so the scene reads those values on load, lets five frames run and
 * returns the menu controller. Pref reads a stored integer, with -1 for a missing key, and
 * LifeIcons counts the full life icons that are shown.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : HostTest
{
	MenuControllerScript Menu(Action prefs = null, RuntimePlatform platform = RuntimePlatform.Android)
	{
		New(true, platform);
		if (prefs != null) prefs();
		session.Start("menuScene");
		session.Frames(5);
		return Find<MenuControllerScript>();
	}

	static int Pref(string key) { return CryptoPlayerPrefs.GetInt(key, -1); }

	static int LifeIcons(MenuControllerScript mc) { return mc.livesIcons.Count(i => i.activeSelf); }

	[Fact]
	public void Menu_start_shows_the_stored_progress_and_reports_the_screen()
	{
		MenuControllerScript mc = Menu(() =>
		{
			CryptoPlayerPrefs.SetInt("statusLevel", 2);
			CryptoPlayerPrefs.SetInt("actualXP", 55);
			CryptoPlayerPrefs.SetInt("pearls", 300);
			CryptoPlayerPrefs.SetInt("timeBonusCount", 2);
			CryptoPlayerPrefs.SetInt("boltBonusCount", 1);
			CryptoPlayerPrefs.SetInt("highscore", 900);
		});
		Assert.Equal("2", mc.statusLevelHud.text);
		Assert.Equal(-71.5f, mc.XPBar.transform.localPosition.x);
		Assert.Equal("50", mc.xpHud.text);
		Assert.Equal("300", mc.pearlCount.text);
		Assert.Equal("900", mc.highScoreLabel.text);
		// No lives pref was set, and the menu shows five full icons with the infinite label.
		Assert.Equal(5, LifeIcons(mc));
		Assert.Equal("infinite\nlives!", mc.livesText.text);
		Assert.Equal("x 2", mc.timeBonusLabel.text);
		Assert.Equal("x 1", mc.boltBonusLabel.text);
		Assert.False(mc.blackWall.activeSelf);
		Assert.Contains("[animation] livesHud plays smallHudItemAnim", Output);
		Assert.Contains("[analytics] screen hit MenuScene", Output);
	}

	[Fact]
	public void Lives_earned_while_away_are_granted_and_the_countdown_grants_the_next()
	{
		MenuControllerScript mc = Menu(() =>
		{
			CryptoPlayerPrefs.SetInt("lives", 2);
			// Two lives, with the last one used 1500 s ago, come back as four. The numbers fit one
			// life per 600 s: 1500 s grant two and leave 300 s, shown as 5:00, or 4:59 if a second
			// passes.
			CryptoPlayerPrefs.SetString("lastLifeUsed", DateTime.UtcNow.AddSeconds(-1500).ToString());
		});
		Assert.Equal(4, mc.lives);
		Assert.Equal(4, LifeIcons(mc));
		Assert.Matches("^new:\n(5:00|4:59)$", mc.livesText.text);
		// The running countdown is swapped for a two-second one so the test can watch it finish.
		// It is started by name so that StopCoroutine by name can reach it.
		mc.StopCoroutine("StartCountDown");
		mc.StartCoroutine("StartCountDown", 2);
		Assert.Equal("new:\n0:02", mc.livesText.text);
		// After the two seconds the fifth life is granted and the label turns back to infinite.
		session.Wait(3.1f);
		Assert.Equal(5, mc.lives);
		Assert.Equal("infinite\nlives!", mc.livesText.text);
	}

	[Theory]
	[InlineData(0, "tutorialScene")]
	[InlineData(1, "gameScene")]
	public void Play_shows_the_boosts_then_arms_them_and_loads_the_next_scene(int sawTutorial, string scene)
	{
		MenuControllerScript mc = Menu(() =>
		{
			CryptoPlayerPrefs.SetInt("timeBonusCount", 1);
			CryptoPlayerPrefs.SetInt("sawTutorial", sawTutorial);
		});
		// The first press only fades in the boost panel; nothing is loaded yet.
		session.Execute("press StartGame");
		Assert.Contains("[animation] powerupsBG plays menuBGfadeIn", Output);
		Assert.DoesNotContain("[level]", Output);
		// The second press arms the owned time bonus, spends its count and loads the scene about a
		// second later. The scene is the tutorial when it was never seen.
		session.Execute("press StartGame");
		Assert.Equal(1, Pref("timeBonusActive"));
		Assert.Equal(0, Pref("timeBonusCount"));
		Assert.Equal(0, Pref("boltBonusActive"));
		Assert.Equal("x 0", mc.timeBonusLabel.text);
		session.Wait(1.1f);
		Assert.Contains("[level] load " + scene, Output);
	}

	[Fact]
	public void Play_with_no_lives_opens_the_lives_shop_and_plays_once_a_life_is_given()
	{
		MenuControllerScript mc = Menu(() =>
		{
			CryptoPlayerPrefs.SetInt("lives", 0);
			CryptoPlayerPrefs.SetInt("sawTutorial", 1);
		});
		// With no lives, the second press opens the lives shop instead of loading.
		session.Execute("press StartGame");
		session.Execute("press StartGame");
		Assert.Contains("[animation] livesShop plays menuBGfadeIn_left", Output);
		session.Execute("press BackFromLivesShop");
		mc.IncentivizedLives(1);
		// After a life is given, a single further press loads the game scene.
		session.Execute("press StartGame");
		session.Wait(1.1f);
		Assert.Contains("[level] load gameScene", Output);
	}

	[Fact]
	public void An_open_shop_keeps_the_other_shops_closed_until_it_is_left()
	{
		Menu();
		session.Execute("press ShowPearlShop");
		Assert.Contains("[animation] pearlShop plays menuBGfadeIn_left", Output);
		// While the pearl shop is open, the level boost shop does not open; after leaving the
		// pearl shop it does.
		session.Execute("press ShowLevelBoostShop");
		Assert.DoesNotContain("[animation] levelBoostShop plays menuBGfadeIn_left", Output);
		session.Execute("press BackFromPearlShop");
		session.Execute("press ShowLevelBoostShop");
		Assert.Contains("[animation] levelBoostShop plays menuBGfadeIn_left", Output);
	}

	[Fact]
	public void A_boost_is_bought_with_pearls_and_too_few_pearls_open_the_pearl_shop()
	{
		MenuControllerScript mc = Menu(() => CryptoPlayerPrefs.SetInt("pearls", 600));
		// The time bonus costs 500 pearls here, taking 600 down to 100. With only 100 left, the
		// bolt bonus is not bought and the pearl shop opens.
		session.Execute("press BuyTimeBonus");
		Assert.Equal(100, Pref("pearls"));
		Assert.Equal("100", mc.pearlCount.text);
		Assert.Equal("x 1", mc.timeBonusLabel.text);
		session.Execute("press BuyBoltBonus");
		Assert.Equal(100, Pref("pearls"));
		Assert.Equal("x 0", mc.boltBonusLabel.text);
		Assert.Contains("[animation] pearlShop plays menuBGfadeIn_left", Output);
	}

	[Fact]
	public void The_store_answers_unpaid_and_only_its_credit_calls_add_anything()
	{
		MenuControllerScript mc = Menu(() => CryptoPlayerPrefs.SetInt("pearls", 10));
		// Both purchases come back unpaid, so pearls stay at 10 and lives at 5.
		session.Execute("press PlatformPurchasePearls1");
		session.Execute("press PlatformPurchaseLives");
		Assert.Contains("[store] PurchasePearls1: not paid, nothing credited", Output);
		Assert.Equal(10, mc.pearls);
		Assert.Equal(5, mc.lives);

		// The credit calls add directly: 10 + 1000 pearls give 1010, and a level boost of 2 raises
		// the status level to 3.
		session.Execute("press PurchasedPearls 1000");
		Assert.Equal(1010, Pref("pearls"));
		session.Execute("press PurchasedLevelBoost 2");
		Assert.Equal(3, Pref("statusLevel"));
		// Lives are credited only while a purchase is pending. Without the flag, 5 stays 5; with
		// it, 5 + 5 gives 10 and the label shows the 5 above the limit.
		session.Execute("press PurchasedLives 5");
		Assert.Equal(5, mc.lives);
		CryptoPlayerPrefs.SetInt("pendingPurchaseLives", 1);
		session.Execute("press PurchasedLives 5");
		Assert.Equal(10, mc.lives);
		Assert.Equal("+extra\n5", mc.livesText.text);
	}

	[Fact]
	public void The_stored_leaderboard_fills_the_entries_with_the_own_high_score()
	{
		byte[] png = new byte[24];
		new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }.CopyTo(png, 0);
		png[19] = 80;
		png[23] = 80;
		MenuControllerScript mc = Menu(() =>
		{
			// The string holds the entry count, then id, name and score for each entry, ending in
			// a comma. The own entry b2 has its stored 200 replaced by the 900 high score.
			CryptoPlayerPrefs.SetString("leaderBoardString", "2,a1,Ann,300,b2,Bob,200,");
			CryptoPlayerPrefs.SetString("fbuserid", "b2");
			CryptoPlayerPrefs.SetInt("highscore", 900);
			Directory.CreateDirectory(data);
			// Only a1 has a picture file in the data folder, so only its cube gets a texture.
			File.WriteAllBytes(Path.Combine(data, "a1.png"), png);
		});
		Assert.Equal("2,a1,Ann,300,b2,Bob,900,", CryptoPlayerPrefs.GetString("leaderBoardString", ""));
		MenuFriendScoreScript[] entries = mc.friendScoreEntries.Select(e => e.GetComponent<MenuFriendScoreScript>()).ToArray();
		Assert.Equal(new[] { "Ann", "300", "Bob", "900" }, new[] { entries[0].nameText.text, entries[0].scoreText.text, entries[1].nameText.text, entries[1].scoreText.text });
		Assert.True(mc.friendScoreEntries[1].activeSelf);
		// The count of 2 leaves the third entry slot hidden.
		Assert.False(mc.friendScoreEntries[2].activeSelf);
		Assert.Equal(80, entries[0].pictureCube.renderer.material.mainTexture.width);
		Assert.Null(entries[1].pictureCube.renderer.material.mainTexture);
		Assert.Contains("[sign-in] friends left out of invites: a1", Output);
		Assert.True(mc.wifiIcon.activeSelf);
		Assert.False(mc.facebookBtn.activeSelf);
	}

	[Theory]
	[InlineData(1, false)]
	[InlineData(0, true)]
	public void Pause_toggles_the_banner_and_exit_shows_an_interstitial_unless_ads_are_off(int noads, bool interstitial)
	{
		Menu(() => CryptoPlayerPrefs.SetInt("noads", noads));
		session.Execute("press Pause");
		// Pause is a toggle: the first press stops time and shows the banner, and the second
		// resumes and removes it.
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("[ads] banner shown", Output);
		Assert.NotNull(GameObject.Find("pauseScreen"));
		session.Execute("press Pause");
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("[ads] banner removed", Output);

		session.Execute("press Exit");
		// With ads off, Exit quits at once. With ads on, it shows an interstitial first and the
		// quit follows about a second later.
		Assert.Equal(interstitial, Output.Contains("[ads] interstitial shown"));
		Assert.Equal(!interstitial, Application.quitRequested);
		session.Wait(1.1f);
		Assert.True(Application.quitRequested);
	}

	[Theory]
	[InlineData("RATED", "RATED")]
	[InlineData("REMIND", "")]
	public void The_rate_popup_at_level_three_saves_only_a_final_answer(string answer, string saved)
	{
		// Status level 3 brings up the rate dialog on menu start. A final RATED answer is stored;
		// a REMIND answer leaves nothing saved.
		Menu(() => CryptoPlayerPrefs.SetInt("statusLevel", 3));
		Assert.Contains("[dialog] Rate Us", Output);
		session.Execute("answer " + answer);
		Assert.Equal(saved, CryptoPlayerPrefs.GetString("ratePopup", ""));
	}

	[Fact]
	public void The_splash_loads_the_menu_over_itself_and_removes_the_logo()
	{
		// Start without a scene opens the splash. The splash loads the menu additively, keeps its
		// own script and removes the logo.
		New().Start();
		session.Frames(2);
		Assert.Contains("[level] load menuScene (additive)", Output);
		Assert.NotNull(Find<MenuControllerScript>());
		Assert.NotNull(Find<initScene>());
		Assert.Null(GameObject.Find("logoParent"));
	}

	[Fact]
	public void Six_tutorial_slides_lead_into_the_game_and_mark_the_tutorial_seen()
	{
		Open("tutorialScene");
		// Six presses pass the slides; the last one loads the game and stores the tutorial as
		// seen.
		for (int i = 0; i < 6; i++)
			session.Execute("press nextSlide");
		Assert.Contains("[level] load gameScene", Output);
		Assert.Equal(1, Pref("sawTutorial"));
		Assert.NotNull(Find<GameControllerScript>());
	}

	[Fact]
	public void The_tutorial_demonstrations_hide_light_and_restore_the_pearls()
	{
		Open("tutorialScene");
		TutorialScript tutorial = Find<TutorialScript>();
		// The demonstration buttons act on the tutorial's own pearls. DestroyPearl1 hides pearl 1
		// and spawns an explosion; DestroyDiamond makes pearls 2 and 3 shine while pearl 4 stays
		// dark, and swaps the diamond for its background; SetBackActive3 undoes both.
		session.Execute("press DestroyPearl1");
		Assert.False(tutorial.pearl1.activeSelf);
		Assert.Contains("explosion1001", FindAll<DespawnParticleScript>().Select(e => e.name));
		session.Execute("press DestroyDiamond");
		Assert.All(new[] { tutorial.pearl2, tutorial.pearl3 }, p => Assert.True(p.GetComponent<TargetScript>().shining));
		Assert.False(tutorial.pearl4.GetComponent<TargetScript>().shining);
		Assert.True(tutorial.diamondBG.activeSelf);
		Assert.False(tutorial.diamond.activeSelf);
		session.Execute("press SetBackActive3");
		Assert.True(tutorial.pearl1.activeSelf && tutorial.diamond.activeSelf);
		Assert.False(tutorial.diamondBG.activeSelf);
		// Destroy removes every tutorial target.
		session.Execute("press Destroy");
		Assert.Empty(FindAll<TutorialTargetScript>());
	}

	[Fact]
	public void Analytics_lives_across_scenes_and_sends_screen_and_event_hits()
	{
		New().Start();
		session.Frames(5);
		// The analytics object is found by tag. After the game scene loads, the same instance is
		// still there and tracking has started only once.
		GameObject analytics = GameObject.FindGameObjectWithTag("Analytics");
		CryptoPlayerPrefs.SetInt("sawTutorial", 1);
		session.Execute("press StartGame");
		session.Execute("press StartGame");
		session.Wait(1.1f);
		Assert.Same(analytics, GameObject.FindGameObjectWithTag("Analytics"));
		Assert.Equal(1, Count("[analytics] tracking started"));
		Assert.Contains("[analytics] screen hit MenuScene", Output);
		Assert.Contains("[analytics] screen hit GameScene", Output);
		// A message with an int argument reaches the EventHit method, which sends it as a GameOver
		// event.
		analytics.SendMessage("EventHit", 1200);
		Assert.Contains("[analytics] event hit GameOver/Score/New 1200", Output);
	}

	[Fact]
	public void Settings_boost_pop_ups_and_the_way_back_to_the_main_menu()
	{
		MenuControllerScript mc = Menu(() => CryptoPlayerPrefs.SetInt("sawTutorial", 1));
		session.Execute("press ShowSettings");
		Assert.Contains("[animation] settingsScreen plays menuBGfadeIn_left", Output);
		// ResetTutorial stores sawTutorial as 0 at once.
		session.Execute("press ResetTutorial");
		Assert.Equal(0, Pref("sawTutorial"));
		session.Execute("press OpenFacebookPage");
		Assert.Contains("[url] open https://www.facebook.com/", Output);
		session.Execute("press BackFromSettings");
		Assert.Contains("[animation] settingsScreen plays menuBGfadeOut", Output);
		session.Execute("press StartGame");
		session.Execute("press EnableTimePopUp");
		Assert.True(mc.timePopUp.activeSelf);
		session.Execute("press DisableTimePopUp");
		Assert.False(mc.timePopUp.activeSelf);
		// BackToMainMenu fades the main menu back in and leaves firstPlayBtnPressed false.
		session.Execute("press BackToMainMenu");
		Assert.Contains("[animation] menuBG plays menuBGfadeIn_left", Output);
		Assert.False(mc.firstPlayBtnPressed);
	}

	[Theory]
	[InlineData(0, 0, 5, null)]
	[InlineData(5, 5, 0, "infinite\nlives!")]
	[InlineData(8, 5, 0, "+extra\n3")]
	public void The_lives_hud_shows_full_and_empty_icons(int lives, int full, int empty, string label)
	{
		MenuControllerScript mc = Menu();
		// The label is cleared first so that a case which writes no label shows null. Zero lives
		// leave it untouched, five show the infinite label, and eight show the three above five.
		mc.livesText.text = null;
		mc.InitLivesHud(lives);
		Assert.Equal(full, LifeIcons(mc));
		Assert.Equal(empty, mc.livesIconsEmpty.Count(i => i.activeSelf));
		Assert.Equal(label, mc.livesText.text);
	}

	[Fact]
	public void Lives_stop_at_five_unless_given_for_a_video_and_none_is_taken_below_zero()
	{
		MenuControllerScript mc = Menu(() => CryptoPlayerPrefs.SetInt("lives", 4));
		mc.restoredLivesSinceLastPlay = 2;
		// Adding 3 to 4 lives stops at 5 and clears the restored-lives count.
		mc.PlusLives(3);
		Assert.Equal(5, mc.lives);
		Assert.Equal(0, mc.restoredLivesSinceLastPlay);
		mc.lives = 0;
		// At 0 lives, MinusOneLife takes nothing, and the stored count still holds the 5 written
		// by PlusLives.
		mc.MinusOneLife();
		Assert.Equal(0, mc.lives);
		Assert.Equal(5, Pref("lives"));
		mc.lives = 5;
		// Lives given for a video pass the cap: 5 + 2 gives 7, shown as 2 extra.
		mc.IncentivizedLives(2);
		Assert.Equal(7, Pref("lives"));
		Assert.Equal("+extra\n2", mc.livesText.text);
	}

	[Fact]
	public void On_iOS_a_purchase_is_requested_at_most_once_in_three_seconds()
	{
		Menu(null, RuntimePlatform.IPhonePlayer);
		// On iOS the pearls product id differs, and a second press within three seconds requests
		// nothing. After the wait, a further press is requested again.
		session.Execute("press PlatformPurchasePearls1");
		session.Execute("press PlatformPurchasePearls1");
		Assert.Equal(1, Count("[store] PurchasePearlsiOS1: not paid, nothing credited"));
		session.Wait(3);
		session.Execute("press PlatformPurchasePearls1");
		Assert.Equal(2, Count("[store] PurchasePearlsiOS1: not paid, nothing credited"));
	}

	[Fact]
	public void A_quit_writes_the_prefs_so_a_reset_tutorial_shows_on_the_next_start()
	{
		Menu(() => CryptoPlayerPrefs.SetInt("sawTutorial", 1));
		// Exit writes the prefs. The second Menu call opens a new session on the same data folder,
		// reads sawTutorial 0 and so loads the tutorial.
		session.Execute("press ResetTutorial");
		session.Execute("press Exit");
		session.Wait(1.1f);
		Menu();
		session.Execute("press StartGame");
		session.Execute("press StartGame");
		session.Wait(1.1f);
		Assert.Contains("[level] load tutorialScene", Output);
	}

	[Fact]
	public void A_press_without_its_argument_calls_nothing_and_the_prefs_go_on_saving()
	{
		Menu();
		// SetFacebookID without its argument is skipped. MinusOneLife still takes a life and saves
		// the prefs file, where each key and its value share one tab-separated line.
		session.Execute("press SetFacebookID");
		session.Execute("press MinusOneLife");
		Assert.Contains("lives\t4", File.ReadAllLines(Path.Combine(data, "prefs.txt")));
	}
}
