/*
 * On each ScoreTo trigger, copies the battle's m_score into the progress and sets Task_Complete
 * once it reaches m_taskProgress.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapTaskScoreTo : Task
{
    public int m_taskid;
    public LevelTaskRe m_LevelTaskRe;

    public override void OnTriger(TaskTriger triger, System.Collections.Generic.List<object> args = null)
    {
        if (triger != TaskTriger.ScoreTo)
        { return; }

        m_curProgress = Singleton<Battle>.Instance.m_score;
        // The status is never set back here, so a complete task stays complete even if a later
        // score reading is lower.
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
