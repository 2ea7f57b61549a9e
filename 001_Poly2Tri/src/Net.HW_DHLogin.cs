/*
 * Logs in with a platform user name, user id and token, then stores the returned session id that
 * later requests send. DHLogin checks that the login UI exists and the name is not empty, saves
 * the name in PlayerPrefs, and posts the request with a fixed version number. On success,
 * DHAccountLoginRet switches the login panel to the server-choice panel and stores the session id
 * and login type. A version mismatch is flagged as an error without undoing either. The callback
 * runs on every path except a reply that arrives after the login UI is gone.
 */
using UnityEngine;
using LitJson;
using System.Security.Cryptography;

public class NetDHLogin
{
    public delegate void NetDHLoginCallBack();
    
    public NetDHLogin() { }

    private static NetDHLoginCallBack ms_callBack = null;
    public static void DHLogin(string username, string userid, string token, NetDHLoginCallBack callback)
    {
        ms_callBack = callback;

        if (Singleton<LoginUI>.Instance == null)
        {
            if (ms_callBack != null) { ms_callBack.Invoke(); }
            return;
        }

        if (username == string.Empty)
        {
            XUtil.ShowErrorTip("用户名不能为空");
            if (ms_callBack != null) { ms_callBack.Invoke(); }
            return;
        }



        // The name is saved before the request is sent, so it stays stored even when the login
        // fails.
        PlayerPrefs.SetString("DHUSERNAME", username);

        JSON_DHLoginReq jsonReq = new JSON_DHLoginReq();
        jsonReq.username = username;
        jsonReq.userid = userid;
        jsonReq.token = token;
        jsonReq.version = 20150303;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.DHAccountLogin), NetDHLogin.DHAccountLoginRet);
    }

    public static void DHAccountLoginRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        if (Singleton<LoginUI>.Instance == null) { return; }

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
                Debug.Log("示例平台登陆成功");
                Singleton<LoginUI>.Instance.m_loginUI.SetActive(false);
                Singleton<LoginUI>.Instance.m_chooseSvrUI.SetActive(true);

                postStreamRead.ReadString(ref resultJson);

                JSON_DHLoginAck jsonAck = JsonMapper.ToObject<JSON_DHLoginAck>(resultJson);
                DataMgr.SessionID = jsonAck.sessionid;

                int resultVersion = jsonAck.version;
                // This value must match the version sent in DHLogin. A mismatch only sets
                // errorStr, and the session id and login type are still kept.
                if (resultVersion != 20150303)
                {
                    errorStr = "版本号不一致!";
                }

                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.LoginType, jsonAck.loginType); 
            }
            else
            {
                errorStr = "登陆失败： " + jsonErrAck.msg;
            }
            postStreamRead.EndRead();
        }
        else
        {
            errorStr = "示例平台登陆失败, 网络错误： " + httpError;
        }

        if (ms_callBack != null)
        {
            ms_callBack.Invoke();
        }

        XUtil.ShowErrorTip(errorStr);
    }
}
