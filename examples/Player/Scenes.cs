// The scenes that the game's code loads, built the plainest way that holds the components they use: the menu
// (intro_level), sample levels (level_*), films (level_*_intro and _final) and the level editor (editor). Missing art is a
// blank placeholder texture.
using System;
using UnityEngine;

public static partial class Scenes
{
	public static void Build(string scene)
	{
		// These tests must stay in this order, because "level_1_intro" also starts with "level_"
		// and has to be taken as a film.
		if (scene == "intro_level") Menu();
		else if (scene == "editor") Editor();
		else if (scene.EndsWith("_intro") || scene.EndsWith("_final")) Film(scene);
		else if (scene.StartsWith("level_")) Level(scene);
		else Console.WriteLine("no such scene: " + scene);
	}

	public static Texture2D Blank(string name)
	{
		Texture2D t = new Texture2D(64, 64);
		t.name = name;
		return t;
	}

	public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.transform.localPosition = localPosition;
		g.transform.localRotation = Quaternion.identity;
		return g;
	}

	// The menu: "Main Camera" with Camera, AudioSource and MainMenu; one InAppPayments object, kept across loads.
	public static void Menu()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		cam.AddComponent<MainMenu>();
		// This way only one is made, even when the menu is loaded again while an earlier one still
		// exists.
		if (GameObject.Find("InAppPayments") == null)
			new GameObject("InAppPayments").AddComponent<InAppPayments>();
	}
}
