/// <summary>
/// Strengthen (or unlock, from level 0) an item by addLevel for the given costs.
/// </summary>
public class JSON_ItemStrengthReq
{
    public string sessionid;
    public int itemID;
    public int costGold;
    public int costSunrex;
    public int costGem;
    public int addLevel;
    public JSON_ItemStrengthReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
