using UnityEngine;

// Base of the rail pieces; each piece overrides what it needs.
public class Railway : MonoBehaviour {

	public virtual void Start () {
	}

	public virtual void Update () {
	}

	public virtual void FixedUpdate () {
	}

	// a wheel enters or leaves the piece (sent by ViasIndex)
	public virtual void OnTriggerEnterNew(GameObject other) {
	}

	public virtual void OnTriggerExitNew(GameObject other) {
	}

	public virtual void OnMouseUp() {
	}

	/// <summary>
	/// A Semaforo child calls this from its Start; pieces without a light ignore it.
	/// </summary>
	public virtual void setSemaforo(Semaforo s) {
	}

	public virtual void setFrenando(bool fr) {
	}

	/// <summary>
	/// The base has no train and returns null.
	/// </summary>
	public virtual TrainMovement getTrain() {
		return null;
	}

	public virtual void changeState() {
	}

	public virtual void setPalanca(GameObject pal) {
	}

}
