using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh start for each test: an empty scene, time at zero, no saved preferences.
public static class Game
{
	public static void Reset()
	{
		FrameLoop.Reset();
		FrameLoop.SceneBuilder = Scenes.Build;
		PlayerPrefs.DeleteAll();
	}

	// Runs frames until the condition holds or the time runs out; true when it held.
	public static bool RunUntil(System.Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 30; i++)
		{
			if (condition()) return true;
			FrameLoop.Frame();
		}
		return condition();
	}
}
