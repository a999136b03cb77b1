/// <summary>
/// アイテムの共通データ
/// </summary>
public class CommonItemData
{
    /// <summary>
    /// This is the item's identity. No check here keeps the id unique among items.
    /// </summary>
    private int _itemId;                // アイテムID
    private int _itemType;              // アイテムの種類
    private string _itemName;           // アイテム名
    private int _effectId;              // 効果ID
    /// <summary>
    /// The effect value is a float, while the ids are ints, so it can hold fractional amounts.
    /// </summary>
    private float _effectValue;         // 効果の値
    /// <summary>
    /// The price is unsigned, so it can never be negative. The setter copies the value with no
    /// upper limit.
    /// </summary>
    private uint _price;                // 価格
    private string _explanation;        // 説明
    private string _atlasName;          // アイテムのアトラス名
    /// <summary>
    /// Each property below passes straight through to its field. The string fields stay null until
    /// a caller sets them.
    /// </summary>
    private string _simple;             // 簡易+ -

    public int itemId
    {
        get { return _itemId; }
        set { _itemId = value; }
    }

    public int itemType
    {
        get { return _itemType; }
        set { _itemType = value; }
    }

    public string itemName
    {
        get { return _itemName; }
        set { _itemName = value; }
    }

    public int effectId
    {
        get { return _effectId; }
        set { _effectId = value; }
    }

    public float effectValue
    {
        get { return _effectValue; }
        set { _effectValue = value; }
    }

    public uint price
    {
        get { return _price; }
        set { _price = value; }
    }

    public string explanation
    {
        get { return _explanation; }
        set { _explanation = value; }
    }

    public string atlasName
    {
        get { return _atlasName; }
        set { _atlasName = value; }
    }

    public string simple
    {
        get { return _simple; }
        set { _simple = value; }
    }
}
