/*
 * Plays this object's audio when a non-wagon Player train enters its trigger.
 */
using UnityEngine;

public class PlayAudioOnTrain : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		if(other.tag=="Player")
		{ 
			TrainMovement tmov = other.GetComponent<TrainMovement>();
			if (!tmov.is_wagon)
				audio.Play ();
		}
	}
}
