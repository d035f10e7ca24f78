/*
 * Shows a bobbing arrow texture at a screen point given as fractions of screen width and height,
 * aligned by flecha_anchor. Start computes the rectangle once. OnGUI waits delayFlecha seconds
 * after its first unpaused call, then creates the localized alert text once. It draws the arrow
 * until four more seconds have passed.
 */
using UnityEngine;

public class TutorialFlechaAlerta : MonoBehaviour {
	
	public bool showFlecha;
	public int delayFlecha = 1;
	public Texture flecha_tex;
	public float position_x;
	public float position_y;
	public TextAnchor flecha_anchor;
	public string alert_text;
	
	
	private Rect flecha_rect;
	private float flecha_rect_y;
	private bool showing_flecha;
	private float flecha_w;
	private float flecha_h;
	private float start_time;
	private bool started;
	private bool started2;

	
	
	public void Start(){
		started = false;
		showing_flecha = false;
		
		// E.g. position_x 0.5 on a 1000-pixel-wide screen gives ancho 500; the arrow is 120 pixels
		// wide, so MiddleCenter shifts it to 440.
		float ancho = position_x*Screen.width;
		float alto = position_y*Screen.height;
		flecha_w = Screen.width*0.12f;
		flecha_h = flecha_w*flecha_tex.height/flecha_tex.width;
		
		switch(flecha_anchor){
			case TextAnchor.LowerCenter:
				ancho -= (flecha_w/2);
				alto -= flecha_h;
				break;
			case TextAnchor.LowerLeft:
				ancho -= 0;
				alto -= flecha_h;
				break;
			case TextAnchor.LowerRight:
				ancho -= flecha_w;
				alto -= flecha_h;
				break;
			case TextAnchor.MiddleCenter:
				ancho -= flecha_w/2;
				alto -= flecha_h/2;
				break;
			case TextAnchor.MiddleLeft:
				ancho -= 0;
				alto -= flecha_h/2;
				break;
			case TextAnchor.MiddleRight:
				ancho -= flecha_w;
				alto -= flecha_h/2;
				break;
			case TextAnchor.UpperCenter:
				ancho -= flecha_w/2;
				alto -= 0;
				break;
			case TextAnchor.UpperLeft:
				ancho -= 0;
				alto -= 0;
				break;
			case TextAnchor.UpperRight:
				ancho -= flecha_w;
				alto -= 0;
				break;
		}
		flecha_rect = new Rect(ancho,alto, Screen.width*0.12f, Screen.width*0.12f*flecha_tex.height/flecha_tex.width);
		showing_flecha = true;
		
	}
	
	public void OnGUI(){
		if(Time.timeScale <= 0 ){
			return;
		}
		if(showFlecha){
			if(showing_flecha)	{
			
				if(!started){
					start_time = Time.time;
					started = true;
				}
				if(Time.time - start_time > delayFlecha){
					if(!started2){
						// Stored once so the cosine bob swings ±1% of screen height around the
						// original y instead of drifting.
						flecha_rect_y = flecha_rect.y;
						WorldUpdater.createTutorialText(LocaleManager.getLiteral(alert_text));
						started2 = true;
					}
					flecha_rect.y = flecha_rect_y + Screen.height*0.01f*Mathf.Cos(Time.time*10);
					GUI.DrawTexture(flecha_rect, flecha_tex);
				}
				
				// After this the arrow and the timer checks stop until Start runs again.
				if (Time.time - start_time > delayFlecha + 4)
					showing_flecha = false;
			
			}
		}
		
	}
	
}
