// Stands in for SpriteStudio's Unity player (a sprite animation renderer): plain, with no animation data.
// A finite animation ends at the next frame and calls FunctionPlayEnd; an endless one keeps playing.
using UnityEngine;

public static class Library_SpriteStudio {
	// Returns false to have the animated object destroyed.
	public delegate bool FunctionCallBackPlayEnd(GameObject objectControl);

	public static class DrawManager {
		public enum KindDrawQueue { SHADER_SETTING, OVERLAY }
	}
}

public class Script_SpriteStudio_PartsRoot : MonoBehaviour {
	public enum PlayStyle { NO_CHANGE = -1 }

	public int AnimationNo;
	// Loops left after the current one: -1 endless, 0 the last.
	public int CountLoopRemain;
	public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd;
	// Set in the prefab: how many times the animation plays from the start (0 endless).
	public int TimesPlayInitial = 1;

	int timesPlay = 1;
	bool played;
	bool playing;
	bool paused;
	int frameStarted;

	// With nothing played yet, the animation set in AnimationNo plays.
	void Start() {
		if (!played) AnimationPlay(-1, TimesPlayInitial);
	}

	// TimesPlay: -1 keeps the last setting, 0 endless, n times. The other settings need animation data.
	public bool AnimationPlay(int No = -1, int TimesPlay = -1, int FrameInitial = -1, float RateTime = 0f, PlayStyle KindStylePlay = PlayStyle.NO_CHANGE, string LabelStart = "", int FrameOffsetStart = int.MinValue, string LabelEnd = "", int FrameOffsetEnd = int.MaxValue) {
		if (No >= 0) AnimationNo = No;
		if (TimesPlay >= 0) timesPlay = TimesPlay;
		CountLoopRemain = timesPlay - 1;
		played = true;
		playing = true;
		paused = false;
		frameStarted = Time.frameCount;
		return true;
	}

	public void AnimationStop() {
		playing = false;
	}

	public void AnimationPause(bool flagSwitch) {
		paused = flagSwitch;
	}

	void Update() {
		if (!playing || paused || CountLoopRemain < 0 || Time.frameCount <= frameStarted) return;
		playing = false;
		if (FunctionPlayEnd != null && !FunctionPlayEnd(gameObject)) Destroy(gameObject);
	}
}

public class Script_SpriteStudio_DrawManagerView : MonoBehaviour {
	public Library_SpriteStudio.DrawManager.KindDrawQueue KindRenderQueueBase;
}
