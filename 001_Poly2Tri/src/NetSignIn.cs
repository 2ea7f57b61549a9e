/*
 * Performs the sign-in: the client works out the reward from local config, sends it with the
 * current sign-in counters, and applies the totals and items the server returns. SignIn calls
 * GetSignInAwordsInfo to fill money, gem and a RewardItem list, puts them with signinContinueCount
 * and signinTotalCount into JSON_SignInAwardsReq, and posts it with SignInRet as callback.
 * SignInRet reads the error JSON first and the reply body only when error is 0. It then overwrites
 * money and gem, sets the sign flag to 1 and merges the returned items.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class NetSignIn
{
    public static void SignIn()
    {
        // 先获取签到奖励信息，请求时需要在请求报文中带上奖励内容
        int money = 0;
        int gem = 0;
        List<RewardItem> items = new List<RewardItem>();
        // The defaults of 0, 0 and an empty list are what gets sent when no config row exists for
        // the next sign-in count.
        GetSignInAwordsInfo(ref money, ref gem, ref items);

        // 创建签到请求内容，并准备好签到请求
        JSON_SignInAwardsReq jsonReq = new JSON_SignInAwardsReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.cur_sign_continue_count = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.signinContinueCount);
        jsonReq.cur_sign_total_count = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.signinTotalCount);
        jsonReq.money = money;
        jsonReq.gem = gem;
        jsonReq.items = items;
        
        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();
        
        // 发起签到请求
        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.SignIn), SignInRet);
    }

    /* 获取签到奖励内容 */
    public static void GetSignInAwordsInfo(ref int money, ref int gem, ref List<RewardItem> items)
    {
        // 先获取签到奖励信息，请求时需要在请求报文中带上奖励内容
        // 签到奖励的增加逻辑 放到服务器端，先请求再提示玩家相应的增加。
        int curTotalCount = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.signinTotalCount) + 1;
        // The config is looked up by the count this sign-in will reach: with signinTotalCount 6,
        // curTotalCount is 7 and the row for 7 is used; a missing row leaves all three outputs as
        // the caller passed them.
        SignInCfgProp signinCfg = DataMgr.SignInCfgs.GetCfg(curTotalCount);
        if (signinCfg != null)
        {
            // 增加的金币数
            money = signinCfg.Get<int>(SignInCfgPropType.iGold);

            // 增加的钻石数
            gem = signinCfg.Get<int>(SignInCfgPropType.iGem);

            // 增加的物品数（有两个要增加）
            for (int i = 0; i < 2; i++)
            {
                // Reward slots sit at fixed enum positions: i = 0 reads keys 1 (type id) and 2
                // (level), and i = 1 reads keys 3 and 4.
                int itemTypeID = signinCfg.Get<int>((SignInCfgPropType)(1 + i * 2));
                int itemExperience = signinCfg.Get<int>((SignInCfgPropType)(2 + i * 2));
                // A type id of 0 marks an empty slot and adds nothing, so items ends with zero,
                // one or two entries.
                if (itemTypeID == 0)
                {
                    continue;
                }
                RewardItem item = new RewardItem();
                item.typeid = itemTypeID;
                // The config stores a level, which RefineCfg.GetExpByItemLev converts here to an
                // experience value.
                item.experience = RefineCfg.GetExpByItemLev(itemExperience);
                item.itemNum = 1;
                item.itemType = System.Convert.ToInt32(XUtil.GetItemTypeByTypeID(itemTypeID));
                items.Add(item);
            }
        }
    }

    /* 请求签到的返回响应 */
    public static void SignInRet(bool ok, WWW www, byte[] resultBytes, string httpError)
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
                Debug.Log("签到成功");
                postStream.ReadString(ref resultContent);	// 再读取返回包内容
                JSON_SignInAwardsAck retJson = JsonMapper.ToObject<JSON_SignInAwardsAck>(resultContent);
                // The reply's money and gem are written as the player's new values, not added to
                // the current ones.
                int money = retJson.money;
                int gem = retJson.gem;

                // 更改玩家数值
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.money, money);
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, gem);
                // 签到及时生效，如果提前点击签到按钮
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.sign, 1);

                // 增加物品
                foreach (JSON_Item retitem in retJson.items)
                {
                    // 检查物品是否存在，因为可能是升级物品（材料类除外）
                    Item item = null;
                    DataMgr.PlayerSelf.ItemList.TryGetValue(retitem.id, out item);
                    // Same merge rule as the other reward replies: an existing id of Material type
                    // is overwritten in place, and anything else is added as a new Item.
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
                retErrorMsg = "签到失败： " + ack.msg;
            }

            postStream.EndRead();
        }
        else
        {
            retErrorMsg = "签到失败, 网络错误： " + httpError;
        }
        
        // 显示错误
        XUtil.ShowErrorTip(retErrorMsg);
    }
}
