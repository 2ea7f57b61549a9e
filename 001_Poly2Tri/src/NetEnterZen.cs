/*
 * Entering the endless mode follows the same post and reply path as level entry. No state is kept
 * between the request and the reply, because the reply itself names the map entered. The main
 * screen is told the outcome before the battle scene loads.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Enters the endless (Zen) mode on a map; the main screen hears whether it worked, and the
/// battle loads.
/// </summary>
public class NetEnterZen
{
    public static void EnterZen(int mapID, int maxLv)
    {
        JSON_EnterZenReq jsonReq = new JSON_EnterZenReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.mapID = mapID;
        jsonReq.maxLv = maxLv;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.EnterZen), EnterZenRet);
    }

    public static void EnterZenRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        string errorStr = string.Empty;
        bool entered = false;
        if (ok)
        {
            string errJson = string.Empty;
            string resultJson = string.Empty;

            PostStream postStream = new PostStream();
            postStream.BeginRead(true, resultBytes);
            postStream.ReadString(ref errJson);
            // The error ack comes first; the entry ack is read only when its error is 0.
            JSON_XErrorAck jsonErrAck = JsonMapper.ToObject<JSON_XErrorAck>(errJson);
            if (jsonErrAck.error == 0)
            {
                postStream.ReadString(ref resultJson);
                JSON_EnterZenAck jsonAck = JsonMapper.ToObject<JSON_EnterZenAck>(resultJson);
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.strength, jsonAck.strength);
                // The map type and id are set before the scene change, so the battle loads the Zen
                // map taken from the reply.
                DataMgr.CurMapType = MapType.Zen;
                DataMgr.CurMapID = jsonAck.mapID;
                entered = true;
            }
            else
            {
                errorStr = "进入无尽模式失败： " + jsonErrAck.msg;
            }
            postStream.EndRead();
        }
        else
        {
            errorStr = "进入无尽模式失败, 网络错误： " + httpError;
        }

        // Unlike level entry, the main screen hears both success and failure, with entered as the
        // flag.
        if (Singleton<MainUI>.Instance != null)
        {
            Singleton<MainUI>.Instance.OnEnterZen(entered);
        }
        if (entered)
        {
            SceneMgr.ChangeScene(SceneType.Battle);
        }
        // On success errorStr is still empty when it is handed to the tip.
        XUtil.ShowErrorTip(errorStr);
    }
}
