/*
 * Plays one illustrated story card. Start sizes the background, both characters and both speech
 * bubbles from the screen size. It then launches an iTween tween that rotates, scales and fades
 * the background in, followed by a second tween that slides the characters in. OnGUI runs a
 * timeline in real seconds since Start: it shows each bubble with its localized text, fades
 * everything out, then sets jump_level, the same value a mouse release sets. Once jump_level is
 * set, OnGUI shows a loading label and calls finalizar, which requests the next scene once.
 */
using System;
using Boo.Lang;

[Serializable]
public class Film : UnityEngine.MonoBehaviour
{
	public UnityEngine.Texture background;
	public UnityEngine.Texture personaje1;
	public UnityEngine.Texture personaje2;
	public string texto1;
	public string texto2;
	public float bocadillo_pos;
	public float bocadillo2_pos;
	public bool alternar_personajes;
	public bool es_final;
	public int text_time;
	[NonSerialized]
	public static UnityEngine.TextAnchor default_anchor = UnityEngine.TextAnchor.MiddleCenter;
	private UnityEngine.Rect rect_full;
	private UnityEngine.Rect rect_image;
	private UnityEngine.Rect rect_shadow;
	/// <summary>
	/// Real time, so the OnGUI timeline ignores Time.timeScale.
	/// </summary>
	private float time_start;
	/// <summary>
	/// Set by finalizar so the level load is requested only once, even though OnGUI keeps running.
	/// </summary>
	private bool enviado;
	private UnityEngine.Texture bocadillo_tex;
	private UnityEngine.Rect bocadillo_rect;
	private UnityEngine.Texture bocadillo2_tex;
	private UnityEngine.Rect bocadillo2_rect;
	private UnityEngine.Rect pers1_rect;
	private UnityEngine.Rect pers2_rect;
	/// <summary>
	/// Start and end rotation of the background in radians; OnGUI converts them to degrees.
	/// </summary>
	private float min_angle;
	private float max_angle;
	private float angle;
	private float alpha;
	private float scale;
	/// <summary>
	/// 0 means characters are off screen and transparent; 1 means in place and opaque.
	/// </summary>
	private float personatjes_pos;
	/// <summary>
	/// In alternating mode, selects which character is drawn; it switches to 2 at the second
	/// speaker's turn.
	/// </summary>
	private int current_pers;
	/// <summary>
	/// Stays 0 while the card plays; a real-time stamp here starts the exit path in OnGUI.
	/// </summary>
	private float jump_level;

	public virtual void Start()
	{
		LocaleManager.loadCurrentLocale();
		current_pers = 1;
		int ga;
		// GameAudio defaults to 1 (sound on) when the key was never saved; 0 mutes and pauses the
		// listener.
		ga = UnityEngine.PlayerPrefs.GetInt("GameAudio", 1);
		if (ga == 0)
		{
			UnityEngine.AudioListener.volume = 0;
			UnityEngine.AudioListener.pause = true;
		}
		else
		{
			UnityEngine.AudioListener.volume = 1;
			UnityEngine.AudioListener.pause = false;
		}
		// min_angle is zero or negative and max_angle zero or positive, each randomized per run,
		// so the card settles at a slight random tilt.
		min_angle = -0.7853982f * UnityEngine.Random.value;
		max_angle = 0.06544985f * UnityEngine.Random.value;
		enviado = false;
		float w;
		w = UnityEngine.Screen.width * 0.8f;
		float h;
		// The background is 80% of the screen wide with its aspect kept. It is centered on the
		// origin because OnGUI draws it under a matrix translated to the screen center.
		h = w * background.height / background.width;
		float x;
		x = -w / 2;
		float y;
		y = -h / 2;
		rect_image = new UnityEngine.Rect(x, y, w, h);
		rect_full = new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
		time_start = UnityEngine.Time.realtimeSinceStartup;
		rect_shadow = new UnityEngine.Rect(0, UnityEngine.Screen.height * 0.65f, UnityEngine.Screen.width, UnityEngine.Screen.height * 0.3f);
		if (personaje1 != null)
		{
			h = UnityEngine.Screen.height * 1f;
			w = personaje1.width * h / personaje1.height;
			// Characters are full screen height with aspect kept and bottom aligned. Each one
			// sticks out a quarter of its width past the image edge on its own side.
			pers1_rect = new UnityEngine.Rect(rect_image.xMin + UnityEngine.Screen.width / 2 - w / 4, UnityEngine.Screen.height - h, w, h);
		}
		if (personaje2 != null)
		{
			h = UnityEngine.Screen.height * 1f;
			w = personaje2.width * h / personaje2.height;
			pers2_rect = new UnityEngine.Rect(rect_image.xMax + UnityEngine.Screen.width / 2 - 3 * w / 4, UnityEngine.Screen.height - h, w, h);
		}
		bocadillo_tex = (UnityEngine.Texture) UnityEngine.Resources.Load("postals/bocadillo");
		w = UnityEngine.Screen.width * 0.5f;
		h = bocadillo_tex.height * w / bocadillo_tex.width;
		// Bubbles are half the screen wide, touch the top edge and start at bocadillo_pos of the
		// screen width. For example, 0.2 on an 800-pixel screen puts the left edge at x 160.
		bocadillo_rect = new UnityEngine.Rect(UnityEngine.Screen.width * bocadillo_pos, 0, w, h);
		bocadillo2_tex = (UnityEngine.Texture) UnityEngine.Resources.Load("postals/bocadillo2");
		w = UnityEngine.Screen.width * 0.5f;
		h = bocadillo2_tex.height * w / bocadillo2_tex.width;
		bocadillo2_rect = new UnityEngine.Rect(UnityEngine.Screen.width * bocadillo2_pos, 0, w, h);
		// Applies the tween's starting values so the first OnGUI draws the card rotated, enlarged
		// and transparent.
		updatePostal(0);
		// Over 1 second, updatePostal receives values from 0 to 1; postalAnimComplete then starts
		// the characters' 2-second slide.
		iTween.ValueTo(gameObject, new Hash {{"from", 0f}, {"to", 1f}, {"onupdate", "updatePostal"}, {"time", 1}, {"oncomplete", "postalAnimComplete"}, {"easetype", "easeOutCubic"}});
		// Keeps the characters hidden until the second tween moves them.
		updatePersonatjes(0);
	}

	public virtual void postalAnimComplete()
	{
		updatePostal(1);
		iTween.ValueTo(gameObject, new Hash {{"from", 0f}, {"to", 1f}, {"onupdate", "updatePersonatjes"}, {"time", 2f}, {"easetype", "easeOutCubic"}});
	}

	public virtual void updatePersonatjes(float val)
	{
		personatjes_pos = val;
	}

	public virtual void updatePostal(float val)
	{
		// Linear blend. At val 0.5 the angle is halfway between the limits, alpha is 0.5 and scale
		// is (1 - 0.5) * 2 + 1 = 2, so the card shrinks from 3 to 1.
		angle = (max_angle - min_angle) * val + min_angle;
		alpha = val;
		scale = (1 - val) * 2 + 1;
	}

	public virtual void Update()
	{
		if (UnityEngine.Input.GetMouseButtonUp(0))
		{
			// A release, not a press, skips the card; OnGUI handles the rest.
			jump_level = UnityEngine.Time.realtimeSinceStartup;
		}
	}

	public virtual void OnGUI()
	{
		// The loading label is drawn every frame on this path. finalizar runs only after more than
		// 0.1 s has passed since jump_level was set, so the label appears first.
		if (0 < jump_level)
		{
			MainMenu.default_color = new UnityEngine.Color(0.0070f, 0.63f, 0.86f);
			MainMenu.showLabel(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height, 40, LocaleManager.getLiteral("LOADING"));
			if (enviado)
			{
				return;
			}
			float ex;
			ex = UnityEngine.Time.realtimeSinceStartup - jump_level;
			if (0.1f < ex)
			{
				finalizar();
			}
		}
		else
		{
			float dt;
			dt = UnityEngine.Time.realtimeSinceStartup - time_start;
			float fade_time;
			fade_time = 0;
			bool show_bocadillo = false;
			bool show_bocadillo2 = false;
			// Alternating timeline with t = text_time, checked latest phase first. Bubble 1 fades
			// in from 3 s and holds, then fades out from t+4. Character 1 slides out from t+5 and
			// character 2 slides in from t+6. Bubble 2 fades in from t+7 and out from 2t+7,
			// everything fades from 2t+8, and the card ends at 2t+9, which is 17 s when t is 4.
			if (alternar_personajes)
			{
				if (2 * text_time + 9 <= dt)
				{
					jump_level = UnityEngine.Time.realtimeSinceStartup;
					return;
				}
				if (2 * text_time + 8 < dt)
				{
					// alpha runs from 1 to 0 over the last second and also drives audio volume and
					// character position, so picture, sound and characters fade together.
					alpha = 2 * text_time + 9 - dt;
					UnityEngine.GUI.color = new UnityEngine.Color(alpha, alpha, alpha, alpha);
					audio.volume = alpha;
					personatjes_pos = alpha;
				}
				else
				{
					if (2 * text_time + 7 < dt)
					{
						show_bocadillo2 = true;
						fade_time = (2 * text_time + 8 - dt);
					}
					else
					{
						if (7 + text_time < dt)
						{
							show_bocadillo2 = true;
							fade_time = dt - 7 - text_time;
							if (1 < fade_time)
							{
								fade_time = 1;
							}
						}
						else
						{
							if (6 + text_time < dt)
							{
								show_bocadillo2 = true;
								personatjes_pos = (dt - 6 - text_time);
								// personatjes_pos goes from 0 to 1 as character 2 takes over and
								// slides in.
								current_pers = 2;
							}
							else
							{
								if (5 + text_time < dt)
								{
									show_bocadillo2 = false;
									personatjes_pos = (text_time + 6 - dt);
								}
								else
								{
									if (4 + text_time < dt)
									{
										show_bocadillo = true;
										fade_time = 5 + text_time - dt;
									}
									else
									{
										if (3 < dt)
										{
											show_bocadillo = true;
											fade_time = dt - 3;
											if (1 < fade_time)
											{
												fade_time = 1;
											}
										}
										else
										{
											UnityEngine.GUI.color = UnityEngine.Color.white;
										}
									}
								}
							}
						}
					}
				}
			}
			else
			{
				// Non-alternating mode keeps both characters on screen. With texto2 empty, the
				// card fades from t+5 and ends at t+6. Otherwise, bubble 2 fades in from t+5 and
				// out from 2t+6, everything fades from 2t+7, and the card ends at 2t+8: 10 s or 16
				// s when t is 4.
				if (texto2 != string.Empty && 2 * text_time + 8 <= dt)
				{
					jump_level = UnityEngine.Time.realtimeSinceStartup;
					return;
				}
				if (texto2 != string.Empty && 2 * text_time + 7 < dt)
				{
					alpha = 2 * text_time + 8 - dt;
					UnityEngine.GUI.color = new UnityEngine.Color(alpha, alpha, alpha, alpha);
					audio.volume = alpha;
					personatjes_pos = alpha;
				}
				else
				{
					if (texto2 != string.Empty && 2 * text_time + 6 < dt)
					{
						show_bocadillo2 = true;
						fade_time = 2 * text_time + 7 - dt;
					}
					else
					{
						if (texto2 != string.Empty && 5 + text_time < dt)
						{
							show_bocadillo2 = true;
							fade_time = dt - 5 - text_time;
							if (1 < fade_time)
							{
								fade_time = 1;
							}
						}
						else
						{
							if (texto2 == string.Empty && 6 + text_time < dt)
							{
								jump_level = UnityEngine.Time.realtimeSinceStartup;
								return;
							}
							else
							{
								if (texto2 == string.Empty && 5 + text_time < dt)
								{
									alpha = text_time + 6 - dt;
									UnityEngine.GUI.color = new UnityEngine.Color(alpha, alpha, alpha, alpha);
									audio.volume = alpha;
									personatjes_pos = alpha;
								}
								else
								{
									if (4 + text_time < dt)
									{
										show_bocadillo = true;
										fade_time = 5 + text_time - dt;
									}
									else
									{
										if (3 < dt)
										{
											show_bocadillo = true;
											fade_time = dt - 3;
											if (1 < fade_time)
											{
												fade_time = 1;
											}
										}
										else
										{
											// Before 3 s no bubble shows; alpha still comes from
											// the intro tween.
											UnityEngine.GUI.color = UnityEngine.Color.white;
										}
									}
								}
							}
						}
					}
				}
			}
			UnityEngine.Color c;
			c = UnityEngine.GUI.color;
			// In the middle phases, alpha keeps its last value from updatePostal, which is 1 once
			// the intro tween ends, so the background stays opaque.
			c.a = alpha;
			UnityEngine.GUI.color = c;
			// Translates to the screen center, then rotates about z (radians converted to degrees)
			// and scales, so the centered rect_image turns and shrinks around the middle of the
			// screen.
			UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0), UnityEngine.Quaternion.identity, UnityEngine.Vector3.one) * UnityEngine.Matrix4x4.TRS(UnityEngine.Vector3.zero, UnityEngine.Quaternion.AngleAxis(angle * 180 / ((float) System.Math.PI), new UnityEngine.Vector3(0, 0, 1)), UnityEngine.Vector3.one * scale);
			UnityEngine.GUI.DrawTexture(rect_image, background);
			UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.identity;
			if (personaje1 != null)
			{
				if (!alternar_personajes || current_pers == 1)
				{
					// At personatjes_pos 0 the shift puts character 1's right edge at screen x 0,
					// off the left side; at 1 there is no shift. Its alpha follows the same value.
					UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3((1 - personatjes_pos) * (-pers1_rect.xMin - pers1_rect.width), 0, 0), UnityEngine.Quaternion.identity, UnityEngine.Vector3.one);
					UnityEngine.Color color1;
					color1 = UnityEngine.GUI.color;
					color1.a = personatjes_pos;
					UnityEngine.GUI.color = color1;
					UnityEngine.GUI.DrawTexture(pers1_rect, personaje1);
					UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.identity;
				}
			}
			if (personaje2 != null)
			{
				if (!alternar_personajes || current_pers == 2)
				{
					// At 0 the shift moves character 2's left edge to the right screen edge.
					UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3((1 - personatjes_pos) * (UnityEngine.Screen.width - pers2_rect.xMin), 0, 0), UnityEngine.Quaternion.identity, UnityEngine.Vector3.one);
					UnityEngine.Color color2;
					color2 = UnityEngine.GUI.color;
					color2.a = personatjes_pos;
					UnityEngine.GUI.color = color2;
					UnityEngine.GUI.DrawTexture(pers2_rect, personaje2);
					UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.identity;
				}
			}
			// Bubbles are drawn after the characters so they cover them, with fade_time as their
			// alpha.
			if (show_bocadillo)
			{
				UnityEngine.Color color3;
				color3 = UnityEngine.GUI.color;
				color3.a = fade_time;
				UnityEngine.GUI.color = color3;
				UnityEngine.GUI.DrawTexture(bocadillo_rect, bocadillo_tex);
				// texto1 is a key looked up through LocaleManager. The label fills only the upper
				// 68% of the bubble's height.
				showLabel(bocadillo_rect.x, bocadillo_rect.y, bocadillo_rect.width, bocadillo_rect.height * 0.68f, 28, LocaleManager.getLiteral(texto1));
			}
			else
			{
				if (show_bocadillo2)
				{
					UnityEngine.Color color4;
					color4 = UnityEngine.GUI.color;
					color4.a = fade_time;
					UnityEngine.GUI.color = color4;
					UnityEngine.GUI.DrawTexture(bocadillo2_rect, bocadillo2_tex);
					showLabel(bocadillo2_rect.x, bocadillo2_rect.y, bocadillo2_rect.width, bocadillo2_rect.height * 0.68f, 28, LocaleManager.getLiteral(texto2));
				}
			}
		}
	}

	public virtual void finalizar()
	{
		// Guards against the repeated calls OnGUI makes while waiting for the load.
		if (enviado)
		{
			return;
		}
		enviado = true;
		// When es_final is set, this card advances to the next level; otherwise it marks the intro
		// as shown and calls MainMenu.loadLevel.
		if (es_final)
		{
			MainMenu.loadNextLevel();
		}
		else
		{
			MainMenu.intro_shown = true;
			MainMenu.loadLevel();
		}
	}

	public static void showLabel(float x, float y, float w, float h, float fs, string text)
	{
		UnityEngine.GUIStyle gs1;
		gs1 = new UnityEngine.GUIStyle();
		gs1.font = (UnityEngine.Font) UnityEngine.Resources.Load("Fonts/GLAWB");
		gs1.normal.textColor = UnityEngine.Color.white;
		gs1.alignment = Film.default_anchor;
		gs1.wordWrap = true;
		float scale;
		// Text is laid out in a space scaled by fs / 80 relative to an 800-pixel-wide screen, and
		// the rect is divided by the same factor so it lands on the given screen area. For
		// example, fs 28 at width 800 gives scale 0.35, so a 400-pixel box becomes about 1142.9
		// units.
		scale = fs / 80f * (UnityEngine.Screen.width / 800f);
		UnityEngine.Rect r;
		r = new UnityEngine.Rect(x / scale, y / scale, w / scale, h / scale);
		UnityEngine.Matrix4x4 m;
		m = UnityEngine.GUI.matrix;
		UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS(UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, UnityEngine.Vector3.one * scale);
		gs1.normal.textColor = UnityEngine.Color.black;
		UnityEngine.GUI.Label(r, text, gs1);
		// Restores the caller's matrix and resets default_anchor, so a caller that changes the
		// anchor affects only one label.
		UnityEngine.GUI.matrix = m;
		Film.default_anchor = UnityEngine.TextAnchor.MiddleCenter;
	}

	public virtual void Main()
	{
	}

	public Film() : base()
	{
		texto1 = string.Empty;
		texto2 = string.Empty;
		bocadillo_pos = 0.2f;
		bocadillo2_pos = 0.2f;
		// Seconds of the text phases; the OnGUI timeline is built on this value.
		text_time = 4;
		current_pers = 1;
	}
}
