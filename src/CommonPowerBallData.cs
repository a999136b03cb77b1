/// <summary>
/// パワーボール情報のデータ
/// </summary>
public class CommonPowerBallData
{
    private int _shopId;                // ショップID
    /// <summary>
    /// Both amounts are unsigned, so neither the price nor the ball count can be negative. The
    /// setters store values unchanged.
    /// </summary>
    private uint _yen;                 // 必要金額
    private uint _powerball;           // パワーボール数
    /// <summary>
    /// This stays null until set. No property here checks or formats it.
    /// </summary>
    private string _productId;          // 商品ID

    public int shopId
    {
        get { return _shopId; }
        set { _shopId = value; }
    }

    public uint yen
    {
        get { return _yen; }
        set { _yen = value; }
    }

    public uint powerball
    {
        get { return _powerball; }
        set { _powerball = value; }
    }

    public string productId
    {
        get { return _productId; }
        set { _productId = value; }
    }
}
