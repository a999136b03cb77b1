/*
 * On start, attaches MissionTouchBoostBtn to the BoostButton child and gives it the scene object
 * named CharacterSsObj as its rescuer object.
 */
using UnityEngine;

public class MissionMenuView : MonoBehaviour {

	public MissionManageController mmc;		//MissionManageControllerインスタンス

	void Awake()
	{
		//MissionManageControllerのインスタンスを取得
		mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
	}

	// Use this for initialization
	void Start () {
		transform.FindChild("BoostButton").gameObject.AddComponent<MissionTouchBoostBtn>();
		transform.FindChild("BoostButton").gameObject.GetComponent<MissionTouchBoostBtn>().rescuerObj = GameObject.Find ("CharacterSsObj").gameObject;
	}
}
