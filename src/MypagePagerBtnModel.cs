/*
 * A pager button: a click asks MypageManageController to move to the page number parsed from this
 * object's tag, so the tag must hold integer text.
 */
using UnityEngine;

public class MypagePagerBtnModel : MonoBehaviour
{
    private MypageManageController mymc;

    void Awake()
    {
        this.mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
    }

    void Start()
    {

    }

    void OnClick()
    {
        this.mymc.ExecPageMove(int.Parse(this.gameObject.tag));
    }
}
