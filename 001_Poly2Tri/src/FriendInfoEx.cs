using UnityEngine;
using LitJson;

/// <summary>
/// Extended friend record. The public field names must match the server JSON keys for LitJson to
/// map them.
/// </summary>
public class FriendInfoEx
{
    // 角色ID
    public int id;

    //昵称
	public string nickName = string.Empty;
	
	// 冒险
	public int attackNum;
	
	// VIP到期时间
	public int vipExpiration;
	
	//使魔ID
	public int heroTypeid;
	
	//使魔等级
	public int heroExp;
		
	//助战者ID
	public int heroAssistTypeid;
	
	//助战者等级
	public int heroAssistExp;
	
	//城墙ID
	public int wallTypeid;
	
	//城墙等级
	public int wallExp;
}
