/*
 * Plays the sample levels through taps on screen points, as a player would, and checks the trains,
 * cars, stops, switches and result screens. Each test starts a level from a fresh game through
 * Start, taps READY through Ready, then runs frames with Game.RunUntil until the asserted state is
 * reached or its time runs out. Taps reach the game's objects by projecting their world position
 * through the main camera. Results are read from the game's static state, from the components of
 * named objects and from the texts and textures the last frame drew.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The levels, played on the Player's sample levels (see examples/Player/Levels.cs) as a player would:
// taps on screen points, through the camera, on the game's own objects.
public class LevelTests
{
	/// <summary>
	/// Starts a level by its number, as level_city_01 to level_city_04, with a given coin balance.
	/// The store is switched off, and the same count is written to the Tapjoy balance and to the
	/// coins manager, so both hold it when the ready screen is drawn.
	/// </summary>
	static void Start(int level, int coins = 0)
	{
		Game.Start("level_city_" + level.ToString("00"));
		InAppPayments.is_enabled = false;
		FrameLoop.Frame();
		TapjoyPlugin.balance = coins;
		LevelSelection.coins_manager.num_points = coins;
		FrameLoop.Frame();
	}

	/// <summary>
	/// Taps READY, then runs 0.6 seconds of frames: a condition that never holds makes RunUntil run
	/// the whole time, 18 frames at 30 a second.
	/// </summary>
	static void Ready()
	{
		Program.Click(400, 300);
		Game.RunUntil(() => false, 0.6f);
	}

	static GameObject Get(string name) { return GameObject.Find(name); }

	static TrainMovement Train(string name) { return Get(name).GetComponent<TrainMovement>(); }

	/// <summary>
	/// Unity's screen points count y from the bottom, while Program.Click counts it from the top
	/// like the GUI, so y is flipped.
	/// </summary>
	static void Tap(string name)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(Get(name).transform.position);
		Program.Click(p.x, Screen.height - p.y);
	}

	static void TapLabel(string text) { Game.Click(GUI.drawn.First(e => e.text == text).rect); }

	/// <summary>
	/// True when the object's hilight_plane child is enabled with exactly this colour: green marks
	/// an accepted tap, red a refused one.
	/// </summary>
	static bool Glows(string owner, Color c)
	{
		Renderer r = Get(owner).transform.Find("hilight_plane").GetComponent<Renderer>();
		return r.enabled && r.material.color == c;
	}

	[Fact]
	public void Ready_screen_shows_the_level_and_targets_and_power_ups_are_bought_with_coins_before_a_tap_starts()
	{
		// With 2000 coins, the ready screen lists the power-ups with their prices, and time stays
		// stopped at timeScale 0 until READY is tapped.
		Start(3, 2000);
		Assert.True(Game.Shows("READY?") && Game.Shows("Level 3") && Game.Shows("Slow trains: 1,000"));
		Assert.Equal(0f, Time.timeScale);
		// Buying the 1,500 power-up removes train_0 at once, and the balance reaches 2000 - 1500 =
		// 500 within a second.
		TapLabel("Remove ghost trains: 1,500");
		Assert.False(Get("train_0") != null);
		Assert.True(Game.RunUntil(() => LevelSelection.coins_manager.GetPoints() == 500, 1));
		// WorldUpdater.state is 0 on the ready screen and 1 once the level runs, when the pause
		// button and the level number are drawn.
		Assert.Equal(0, WorldUpdater.state);
		Ready();
		Assert.Equal(1, WorldUpdater.state);
		Assert.True(Game.Shows("Buttons/pause") && Game.Shows("3"));
	}

	[Fact]
	public void Trains_follow_straights_a_bifurcation_a_curve_a_ramp_down_and_back_and_a_crossing()
	{
		Start(4);
		Ready();
		// Level 4 needs one tap on its Railway_2x2 piece, after which both trains must arrive
		// without derailing.
		Tap("Railway_2x2");
		float lowest = 99;
		TrainMovement red = Train("train_1"), blue = Train("train_2");
		// The lowest height of the red train is tracked each frame, so that the ramp down can be
		// checked after it has climbed back.
		Assert.True(Game.RunUntil(() => { lowest = Mathf.Min(lowest, red.transform.position.y); return red.finalizado; }, 20));
		Assert.True(red.finalizado_ok && blue.finalizado_ok && red.descarrilado == 0 && blue.descarrilado == 0);
		// The ramp takes the train down to between -8 and -5, and the trip ends with the train
		// between z 47.5 and 52.5.
		Assert.InRange(lowest, -8, -5);
		Assert.InRange(red.transform.position.z, 47.5f, 52.5f);
		Assert.Equal(0, FrameLoop.Errors);
	}

	[Fact]
	public void A_tap_on_the_switch_sends_the_train_to_its_own_destination_without_it_the_wrong_one_fails()
	{
		// First run: no tap, so the train goes the wrong way and the level ends in TRY AGAIN.
		Start(1);
		Ready();
		Assert.True(Game.RunUntil(() => WorldUpdater.finished, 20));
		Assert.True(Train("train_1").finalizado && !Train("train_1").finalizado_ok && Game.Shows("TRY AGAIN"));

		Start(1);
		Ready();
		// Second run: one tap on the switch counts as one click, plays the lever animation and
		// lights the switch green.
		Tap("bifurcation");
		Assert.Equal(1, WorldUpdater.num_clicks);
		Assert.True(Get("lever").animation.IsPlaying("lever_01") && Glows("bifurcation", Color.green));
		Assert.True(Game.RunUntil(() => WorldUpdater.finished, 20));
		// The train then arrives at its own destination, past z 15, and the level is complete.
		Assert.True(Train("train_1").finalizado_ok && Train("train_1").transform.position.z > 15 && Game.Shows("LEVEL COMPLETE"));
	}

	[Fact]
	public void Harmless_mistakes_are_refused_and_not_counted()
	{
		Start(1);
		Ready();
		// Once the train is past x 8.5 the switch is refused: the lever tap lights red and is not
		// counted.
		Assert.True(Game.RunUntil(() => Train("train_1").transform.position.x < 8.5f, 10));
		Tap("lever");
		Assert.True(Glows("bifurcation", Color.red));
		Assert.Equal(0, WorldUpdater.num_clicks);
		// A later tap, past x -1, is refused as well, and the train still runs on to the end of
		// the line, past x -10.
		Assert.True(Game.RunUntil(() => Train("train_1").transform.position.x < -1, 10));
		Tap("lever");
		Assert.Equal(0, WorldUpdater.num_clicks);
		Assert.True(Game.RunUntil(() => WorldUpdater.finished, 20));
		Assert.True(Train("train_1").transform.position.x < -10);

		// Level 2 with 500 coins: a 1,000 power-up can't be paid, so the store opens and the
		// balance stays 500.
		Start(2, 500);
		TapLabel("Slow trains: 1,000");
		Assert.True(InAppPayments.is_enabled);
		Assert.Equal(500, LevelSelection.coins_manager.GetPoints());
		// The store is closed by hand so that the level can start.
		InAppPayments.is_enabled = false;
		Ready();
		// With no train waiting, taps on the station and the bank light red and are not counted.
		Tap("station");
		Tap("bank");
		Assert.True(Glows("station", Color.red) && Glows("bank", Color.red));
		Assert.Equal(0, WorldUpdater.num_clicks);
	}

	[Fact]
	public void The_train_stops_at_the_station_and_the_bank_without_ending_its_trip_and_goes_on_after_a_tap()
	{
		Start(2);
		Ready();
		TrainMovement train = Train("train_1");
		Animation coin = Get("coin").animation;
		// The train stops at the station, at x past -30, without ending its trip.
		Assert.True(Game.RunUntil(() => train.vel_act == 0 && train.transform.position.x > -30, 10));
		// Passengers board one by one, at most 2.5 seconds apart, and the second is shown on the
		// passenger counter.
		Assert.True(Game.RunUntil(() => WorldUpdater.passengers_earned[0] == 1, 2.5f));
		Assert.True(Get("char_humbert").activeInHierarchy);
		Assert.True(Game.RunUntil(() => WorldUpdater.passengers_earned[0] == 2, 2.5f));
		Assert.True(Game.Shows("Textures/passenger0_in"));
		// Three more seconds of waiting show that the train stays at the station until it is
		// tapped.
		Game.RunUntil(() => false, 3);
		Assert.False(train.finalizado || WorldUpdater.finished);
		Tap("station");
		// After the tap it stops again at the bank, past x -5, where the coin animation plays.
		Assert.True(Game.RunUntil(() => train.vel_act == 0 && train.transform.position.x > -5, 10));
		Assert.True(Game.RunUntil(() => coin.isPlaying, 2));
		// Gold counts up to 250 within 55 seconds; one more second checks that it stops at exactly
		// 250.
		Assert.True(Game.RunUntil(() => WorldUpdater.gold_earned >= 250, 55));
		Game.RunUntil(() => false, 1);
		Assert.Equal(250f, WorldUpdater.gold_earned);
		Assert.False(train.finalizado || WorldUpdater.finished);
		Tap("bank");
		Assert.True(Game.RunUntil(() => WorldUpdater.finished, 10));
		Assert.True(train.finalizado_ok && Game.Shows("LEVEL COMPLETE"));
		// Two taps, the station and the bank, are counted, and the level is complete.
		Assert.Equal(2, WorldUpdater.num_clicks);
	}

	[Fact]
	public void The_barrier_stops_the_cars_for_five_seconds_cars_slow_behind_others_and_crash_into_slow_ones()
	{
		Start(3);
		Ready();
		CarMovement a = Get("car_A").GetComponent<CarMovement>(), b = Get("car_B").GetComponent<CarMovement>();
		// The barrier is lowered after 2.5 seconds, before the cars reach it.
		Game.RunUntil(() => false, 2.5f);
		Tap("barrier");
		Assert.True(Get("barrier").transform.Find("dummy_01/barrier").animation.IsPlaying("barrier_down"));
		// Both cars stop within 3 seconds, car A before z -5, and neither crashes.
		Assert.True(Game.RunUntil(() => a.vel_act == 0 && b.vel_act == 0, 3));
		Assert.True(a.transform.position.z < -5 && a.descarrilado == 0 && b.descarrilado == 0);
		// A second tap while the barrier is down is refused and lights it red.
		Tap("barrier");
		Assert.True(Glows("barrier", Color.red));
		// The barrier lifts on its own: car A moves again within 5 seconds.
		Assert.True(Game.RunUntil(() => a.vel_act > 0, 5));
		Assert.True(Game.RunUntil(() => WorldUpdater.finished, 10));
		Assert.True(Game.Shows("LEVEL COMPLETE"));
		// Car D crashes into the slow car C, so both end with descarrilado 1, while car B only
		// slowed behind car A.
		Assert.True(Game.RunUntil(() => Get("car_D").GetComponent<CarMovement>().descarrilado == 1, 5));
		Assert.Equal(1, Get("car_C").GetComponent<CarMovement>().descarrilado);
		Assert.Equal(0, b.descarrilado);
	}

	[Fact]
	public void Crossing_trains_collide_blow_the_cows_away_and_shake_the_camera_and_a_train_hits_a_car()
	{
		// Level 4 without its tap: the trains meet at the crossing and both crash.
		Start(4);
		Ready();
		// The crash turns on position noise on the main camera, throws every cow tagged cow with
		// gravity and speed, and ends in TRY AGAIN within 4 seconds.
		Assert.True(Game.RunUntil(() => Get("Main Camera").GetComponent<NoiseMovement>().useNoiseInPosition, 10));
		Assert.True(Train("train_1").descarrilado == 1 && Train("train_2").descarrilado == 1);
		Assert.All(GameObject.FindGameObjectsWithTag("cow"), c => Assert.True(c.rigidbody.useGravity && c.rigidbody.velocity.magnitude > 0));
		Assert.True(Game.RunUntil(() => WorldUpdater.finished, 4));
		Assert.True(Game.Shows("TRY AGAIN"));

		// Level 3 without the barrier: train_1 hits car_A and both crash.
		Start(3);
		Ready();
		Assert.True(Game.RunUntil(() => WorldUpdater.finished, 15));
		Assert.True(Train("train_1").descarrilado == 1 && Get("car_A").GetComponent<CarMovement>().descarrilado == 1);
	}

	[Fact]
	public void A_win_gives_stars_from_the_clicks_saves_them_and_awards_coins_then_next_loads_the_next_level()
	{
		Start(1);
		Ready();
		// One switch tap plus two lever taps 1.1 seconds apart make 3 clicks.
		Tap("bifurcation");
		for (int i = 0; i < 2; i++)
		{
			Game.RunUntil(() => false, 1.1f);
			Tap("lever");
		}
		Assert.Equal(3, WorldUpdater.num_clicks);
		Assert.True(Game.RunUntil(() => WorldUpdater.finished, 20));
		// Four seconds are left for the result screen to draw its stars.
		Game.RunUntil(() => false, 4);
		// With 3 clicks the result shows one large star, more than 70 wide.
		Assert.Equal(1, GUI.drawn.Count(e => e.texture == "Buttons/star" && e.rect.width > 70));
		// The level is saved as 2 under LevelComplete_0_1 with 0 under Cookies_0_1, and the coins
		// awarded are one STAR_LEVEL_AWARD.
		Assert.Equal(2, PlayerPrefs.GetInt("LevelComplete_0_1"));
		Assert.Equal(0, PlayerPrefs.GetInt("Cookies_0_1", -1));
		Assert.Equal(1 * LevelSelection.STAR_LEVEL_AWARD, LevelSelection.coins_manager.GetPoints());
		Game.Click(Game.Button("Buttons/next"));
		Assert.Equal("level_city_02", Application.loadedLevelName);
	}

	[Fact]
	public void Try_again_shows_its_cause_and_pause_resume_restart_skip_and_back_to_levels_work()
	{
		Start(2);
		Ready();
		Game.RunUntil(() => false, 1);
		Game.Click(Game.Button("Buttons/pause"));
		FrameLoop.Frame();
		// Pause stops time at timeScale 0, and play sets it back to 1.
		Assert.True(Game.Shows("PAUSED") && Time.timeScale == 0);
		Game.Click(Game.Button("Buttons/play"));
		Assert.Equal(1f, Time.timeScale);
		// Escape held in two frames in a row pauses the level again without leaving it.
		Input.HoldKey(KeyCode.Escape);
		FrameLoop.Frame();
		Input.HoldKey(KeyCode.Escape);
		FrameLoop.Frame();
		Assert.True(Game.Shows("PAUSED") && Application.loadedLevelName == "level_city_02");
		Game.Click(Game.Button("Buttons/play"));
		// The train is sent on from each stop too early for enough money, so the level ends in TRY
		// AGAIN with the money cause.
		foreach (string stop in new[] { "station", "bank" })
		{
			Assert.True(Game.RunUntil(() => Train("train_1").vel_act == 0, 10));
			Tap(stop);
			Game.RunUntil(() => false, 0.5f);
		}
		Assert.True(Game.RunUntil(() => WorldUpdater.finished, 20));
		Assert.True(Game.Shows("TRY AGAIN") && Game.Shows("The trains did not collect enough money."));
		// Reload starts the same level again at its ready screen.
		Game.Click(Game.Button("Buttons/reload"));
		Assert.Equal("level_city_02", Application.loadedLevelName);
		Assert.True(Game.RunUntil(() => Game.Shows("READY?"), 1));
		Ready();
		Game.Click(Game.Button("Buttons/pause"));
		FrameLoop.Frame();
		// From the pause screen, back to levels loads the menu scene, intro_level.
		Game.Click(Game.Button("Buttons/backlevels"));
		Assert.Equal("intro_level", Application.loadedLevelName);

		Start(1);
		Ready();
		Assert.True(Game.RunUntil(() => WorldUpdater.finished, 20));
		// Skip after a loss saves level 1 as 1, leaves 2 skips and loads the next level.
		Game.Click(Game.Button("Buttons/skip"));
		Assert.Equal(1, PlayerPrefs.GetInt("LevelComplete_0_1"));
		Assert.Equal(2, PlayerPrefs.GetInt("NumberSkipsLeft"));
		Assert.Equal("level_city_02", Application.loadedLevelName);
	}

	[Fact]
	public void The_tutorial_text_and_picture_show_on_the_ready_screen_and_the_switch_arrow_and_box_fade_away()
	{
		Start(1);
		// The ready screen of level 1 shows the tutorial text and its picture.
		Assert.True(Game.Shows("Take each train to the station of its colour.") && Game.Shows("tutorial_1"));
		Ready();
		// Once the level runs, the switch hint appears within 2 seconds, with its arrow.
		Assert.True(Game.RunUntil(() => Game.Shows("Tap the switch to change the way of the train."), 2));
		Assert.True(Game.Shows("Textures/flecha"));
		// The tutorial box goes away on its own within 6 seconds, and after that a tap on the
		// switch hides the arrow within 0.1 seconds, 3 frames.
		Assert.True(Game.RunUntil(() => !WorldUpdater.tutorial_on, 6));
		Tap("bifurcation");
		Assert.True(Game.RunUntil(() => !Game.Shows("Textures/flecha"), 0.1f));
	}

	[Fact]
	public void The_bird_follows_the_train_the_river_scrolls_the_bell_rings_and_the_horn_sounds_before_the_crash()
	{
		Start(4);
		Transform bird = Get("bird").transform, train = Get("train_1").transform;
		// The object named watcher is removed, and the one-shot sound list is cleared so that only
		// sounds played after READY are counted.
		Object.Destroy(Get("watcher"));
		AudioSource.oneShots.Clear();
		Ready();
		// The crossing bell rings within 5 seconds, and the horn plays within 5 more, before any
		// train has crashed.
		Assert.True(Game.RunUntil(() => Get("bell").audio.isPlaying, 5));
		Assert.True(Game.RunUntil(() => AudioSource.oneShots.Contains("Audio/pito"), 5));
		Assert.Equal(0, Train("train_1").descarrilado);
		Vector3 from = bird.position;
		// In 2 seconds the bird moves more than 3 units, towards the train's position, and the
		// river's texture has scrolled along x.
		Game.RunUntil(() => false, 2);
		Assert.True((bird.position - from).magnitude > 3 && Vector3.Dot(bird.position - from, train.position - from) > 0);
		Assert.True(Get("river").renderer.material.GetTextureOffset("_MainTex").x > 0);
	}
}
