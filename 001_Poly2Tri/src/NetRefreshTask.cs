/*
 * Spends money to refresh tasks. RefreshTask posts the amount to use. On a zero error code,
 * RefreshTaskRet stores the server's money total and then invokes the static RefreshFinishFunc
 * hook if one is set. A nonzero error is shown as a not-enough-money tip with the server message
 * appended, and a network failure as a network error.
 */
using UnityEngine;

//重置任务
public class NetRefreshTask
{
    public delegate void RefreshFinishFuncDelegate();
    /// <summary>
    /// Public hook set by callers; it persists between calls and fires only after a successful
    /// reply, never on failure.
    /// </summary>
    public static RefreshFinishFuncDelegate RefreshFinishFunc = null;
    //--------------------------------------
	public NetRefreshTask(){}
    
    public static void RefreshTask(int addMoney)
	{
        JSON_RefeshTaskReq req = new JSON_RefeshTaskReq();
		req.sessionid = DataMgr.SessionID;
        req.useMoney = addMoney;

		PostStream writeStream = new PostStream();
		writeStream.BeginWrite(true);
		writeStream.Write("json", req.ToJson());
		writeStream.EndWrite();
		HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.RefreshTask),
		                       RefreshTaskRet);
	}

    //------------------------------------------------
	public static void RefreshTaskRet(bool ok, WWW www, byte[] resultBytes, string httpError)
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
                Debug.Log("扣除金币成功");
				readStream.ReadString(ref jsonData);
				JSON_RefeshTaskAck info = LitJson.JsonMapper.ToObject<JSON_RefeshTaskAck>(jsonData);
                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.money, info.totalMoney);
                if(RefreshFinishFunc != null)
                    RefreshFinishFunc();
			}
			else
			{
                error = "扣除金币失败：金币不足 " + Result.msg;
			}

			readStream.EndRead();
		}
		else
		{
			error = "扣除金币失败, 网络错误： " + httpError;
		}

        XUtil.ShowErrorTip(error);
	}

}
