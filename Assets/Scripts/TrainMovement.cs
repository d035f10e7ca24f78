using UnityEngine;
using System.Collections;

/// <summary>
/// descarrilar turns on gravity and sets the velocity, so a Rigidbody is required.
/// </summary>
[RequireComponent (typeof(Rigidbody))]
[System.Serializable]
public class TrainMovement : MonoBehaviour {
	// Speed that the character will move at.
	public float maxSpeed = 10.0f;
	public float walkingSnappyness = 2;
		
	// The descarrilado variable gets set to 1 when the train
	// derails.
	[HideInInspector]
	public int      descarrilado = 0;
	[HideInInspector]
	public float  tiempo_descarrilado = 0.0f;
	[HideInInspector]
	public bool     finalizado = false;
	[HideInInspector]
	public bool     finalizado_ok = false;
	[HideInInspector]
	public float	vel_act;
	private int		sentido = 1;
	
	//Height of the path above the map.
	private float   y_pos = 4.4f;
	
	private TrainWheelsMove train_del;
	private TrainWheelsMove train_tras;
	public Texture burn_text;
	public int color;
	public bool is_wagon;                     // Is wagon?
	
	private TrainMovement locomotive;         // Wagons only!
	private Vector3 position_explosion;
	private Vector3 position_explosion_rot;
	
	private NoiseMovement camera_noise;
	
	private bool ha_sonado;
	
	private Transform shadow;
	
	private float time_remaining;
	
	// Sounds
	static AudioClip success_clip;
	/// <summary>
	/// Static clips are loaded once by the first locomotive and shared. starting_clip1 is per
	/// instance, and explosion_clip is reloaded by every train, wagons included.
	/// </summary>
	static AudioClip fireworks_clip;
	static AudioClip cow_clip;
	static AudioClip explosion_clip;
	AudioClip starting_clip1;
	static AudioClip stopping_clip1;
	static AudioClip running_clip1;
	// Possible states
	private const int ESTADO_PARADO = 0;
	private const int ESTADO_ARRANCANDO = 1;
	private const int ESTADO_CORRIENDO = 2;
	private const int ESTADO_FRENANDO = 3;
	// Current state and last state
	private int estado_tren = ESTADO_PARADO;
	private int estado_tren_anterior = ESTADO_PARADO;
	
	/// <summary>
	/// -100000 marks "no previous heading", so the first moving step skips the turn check.
	/// </summary>
	private float last_ang = -100000;
	/// <summary>
	/// The start sound plays only while this is true, and playArranqueDelayed sets it back to true.
	/// </summary>
	public bool audioPrimerArranque=true; //inicialmente no la hemos reproducido nunca
	
	virtual public void Start(){
		shadow=transform.FindChild("contact_shadow");
		
		// An object named "Main Camera" must exist, or this throws.
		camera_noise=GameObject.Find("Main Camera").GetComponent<NoiseMovement>();
		
		// Si somos wagon no hay mas cálculos estáticos a realizar
		if (!is_wagon) {
		
		// Hide some fx
		Transform var_trans;
		// A locomotive must have all six fx children. A missing one makes Find return null and the
		// next line throw.
		var_trans=transform.Find("flag");
		var_trans.gameObject.SetActiveRecursively(false);
		var_trans=transform.Find("explosion");
		var_trans.gameObject.SetActiveRecursively(false);
		var_trans=transform.Find("fum");
		var_trans.gameObject.SetActiveRecursively(false);
		var_trans=transform.Find("explode_plane");
		var_trans.gameObject.SetActiveRecursively(false);
		var_trans=transform.Find("burned_floor");
		var_trans.gameObject.SetActiveRecursively(false);
		var_trans=transform.Find("fireworks");
		var_trans.gameObject.SetActiveRecursively(false);
        
		if (success_clip==null) {
            success_clip=(AudioClip) Resources.Load("Audio/Trenes/tren llega destino antes", typeof(AudioClip));
            fireworks_clip=(AudioClip) Resources.Load("Audio/Varios/petardos1", typeof(AudioClip));
            cow_clip=(AudioClip) Resources.Load("Audio/Varios/Vaca explosion", typeof(AudioClip));
            stopping_clip1=(AudioClip) Resources.Load("Audio/Trenes/tren2 freno", typeof(AudioClip));
        }
        starting_clip1=(AudioClip) Resources.Load("Audio/Trenes/tren arranca nuevo fade out", typeof(AudioClip));
		}
       
        explosion_clip=(AudioClip) Resources.Load("Audio/Trenes/Choque un tren", typeof(AudioClip));
        
		rigidbody.velocity=Vector3.zero;
		
		position_explosion=new Vector3();
		
		// Cojo los comportamientos necesarios
		var train_del_ref=transform.Find("TrainPointDel");
		// Both wheel points are required, and each is linked to the other.
		train_del=train_del_ref.GetComponent<TrainWheelsMove>();
		var train_tras_ref=transform.Find("TrainPointTras");
		train_tras=train_tras_ref.GetComponent<TrainWheelsMove>();
		
		// Los enlazo
		train_del.setOtherWheels(train_tras);
		train_tras.setOtherWheels(train_del);
		
		// Velocidad por defecto		
		vel_act=0;
		sentido=1;
		
		//Descarrilado?
		descarrilado = 0;
		
		if (is_wagon) {
		    // A wagon takes its speed from the locomotive ("Player", not a wagon) of its own
		    // color.
		    GameObject[] loco = GameObject.FindGameObjectsWithTag("Player"); 
		    foreach (GameObject coche in loco) {
                locomotive=coche.GetComponent<TrainMovement>();
                if (!locomotive.is_wagon) 
                    if (color==locomotive.color) {
                            break;
                    }
            }   	    
		}
	}

    //Comportamiento derivado de si es locomotora o no
	virtual public IEnumerator playFireworks() {
		// The flag and particles show at once. The sound follows one second later.
		Transform var_trans=transform.Find("fireworks");
		var_trans.gameObject.SetActiveRecursively(true);
		
		// Wait a bit
		yield return new WaitForSeconds(1);
		
		AudioSource.PlayClipAtPoint(fireworks_clip, transform.position);
	}
	
	virtual public IEnumerator playExplosionDelayed() {
    	if (!is_wagon) {
    		// A random delay of up to 0.2 s spreads out simultaneous explosions. There is no sound
    		// on intro_level.
    		yield return new WaitForSeconds(Random.value/5.0f);
    		audio.Stop();
    		if (Application.loadedLevelName!="intro_level")
    		    AudioSource.PlayClipAtPoint(explosion_clip, transform.position, 0.7f);
        }
    }

    //tren locomotora (no es wagon): reproduce sonido arranque o reevalua quien arranca, sirve para que saquen esto todo y puedan poner su propio comportamiento
    virtual public IEnumerator playArranqueDelayed() {
        // On intro_level only color 1 plays the start sound.
        if (Application.loadedLevelName=="intro_level" && color!=1) {
            yield break;  //los trenes rojos no empiezan
        }
        if (audioPrimerArranque) {
            audio.Stop();
            
            // Wait a bit
            yield return new WaitForSeconds(Random.value);
            audio.volume=1.0f;
            audio.clip=starting_clip1;
            audio.loop=false;
            audio.Play();        	
        }
        audioPrimerArranque=true;
    }
    /// <summary>
    /// There is no running sound. Subclasses may add one.
    /// </summary>
    virtual public void playCorriendoDelayed() {
    }
    virtual public void playFrenandoDelayed() {
    	audio.volume=0.6f;
	    audio.Stop();
	    audio.clip=stopping_clip1;
	    audio.loop=false;
	    audio.Play();
	}
			
	virtual public void FixedUpdate () {
        Transform var_trans;
        
        // Save the last state for difference purposes        
        estado_tren_anterior=estado_tren;
        
		if (descarrilado==0) {
		    //We're not derailed
		    
		    // Wagons simply receive our speed. We have one special case for that.
		    // While mapping ways the user may still not have a wagon : null pointer exception
            if (is_wagon) {
                if (locomotive!=null)
                    vel_act=locomotive.vel_act;
            } else  {
                // In FixedUpdate, deltaTime is the fixed step. At 0.02 s with snappyness 2, speed
                // rises 0.04 per step, so reaching 10 takes 250 steps (5 s). Braking at factor 1
                // takes 0.22 per step, about 0.9 s from 10.
                var speed_sec = walkingSnappyness * Time.deltaTime;
                // Change speed (or stop)
                if (train_del.frenando) {
                    estado_tren=ESTADO_FRENANDO;
                    vel_act-=5.5f*speed_sec*train_del.frenado_velocidad;
                    
                    // The finish is only judged once the train has fully stopped.
                    if (vel_act<=0) {
                        vel_act=0;
                        estado_tren=ESTADO_PARADO;
                        /*
                            En la fase 1 un tren es finalizado_ok cuando llega al semáforo.
                            Cuando está en la fase 2 hay que asegurarse de que no solo ha llegado al semáforo en el 
                            que estaba, sino que no le queda tnt o en caso de quedarle, ha soltado una bomba hace 2 
                            segundos (como mucho)
                            
                        */
                        if (train_del.is_semaf) {
                        	
                        	/*
                        		Si se ha acabado este nivel no tiene por qué tener el semáforo en verde. Ha ganado el juego
                        		el primer tren en llegar, sea cual sea su color de semáforo. Solo puede haber dos posibilidades
                        		que el tren llegue a destino y tenga el semáforo en verde (OK=true) o que alguien llegue antes
                        		y acabe el juego con su victoria (OK=false).
                        	*/
                        	if (!train_del.is_rocks || WorldUpdater.num_tnt_restantes==0 || Time.realtimeSinceStartup-WorldUpdater.time_last_bomb>2) {
                            	// On a rocks light the finish waits until no TNT is left or the
                            	// last bomb was over 2 s ago. A matching track color makes it a
                            	// success.
                            	if (train_del.color_via==color) {
                                    finalizado=true;     //No pongamos más
                                    finalizado_ok=true;  //Su color de vía se corresponde con el tren
                                    
                                    // Fireworks! Only one train should have them so all are activated at a time -> if
                                    if (color>0 && !ha_sonado) {
                                    	// ha_sonado lets each train celebrate only once. Color 0
                                    	// never does.
                                    	var_trans=transform.Find("flag");
                                    	var_trans.gameObject.SetActiveRecursively(true);
                                        StartCoroutine("playFireworks");
                                    	AudioSource.PlayClipAtPoint(success_clip, transform.position);
                                    	ha_sonado=true;
                                	}
                        	    } else {
                        	        finalizado=true;     //No pongamos más
                                    finalizado_ok=false;  //Su color de vía no se corresponde con el tren    	            
                                    
                                    //Para que no aparezcan y desaparezcan los fuegos artificiales (alguien gana y los pone, pero en vez de llegar a destino frena y los congela, así que lo hacemos una sola vez)
                                    if (!ha_sonado)
                                        ha_sonado=true;
                                }                                
                            }
                        }
                    }
                } else {
                    // The state reads starting until a step would pass maxSpeed. Then it is
                    // clamped and marked running.
                    estado_tren=ESTADO_ARRANCANDO;
                    vel_act+=speed_sec;
                    
                    if (vel_act>maxSpeed) {
                        estado_tren=ESTADO_CORRIENDO;
                        vel_act=maxSpeed;
                    }
                }
            }   // End ISWAGON
            
            // Run trains
            train_del.moveNextPoint(vel_act);
            train_tras.moveNextPoint(vel_act);
            
            // Play sounds if changes between states occur
            if (estado_tren_anterior==ESTADO_PARADO && estado_tren==ESTADO_ARRANCANDO) {
                // Sounds fire only on the step the state changes. Wagons keep ESTADO_PARADO, so
                // they never trigger them.
                StartCoroutine("playArranqueDelayed");
            } else {
                if (estado_tren_anterior==ESTADO_ARRANCANDO && estado_tren==ESTADO_CORRIENDO) {
                    StartCoroutine("playCorriendoDelayed");
                } else {
                    // The brake sound starts only when entering braking, not on every braking
                    // step.
                    if (estado_tren_anterior==ESTADO_CORRIENDO || estado_tren_anterior==ESTADO_ARRANCANDO) {
                        if (estado_tren==ESTADO_FRENANDO) {
                            StartCoroutine("playFrenandoDelayed");                            
                        }
                    }
                }
            }
            
            // Icarus style. Check if we should derail and explode
            if (!is_wagon && (train_del.descarrilar || train_tras.descarrilar)) {
                    // Only a locomotive derails from its wheels' flags. Wagons derail through
                    // collisions.
                    descarrilar();
            } else {
	                train_del.lastx=train_del.nextx;
	                train_del.lastz=train_del.nextz;
	                train_tras.lastx=train_tras.nextx;
	                train_tras.lastz=train_tras.nextz;  
	                
	                // The body sits at the midpoint of the two wheel points.
	                var nextx=(train_del.nextx+train_tras.nextx)/2;
	                transform.position=new Vector3(nextx, transform.position.y, transform.position.z);
	                var nexty=(train_del.nexty+train_tras.nexty)/2;
	                transform.position=new Vector3(transform.position.x, nexty, transform.position.z);
	                var nextz=(train_del.nextz+train_tras.nextz)/2;
	                transform.position=new Vector3(transform.position.x, transform.position.y, nextz);
	                
	                // The heading is the rear-to-front direction in the xz plane.
	                var ang=Mathf.Atan2(train_del.nextz-train_tras.nextz,train_del.nextx-train_tras.nextx);
	                if (last_ang!=-100000) {
	                var angr=ang-last_ang;
	               
                    // Check there is no change in orientation
	                angr=Mathf.Abs(Mathf.Round(angr*180/Mathf.PI));
	                // The turn is in whole degrees with wrap removed. From 179° to -179°, |−358|
	                // becomes 358, then -2, then 2.
	                while (angr>=360-19) {
	                    angr-=360;
	                }

	                angr=Mathf.Abs(angr);
	                // A turn over 20° in one step derails the train, which keeps its previous
	                // heading.
	                if (angr>20) {
		                descarrilar();
		                ang=last_ang;
	                }
	                }
	                
	                // Pitch is the height difference over the horizontal wheel distance.
	                var angg=Mathf.Atan2(train_del.nexty-train_tras.nexty,
	                    Mathf.Sqrt(Mathf.Pow(train_del.nextx-train_tras.nextx,2)+
                                   Mathf.Pow(train_del.nextz-train_tras.nextz,2))
	                    );
	                // The model needs yaw π/2 - heading, a fixed 270° tilt about x, then the
	                // pitch.
	                transform.rotation=
	                    Quaternion.AxisAngle(Vector3.up,-ang+Mathf.PI/2.0f)*
	                    Quaternion.AxisAngle(Vector3.right,Mathf.PI*3.0f/2.0f)*
	                    Quaternion.AxisAngle(Vector3.right,-angg);
	                    
	                last_ang=ang;
            }
        } else {
            // To time an explosion is created (and thus not shown)
            tiempo_descarrilado=tiempo_descarrilado+Time.fixedDeltaTime;
            
            // Set the position of the explosion to the original position of the derailing event
            if (!is_wagon) {
                // burned_floor is a child of the falling body, so it is pinned each step to where
                // it was at the derail.
                var_trans=transform.Find("burned_floor");
                var_trans.transform.position=new Vector3(position_explosion.x, var_trans.transform.position.y, var_trans.transform.position.z);
                var_trans.transform.position=new Vector3(var_trans.transform.position.x, position_explosion.y, var_trans.transform.position.z);
                var_trans.transform.position=new Vector3(var_trans.transform.position.x, var_trans.transform.position.y, position_explosion.z);
            }
            shadow.active=false; //para que no queden sombras de los trenes durante la explosión
        }
    }
    
    virtual public void stopTrain() {
        vel_act=0;
    }
    
    
    virtual public void  descarrilar() {
        // A second call does nothing, so both trains in a collision can call each other.
        if (descarrilado==1) return;
        
        tiempo_descarrilado=0;
        descarrilado=1;
        
    	/* Lo mismo que buscar todos los componentes en cascada. Esto hace que los personajes se chamusquen */
    	foreach (Transform char_trans in transform) {
    	    // Each character's mesh lives at a different path, so each gets its own lookup and
    	    // texture.
    	    if (char_trans.name.StartsWith("char_")) {
    	        var charchoosen=char_trans.name;
                
    	        //Hay que pedir uno a uno porque todos tienen el mismo nombre de mesh, así que lo hemos apañado pidiendo jerarquía de nuevo
    	        if (charchoosen=="char_tadeo") {
    	            var var_chrtadeo= char_trans.Find("Tadeo_Mesh001");
    	            if (var_chrtadeo!=null)
    	                var_chrtadeo.renderer.material.mainTexture=(Texture)Resources.Load("chamuscados/chr_tadeoChamuscado-game");
                } else {
                    if (charchoosen=="char_sara") {
    	                var var_chrsara= char_trans.Find("Root__CA/Spine__CA/Spine__JA");
    	                if (var_chrsara!=null)
    	                    var_chrsara.renderer.material.mainTexture=(Texture)Resources.Load("chamuscados/chr_saraChamuscada-game");
                    } else {
                        if (charchoosen=="char_gos") {
    	                    var var_chrjan= char_trans.Find("Root__CA/Spine__CA/Spine__JA");
    	                    if (var_chrjan!=null)
    	                        var_chrjan.renderer.material.mainTexture=(Texture)Resources.Load("chamuscados/chr_janChamuscado-game");
    	                } else {
    	                    if (charchoosen=="char_bad_guy") {
    	                        var var_chrbadguy= char_trans.Find("Spine__CA/Spine__JA");
    	                        if (var_chrbadguy!=null)
    	                            var_chrbadguy.renderer.material.mainTexture=(Texture)Resources.Load("chamuscados/chr_badGuyChamuscado-game");
    	                    } else {
    	                        if (charchoosen=="char_freddy") {
    	                            var var_chrfredi= char_trans.Find("Root__CA/Spine__CA/Spine__JA");
    	                            if (var_chrfredi!=null)
    	                                var_chrfredi.renderer.material.mainTexture=(Texture)Resources.Load("chamuscados/chr_frediChamuscado-game");
    	                        } else {                    
    	                            if (charchoosen=="char_humbert") {
    	                                var var_chrhum= char_trans.Find("Root__CA/Spine__CA/Spine__JA");
    	                                if (var_chrhum!=null)
    	                                    var_chrhum.renderer.material.mainTexture=(Texture)Resources.Load("chamuscados/chr_humbertChamuscado-game");
    	                            }
                        	    }
                    	    }
                	    }
            	    }
        	    }
            }
    	}
    	
        // Change train to a burned out test		
		renderer.material.SetTexture("_MainTex", burn_text);
		
		// Sound. Le añadimos un pequeño delay
		StartCoroutine("playExplosionDelayed");
		
		// Let's put a gravity effect and send it down
		rigidbody.useGravity=true;
		
		// Send it down at the same angle the train is traveling 
        rigidbody.velocity=rigidbody.rotation*Vector3.down*vel_act;
        
        // Now reveal the fx
        Transform var_trans=transform.Find("explosion");
        // Unlike in Start, each fx child is optional here.
        if (var_trans!=null)
            var_trans.gameObject.SetActiveRecursively(true);
        var_trans=transform.Find("fum");
        if (var_trans!=null)
            var_trans.gameObject.SetActiveRecursively(true);
		// Agua shader
		var_trans=transform.Find("Particle System");
		if (var_trans!=null)
			var_trans.gameObject.SetActiveRecursively(false);
        var_trans=transform.Find("explode_plane");
        if (var_trans!=null)
            var_trans.gameObject.SetActiveRecursively(true);
                        
        // Every cow is pushed away with 5000/dist², e.g. 50 at 10 units. The moo plays once, for
        // the first cow within 25 units.
        GameObject[] cows = GameObject.FindGameObjectsWithTag("cow"); 
     	
     	var bCowSound = false;

        foreach (GameObject cow in cows) {
        	var dist = Vector3.Distance(cow.transform.position, this.transform.position);
        	if (!bCowSound){
	        	if (dist < 25 ){
		        	AudioSource.PlayClipAtPoint(cow_clip, transform.position);
		        	bCowSound = true;
		        }
	        }
        	
        	float acojone = (5000 / (dist * dist)) ; //r^2, ojo con dist==0
        	var dir = new Vector3(0,0,0);
        	dir.x = cow.transform.position.x - transform.position.x;
        	dir.y = cow.transform.position.y - transform.position.y;
        	dir.z = cow.transform.position.z - transform.position.z;
        	dir.Normalize();
            cow.GetComponent<Cow>().blow(dir*acojone);
        }
        
        // This records where the burned floor is before showing it, so FixedUpdate can hold it
        // there.
        if (!is_wagon) {
            var_trans=transform.Find("burned_floor");
		    position_explosion.x=var_trans.transform.position.x;
		    position_explosion.y=var_trans.transform.position.y;
		    position_explosion.z=var_trans.transform.position.z;
            var_trans.gameObject.SetActiveRecursively(true);
        }	    
        
        // StartNoise(true) shakes the camera for about one second.
        if (camera_noise!=null)
            camera_noise.StartNoise(true);
    }
    

    virtual public void OnTriggerEnter(Collider other) {
        // Reaching an object named "Cartell…" plays Tadeo's win clip if he rides this train.
        if (other.name.StartsWith("Cartell")) {
            Transform var_trans;
            var_trans=transform.Find("char_tadeo");
            
            if (var_trans!=null)
    	        var_trans.animation.Play("tadeo_win");
        }
    }

    // Check collisions
    virtual public void OnCollisionEnter(Collision collision) {
        var cl=collision.collider;
        TrainMovement tm =null; 
        
        // A crash with another train or a car derails both parties.
        if (cl.tag=="Player" ||cl.tag=="car") {
            if (cl.tag=="Player") {
	            //The crash was us! We are a proper colliding train
	            tm=cl.GetComponent<TrainMovement>();
	            
	            // Race or not?
	            // If they were both moving on the same level, let them pass
	            if (color==tm.color) {
	                // To do that we have to know which is the train and which is the wagon
	                if (is_wagon && locomotive.descarrilado!=1) return;
	                // Same color: a locomotive and its own wagons pass through each other unless
	                // the locomotive has already derailed.
	                if (tm.is_wagon && tm.locomotive.descarrilado!=1) return;
	            }
	            
	            // Here's where we blow up
	            tm.descarrilar();
	        } else {
	            //The crash was a car. Same operation as above
                var cm=cl.GetComponent<CarMovement>();
	            cm.descarrilar();
	        }
            descarrilar();
                        
        } else {
            // A wheel point hit before the body colliders. The train is its parent.
            if (cl.tag=="trainpoint") {
	            // The crash is not, we could colliding train that have not trigger the car colliders yet so
	            // we have to had this
                tm=cl.transform.parent.GetComponent<TrainMovement>();
	            
	            // Same code as above
	            if (color==tm.color) {
	                if (is_wagon && locomotive.descarrilado!=1) return;
	                if (tm.is_wagon && tm.locomotive.descarrilado!=1) return;
	            }
	            
                tm.descarrilar();
                descarrilar();
            }
        }
    }
}
