/// <summary>
/// Request body with a session id and the message id whose strength is claimed, serialized by
/// LitJson.
/// </summary>
public class JSON_ReceiveStrengthReq
{
    public string sessionid = string.Empty;
    public int msgid;
    public JSON_ReceiveStrengthReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
