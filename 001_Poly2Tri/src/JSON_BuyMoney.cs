/// <summary>
/// Request and reply bodies for buying money with gems: NetBuyMoney fills the request, sends its
/// ToJson output, then reads the reply with LitJson.
/// </summary>
public class JSON_BuyMoneyReq
{
    public string sessionid;
    public int addMoney;
    public int needGem;
    public int typeid;
    public int maxNumber;

    public JSON_BuyMoneyReq()
    {
    }

    // 把请求报文对象变换为 Json 字符串，准备用HTTP发送
    public string ToJson()
    {
        string strJson = LitJson.JsonMapper.ToJson(this);
        return strJson;
    }
}

/// <summary>
/// Reply values are written straight onto the player: money and gem overwrite properties, while
/// typeid and number go to AddItemTrade.
/// </summary>
public class JSON_BuyMoneyAck
{
    public int money;
    public int gem;
    public int typeid;
    public int number;

    public JSON_BuyMoneyAck()
    {
    }

    // 把请求报文对象变换为 Json 字符串，准备用HTTP发送
    public string ToJson()
    {
        string strJson = LitJson.JsonMapper.ToJson(this);
        return strJson;
    }
}
