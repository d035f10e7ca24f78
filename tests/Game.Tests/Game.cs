using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh start for each test, as a new start of the game: an empty scene, time at zero, no saved preferences, the
// game's and the stand-ins' static state back to its first values.
public static class Game
{
	public static void Reset()
	{
		FrameLoop.Reset();
		FrameLoop.SceneBuilder = Scenes.Build;
		PlayerPrefs.DeleteAll();
		foreach (Type t in typeof(MainMenu).Assembly.GetTypes().Concat(typeof(mobileIntegration).Assembly.GetTypes()))
			if (t.Namespace == null && t.TypeInitializer != null && !t.ContainsGenericParameters) t.TypeInitializer.Invoke(null, null);
	}

	// Starts a scene as the Player does and runs its first frame.
	public static void Start(string scene)
	{
		Reset();
		Application.LoadLevel(scene);
		FrameLoop.Frame();
	}

	// Runs frames until the condition holds or the time runs out; true when it held.
	public static bool RunUntil(Func<bool> condition, float seconds)
	{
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
