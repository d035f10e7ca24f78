using UnityEngine;

// The glow under a clickable object, shown through its renderer.
// The last call wins: setEnabled and setDisabled also end a flash or a blink.
[System.Serializable]
public class HighlightPlane : MonoBehaviour {

	private const int NONE = 0;
	private const int CLICK = 1;
	private const int ERROR = 2;
	private const int BLINK = 3;

	private const float FLASH_TIME = 0.5f;
	private const float BLINK_STEP = 0.25f;
	private const float BLINK_TIME = 2f;

	// shown or hidden once the current flash or blink ends
	private bool shown = true;
	private int effect = NONE;
	private float effect_start;

	public void setEnabled() {
		shown = true;
		endEffect();
	}

	public void setDisabled() {
		shown = false;
		endEffect();
	}

	// green for a moment, then shown
	public void setClick() {
		shown = true;
		startEffect(CLICK, Color.green);
	}

	// red for a moment, then as it was
	public void setError() {
		startEffect(ERROR, Color.red);
	}

	// on and off for a while, then shown
	public void blink() {
		shown = true;
		startEffect(BLINK, Color.white);
	}

	public void Update() {
		if (effect == NONE)
			return;

		// Seconds since the effect began, on the scaled clock, so a game paused with timeScale 0
		// freezes the effect.
		float t = Time.time - effect_start;
		if (effect == BLINK) {
			// Blink toggles every BLINK_STEP: t = 0.3 is step 1, hidden; t = 0.6 is step 2, shown;
			// it ends after eight steps.
			if (t >= BLINK_TIME)
				endEffect();
			else
				renderer.enabled = ((int)(t / BLINK_STEP)) % 2 == 0;
		} else if (t >= FLASH_TIME) {
			endEffect();
		}
	}

	private void startEffect(int e, Color c) {
		effect = e;
		effect_start = Time.time;
		renderer.enabled = true;
		renderer.material.color = c;
	}

	private void endEffect() {
		effect = NONE;
		// setError leaves shown untouched, so after a red flash the plane goes back to the state
		// it had.
		renderer.enabled = shown;
		renderer.material.color = Color.white;
	}

}
