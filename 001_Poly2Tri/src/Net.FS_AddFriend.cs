/*
 * Sends an add-friend request for the current session and, when the reply arrives, turns it into a
 * Friend stored on the local player. AddFriend serializes a JSON_AddFriendReq into a PostStream
 * field named "json". It posts that to the AddFriend URL with AddFriendRet as the callback.
 * AddFriendRet reads the reply in a fixed order: an error JSON first, then the result JSON only
 * when the error code is 0. Every path ends by passing errorStr to XUtil.ShowErrorTip, which
 * receives an empty string on success.
 */
using UnityEngine;
using LitJson;
using System.Security.Cryptography;

public class NetAddFriend
{
    public NetAddFriend() { }

    /// <summary>
    /// The session id comes from DataMgr.SessionID as it stands at call time, and the login reply
    /// is what sets that value.
    /// </summary>
    public static void AddFriend(int id, string name)
    {
        JSON_AddFriendReq jsonReq = new JSON_AddFriendReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.nickName = name;
        jsonReq.friendid = id;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.AddFriend), NetAddFriend.AddFriendRet);
    }

    public static void AddFriendRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        string errorStr = string.Empty;
        if (ok)
        {
            string errJson = string.Empty;
            string resultJson = string.Empty;

            PostStream postStreamRead = new PostStream();
            postStreamRead.BeginRead(true, resultBytes);
            postStreamRead.ReadString(ref errJson);
            JSON_XErrorAck jsonErrAck = JsonMapper.ToObject<JSON_XErrorAck>(errJson);
            if (jsonErrAck.error == 0)
            {
                Debug.Log("添加好友成功");
                // The result string is read only after a zero error code, and the error branch
                // never reads it.
                postStreamRead.ReadString(ref resultJson);

                JSON_AddFriendAck jsonAck = JsonMapper.ToObject<JSON_AddFriendAck>(resultJson);

                Friend friend = new Friend();
                friend.Prop.Set(FriendPropType.id, jsonAck.friendInfo.id);
                friend.Prop.Set(FriendPropType.nickName, jsonAck.friendInfo.nickName);
                friend.Prop.Set(FriendPropType.herotypeid, jsonAck.friendInfo.heroTypeid);
                friend.Prop.Set(FriendPropType.heroexp, jsonAck.friendInfo.heroExp);
                friend.Prop.Set(FriendPropType.heroassisttypeid, jsonAck.friendInfo.heroAssistTypeid);
                friend.Prop.Set(FriendPropType.heroassistexp, jsonAck.friendInfo.heroAssistExp);
                friend.Prop.Set(FriendPropType.walltypeid, jsonAck.friendInfo.wallTypeid);
                friend.Prop.Set(FriendPropType.wallexp, jsonAck.friendInfo.wallExp);
                friend.Prop.Set(FriendPropType.attackNum, jsonAck.friendInfo.attackNum);
                // giveStrength and combine come from the top level of the ack, not from
                // friendInfo.
                friend.Prop.Set(FriendPropType.giveStrength, jsonAck.giveStrength);
                friend.Prop.Set(FriendPropType.combine, jsonAck.combine);

                DataMgr.PlayerSelf.AddFriend(friend);
            }
            else
            {
                errorStr = "添加好友失败： " + jsonErrAck.msg;
            }
            postStreamRead.EndRead();
        }
        else
        {
            errorStr = "添加好友失败, 网络错误： " + httpError;
        }

        XUtil.ShowErrorTip(errorStr);
    }
}
