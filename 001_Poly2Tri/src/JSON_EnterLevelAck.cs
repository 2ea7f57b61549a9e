/// <summary>
/// Level entry reply: the strength left and the level's record after the entry.
/// </summary>
public class JSON_EnterLevelAck
{
    public int strength;
    public LevelInfoForEnterGame level = new LevelInfoForEnterGame();
    public JSON_EnterLevelAck() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
