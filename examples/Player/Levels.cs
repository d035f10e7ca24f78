// The sample levels, placed as the game places them: pieces on the 5-unit grid at Euler(270, y, 0), trains on the
// pieces, a camera looking down that the clicks go through. Level N of any era (level_city_NN, level_cusco_NN, ...)
// loads layout (N - 1) % 4:
//   1, 5, 9  Switch: a red train, a bifurcation with BifurcClicker (tutorial arrow) and a lever (Agulles); straight
//            on it reaches the blue destination (TRY AGAIN), turned it reaches the red one. Ready-screen tutorial
//            text and picture.
//   2, 6, 10 Station and bank: a red train and its wagon stop at a station (two passengers for Humbert) and at a bank
//            (up to 250 coins, 20 needed); a click on each sends the train on to the red destination.
//   3, 7     Level crossing: a red train crosses a ghost train's line (crossing piece) and a road with a barrier;
//            cars drive north (one slows behind another) and south (a fast one runs into a slow one); speed control,
//            remove ghosts and remove cars on the ready screen; an arrow points at the barrier.
//   4, 8     Crash and ambient: a red and a blue train meet at a crossing unless the red one's switch (the rail
//            itself, or its lever) sends it up a ramp to its destination; cows, a bird, a scrolling river, a bell that
//            rings when a train passes, a horn before the crossing.
// The Player has no picture: a watcher prints what a player would see happen in the 3D scene (derailments, arrivals,
// crashes, cows, camera shake, glows of the clickable props, passengers on the wagon, sounds).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static GameObject railRoot;

	static GameObject RailRoot()
	{
		// Unity's == reports a destroyed object as null, so after a scene load destroys the old
		// parent a new one is made.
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

	// A rail piece at a grid point, turned y degrees about the vertical as the game places them; h is its height
	// (0, or -11 for the lower level a ramp leads to).
	public static T Rail<T>(float x, float z, float y, float h = 0) where T : Railway
	{
		GameObject g = new GameObject(typeof(T).Name);
		g.tag = "via";
		g.transform.parent = RailRoot().transform;
		g.transform.position = new Vector3(x, h, z);
		g.transform.rotation = Quaternion.Euler(270, y, 0);
		g.AddComponent<Renderer>();
		return g.AddComponent<T>();
	}

	// Straight pieces from (x, z), n of them, stepping 5 along x (y 0) or z (y 90); step -5 goes the other way.
	static void Line(float x, float z, float y, int n, float step = 5)
	{
		// The step is signed, so Line(-5, 0, 0, 2, -5) lays x -5 and -10.
		for (int i = 0; i < n; i++)
			Rail<Railway_1x1>(y == 0 ? x + i * step : x, y == 0 ? z : z + i * step, y);
	}

	// A straight piece ending a trip: a traffic light (red) on a rail of the destination's colour; a click switches it.
	public static Semaforo Destination(float x, float z, float y, int color, float h = 0)
	{
		Railway_1x1 rail = Rail<Railway_1x1>(x, z, y, h);
		rail.color = color;
		rail.name = "destination_" + color;
		// This box is thin along the rail's local z, which lies vertical after the 270 tilt, so it
		// covers the piece flat.
		Box(rail.gameObject, 5, 5, 1);
		GameObject light = Child(rail.gameObject, "semaforo", Vector3.zero);
		light.AddComponent<Renderer>();
		return light.AddComponent<Semaforo>();
	}

	// A locomotive (or wagon) of a colour, its wheels TrainPointDel (front) and TrainPointTras as children at rail
	// level, heading `heading` degrees in the ground plane (0: +x, 90: +z). A locomotive carries its effects and the
	// "TrainAudios" trigger that horns listen for.
	public static TrainMovement Train(int color, float x, float z, float heading, bool wagon = false)
	{
		GameObject g = new GameObject(wagon ? "wagon_" + color : "train_" + color);
		g.tag = "Player";
		float ang = heading * Mathf.Deg2Rad;
		g.transform.position = new Vector3(x, 4.4f, z);
		// Quaternion.AxisAngle takes radians. Heading 0 turns 90° about the vertical, heading 180
		// turns -90°. The tilt of 3π/2 about x matches the pieces' Euler(270). After it, local -y
		// points along the heading and local -z points up.
		g.transform.rotation = Quaternion.AxisAngle(Vector3.up, -ang + Mathf.PI / 2) * Quaternion.AxisAngle(Vector3.right, Mathf.PI * 3 / 2);
		// The wheels sit at local y -2 (front) and +2 (rear), so heading 0 puts the front wheel 2
		// units toward +x. Their local z of -4.4 takes them from the body height of 4.4 down to
		// the rails at 0.
		Wheel(g, "TrainPointDel", 0, -2);
		Wheel(g, "TrainPointTras", 1, 2);
		Child(g, "contact_shadow", Vector3.zero);
		if (!wagon)
		{
			foreach (string fx in new[] { "flag", "explosion", "fum", "explode_plane", "burned_floor", "fireworks" })
				Child(g, fx, Vector3.zero);
			// Local y -4 puts this trigger 4 units ahead of the locomotive's centre, in its
			// direction of travel.
			Box(Child(g, "TrainAudios", new Vector3(0, -4, 0)), 2, 2, 2, true);
		}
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
		GameObject w = Child(train, name, new Vector3(0, offset, -4.4f));
		w.tag = "trainpoint";
		w.AddComponent<TrainWheelsMove>().tipo_rueda = kind;
	}

	static BoxCollider Box(GameObject g, float x, float y, float z, bool trigger = false)
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = new Vector3(x, y, z);
		b.isTrigger = trigger;
		return b;
	}

	static GameObject Prop(string name, float x, float z, float h = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, h, z);
		g.AddComponent<Renderer>();
		return g;
	}

	static Animation Anim(GameObject g, params string[] clips)
	{
		Animation a = g.AddComponent<Animation>();
		foreach (string c in clips) a.AddClip(new AnimationClip(c, 1), c);
		return a;
	}

	static HighlightPlane Highlight(GameObject owner)
	{
		GameObject h = Child(owner, "hilight_plane", Vector3.zero);
		h.AddComponent<Renderer>();
		return h.AddComponent<HighlightPlane>();
	}

	// A type-1 bifurcation whose 2x2 block is centred at (x, z), turned 0: the trunk comes from +x on the line z - 2.5,
	// straight goes on to -x, turned it bends to +z on the line x - 2.5. Its lever (Agulles) stands at (lx, lz).
	// With a clicker, the BifurcClicker object takes the clicks (and may show its arrow); without, the rail does.
	static Railway_2x2_bifurc Switch(float x, float z, float lx, float lz, bool clicker, bool arrow)
	{
		GameObject root = Prop("bifurcation", x, z);
		Highlight(root);
		GameObject arrowObj = Child(root, "Railway_2x2_bifurc_arrow_02", Vector3.zero);
		Anim(arrowObj, "1direccio1", "1direccio2");
		Railway_2x2_bifurc rail = Rail<Railway_2x2_bifurc>(x, z, 0);
		rail.name = "Railway_2x2";
		rail.transform.parent = arrowObj.transform;
		Child(rail.gameObject, "railways_bifurc_a_01", Vector3.zero).AddComponent<Renderer>();
		Child(rail.gameObject, "railways_bifurc_b_01", Vector3.zero).AddComponent<Renderer>();
		if (clicker)
		{
			// The root is unrotated, so its 10 x 2 x 10 box lies flat. The rail is turned
			// Euler(270) and needs 10 x 10 x 1 for the same flat 10 x 10 footprint.
			Box(root, 10, 2, 10);
			root.AddComponent<BifurcClicker>().showFlecha = arrow;
		}
		else Box(rail.gameObject, 10, 10, 1);
		GameObject lever = Prop("lever", lx, lz);
		Box(lever, 3, 3, 3);
		Anim(lever, "lever_01", "lever_02");
		lever.AddComponent<Agulles>().bifurcacion = root;
		return rail;
	}

	// A stop of three straights along x centred at (x, z), with its highlight and a trigger the train runs into.
	static GameObject Stop(string name, float x, float z)
	{
		GameObject root = Prop(name, x, z);
		for (int i = -1; i <= 1; i++) Rail<Railway_1x1>(x + 5 * i, z, 0).transform.parent = root.transform;
		Highlight(root);
		// The root is unrotated, so 15 along x spans all three 5-unit straights.
		Box(root, 15, 10, 10, true);
		return root;
	}

	static TrainstationPickup Station(float x, float z, int passengers)
	{
		TrainstationPickup s = Stop("station", x, z).AddComponent<TrainstationPickup>();
		GameObject p = new GameObject("passenger_0");
		p.AddComponent<Renderer>();
		s.PassengerPrefabs = new[] { FrameLoop.Prefab(p) };
		// Index 0 holds this station's passengers; StationLevel's targetPassengers uses the same
		// slot.
		s.num_passengers = new[] { passengers, 0, 0, 0 };
		s.passenger_clip = s.bipbip_clip = Resources.Load("Audio/click", typeof(AudioClip)) as AudioClip;
		s.showFlecha = true;
		return s;
	}

	static Bank Bank(float x, float z, int color, int money)
	{
		GameObject root = Stop("bank", x, z);
		GameObject coin = Child(Child(root, "coin-anim", new Vector3(0, 5, 5)), "coin", Vector3.zero);
		Anim(coin, "coin_spin")["coin_spin"].clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "PlayClink" });
		coin.AddComponent<Renderer>();
		coin.AddComponent<CoinsAnim>();
		Bank b = root.AddComponent<Bank>();
		b.trainColor = color;
		b.moneyLimit = money;
		b.showFlecha = true;
		return b;
	}

	// A road piece (Road_01, 2x2 cells) centred at (x, z), along x (y 0) or z (y 90).
	static Road_01 Road(float x, float z, float y)
	{
		GameObject g = Prop("Road_01", x, z);
		g.transform.rotation = Quaternion.Euler(270, y, 0);
		return g.AddComponent<Road_01>();
	}

	// A car heading north (+z) or south on a road along z centred on x, in its lane (CarWheelsMove's offsets).
	static CarMovement Car(string name, float roadX, float z, bool north, float maxSpeed)
	{
		// North and south cars keep 2.2 units either side of the road's centre line. The angle
		// uses the same formula as Train, so 90 means +z.
		float x = north ? roadX + 2.2f : roadX - 2.2f, ang = north ? 90 : -90;
		GameObject g = new GameObject(name);
		g.tag = "car";
		g.transform.position = new Vector3(x, 0.544f, z);
		g.transform.rotation = Quaternion.AxisAngle(Vector3.up, -ang * Mathf.Deg2Rad + Mathf.PI / 2) * Quaternion.AxisAngle(Vector3.right, Mathf.PI * 3 / 2);
		foreach (string w in new[] { "TrainPointDel", "TrainPointTras" })
		{
			GameObject wheel = Child(g, w, new Vector3(0, w == "TrainPointDel" ? -1.5f : 1.5f, 0));
			wheel.tag = "trainpoint";
			wheel.AddComponent<CarWheelsMove>().tipo_rueda = w == "TrainPointDel" ? 0 : 1;
		}
		Child(g, "contact_shadow", Vector3.zero);
		// This trigger sits 2.5 units ahead of the car's centre, so it meets the car in front
		// before the two bodies touch.
		GameObject bumper = Child(g, "parachoques", new Vector3(0, -2.5f, 0));
		Box(bumper, 1.5f, 1.5f, 2, true);
		bumper.AddComponent<Parachoques>();
		g.AddComponent<Renderer>();
		Box(g, 2, 4, 6);
		CarMovement car = g.AddComponent<CarMovement>();
		car.pinturas = new[] { new Material() };
		car.maxSpeed = maxSpeed;
		return car;
	}

	static void Cow(float x, float z)
	{
		GameObject g = Prop("cow", x, z);
		g.tag = "cow";
		g.AddComponent<Rigidbody>();
		Anim(g, "cow_idle");
		Child(g, "cow_fuf_unfold3d", Vector3.zero);
		Child(g, "cowshadow", Vector3.zero);
		g.AddComponent<Cow>();
	}

	// What the menu leaves for a level it starts; a level started as the Player's first scene gets it here: the menu's
	// coins manager and the store object kept across loads.
	static void MenuLeftovers()
	{
		// A manager already set by the menu is kept; one is only made when there is none.
		if (LevelSelection.coins_manager == null)
			LevelSelection.coins_manager = new TapjoyPointsManager("YOUR_TAPJOY_KEY", "PendingUpdate", LevelSelection.isAmazon);
		if (GameObject.Find("InAppPayments") == null)
			new GameObject("InAppPayments").AddComponent<InAppPayments>();
	}

	public static void Level(string scene)
	{
		MenuLeftovers();
		new GameObject("watcher").AddComponent<LevelWatch>();
		// Level numbers start at 1, so level 1 gets layout 0 and level 4 gets layout 3; level 5
		// wraps back to 0. The layout must stay in 0..3 for the if-chain below, which sends every
		// other value to CrashLevel.
		int layout = (LevelNumber(scene) - 1) % 4;
		// The camera has to exist before the layout is built, because CrossingLevel projects the
		// barrier through Camera.main. The crash layout reaches z 50 and z -5, so it is framed 5
		// units further north.
		WorldUpdater w = LevelCamera(layout == 3 ? new Vector3(0, 0, 10) : new Vector3(0, 0, 5)).AddComponent<WorldUpdater>();
		if (layout == 0) SwitchLevel(w);
		else if (layout == 1) StationLevel(w);
		else if (layout == 2) CrossingLevel(w);
		else CrashLevel(w);
	}

	static void SwitchLevel(WorldUpdater w)
	{
		w.minClicks = 1;
		w.tutorial = "LEVEL_TUTORIAL_1";
		w.tutorial_image = Blank("tutorial_1");
		Line(10, 0, 0, 5);
		Switch(2.5f, 2.5f, 12, 8, true, true);
		Line(-5, 0, 0, 2, -5);
		Destination(-15, 0, 0, 2);
		Line(0, 10, 90, 2);
		Destination(0, 20, 90, 1);
		// The train heads -x along the trunk line at z 0, toward the switch at (2.5, 2.5).
		Train(1, 25, 0, 180);
	}

	static void StationLevel(WorldUpdater w)
	{
		w.minClicks = 2;
		w.targetPassengers = new[] { 2, 0, 0, 0 };
		w.targetMoney = 20;
		Line(-50, 0, 0, 5);
		Station(-20, 0, 2);
		Line(-10, 0, 0, 2);
		Bank(5, 0, 1, 250);
		Line(15, 0, 0, 3);
		Destination(30, 0, 0, 1);
		Train(1, -38, 0, 0);
		// The wagon starts 7 units behind the locomotive on the same heading. Humbert rides as its
		// child, and the watcher reports him only while he is active.
		Child(Train(1, -45, 0, 0, true).gameObject, "char_humbert", Vector3.zero);
	}

	static void CrossingLevel(WorldUpdater w)
	{
		w.minClicks = 1;
		Line(-45, 0, 0, 7);
		Rail<Railway_1x1_cross>(-10, 0, 0);
		Line(-5, 0, 0, 9);
		Destination(40, 0, 0, 1);
		Line(-10, -20, 90, 4);
		Line(-10, 5, 90, 3);
		Destination(-10, 20, 90, 0);
		Train(1, -40, 0, 0);
		Train(0, -10, -15, 90);
		Dictionary<float, GameObject> roads = new Dictionary<float, GameObject>();
		// The float keys are -57.5, -47.5, ... 52.5, which makes 12 pieces. Every sum is exact in
		// float, so roads[-7.5f] (-57.5 + 5 * 10) is found. A start or step that isn't exact would
		// make those lookups throw.
		for (float z = -57.5f; z <= 52.5f; z += 10) roads[z] = Road(12.5f, z, 90).gameObject;
		GameObject barrier = Prop("barrier", 20, -5);
		Box(barrier, 4, 4, 4);
		Highlight(barrier);
		foreach (string d in new[] { "dummy_01", "dummy_02" })
			Anim(Child(Child(barrier, d, Vector3.zero), "barrier", Vector3.zero), "barrier_down", "barrier_up");
		Barrier b = barrier.AddComponent<Barrier>();
		b.tramo1 = roads[-7.5f];
		b.tramo2 = roads[-17.5f];
		b.tramo3 = roads[12.5f];
		b.greenlight_clip = Resources.Load("Audio/Rails/Start", typeof(AudioClip)) as AudioClip;
		Car("car_A", 12.5f, -37.5f, true, 6);
		Car("car_B", 12.5f, -48, true, 7);
		Car("car_C", 12.5f, 22, false, 1);
		Car("car_D", 12.5f, 50, false, 10);
		TutorialFlechaAlerta t = new GameObject("tutorial_arrow").AddComponent<TutorialFlechaAlerta>();
		t.showFlecha = true;
		t.flecha_tex = Resources.Load("Textures/flecha") as Texture;
		t.alert_text = "TUTORIAL_BARRIER";
		// Screen y counts up from the bottom, while position_y counts down from the top; 1 - p.y /
		// height flips it. A barrier at the screen centre gives 0.5, 0.5.
		Vector3 p = Camera.main.WorldToScreenPoint(barrier.transform.position);
		t.position_x = p.x / Screen.width;
		t.position_y = 1 - p.y / Screen.height;
		t.flecha_anchor = TextAnchor.LowerCenter;
	}

	static void CrashLevel(WorldUpdater w)
	{
		w.minClicks = 1;
		Line(10, 0, 0, 5);
		Switch(2.5f, 2.5f, 12, 8, false, false);
		Line(-5, 0, 0, 1);
		Rail<Railway_1x1_cross>(-10, 0, 0);
		Line(-15, 0, 0, 1);
		Destination(-20, 0, 0, 2);
		Line(0, 10, 90, 1);
		Rail<Railway_ramp>(0, 15, 270);
		Rail<Railway_1x1>(0, 40, 90, -11); // the ramp's lower end; straights hold trains at 4.4, so it climbs back
		Line(0, 40, 90, 2);                 // onto the upper pieces at once
		Destination(0, 50, 90, 1);
		// This lays z 40 down to 5 toward the destination at z -5. The gap at z 0 is the crossing
		// piece at (-10, 0) that the red train's line passes through.
		Line(-10, 40, 90, 8, -5);
		Destination(-10, -5, 90, 2);
		// The red train runs in on z 0 from +x, toward the switch's trunk.
		Train(1, 30, 0, 180);
		// The blue train starts at the top of its line heading -z, toward the crossing.
		Train(2, -10, 40, -90);
		Cow(-18, -6);
		Cow(-4, -8);
		GameObject bird = Prop("bird", 20, 15, 18);
		Child(bird, "belzoni", Vector3.zero);
		bird.AddComponent<Pajaro>();
		GameObject river = Prop("river", 25, 25, -1);
		river.renderer.material.mainTexture = Blank("water");
		UVAnimation uv = river.AddComponent<UVAnimation>();
		uv.USpeed = 0.1f;
		uv.typeTextureNames = new[] { "_MainTex" };
		GameObject bell = Prop("bell", 20, 3);
		Box(bell, 4, 10, 4, true);
		bell.AddComponent<AudioSource>().clip = Resources.Load("Audio/Rails/Start", typeof(AudioClip)) as AudioClip;
		bell.AddComponent<PlayAudioOnTrain>();
		// The zone is centred on that crossing and spans 24 by 24.
		Box(Prop("horn_zone", -10, 0), 24, 10, 24, true).gameObject.AddComponent<InminentCollision>();
	}
}

// Prints, once each, what a player would see happen in the level's 3D scene.
public class LevelWatch : MonoBehaviour
{
	/// <summary>
	/// This is read by reflection because the field is not public.
	/// </summary>
	static readonly FieldInfo currentVia = typeof(TrainWheelsMove).GetField("currentVia", BindingFlags.NonPublic | BindingFlags.Instance);
	readonly Dictionary<object, string> seen = new Dictionary<object, string>();

	void Say(object who, string state, string text)
	{
		// Only a change of state for the same key prints. Passing null text records the state
		// silently, so after "moving" a later stop prints again.
		if (seen.TryGetValue(who, out string last) && last == state) return;
		seen[who] = state;
		if (text != null) Debug.Log("[scene] " + text);
	}

	static string At(Transform t) { return " at (" + Mathf.Round(t.position.x) + ", " + Mathf.Round(t.position.z) + ")"; }

	public void Update()
	{
		foreach (GameObject g in FrameLoop.SceneObjects())
		{
			// This runs before the inactive skip, so a hidden character is recorded as "out" and
			// prints again when it reappears.
			if (g.name.StartsWith("char_")) Say(g, g.activeInHierarchy ? "in" : "out", g.activeInHierarchy ? g.name + " shows on " + g.transform.parent.name : null);
			if (!g.activeInHierarchy) continue;
			TrainMovement t = g.GetComponent<TrainMovement>();
			if (t != null && !t.is_wagon)
			{
				Railway via = currentVia.GetValue(t.transform.Find("TrainPointDel").GetComponent<TrainWheelsMove>()) as Railway;
				// This is keyed by the transform rather than the TrainMovement, so the piece
				// history and the status below don't overwrite each other. Keying by type name
				// means a run of identical pieces prints only once.
				if (via != null && t.descarrilado == 0) Say(t.transform, via.GetType().Name, g.name + " runs onto " + via.GetType().Name + At(t.transform));
				if (t.descarrilado == 1) Say(t, "derailed", g.name + " derails" + At(t.transform));
				else if (t.finalizado) Say(t, "end", g.name + " stops at " + (t.finalizado_ok ? "its destination" : "a destination of another colour") + At(t.transform));
				else if (t.vel_act == 0 && Time.timeScale > 0 && WorldUpdater.state == 1) Say(t, "stopped", g.name + " stands" + At(t.transform));
				else if (t.vel_act > 0) Say(t, "moving", null);
			}
			CarMovement c = g.GetComponent<CarMovement>();
			if (c != null && c.descarrilado == 1) Say(c, "derailed", g.name + " derails" + At(g.transform));
			if (c != null && c.GetComponentInChildren<Parachoques>().chocando) Say(c.transform, "braking", g.name + " slows behind another car" + At(g.transform));
			if (g.GetComponent<Cow>() != null && g.rigidbody.useGravity) Say(g, "blown", "a cow is blown away" + At(g.transform));
			NoiseMovement noise = g.GetComponent<NoiseMovement>();
			if (noise != null) Say(noise, noise.useNoiseInPosition ? "shaking" : "still", noise.useNoiseInPosition ? "the camera shakes" : null);
			HighlightPlane high = g.GetComponent<HighlightPlane>();
			if (high != null)
			{
				Color col = g.renderer.material.color;
				// The material colour is compared exactly with Color.red and Color.green. Any
				// other colour on an enabled renderer counts as "on" and prints nothing.
				string glow = !g.renderer.enabled ? "off" : col == Color.red ? "red" : col == Color.green ? "green" : "on";
				Say(high, glow, glow == "red" || glow == "green" ? g.transform.parent.name + " glows " + glow + (glow == "red" ? " (refused)" : " (click taken)") : null);
			}
			Pajaro bird = g.GetComponent<Pajaro>();
			// This prints only while the bird is within 16 units of its train.
			if (bird != null && bird.train != null && Vector3.Distance(bird.train_transf.position, g.transform.position) < 16) Say(bird, "near", "the bird flies beside " + bird.train.name + At(g.transform));
			UVAnimation uv = g.GetComponent<UVAnimation>();
			if (uv != null && g.renderer.material.GetTextureOffset("_MainTex") != Vector2.zero) Say(uv, "scrolls", g.name + " texture scrolls");
			Animation anim = g.GetComponent<Animation>();
			// Only the first enabled state is reported. Cows are left out below.
			AnimationState st = anim == null ? null : anim.Cast<AnimationState>().FirstOrDefault(x => x.enabled);
			if (anim != null && g.tag != "cow") Say(anim, st == null ? "" : st.name, st == null ? null : (g.transform.parent == null ? "" : g.transform.parent.name + "/") + g.name + " plays " + st.name);
			AudioSource a = g.GetComponent<AudioSource>();
			if (a != null && a.clip != null) Say(a, a.isPlaying ? "playing" : "silent", a.isPlaying ? "sound " + a.clip.name + " from " + g.name : null);
		}
		// The shots are cleared after printing, so each one is printed in exactly one frame.
		foreach (string clip in AudioSource.oneShots) Debug.Log("[scene] sound " + clip);
		AudioSource.oneShots.Clear();
	}
}
