/*
 * Scrolls its object left each frame at the speed given to Init and snaps it back to the origin
 * once x reaches -1136, so the background loops.
 */
using UnityEngine;

public class MypageBackLayerView : MonoBehaviour {

	private float speedBase;
	private float speed;
	
	public MypageBackLayerView () {
	}

	// Use this for initialization
	void Awake () {
	}
	
	// Use this for initialization
	void Start () {
	}

	void Update () {
		transform.localPosition += Vector3.left * speed * Time.deltaTime;
		if(-1136.0f >= transform.localPosition.x){
			transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
		}
	}

	public void Init(int l, float sp){
		speed = sp;
	}
}
