/*
 * Asks the server to add money for the current session's player. When the reply carries error 0,
 * the local money is overwritten with totalMoney from the result JSON that follows the ack.
 * Request and reply use the same PostStream string layout as the gem deposit call, and there is no
 * caller callback.
 */
#region GM添加金钱
public class NetGMAddMoney
{
    public static void GMAddMoney(int addMoney)
    {
        JSON_AddMoneyReq req = new JSON_AddMoneyReq();
        req.sessionid = DataMgr.SessionID;
        req.addMoney = addMoney;

        PostStream ps = new PostStream();
        ps.BeginWrite(true);
        ps.Write("json", req.ToJson());
        ps.EndWrite();

        HttpReqMgr.PostRequest(ps, HttpReqMgr.GetSvrUrl(SvrURL.GMAddMoney), AddMoneyRet);
	}

    public static void AddMoneyRet(bool ok, UnityEngine.WWW www, byte[] resultBytes, string httpError)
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
                UnityEngine.Debug.Log("获得金币成功");
                ps.ReadString(ref outJsonStr);
                JSON_AddMoneyAck ack = LitJson.JsonMapper.ToObject<JSON_AddMoneyAck>(outJsonStr);
                // The server's total replaces the local value instead of adding addMoney to it.
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.money, ack.totalMoney);
            }
            else
            {
                errmsg = "获得金币失败： " + jack.msg;
            }
            ps.EndRead();
        }
        else
        {
            errmsg = "获得金币失败, 网络错误： " + httpError;
        }

        // Runs on success too, with errmsg still empty.
        XUtil.ShowErrorTip(errmsg);
    }
}
public class JSON_AddMoneyReq
{
	public string sessionid;
	public int addMoney;
	
	public JSON_AddMoneyReq()
	{
    }
	
	public string ToJson()
	{
        return LitJson.JsonMapper.ToJson(this);
	}
}
#endregion
