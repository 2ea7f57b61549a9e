/*
 * Request body for fetching push messages newer than lastMsgID, serialized whole by LitJson.
 */
using UnityEngine;
using LitJson;

public class JSON_PushMsgFetchReq
{
	public string sessionid;
	
	public string accountName;

	public int id;

    public int lastMsgID;

    public string ToJson()
    {
        string sJson = JsonMapper.ToJson(this);
        return sJson;
    }
}
