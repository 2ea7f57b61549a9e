/// <summary>
/// Reply carrying the resulting gem count, JSON-mappable by LitJson.
/// </summary>
public class JSON_ReliveAck
{
    public int gem;
    public JSON_ReliveAck() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
