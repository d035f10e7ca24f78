// The Player: does the host's part for the game's code. It builds the scene that the code loads, runs frames of 1/30 s
// and reads commands from standard input, one a line:
//   wait SECONDS   run the game for that long
//   click X Y      press and release the mouse at a screen point (y from the top)
//   key NAME       hold a key (a KeyCode name, e.g. Escape) for one frame
//   platform NAME  set Application.platform (a RuntimePlatform name, e.g. Android)
//   screen         print what the last OnGUI drew and the clickable scene objects
// Usage: Player [SCENE]   (intro_level by default; `editor` starts the level editor)
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// The load below builds its scene only through SceneBuilder, so this must be set before
		// the first frame runs.
		FrameLoop.SceneBuilder = Scenes.Build;
		string scene = args.Length > 0 ? args[0] : "intro_level";
		Scenes.StandFor(scene);
		Application.LoadLevel(scene);
		// LoadLevel only queues the load, and this frame carries it out at its end, so the scene
		// exists before the first command is read.
		FrameLoop.Frame();
		string line;
		// Reading stops at the end of input or once Application.Quit has set QuitRequested.
		while (!FrameLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			// A bad number, a missing argument or an unknown enum name prints "?" and the loop
			// goes on. Any other exception ends the Player.
			try { Run(w); }
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("? " + e.Message);
			}
		}
		return 0;
	}

	static void Run(string[] w)
	{
		switch (w[0])
		{
			case "wait":
				FrameLoop.Run(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "click":
				Click(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "key":
				Input.HoldKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				FrameLoop.Frame();
				break;
			case "platform":
				Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), w[1], true);
				break;
			case "screen":
				PrintScreen();
				break;
			default:
				Console.WriteLine("? commands: wait SECONDS, click X Y, key NAME, platform NAME, screen");
				break;
		}
	}

	// Press on one frame and release on the next, at a screen point given from the top left.
	public static void Click(float x, float y)
	{
		// This turns y from the top into Unity's y from the bottom. For example, "click 100 80" on
		// a 480-high screen presses at y 400.
		Input.PressMouse(x, Screen.height - y);
		FrameLoop.Frame();
		Input.ReleaseMouse();
		FrameLoop.Frame();
	}

	static void PrintScreen()
	{
		Console.WriteLine("scene " + Application.loadedLevelName + ", " + Screen.width + "x" + Screen.height);
		string last = null;
		// Entries with alpha at or below 0.05 are skipped, as are entries that have neither a
		// texture nor text.
		foreach (GuiEntry e in GUI.drawn.Where(e => e.alpha > 0.05f && (e.texture != null || !string.IsNullOrEmpty(e.text))))
		{
			string shown = e.kind == "label" ? "label \"" + e.text.Replace("\n", "\\n") + "\"" : e.ToString();
			// An entry that looks the same as the one just before it is printed only once. Two
			// labels with the same text at different places therefore print as one.
			if (shown != last) Console.WriteLine("  " + (e.kind == "label" ? shown + " at (" + (int)e.rect.x + "," + (int)e.rect.y + ")" : shown));
			last = shown;
		}
		Console.WriteLine("  audio listener volume " + AudioListener.volume + (AudioListener.pause ? ", paused" : ""));
		foreach (AudioSource a in FrameLoop.SceneObjects().Select(g => g.GetComponent<AudioSource>()).Where(a => a != null && a.isPlaying))
			Console.WriteLine("  playing " + a.clip.name);
		Camera cam = Camera.main;
		if (cam == null) return;
		// Only objects a click can reach are listed: active, with a Collider, and with a behaviour
		// that has OnMouseUp.
		foreach (GameObject g in FrameLoop.SceneObjects().Where(g => g.activeInHierarchy && g.GetComponent<Collider>() != null
			&& g.GetComponents<MonoBehaviour>().Any(b => FrameLoop.FindMethod(b.GetType(), "OnMouseUp") != null)))
		{
			Vector3 p = cam.WorldToScreenPoint(g.transform.position);
			// A positive z keeps only objects in front of the camera. y is turned back to the
			// top-origin form, so a printed point can be passed straight to click.
			if (p.z > 0) Console.WriteLine("  object " + g.name + " at (" + (int)p.x + "," + (int)(Screen.height - p.y) + "), turned " + (int)Mathf.Round(g.transform.eulerAngles.y));
		}
	}
}
