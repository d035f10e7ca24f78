/*
 * Drives a road car using two CarWheelsMove points. It accelerates to maxSpeed and brakes when the
 * first point's track is braking or the bumper reports a hit. Each fixed step advances both
 * points, places the car midway between them and turns it to face along the line joining them.
 * When either point leaves the road, or two cars collide, the car derails: gravity is enabled and
 * the per-step placement stops.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]

[System.Serializable]
public class CarMovement : MonoBehaviour {

    public float maxSpeed = 10f;
    public float walkingSnappyness = 2f;

    // 0: no descarrilado
    // 1: descarrilado
    [HideInInspector] public int descarrilado;
    [HideInInspector] public float tiempo_descarrilado;
    
    [HideInInspector] public float vel_act;
    private int sentido;

    /// <summary>
    /// Fixed height the body is held at while on the road.
    /// </summary>
    private float y_pos = 0.5439224f;

    private CarWheelsMove train_del;
    private CarWheelsMove train_tras;

    public Material[] pinturas;

    private Transform shadow;

    private Parachoques parachoq;

    public void Start() {

        // Picks a random material index in [0, pinturas.Length), because the integer Range
        // excludes its upper bound.
        int pintu = (int) Mathf.Round(Random.Range(0, pinturas.Length));
        this.renderer.material = pinturas[pintu];



        shadow = this.transform.FindChild("contact_shadow");

        parachoq = this.transform.Find("parachoques").GetComponent<Parachoques>();

        Transform t0 = this.transform.Find("TrainPointDel");
        train_del = t0.GetComponent<CarWheelsMove>();

        Transform t1 = this.transform.Find("TrainPointTras");
        train_tras = t1.GetComponent<CarWheelsMove>();

        // Each point needs the other one to work out its travel direction in setTipoVia.
        train_del.setOtherWheels(train_tras);
        train_tras.setOtherWheels(train_del);

        vel_act = 0;
        sentido = 1;
        descarrilado = 0;
    }

    public void FixedUpdate () {

        if(descarrilado == 0) {
            float speed = walkingSnappyness * Time.deltaTime;
            // A bumper hit brakes at twice the base rate. Otherwise the track's frenado_velocidad
            // sets the rate. Speed is clamped at zero, so braking never reverses the car.
            if(train_del.frenando || parachoq.chocando) {
                if(parachoq.chocando)
                    vel_act -= 5.5f*speed * 2.0f;
                else
                    vel_act -= 5.5f*speed * train_del.frenado_velocidad;

                if(vel_act <= 0 )
                    vel_act = 0;

                
            } else {
                vel_act += speed;
                
                if(vel_act > maxSpeed)
                    vel_act = maxSpeed;
            }
                

            train_del.moveNextPoint(vel_act);
            train_tras.moveNextPoint(vel_act);

            // On derailing, the last positions and the transform are left as they were.
            if(train_del.descarrilar || train_tras.descarrilar) {
                descarrilar();
                return;
            } else {
                train_del.lastx = train_del.nextx;
                train_del.lastz = train_del.nextz;
                train_tras.lastx = train_tras.nextx;
                train_tras.lastz = train_tras.nextz;
            }

            float ang;
            this.transform.position = new Vector3((train_del.nextx + train_tras.nextx)/2, y_pos, (train_del.nextz + train_tras.nextz)/2);
            ang = Mathf.Atan2(train_del.nextz - train_tras.nextz, train_del.nextx - train_tras.nextx);
            // Heading is the angle of the vector between the two points, and the car is turned
            // about the up axis by π/2 minus that angle.
            this.transform.rotation = Quaternion.AxisAngle(Vector3.up, -ang + Mathf.PI/2)* Quaternion.AxisAngle(Vector3.right, Mathf.PI * 3/2);
        } else {
            // Once derailed, each step only hides the contact shadow while physics moves the car.
            shadow.active = false;
        }
    }

    public void stopCar() => vel_act = 0;

    public void descarrilar () {
        // Derailing happens only once, and later calls return at once.
        if(descarrilado == 1)
            return;

        descarrilado = 1;
        rigidbody.useGravity = true;

        // Launches the car along its rotated down axis, scaled by its current speed.
        rigidbody.velocity = rigidbody.rotation*Vector3.down * vel_act;
    }

    /// <summary>
    /// Only car-to-car contacts derail, and both cars derail.
    /// </summary>
    public void OnCollisionEnter(Collision collision) {
        Collider col = collision.collider;
        CarMovement car = null;
        if(col.tag == "car") {
            car = col.GetComponent<CarMovement>();
            car.descarrilar();
            this.descarrilar();
        }
    }
}
