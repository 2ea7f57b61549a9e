/*
 * Requests a sunrex increase for the current player, updates the stored total from the reply and
 * reports the outcome through an optional callback. AddSunrex puts the callback in a static field
 * before posting, and AddSunrexRet reads that field when the reply comes. Only the most recent
 * call's callback is held. The callback gets true after a zero error code and false after a server
 * error.
 */
using UnityEngine;
using LitJson;
using System.Security.Cryptography;

public class NetGMAddSunrex : MonoBehaviour
{
    public delegate void NetAddSunrexCallBack(bool ok);


    public NetGMAddSunrex() { }
    /// <summary>
    /// Holds the callback of the latest AddSunrex call; AddSunrexRet invokes whatever it holds when
    /// a reply arrives.
    /// </summary>
    private static NetAddSunrexCallBack ms_callBack = null;
    public static void AddSunrex(int addSunrex, NetAddSunrexCallBack callback = null)
    {
        ms_callBack = callback;

        JSON_AddSunrexReq jsonReq = new JSON_AddSunrexReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.addSunrex = addSunrex;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.GMAddSunrex), NetGMAddSunrex.AddSunrexRet);
    }

    public static void AddSunrexRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        string errorStr = string.Empty;
        if (ok)
        {
            string errJson = string.Empty;
            string resultJson = string.Empty;

            PostStream postStreamRead = new PostStream();
            postStreamRead.BeginRead(true, resultBytes);
            postStreamRead.ReadString(ref errJson);
            JSON_XErrorAck jsonErrAck = JsonMapper.ToObject<JSON_XErrorAck>(errJson);
            if (jsonErrAck.error == 0)
            {
                Debug.Log("获得精元成功");
                postStreamRead.ReadString(ref resultJson);

                JSON_AddSunrexAck jsonAck = JsonMapper.ToObject<JSON_AddSunrexAck>(resultJson);
                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.sunrex, jsonAck.totalSunrex);
                if (ms_callBack != null) { ms_callBack.Invoke(true); }
            }
            else
            {
                errorStr = "获得精元失败： " + jsonErrAck.msg;
                if (ms_callBack != null) { ms_callBack.Invoke(false); }
            }
            postStreamRead.EndRead();
        }
        else
        {
            // On a network failure the callback is not invoked; only the error tip reports it.
            errorStr = "获得精元失败, 网络错误： " + httpError;
        }

        XUtil.ShowErrorTip(errorStr);
    }
}
