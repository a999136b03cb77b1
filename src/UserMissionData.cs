/// <summary>
/// ユーザーデータ構造体
/// </summary>
public class UserMissionData
{
    private int _missionId;                 // ミッションID
    /// <summary>
    /// The two flags are set separately. Nothing here keeps clearFlg and playFlg consistent with
    /// each other.
    /// </summary>
    private bool _clearFlg;                 // クリアしたかどうか
    private bool _playFlg;                  // プレイしたかどうか
    /// <summary>
    /// The count is a signed int with no check, so the setter accepts negative counts as given.
    /// </summary>
    private int _medalCount;                // メダル獲得数

    public int missionId
    {
        get { return _missionId; }
        set { _missionId = value; }
    }

    public bool clearFlg
    {
        get { return _clearFlg; }
        set { _clearFlg = value; }
    }

    public bool playFlg
    {
        get { return _playFlg; }
        set { _playFlg = value; }
    }

    public int medalCount
    {
        get { return _medalCount; }
        set { _medalCount = value; }
    }
}
