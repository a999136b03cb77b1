/*
 * Reacts to the object named CharacterSsObj touching this wall. A hit is ignored while the
 * character is invincible; otherwise it lands the character on walls tagged ALLOW_WALL_TAG and
 * counts as a collision on any other wall. colliFlg stays true while the character rests on a
 * landable wall and drops when it leaves, and leaving also clears the character's freeze flag.
 */
using UnityEngine;

public class MissionBlockWallView : MonoBehaviour
{
	//このフラグオンの間、メインカメラのマップ移動無効
	public bool colliFlg;

	// Use this for initialization
	void Awake () {
		colliFlg = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//衝突した際に呼ばれる
	void OnCollisionEnter2D(Collision2D c){
		Debug.Log ("collision:" + c.gameObject.name);


		//Characterだったら 処理中断 マップへ着地
		if ("CharacterSsObj" == c.gameObject.name) {

			//ダメージを受ける判定で衝突した時
			//無敵時間中は当たり判定を飛ばす 後ろに吹き飛ばされない
			if (0f < c.gameObject.GetComponent<MissionCharacterView>().invicibleTime) {
				// Returning here skips both landing and collision handling for this contact's
				// entry.
				return;
			}

			//着地できる壁の場合
			if (AppDefine.ALLOW_WALL_TAG == gameObject.tag) {
				c.gameObject.GetComponent<MissionCharacterView> ().MountChara (gameObject);
			}

			else {
				c.gameObject.GetComponent<MissionCharacterView> ().CollisionChara (gameObject);
			}
		}
	}

	//接触中は上記フラグをオンにし連続着地を可能に
	void OnCollisionStay2D(Collision2D c){
		if ("CharacterSsObj" == c.gameObject.name) {
			//着地できる壁の場合
			if (AppDefine.ALLOW_WALL_TAG == gameObject.tag) {
				colliFlg = true;
			}
		}
	}

	//接触終了時は上記フラグをオフにし連続着地を不可能に
	void OnCollisionExit2D(Collision2D c){
		if ("CharacterSsObj" == c.gameObject.name) {
			//着地できる壁の場合
			if (AppDefine.ALLOW_WALL_TAG == gameObject.tag) {
				Debug.Log ("Collisition Exit");
				colliFlg = false;

				//着地フラグを戻す
				c.gameObject.GetComponent<MissionCharacterView> ().ChangeFreezeFlg(false);
			}
		}
	}
}
