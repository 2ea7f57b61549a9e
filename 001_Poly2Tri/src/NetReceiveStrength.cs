/*
 * Claims strength for a message id. The reply's first string is an error ack; when its code is
 * zero, a second string carries the new strength total, which overwrites the local player's
 * strength. Server or network failures are shown as an error tip.
 */
using UnityEngine;

//领取体力
public class NetReceiveStrength
{
	public NetReceiveStrength(){}

	public static void ReceiveStrength(int msgid)
	{
        JSON_ReceiveStrengthReq req = new JSON_ReceiveStrengthReq();
		req.sessionid = DataMgr.SessionID;
        req.msgid = msgid;

		PostStream writeStream = new PostStream();
		writeStream.BeginWrite(true);
		writeStream.Write("json", req.ToJson());
		writeStream.EndWrite();
		HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.ReceiveFriendGiveStrength),
								ReceiveStrengthRet);
	}
    
	//------------------------------------------------
	public static void ReceiveStrengthRet(bool ok, WWW www, byte[] resultBytes, string httpError)
	{
		string error = string.Empty;
		if(ok)
		{
			string key = string.Empty;
			string jsonData = string.Empty;

			PostStream readStream = new PostStream();
			readStream.BeginRead(true, resultBytes);
			readStream.ReadString(ref key);

			JSON_XErrorAck Result = LitJson.JsonMapper.ToObject<JSON_XErrorAck>(key);
			if(Result.error == 0)
			{
				Debug.Log("接受体力成功");
				readStream.ReadString(ref jsonData);
				JSON_ReceiveStrengthAck info = LitJson.JsonMapper.ToObject<JSON_ReceiveStrengthAck>(jsonData);
                // curStrength replaces the stored value; addStrength is not used here.
                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.strength, info.curStrength);
			}
			else
			{
				error = "接受体力失败： " + Result.msg;
			}

			readStream.EndRead();
		}
		else
		{
			error = "接受体力失败, 网络错误： " + httpError;
		}

		// Called on every path with the possibly empty message.
		XUtil.ShowErrorTip(error);
	}
}
