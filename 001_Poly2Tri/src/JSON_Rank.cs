/*
 * Ranking request carrying the session and a page number, filled by NetWorldRank.WorldRank; page
 * defaults to 0.
 */
using UnityEngine;

public class JSON_Rank
{
    public string sessionid;
    public int page = 0;	// 获取第几页排行榜信息

    public JSON_Rank()
    {
    }

    // 把请求报文对象变换为 Json 字符串，准备用HTTP发送
    public string ToJson()
    {
        string strJson = LitJson.JsonMapper.ToJson(this);
        return strJson;
    }
}
