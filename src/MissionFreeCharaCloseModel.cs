/*
 * Plays the touch and mission-close sounds, then destroys the object two levels above this button.
 */
using UnityEngine;

public class MissionFreeCharaCloseModel : MonoBehaviour
{
	//ボタンを押した際に呼ばれる
	void OnClick(){
		SoundManager.Instance.PlaySE(AudioCommon.SE_TOUCH);

		SoundManager.Instance.PlaySE (AudioCommon.SE_MISSION_CLOSE);

		Destroy(gameObject.transform.parent.gameObject.transform.parent.gameObject);
	}
}
