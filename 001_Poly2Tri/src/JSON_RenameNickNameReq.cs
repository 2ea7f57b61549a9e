/// <summary>
/// Request body with a session id and the new nickname, serialized by LitJson.
/// </summary>
public class JSON_RenameNickNameReq
{
    public string sessionid;
	public string nickname;
	public JSON_RenameNickNameReq()	{}
	public string ToJson()
	{
		return LitJson.JsonMapper.ToJson(this);
	}
}
