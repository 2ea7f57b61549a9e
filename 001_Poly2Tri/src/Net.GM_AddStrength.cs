/*
 * Posts a request to add strength to the current player and applies the server's reply.
 * AddStrength packs the amount with the session id and posts it with AddStrengthRet as the
 * callback. AddStrengthRet reads the error JSON, then reads the result JSON when the code is zero.
 * The player's strength is overwritten with the server's total rather than increased locally, so
 * the local value follows the server.
 */
using UnityEngine;
using LitJson;
using System.Security.Cryptography;

public class NetGMAddStrength
{
    public NetGMAddStrength() { }

    public static void AddStrength(int addStrength)
    {
        JSON_AddStrengthReq jsonReq = new JSON_AddStrengthReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.addStrength = addStrength;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.GMAddStrength), NetGMAddStrength.AddStrengthRet);
    }

    public static void AddStrengthRet(bool ok, WWW www, byte[] resultBytes, string httpError)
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
                Debug.Log("获得体力成功");
                postStreamRead.ReadString(ref resultJson);

                JSON_AddStrengthAck jsonAck = JsonMapper.ToObject<JSON_AddStrengthAck>(resultJson);
                // Only totalStrength is used: if the reply holds addStrength 5 and totalStrength
                // 15, the player's strength becomes 15.
                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.strength, jsonAck.totalStrength);
            }
            else
            {
                errorStr = "获得体力失败： " + jsonErrAck.msg;
            }
            postStreamRead.EndRead();
        }
        else
        {
            errorStr = "获得体力失败, 网络错误： " + httpError;
        }

        XUtil.ShowErrorTip(errorStr);
    }
}
