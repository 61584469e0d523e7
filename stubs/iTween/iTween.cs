// Stand-in for the iTween plug-in: MoveTo and ScaleFrom move over game time, then call oncomplete
// on oncompletetarget (the moved object when none is given).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear, easeOutCubic, easeInQuart, easeOutQuart, easeOutExpo
	}

	private Hashtable args;
	private bool isScale;
	private Vector3[] points;
	private float duration;
	private float elapsed;
	private EaseType ease;
	private bool isLocal;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, false);
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, true);
	}

	static void Launch(GameObject target, Hashtable args, bool isScale)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.isScale = isScale;
		tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		// Only an EaseType value is accepted here, and a string throws on the cast; iTween itself
		// also parses a string ease name.
		tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		Transform tr = target.transform;

		if (isScale)
		{
			Vector3 to = tr.localScale;
			tr.localScale = (Vector3)args["scale"];
			tween.points = new Vector3[] { tr.localScale, to };
		}
		else if (args.ContainsKey("path"))
		{
			tween.points = (Vector3[])args["path"];
		}
		else
		{
			Vector3 from = tween.isLocal ? tr.localPosition : tr.position;
			Vector3 to = from;
			if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
			if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
			// Only "x" and "y" are read here. iTween's MoveTo also takes "z" and a "position".
			tween.points = new Vector3[] { from, to };
		}

		if (args.ContainsKey("time"))
		{
			tween.duration = Convert.ToSingle(args["time"]);
		}
		else if (args.ContainsKey("speed"))
		{
			float length = 0f;
			for (int i = 1; i < tween.points.Length; i++) length += Vector3.Distance(tween.points[i - 1], tween.points[i]);
			tween.duration = length / Convert.ToSingle(args["speed"]);
		}
		else
		{
			tween.duration = 1f;
		}
		tween.Apply(0f);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
		Apply(Ease(t));
		if (t < 1f) return;

		Destroy(this);
		if (args.ContainsKey("oncomplete"))
		{
			GameObject target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			if (target != null)
			{
				target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Apply(float t)
	{
		// The path is walked in equal shares per segment.
		int segments = points.Length - 1;
		float scaled = Mathf.Clamp01(t) * segments;
		int idx = Mathf.Min((int)scaled, segments - 1);
		// Points are joined by straight lines; iTween's own path tween follows a curved spline
		// through them.
		Vector3 value = Vector3.Lerp(points[idx], points[idx + 1], scaled - idx);
		if (t >= 1f) value = points[segments];

		if (isScale) transform.localScale = value;
		else if (isLocal) transform.localPosition = value;
		else transform.position = value;
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case EaseType.linear: return t;
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}
}
