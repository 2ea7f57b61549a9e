/// <summary>
/// Reply with the strength added and the current strength total, JSON-mappable by LitJson.
/// </summary>
public class JSON_ReceiveStrengthAck
{
    public int addStrength;
    public int curStrength;
    public JSON_ReceiveStrengthAck() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
