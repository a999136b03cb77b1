/*
 * On click, destroys the scene object found under the name HelpContents.
 */
using UnityEngine;

public class MypageHelpCloseModel : MonoBehaviour
{
    void OnClick()
    {
        Destroy(GameObject.Find("HelpContents").gameObject);
    }
}
