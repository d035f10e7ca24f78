/*
 * Plays a shared clink sound, loaded once from Resources, at this object's position whenever
 * PlayClink is called.
 */
using UnityEngine;

[System.Serializable]
public class CoinsAnim : MonoBehaviour {

    private static AudioClip clink_clip = null;

	public void Start () {
        if(clink_clip == null)
            clink_clip = (AudioClip) Resources.Load("Audio/Rails/Rail banco", typeof(AudioClip));
	}

    public void PlayClink() => AudioSource.PlayClipAtPoint(clink_clip, this.transform.position);
}
