/*
 * Runs a checkpoint marker. Awake hooks its SpriteStudio child. When an object named
 * CharacterSsObj enters its trigger, it plays animation 1 once, removes its own collider so it
 * cannot fire again, and reports its grandparent's local position to the mission controller.
 * Checkpoints created past the first in order start already in the played state.
 */
using UnityEngine;

public class MissionCheckPointView : MonoBehaviour {
    public MissionManageController mmc;
    Script_SpriteStudio_PartsRoot ssroot;

    void Awake() {
        GameObject ssObj = null;

        foreach (Transform trans in transform) {
            // Takes the last child, whatever its tag. With no children ssroot stays null, and the
            // animation methods cannot be used.
            ssObj = trans.gameObject;
        }

        if (null != ssObj) {
            ssroot = ssObj.GetComponent<Script_SpriteStudio_PartsRoot>();
            ssroot.FunctionPlayEnd = FinishAnimationCallBack; 
        }
    }

    // Use this for initialization
    void Start () {
        // mmc is looked up in Start, so it is not ready during Awake. TouchCheckPoint needs it.
        mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
    }

    public void Init(int cpOrder) { //途中の順番で生成された時のセットアップ
        // Only the first checkpoint stays touchable. Any later one plays its animation once and
        // loses its collider at setup.
        if(1 < cpOrder) {
            ChangeCharaAnimation(1, AppDefine.ANIME_LOOP_ONCE, 1); //昇天中状態
            Destroy(this.gameObject.GetComponent<BoxCollider2D>());
        }
    }

    void OnTriggerEnter2D(Collider2D c) {
		if ("CharacterSsObj" == c.gameObject.name) {
            TouchCheckPoint();
        }
	}

    public void TouchCheckPoint() {
        Destroy(this.gameObject.GetComponent<BoxCollider2D>());
        ChangeCharaAnimation(1, AppDefine.ANIME_LOOP_ONCE, 1);

        // The reported position is the parent's parent's, not this object's.
        Vector3 cpPos = transform.parent.gameObject.transform.parent.gameObject.transform.localPosition;
        mmc.GetCheckPoint(cpPos);
    }
    /*チェックポイントＳＳ*/
    public void ChangeCharaAnimation(int aniNo, int loopCnt, int cb) {
        // Unlike the character version, this does not stop the current motion first, and cb is
        // ignored.
        ssroot.AnimationNo = aniNo;
        ssroot.AnimationPlay(    //PlayStyle:つまり現状のモーションをどのように変更して再生するか
            //first:開始アニメーション添え字 ※指定しない場合は、-1
            -1,
            //last:終了アニメーション添え字 ※指定しない場合は、-1
            -1,
            //frameNo:再生開始フレーム番号 ※指定しない場合は、-1
            -1,
            //vFrameNoMargin:1フレーム当たりの再生カウント ※指定しない場合は、0
            0f,
            //新しい再生スタイル
            Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE,
            //stringTrigger:再生時のトリガー文字列(STA:再生開始時、END:再生終了時両方のトリガー文字列を通知) ※指定しない場合は、""
            string.Empty,
            //numberTrigger:再生時のトリガー番号 ※指定しない場合は、int.MinValue
            int.MinValue,
            //pathCommand:再生時のトリガー文字列を送るオブジェクトの絶対パス ※指定しない場合は、""
            string.Empty,
            //idAnimation:再生設定のユニークId ※指定しない場合は、int.MaxValue
            int.MaxValue
        );

        ssroot.CountLoopRemain = loopCnt;
    }

    public bool FinishAnimationCallBack(GameObject objCtl) {
        // Registered as the play-end handler, it takes no action and only returns true.
        return true;
    }

    public void PauseAnimation() { //mmcで利用
        ssroot.AnimationPause(true);
    }

    public void ResumeAnimation() { //mmcで利用
        ssroot.AnimationPause(false);
    }
}
