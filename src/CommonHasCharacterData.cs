/// <summary>
/// ユーザーの持つキャラクターのデータ
/// </summary>
public class CommonHasCharacterData
{
    /// <summary>
    /// Plain holder: both properties read and write their backing fields directly, with no checks.
    /// </summary>
    private int _heroId;    // ヒーローID
    private bool _active;   // アクティブ状態か

    public int heroId
    {
        get { return _heroId; }
        set { _heroId = value; }
    }

    public bool active
    {
        get { return _active; }
        set { _active = value; }
    }
}
