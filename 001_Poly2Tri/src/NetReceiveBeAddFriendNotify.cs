/*
 * Acknowledges a friend-request message to the server by its message id, and shows an error tip
 * when the reply's error code is nonzero or the request fails. PlayerInfoForAddFriend pairs an id
 * with a FriendInfoEx record.
 */
using UnityEngine;

//请求添加好友
public class PlayerInfoForAddFriend
{
    public int id;
    public FriendInfoEx friendInfo = new FriendInfoEx();
}

//接受添加好友消息
public class NetReceiveBeAddFriendNotify
{
	public NetReceiveBeAddFriendNotify(){}
    
    public static void ReceiveBeAddFriendNotify(int msgid)
	{
		JSON_ReceiveBeAddFriendReq req = new JSON_ReceiveBeAddFriendReq();
		req.sessionid = DataMgr.SessionID;
        req.msgid = msgid;

		PostStream writeStream = new PostStream();
		writeStream.BeginWrite(true);
		writeStream.Write("json", req.ToJson());
		writeStream.EndWrite();
		HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.ReceiveBeAddFriendNotify),
		                       ReceiveBeAddFriendNotifyRet);
	}

    //------------------------------------------------
	public static void ReceiveBeAddFriendNotifyRet(bool ok, WWW www, byte[] resultBytes, string httpError)
	{
        string error = string.Empty;
		if(ok)
		{
            //读取消息类型
			string key = string.Empty;

			PostStream readStream = new PostStream();
			readStream.BeginRead(true, resultBytes);
			readStream.ReadString(ref key);

			JSON_XErrorAck Result = LitJson.JsonMapper.ToObject<JSON_XErrorAck>(key);
			if(Result.error != 0)
			{
                error = "接受消息失败： " + Result.msg;
			}
		}
		else
		{
			error = "接受消息失败, 网络错误： " + httpError;
		}

		// Runs on every path; on success the error text is still empty.
		XUtil.ShowErrorTip(error);
	}
}
