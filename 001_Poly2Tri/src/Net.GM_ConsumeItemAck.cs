/*
 * Reply shape giving the consumed item's id and its remaining count.
 */
using LitJson;


public class JSON_ConsumeItemAck
{
	public int itemid;
	public int itemNum;
	public JSON_ConsumeItemAck(){}
	public string ToJson()
	{
		string str; str = JsonMapper.ToJson(this); return str;
	}
}
