/*
 * Holds the settings for one mission: its stage and mission ids, its name, its layer and atlas
 * names, and a list of gimmick type numbers. Each is exposed through a plain get/set property.
 */
using System.Collections.Generic;

/// <summary>
/// ミッション共通データ
/// </summary>
public class CommonMissionData
{
    private int _stageId;                   // ステージID
    private int _missionId;                 // ミッションID
    private string _mName;                  // ミッション名
    /// <summary>
    /// The list starts empty, so callers can add to it right away. The setter swaps in the caller's
    /// list, which may be null.
    /// </summary>
    private List<int> _gimmickType = new List<int>();   // ギミックタイプ
    private string _layerName;              // レイヤー名
    private string _atlasName;              // 使用アトラス名

    public int stageId
    {
        get { return _stageId; }
        set { _stageId = value; }
    }

    public int missionId
    {
        get { return _missionId; }
        set { _missionId = value; }
    }

    public string mName
    {
        get { return _mName; }
        set { _mName = value; }
    }

    public List<int> gimmickType
    {
        get { return _gimmickType; }
        set { _gimmickType = value; }
    }

    public string layerName
    {
        get { return _layerName; }
        set { _layerName = value; }
    }

    public string atlasName
    {
        get { return _atlasName; }
        set { _atlasName = value; }
    }
}
