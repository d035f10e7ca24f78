/*
 * Runs one puzzle level's flow and screen interface from the main camera. Start resets the shared
 * static counters, freezes time, loads textures and sounds, and lays out rectangles as fractions
 * of the screen. OnGUI then works as a state machine on the static `state`: 0 waits for the player
 * to start, 1 runs the level and 2 is paused. While waiting, the player can spend coins on slower
 * speed or on removing ghost trains or cars, and a press then starts the level; while running,
 * checkFinal polls the trains on every GUI pass until it reports success or failure. The end
 * screens save stars and gold to PlayerPrefs, grant coins and move on, going through an
 * interstitial ad when one is shown, while static members let other scripts raise timed tutorial
 * messages.
 */
using UnityEngine;

[System.SerializableAttribute]
public class WorldUpdater : MonoBehaviour {
	
	// para añadir efectos de sonido
	private AudioClip click_clip;
	private AudioClip ding_clip;
	private AudioClip yahoo_clip;
	private AudioClip try_again_clip;
	/// <summary>
	/// Set after the first end sound plays, so the success or failure clip plays once per level
	/// even though OnGUI runs every frame.
	/// </summary>
	private bool is_yahoo;
	
	// para poner el texto de ayuda inicial de cada nivel, e ir escondiéndolo poco a poco
	public string tutorial = "";
	// texto de ayuda inicial de cada nivel, e imágen correspondiente
	public Texture tutorial_image;
	
	// para contar el número de pasajeros de cada tipo
	[System.NonSerialized]
	[HideInInspector]
	public static int[] passengers_earned = new int[4];
    /// <summary>
    /// Child object names that disablePassenger looks up on wagons; the index is the passenger type
    /// 0 to 3, the same index used by targetPassengers, passengers_earned and the passenger
    /// textures.
    /// </summary>
    private string[] char_names = new string[] {"char_humbert", "char_sara", "char_freddy", "char_lavrof"};
    /// <summary>
    /// Filled by disablePassenger with the first matching figure found for each required passenger
    /// type; entries for types that are not required, or not found on any wagon, stay null.
    /// </summary>
    [System.NonSerialized]
    public static Transform[] characters = null;
	// para añadir información de speed settings
	float moveSpeed = 3;
	[HideInInspector]
	public bool finish;
	[HideInInspector]
	public int finish_result;
	/// <summary>
	/// Objects tagged Player. Start, disablePassenger, checkFinal and the ghost purchase all read
	/// TrainMovement from each of them, so every such object needs that component.
	/// </summary>
	GameObject[] respawns;
	/// <summary>
	/// Objects tagged car; they are deactivated together when the car removal is bought.
	/// </summary>
	GameObject[] respawns_cars;
	GameObject txt;
	GUIStyle textstyle;
	GUIStyle butstyle;
	/// <summary>
	/// Becomes true on the first GUI pass where checkFinal returns nonzero and stays true for the
	/// rest of the scene, switching OnGUI from the HUD to the end screens.
	/// </summary>
	[System.NonSerialized]
	public static bool finished;
	public GUIStyle tutstyle;
	/// <summary>
	/// Last checkFinal result: 0 still running, 1 failed, 2 completed. It is kept after finished so
	/// each later GUI pass still picks the right end screen.
	/// </summary>
	int end;
	/// <summary>
	/// Screen rectangles are computed once in Start from Screen.width and Screen.height, so a
	/// resolution change later in the scene is not reflected.
	/// </summary>
	Rect rect_title, rect_tut, rect_tutplay, rect_button_levels, rect_button_restart, 
	rect_button_next, rect_button_pause, rect_button_lupa, rect_tutorial_bottom, rect_tutorial_bottom_original;
	
	Texture tex_levels, tex_restart, tex_next, tex_skip, tex_play, tex_pause, tex_star, tex_bomb, tex_gold,
	tex_gold_coins, tex_nivell, tex_bg, tex_ready, tex_ready3, tex_level_complete, tex_level_success, tex_level_fail, tex_level_info, tex_get_free;

	[System.NonSerialized]
	public static Texture[] tex_passengers, tex_passengers_in;
	
	Rect rect_speed_control;
	Rect rect_speed_control2;
	Rect rect_speed_control3;
	
	// para mostrar cuanto falta para empezar
	float time_to_start = 5;
	
	/////////////////////////////////////////////
	
	// datos sobre la carga de pasajeros
	public int numTNT, targetMoney;
	/// <summary>
	/// Required count for each passenger type. A zero leaves that type out of the HUD, the win
	/// check and disablePassenger.
	/// </summary>
	public int[] targetPassengers = new int[4];
	
	/// <summary>
	/// Real time that OnGUI measures the 0.5 s ready fade and the 10 s banner delay from; Start
	/// sets it and showReadyButton resets it when play begins.
	/// </summary>
	[System.NonSerialized]
	public static float start_time;
	
	[System.NonSerialized]
	public static bool is_tutorial = false;
	
	Rect tutorial_img_rect;
	bool has_tnt;

	/// <summary>
	/// Compared with minClicks to work out stars: three stars at minClicks or fewer, one less for
	/// each extra click.
	/// </summary>
	[System.NonSerialized]
	[HideInInspector]
	public static int num_clicks;

	[System.NonSerialized]
	[HideInInspector]
	public static int num_tnt_restantes;
	
	[System.NonSerialized]
	// para controlar el retraso al hacer click sobre una bomba
	public static float time_last_bomb;
	
	// money
	[System.NonSerialized]
	[HideInInspector]
	public static float gold_earned;
	
	// mininum number of clicks
	public int minClicks;
	
	// current cause of error
	[System.NonSerialized]
	private static string error_cause = string.Empty;
	
	/// <summary>
	/// 0 waiting to start, 1 running, 2 paused; shared by Update, OnGUI, showReadyButton and
	/// OnApplicationPause.
	/// </summary>
	[System.NonSerialized]
	public static int state;
	
	private GUIStyle buttonstyle;
	/// <summary>
	/// Real time when success was detected; the end-screen stars pop in at delays counted from it.
	/// </summary>
	private float time_finish;
	private Rect rect_bg, rect_bg2, rect_bg3, rect_play2;
	/// <summary>
	/// Guards the one-time saving, coin award and skip charge on the end screens, since those
	/// branches run again on every GUI pass.
	/// </summary>
	private bool finish_done;
	/// <summary>
	/// Keeps the ad banner from being hidden more than once per level.
	/// </summary>
	private bool bannerHidden;
	
	// FPS
	private int frames;
	/// <summary>
	/// Frame count over the last full second of real time, updated in Update.
	/// </summary>
	private int fps;
	private float updateInterval = 1f;
	private double lastInterval;
	
	/// <summary>
	/// Free skips read from PlayerPrefs NumberSkipsLeft with a default of 3; once they are used up,
	/// skipping a failed level costs coins.
	/// </summary>
	private int skips_left;
	/// <summary>
	/// Scale applied whenever play starts or resumes: 1 by default, 0.7 after buying speed control.
	/// </summary>
	private float timeScale = 1;
	/// <summary>
	/// True when any train has color 0; those are the trains deactivated by the ghost purchase, and
	/// the flag also decides where the car button goes.
	/// </summary>
	private bool hay_fantasmas;
	private bool hay_coches;
	private bool fantasmas_eliminados;
	private bool coches_eliminados;
	/// <summary>
	/// Action waiting for an interstitial ad to close, either "next" or "restart";
	/// interstitialDidHid carries it out.
	/// </summary>
	private string onCloseInterstitial;
	
	// coins
	private int awarded_coins;
	/// <summary>
	/// Coins waiting to be credited and the real time they were granted. showCoins animates them
	/// for 3 s and then credits them.
	/// </summary>
	private float awarded_coins_time;
	/// <summary>
	/// Hit area checked together with rect_buy so that pressing it does not start the level.
	/// </summary>
	private Rect rect_free;
	private Rect rect_buy;
	
	/// <summary>
	/// Runs once per scene load. Every layout rectangle and texture used by the GUI methods is
	/// prepared here, so those methods depend on Start having run first.
	/// </summary>
	public void Start () 
	{
		// Static fields keep their values across scene loads, so the shared flags and state are
		// reset here before any GUI pass reads them.
		is_tutorial = false;
		tutorial_on = false;
		finished = false;
		state = 0;
		error_cause = string.Empty;
		
		Application.targetFrameRate = 30;
		bannerHidden = false;
		
		// Ajustamos el FOV de la cámara principal
		float camCorr = (float)Screen.width / Screen.height;
		// Mathf.Lerp clamps its factor to 0..1. At 16:9 (1.7777) the factor is 0 and the FOV is
		// 14; at 4:3 it is -2.25 × (1.3333 − 1.7777) ≈ 1, giving 18. Wider screens stay at 14 and
		// narrower ones at 18.
		camCorr = -2.25f * (camCorr - 1.7777f);
		this.camera.fieldOfView = Mathf.Lerp(14f, 18f, camCorr);
		
		
		// tex_bg must load before rect_bg, because the rectangle's height comes from the texture's
		// aspect.
		tex_bg = Resources.Load("Textures/pause_bg") as Texture;
		
		rect_tutorial_bottom = new Rect(0, Screen.height * 0.8f, Screen.width, Screen.height * 0.2f);
		rect_tutorial_bottom_original = new Rect(0, Screen.height * 0.8f, Screen.width, Screen.height * 0.2f);
		
		// preparamos el rect del fondo
		float xRelDif = 0.05f;
		// The background spans 90% of the width, keeps the texture's aspect and is centred
		// vertically. For example, 1000×600 with a 2:1 texture gives 900×450 at (50, 75).
		float wid = Screen.width * (1 - 2 * xRelDif);
		float hei = wid * tex_bg.height / tex_bg.width;
		rect_bg = new Rect(Screen.width * xRelDif, (Screen.height - hei) / 2, wid, hei);
		
		if (tutorial_image != null)
		{
			// This placement holds only until drawRectTutorial draws the image, which rewrites all
			// four fields of tutorial_img_rect.
			float w = Screen.width * 0.25f;
			float h = w * tutorial_image.height /tutorial_image.width;
			tutorial_img_rect = new Rect(rect_tutorial_bottom.x + rect_tutorial_bottom.width * 0.025f,
				rect_tutorial_bottom.y + rect_bg.height / 2 - h / 2 , w, h);
		}
		
		// The shared level counters start from zero, and the remaining TNT starts at this level's
		// numTNT.
		num_clicks = 0;
		num_tnt_restantes = numTNT;
		gold_earned = 0;
		passengers_earned[0] = 0;
		passengers_earned[1] = 0;
		passengers_earned[2] = 0;
		passengers_earned[3] = 0;
		
		// cargamos los clips de audio
		
		click_clip = Resources.Load("Audio/click", typeof(AudioClip)) as AudioClip;
		ding_clip = Resources.Load("Audio/Rails/Start", typeof(AudioClip)) as AudioClip;
		yahoo_clip = Resources.Load("Audio/WinLoose/Level complete con yahoo", typeof(AudioClip)) as AudioClip;
		// The failure clip alternates by scene index: even indices load "Try again1", odd ones
		// "Try again2".
		try_again_clip = Resources.Load("Audio/WinLoose/Try again" + (Application.loadedLevel % 2 + 1), typeof(AudioClip)) as AudioClip;
		
		// GameAudio defaults to 1, meaning sound is on; a stored 0 mutes and pauses the
		// AudioListener for the whole level.
		int audio = PlayerPrefs.GetInt("GameAudio", 1);
	    if (audio == 0) 
		{
	        AudioListener.volume = 0;
	        AudioListener.pause = true;
	    } 
		else 
		{
	        AudioListener.volume = 1.0f;
	        AudioListener.pause = false;
	    }
		
		// Real time is used because Time.timeScale is 0 before play and while paused, so scaled
		// time would not advance.
		start_time = Time.realtimeSinceStartup;
		// The world stays frozen until showReadyButton applies timeScale on the player's press.
		Time.timeScale = 0;
		// preparamos los rects
		rect_title = new Rect(Screen.width * 0.1f, Screen.height * 0.2f, Screen.width * 0.8f, Screen.height * 0.4f);
		// Square buttons, each 10% of the width, in a row at 60% of the height: levels at 0.25,
		// restart at 0.45 and next at 0.65. The next slot also holds play when paused and skip
		// after a failure.
		rect_button_levels = new Rect(Screen.width * 0.25f, Screen.height * 0.6f, Screen.width * 0.1f, Screen.width * 0.1f);
		rect_button_restart = new Rect(Screen.width * 0.45f, Screen.height * 0.6f, Screen.width * 0.1f, Screen.width * 0.1f);
		rect_button_next = new Rect(Screen.width * 0.65f, Screen.height * 0.6f, Screen.width * 0.1f, Screen.width * 0.1f);
		rect_button_pause = new Rect( Screen.height * 0.05f,  Screen.height * 0.05f, Screen.width * 0.1f, Screen.width * 0.1f);
		rect_button_lupa = new Rect(Screen.width * 0.65f, Screen.height * 0.6f, Screen.width * 0.1f, Screen.width * 0.1f);
		rect_tutplay = new Rect(Screen.width * 0.45f, Screen.height * 0.7f, Screen.width * 0.1f, Screen.width * 0.1f);
		
		rect_tut = new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f);
		
		tex_levels = Resources.Load("Buttons/backlevels") as Texture;
		tex_restart = Resources.Load("Buttons/reload") as Texture;
		tex_next = Resources.Load("Buttons/next") as Texture;
		tex_skip = Resources.Load("Buttons/skip") as Texture;
		tex_play = Resources.Load("Buttons/play") as Texture;
		tex_pause = Resources.Load("Buttons/pause") as Texture;
		tex_star = Resources.Load("Buttons/star") as Texture;
		tex_bomb = Resources.Load("Buttons/bomb") as Texture;
		tex_gold = Resources.Load("Buttons/gold") as Texture;
		tex_nivell = Resources.Load("Buttons/nivell") as Texture;
		tex_gold_coins = Resources.Load("Buttons/gold_coins") as Texture;
		
		tex_ready = Resources.Load("Textures/ready_bg") as Texture;
		tex_ready3 = Resources.Load("Textures/ready_bg3") as Texture;
		
		tex_level_complete = Resources.Load("Buttons/levelbg") as Texture;
		tex_get_free = Resources.Load("Buttons/get_free") as Texture;
		
		tex_level_success = Resources.Load("Textures/icon_win") as Texture;
		tex_level_fail = Resources.Load("Textures/icon_loose") as Texture;
		tex_level_info = Resources.Load("Textures/icon_info") as Texture;
		
		tex_passengers = new Texture[4];
		tex_passengers[0] = Resources.Load("Textures/passenger0") as Texture;
		tex_passengers[1] = Resources.Load("Textures/passenger1") as Texture;
		tex_passengers[2] = Resources.Load("Textures/passenger2") as Texture;
		tex_passengers[3] = Resources.Load("Textures/passenger3") as Texture;
		
		tex_passengers_in = new Texture[4];
		tex_passengers_in[0] = Resources.Load("Textures/passenger0_in") as Texture;
		tex_passengers_in[1] = Resources.Load("Textures/passenger1_in") as Texture;
		tex_passengers_in[2] = Resources.Load("Textures/passenger2_in") as Texture;
		tex_passengers_in[3] = Resources.Load("Textures/passenger3_in") as Texture;
		
		tutorial_tex = Resources.Load("Textures/tutorial_bg") as Texture;
		
		float ht_tut = tutorial_tex.height * Screen.width * 0.8f / tutorial_tex.width;
		tutorial_rect = new Rect(Screen.width * 0.1f, Screen.height * 0.96f - ht_tut, Screen.width * 0.8f, ht_tut);
		tutorial_rect_original = new Rect(Screen.width * 0.1f, Screen.height * 0.96f - ht_tut, Screen.width * 0.8f, ht_tut);
		
		// Three purchase buttons stacked at 65% of the width, each 30% wide with the get_free
		// texture's aspect and spaced 1.2 heights apart.
		rect_speed_control = new Rect(Screen.width * 0.65f, Screen.height * 0.1f, Screen.width * 0.3f, Screen.width * 0.3f * tex_get_free.height / tex_get_free.width);
		rect_speed_control2 = new Rect(Screen.width * 0.65f, Screen.height * 0.1f, Screen.width * 0.3f, Screen.width * 0.3f * tex_get_free.height / tex_get_free.width);
		rect_speed_control2.y += rect_speed_control.height * 1.2f;
		rect_speed_control3 = new Rect(Screen.width * 0.65f, Screen.height * 0.1f, Screen.width * 0.3f, Screen.width * 0.3f * tex_get_free.height / tex_get_free.width);
		rect_speed_control3.y = rect_speed_control2.y + rect_speed_control2.height * 1.2f;
		
		// preparamos los rects de los marcadores
		rect_bg2 = new Rect(0, 0, Screen.width * 0.5f, Screen.width * 0.5f * tex_ready.height / tex_ready.width);
		rect_play2 = new Rect(rect_bg2.width - Screen.width * 0.13f, Screen.height * 0.017f, Screen.width * 0.1f, Screen.width * 0.1f);
		
		float ht3 = Screen.width * 0.5f * tex_ready3.height / tex_ready3.width;
		// The right half of the screen, moved up by 45% of its own height so that only its lower
		// part shows behind the HUD and the coin counter.
		rect_bg3 = new Rect(Screen.width - Screen.width * 0.5f, - ht3 * 0.45f, Screen.width * 0.5f, ht3);
		
		// guardamos los respawns
		respawns = GameObject.FindGameObjectsWithTag("Player");
		
		
		txt = GameObject.Find("wintext");
		if (txt != null)
			txt.active = false;
		
		hay_fantasmas = false;
		// Color 0 marks a ghost train; any one of them enables the ghost removal button.
		foreach (GameObject respawn in respawns) 
		{
			TrainMovement trMove = respawn.GetComponent<TrainMovement>();
			if (trMove.color == 0)
				hay_fantasmas = true;
		}
		
		respawns_cars = GameObject.FindGameObjectsWithTag("car");
		if (respawns_cars.Length > 0)
			hay_coches = true;
		
		float money_x = 0.62f;

		// preparamos los rects de coins
		rect_buy = new Rect(Screen.width * (money_x - 0.055f), Screen.height * 0.005f, Screen.width * 0.05f, Screen.width * 0.05f);
		
		rect_buy.x += Screen.width * 0.29f;
		rect_buy.height *= 2.3f;
		rect_buy.y -= rect_buy.height * 0.45f;
		rect_buy.width = rect_buy.height * tex_level_complete.width / tex_level_complete.height;
		
		rect_free = new Rect(Screen.width * (money_x - 0.055f), Screen.height * 0.005f, Screen.width * 0.05f, Screen.width * 0.05f);
		rect_free.x += Screen.width * 0.29f;
		rect_free.height *= 2.3f;
		rect_free.y -= rect_buy.height * 0.45f;
		rect_free.width = rect_buy.height * tex_level_complete.width / tex_level_complete.height;
		
		// rect_free reuses rect_buy's height and width and sits 12% of the width further left.
		rect_free.x -= Screen.width * 0.12f;
		
		textstyle = new GUIStyle();
		textstyle.font = Resources.Load("Fonts/GLAWB") as Font;
		textstyle.normal.textColor = Color.white;
		textstyle.alignment = TextAnchor.MiddleCenter;

		butstyle = new GUIStyle();
		buttonstyle = new GUIStyle();
		buttonstyle.normal.textColor = Color.white;
		buttonstyle.alignment = TextAnchor.MiddleCenter;

		// An empty tutorial becomes null so OnGUI skips the bottom panel; otherwise the value is
		// used as a key and replaced by its localized text.
		if (this.tutorial == "")
			this.tutorial = null;
		else
		{
			this.tutorial = LocaleManager.getLiteral(this.tutorial);
			is_tutorial = true;
		}
		
		
		// Without TNT the HUD leaves out the bomb counter.
		if( numTNT > 0)
			has_tnt = true;
		else
			has_tnt = false;
		
		
		mobileIntegration.trackPageView(Application.loadedLevelName);
		// The banner shows only on lite or flagged builds and is hidden again 10 s into play.
		if (GlobalData.isLite || GlobalData.notGeniune) 
		{
			mobileIntegration.showAd();
		}
		
		skips_left = PlayerPrefs.GetInt("NumberSkipsLeft", 3);
		// Must come after respawns is filled above, since it walks those objects.
		disablePassenger();
	}

	
	
	// DESACTIVAMOS la representación del pasajero
	public void disablePassenger( ) {
		
		// Replaced on each call. A type's slot is filled by the first wagon, in respawns order,
		// that has the matching child, and later wagons are not searched for that type.
		characters = new Transform[4];
		int idch = 0;
		foreach (GameObject respawn in respawns) 
		{
			TrainMovement trMove = respawn.GetComponent<TrainMovement>();
			if (trMove.is_wagon)
			{
				for (idch = 0; idch < 4; idch++) 
				{
					if (characters[idch] == null) 
					
						if (targetPassengers[idch] > 0) {
							
	                	// Transform.Find looks only at direct children, or at a path, under the
	                	// wagon.
	                	characters[idch] = respawn.transform.Find(char_names[idch]);
						
	                	if (characters[idch] != null)
							
	                    	characters[idch].gameObject.SetActiveRecursively(false);
						}
				}
					
			}
		}
	}
	
	// para controlar el pause del juego
	public void Update () {
		
		//---------- FPS -------
	    frames++;
	    
		float now = Time.realtimeSinceStartup;
	
	    // Once a full second of real time has passed, the frames counted in that second become fps
	    // and counting starts again.
	    if (now >= lastInterval + updateInterval) {
	        fps = frames;
	        frames = 0;
	        lastInterval = now;
	    }
		//----------------------
		
		//Use android back button to go back in menu
		
		if (Application.platform == RuntimePlatform.Android) 
		{
			//if active just close IAP controller
			if (Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)) 
			{			
				// With the purchase window open, the back key only closes it and the rest of the
				// handling waits for the next press.
				if (InAppPayments.is_enabled)
		        {
					InAppPayments.is_enabled = false;
					return;
				}
				
				// From the start screen or the pause screen the back key leaves for the level
				// list; during play it pauses; after the end it also leaves.
				if (state == 0) 
				{
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					Application.LoadLevel("intro_level");
				} 
				else if (state == 2) 
				{
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					Application.LoadLevel("intro_level");
				} 
				else 
				{
					if (!finished) 
					{
						Time.timeScale = 0;
						state = 2;
					} 
					else
					{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						Application.LoadLevel("intro_level");
					}
				}
			}
		}
	}
	
	// Set the cause of the error
	public static void setErrorCause(string e) 
	{
		// Only the first cause given here is kept until Start clears it. checkFinal assigns
		// error_cause directly and does not go through this guard.
		if(error_cause == string.Empty)
			error_cause = e;
	}
	
	/// <summary>
	/// Returns 0 while running, 1 for failure and 2 for success. A failure outranks everything;
	/// otherwise the level ends only when every colored engine has finished, and then money is
	/// checked before passengers.
	/// </summary>
	public int checkFinal () {
		
		bool end = true;
		bool fail = false;
		bool passengers = true;
		
		foreach (GameObject respawn in respawns) 
		{
			TrainMovement trMove = respawn.GetComponent<TrainMovement>();

			// Wagons and color 0 trains do not count toward ending the level.
			if (trMove.color > 0 && !trMove.is_wagon && !trMove.finalizado)
				end = false;
			
			// An engine that finished in the wrong way fails the level at once.
			if ( !trMove.is_wagon && trMove.finalizado && !trMove.finalizado_ok) 
				fail = true;
			
			// A train with descarrilado equal to 1 and tiempo_descarrilado of 3 or more fails the
			// level.
			if (trMove.descarrilado == 1 && trMove.tiempo_descarrilado >= 3) 

				fail = true;
		}
			
		
		for (int i = 0; i < 4; i++)
		{
			// This runs on every call, so error_cause is set to MISSING_PASSENGERS whenever a
			// required type is short, even while the level is still running.
			if ( targetPassengers[i] > 0 && passengers_earned[i] < targetPassengers[i])
			{
				error_cause = "MISSING_PASSENGERS";
				passengers = false;
			}
		}
		
		// For example, with every colored engine finished correctly, gold 40 and targetMoney 50
		// give 1 with NOT_ENOUGH_MONEY; gold 50 with one required passenger short gives 1 with
		// MISSING_PASSENGERS.
		if (fail) 
			return 1;
		else if (end) {
			if (gold_earned >= targetMoney) {
				if (passengers) 
					return 2;
				else {
					error_cause = "MISSING_PASSENGERS";
					return 1;
				}
			} else {
				error_cause = "NOT_ENOUGH_MONEY";
				return 1;
			}
		}
		else
			return 0;
	}
	
	/// <summary>
	/// The image is 1.2 times the panel's height, so its top sticks out 10% of the panel height
	/// above the panel; its width follows the image's aspect.
	/// </summary>
	public void drawRectTutorial(Texture tut_img) {
		float h = rect_tutorial_bottom.height * 1.2f;
		float w = h * tut_img.width / tut_img.height;
		
		tutorial_img_rect.x = rect_tutorial_bottom.xMin + rect_tutorial_bottom.width * 0.005f;
		tutorial_img_rect.y = rect_tutorial_bottom.yMin - rect_tutorial_bottom.height * 0.10f;
		tutorial_img_rect.width = w;
		tutorial_img_rect.height = h;
		
		GUI.DrawTexture( tutorial_img_rect, tut_img, ScaleMode.StretchToFill);
	}
	
	/// <summary>
	/// Draws a coin purchase button labelled "label: cost" and returns 0 with no purchase, 1 when
	/// the coins were spent, and 2 when the balance was short and the purchase window was opened.
	/// </summary>
	public int showButtonIAP(Rect rect, string label, int cost, bool enabled)
	{
		int ret = 0;
		buttonstyle.normal.background = tex_get_free as Texture2D;
		
		// A true argument means the item is already bought, so the button is drawn disabled and
		// cannot be bought twice.
		if (enabled) 
		{
			GUI.enabled = false;
		}
		
		if (GUI.Button(rect, string.Empty, buttonstyle))
		{
			// With no coins manager a click does nothing and returns 0.
			if (LevelSelection.coins_manager != null) 
			{
				if (LevelSelection.coins_manager.GetPoints() >= cost) 
				{
					ret = 1;
					LevelSelection.coins_manager.SpendPoints(cost);
				} 
				else 
				{
					InAppPayments.is_enabled = true;
					ret = 2;
				}
			}
		}
		
		MainMenu.showLabel(rect.xMin, rect.yMin, rect.width, rect.height, 26, LocaleManager.getLiteral(label) + ": " + MainMenu.formatNumber("" + cost));
		
		// Re-enables the GUI so the disabled state does not spread to later controls.
		GUI.enabled = true;
		
		return ret;
	}
	/// <summary>
	/// When the purchase window is open it replaces the whole interface. Otherwise the branch
	/// depends on state: the start screen with purchases and tutorial, the pause menu, or the
	/// running HUD and end screens.
	/// </summary>
	public void OnGUI() 
	{
		// Show money window in IAP mode
		if (InAppPayments.is_enabled) 
		{
			showCoins();
		}
		// "Usual" GUI
		else 
		{
			// space counter
			Rect rt = new Rect();
			
			// When an ad banner is showing, the tutorial panel moves up so it sits 10 pixels above
			// the banner.
			if (AdMob.getIsThereAd()) 
			{
				float h = AdMob.getBannerHeight();
				if (tutorial_rect != null)
					tutorial_rect.y = Screen.height - h - tutorial_rect.height - 10;
			} 
			else 
			{
				if (tutorial_rect != null && tutorial_rect_original != null) 
				{
					tutorial_rect = tutorial_rect_original;
				}
			}
		
			// si esta esperando para iniciar
			if (state == 0)
			{
						
				// Any purchase click, or a press held over a purchase area, clears canBegin so the
				// same press does not also start the level.
				bool canBegin = true;
				is_tutorial = false;
				
				if (showCoins()) 
				{
					canBegin = false;
				}
				
				// Speed up/down button
				int ret_code;
				
				// Disabled once timeScale is no longer 1. The 0.7 takes effect only when
				// showReadyButton or the pause menu applies it.
				ret_code = showButtonIAP(rect_speed_control, "SPEED_CONTROL", LevelSelection.SPEED_CONTROL_COST, (timeScale != 1));
				if (ret_code > 0) 
				{
					if (ret_code == 1) timeScale = 0.7f;
					canBegin = false;
				}
				
				// Remove "ghosts" button
				Rect rect_cars;
				
				// Deactivating the color 0 trains also removes them from the scene searches that
				// other scripts may run.
				if (hay_fantasmas) 
				{
					ret_code = showButtonIAP(rect_speed_control2, "REMOVE_GHOSTS", LevelSelection.REMOVE_GHOSTS_COST, fantasmas_eliminados);
					if (ret_code > 0) 
					{
						if (ret_code == 1) 
						{
							fantasmas_eliminados = true;
							
							// Hide all ghost trains
							foreach (GameObject respawn in respawns) 
							{
								TrainMovement trMove = respawn.GetComponent<TrainMovement>();
								if (trMove.color == 0)
									trMove.gameObject.SetActive(false);
							}
						}
						canBegin = false;
					}
					
					// The car button takes the third slot when the ghost button is present and the
					// second otherwise.
					rect_cars = rect_speed_control3;
				} 
				else 
				{
					rect_cars = rect_speed_control2;	
				}
				
				// Remove "cars" button
				if (hay_coches) 
				{
					ret_code = showButtonIAP(rect_cars, "REMOVE_CARS", LevelSelection.REMOVE_CARS_COST, coches_eliminados);
					
					if (ret_code > 0) 
					{
						if (ret_code == 1) 
						{
							coches_eliminados = true;
							
							//Hide all car
							foreach (GameObject respawn in respawns_cars) 
							{
								respawn.SetActive(false);
							}
						}
						canBegin = false;
					}
				}
				

				// Needed because showReadyButton starts the level on a press anywhere on the
				// screen.
				if( Input.GetMouseButton(0)){
					
					// Input.mousePosition has its origin at the bottom left while GUI rectangles
					// start at the top left, so y is flipped.
					Vector2 currMousePos = new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);

					if (rect_speed_control.Contains(currMousePos)) canBegin = false;
					if (hay_fantasmas && rect_speed_control2.Contains(currMousePos)) canBegin = false;
					if (hay_coches && rect_cars.Contains(currMousePos)) canBegin = false;
					if (rect_free.Contains(currMousePos)) canBegin = false;
					if (rect_buy.Contains(currMousePos)) canBegin = false;
				}
				
				// The start screen's alpha is 1; canBegin decides whether a press starts play this
				// frame.
				showReadyButton(canBegin, 1);
				
				if (tutorial != null)
				{
					// Adjust position if add is being shown
					if (AdMob.getIsThereAd()) {
						float h = AdMob.getBannerHeight();
						// Same banner offset as the tutorial box: the panel is placed 10 pixels
						// above the ad.
						rect_tutorial_bottom.y = Screen.height - h - rect_tutorial_bottom.height - 10;
					} else 
					{
						rect_tutorial_bottom = rect_tutorial_bottom_original;
					}
					
					// Show background
					showBGTutorialBottom();
					
					if(tutorial_image != null) 
					{
						drawRectTutorial(tutorial_image);
						MainMenu.default_anchor = TextAnchor.MiddleLeft;
						MainMenu.showLabel(rect_tutorial_bottom.left +rect_tutorial_bottom.width*0.2f, rect_tutorial_bottom.yMin ,
						                   rect_tutorial_bottom.width*0.8f, rect_tutorial_bottom.height,30, tutorial);
					}
					else
					{
						MainMenu.showLabel(rect_tutorial_bottom.xMin, rect_tutorial_bottom.yMin ,
						                   rect_tutorial_bottom.width, rect_tutorial_bottom.height,30, tutorial);
					}
				}
				
			}
			else 
			{	
				//si está en pausa
				if (state == 2) {
					// The play button uses the next slot and restores the chosen time scale, so a
					// bought speed control survives pausing.
					showBG();
						
					MainMenu.showLabel(0, 0, Screen.width, Screen.height * 0.7f, 100, LocaleManager.getLiteral("PAUSED"));
							
					if (GUI.Button(rect_button_next, tex_play, butstyle)) {
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						Time.timeScale = timeScale;
						state=1;
					}
					
					if (GUI.Button(rect_button_levels, tex_levels, butstyle)) {
						AudioSource.PlayClipAtPoint(click_clip, transform.position);	
						Application.LoadLevel("intro_level");
					}
							
					if (GUI.Button(rect_button_restart, tex_restart, butstyle)) {
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						// If an interstitial is shown, the restart waits in onCloseInterstitial
						// until the ad closes.
						if (AdMob.showInterstitial())
							onCloseInterstitial = "restart";
						else
							Application.LoadLevel(Application.loadedLevelName);
					}
				} 
				else 
				{
					// Measured from start_time, which showReadyButton reset when play began.
					float time = Time.realtimeSinceStartup - start_time;

					// The ready overlay fades out over 0.5 s with alpha 1 − 2t; at t = 0.25 it is
					// 0.5.
					if (time < 0.5f) 
					{
						GUI.color = new Color(1,1,1,1 - time * 2);
						showReadyButton(false, 1 - time * 2);
						GUI.color = new Color(1,1,1,1);
					}
					
					// Hide ad
					if (GlobalData.isLite || GlobalData.notGeniune) 
					{
						// Lite and flagged builds hide the banner once, 10 s into play.
						if (time > 10 && !bannerHidden)
						{		
							bannerHidden = true;
							mobileIntegration.hideAd();
						}
					}
						
					if (!finished) 
					{
						// Polled until the first nonzero result; after that finished is set and
						// the last value of end drives the end screens.
						end = checkFinal();
						if (end > 0)
						{
							finished = true;
							if (end == 1) {
								// PlayerPrefs fallos counts failures across sessions.
								int fallos = PlayerPrefs.GetInt("fallos", 0);
								fallos++;
								PlayerPrefs.SetInt("fallos", fallos);
							}
						}
						
						// Play sounds
						if (end == 2) 
						{
							// time_finish is taken here, once, so the star animation has a fixed
							// start.
							if (!is_yahoo)
							{
								AudioSource.PlayClipAtPoint(yahoo_clip, transform.position);
								is_yahoo = true;
								time_finish = Time.realtimeSinceStartup;
							}
						} else 
						{
							if (end > 0 && !is_yahoo)
							{
								AudioSource.PlayClipAtPoint(try_again_clip, transform.position);
								is_yahoo = true;
							}
						}
						
						// Pause button
						if (time > 0.5f) 
						{
							if (GUI.Button(rect_button_pause, tex_pause, butstyle))
							{
								AudioSource.PlayClipAtPoint(click_clip, transform.position);
								Time.timeScale = 0;
								state = 2; // pause
							}
						}
					}
					
					
					// The HUD is drawn only while the level runs.
					if (!finished)
						showHUD();
					
					if (finished) 
					{
						tutorial_on = false;
						showBG();
							
						if (end == 2) 
						{
							MainMenu.showLabel(0, 0, Screen.width, Screen.height * 0.55f, 90, LocaleManager.getLiteral("LEVEL_COMPLETE"));
							if (GUI.Button(rect_button_next, tex_next, butstyle)) 
							{
								if (AdMob.showInterstitial())
									onCloseInterstitial = "next";
								else
									GoToNextLevel();
								AudioSource.PlayClipAtPoint(click_clip, transform.position);
							}
							
							// Show stars	
							int totalEarnedStars = 3 - (num_clicks - minClicks);
							if (totalEarnedStars < 0) totalEarnedStars = 0;
							if (totalEarnedStars > 3) totalEarnedStars = 3;
							
							int i;
							
							float star_labmda = Screen.width * 0.1f;
							buttonstyle.normal.background = tex_star as Texture2D;
							float interval = 0.5f;
							
							float alpha = 0;
							
							// Star i begins 0.5 × i seconds after time_finish and grows from its
							// centre to full size over 0.5 s. With star_labmda = 0.1 W the stars
							// sit at 0.30 W, 0.45 W and 0.60 W.
							for (i = 0; i < totalEarnedStars; i++) 
							{
								if (Time.realtimeSinceStartup - time_finish >= interval * i)
								{
									alpha = (Time.realtimeSinceStartup - time_finish - interval * i) / interval;
									if (alpha > 1) alpha = 1;
									
									rt = new Rect((Screen.width - 4 * star_labmda) / 2 + i * (star_labmda * 1.5f) + star_labmda * (1 - alpha) / 2, Screen.height * 0.4f + star_labmda * (1 - alpha) / 2, star_labmda * alpha, star_labmda * alpha);
									GUI.Button(rt, string.Empty, buttonstyle);
								}
							}
							
							// Show advertising
							if (!finish_done)
							{
								if (GlobalData.isLite || GlobalData.notGeniune)
									mobileIntegration.showAd();
								
								// The saved value is stars + 1, so 0 means never completed and a
								// skipped level stores 1. The record is rewritten only when the
								// new result is not worse.
								int actual_stars = PlayerPrefs.GetInt("LevelComplete_" + MainMenu.currentWorld + "_" + MainMenu.currentLevel, 0);
								if (actual_stars <= 1 + totalEarnedStars) {
									// Store the latest results for the level
									PlayerPrefs.SetInt("LevelComplete_" + MainMenu.currentWorld + "_" + MainMenu.currentLevel, 1 + totalEarnedStars);
									PlayerPrefs.SetInt("Cookies_" + MainMenu.currentWorld + "_" + MainMenu.currentLevel, (int)gold_earned);
									PlayerPrefs.Save();

									// Coins are awarded only when the record is saved: stars ×
									// STAR_LEVEL_AWARD plus gold × COOKIES_LEVEL_AWARD, credited
									// later by showCoins.
									awardLevelCoins((int)(totalEarnedStars*LevelSelection.STAR_LEVEL_AWARD + gold_earned*LevelSelection.COOKIES_LEVEL_AWARD));

									// Report scores
									int totalStars = MainMenu.countTotalEarnedStars();
									int totalCookies = MainMenu.countEarnedCookies();
									
									
									// The totals across all levels are sent to three leaderboards:
									// stars, cookies, and the two added together.
									GameCenterBinding.reportScore(totalStars, "YOUR_LEADERBOARD_STARS_ID");
									GameCenterBinding.reportScore(totalCookies, "YOUR_LEADERBOARD_COOKIES_ID");
									GameCenterBinding.reportScore(totalStars + totalCookies, "YOUR_LEADERBOARD_STARS_COOKIES_ID");
								}
								
								finish_done = true;
							}
						}
						// Show failed message
						else if (end == 1)
						{
							MainMenu.showLabel(0, 0, Screen.width, Screen.height * 0.5f, 90, LocaleManager.getLiteral("TRY_AGAIN"));
							
							// Shows the reason recorded by checkFinal or setErrorCause, looked up
							// as a localized key.
							if (error_cause != string.Empty) {
								MainMenu.default_anchor = TextAnchor.UpperCenter;
								MainMenu.showLabel(Screen.width * 0.15f, rect_bg.yMin + rect_bg.height*0.35f, Screen.width * 0.7f, rect_bg.height*0.5f, 40, LocaleManager.getLiteral(error_cause));
							}
							
							if (skips_left > 0)
								MainMenu.showLabel(rect_button_next.x - Screen.width*0.1f, rect_button_next.yMax + Screen.height * 0.01f, rect_button_next.width + Screen.width*0.2f, Screen.height*0.05f,
											 22, LocaleManager.getLiteral("SKIP_LEVEL", "skips_left", string.Empty + skips_left));
							else
								MainMenu.showLabel(rect_button_next.x - Screen.width*0.1f, rect_button_next.yMax + Screen.height * 0.01f, rect_button_next.width + Screen.width*0.2f, Screen.height*0.05f,
											 22, LocaleManager.getLiteral("SKIP_LEVEL_COINS") + " " + MainMenu.formatNumber(string.Empty + LevelSelection.SKIP_LEVEL_COST) + LevelSelection.money_symbol);
							
							if (GUI.Button(rect_button_next, tex_skip, butstyle))
							{
								if (LevelSelection.coins_manager != null) {
									// A skip goes ahead with a free skip left or enough coins;
									// otherwise the purchase window opens.
									if (skips_left > 0 || LevelSelection.coins_manager.GetPoints() >= LevelSelection.SKIP_LEVEL_COST) 
									{
										AudioSource.PlayClipAtPoint(click_clip, transform.position);
										
										if (!finish_done) 
										{
											int actual_stars = PlayerPrefs.GetInt("LevelComplete_" + MainMenu.currentWorld + "_" + MainMenu.currentLevel, 0);
											// Only a level that was never completed is charged,
											// with a free skip used before coins, and it is marked
											// complete with zero stars. Skipping an already
											// completed level costs nothing.
											if (actual_stars == 0) {
												if (skips_left > 0)
													PlayerPrefs.SetInt("NumberSkipsLeft", skips_left - 1);
												else 
													LevelSelection.coins_manager.SpendPoints(LevelSelection.SKIP_LEVEL_COST);
												
												PlayerPrefs.SetInt("LevelComplete_" + MainMenu.currentWorld + "_" + MainMenu.currentLevel, 1);
												PlayerPrefs.Save();
											}
											
											finish_done = true;
										}
										
										// As with restart, moving on waits for the interstitial to
										// close when one is shown.
										if (AdMob.showInterstitial())
											onCloseInterstitial = "next";
										else
											GoToNextLevel();
									} else {
										InAppPayments.is_enabled = true;
									}
								}
							}
						}
								
						if (GUI.Button(rect_button_levels, tex_levels, butstyle))
						{
							AudioSource.PlayClipAtPoint(click_clip, transform.position);
							Application.LoadLevel("intro_level");
						}
								
						if (GUI.Button(rect_button_restart, tex_restart, butstyle))
						{
								AudioSource.PlayClipAtPoint(click_clip, transform.position);
							
							if (AdMob.showInterstitial())
								onCloseInterstitial = "restart";
							else
								Application.LoadLevel(Application.loadedLevelName);
						}
						
						// Continue to next level
						showCoins();
					} 
					else 
					{
						// finally, show the tutorial messages
						showTutorialText();
					}
				}
			}
		}
	}

	/// <summary>
	/// currentLevel is 1-based, so entry currentLevel − 1 is read. Intro types 2 and 3 load a
	/// separate scene made from the world's path, a two-digit level number and "_final" (level 7
	/// gives "07_final"); any other type goes to MainMenu.loadNextLevel.
	/// </summary>
	public void GoToNextLevel() {
		int intro_level = LevelSelection.LevelIntros[MainMenu.currentWorld][MainMenu.currentLevel-1];

		if (intro_level == 2 || intro_level == 3)
		{
			string fileName = string.Empty;
			int levelNum = LevelSelection.LevelNumbers[MainMenu.currentWorld][MainMenu.currentLevel-1];
			
			if (levelNum < 10)
				fileName += "0";
			
			fileName += levelNum;
			
			Application.LoadLevel(LevelSelection.LevelPath[MainMenu.currentWorld] + fileName + "_final");

		}
		else 
		{
			MainMenu.loadNextLevel();
		}
	}

	/// <summary>
	/// Lays out icons from the right edge toward the left. Each shown item moves xx left by its
	/// width: money 0.15, TNT 0.09, each passenger 0.11, stars 0.11.
	/// </summary>
	public void showHUD() 
	{
		Rect rt = new Rect();
		
		// For example, money, TNT and one passenger put xx at 0.85, 0.76 and 0.65, with the stars
		// at 0.54; with none of them the stars sit at 0.89.
		bool first = true;
			
		float xx = 1;
		
		// BG
		showBG3(1);
		
		// The buttons here have no click handling; they draw icons using buttonstyle's background.
		if( targetMoney > 0)
		{
			if (first) 
			{
				xx -= 0.15f;
				first = false;
			} 
			
			MainMenu.default_anchor = TextAnchor.UpperLeft;
			MainMenu.showLabel(Screen.width * xx, 0, Screen.width * 0.19f, Screen.height*0.2f, 30, string.Empty + gold_earned + "/" + targetMoney);
			rt = new Rect(Screen.width * (xx - 0.055f), Screen.width * 0, Screen.width * 0.05f, Screen.width * 0.05f);
			buttonstyle.normal.background = tex_gold as Texture2D;
			GUI.Button(rt, string.Empty, buttonstyle);

			first = true;
		}
		
		if(has_tnt)
		{
			if (first) 
			{
				xx -= 0.09f;
				first = false;
			}

			MainMenu.default_anchor = TextAnchor.UpperLeft;
			MainMenu.showLabel(Screen.width * xx, 0, Screen.width * 0.1f, Screen.height*0.2f, 30, string.Empty + num_tnt_restantes);
			rt = new Rect(Screen.width * (xx - 0.065f), -Screen.width * 0.01f, Screen.width * 0.06f, Screen.width * 0.06f);
			buttonstyle.normal.background = tex_bomb as Texture2D;
			GUI.Button(rt, string.Empty, buttonstyle);

			first = true;
		}
		
		for (int i = 0; i < 4; i++) 
		{	
			// The icon switches to its lit texture once the collected count reaches the target.
			if (targetPassengers[i] > 0) 
			{
				if (first) 
				{
					xx -= 0.11f;
					first = false;
				}
				// icono pasajero
				rt = new Rect(Screen.width * (xx - 0.04f), Screen.width * 0.002f, Screen.width * 0.05f, Screen.width * 0.05f);
				
				// si tiene los suficientes, pintamos la imagen iluminada
				if( passengers_earned[i] >= targetPassengers[i] )
					buttonstyle.normal.background = tex_passengers_in[i] as Texture2D;
				else
					buttonstyle.normal.background = tex_passengers[i] as Texture2D;
				
				GUI.Button(rt, string.Empty, buttonstyle);

				first = true;
			}
		}
		
		// star objectives
		int estrellas = 3 + (minClicks - num_clicks);
		if (estrellas < 0) estrellas = 0;
		if (estrellas > 3) estrellas = 3;
		
		if (first) 
		{
			xx -= 0.11f;
			first = false;
		}

		MainMenu.default_anchor = TextAnchor.UpperLeft;
		MainMenu.showLabel(Screen.width * xx, 0, Screen.width * 0.1f, Screen.height*0.2f, 30, string.Empty + estrellas);		
		rt = new Rect(Screen.width * (xx - 0.045f), Screen.width * 0.004f, Screen.width * 0.04f, Screen.width * 0.04f);
		buttonstyle.normal.background = tex_star as Texture2D;

		GUI.Button(rt, string.Empty, buttonstyle);

	}

	public void showBGTutorialBottom() 
	{		
		buttonstyle.normal.background = tutorial_tex as Texture2D;
		GUI.Box(rect_tutorial_bottom, string.Empty, buttonstyle);
	}
	
	public void showBG() {		
		buttonstyle.normal.background = tex_bg as Texture2D;
		GUI.Box(rect_bg, string.Empty, buttonstyle);
	}
	
	/// <summary>
	/// Draws the backing in black at a scaled alpha, then leaves GUI.color white at that alpha, so
	/// the caller's following drawing inherits the transparency.
	/// </summary>
	public void showBG2(float alpha) {		
		GUI.color = new Color(0, 0, 0, 0.75f * alpha);
		buttonstyle.normal.background = tex_ready as Texture2D;
		GUI.Box(rect_bg2, string.Empty, buttonstyle);
		GUI.color = new Color(1, 1, 1, alpha);
	}
	
	/// <summary>
	/// Same pattern as showBG2 with 55% darkness; showHUD and showCoins pass 1, so later drawing
	/// stays fully opaque.
	/// </summary>
	public void showBG3(float alpha) {		
		GUI.color = new Color(0, 0, 0, 0.55f * alpha);
		buttonstyle.normal.background = tex_ready3 as Texture2D;
		GUI.Box(rect_bg3, string.Empty, buttonstyle);
		GUI.color = new Color(1, 1, 1, alpha);
	}

	/// <summary>
	/// With click true, any pressed mouse button starts play: it applies timeScale, switches to
	/// state 1 and resets start_time. The labels are drawn either way.
	/// </summary>
	public void showReadyButton(bool click, float alpha){

		if( Input.GetMouseButton(0)){
			if(click){
				AudioSource.PlayClipAtPoint(ding_clip, transform.position);
				Time.timeScale = timeScale;
				state=1;
				start_time = Time.realtimeSinceStartup;
			}
		}
			
		float veces_seno = 6;			
		// "READY" blinks with alpha (1 + cos 6t) / 2, one cycle about every 1.05 s, and the level
		// label after it is drawn at full alpha.
		float alp = (1 + Mathf.Cos(Time.realtimeSinceStartup * veces_seno))/2;
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alp);
		
		MainMenu.default_anchor = TextAnchor.LowerLeft;
		MainMenu.showLabel(Screen.width * 0.02f, 0, rect_bg2.width, rect_bg2.height * 0.8f, 45, LocaleManager.getLiteral("READY"));		
		
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
		
		MainMenu.default_anchor = TextAnchor.UpperLeft;
		MainMenu.showLabel(Screen.width * 0.02f, 0, rect_bg2.width, rect_bg2.height * 0.8f, 30, LocaleManager.getLiteral("NIVEL_NUMBER", "nivel", "" + MainMenu.currentLevel));		
	}

	/// <summary>
	/// Static tutorial message state, shared so other scripts can raise messages through
	/// createTutorialText; showTutorialText draws it during play.
	/// </summary>
	[System.NonSerialized]
	public static string tutorial_text;
	[System.NonSerialized]
	public static Rect tutorial_rect;
	[System.NonSerialized]
	public static Rect tutorial_rect_original;
	[System.NonSerialized]
	public static Texture tutorial_tex;
	[System.NonSerialized]
	public static float tutorial_time;
	[System.NonSerialized]
	public static bool tutorial_on = false;
	[System.NonSerialized]
	public static Texture tutorial_img;
	[System.NonSerialized]
	public static Rect tutorial_img_rect2;
	[System.NonSerialized]
	public static Rect tutorial_img_rect2_original;

	public static void createTutorialText(string t){
		createTutorialText(t, null);
	}
	
	/// <summary>
	/// The optional image is as tall as the message box, keeps its aspect, and is placed 1% in from
	/// the left and 20% of the box height above its top. Both the rectangle and its copy are kept.
	/// </summary>
	public static void createTutorialText(string t, Texture i){
		if(i != null){
			tutorial_img_rect2 = new Rect(tutorial_rect.xMin + tutorial_rect.width*0.01f, tutorial_rect.yMin - tutorial_rect.height*0.2f,
	                              tutorial_rect.height * 1.0f * i.width / i.height, tutorial_rect.height * 1.0f);
			tutorial_img_rect2_original = new Rect(tutorial_rect.xMin + tutorial_rect.width*0.01f, tutorial_rect.yMin - tutorial_rect.height*0.2f,
	                              tutorial_rect.height * 1.0f * i.width / i.height, tutorial_rect.height * 1.0f);
			tutorial_img = i;
		}else tutorial_img = null;
		tutorial_text = t;
    	// The timestamp drives the fade-in and the 5 s lifetime in showTutorialText.
    	tutorial_time = Time.realtimeSinceStartup;
    	tutorial_on = true;
	}
	
	public static void destroyTutorial(){
		tutorial_on = false;
	}
	
	/// <summary>
	/// Drawn only while tutorial_on is set; the box follows the ad banner in the same way as the
	/// start-screen panel.
	/// </summary>
	public static void showTutorialText (){
		
		if(tutorial_on){
			if (AdMob.getIsThereAd()) {
				float h = AdMob.getBannerHeight();
				tutorial_rect.y = Screen.height - h - tutorial_rect.height - 10;
			} else 
			{
				tutorial_rect = tutorial_rect_original;
			}
		
			float boxTime = Time.realtimeSinceStartup - tutorial_time;
			// Fades in linearly over the first second: at 0.4 s the alpha is 0.4.
			if(boxTime < 1f)
			{
				float veces_seno = Mathf.Pow(boxTime, 1f);
    			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, veces_seno);
			}
			// After 5 s the message turns off, but it is still drawn on this pass.
			if( boxTime > 5)
				tutorial_on = false;

			
			//draw
			GUI.DrawTexture(tutorial_rect, tutorial_tex);
			if(tutorial_img != null){
				MainMenu.showLabel(tutorial_rect.x + tutorial_rect.width*0.1f, tutorial_rect.y, tutorial_rect.width*0.9f, tutorial_rect.height, 34, tutorial_text);
				GUI.DrawTexture(tutorial_img_rect2, tutorial_img);
			}
			else MainMenu.showLabel(tutorial_rect.x, tutorial_rect.y, tutorial_rect.width, tutorial_rect.height, 34, tutorial_text);
		}
	}
	
	public void interstitialDidShow () {
	}
	
	/// <summary>
	/// Acts on the choice saved when the interstitial was shown; with no pending choice nothing
	/// happens.
	/// </summary>
	public void interstitialDidHid () {
		if (onCloseInterstitial == "next")
			GoToNextLevel();
		else if (onCloseInterstitial == "restart")
			Application.LoadLevel(Application.loadedLevelName);		
	}
	
	/// <summary>
	/// Only records the amount and the time; showCoins credits the coins after its 3 s animation.
	/// </summary>
	public void awardLevelCoins(int num) {
		awarded_coins = num;
		awarded_coins_time = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Draws the coin balance and the buy button, and plays any pending award animation. It returns
	/// true when buy was pressed this frame, which OnGUI uses to keep the level from starting.
	/// </summary>
	public bool showCoins() {
		Rect rt = new Rect();
			
		float xx = 0.62f;

		bool ret = false;
		
		showBG3(1);

		rt = new Rect(Screen.width * (xx - 0.055f), Screen.height * 0.005f, Screen.width * 0.05f, Screen.width * 0.05f);
		GUI.DrawTexture(rt, tex_gold_coins);
		
		MainMenu.default_anchor = TextAnchor.UpperLeft;
		if (LevelSelection.coins_manager != null) 
			MainMenu.showLabel(Screen.width * xx, 0, Screen.width * 0.2f, Screen.height*0.2f, 30, MainMenu.formatNumber(string.Empty + LevelSelection.coins_manager.GetPoints()));
		
		butstyle.normal.background = tex_nivell as Texture2D;
		// Buying opens the purchase window, which takes over OnGUI from the next pass, and hides
		// the ad.
		if(GUI.Button (rect_buy, string.Empty, butstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			InAppPayments.is_enabled = true;
			ret = true;
			AdMob.hideAd();
		}
			
		MainMenu.showLabel(rect_buy.x, rect_buy.y + rect_buy.height*0.4f, rect_buy.width*0.9f, rect_buy.height*0.5f, 28, LocaleManager.getLiteral("BUY"));
		
		butstyle.normal.background = null;
		// The award label rises from 20% of the height to the top over 3 s, grows from size 30 to
		// 60 and wobbles sideways by 1% of the width.
		if (awarded_coins > 0) 
		{
			float delta_time = Time.realtimeSinceStartup - awarded_coins_time;
			if (delta_time > 2.5f)
			{
				// The alpha in the last half second is 2 × (3 − t): at 2.75 s it is 0.5 and at 3 s
				// it is 0.
				float veces_seno = 3 - delta_time;
    			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 2 * veces_seno);
			}
			MainMenu.default_anchor = TextAnchor.UpperCenter;
			MainMenu.showLabel(Screen.width * (xx -0.1f + 0.01f * Mathf.Cos( delta_time * 10)), 
						Screen.height * 0.2f - Screen.height * 0.2f * (delta_time / 3), Screen.width * 0.2f, Screen.height*0.2f,
		                    (int)(30 + 30*(delta_time/3)), "+" + MainMenu.formatNumber(string.Empty + awarded_coins));
		    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
			
			// Coins are credited only on a pass that reaches 3 s, so the award depends on
			// showCoins still being called after that time.
			if (delta_time > 3)
			{
				LevelSelection.coins_manager.AwardPoints(awarded_coins);
				awarded_coins = 0;
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// On the start screen time is already frozen; in every other state the game freezes and the
	/// pause menu is shown.
	/// </summary>
	public void OnApplicationPause() {
		if (state == 0) return;
		Time.timeScale = 0;
		state = 2;
	}
}
