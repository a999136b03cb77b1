using UnityEngine;

public class MissionResultSkipModel : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	}

	//ボタンを押した際に呼ばれる
	void OnClick(){
	}
}
