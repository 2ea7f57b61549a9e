/// <summary>
/// Level entry request: the strength it costs, the map and how often it may be entered a day;
/// passLevel records the level as passed without playing it (GM).
/// </summary>
public class JSON_EnterLevelReq
{
    public string sessionid;
    public int heroID;
    public int towerID;
    public int costGold;
    public int costGem;
    public int costStrength;
    public int sweepTime;
    public int mapID;
    public int maxEnterCount;
    public int passLevel;
    public JSON_EnterLevelReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
