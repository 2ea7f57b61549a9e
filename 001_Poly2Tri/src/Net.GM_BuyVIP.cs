/*
 * Spends gems to buy VIP status and copies the server's gem count, VIP expiration and server time
 * into the local player. BuyVIP stores the optional callback in a static field and posts the gem
 * amount. BuyVIPRet later reads the error JSON and, when the code is zero, the result JSON. The
 * callback receives true on success and false on both server and network errors, and the error tip
 * is shown on every path.
 */
using UnityEngine;
using LitJson;
using System.Security.Cryptography;

public class NetBuyVIP : MonoBehaviour
{

public delegate void NetBuyVIPCallBack(bool ok);

    
	public NetBuyVIP() {}
    /// <summary>
    /// Holds only the latest BuyVIP callback; BuyVIPRet invokes whatever is stored when the reply
    /// arrives.
    /// </summary>
    private static NetBuyVIPCallBack ms_callBack = null;
    public static void BuyVIP(int consumeGem, NetBuyVIPCallBack callback = null)
{
        ms_callBack = callback;

		JSON_BuyVIPReq jsonReq = new JSON_BuyVIPReq();
		jsonReq.sessionid= DataMgr.SessionID;
		jsonReq.consumeGem= consumeGem;
		
		PostStream postStream = new PostStream();
		postStream.BeginWrite(true);
		postStream.Write("json", jsonReq.ToJson());
		postStream.EndWrite();
		HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.BuyVIP),NetBuyVIP.BuyVIPRet);
}

    public static void BuyVIPRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
            string errorStr = string.Empty;
			if (ok)
			{
            string errJson = string.Empty;
            string resultJson = string.Empty;

				PostStream postStreamRead = new PostStream ();
				postStreamRead.BeginRead (true, resultBytes);
				postStreamRead.ReadString (ref errJson);
				JSON_XErrorAck jsonErrAck = JsonMapper.ToObject<JSON_XErrorAck>(errJson);
				if (jsonErrAck.error == 0)
				{
					Debug.Log("购买VIP成功");
					postStreamRead.ReadString (ref resultJson);

				    JSON_BuyVIPAck jsonAck = JsonMapper.ToObject<JSON_BuyVIPAck>(resultJson);
                    // All three values replace the local ones; gems are taken from the reply and
                    // not reduced locally by consumeGem.
                    DataMgr.PlayerSelf.Prop.Set(PlayerPropType.gem, jsonAck.gem);
                    DataMgr.PlayerSelf.Prop.Set(PlayerPropType.vipExpiration, jsonAck.vipExpiration);
                    DataMgr.PlayerSelf.Prop.Set(PlayerPropType.serverTime, jsonAck.serverTime);
                    if (ms_callBack != null) { ms_callBack.Invoke(true); }
                }
                else
                {
                    errorStr = "购买VIP失败： " + jsonErrAck.msg;
                    if (ms_callBack != null) { ms_callBack.Invoke(false); }
                }
				postStreamRead.EndRead();
			}
			else
			{
                errorStr = "购买VIP失败, 网络错误： " + httpError;
                if (ms_callBack != null) { ms_callBack.Invoke(false); }
			}
            
            XUtil.ShowErrorTip(errorStr);
    }

}
