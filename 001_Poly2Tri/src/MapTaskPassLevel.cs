/*
 * On a PassLevel trigger, copies the battle's pending result into the task status: BeforeWin
 * becomes Task_Complete and BeforeLose becomes Task_Fail.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapTaskPassLevel : Task
{
    public int m_taskid;
    public LevelTaskRe m_LevelTaskRe;

    public override void OnTriger(TaskTriger triger, System.Collections.Generic.List<object> args = null)
    {
        if (triger != TaskTriger.PassLevel)
        { return; }

        // Any other result leaves the status as it was, so a later PassLevel trigger can still
        // decide it.
        if (Singleton<Battle>.Instance.m_gameResault == Battle.GameResault.BeforeWin)
        {
            m_LevelTaskRe = LevelTaskRe.Task_Complete;
        }
        else if (Singleton<Battle>.Instance.m_gameResault == Battle.GameResault.BeforeLose)
        {
            m_LevelTaskRe = LevelTaskRe.Task_Fail;
        }

        return;
    }

    public override int GetCurLevelTaskRe()
    {
        return (int)m_LevelTaskRe;
    }
}
