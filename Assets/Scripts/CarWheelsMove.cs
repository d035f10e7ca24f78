/*
 * Follows one wheel point of a car on the road grid. Each frame it looks up the road piece under
 * it in ViasIndex, and a piece calls setTipoVia to pass its type, center and angle. moveNextPoint
 * then advances the point by distance travelled along a straight (type 1) or a quarter-circle
 * curve (type 2). With type 0 the point coasts on its last velocity. A point with no road under it
 * sets descarrilar, which CarMovement reads to derail the car.
 */
using UnityEngine;

[System.Serializable]
public class CarWheelsMove : MonoBehaviour {

    public int tipo_rueda;

    int tipo_via;
    float distance;
    /// <summary>
    /// Curve radius, which setTipoVia replaces with 12.35 or 7.9 depending on how the point enters
    /// the curve.
    /// </summary>
    float radius = 7.85f;

	float cx, cz;
	float ang;

    /// <summary>
    /// During a step these hold the previous position. Afterwards they hold the estimated velocity
    /// used for coasting.
    /// </summary>
    float last_vx, last_vz;

    public bool descarrilar;

    public int sentido;
    public float nextx, nextz;
    public float lastx, lastz;

	public bool frenando;
	public float frenado_velocidad = 1.0f;
	
	CarWheelsMove other_wheels;

    public void setOtherWheels( CarWheelsMove other) => other_wheels = other;

    Vector2 result, other;
    Vector2 s0, s1;

    private bool starting = true;
    public int color_via;
    public bool is_semaf;
    public bool is_rocks;
    Road currentVia;
    /// <summary>
    /// Sentinel cell, so the first Update always performs a lookup.
    /// </summary>
    int currentViaX = -1000000, currentViaZ = -1000000;

    public void Start () {
        result = new Vector2();
        s0 = new Vector2();
        s1 = new Vector2();
        other = new Vector2();

        starting = true;
        updatepos();
	}

	public void Update() {
		// Road cells are 5 world units apart, and the position is rounded to the nearest cell. For
		// example, x = 12.4 gives cell 2.
		int cxa = (int) Mathf.Round(this.transform.position.x / 5);
		int cza = (int) Mathf.Round(this.transform.position.z / 5);


		if(cxa != currentViaX || cza != currentViaZ) {
			// The stored cell is updated only when the returned road differs, so lookups repeat
			// each frame while the road stays the same.
			Road t = ViasIndex.getInstance().checkRoadIndex(cxa, cza, this.transform.gameObject, currentVia);
			if(t != currentVia) {
				currentVia = t;
				currentViaX = cxa;
				currentViaZ = cza;
			}

			if(currentVia == null)
				descarrilar = true;

		} 
	}


    public void updatepos() {
        nextx = this.transform.position.x;
        nextz = this.transform.position.z;

        lastx = nextx;
        lastz = nextz;
    }

    /// <summary>
    /// Position along the piece is distance plus this frame's step. Straights run 20 units between
    /// cx ± 10, offset 2.2 to the side of travel. For example, horizontal, sentido 1, cx = 50 and d
    /// = 3 give x = 43.
    /// </summary>
    public void calculateNextPoint(float vel_act, int sentido) {

        float d;
        const float desplX = 10;
        float ang_inc;

        if(tipo_via == 1) {
            d = distance + vel_act*Time.deltaTime;

            if(ang == 0) { //vía horizontal
                if(sentido != 0) {
                    result.x = cx - desplX + d;
                    result.y = cz - 2.2f;
                } else {
                    result.x = cx + desplX - d;
                    result.y = cz + 2.2f;
                }
            } else { //vía vertical
                if(sentido != 0) {
                    result.x = cx + 2.2f;
                    result.y = cz - desplX + d;
                } else {
                    result.x = cx - 2.2f;
                    result.y = cz + desplX - d;
                }
            }
        } else if(tipo_via == 2){
            //vía 3x3

            d = distance + vel_act*Time.deltaTime;
            // Arc angle is d/radius from the entry end. For sentido 1 it is measured from the
            // other end as π/2 minus that angle.
            ang_inc = d/radius;

            if(sentido == 1)
                ang_inc = Mathf.PI/2 - ang_inc;

            result.x = cx+radius*Mathf.Cos(ang_inc - ang - Mathf.PI/2);
            result.y = cz+radius*Mathf.Sin(ang_inc - ang - Mathf.PI/2);
        }
    }

    public void moveNextPoint (float vel_act) {
        float d;
        float vx, vz;

        d = vel_act * Time.deltaTime;

        vx = last_vx;
        vz = last_vz;

        if(tipo_via == 0) {
            nextx += last_vx * Time.deltaTime;
            nextz += last_vz * Time.deltaTime;

        } else {
            // Temporarily keeps the old position so velocity can be taken after the move.
            last_vx = nextx;
            last_vz = nextz;

            calculateNextPoint(vel_act, sentido);

            nextx = result.x;
            nextz = result.y;

            distance += d;

            // The 2·deltaTime divisor halves the stored coasting velocity.
            last_vx = (nextx - last_vx) / (Time.deltaTime*2);
            last_vz = (nextz - last_vz) / (Time.deltaTime*2);
        }
    }

    public void setFrenadoVelocidad(float vel) => frenado_velocidad = vel;

    public void setTipoVia(int tipo, Vector3 dir, float cx0, float cz0, float ang0, bool freno) {
        is_semaf = false;
        is_rocks = false;

        frenando = freno;
        // Entering a braking piece resets the braking rate to 1.
        if(frenando)
            frenado_velocidad = 1.0f;

        cx = cx0;
        cz = cz0;
        ang = ang0;
        tipo_via = tipo;

        float px1, px2;
        float pz1, pz2;
        float d0, d1;

        Vector3 ui, uo;

        if(tipo_via == 1) {
            //Veo cuál de estos dos puntos esta antes en dirección de la via

            ang = ang % Mathf.PI;
            const float desplX = 10;

            // After taking the angle modulo π, anything below 0.2 rad counts as horizontal and
            // everything else is treated as vertical.
            if(ang < 0.2f) //vía horizontal
                ang = 0;

            if(ang != 0) {
                px1 = this.transform.position.x;
                pz1 = cz-desplX;

                px2 = this.transform.position.x;
                pz2 = cz+desplX;
            } else {
                px1 = cx-desplX;
                pz1 = this.transform.position.z;

                px2 = cx+desplX;
                pz2 = this.transform.position.z;
            }

            // d0 and d1 are the distances from the current point to each end of the straight.
            d0 = Vector2.Distance(new Vector2(px1, pz1), new Vector2(nextx, nextz));
            d1 = Vector2.Distance(new Vector2(px2, pz2), new Vector2(nextx, nextz));

            ui = new Vector3(px2 - px1, 0, pz2 - pz1);

            // uo points from the other wheel to this one when tipo_rueda is 0, and the reverse
            // otherwise. Its sign against the track direction picks sentido and which end the
            // distance counts from.
            if(tipo_rueda == 0)
                uo = new Vector3(nextx - other_wheels.nextx, 0, nextz - other_wheels.nextz);
            else
                uo = new Vector3(other_wheels.nextx - nextx, 0, other_wheels.nextz - nextz);

            float dot = Vector3.Dot(ui, uo);

            if(dot >= 0) {
                sentido = 1;
                distance = d0;
            } else {
                sentido = 0;
                distance = d1;
            }

        } else if(tipo_via == 2) {
            //vía 3x3

            d0 = Mathf.Sqrt(Mathf.Pow(cx - this.transform.position.x, 2) + Mathf.Pow(cz - this.transform.position.z, 2));

            if(d0 > 10) //si entra por abajo
                radius = 12.35f;
            else //si entra por un lado
                radius = 7.9f;


            px1 = cx + radius*Mathf.Cos(-ang - Mathf.PI/2);
            pz1 = cz + radius*Mathf.Sin(-ang - Mathf.PI/2);

            px2 = cx + radius*Mathf.Cos(-ang);
            pz2 = cz + radius*Mathf.Sin(-ang);

            float ang1, ang2;
            float angc;

            // Angles of both curve ends and of the current point around the center. Unwrapping
            // them above ang1 lets the arc lengths be compared.
            ang1 = Mathf.Atan2(pz1-cz, px1-cx);
            ang2 = Mathf.Atan2(pz2-cz, px2-cx);
            angc = Mathf.Atan2(nextz-cz, nextx-cx);

            //Los pongo entre 0 y 2PI
            if(ang2 < ang1)
                ang2 += (2*Mathf.PI);
            
            if(angc < ang1)
                angc += (2*Mathf.PI);

            ang1 = Mathf.Abs(angc - ang1);
            ang2 = Mathf.Abs(angc - ang2);

            // Arc length to each end. The nearer end decides sentido (0 for the first end) and
            // distance.
            d0 = radius*ang1;
            d1 = radius*ang2;

            if(d0 < d1) {
                sentido = 0;
                distance = d0;
            } else {
                sentido = 1;
                distance = d1;
            }
            
            // Snaps the point onto the arc at that distance so it starts exactly on the curve.
            angc = distance/radius;
            if(sentido == 1)
                angc = Mathf.PI/2 - angc;

            nextx = cx+radius*Mathf.Cos(angc + -ang - Mathf.PI/2);
            nextz = cz+radius*Mathf.Sin(angc - ang - Mathf.PI/2);
        }
    }


    /// <summary>
    /// Adds full turns until the angle is non-negative. Angles of 2π or more are returned
    /// unchanged.
    /// </summary>
    public float normalizarAngulo(float ang) {
        while(ang < 0)
            ang += (Mathf.PI*2);

        return ang;
    }
}
