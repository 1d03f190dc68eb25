// A small working replacement for iTween: Hash, MoveTo and ScaleTo, tweening linearly.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One tween on its target: from where the target stood when the tween began to the target
/// values, landing exactly on them in its last frame, then removed.
/// </summary>
public class iTween : MonoBehaviour {
	Hashtable args;
	bool scale;
	Vector3 from, to;
	float time;
	double elapsed;

	public static Hashtable Hash (params object[] pairs) {
		var hash = new Hashtable ();
		for (int i = 0; i < pairs.Length; i += 2) hash[pairs[i]] = pairs[i + 1];
		return hash;
	}

	/// <summary>Takes "position", or any of "x", "y" and "z", over "time" seconds.</summary>
	public static void MoveTo (GameObject target, Hashtable args) => Add (target, args, false);

	/// <summary>Takes any of "x", "y" and "z", over "time" seconds.</summary>
	public static void ScaleTo (GameObject target, Hashtable args) => Add (target, args, true);

	static void Add (GameObject target, Hashtable args, bool scale) {
		var tween = target.AddComponent<iTween> ();
		tween.args = args;
		tween.scale = scale;
	}

	float Get (string key, float otherwise) => args.ContainsKey (key) ? Convert.ToSingle (args[key]) : otherwise;

	static float Lerp (float a, float b, double t) => (float)(a + (b - a) * t);

	void Start () {
		from = scale ? transform.localScale : transform.position;
		to = args.ContainsKey ("position") ? (Vector3)args["position"] : new Vector3 (Get ("x", from.x), Get ("y", from.y), Get ("z", from.z));
		time = Get ("time", 1);
	}

	void Update () {
		elapsed += Time.deltaTime;
		var t = elapsed / time;
		var now = t >= 1 ? to : new Vector3 (Lerp (from.x, to.x, t), Lerp (from.y, to.y, t), Lerp (from.z, to.z, t));
		if (scale) transform.localScale = now;
		else transform.position = now;
		if (t >= 1) Destroy (this);
	}
}
