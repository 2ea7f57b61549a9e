/*
 * Claims money for a message id. On a zero error code, the local player's money is set to the
 * current total the server returns. Failures from the server or the network become an error tip.
 * The reply holds the error ack string first and the JSON_ReceiveMoneyAck body second.
 */
using UnityEngine;

//接受金币
public class NetReceiveMoney
{
	public NetReceiveMoney(){}

	public static void ReceiveMoney(int msgid)
	{
        JSON_ReceiveMoneyReq req = new JSON_ReceiveMoneyReq();
		req.sessionid = DataMgr.SessionID;
        req.msgid = msgid;

		PostStream writeStream = new PostStream();
		writeStream.BeginWrite(true);
		writeStream.Write("json", req.ToJson());
		writeStream.EndWrite();
		HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.ReceiveHeitiGiveMoney),
								ReceiveMoneyRet);
	}

    //------------------------------------------------
	public static void ReceiveMoneyRet(bool ok, WWW www, byte[] resultBytes, string httpError)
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
				readStream.ReadString(ref jsonData);
				JSON_ReceiveMoneyAck info = LitJson.JsonMapper.ToObject<JSON_ReceiveMoneyAck>(jsonData);
                // The server total replaces local money; addMoney is not applied.
                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.money, info.curMoney);
			}
			else
			{
                error = "接受金币失败： " + Result.msg;
			}

			readStream.EndRead();
		}
		else
		{
			error = "接受金币失败, 网络错误： " + httpError;
		}

        XUtil.ShowErrorTip(error);
	}
}
