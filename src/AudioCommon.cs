/// <summary>
/// SE numbers (SoundManager.SE array).
/// </summary>
public static class AudioCommon
{
	public const int SE_TOUCH = 2;			//閉じるボタン
	public const int SE_MISSION_CLOSE = 13;	//閉じる
}
