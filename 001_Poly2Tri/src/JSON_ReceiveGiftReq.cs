/*
 * Request body naming the money, gem and reward items to claim, serialized to JSON with LitJson.
 */
using System.Collections.Generic;

public class JSON_ReceiveGiftReq
{
    public string sessionid = string.Empty;
    public int money;
    public int gem;
    public List<RewardItem> items = new List<RewardItem>();
    public JSON_ReceiveGiftReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
