/*
 * On click, builds the mission-complete popup under rootObj and fills its picture, death count and
 * medal total from the character data. It then binds the popup's gray layer so that layer can
 * close it. Each click makes a new popup.
 */
using UnityEngine;

public class CommonPopupCompleteBtnView : MonoBehaviour {

	public GameObject rootObj;
	public int edType;

	private CommonPopupFactory cpf;
	private CharacterGameDataController cgdc;
	// Use this for initialization
	void Start () {
	
		cpf = GameObject.Find("CommonPopupFactory").gameObject.GetComponent<CommonPopupFactory>();
		cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();

	}

	void OnClick(){

		//ポップアップview作成
		GameObject obj = cpf.CreateMissionCompletePopupView(edType);
		obj.transform.parent = rootObj.transform;
		// Scale and position are reset because the factory places the popup at world (1,1,1) and
		// reparenting keeps world coordinates.
		obj.transform.localScale = new Vector3(1,1,1);
		obj.transform.localPosition = new Vector3(0,0,0);

		//値を入れる
		//ずかん画像
		obj.transform.FindChild("DetailContents/KeyVisual").gameObject.GetComponent<UISprite>().spriteName = "complete_" + edType;

		//回数表示
		obj.transform.FindChild("DetailContents/TextTotalDeathValue").gameObject.GetComponent<UILabel>().text = cgdc.userData.totalDeathCount.ToString();

		//獲得メダル数
		obj.transform.FindChild("DetailContents/TextGetMedalValue").gameObject.GetComponent<UILabel>().text = cgdc.GetTotalGetMedalCount().ToString();
		Debug.Log("name:" + rootObj.name);
		//グレイレイヤーに先生成オブジェクトを紐付け
		obj.transform.FindChild("GrayLayer").gameObject.GetComponent<CommonPopupDestroy>().Init(obj);
	}


}
