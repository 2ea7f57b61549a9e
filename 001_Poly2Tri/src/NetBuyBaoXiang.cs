/*
 * Buys a BaoXiang for gems: BuyBaoXiang checks that the item id converts to a four-character
 * string starting with "I", fills JSON_BuyBaoXiangReq and posts it through HttpReqMgr with
 * BuyBaoXiangRet as callback. The response stream holds an error JSON first and the reply body
 * second, and the body is read only when error is 0. On success the granted item is merged into or
 * added to the player's item list and the gem count is overwritten. Failures become a message for
 * XUtil.ShowErrorTip.
 */
using UnityEngine;
using LitJson;

public class NetBuyBaoXiang
{
    public static void BuyBaoXiang(int baoXiangTypeID, int itemTypeID, int exp, int needGem)
    {
        // 检查物品类型是否可以放到背包中
        string itemID = XUtil.IDIntToStr(itemTypeID);
        // Any other id string, such as one of length 5 or one starting with another letter,
        // returns silently: no request, no callback, no tip.
        if (itemID.Length != 4 || itemID.Substring(0, 1) != "I") // 仅允许放在背包中的物品
        {
            // 购买的物品不可以放到背包
            return;
        }

        JSON_BuyBaoXiangReq jsonReq = new JSON_BuyBaoXiangReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.baoXiangTypeID = baoXiangTypeID;
        jsonReq.typeid = itemTypeID;
        jsonReq.experience = exp;
        jsonReq.needGem = needGem;
        // itemType is the numeric value of the ItemType enum that XUtil.GetItemTypeByTypeID
        // returns for the typeid.
        jsonReq.itemType = System.Convert.ToInt32(XUtil.GetItemTypeByTypeID(itemTypeID));

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();

        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.BuyBaoXiang), BuyBaoXiangRet);
    }

    public static void BuyBaoXiangRet(bool ok, WWW www, byte[] resultBytes, string httpError)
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
                JSON_BuyBaoXiangAck retJson = JsonMapper.ToObject<JSON_BuyBaoXiangAck>(resultContent);

                // 增加物品到背包
                // 检查物品是否存在，因为可能是升级物品（材料类除外）
                Item item = null;
                DataMgr.PlayerSelf.ItemList.TryGetValue(retJson.item.id, out item);
                // An existing entry is updated in place only when the reply's item is a Material;
                // any other type, or an id not yet in ItemList, gets a new Item passed to AddItem.
                if (item != null && XUtil.GetItemTypeByTypeID(retJson.item.typeid) == ItemType.Material)
                {
                    int itemNum = item.Prop.Get<int>(ItemPropType.itemNum);
                    item.Prop.Set<int>(ItemPropType.typeid, retJson.item.typeid);
                    item.Prop.Set<int>(ItemPropType.itemNum, retJson.item.itemNum);
                }
                else
                {
                    item = new Item();    // 可能是重复物品
                    item.Prop.Set<int>(ItemPropType.id, retJson.item.id);
                    item.Prop.Set<int>(ItemPropType.typeid, retJson.item.typeid);
                    item.Prop.Set<int>(ItemPropType.experience, retJson.item.experience);
                    item.Prop.Set<int>(ItemPropType.equipPos, retJson.item.equippos);
                    item.Prop.Set<int>(ItemPropType.itemNum, retJson.item.itemNum);
                    // 加入 DataMgr
                    DataMgr.PlayerSelf.AddItem(item);
                }
                // 改变钻石数目
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, retJson.gem);
            }
            else
            {
                retErrorMsg = "购买宝箱失败： " + ack.msg;
            }

            postStream.EndRead();
        }
        else
        {
            retErrorMsg = "购买宝箱失败, 网络错误： " + httpError;
        }
        
        // Runs on every path, with an empty message when the purchase succeeded.
        XUtil.ShowErrorTip(retErrorMsg);
    }
}
