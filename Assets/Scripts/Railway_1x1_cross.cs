/*
 * A crossing cell. It registers one grid cell, computed the same way as the straight track, and
 * gives entering wheels segment type 3 based on its position and yaw, with braking off. Leaving
 * wheels are reset to type 0.
 */
using UnityEngine;

public class Railway_1x1_cross : Railway {
	private TrainMovement mov;
	// Use this for initialization
	public override void Start () {
		int cx = (int)Mathf.Round (transform.position.x/5);
		int cz = (int)Mathf.Round (transform.position.z/5);
		int cy = (int)Mathf.Round (transform.position.y/11);
		ViasIndex.getInstance ().addViaIndex (cx, cy, cz, this);
	}
	
	// Update is called once per frame
	public override void Update () {
		
	}

	public override void OnTriggerEnterNew(GameObject other) {
		if (other.tag == "trainpoint") {
			TrainWheelsMove trainWheel = other.GetComponent<TrainWheelsMove>();
			trainWheel.setTipoVia(3,transform.rotation*Vector3.right,
			                      transform.position.x,transform.position.z,transform.rotation.ToEulerAngles().y,false);
		}
	}
	
	
	public override void OnTriggerExitNew(GameObject other) {	
		if (other.tag == "trainpoint") {
			TrainWheelsMove trainWheel = other.GetComponent<TrainWheelsMove>();
			trainWheel.setTipoVia(0,transform.rotation*Vector3.right,
			                      transform.position.x,transform.position.z,transform.rotation.ToEulerAngles().y,false);
		}
	}

}
