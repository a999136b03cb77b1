/// <summary>
/// Shared helpers and sound and item numbers.
/// </summary>
public class Common
{
	//minからmax未満の乱数
	public static int getRandomValue(int min, int max) {
		return UnityEngine.Random.Range(min, max);
	}

	//アプリのバージョン名
	public static string GetBundleVersion() {
		return "1.0.0";
	}

	//アイテム種別
	public enum ITEM_TYPE {
		ACTIVE = 1,
		PASSIVE = 2,
	}

	//SE番号 (SoundManager.SE配列)
	public static class SE_TYPE {
		public const int POP_IN = 12;
		public const int POP_OUT = 13;
		public const int PAGE_IN = 12;
		public const int PAGE_MOVE = 14;
	}

	//BGM番号 (SoundManager.BGM配列)
	public static class BGM_TYPE {
		public const int MYPAGE = 0;
	}
}
