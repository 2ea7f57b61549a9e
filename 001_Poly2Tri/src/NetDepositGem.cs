/*
 * Sends a gem deposit request and applies the server's reply to the local player. DepositGem
 * writes the session id and amount as one JSON string into a PostStream. DepositGemRet reads the
 * reply back as strings, an error ack first and the deposit result second. It then updates
 * depositGem and gem and reports through the stored callback.
 */
#region 充值钻石
public class NetDepositGem
{
    public delegate void NetDepositGemCallBack(bool ok);

    /// <summary>
    /// A single slot serves all calls. If DepositGem is called again before the first reply
    /// arrives, the callback is replaced, and the first reply then reports to the second caller.
    /// </summary>
    static NetDepositGemCallBack ms_callBack = null;

	public static void DepositGem(int depositGem, NetDepositGemCallBack callback = null)
	{
        ms_callBack = callback;
        JSON_DepositGemReq req = new JSON_DepositGemReq();
        req.sessionid = DataMgr.SessionID;
        req.depositGem = depositGem;

        PostStream ps = new PostStream();
        ps.BeginWrite(true);
        ps.Write("json", req.ToJson());
        ps.EndWrite();

		HttpReqMgr.PostRequest(ps, HttpReqMgr.GetSvrUrl(SvrURL.DepositGem), DepositGemRet);
	}

	public static void DepositGemRet(bool ok, UnityEngine.WWW www, byte[] resultBytes, string httpError)
	{
        string errmsg = string.Empty;

		if (ok)
		{
            string jsonStr = string.Empty;
            string outJsonStr = string.Empty;

            PostStream ps = new PostStream();
            ps.BeginRead(true, resultBytes);
            ps.ReadString(ref jsonStr);
            JSON_XErrorAck jack = LitJson.JsonMapper.ToObject<JSON_XErrorAck>(jsonStr);
            if (jack.error == 0)
            {
                UnityEngine.Debug.Log("充值钻石成功");
                // The second string is read only when the ack has error 0, so the result JSON
                // follows the ack in the same body.
                ps.ReadString(ref outJsonStr);
                JSON_DepositGemAck ack = LitJson.JsonMapper.ToObject<JSON_DepositGemAck>(outJsonStr);
                
                // Both values are overwritten with the server's totals rather than added to.
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.depositGem, ack.depositGem);
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, ack.curGem);

                if (ms_callBack != null)
                {
                    ms_callBack(true);
                }
            }
            else
            {
                errmsg = "充值钻石失败： " + jack.msg;

                if (ms_callBack != null)
                {
                    ms_callBack(false);
                }
            }
            ps.EndRead();
		}
		else
		{
            errmsg = "充值钻石失败, 网络错误： " + httpError;
            
            if (ms_callBack != null)
            {
                ms_callBack(false);
            }
		}

        // Runs on every path; on success errmsg is still empty.
        XUtil.ShowErrorTip(errmsg);
        
	}
}
public class JSON_DepositGemReq
{
	public string sessionid;
	public int depositGem;
	
	public JSON_DepositGemReq()
	{
    }
	
	public string ToJson()
	{
        return LitJson.JsonMapper.ToJson(this);
	}
}

public class JSON_DepositGemAck
{
	public int depositGem;
    public int curGem = 0;

    public JSON_DepositGemAck()
	{
	}
	
	public string ToJson()
	{
        return LitJson.JsonMapper.ToJson(this);
	}
}

#endregion
