/*
 * Changes the nickname. The request is bracketed by LoginUI's OnChangeNameStart and, in the reply,
 * OnChangeNameEnd. On success the new nickname is stored locally. The main scene then loads unless
 * a PrimaryGuideUI instance exists and its InitGuideStart returns true.
 */
using UnityEngine;


//修改昵称
public class NetRenameNickName : MonoBehaviour
{
	public NetRenameNickName(){}
	
	public static void RenameNickName(string nickName)
	{
        if (Singleton<LoginUI>.Instance == null)
        {
            return;
        }

        // The emptiness check reads LoginUI's field, while the nickname sent is the parameter.
        if(Singleton<LoginUI>.Instance.m_nickName == string.Empty)
		{
			XUtil.ShowErrorTip( "昵称不能为空" );
			return;
        }
        Singleton<LoginUI>.Instance.OnChangeNameStart();
		JSON_RenameNickNameReq req = new JSON_RenameNickNameReq();
		req.sessionid = DataMgr.SessionID;
		req.nickname = nickName;
        
		PostStream writeStream = new PostStream();
		writeStream.BeginWrite(true);
		writeStream.Write("json", req.ToJson());
		writeStream.EndWrite();
		HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.RenameNickName), RenameNickNameRet);
	}

	public static void RenameNickNameRet(bool ok, WWW www, byte[] resultBytes, string httpError)
	{
        // With no LoginUI the reply is dropped, so OnChangeNameEnd is not called.
        if(Singleton<LoginUI>.Instance == null)
        {
            return;
        }
        Singleton<LoginUI>.Instance.OnChangeNameEnd();
		string error = string.Empty;

		if(ok)
		{
			string key = string.Empty;
			string jsonData = string.Empty;
			PostStream readStream = new PostStream();
			readStream.BeginRead(true, resultBytes);
			readStream.ReadString(ref key);
			readStream.EndRead();
			
			JSON_XErrorAck Result = LitJson.JsonMapper.ToObject<JSON_XErrorAck>(key);
			if(Result.error == 0)
			{
                readStream.ReadString(ref jsonData);
				JSON_RenameNickNameAck info = LitJson.JsonMapper.ToObject<JSON_RenameNickNameAck>(jsonData);
                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.nickName, info.nickname);

                // When there is no guide instance, or InitGuideStart returns false, the main scene
                // is loaded; InitGuideStart is called only when an instance exists.
                if(!Singleton<PrimaryGuideUI>.Instance || !Singleton<PrimaryGuideUI>.Instance.InitGuideStart())
                {
                    SceneMgr.ChangeScene(SceneType.Main, SceneState.None, null);
                }
			}
			else
			{
				error = "修改昵称失败： " + Result.msg;
			}
		}
		else
		{
			error = "修改昵称失败, 网络错误： " + httpError;
		}
		
		XUtil.ShowErrorTip(error);
	}
}
