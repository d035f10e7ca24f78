using System;

[Serializable]
public class Cow : UnityEngine.MonoBehaviour
{
	public bool ha_cantado;

	// Use this for initialization
	public virtual void Start()
	{
		foreach (UnityEngine.AnimationState state in ((UnityEngine.Component) this).animation)
		{
			state.normalizedTime = UnityEngine.Random.value;
		}
	}

	public virtual void cantar()
	{
	}

	public virtual void moverseunpoquito()
	{
		System.Collections.Hashtable hash;
		hash = new System.Collections.Hashtable();
		hash.Add("x", ((UnityEngine.Component) this).transform.position.x + 10);
		hash.Add("y", ((UnityEngine.Component) this).transform.position.y);
		hash.Add("z", ((UnityEngine.Component) this).transform.position.z);
		hash.Add("speed", 1);
		hash.Add("axis", "y");
		hash.Add("delay", 1);
		hash.Add("orienttopath", true);
		hash.Add("oncomplete", "moverseunpoquito");
		iTween.MoveTo(((UnityEngine.Component) this).gameObject, hash);
	}

	public virtual void blow(UnityEngine.Vector3 v)
	{
		((UnityEngine.Component) this).rigidbody.useGravity = true;
		((UnityEngine.Component) this).rigidbody.velocity = v;
	}

	// Update is called once per frame
	public virtual void Update()
	{
		if (((UnityEngine.Component) this).rigidbody.useGravity)
		{
			float x;
			x = ((UnityEngine.Component) this).transform.FindChild("cow_fuf_unfold3d").position.x;
			UnityEngine.Vector3 pos1;
			UnityEngine.Vector3 v3;
			pos1 = ((UnityEngine.Component) this).transform.FindChild("cowshadow").position;
			float x1;
			pos1.x = x1 = x;
			((UnityEngine.Component) this).transform.FindChild("cowshadow").position = v3 = pos1;
			float z;
			z = ((UnityEngine.Component) this).transform.FindChild("cow_fuf_unfold3d").position.z;
			UnityEngine.Vector3 pos2;
			UnityEngine.Vector3 v7;
			pos2 = ((UnityEngine.Component) this).transform.FindChild("cowshadow").position;
			float z1;
			pos2.z = z1 = z;
			((UnityEngine.Component) this).transform.FindChild("cowshadow").position = v7 = pos2;
			float promotedExpr1;
			promotedExpr1 = 0.1f;
			UnityEngine.Vector3 pos3;
			UnityEngine.Vector3 v10;
			pos3 = ((UnityEngine.Component) this).transform.FindChild("cowshadow").position;
			float y1;
			pos3.y = y1 = promotedExpr1;
			((UnityEngine.Component) this).transform.FindChild("cowshadow").position = v10 = pos3;
		}
	}

	public virtual void Main()
	{
	}

	public Cow() : base()
	{
	}
}
