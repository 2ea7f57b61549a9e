/// <summary>
/// Visitor login reply; NetVisitorLogin copies sessionid into DataMgr, compares version with its
/// constant, and stores loginType on the player.
/// </summary>
public class JSON_VisitorLoginAck
{
    public string sessionid = string.Empty; // 会话ID

    public int version;
    public int loginType;   // 登陆类型（0为游客, 1为帐户）

    public int allowLogin = 1;  // 是否允许登陆（1为允许，-1为禁止）

    public JSON_VisitorLoginAck()
    {
    }

    // 把请求报文对象变换为 Json 字符串，准备用HTTP发送
    public string ToJson()
    {
        string strJson = LitJson.JsonMapper.ToJson(this);
        return strJson;
    }
}
