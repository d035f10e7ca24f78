/*
 * A single straight track cell that registers itself in the grid index and passes its geometry to
 * train wheels crossing it. Entering wheels get segment type 1 along with the cell's yaw, braking
 * flag, braking speed, color and traffic-light flags. Leaving wheels get type 0 and color 0. Only
 * the wheel with tipo_rueda 0 is remembered, so setFrenando can reach a train already on the cell
 * and getTrain can return it.
 */
using UnityEngine;

public class Railway_1x1 : Railway {
	public GameObject bola;
	public bool frenando;
	public float velocidadFrenado = 1;
	public int color;
	private TrainWheelsMove currentTrainWheel;
	private Semaforo semaf;
	private bool is_semaforo;

	// Use this for initialization
	public override void Start () {
		currentTrainWheel = null;
		// Cells are 5 units wide and levels are 11 units high. For example, position (12.4, 11,
		// -7) gives cell (2, 1, -1).
		int cx = (int)Mathf.Round (transform.position.x/5);
		int cz = (int)Mathf.Round (transform.position.z/5);
		int cy = (int)Mathf.Round (transform.position.y/11);
		ViasIndex.getInstance ().addViaIndex (cx, cy, cz, this);

	}

	public override void setSemaforo(Semaforo s){
		semaf = s;
		is_semaforo = s != null;
	}

	
	// Update is called once per frame
	public override void Update () {
		
	}

	public override void OnTriggerEnterNew(GameObject other) {
		if (other.tag == "trainpoint") {
			TrainWheelsMove trainWheel = other.GetComponent<TrainWheelsMove>();
			// ToEulerAngles gives the yaw in radians.
			trainWheel.setTipoVia(1,transform.rotation*Vector3.right,
			                      transform.position.x,transform.position.z,
			                      transform.rotation.ToEulerAngles().y,
			                      frenando);
			trainWheel.setFrenadoVelocidad(velocidadFrenado);
			trainWheel.color_via = color;
			if (is_semaforo) {
				trainWheel.is_semaf = true;
				if (transform.parent.name == "Railway_rocks")
					trainWheel.is_rocks = true;
			}

			if (trainWheel.tipo_rueda == 0)
				currentTrainWheel = trainWheel;
		}
	}
	
	
	public override void OnTriggerExitNew(GameObject other) {	
		if (other.tag == "trainpoint") {
			TrainWheelsMove trainWheel = other.GetComponent<TrainWheelsMove>();
			trainWheel.setTipoVia(0,transform.rotation*Vector3.right,
			                      transform.position.x,transform.position.z,
			                      transform.rotation.ToEulerAngles().y,
			                      frenando);
			trainWheel.color_via = 0;
			if (trainWheel.tipo_rueda == 0)
				currentTrainWheel = null;
		}
	}

	// Used To Traffic Light change
	public override void OnMouseUp(){
		// Clicking the cell toggles its traffic light, if setSemaforo gave it one.
		if (semaf != null){
			semaf.changeSemaforo();
		}
	}

	public override void setFrenando( bool fr)
	{
		frenando = fr;
		// With no remembered wheel, only the stored flag changes, and it is applied to the next
		// wheel that enters.
		if (currentTrainWheel != null) {
			currentTrainWheel.frenando = fr;
			currentTrainWheel.setFrenadoVelocidad(velocidadFrenado); 
		}
	}

	public override TrainMovement getTrain() {
		
		if (currentTrainWheel != null) {
			TrainMovement tmov = currentTrainWheel.transform.parent.GetComponent<TrainMovement>();
			return tmov;
		}
		
		return null;
	}

}
