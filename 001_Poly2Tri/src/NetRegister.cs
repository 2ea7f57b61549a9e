/*
 * Validates registration input and posts the username, password and nickname to the account URL.
 * On success, the reply handler switches from the register panel to the login panel and pre-fills
 * the account and password fields. The checks run in order and stop at the first failure, each
 * showing its own error tip.
 */
using UnityEngine;


//请求注册
public class NetRegister : MonoBehaviour
{
	public NetRegister(){}
	
	public static void Register(string accountName, string password, string nickName)
	{
        if (Singleton<LoginUI>.Instance == null)
        {
            return;
        }

        // Emptiness is tested on the LoginUI fields, not on the parameters; the length checks
        // below use the parameters.
        if (Singleton<LoginUI>.Instance.m_accountName == string.Empty || Singleton<LoginUI>.Instance.m_password == string.Empty || Singleton<LoginUI>.Instance.m_nickName == string.Empty)
        {
            XUtil.ShowErrorTip("用户名、密码和昵称不能为空");
            return;
        }

		// The account name and password must be 6 to 16 characters and the nickname 3 to 16,
		// inclusive; e.g. a 5-character name fails here, while a 16-character one passes.
		int len = accountName.Length;
		if(len < 6)
		{
			XUtil.ShowErrorTip(XError.GetError(XErrorType.NameIsShort).ErrorStr);
			return;
		}
		
		if(len > 16)
		{
			XUtil.ShowErrorTip(XError.GetError(XErrorType.NameIsLong).ErrorStr);
			return;
		}
		
		len = password.Length;
        if (len < 6)
		{
			XUtil.ShowErrorTip(XError.GetError(XErrorType.PassWordIsShort).ErrorStr);
			return;
		}
		
        if (len > 16)
		{
			XUtil.ShowErrorTip(XError.GetError(XErrorType.PassWordIsLong).ErrorStr);
			return;
		}

		len = nickName.Length;
        if (len < 3)
		{
			XUtil.ShowErrorTip(XError.GetError(XErrorType.NickNameIsShort).ErrorStr);
			return;
		}
		
        if (len > 16)
		{
			XUtil.ShowErrorTip(XError.GetError(XErrorType.NickNameIsLong).ErrorStr);
			return;
		}
		
		JSON_RegisterReq req = new JSON_RegisterReq();
		req.username = accountName;
		req.password = password;
        req.nickName = nickName;

		PostStream writeStream = new PostStream();
		writeStream.BeginWrite(true);
		writeStream.Write("json", req.ToJson());
		writeStream.EndWrite();
		HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.Account), RegisterRet);
	}

	public static void RegisterRet(bool ok, WWW www, byte[] resultBytes, string httpError)
	{
        // If the login UI is gone, the reply is dropped without any tip.
        if (Singleton<LoginUI>.Instance == null)
        {
            return;
        }

		string error = string.Empty;
		if(ok)
		{
			string key = string.Empty;
			PostStream readStream = new PostStream();
			readStream.BeginRead(true, resultBytes);
			readStream.ReadString(ref key);
			readStream.EndRead();
			
			JSON_XErrorAck Result = LitJson.JsonMapper.ToObject<JSON_XErrorAck>(key);
			if(Result.error == 0)
			{
				// Success also goes through ShowErrorTip, so the success message appears as a tip.
				error = "注册成功";
				Singleton<LoginUI>.Instance.m_loginUI.SetActive(true);
				Singleton<LoginUI>.Instance.m_registerUI.SetActive(false);
				Singleton<LoginUI>.Instance.m_loginAccountLabel.GetComponent<UIInput>().value = Singleton<LoginUI>.Instance.m_accountName;
				Singleton<LoginUI>.Instance.m_loginPwdLabel.GetComponent<UIInput>().value = Singleton<LoginUI>.Instance.m_password;
			}
			else
			{
				error = "注册失败： " + Result.msg;
			}
		}
		else
		{
			error = "注册失败, 网络错误： " + httpError;
		}

		XUtil.ShowErrorTip(error);
	}
}
