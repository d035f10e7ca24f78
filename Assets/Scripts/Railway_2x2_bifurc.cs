/*
 * A 2x2 track switch that sends trains along either a straight path or a curved one. Start
 * computes the curve centres from the yaw, shows the mesh for the starting state and registers the
 * covered grid cells. Each entering wheel gets the segment type and centre for the current state.
 * A click calls changeState, which plays the rail and lever animations and flips the state, but
 * only when nothing is animating and no wheel is on the piece. FixedUpdate re-enables the
 * highlight once the piece is still and empty again.
 */
using UnityEngine;
using System;

public class Railway_2x2_bifurc : Railway {

	public int tipo_bifurcacion = 1; //1 --> der - izq, 2 --> der -arriba, 3 --> i-c y c-d
	public GameObject bola;
	private float ang;
	private float cx;
	private float cz;
	private float ang1;
	private float ang2;
	private float cx1;
	private float cz1;
	private float cx2;
	private float cz2;
	private GameObject palanca;
	private int MODO_RECTA=0;
	private int MODO_CURVA=1;
	/// <summary>
	/// Holds MODO_RECTA (0) or MODO_CURVA (1). It decides both which mesh is shown and which path
	/// wheels are given.
	/// </summary>
	private int state   = 0;
	/// <summary>
	/// Number of wheels currently inside the trigger. Switching is refused while it is above zero.
	/// </summary>
	private int hay_tren;
	private bool animacion;
	private HighlightPlane high;

	// Use this for initialization
	public override void Start () {
		high = transform.parent.parent.transform.Find("hilight_plane").gameObject.GetComponent<HighlightPlane>();
		
		float div;
		
		ang = transform.rotation.ToEulerAngles().y;
		
		if (tipo_bifurcacion == 1) {
			// The angle term is 45° in radians, so the centre sits 7.5 units away along a diagonal
			// turned by the yaw. Type 2 subtracts a further 90°.
			cx = transform.position.x - 7.5f * Mathf.Cos (45.0f * 2.0f*(float)Math.PI / 360.0f - ang + (float)Math.PI);
			cz = transform.position.z - 7.5f * Mathf.Sin (45.0f * 2.0f*(float)Math.PI / 360.0f - ang + (float)Math.PI);
		} else if (tipo_bifurcacion == 2) {
			cx = transform.position.x - 7.5f * Mathf.Cos (45.0f * 2.0f*(float)Math.PI / 360.0f - ang -90.0f*2.0f*(float)Math.PI/360.0f);
			cz = transform.position.z - 7.5f * Mathf.Sin (45.0f * 2.0f*(float)Math.PI / 360.0f - ang -90.0f*2.0f*(float)Math.PI/360.0f);
		} else if (tipo_bifurcacion == 3) {
			
			// Type 3 has two curves. Each centre comes from its own offset point rotated by the
			// yaw, and ang2 faces opposite to ang1.
			cx = transform.position.x + (-4.659f*Mathf.Sin(this.ang)-0.154f*Mathf.Cos(this.ang));
			cz = transform.position.z + (-4.659f*Mathf.Cos(this.ang)+0.154f*Mathf.Sin(this.ang));
			
			cx2 = cx - 7.5f * Mathf.Cos (45.0f * 2.0f*(float)Math.PI / 360.0f - ang + 90.0f*2.0f*(float)Math.PI/360.0f);
			cz2 = cz - 7.5f * Mathf.Sin (45.0f * 2.0f*(float)Math.PI / 360.0f - ang + 90.0f*2.0f*(float)Math.PI/360.0f);
			
			cx = transform.position.x + (0.34132f*Mathf.Sin(this.ang)-0.154f*Mathf.Cos(this.ang));
			cz = transform.position.z + (0.34132f*Mathf.Cos(this.ang)+0.154f*Mathf.Sin(this.ang));
			
			cx1 = cx - 7.5f * Mathf.Cos (45.0f * 2.0f*(float)Math.PI / 360.0f - ang + (float)Math.PI);
			cz1 = cz - 7.5f * Mathf.Sin (45.0f * 2.0f*(float)Math.PI / 360.0f - ang + (float)Math.PI);
			
			
			ang1 =  ang;
			ang2 = ang + (float)Math.PI;
			
		}
		// Type 3 starts in curve mode with mesh a shown. The other types start straight with mesh
		// b shown.
		if (tipo_bifurcacion == 3) {
			transform.Find("railways_bifurc_a_01").renderer.active = true;
			transform.Find("railways_bifurc_b_01").renderer.active = false;
			state=MODO_CURVA;
		} else {
			transform.Find("railways_bifurc_a_01").renderer.active = false;
			transform.Find("railways_bifurc_b_01").renderer.active = true;
		}
		
		
		// The 2.5 shift turns the block centre into its lower corner cell. For example, x = 12.5
		// gives column 2, so the piece covers columns 2 and 3.
		int posx = (int)Mathf.Round ((transform.position.x-2.5f)/5);
		int posz = (int)Mathf.Round ((transform.position.z-2.5f)/5);
		int posy = (int)Mathf.Round (transform.position.y/11);
		
		// Rounds the yaw to quarter turns (for example, π/2 gives 1). For type 3 this picks the
		// side where two extra cells are registered.
		div = ang/((float)Math.PI/2.0f);
		int ang_ind = (int)Mathf.Round(div);
		ang_ind = ang_ind % 4;
		ViasIndex.getInstance ().addViaIndex (posx,posy,posz, this);
		ViasIndex.getInstance ().addViaIndex (posx+1,posy,posz, this);
		ViasIndex.getInstance ().addViaIndex (posx+1,posy,posz+1, this);
		ViasIndex.getInstance ().addViaIndex (posx,posy,posz+1, this);
		
		if (tipo_bifurcacion == 3) {
			if (ang_ind == 0) {
				ViasIndex.getInstance ().addViaIndex (posx,posy,posz-1, this);
				ViasIndex.getInstance ().addViaIndex (posx+1,posy,posz-1, this);
				
			} else if (ang_ind == 1) {
				ViasIndex.getInstance ().addViaIndex (posx-1,posy,posz, this);
				ViasIndex.getInstance ().addViaIndex (posx-1,posy,posz+1, this);
			} else if (ang_ind == 2) {
				ViasIndex.getInstance ().addViaIndex (posx,posy,posz+2, this);
				ViasIndex.getInstance ().addViaIndex (posx+1,posy,posz+2, this);
			} else if (ang_ind == 3) {
				ViasIndex.getInstance ().addViaIndex (posx+2,posy,posz, this);
				ViasIndex.getInstance ().addViaIndex (posx+2,posy,posz+1, this);
			}
		}
		
	}

	public override void OnTriggerEnterNew(GameObject other) {
		int aux = 2;
		if (other.tag == "trainpoint") {
			hay_tren++;
			animacion = true;
			high.setDisabled();
			TrainWheelsMove trainWheel = other.GetComponent<TrainWheelsMove>();
			
			if (tipo_bifurcacion == 3) {
				if (state == MODO_CURVA) {
					trainWheel.setTipoVia(2,transform.rotation*Vector3.right,cx1,cz1,ang1,false);
				} else {
					trainWheel.setTipoVia(6,transform.rotation*Vector3.right,cx2,cz2,ang2,false);
				}
			} else {
				if (state == MODO_CURVA) {
					aux = 2;
					if (tipo_bifurcacion == 2) {
						aux = 6;
					}
					trainWheel.setTipoVia(aux,transform.rotation*Vector3.right,cx,cz,ang,false);
				} else {
					float cx_aux;
					float cz_aux;
					// In straight mode the wheel gets type 4, with a point shifted from the curve
					// centre by 5 and 7.85 units rotated with the yaw. The 5-unit part changes
					// sign for type 2.
					if (tipo_bifurcacion == 1) {
						cx_aux = cx - Mathf.Cos (1.0f * ang) * 5.0f - 7.85f*Mathf.Sin(ang);
						cz_aux = cz - Mathf.Sin (-ang) * 5.0f - 7.85f*Mathf.Cos(ang);
					} else {
						cx_aux = cx - Mathf.Cos ((float)Math.PI - ang) * 5.0f - 7.85f*Mathf.Sin(ang);
						cz_aux = cz - Mathf.Sin ((float)Math.PI - ang) * 5.0f - 7.85f*Mathf.Cos(ang);
					}
					trainWheel.setTipoVia(4,transform.rotation*Vector3.right,cx_aux,cz_aux,ang,false);
				}
			}
		}
		
	}
	
	
	public override void OnTriggerExitNew(GameObject other) {
		if (other.tag == "trainpoint") {
			hay_tren--;
			TrainWheelsMove trainWheel = other.GetComponent<TrainWheelsMove>();
			// The falling wheel count is what lets FixedUpdate and changeState treat the piece as
			// free again.
			trainWheel.setTipoVia(0,transform.rotation*Vector3.right,cx,cz,ang,false);
		}
	}
	
	public override void FixedUpdate() {
		if (animacion) {
			// palanca must already be set through setPalanca, because both this check and
			// changeState read its animation.
			if (!transform.parent.animation.isPlaying &&
			    !palanca.animation.isPlaying && hay_tren == 0) {
				high.setEnabled();
				animacion = false;	
			}
		}
	} 
	
	public override void OnMouseUp(){
		changeState();
	}
	
	public override void changeState()
	{
		
		if (transform.parent.animation.isPlaying ||
		    palanca.animation.isPlaying ||
		    hay_tren > 0) {
			high.setError();
		} else {

			WorldUpdater.num_clicks++;
			high.setClick();
			animacion = true;
			int aux;
			if (state == MODO_RECTA) {
				aux = 1;
			} else {
				aux = 2;
			}
			if (tipo_bifurcacion == 3) {
				if (state == MODO_CURVA) {
					transform.parent.animation.Play("izq_der");
				} else {
					transform.parent.animation.Play("der_izq");
				}
			} else {
				// Clip names are built from the type and the state. For example, type 2 in
				// straight mode plays "2direccio1" and "lever_01", while curve mode uses the
				// suffix 2.
				transform.parent.animation.Play(tipo_bifurcacion + "direccio" + aux);
			}
			palanca.animation.Play("lever_0" + aux);
			
			// The state flips as soon as the animations start, so the next wheel to enter gets the
			// new path.
			if (state == MODO_RECTA) {
				state = MODO_CURVA;
				transform.Find("railways_bifurc_a_01").renderer.active = true;
				transform.Find("railways_bifurc_b_01").renderer.active = false;
			} else {
				state = MODO_RECTA;
				transform.Find("railways_bifurc_a_01").renderer.active = false;
				transform.Find("railways_bifurc_b_01").renderer.active = true;
			}
		}
	}
	
	
	public override void setPalanca(GameObject pal)
	{
		palanca = pal;
	}
	
}
