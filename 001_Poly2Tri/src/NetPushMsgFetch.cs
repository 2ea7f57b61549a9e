/*
 * Polls the server for push messages and applies them to the local player. OnPushMsgFetchProc
 * drives it by adding up frame time. Every 5 seconds, while logged in, not relinking and not in
 * battle, it calls PushMsgFetch, which posts the session, account, player id and LastMsgFetchID.
 * PushMsgFetchRet reads an error record and then the message list, and routes each message by
 * type. Strength and server-time updates are applied directly, GM and reward types go to
 * ProcessGMTradeMsg, and all others become PushMessage entries through ProcessPushMsg, which also
 * advances LastMsgFetchID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class NetPushMsgFetch
{
	/// <summary>
	/// Seconds of frame time added up since the last fetch window. It is static, so every caller
	/// shares it, and it is set back to 0 when a window elapses or when there is no session.
	/// </summary>
	private static float m_msgFetchTimer = 0;
	/// <summary>
	/// 获取消息列表
	/// </summary>
    public static void PushMsgFetch()
	{
		JSON_PushMsgFetchReq jsonSendInfo = new JSON_PushMsgFetchReq();
		jsonSendInfo.sessionid = DataMgr.SessionID;
		jsonSendInfo.accountName = DataMgr.PlayerSelf.Prop.Get<string>(PlayerPropType.accountName);
		jsonSendInfo.id = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.id);
		// Only messages with an id above this are expected back. The value is raised only in
		// ProcessPushMsg, so types applied directly or routed to ProcessGMTradeMsg do not move it.
		jsonSendInfo.lastMsgID = DataMgr.LastMsgFetchID;
		
		// The request travels as a single form field named json that holds the serialized request.
		PostStream postData = new PostStream();
		postData.BeginWrite(true);
		postData.Write("json", jsonSendInfo.ToJson());
		postData.EndWrite();
		
		HttpReqMgr.PostRequest(postData, HttpReqMgr.GetSvrUrl(SvrURL.PushMsgFetch), PushMsgFetchRet);
	}
	
	/// <summary>
	/// 获取消息列表 返回
	/// </summary>
	public static void PushMsgFetchRet(bool ok, WWW www, byte[] resultBytes, string httpError)
	{
		string errorString = string.Empty;
		
		if (ok) 
		{
			string stringBuffer = string.Empty;
			string jsonString = string.Empty;
			
			PostStream resultStream = new PostStream();
			resultStream.BeginRead(true, resultBytes);
			// The response holds two strings in order: an error record first, then the payload,
			// which is read only when the error code is 0.
			resultStream.ReadString(ref stringBuffer);
			
			JSON_XErrorAck jsonError = JsonMapper.ToObject<JSON_XErrorAck>(stringBuffer);
			
			if(jsonError.error == 0)
			{
				resultStream.ReadString(ref jsonString);
				JSON_PushMsgFetchAck jsonPushMsgFetch = JsonMapper.ToObject<JSON_PushMsgFetchAck>(jsonString);
				
				foreach(var message in jsonPushMsgFetch.messages)
				{
					// The wire type is an int cast straight to PushMsgType. Values not named in
					// the cases below fall to the default branch and are stored as ordinary
					// messages.
					PushMsgType msgType = (PushMsgType)message.type;
					switch (msgType)
					{
						case PushMsgType.ResumeStrength:
							DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.strength, message.selfstrength);
						break;
						case PushMsgType.ServerTime:
						{
							// The previous server time must be read before the Set below
							// overwrites it; otherwise both dates would always match and the daily
							// reset would never fire.
							long oldTime = DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.serverTime);
							long newTime = message.serverTime;
							
							// Formatted calendar dates are compared rather than raw seconds. The
							// reset therefore fires on any day change, such as 23:59 one day to
							// 00:04 the next, but not on a jump within the same day.
							string oldYMD = XUtil.GetTime(oldTime).ToString("yyyy-MM-dd");
							string newYMD = XUtil.GetTime(newTime).ToString("yyyy-MM-dd");
							
							DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.serverTime, message.serverTime);
							//侦测：是否00：00 刷新关卡次数
							if (oldYMD != newYMD)
							{
								// On a day rollover the player's level counts are reset and the
								// daily task list is rebuilt.
								DataMgr.PlayerSelf.ResetAllLevel();
								Task.InitEveryDayTaskList();
								
							}
						}
						break;
						case PushMsgType.GMRefreshGem:
						case PushMsgType.GMRefreshMoney:
						case PushMsgType.GMRefreshItem:
						case PushMsgType.GMRefreshVIP:
						case PushMsgType.GMRefreshStrength:
						case PushMsgType.RechargeGem:
						case PushMsgType.GMClearItem:
						case PushMsgType.ResetRank:
						case PushMsgType.ReceiveMail:
							ProcessGMTradeMsg(message);
						break;
						default:
							ProcessPushMsg(message);
						break;
					}
				}
			}
			else
			{
				// Session-loss codes open the relink UI. While that UI's instance exists,
				// OnPushMsgFetchProc also stops polling.
				if(jsonError.error == Convert.ToInt32(XErrorType.AccountLogElsewhere))
				{
					RelinkUI.RelinkUIShow(" 你的账号在别处登陆!");	// 你的账号在别处登陆
				}
				else if(jsonError.error == Convert.ToInt32(XErrorType.UserNoLogin))
				{
					RelinkUI.RelinkUIShow(" 你的账号已经离线!");
				}

				errorString = "获取消息失败： " + jsonError.msg;
			}
			
			resultStream.EndRead();
		}
		else
		{
			errorString = "获取消息失败, 网络错误： " + httpError;
		}
		
		// This is called on every path. errorString stays empty when the fetch and parse succeed.
		XUtil.ShowErrorTip(errorString);
	}

    public static void ProcessPushMsg(JSON_PushMsg message)
    {
        // LastMsgFetchID only ever grows, so ids that arrive out of order within one batch still
        // leave it at the highest id seen.
        int msgID = message.id;

        //获取到的消息ID大于本地保存的msgID          
        if (msgID > DataMgr.LastMsgFetchID)
            DataMgr.LastMsgFetchID = msgID;
        
        PushMessage curMessage = new PushMessage();
        curMessage.Prop.Set<int>(PushMsgPropType.id, msgID);
        curMessage.Prop.Set<int>(PushMsgPropType.recvuserid, message.recvuserid);
        curMessage.Prop.Set<int>(PushMsgPropType.senduserid, message.senduserid);
        curMessage.Prop.Set<int>(PushMsgPropType.sendericon, message.sendericon);
        curMessage.Prop.Set<int>(PushMsgPropType.type, message.type);
        curMessage.Prop.Set<int>(PushMsgPropType.id, msgID);

        curMessage.Prop.Set<string>(PushMsgPropType.title, message.title);
        curMessage.Prop.Set<string>(PushMsgPropType.sendNickname, message.sendNickname);
        curMessage.Prop.Set<string>(PushMsgPropType.msg_time, message.msg_time);
        curMessage.Prop.Set<int>(PushMsgPropType.senderExp, message.sendexp);
        
        // json == 1 marks msg as a nested JSON payload carrying text, currency amounts and items.
        // Otherwise msg is stored as plain text.
        if (message.json == 1)
        {
            JSON_PushMsgData pushMsg = JsonMapper.ToObject<JSON_PushMsgData>(message.msg);			

			curMessage.Prop.Set<string>(PushMsgPropType.msg_content, pushMsg.msg);
			curMessage.Prop.Set<int>(PushMsgPropType.strength, pushMsg.strength);
			curMessage.Prop.Set<int>(PushMsgPropType.money, pushMsg.money);
			curMessage.Prop.Set<int>(PushMsgPropType.gem, pushMsg.gem);
			curMessage.Prop.Set<int>(PushMsgPropType.depositGem, pushMsg.depositGem);
			
			// Items are copied into client-side ItemInPushMsg objects. When the items array is
			// empty, no itemslist property is set at all.
			List<ItemInPushMsg> itemList = new List<ItemInPushMsg>();
			foreach( var item in pushMsg.items)
			{
				ItemInPushMsg curItem = new ItemInPushMsg();
				curItem.id = item.id;
				curItem.typeid = item.typeid;
				curItem.experience = item.experience;
				curItem.equippos = item.equippos;
				curItem.itemNum = item.itemNum;
				itemList.Add(curItem);
				curMessage.Prop.Set<List<ItemInPushMsg>>(PushMsgPropType.itemslist, itemList);
			}
        }
        else
        {
			curMessage.Prop.Set<string>(PushMsgPropType.msg_content, message.msg);
        }

        DataMgr.PlayerSelf.AddPushMessage(curMessage);        // 添加到消息列表
    }
	//根据消息类型消除红点
    public static XHeroMsgType GetMsgType(int msgType)
    {		
        // Maps a raw push type to a display category. GiveStrength counts as Friend, the listed
        // GM, time, recharge and friend-request types count as System, and anything else counts as
        // Other.
        XHeroMsgType messageType = XHeroMsgType.Other;
		PushMsgType msgTypeObj = (PushMsgType)msgType;
        switch (msgTypeObj)
        {
            case PushMsgType.GiveStrength:
                messageType = XHeroMsgType.Friend;
                break;
			case PushMsgType.ResumeStrength:
			case PushMsgType.ServerTime:
			case PushMsgType.GMRefreshGem:
			case PushMsgType.GMRefreshMoney:
			case PushMsgType.GMRefreshItem:
			case PushMsgType.GMRefreshVIP:
			case PushMsgType.GMRefreshStrength:
			case PushMsgType.RechargeGem:
			case PushMsgType.HetiGiveMoney:
			case PushMsgType.GMClearItem:
            case PushMsgType.BeAddFriend:
				//移除不需要显示的消息类型：包括GM管理的内容和大消息
                messageType = XHeroMsgType.System;
                break;
            default:
                messageType = XHeroMsgType.Other;
                break;
        }
        return messageType;
    }
	
    public static void ProcessGMTradeMsg(JSON_PushMsg message)
    {
        // Messages of these types that are not JSON are ignored entirely. The payload's fields
        // overwrite the player's values through Set rather than adding to them.
        if (message.json == 1)
        {
            JSON_PushMsgData pushMsg = JsonMapper.ToObject<JSON_PushMsgData>(message.msg);
			PushMsgType msgType = (PushMsgType)message.type;
			switch (msgType)
			{
				case PushMsgType.GMRefreshStrength:
					DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.strength, pushMsg.strength);
					break;
				case PushMsgType.GMRefreshGem:
				case PushMsgType.RechargeGem:
					DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, pushMsg.gem);
					DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.depositGem, pushMsg.depositGem);
					break;
				case PushMsgType.GMRefreshMoney:
					DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.money, pushMsg.money);
					break;
				case PushMsgType.GMRefreshVIP:
					DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.vipExpiration, pushMsg.vipExpiration);
					DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.serverTime, pushMsg.serverTime);
					break;
				case PushMsgType.GMClearItem:		// 清空道具
					DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, pushMsg.gem);
					DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.strength, pushMsg.strength);
					DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.money, pushMsg.money);
					// Currencies are set from the payload before the inventory is emptied, and no
					// items are added back.
					DataMgr.PlayerSelf.ClearItem();
					break;
				case PushMsgType.GMRefreshItem:
					// The inventory is cleared first, so the payload's item list becomes the
					// complete new inventory.
					DataMgr.PlayerSelf.ClearItem();
					//物品
					foreach(var item in pushMsg.items)
					{
						Item curItem = new Item();
						curItem.Prop.Set<int>(ItemPropType.id, item.id);
						curItem.Prop.Set<int>(ItemPropType.typeid, item.typeid);
						curItem.Prop.Set<int>(ItemPropType.experience, item.experience);
						curItem.Prop.Set<int>(ItemPropType.equipPos, item.equippos);
						curItem.Prop.Set<int>(ItemPropType.itemNum, item.itemNum);
						DataMgr.PlayerSelf.AddItem(curItem);
					}
					break;
                case PushMsgType.ResetRank:
                    {//排名 奖励
                        DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, pushMsg.gem);
                        DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.money, pushMsg.money);
                        DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.sunrex, pushMsg.sunrex);

                        // The raw message is queued, not the parsed payload. PushMsgPopWndMgr
                        // parses msg again when the window is shown.
                        PushMsgPopWndMgr.AddPushMsgPopWnd(message);
                        break;
                    }
                case PushMsgType.ReceiveMail:
                    {
                        DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, pushMsg.gem);

                        PushMsgPopWndMgr.AddPushMsgPopWnd(message);
                        break;
                    }
				default:
					break;
			}
        }
    }

    public static void OnPushMsgFetchProc()
    {
        // Without a session the timer is held at 0, so the first fetch after login waits a full 5
        // seconds.
        if (DataMgr.SessionID == null || DataMgr.SessionID == string.Empty)
        {
            m_msgFetchTimer = 0f;
            return;
        }
        //断线重连
        if(Singleton<RelinkUI>.Instance)
        {
            // While the relink UI exists, the timer neither advances nor resets.
            return;
        }
        m_msgFetchTimer += Time.deltaTime;
        if (m_msgFetchTimer < 5f)
        {
            return;
        }
        // The timer is reset before the battle check, so during battle each 5-second window passes
        // without a fetch.
        m_msgFetchTimer = 0f;
        //战斗不获取
        if (Singleton<Battle>.Instance)
        {
            return;
        }

        PushMsgFetch();
        // VIP state is refreshed at the same 5-second cadence, and only when a fetch is actually
        // sent.
        DataMgr.PlayerSelf.VIPUpdate();
    }
}
