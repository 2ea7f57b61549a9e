/*
 * Claims a gift. ReceiveGift stores the caller's callback in a static field and posts the money,
 * gem and reward items. ReceiveGiftRet then applies the server's totals and items to the local
 * player and calls the callback with the outcome. Because the callback lives in one static slot, a
 * second ReceiveGift before the first reply replaces it, so both replies reach the newer callback.
 */
using System.Collections.Generic;
using UnityEngine;

//领取礼包
public class NetReceiveGift : MonoBehaviour
{
    public delegate void NetReceiveGiftCallBack(bool ok);
    static NetReceiveGiftCallBack ms_callBack = null;
	//------------------------------------------------
	public static void ReceiveGift(int money,int gem,List<RewardItem> items,NetReceiveGiftCallBack callback)
    {
        ms_callBack = callback;
        //请求数据
        JSON_ReceiveGiftReq req = new JSON_ReceiveGiftReq();
		req.sessionid = DataMgr.SessionID;
        req.money = money;
        req.gem = gem;
        req.items = items;
        
		PostStream writeStream = new PostStream();
		writeStream.BeginWrite(true);
		writeStream.Write("json", req.ToJson());
		writeStream.EndWrite();
		HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.ReceiveGift),
		                       							ReceiveGiftRet);
    }
    
	//------------------------------------------------
	public static void ReceiveGiftRet(bool ok, WWW www, byte[] resultBytes, string httpError)
	{
		string error = string.Empty;
		if(ok)
		{
			string key = string.Empty;
			string jsonData = string.Empty;

			PostStream readStream = new PostStream();
			readStream.BeginRead(true, resultBytes);
			readStream.ReadString(ref key);

			// The reply holds an error ack string first and, only on success, a second string with
			// the JSON_ReceiveGiftAck body.
			JSON_XErrorAck Result = LitJson.JsonMapper.ToObject<JSON_XErrorAck>(key);
			if(Result.error == 0)
			{
				Debug.Log("领取礼包成功");
                readStream.ReadString(ref jsonData);
                JSON_ReceiveGiftAck info = LitJson.JsonMapper.ToObject<JSON_ReceiveGiftAck>(jsonData);
                
                // Marks the gift as received and overwrites money and gem with the server's totals
                // rather than adding to them.
                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.receiveGift, 1);
                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.money, info.money);
                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.gem, info.gem);
                
                foreach(JSON_Item item in info.items)
                {
                    Item have = null;
                    DataMgr.PlayerSelf.ItemList.TryGetValue(item.id, out have);
                   
                    // An already-owned item whose type is Material gets its type and count
                    // overwritten with the server's values. Any other item, whether a new id or an
                    // owned non-material one, is added as a fresh Item with all its fields set.
                    if(have != null && XUtil.GetItemTypeByTypeID(item.typeid) == ItemType.Material)
                    {
                        have.Prop.Set(ItemPropType.typeid, item.typeid);
                        have.Prop.Set(ItemPropType.itemNum, item.itemNum);
                    }
                    else
                    {
                        Item itemEx = new Item();
                        itemEx.Prop.Set(ItemPropType.id, item.id);
                        itemEx.Prop.Set(ItemPropType.typeid, item.typeid);
                        itemEx.Prop.Set(ItemPropType.experience, item.experience);
                        itemEx.Prop.Set(ItemPropType.equipPos, item.equippos);
                        itemEx.Prop.Set(ItemPropType.itemNum, item.itemNum);
                        DataMgr.PlayerSelf.AddItem(itemEx);
                    }
                }
                if (ms_callBack != null)
                    ms_callBack(true);
			}
			else
			{
				error = "领取礼包失败： " + Result.msg;
                if (ms_callBack != null)
                    ms_callBack(false);
			}

			readStream.EndRead();
		}
		else
		{
			error = "领取礼包失败, 网络错误： " + httpError;
            if (ms_callBack != null)
                ms_callBack(false);
		}

		// Runs on every path; on success the error text stays empty.
		XUtil.ShowErrorTip(error);
	}
}
