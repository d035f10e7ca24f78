using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh start for each test, as a new start of the game: an empty scene, time at zero, no saved preferences, the
// game's and the stand-ins' static state back to its first values.
public static class Game
{
	/// <summary>
	/// Each static field paired with its value as it stood at the first Reset.
	/// </summary>
	static List<(FieldInfo field, object value)> firstValues;

	public static void Reset()
	{
		FrameLoop.Reset();
		FrameLoop.SceneBuilder = Scenes.Build;
		PlayerPrefs.DeleteAll();
		// The values are captured only once, before any test has run the game. Every later Reset
		// restores these.
		if (firstValues == null)
			firstValues = typeof(MainMenu).Assembly.GetTypes().Concat(typeof(mobileIntegration).Assembly.GetTypes())
				.Where(t => t.Namespace == null && !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, Copy(f.GetValue(null)))).ToList();
		// A fresh copy is restored each time, so a test that changes an array in place cannot
		// alter the stored first value.
		foreach ((FieldInfo field, object value) in firstValues) field.SetValue(null, Copy(value));
	}

	// A copy of a first value that the game may change in place: arrays and the records they hold.
	static object Copy(object v)
	{
		if (v is Array a)
		{
			Array b = (Array)a.Clone();
			for (int i = 0; i < b.Length; i++) b.SetValue(Copy(a.GetValue(i)), i);
			return b;
		}
		// InAppProduct records get a shallow copy, so that changing a field of one does not carry
		// into the next test.
		if (v is InAppProduct) return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
		return v;
	}

	// Starts a scene as the Player does and runs the scene's first frame.
	public static void Start(string scene, Action setup = null)
	{
		Reset();
		Scenes.StandFor(scene);
		if (setup != null) setup();
		Application.LoadLevel(scene);
		FrameLoop.Frame();
		FrameLoop.Frame();
	}

	// Runs frames until the condition holds or the time runs out; true when it held.
	public static bool RunUntil(Func<bool> condition, float seconds)
	{
		// The time counts as 30 frames a second: 0.6 seconds allows at most 18 frames, plus the
		// final check.
		for (int i = 0; i < seconds * 30; i++)
		{
			if (condition()) return true;
			FrameLoop.Frame();
		}
		return condition();
	}

	// The texts and textures that the last frame's OnGUI drew.
	public static bool Shows(string textOrTexture)
	{
		return GUI.drawn.Any(e => e.text == textOrTexture || e.texture == textOrTexture);
	}

	// The screen rect of the first button showing a texture.
	public static Rect Button(string texture)
	{
		return GUI.drawn.First(e => e.kind == "button" && e.texture == texture).rect;
	}

	public static void Click(Rect r) { Program.Click(r.center.x, r.center.y); }
}
