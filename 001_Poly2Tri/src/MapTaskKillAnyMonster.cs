/*
 * Counts KillMonNum triggers, one per call with the arguments ignored, and sets Task_Complete once
 * the count reaches m_taskProgress.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapTaskKillAnyMonster : Task
{
    public int m_taskid;
    public int m_EnemyType;
    public LevelTaskRe m_LevelTaskRe;

    public override void OnTriger(TaskTriger triger, System.Collections.Generic.List<object> args = null)
    {
        if (triger != TaskTriger.KillMonNum)
        { return; }

        // Triggers after completion are ignored, so the count stops at the target.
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
