/*
 * Spends gems to revive. The request sends the gem amount; on a zero error code, the handler
 * stores the server's gem total and fires the resurrection task trigger. ResurrectionUI.OnRelive
 * is told the outcome on every path, with ok forced to false when the server reports an error.
 */
using UnityEngine;

//复活
public class NetRelive
{
	public NetRelive(){}

	public static void Relive(int consumeGem)
	{
        JSON_ReliveReq req = new JSON_ReliveReq();
		req.sessionid = DataMgr.SessionID;
        req.consumeGem = consumeGem;

		PostStream writeStream = new PostStream();
		writeStream.BeginWrite(true);
		writeStream.Write("json", req.ToJson());
		writeStream.EndWrite();
		HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.Relive),
								ReliveRet);        
	}
    
	//------------------------------------------------
	public static void ReliveRet(bool ok, WWW www, byte[] resultBytes, string httpError)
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
				Debug.Log("复活成功");
				readStream.ReadString(ref jsonData);
                JSON_ReliveAck info = LitJson.JsonMapper.ToObject<JSON_ReliveAck>(jsonData);
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, info.gem);
                TaskTriggerMgr.TriggerResurrection();
			}
			else
			{
				error = "复活失败： " + Result.msg;
                ok = false;
			}

			readStream.EndRead();
		}
		else
		{
			error = "复活失败, 网络错误： " + httpError;
		}

        Singleton<ResurrectionUI>.Instance.OnRelive(ok);
		// Unlike most handlers here, the tip is skipped when there is no error.
		if(error != string.Empty)
        {
            XUtil.ShowErrorTip(error);
        }
	}
}
