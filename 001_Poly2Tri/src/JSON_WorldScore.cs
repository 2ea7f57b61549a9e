/*
 * One world-ranking row inside JSON_DownloadWorldScoreAck.scores; nickName defaults to empty and
 * the class has no ToJson.
 */
using LitJson;

// 得分记录
public class JSON_WorldScore
{
    public int score;       // 实际得分
    public string nickName = string.Empty;	// 玩家登录账户名 
    public int heroTypeid;  // 玩家当前使用的英雄类型ID
    public int heroExp;     // 玩家当前使用的英雄的经验值

    public JSON_WorldScore()
    {
    }
}
