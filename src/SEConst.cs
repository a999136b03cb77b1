/// <summary>
/// SE numbers (SoundManager.SE array).
/// </summary>
public static class SEConst
{
	public const int SEDEF_COM_DECIDE1 = 1;		//タップ
	public const int SEDEF_MY_SCENEBACK1 = 13;	//閉じる
}
