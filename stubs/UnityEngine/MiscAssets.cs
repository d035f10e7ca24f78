// Stand-in for Unity's assets and audio: Texture, Texture2D, AudioClip, Font, TextAsset, Resources, AudioSource, AudioListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }

		internal Texture() { }

		// Width and height from a PNG's IHDR header; bytes that are not a PNG give Unity's 8x8 placeholder.
		internal static Texture2D FromPng(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[12] != (byte)'I' || data[13] != (byte)'H')
				return new Texture2D(8, 8);
			return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
		}

		static int BigEndian(byte[] d, int at) { return d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		internal AudioClip(float length) { this.length = length; }

		// Length in seconds from a WAV file: the "data" chunk's size over the "fmt " chunk's bytes per second.
		internal static float WavLength(byte[] d)
		{
			int byteRate = 0, dataSize = 0;
			for (int at = 12; at + 8 <= d.Length; )
			{
				string id = Encoding.ASCII.GetString(d, at, 4);
				int size = BitConverter.ToInt32(d, at + 4);
				if (id == "fmt " && at + 20 <= d.Length) byteRate = BitConverter.ToInt32(d, at + 16);
				if (id == "data") dataSize = size;
				if (size < 0) break;
				at += 8 + size + (size & 1);
			}
			return byteRate > 0 ? (float)dataSize / byteRate : 0;
		}
	}

	public class Font : Object
	{
		internal Font() { }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		internal TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		// The file kinds, in the order they are tried: extension, the type made, how to make it.
		static readonly (string ext, Type type, Func<string, Object> make)[] kinds =
		{
			(".png", typeof(Texture2D), f => Texture.FromPng(File.ReadAllBytes(f))),
			(".wav", typeof(AudioClip), f => new AudioClip(AudioClip.WavLength(File.ReadAllBytes(f)))),
			(".ttf", typeof(Font), f => new Font()),
			(".txt", typeof(TextAsset), f => new TextAsset(File.ReadAllText(f))),
		};

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			if (cache.TryGetValue(key, out Object found)) return found;
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (var kind in kinds)
			{
				string file = Path.Combine(root, path + kind.ext);
				if (!type.IsAssignableFrom(kind.type) || !File.Exists(file)) continue;
				Object o = kind.make(file);
				o.name = path;
				cache[key] = o;
				return o;
			}
			return null;
		}
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float startedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time < startedAt + clip.length); }
		}

		public void Play()
		{
			playing = true;
			startedAt = Time.time;
		}

		public void Stop() { playing = false; }

		// The clips played by PlayClipAtPoint (Unity plays each on a passing "One shot audio" object), by resource
		// name, for the host to report; it clears the list.
		public static readonly List<string> oneShots = new List<string>();

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { if (clip != null && oneShots.Count < 100) oneShots.Add(clip.name); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}
}
