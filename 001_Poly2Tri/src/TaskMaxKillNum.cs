/*
 * Tracks the best multi-hit count against a goal from iParam1. On each KillMonNum trigger that
 * carries arguments, it reads the battle's MaxMultiHitNum and clamps it to the goal. It then
 * reports the progress, the goal and a completion flag to the server. Triggers after the goal is
 * met return without sending.
 */
using UnityEngine;
using System.Collections.Generic;
//一次最大连击数达到	150连击-1次
public class TaskMaxKillNum : Task
{
    public override void Init()
    {
        int nTaskID = Prop.Get<int>(TaskPropType.id);
        TaskCfgProp TaskCfg = DataMgr.TaskCfgs.GetCfg(nTaskID);
        m_taskProgress = TaskCfg.Get<int>(TaskCfgPropType.iParam1);
        m_curProgress = 0;
    }
    public override void OnTriger(TaskTriger triger, List<object> args = null)
    {
        if (triger != TaskTriger.KillMonNum)
        {
            return;
        }

        if (m_curProgress >= m_taskProgress)
        {
            return;
        }

        if (args != null && args.Count > 0)
        {
            // The arguments only gate the update and their values are not read, so with a goal of
            // 150 and MaxMultiHitNum 170, progress is stored as 150.
            m_curProgress = Singleton<Battle>.Instance.MaxMultiHitNum;
            if (m_curProgress > m_taskProgress)
            {
                m_curProgress = m_taskProgress;
            }
        }

        // A trigger with null or empty arguments skips the update but still sends the unchanged
        // progress.
        int bIsComplete = 0;
        if (m_curProgress >= m_taskProgress)
        {
            bIsComplete = 1;
        }

        //发送数据到服务器
        int nTaskId = Prop.Get<int>(TaskPropType.id);
        TaskCfgProp TaskCfg = null;
        TaskCfg = DataMgr.TaskCfgs.GetCfg(nTaskId);
        if (TaskCfg == null)
        {
            return;
        }
        int nTaskType = TaskCfg.Get<int>(TaskCfgPropType.iTaskType);
        int nUserId = 0;
        List<KeyValuePair<string, string>> poParams = new List<KeyValuePair<string, string>>();
        // Key is the progress and value the goal, both as strings, with user id 0.
        KeyValuePair<string, string> param = new KeyValuePair<string, string>(m_curProgress.ToString(), m_taskProgress.ToString());
        poParams.Add(param);
        NetSaveTaskProgress.SaveTaskProgress(nTaskId, nTaskType, bIsComplete, nUserId, poParams);
    }
    public override int GetCurLevelTaskRe()
    {
        return 0;
    }
}
