/*
 * Request body naming the item id and its numeric category for the session.
 */
using LitJson;


public class JSON_ConsumeItemReq
{
	public string sessionid;
	public int itemid;
	public int itemType;
	public JSON_ConsumeItemReq(){}
	public string ToJson()
	{
		string str; str = JsonMapper.ToJson(this); return str;
	}
}
