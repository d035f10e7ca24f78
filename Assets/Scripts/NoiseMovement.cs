/*
 * Shakes the object around a base position using values from a Perlin instance, for a limited
 * time. StartNoise(true) turns the shake on and arms a one-second timer; Update counts it down and
 * calls StartNoise(false) when it runs out. Update also saves the base position when noise turns
 * on and puts the object back there when it turns off.
 */
using UnityEngine;

public class NoiseMovement : MonoBehaviour {
	public bool useNoiseInPosition = false;
	private bool usedNoiseInPositionInLastFrame = false;
	public float noiseAmplitude=2;
	public float noiseOscillationSpeed=1;
	private Perlin noise;
	private Vector3 initPosition;
	private float timeNoise;

	// Use this for initialization
	void Start () {
		initPosition = transform.position;
		noise = new Perlin ();
	}
	
	// Update is called once per frame
	void Update () {
		// The countdown runs every frame; at zero or below it switches noise off, so noise stays
		// on only while StartNoise(true) keeps the timer positive.
		timeNoise -= Time.deltaTime;
		if (timeNoise <= 0){
			StartNoise(false);
		}
		
		if (useNoiseInPosition && !usedNoiseInPositionInLastFrame){
			initPosition = transform.position;
		}
		else if (!useNoiseInPosition && usedNoiseInPositionInLastFrame){
			transform.position = initPosition;
		}
		usedNoiseInPositionInLastFrame = useNoiseInPosition;
		
		
		if (useNoiseInPosition){
			Vector3 noiseVector = new Vector3();
			// Each axis samples at a time offset with its own rate factor, so the three axes move
			// differently and faster as noiseOscillationSpeed grows.
			float seed1 = Time.time*noiseOscillationSpeed*0.1365143f;
			float seed2 = Time.time*noiseOscillationSpeed*1.21688f;
			float seed3 = Time.time*noiseOscillationSpeed*2.5564f;
			noiseVector.x = noise.Noise(seed1+transform.position.x,seed1+transform.position.y,seed1+transform.position.z);
			noiseVector.y = noise.Noise(seed2+transform.position.x,seed2+transform.position.y,seed2+transform.position.z);
			noiseVector.z = noise.Noise(seed3+transform.position.x,seed3+transform.position.y,seed3+transform.position.z);
			noiseVector *= noiseAmplitude;
			
			transform.position = initPosition+noiseVector;
		}
	}
	
	public virtual void StartNoise (bool value) {
		useNoiseInPosition = value;
		if (useNoiseInPosition)
			timeNoise = 1;
	}
}
