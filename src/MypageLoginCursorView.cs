/*
 * Records which login bonus icon the cursor has touched. Each 2D trigger entry copies the item id,
 * type and count from the collider's MypageLoginIconView, so that component must be present.
 */
using UnityEngine;

public class MypageLoginCursorView : MonoBehaviour
{
    public int itemId; 
    public int itemType; 
    public int cnt; 

	void Start ()
    {	
	}
	
    void OnTriggerEnter2D(Collider2D c){
        itemId = c.gameObject.GetComponent<MypageLoginIconView>().itemId;
        itemType = c.gameObject.GetComponent<MypageLoginIconView>().itemType;
        cnt = c.gameObject.GetComponent<MypageLoginIconView>().getCount;
    }
}
