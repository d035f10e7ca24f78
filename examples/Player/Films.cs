// The films (level_*_intro and _final) and the level editor scene (editor).
using UnityEngine;

public static partial class Scenes
{
	// A film: level N's intro or final. N % 3 picks its kind: 1 one text (01, 07, 10), 0 two texts (03, 06), 2 two texts
	// with alternating characters (05); the numbers in parentheses are the city films that the menu loads.
	public static void Film(string scene)
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		Film film = cam.AddComponent<Film>();
		int n = LevelNumber(scene);
		film.background = Blank("postal_" + scene);
		film.personaje1 = Blank("character_1");
		film.personaje2 = Blank("character_2");
		film.texto1 = "FILM_INTRO_1";
		film.texto2 = n % 3 == 1 ? string.Empty : "FILM_INTRO_2";
		film.alternar_personajes = n % 3 == 2;
		film.es_final = scene.EndsWith("_final");
	}

	// The menu's choice of era and level (MainMenu.currentWorld, currentLevel) that a level or film scene started as the
	// first scene stands for; later loads follow the choice the game's code made.
	public static void StandFor(string scene)
	{
		int world = System.Array.FindIndex(LevelSelection.LevelPath, p => scene.StartsWith(p));
		if (world < 0) return;
		MainMenu.currentWorld = world;
		MainMenu.currentLevel = System.Math.Max(1, System.Array.IndexOf(LevelSelection.LevelNumbers[world], LevelNumber(scene)) + 1);
	}

	public static int LevelNumber(string scene)
	{
		foreach (string part in scene.Split('_'))
			if (int.TryParse(part, out int n)) return n;
		return 1;
	}

	// The level editor: Editor on a camera looking down from 50 units (turned so that the buttons' left and up, +x and -z,
	// go left and up on the screen; 1 unit is about 8.3 pixels), rail piece prefabs carrying their rail scripts (so the
	// Player's `screen` lists placed pieces, "(Clone)" names, with their screen points), their button textures, a highlight.
	// Pieces are placed at the ground's origin, the screen centre (400,240).
	public static void Editor()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 50, 0);
		cam.transform.rotation = Quaternion.Euler(90, 180, 0);
		cam.AddComponent<Camera>();
		Editor editor = cam.AddComponent<Editor>();
		editor.vias = new[] { Piece<Railway_1x1>(5), Piece<Railway_2x2_curve>(10) };
		editor.vias_tex = new Texture[] { Blank("Railway_1x1"), Blank("Railway_2x2_curve") };
		editor.highlight = new GameObject("highlight");
		editor.decoration = new GameObject[0];
		editor.trains = new GameObject[0];
	}

	// A piece prefab: its box (size cells of 5 units, square, thin) around its pivot, as the pieces lie at Euler(270, y, 0).
	static GameObject Piece<T>(float size) where T : Railway
	{
		GameObject g = new GameObject(typeof(T).Name);
		g.tag = "via";
		g.AddComponent<Renderer>();
		g.AddComponent<BoxCollider>().size = new Vector3(size, size, 1);
		g.AddComponent<T>();
		return FrameLoop.Prefab(g);
	}
}
