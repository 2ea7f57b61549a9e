/*
 * Reply shape for added sunrex; AddSunrexRet stores only totalSunrex.
 */
using LitJson;


public class JSON_AddSunrexAck
{
	public int addSunrex;
	public int totalSunrex;
	public JSON_AddSunrexAck(){}
	public string ToJson()
	{
		string str; str = JsonMapper.ToJson(this); return str;
	}
}
