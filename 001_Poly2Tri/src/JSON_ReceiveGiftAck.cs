using System.Collections.Generic;

/// <summary>
/// VIP gift reply: the player's money and gem totals and the items received.
/// </summary>
public class JSON_ReceiveGiftAck
{
    public int money;
    public int gem;
    public List<JSON_Item> items = new List<JSON_Item>();
    public JSON_ReceiveGiftAck() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
