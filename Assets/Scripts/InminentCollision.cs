/*
 * Plays a loaded audio clip at this object's position when a collider named "TrainAudios" enters
 * its trigger.
 */
using System;
using UnityEngine;

[Serializable]
public class InminentCollision : MonoBehaviour
{
	private AudioClip ding_clip;
	
	public virtual void Start ()
	{
		ding_clip = (AudioClip) Resources.Load("Audio/pito", typeof(AudioClip));
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		if (other.name=="TrainAudios")
		{
			AudioSource.PlayClipAtPoint(ding_clip,transform.position);
		}
	}
}
