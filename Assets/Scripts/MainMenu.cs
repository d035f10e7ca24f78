/*
 * Runs the game's front menu as an immediate-mode GUI state machine. A static int state picks
 * which screen OnGUI draws each frame: splash, main menu, world grid, level grid, preview,
 * genuine-version message, coin purchase, unlock proposal or credits. last_state and time_start
 * drive the half-second slide and fade between screens. Start loads textures, builds
 * screen-proportional rects and styles, and runs one-off setup on the first menu load of the
 * process. Static fields outlive scene loads, so loadNextLevel, called after a victory, can set
 * state and currentWorld before changing scene; a level pick ends in loadLevel, which builds the
 * scene name from LevelSelection tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public partial class MainMenu : MonoBehaviour
{
	
	//TEXTURES
	private Texture tex_mute;
	/// <summary>
	/// All textures are loaded from Resources in Start; several share one asset, since
	/// tex_more_games, tex_unlock and tex_recover all load Buttons/you_win.
	/// </summary>
	private Texture tex_unmute;
	private Texture tex_info;
	private Texture tex_facebook,tex_twitter,tex_gplus;
	private Texture tex_playbg,tex_pausebg,tex_logo,tex_nivell,tex_next,tex_play,tex_no,tex_preview,tex_candau,tex_full_version;
	private Texture tex_1_era,tex_2_eras;
	private Texture tex_get_free;
	private Texture tex_unlock;
	private Texture tex_recover;
	private Texture tex_coins;
	private Texture tex_coins_points;
	private Texture tex_new_levels;
	private Texture tex_game_center;
	private Texture tex_more_games;
	private Texture tex_ready3;
	private Texture tex_renmetra;
	private Texture tex_welcome;
	//BUTTON RECT
	private Rect rect_button_mute,rect_button_info,rect_button_facebook,rect_button_twitter,rect_button_gplus,rect_button_game_center,rect_button_play,rect_logo,rect_next,rect_preview,rect_ok,rect_no,rect_levels,rect_more_games,rect_lite,rect_full_version,rect_full,rect_renmetra,rect_welcome;
	//BUTTON STYLES
	private GUIStyle buttonstyle,playbuttonstyle,logostyle;
	//
	private int audio_active;
	//to know in which state the application is
	[NonSerialized] private static int state = 0;
	/// <summary>
	/// Holds the screen being left, so the next screen knows which one to slide out and in which
	/// direction; every transition sets it together with state.
	/// </summary>
	[NonSerialized] private static int last_state;
	/// <summary>
	/// Realtime moment of the last screen change. OnGUI measures its animation time t from it, and
	/// the Android back key needs more than one second since it before acting.
	/// </summary>
	[NonSerialized] private static float time_start;
	/// <summary>
	/// Index of the world whose padlock fades out over one second in drawWorldSelection; -1 means
	/// none, and it returns to -1 once the fade has run.
	/// </summary>
	[NonSerialized] private static int unlocking_level = -1;
	
	//WORLD SELECTION
	private Texture[] tex_worlds;
	//BUTTON RECT
	private float bw,bh,bm2;
	/// <summary>
	/// Shared margin that is overwritten per layout: Start sets it to 1.5% and then 5% of the
	/// height, and drawLevelSelection sets it to 0.5% of the width. It is static so loadNextLevel
	/// and drawProposeUnlock can use it in scroll offsets.
	/// </summary>
	[NonSerialized] private static float bm;
	/// <summary>
	/// Base world-button width, set in Start as (width - 5*bm)/2.6 with the 5%-height margin; on
	/// 800x480, bm is 24 and bw_w is 680/2.6, about 261.5.
	/// </summary>
	[NonSerialized] private static float bw_w;
	//BUTTON STYLES
	
	
	//LEVEL SELECTION
	[NonSerialized] public static int currentWorld;
	/// <summary>
	/// Static so the level scenes, loadLevel and loadNextLevel can read it after the menu scene is
	/// gone; it is 1-based, and every table lookup uses currentLevel-1.
	/// </summary>
	[NonSerialized] public static int currentLevel;
	private Texture tex_level_complete,tex_level_blocked,tex_level_blocked_grey,tex_star,tex_backbutton;
	//BUTTON RECT
	private Rect rect_level,rect_star,rect_button_back,rect_bg,rect_bg3;
	//BUTTON STYLES
	private GUIStyle levelbuttonstyle,starstyle;
	//next level with fade
	private int next_level; private float next_level_time;
	//SCROLL MOTION
	[NonSerialized] private static float scrollOffset,scrollCurrent;  //world scroll offset
	private float scrollStart;  //we start to drag at that position
	private bool scrolling;  //is it currently draggin'?
	/// <summary>
	/// loadNextLevel and drawProposeUnlock set it one world step, bw_w+bm, past scrollCurrent when
	/// advancing to the next world.
	/// </summary>
	[NonSerialized] private static float scrollDest; //we will animate until we reach this destination
	private float lastCw;
	
	/// <summary>
	/// Loaded in Start and played with PlayClipAtPoint at this object's position, so the sound is
	/// not tied to the component's own AudioSource.
	/// </summary>
	private AudioClip click_clip,error_clip;
	//ALERTA
	private 	bool 	alerta_visible;
	/// <summary>
	/// Message shown by showAlerta; set through createAlerta.
	/// </summary>
	private 	string	alerta_text;
	/// <summary>
	/// False shows a single next button; true shows yes and no. closeAlerta resets it to false, so
	/// callers that want yes and no set it for each alert.
	/// </summary>
	private 	bool 	alerta_buttons;
	/// <summary>
	/// Answer from the last yes/no alert, read after the alert closes by drawMainMenu (leave game)
	/// and drawLevelSelection (era unlock).
	/// </summary>
	private 	bool	alerta_result;
	/// <summary>
	/// Set when an era-unlock confirmation is open; drawLevelSelection consumes the answer once
	/// alerta_visible turns false.
	/// </summary>
	private		bool	alerta_waiting;
	/// <summary>
	/// Set by the Android back key when it asks whether to leave; drawMainMenu quits or clears it
	/// once the alert closes.
	/// </summary>
	private 	bool 	waiting_result;
	/// <summary>
	/// When true, OnGUI draws the preview label on top of every screen after the alert.
	/// </summary>
	[NonSerialized] private static bool show_preview_full;
	/// <summary>
	/// Recomputed every frame in drawLevelSelection from isWorldUnlocked; the static loadNextLevel
	/// reads it to decide whether the player has run past the free levels.
	/// </summary>
	[NonSerialized] public static bool world_unlocked;
	/// <summary>
	/// drawLevelSelection sets it to currentWorld every frame, and drawCoinsPurchase uses it to
	/// pick the in-app era product; -1 only until a world is chosen.
	/// </summary>
	private int	world_selected_to_purchase = -1;
	
	
	//banner
	private Texture txtBanner;
	/// <summary>
	/// rectBanner is set when downloadTexture finishes; rectTextBanner is set only on the first
	/// menu load of a run with more than two executions.
	/// </summary>
	private Rect rectBanner,rectTextBanner;
	
	private int correctInit;
	
	
	/// <summary>
	/// One-shot parameters for showLabel: callers set them just before a call, and showLabel resets
	/// them to MiddleCenter and white afterwards, so a setting applies to the next label only.
	/// </summary>
	[NonSerialized] static public TextAnchor default_anchor = TextAnchor.MiddleCenter;
	[NonSerialized] static public Color default_color = Color.white;
	
	[NonSerialized] static private string mile_separator;
	
	
	//FPS COUNTER
	private int frames = 0;
	/// <summary>
	/// Frame counter: Update counts frames, and once updateInterval seconds of realtime have passed
	/// since lastInterval the count moves to fps and restarts, so with 1.0 it is frames per second.
	/// </summary>
	private int fps = 0;
	private float updateInterval = 1.0f;
	private double lastInterval = 0.0;
	
	#region Credits
	/// <summary>
	/// Time.time when startCredits ran.
	/// </summary>
	float credits_time;
	/// <summary>
	/// titles and credits are parallel arrays of 16 entries indexed by current; each entry goes
	/// through LocaleManager.getLiteral before it is shown, and startAnimComplete wraps back to 0
	/// after the last one.
	/// </summary>
	string[] titles = new string[] {"", "PRODUCTION",
	"GAME_DESIGN", "PROGRAMMING", "2D_ART", "3D_art", "ANIMATION", "SOUND_EFFECTS",
	"\"Te voy a esperar\"", "\"Bso Las Aventuras de Cyrevio Jones\"", "QA_TESTERS", "MARKETING", "COMMUNITY_SUPPORT", "", "", "" };
	string[] credits = new string[] { "RENMETRA_PRODUCTION", "Oriol Fabra & Ramon Ezquerra",
	"Lluc Ferrer & Ivan Roca", "Pol Sabater & Enric Mas", "Xavi Soler & Dani Ruano",
	"Nil Cortés, TT Ibáñez Lorca,\nHugo Zabala, Luis Alberto Prieto &\nRaúl Mendaza",
	"Tomás Vela Aranda",
	"Simón Andrés Quiroga",
	"Original de Nico Arenas / Bustos / Cardona / Moya\n© Copyright by:\nExample Publishing Group, S.A.\nSample Tunes (Sample Tunes Publishing, S.L.)\nExample Telecom, S.A.U.",
	"Bruno T. Alvear / Ezequiel R. Montaner / Owen Fletcher\n© Copyright by:\nExample Publishing Group, S.A.\nExample Telecom, S.A.U.",
	"Gael Nieto, Iker Salas & Noa Bermejo",
	"Oriol Fabra",
	"Noa Bermejo & Lidia Carmona",
	"POWERED_UNITY",
	"© 2012 Example Games",
	"© 2012 Demo Studio A S.L.,\nDemo Studio B S.L.,\nDemo Studio C S.L., Demo Studio D S.A.U.,\nDemo Studio E S.L.U.,\nDemo Studio F SAC." };
	/// <summary>
	/// anim_alpha receives the fade tween's value and becomes the alpha of the credit text;
	/// anim_pos receives the slide tween's value.
	/// </summary>
	float anim_pos, anim_alpha;
	/// <summary>
	/// current is the credit entry on screen; next becomes current at the first update of each
	/// slide tween.
	/// </summary>
	int current, next;
	
	
	
	
	
	/// <summary>
	/// Created lazily by the first showLabel call and shared by every label, since it is static.
	/// </summary>
	[NonSerialized] static public GUIStyle textstyle;
	#endregion
	/// <summary>
	/// Lets loadLevel run twice for an intro level: the first call loads the intro scene and sets
	/// it, the next call loads the level and clears it. drawLevelSelection clears it every frame,
	/// so each new pick starts with the intro.
	/// </summary>
	[NonSerialized] public static bool intro_shown = false;
	
	
	//ASSETBUNDLE
	WWW download;
	/// <summary>
	/// Static so it survives scene loads; StartDownload fills it, and OnGUI unloads it while the
	/// world grid slides back to the main menu.
	/// </summary>
	[NonSerialized] static AssetBundle assetBundle;
	/// <summary>
	/// Set by StartDownload: when true the bytes came from the saved copy, are not saved again, and
	/// OnGUIDownload shows the loading message instead of a percentage.
	/// </summary>
	bool isAssetCached;
	//
	
	public void Start()
	{
		// The locale has to be loaded before any getLiteral call, including the one on the next
		// line.
		LocaleManager.loadCurrentLocale();
		mile_separator = LocaleManager.getLiteral("mile_separator");
		Application.targetFrameRate = 30;
		
		// Attaches the main thread to the Java VM before any AndroidJNI-based call that follows.
		if(Application.platform == RuntimePlatform.Android) AndroidJNI.AttachCurrentThread();
		
		// state is static, so a value above 0 means the menu is being reloaded rather than opened
		// for the first time; only then, and only in the lite build, does the component's music
		// start here.
		if(GlobalData.isLite && state>0) audio.Play();
		//LOAD RESOURCES
		click_clip = (AudioClip) Resources.Load("Audio/click", typeof(AudioClip));
		error_clip = (AudioClip) Resources.Load("Audio/error", typeof(AudioClip));
		//audio mute/unmute
		audio_active = PlayerPrefs.GetInt("GameAudio",1);
		if(audio_active==0)
		{
			AudioListener.volume = 0;
			AudioListener.pause = true;
			
		}else{
			AudioListener.volume = 1;
			AudioListener.pause = false;
		}
		
		
		tex_info = (Texture) Resources.Load("Buttons/info");
		tex_mute = (Texture) Resources.Load("Buttons/mute");
		tex_unmute = (Texture) Resources.Load("Buttons/unmute");
		tex_facebook = (Texture) Resources.Load("Buttons/facebook");
		tex_twitter = (Texture) Resources.Load("Buttons/twitter");
		tex_gplus = (Texture) Resources.Load("Buttons/plus");
		tex_game_center = (Texture) Resources.Load("Buttons/game_center");
		tex_next = (Texture) Resources.Load("Buttons/next");
		tex_play = (Texture) Resources.Load("Buttons/play");
		tex_no = (Texture) Resources.Load("Buttons/no");
		tex_preview = (Texture) Resources.Load("Textures/final_demo");
		tex_candau = (Texture) Resources.Load("Buttons/candau");
		
		tex_ready3 = (Texture) Resources.Load("Textures/ready_bg3");
		// Background strip: half the screen wide at the right, height from the texture's aspect,
		// raised by 45% of its height so only its lower part shows. For example, 800 wide with a
		// 512x256 texture gives the rect (400, -90, 400, 200).
		float cw = Screen.width * 0.5f;
		float ch = cw* tex_ready3.height / tex_ready3.width;
		rect_bg3 = new Rect(Screen.width - Screen.width * 0.5f,- ch * 0.45f , Screen.width * 0.5f, ch);
		
		
		tex_more_games = (Texture) Resources.Load("Buttons/you_win");
		// 40% of the width, starting at 30% so it is centred, and raised one and a half of its own
		// heights above the bottom edge.
		float w = Screen.width * 0.4f;
		float h = w* tex_more_games.height / tex_more_games.width;
		rect_more_games = new Rect(Screen.width * 0.3f ,Screen.height-h*1.5f, w, h);
		
		
		tex_pausebg = (Texture) Resources.Load("Textures/pause_bg");
		tex_playbg = (Texture) Resources.Load("Buttons/playbg");
		tex_logo = (Texture) Resources.Load("Buttons/logo_cyrevio_menu");
		
		tex_nivell = (Texture) Resources.Load("Buttons/nivell");
		
		tex_renmetra = (Texture) Resources.Load("Textures/renmetra");
		tex_welcome = (Texture) Resources.Load("Textures/welcome");
		
		tex_1_era = (Texture) Resources.Load("Buttons/1_era");
		tex_2_eras = (Texture) Resources.Load("Buttons/2_eras");
		tex_get_free = (Texture) Resources.Load("Buttons/get_free");
		tex_unlock = (Texture) Resources.Load("Buttons/you_win");
		tex_recover = (Texture) Resources.Load("Buttons/you_win");
		tex_coins = (Texture) Resources.Load("Buttons/gold");
		tex_coins_points = (Texture) Resources.Load("Buttons/gold_coins");
		tex_new_levels = (Texture) Resources.Load("Buttons/new_levels");
		rect_levels = new Rect(0,0,1,1);
		
		//Align BACKGROUND PAUSE
		float ml = 0.1f;
		// Pause panel inset 10% from the left and top and 80% of the width wide; its height
		// follows the texture's aspect from that width, not from the screen height.
		rect_bg = new Rect(Screen.width*ml, Screen.height*ml, Screen.width*(1-ml*2), Screen.width*(1-ml*2)*tex_pausebg.height/ tex_pausebg.width);
		
		
		
		//LOAD WORLD ICONS
		int i=0;
		// One icon per world, loaded under Worlds/ by the name in LevelSelection.LevelButton;
		// drawWorldSelection takes the shape of every button from icon 0.
		tex_worlds = new Texture[LevelSelection.LevelCount.Length];
		for(i=0;i<LevelSelection.LevelCount.Length;i++) tex_worlds[i] = (Texture) Resources.Load("Worlds/"+LevelSelection.LevelButton[i]);
		
		//ALIGN WORLD BUTTONS ONE COLUMN
		bw = Screen.height*0.15f;			//we want them 15% of the height so we can see 5 of them
		bm = Screen.height*0.015f;  // and they have to be centered
		
		
		//BUTTONS RECT
		rect_button_mute = new Rect(bm, Screen.height - bw - bm, bw,bw);
		rect_button_info = new Rect(bm, Screen.height - bw*2 - bm*2, bw,bw);
		
		bw = Screen.height*0.15f;			//we want them 15% of the height so we can see 5 of them
		bm = Screen.height*0.015f;  // and they have to be centered
		
		//BUTTONS RECT
		rect_button_facebook = new Rect(bm, bm, bw,bw);
		rect_button_twitter = new Rect(bm, bw+2*bm, bw,bw);
		rect_button_gplus = new Rect(bm, 2*bw+3*bm, bw,bw);
		rect_button_game_center = new Rect(bm, 2*bw + 3*bm, bw,bw);
		
		//SPLASH RENMETRA
		w = Screen.width;
		h = w* tex_renmetra.height / tex_renmetra.width;
		float x = (Screen.height - h)/2;
		rect_renmetra = new Rect(0,x , w,h);
		
		//WELCOME
		h = Screen.height;
		w = tex_welcome.width * h / tex_welcome.height;
		x = (Screen.width - w)/2;
		rect_welcome = new Rect(x/2,0 , w,h);
		rect_full = new Rect(0,0,Screen.width,Screen.height);
		
		//INIT BUTTON STYLES
		buttonstyle = new GUIStyle();
		buttonstyle.normal.textColor = Color.white;
		buttonstyle.alignment = TextAnchor.MiddleCenter;
		
		//styles
		playbuttonstyle = new GUIStyle();
		playbuttonstyle.normal.textColor = Color.white;
		playbuttonstyle.normal.background = (Texture2D) tex_playbg;
		playbuttonstyle.alignment = TextAnchor.MiddleCenter;
		playbuttonstyle.font = (Font) Resources.Load("Fonts/GLAWB");
		
		//Align and dimension LOGO
		
		logostyle = new GUIStyle();
		logostyle.normal.background = (Texture2D) tex_logo;
		// Logo takes the right half of the screen, starting at 45% of the width and 10% of the
		// height, with its height from the texture's aspect.
		rect_logo = new Rect(Screen.width*0.45f,Screen.height*0.1f, Screen.width*0.5f, Screen.width*0.5f* tex_logo.height/tex_logo.width);
		
		w = Screen.width*0.3f;
		h = w*tex_playbg.height/tex_playbg.width;
		// Play button is 30% of the width and centred under the logo's midpoint; its top is at
		// half the screen height minus a third of its width.
		rect_button_play = new Rect(rect_logo.xMin+rect_logo.width/2-w/2,Screen.height/2-w/3, w, h);
		
		if(GlobalData.isLite)
		{
			tex_full_version = (Texture) Resources.Load("Textures/buy_full");
			float fw = Screen.width*0.3f;
			float fh = fw*tex_full_version.height/tex_full_version.width;
			// Buy-full banner, lite build only: centred under the logo with its bottom edge at 96%
			// of the height.
			rect_full_version = new Rect(rect_logo.xMin+rect_logo.width/2-fw/2,Screen.height*0.96f-fh, fw, fh);
		}
		
		
		
		//BUTTON STYLES
		tex_level_complete = (Texture) Resources.Load("Buttons/levelbg");
		tex_level_blocked = (Texture) Resources.Load("Buttons/levelblockbg");
		tex_level_blocked_grey = (Texture) Resources.Load("Buttons/levelblockbg_grey");
		
		tex_star = (Texture) Resources.Load("Buttons/star");
		tex_backbutton = (Texture) Resources.Load("Buttons/back");
		
		
		
		//PREVIEW FULL GAME
		bh = Screen.height*0.8f;
		bw = bh * tex_preview.width / tex_preview.height;
		rect_preview = new Rect(((Screen.width-bw)/2),((Screen.height-bh)/2),bw,bh);
		
		//ALIGN BACK BUTTON
		bw = Screen.width*0.1f;
		bm = Screen.height*0.05f;
		rect_button_back = new Rect(bm, Screen.height - bm - bw, bw,bw);
		rect_next = new Rect(Screen.width/2-bw/2,Screen.height*0.6f, bw,bw);
		rect_ok = new Rect(Screen.width/2-bw/2+bw,Screen.height*0.6f, bw,bw);
		rect_no = new Rect(Screen.width/2-bw/2-bw,Screen.height*0.6f, bw,bw);
		
		
		//INIT BUTTON STYLES
		levelbuttonstyle = new GUIStyle();
		levelbuttonstyle.normal.textColor = Color.white;
		levelbuttonstyle.normal.background = (Texture2D) tex_level_complete;
		levelbuttonstyle.alignment = TextAnchor.UpperCenter;
		levelbuttonstyle.font = (Font) Resources.Load("Fonts/sketch");
		// Padding comes from the bh and bw values at this point, the preview height and back
		// width; drawLevelSelection recomputes it every frame.
		levelbuttonstyle.padding.top = (int)(bh*0.3f); levelbuttonstyle.padding.right = (int)(bw*0.2f);
		
		
		//ALIGN AND DIMENSION LEVEL SELECTION
		bw_w = (Screen.width-bm*2-bm*3)/2.6f;
		
		
		
		//SOME INITIALIZATIONS
		time_start=Time.realtimeSinceStartup;
		// Sets normal speed so time-scaled values, such as Time.time in the credits and the
		// tweens, advance on this screen.
		Time.timeScale=1;
		
		
		//INITIALIZE MOBILE INTEGRATION
		mobileIntegration.inicializar(LevelSelection.getUrlCurrent(),GlobalData.isLite);
		mobileIntegration.trackPageView(Application.loadedLevelName);
		// The lite build hides the ad right after the integration is set up.
		if(GlobalData.isLite)
			mobileIntegration.hideAd();
		
		// fistTime is static, so this block runs on the first menu load of the process only, even
		// though Start runs on every reload.
		if(fistTime) //Only the first time the Menu is initialized
		{
			if(GameCenterBinding.isGameCenterAvailable())
				GameCenterBinding.authenticateLocalPlayer();
			// The coin manager is stored in LevelSelection.coins_manager, where showCoins, the
			// unlock buttons and drawCoinsPurchase read points from it.
			LevelSelection.coins_manager = new TapjoyPointsManager("YOUR_TAPJOY_KEY","PendingUpdate", LevelSelection.isAmazon);
			
			
			GlobalData.notGeniune = ! checkGenuineVersion();
			
			//counter
			int num_exec = PlayerPrefs.GetInt("NumExecutions",0);
			num_exec++;
			PlayerPrefs.SetInt("NumExecutions",num_exec);
			PlayerPrefs.Save();
			
			if(num_exec>2)
			{
				mobileIntegration.GetCrossPromotion(LevelSelection.isAmazon);
				// The banner image is fetched only if the promotion call has left a non-empty id;
				// while the id stays non-empty, OnGUI disables the menu and drawMainMenu shows the
				// banner.
				if(mobileIntegration.id_banner!=string.Empty)
					StartCoroutine(downloadTexture());
				rectTextBanner = new Rect(Screen.width/2,Screen.height*0.2f,Screen.width*0.45f,Screen.height*0.6f);
			}
			
			fistTime = false;
		}
		
		
	}
	
	public IEnumerator downloadTexture()
	{
		// The banner URL is built from id_banner; the loop yields until the request reports done.
		WWW www = new WWW("http://www.games.example/images/banners/banner"+mobileIntegration.id_banner+".png");
		
		while (!www.isDone) yield return www;
		
		txtBanner = www.texture;
		
		// Banner is 40% of the width at 5% from the left and centred vertically. A 400x200 image
		// on 800x480 gives w 320, h 160 and lh 160.
		float w = Screen.width*0.4f;
		float h = txtBanner.height*w/txtBanner.width;
		float lh = (Screen.height - h) /2;
		rectBanner = new Rect(Screen.width*0.05f, lh, w,h);
		
	}
	
	//ALERTA
	public void createAlerta(string text)
	{
		// Only the text and visibility are set; callers set alerta_buttons in the same frame to
		// get yes and no.
		alerta_text = text;
		alerta_visible = true;
	}
	
	public void closeAlerta()
	{
		alerta_visible = false;
		// Resetting to single-button mode here makes the next alert default to the next button
		// unless its caller asks again.
		alerta_buttons=false;
	}
	
	public void showAlerta()
	{
		// Called by OnGUI after GUI.enabled has been reset, so the alert stays active while
		// everything behind it was drawn disabled.
		if(alerta_visible)
		{
			//make background blocker
			GUI.enabled = true;
			buttonstyle.normal.background = (Texture2D) tex_pausebg;
			GUI.Box( rect_bg, "", buttonstyle);
			//SET UP
			GUI.color = new Color(1,1,1,1);
			float gap_x = 0.2f;
			default_anchor = TextAnchor.MiddleLeft;
			// The message box starts at 40% of the width and 20% of the height and is 40% of each
			// wide.
			showLabel(Screen.width*gap_x*2, Screen.height*gap_x, Screen.width*(1-3*gap_x), Screen.height*(1-3*gap_x), 30, alerta_text);
			buttonstyle.normal.background = null;
			// The buttons go into a full-screen window, which IMGUI draws above ordinary controls;
			// the background is cleared first so the window itself is invisible.
			GUI.Window(0, new Rect(0,0,Screen.width,Screen.height), showAlertaWindow, "", buttonstyle);
			
			
		}
	}
	
	[NonSerialized] private static bool fistTime = true;
	/// <summary>
	/// Draws the alert's buttons: one next button that only closes, or yes and no, which record
	/// alerta_result before closing so the waiting caller can read it on a later frame.
	/// </summary>
	public void showAlertaWindow(int windowID) //CLOSE BUTTONS
	{
		
		if(!alerta_buttons)
		{
			buttonstyle.normal.background = (Texture2D) tex_next;
			if(GUI.Button(rect_next, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				closeAlerta();
			}
		}else{
			buttonstyle.normal.background = (Texture2D) tex_play;
			if(GUI.Button(rect_ok, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				alerta_result=true;
				closeAlerta();
			}
			buttonstyle.normal.background = (Texture2D) tex_no;
			if(GUI.Button(rect_no, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				alerta_result=false;
				closeAlerta();
			}
		}
	}
	
	/// <summary>
	/// Counts frames for the FPS value and handles the Android back key as a step back through the
	/// screen states.
	/// </summary>
	public void Update()
	{
		//FPSCOUNTER
		frames++;
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow >= lastInterval + updateInterval) {
			fps= frames;
			frames = 0;
			lastInterval = timeNow;
		}
		
		
		//BACK BUTTON ANDROID
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			// While the coin store overlay is open, back only closes it.
			if(InAppPayments.is_enabled) InAppPayments.is_enabled = false;
			else
			{
				 // On the splash and the main menu, after the one-second wait, the first press
				 // opens a yes/no leave question and a press while any alert is visible quits.
				 if(state<=2)
				{
					if(Time.realtimeSinceStartup - time_start>1) //wait a second before closing or removing alerts
					{
						if(!alerta_visible)
						{
							createAlerta(LocaleManager.getLiteral("LEAVE_GAME"));
							alerta_buttons=true;
							waiting_result=true;
						}else{
							Application.Quit();
						}
					}
				}else if(state==3)
				{
					if(Time.realtimeSinceStartup - time_start>1) //wait a second before going back
					{
						state = 2;
						last_state = 3;
						time_start=Time.realtimeSinceStartup;
					}
				}else if(state==4)
				{
					if(Time.realtimeSinceStartup - time_start>1) //wait a second before going back
					{
						state = 3;
						last_state = 4;
						time_start=Time.realtimeSinceStartup;
					}
				}else if(state==7)
				{
					if(Time.realtimeSinceStartup - time_start>1) //wait a second before going back
					{
						state = 4;
						last_state = 7;
						time_start=Time.realtimeSinceStartup;
					}
				}
			}
		}
	}
	
	public void OnGUI()
	{
		GUI.depth = 1000;
		// The welcome image is drawn first on every frame as the backdrop for all screens.
		GUI.DrawTexture(rect_welcome,tex_welcome);
		float t = Time.realtimeSinceStartup - time_start; float alpha = 1;
		float scale = 1;
		Vector3 gp = new Vector3();
		
		// The store overlay replaces the whole menu while it is enabled.
		if(InAppPayments.is_enabled)
		{
			showCoins();
			return;
		}
		
		
		// An open alert or a pending banner disables all screen controls below; GUI.enabled is
		// restored before showAlerta, and the banner code enables it for its own buttons.
		if(alerta_visible || mobileIntegration.id_banner!=string.Empty) GUI.enabled = false;
		if(state==0)
		{
			// Splash: for three seconds only the zooming splash shows; from 3 to 4 seconds the
			// menu is drawn behind it while alpha = 4-t fades it out.
			if(t > 3)
			{
				alpha = 4-t;
				GUI.color = new Color(0,0,0,1);
				buttonstyle.normal.background = (Texture2D) tex_renmetra;
				GUI.Button(rect_full,"",buttonstyle);
				GUI.color = new Color(1,1,1,1);
				buttonstyle.normal.background = (Texture2D) tex_welcome;
				GUI.Button(rect_welcome,"",buttonstyle);
				
				drawMainMenu();
			}
			
			// The zoom grows from 1.0 to 1.1 over four seconds around the screen centre; at t 3.5
			// the scale is 1.0875 and the offset shifts by -0.04375 of the screen size.
			scale = 1+(t/4) * 0.1f;
			gp = new Vector3((-(scale-1)*Screen.width/2), (-(scale-1) *Screen.height/2), 0);
			GUI.matrix = Matrix4x4.TRS (gp, Quaternion.identity, Vector3.one*scale) ;
			GUI.color = new Color(1,1,1,alpha);
			
			buttonstyle.normal.background = (Texture2D) tex_renmetra;
			// A tap or t above 4 ends the splash and moves to the main menu.
			if(GUI.Button(rect_renmetra,"",buttonstyle) || t>4)
			{
				//next state
				time_start=Time.realtimeSinceStartup;
				state=2;
				last_state = 0;
			}
			
		}else if(state==1)
		{
			drawMainMenu();
			// Fades the black cover and the welcome image out between 2.5 and 3 seconds (at t 2.75
			// alpha is 0.5); a tap on either, or t above 3, moves to the main menu.
			if(t > 2.5f) alpha =  (3-t) * 2;
			GUI.color = new Color(0,0,0,alpha);
			buttonstyle.normal.background = (Texture2D) tex_renmetra;
			if(GUI.Button(rect_full,"",buttonstyle))
			{
				time_start=Time.realtimeSinceStartup;
				last_state = 1;
				state =2;
				
			}
			
			GUI.color = new Color(1,1,1,alpha);
			buttonstyle.normal.background = (Texture2D) tex_welcome;
			if(GUI.Button(rect_welcome,"",buttonstyle)||t>3)
			{
				//next state
				time_start=Time.realtimeSinceStartup;
				last_state = 1;
				state =2;
			}
		}else if(state==2) //scroll in
		{
			alpha = 1;
			// Coming back from the world grid, the grid slides right and fades out during the
			// first half second, then the menu fades in: at t 0.75 alpha is 0.5.
			if(last_state == 3)
			{
				if(t < 0.5f)
				{
					alpha = 1-t*2;
					gp = new Vector3(Mathf.SmoothStep(0,Screen.width,t*2),0,0);
					GUI.matrix = Matrix4x4.TRS (gp, Quaternion.identity, Vector3.one) ;
					
					// The era asset bundle is released when the player leaves the world grid for
					// the menu.
					if(assetBundle != null) assetBundle.Unload(true);assetBundle = null;
					
					drawWorldSelection(alpha);
					
				}
				if(t < 1) alpha = (t-0.5f)*2;
				else alpha = 1;
				
			}
			GUI.color = new Color(1,1,1, alpha);
			GUI.matrix = Matrix4x4.identity;
			drawMainMenu();
		}else if(state==3) //world selection
		{
			if(t < 0.5f)
			{
				alpha = 1-t*2;
				// During the first half second, the screen being left slides out: the menu to the
				// left, or the level grid to the right.
				if(last_state == 2)
				{
					gp = new Vector3(Mathf.SmoothStep(0,-Screen.width,t*2),0,0);
					GUI.matrix = Matrix4x4.TRS (gp, Quaternion.identity, Vector3.one) ;
					drawMainMenu();
				}else if(last_state == 4)
				{
					gp = new Vector3(Mathf.SmoothStep(0,Screen.width,t*2),0,0);
					GUI.matrix = Matrix4x4.TRS (gp, Quaternion.identity, Vector3.one) ;
					drawLevelSelection();
				}
			}
			// The world grid fades in between 0.5 and 1 second; when last_state is 3, as set by
			// loadNextLevel and drawProposeUnlock, it appears at full alpha at once.
			if(t < 1 && last_state != 3) alpha = (t-0.5f)*2;
			else alpha = 1;
			GUI.color = new Color(1,1,1, alpha);
			GUI.matrix = Matrix4x4.identity;
			drawWorldSelection(alpha);
		}else if(state==4) //level selection
		{
			// From the world grid, the grid slides left and fades out during the first half second
			// before the level grid fades in; from any other screen the level grid simply fades in
			// over half a second.
			if(last_state == 3)
			{
				if(t<0.5f)
				{
					alpha = 1-t*2;
					gp = new Vector3(Mathf.SmoothStep(0,-Screen.width,t*2),0,0);
					GUI.matrix = Matrix4x4.TRS (gp, Quaternion.identity, Vector3.one) ;
					GUI.color = new Color(1,1,1,alpha);
					drawWorldSelection(alpha);
				}
				if(t < 1) alpha = (t-0.5f)*2;
				else alpha = 1;
			}else{
				if(t<0.5f) alpha = t*2;
				else alpha = 1;
			}
			
			GUI.color = new Color(1,1,1, alpha);
			GUI.matrix = Matrix4x4.identity;
			drawLevelSelection();
		}else if(state==5) //preview
		{
			buttonstyle.normal.background = (Texture2D) tex_preview;
			if(GUI.Button(rect_preview, "", buttonstyle))
			{
				// Tapping the preview sends the lite build to the store; the full build returns to
				// the menu with a fresh transition.
				state=2;
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				if(GlobalData.isLite) //GO TO APP STORE
				{
					
					LevelSelection.goToAppStore();
					
				}else{
					state=2;
					last_state = 2;
					time_start=Time.realtimeSinceStartup;
				}
			}
			
			showLabel(rect_preview.xMin+rect_preview.width*0.1f,rect_preview.yMin+rect_preview.height*0.1f,rect_preview.width*0.8f,rect_preview.height*0.25f,24,((!GlobalData.isLite)?LocaleManager.getLiteral("CONGRATULATIONS_GAME_COMPLETE"):LocaleManager.getLiteral("GOTO_FULL")));
			
			GUI.color = new Color(1,1,1, alpha);
			buttonstyle.normal.background = (Texture2D) tex_backbutton;
			if(GUI.Button(rect_button_back, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				state = 2;
				last_state = 2;
				time_start=Time.realtimeSinceStartup;
			}
			
		}else if(state==6)
		{
			showLabel(rect_preview.xMin+rect_preview.width*0.1f,rect_preview.yMin+rect_preview.height*0.1f,rect_preview.width*0.8f,rect_preview.height*0.25f,24, LocaleManager.getLiteral("VERSION_NOT_GENUINE"));
			
			GUI.color = new Color(1,1,1, alpha);
			buttonstyle.normal.background = (Texture2D) tex_backbutton;
			if(GUI.Button(rect_button_back, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				state = 2;
				last_state = 2;
				time_start=Time.realtimeSinceStartup;
			}
		}else if(state==7)
		{
			//buy coins
			drawCoinsPurchase();
		}else if(state==8)
		{
			//propose unlock
			drawProposeUnlock();
		}else if(state==9)
		{
			//credits
			drawCredits();
		}else if(state==10)
		{
			// startCredits switches state to 9 at once, so this branch runs for a single frame.
			startCredits();
		}
		// The coin bar is drawn on every screen from the main menu onward.
		if(state>=2) showCoins();
		GUI.enabled = true;
		
		
		showAlerta();
		
		
		
		//PREVIEW
		if(show_preview_full)
		{
			showLabel(rect_preview.xMin+rect_preview.width*0.1f,rect_preview.yMin+rect_preview.height*0.1f, rect_preview.width*0.8f,rect_preview.height*0.2f, 24, LocaleManager.getLiteral("PREVIEW_FULL"));
		}
		
		
		
		
	}
	
	//CREDITS
	public virtual void drawCredits()
	{
		// Elapsed time since the credits started, measured in scaled time.
		float t = Time.time - credits_time;
		
		GUI.Button(rect_logo,"",logostyle);
		GUI.color = new Color(1,1,1,1);
		buttonstyle.normal.background = (Texture2D) tex_backbutton;
		if(GUI.Button(rect_button_back, "", buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			// Leaving stops the chained tweens on this object so their callbacks stop changing
			// current and anim_alpha.
			iTween.Stop(gameObject);
			state = 2;
			last_state = 9;
			time_start=Time.realtimeSinceStartup;
		}
		//show title
		float alpha = anim_alpha;
		Color alpha_color = GUI.color; //ALPHA
		alpha_color.a = alpha;
		GUI.color = alpha_color;
		default_color = new Color(0.007f,0.63f,0.86f);
		default_anchor = TextAnchor.LowerCenter;
		// The title is anchored to the bottom of the upper half and the credit to the top of the
		// lower half; the color and anchor have to be set before each label, because showLabel
		// resets them.
		showLabel(0,0,Screen.width, Screen.height/2, 42, LocaleManager.getLiteral(titles[current]));
		
		default_color = Color.white;
		default_anchor = TextAnchor.UpperCenter;
		// Entries longer than 40 characters use size 30 instead of 42 so multi-line text fits.
		if(credits[current].Length>40)
			showLabel(0,Screen.height/2, Screen.width, Screen.height/2, 30, LocaleManager.getLiteral(credits[current]));
		else
			showLabel(0,Screen.height/2, Screen.width, Screen.height/2, 42, LocaleManager.getLiteral(credits[current]));
		
		
	}
	
	/// <summary>
	/// Loads the asset bundle for currentWorld, reusing a saved copy for the current build number
	/// when one exists and saving the bytes after a fresh download.
	/// </summary>
	public IEnumerator StartDownload()
	{
		
		string file = LevelSelection.getEraFilename(currentWorld);
		
		//check if file already exist
		isAssetCached = mobileIntegration.persistentDownloadExists(file, LevelSelection.buildNumber);
		//get url
		string url = mobileIntegration.getAssetDownloadURL(file, isAssetCached, LevelSelection.buildNumber);
		//download
		download = new WWW(url);
		//check if it has successfully downloaded
		yield return download;
		// On success the bundle is kept and a fresh download is saved before the request is
		// disposed; on error only the message is printed and download stays set, so OnGUIDownload
		// shows the error text.
		if(download.error == null)
		{
			assetBundle = download.assetBundle;
			if(!isAssetCached)
				mobileIntegration.savePersistentAsset(file, download.bytes, LevelSelection.buildNumber);
			download.Dispose();download=null;
		}else{
			print(download.error);
		}
		
	}
	
	/// <summary>
	/// Starts StartDownload when no request exists, otherwise shows progress: a progress of 0.437
	/// shows Downloading 43%. A saved copy shows the loading message whatever the progress.
	/// </summary>
	public virtual void OnGUIDownload()
	{
		//ASSETBUNDLE
		if(download==null)
		{
			StartCoroutine(StartDownload());
		}
		else
		{
			int prog = (int)(download.progress*100);
			
			if(download.error==null)
			{
				if(!isAssetCached)
					if(prog<100) showLabel(Screen.width*0.2f, Screen.height*0.4f, Screen.width*0.6f, Screen.height*0.2f, 42, "Downloading "+prog+"%"); //downloading
					else showLabel(Screen.width*0.2f, Screen.height*0.4f, Screen.width*0.6f, Screen.height*0.2f, 42, "Done! Wait a moment please..."); //wait a moment to load
				else showLabel(Screen.width*0.2f, Screen.height*0.4f, Screen.width*0.6f, Screen.height*0.2f, 42, "Loading. Wait a moment please..."); //wait a moment to load
			}else{
				showLabel(Screen.width*0.2f, Screen.height*0.4f, Screen.width*0.6f, Screen.height*0.2f, 42, "Some error occurred while downloading.");
			}
			
		}
	}
	
	/// <summary>
	/// Slide tween update: the first update after the tween starts makes next the shown entry.
	/// </summary>
	public void startAnimUpdate(float size)
	{
		current = next;
		anim_pos = size;
	}
	/// <summary>
	/// Called at the start of both tweens so each new entry begins invisible.
	/// </summary>
	public void start2AnimAlpha()
	{
		anim_alpha=0;
	}
	public void startAnimAlpha(float size)
	{
		anim_alpha = size;
	}
	/// <summary>
	/// Chains the credits roll: next advances and wraps from 15 to 0, and a new slide and fade are
	/// both scheduled after a three-second delay. The slide calls this method again when it ends,
	/// so entries change about every five seconds.
	/// </summary>
	public void startAnimComplete()
	{
		next = current+1;
		if(next>=credits.Length) next = 0;
		
		iTween.ValueTo(gameObject, new Hashtable{
			{"from",1f},
			{"to",0f},
			{"onupdate","startAnimUpdate"},
			{"oncomplete","startAnimComplete"},
			{"onstart","start2AnimAlpha"},
			{"time",2f}, {"delay",3f},{"easetype", "easeOutElastic" }});
		
		
		iTween.ValueTo(gameObject, new Hashtable{
			{"from",0f},
			{"to",1f},
			{"onupdate","startAnimAlpha"},
			{"onstart","start2AnimAlpha"},
			{"time",1f}, {"delay",3f},{"easetype", "easeOutQuad" }});
		
	}
	
	/// <summary>
	/// Starts the credits screen: plays its music, switches to state 9 and starts the first slide
	/// at once, with the first fade-in after half a second.
	/// </summary>
	public void startCredits()
	{
		
		audio.clip = (AudioClip) Resources.Load("Audio/Music/Te voy a esperar", typeof(AudioClip));
		audio.Play();
		state = 9;
		last_state = 1;
		credits_time = Time.time;
		current = 0; next=0;
		anim_pos=1;
		
		iTween.ValueTo(gameObject, new Hashtable{
			{"from",1f},
			{"to",0f},
			{"onupdate","startAnimUpdate"},
			{"onstart","start2AnimAlpha"},
			{"oncomplete","startAnimComplete"},
			{"time",2f}, {"delay",0f},{"easetype", "easeOutElastic" }});
		
		anim_alpha=0;
		iTween.ValueTo(gameObject, new Hashtable{
			{"from",0f},
			{"to",1f},
			{"onstart","start2AnimAlpha"},
			{"onupdate","startAnimAlpha"},
			{"time",1f}, {"delay",0.5f},{"easetype", "easeOutQuad" }});
	}
	
	//DRAW MAIN MENU
	public virtual void drawMainMenu()
	{
		//info
		buttonstyle.normal.background = (Texture2D) tex_info;
		// Info and mute act only in state 2, because the menu is also drawn under the splash and
		// during transitions.
		if(GUI.Button(rect_button_info, "",buttonstyle) && state==2) startCredits();
		//audio
		buttonstyle.normal.background = (Texture2D) ((audio_active==0)?tex_mute:tex_unmute);
		// Toggles the stored preference and applies the same volume and pause pair that Start
		// uses.
		if(GUI.Button(rect_button_mute, "", buttonstyle) && state==2)
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			if(audio_active==0) audio_active=1;
			else audio_active=0;
			
			PlayerPrefs.SetInt("GameAudio",audio_active);
			PlayerPrefs.Save();
			
			if(audio_active==0)
			{
				AudioListener.volume = 0;
				AudioListener.pause = true;
				
			}else{
				AudioListener.volume = 1;
				AudioListener.pause = false;
			}
		}
		
		buttonstyle.normal.background = (Texture2D) tex_facebook;
		// In state 2 these open the social pages; while the menu shows under the splash, a tap
		// skips straight to the main menu.
		if(GUI.Button(rect_button_facebook, "",buttonstyle))
		{
			if(state == 2)
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				Application.OpenURL("https://www.facebook.com/examplegame");
			}else
			{
				last_state = 1;
				state=2;
				time_start=Time.realtimeSinceStartup;
			}
		}
		buttonstyle.normal.background = (Texture2D) tex_twitter;
		if(GUI.Button(rect_button_twitter, "",buttonstyle))
		{
			if(state == 2)
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				Application.OpenURL("https://twitter.com/examplegame");
			}else
			{
				last_state = 1;
				state=2;
				time_start=Time.realtimeSinceStartup;
			}
		}
		
		// Logo and play button are hidden while a banner id is pending.
		if(mobileIntegration.id_banner==string.Empty)
		{
			GUI.Label(rect_logo,"",logostyle);
			if(GUI.Button(rect_button_play, "",playbuttonstyle))
			{
				// From the main menu play opens the world grid; during the splash it only skips to
				// the main menu.
				if(state==2)
				{
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					state = 3;
					last_state = 2;
				}else{
					last_state = 1;
					state=2;
				}
				time_start=Time.realtimeSinceStartup;
			}
			
			
			// The label is drawn only up to state 2, because showLabel replaces GUI.matrix with a
			// scale-only matrix, so it would not follow the sliding transform used while state 3
			// animates.
			if(state <= 2)
			{
				default_color = new Color(0.007f,0.63f,0.86f);
				
				showLabel(rect_button_play.x,rect_button_play.y,rect_button_play.width,rect_button_play.height,58, LocaleManager.getLiteral("PLAY"));
			}
			
		}
		//WAITING FOR LEAVE GAME ANSWER
		if(waiting_result && !alerta_visible)
		{
			if(alerta_result) Application.Quit();
			else waiting_result = false;
		}
		
		//BANNER
		if(!alerta_visible && mobileIntegration.id_banner!=string.Empty)
		{
			GUI.enabled = true;
			// Banner overlay: the whole screen is dimmed to 75% black, with the image on the left
			// and the title and description on the right.
			GUI.color = new Color(0,0,0,0.75f);
			buttonstyle.normal.background = (Texture2D) tex_renmetra;
			GUI.Box( rect_full, "", buttonstyle);
			GUI.color = new Color(1,1,1,1);
			if(txtBanner!=null) GUI.DrawTexture(rectBanner,txtBanner);
			default_anchor = TextAnchor.UpperLeft;
			showLabel(rectTextBanner.x,rectTextBanner.y,rectTextBanner.width,rectTextBanner.height,28,mobileIntegration.titulo+"\n\n"+mobileIntegration.descripcion);
			// The shared rect_ok and rect_no are moved to 85% and 70% of the width only while
			// their buttons are drawn, then restored, so the alert buttons keep their own
			// positions.
			float x = rect_ok.x;
			rect_ok.x = Screen.width*0.85f;
			buttonstyle.normal.background = (Texture2D) tex_play;
			if(GUI.Button(rect_ok, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				alerta_result=true;
				string plat=Application.platform.ToString().ToLower();
				if(LevelSelection.isAmazon) plat="amazon";
				// Reports the click with the product id, banner id and the lowercased platform
				// name, replaced by amazon when LevelSelection.isAmazon; clearing id_banner closes
				// the banner and re-enables the menu.
				Application.OpenURL("http://www.games.example/banner_server.php?id_producto="+mobileIntegration.PRODUCT_ID+"&accion=click&id_banner="+mobileIntegration.id_banner+"&platform="+plat);
				mobileIntegration.id_banner=string.Empty;
			}
			rect_ok.x = x;
			
			x = rect_no.x;
			rect_no.x = Screen.width*0.7f;
			buttonstyle.normal.background = (Texture2D) tex_no;
			if(GUI.Button(rect_no, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				alerta_result=false;
				mobileIntegration.id_banner = string.Empty;
			}
			rect_no.x = x;
		}
	}
	
	//DRAW WORLD SELECTION
	public virtual void drawWorldSelection(float alpha)
	{
		
		bw = bw_w*1.2f;
		bh = bw*tex_worlds[0].height/tex_worlds[0].width;
		
		float x_s = (Screen.width - bw*2-bm)/2;
		for(int j=0;j<LevelSelection.LevelCount.Length;j++)
		{
			// Worlds with no levels are greyed and drawn at 60% of the alpha.
			if(LevelSelection.LevelCount[j]==0) GUI.color = new Color(0.7f,0.7f,0.7f,alpha*0.6f);
			else GUI.color = new Color(1,1,1, alpha);
			
			// j=3 goes to column 1 of row 1.
			int i = j%2; int n = j/2;
			int completed = 1;
			// A world opens when the previous world's last level has a non-zero saved value; for
			// j=2 with 20 levels in world 1 the key is LevelComplete_1_20. World 0 is always open.
			if(j>0) completed = PlayerPrefs.GetInt("LevelComplete_"+(j-1)+"_"+LevelSelection.LevelCount[j-1],0); //completed previous world
			//DEFINE RECT
			rect_levels = new Rect(i*(bm+bw)+x_s,n*(bh+bm)+(Screen.height-(bh+bm)*2)/2,bw,bh);
			
			//DRAW THE BUTTON
			buttonstyle.normal.background = (Texture2D) tex_worlds[j];
			if(GUI.Button(rect_levels, "", buttonstyle))
			{
				if(LevelSelection.LevelCount[j]>0)
				{
					if(completed>0)
					{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						currentWorld = j;
						state = 4;
						last_state = 3;
						time_start=Time.realtimeSinceStartup;
						world_selected_to_purchase = j;
					}else{
						AudioSource.PlayClipAtPoint(error_clip, transform.position);
						createAlerta(LocaleManager.getLiteral("YOU_MUST_COMPLETE_ERA"));
					}
				}else{
					AudioSource.PlayClipAtPoint(error_clip, transform.position);
					createAlerta(LocaleManager.getLiteral("NEW_LEVELS"));
				}
				
			}
			
			//DRAW WORLD NAME
			if(state==3)
			{
				default_color = new Color(0.007f,0.63f,0.86f);
				default_anchor = TextAnchor.LowerCenter;
				// Names are drawn only in state 3 for the same matrix reason as the play label.
				showLabel(rect_levels.xMin, rect_levels.yMin, rect_levels.width*0.9f,rect_levels.height*0.9f, 36, LocaleManager.getLiteral("NAME_WORLD_"+(j+1)));
			}
			//DRAW NEW ICON
			if(LevelSelection.LevelsNew[j]>0)
			{
				// The new-levels badge shrinks rect_levels to 30% square in its corner; the
				// padlock rect below reads only its position, which stays the same.
				rect_levels.width = rect_levels.width*0.3f;
				rect_levels.height = rect_levels.width;
				GUI.DrawTexture(rect_levels, tex_new_levels);
			}
			//DRAW CANDAU ICON
			Rect c = new Rect(rect_levels.x+bw*0.9f/2-bw*0.2f, rect_levels.y+bh*0.2f, bw*0.4f, bw*0.4f*tex_candau.height/tex_candau.width);
			// A locked world shows a padlock; a world just opened by loadNextLevel or
			// drawProposeUnlock fades its padlock out over one second, then clears
			// unlocking_level.
			if(j>0 && completed==0) GUI.DrawTexture(c, tex_candau);
			else if(unlocking_level == j)
			{
				float u = Time.realtimeSinceStartup - time_start;
				if(u < 1)
				{
					GUI.color = new Color(1,1,1, (1-u/1)*alpha);
					GUI.DrawTexture(c, tex_candau);
				}else{unlocking_level = -1;}
			}
		}
		if(state==3) GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one) ;
		GUI.color = new Color(1,1,1, alpha);
		

		buttonstyle.normal.background = (Texture2D) tex_backbutton;
		if(GUI.Button(rect_button_back, "", buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			state = 2;
			last_state = 3;
			time_start=Time.realtimeSinceStartup;
		}
		
	}
	
	/// <summary>
	/// The full build has every world open; the lite build needs a purchased era flag or a stored
	/// chain string that EncDec accepts for this world and this device's identifier.
	/// </summary>
	public bool isWorldUnlocked(int num)
	{
		if(!GlobalData.isLite)
			return true;
		else
		{
			bool unlocked;
			unlocked= InAppPayments.unlocked_eras[num];
			if(!unlocked){
				unlocked = EncDec.isWorldChainCorrect(PlayerPrefs.GetString("TJWorld"+num), num, "YOUR_WORLD_CHAIN_KEY", SystemInfo.deviceUniqueIdentifier);
			}
			return unlocked;
		}
	}
	
	//DRAW LEVEL SELECTION
	public virtual void drawLevelSelection()
	{
		// Recomputed every frame: the purchase target follows the shown world, world_unlocked
		// follows the purchase state, and intro_shown is cleared so a new pick starts with its
		// intro.
		world_selected_to_purchase = currentWorld;
		
		intro_shown = false;
		world_unlocked = isWorldUnlocked(currentWorld);
		
		// Uses the bw and bh left over from the previous draw, which are the level-grid values
		// once this screen has drawn once.
		levelbuttonstyle.padding.top = (int)(bh*0.3f); levelbuttonstyle.padding.right = (int)(bw*0.2f);
		
		//ALIGN BUTTONS
		//Title
		bw = Screen.width*0.18f;
		bh = bw*tex_level_complete.height/tex_level_complete.width;
		bm = Screen.width*0.005f;
		// Five-column grid with bm2 as the side margin and three times bm2 as the top offset. On
		// 800 wide, bw is 144, bm 4 and bm2 32, so level n=7 (column 2, row 1) starts at x 328.
		bm2 = (Screen.width-5*bw-4*bm)/2;
		int stars;
		stars = 0;
		string level_number  = null;
		bool previous_complete = true;
		int earned_stars = 0;
		
		
		for(int n=0;n<LevelSelection.LevelCount[currentWorld];n++)
		{
			//            col    row                                    
			rect_level = new Rect((n%5)*(bm+bw)+bm2,(n/5)*(bh+bm*3)+bm2*3,bw,bh);
			//BACKGROUNDS
			if((!world_unlocked && n < LevelSelection.LevelsUnlocked[currentWorld]) || world_unlocked)
			{
				// The saved value is 0 for a level not completed and otherwise stars+1, so 3 means
				// completed with two stars.
				stars = PlayerPrefs.GetInt("LevelComplete_"+currentWorld+"_"+(n+1),0);
				// A level whose predecessor is not completed is drawn blocked and greyed when the
				// stars earned so far in this world fall short of its requirement; tapping it only
				// plays the error sound.
				if(stars==0 && !previous_complete)
				{
					levelbuttonstyle.normal.background = (Texture2D) tex_level_blocked;
					if(earned_stars < LevelSelection.LevelStarsNeeded[currentWorld][n])
							levelbuttonstyle.normal.background = (Texture2D) tex_level_blocked_grey;
					if(GUI.Button(rect_level, "", levelbuttonstyle))
					{
						if(!alerta_visible)
							AudioSource.PlayClipAtPoint(error_clip, transform.position);
					}
					
					if(LevelSelection.LevelStarsNeeded[currentWorld][n]>0)
					{
						rect_star = new Rect(rect_level.xMin+bw*0.1f, rect_level.yMax-bw*0.15f, bw*0.15f, bw*0.15f );
						levelbuttonstyle.normal.background = (Texture2D) tex_star;
						GUI.Button(rect_star, "", levelbuttonstyle);
						if(state==4)
						{
							default_anchor = TextAnchor.MiddleLeft;
							showLabel(rect_level.xMin+bw*0.26f,rect_level.yMax-bw*0.15f,rect_level.width,bw*0.15f,18,LocaleManager.getLiteral("STARS_NEEDED_2",new object[]{"stars", ""+LevelSelection.LevelStarsNeeded[currentWorld][n]}));
						}
					}
					
				}else{
					levelbuttonstyle.normal.background = (Texture2D) tex_level_complete;
					level_number = ""+(n+1);
					// earned_stars holds only the stars from earlier slots. With earlier saved
					// values 3, 2 and 0, it reaches 3 before level 4, so a level needing 4 is
					// greyed and a tap shows the requirement.
					if(stars==0 && earned_stars < LevelSelection.LevelStarsNeeded[currentWorld][n])
					{
						levelbuttonstyle.normal.background = (Texture2D) tex_level_blocked_grey;
						if(GUI.Button(rect_level, "", levelbuttonstyle))
						{
							AudioSource.PlayClipAtPoint(error_clip, transform.position);
							createAlerta(LocaleManager.getLiteral("NOT_ENOUGH_STARS",new object[]{"stars", ""+LevelSelection.LevelStarsNeeded[currentWorld][n]}));
						}
						rect_star = new Rect(rect_level.xMin+bw*0.1f, rect_level.yMax-bw*0.15f, bw*0.15f, bw*0.15f );
						levelbuttonstyle.normal.background = (Texture2D) tex_star;
						GUI.Button(rect_star, "", levelbuttonstyle);
						if(state==4)
						{
							default_anchor = TextAnchor.MiddleLeft;
							showLabel(rect_level.xMin+bw*0.25f,rect_level.yMax-bw*0.15f,rect_level.width,bw*0.15f,14,LocaleManager.getLiteral("STARS_NEEDED",new object[]{"stars", ""+LevelSelection.LevelStarsNeeded[currentWorld][n]}));
						}
					}else{
						// A pick sets currentLevel and starts the fade to black through
						// next_level; loadLevel runs from the fade code below.
						if(GUI.Button(rect_level, "", levelbuttonstyle) && !alerta_visible)
						{
							AudioSource.PlayClipAtPoint(click_clip, transform.position);
							currentLevel = n+1;
							last_state = 4;
							
							next_level = n+1;
							
							
							
							next_level_time = Time.realtimeSinceStartup;
						}
						if(state==4)
						{
							default_color = new Color(0.007f,0.63f,0.86f);
							showLabel(rect_level.xMin + rect_level.width *0.43f, rect_level.yMin , rect_level.width*0.4f,rect_level.height*0.8f, 55, level_number);
						}
					}
					
					// Draws stars-1 star icons, one per earned star.
					for(int k=0;k<stars-1;k++)
					{
						rect_star = new Rect(rect_level.xMax-bw*0.8f+bw*0.18f*k, rect_level.yMax-bw*0.24f, bw*0.15f, bw*0.15f );
						levelbuttonstyle.normal.background = (Texture2D) tex_star;
						GUI.Button(rect_star, "", levelbuttonstyle);
					}
				}
			}else{
				// Slots past the free levels of a closed world are drawn at half alpha; a tap asks
				// to spend coins when the player has enough, otherwise opens the coin purchase
				// screen.
				Color original_color = GUI.color; //SAVE ORIGINAL COLOR
				GUI.color = new Color(1,1,1,0.5f*original_color.a);
				levelbuttonstyle.normal.background = (Texture2D) tex_level_blocked;
				
				if(earned_stars < LevelSelection.LevelStarsNeeded[currentWorld][n])
					levelbuttonstyle.normal.background = (Texture2D) tex_level_blocked_grey;
					
				if(GUI.Button(rect_level, "", levelbuttonstyle) && !alerta_visible)
				{
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					
					if(LevelSelection.coins_manager.GetPoints()>=LevelSelection.era_unlock_price)
					{
						alerta_buttons=true;
						alerta_waiting = true;
						createAlerta(LocaleManager.getLiteral("UNLOCK_ERA_COINS",new object[]{"coins", ""+LevelSelection.coins_manager.GetPoints(),"price",""+LevelSelection.era_unlock_price})); //show alert
					}else{
						AudioSource.PlayClipAtPoint(click_clip, transform.position);
						last_state = 4;
						state=7; //BUY COINS
						time_start = Time.realtimeSinceStartup;
					}
				}
				if(LevelSelection.LevelStarsNeeded[currentWorld][n]>0)
				{
					rect_star = new Rect(rect_level.xMin+bw*0.1f, rect_level.yMax-bw*0.15f, bw*0.15f, bw*0.15f );
					levelbuttonstyle.normal.background = (Texture2D) tex_star;
					GUI.Button(rect_star, "", levelbuttonstyle);
					default_anchor = TextAnchor.MiddleLeft;
					if(state==4) showLabel(rect_level.xMin+bw*0.25f,rect_level.yMax-bw*0.15f,rect_level.width,bw*0.15f,14,LevelSelection.LevelStarsNeeded[currentWorld][n]+" needed");
				}
				GUI.color = original_color; //RESTORE ORIGINAL COLOR
			}
			
			
			
			// Running totals for the next slot: a non-zero value marks it completed and adds
			// stars-1 to earned_stars.
			if(stars == 0)previous_complete = false;
			else{previous_complete = true;earned_stars+=stars-1;}
		}
		
		if(world_unlocked && state==4)
		{
			default_anchor = TextAnchor.MiddleRight;
			showLabel(0,Screen.height*0.78f, Screen.width*0.4f,Screen.height*0.2f, 30,LocaleManager.getLiteral("YOU_HAVE_STARS",new object[]{"stars", ""+earned_stars}));
			rect_star = new Rect(Screen.width*0.415f, Screen.height*0.841f, bw*0.3f, bw*0.3f );
			levelbuttonstyle.normal.background = (Texture2D) tex_star;
			GUI.Button(rect_star, "", levelbuttonstyle);
			
			
			default_anchor = TextAnchor.MiddleRight;
			// The second total sums the Cookies_ values across all worlds, not only this one.
			showLabel(Screen.width*0.55f,Screen.height*0.78f, Screen.width*0.25f,Screen.height*0.2f, 30,LocaleManager.getLiteral("YOU_HAVE_STARS",new object[]{"stars", ""+countEarnedCookies()}));
			rect_star = new Rect(Screen.width*0.815f, Screen.height*0.841f, bw*0.3f, bw*0.3f );
			levelbuttonstyle.normal.background = (Texture2D) tex_coins;
			GUI.Button(rect_star, "", levelbuttonstyle);
		}
		
		if(!world_unlocked)
		{
			
			
			// Consumes the unlock confirmation once its alert closes. Points are spent only in the
			// lite build and only if no chain string is stored for the world; a failed spend
			// leaves the world closed.
			if(alerta_waiting && !alerta_visible)
			{
				alerta_waiting = false;
				
				if(alerta_result)
				{
					if(GlobalData.isLite && ! PlayerPrefs.HasKey("TJWorld"+currentWorld))
					{
						if(LevelSelection.coins_manager.SpendPoints(LevelSelection.era_unlock_price, currentWorld))
						{
							InAppPayments.unlockEra(currentWorld);
							last_state = 4;
							state=4;
						}
					}
				}
			}
			
			
			levelbuttonstyle.normal.background = (Texture2D) tex_unlock;
			// Unlock button at the bottom right, 34% of the width, with the same coins-or-purchase
			// choice as the locked slots.
			Rect r = new Rect(Screen.width*0.6f, Screen.height*0.8f, Screen.width*0.34f, Screen.width*0.34f*tex_unlock.height/tex_unlock.width);
			if(GUI.Button(r,"",levelbuttonstyle))
			{
				if(LevelSelection.coins_manager.GetPoints()>=LevelSelection.era_unlock_price)
				{
					alerta_buttons=true;
					alerta_waiting = true;
					createAlerta(LocaleManager.getLiteral("UNLOCK_ERA_COINS",new object[]{"coins", ""+LevelSelection.coins_manager.GetPoints(),"price",""+LevelSelection.era_unlock_price})); //show alert
				}else{
					AudioSource.PlayClipAtPoint(click_clip, transform.position);
					last_state = 4;
					state=7; //BUY COINS
					time_start = Time.realtimeSinceStartup;
				}
			}
			
			if(state==4)showLabel(Screen.width*0.54f,Screen.height*0.8f, Screen.width*0.44f,Screen.width*0.34f*tex_unlock.height/tex_unlock.width, 38, LocaleManager.getLiteral("UNLOCK_ERA"));
		}
		
		
		//BACK BUTTON
		buttonstyle.normal.background = (Texture2D) tex_backbutton;
		if(GUI.Button(rect_button_back, "", buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			state = 3;
			last_state = 4;
			time_start=Time.realtimeSinceStartup;
		}
		
		if(next_level > 0)
		{
			// Fade before loading: over one second the screen turns black and, with audio on, the
			// volume falls, so at 0.4 s alpha is 0.4 and volume 0.6. After that loadLevel is
			// called on every frame until the scene changes.
			float time = Time.realtimeSinceStartup - next_level_time;
			if(time < 1)
			{
				if(audio_active==1) AudioListener.volume = 1-time;
				GUI.color= new Color(0,0,0,time);
			}else{
				GUI.color = new Color(0,0,0,1);
				loadLevel();
			}
			buttonstyle.normal.background = (Texture2D) tex_renmetra;
			GUI.Button(rect_renmetra,"",buttonstyle);
		}
	}
	
	/// <summary>
	/// Draws text of a nominal size fs, scaled to the screen width: the font is drawn under a scale
	/// matrix of fs/80*width/800, with the rect divided by the same factor so it lands at the given
	/// screen position.
	/// </summary>
	public static void showLabel(float x, float y, float w, float h, float fs, String text)
	{
		
		if(textstyle==null)
		{
			textstyle = new GUIStyle();
			textstyle.font = (Font) Resources.Load("Fonts/GLAWB");
			textstyle.normal.textColor = Color.white;
			textstyle.wordWrap = true;
		}
		
		textstyle.alignment = default_anchor;
		
		// For fs 30 on 800 wide the scale is 0.375; for fs 40 on 1600 wide it is 1.0.
		float scale = fs/80*((float)Screen.width/800);
		Rect rect = new Rect(x/scale, y/scale, w/scale, h/scale);
		
		
		Matrix4x4 svMat = GUI.matrix; // save current matrix
		// Any translation in the caller's GUI.matrix is dropped here; the saved matrix is restored
		// at the end.
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, Vector3.one*scale) ; // substitute matrix - only scale is altered from original
		
		// One outline unit is 0.1% of the screen width in screen pixels, about 0.8 px at 800 wide.
		float outline = 0.001f/scale*Screen.width;
		textstyle.normal.textColor = new Color(0,0,0,1);
		
		// Five black copies go at offsets (+2,+2), (-1,0), (+1,0), (0,-1) and (0,+1) in outline
		// units, then the colored copy at (-0.2,-0.2) on top of them.
		rect.x = rect.x + 2*outline;
		rect.y = rect.y + 2*outline;
		GUI.Label(rect, text, textstyle);
		rect.x = rect.x -3*outline;
		rect.y = rect.y -2*outline;
		GUI.Label(rect, text, textstyle);
		rect.x = rect.x + outline*2;
		GUI.Label(rect, text, textstyle);
		rect.x = rect.x -outline;
		rect.y = rect.y -outline;
		GUI.Label(rect, text, textstyle);
		rect.y = rect.y + outline*2;
		GUI.Label(rect, text, textstyle);
		
		textstyle.normal.textColor = default_color;
		rect.y = rect.y -outline;
		rect.y = rect.y -outline*0.2f;
		rect.x = rect.x -outline*0.2f;
		GUI.Label(rect, text, textstyle);
		GUI.matrix = svMat; // restore matrix back to the real world
		
		// Resets the one-shot anchor and color so the next label gets the defaults unless its
		// caller sets them again.
		default_anchor = TextAnchor.MiddleCenter;
		default_color = Color.white;
	}
	
	/// <summary>
	/// Loads the scene for currentWorld and currentLevel: the path prefix plus the level number
	/// padded to two digits, so 7 gives 07 and 12 stays 12.
	/// </summary>
	public static void loadLevel()
	{
		string n = "";
		int i =  LevelSelection.LevelNumbers[currentWorld][currentLevel-1];
		int intro = LevelSelection.LevelIntros[currentWorld][currentLevel-1];
		if(i<10) n += "0";
		n += i;
		
		
		// Levels with intro flag 1 or 3 load the _intro scene first; the next call loads the level
		// itself.
		if(intro==1 || intro == 3)
		{
			if(!intro_shown)
			{
				intro_shown = true;
				Application.LoadLevel(LevelSelection.LevelPath[currentWorld] + n + "_intro");
				return;
			}
		}
		
		intro_shown = false;
		Application.LoadLevel(LevelSelection.LevelPath[currentWorld] + n);
	}
	
	
	
	
	/// <summary>
	/// Stars earned in currentWorld: each completed level adds its saved value minus 1, and levels
	/// not completed add nothing.
	/// </summary>
	public static int  countEarnedStars()
	{
		int earned_stars = 0;
		int stars;
		for(int n=0;n<LevelSelection.LevelCount[currentWorld];n++)
		{
			stars = PlayerPrefs.GetInt("LevelComplete_"+currentWorld+"_"+(n+1),0);
			if(stars > 0) earned_stars+=stars-1;
		}
		return earned_stars;
	}
	
	/// <summary>
	/// Same rule as countEarnedStars, summed over every world.
	/// </summary>
	public static int  countTotalEarnedStars()
	{
		int earned_stars = 0;
		int stars;
		for(int j=0;j<LevelSelection.LevelCount.Length;j++)
		{
			for(int n=0;n<LevelSelection.LevelCount[j];n++)
			{
				stars = PlayerPrefs.GetInt("LevelComplete_"+j+"_"+(n+1),0);
				if(stars > 0) earned_stars+=stars-1;
			}
		}
		return earned_stars;
	}
	
	/// <summary>
	/// Sums the raw Cookies_ values over every level of every world; missing keys count 0.
	/// </summary>
	public static int  countEarnedCookies()
	{
		int earned_cookies = 0;
		int n;
		int p;
		for(int j=0;j<LevelSelection.LevelCount.Length;j++)
		{
			for(n=0;n<LevelSelection.LevelCount[j];n++)
			{
				
				p = PlayerPrefs.GetInt("Cookies_"+j+"_"+(n+1),0);
				earned_cookies+=p;
			}
		}
		return earned_cookies;
	}
	
	
	//Load next level after a victory
	public static void loadNextLevel()
	{
		//if current level is last level we return to level select
		if(currentLevel >= LevelSelection.LevelCount[currentWorld] || (!world_unlocked && currentLevel >= LevelSelection.LevelsUnlocked[currentWorld]))
		{
			
			// A closed world sends the player to the coin purchase screen.
			if(!world_unlocked && currentLevel >= LevelSelection.LevelsUnlocked[currentWorld])
			{
				state = 7; //go to buy
				last_state = 7;
			}else{
				state = 3;
				last_state = 3;
				
				// After the last world come the credits; a next world with no levels gets the
				// preview; otherwise currentWorld advances and its padlock fade and scroll fields
				// are set. With 20 levels in world 0 and currentLevel 20, play reaches this block.
				if(currentWorld >= LevelSelection.LevelCount.Length-1)
				{
					state = 10; //CREDITS
					last_state = 2;
					
				}else if(LevelSelection.LevelCount[currentWorld+1]==0)
				{
					state = 5; //JUST PREVIEW
					last_state = 5;
				}else{
					scrollOffset = - currentWorld  *(bw_w+bm);
					scrollCurrent = - currentWorld  *(bw_w+bm);
					currentWorld++;
					scrollDest = - currentWorld  *(bw_w+bm);
					unlocking_level = currentWorld;
					time_start=Time.realtimeSinceStartup;
				}
			}
			Application.LoadLevel("intro_level");
		}else{
			// Otherwise the next level loads directly, unless its star requirement exceeds the
			// stars earned in this world, in which case intro_level loads.
			currentLevel++;
			int earned_stars = countEarnedStars();
			if(LevelSelection.LevelStarsNeeded[currentWorld][currentLevel-1] > earned_stars)
				Application.LoadLevel("intro_level");
			else
				loadLevel();
		}
	}
	
	public static bool checkGenuineVersion()
	{
		// Returns true, so Start sets GlobalData.notGeniune to false.
		return true;
	}
	
	public static bool checkGenuineVersionAndroid()
	{
		// Checks the licence at most once every 20 days. The first run only stores the time; runs
		// without a network skip the check; the result is false only when a check ran and reported
		// the app unavailable or not genuine.
		long ctime = DateTime.Now.ToFileTime();
		string tmp = PlayerPrefs.GetString("LastLicenseCheck","");
		bool do_license_check = false;
		bool es_true = false;
		
		
		if(Application.internetReachability == NetworkReachability.NotReachable) do_license_check = false;
		else if(tmp == "")
		{
			PlayerPrefs.SetString("LastLicenseCheck",ctime+"");
			PlayerPrefs.Save();
			do_license_check = false;
		}else{
			// A stored value that is not a number makes long.Parse throw.
			long ltime = long.Parse(tmp);
			long diff = (ctime-ltime);
			
			
			// File time counts 100-nanosecond ticks, so 20 days is 17,280,000,000,000 ticks.
			long hi = 20L * 24L * 60L * 60L * 1000L * 10000L;  //20 days in file time units
			
			if(diff > hi ) do_license_check = true;
		}
		
		bool result;
		if(do_license_check)
		{
			if(! iPhoneUtils.isApplicationGenuineAvailable) es_true = false;
			else if(! iPhoneUtils.isApplicationGenuine) es_true = false;
			else es_true = true;
			
			PlayerPrefs.SetString("LastLicenseCheck",ctime+"");
			PlayerPrefs.Save();
			
			result = ( es_true==false )?  false : true ;
		}else{
			result = true;
		}
		
		return result;
		
	}
	
	//COINS
	public virtual void drawCoinsPurchase()
	{
		// With enough points the screen returns to the level grid at once, with last_state 3, so
		// the world-grid slide-out plays.
		if(LevelSelection.coins_manager.GetPoints() >= LevelSelection.era_unlock_price) //WE HAVE ENOUGH
		{
			
			state = 4;
			last_state = 3;
		}else{//WE HAVE NOT
			
			
			default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width*0.22f,Screen.height*0.1f, Screen.width*0.5f,Screen.height*0.1f, 25, LocaleManager.getLiteral("YOU_HAVE_STARS",new object[]{"stars", ""+LevelSelection.coins_manager.GetPoints()}));
			rect_star = new Rect(Screen.width*0.57f, Screen.height*0.1f, bw*0.2f, bw*0.2f );
			levelbuttonstyle.normal.background = (Texture2D) tex_coins_points;
			GUI.Button(rect_star, "", levelbuttonstyle);
			
			default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width*0.2f,Screen.height*0.2f, Screen.width*0.6f,Screen.height*0.3f, 20, LocaleManager.getLiteral("YOU_NEED_COINS",new object[]{"coins", ""+LevelSelection.era_unlock_price}));
			
			tex_get_free = (Texture) Resources.Load("Buttons/get_free");
			levelbuttonstyle.normal.background = (Texture2D) tex_get_free;
			if(GUI.Button(new Rect(Screen.width*0.3f, Screen.height*0.35f, Screen.width*0.4f, Screen.width*0.4f*tex_get_free.height/tex_get_free.width), "",levelbuttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				// Opens the store overlay that OnGUI draws instead of the menu.
				InAppPayments.is_enabled = true;
			}
			showLabel(Screen.width*0.3f,Screen.height*0.36f, Screen.width*0.35f,Screen.width*0.35f*tex_get_free.height/tex_get_free.width, 46, LocaleManager.getLiteral("BUY"));
			
			//Proponer unlock
			default_anchor = TextAnchor.UpperCenter;
			showLabel(Screen.width*0.2f,Screen.height*0.6f, Screen.width*0.6f,Screen.height*0.3f, 25,LocaleManager.getLiteral("UNLOCK_GOOGLE_PLAY"));
			levelbuttonstyle.normal.background = (Texture2D) tex_unlock;
			if(GUI.Button(new Rect(Screen.width*0.3f, Screen.height*0.7f, Screen.width*0.4f,Screen.width*0.4f*tex_get_free.height/tex_get_free.width), "", levelbuttonstyle))
			{
				print(world_selected_to_purchase);
				// Requests the in-app product for world_selected_to_purchase and returns to that
				// world's level grid, where isWorldUnlocked picks up the new state.
				InAppPayments.requestPurchase(InAppPayments.eras_ids[world_selected_to_purchase]);
				currentWorld = world_selected_to_purchase;
				
				state = 4;
				last_state = 4;
				time_start=Time.realtimeSinceStartup;
				waiting_result = false;
			}
			showLabel(Screen.width*0.3f,Screen.height*0.7f, Screen.width*0.4f,Screen.width*0.4f*tex_get_free.height/tex_get_free.width, 46, LocaleManager.getLiteral("UNLOCK_ERA"));
			
			//BACK
			buttonstyle.normal.background = (Texture2D) tex_backbutton;
			if(GUI.Button(rect_button_back, "", buttonstyle))
			{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				state = 4;
				last_state = 7;
				time_start=Time.realtimeSinceStartup;
			}
		}
	}
	
	
	//PROPOSE UNLOCK
	public virtual void drawProposeUnlock()
	{
		default_anchor = TextAnchor.UpperCenter;
		
		showLabel(Screen.width*0.22f,Screen.height*0.2f, Screen.width*0.5f,Screen.height*0.2f, 30, LocaleManager.getLiteral("YOU_HAVE_STARS",new object[]{"stars", ""+LevelSelection.coins_manager.GetPoints()}));
		rect_star = new Rect(Screen.width*0.57f, Screen.height*0.2f, bw*0.4f, bw*0.4f );
		levelbuttonstyle.normal.background = (Texture2D) tex_coins_points;
		GUI.Button(rect_star, "", levelbuttonstyle);
		default_anchor = TextAnchor.UpperCenter;
		showLabel(Screen.width*0.2f,Screen.height*0.4f, Screen.width*0.6f,Screen.height*0.3f, 20, LocaleManager.getLiteral("YOU_CAN_UNLOCK",new object[]{"price", ""+LevelSelection.era_unlock_price}));
		
		levelbuttonstyle.normal.background = (Texture2D) tex_unlock;
		if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.56f, Screen.width*0.5f, Screen.width*0.5f*tex_unlock.height/tex_unlock.width), "", levelbuttonstyle))
		{
			if(LevelSelection.coins_manager.GetPoints()>=LevelSelection.era_unlock_price)
			{
				alerta_buttons=true;
				alerta_waiting = true;
				createAlerta(LocaleManager.getLiteral("UNLOCK_ERA_COINS",new object[]{"coins", ""+LevelSelection.coins_manager.GetPoints(),"price",""+LevelSelection.era_unlock_price})); //show alert
			}else{
				AudioSource.PlayClipAtPoint(click_clip, transform.position);
				last_state = 4;
				state=7; //BUY COINS
				time_start = Time.realtimeSinceStartup;
			}
			
		}
		showLabel(Screen.width*0.25f, Screen.height*0.56f, Screen.width*0.5f,Screen.width*0.5f*tex_unlock.height/tex_unlock.width, 46, LocaleManager.getLiteral("UNLOCK_ERA"));
		
		//BACK
		buttonstyle.normal.background = (Texture2D) tex_backbutton;
		if(GUI.Button(rect_button_back, "", buttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			time_start=Time.realtimeSinceStartup;
			state = 3;
			last_state = 3;
			scrollOffset = - currentWorld  *(bw_w+bm);
			scrollCurrent = - currentWorld  *(bw_w+bm);
			currentWorld++;
			scrollDest = - currentWorld  *(bw_w+bm);
			unlocking_level = currentWorld;
		}
	}
	
	public void showCoins()
	{
		
		
		Rect c;
		float xt = 0.62f;
		
		// Hidden while the level-pick fade runs.
		if(next_level > 0) return;
		
		
		showBG3(1);
		float yt = 0.005f;
		
		// Coin icon is 5% of the width, just left of the count at 62%; the buy button sits 29% of
		// the width further right. On 800x480 the icon is at (452, 2.4, 40, 40), and the button
		// ends up 92 high at x 684 and y about -39.
		c = new Rect(Screen.width*(xt - 0.055f), Screen.height*yt, Screen.width*0.05f, Screen.width*0.05f);
		GUI.DrawTexture(c, tex_coins_points);
		default_anchor = TextAnchor.UpperLeft;
		showLabel(Screen.width*xt, 0, Screen.width*0.2f,Screen.height*0.2f, 30, formatNumber(""+LevelSelection.coins_manager.GetPoints()));
		c.x = c.x + Screen.width*0.29f;
			
		
		levelbuttonstyle.normal.background = (Texture2D) tex_nivell;
		c.height = c.height*2.3f;
		c.y = c.y - c.height*0.45f;
		c.width = c.height*tex_level_complete.width/tex_level_complete.height;
		
		if(GUI.Button(c, "", levelbuttonstyle))
		{
			AudioSource.PlayClipAtPoint(click_clip, transform.position);
			InAppPayments.is_enabled = true;
		}
		
		showLabel(c.x,c.y+c.height*0.4f,c.width*0.9f,c.height*0.5f, 28, LocaleManager.getLiteral("BUY"));
	}
	
	public void showBG3(float alpha)
	{
		// Dark strip tinted at 55% black times alpha; GUI.color is then set to white with that
		// alpha for the callers that follow.
		GUI.color = new Color(0,0,0,0.55f*alpha);
		buttonstyle.normal.background = (Texture2D) tex_ready3;
		GUI.DrawTexture(rect_bg3,tex_ready3,ScaleMode.StretchToFill);
		GUI.color = new Color(1,1,1, alpha);
	}
}
