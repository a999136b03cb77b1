/*
 * Moves the object in a loop through up to five points with an NGUI TweenPosition. Init adds the
 * tween, records the current position as point 0 and runs the segment from 0 to 1. Each finish
 * callback then starts the next segment and wraps back to segment 0 after scriptCount segments.
 */
using UnityEngine;

public class MissionManageMultiPositionModel : MonoBehaviour
{
	//移動する座標の数
	public int scriptCount;
	//1区間の移動時間
	public float duration;

	//現在の移動区間
	private int _nowOffset;

	//移動先座標
	public float[] toPosX = new float[5];
	public float[] toPosY = new float[5];

	void Awake () {
	}

	// Use this for initialization
	void Start () {
	}

	//初期化
	public void Init(){
		_nowOffset = 0;

		gameObject.AddComponent<TweenPosition> ();
		TweenPosition tp = gameObject.GetComponent<TweenPosition> ();
		tp.duration = duration;
		tp.style = UITweener.Style.Once;

		//始点は現在の座標
		toPosX [0] = gameObject.transform.localPosition.x;
		toPosY [0] = gameObject.transform.localPosition.y;

		tp.from.x = toPosX [_nowOffset];
		tp.from.y = toPosY [_nowOffset];
		tp.to.x = toPosX [_nowOffset + 1];
		tp.to.y = toPosY [_nowOffset + 1];

		EventDelegate.Set (tp.onFinished, FinishedCallback);
	}

	//1区間の移動が終わった際に呼ばれる
	public void FinishedCallback(){
		_nowOffset++;

		TweenPosition tp = gameObject.GetComponent<TweenPosition> ();

		//最後の区間まで来たら最初の区間へ戻す
		bool isReturn = (scriptCount <= _nowOffset);
		// With scriptCount 3 the segments run 0-1, 1-2 and 2-3, then offset 3 wraps to 0. Index
		// offset+1 is read, so scriptCount may be at most 4 for the five-slot arrays.
		if (isReturn) {
			_nowOffset = 0;
		}

		tp.ResetToBeginning ();
		tp.duration = duration;
		tp.style = UITweener.Style.Once;
		tp.from.x = toPosX [_nowOffset];
		tp.from.y = toPosY [_nowOffset];
		tp.to.x = toPosX [_nowOffset + 1];
		tp.to.y = toPosY [_nowOffset + 1];

		//次の区間の始点へ移動
		if (!isReturn) {
			transform.localPosition = new Vector3 (tp.from.x, tp.from.y);
		}

		EventDelegate.Set (tp.onFinished, FinishedCallback);
	}
}
