/*
 * Request body carrying the session id and the gems to spend.
 */
using LitJson;


public class JSON_BuyVIPReq
{
	public string sessionid;
	public int consumeGem;
	public JSON_BuyVIPReq(){}
	public string ToJson()
	{
		string str; str = JsonMapper.ToJson(this); return str;
	}
}
