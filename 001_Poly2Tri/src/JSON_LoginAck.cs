/// <summary>
/// Login reply: the session for every later request.
/// </summary>
public class JSON_LoginAck
{
    public string sessionid = string.Empty;
    public int version;
    public int loginType;
    public JSON_LoginAck() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
