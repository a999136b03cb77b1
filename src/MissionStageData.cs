/// <summary>
/// ステージで使用するデータ
/// </summary>
public class MissionStageData
{
    private int _missionId;     // ミッションID
    private int _orderId;       // 順番
    /// <summary>
    /// This is stored as an int, not a bool, and the setter accepts any value.
    /// </summary>
    private int _nDirect;       // 斜め配置かどうか
    /// <summary>
    /// Unlike the int ids, this is a float. Every property here is a plain pass-through with no
    /// range check.
    /// </summary>
    private float _cam_height;  // カメラの高さ

    public int missionId
    {
        get { return _missionId; }
        set { _missionId = value; }
    }

    public int orderId
    {
        get { return _orderId; }
        set { _orderId = value; }
    }

    public int nDirect
    {
        get { return _nDirect; }
        set { _nDirect = value; }
    }

    public float cam_height
    {
        get { return _cam_height; }
        set { _cam_height = value; }
    }
}
