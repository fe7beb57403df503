// Small working replacement of the iTween tweening library and its iTweenPath component, written
// from the scripts' calls: MoveTo, FadeTo and ScaleTo over "time" seconds, then "oncomplete".
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {

	Hashtable args;
	string kind;
	float elapsed;
	Vector3[] points;		//move: the points followed in order
	Vector3 from;			//scale: the localScale at the start
	float alpha;			//fade: the alpha at the start

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { launch(target, "move", args); }
	public static void FadeTo(GameObject target, Hashtable args) { launch(target, "fade", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { launch(target, "scale", args); }

	// Ends the object's tweens without completing them.
	public static void Stop(GameObject target) {
		foreach (Component c in target.comps.ToArray())
			if (c is iTween)
				((iTween)c).end();
	}

	static void launch(GameObject target, string kind, Hashtable args) {
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
	}

	bool local { get { return args.ContainsKey("islocal") && (bool)args["islocal"]; } }

	Vector3 place {
		get { return local ? transform.localPosition : transform.position; }
		set { if (local) transform.localPosition = value; else transform.position = value; }
	}

	void Start () {
		if (kind == "move" && args.ContainsKey("path")) {
			points = (Vector3[])args["path"];
		} else if (kind == "move") {
			Vector3 to = place;
			if (args.ContainsKey("x"))
				to.x = Convert.ToSingle(args["x"]);
			if (args.ContainsKey("y"))
				to.y = Convert.ToSingle(args["y"]);
			points = new Vector3[] { place, to };
		}
		from = transform.localScale;
		if (kind == "fade")
			alpha = gameObject.renderer.material.color.a;
	}

	void Update () {
		elapsed += Time.deltaTime;
		float t = Math.Min(elapsed / Convert.ToSingle(args["time"]), 1f);
		if (kind == "move") {
			float s = t * (points.Length - 1);
			int i = Math.Min((int)s, points.Length - 2);
			place = points[i] + (points[i + 1] - points[i]) * (s - i);
		} else if (kind == "fade") {
			Material m = gameObject.renderer.material;
			m.color.a = alpha + (Convert.ToSingle(args["alpha"]) - alpha) * t;
		} else {
			transform.localScale = from + ((Vector3)args["scale"] - from) * t;
		}
		if (t >= 1f) {
			end();
			if (args.ContainsKey("oncomplete")) {
				GameObject target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
				target.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
			}
		}
	}

	void end() {
		gameObject.comps.Remove(this);
		destroyed = true;
	}
}

public class iTweenPath : MonoBehaviour {

	public string pathName;
	public List<Vector3> nodes = new List<Vector3>();

	public static Vector3[] GetPath(string requestedName) {
		foreach (GameObject g in Engine.Objects()) {
			iTweenPath p = g.GetComponent<iTweenPath>();
			if (p != null && p.pathName == requestedName)
				return p.nodes.ToArray();
		}
		return null;
	}
}
