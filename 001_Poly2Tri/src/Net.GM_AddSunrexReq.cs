/*
 * Request body carrying the session id and the sunrex amount to add.
 */
using LitJson;


public class JSON_AddSunrexReq
{
	public string sessionid;
	public int addSunrex;
	public JSON_AddSunrexReq(){}
	public string ToJson()
	{
		string str; str = JsonMapper.ToJson(this); return str;
	}
}
