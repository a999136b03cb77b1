/// <summary>
/// Constants shared by the mission scripts.
/// </summary>
public static class AppDefine
{
	//ミッションの状態 (missionStatus)
	public const int MSTAT_WAIT_CATAPULT_BOOST = 0;		//発射待ち
	public const int MSTAT_UPPER_BOOST_BALLOON = 2;		//飛行中
	public const int MSTAT_RESULT = 3;					//クリア後

	//アイテム効果の状態リセット (actItemStatus / pasItemStatus)
	public const int ITEM_EFFECT_01_TEMPORARY_RESET = 0;

	//SpriteStudioのループ回数
	public const int ANIME_LOOP_INFINITE = -1;			//無限ループ
	public const int ANIME_LOOP_ONCE = 0;				//1回再生

	//キャラクターのモーション番号
	public const int MCHARA_ANIME_BOOST_NO_FUEL = 1;			//燃料切れのブースト
	public const int MCHARA_ANIME_BASE_BOOST = 4;		//ブースト
	public const int MCHARA_ANIME_BOOST_END = 5;		//ブースト終了
	//キャラクターのコールバック番号
	public const int MCHARA_ANIME_CB_BOOST_LOOP = 4;	//モーション4をループ
	public const int MCHARA_ANIME_CB_BOOST_END = 5;		//モーション6へ

	//救助キャラID
	public const int RESCUER_ID_SENBAN_TOSHI = 1;
	public const int RESCUER_ID_OOKAMI_NENE = 2;
	public const int RESCUER_ID_FENRIR = 3;

	//ギミック種別 (Const.GIMMICK と同じ番号)
	public const int MS_GIMMICK_UP_AIR_CURRENT = (int)Const.GIMMICK.WIND;
	/// <summary>
	/// Each value is copied from Const.GIMMICK at compile time, so renumbering that enum renumbers
	/// these too. The pairing is by number, not by name: DOWN_AIR_CURRENT is WINDALWAYS, 2, and
	/// TYPE_DESTROY further down is WARPEXIT, 5.
	/// </summary>
	public const int MS_GIMMICK_DOWN_AIR_CURRENT = (int)Const.GIMMICK.WINDALWAYS;
	public const int MS_GIMMICK_RANDOM_AIR_CURRENT = (int)Const.GIMMICK.WINDRANDOM;
	public const int MS_GIMMICK_TYPE_WARP = (int)Const.GIMMICK.WARP;
	public const int MS_GIMMICK_TYPE_MOVE = (int)Const.GIMMICK.MOVEWALL;
	public const int MS_GIMMICK_TYPE_ROTATE = (int)Const.GIMMICK.ROTATEWALL;
	public const int MS_GIMMICK_TYPE_DESTROY = (int)Const.GIMMICK.WARPEXIT;
	public const int MS_GIMMICK_TYPE_HIT_MOVE = (int)Const.GIMMICK.MOVEWALLMULTI;

	//気流の向き (GimmickAirDirectのタグ)
	public const int MS_AIR_CURRENT_DIRECT_VALUE_UP = 1;
	public const int MS_AIR_CURRENT_DIRECT_VALUE_LEFT = 2;
	public const int MS_AIR_CURRENT_DIRECT_VALUE_RIGHT = 3;
	public const int MS_AIR_CURRENT_DIRECT_VALUE_DOWN = 4;

	//ギミックのコールバック番号 (0は何もしない)
	public const int MGI_ANIME_CB_NO_UP_GIMMICK = 1;
	/// <summary>
	/// Callback numbers 1 to 8 are all distinct, unlike the icon numbers below, so one number picks
	/// exactly one callback.
	/// </summary>
	public const int MGI_ANIME_CB_NO_UP_GIMMICK_ADD = 2;
	public const int MGI_ANIME_CB_NO_WARP = 3;
	public const int MGI_ANIME_CB_NO_DESTROY_END = 4;
	public const int MGI_PAT_CB_FOR_DESTROY = 5;
	//後に何も続かないコールバック番号
	public const int MGI_PAT_CB_FOR_WARP = 6;
	public const int MGI_ANIME_CB_NO_EFFECT_END = 7;
	public const int MGI_PAT_CB_FOR_DESTROY_POINTED = 8;

	//ギミックアイコンのアニメ番号 (横向きは+3)
	public const int MGI_WIND_ICON_ANIME_UP = 0;
	/// <summary>
	/// Numbers repeat across icon kinds, so a number alone does not tell the kind. DOWN and DESTROY
	/// are both 1, and NONE, WARP and DESTROY_END are all 2. With the +3 for sideways icons, a
	/// sideways UP icon is 0 + 3 = 3.
	/// </summary>
	public const int MGI_WIND_ICON_ANIME_DOWN = 1;
	public const int MGI_WIND_ICON_ANIME_NONE = 2;
	public const int MGI_WIND_ICON_ANIME_WARP = 2;
	public const int MGI_WIND_ICON_ANIME_DESTROY = 1;
	public const int MGI_WIND_ICON_ANIME_DESTROY_END = 2;

	//風アイコン
	public const int MWIND_ANIM_STOP = -1;				//アイコン無し
	/// <summary>
	/// The left and right wind icons mirror each other about x = 0 at the same height, 250 to
	/// either side and 500 apart. Changing one side alone breaks that mirror.
	/// </summary>
	public const int MWIND_ICON_LEFT_X = -250;
	public const int MWIND_ICON_LEFT_Y = 0;
	public const int MWIND_ICON_RIGHT_X = 250;
	public const int MWIND_ICON_RIGHT_Y = 0;

	//ステージの向き切り替え (n_direct)
	public const int MSTAGE_LINE_CHANGE_DIRECTION_04 = 4;
	public const int MSTAGE_LINE_CHANGE_DIRECTION_H = 5;
	public const int MSTAGE_LINE_CHANGE_DIRECTION_T = 6;
	/// <summary>
	/// The H and T switch lines share y = 640, but they are separate constants, so one can move
	/// without the other.
	/// </summary>
	public const int MSTAGE_LINE_CHANGE_DIRECTION_H_Y = 640;
	public const int MSTAGE_LINE_CHANGE_DIRECTION_T_Y = 640;

	//通り抜けられる壁のタグ
	public const string ALLOW_WALL_TAG = "AllowWall";

	//画面外のY座標
	public const int OUTSIDE_Y_PIXEL_POS = 960;
}
