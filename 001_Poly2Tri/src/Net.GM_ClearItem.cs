/*
 * Sends the session id to the GMClearItem URL and calls PlayerSelf.ClearItem once the server
 * reports no error. GMClearItemRet reads only the error JSON, because this exchange uses no result
 * string. A nonzero code or a network failure leaves the local items untouched and shows an error
 * tip instead.
 */
using UnityEngine;
using LitJson;
using System.Security.Cryptography;

public class NetGMClearItem : MonoBehaviour
{
    public NetGMClearItem() { }

    public static void GMClearItem()
    {
        JSON_Sessionid jsonReq = new JSON_Sessionid();
        jsonReq.sessionid = DataMgr.SessionID;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.GMClearItem), NetGMClearItem.GMClearItemRet);
    }

    public static void GMClearItemRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        string errorStr = string.Empty;
        if (ok)
        {
            string errJson = string.Empty;

            PostStream postStreamRead = new PostStream();
            postStreamRead.BeginRead(true, resultBytes);
            postStreamRead.ReadString(ref errJson);
            JSON_XErrorAck jsonErrAck = JsonMapper.ToObject<JSON_XErrorAck>(errJson);
            if (jsonErrAck.error == 0)
            {
                DataMgr.PlayerSelf.ClearItem();
            }
            else
            {
                errorStr = "清空物品失败： " + jsonErrAck.msg;
            }
            postStreamRead.EndRead();
        }
        else
        {
            errorStr = "清空物品失败, 网络错误： " + httpError;
        }

        XUtil.ShowErrorTip(errorStr);
    }
}
