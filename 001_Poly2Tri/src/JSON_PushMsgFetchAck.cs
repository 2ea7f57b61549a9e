using UnityEngine;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// One pushed message. When json is 1, msg carries a nested JSON_PushMsgData string.
/// </summary>
public class JSON_PushMsg
{
	public int id;

	public int recvuserid;

	public int sendericon;

	public int senduserid;

	public int sendexp;

	public int type;
	// 体力 
	public int selfstrength;
	// 服务器时间
	public int serverTime;

	public string title = string.Empty;

	public string sendNickname = string.Empty;

	public string msg = string.Empty;

    public string msg_time = string.Empty;

	public int json;
}

/// <summary>
/// Item entry inside a pushed message payload.
/// </summary>
public class JSON_ItemInMsg
{
	public int id;
	
	public int typeid;
	
	public int experience;
	
	public int equippos;
	
	public int itemNum;
};

/// <summary>
/// Reply to a push-message fetch: the messages newer than the request's lastMsgID.
/// </summary>
public class JSON_PushMsgFetchAck
{
	public List<JSON_PushMsg> messages = new List<JSON_PushMsg>();
}
