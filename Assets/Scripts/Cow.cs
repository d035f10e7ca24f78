/*
 * Drives one animated cow. Start offsets every animation state to a random point so the cows do
 * not move in step. moverseunpoquito queues an iTween move that chains another one when it
 * finishes. blow hands the body to physics, and from then on Update keeps the shadow child under
 * the model child.
 */
using System;

[Serializable]
public class Cow : UnityEngine.MonoBehaviour
{
	public bool ha_cantado;

	// Use this for initialization
	public virtual void Start()
	{
		foreach (UnityEngine.AnimationState state in animation)
		{
			state.normalizedTime = UnityEngine.Random.value;
		}
	}

	public virtual void cantar()
	{
	}

	/// <summary>
	/// Each call moves 10 units along +x from the current position after a one-second delay. The
	/// oncomplete callback calls this method again, so once started the moves keep chaining.
	/// </summary>
	public virtual void moverseunpoquito()
	{
		System.Collections.Hashtable hash;
		hash = new System.Collections.Hashtable();
		hash.Add("x", transform.position.x + 10);
		hash.Add("y", transform.position.y);
		hash.Add("z", transform.position.z);
		hash.Add("speed", 1);
		hash.Add("axis", "y");
		hash.Add("delay", 1);
		hash.Add("orienttopath", true);
		hash.Add("oncomplete", "moverseunpoquito");
		iTween.MoveTo(gameObject, hash);
	}

	public virtual void blow(UnityEngine.Vector3 v)
	{
		rigidbody.useGravity = true;
		rigidbody.velocity = v;
	}

	// Update is called once per frame
	public virtual void Update()
	{
		// Gravity is off until blow turns it on. After that, the shadow copies the model's x and z
		// and sits at height 0.1.
		if (rigidbody.useGravity)
		{
			float x;
			x = transform.FindChild("cow_fuf_unfold3d").position.x;
			UnityEngine.Vector3 pos1;
			pos1 = transform.FindChild("cowshadow").position;
			pos1.x = x;
			transform.FindChild("cowshadow").position = pos1;
			float z;
			z = transform.FindChild("cow_fuf_unfold3d").position.z;
			UnityEngine.Vector3 pos2;
			pos2 = transform.FindChild("cowshadow").position;
			pos2.z = z;
			transform.FindChild("cowshadow").position = pos2;
			UnityEngine.Vector3 pos3;
			pos3 = transform.FindChild("cowshadow").position;
			pos3.y = 0.1f;
			transform.FindChild("cowshadow").position = pos3;
		}
	}

	public virtual void Main()
	{
	}

	public Cow() : base()
	{
	}
}
