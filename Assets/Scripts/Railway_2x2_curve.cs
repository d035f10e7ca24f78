/*
 * A fixed 2x2 curved track piece. Start stores the yaw and the curve centre, placed 7.5 units from
 * the piece along a diagonal turned by that yaw, and registers the four covered grid cells.
 * Entering wheels get segment type 2 around that centre, and leaving wheels get type 0.
 */
using UnityEngine;
using System;

public class Railway_2x2_curve : Railway {

	public float ang;
	public float cx;
	public float cz;
	// Use this for initialization
	public override void Start () {		
		ang = transform.rotation.ToEulerAngles().y;
		
		cx = transform.position.x - 7.5f * Mathf.Cos (45.0f * 2.0f*(float)Math.PI / 360.0f - ang + (float)Math.PI);
		cz = transform.position.z - 7.5f * Mathf.Sin (45.0f * 2.0f*(float)Math.PI / 360.0f - ang + (float)Math.PI);	

		// The 2.5 shift turns the block centre into its lower corner cell. For example, z = 7.5
		// gives row 1, so the piece covers rows 1 and 2.
		int posx = (int)Mathf.Round ((transform.position.x-2.5f)/5);
		int posz = (int)Mathf.Round ((transform.position.z-2.5f)/5);
		int posy = (int)Mathf.Round (transform.position.y/11);
		ViasIndex.getInstance ().addViaIndex (posx,posy,posz, this);
		ViasIndex.getInstance ().addViaIndex (posx+1,posy,posz, this);
		ViasIndex.getInstance ().addViaIndex (posx+1,posy,posz+1, this);
		ViasIndex.getInstance ().addViaIndex (posx,posy,posz+1, this);


	}
	
	public override void OnTriggerEnterNew(GameObject other) {
		if (other.tag == "trainpoint") {
			TrainWheelsMove trainWheel = other.GetComponent<TrainWheelsMove>();
			trainWheel.setTipoVia(2,transform.rotation*Vector3.right,cx,cz,ang,false);
		}
	}
	
	
	public override void OnTriggerExitNew(GameObject other) {
		if (other.tag == "trainpoint") {
			TrainWheelsMove trainWheel = other.GetComponent<TrainWheelsMove>();
			trainWheel.setTipoVia(0,transform.rotation*Vector3.right,cx,cz,ang,false);
		}
	}

}
