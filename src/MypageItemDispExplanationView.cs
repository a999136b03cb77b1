/*
 * Makes an item icon selectable. Init stores the item data and finds the scrolling explanation
 * label inside the given text object. A click clears all item cursors through
 * MypageManageController, attaches a new cursor to this icon and shows the item's simple text in
 * the label. Awake finds the controller and factory by object name.
 */
using UnityEngine;

public class MypageItemDispExplanationView : MonoBehaviour
{
    public MypageManageController mymc;
    public bool actFlg;
    private MypageItemExplanationScrollView _exLabel;
    private CommonItemData _itemData;
    private MypageFactory myf;

	// Use this for initialization
	void Awake ()
    {
        mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
        myf = GameObject.Find("MypageFactory").gameObject.GetComponent<MypageFactory>();
	}
	
	void Start ()
	{
	}

    public void Init(CommonItemData itemData, GameObject itemTextObj)
    {
        _itemData = itemData;
        actFlg = false;
        _exLabel = itemTextObj.transform.FindChild("Scroll View/Text").gameObject.GetComponent<MypageItemExplanationScrollView>();
    }

	void OnClick ()
	{
        // Init resets actFlg to false; while it is true, clicks are ignored.
        if( actFlg ){
            return;
        }
        
        mymc.ReleaseAllItemCursor();

        GameObject objCursor = myf.CreateMypageItemCursor();
        objCursor.transform.parent = this.gameObject.transform;
        objCursor.transform.localScale = new Vector3(1f,1f,1f);
        objCursor.transform.localPosition = new Vector3(0f,0f,0f);

        _exLabel.ChangeDispText(_itemData.simple);
	}
}
