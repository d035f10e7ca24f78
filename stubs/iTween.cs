// Stand-in for iTween (a third-party tween script); ValueTo, MoveTo and MoveBy, tweened in Update, calling back through SendMessage;
// Stop ends the tweens of an object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private enum Kind { Value, MoveTo, MoveBy }

	private Kind kind;
	private Hashtable args;
	private float delay;
	private float duration;
	private float elapsed;
	private bool running;
	private float from, to;
	private Vector3 start, end;

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Value, args);
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.MoveTo, args);
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		Hashtable args = new Hashtable();
		args["amount"] = amount;
		args["time"] = time;
		Launch(target, Kind.MoveBy, args);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			Destroy(tween);
	}

	private static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.delay = tween.Number("delay", 0);
		tween.duration = tween.Number("time", 1);
		if (kind == Kind.Value)
		{
			tween.from = tween.Number("from", 0);
			tween.to = tween.Number("to", 0);
		}
	}

	/// <summary>
	/// Tweens advance by scaled deltaTime only; iTween's ignoretimescale key is never read here.
	/// </summary>
	private void Update()
	{
		elapsed += Time.deltaTime;
		if (!running)
		{
			if (elapsed < delay)
				return;
			elapsed -= delay;
			Begin();
		}
		if (duration <= 0 || elapsed >= duration)
		{
			Apply(1, true);
			Send("oncomplete");
			Destroy(this);
			return;
		}
		Apply(Ease(elapsed / duration), false);
	}

	private void Begin()
	{
		running = true;
		if (kind != Kind.Value)
		{
			start = transform.position;
			if (kind == Kind.MoveTo)
				end = new Vector3(Number("x", start.x), Number("y", start.y), Number("z", start.z));
			else
				end = start + transform.rotation * (Vector3) Arg("amount");
			if (Arg("speed") != null)
				duration = Vector3.Distance(start, end) / Number("speed", 1);
		}
		Send("onstart");
	}

	private void Apply(float eased, bool last)
	{
		if (kind == Kind.Value)
		{
			Send("onupdate", last ? to : from + (to - from) * eased);
			return;
		}
		Vector3 next = last ? end : start + (end - start) * eased;
		Vector3 dir = next - transform.position;
		transform.position = next;
		if (Arg("orienttopath") is true)
		{
			if ((string) Arg("axis") == "y")
				dir.y = 0;
			if (dir.x != 0 || dir.y != 0 || dir.z != 0)
				transform.LookAt(next + dir);
		}
	}

	// Easing curves; a missing or unknown easetype eases out exponentially, as iTween does by default.
	private float Ease(float t)
	{
		string name = Arg("easetype") as string;
		switch (name == null ? string.Empty : name.ToLowerInvariant())
		{
			// Only these three curves are named. Other iTween easetypes, such as linear, fall
			// through to the default curve.
			case "easeoutquad":
				return 1 - (1 - t) * (1 - t);
			case "easeoutcubic":
				return 1 - (1 - t) * (1 - t) * (1 - t);
			case "easeoutelastic":
				return (float) (Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * (2 * Math.PI / 3)) + 1);
			default:
				return 1 - (float) Math.Pow(2, -10 * t);
		}
	}

	/// <summary>
	/// Callbacks always go to the tweened object. iTween's onstarttarget, onupdatetarget and
	/// oncompletetarget keys are not read.
	/// </summary>
	private void Send(string key)
	{
		string method = Arg(key) as string;
		if (method != null)
			gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	private void Send(string key, float value)
	{
		string method = Arg(key) as string;
		if (method != null)
			gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	private object Arg(string key)
	{
		foreach (DictionaryEntry entry in args)
			if (string.Equals((string) entry.Key, key, StringComparison.OrdinalIgnoreCase))
				return entry.Value;
		return null;
	}

	private float Number(string key, float fallback)
	{
		object value = Arg(key);
		return value == null ? fallback : Convert.ToSingle(value);
	}
}
