/*
 * Tests the story films, the level editor and the two coin managers, each from a fresh game start
 * through Game.Start or Game.Reset. Films and the editor are driven by taps and by a fixed run of
 * frames, then checked through what the frame's GUI drew and which scene is loaded. The coin tests
 * call the managers directly and check their balance and refusals.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The films, the level editor and the points managers.
public class FilmEditorPointsTests
{
	/// <summary>
	/// Counts a texture only when it is drawn above 0.05 alpha, so a picture that has faded out no
	/// longer counts as shown.
	/// </summary>
	static bool Drawn(string texture) { return GUI.drawn.Any(e => e.texture == texture && e.alpha > 0.05f); }

	[Fact]
	public void An_intro_film_plays_its_postcard_characters_and_two_bubbles_then_loads_the_level()
	{
		// Game.Start resets all static state and preferences first, so each film starts from its
		// first frame.
		Game.Start("level_city_03_intro");
		// After 4 seconds the first bubble is up, with the postcard, both characters and the first
		// bubble frame drawn together.
		FrameLoop.Run(4);
		Assert.True(Game.Shows("The trains are a mess today!"));
		Assert.True(Drawn("postal_level_city_03_intro") && Drawn("character_1") && Drawn("character_2") && Drawn("postals/bocadillo"));
		// After 5.5 more seconds, 9.5 in all, the second line is shown in the second bubble frame.
		FrameLoop.Run(5.5f);
		Assert.True(Game.Shows("Let's get them all home safely.") && Drawn("postals/bocadillo2"));
		// The film then hands over to its level within 8 seconds, 240 frames, and leaves
		// MainMenu.intro_shown false.
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "level_city_03", 8));
		Assert.False(MainMenu.intro_shown);
	}

	[Fact]
	public void A_tap_skips_a_final_film_to_the_next_level_and_its_intro()
	{
		// A final film of level 2 is skipped by one tap, and the game moves on to level 3 by way
		// of its intro film.
		Game.Start("level_city_02_final");
		FrameLoop.Run(1);
		Program.Click(400, 240);
		// The loading text shows in the same frame as the tap, before the scene changes.
		Assert.True(Game.Shows("Loading..."));
		Assert.True(Game.RunUntil(() => Application.loadedLevelName != "level_city_02_final", 1));
		Assert.Equal("level_city_03_intro", Application.loadedLevelName);
		// MainMenu.currentLevel has already moved to 3 when the next intro loads.
		Assert.Equal(3, MainMenu.currentLevel);
	}

	[Fact]
	public void Alternating_characters_speak_one_after_the_other()
	{
		// In this film the two characters take turns: only the speaker is drawn at each point.
		Game.Start("level_city_05_final");
		FrameLoop.Run(4);
		Assert.True(Game.Shows("The trains are a mess today!") && Drawn("character_1") && !Drawn("character_2"));
		// At 12.5 seconds the second line is up and only character_2 is drawn.
		FrameLoop.Run(8.5f);
		Assert.True(Game.Shows("Let's get them all home safely.") && Drawn("character_2") && !Drawn("character_1"));
	}

	/// <summary>
	/// Finds the first button drawn with this text label and taps its centre, so the button must
	/// have been drawn in the last frame.
	/// </summary>
	static void Press(string text) { Game.Click(GUI.drawn.First(e => e.kind == "button" && e.text == text).rect); }

	// Starts the editor and places a piece with its button.
	static Transform Place(string piece)
	{
		// The editor scene gets one more frame after the two that Game.Start runs, and the piece's
		// button is then looked up in the drawn GUI.
		Game.Start("editor");
		FrameLoop.Frame();
		Game.Click(Game.Button(piece));
		// Unity names an instantiated copy after its prefab with "(Clone)" added, so this finds
		// the piece the button placed.
		return GameObject.Find(piece + "(Clone)").transform;
	}

	[Fact]
	public void A_placed_piece_is_selected_by_a_click_moved_and_rotated()
	{
		Transform piece = Place("Railway_1x1");
		GameObject highlight = GameObject.Find("highlight");

		// A tap at 600,100 misses the piece, so its move buttons stay hidden; a tap at 400,240
		// selects it and moves the highlight onto it.
		Program.Click(600, 100);
		Assert.False(Game.Shows("left"));
		Program.Click(400, 240);
		Assert.True(Game.Shows("left"));
		Assert.Equal(piece.position, highlight.transform.position);

		// The moves below are checked with the piece named Railway instead of its clone name.
		piece.name = "Railway";
		Press("left");
		// One step left puts the piece at x 5 and z 0 with its height kept, and the highlight
		// follows it.
		Assert.Equal(new Vector3(5, piece.position.y, 0), piece.position);
		Assert.Equal(piece.position, highlight.transform.position);
		Press("down");
		Assert.Equal(5, piece.position.z, 3);
		Press("rotate+");
		Assert.Equal(90, piece.rotation.eulerAngles.y, 1);
		Press("rotate-");
		// From 90 degrees two turns back give -90, which Unity reports as 270.
		Press("rotate-");
		Assert.Equal(270, piece.rotation.eulerAngles.y, 1);
		Assert.Equal(0, FrameLoop.Errors);
	}

	[Fact]
	public void The_curve_snaps_with_the_offsets_of_its_angle()
	{
		// The curve snaps with its own offsets: one step left puts it at x 2.526 and z -2.481, not
		// on a whole-number grid.
		Transform curve = Place("Railway_2x2_curve");
		Program.Click(400, 240);
		Press("left");
		Assert.Equal(2.526f, curve.position.x, 3);
		Assert.Equal(-2.481f, curve.position.z, 3);
		// After a turn, the same step left gives x 7.519 and z -2.526, so the offsets change with
		// the angle.
		Press("rotate+");
		Press("left");
		Assert.Equal(7.519f, curve.position.x, 3);
		Assert.Equal(-2.526f, curve.position.z, 3);
	}

	[Fact]
	public void Tapjoy_points_are_awarded_and_spent_and_a_spend_past_the_balance_is_refused()
	{
		Game.Start("intro_level");
		FrameLoop.Frame();
		// The Tapjoy manager is reached through LevelSelection.coins_manager, which the menu scene
		// has set up by now.
		PointsManager coins = LevelSelection.coins_manager;

		// 6000 awarded, 5000 spent leaves 1000; a spend of 2000 is past that balance, so it
		// returns false and the balance stays 1000.
		coins.AwardPoints(6000);
		FrameLoop.Frame();
		Assert.Equal(6000, coins.GetPoints());
		Assert.True(coins.SpendPoints(5000));
		FrameLoop.Frame();
		Assert.Equal(1000, coins.GetPoints());
		Assert.False(coins.SpendPoints(2000));
		FrameLoop.Frame();
		Assert.Equal(1000, coins.GetPoints());
	}

	[Fact]
	public void Burstly_refuses_spends_on_its_empty_balance_and_unlocks_a_pending_era_on_a_balance_message()
	{
		// Only a reset, no scene: the test builds the manager object itself, under the name
		// BurstlyManager, and gives the points manager a frame to start.
		Game.Reset();
		GameObject manager = new GameObject("BurstlyManager");
		manager.AddComponent<BurstlyManager>();
		BurstlyPointsManager coins = new BurstlyPointsManager("key", "label");
		FrameLoop.Frame();

		MainMenu menu = new GameObject("menu").AddComponent<MainMenu>();
		// The balance is empty, so a spend of 1 for era 3 is refused while a spend of 0 for era 2
		// is accepted.
		Assert.False(coins.SpendPoints(1, 3));
		Assert.True(coins.SpendPoints(0, 2));
		// A balance message then unlocks era 2, whose spend was accepted, and leaves era 3 locked.
		manager.SendMessage("onBalanceUpdatedHandler", "0");
		Assert.True(menu.isWorldUnlocked(2));
		Assert.False(menu.isWorldUnlocked(3));
	}
}
