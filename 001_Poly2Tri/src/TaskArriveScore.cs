/*
 * Tracks a score goal from iParam1 in the task config. Each HighScoreTo trigger takes the score
 * from args[0], clamps it to the goal and sends the progress, the goal and a completion flag to
 * the server through NetSaveTaskProgress. Once the goal is reached, later triggers return before
 * sending. GetCurLevelTaskRe returns 0.
 */
using UnityEngine;
using System.Collections.Generic;
// 达到某个积分	
public class TaskArriveScore : Task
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
        if (triger != TaskTriger.HighScoreTo)
        {
            return;
        }

        if (m_curProgress >= m_taskProgress)
        {
            return;
        }

        if (args != null && args.Count > 0)
        {
            // args[0] must be a boxed int, and it replaces progress rather than adding to it: a
            // goal of 1000 with a score of 1200 stores 1000 and marks the task complete.
            m_curProgress = (int)args[0];
            if (m_curProgress > m_taskProgress)
            {
                m_curProgress = m_taskProgress;
            }
        }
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
        // The single pair uses the progress as its key and the goal as its value, for example
        // ("1000", "1000"), and the user id sent is 0.
        KeyValuePair<string, string> param = new KeyValuePair<string, string>(m_curProgress.ToString(), m_taskProgress.ToString());
        poParams.Add(param);
        NetSaveTaskProgress.SaveTaskProgress(nTaskId, nTaskType, bIsComplete, nUserId, poParams);
    }
    public override int GetCurLevelTaskRe()
    {
        return 0;
    }
}
