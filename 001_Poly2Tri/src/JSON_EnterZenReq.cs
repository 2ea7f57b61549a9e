/// <summary>
/// Endless mode entry request: the map and its highest level.
/// </summary>
public class JSON_EnterZenReq
{
    public string sessionid;
    public int mapID;
    public int maxLv;
    public JSON_EnterZenReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
