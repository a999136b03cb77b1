/*
 * On click, plays a touch sound and hides the grandparent object.
 */
using UnityEngine;

public class ConnectNgCloseModel : MonoBehaviour {

	void OnClick()
	{
		SoundManager.Instance.PlaySE(AudioCommon.SE_TOUCH);
		gameObject.transform.parent.parent.gameObject.SetActive(false);
	}
}
