/*
 * Adds up to two wind caution icons under this object when Init runs, one on the left and one on
 * the right, both made by the common factory. Each icon is skipped when its animation number
 * equals MWIND_ANIM_STOP. Each icon that is made gets its animation number and is drawn in the
 * overlay queue.
 */
using UnityEngine;

public class MissionWindModel : MonoBehaviour
{
	//左の気流アイコンアニメ番号
	public int iconAnimLeft;
	//右の気流アイコンアニメ番号
	public int iconAnimRight;

	private CommonFactory cf;

	void Awake()
	{
		cf = GameObject.Find ("CommonFactory").gameObject.GetComponent<CommonFactory>();
	}

	public void Init()
	{
		//左の風アイコンエフェクト生成
		if (iconAnimLeft != AppDefine.MWIND_ANIM_STOP) {
			// Init relies on cf, which Awake fills, so it works right after instantiation.
			GameObject windIconObj = cf.CreateMissionWindIcon (1);
			windIconObj.transform.parent = gameObject.transform;
			windIconObj.transform.localScale = new Vector3 (1, 1, 1);
			windIconObj.transform.localPosition = new Vector3 (AppDefine.MWIND_ICON_LEFT_X, AppDefine.MWIND_ICON_LEFT_Y, 0);
			
			//GimmickWindIconを取得
			GameObject cautionObj = windIconObj.transform.FindChild("GimmickWindIcon/Gimmick_GaleCaution").gameObject;

			// Setting AnimationNo chooses the caution animation; the left and right icons differ
			// only in the factory argument, the position and this number.
			cautionObj.GetComponent<Script_SpriteStudio_PartsRoot> ().AnimationNo = iconAnimLeft;

			//描画順制御
			windIconObj.GetComponent<Script_SpriteStudio_DrawManagerView> ().KindRenderQueueBase = Library_SpriteStudio.DrawManager.KindDrawQueue.OVERLAY;
		}

		//右側の風アイコンエフェクト生成
		if (iconAnimRight != AppDefine.MWIND_ANIM_STOP) {
			GameObject windIconObj = cf.CreateMissionWindIcon (2);
			windIconObj.transform.parent = gameObject.transform;
			windIconObj.transform.localScale = new Vector3 (1, 1, 1);
			windIconObj.transform.localPosition = new Vector3 (AppDefine.MWIND_ICON_RIGHT_X, AppDefine.MWIND_ICON_RIGHT_Y, 0);

			//GimmickWindIconを取得
			GameObject cautionObj = windIconObj.transform.FindChild("GimmickWindIcon/Gimmick_GaleCaution").gameObject;

			cautionObj.GetComponent<Script_SpriteStudio_PartsRoot> ().AnimationNo = iconAnimRight;

			//描画順制御
			windIconObj.GetComponent<Script_SpriteStudio_DrawManagerView> ().KindRenderQueueBase = Library_SpriteStudio.DrawManager.KindDrawQueue.OVERLAY;
		}
	}
}
