/// <summary>
/// Enums used by the mission scripts as (int)Const.X.Y.
/// </summary>
public class Const
{
	//利き手 (handMode)
	public enum HANDED {
		RIGHT = 1,
		LEFT = 2,
	}

	//SNS種別 (snsType)
	public enum COMMON {
		FACEBOOK = 1,
		TWITTER = 2,
	}

	//背景レイヤー
	public enum BACKLAYER {
		ACT1 = 0,
		ACT2 = 1,
		ACT3 = 2,
	}

	public enum STRINGGET {
		STRINGGETTAG = 0,
	}

	//actItemStatus
	public enum PARTSSKILL {
		CUTOUTWAIT = 2,
	}

	//キャラクターのモーション番号
	public enum MISSIONSS {
		OFFSKILL = 11,
		STEAL = 12,
		CLEAR = 13,
	}

	//ギミック種別 (AppDefine.MS_GIMMICK_* と同じ番号)
	public enum GIMMICK {
		WIND = 1,
		WINDALWAYS = 2,
		WINDRANDOM = 3,
		WARP = 4,
		WARPEXIT = 5,
		MOVEWALL = 6,
		MOVEWALLMULTI = 7,
		ROTATEWALL = 8,
	}

	//ステージID
	public enum GAME {
		STAGE01 = 1,
		STAGE02 = 2,
		STAGE03 = 3,
		STAGE04 = 4,
		STAGE05 = 5,
		STAGE06 = 6,
		STAGE07 = 7,
		STAGE08 = 8,
		STAGE09 = 9,
		STAGE10 = 10,
	}

	//設定アイコンのタグ
	public enum CONFIG {
		BGM = 1,
		SE = 2,
	}

	//キャラクターのコールバック番号
	public enum CHARAMOVESTATUS {
		AIR = 1,
	}

	public enum CHARACTER {
		ID01 = 1,		//通常キャラ
		ACTIVE = 1,		//charaActStatus
	}

	//アクティブアイテム (エフェクトID)
	public enum ACTITEM {
		OFFRUSH = 1,
		CUTOUT = 2,
		PALETTE = 3,
		DUSHBOARD = 4,
		CONNON = 5,
		MINESTEAL = 6,
	}
}
