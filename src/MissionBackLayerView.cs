/*
 * Scrolls this layer left at the speed given to Init, only while the linked character view reports
 * moveFlg, and jumps it back to the origin once it has moved 1136 units, so the layer loops.
 */
using UnityEngine;

public class MissionBackLayerView : MonoBehaviour
{
	private MissionManageController mmc;
	private MissionCharacterView mcv;

	private float speedBase;
	private float speed;


	void Awake(){
		mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController> ();
		mcv = mmc.charaView.transform.FindChild ("CharacterSsObj").gameObject.GetComponent<MissionCharacterView> ();
	}


	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		//気球が動いていればOK
		if (mcv.moveFlg) {
			transform.localPosition += (Vector3.left * speed * Time.deltaTime);

			//ループさせるために同じ座標をいったりきたり
			//来たり来た場所に戻る場合（同じ左座標）
			if (-1136f >= transform.localPosition.x) {
				// The reset fires once x reaches -1136 or less, and any overshoot past that point
				// is dropped.
				transform.localPosition = new Vector3 (0.0f, 0.0f,0.0f);
			}
		}
	}

	public void Init(int l,float sp,GameObject cObj){
		speed = sp;
		mcv = cObj.GetComponent<MissionCharacterView> ();
	}
}
