/// <summary>
/// Reply with the amount of money added and the current money total, JSON-mappable by LitJson.
/// </summary>
public class JSON_ReceiveMoneyAck
{
    public int addMoney;
    public int curMoney;
    public JSON_ReceiveMoneyAck() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
