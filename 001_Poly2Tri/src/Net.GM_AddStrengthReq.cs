/*
 * Request body carrying the session id and the strength amount to add.
 */
using LitJson;


public class JSON_AddStrengthReq
{
	public string sessionid;
	public int addStrength;
	public JSON_AddStrengthReq(){}
	public string ToJson()
	{
		string str; str = JsonMapper.ToJson(this); return str;
	}
}
