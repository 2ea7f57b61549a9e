/*
 * Reply shape for the login; sessionid defaults to empty and allowLogin to 1 when the reply omits
 * them.
 */
using LitJson;


public class JSON_DHLoginAck
{
	public int version;
    public int loginType;
	public string sessionid = string.Empty;
	public int allowLogin = 1;
    public JSON_DHLoginAck() { }
    public string ToJson()
    {
        string str; str = JsonMapper.ToJson(this); return str;
    }
}
