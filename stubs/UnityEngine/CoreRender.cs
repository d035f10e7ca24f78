// Stand-in for the Unity engine's renderer, materials and animations: no drawing, only the state the game sets and
// reads; an animation plays for its clip's length.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Animations advance by time and send their events as messages, but a clip always stops at its
	/// length, where Unity would loop or ping-pong by its wrap mode.
	/// </summary>
	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Color color = Color.white;

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
		public void SetTexture(string property, Texture t) { textures[property] = t; }
		public Vector2 GetTextureOffset(string property) { return offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureOffset(string property, Vector2 v) { offsets[property] = v; }
		/// <summary>
		/// SetColor keeps only _Color here, while Unity stores any color property.
		/// </summary>
		public void SetColor(string property, Color c) { if (property == "_Color") color = c; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = { new Material() };

		/// <summary>
		/// Reading material returns the array entry itself. Unity's Renderer.material first gives
		/// this renderer its own copy, so here a change reaches every renderer holding that
		/// material.
		/// </summary>
		public Material material { get { return materials[0]; } set { materials[0] = value; } }

		internal override void CopiedFrom(Component original)
		{
			materials = ((Renderer)original).materials.Select(m => m == null ? null : new Material(m)).ToArray();
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float length;
		public float time;
		public bool enabled;

		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;

		internal override void CopiedFrom(Component original)
		{
			states = ((Animation)original).states.Select(s => new AnimationState { clip = s.clip, name = s.name, length = s.length }).ToList();
		}

		public void AddClip(AnimationClip c, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = c, name = newName, length = c.length });
			if (clip == null) clip = c;
		}

		public AnimationState this[string stateName] { get { return states.FirstOrDefault(s => s.name == stateName); } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string stateName) { AnimationState s = this[stateName]; return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }

		// Plays a clip from its start, stopping the others; false where the clip is unknown.
		public bool Play(string stateName)
		{
			AnimationState s = this[stateName];
			if (s == null) return false;
			foreach (AnimationState other in states) other.enabled = false;
			s.time = 0;
			s.enabled = true;
			return true;
		}

		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }

		// Plays on: the events the time passes call their functions on the object; a clip ends at its length.
		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.Where(s => s.enabled).ToList())
			{
				float before = s.time;
				s.time += dt;
				foreach (AnimationEvent e in s.clip.events.Where(e => e.time > before && e.time <= s.time))
					gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
				if (s.time >= s.length) s.enabled = false;
			}
		}
	}
}
