/// <summary>
/// Strengthen reply: the item as stored and the player's totals after paying.
/// </summary>
public class JSON_ItemStrengthAck
{
    public JSON_Item item = new JSON_Item();
    public int money;
    public int sunrex;
    public int gem;
    public JSON_ItemStrengthAck() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
