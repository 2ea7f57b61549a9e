/// <summary>
/// Request body with a session id and the message id whose money is claimed, serialized by LitJson.
/// </summary>
public class JSON_ReceiveMoneyReq
{
    public string sessionid = string.Empty;
    public int msgid;
    public JSON_ReceiveMoneyReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
