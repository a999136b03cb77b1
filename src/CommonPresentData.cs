/// <summary>
/// プレゼント情報
/// </summary>
public class CommonPresentData
{
    /// <summary>
    /// Each property below reads or writes its field directly.
    /// </summary>
    private int _preId;             // プレゼントID
    private int _preType;           // プレゼントの種類
    /// <summary>
    /// The count is a signed int with no check, so the setter accepts zero or negative counts as
    /// given.
    /// </summary>
    private int _getCount;          // 取得数
    /// <summary>
    /// This stays null until a caller assigns a message.
    /// </summary>
    private string _preMsg;         // プレゼントメッセージ

    public int preId
    {
        get { return _preId; }
        set { _preId = value; }
    }

    public int preType
    {
        get { return _preType; }
        set { _preType = value; }
    }

    public int getCount
    {
        get { return _getCount; }
        set { _getCount = value; }
    }

    public string preMsg
    {
        get { return _preMsg; }
        set { _preMsg = value; }
    }
}
