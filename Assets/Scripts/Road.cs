using UnityEngine;

// Base of the road pieces; each piece overrides what it needs.
public class Road : MonoBehaviour {

	public virtual void Start () {
	}

	public virtual void Update () {
	}

	// a car wheel enters or leaves the piece (sent by ViasIndex)
	public virtual void OnTriggerEnterNew(GameObject other) {
	}

	public virtual void OnTriggerExitNew(GameObject other) {
	}

	public virtual void OnMouseUp() {
	}

	/// <summary>
	/// A light's Start calls this on its parent road piece.
	/// </summary>
	public virtual void setSemaforo(Semaforo s) {
	}

	public virtual void setFrenando(bool fr) {
	}

	/// <summary>
	/// The base has no car and returns null.
	/// </summary>
	public virtual CarMovement getTrain() {
		return null;
	}

}
