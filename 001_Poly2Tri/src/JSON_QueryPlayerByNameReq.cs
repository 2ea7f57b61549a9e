/// <summary>
/// Request body for looking up players by nickname, serialized to JSON with LitJson.
/// </summary>
public class JSON_QueryPlayerByNameReq
{
	public string sessionid;
    public string nickName = string.Empty;
    public JSON_QueryPlayerByNameReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
