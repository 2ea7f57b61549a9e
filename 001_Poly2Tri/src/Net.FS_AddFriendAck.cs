/*
 * Reply shape for adding a friend; friendInfo starts non-null, so a reply that lacks it still maps
 * to a default object.
 */
using LitJson;


public class JSON_AddFriendAck
{
    public int giveStrength;
    public int combine;
    public FriendInfoEx friendInfo = new FriendInfoEx();
    public JSON_AddFriendAck() { }
    public string ToJson()
    {
        string str; str = JsonMapper.ToJson(this); return str;
    }
}
