/*
 * Runs a station that holds four colour queues of passenger objects. Start wires up the three
 * child tracks and the highlight plane, then lines the passengers up beside the station. When a
 * non-wagon Player train enters while passengers remain, the tracks brake, and while its speed is
 * zero Update hands over one passenger every two seconds. Clicking with a train present releases
 * the brake. Emptying a queue blinks the highlight and can show a tutorial arrow.
 */
using UnityEngine;

public class TrainstationPickup : MonoBehaviour {

	public GameObject[] PassengerPrefabs;
	public int[] num_passengers;
	private int[] num_passengers_earned = new int[4];
	private Transform[] vias;
	private TrainMovement train = null;
	private HighlightPlane high;
	private GameObject[,] passenger_queue;
	private float time_last_passenger = 0;
	public AudioClip passenger_clip;
	public AudioClip bipbip_clip;
	
	public bool showFlecha;
	private static Texture flecha_tex = null;
	private Rect flecha_rect;
	private float flecha_rect_y;
	private bool showing_flecha;
	private float start_time;
	private bool started;
	private int lastColor;
	
	public void Start(){
		if(showFlecha){
			started = false;
			showing_flecha = false;
			
			if(flecha_tex == null)
				flecha_tex = (Texture) Resources.Load("Textures/flecha");
			flecha_rect = new Rect(0,0,Screen.width*0.12f, Screen.width*0.12f*flecha_tex.height/flecha_tex.width);
			start_time = Time.time;
			
			
		}
		
		// Expects exactly three children tagged via; each slot is dereferenced in the loop below.
		vias = new Transform[3];
		int j = 0;
		time_last_passenger = Time.time;
		foreach(Transform child in this.transform){
			if(child.tag == "via"){
				vias[j] = child;
				j++;
			}else if(child.name == "hilight_plane"){
				high = child.GetComponent<HighlightPlane>();
				high.setDisabled();
			}	
		}
		foreach(Transform child in vias){
			Railway_1x1 via = child.GetComponent<Railway_1x1>();
			via.setSemaforo(null);
			via.setFrenando(false);
		}
		train = null;
		int i, k;
		// num_passengers needs four entries of at most three each, because Start fills this 4x3
		// grid and Update and quedanPassengers read indices 0 to 3.
		passenger_queue = new GameObject[4,3];
		for(i = 0; i < num_passengers.Length; i++){
			for(k = 0; k < num_passengers[i]; k++){
				GameObject passenger = (GameObject) Instantiate (PassengerPrefabs[i], new Vector3 (0,0,0), Quaternion.Euler(-90, this.transform.rotation.eulerAngles.y, 0));
				// pz = 2i−3 places the colours on lines −3, −1, 1 and 3, and px = 4−1.5k steps
				// back along each line, all rotated by the station's yaw. E.g. colour 2's third
				// passenger sits at px 1, pz 1.
				float px = -k*1.5f + 4;
				float pz = (i*2-3);
				passenger.transform.position = new Vector3(this.transform.position.x + pz*Mathf.Cos(this.transform.rotation.eulerAngles.y*Mathf.Deg2Rad) + px*Mathf.Sin(this.transform.rotation.eulerAngles.y*Mathf.Deg2Rad), 
														   1.602107f,
														   this.transform.position.z + px*Mathf.Cos(this.transform.rotation.eulerAngles.y*Mathf.Deg2Rad) + pz*Mathf.Sin(this.transform.rotation.eulerAngles.y*Mathf.Deg2Rad));
				passenger_queue[i,k] = passenger;
			}
		}
	}
	
	public void OnGUI(){
		if(showing_flecha){
			if(!started){
				
				GameObject mainCamera = GameObject.Find("Main Camera");
				Vector3 screenPos = mainCamera.camera.WorldToScreenPoint(transform.position);
				flecha_rect.x = screenPos.x - (flecha_rect.width*0.5f);
				// GUI y runs downward, so screen y is flipped. The arrow is centred horizontally
				// and raised 1.4 of its height above the station.
				flecha_rect.y = Screen.height - screenPos.y - (flecha_rect.height*1.4f); 
					
				flecha_rect_y = flecha_rect.y;
				WorldUpdater.createTutorialText(LocaleManager.getLiteral("TUTORIAL_STATION",
							"character",
							LocaleManager.getLiteral("PERSONAJE_" + (lastColor+1))),
					WorldUpdater.tex_passengers_in[lastColor]);
					
				started = true;
			}
			flecha_rect.y = flecha_rect_y + Screen.height*0.01f*Mathf.Cos(Time.time*10);
		
			GUI.DrawTexture(flecha_rect, flecha_tex);
		}
	}
	
	public void Update(){
		if(train != null && train.vel_act == 0 ){
			for(int i = 0; i < 4; i++){
				if(num_passengers_earned[i] < num_passengers[i]){
					// All colours share one timer, so at most one passenger leaves every two
					// seconds, lower colour indices first.
					if(Time.time - time_last_passenger > 2){
						AudioSource.PlayClipAtPoint(passenger_clip, this.transform.position);
						passenger_queue[i,num_passengers_earned[i]].SetActiveRecursively(false);
						num_passengers_earned[i]++;
						this.lastColor = i;
						// The rest of that queue moves one 1.5-unit step over one second to close
						// the gap.
						for(int j = num_passengers_earned[i]; j < num_passengers[i]; j++){
							iTween.MoveBy(passenger_queue[i,j], new Vector3(0,-1.5f,0), 1);
						}
						if(WorldUpdater.characters[i] != null){
							WorldUpdater.characters[i].gameObject.SetActiveRecursively(true);
						}
						WorldUpdater.passengers_earned[i]++;
						time_last_passenger = Time.time;
						// Only the queue that has just emptied triggers the sound, the blink and
						// the arrow.
						if (num_passengers[i] - num_passengers_earned[i] == 0) {
							if (showFlecha)
								showing_flecha = true;
							AudioSource.PlayClipAtPoint(bipbip_clip, this.transform.position);
							high.blink();
						}
					}
				} 
			}
		}
	}
	
	public virtual void  stopFlecha (   )  {
		showing_flecha = false;
		WorldUpdater.destroyTutorial();
	}
	
	public virtual bool  quedanPassengers (   )  {
		int passengers_left = 0;
		for(int k = 0; k < 4; k++){
			passengers_left+=(num_passengers[k]-num_passengers_earned[k]);
		}
		return passengers_left > 0; 
	}
	
	public virtual void  OnTriggerEnter ( Collider other  )  {
		if(other.tag == "Player"){
			var new_train = other.GetComponent(typeof(TrainMovement)) as TrainMovement;
			// Wagons never trigger the brake, but any Player collider turns the highlight on.
			if(new_train.is_wagon == false){
				if(quedanPassengers()){
					train = new_train;
					this.setFrenando(true);
				}
			}
			high.setEnabled();
		}
	}

	public virtual void  OnTriggerExit ( Collider other  )  {
		if(other.tag == "Player"){
			var new_train = other.GetComponent(typeof(TrainMovement)) as TrainMovement;
			if(new_train.is_wagon == false){
				train = null;
				this.setFrenando(false);
			}
			high.setDisabled();
		}
	}
	
	/// <summary>
	/// A click only counts while a train is held; it releases the train and ends the arrow
	/// tutorial.
	/// </summary>
	public void OnMouseUp(){
		if (train != null){
			WorldUpdater.num_clicks++;
			this.setFrenando(false);
			high.setClick();
			this.stopFlecha();
		}else{
			high.setError();
		}
	}
	
	public virtual void  setFrenando ( bool fr  )  {			
		foreach(Transform child in vias){
			Railway_1x1 via = child.GetComponent<Railway_1x1>();
			via.setFrenando(fr);
		}	
		
	}


}
