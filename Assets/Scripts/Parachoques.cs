/*
 * Sets chocando while a collider tagged "car" is in this trigger, and clears it when one leaves.
 */
using UnityEngine;

public class Parachoques : MonoBehaviour {
	public bool chocando;

	// Use this for initialization
	void Start () {
		chocando = false;
	}


	void OnTriggerEnter(Collider other){
		if (other.tag == "car") {
			chocando = true;
		}
	}
	
	
	void OnTriggerExit(Collider other) {	
		if (other.tag == "car") {
			chocando = false;
		}
	}
}
