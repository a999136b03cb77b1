// Stands in for iTween (tweening by Hashtable): moves or scales an object over time, then sends oncomplete by name.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {
	// Every ease runs linear here.
	public enum EaseType { easeInQuad, linear }

	enum Kind { MoveTo, MoveBy, ScaleTo }

	Kind kind;
	Dictionary<string, object> args;
	float time = 1f;
	float delay;
	float elapsed;
	bool isLocal;
	bool running;
	Vector3 start, end;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }

	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo); }

	// Keys are case-insensitive; the caller's Hashtable is copied, not consumed.
	static void Launch(GameObject target, Hashtable args, Kind kind) {
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args) tween.args[(string)e.Key] = e.Value;
		if (tween.args.ContainsKey("time")) tween.time = Convert.ToSingle(tween.args["time"]);
		if (tween.args.ContainsKey("delay")) tween.delay = Convert.ToSingle(tween.args["delay"]);
		if (tween.args.ContainsKey("islocal")) tween.isLocal = Convert.ToBoolean(tween.args["islocal"]);
	}

	void Update() {
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!running) {
			running = true;
			start = Current();
			if (kind == Kind.MoveBy) {
				// Only the x, y and z keys are read in this stub; a "position" key, which iTween
				// also takes for these calls, is ignored here.
				end = start + new Vector3(Arg("x", 0f), Arg("y", 0f), Arg("z", 0f));
			} else {
				end = new Vector3(Arg("x", start.x), Arg("y", start.y), Arg("z", start.z));
			}
		}
		float t = time > 0f ? (elapsed - delay) / time : 1f;
		if (t < 1f) {
			// Always linear in this stub, unlike iTween, which eases by the "easetype" key and
			// uses easeOutExpo when none is given.
			Apply(start + (end - start) * t);
			return;
		}
		Apply(end);
		Destroy(this);
		if (args.ContainsKey("oncomplete")) {
			GameObject receiver = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			object param = args.ContainsKey("oncompleteparams") ? args["oncompleteparams"] : null;
			receiver.SendMessage((string)args["oncomplete"], param);
		}
	}

	float Arg(string key, float missing) {
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : missing;
	}

	Vector3 Current() {
		if (kind == Kind.ScaleTo) return transform.localScale;
		return isLocal ? transform.localPosition : transform.position;
	}

	void Apply(Vector3 v) {
		if (kind == Kind.ScaleTo) transform.localScale = v;
		else if (isLocal) transform.localPosition = v;
		else transform.position = v;
	}
}
