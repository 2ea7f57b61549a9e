using System.Collections.Generic;

/// <summary>
/// Payload of a pushed message whose json flag is 1: the player's totals after the change, the
/// rank reward and the items it carries.
/// </summary>
public class JSON_PushMsgData
{
	public string msg = string.Empty;
	public int strength;
	public int money;
	public int gem;
	public int depositGem;
	public int sunrex;
	public int vipExpiration;
	public int serverTime;
	public int rankID;
	public int rankTime;
	public int AddGem;
	public int AddMoney;
	public int AddSunrex;
	public List<JSON_ItemInMsg> items = new List<JSON_ItemInMsg>();
}
