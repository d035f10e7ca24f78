/*
 * Level crossing that, when clicked while open, lowers both barrier arms and makes three road
 * sections brake for five seconds, then raises the arms again on its own. FixedUpdate counts the
 * timer down and blinks the highlight during the last three seconds, faster in the final two. A
 * click while the barrier is closed only shows the error highlight.
 */
using UnityEngine;

[System.Serializable]
public class Barrier : MonoBehaviour {
    
    /// <summary>
    /// estado holds one of these two flags: open is false and closed is true.
    /// </summary>
    bool BARRIER_OPEN = false;
    bool BARRIER_CLOSED = true;

	public GameObject tramo1;
	public GameObject tramo2;
	public GameObject tramo3;

    bool estado;

    float time_remaining;

    HighlightPlane high;

    public AudioClip greenlight_clip;

    public void Start () {
        estado = BARRIER_OPEN;

        high = this.transform.Find("hilight_plane").GetComponent<HighlightPlane>();
        high.setEnabled();
    }

    public void FixedUpdate () {
        if(estado == BARRIER_CLOSED) {
            time_remaining -= Time.fixedDeltaTime;


            int high_state = 0;

            // Below 2 s the highlight toggles every 0.1 s, between 2 and 3 s every 0.2 s, and
            // above 3 s it stays off. For example, 1.25 s gives 12.5 % 2 = 0.5, which casts to 0,
            // so the highlight is disabled.
            if(time_remaining < 2)
                high_state = ((int)((time_remaining*10) % 2));
            else if(time_remaining < 3)
                high_state = ((int)((time_remaining*5) % 2));


            if(high_state == 0)
                high.setDisabled();
            else
                high.setEnabled();   


            // Reopening plays the green-light clip, releases all three roads, raises both arms and
            // leaves the highlight on.
            if(time_remaining <= 0) {
                AudioSource.PlayClipAtPoint(greenlight_clip, this.transform.position);

                estado = BARRIER_OPEN;
                time_remaining = 0;

                Road_01 tramo = tramo1.GetComponentInChildren<Road_01>();
		        tramo.setFrenando(false);
		
		        tramo = tramo2.GetComponentInChildren<Road_01>();
		        tramo.setFrenando(false);

		        tramo = tramo3.GetComponentInChildren<Road_01>();
		        tramo.setFrenando(false);

                Transform t = this.transform.Find("dummy_01/barrier");
                t.animation.Play("barrier_up");

                t = this.transform.Find("dummy_02/barrier");
                t.animation.Play("barrier_up");

                high.setEnabled();
            }
        }
		
	}
	
    public void OnMouseUp() => changeBarrier();

    public void changeBarrier() {

        if(estado == BARRIER_OPEN) {	
            WorldUpdater.num_clicks++;
            high.setClick();

            estado = BARRIER_CLOSED;
			// The timer counts down in fixed-time steps, so the barrier stays closed for five
			// seconds of fixed time.
			time_remaining = 5;

			Road_01 tramo = tramo1.GetComponentInChildren<Road_01>();
		    tramo.setFrenando(true);
		
		    tramo = tramo2.GetComponentInChildren<Road_01>();
		    tramo.setFrenando(true);

		    tramo = tramo3.GetComponentInChildren<Road_01>();
		    tramo.setFrenando(true);

            Transform t = this.transform.Find("dummy_01/barrier");
            t.animation.Play("barrier_down");

            t = this.transform.Find("dummy_02/barrier");
            t.animation.Play("barrier_down");

        } else
            high.setError();

    }
}
