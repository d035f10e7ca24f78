// The films (level_*_intro and _final) and the level editor scene (editor).
using UnityEngine;

public static partial class Scenes
{
	// A film: level N's intro or final; N % 3 picks one text, two texts, or two texts with alternating characters.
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

	public static int LevelNumber(string scene)
	{
		foreach (string part in scene.Split('_'))
			if (int.TryParse(part, out int n)) return n;
		return 1;
	}

	// The level editor: Editor on a camera looking down, rail piece prefabs with their button textures, a highlight.
	public static void Editor()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 100, 0);
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		cam.AddComponent<Camera>();
		Editor editor = cam.AddComponent<Editor>();
		editor.vias = new[] { Piece("Railway_1x1", 5, 5), Piece("Railway_2x2_curve", 10, 10) };
		editor.vias_tex = new Texture[] { Blank("Railway_1x1"), Blank("Railway_2x2_curve") };
		editor.highlight = new GameObject("highlight");
		editor.decoration = new GameObject[0];
		editor.trains = new GameObject[0];
	}

	static GameObject Piece(string name, float w, float d)
	{
		GameObject g = new GameObject(name);
		g.tag = "via";
		g.AddComponent<Renderer>();
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(w, d, 1);
		return FrameLoop.Prefab(g);
	}
}
