/*
 * Request body saving one task's id, type, finish and obtain flags and its key/value progress
 * pairs, serialized by LitJson.
 */
using System.Collections.Generic;

public class JSON_SaveTaskReq
{
    public string sessionid;
    public int taskid;
    public int tasktype;
    public int isfinish;
    public int isobtain;
    public List<KeyValuePair<string, string>> taskdata = new List<KeyValuePair<string, string>>();
    public JSON_SaveTaskReq() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}
