/*
 * Server reply echoing one saved player preference key and value, also serializable to JSON.
 */
using UnityEngine;
using LitJson;

public class JSON_SavePlayerPrefsAck
{
    public string playerPref_key = string.Empty;
    public string playerPref_value = string.Empty;

    public string ToJson()
    {
        string sJson = JsonMapper.ToJson(this);
        return sJson;
    }
}
