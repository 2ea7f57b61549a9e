/*
 * Fetches one page of the world ranking and hands it to MainUI. WorldRank posts the session id and
 * page number. On error 0, WorldRankRet turns every JSON_WorldScore in the reply into a
 * RankingInfo, saves the list with the page and the player's own rank, and shows the world
 * ranking. Failures become a message for XUtil.ShowErrorTip.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class NetWorldRank
{
    public static void WorldRank(int page)
    {
        JSON_Rank jsonReq = new JSON_Rank();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.page = page;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();

        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.WorldRank), WorldRankRet);
    }

    public static void WorldRankRet(bool ok, WWW www, byte[] resultBytes, string httpError)
    {
        string retErrorMsg = string.Empty;		// 需要弹出的错误信息

        if (ok) // 响应成功，接下来看请求结果
        {
            string resultCode = string.Empty;
            string resultContent = string.Empty;

            PostStream postStream = new PostStream();
            postStream.BeginRead(true, resultBytes);
            postStream.ReadString(ref resultCode);		// 先读取返回码
            JSON_XErrorAck ack = JsonMapper.ToObject<JSON_XErrorAck>(resultCode);
            if (ack.error == 0) // 请求成功
            {
                Debug.Log("获取玩家得分成功");
                postStream.ReadString(ref resultContent);	// 再读取返回包内容
                JSON_DownloadWorldScoreAck retJson = JsonMapper.ToObject<JSON_DownloadWorldScoreAck>(resultContent);

                List<RankingInfo> worldRankList = new List<RankingInfo>();
                // Ranks are positions within this reply and start at 1 whatever the page: three
                // scores give ranks 1, 2 and 3 on page 0 and on page 2 alike.
                int nameIndex = 1;
                foreach (JSON_WorldScore worldScore in retJson.scores)
                {
                    // 获取玩家呢称
                    string nickName = worldScore.nickName;

                    // nickName, score, heroExp and heroTypeid are copied as they arrive, and
                    // entries keep the server's order.
                    RankingInfo info = new RankingInfo();
                    info.rank = nameIndex;
                    info.name = nickName;
                    info.score = worldScore.score;
                    info.heroExp = worldScore.heroExp;
                    info.typeid = worldScore.heroTypeid;

                    worldRankList.Add(info);

                    ++nameIndex;
                }

                // 保存全球排行榜
                Singleton<MainUI>.Instance.SaveWorldRankInfo(worldRankList, retJson.page, retJson.rolerank);
                
                // 显示全球排行榜
                Singleton<MainUI>.Instance.ShowRankingInfo(RankingType.World);
            }
            else
            {
                retErrorMsg = "获取玩家得分失败： " + ack.msg;
            }

            postStream.EndRead();
        }
        else
        {
            // Network failures carry a generic connection message instead of the ranking wording
            // used for server errors.
            retErrorMsg = "连接失败, 网络错误： " + httpError;
        }
        
        XUtil.ShowErrorTip(retErrorMsg);
    }
}
