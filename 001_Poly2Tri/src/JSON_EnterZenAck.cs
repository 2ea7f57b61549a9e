/// <summary>
/// Endless mode entry reply: the map entered and the strength left.
/// </summary>
public class JSON_EnterZenAck
{
    public int mapID;
    public int strength;
    public JSON_EnterZenAck() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
