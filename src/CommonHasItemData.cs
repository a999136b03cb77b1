/// <summary>
/// ユーザーが所有してるアイテム情報のデータ
/// </summary>
public class CommonHasItemData
{
    private int _itemId;    // アイテムId
    private int _itemType;  // アイテムタイプ
    /// <summary>
    /// The count is stored as given. Its setter accepts any int, including zero or negatives, and
    /// nothing here ties it to the item id or type.
    /// </summary>
    private int _hasCount;  // 所有数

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

    public int hasCount
    {
        get { return _hasCount; }
        set { _hasCount = value; }
    }
}
