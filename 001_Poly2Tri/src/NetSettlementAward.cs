/*
 * Settles a level's rewards. SettlementAwards posts the money, sunrex, experience, star, items,
 * level id and finished flag, and picks one of two reply callbacks so the isCurFinished value
 * reaches the shared handler. On success, the handler overwrites money and sunrex with the
 * server's totals, updates the level's finish flag and max star, merges items, and fires the
 * battle and pass-level task triggers. Failures are only logged.
 */
using System.Collections.Generic;
using UnityEngine;

//结算领取关卡奖励
public class NetSettlementAward
{
	public NetSettlementAward(){}

    public static void SettlementAwards(int money, int sunrex, int experience, int star, List<RewardItem> items, int levelID, int isFinished, int isCurFinished)
    {
        JSON_SettlementAwardsReq req = new JSON_SettlementAwardsReq();
        req.sessionid = DataMgr.SessionID;
        req.money = money;
        req.experience = experience;
        req.items = items;
        req.levelID = levelID;
        req.star = star;
        req.sunrex = sunrex;
        req.finishLevel = isFinished;

        PostStream writeStream = new PostStream();
        writeStream.BeginWrite(true);
        writeStream.Write("json", req.ToJson());
        writeStream.EndWrite();
        // The URL is the same either way; the callback choice is the only way isCurFinished
        // reaches the reply. A value of 1 picks the wrapper passing 1, and any other value, e.g.
        // 2, picks the one passing 0.
        if (isCurFinished == 1)
            HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.SettlementAwards), SettlementAwardsCurFinishedRet);
        else
            HttpReqMgr.PostRequest(writeStream, HttpReqMgr.GetSvrUrl(SvrURL.SettlementAwards), SettlementAwardsCurNotFinishedRet);
    }
    
	//------------------------------------------------
    public static void SettlementAwardsCurFinishedRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        SettlementAwardsRet(ok, www, resultBytes, httpError, 1);
    }

    public static void SettlementAwardsCurNotFinishedRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        SettlementAwardsRet(ok, www, resultBytes, httpError, 0);
    }

    /// <summary>
    /// Returns ok, set to false when the server reports an error, but both callers discard the
    /// result.
    /// </summary>
    public static bool SettlementAwardsRet(bool ok, WWW www, byte[] resultBytes, string httpError, int isCurFinished)
	{
		if(ok)
		{
			string key = string.Empty;
			string jsonData = string.Empty;

			PostStream readStream = new PostStream();
			readStream.BeginRead(true, resultBytes);
			readStream.ReadString(ref key);

			JSON_XErrorAck Result = LitJson.JsonMapper.ToObject<JSON_XErrorAck>(key);
			if(Result.error == 0)
			{
				Debug.Log("结算奖励成功");
				readStream.ReadString(ref jsonData);
				JSON_SettlementAwardsAck info = LitJson.JsonMapper.ToObject<JSON_SettlementAwardsAck>(jsonData);

                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.money, info.money);
                DataMgr.PlayerSelf.Prop.Set(PlayerPropType.sunrex, info.sunrex);

                int _levelID = info.levelID;
                // A level id missing from LevelList leaves level data untouched, while money and
                // items are still applied.
                if (DataMgr.PlayerSelf.LevelList.ContainsKey(_levelID))
                {
                    DataMgr.PlayerSelf.LevelList[_levelID].Prop.Set(LevelPropType.finishLevel, info.finishLevel);
                    DataMgr.PlayerSelf.LevelList[_levelID].Prop.Set(LevelPropType.maxStar, info.maxstar);
                }
                foreach (JSON_Item i in info.items)
				{
                    Item have = null;
                    DataMgr.PlayerSelf.ItemList.TryGetValue(i.id, out have);

                    // Material items already owned have their type and count overwritten;
                    // everything else, including new ids, is added as a new Item.
                    if (have != null && XUtil.GetItemTypeByTypeID(i.typeid) == ItemType.Material)
				    {
                        have.Prop.Set(ItemPropType.typeid, i.typeid);
                        have.Prop.Set(ItemPropType.itemNum, i.itemNum);
				    }
				    else
				    {
                        Item item = new Item();
                        item.Prop.Set(ItemPropType.id, i.id);
                        item.Prop.Set(ItemPropType.typeid, i.typeid);
                        item.Prop.Set(ItemPropType.experience, i.experience);
                        item.Prop.Set(ItemPropType.equipPos, i.equippos);
                        item.Prop.Set(ItemPropType.itemNum, i.itemNum);
				        DataMgr.PlayerSelf.AddItem(item);
				    }
				}
                // Triggers fire only when the server reports the level finished and the caller
                // passed 1; e.g. finishLevel 1 with isCurFinished 0 fires nothing. Pass-level
                // fires only on the Level map type.
                if (info.finishLevel == 1 && isCurFinished == 1)
                {
                    TaskTriggerMgr.TriggerFinishBattle();
                    if ((int)DataMgr.CurMapType == (int)MapType.Level)
                    {
                        TaskTriggerMgr.TriggerPasslevel();
                    }
                }
            }
			else
			{
				Debug.Log("领取物品失败： " + Result.msg);
                ok = false;
			}

			readStream.EndRead();
		}
		else
		{
			Debug.Log("领取物品失败, 网络错误： " + httpError);
		}
        return ok;
    }
}
