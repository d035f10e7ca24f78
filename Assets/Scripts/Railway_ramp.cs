/*
 * A ramp that spans two levels. It registers cells on both levels, gives entering wheels segment
 * type 7 at its position and yaw, and resets them to type 0 on exit.
 */
using UnityEngine;

public class Railway_ramp : Railway {
	public float ang;
	// Use this for initialization
	public override void Start () {
		ang = transform.rotation.ToEulerAngles().y;
		
		int cx = (int)Mathf.Round (transform.position.x/5);
		int cz = (int)Mathf.Round (transform.position.z/5);
		int cy = (int)Mathf.Round (transform.position.y/11);
		// Five cells run along the yaw: the first three on level cy and the last three on cy-1,
		// with the middle cell on both. At yaw 0 these are columns cx to cx+2 and cx+2 to cx+4.
		for (int i=0;i<5;i++)
		{
			if (i < 3)
				ViasIndex.getInstance ().addViaIndex ((int)Mathf.Round(cx+i*Mathf.Cos(ang)), cy, (int)Mathf.Round(cz-i*Mathf.Sin(ang)), this);
			if (i >= 2)
				ViasIndex.getInstance ().addViaIndex ((int)Mathf.Round(cx+i*Mathf.Cos(ang)), cy-1, (int)Mathf.Round(cz-i*Mathf.Sin(ang)), this);
		}

	}
	
	public override void OnTriggerEnterNew(GameObject other) {
		if (other.tag == "trainpoint") {
			TrainWheelsMove trainWheel = other.GetComponent<TrainWheelsMove>();
			trainWheel.setTipoVia(7,transform.rotation*Vector3.right,
			                      transform.position.x,transform.position.z,transform.rotation.ToEulerAngles().y,false);
		}
	}
	
	
	public override void OnTriggerExitNew(GameObject other) {	
		if (other.tag == "trainpoint") {
			TrainWheelsMove trainWheel = other.GetComponent<TrainWheelsMove>();
			trainWheel.setTipoVia(0,transform.rotation*Vector3.right,
			                      transform.position.x,transform.position.z,
			                      transform.rotation.ToEulerAngles().y,false);
		}
	}
}
