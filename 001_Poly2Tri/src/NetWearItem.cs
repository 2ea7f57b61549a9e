/*
 * Equips an item through the server and reports the outcome to a stored callback. WearItem saves
 * the callback and posts the item id and slot. On error 0, WearItemRet clears the slot's previous
 * item, equips the new one and calls back true. Any server or network failure shows an error tip
 * and calls back false. The stored callback is cleared on both paths, so it fires at most once per
 * reply.
 */
using UnityEngine;
using LitJson;

public class NetWearItem
{
    public delegate void NetWearCallBack(bool ok);
    private static NetWearCallBack ms_callBack = null;

    public static void WearItem(int id, int equippos, NetWearCallBack callBack)
    {
        // 记录回调函数
        ms_callBack = callBack;

        JSON_EquipItemReq jsonReq = new JSON_EquipItemReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.id = id;
        jsonReq.equippos = equippos;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.WearItem), WearItemRet);
    }

    public static void WearItemRet(bool ok, WWW www, byte[] resultBytes, string httpError)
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
                Debug.Log("穿戴装备成功");
                postStream.ReadString(ref resultContent);	// 再读取返回包内容
                JSON_EquipItemAck retJson = JsonMapper.ToObject<JSON_EquipItemAck>(resultContent);

                // 改变原位置的物品的穿戴状态
                int oldItemID = DataMgr.PlayerSelf.GetEquipposItem(retJson.equippos);
                // The old item is unequipped first, so re-equipping the item already in the slot
                // ends with it equipped; reversing the two calls would leave it at 0.
                DataMgr.PlayerSelf.SetItemEquippos(oldItemID, 0);
                // 改变穿戴的物品的穿戴状态
                DataMgr.PlayerSelf.SetItemEquippos(retJson.id, retJson.equippos);

                if (ms_callBack != null)
                {
                    // 回调，传回是否穿戴成功
                    ms_callBack(true);
                }
                ms_callBack = null;
            }
            else
            {
                retErrorMsg = "穿戴装备失败： " + ack.msg;
            }

            postStream.EndRead();
        }
        else
        {
            retErrorMsg = "穿戴装备失败, 网络错误： " + httpError;
        }
        
        XUtil.ShowErrorTip(retErrorMsg);

        if (!string.IsNullOrEmpty(retErrorMsg) && ms_callBack != null)
        {
            // 回调，传回穿戴失败
            NetWearCallBack callBack = ms_callBack;
            ms_callBack = null;
            callBack(false);
        }
    }
}
