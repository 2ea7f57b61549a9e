/*
 * Runs a one-step task for finishing the level whose id is iParam1. A FinishLevel trigger for that
 * level sets progress to 1 when the player's level state for it is true, and the state is then
 * sent to the server. A trigger for a different nonzero level returns without sending, and once
 * complete, later triggers stop early.
 */
using UnityEngine;
using System.Collections.Generic;
// 通过指定关	（level:1508==那伽高塔）
public class TaskPassFixLevel : Task
{
    public int m_taskLevel;
    public override void Init()
    {
        int nTaskID = Prop.Get<int>(TaskPropType.id);
        TaskCfgProp TaskCfg = DataMgr.TaskCfgs.GetCfg(nTaskID);
        // m_taskLevel holds a level id, not a count, and the goal is fixed at 1.
        m_taskLevel = TaskCfg.Get<int>(TaskCfgPropType.iParam1);

        m_taskProgress = 1;
        m_curProgress = 0;
    }
    public override void OnTriger(TaskTriger triger, List<object> args = null)
    {
        if (triger != TaskTriger.FinishLevel)
        {
            return;
        }

        if (m_curProgress >= m_taskProgress)
        {
            return;
        }

        // When args is non-null, it must hold a boxed int at index 0. A level id of 0 skips the
        // match and, like a null list, falls through to send the current progress.
        if (args != null && (int)args[0] != 0)
        {
            if (m_taskLevel == (int)args[0])
            {
                // A matching level is not enough: if GetLevelState is false, progress stays 0 but
                // is still sent.
                if (DataMgr.PlayerSelf.GetLevelState(m_taskLevel))
                {
                    m_curProgress = 1;
                }
            }
            else
            {
                return;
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
        // Sends ("0", "1") before completion and ("1", "1") after, with user id 0.
        KeyValuePair<string, string> param = new KeyValuePair<string, string>(m_curProgress.ToString(), m_taskProgress.ToString());
        poParams.Add(param);
        NetSaveTaskProgress.SaveTaskProgress(nTaskId, nTaskType, bIsComplete, nUserId, poParams);
    }
    public override int GetCurLevelTaskRe()
    {
        return 0;
    }
}
