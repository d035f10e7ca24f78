// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// GameObjects register with the frame loop when they are built and keep their Transform as
	/// their first component. They report component additions, removals and activation changes to
	/// the frame loop, which runs the message methods.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		internal Object CloneRaw() { return (Object)MemberwiseClone(); }

		/// <summary>
		/// Destroy acts at once here. It runs OnDisable and OnDestroy and unlinks the object before
		/// the call returns. Unity waits until the end of the current frame's update, so in Unity
		/// the code after the call still sees the object.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (o is GameObject go) go.DestroyNow();
			else if (o is Component c) c.gameObject.RemoveComponent(c);
			else if (!ReferenceEquals(o, null)) o.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return go.Clone();
			if (original is Component c) return c.gameObject.Clone().GetComponent(c.GetType());
			return original.CloneRaw();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool inScene = true;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			AttachNew(new Transform());
			FrameLoop.Register(this);
		}
		GameObject(bool bare) { }

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeInHierarchy { get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			List<Behaviour> before = EnabledBehavioursInTree();
			activeSelfValue = value;
			FrameLoop.ActivationChanged(before, EnabledBehavioursInTree());
		}

		public void SetActiveRecursively(bool value)
		{
			List<Behaviour> before = EnabledBehavioursInTree();
			foreach (GameObject g in Tree()) g.activeSelfValue = value;
			FrameLoop.ActivationChanged(before, EnabledBehavioursInTree());
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.Tree()) yield return g;
		}

		List<Behaviour> EnabledBehavioursInTree()
		{
			return Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.enabled).ToList();
		}

		void AttachNew(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in new[] { req.m_Type0, req.m_Type1 })
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
			Component c = (Component)Activator.CreateInstance(type);
			AttachNew(c);
			FrameLoop.Added(c);
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			if (!components.Contains(c) || c is Transform) return;
			FrameLoop.Removing(c);
			components.Remove(c);
			c.destroyed = true;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>()
		{
			foreach (GameObject g in Tree())
				if (g.activeInHierarchy)
					foreach (T c in g.components.OfType<T>()) return c;
			return default(T);
		}


		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
				received |= FrameLoop.Call(b, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in FrameLoop.Objects.Where(g => g.transform.parent == null && g.name == parts[0]))
				{
					Transform t = root.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return FrameLoop.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) { return FrameLoop.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }


		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		internal void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			if (activeInHierarchy)
				foreach (Behaviour b in components.OfType<Behaviour>().Where(b => b.enabled).ToArray()) FrameLoop.Call(b, "OnDisable", null, false);
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) FrameLoop.Call(b, "OnDestroy", null, false);
			if (transform.parent != null) transform.parent.children.Remove(transform);
			transform.parentTransform = null;
			foreach (Component c in components) c.destroyed = true;
			destroyed = true;
			FrameLoop.Unregister(this);
		}

		// Deep copy of this object and its children; references inside the copied tree point to the copies.
		internal GameObject Clone()
		{
			// Here MemberwiseClone copies every field, private and non-serialized ones included,
			// while Unity's Instantiate copies only serialized fields. Only a field holding a
			// copied object directly, or as an array element, is pointed at the copy. A List of
			// them keeps the originals, which Unity would remap.
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CopyTree(map, null);
			foreach (GameObject g in copy.Tree())
				foreach (Component c in g.components) RemapFields(c, map);
			copy.name = name + "(Clone)";
			foreach (GameObject g in copy.Tree())
			{
				FrameLoop.Register(g);
				foreach (Component c in g.components.ToArray()) FrameLoop.Added(c);
			}
			return copy;
		}

		GameObject CopyTree(Dictionary<object, object> map, Transform parent)
		{
			GameObject copy = new GameObject(true);
			copy.name = name;
			copy.tag = tag;
			copy.activeSelfValue = activeSelfValue;
			map[this] = copy;
			foreach (Component c in components)
			{
				Component cc = (Component)c.CloneRaw();
				cc.owner = copy;
				cc.CopiedFrom(c);
				copy.components.Add(cc);
				map[c] = cc;
			}
			copy.transform.children = new List<Transform>();
			copy.transform.parentTransform = parent;
			if (parent != null) parent.children.Add(copy.transform);
			foreach (Transform child in transform.children) child.gameObject.CopyTree(map, copy.transform);
			return copy;
		}

		static void RemapFields(Component c, Dictionary<object, object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name == "parentTransform" || f.Name == "children") continue;
					object v = f.GetValue(c);
					if (v != null && map.TryGetValue(v, out object copy)) f.SetValue(c, copy);
					else if (v is Array a)
					{
						Array b = (Array)a.Clone();
						for (int i = 0; i < b.Length; i++)
							if (b.GetValue(i) != null && map.TryGetValue(b.GetValue(i), out object e)) b.SetValue(e, i);
						f.SetValue(c, b);
					}
				}
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool active { get { return owner.active; } set { owner.active = value; } }

		internal virtual void CopiedFrom(Component original) { }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage(methodName, value, options); }

		public Renderer renderer { get { return owner.renderer; } }
		public AudioSource audio { get { return owner.audio; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Animation animation { get { return owner.animation; } }
		public Camera camera { get { return owner.camera; } }
		public Collider collider { get { return owner.collider; } }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (owner != null && owner.activeInHierarchy && this is MonoBehaviour)
					FrameLoop.Call(this, value ? "OnEnable" : "OnDisable", null, false);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal override void CopiedFrom(Component original) { started = false; }

		public Coroutine StartCoroutine(IEnumerator routine) { return FrameLoop.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = FrameLoop.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object result = m.Invoke(this, new object[0]);
			return result is IEnumerator e ? StartCoroutine(e) : null;
		}


		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// The world position and rotation are kept, as Unity does by default, but
				// localScale is left unchanged. So a child moved under a scaled parent changes
				// size here, whereas Unity adjusts localScale to keep its world scale.
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
		}

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.children.FirstOrDefault(c => c.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public Transform FindChild(string path) { return Find(path); }

		public void LookAt(Vector3 target)
		{
			Vector3 dir = target - position;
			if (dir.sqrMagnitude > 0) rotation = Quaternion.LookRotation(dir);
		}

	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float waitUntil;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
