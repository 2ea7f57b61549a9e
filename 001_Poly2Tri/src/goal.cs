/*
 * Plain data classes whose public fields LitJson maps one to one to JSON keys, so field names must
 * match the keys the server sends. JSON_XErrorAck is parsed first from each reply. The callers
 * shown treat error 0 as success and show msg otherwise.
 */
#region 应答--错误返回
public class JSON_XErrorAck
{
    /// <summary>
    /// Defaults to 0, so a reply without an error key parses as success.
    /// </summary>
    public int error = 0;
	public string msg = string.Empty;

    public JSON_XErrorAck()
    {
    }

    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}

public class JSON_Sessionid
{
    public string sessionid;

    public JSON_Sessionid()
    {
    }

    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}

public class JSON_Item
{
    public int id;
    public int typeid;
    public int experience;
    public int equippos;
    public int itemNum;

    public JSON_Item()
    { 
    
    }
}

public class JSON_PlayBaseInfo
{
    public int id;
    public string accountName = string.Empty;
    public string email = string.Empty;
    public string nickName = string.Empty;
    public int icon;
    public int money;
    public int gem;
    public int depositGem;
    public int vipExpiration;
    public int serverTime;
    public int receiveGift;
    public int strength;
    public int sign;
    public int signinContinueCount;
    public int signinTotalCount;
    public int highScore;
    public string sessionid = string.Empty;
    public int attackNum;
    public int freeBigSkillUseTimes;
    public int firstlogin;
    public int openGM;
    public int sunrex;
}

public class RewardItem
{
    public int typeid;
    public int experience;
    public int itemType;
    public int itemNum;
    
    public RewardItem()
    {
    }
}
#endregion
