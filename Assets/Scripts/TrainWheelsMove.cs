/*
 * Moves one wheel set of a train along track pieces laid on a 5-unit grid. Update looks up the
 * piece under the wheels through ViasIndex and sets descarrilar when none is found. setTipoVia
 * loads a piece's shape, centre and angle, picks a travel direction and the distance already
 * covered, and snaps the wheels onto curves. Each moveNextPoint call advances that distance by
 * speed times frame time and writes the new target into nextx, nexty and nextz. On straight
 * pieces, the paired wheel set from setOtherWheels gives the heading.
 */
using UnityEngine;

public class TrainWheelsMove : MonoBehaviour {

	public int tipo_rueda;

	/// <summary>
	/// Piece shape codes: 0 means no track, so the wheels keep their last velocity. 1, 4 and 7 are
	/// straights: 4 is twice as long and 7 slopes. 2 and 6 are quarter curves set a quarter turn
	/// apart, and 3 is turned into 1.
	/// </summary>
	private int tipo_via;
	/// <summary>
	/// Path length already covered on the current piece, measured from the end the wheels entered.
	/// </summary>
	private float distance;
	private float radius = 7.85f;
	private float cx, cy, cz;
	private float ang;
	/// <summary>
	/// During moveNextPoint these hold the previous position, then a velocity used to coast while
	/// tipo_via is 0.
	/// </summary>
	private float last_vx;
	private float last_vz;
	
	public bool descarrilar;
	public int sentido;
	public float nextx, nexty, nextz;
	public float lastx, lastz;
	public bool frenando = false;
	public float frenado_velocidad = 1;
	private TrainWheelsMove other_wheels;
	private Vector3 result = Vector3.zero;
	private Vector2 other = Vector2.zero;
	private Vector2 s0 = Vector2.zero;
	private Vector2 s1 = Vector2.zero;
	private bool starting = true;
	
	public virtual void  setOtherWheels ( TrainWheelsMove other  )  {
		other_wheels = other;
	}
	
	public virtual void  Start ()  {
		result = Vector3.zero;
		s0 = Vector2.zero;
		s1 = Vector2.zero;
		other = Vector2.zero;
		starting = true;
		updatepos();
	}
	


	public int color_via = 0;
	public bool is_semaf = false;
	public bool is_rocks = false;
	
	private Railway currentVia = null;
	private int currentViaX = -1000000;
	private int currentViaZ = -1000000;
		
	public virtual void  Update ()  {
	    		 
		// Grid cells are 5 units in X and Z and 11 in height; e.g. x 12.4 gives 2.48, which rounds
		// to cell 2.
		int new_catX = (int) Mathf.Round(this.transform.position.x/5);
		int new_catZ = (int) Mathf.Round(this.transform.position.z/5);	 
		int new_altura = (int) Mathf.Round(this.transform.position.y/11) ;
		
		
		if(new_catX != currentViaX || new_catZ != currentViaZ){
			Railway  tmp = ViasIndex.getInstance().checkViaIndex(new_catX, new_altura, new_catZ, this.transform.gameObject, currentVia);
			// The cell is stored only when a different piece comes back, so while the same piece
			// is returned the index is queried again every frame.
			if(tmp != currentVia){
				currentVia = tmp;
				currentViaX = new_catX;
				currentViaZ = new_catZ;
			}
			if(currentVia == null){
				descarrilar = true;
			}
		}		

	}
	
	
	public virtual void  updatepos ()  {
		float h = 4.4f;
	
		// Snaps y to an 11-unit level offset by 4.4; e.g. y 15.6 gives 11.2, which rounds to 11,
		// so the result is 15.4.
		nexty = this.roundHeight((this.transform.position.y) - h) + h;
		nextx = this.transform.position.x;
		nextz = this.transform.position.z;
		lastx = nextx;
		lastz = nextz;
	}
	
	
	public virtual float  roundHeight ( float input  )  {
		float res = 0;
		res = 11 * Mathf.Round(input/11);
		return res;
	}
	
	public virtual void  calculateNextPoint ( float vel_act , int sentido  )  {
		float hipo;
		// Explicacion de rueda delantera = 0 y rueda trasera = 1;
		
		float TAMANO_RECTA = 2.5f;
		float rads;
	  
	    float h = 4.4f;
	    result.y = h;
	    
		// Straights run along X when ang is 0 and along Z otherwise, between ends at ±TAMANO_RECTA
		// from the centre. sentido 1 starts from the negative end. Type 7 also drops 11 units of
		// height per 25 travelled, and y stays 4.4 otherwise.
		if (tipo_via == 1 || tipo_via == 4 || tipo_via == 7) { // Recta
			if(tipo_via == 4)
				TAMANO_RECTA = 5;
			hipo = (distance + vel_act * Time.deltaTime);
			if (ang == 0) {
				if (sentido != 0) {
					result.x = cx - TAMANO_RECTA + hipo;
					result.z = cz;
				} else {
					result.x = cx + TAMANO_RECTA - hipo;
					result.z = cz;
				}
			} else {
				if (sentido != 0) {
					result.x = cx;
					result.z = cz - TAMANO_RECTA + hipo;
				} else {
					result.x = cx;
					result.z = cz + TAMANO_RECTA - hipo;
				}
			}
			if(tipo_via == 7)
				result.y = h - 11 * hipo/25;
		} else if (tipo_via == 2) {   // Curva
			hipo = (distance + vel_act * Time.deltaTime);
			
			// Arc angle measured from the entry end; with sentido 1 it counts back from the
			// quarter circle's far end at 1.5π − ang.
			rads = hipo / radius;
			if (sentido == 1)
				rads = Mathf.PI/2 - rads;
			result.x = cx+radius*Mathf.Cos(rads+Mathf.PI- ang);
			result.z = cz+radius*Mathf.Sin(rads+Mathf.PI- ang);
		} else if (tipo_via == 6) {   // CurvaInt
			hipo = (distance + vel_act * Time.deltaTime);
			
			rads = hipo/radius;
			if (sentido == 1)
				rads = Mathf.PI/2-rads;
			result.x = cx+radius*Mathf.Cos(rads+Mathf.PI- ang + Mathf.PI/2);
			result.z = cz+radius*Mathf.Sin(rads+Mathf.PI- ang + Mathf.PI/2);
		}
	}
	
	public virtual void  moveNextPoint ( float vel_act  )  {
		// Explicacion de rueda delantera = 0 y rueda trasera = 1;
		
		float e = vel_act*Time.deltaTime;
		
		if (tipo_via == 0) {   // N/I
			nextx += last_vx*Time.deltaTime;
			nextz += last_vz*Time.deltaTime;
		}else {
			last_vx = nextx;
			last_vz = nextz;
			if (tipo_rueda == 0){
				calculateNextPoint(vel_act, sentido);
			}else{
				calculateNextPoint(vel_act, sentido);
			}			
			nextx = result.x;
			nexty = result.y;
			nextz = result.z;
		
			distance += e;
			// Dividing by twice the frame time stores half the measured velocity; e.g. 0.1 units
			// moved in 0.02 s stores 2.5.
			last_vx = (nextx - last_vx) / (Time.deltaTime * 2);
			last_vz = (nextz - last_vz) / (Time.deltaTime * 2);
		}
	}
	
	public virtual void  setFrenadoVelocidad ( float vel  )  {
		frenado_velocidad = vel;
	}
	
	public virtual void  setTipoVia ( int tipo , Vector3 dir , float cx0 , float cz0 , float ang0 , bool freno  )  {
		is_semaf = false;
		is_rocks = false;
		frenando = freno;
		if (frenando) {
			frenado_velocidad = 1;
		}
		cx = cx0;
		cz = cz0;
		// Type 3 keeps the previous angle and is then handled as type 1.
		if (tipo != 3) ang = ang0;
		else{
			ang0 = ang;
			tipo = 1;
		}
		
		tipo_via = tipo;
		if (tipo_via == 1 || tipo_via == 3 || tipo_via == 4 || tipo_via == 7) { // Recta
			float x0, z0, x1, z1, hip0, hip1, dotp;
			float TAMANO_RECTA = 2.5f;
			Vector3 one, two;
			// C# % keeps the sign, so negative angles and anything under 0.2 rad become 0, the X
			// axis.
			ang %= Mathf.PI;
			if(ang < 0.2f)
				ang = 0;
			if(tipo_via == 4)
				TAMANO_RECTA = 5;
			else if(tipo_via == 3)
				tipo_via = 1;
				
			if (ang > 0) {
				x0 = cx;
				z0 = cz - TAMANO_RECTA;
				x1 = cx;
				z1 = cz +TAMANO_RECTA;
			} else {
				x0 = cx - TAMANO_RECTA;
				z0 = cz;
				x1 = cx + TAMANO_RECTA;
				z1 = cz;
			}
			hip0 = Vector2.Distance(new Vector2(x0, z0), new Vector2(nextx, nextz));
			hip1 = Vector2.Distance(new Vector2(x1, z1), new Vector2(nextx, nextz));
			one = new Vector3(x1-x0, 0, z1-z0);
			// Both branches give the front wheel position minus the rear one, so other_wheels must
			// already be set by setOtherWheels.
			if(tipo_rueda == 0)
				two = new Vector3(nextx-other_wheels.nextx, 0, nextz-other_wheels.nextz);
			else
				two = new Vector3(other_wheels.nextx-nextx, 0, other_wheels.nextz-nextz);
			dotp = Vector3.Dot(one, two);
			// Wheels pointing along the piece travel from end 0 and start at their distance to it;
			// otherwise they travel from end 1.
			if (dotp >= 0) {
				sentido = 1;
				distance = hip0;
			} else {
				sentido = 0;
				distance = hip1;
			}
		}else if (tipo_via == 2) { // Curva
			float x0, z0, x1, z1, a1, a2, ang2;
			float arco1, arco2;
			x0 = cx + radius * Mathf.Cos(Mathf.PI+-ang);
			z0 = cz + radius * Mathf.Sin(Mathf.PI+-ang);
			x1 = cx + radius * Mathf.Cos(1.5f*Mathf.PI+-ang);
			z1 = cz + radius * Mathf.Sin(1.5f*Mathf.PI+-ang);
			a1 = Mathf.Atan2(z0 - cz, x0 - cx);
			a2 = Mathf.Atan2(z1 - cz, x1 - cx);
			ang2 = Mathf.Atan2(nextz - cz, nextx - cx);
			// Unwraps the angles so they are at least a1. E.g. with centre (0,0), ang 0 and the
			// wheel at (-7.8,-0.5): a1 ≈ π, a2 ≈ 4.71 and ang2 ≈ 3.21. That gives arcs of 0.50 and
			// 11.8, so sentido is 0 and distance is 0.50.
			if (a2 < a1) a2 += 2*Mathf.PI;
			if (ang2 < a1) ang2 += 2*Mathf.PI;
			a1 = Mathf.Abs(ang2 - a1);
			a2 = Mathf.Abs(ang2 - a2);
			arco1 = radius * a1;
			arco2 = radius * a2;
			if (arco1 < arco2) {
				sentido = 0;
				distance = arco1;
			} else {
				sentido = 1;
				distance = arco2;
			}
			ang2 = distance / radius;
			if (sentido == 1)
				ang2 = Mathf.PI/2 - ang2;
			// Places the wheel exactly on the arc at that distance, using the same formula as
			// calculateNextPoint.
			nextx = cx+radius*Mathf.Cos(ang2+Mathf.PI - ang);
			nextz = cz+radius*Mathf.Sin(ang2+Mathf.PI - ang);
		} else if (tipo_via == 6) { // CurvaInt
			float x0, z0, x1, z1, a1, a2, ang2;
			float arco1, arco2;
			 
			x0 = cx + radius * Mathf.Cos(Mathf.PI+-ang + Mathf.PI/2);
			z0 = cz + radius * Mathf.Sin(Mathf.PI+-ang + Mathf.PI/2);
			x1 = cx + radius * Mathf.Cos(1.5f*Mathf.PI+-ang + Mathf.PI/2);
			z1 = cz + radius * Mathf.Sin(1.5f*Mathf.PI+-ang + Mathf.PI/2);
			a1 = Mathf.Atan2(z0 - cz, x0 - cx);
			a2 = Mathf.Atan2(z1 - cz, x1 - cx);
			ang2 = Mathf.Atan2(nextz - cz, nextx - cx);
			if (a2 < a1) a2 += 2*Mathf.PI;
			if (ang2 < a1) ang2 += 2*Mathf.PI;
			a1 = Mathf.Abs(ang2 - a1);
			a2 = Mathf.Abs(ang2 - a2);
			arco1 = radius * a1;
			arco2 = radius * a2;
			if (arco1 < arco2) {
				sentido = 0;
				distance = arco1;
			} else {
				sentido = 1;
				distance = arco2;
			}
			ang2 = distance / radius;
			if (sentido == 1)
				ang2 = Mathf.PI/2 - ang2;
				nextx = cx+radius*Mathf.Cos(ang2+Mathf.PI - ang + Mathf.PI/2);
				nextz = cz+radius*Mathf.Sin(ang2+Mathf.PI - ang + Mathf.PI/2);
		}
		return;
	}
	
	/// <summary>
	/// Adds 2π until the angle is non-negative; angles at or above 2π are left unchanged.
	/// </summary>
	public virtual float  normalizarAngulo ( float ang  )  {
		while (ang < 0){
			ang += Mathf.PI*2;
		}
		return ang;
	}
	

}
