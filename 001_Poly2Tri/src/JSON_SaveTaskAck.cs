using System.Collections.Generic;

public class JSON_SaveTaskAck
{
    public int taskid;
    public int isfinish;
    public int isobtain;
    public List<KeyValuePair<string, string>> taskdata = new List<KeyValuePair<string, string>>();
    public JSON_SaveTaskAck() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
