/*
 * Request body pairing the session id with the friend id to delete.
 */
using LitJson;


public class JSON_DeleteFriendReq
{
	public string sessionid;
	public int friendid;
	public JSON_DeleteFriendReq(){}
	public string ToJson()
	{
		string str; str = JsonMapper.ToJson(this); return str;
	}
}
