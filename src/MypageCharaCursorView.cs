using UnityEngine;

public class MypageCharaCursorView : MonoBehaviour {

	public MypageManageController mymc;
	private MypageCharaSelectScrollView myscroll;
	private int _charaId;
	private bool _coliFlg;
	
	public MypageCharaCursorView () {
	}
	
	public int charaId{
		get{return _charaId;}
		set{_charaId = value;}
	}

	// Use this for initialization
	void Awake () {
		mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
	}
	
	// Use this for initialization
	void Start () {
	}

	void Update () {
	}
	
	/// <summary>
	/// The collider's tag must parse as an int, or int.Parse throws.
	/// </summary>
	void OnTriggerEnter2D (Collider2D c) {
		SoundManager.Instance.PlaySE(15);
		
		_charaId = int.Parse(c.gameObject.tag);
		
		myscroll = GameObject.Find("CharaScrollView").GetComponent<MypageCharaSelectScrollView>();
		// _coliFlg is set on entry and only cleared on exit. A chara entered with no other under the
		// cursor is reported at once; one entered while another is still under it is reported by
		// Stay after that one's exit.
		if(!_coliFlg){
			myscroll.ChangedCursoringChara(_charaId);
		}
		_coliFlg = true;
	}
	
	void OnTriggerStay2D (Collider2D c) {
		_charaId = int.Parse(c.gameObject.tag);
		
		myscroll = GameObject.Find("CharaScrollView").GetComponent<MypageCharaSelectScrollView>();
		if(!_coliFlg){
			myscroll.ChangedCursoringChara(_charaId);
		}
	}
	
	/// <summary>
	/// The exited collider's id becomes the selected chara.
	/// </summary>
	void OnTriggerExit2D (Collider2D c) {
		myscroll = GameObject.Find("CharaScrollView").GetComponent<MypageCharaSelectScrollView>();
		myscroll.selectCid = int.Parse(c.gameObject.tag);
		_coliFlg = false;
	}
}
