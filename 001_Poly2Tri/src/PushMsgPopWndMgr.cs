/*
 * Queues reward messages and shows them as popups, one at a time. ProcessGMTradeMsg appends to a
 * first-in, first-out list. Update, polled from elsewhere, removes the oldest message only when no
 * popup is active, no guide is running, loading is done and the main UI exists. It then opens a
 * rank-reward or mail-reward window and remembers its GameObject so the next message waits for
 * that window.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Object = UnityEngine.Object;

public class PushMsgPopWndMgr
{
    private static List<JSON_PushMsg> ms_msgList = new List<JSON_PushMsg>();

    private static GameObject m_curPushMsgPopWnd;

    public static void AddPushMsgPopWnd(JSON_PushMsg message)
    {
        ms_msgList.Add(message);
    }


    public static void Update()
    {
        if (ms_msgList.Count != 0)
        {
            // Unity's overloaded bool test treats a destroyed object as missing, so a popup that
            // was destroyed, or is merely hidden, lets the next message through.
            if (!m_curPushMsgPopWnd|| !m_curPushMsgPopWnd.activeSelf)
            { 

                if (null != Singleton<PrimaryGuideUI>.Instance && Singleton<PrimaryGuideUI>.Instance.IsInGuiding)
                    return;

                if (SceneMgr.IsLoadingDone && Singleton<MainUI>.Instance != null)
                {
                    m_curPushMsgPopWnd = null;
                    JSON_PushMsg message = ms_msgList[0];
                    // The message is removed before it is shown, so a type with no matching window
                    // is dropped rather than retried.
                    ms_msgList.RemoveAt(0);
                    ShowPushMsgPopWnd(message);
                } 
            }
        }
    }


    private static void ShowPushMsgPopWnd(JSON_PushMsg message)
    {
        JSON_PushMsgData pushMsg = JsonMapper.ToObject<JSON_PushMsgData>(message.msg);

        switch ((PushMsgType)message.type)
        {
            case PushMsgType.ResetRank:
                {
                    // The text is the reward date in Chinese year-month-day form followed by the
                    // rank; for example, rankID 3 reads as rank 3 on that date.
                    string rankTime = XUtil.GetTime(pushMsg.rankTime).ToString("yyyy年MM月dd日");
                    string msgContent = rankTime + "排行榜第" + pushMsg.rankID + "名获得奖励";

                    RankRewardUI ui = RankRewardUI.Show(msgContent, pushMsg.AddGem, pushMsg.AddMoney, pushMsg.AddSunrex, 0.0f);
                    // If Show returns nothing, the reference stays null and the next queued
                    // message can show on the following Update.
                    if (ui)
                        m_curPushMsgPopWnd = ui.gameObject;

                }
                break;
            case PushMsgType.ReceiveMail:
                {
                    // Gem is set again from the same payload that ProcessGMTradeMsg already
                    // applied when it queued this message.
                    DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, pushMsg.gem);

                    LoginRewardUI ui = LoginRewardUI.Show(string.Empty, pushMsg.AddGem, 0, 0, 0.0f);
                    if (ui)
                        m_curPushMsgPopWnd = ui.gameObject;

                }
                break;
            default:
                break;
        }
    }
}
