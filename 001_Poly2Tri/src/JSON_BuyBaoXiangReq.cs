/// <summary>
/// Request body for a BaoXiang purchase, filled field by field in NetBuyBaoXiang.BuyBaoXiang and
/// turned into JSON by ToJson, which LitJson builds from the public fields.
/// </summary>
public class JSON_BuyBaoXiangReq
{
    public string sessionid;
    public int baoXiangTypeID;
    public int typeid;              // 物品类型id
    public int experience;          // 物品经验值
    public int needGem;             // 购买所需钻石数

    public int itemType;            // 物品类型chest编号 From EItemType

    public JSON_BuyBaoXiangReq()
    {
    }

    // 把请求报文对象变换为 Json 字符串，准备用HTTP发送
    public string ToJson()
    {
        string strJson = LitJson.JsonMapper.ToJson(this);
        return strJson;
    }
}
