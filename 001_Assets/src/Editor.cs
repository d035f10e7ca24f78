using System;

[Serializable]
public class Editor : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject[] vias;
	public UnityEngine.Texture[] vias_tex;
	public UnityEngine.GameObject[] decoration;
	public UnityEngine.GameObject[] trains;
	public UnityEngine.GameObject highlight;
	private UnityEngine.Transform selected;
	private float snapValue;

	public virtual void Start()
	{
		selected = null;
	}

	public virtual void Update()
	{
		UnityEngine.RaycastHit hit;
		hit = new UnityEngine.RaycastHit();
		int dist;
		dist = 512;
		if (UnityEngine.Input.GetMouseButtonDown(0))
		{
			UnityEngine.Ray ray;
			ray = ((UnityEngine.Component) this).camera.ScreenPointToRay(UnityEngine.Input.mousePosition);
			if (UnityEngine.Physics.Raycast(ray, out hit, (float) dist) && ((UnityEngine.Component) hit.transform).tag == "via")
			{
				highlight.transform.position = hit.transform.position;
				selected = hit.transform;
			}
		}
		int i;
		i = 0;
		while (i < UnityEngine.Input.touchCount)
		{
			if (UnityEngine.Input.GetTouch(i).phase == UnityEngine.TouchPhase.Began)
			{
				UnityEngine.Ray r;
				r = ((UnityEngine.Component) this).camera.ScreenPointToRay((UnityEngine.Vector3) UnityEngine.Input.GetTouch(i).position);
				if (UnityEngine.Physics.Raycast(r, out hit, (float) dist) && ((UnityEngine.Component) hit.transform).tag == "via")
				{
					((UnityEngine.Component) hit.transform).renderer.material.SetColor("_TintColor", new UnityEngine.Color(1, 0, 0, 1));
					selected = hit.transform;
				}
			}
			i++;
		}
	}

	public virtual void OnGUI()
	{
		int i;
		i = 0;
		while (i < vias_tex.Length)
		{
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(10, 10 + i * 50, 50, 50), vias_tex[i]))
			{
				UnityEngine.Object.Instantiate(vias[i], new UnityEngine.Vector3(0, 0.3421212f, 0), UnityEngine.Quaternion.Euler(270, 0, 0));
			}
			i++;
		}
		if (selected != null)
		{
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(60, 10, 50, 20), "left"))
			{
				moveTo(selected.position.x + 5, selected.position.z);
				highlight.transform.position = selected.position;
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(120, 40, 50, 20), "right"))
			{
				float promotedExpr1;
				promotedExpr1 = selected.position.x - 5;
				UnityEngine.Vector3 pos1;
				UnityEngine.Vector3 v3;
				pos1 = selected.position;
				float x1;
				pos1.x = x1 = promotedExpr1;
				selected.position = v3 = pos1;
				highlight.transform.position = selected.position;
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(120, 10, 50, 20), "up"))
			{
				float promotedExpr2;
				promotedExpr2 = selected.position.z - 5;
				UnityEngine.Vector3 pos2;
				UnityEngine.Vector3 v7;
				pos2 = selected.position;
				float z1;
				pos2.z = z1 = promotedExpr2;
				selected.position = v7 = pos2;
				highlight.transform.position = selected.position;
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(60, 40, 50, 20), "down"))
			{
				float promotedExpr3;
				promotedExpr3 = selected.position.z + 5;
				UnityEngine.Vector3 pos3;
				UnityEngine.Vector3 v11;
				pos3 = selected.position;
				float z2;
				pos3.z = z2 = promotedExpr3;
				selected.position = v11 = pos3;
				highlight.transform.position = selected.position;
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(180, 10, 50, 20), "rotate+"))
			{
				float promotedExpr4;
				promotedExpr4 = Editor.roundAngle(selected.rotation.eulerAngles.y + 90);
				UnityEngine.Quaternion quat1;
				UnityEngine.Vector3 v19;
				quat1 = selected.rotation;
				UnityEngine.Vector3 euler1;
				euler1 = quat1.eulerAngles;
				float y1;
				euler1.y = y1 = promotedExpr4;
				quat1.eulerAngles = v19 = euler1;
				selected.rotation = quat1;
				highlight.transform.position = selected.position;
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(180, 40, 50, 20), "rotate-"))
			{
				float promotedExpr5;
				promotedExpr5 = Editor.roundAngle(selected.rotation.eulerAngles.y - 90);
				UnityEngine.Quaternion quat2;
				UnityEngine.Vector3 v26;
				quat2 = selected.rotation;
				UnityEngine.Vector3 euler2;
				euler2 = quat2.eulerAngles;
				float y2;
				euler2.y = y2 = promotedExpr5;
				quat2.eulerAngles = v26 = euler2;
				selected.rotation = quat2;
				highlight.transform.position = selected.position;
			}
		}
	}

	public virtual void moveTo(float x, float z)
	{
		if (((UnityEngine.Object) selected).name.StartsWith("Railway_2x2_curve"))
		{
			float dx;
			float dz;
			dx = 0;
			dz = 0;
			float angle;
			angle = UnityEngine.Mathf.Round(selected.rotation.eulerAngles.y);
			while (angle < 0)
			{
				angle += 360;
			}
			while (angle >= 360)
			{
				angle -= 360;
			}
			if (angle == 0)
			{
				dx = 2.526f;
				dz = 2.519f;
			}
			else
			{
				if (angle == 90)
				{
					dx = 2.519f;
					dz = 2.474f;
				}
				else
				{
					if (angle == 180)
					{
						dx = 2.474f;
						dz = 2.481f;
					}
					else
					{
						if (angle == 270)
						{
							dx = 2.481f;
							dz = 2.526f;
						}
					}
				}
			}
			float promotedExpr1;
			promotedExpr1 = round(x - dx) + dx;
			UnityEngine.Vector3 pos1;
			UnityEngine.Vector3 v6;
			pos1 = selected.position;
			float x1;
			pos1.x = x1 = promotedExpr1;
			selected.position = v6 = pos1;
			float promotedExpr2;
			promotedExpr2 = round(z - dz) + dz;
			UnityEngine.Vector3 pos2;
			UnityEngine.Vector3 v9;
			pos2 = selected.position;
			float z1;
			pos2.z = z1 = promotedExpr2;
			selected.position = v9 = pos2;
		}
		else
		{
			float promotedExpr3;
			promotedExpr3 = round(x);
			UnityEngine.Vector3 pos3;
			UnityEngine.Vector3 v13;
			pos3 = selected.position;
			float x2;
			pos3.x = x2 = promotedExpr3;
			selected.position = v13 = pos3;
			float promotedExpr4;
			promotedExpr4 = round(z);
			UnityEngine.Vector3 pos4;
			UnityEngine.Vector3 v16;
			pos4 = selected.position;
			float z2;
			pos4.z = z2 = promotedExpr4;
			selected.position = v16 = pos4;
		}
	}

	public static float roundAngle(float input)
	{
		float r;
		r = 90 * UnityEngine.Mathf.Round(input / 90);
		while (r < 0)
		{
			r = r + 360;
		}
		while (r >= 360)
		{
			r = r - 360;
		}
		return r;
	}

	public virtual float round(float input)
	{
		float r;
		r = snapValue * UnityEngine.Mathf.Round(input / snapValue);
		return r;
	}

	public virtual void Main()
	{
	}

	public Editor() : base()
	{
		snapValue = 5;
	}
}
