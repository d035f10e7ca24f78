/*
 * Runtime placement tool for track pieces. OnGUI spawns one piece per texture button, and a mouse
 * click or touch raycast selects an object tagged "via". The direction and rotate buttons then
 * move or turn the selected transform, and the highlight object follows it. moveTo and round snap
 * positions to a grid of snapValue units, with curve pieces offset by their rotation. roundAngle
 * snaps yaw to quarter turns in [0, 360).
 */
using System;

[Serializable]
public class Editor : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject[] vias;
	public UnityEngine.Texture[] vias_tex;
	public UnityEngine.GameObject[] decoration;
	public UnityEngine.GameObject[] trains;
	public UnityEngine.GameObject highlight;
	/// <summary>
	/// Stays null until the first hit on a "via" object; the move and rotate buttons are drawn only
	/// once it is set.
	/// </summary>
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
		// Maximum ray length for both mouse and touch picking.
		dist = 512;
		if (UnityEngine.Input.GetMouseButtonDown(0))
		{
			UnityEngine.Ray ray;
			ray = camera.ScreenPointToRay(UnityEngine.Input.mousePosition);
			if (UnityEngine.Physics.Raycast(ray, out hit, dist) && hit.transform.tag == "via")
			{
				highlight.transform.position = hit.transform.position;
				selected = hit.transform;
			}
		}
		int i;
		i = 0;
		// Touch picking selects the same way as the mouse path, but it tints the hit piece red
		// through the _TintColor material property instead of moving the highlight.
		while (i < UnityEngine.Input.touchCount)
		{
			if (UnityEngine.Input.GetTouch(i).phase == UnityEngine.TouchPhase.Began)
			{
				UnityEngine.Ray r;
				r = camera.ScreenPointToRay(UnityEngine.Input.GetTouch(i).position);
				if (UnityEngine.Physics.Raycast(r, out hit, dist) && hit.transform.tag == "via")
				{
					hit.transform.renderer.material.SetColor("_TintColor", new UnityEngine.Color(1, 0, 0, 1));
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
			// Buttons stack downward 50 pixels apart, one per vias_tex entry. The same index picks
			// the prefab, so vias needs at least as many entries as vias_tex.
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
				// Only this direction goes through moveTo and gets snapped to the grid; the other
				// three shift the piece by a raw 5 units.
				moveTo(selected.position.x + 5, selected.position.z);
				highlight.transform.position = selected.position;
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(120, 40, 50, 20), "right"))
			{
				UnityEngine.Vector3 pos1;
				pos1 = selected.position;
				pos1.x = selected.position.x - 5;
				selected.position = pos1;
				highlight.transform.position = selected.position;
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(120, 10, 50, 20), "up"))
			{
				UnityEngine.Vector3 pos2;
				pos2 = selected.position;
				pos2.z = selected.position.z - 5;
				selected.position = pos2;
				highlight.transform.position = selected.position;
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(60, 40, 50, 20), "down"))
			{
				UnityEngine.Vector3 pos3;
				pos3 = selected.position;
				pos3.z = selected.position.z + 5;
				selected.position = pos3;
				highlight.transform.position = selected.position;
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(180, 10, 50, 20), "rotate+"))
			{
				UnityEngine.Quaternion quat1;
				quat1 = selected.rotation;
				UnityEngine.Vector3 euler1;
				euler1 = quat1.eulerAngles;
				// roundAngle keeps yaw on a quarter turn. For example, 359.8 + 90 = 449.8 rounds
				// to 450 and wraps to 90.
				euler1.y = Editor.roundAngle(selected.rotation.eulerAngles.y + 90);
				quat1.eulerAngles = euler1;
				selected.rotation = quat1;
				highlight.transform.position = selected.position;
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(180, 40, 50, 20), "rotate-"))
			{
				UnityEngine.Quaternion quat2;
				quat2 = selected.rotation;
				UnityEngine.Vector3 euler2;
				euler2 = quat2.eulerAngles;
				euler2.y = Editor.roundAngle(selected.rotation.eulerAngles.y - 90);
				quat2.eulerAngles = euler2;
				selected.rotation = quat2;
				highlight.transform.position = selected.position;
			}
		}
	}

	public virtual void moveTo(float x, float z)
	{
		// Curve pieces snap to grid points shifted by an offset that depends on their yaw. At yaw
		// 0, x 7.6 gives round(7.6 - 2.526) + 2.526 = 5 + 2.526 = 7.526.
		if (selected.name.StartsWith("Railway_2x2_curve"))
		{
			float dx;
			float dz;
			dx = 0;
			dz = 0;
			float angle;
			// Rounding first lets a yaw read back as 89.99 still match 90. A yaw that is not 0,
			// 90, 180 or 270 leaves dx and dz at 0, so plain snapping applies.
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
			UnityEngine.Vector3 pos1;
			pos1 = selected.position;
			pos1.x = round(x - dx) + dx;
			selected.position = pos1;
			UnityEngine.Vector3 pos2;
			pos2 = selected.position;
			pos2.z = round(z - dz) + dz;
			selected.position = pos2;
		}
		else
		{
			UnityEngine.Vector3 pos3;
			pos3 = selected.position;
			pos3.x = round(x);
			selected.position = pos3;
			UnityEngine.Vector3 pos4;
			pos4 = selected.position;
			pos4.z = round(z);
			selected.position = pos4;
		}
	}

	public static float roundAngle(float input)
	{
		float r;
		// Rounds to the nearest multiple of 90 and wraps into [0, 360); for example, -90 becomes
		// 270.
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
		// Returns the nearest multiple of snapValue, which the constructor sets to 5. For example,
		// 12.4 gives 5 * Round(2.48) = 10.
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
