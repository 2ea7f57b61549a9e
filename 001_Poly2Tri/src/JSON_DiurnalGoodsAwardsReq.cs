/*
 * Holds request and acknowledgement shapes for settlement, sign-in, task and item-giving rewards,
 * each turned into JSON text by LitJson's JsonMapper. Request classes carry a sessionid plus a
 * RewardItem list, and the matching acknowledgement classes carry a JSON_Item list. Each ToJson
 * serializes the object's own public fields.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
public class JSON_SettlementAwardsReq {
	public string sessionid;
	public int money;
	public int experience;
	public int levelID;
	public int star;
	public int sunrex;
	public int finishLevel;
	/// <summary>
	/// Starting with an empty list makes the JSON hold an empty array rather than null when nothing
	/// is added.
	/// </summary>
	public List<RewardItem> items = new List<RewardItem>();

	public JSON_SettlementAwardsReq(){	}
	public string ToJson()
	{
		// JsonMapper writes public fields under their own names, so renaming a field changes the
		// JSON key.
		string AS = JsonMapper.ToJson(this);
		return AS;
	}
}
public class JSON_SettlementAwardsAck{
	public int money;
	public int experience;
	public int levelID;
	/// <summary>
	/// The key here is maxstar, while the request uses star.
	/// </summary>
	public int maxstar;
	public int sunrex;
	public int finishLevel;
	public List<JSON_Item> items = new List<JSON_Item>();
	/// <summary>
	/// A parameterless constructor lets LitJson build an instance when reading JSON into this type.
	/// </summary>
	public JSON_SettlementAwardsAck(){}
	public string ToJson()
	{
		string AS = JsonMapper.ToJson(this);
		return AS;
	}
}
public class JSON_SignInAwardsReq{
	public string sessionid;
	public int cur_sign_continue_count;
	public int cur_sign_total_count;
	public int money;
	public int gem;
	public List<RewardItem> items = new List<RewardItem>();
	public JSON_SignInAwardsReq(){}
	public string ToJson()
	{
		string AS = JsonMapper.ToJson(this);
		return AS;
	}
}
public class JSON_SignInAwardsAck{
	public int sign_continue_count;
	public int sign_total_count;
	public int money;
	public int gem;
	public List<JSON_Item> items = new List<JSON_Item>();
	public JSON_SignInAwardsAck(){}
	public string ToJson()
	{
		string AS = JsonMapper.ToJson(this);
		return AS;
	}
}
public class JSON_TaskAwardReq{
	public string sessionid;
	public int taskid;
	public int money;
	public int gem;
	public int sunrex;
	public List<RewardItem> items = new List<RewardItem>();
	public JSON_TaskAwardReq(){}
	public string ToJson()
	{
		string AS = JsonMapper.ToJson(this);
		return AS;
	}
}
public class JSON_TaskAwardAck{
	public int taskid;
	public int money;
	public int gem;
	public int sunrex;
	/// <summary>
	/// These flags are ints, so they serialize as numbers, not true or false.
	/// </summary>
	public int isfinish;
	public int isobtain;
	public List<JSON_Item> items = new List<JSON_Item>();
	public JSON_TaskAwardAck(){}
	public string ToJson()
	{
		string AS = JsonMapper.ToJson(this);
		return AS;
	}
}
public class JSON_GiveItemReq{
	public string sessionid;
	public List<RewardItem> items = new List<RewardItem>();
	public JSON_GiveItemReq(){}
	public string ToJson()
	{
		string AS = JsonMapper.ToJson(this);
		return AS;
	}
}
public class JSON_GiveItemAck{
	public List<JSON_Item> items = new List<JSON_Item>();
	public JSON_GiveItemAck(){}
	public string ToJson()
	{
		string AS = JsonMapper.ToJson(this);
		return AS;
	}
}
