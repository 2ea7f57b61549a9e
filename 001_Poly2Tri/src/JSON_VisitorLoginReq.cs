/// <summary>
/// Visitor login request holding the device uuid and the client's version constant, serialized
/// through ToJson.
/// </summary>
public class JSON_VisitorLoginReq
{
    public string uuid;
    public int version;

    public JSON_VisitorLoginReq()
    {
    }

    // 把请求报文对象变换为 Json 字符串，准备用HTTP发送
    public string ToJson()
    {
        string strJson = LitJson.JsonMapper.ToJson(this);
        return strJson;
    }
}
