/*
 * Strengthening an item posts the request and keeps the caller's callback and gold cost in statics
 * for the reply handler. On success, the handler copies the money, sunrex and gem totals from the
 * reply, and the item's experience if the player holds that item. It then fires the strengthen
 * task trigger and, for a gold cost above zero, the money-use trigger. Finally it calls the stored
 * callback with the result.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// Strengthens an item, or unlocks it from level 0, for its gold, sunrex and gem cost; the screen
/// that asked hears whether it worked.
/// </summary>
public class NetItemStrength
{
    public delegate void NetItemStrengthCallBack(bool ok);
    /// <summary>
    /// These statics are what ItemStrengthRet works from. A second ItemStrength call before the
    /// first reply replaces both of them.
    /// </summary>
    private static NetItemStrengthCallBack ms_callBack = null;
    private static int ms_costGold = 0;

    public static void ItemStrength(int itemID, int costGold, int costSunrex, int costGem, int addLevel, List<RewardItem> items, NetItemStrengthCallBack callback)
    {
        ms_callBack = callback;
        ms_costGold = costGold;

        JSON_ItemStrengthReq jsonReq = new JSON_ItemStrengthReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.itemID = itemID;
        jsonReq.costGold = costGold;
        jsonReq.costSunrex = costSunrex;
        jsonReq.costGem = costGem;
        jsonReq.addLevel = addLevel;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.ItemUpGrade), ItemStrengthRet);
    }

    public static void ItemStrengthRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        string errorStr = string.Empty;
        bool done = false;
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
                JSON_ItemStrengthAck jsonAck = JsonMapper.ToObject<JSON_ItemStrengthAck>(resultJson);
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.money, jsonAck.money);
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.sunrex, jsonAck.sunrex);
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, jsonAck.gem);

                Item item = null;
                // Only the experience field of the returned item is copied. An item id missing
                // from ItemList leaves the local items as they are, and done is still set.
                if (DataMgr.PlayerSelf.ItemList.TryGetValue(jsonAck.item.id, out item))
                {
                    item.Prop.Set<int>(ItemPropType.experience, jsonAck.item.experience);
                }
                done = true;
            }
            else
            {
                errorStr = "强化失败： " + jsonErrAck.msg;
            }
            postStream.EndRead();
        }
        else
        {
            errorStr = "强化失败, 网络错误： " + httpError;
        }

        // The task triggers fire only on success. For example, costGold 500 fires
        // TriggerUseMoney(500), while costGold 0 fires only TriggerItemStrength.
        if (done)
        {
            TaskTriggerMgr.TriggerItemStrength();
            if (ms_costGold > 0)
            {
                TaskTriggerMgr.TriggerUseMoney(ms_costGold);
            }
        }
        // The callback runs for network failures and server errors too, with done false, so the
        // caller's screen is never left waiting.
        if (ms_callBack != null)
        {
            ms_callBack(done);
        }
        XUtil.ShowErrorTip(errorStr);
    }
}
