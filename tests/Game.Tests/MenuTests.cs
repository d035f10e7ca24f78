/*
 * Tests the main menu, the eras and level selection, the store, the credits and the level-to-level
 * moves, all as the Player builds the intro_level scene. Each test starts with ToMenu, ToEras or
 * ToLevels, which click through the screens from a fresh start and can set preferences through
 * setup after the reset. Taps go to the buttons the last frame drew, and results are read from the
 * drawn GUI, PlayerPrefs, the game's statics and the console lines that calls write. The store
 * tests steer purchases, restores and prices through the test hooks of mobileIntegration.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu, through MainMenu and InAppPayments as the Player builds scene intro_level.
public class MenuTests
{
	/// <summary>
	/// Runs 5 seconds past the splash. setup runs after the reset and before the scene loads, so
	/// preferences it sets survive the reset.
	/// </summary>
	static void ToMenu(Action setup = null)
	{
		Game.Start("intro_level", setup);
		FrameLoop.Run(5);
	}

	static void ToEras(Action setup = null)
	{
		ToMenu(setup);
		Game.Click(Game.Button("Buttons/playbg"));
		FrameLoop.Run(1);
	}

	// The level selection of an era, from the eras screen (the eras are drawn in the order of LevelSelection.LevelButton).
	static void ToLevels(int era, Action setup = null)
	{
		ToEras(setup);
		// Era 0 is the button Worlds/w1, era 1 is Worlds/w2, and so on.
		Game.Click(Game.Button("Worlds/w" + (era + 1)));
		FrameLoop.Run(1);
	}

	static Rect[] LevelButtons()
	{
		// The level buttons in the order they were drawn; tests pick a level by its index.
		return GUI.drawn.Where(e => e.kind == "button" && e.texture != null && e.texture.StartsWith("Buttons/levelb")).Select(e => e.rect).ToArray();
	}

	static string Output(Action a)
	{
		TextWriter saved = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		// Captures what the action writes to the console, and puts the old writer back even when
		// the action throws.
		try { a(); } finally { Console.SetOut(saved); }
		return w.ToString();
	}

	static void AwardCoins(int n)
	{
		LevelSelection.coins_manager.AwardPoints(n);
		// Runs 0.2 seconds, 6 frames, after the award, before the new balance is read.
		FrameLoop.Run(0.2f);
	}

	[Fact]
	public void The_splash_fades_into_the_main_menu()
	{
		Game.Start("intro_level");
		// The splash is drawn on the first frames, before the menu; after 5 seconds the menu has
		// every button and a balance of 0, and the splash is gone.
		Assert.True(Game.Shows("Textures/renmetra"));
		Assert.False(Game.Shows("PLAY"));
		FrameLoop.Run(5);
		foreach (string shown in new[] { "Buttons/playbg", "PLAY", "Buttons/facebook", "Buttons/twitter", "Buttons/unmute", "Buttons/info", "Buttons/gold_coins", "0", "BUY" })
			Assert.True(Game.Shows(shown), shown);
		Assert.False(Game.Shows("Textures/renmetra"));
	}

	[Fact]
	public void Mute_silences_the_menu_and_the_levels_and_films_started_later()
	{
		ToMenu();
		// Mute saves GameAudio as 0 and pauses the audio listener at volume 0.
		Game.Click(Game.Button("Buttons/unmute"));
		Assert.Equal(0, PlayerPrefs.GetInt("GameAudio", 1));
		Assert.True(AudioListener.pause);
		Assert.Equal(0, AudioListener.volume);
		FrameLoop.Frame();
		Assert.True(Game.Shows("Buttons/mute"));

		// The pause is cleared by hand before each scene load, so the assert shows that the intro
		// film and the level pause it again from the saved setting.
		AudioListener.pause = false;
		Application.LoadLevel("level_city_02_intro");
		FrameLoop.Run(0.2f);
		Assert.True(AudioListener.pause);
		AudioListener.pause = false;
		Application.LoadLevel("level_city_02");
		FrameLoop.Run(0.2f);
		Assert.True(AudioListener.pause);

		Application.LoadLevel("intro_level");
		FrameLoop.Run(1);
		// Unmute saves GameAudio as 1 and lifts the pause.
		Game.Click(Game.Button("Buttons/mute"));
		Assert.Equal(1, PlayerPrefs.GetInt("GameAudio", 0));
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void Facebook_and_twitter_open_their_pages()
	{
		ToMenu();
		string opened = Output(() =>
		{
			// Each button writes an OpenURL line with its page to the console.
			Game.Click(Game.Button("Buttons/facebook"));
			Game.Click(Game.Button("Buttons/twitter"));
		});
		Assert.Contains("OpenURL https://www.facebook.com/examplegame", opened);
		Assert.Contains("OpenURL https://twitter.com/examplegame", opened);
	}

	[Fact]
	public void Play_shows_the_four_eras_and_an_era_after_an_incomplete_one_gives_its_alert()
	{
		ToEras();
		foreach (string era in new[] { "City", "Cusco", "Desert", "Jungle" }) Assert.True(Game.Shows(era), era);
		// Three of the four eras are drawn with a lock.
		Assert.Equal(3, GUI.drawn.Count(e => e.texture == "Buttons/candau"));

		// Era 2 after an incomplete era 1 shows an alert, which next dismisses.
		Game.Click(Game.Button("Worlds/w2"));
		FrameLoop.Frame();
		Assert.True(Game.Shows(LocaleManager.getLiteral("YOU_MUST_COMPLETE_ERA")));
		Game.Click(Game.Button("Buttons/next"));
		FrameLoop.Frame();
		Assert.False(Game.Shows(LocaleManager.getLiteral("YOU_MUST_COMPLETE_ERA")));

		// Once LevelComplete_0_10 is saved, era 2 shows its UNLOCK offer instead of the alert.
		PlayerPrefs.SetInt("LevelComplete_0_10", 2);
		Game.Click(Game.Button("Worlds/w2"));
		FrameLoop.Run(1);
		Assert.True(Game.Shows("UNLOCK"));
	}

	[Fact]
	public void Levels_show_their_stars_refuse_a_level_needing_more_and_load_a_playable_one()
	{
		ToLevels(0, () =>
		{
			// Levels 1 to 4 are saved as 2, then level 1 as 4; the stars drawn above y 250 must
			// number 3 + 1 + 1 + 1 + 1 = 7.
			for (int n = 1; n <= 4; n++) PlayerPrefs.SetInt("LevelComplete_0_" + n, 2);
			PlayerPrefs.SetInt("LevelComplete_0_1", 4);
		});
		Assert.Equal(3 + 1 + 1 + 1 + 1, GUI.drawn.Count(e => e.texture == "Buttons/star" && e.rect.y < 250));

		// The fifth level needs 8 stars, so it shows the not-enough-stars alert.
		Game.Click(LevelButtons()[4]);
		FrameLoop.Frame();
		Assert.True(Game.Shows(LocaleManager.getLiteral("NOT_ENOUGH_STARS", "stars", "8")));
		Game.Click(Game.Button("Buttons/next"));

		// The second level loads straight away, while the first loads its intro film first.
		Game.Click(LevelButtons()[1]);
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "level_city_02", 2));
		Application.LoadLevel("intro_level");
		FrameLoop.Run(1);
		Game.Click(LevelButtons()[0]);
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "level_city_01_intro", 2));
	}

	[Fact]
	public void Lite_era_lock_opens_with_coins_after_a_confirm_and_stays_open_after_a_restart()
	{
		ToLevels(0);
		// The seventh level is locked in this version and asks for 5000 coins when there are none.
		Game.Click(LevelButtons()[6]);
		FrameLoop.Run(1);
		Assert.True(Game.Shows(LocaleManager.getLiteral("YOU_NEED_COINS", "coins", "5000")));
		Game.Click(Game.Button("Buttons/back"));
		FrameLoop.Run(1);

		// With 6000 coins, the same tap asks to confirm paying 5000, and play leaves 6000 - 5000 =
		// 1000.
		AwardCoins(6000);
		Game.Click(LevelButtons()[6]);
		FrameLoop.Frame();
		Assert.True(Game.Shows(LocaleManager.getLiteral("UNLOCK_ERA_COINS", new object[] { "coins", "6000", "price", "5000" })));
		Game.Click(Game.Button("Buttons/play"));
		FrameLoop.Run(0.5f);
		Assert.Equal(1000, LevelSelection.coins_manager.GetPoints());
		Assert.False(Game.Shows("UNLOCK"));

		// The saved era key is carried into a fresh start by setup, since Reset deletes all
		// preferences; the era stays open and no level button is drawn faded below 0.7 alpha.
		string saved = PlayerPrefs.GetString("TJWorld0");
		ToLevels(0, () => PlayerPrefs.SetString("TJWorld0", saved));
		Assert.False(Game.Shows("UNLOCK"));
		Assert.DoesNotContain(GUI.drawn, e => e.kind == "button" && e.texture == "Buttons/levelblockbg" && e.alpha < 0.7f);
	}

	[Fact]
	public void The_buy_coins_screen_opens_the_store_and_requests_the_eras_purchase()
	{
		ToLevels(0);
		// The you_win button opens the buy screen, which shows the stars held, 0, and the unlock
		// text.
		Game.Click(Game.Button("Buttons/you_win"));
		FrameLoop.Run(1);
		Assert.True(Game.Shows(LocaleManager.getLiteral("YOU_HAVE_STARS", "stars", "0")));
		Assert.True(Game.Shows(LocaleManager.getLiteral("UNLOCK_GOOGLE_PLAY")));

		// get_free opens the store; it is closed again by hand.
		Game.Click(Game.Button("Buttons/get_free"));
		Assert.True(InAppPayments.is_enabled);
		InAppPayments.is_enabled = false;
		FrameLoop.Frame();

		// The last you_win button drawn asks for the era purchase, logged by the purchase call.
		string asked = Output(() => Game.Click(GUI.drawn.Last(e => e.texture == "Buttons/you_win").rect));
		Assert.Contains("purchase unlock_era_city", asked);
		// The purchase answer is still its first value, 2, cancelled, so the era stays locked and
		// UNLOCK is still shown.
		FrameLoop.Run(2);
		Assert.True(Game.Shows("UNLOCK"));
		Assert.False(InAppPayments.unlocked_eras[0]);
	}

	[Fact]
	public void The_store_sells_only_what_is_paid_for()
	{
		ToMenu();
		// The nivell button opens the store with three coin packs and a price of 0.89 EUR.
		Game.Click(Game.Button("Buttons/nivell"));
		Assert.True(InAppPayments.is_enabled);
		FrameLoop.Frame();
		Assert.Equal(3, GUI.drawn.Count(e => e.texture != null && e.texture.StartsWith("Textures/coins_")));
		Assert.True(Game.Shows("0.89 EUR"));

		// A purchase with the first answer, cancelled, adds no coins and leaves the store open.
		Game.Click(GUI.drawn.First(e => e.texture == "Buttons/nivell").rect);
		FrameLoop.Run(2);
		Assert.Equal(0, LevelSelection.coins_manager.GetPoints());
		Assert.True(InAppPayments.is_enabled);

		// With an answer of 0, paid, the same pack adds 10000 coins.
		mobileIntegration.purchaseAnswer = 0;
		Game.Click(GUI.drawn.First(e => e.texture == "Buttons/nivell").rect);
		FrameLoop.Run(2);
		Assert.Equal(10000, LevelSelection.coins_manager.GetPoints());

		// get_free shows the offers, and back closes the store.
		Assert.Contains("ShowOffers", Output(() => Game.Click(Game.Button("Buttons/get_free"))));
		Game.Click(Game.Button("Buttons/back"));
		Assert.False(InAppPayments.is_enabled);
	}

	[Fact]
	public void The_store_restores_an_era_and_shows_the_stores_prices()
	{
		Game.Reset();
		// The restore and the price list are set before the menu loads, so the store reads them
		// when it starts.
		mobileIntegration.restoredProducts = "[\"unlock_era_cusco\"]";
		mobileIntegration.prices = "{\"coins_10000\":\"0,99 €\",\"coins_50000\":\"3,99 €\"}";
		Application.LoadLevel("intro_level");
		FrameLoop.Run(2);
		// The restored era, Cusco at index 1, is unlocked and saved under TJWorld1, and City at
		// index 0 stays locked.
		Assert.True(InAppPayments.unlocked_eras[1]);
		Assert.False(InAppPayments.unlocked_eras[0]);
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("TJWorld1"));

		InAppPayments.is_enabled = true;
		FrameLoop.Frame();
		// Prices from the store are shown with € written as EUR, and a pack missing from the list
		// keeps its price of 0.89 EUR.
		Assert.True(Game.Shows("0,99 EUR"));
		Assert.True(Game.Shows("0.89 EUR"));
		Assert.True(Game.Shows("3,99 EUR"));
	}

	[Fact]
	public void Credits_play_music_and_animate_the_titles_until_back()
	{
		ToMenu();
		// The credits start the music on the main camera at once, and the clip is checked by name
		// after a second.
		Game.Click(Game.Button("Buttons/info"));
		AudioSource music = GameObject.Find("Main Camera").audio;
		Assert.True(music.isPlaying);
		FrameLoop.Run(1);
		Assert.Equal("Audio/Music/Te voy a esperar", music.clip.name);
		Assert.True(Game.Shows("A Renmetra production"));
		// The titles move on to Production within 8 seconds.
		Assert.True(Game.RunUntil(() => Game.Shows("Production"), 8));
		Assert.True(Game.Shows("Oriol Fabra & Ramon Ezquerra"));

		// Back returns to the main menu.
		Game.Click(Game.Button("Buttons/back"));
		FrameLoop.Run(1);
		Assert.True(Game.Shows("PLAY"));
	}

	[Fact]
	public void The_android_back_key_steps_back_and_asks_before_leaving()
	{
		ToLevels(0);
		Game.Click(Game.Button("Buttons/nivell"));
		// From the store on the levels screen, Escape closes the store.
		Input.HoldKey(KeyCode.Escape);
		FrameLoop.Frame();
		Assert.False(InAppPayments.is_enabled);

		// Each further Escape, 1.1 seconds apart, steps back one screen: the eras without the
		// unlock offer, then the main menu.
		FrameLoop.Run(1.1f);
		Input.HoldKey(KeyCode.Escape);
		FrameLoop.Run(1.1f);
		Assert.True(Game.Shows("Worlds/w1"));
		Assert.False(Game.Shows("UNLOCK"));
		Input.HoldKey(KeyCode.Escape);
		FrameLoop.Run(1.1f);
		Assert.True(Game.Shows("PLAY"));

		// Escape on the main menu asks before leaving, and no keeps the game running.
		Input.HoldKey(KeyCode.Escape);
		FrameLoop.Frame();
		Assert.True(Game.Shows(LocaleManager.getLiteral("LEAVE_GAME")));
		Game.Click(Game.Button("Buttons/no"));
		FrameLoop.Frame();
		Assert.False(FrameLoop.QuitRequested);
		// A second Escape in the very next frame doesn't quit; after a frame without the key,
		// Escape quits.
		Input.HoldKey(KeyCode.Escape);
		FrameLoop.Frame();
		Input.HoldKey(KeyCode.Escape);
		FrameLoop.Frame();
		Assert.False(FrameLoop.QuitRequested);
		FrameLoop.Frame();
		Input.HoldKey(KeyCode.Escape);
		FrameLoop.Frame();
		Assert.True(FrameLoop.QuitRequested);
	}

	[Fact]
	public void A_promotion_banner_shows_its_offer_and_play_opens_it()
	{
		Game.Reset();
		// The banner is offered on a second run, NumExecutions 2, and GetCrossPromotion copies the
		// offer into the fields the menu reads.
		PlayerPrefs.SetInt("NumExecutions", 2);
		mobileIntegration.offerBanner("7", "Other game", "Play it now");
		Application.LoadLevel("intro_level");
		FrameLoop.Run(5);
		// The banner text is the title and the text with a blank line between; it hides PLAY until
		// answered.
		Assert.True(Game.Shows("Other game\n\nPlay it now"));
		Assert.False(Game.Shows("PLAY"));
		// Play writes the click request with the product id and banner 7 to the console, and the
		// menu then shows PLAY.
		Assert.Contains("banner_server.php?id_producto=train_crisis&accion=click&id_banner=7", Output(() => Game.Click(Game.Button("Buttons/play"))));
		FrameLoop.Frame();
		Assert.True(Game.Shows("PLAY"));

		Game.Reset();
		PlayerPrefs.SetInt("NumExecutions", 2);
		mobileIntegration.offerBanner("7", "Other game", "Play it now");
		Application.LoadLevel("intro_level");
		FrameLoop.Run(5);
		// No closes the banner without opening any page.
		Assert.DoesNotContain("OpenURL", Output(() => Game.Click(Game.Button("Buttons/no"))));
		FrameLoop.Frame();
		Assert.True(Game.Shows("PLAY"));
	}

	// MainMenu.loadNextLevel as a won level calls it, from a level scene.
	static void NextAfterWinning(int world, int level, bool unlocked)
	{
		// Loads a level scene first, since loadNextLevel is called from a won level, then sets the
		// world, level and unlock state it reads.
		Application.LoadLevel("level_city_02");
		FrameLoop.Frame();
		MainMenu.world_unlocked = unlocked;
		MainMenu.currentWorld = world;
		MainMenu.currentLevel = level;
		MainMenu.loadNextLevel();
		FrameLoop.Run(1);
	}

	[Fact]
	public void After_a_win_the_next_level_the_stars_gate_the_next_era_or_the_end()
	{
		ToMenu();
		// After level 2 of era 0 comes the intro film of level 3.
		NextAfterWinning(0, 2, true);
		Assert.Equal("level_city_03_intro", Application.loadedLevelName);

		// After level 4 with no stars, the game goes back to the menu; with levels 1 to 4 saved as
		// 3, it goes on to level 5.
		NextAfterWinning(0, 4, true);
		Assert.Equal("intro_level", Application.loadedLevelName);
		for (int n = 1; n <= 4; n++) PlayerPrefs.SetInt("LevelComplete_0_" + n, 3);
		NextAfterWinning(0, 4, true);
		Assert.Equal("level_city_05", Application.loadedLevelName);

		// After level 10 the next era, Cusco, is shown.
		NextAfterWinning(0, 10, true);
		Assert.Equal(1, MainMenu.currentWorld);
		Assert.True(Game.Shows("Cusco"));

		// After the last level of the last era, world 3, the credits music plays.
		NextAfterWinning(3, 10, true);
		Assert.Equal("Audio/Music/Te voy a esperar", GameObject.Find("Main Camera").audio.clip.name);

		// With the era still locked, level 5 leads to the 5000-coin alert.
		NextAfterWinning(0, 5, false);
		Assert.True(Game.Shows(LocaleManager.getLiteral("YOU_NEED_COINS", "coins", "5000")));
	}
}
