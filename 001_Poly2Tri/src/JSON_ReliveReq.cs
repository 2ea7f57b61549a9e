/// <summary>
/// Request body with a session id and the gem amount to consume, serialized by LitJson.
/// </summary>
public class JSON_ReliveReq
{
    public string sessionid;
    public int consumeGem;
    public JSON_ReliveReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
