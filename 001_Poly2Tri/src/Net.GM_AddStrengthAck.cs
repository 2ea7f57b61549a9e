/*
 * Reply shape for added strength; AddStrengthRet reads only totalStrength.
 */
using LitJson;


public class JSON_AddStrengthAck
{
	public int addStrength;
	public int totalStrength;
	public JSON_AddStrengthAck(){}
	public string ToJson()
	{
		string str; str = JsonMapper.ToJson(this); return str;
	}
}
