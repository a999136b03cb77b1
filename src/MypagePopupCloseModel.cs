/*
 * Handles closing a popup. Init stores a target position and tween time and turns off the
 * colliders of the header's shop, back and config buttons. OnClick then slides the popup there
 * with iTween. When the remove status is positive, InvokeClosePopup runs 0.3 s later to turn the
 * header buttons back on and destroy the popup's parent. Init must run before a click, because
 * InvokeClosePopup uses the header that Init caches.
 */
using UnityEngine;
using System.Collections;

public class MypagePopupCloseModel : MonoBehaviour
{

    private float nPosX = 0.0f;
    private float nPosY = 0.0f;
    private float nTim = 0.0f;

    private int rmStatus = 0;

    private GameObject header;

    public void Init(float pos_x, float pos_y, float tim, int remove)
    {
        this.nPosX = pos_x;
        this.nPosY = pos_y;
        this.nTim = tim;
        this.rmStatus = remove;

        header = GameObject.Find("FixCamera/MypageScene/Mypage/BackGround/Header/BackGround").gameObject;
        header.transform.FindChild("ShopButton").gameObject.GetComponent<BoxCollider2D>().enabled = false;
        header.transform.FindChild("TopBackButton").gameObject.GetComponent<BoxCollider2D>().enabled = false;
        header.transform.FindChild("ConfigButton").gameObject.GetComponent<BoxCollider2D>().enabled = false;
    }

    void OnClick()
    {
        GameObject popupObj = null;
        // If the parent has a Background child, that child is moved so the whole popup body
        // slides. Otherwise this button itself is moved.
        if (null != this.gameObject.transform.parent.gameObject.transform.FindChild("Background"))
        {
            popupObj = this.gameObject.transform.parent.gameObject.transform.FindChild("Background").gameObject;
        }
        else
        {
            popupObj = this.gameObject;
        }

        //ポップアップを画面外に移動させる
        Hashtable hashTable = new Hashtable();
        hashTable.Add("islocal", true);
        hashTable.Add("x", this.nPosX);
        hashTable.Add("y", this.nPosY);
        hashTable.Add("time", this.nTim);

        // With rmStatus at 0 or below, the popup only slides and stays alive, and the header
        // colliders stay off.
        if (0 < this.rmStatus)
        {
            Invoke("InvokeClosePopup", 0.3f);
        }

        SoundManager.Instance.PlaySE(AudioCommon.SE_TOUCH);
        SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);
        iTween.MoveTo(popupObj, hashTable);
    }

    void InvokeClosePopup()
    {
        // The shop button stays disabled while a ShopContents object still exists.
        if (null == GameObject.Find("ShopContents"))
        {
            header.transform.FindChild("ShopButton").gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }
        header.transform.FindChild("TopBackButton").gameObject.GetComponent<BoxCollider2D>().enabled = true;
        header.transform.FindChild("ConfigButton").gameObject.GetComponent<BoxCollider2D>().enabled = true;

        Destroy(this.gameObject.transform.parent.gameObject);
    }
}
