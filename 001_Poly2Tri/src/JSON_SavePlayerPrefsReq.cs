/*
 * Request that saves one player preference key and value under the session, serialized whole by
 * LitJson.
 */
using UnityEngine;
using LitJson;

public class JSON_SavePlayerPrefsReq
{
    public string sessionid;
    public string playerPref_key = string.Empty;
    public string playerPref_value = string.Empty;

    public string ToJson()
    {
        string sJson = JsonMapper.ToJson(this);
        return sJson;
    }
}
