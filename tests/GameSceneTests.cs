/*
 * Plays the game scene through the host session as a player would. Each test starts a seeded
 * session, lets the countdown pass, taps pearls, bonuses and the bomb at their screen positions,
 * then checks the controller's fields, the HUD texts and printed lines such as "[sound] chain".
 * Play, Triple and TripleUntil build on each other: Play opens the scene with an optional bought
 * boost, Triple taps one same-color triple and runs frames, and TripleUntil repeats Triple until a
 * wanted object appears. The accessors at the top look objects up afresh on every read, so they
 * follow scene reloads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameSceneTests : HostTest
{
	/// <summary>
	/// Gives null once no active controller exists, which the restart test relies on.
	/// </summary>
	GameControllerScript Controller { get { return Find<GameControllerScript>(); } }
	TimeBarScript TimeBar { get { return Find<TimeBarScript>(); } }
	string Score { get { return Find<ScoreHudScript>().scoreText.text; } }

	static TargetScript[] Pearls() { return FindAll<TargetScript>(); }

	/// <summary>
	/// The boost pref is set between New and Start so the scene reads it on load. The 2.7 s wait
	/// passes the countdown: at 2.2 s no pearls are shown yet, and by 2.7 s the first wave is laid.
	/// </summary>
	void Play(string boost = null)
	{
		New();
		if (boost != null) CryptoPlayerPrefs.SetInt(boost, 1);
		session.Start("gameScene");
		session.Wait(2.7f);
	}

	/// <summary>
	/// Taps three pearls of one color, then lets the next wave be laid out.
	/// </summary>
	void Triple()
	{
		// The color comes from whichever pearl is found first. ToArray fixes the three pearls
		// before tapping, because each tap changes what Pearls() returns.
		int color = Pearls()[0].color;
		foreach (TargetScript pearl in Pearls().Where(p => p.color == color).Take(3).ToArray())
			Tap(pearl);
		session.Frames(12);
	}

	T TripleUntil<T>() where T : Component
	{
		// The cap of 12 triples makes a component that never drops come back as null instead of
		// looping forever.
		for (int i = 0; i < 12 && Find<T>() == null; i++)
			Triple();
		return Find<T>();
	}

	[Fact]
	public void Countdown_shows_four_steps_then_the_first_wave_and_the_time_bar_start()
	{
		New().Start("gameScene");
		session.Wait(2.2f);
		Assert.Empty(Pearls());
		Assert.Equal(0, TimeBar.timePassed);
		session.Wait(0.5f);
		// Keeps only the countdown sprite lines and takes their last word, so the four steps must
		// have been printed in exactly this order.
		Assert.Equal(new[] { "3", "2", "1", "go" }, Output.Split('\n').Where(l => l.StartsWith("[sprite] countDownSprite")).Select(l => l.Split(' ').Last().Trim()));
		Assert.Equal(3, Pearls().Length);
		Assert.Single(Pearls().Select(p => p.color).Distinct());
		Assert.True(TimeBar.timePassed > 0);
		Assert.Null(GameObject.Find("CountDown"));
	}

	[Fact]
	public void A_same_color_triple_scores_levels_up_and_lays_out_the_next_wave()
	{
		Play();
		Triple();
		Assert.Equal("20", Score);
		Assert.Equal(2, Controller.level);
		Assert.Equal(6, Pearls().Length);
		Assert.Contains("[sound] chain", Output);
		Assert.Contains("[sprite] smallPearl2 shows", Output);
	}

	[Fact]
	public void A_wrong_color_resets_the_level_and_empties_and_refills_the_board()
	{
		Play();
		Triple();
		TargetScript[] wave = Pearls();
		Tap(wave[0]);
		// Places a pearl in the first free cell with the next color modulo 7, so it can never
		// match the wave; a wave of color 6 gets a pearl of color 0. Tapping it after one correct
		// tap is the wrong-color case.
		Controller.CreateTarget(System.Array.IndexOf(Controller.blockedPositions, 0), ((wave[0].color + 1) % 7).ToString());
		Tap(Pearls().Except(wave).Single());
		session.Frames(2);
		Assert.Equal(1, Controller.level);
		Assert.Contains("[sound] wrong", Output);
		Assert.Equal(3, Pearls().Length);
		Assert.Equal("35", Score);
	}

	[Fact]
	public void A_board_with_two_pearls_left_is_cleared_and_refilled()
	{
		Play();
		Triple();
		// Blasting four of the six pearls without counting them leaves two, which the board clears
		// and refills within three frames.
		foreach (TargetScript pearl in Pearls().Take(4).ToArray())
			pearl.BlastWithoutCounterIncrease();
		Assert.Equal(2, Pearls().Length);
		session.Frames(3);
		Assert.Equal(6, Pearls().Length);
	}

	[Fact]
	public void Eleven_quick_chains_drop_a_diamond_that_starts_diamond_mode()
	{
		Play();
		for (int i = 0; i < 11; i++)
			Triple();
		// After eleven quick chains the chain sound has reached pitch 1.50 and a diamond lies on
		// the board.
		Assert.Contains("[sound] chain at pitch 1.50", Output);
		ColorDiamondScript diamond = Find<ColorDiamondScript>();
		Assert.NotNull(diamond);
		Tap(diamond);
		session.Frames(2);
		ActiveTargetArrayScript board = Find<ActiveTargetArrayScript>();
		Assert.True(board.diamondAction);
		Assert.True(GameObject.Find("diamondBG").activeSelf);
		TargetScript[] shining = Pearls().Where(p => p.shining).ToArray();
		Assert.NotEmpty(shining);
		int color = shining[0].color;
		Assert.All(Pearls().Where(p => p.color == color), p => Assert.True(p.shining));
		int others = Pearls().Count(p => p.color != color);

		// Tapping a shining pearl removes only pearls of the diamond's color. The other colors
		// keep their count, and any pearl of that color still left is shining.
		Tap(shining[0]);
		Assert.Equal(others, Pearls().Count(p => p.color != color));
		Assert.DoesNotContain(Pearls(), p => p.color == color && !p.shining);
		Assert.Equal(1, board.diamondClickCounter);

		// Six seconds are enough for diamond mode to run out.
		session.Wait(6);
		Assert.False(board.diamondAction);
		Assert.False(Find<DiamondModeScript>().diamondBG.activeSelf);
		Assert.Contains("[sound] diamondActionOver", Output);
	}

	[Fact]
	public void A_bought_time_bonus_drops_and_gives_back_three_seconds()
	{
		Play("timeBonusActive");
		// Presetting the counter lets a single triple bring the bought time bonus onto the board.
		Controller.timeBonusCounter = 6;
		Triple();
		TimeBonusScript bonus = Find<TimeBonusScript>();
		Assert.NotNull(bonus);
		float before = TimeBar.timePassed;
		Tap(bonus);
		// The upper bound leaves 0.1 s for bar time that runs while the tap is handled.
		Assert.InRange(TimeBar.timePassed, before - 3, before - 2.9f);
		Assert.Contains("[sound] timeBonus", Output);
	}

	/// <summary>
	/// A bomb wave lays out one of the bomb patterns or its mirror image through the center (cell
	/// i as 34 - i); the bomb scores 5000, raises the level and blasts the pearls its rays hit.
	/// </summary>
	[Fact]
	public void A_bought_bomb_wave_is_a_pattern_or_its_mirror_and_the_bomb_blasts_its_rays()
	{
		Play("boltBonusActive");
		BombBonusScript bomb = TripleUntil<BombBonusScript>();
		Assert.NotNull(bomb);
		GameControllerScript controller = Controller;
		// Cells 0 to 34 of the seven-by-five board that the bomb wave marked as taken.
		int[] laid = Enumerable.Range(0, 35).Where(i => controller.blockedPositions[i] == 1).ToArray();
		Assert.Contains(controller.bombPatternArray.Take(6), pattern =>
		{
			// A pattern lists 35 comma-separated cells, with "-" for an empty one. The mirror
			// through the center maps cell i to 34 - i, so cells 0 and 34 swap and cell 17 stays
			// put.
			int[] cells = Enumerable.Range(0, 35).Where(i => pattern.Split(',')[i] != "-").ToArray();
			return cells.SequenceEqual(laid) || cells.Select(i => 34 - i).OrderBy(i => i).SequenceEqual(laid);
		});

		session.Wait(0.85f);
		Vector3 at = bomb.transform.position;
		// Pearls on the bomb's row or column, found by an equal x or y, are the ones the rays must
		// hit.
		var onRays = Pearls().Where(p => p.transform.position.x == at.x || p.transform.position.y == at.y)
			.Select(p => p.transform.position).ToArray();
		int score = Find<ScoreHudScript>().score, level = controller.level;
		Tap(bomb);
		Assert.Equal(score + 5000, Find<ScoreHudScript>().score);
		Assert.Equal(level + 1, controller.level);
		// Only explosions at z 444, the depth pearls are laid at, count as ray blasts.
		var blasts = FindAll<DespawnParticleScript>().Select(e => e.transform.position).Where(p => p.z == 444);
		Assert.Equal(onRays.OrderBy(p => p.x).ThenBy(p => p.y), blasts.OrderBy(p => p.x).ThenBy(p => p.y));
	}

	[Fact]
	public void The_time_bar_runs_out_into_game_over()
	{
		Play();
		// Sixty and a half seconds run the bar out, with six ticks sounding before game over.
		session.Wait(60.5f);
		Assert.Equal(6, Count("[sound] tickTock"));
		Assert.Contains("[animation] IntroScreen plays", Output);
		Assert.Contains("[sound] outro", Output);
		Assert.Equal("0", TimeBar.timeText.text);
		Assert.True(Controller.gameOver);
		Assert.NotNull(GameObject.Find("TimeUpText"));
		Assert.Equal(2, Count("[sound] targetLift"));
		int shots = Count("[sound] gun");
		// Once the game is over, a tap fires no gun sound.
		Tap(Pearls()[0]);
		Assert.Equal(shots, Count("[sound] gun"));
	}

	[Theory]
	[InlineData(10, true)]
	[InlineData(100000, false)]
	public void Game_over_stores_a_beaten_high_score_and_sends_it_as_an_event(int stored, bool beaten)
	{
		Play();
		// The stored high score is written after the scene starts. A stored 10 is beaten by one
		// triple and 100000 is not; the GameOver event is sent only when the score is beaten.
		CryptoPlayerPrefs.SetInt("highscore", stored);
		Triple();
		session.Wait(60);
		int score = Find<ScoreHudScript>().score;
		Assert.True(score > 10);
		Assert.Equal(beaten ? score : stored, CryptoPlayerPrefs.GetInt("highscore", -1));
		Assert.Equal(beaten ? 1 : 0, Count("[analytics] event hit GameOver/Score/New " + score));
	}

	[Fact]
	public void The_back_key_pauses_and_resumes_with_the_banner()
	{
		Play();
		session.Execute("back");
		// While paused, the time scale is 0 and the time bar is hidden, so Find returns null for
		// it. A tap blasts nothing.
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("[ads] banner shown", Output);
		Assert.NotNull(GameObject.Find("PauseScreen"));
		Assert.Null(GameObject.Find("TimeBar"));
		Tap(Pearls()[0]);
		Assert.Equal(3, Pearls().Length);
		// The hidden bar is reached through the controller's reference, because Find only sees
		// active objects.
		float paused = Find<GameControllerScript>().timeBarGO.GetComponent<TimeBarScript>().timePassed;
		session.Wait(2);
		session.Execute("back");
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("[ads] banner removed", Output);
		// Two paused seconds leave the bar within two decimals of where it stopped. After two more
		// unpaused seconds its text reads 58.
		Assert.Equal(paused, TimeBar.timePassed, 2);
		session.Wait(2);
		Assert.Equal("58", TimeBar.timeText.text);
	}

	[Fact]
	public void Restart_from_pause_loads_the_menu_at_normal_speed()
	{
		Play();
		session.Execute("back");
		session.Execute("press Restart");
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("[ads] banner removed", Output);
		Assert.Null(Controller);
		Assert.NotNull(Find<MenuControllerScript>());
	}

	[Fact]
	public void Cells_are_placed_on_a_seven_by_five_grid()
	{
		New().Start("gameScene");
		GameControllerScript controller = Controller;
		controller.CreateTarget(0, "3");
		controller.CreateTarget(17, "3");
		controller.CreateTarget(34, "3");
		// Cell i lies at x = -336 + 112 * (i % 7) and y = 279 - 112 * (i / 7). Cell 17 is row 2,
		// column 3, giving (0, 55); cell 34 is row 4, column 6, giving (336, -169).
		Assert.Equal(new[] { new Vector3(-336, 279, 444), new Vector3(0, 55, 444), new Vector3(336, -169, 444) }, Pearls().Select(p => p.transform.position));
	}

	[Fact]
	public void The_level_stops_rising_at_eleven()
	{
		Play();
		GameControllerScript controller = Controller;
		// With the level at 11, three Chain calls leave it at 11 and put the chain count back at
		// 0.
		controller.level = 11;
		controller.chain = 10;
		controller.lastColorPopped = 999;
		for (int i = 0; i < 3; i++)
			controller.Chain(2);
		Assert.Equal(11, controller.level);
		Assert.Equal(0, controller.chain);
	}

	[Fact]
	public void The_chain_streak_ends_when_the_chain_window_passes()
	{
		Play();
		Triple();
		Assert.Equal(1, Controller.chainKeeper);
		// The streak still holds 0.9 s after the triple and is gone by 1.2 s.
		session.Wait(0.9f);
		Assert.Equal(1, Controller.chainKeeper);
		session.Wait(0.3f);
		Assert.Equal(0, Controller.chainKeeper);
	}
}
