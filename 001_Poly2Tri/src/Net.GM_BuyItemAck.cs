using LitJson;


/// <summary>
/// GM item grant reply: the item as stored and the player's money afterwards.
/// </summary>
public class JSON_GMBuyItemAck
{
	public JSON_Item item = new JSON_Item();
	public int curmoney;
	public JSON_GMBuyItemAck(){}
	public string ToJson()
	{
		string str; str = JsonMapper.ToJson(this); return str;
	}
}
