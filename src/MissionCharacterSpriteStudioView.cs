/*
 * Drives a character's SpriteStudio animation. Start finds the child tagged "chara" and registers
 * FinishAnimationCallBack as its play-end handler. ChangeCharaAnimation restarts a motion with a
 * loop count and a follow-up code. When that motion ends, the callback reads the code and chains
 * into the next looping motion.
 */
using UnityEngine;

public class MissionCharacterSpriteStudioView : MonoBehaviour {
    MissionStageFactory msf;
    int cbNo = 0;
    Script_SpriteStudio_PartsRoot ssroot;

	// Use this for initialization
	void Start () {
        GameObject chara = null;

        foreach (Transform trans in transform) {
            if ("chara" == trans.gameObject.tag) {
                chara = trans.gameObject;
            }
        }

        // Start needs a child tagged "chara". If several match, the last one found is used.
        ssroot = chara.GetComponent<Script_SpriteStudio_PartsRoot>();
        ssroot.FunctionPlayEnd = FinishAnimationCallBack; 
    }

    // Update is called once per frame
    void Update () {

	}

    public void ChangeCharaAnimation(int aniNo, int loopCnt, int cb) {
        ssroot.AnimationNo = aniNo; //全キャラ同じモーションNoにしてるよというメモ

        //再生停止
        ssroot.AnimationStop();

        //再生変更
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

        // The loop count is applied after AnimationPlay, to the motion that was just started.
        ssroot.CountLoopRemain = loopCnt; //ループ回数
        // The code is stored last, so the play-end handler reads the code for the motion just
        // started. A value of 0 chains nothing.
        cbNo = cb;
    }

    public bool FinishAnimationCallBack(GameObject objCtl) {
        if (cbNo == AppDefine.MCHARA_ANIME_CB_BOOST_END) {
            // Each chained motion is started with code 0. The chain therefore stops after one
            // step, and the new motion loops with nothing queued after it.
            ChangeCharaAnimation(6, AppDefine.ANIME_LOOP_INFINITE, 0);
        }else if (cbNo == AppDefine.MCHARA_ANIME_CB_BOOST_LOOP) {
            ChangeCharaAnimation(AppDefine.MCHARA_ANIME_BASE_BOOST, AppDefine.ANIME_LOOP_INFINITE, 0);
        } else if (cbNo == 6) {
            ChangeCharaAnimation(6, AppDefine.ANIME_LOOP_INFINITE, 0); //changeForward後，のモーション
        }

        return true;
    }

    public void PauseAnimation() { //mmcで利用
        // Freezes the current motion in place, and ResumeAnimation continues it. Both need Start
        // to have run so that ssroot is set.
        ssroot.AnimationPause(true);
    }

    public void ResumeAnimation() { //mmcで利用
        ssroot.AnimationPause(false);
    }
}
