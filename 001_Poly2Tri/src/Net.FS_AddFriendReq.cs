/*
 * Request body for adding a friend, serialized through LitJson by ToJson; nickName defaults to an
 * empty string.
 */
using LitJson;


public class JSON_AddFriendReq
{
    public string sessionid;
    public int friendid;
    public string nickName = string.Empty;
    public JSON_AddFriendReq() {}
    public string ToJson()
    {
        string str; str = JsonMapper.ToJson(this); return str;
    }
}
