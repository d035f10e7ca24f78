// Stand-in for the Unity engine's player loop: the frame loop that the Player and the tests drive, with Time, Input,
// Screen and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class FrameLoop
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Action> later = new List<Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<MonoBehaviour, int> guiDepth = new Dictionary<MonoBehaviour, int>();
		static string pendingLoad;
		static float fixedTime;

		// Builds the objects of a scene by name; set by the Player (and the tests).
		public static Action<string> SceneBuilder;
		// Length of one frame in seconds (unscaled).
		public static float FrameTime = 1f / 30f;
		public static bool QuitRequested;
		public static int Errors;

		internal static IEnumerable<GameObject> Objects { get { return objects.Where(g => !g.destroyed && g.inScene); } }
		public static GameObject[] SceneObjects() { return Objects.ToArray(); }

		internal static void Register(GameObject g) { objects.Add(g); }
		internal static void Unregister(GameObject g) { objects.Remove(g); }

		// Takes an object out of the scene, to be used as a prefab for Instantiate.
		public static GameObject Prefab(GameObject g)
		{
			foreach (GameObject child in g.Tree()) { child.inScene = false; objects.Remove(child); }
			return g;
		}

		public static void Later(Action a) { later.Add(a); }

		internal static void Added(Component c)
		{
			if (!c.gameObject.inScene || !(c is MonoBehaviour b)) return;
			// Unlike Unity, Awake runs here as soon as a component is added to a scene object,
			// even when the object is inactive. Unity waits until the object is first active.
			Call(b, "Awake", null, false);
			if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null, false);
		}

		internal static void Removing(Component c)
		{
			if (c is MonoBehaviour b)
			{
				if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable", null, false);
				Call(b, "OnDestroy", null, false);
			}
		}

		internal static void ActivationChanged(List<Behaviour> before, List<Behaviour> after)
		{
			foreach (Behaviour b in before.Except(after)) Call(b, "OnDisable", null, false);
			foreach (Behaviour b in after.Except(before)) Call(b, "OnEnable", null, false);
		}

		public static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methods[(type, name)] = m;
			return m;
		}

		// Calls a message on a behaviour, as Unity does: by name, any access; an exception is logged and the loop goes on.
		internal static bool Call(Component c, string name, object arg, bool withArg)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? new object[0] : new[] { withArg || arg != null ? Convert(arg, ps[0].ParameterType) : null };
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator e && c is MonoBehaviour mb && name != "OnGUI") StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex) { LogException(ex.InnerException); }
			return true;
		}

		static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			try { return System.Convert.ChangeType(value, type); } catch (Exception) { return value; }
		}

		internal static void LogException(Exception e)
		{
			Errors++;
			string where = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + where);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static bool Waiting(Coroutine co)
		{
			object w = co.waitingFor;
			// Only WaitForSeconds, WWW and another Coroutine hold a coroutine back. Any other
			// yielded value resumes on the next frame, so WaitForFixedUpdate and WaitForEndOfFrame
			// lose the timing Unity gives them.
			if (w is WaitForSeconds) return Time.time < co.waitUntil;
			if (w is WWW www) return !www.isDone;
			if (w is Coroutine other) return !other.done;
			return false;
		}

		static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				bool more;
				try { more = co.stack.Peek().MoveNext(); }
				catch (Exception e) { LogException(e); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				object current = co.stack.Peek().Current;
				if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitingFor = current;
				if (current is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				return;
			}
			co.done = true;
		}

		static IEnumerable<MonoBehaviour> ActiveBehaviours()
		{
			return Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
		}

		// Start runs once for every active behaviour before its first FixedUpdate or Update.
		static void StartPending()
		{
			foreach (MonoBehaviour b in ActiveBehaviours().Where(b => !b.started))
			{
				if (!b || !b.enabled || !b.gameObject.activeInHierarchy) continue;
				b.started = true;
				Call(b, "Start", null, false);
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in ActiveBehaviours())
				if (b && b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, message, null, false);
		}

		// Runs one frame: queued calls, Start, FixedUpdate steps with physics, mouse messages, Update, coroutines,
		// animations, OnGUI; then a requested level load.
		public static void Frame()
		{
			// Time advances by the fixed FrameTime, never by the wall clock, so
			// realtimeSinceStartup counts simulated time, unlike Unity.
			Time.realtimeSinceStartup += FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;

			Action[] now = later.ToArray();
			later.Clear();
			foreach (Action a in now)
				try { a(); } catch (Exception e) { LogException(e); }

			StartPending();
			fixedTime += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (Time.timeScale > 0 && fixedTime >= Time.fixedDeltaTime)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				StartPending();
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;

			// OnMouseUp goes to the collider under the release point. Unity sends it to the
			// collider the press began on, even when the mouse is released elsewhere.
			if (Input.GetMouseButtonUp(0) && Camera.main != null)
			{
				RaycastHit hit;
				if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue))
					foreach (MonoBehaviour b in hit.collider.gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToArray())
						Call(b, "OnMouseUp", null, false);
			}

			StartPending();
			Broadcast("Update");

			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (!Waiting(co)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);

			foreach (Animation a in Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animation>()).ToList())
				a.Advance(Time.deltaTime);

			GUI.BeginFrame();
			// OnGUI runs once per frame here. Unity calls it several times per frame, once per GUI
			// event such as layout and repaint.
			foreach (MonoBehaviour b in ActiveBehaviours().OrderBy(b => guiDepth.TryGetValue(b, out int d) ? d : 0))
			{
				if (!b || !b.started || FindMethod(b.GetType(), "OnGUI") == null) continue;
				GUI.depth = 0;
				GUI.ResetState();
				Call(b, "OnGUI", null, false);
				guiDepth[b] = GUI.depth;
			}

			Input.EndFrame();
			if (pendingLoad != null) LoadNow();
		}

		// Runs frames for the given unscaled time, or until a frame asks to quit.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		internal static void RequestLoad(string level) { pendingLoad = level; }

		static void LoadNow()
		{
			string level = pendingLoad;
			pendingLoad = null;
			foreach (GameObject g in Objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) g.DestroyNow();
			Application.SetLoaded(level);
			Console.WriteLine("Loaded scene " + level);
			if (SceneBuilder != null) SceneBuilder(level);
		}

		// Clears the whole scene (kept objects included), time, input and queued work; for a fresh start in tests.
		public static void Reset()
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToArray()) g.DestroyNow();
			objects.Clear();
			later.Clear();
			coroutines.Clear();
			guiDepth.Clear();
			pendingLoad = null;
			fixedTime = 0;
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.Clear();
			Physics.Clear();
			GUI.BeginFrame();
			QuitRequested = false;
			Errors = 0;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;
	}

	public static class Input
	{
		static bool held, down, up;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// There are never touches: touchCount is always 0 and GetTouch always throws. Unity
		/// reports the device's touches.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int i) { throw new ArgumentOutOfRangeException("i", "no touches"); }

		/// <summary>
		/// Only the left button (0) can be held, pressed or released here. Unity also reports the
		/// other mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }

		// Presses the left button at a screen point (x from the left, y from the bottom), for the next frame.
		public static void PressMouse(float x, float y)
		{
			mousePosition = new Vector3(x, y, 0);
			down = !held;
			held = true;
		}

		// Releases the left button, for the next frame.
		public static void ReleaseMouse()
		{
			up = held;
			held = false;
		}

		// Holds a key for the next frame.
		public static void HoldKey(KeyCode key) { keys.Add(key); }

		internal static void EndFrame()
		{
			down = up = false;
			lastKeys.Clear();
			lastKeys.UnionWith(keys);
			keys.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			lastKeys.Clear();
			held = false;
			mousePosition = Vector3.zero;
		}
	}

	public static class Application
	{
		static readonly List<string> levels = new List<string>();

		public static string loadedLevelName { get; private set; } = "";
		public static int loadedLevel { get; private set; }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always NotReachable in this stub, unlike Unity, which reports the device's network
		/// connection.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

		// Loads a level at the end of the frame: objects not kept by DontDestroyOnLoad go, then the scene is built.
		public static void LoadLevel(string name) { FrameLoop.RequestLoad(name); }

		internal static void SetLoaded(string name)
		{
			if (!levels.Contains(name)) levels.Add(name);
			loadedLevelName = name;
			// The index counts levels in the order they were first loaded, not their build
			// settings index as in Unity.
			loadedLevel = levels.IndexOf(name);
		}

		/// <summary>
		/// Only prints the address; Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			FrameLoop.QuitRequested = true;
		}
	}
}
