/// <summary>
/// Reply with the money spent and the resulting money total, JSON-mappable by LitJson.
/// </summary>
public class JSON_RefeshTaskAck
{
    public int useMoney;
    public int totalMoney;
    public JSON_RefeshTaskAck() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
