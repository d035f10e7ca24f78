/*
 * Passes clicks on a junction to its child Railway_2x2_bifurc. When showFlecha is set, it also
 * shows a bobbing tutorial arrow and tutorial text once delayFlecha seconds have passed, until the
 * first accepted click.
 */
using UnityEngine;

[System.Serializable]
public class BifurcClicker : MonoBehaviour {

    public bool showFlecha;
    /// <summary>
    /// Seconds after Start before the arrow appears.
    /// </summary>
    public int delayFlecha = 1;

    private static Texture flecha_tex = null;
    private Rect flecha_rect;
    private float flecha_rect_y;
    private bool showing_flecha;
    private float start_time;
    private bool started;

    public void Start() {
        if(showFlecha) {
            started = false;

            showing_flecha = false;
    
            if(flecha_tex == null)
                flecha_tex = (Texture) Resources.Load ("Textures/flecha");
    
            flecha_rect = new Rect(0, 0, Screen.width*0.12f, Screen.width * 0.12f * flecha_tex.height / flecha_tex.width);

            showing_flecha = true;
            start_time = Time.time;
        }
    }

    public void OnGUI () {
        // Draws nothing while paused, when no arrow is wanted, or before the delay has passed.
        if(Time.timeScale <= 0 || !showing_flecha || Time.time - start_time <= delayFlecha)
            return;

        // The arrow's position and the tutorial text are set up once, the first time the delay has
        // passed, with the arrow 1.2 of its heights above the junction.
        if(!started) {
            GameObject cam = GameObject.Find("Main Camera");
            Vector3 pos = cam.camera.WorldToScreenPoint(this.transform.position);

            flecha_rect.x = pos.x - flecha_rect.width*0.5f;
            flecha_rect.y = Screen.height - pos.y - (flecha_rect.height*1.2f);
            flecha_rect_y = flecha_rect.y;

            WorldUpdater.createTutorialText(LocaleManager.getLiteral("TUTORIAL_BIFUC"));

            started = true;
        }

        flecha_rect.y = flecha_rect_y + Screen.height*0.01f * Mathf.Cos(Time.time*10);
        GUI.DrawTexture(flecha_rect, flecha_tex);
    }

    public void OnMouseUp() {
        // Clicks are ignored while paused, in state 0, or within 0.1 s of start_time.
        if(Time.timeScale <= 0 || WorldUpdater.state == 0 || (Time.realtimeSinceStartup - WorldUpdater.start_time) <= 0.1f) return;

        Railway_2x2_bifurc r2x2 = this.transform.Find("Railway_2x2_bifurc_arrow_02/Railway_2x2").GetComponent<Railway_2x2_bifurc>();
        r2x2.OnMouseUp();

        // The first accepted click hides the arrow and removes the tutorial text for good.
        showing_flecha = false;
        WorldUpdater.destroyTutorial();
    }
}
