/*
 * Counts kills of one monster type across play. Init reads the kill goal from iParam1 and the unit
 * id from iParam2. Each KillFixMonster trigger whose args[0] is a Monster of that id adds one,
 * clamped to the goal, and the count is sent to the server with a completion flag. Once the goal
 * is met, later triggers return early.
 */
using UnityEngine;
using System.Collections.Generic;
// 累計擊敗跳毛球人形	50	指定怪物被擊殺
public class TaskTotalKillFixMon : Task
{
    /// <summary>
    /// 怪物种类
    /// </summary>
    public int m_unitTypeId;
    public override void Init()
    {
       
        TaskCfgProp TaskCfg = DataMgr.TaskCfgs.GetCfg(Prop.Get<int>(TaskPropType.id));
        m_taskProgress = TaskCfg.Get<int>(TaskCfgPropType.iParam1);
        // iParam2 must equal the monster's UnitPropType.id for a kill to count.
        m_unitTypeId = TaskCfg.Get<int>(TaskCfgPropType.iParam2);
        m_curProgress = 0;
    }
    public override void OnTriger(TaskTriger triger, List<object> args = null)
    {
        if (triger != TaskTriger.KillFixMonster)
        {
            return;
        }

        if (m_curProgress >= m_taskProgress)
        {
            return;
        }

        // Null or empty arguments count nothing but still send the unchanged progress.
        if (args != null && args.Count > 0)
        {
            Monster mon = args[0] as Monster;
            // A non-Monster argument or a monster of another id returns without sending, so only
            // matching kills reach the server.
            if (mon == null || mon.Prop.Get<int>(UnitPropType.id) != m_unitTypeId)
            {
                return;
            }

            m_curProgress++;
            // The clamp keeps the sent progress at the goal at most, for example 50 of 50.
            if (m_curProgress > m_taskProgress)
            {
                m_curProgress = m_taskProgress;
            }
        }

        //发送数据到服务器
        int nTaskId = Prop.Get<int>(TaskPropType.id);
        TaskCfgProp TaskCfg = null;
        TaskCfg = DataMgr.TaskCfgs.GetCfg(nTaskId);
        if (TaskCfg == null)
        {
            return;
        }

        int bIsComplete = 0;
        if (m_curProgress >= m_taskProgress)
        {
            bIsComplete = 1;
        }
        int nTaskType = TaskCfg.Get<int>(TaskCfgPropType.iTaskType);
        int nUserId = 0;
        List<KeyValuePair<string, string>> poParams = new List<KeyValuePair<string, string>>();
        // Key is the kill count and value the goal, with user id 0.
        KeyValuePair<string, string> param = new KeyValuePair<string, string>(m_curProgress.ToString(), m_taskProgress.ToString());
        poParams.Add(param);
        NetSaveTaskProgress.SaveTaskProgress(nTaskId, nTaskType, bIsComplete, nUserId, poParams);
    }
    public override int GetCurLevelTaskRe()
    {
        return 0;
    }
}
