/*
 * Stops a train of the matching color on this station's three child tracks, pays out gold while
 * that train stands still up to a limit, and draws a counter of the gold still to pay plus an
 * optional bobbing tutorial arrow. The trigger callbacks set or clear the stopped train and switch
 * braking on the child Railway_1x1 tracks through setFrenando. Update adds money only once the
 * train's speed is zero. A click releases the brakes. The screen rectangles are worked out once,
 * on the first Update, from the main camera's projection.
 */
using UnityEngine;

[System.Serializable]
public class Bank : MonoBehaviour {
    
    private Transform[] vias;
    private TrainMovement train;
 
    private HighlightPlane high;

    private Transform coins;

    /// <summary>
    /// Total gold this bank can pay out. Payouts stop, and the counter reads zero, once moneyEarned
    /// reaches this value.
    /// </summary>
    public int moneyLimit = 300;

    /// <summary>
    /// Only a locomotive whose color equals this value is braked here.
    /// </summary>
    public int trainColor = 1;

    private int moneyEarned;

    public bool showFlecha = false;
    private int elapsedTime = 0;
    /// <summary>
    /// The textures are static, so they load once and every bank instance shares them.
    /// </summary>
    private static Texture flecha_tex;
    private Rect flecha_rect;
    private float flecha_rect_y;
    private bool showing_flecha;

    private static Texture empty_tex;
    private Rect  empty_rect;
    private Color black_tint;

    private bool started;
    private float moneyNow;

    public void Start () {

        started = false;
        moneyNow = 0;

        black_tint = new Color(0, 0, 0, 0.7f);


        showing_flecha = false;

        // Both textures load together, and flecha_tex alone guards the load.
        if( flecha_tex == null) {
            empty_tex = (Texture) Resources.Load ("Buttons/empty_black");
            flecha_tex = (Texture) Resources.Load ("Textures/flecha");
        }

        // Arrow width is 12% of screen width and its height keeps the texture's aspect ratio. For
        // example, a 1000 px wide screen and a 64x128 texture give a 120x240 rect.
        flecha_rect = new Rect(0, 0, Screen.width*0.12f, Screen.width * 0.12f * flecha_tex.height / flecha_tex.width);

        
        // Collects the children tagged "via" in hierarchy order, and the array size caps them at
        // three.
        vias = new Transform[3];

        int i = 0;
        foreach (Transform child in this.transform) {
            if( child.tag == "via" ) {
                vias[i] = child;
                i++;
            }
        }

        // Tracks start with no traffic light and no braking, and braking is switched on only when
        // a matching train enters.
        foreach(Transform t in vias) {
            Railway_1x1 r1x1 = t.GetComponent<Railway_1x1>();
            r1x1.setSemaforo( null );
            r1x1.setFrenando(false);
        }

        train = null;

        high = this.transform.Find("hilight_plane").GetComponent<HighlightPlane>();

        high.setDisabled();

        coins = this.transform.Find("coin-anim/coin");
    }

    /// <summary>
    /// Shared by all banks. The first wagon under the Player tag with color above zero supplies the
    /// character whose animations are played.
    /// </summary>
    private static Transform char_jeff = null;

    /// <summary>
    /// Finds the character lazily and returns quietly if none exists, so each later call searches
    /// again.
    /// </summary>
    public void PlayJeffBark(string anim) {
        if(char_jeff == null) {
            GameObject[] vags = GameObject.FindGameObjectsWithTag("Player");
            foreach(GameObject v in vags) {
                TrainMovement tm = v.GetComponent<TrainMovement>();
                if(tm.is_wagon && tm.color > 0)
                    char_jeff = v.transform.Find("char_gos");
            }
        }

        if(char_jeff == null)
            return;

        char_jeff.animation.Play(anim);
    }

    public void Update() {

        // Runs once, and the arrow and counter positions stay fixed on screen afterwards even if
        // the camera moves.
        if(!started) {
            started = true;

            Transform other_t = null;
            GameObject cam = GameObject.Find("Main Camera");

            Vector3 pos = cam.camera.WorldToScreenPoint(this.transform.position);

            flecha_rect.x = pos.x - (flecha_rect.width / 2);
            // GUI y grows downward while screen-point y grows upward, hence Screen.height - pos.y.
            // The arrow is raised two of its heights above the bank.
            flecha_rect.y = Screen.height - pos.y - (flecha_rect.height * 2);
            flecha_rect_y = flecha_rect.y;

            other_t = this.transform.Find("coin-anim");

            pos = cam.camera.WorldToScreenPoint(other_t.position);
            empty_rect = new Rect(0, 0, Screen.width*0.08f, Screen.width * 0.08f * empty_tex.height / empty_tex.width);

            empty_rect.x = pos.x - (empty_rect.width / 2);
            empty_rect.y = Screen.height - pos.y;
            // The counter is clamped to the top and left edges only.
            if(empty_rect.y < 0)
                empty_rect.y = 0;
            if(empty_rect.x < 0)
                empty_rect.x = 0;

        }

        // Money accrues only while the braked train has fully stopped.
        if(train != null && train.vel_act == 0) { //está ya parado, parte del frenado
            if(moneyEarned < moneyLimit) {
                // Accrues 5 gold per second as a fraction. Only whole units are paid, and the
                // remainder carries over. At 60 fps each frame adds about 0.083, so one gold is
                // paid roughly every 12 frames.
                moneyNow += Time.deltaTime * 5;
                // Trims the pending amount so moneyEarned never passes moneyLimit.
                if(moneyNow + moneyEarned > moneyLimit)
                    moneyNow = (moneyLimit - moneyEarned);

                int money = (int) Mathf.Floor(moneyNow);
                moneyNow -= money;
                moneyEarned += money;
                WorldUpdater.gold_earned += money;

                // The coin animation starts on a frame that pays gold and is not restarted while
                // it is already playing.
                if(money > 0 && !coins.animation.isPlaying) {
                    coins.gameObject.active = true;
                    coins.animation.Play();

                    PlayJeffBark ("gos_bark");

                }
                else if(moneyEarned >= moneyLimit && coins.animation.isPlaying) {
                    // Limit just reached: stop and hide the coins, play the idle animation and,
                    // when showFlecha is set, show the arrow and tutorial text.
                    coins.animation.Stop ();
                    coins.gameObject.active = false;

                    PlayJeffBark( "gos_idle_ok");

                    if(showFlecha) {
                        showing_flecha = true;
                        WorldUpdater.createTutorialText(LocaleManager.getLiteral("TUTORIAL_CASAS"));
                    }
                }
            }
            else if(coins.animation.isPlaying) {
                // Covers the case where the limit was already reached on an earlier frame while
                // the coins were still playing.
                coins.animation.Stop();
                PlayJeffBark( "gos_idle_ok");
                coins.gameObject.active = false;
                if(showFlecha) {
                    showing_flecha = true;
                    WorldUpdater.createTutorialText(LocaleManager.getLiteral("TUTORIAL_CASAS"));
                }
            }
        }
    }

    public void OnTriggerEnter(Collider other) {
        if(other.tag == "Player") {
            TrainMovement tm = other.GetComponent<TrainMovement>();

            // Only the locomotive decides braking. A wrong color or an exhausted bank lets it pass
            // through.
            if(!tm.is_wagon) {
                if(tm.color == trainColor && moneyEarned < moneyLimit) {
                    train = tm;
                    setFrenando(true);
                } else {
                    setFrenando(false);
                }
            }

            // The highlight reacts to every Player collider, wagons included.
            high.setEnabled();
        }
    }

    public void OnTriggerExit(Collider other) {
        if(other.tag == "Player") {
            TrainMovement tm = other.GetComponent<TrainMovement>();
            if(!tm.is_wagon) {
                // With train cleared, a later click takes the error branch.
                train = null;
                setFrenando(false);
            }

            high.setDisabled();
        }
    }
	
    public void OnMouseUp() {
        // Clicks are ignored while paused, while WorldUpdater.state is 0, or within 0.1 s of
        // WorldUpdater.start_time.
        if(Time.timeScale <= 0 || WorldUpdater.state == 0 ||
           Time.realtimeSinceStartup - WorldUpdater.start_time <= 0.1f) return;

        showing_flecha = false;
		WorldUpdater.destroyTutorial();

        // Releasing the brakes lets the train leave, and accrual pauses once its speed rises above
        // zero.
        if(train != null) {
            PlayJeffBark( "gos_idle_ok");
            WorldUpdater.num_clicks++;
            setFrenando(false);
            high.setClick();
        } else
            high.setError();
    }

    /// <summary>
    /// Applies the same braking flag to every collected track.
    /// </summary>
    public void setFrenando(bool fr) {
        Railway_1x1 r1x1 = null;

        foreach(Transform t in vias) {    
            r1x1 = t.GetComponent<Railway_1x1>();
            r1x1.setFrenando(fr);
        }
    }

    public void OnGUI () {
        if(Time.timeScale > 0 && showing_flecha) {
            // Bobs the arrow with an amplitude of 1% of screen height at 10 radians per second.
            flecha_rect.y = flecha_rect_y + Screen.height*0.01f * Mathf.Cos(Time.time*10);
            GUI.DrawTexture(flecha_rect, flecha_tex);
        }

        // The counter is drawn while running, or while paused in state 0 outside the tutorial, and
        // never once the level has finished.
        if( !(Time.timeScale > 0 ||
            (WorldUpdater.state == 0 && !WorldUpdater.is_tutorial)) ||
            WorldUpdater.finished)

            return;


        // In state 0, a counter lying in the top-left or top-right screen region is not drawn.
        if(((empty_rect.x < Screen.width*0.5f && empty_rect.y < Screen.height*0.2f) ||
           (empty_rect.x > Screen.width*0.65f && empty_rect.y < Screen.height*0.15f)) &&
            WorldUpdater.state == 0)

            return;

        GUI.color = black_tint;
        GUI.DrawTexture(empty_rect, empty_tex);
        GUI.color = Color.white;

        // The label shows moneyLimit - moneyEarned, the gold still to be paid.
        MainMenu.showLabel(empty_rect.x, empty_rect.y, empty_rect.width, empty_rect.height, 28, string.Empty + ( moneyLimit - moneyEarned));
    }
}
