/*
 * Asks the server to remove a friend and, once it confirms, deletes that friend from the local
 * player and reports the outcome. DeleteFriend stores the callback in a static field and posts the
 * friend id. DeleteFriendRet reads the error JSON, then reads the result JSON when the code is
 * zero. The callback receives true on success and false on server or network errors, and the error
 * tip is shown on every path.
 */
using UnityEngine;
using LitJson;
using System.Security.Cryptography;

public class NetDeleteFriend
{
    public delegate void NetDeleteFriendCallBack(bool ok);
    
    public NetDeleteFriend() { }
    /// <summary>
    /// Holds only the latest callback; DeleteFriendRet invokes whatever is stored when the reply
    /// arrives.
    /// </summary>
    private static NetDeleteFriendCallBack ms_callBack = null;
    public static void DeleteFriend(int friendid, NetDeleteFriendCallBack callback)
    {
        ms_callBack = callback;

        JSON_DeleteFriendReq jsonReq = new JSON_DeleteFriendReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.friendid = friendid;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.DeleteFriend), NetDeleteFriend.DeleteFriendRet);
    }

    public static void DeleteFriendRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        string errorStr = string.Empty;
        if (ok)
        {
            string errJson = string.Empty;

            PostStream postStreamRead = new PostStream();
            postStreamRead.BeginRead(true, resultBytes);
            postStreamRead.ReadString(ref errJson);
            JSON_XErrorAck jsonErrAck = JsonMapper.ToObject<JSON_XErrorAck>(errJson);
            if (jsonErrAck.error == 0)
            {
                Debug.Log("删除好友成功");
                string resultJson = string.Empty;
                postStreamRead.ReadString(ref resultJson);

                JSON_DeleteFriendAck jsonAck = JsonMapper.ToObject<JSON_DeleteFriendAck>(resultJson);
                // This removes the id the server returns in the reply, not the id passed to
                // DeleteFriend.
                DataMgr.PlayerSelf.DelFriend(jsonAck.friendid);
                if (ms_callBack != null) { ms_callBack.Invoke(true); }
            }
            else
            {
                errorStr = "删除好友失败： " + jsonErrAck.msg;
                if (ms_callBack != null) { ms_callBack.Invoke(false); }
            }
            postStreamRead.EndRead();
        }
        else
        {
            errorStr = "删除好友失败, 网络错误： " + httpError;
            if (ms_callBack != null) { ms_callBack.Invoke(false); }
        }

        XUtil.ShowErrorTip(errorStr);
    }
}
