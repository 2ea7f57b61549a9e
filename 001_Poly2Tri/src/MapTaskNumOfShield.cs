/*
 * Counts ShieldNum triggers, one per call, and sets Task_Complete when the count reaches the
 * iParam target read in Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapTaskNumOfShield : Task
{
    public int m_taskid;
    public int m_EnemyType;
    public LevelTaskRe m_LevelTaskRe;

    public override void Init()
    {
        m_taskid = Prop.Get<int>(TaskPropType.id);
        m_LevelTaskRe = LevelTaskRe.Task_Process;

        MapTaskCfgProp m_MTCfg = DataMgr.MapTaskCfgs.GetCfg(m_taskid);
        // iParam is a plain count: with 5, the fifth ShieldNum trigger completes the task.
        m_taskProgress = m_MTCfg.Get<int>(MapTaskCfgPropType.iParam); ;
        m_curProgress = 0;
    }

    public override void OnTriger(TaskTriger triger, System.Collections.Generic.List<object> args = null)
    {
        if (triger != TaskTriger.ShieldNum)
        { return; }

        // Once complete, later triggers return early, so the count never passes the target.
        if (m_LevelTaskRe == LevelTaskRe.Task_Complete)
        { return; }

        m_curProgress++;
        if (m_curProgress >= m_taskProgress)
        {
            m_LevelTaskRe = LevelTaskRe.Task_Complete;
        }

        return;
    }

    public override int GetCurLevelTaskRe()
    {
        return (int)m_LevelTaskRe;
    }
}
