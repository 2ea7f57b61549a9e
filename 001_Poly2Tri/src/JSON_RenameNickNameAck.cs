/// <summary>
/// Reply carrying the resulting nickname, JSON-mappable by LitJson.
/// </summary>
public class JSON_RenameNickNameAck
{
	public string nickname;
	public JSON_RenameNickNameAck()	{}
	public string ToJson()
	{
		return LitJson.JsonMapper.ToJson(this);
	}
}
