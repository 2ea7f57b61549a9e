/*
 * Request body with the user name, user id, token and client version number.
 */
using LitJson;


public class JSON_DHLoginReq
{
    public string username;
    public string userid;
    public string token;
    public int version;
    public JSON_DHLoginReq() { }
    public string ToJson()
    {
        string str; str = JsonMapper.ToJson(this); return str;
    }
}
