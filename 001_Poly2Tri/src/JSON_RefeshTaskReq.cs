/// <summary>
/// Request body with a session id and the money amount to spend, serialized by LitJson.
/// </summary>
public class JSON_RefeshTaskReq
{
    public string sessionid;
    public int useMoney;
    public JSON_RefeshTaskReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
