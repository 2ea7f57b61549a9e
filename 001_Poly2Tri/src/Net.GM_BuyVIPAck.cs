/*
 * Reply shape with the new gem count, VIP expiration and server time as integers.
 */
using LitJson;


public class JSON_BuyVIPAck
{
	public int gem;
	public int vipExpiration;
    public int serverTime;
	public JSON_BuyVIPAck(){}
	public string ToJson()
	{
		string str; str = JsonMapper.ToJson(this); return str;
	}
}
