/// <summary>
/// Request body carrying a session id and a message id, serialized to JSON by LitJson.
/// </summary>
public class JSON_ReceiveBeAddFriendReq
{
    public string sessionid = string.Empty;
    public int msgid;
    public JSON_ReceiveBeAddFriendReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
