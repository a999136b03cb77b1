using UnityEngine;

public class MypageAnalyzeOkBtnView : MonoBehaviour {

	public GameObject sexObj;	
	public GameObject ageObj;

	public MypageAnalyzeOkBtnView () {
	}
	
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Finds whether any sex and any age button is set; the loops stop at the first one set.
	/// </summary>
	void OnClick(){
		bool sexFlag = false;
		bool ageFlag = false;
		foreach (Transform child in sexObj.transform) {
			sexFlag = child.gameObject.GetComponent<MypageAnalyzeSexBtnView>().setFlg;
			if(sexFlag){break;}
		}
		foreach (Transform child in ageObj.transform) {
			ageFlag = child.gameObject.GetComponent<MypageAnalyzeAgeBtnView>().setFlg;
			if(ageFlag){break;}
		}

		// The flags found above are not checked; the confirm group is shown either way.
		sexObj.transform.parent.gameObject.SetActive(false);
		sexObj.transform.parent.gameObject.transform.parent.gameObject.transform.FindChild("GroupConfirm").gameObject.SetActive(true);
		// AddComponent runs on every click, so repeated clicks add more confirm components; each
		// one sets its dur to 0.2 s.
		sexObj.transform.parent.gameObject.transform.parent.gameObject.transform.FindChild("GroupConfirm/OkBtn").gameObject.AddComponent<MypageAnalyzeConfBtnView>();
		sexObj.transform.parent.gameObject.transform.parent.gameObject.transform.FindChild("GroupConfirm/OkBtn").gameObject.GetComponent<MypageAnalyzeConfBtnView>().dur = 0.2f;
	}
}
