/*
 * Sends player lookups, either by nickname or as a throttled list query, and routes both replies
 * to one shared handler that only reports errors. Each request wraps its JSON body under the key
 * "json" in a PostStream and posts it to the matching server URL.
 */
using UnityEngine;

//请求随机数量的用户列表
public class NetQueryPlayerList
{
	public NetQueryPlayerList(){}
    
	public static void QueryPlayerByName(string nickName = "")
	{
        JSON_QueryPlayerByNameReq req = new JSON_QueryPlayerByNameReq();
		req.sessionid = DataMgr.SessionID;
        req.nickName = nickName;

        PostStream writeStream = new PostStream();
        writeStream.BeginWrite(true);
        writeStream.Write("json", req.ToJson());
        writeStream.EndWrite();

        HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.QueryPlayerByName), QueryPlayerListRet);
	}

	public static void QueryPlayerList(GameObject go)
	{
        // Milliseconds since start plus 5000; a query goes through only when more than 5000 exceed
        // the stored value, e.g. stored 8000 (sent at 3 s): at 7.9 s now is 12900 and the gap 4900
        // blocks it, while at 8.1 s the gap 5100 lets it through.
        int now = (int)(Time.time*1000.0f)+5000;
        if (now-DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.LastQueryPlayersTime) <= 5000)
        {
            return;
        }
        DataMgr.PlayerSelf.Prop.Set(PlayerPropType.LastQueryPlayersTime, now);

		JSON_Sessionid req = new JSON_Sessionid();
		req.sessionid = DataMgr.SessionID;

        PostStream writeStream = new PostStream();
        writeStream.BeginWrite(true);
        writeStream.Write("json", req.ToJson());
        writeStream.EndWrite();

        HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.QueryPlayerList), QueryPlayerListRet);
	}

    //------------------------------------------------
	public static void QueryPlayerListRet(bool ok, WWW www, byte[] resultBytes, string httpError)
	{
		string error = string.Empty;
		if(ok)
		{
			string key = string.Empty; //不需要，拿来占位
			string jsonData = string.Empty;

			PostStream readStream = new PostStream();
			readStream.BeginRead(true, resultBytes);
			readStream.ReadString(ref key);
			JSON_XErrorAck query = LitJson.JsonMapper.ToObject<JSON_XErrorAck>(key);
			
			if(query.error == 0)
			{
			}
			else
			{
				error = "查询失败： " + query.msg;
			}

			readStream.EndRead();
		}
		else
		{
			error = "查询失败, 网络错误： " + httpError;
		}

        XUtil.ShowErrorTip(error);
	}
}
