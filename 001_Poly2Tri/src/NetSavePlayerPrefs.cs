/*
 * Saves one player preference key and value on the server, then mirrors the pair the server echoes
 * back into the player's local PlayerPrefsList. The local copy changes only after a successful
 * reply, and it uses the key and value the server returns rather than those sent. Failures are
 * only written to the debug log and never shown to the player.
 */
using UnityEngine;
using LitJson;

public class NetSavePlayerPrefs
{
	/// <summary>
	/// 保存玩家prefs
	/// </summary>
	public static void SavePlayerPrefs(string key, string value)
	{
		JSON_SavePlayerPrefsReq jsonSendInfo = new JSON_SavePlayerPrefsReq();
		jsonSendInfo.sessionid = DataMgr.SessionID;
		jsonSendInfo.playerPref_key = key;
		jsonSendInfo.playerPref_value = value;
		
		PostStream postData = new PostStream();
		postData.BeginWrite(true);
		postData.Write("json", jsonSendInfo.ToJson());
		postData.EndWrite();
		
		HttpReqMgr.PostRequest(postData, HttpReqMgr.GetSvrUrl(SvrURL.SavePlayerPrefs), SavePlayerPrefsRet);
	}
	
	/// <summary>
	/// 保存玩家prefs 返回
	/// </summary>
	public static void SavePlayerPrefsRet(bool ok, WWW www, byte[] resultBytes, string httpError)
	{
		string errorString = string.Empty;
		
		if (ok) 
		{
			string stringBuffer = string.Empty;
			string jsonString = string.Empty;
			
			PostStream resultStream = new PostStream();
			resultStream.BeginRead(true, resultBytes);
			resultStream.ReadString(ref stringBuffer);
			
			JSON_XErrorAck jsonError = JsonMapper.ToObject<JSON_XErrorAck>(stringBuffer);
			
			if(jsonError.error == 0)
			{
				resultStream.ReadString(ref jsonString);
				// The echoed pair is read as the second string, after a zero error code.
				JSON_SavePlayerPrefsAck jsonPlayerPref = JsonMapper.ToObject<JSON_SavePlayerPrefsAck>(jsonString);
				OnLoadPlayerPref(jsonPlayerPref);	
			}
			else
			{
				errorString = "保存玩家信息失败： " + jsonError.msg;
			}
			
			resultStream.EndRead();
		}
		else
		{
			errorString = "保存玩家信息失败, 网络错误： " + httpError;
		}
		
		// Unlike the other handlers, this one logs errors instead of showing them; on success
		// errorString stays empty and nothing is logged.
		if (errorString != string.Empty)
		{
			Debug.Log(errorString);
		}
	}
	
    static private void OnLoadPlayerPref(JSON_SavePlayerPrefsAck jsonobjPrefsInfo)
    {
		Debug.Log(jsonobjPrefsInfo.playerPref_key);
		// Add-or-overwrite keeps a single entry per key, so saving the same key twice replaces its
		// value.
		if(DataMgr.PlayerSelf.PlayerPrefsList.ContainsKey(jsonobjPrefsInfo.playerPref_key))
			DataMgr.PlayerSelf.PlayerPrefsList[jsonobjPrefsInfo.playerPref_key] = jsonobjPrefsInfo.playerPref_value;
		else
			DataMgr.PlayerSelf.PlayerPrefsList.Add(jsonobjPrefsInfo.playerPref_key, jsonobjPrefsInfo.playerPref_value);
		// This runs after every stored change, whether the key was new or already present.
		Player.OnUpdateAllAccumulate();
    }
}
