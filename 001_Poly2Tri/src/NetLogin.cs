/*
 * Both login paths go through SendLogin. It refuses early when the login screen is absent or a
 * field is empty, then stores the credentials in statics and posts the request. LoginRet reads the
 * error ack and the login ack, keeps the session id and login type, and saves the credentials to
 * PlayerPrefs. It moves the login screen on and calls the stored callback on every path that
 * reaches its end.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Account login and activation-code login; on success the session is kept and the login screen
/// moves on to server choice.
/// </summary>
public class NetLogin
{
    public delegate void NetLoginCallBack();
    private static NetLoginCallBack ms_callBack = null;
    /// <summary>
    /// These statics carry the login kind and credentials from SendLogin to LoginRet, which needs
    /// them to decide which PlayerPrefs keys to write.
    /// </summary>
    private static bool ms_isJhm = false;
    private static string ms_userName = string.Empty;
    private static string ms_password = string.Empty;

    public static void Login(string username, string password, NetLoginCallBack callback)
    {
        SendLogin(username, password, false, callback);
    }

    // 激活码登陆: the password is the activation code, the user name the device id.
    public static void LoginJhm(string username, string jhm, NetLoginCallBack callback)
    {
        SendLogin(username, jhm, true, callback);
    }

    static void SendLogin(string username, string password, bool isJhm, NetLoginCallBack callback)
    {
        ms_callBack = callback;
        // Without a login screen, no request is sent, but the callback still runs so the caller
        // can finish.
        if (Singleton<LoginUI>.Instance == null)
        {
            if (ms_callBack != null) { ms_callBack(); }
            return;
        }

        // An empty user name or password shows a tip and ends with the callback, before anything
        // is stored or sent.
        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
        {
            XUtil.ShowErrorTip("用户名和密码不能为空");
            if (ms_callBack != null) { ms_callBack(); }
            return;
        }

        ms_isJhm = isJhm;
        ms_userName = username;
        ms_password = password;

        JSON_LoginReq jsonReq = new JSON_LoginReq();
        jsonReq.username = username;
        jsonReq.password = password;
        jsonReq.jhm = isJhm ? 1 : 0;
        jsonReq.version = DataMgr.ClientVersion;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.Login), LoginRet);
    }

    public static void LoginRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        // When the login screen is gone by the time the reply arrives, the handler stops here.
        // Nothing is stored, and the callback is not run.
        if (Singleton<LoginUI>.Instance == null) { return; }

        string errorStr = string.Empty;
        if (ok)
        {
            string errJson = string.Empty;
            string resultJson = string.Empty;

            PostStream postStream = new PostStream();
            postStream.BeginRead(true, resultBytes);
            postStream.ReadString(ref errJson);
            JSON_XErrorAck jsonErrAck = JsonMapper.ToObject<JSON_XErrorAck>(errJson);
            if (jsonErrAck.error == 0)
            {
                postStream.ReadString(ref resultJson);
                JSON_LoginAck jsonAck = JsonMapper.ToObject<JSON_LoginAck>(resultJson);
                DataMgr.SessionID = jsonAck.sessionid;
                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.LoginType, jsonAck.loginType);
                // A version mismatch only sets the error text. The session is kept, the
                // credentials are saved, and the login still proceeds.
                if (jsonAck.version != DataMgr.ClientVersion)
                {
                    errorStr = "版本号不一致!";
                }

                // Kept for the automatic login of the next start.
                if (ms_isJhm)
                {
                    // An activation-code login keeps only the code, under LOGINJHM, and marks
                    // NOTFIRSTLOGIN. An account login keeps the user name and password instead.
                    PlayerPrefs.SetString("LOGINJHM", ms_password);
                    PlayerPrefs.SetInt("NOTFIRSTLOGIN", 1);
                }
                else
                {
                    PlayerPrefs.SetString("USERNAME", ms_userName);
                    PlayerPrefs.SetString("PASSWORD", ms_password);
                }
                PlayerPrefs.Save();

                Singleton<LoginUI>.Instance.OnLoginOK();
            }
            else
            {
                errorStr = "登陆失败： " + jsonErrAck.msg;
            }
            postStream.EndRead();
        }
        else
        {
            errorStr = "登陆失败, 网络错误： " + httpError;
        }

        // The callback runs after success, a server error or a network failure alike.
        if (ms_callBack != null)
        {
            ms_callBack();
        }
        XUtil.ShowErrorTip(errorStr);
    }
}
