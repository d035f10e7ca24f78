// Stand-in for the Unity engine's physics and camera, plain: world-space boxes, trigger and collision messages, a
// rigidbody with velocity and gravity, a perspective camera and raycasts against the boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Rigidbodies move by velocity and gravity alone, and nothing pushes them apart on contact.
	/// Only enter messages and OnTriggerExit are sent, never the Stay messages or the
	/// OnCollisionExit that Unity sends.
	/// </summary>
	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() != null) return t.GetComponent<Rigidbody>();
				return null;
			}
		}

		internal virtual void WorldBox(out Vector3 min, out Vector3 max) { min = max = transform.position; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The world-space box around the rotated, scaled collider.
		internal override void WorldBox(out Vector3 min, out Vector3 max)
		{
			// Overlaps and raycasts use this axis-aligned box. For a rotated collider it is larger
			// than the oriented box Unity tests, so a rotated piece can touch or be hit here where
			// in Unity it would not.
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 p = transform.TransformPoint(corner);
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public bool useGravity;

		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Clear() { touching.Clear(); }

		static List<Collider> ActiveColliders()
		{
			return FrameLoop.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
		}

		// One fixed step: rigidbodies move, then pairs that start or stop overlapping get their messages.
		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in FrameLoop.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
			{
				if (rb.useGravity) rb.velocity = rb.velocity + gravity * dt;
				if (rb.velocity != Vector3.zero) rb.transform.position = rb.transform.position + rb.velocity * dt;
			}

			List<Collider> all = ActiveColliders();
			Dictionary<Collider, (Vector3, Vector3)> boxes = new Dictionary<Collider, (Vector3, Vector3)>();
			foreach (Collider c in all) { c.WorldBox(out Vector3 min, out Vector3 max); boxes[c] = (min, max); }

			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == rb) continue;
					if (!Overlap(boxes[a], boxes[b])) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b))) Begin(a, b);
				}
			foreach ((Collider a, Collider b) in touching.Where(p => !now.Contains(p)).ToList())
				if (a && b && (a.isTrigger || b.isTrigger))
				{
					Send(a, "OnTriggerExit", b);
					Send(b, "OnTriggerExit", a);
				}
			touching = now;
		}

		static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
		{
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
		}

		static void Begin(Collider a, Collider b)
		{
			if (a.isTrigger || b.isTrigger)
			{
				Send(a, "OnTriggerEnter", b);
				Send(b, "OnTriggerEnter", a);
			}
			else
			{
				Send(a, "OnCollisionEnter", new Collision { collider = b });
				Send(b, "OnCollisionEnter", new Collision { collider = a });
			}
		}

		// A trigger message goes to the collider's object and, when it is another one, to its rigidbody's object; a
		// collision message goes to the rigidbody's object (the collider's own where it has none).
		static void Send(Collider to, string message, object arg)
		{
			List<GameObject> targets = new List<GameObject>();
			Rigidbody rb = to.attachedRigidbody;
			if (message != "OnCollisionEnter" || rb == null) targets.Add(to.gameObject);
			if (rb != null && !targets.Contains(rb.gameObject)) targets.Add(rb.gameObject);
			foreach (GameObject g in targets)
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().Where(m => m.enabled).ToArray())
					FrameLoop.Call(m, message, arg, true);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float best = distance;
			foreach (Collider c in ActiveColliders())
			{
				c.WorldBox(out Vector3 min, out Vector3 max);
				if (RayBox(ray, min, max, out float d) && d <= best)
				{
					best = d;
					hit = new RaycastHit { collider = c };
				}
			}
			return hit.collider != null;
		}


		static bool RayBox(Ray ray, Vector3 min, Vector3 max, out float dist)
		{
			// Because tmin starts at 0, a ray starting inside a box hits it at distance 0. Unity's
			// Raycast does not report colliders that contain the ray's origin.
			float tmin = 0, tmax = float.MaxValue;
			dist = 0;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
				float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
				float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if (Math.Abs(d) < 1e-9f)
				{
					if (o < lo || o > hi) return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) return false;
			}
			dist = tmin;
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				List<Camera> cams = FrameLoop.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToList();
				// With no camera tagged MainCamera this falls back to any enabled camera, where
				// Unity's Camera.main gives null.
				return cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault();
			}
		}

		float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		// Screen point (x from the left, y from the bottom, z the depth along the view) of a world point.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float x = local.x / (local.z * TanHalf * Aspect);
			float y = local.y / (local.z * TanHalf);
			return new Vector3((x + 1) * 0.5f * Screen.width, (y + 1) * 0.5f * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 local = new Vector3((2 * s.x / Screen.width - 1) * TanHalf * Aspect, (2 * s.y / Screen.height - 1) * TanHalf, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}
}
