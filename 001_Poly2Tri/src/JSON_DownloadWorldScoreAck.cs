/*
 * Reply to a world-ranking page request; NetWorldRank turns each scores entry into a RankingInfo
 * and hands page and rolerank to MainUI.
 */
using UnityEngine;
using System.Collections.Generic;

// 得分排名信息（世界排名）
public class JSON_DownloadWorldScoreAck
{
    public List<JSON_WorldScore> scores = new List<JSON_WorldScore>();
    public int page = 0;       // 第几页的排行榜
    public int rolerank;        // 玩家在世界排行榜上的名次

    public JSON_DownloadWorldScoreAck()
    {
    }

    // 把请求报文对象变换为 Json 字符串，准备用HTTP发送
    public string ToJson()
    {
        string strJson = LitJson.JsonMapper.ToJson(this);
        return strJson;
    }
}
