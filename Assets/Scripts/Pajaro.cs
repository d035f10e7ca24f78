/*
 * Makes this object chase one train across the ground plane at a fixed height of 18, while a child
 * named belzoni bobs in local space. Start picks the first Player-tagged TrainMovement that is not
 * a wagon and has a color above zero. Update steers straight toward that train, speeding up when
 * it is far and slowing down when it is near.
 */
using UnityEngine;

public class Pajaro : MonoBehaviour {
	public Transform belzoni;
	public TrainMovement train;
	public Transform train_transf;
	public float velmax = 10;
	public float vel;
	public float acc = 1;
	private Vector3 lookat;
	private Vector2 mypos;
	private Vector2 trainpos; 


	// Use this for initialization
	void Start () {
		lookat = new Vector3 (0, 0, 0);	
		mypos = new Vector2 (0, 0);
		trainpos = new Vector2 (0, 0);
		belzoni = transform.Find ("belzoni");

		GameObject[] players = GameObject.FindGameObjectsWithTag ("Player");
		foreach(GameObject player in players) {
			TrainMovement tmov = player.GetComponent<TrainMovement>();
			if (!tmov.is_wagon && tmov.color > 0)
			{
				train_transf = player.transform;
				train = tmov;
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {

		mypos.x = transform.position.x;
		mypos.y = transform.position.z;
		trainpos.x = train_transf.position.x;
		trainpos.y = train_transf.position.z;
		float dist = Vector2.Distance(trainpos,mypos);
		// Distances from 8 to just under 16 leave the speed unchanged. For example, with acc 1 and
		// vel 10, stopping inside 8 units takes 10 seconds.
		if (dist < 8)
		{
			if (vel > 0)
			{
				vel-=acc * Time.deltaTime;
				if (vel < 0)
					vel = 0;
			}
		}else if (dist >= 16) {
			vel+=acc * Time.deltaTime;
			if (vel > velmax)
				vel = velmax;
		}
	
		float mov = vel * Time.deltaTime;
		Vector2 normal2D = new Vector2 (train_transf.position.x - transform.position.x ,
		                               train_transf.position.z - transform.position.z );
		normal2D.Normalize ();

		Vector3 newpos = transform.position;
		newpos.x = newpos.x + normal2D.x*mov;
		newpos.y = 18;
		newpos.z = newpos.z + normal2D.y*mov;
		transform.position = newpos;
		lookat.x = train_transf.position.x;
		lookat.y = transform.position.y;
		lookat.z = train_transf.position.z;
		// Turning is skipped when the train is very close.
		if (dist > 1)
			transform.LookAt (lookat);

		// Three sine waves with different rates and sizes give a looping wobble.
		Vector3 belzoniPos = belzoni.localPosition;
		belzoniPos.y = 0.5f*Mathf.Sin(Time.time*10);
		belzoniPos.z = 1*Mathf.Sin(Time.time*3);
		belzoniPos.x = 0.5f*Mathf.Sin(Time.time*1);
		belzoni.localPosition = belzoniPos;

	}
}
