/// <summary>
/// Registration request carrying username, password and nickname, serialized to JSON with LitJson.
/// </summary>
public class JSON_RegisterReq
{
    public string username;
    public string password;
    public string nickName;
    public JSON_RegisterReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
