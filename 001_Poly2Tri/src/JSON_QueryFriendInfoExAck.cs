using System.Collections.Generic;

/// <summary>
/// Reply to the friends' details query: one entry per friend.
/// </summary>
public class JSON_QueryFriendInfoExAck
{
    public List<FriendInfoEx> friends = new List<FriendInfoEx>();
    public JSON_QueryFriendInfoExAck() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
