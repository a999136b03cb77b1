/*
 * Fills one mission icon from a UserMissionData: the number label, the "NEW" badge and the medal
 * stars. Awake looks up MypageManageController so it is ready before the caller runs Init with the
 * mission number and data.
 */
using UnityEngine;

public class MypageSelectMissionIconView : MonoBehaviour
{
    public MypageManageController mymc;
    public int mId;

	// Use this for initialization
	void Awake () {
        mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
	}

    void Start()
    {

    }
	
	public void Init (int missionNo, UserMissionData umData) {
        mId = missionNo;

        //  ミッションに対し、表示のフラグとかをかえていく
        this.gameObject.GetComponent<UISprite>().spriteName = "missionselect_number";
        this.gameObject.transform.FindChild("LabelShadow").gameObject.SetActive(true);
        // Pads the mission ID to three digits, so 7 becomes "007".
        this.gameObject.transform.FindChild("LabelShadow").gameObject.GetComponent<UILabel>().text = string.Format("{0:D3}", umData.missionId);

        //  遊んでないもの以外には"NEW"表示を消す
        if (umData.playFlg == false)
        {
            // The badge is shown only for unplayed missions, at a fixed 102 by 30 size.
            this.gameObject.transform.FindChild("NewOrder").gameObject.SetActive(true);
            this.gameObject.transform.FindChild("NewOrder").gameObject.GetComponent<UISprite>().width = 102;
            this.gameObject.transform.FindChild("NewOrder").gameObject.GetComponent<UISprite>().height = 30;
        }
        else
        {
            this.gameObject.transform.FindChild("NewOrder").gameObject.SetActive(false);
        }

        //  クリアしている数だけ、★を表示する
        if (umData.medalCount > 0)
        {
            GameObject starsObj = this.gameObject.transform.FindChild("Stars").gameObject;
            starsObj.SetActive(true);

            // Activates the first medalCount children of Stars in order, stopping early if there
            // are fewer children. For example, medalCount 2 turns on children 1 and 2, then
            // breaks. Children after that point are left as they were.
            int starCount = 1;
            foreach (Transform child in starsObj.transform)
            {
                child.gameObject.SetActive(true);

                if (starCount >= umData.medalCount)
                {
                    break;
                }
                starCount++;
            }
        }

	}

}
