/// <summary>
/// Reply to a score upload; NetUploadScore stores highScore and passes rank, rankLastScore and
/// curScore to the active score screen.
/// </summary>
public class JSON_UploadScoreAck
{
    public int highScore;
    public int curScore;
    public int rank;            // 当前在全球排行榜上的名次
    public int rankLastScore;   // 名次的上一名得分

    public JSON_UploadScoreAck()
    {
    }

    // 把请求报文对象变换为 Json 字符串，准备用HTTP发送
    public string ToJson()
    {
        string strJson = LitJson.JsonMapper.ToJson(this);
        return strJson;
    }
}
