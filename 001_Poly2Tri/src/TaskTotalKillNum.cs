/*
 * Accumulates monster kills toward a goal from iParam1. Each KillMonTo trigger adds the boxed int
 * in args[0], clamps the sum to the goal and sends it to the server with a completion flag.
 */
using UnityEngine;
using System.Collections.Generic;
// 累計擊敗跳毛球人形	50	跳毛球人形被擊殺時
public class TaskTotalKillNum : Task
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
        if (triger != TaskTriger.KillMonTo)
        {
            return;
        }

        // After the goal is reached, later triggers return before sending.
        if (m_curProgress >= m_taskProgress)
        {
            return;
        }

        if (args != null && args.Count > 0)
        {
            // Kill counts add across calls: with a goal of 50, a total of 45 plus 8 gives 53,
            // which is clamped to 50 and completes the task.
            m_curProgress += (int)args[0];
            if (m_curProgress > m_taskProgress)
            {
                m_curProgress = m_taskProgress;
            }
        }

        // A trigger without arguments still sends the unchanged total.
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
        // Key is the total and value the goal, with user id 0.
        KeyValuePair<string, string> param = new KeyValuePair<string, string>(m_curProgress.ToString(), m_taskProgress.ToString());
        poParams.Add(param);
        NetSaveTaskProgress.SaveTaskProgress(nTaskId, nTaskType, bIsComplete, nUserId, poParams);
    }
    public override int GetCurLevelTaskRe()
    {
        return 0;
    }
}
