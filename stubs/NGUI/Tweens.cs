// Stands in for NGUI's tweens and EventDelegate: tweens run over time in the frame loop and execute onFinished when done.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate {
	public delegate void Callback();

	Callback callback;

	public EventDelegate(Callback callback) {
		this.callback = callback;
	}

	public void Execute() {
		if (callback != null) callback();
	}

	// Replaces the list's contents with the one callback.
	public static void Set(List<EventDelegate> list, Callback callback) {
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	// Runs a copy, so a callback may change the list.
	public static void Execute(List<EventDelegate> list) {
		foreach (EventDelegate del in list.ToArray()) {
			if (del != null) del.Execute();
		}
	}
}

public abstract class UITweener : MonoBehaviour {
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	float direction = 1f;

	public void ResetToBeginning() {
		// Always restarts forward from 0. NGUI's ResetToBeginning starts a tween that plays in
		// reverse from 1.
		factor = 0f;
		direction = 1f;
		Sample(0f);
	}

	void Update() {
		// Uses Time.deltaTime, so the time scale applies. NGUI's tweens ignore it by default
		// (ignoreTimeScale is true) and advance in real time.
		factor += duration > 0f ? direction * Time.deltaTime / duration : 1f;
		if (style == Style.Loop && factor > 1f) {
			factor -= (float)System.Math.Floor(factor);
		} else if (style == Style.PingPong && factor > 1f) {
			factor = 2f - factor;
			direction = -1f;
		} else if (style == Style.PingPong && factor < 0f) {
			factor = -factor;
			direction = 1f;
		}
		if (style == Style.Once && factor >= 1f) {
			factor = 1f;
			Sample(1f);
			enabled = false;
			EventDelegate.Execute(onFinished);
		} else {
			Sample(factor);
		}
	}

	// Applies the value at f (0 = from, 1 = to).
	protected abstract void Sample(float f);
}

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float f) {
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = from + (to - from) * f;
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float f) {
		transform.localScale = from + (to - from) * f;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float f) {
		transform.localPosition = from + (to - from) * f;
	}
}

public class TweenRotation : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float f) {
		transform.localEulerAngles = from + (to - from) * f;
	}
}
