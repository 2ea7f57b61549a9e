/// <summary>
/// Account login request; jhm is 1 when password holds an activation code, and version is the
/// client build the server checks.
/// </summary>
public class JSON_LoginReq
{
    public string username;
    public string password;
    public int jhm;
    public int version;
    public JSON_LoginReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
