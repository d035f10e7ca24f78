using UnityEngine;

// A traffic light, child of the rail (or road) piece it controls: red brakes the piece, green releases it.
[System.Serializable]
public class Semaforo : MonoBehaviour {

	public bool verde = false;

	private Railway via;
	private Road road;

	public void Start () {
		// A rail parent takes precedence over a road parent. With neither, the light only colours
		// itself.
		via = transform.parent.GetComponent<Railway>();
		if (via != null)
			via.setSemaforo(this);
		else {
			road = transform.parent.GetComponent<Road>();
			if (road != null)
				road.setSemaforo(this);
		}
		// This runs once at Start, so the piece's brake matches the initial verde: false means
		// braking.
		applyState();
	}

	public void changeSemaforo () {
		WorldUpdater.num_clicks++;
		verde = !verde;
		applyState();
	}

	private void applyState () {
		if (via != null)
			via.setFrenando(!verde);
		else if (road != null)
			road.setFrenando(!verde);

		if (renderer != null)
			renderer.material.color = verde ? Color.green : Color.red;
	}

}
