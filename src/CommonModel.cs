/*
 * A lazily created singleton whose one helper returns the angle in degrees of the line from the
 * first point to the second.
 */
using UnityEngine;

public class CommonModel {
	private static CommonModel mInstance;
	private CommonModel() {
	}
	// シングルトンインスタンスの参照用プロパティ
	public static CommonModel Instance {
		get {
			if (mInstance == null) {
				// シングルトンのインスタンスにnullが渡されていた場合に
				// CommonModel（このクラス）のインスタンスを生成
				mInstance = new CommonModel ();
			}
			return mInstance;
		}
	}
	public float GetRotation(float p1x, float p1y, float p2x, float p2y)
	{
		float x = p2x - p1x;
		float y = p2y - p1y;
		// Atan2 measures from the positive x axis, so (0,0) to (0,1) gives 90 and (0,0) to (-1,0)
		// gives 180.
		float rad = Mathf.Atan2(y, x);

		return rad * Mathf.Rad2Deg;
	}
}
