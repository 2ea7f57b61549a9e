/*
 * Requests extended info for the player's friends using only the session id, then stores each
 * returned FriendInfoEx on the local player under its id. The reply carries an error record and
 * then, when the code is 0, the friend list. Failures from the server or the network are passed to
 * XUtil.ShowErrorTip.
 */
using UnityEngine;
using LitJson;

public class NetQueryFriendInfoEx
{
	/// <summary>
	/// 查询好友信息
	/// </summary>
    public static void QueryFriendInfoEx()
	{
		JSON_Sessionid jsonSendInfo = new JSON_Sessionid();
		jsonSendInfo.sessionid = DataMgr.SessionID;
		
		PostStream postData = new PostStream();
		postData.BeginWrite(true);
		postData.Write("json", jsonSendInfo.ToJson());
		postData.EndWrite();
		
		HttpReqMgr.PostRequest(postData, HttpReqMgr.GetSvrUrl(SvrURL.QueryFriendInfoEx), QueryFriendInfoExRet);
	}
	
	/// <summary>
	/// 查询好友信息 返回
	/// </summary>
	public static void QueryFriendInfoExRet(bool ok, WWW www, byte[] resultBytes, string httpError)
	{
		string errorString = string.Empty;
		
		if (ok) 
		{
			string stringBuffer = string.Empty;
			string jsonString = string.Empty;
			
			PostStream resultStream = new PostStream();
			resultStream.BeginRead(true, resultBytes);
			resultStream.ReadString(ref stringBuffer);
			
			JSON_XErrorAck jsonError = JsonMapper.ToObject<JSON_XErrorAck>(stringBuffer);
			
			if(jsonError.error == 0)
			{
				Debug.Log("查询好友装备信息成功");
				
				resultStream.ReadString(ref jsonString);
				// The friend list is read as the second string and only after a zero error code,
				// the same two-part layout the other handlers use.
				JSON_QueryFriendInfoExAck jsonFriendList = JsonMapper.ToObject<JSON_QueryFriendInfoExAck>(jsonString);

				foreach(FriendInfoEx friend in jsonFriendList.friends)
				{
					// Each friend's own id is the key handed to SetFriendInfoEx, along with the
					// whole deserialized record.
					DataMgr.PlayerSelf.SetFriendInfoEx(friend.id, friend);
				}
			}
			else
			{
				errorString = "查询好友装备信息失败： " + jsonError.msg;
			}
			
			resultStream.EndRead();
		}
		else
		{
			errorString = "查询好友装备信息失败, 网络错误： " + httpError;
		}
		
		// This is also called on success, when errorString is still empty.
		XUtil.ShowErrorTip(errorString);
	}
}
