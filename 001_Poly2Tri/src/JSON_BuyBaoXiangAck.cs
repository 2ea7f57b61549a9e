/// <summary>
/// Reply to a BaoXiang purchase, read with LitJson in NetBuyBaoXiang; baoxiang and item start as
/// empty objects, never null.
/// </summary>
public class JSON_BuyBaoXiangAck
{
    public int gem;
    public JSON_BaoXiangInfo baoxiang = new JSON_BaoXiangInfo();
    public JSON_Item item = new JSON_Item();
    
    public JSON_BuyBaoXiangAck()
    {
    }

    // 把请求报文对象变换为 Json 字符串，准备用HTTP发送
    public string ToJson()
    {
        string strJson = LitJson.JsonMapper.ToJson(this);
        return strJson;
    }
}
