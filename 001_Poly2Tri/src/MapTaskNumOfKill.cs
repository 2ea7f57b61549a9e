/*
 * Sets Task_Complete once the battle's MaxMultiHitNum reaches the iParam target, checked on each
 * KillMonNum trigger. Progress is copied from the battle rather than counted here.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapTaskNumOfKill : Task
{
    public int m_taskid;
    public int m_EnemyType;
    public LevelTaskRe m_LevelTaskRe;

    public override void Init()
    {
        m_taskid = Prop.Get<int>(TaskPropType.id);
        m_LevelTaskRe = LevelTaskRe.Task_Process;

        MapTaskCfgProp m_MTCfg = DataMgr.MapTaskCfgs.GetCfg(m_taskid);
        m_taskProgress = m_MTCfg.Get<int>(MapTaskCfgPropType.iParam); ;
        m_curProgress = 0;
    }

    public override void OnTriger(TaskTriger triger, System.Collections.Generic.List<object> args = null)
    {
        if (triger != TaskTriger.KillMonNum)
        { return; }

        //如果已经过了就不要判断了
        if (m_curProgress >= m_taskProgress)
        {
            return;
        }

        if (m_LevelTaskRe == LevelTaskRe.Task_Complete)
        { return; }

        // Progress is overwritten, not added to: with a target of 10, a single trigger while
        // MaxMultiHitNum is 12 completes the task.
        m_curProgress = Singleton<Battle>.Instance.MaxMultiHitNum;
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
