/*
 * Logs in as a visitor by device uuid and reports completion through one stored callback that
 * takes no result. VisitorLogin stores the callback; when the login screen is missing or uuid is
 * empty, it calls the callback at once without sending anything, and otherwise it posts the uuid
 * and the version constant. VisitorLoginRet switches the login screen to server selection, stores
 * the session id and login type, and compares the returned version with the same constant.
 */
using UnityEngine;
using LitJson;

public class NetVisitorLogin
{
    public delegate void NetVisitorLoginCallBack();
    private static NetVisitorLoginCallBack ms_callBack = null;

    // 游客登陆
    public static void VisitorLogin(string uuid, NetVisitorLoginCallBack callback)
    {
        // 记录回调函数
        ms_callBack = callback;
        // Without a LoginUI instance there is nothing to update, so the callback runs right away
        // and no request is made.
        if (Singleton<LoginUI>.Instance == null)
        {
            if (ms_callBack != null)
            {
                ms_callBack();
            }
            return;
        }

        if (uuid == string.Empty) // 设备UUID不可能为空，请检查
        {
            XUtil.ShowErrorTip("uuid不能为空");

            // 执行回调函数
            if (ms_callBack != null)
            {
                ms_callBack();
            }
            return;
        }
        
        JSON_VisitorLoginReq jsonReq = new JSON_VisitorLoginReq();
        jsonReq.uuid = uuid;
        // This constant must equal the one checked in VisitorLoginRet; a reply with a different
        // version still logs in but shows an error tip.
        jsonReq.version = 20150303;
        
        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();

        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.VisitorLogin), VisitorLoginRet);
    }

    // 游客登陆的返回响应
    public static void VisitorLoginRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        // If the login screen is gone when the reply arrives, the handler returns before the
        // callback and the error tip.
        if (Singleton<LoginUI>.Instance == null)
        {
            return;
        }
        
        string retErrorMsg = string.Empty;		// 需要弹出的错误信息

        if (ok) // 响应成功，接下来看请求结果
        {
            string resultCode = string.Empty;
            string resultContent = string.Empty;

            PostStream postStream = new PostStream();
            postStream.BeginRead(true, resultBytes);
            postStream.ReadString(ref resultCode);		// 先读取返回码
            JSON_XErrorAck ack = JsonMapper.ToObject<JSON_XErrorAck>(resultCode);
            if (ack.error == 0) // 请求成功
            {
                Debug.Log("游客登陆成功");
                
                // 切换到服务器选择界面
                Singleton<LoginUI>.Instance.m_loginUI.SetActive(false);
                Singleton<LoginUI>.Instance.m_chooseSvrUI.SetActive(true);

                postStream.ReadString(ref resultContent);	// 再读取返回包内容
                JSON_VisitorLoginAck retJson = JsonMapper.ToObject<JSON_VisitorLoginAck>(resultContent);
                // The session id is stored before the version check, so it is kept even when the
                // versions differ.
                DataMgr.SessionID = retJson.sessionid;

                // 版本校验
                int version = retJson.version;
                if (version != 20150303)
                {
                    retErrorMsg = "版本号不一致!";
                }

                // 游客登陆在登陆界面不记录帐户登陆状态
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.LoginType, retJson.loginType);
            }
            else
            {
                retErrorMsg = "登陆失败： " + ack.msg;
            }

            postStream.EndRead();
        }
        else
        {
            retErrorMsg = "游客登陆失败, 网络错误： " + httpError;
        }
        
        // 执行回调函数
        if (ms_callBack != null)
        {
            ms_callBack();
        }

        XUtil.ShowErrorTip(retErrorMsg);
    }
}
