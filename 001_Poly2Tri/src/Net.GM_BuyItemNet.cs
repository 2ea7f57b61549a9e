/*
 * Asks the server to grant an item by type id at no cost and merges the returned item into the
 * local player's items. GMBuyItem filters the type id, fills the request with a zero price and the
 * item's category, and posts it with GMBuyItemRet as the callback. GMBuyItemRet reads the error
 * JSON, then reads the result JSON when the code is zero. It either updates a material entry in
 * place or adds a new Item. In both cases the player's money is set from the reply's curmoney.
 */
using UnityEngine;
using System;
using LitJson;
using System.Security.Cryptography;

public class NetGMBuyItem
{
    public NetGMBuyItem() { }

    public static void GMBuyItem(int itemTypeID, int exp)
    {
        // The request is dropped with no tip unless the string form of the type id is four
        // characters long and starts with "I"; a five-character result, for example, returns here.
        string pre = XUtil.IDIntToStr(itemTypeID);
        if (pre.Length != 4) { return; }
        if (pre.Substring(0, 1) != "I") { return; }

        JSON_GMBuyItemReq jsonReq = new JSON_GMBuyItemReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.typeid = itemTypeID;
        jsonReq.experience = exp;
        jsonReq.needMoney = 0;
        jsonReq.itemType = Convert.ToInt32(XUtil.GetItemTypeByTypeID(itemTypeID));

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.GMBuyItem), NetGMBuyItem.GMBuyItemRet);
    }

    public static void GMBuyItemRet(bool ok, WWW www, byte[] resultBytes, string httpError)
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
                postStreamRead.ReadString(ref resultJson);

                JSON_GMBuyItemAck jsonAck = JsonMapper.ToObject<JSON_GMBuyItemAck>(resultJson);

                Item item = null;
                DataMgr.PlayerSelf.ItemList.TryGetValue(jsonAck.item.id, out item);
                // An entry is updated in place only when its id is already held and the returned
                // type is Material. Any other case builds a fresh Item from every field of the
                // reply and adds it.
                if (item != null && XUtil.GetItemTypeByTypeID(jsonAck.item.typeid) == ItemType.Material)
                {
                    item.Prop.Set(ItemPropType.typeid, jsonAck.item.typeid);
                    item.Prop.Set(ItemPropType.itemNum, jsonAck.item.itemNum);
                }
                else
                {
                    item = new Item();
                    item.Prop.Set(ItemPropType.id, jsonAck.item.id);
                    item.Prop.Set(ItemPropType.typeid, jsonAck.item.typeid);
                    item.Prop.Set(ItemPropType.experience, jsonAck.item.experience);
                    item.Prop.Set(ItemPropType.equipPos, jsonAck.item.equippos);
                    item.Prop.Set(ItemPropType.itemNum, jsonAck.item.itemNum);
                    DataMgr.PlayerSelf.AddItem(item);
                }
                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.money, jsonAck.curmoney);
            }
            else
            {
                errorStr = "购买物品失败： " + jsonErrAck.msg;
            }
            postStreamRead.EndRead();
        }
        else
        {
            errorStr = "购买物品失败, 网络错误： " + httpError;
        }

        XUtil.ShowErrorTip(errorStr);
    }
}
