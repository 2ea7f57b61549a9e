/*
 * Logging out posts the session id alone. The reply carries only an error ack, and on error 0 the
 * login screen is told the logout worked.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Ends the session on the server; the login screen then goes back to the login panel.
/// </summary>
public class NetLogout
{
    public static void Logout()
    {
        JSON_Sessionid jsonReq = new JSON_Sessionid();
        jsonReq.sessionid = DataMgr.SessionID;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.Logout), LogoutRet);
    }

    public static void LogoutRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        // When the login screen no longer exists, the reply is dropped without any tip.
        if (Singleton<LoginUI>.Instance == null) { return; }

        string errorStr = string.Empty;
        if (ok)
        {
            string errJson = string.Empty;
            PostStream postStream = new PostStream();
            postStream.BeginRead(true, resultBytes);
            postStream.ReadString(ref errJson);
            JSON_XErrorAck jsonErrAck = JsonMapper.ToObject<JSON_XErrorAck>(errJson);
            // Reading stops after the error ack, because a logout reply has no result string after
            // it.
            postStream.EndRead();
            if (jsonErrAck.error == 0)
            {
                Singleton<LoginUI>.Instance.OnLogoutOK();
            }
            else
            {
                errorStr = "注销失败： " + jsonErrAck.msg;
            }
        }
        else
        {
            errorStr = "注销失败, 网络错误： " + httpError;
        }
        // On success errorStr is still empty when it is handed to the tip.
        XUtil.ShowErrorTip(errorStr);
    }
}
