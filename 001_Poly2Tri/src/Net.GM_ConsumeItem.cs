/*
 * Asks the server to consume one of the player's items, mirrors the result in the local item list
 * and reports success or failure through a callback. ConsumeItem looks the item up locally to find
 * its category and posts the request. ConsumeItemRet then reads the error JSON, followed by the
 * result JSON. Unlike the other senders here, failures go to the debug log instead of an error
 * tip.
 */
using UnityEngine;
using System;
using LitJson;
using System.Security.Cryptography;
public class NetConsumeItem
{
    public delegate void NetConsumeItemCallBack(bool ok);
    
    public NetConsumeItem() { }
    private static NetConsumeItemCallBack ms_callBack = null;
    public static void ConsumeItem(int itemid, NetConsumeItemCallBack callback)
    {
        // The callback is stored before the lookup below. An id missing from ItemList returns
        // without sending a request, and that callback is never run.
        ms_callBack = callback;
        JSON_ConsumeItemReq jsonReq = new JSON_ConsumeItemReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.itemid = itemid;

        Item item = null;
        DataMgr.PlayerSelf.ItemList.TryGetValue(itemid, out item);
        if (item == null) { return; }
        jsonReq.itemType = Convert.ToInt32(XUtil.GetItemTypeByTypeID(item.Prop.Get<int>(ItemPropType.typeid)));

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.ConsumeItem), NetConsumeItem.ConsumeItemRet);
    }

    public static void ConsumeItemRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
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
                Debug.Log("扣除物品成功");
                postStreamRead.ReadString(ref resultJson);

                JSON_ConsumeItemAck jsonAck = JsonMapper.ToObject<JSON_ConsumeItemAck>(resultJson);

                Item item = null;
                DataMgr.PlayerSelf.ItemList.TryGetValue(jsonAck.itemid, out item);
                // A Material item with a positive remaining count keeps its entry with the new
                // count. Anything else goes to DeleteItem, including a count of 0 or an id not
                // held locally. For example, 3 left updates the count, and 0 left deletes the
                // entry.
                if (item != null && XUtil.GetItemTypeByTypeID(item.Prop.Get<int>(ItemPropType.typeid)) == ItemType.Material && jsonAck.itemNum > 0)
                {
                    item.Prop.Set(ItemPropType.itemNum, jsonAck.itemNum);
                }
                else
                {
                    DataMgr.PlayerSelf.DeleteItem(jsonAck.itemid);
                }
                if (ms_callBack != null) { ms_callBack.Invoke(true); }
            }
            else
            {
                Debug.Log("扣除物品失败： " + jsonErrAck.msg);
                if (ms_callBack != null) { ms_callBack.Invoke(false); }
            }
            postStreamRead.EndRead();
        }
        else
        {
            Debug.Log("扣除物品失败, 网络错误： " + httpError);
            if (ms_callBack != null) { ms_callBack.Invoke(false); }
        }
    }
}
