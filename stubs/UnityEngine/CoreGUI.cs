// Stand-in for the Unity engine's immediate-mode GUI: nothing is drawn; the frame loop keeps what the last OnGUI calls
// drew (texts, the resource names of textures, screen rects) and a button answers a mouse release inside its rect.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class RectOffset
	{
		public int right, top;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public TextAnchor alignment;
		public bool wordWrap;
		public RectOffset padding = new RectOffset();
	}

	// One thing an OnGUI call drew: kind is button, label, box, texture or window; rect in screen pixels from the top left.
	public class GuiEntry
	{
		public string kind;
		public string text;
		public string texture;
		public Rect rect;
		public bool enabled;
		public float alpha;

		public override string ToString()
		{
			string what = texture != null ? "[" + texture + "]" : "";
			if (!string.IsNullOrEmpty(text)) what += (what.Length > 0 ? " " : "") + "\"" + text.Replace("\n", "\\n") + "\"";
			return kind + " " + what + " at (" + (int)rect.x + "," + (int)rect.y + " " + (int)rect.width + "x" + (int)rect.height + ")" + (enabled ? "" : " disabled");
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color color = Color.white;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static int depth;
		static bool used;
		// What the OnGUI calls of the last frame drew, in order.
		public static List<GuiEntry> drawn = new List<GuiEntry>();

		internal static void BeginFrame()
		{
			drawn = new List<GuiEntry>();
			used = false;
		}

		internal static void ResetState()
		{
			color = Color.white;
			enabled = true;
			matrix = Matrix4x4.identity;
		}

		static Rect ToScreen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
			return new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
		}

		static void Record(string kind, Rect r, string text, Texture texture)
		{
			drawn.Add(new GuiEntry { kind = kind, rect = ToScreen(r), text = text, texture = texture == null ? null : texture.name, enabled = enabled, alpha = color.a });
		}

		// True once per frame for the first enabled control under a released mouse button.
		static bool Clicked(Rect r)
		{
			if (!enabled || used || !Input.GetMouseButtonUp(0)) return false;
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0));
			if (!r.Contains(new Vector2(p.x, p.y))) return false;
			used = true;
			return true;
		}

		public static bool Button(Rect r, string text) { return Button(r, text, new GUIStyle()); }
		public static bool Button(Rect r, Texture image) { return Button(r, image, new GUIStyle()); }

		public static bool Button(Rect r, string text, GUIStyle style)
		{
			Record("button", r, text, style.normal.background);
			return Clicked(r);
		}

		public static bool Button(Rect r, Texture image, GUIStyle style)
		{
			Record("button", r, null, image ?? style.normal.background);
			return Clicked(r);
		}

		public static void Label(Rect r, string text) { Record("label", r, text, null); }
		public static void Label(Rect r, string text, GUIStyle style) { Record("label", r, text, null); }
		public static void Box(Rect r, string text, GUIStyle style) { Record("box", r, text, style.normal.background); }
		public static void DrawTexture(Rect r, Texture image) { Record("texture", r, null, image); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { Record("texture", r, null, image); }

		public static Rect Window(int id, Rect r, WindowFunction func, string text, GUIStyle style)
		{
			Record("window", r, text, style.normal.background);
			Matrix4x4 saved = matrix;
			matrix = matrix * Matrix4x4.TRS(new Vector3(r.x, r.y, 0), Quaternion.identity, Vector3.one);
			func(id);
			matrix = saved;
			return r;
		}
	}
}
