/*
 * Uploads a score with the session id and handles the reply. On error 0 the returned highScore is
 * stored on the player and passed to TaskTriggerMgr.TriggerHighScoreTo, and the rank data goes to
 * whichever score screen is showing. Server and network failures become a message for
 * XUtil.ShowErrorTip.
 */
using UnityEngine;
using LitJson;

public class NetUploadScore
{
    // 上传得分给后台
    public static void UploadScore(int score)
    {
        JSON_UploadScoreReq jsonReq = new JSON_UploadScoreReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.score = score;

        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();

        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.UploadScore), UploadScoreRet);
    }

    // 上传得分的返回响应
    public static void UploadScoreRet(bool ok, WWW www, byte[] resultBytes, string httpError)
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
                Debug.Log("上传得分成功");
                postStream.ReadString(ref resultContent);	// 再读取返回包内容
                JSON_UploadScoreAck retJson = JsonMapper.ToObject<JSON_UploadScoreAck>(resultContent);
                // The reply's highScore replaces the stored value before the trigger runs with the
                // same number.
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.highScore, retJson.highScore);
                TaskTriggerMgr.TriggerHighScoreTo(retJson.highScore);

                // 界面显示信息
                if (Singleton<ScoreUI>.Instance && Singleton<ScoreUI>.Instance.gameObject.activeSelf)
                {
                    // ScoreUI takes precedence when both screens are active. ResurrectionUI is
                    // told only when ScoreUI is missing or inactive, and with neither active no
                    // screen gets the rank, rankLastScore and curScore values.
                    Singleton<ScoreUI>.Instance.OnUploadScoreOK(retJson.rank, retJson.rankLastScore, retJson.curScore);
                }
                else if (Singleton<ResurrectionUI>.Instance && Singleton<ResurrectionUI>.Instance.gameObject.activeSelf)
                {
                    Singleton<ResurrectionUI>.Instance.OnUploadScoreOK(retJson.rank, retJson.rankLastScore, retJson.curScore);
                }
            }
            else
            {
                retErrorMsg = "上传得分失败： " + ack.msg;
            }

            postStream.EndRead();
        }
        else
        {
            retErrorMsg = "上传得分失败, 网络错误： " + httpError;
        }
        
        XUtil.ShowErrorTip(retErrorMsg);
    }
}
