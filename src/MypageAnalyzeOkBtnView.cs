using UnityEngine;

public class MypageAnalyzeOkBtnView : MonoBehaviour {

	public GameObject sexObj;	
	public GameObject ageObj;

	public MypageAnalyzeOkBtnView () {
	}
	
	// Use this for initialization
	void Start () {
		// 選択肢の番号は並び順（1から）
		int i = 0;
		foreach (Transform child in sexObj.transform) {
			child.gameObject.GetComponent<MypageAnalyzeSexBtnView>().targetId = ++i;
		}
		i = 0;
		foreach (Transform child in ageObj.transform) {
			child.gameObject.GetComponent<MypageAnalyzeAgeBtnView>().targetId = ++i;
		}
	}
	
	/// <summary>
	/// Finds the sex and age buttons that are set; the loops stop at the first one set. Only with
	/// both answered are they sent and the confirm group shown.
	/// </summary>
	void OnClick(){
		bool sexFlag = false;
		bool ageFlag = false;
		int sex = 0;
		int age = 0;
		foreach (Transform child in sexObj.transform) {
			sexFlag = child.gameObject.GetComponent<MypageAnalyzeSexBtnView>().setFlg;
			if(sexFlag){sex = child.gameObject.GetComponent<MypageAnalyzeSexBtnView>().targetId; break;}
		}
		foreach (Transform child in ageObj.transform) {
			ageFlag = child.gameObject.GetComponent<MypageAnalyzeAgeBtnView>().setFlg;
			if(ageFlag){age = child.gameObject.GetComponent<MypageAnalyzeAgeBtnView>().targetId; break;}
		}
		if(!sexFlag || !ageFlag){return;}
		Client.GetInstance().SetAnswerAnalyze(sex, age);

		sexObj.transform.parent.gameObject.SetActive(false);
		sexObj.transform.parent.gameObject.transform.parent.gameObject.transform.FindChild("GroupConfirm").gameObject.SetActive(true);
		// AddComponent runs on every click, so repeated clicks add more confirm components; each
		// one sets its dur to 0.2 s.
		sexObj.transform.parent.gameObject.transform.parent.gameObject.transform.FindChild("GroupConfirm/OkBtn").gameObject.AddComponent<MypageAnalyzeConfBtnView>();
		sexObj.transform.parent.gameObject.transform.parent.gameObject.transform.FindChild("GroupConfirm/OkBtn").gameObject.GetComponent<MypageAnalyzeConfBtnView>().dur = 0.2f;
	}
}
