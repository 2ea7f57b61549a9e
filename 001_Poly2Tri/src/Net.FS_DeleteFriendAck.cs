/*
 * Reply shape naming the friend id the server removed, which DeleteFriendRet reads.
 */
using LitJson;


public class JSON_DeleteFriendAck
{
	public int friendid;
	public JSON_DeleteFriendAck(){}
	public string ToJson()
	{
		string str; str = JsonMapper.ToJson(this); return str;
	}
}
