using System.Collections.Generic;

/// <summary>
/// Save reply; isfinish, isobtain and taskdata are copied onto the task with this taskid. taskdata
/// is read as JSON_TaskData so LitJson can fill it.
/// </summary>
public class JSON_SaveTaskAck
{
    public int taskid;
    public int isfinish;
    public int isobtain;
    public List<JSON_TaskData> taskdata = new List<JSON_TaskData>();
    public JSON_SaveTaskAck() { }
    public string ToJson()
    {
        return LitJson.JsonMapper.ToJson(this);
    }
}

/// <summary>
/// One saved pair of a task's data as the server sends it back: the Key and Value of the pair the
/// request carried (JSON_SaveTaskReq). LitJson can't set a KeyValuePair's read-only members, so
/// the reply is read into this class.
/// </summary>
public class JSON_TaskData
{
    public string Key = string.Empty;
    public string Value = string.Empty;
}
