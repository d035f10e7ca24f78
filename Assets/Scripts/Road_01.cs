/*
 * A 2x2 road piece for cars, the road counterpart of the straight track cell. It registers four
 * cells in the road index, which has no level, and gives entering car wheels segment type 1 with
 * its yaw, braking data, color and traffic-light flag. Up to two wheels with tipo_rueda 0 are
 * remembered, one per slot, so braking changes reach cars already on the road and getTrain can
 * report one.
 */
using UnityEngine;

public class Road_01 : Road {
	public bool frenando;
	public float velocidadFrenado = 1;
	public int color;
	private CarWheelsMove currentTrainWheel1;
	private CarWheelsMove currentTrainWheel2;
	private Semaforo semaf;
	private bool is_semaforo;
	
	// Use this for initialization
	public override void Start () {
		currentTrainWheel1 = null;
		currentTrainWheel2 = null;
		// For example, x = 12.5 gives column 2, so the road covers columns 2 and 3.
		int pos_x = (int)Mathf.Round ((transform.position.x-2.5f)/5);
		int pos_z = (int)Mathf.Round ((transform.position.z-2.5f)/5);
		ViasIndex.getInstance ().addRoadIndex (pos_x,pos_z, this);
		ViasIndex.getInstance ().addRoadIndex (pos_x+1,pos_z, this);
		ViasIndex.getInstance ().addRoadIndex (pos_x+1,pos_z+1, this);
		ViasIndex.getInstance ().addRoadIndex (pos_x,pos_z+1, this);
	}
	
	public override void setSemaforo(Semaforo s){
		semaf = s;
		// Any call marks this road as a traffic-light road. Every wheel entering afterwards gets
		// is_semaf set, and exits do not clear it.
		is_semaforo = true;
	}
	
	
	// Update is called once per frame
	public override void Update () {
		
	}
	
	public override void OnTriggerEnterNew(GameObject other) {
		if (other.tag == "trainpoint") {
			CarWheelsMove wheel = other.GetComponent<CarWheelsMove>();
			wheel.setTipoVia(1,transform.rotation*Vector3.right,
			                      transform.position.x,transform.position.z,
			                      transform.rotation.ToEulerAngles().y,
			                      frenando);
			wheel.setFrenadoVelocidad(velocidadFrenado);
			wheel.color_via = color;
			if (is_semaforo)
				wheel.is_semaf = true;
			
			// The first slot is filled if it is empty, otherwise the second. Exits free whichever
			// slot holds that same wheel.
			if (wheel.tipo_rueda == 0){
				if (currentTrainWheel1 != null)
					currentTrainWheel2 = wheel;
				else
					currentTrainWheel1 = wheel;
			}
		}
	}
	
	
	public override void OnTriggerExitNew(GameObject other) {	
		if (other.tag == "trainpoint") {
			CarWheelsMove wheel = other.GetComponent<CarWheelsMove>();
			wheel.setTipoVia(0,transform.rotation*Vector3.right,
			                      transform.position.x,transform.position.z,
			                      transform.rotation.ToEulerAngles().y,
			                      frenando);
			wheel.color_via = 0;
			if (wheel.tipo_rueda == 0){
				if (currentTrainWheel1 != null && currentTrainWheel1 == wheel)
					currentTrainWheel1 = null;
				else if (currentTrainWheel2 != null && currentTrainWheel2 == wheel)
					currentTrainWheel2 = null;
			}
		}
	}
	
	// Used To Traffic Light change
	public override void OnMouseUp(){
		if (semaf != null){
			semaf.changeSemaforo();
		}
	}
	
	public override void setFrenando( bool fr)
	{
		frenando = fr;
		if (currentTrainWheel1 != null) {
			currentTrainWheel1.frenando = fr;
			currentTrainWheel1.setFrenadoVelocidad(velocidadFrenado); 
		}
		if (currentTrainWheel2 != null) {
			currentTrainWheel2.frenando = fr;
			currentTrainWheel2.setFrenadoVelocidad(velocidadFrenado); 
		}
	}
	
	/// <summary>
	/// Returns the car in the first slot if there is one, otherwise the one in the second slot,
	/// otherwise null.
	/// </summary>
	public override CarMovement getTrain() {
		CarMovement cmov = null;
		if (currentTrainWheel1 != null) {
			cmov = currentTrainWheel1.transform.parent.GetComponent<CarMovement>();
			return cmov;
		}else if (currentTrainWheel2 != null) {
			cmov = currentTrainWheel2.transform.parent.GetComponent<CarMovement>();
			return cmov;
		}
		return null;
	}
}
