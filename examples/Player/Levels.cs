// The sample levels, placed as the game places them: pieces on the 5-unit grid at Euler(270, y, 0), trains on the
// pieces, a camera looking down that the clicks go through.
using UnityEngine;

public static partial class Scenes
{
	static GameObject railRoot;

	static GameObject RailRoot()
	{
		if (railRoot == null) railRoot = new GameObject("Railways");
		return railRoot;
	}

	// "Main Camera" with Camera and NoiseMovement, looking down at a point of the level.
	public static GameObject LevelCamera(Vector3 center)
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = center + new Vector3(0, 220, -120);
		cam.transform.LookAt(center);
		cam.AddComponent<Camera>().fieldOfView = 15;
		cam.AddComponent<NoiseMovement>();
		cam.AddComponent<AudioSource>();
		return cam;
	}

	// A rail piece at a grid point, turned y degrees about the vertical as the game places them.
	public static T Rail<T>(float x, float z, float y) where T : Railway
	{
		GameObject g = new GameObject(typeof(T).Name);
		g.tag = "via";
		g.transform.parent = RailRoot().transform;
		g.transform.position = new Vector3(x, 0, z);
		g.transform.rotation = Quaternion.Euler(270, y, 0);
		g.AddComponent<Renderer>();
		return g.AddComponent<T>();
	}

	// A straight piece ending a trip: a traffic light (red) on a rail of the destination's colour; a click switches it.
	public static Semaforo Destination(float x, float z, float y, int color)
	{
		Railway_1x1 rail = Rail<Railway_1x1>(x, z, y);
		rail.color = color;
		rail.gameObject.AddComponent<BoxCollider>().size = new Vector3(5, 5, 1);
		GameObject light = Child(rail.gameObject, "semaforo", Vector3.zero);
		light.AddComponent<Renderer>();
		return light.AddComponent<Semaforo>();
	}

	// A locomotive (or wagon) of a colour, its wheels TrainPointDel (front) and TrainPointTras as children, heading
	// `heading` degrees in the ground plane (0: +x, 90: +z).
	public static TrainMovement Train(int color, float x, float z, float heading, bool wagon = false)
	{
		GameObject g = new GameObject(wagon ? "wagon_" + color : "train_" + color);
		g.tag = "Player";
		float ang = heading * Mathf.Deg2Rad;
		g.transform.position = new Vector3(x, 4.4f, z);
		g.transform.rotation = Quaternion.AxisAngle(Vector3.up, -ang + Mathf.PI / 2) * Quaternion.AxisAngle(Vector3.right, Mathf.PI * 3 / 2);
		Wheel(g, "TrainPointDel", 0, -2);
		Wheel(g, "TrainPointTras", 1, 2);
		Child(g, "contact_shadow", Vector3.zero);
		if (!wagon)
			foreach (string fx in new[] { "flag", "explosion", "fum", "explode_plane", "burned_floor", "fireworks" })
				Child(g, fx, Vector3.zero);
		g.AddComponent<Renderer>();
		g.AddComponent<AudioSource>();
		g.AddComponent<BoxCollider>().size = new Vector3(2.5f, 6, 3);
		TrainMovement train = g.AddComponent<TrainMovement>();
		train.color = color;
		train.is_wagon = wagon;
		train.burn_text = Blank("burned_train");
		return train;
	}

	static void Wheel(GameObject train, string name, int kind, float offset)
	{
		GameObject w = Child(train, name, new Vector3(0, offset, 0));
		w.tag = "trainpoint";
		w.AddComponent<TrainWheelsMove>().tipo_rueda = kind;
	}

	public static void Level(string scene)
	{
		GameObject cam = LevelCamera(new Vector3(10, 0, 0));
		cam.AddComponent<WorldUpdater>();
		for (int i = -2; i <= 3; i++) Rail<Railway_1x1>(i * 5, 0, 0);
		Destination(20, 0, 0, 1);
		Train(1, -5, 0, 0);
	}
}
