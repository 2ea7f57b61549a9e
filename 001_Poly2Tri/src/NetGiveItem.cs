/*
 * Sends the newbie gift item list to the server and applies the items the server returns.
 * NewbieGiveItem wraps the caller's RewardItem list in JSON_GiveItemReq and posts it.
 * NewbieGiveItemRet reads the error JSON first and, only when error is 0, the reply body, whose
 * items are merged into the player's item list. Failures become a message for XUtil.ShowErrorTip,
 * and no callback is involved.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class NetGiveItem 
{
    // 新手礼包赠送
    public static void NewbieGiveItem(List<RewardItem> items)
    {
        JSON_GiveItemReq jsonReq = new JSON_GiveItemReq();
        jsonReq.sessionid = DataMgr.SessionID;
        // The caller's list object is placed in the request by reference, so it must be fully
        // built before this call; it is serialized by ToJson below.
        jsonReq.items = items;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();

        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.NewbieGiveItem), NewbieGiveItemRet);
    }

    // 新手礼包赠送返回响应
    public static void NewbieGiveItemRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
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
                postStream.ReadString(ref resultContent);	// 再读取返回包内容
                JSON_GiveItemAck retJson = JsonMapper.ToObject<JSON_GiveItemAck>(resultContent);

                // 增加物品
                foreach (JSON_Item retitem in retJson.items)
                {
                    // 检查物品是否存在，因为可能是升级物品（材料类除外）
                    Item item = null;
                    DataMgr.PlayerSelf.ItemList.TryGetValue(retitem.id, out item);
                    // Merge rule: an id already in ItemList whose reply typeid is Material gets
                    // its typeid and count overwritten; every other case builds a new Item from
                    // all five reply fields and hands it to AddItem.
                    if (item != null && XUtil.GetItemTypeByTypeID(retitem.typeid) == ItemType.Material)
                    {
                        item.Prop.Set<int>(ItemPropType.typeid, retitem.typeid);
                        item.Prop.Set<int>(ItemPropType.itemNum, retitem.itemNum);
                    }
                    else
                    {
                        Item addItem = new Item();
                        addItem.Prop.Set<int>(ItemPropType.id, retitem.id);
                        addItem.Prop.Set<int>(ItemPropType.typeid, retitem.typeid);
                        addItem.Prop.Set<int>(ItemPropType.experience, retitem.experience);
                        addItem.Prop.Set<int>(ItemPropType.equipPos, retitem.equippos);
                        addItem.Prop.Set<int>(ItemPropType.itemNum, retitem.itemNum);
                        // 加入 DataMgr
                        DataMgr.PlayerSelf.AddItem(addItem);
                    }
                }
            }
            else
            {
                retErrorMsg = "赠送物品失败： " + ack.msg;
            }

            postStream.EndRead();
        }
        else
        {
            retErrorMsg = "赠送物品失败, 网络错误： " + httpError;
        }

        // Called on every path; the message is empty when the gift was applied.
        XUtil.ShowErrorTip(retErrorMsg);
    }
}
