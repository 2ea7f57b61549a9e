/*
 * Buys money with gems over HTTP and reports the outcome through one stored callback. BuyMoney
 * saves the callback in ms_callBack and posts a JSON_BuyMoneyReq; BuyMoneyRet then reads the error
 * JSON and, on error 0, the reply body, writes money and gem onto the player and calls
 * AddItemTrade. The callback gets true only on that path, while a server error or a network
 * failure both give false.
 */
using UnityEngine;
using LitJson;

public class NetBuyMoney
{
    public delegate void NetBuyMoneyCallBack(bool ok);
    /// <summary>
    /// Only one callback is kept: a second BuyMoney before the first reply replaces it, and the
    /// field is not cleared after use.
    /// </summary>
    private static NetBuyMoneyCallBack ms_callBack = null;

    // 购买金币
    public static void BuyMoney(int typeid, int maxNumber, int addMoney, int needGem, NetBuyMoneyCallBack callback)
    {
        // 设置回调函数
        ms_callBack = callback;

        JSON_BuyMoneyReq jsonReq = new JSON_BuyMoneyReq();
        jsonReq.sessionid = DataMgr.SessionID;
        jsonReq.addMoney = addMoney;
        jsonReq.needGem = needGem;
        jsonReq.typeid = typeid;
        jsonReq.maxNumber = maxNumber;
        
        PostStream postStream = new PostStream();
        postStream.BeginWrite(true);
        postStream.Write("json", jsonReq.ToJson());
        postStream.EndWrite();

        HttpReqMgr.PostRequest(postStream, HttpReqMgr.GetSvrUrl(SvrURL.BuyMoney), BuyMoneyRet);
    }

    // 购买金币返回响应
    public static void BuyMoneyRet(bool ok, WWW www, byte[] resultBytes, string httpError)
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
                Debug.Log("购买金币成功");
                postStream.ReadString(ref resultContent);	// 再读取返回包内容
                JSON_BuyMoneyAck retJson = JsonMapper.ToObject<JSON_BuyMoneyAck>(resultContent);

                // 增加玩家拥有的金币数
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.money, retJson.money);
                // 消耗钻石数
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, retJson.gem);

                // Runs after money and gem are set, passing the reply's typeid and number
                // unchanged.
                DataMgr.PlayerSelf.AddItemTrade(retJson.typeid, retJson.number);

                if (ms_callBack != null)
                {
                    ms_callBack(true);
                }
            }
            else
            {
                retErrorMsg = "购买金币失败： " + ack.msg;

                if (ms_callBack != null)
                {
                    ms_callBack(false);
                }
            }
            postStream.EndRead();
        }
        else
        {
            retErrorMsg = "购买金币失败, 网络错误： " + httpError;

            if (ms_callBack != null)
            {
                ms_callBack(false);
            }
        }

        // Shown after the callback has run; the message is empty on success.
        XUtil.ShowErrorTip(retErrorMsg);
    }
}
