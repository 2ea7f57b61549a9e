/*
 * Request body for a granted item: type id, experience, price and the numeric item category.
 */
using LitJson;


public class JSON_GMBuyItemReq
{
	public string sessionid;
	public int typeid;
	public int experience;
	public int needMoney;
	public int itemType;
	public JSON_GMBuyItemReq(){}
	public string ToJson()
	{
		string str; str = JsonMapper.ToJson(this); return str;
	}
}
